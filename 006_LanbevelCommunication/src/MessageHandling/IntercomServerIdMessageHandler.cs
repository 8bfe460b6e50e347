namespace Lanbevel.Communication.MessageHandling
{
    using System;
    using Lanbevel.Communication.Connection;
    using Lanbevel.Utils.Messages;

    /// <summary>
    /// Extracts the IS id from the logon message. The IS id is used in order to handle IS restarts.
    /// </summary>
    public class IntercomServerIdMessageHandler : MessageHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntercomServerIdMessageHandler"/> class.
        /// </summary>
        /// <param name="comHubConnection">Reference to the com hub connection.</param>
        /// <param name="successor">Reference to the succeeding message handler.</param>
        public IntercomServerIdMessageHandler(ComHubConnection comHubConnection, MessageHandler successor)
            : base(comHubConnection, successor)
        {
        }

        /// <summary>
        /// Checks the specified message. It may modify the properties of the com hub connection.
        /// </summary>
        /// <param name="message">The message.</param>
        public override void HandleRequest(Message message)
        {
            // Only acknowledged replies with task B8 and type 20 are inspected; every other
            // message goes straight on to the successor.
            if (message.MsgType == MessageType.Long && message.Task == "B8" && message.Type == "20")
            {
                // If the Data starts with 00FF 40 it is a logon req command
                if ((message.Data.StartsWith(ComHubConnection.QueryIntercomServerAddressTemplate)))
                {
                    // The receiver of this reply is stored as the IS id, and a later matching
                    // reply overwrites it.
                    this.ComHubConnection.IntercomServerId = message.Receiver;
                }
            }

            // Each message is forwarded whether or not it matched; a null successor ends the chain
            // here.
            if (Successor != null)
            {
                Successor.HandleRequest(message);
            }
        }
    }
}
