using System.Messaging;

namespace Lanbevel.Utils.Log
{
    /// <summary>
    /// Writes the application's log messages (ICX traffic, status texts) to its log.
    /// </summary>
    public static class Log
    {
        private static readonly log4net.ILog Log4NetLogger = log4net.LogManager.GetLogger(typeof(Log));

        public static void Write(ILogMessage message)
        {
            Log4NetLogger.Info(message.Message);
        }
    }

    /// <summary>
    /// Holds the message queue of the reporter log, when one is in use (none is opened here).
    /// </summary>
    public static class Logger
    {
        public static MessageQueue Queue { get; set; }
    }
}
