/*
 * Wraps one received data item so the protocol layer's DataReceived event can hand it to
 * subscribers.
 */
using Lanbevel.Communication.MessageLayer;
using System;

namespace Lanbevel.Communication.ProtocolLayer
{
    /// <summary>
    /// Protocol layer events
    /// </summary>
    public partial class ProtocolDataReceivedEventArgs : EventArgs
    {
        public ProtocolDataReceivedEventArgs(IDataReceived message)
        {
            this.Message = message;
        }

        /// <summary>
        /// Assigned only in the constructor, so handlers cannot replace it; null passes through
        /// unchecked.
        /// </summary>
        public IDataReceived Message { get; private set; }
    }
}
