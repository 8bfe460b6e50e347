using System.Threading;
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.ProtocolLayer
{
    /// <summary>
    /// Protocol Message Interface
    /// </summary>
    public interface IProtocolMessage
    {
        /// <summary>
        /// A ManualResetEvent stays signaled until reset, so every waiter is released, even one
        /// that starts waiting after it was set.
        /// </summary>
        ManualResetEvent ReceivedEvent { get; }
        /// <summary>
        /// If message was sent correctly
        /// </summary>
        bool MessageOK { get; set; }
        /// <summary>
        /// If the message is an ENQ message.
        /// </summary>
        bool ENQMessage { get; }
        /// <summary>
        /// If it's ready to receive data
        /// </summary>
        bool CanReceiveData();

        /// <summary>
        /// The data received for this message.
        /// </summary>
        IDataReceived DataReceived { get; }
    }
}
