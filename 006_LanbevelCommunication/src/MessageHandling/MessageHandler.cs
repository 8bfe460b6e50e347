namespace Lanbevel.Communication.MessageHandling
{
    using System.Diagnostics.CodeAnalysis;

    using Lanbevel.Utils.Messages;

    /// <summary>
    /// The message handler base.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1001", Justification = "Connection handling is done by the ComHubSingleton.")]
    public abstract class MessageHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageHandler"/> class.
        /// </summary>
        /// <param name="comHubConnection">The com hub connection.</param>
        /// <param name="successor">The successor.</param>
        protected MessageHandler(ComHubConnection comHubConnection, MessageHandler successor)
        {
            // Handlers form a chain. Each one either consumes a message or passes it on to
            // Successor, which is null at the end of the chain.
            this.ComHubConnection = comHubConnection;
            this.Successor = successor;
        }

        /// <summary>
        /// Gets the com hub connection.
        /// </summary>
        /// <value>
        /// The com hub connection.
        /// </value>
        public ComHubConnection ComHubConnection { get; private set; }

        /// <summary>
        /// Gets the successor.
        /// </summary>
        /// <value>
        /// The successor.
        /// </value>
        protected MessageHandler Successor { get; private set; }

        /// <summary>
        /// Handles the request.
        /// </summary>
        /// <param name="message">The message.</param>
        public abstract void HandleRequest(Message message);
    }
}
