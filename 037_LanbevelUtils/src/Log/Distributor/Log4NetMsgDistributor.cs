/*
 * Writes each log message to a log4net logger at Info level as one formatted line. The logger name
 * and the format string come from the definition's "logger" and "format" properties. They default
 * to this class's full name and a ten-field format.
 */
using log4net;
using Lanbevel.Utils.Log.Configuration;
using System.Reflection;

namespace Lanbevel.Utils.Log.Distributor
{
    public class Log4NetMsgDistributor: AbstractMsgDistributor, IMsgDistributor
    {
        #region Private/Internal Constants and Data Fields

        private const string DefaultFormat = "{0} {1} {2} {3} {4} {5} {6} '{7}' '{8}' '{9}'";

        private string format;

        private ILog log4Net = null;

        #endregion

        #region Constructors and Other Lifecycle Methods

        public Log4NetMsgDistributor(MsgDistributorDefinition distrDef)
            : base(distrDef)
        {
            string logger = (string)DistributorDefinition.GetProperty("logger", MethodInfo.GetCurrentMethod().DeclaringType.FullName);
            this.log4Net = LogManager.GetLogger(logger);
            this.format = (string)DistributorDefinition.GetProperty("format", DefaultFormat);
        }

        #endregion

        #region Methods

        public bool Distribute(LogMessage logMsg)
        {
            if (log4Net.IsInfoEnabled)
            {
                // The arguments fill placeholders {0} to {9} in this order, so a custom format may
                // use any subset of them. The method returns true even when Info is disabled.
                log4Net.InfoFormat(format, new object[] { logMsg.Source, logMsg.WorkStation, logMsg.User, logMsg.Severity, logMsg.Urgency, logMsg.ErrCode, logMsg.LogMessageType, logMsg.ShortMessage, logMsg.Message, logMsg.TimeStamp });
            }
            return true;
        }

        #endregion

    }
}
