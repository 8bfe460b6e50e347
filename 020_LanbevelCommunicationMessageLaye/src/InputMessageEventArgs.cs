/*
 * Carries the call numbers of the central control and of the input, plus the call type, for an
 * input event. The values are fixed at construction, and the private parameterless constructor
 * prevents creating an instance without them.
 */
using System;

using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public class InputMessageEventArgs : EventArgs
    {
        private InputMessageEventArgs() {}

        public InputMessageEventArgs(ICallNr callNrCentralControl, ICallNr callNrInput, CallType callType)
        {
            CallNrCentralControl = callNrCentralControl;
            CallNrInput = callNrInput;
            CallType = callType;
        }

        public ICallNr CallNrCentralControl { get; private set; }
        public ICallNr CallNrInput { get; private set; }
        public CallType CallType { get; private set; }
    }
}
