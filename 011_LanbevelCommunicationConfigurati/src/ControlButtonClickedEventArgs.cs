/*
 * Event data naming which ControlButton was clicked; only the constructor sets it.
 */
using System;

namespace Lanbevel.Communication.Configuration.Editor
{
    public class ControlButtonClickedEventArgs : EventArgs
    {
        public ControlButton Button { get; private set; }

        public ControlButtonClickedEventArgs(ControlButton button)
        {
            Button = button;
        }
    }
}
