namespace Lanbevel.Communication.MessageHandling
{
    using System;
    using System.Text.RegularExpressions;
    using Lanbevel.Communication.Connection;
    using Lanbevel.Utils.Log;
    using Lanbevel.Utils.Messages;
    using log4net;
    using log4net.Util;

    /// <summary>
    /// Logs the incoming message and writes it to the syslog
    /// </summary>
    public class LogMessageHandler : MessageHandler
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(LogMessageHandler));

        /// <summary>
        /// The pattern is unanchored, so it matches anywhere in the task: "42" and "1B" match,
        /// while "B8", "BF" and "0A" do not. Only upper-case hex letters count.
        /// </summary>
        private static readonly Regex TaskRegex = new Regex("[1-9][0-9ABCDEF]", RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Initializes a new instance of the <see cref="LogMessageHandler"/> class.
        /// </summary>
        /// <param name="comHubConnection">Reference to the com hub connection.</param>
        /// <param name="successor">Reference to the succeeding message handler.</param>
        public LogMessageHandler(ComHubConnection comHubConnection, MessageHandler successor)
            : base(comHubConnection, successor)
        {
        }

        /// <summary>
        /// Handles the request logs the message.
        /// </summary>
        /// <param name="message">The message.</param>
        public override void HandleRequest(Message message)
        {
            // check if the task contains a digit 1-9 followed by a hex digit
            if (TaskRegex.IsMatch(message.Task))
            {
                // pass message to the Syslog
                ComHubSingleton.Instance.EnqueueLogMessage(new LogMessageRegex(DateTime.Now, LogHelper.Source, LogHelper.WorkStation, LogHelper.User, PriorityType.Debug, message.ToIcxString(), message.Task, message.Type, true));
            }

            // Every message is logged here, whether or not it was passed to the syslog above.
            Logger.DebugFormatExt("RX <{0}>: |{1}|", this.ComHubConnection.ConnectionName, message);

            // Logging comes before forwarding, so the RX entry is written before later handlers
            // run.
            if (Successor != null)
            {
                Successor.HandleRequest(message);
            }
        }
    }
}
