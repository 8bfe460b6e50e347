namespace Lanbevel.Communication.MessageHandling
{
    using System.Linq;
    using Lanbevel.Communication.Connection;
    using Lanbevel.Communication.Contract;
    using Lanbevel.Utils.Messages;

    /// <summary>
    /// Sends all the messages to the subscribers
    /// </summary>
    public class DispatchMessageHandler : MessageHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DispatchMessageHandler"/> class.
        /// </summary>
        /// <param name="comHubConnection">Reference to the com hub connection</param>
        /// <param name="successor">Reference to the succeeding message handler.</param>
        public DispatchMessageHandler(ComHubConnection comHubConnection, MessageHandler successor)
            : base(comHubConnection, successor)
        {
        }

        /// <summary>
        /// Handles the request and raises the data receiving event.
        /// </summary>
        /// <param name="message">The message.</param>
        public override void HandleRequest(Message message)
        {
            // ToList copies the sessions first, so sessions opened or closed while events are
            // raised do not change this pass.
            foreach (var client in this.ComHubConnection.Sessions.ToList())
            {
                // Null entries in the session list are skipped.
                if (client != null)
                {
                    // Each session gets its own DataReceived built from this message.
                    client.RaiseDataReceived(new DataReceived(message));
                }
            }

            if (Successor != null)
            {
                Successor.HandleRequest(message);
            }
        }
    }
}
