/*
 * A chain-of-responsibility handler that answers watchdog requests on a hub connection and passes
 * every other message to its successor. A request is a short ICX message with task 42 and type A4.
 * The connection's RespondToWatchdogInput setting decides whether to answer none, all, or only
 * requests whose first parameter matches. A reply has task 40 and echoes the type and both
 * parameters. When the private queue from the constructor exists and a threshold is set, a reply
 * is sent only while the logger's queue holds fewer messages than the threshold.
 */
namespace Lanbevel.Communication.MessageHandling
{
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Messaging;

    using Lanbevel.Communication.Configuration;
    using Lanbevel.Utils.Log;
    using Lanbevel.Utils.Messages;

    using log4net;

    using Message = Lanbevel.Utils.Messages.Message;
    using MessagePriority = Lanbevel.Utils.Messages.MessagePriority;
    using MessageType = Lanbevel.Utils.Messages.MessageType;

    /// <summary>
    /// The watchdog handling message handler.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2213:Disposable fields should be disposed", Justification = "Reviewed.")]
    public class WatchdogMessageHandler : MessageHandler
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(WatchdogMessageHandler));

        /// <summary>
        /// The check MSMQ.
        /// </summary>
        private static MessageQueue queue = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="WatchdogMessageHandler"/> class.
        /// </summary>
        /// <param name="comHubConnection">The com hub connection.</param>
        /// <param name="successor">The successor.</param>
        public WatchdogMessageHandler(ComHubConnection comHubConnection, MessageHandler successor)
            : base(comHubConnection, successor)
        {
            // Builds the local private queue path from the queue name in the adapter settings.
            string queuePath = Path.Combine(".", "Private$", AdapterSettings.Section.MsmqName);

            try
            {
                if (MessageQueue.Exists(queuePath))
                {
                    // The queue field is static, so each new handler replaces it for all
                    // instances. When the queue is missing, the field keeps whatever an earlier
                    // handler stored, null at first.
                    queue = new MessageQueue(queuePath);
                }
                else
                {
                    Logger.WarnFormat(
                        "MSMQ '{0}' not found. Watchdog functionality operates without MSMQ monitoring.",
                        queuePath);
                }
            }
            catch
            {
                // Any exception from the existence check or from creating the queue, such as MSMQ
                // not being installed, is logged and swallowed, so the handler still works without
                // the queue check.
                Logger.WarnFormat(
                    "MSMQ '{0}' not found or not installed. Watchdog functionality operates without MSMQ monitoring.",
                    queuePath);
            }
        }

        /// <summary>
        /// Handles the request.
        /// </summary>
        /// <param name="message">The message.</param>
        [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1122:Use string.Empty for empty strings", Justification = "Reviewed.")]
        public override void HandleRequest(Message message)
        {
            if (message.MsgType == MessageType.ShortIcx
                && message.Task == "42"
                && message.Type == "A4")
            {
                // An empty setting sends no reply, and the message still goes to the successor.
                // "*" replies to every request and then passes it on. Any other value replies only
                // when Param1 equals it, and then the chain stops. Example: with setting "7",
                // Param1 "7" replies and returns, while Param1 "8" falls through to the successor.
                switch (this.ComHubConnection.Configuration.RespondToWatchdogInput)
                {
                    case "":
                        {
                            break;
                        }

                    case "*":
                        {
                            this.ReplyToWatchdogAsync(message);
                            break;
                        }

                    default:
                        {
                            if (message.Param1.Equals(this.ComHubConnection.Configuration.RespondToWatchdogInput))
                            {
                                this.ReplyToWatchdogAsync(message);
                                return;
                            }

                            break;
                        }
                }
            }

            // The null-conditional call ends the chain when there is no successor.
            this.Successor?.HandleRequest(message);
        }

        /// <summary>
        /// Gets the MSMQ count.
        /// </summary>
        /// <returns>
        /// The queue message count.
        /// </returns>
        private int GetMsmqCount()
        {
            int count = 0;

            try
            {
                // The count is taken from the logger's queue, not from the queue field. That field
                // only decides whether the count is checked. The enumerator walks the messages
                // without removing them.
                MessageEnumerator enumerator = Lanbevel.Utils.Log.Logger.Queue.GetMessageEnumerator2();

                while (enumerator.MoveNext())
                {
                    count++;
                }
            }
            catch (MessageQueueException ex)
            {
                Logger.Error("E2050: Unable to count MSMQ entries", ex);
                // -1 marks a failed count. Since -1 is below any positive threshold, a failed
                // count still lets the reply go out.
                count = -1;
            }

            return count;
        }

        /// <summary>
        /// The reply to watchdog.
        /// </summary>
        /// <param name="message">The message.</param>
        private void ReplyToWatchdog(Message message)
        {
            // A missing queue or a threshold of 0 turns the check off. The reply is then written
            // straight to the connection as an ICX string instead of going through Send.
            if (queue == null || AdapterSettings.Section.MsmqThreshold == 0)
            {
                var wdMessage = new ShortMessage("40", message.Type, message.Param1, message.Param2);
                this.ComHubConnection.Connection.Write(wdMessage.ToIcxString());
                return;
            }

            int count = this.GetMsmqCount();

            // Example: with threshold 100, a count of 99 sends the reply through Send with
            // above-normal priority. A count of 100 logs a warning, and no reply is sent.
            if (count < AdapterSettings.Section.MsmqThreshold)
            {
                var wdReply = new ShortIcxMessage("40", message.Type, message.Param1, message.Param2) { Priority = MessagePriority.AboveNormal };
                this.ComHubConnection.Send(wdReply);
            }
            else
            {
                Logger.WarnFormat(
                    "W2001: MSMQ '{0}' count is {1}. Threshold is {2}",
                    AdapterSettings.Section.MsmqName,
                    count,
                    AdapterSettings.Section.MsmqThreshold);
            }
        }

        /// <summary>
        /// The reply to watch dog async.
        /// </summary>
        /// <param name="message">The message.</param>
        private void ReplyToWatchdogAsync(Message message)
        {
            // Invoke runs ReplyToWatchdog on the calling thread and returns only after it
            // finishes.
            ReplyToWachtogHandler handler = this.ReplyToWatchdog;
            handler.Invoke(message);
        }

        /// <summary>
        /// The reply to watch dog handler.
        /// </summary>
        /// <param name="message">The message.</param>
        private delegate void ReplyToWachtogHandler(Message message);
    }
}
