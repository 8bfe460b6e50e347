/*
 * Event data that carries one received message, set by the constructor and read-only outside this
 * class.
 */
using System;
using Lanbevel.Utils.Messages;

namespace Lanbevel.ComAdapter.Client
{
    public class MessageReceivedEventArgs : EventArgs
    {
        public Lanbevel.Utils.Messages.IMessage Message { get; private set; }
        public MessageReceivedEventArgs(Lanbevel.Utils.Messages.IMessage message)
        {
            Message = message;
        }
    }
}
