namespace Lanbevel.Communication.MessageHandling
{
    using Lanbevel.Communication.Connection;
    using Lanbevel.Utils.Messages;

    /// <summary>
    /// Inspects IS start messages; currently it passes every message on without acting on it.
    /// </summary>
    public class ISStartMessageHandler : MessageHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ISStartMessageHandler"/> class.
        /// </summary>
        /// <param name="comHubConnection">Reference to the com hub connection.</param>
        /// <param name="successor">Reference to the succeeding message handler.</param>
        public ISStartMessageHandler(ComHubConnection comHubConnection, MessageHandler successor)
            : base(comHubConnection, successor)
        {
        }

        /// <summary>
        /// Checks if the message is an ISStart message
        /// </summary>
        /// <param name="message">The message.</param>
        public override void HandleRequest(Message message)
        {
            // The clauses stop at the first true one, so Param1 is read only for unacknowledged
            // task 42, type 01 messages once an id other than "00" is stored.
            if (this.ComHubConnection.IntercomServerId.Equals("00") ||
            message.MsgType != MessageType.Unacknowledged ||
            !message.Task.Equals("42") ||
            !message.Type.Equals("01") ||
                        !message.Param1.Substring(0, 2).Equals(this.ComHubConnection.IntercomServerId))
            {
                if (message.Task.Equals("BF"))
                {
                    message.Initiator.Equals(this.ComHubConnection.IntercomServerId);
                }
            }

            // Every message reaches the successor, whatever the checks above found.
            if (Successor != null)
            {
                Successor.HandleRequest(message);
            }
        }
    }
}
