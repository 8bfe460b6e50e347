using System;
using System.Net;
using System.Net.Sockets;
using Lanbevel.Utils.EventLog;
using Lanbevel.Utils.Log;

namespace Lanbevel.Communication
{
    /// <summary>
    /// Contains helpers to ease the logging of the com adapter server.
    /// </summary>
    public static class LogHelper
    {
        #region Constants

        /// <summary>
        /// The message Id for the <b>Com Adapter Service Started</b> event.
        /// </summary>
        public const int ComAdapterStarted = 150000;

        /// <summary>
        /// The message Id for the <b>Com Adapter Service Stopped</b> event.
        /// </summary>
        public const int ComAdapterStopped = 150001;

        /// <summary>
        /// The message Id for the <b>Com Adapter connection state changed</b> event.
        /// </summary>
        public const int ComAdapterConnectionState = 150002;

        #endregion

        #region Init

        /// <summary>
        /// Static constructor.
        /// </summary>
        static LogHelper()
        { 
            // User is always empty. WorkStation stays null if the host name lookup fails.
            User = string.Empty;

            try
            {
                // Dns.GetHostName can throw SocketException. Catching it here keeps the static
                // constructor from failing, which would make LogHelper unusable for the whole
                // process.
                WorkStation = Dns.GetHostName();
            }
            catch(SocketException e)
            {
                // Source is a constant, so it is available even while the type is still
                // initializing.
                EventLogWriter.WriteToApplicationLogError(Source, e.Message, true);
            }
        }

        #endregion

        #region Properties

        public static string WorkStation { get; private set; }
        public static readonly string User;

        /// <summary>
        /// The source used for the log messages.
        /// </summary>
        public const string Source = "ComADAPT_server"; 
        #endregion

        #region Methods & Functions

        /// <summary>
        /// Logs the specified message identifier.
        /// </summary>
        /// <param name="messageId">The message identifier.</param>
        /// <param name="priority">The priority.</param>
        /// <param name="language">The language.</param>
        /// <param name="languageText">The language text.</param>
        /// <param name="args">The arguments.</param>
        public static void Log(int messageId, PriorityType priority, string language, string languageText, params object[] args)
        {
            // Short form that uses the fixed source, this machine's name and an empty user.
            Log(messageId, Source, WorkStation, string.Empty, priority, language, languageText, args);
        }
        /// <summary>
        /// Writes the specified message to the log.
        /// </summary>
        /// <param name="messageId">The message id.</param>
        /// <param name="source">The source.</param>
        /// <param name="workstationName">Name of the workstation.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="priority">The priority.</param>
        /// <param name="language">The language.</param>
        /// <param name="languageText">The language text.</param>
        /// <param name="args">The args.</param>
        public static void Log(int messageId, string source, string workstationName, string userName, PriorityType priority, string language, string languageText, params object[] args)
        {
            string languageTextFormatted = languageText;
            
            // Formats only when arguments are given, so a text with literal braces and no
            // arguments passes unchanged; e.g. "{x}" stays "{x}".
            if (args.Length > 0)
            {
                languageTextFormatted = string.Format(languageTextFormatted, args);
            }

            // Stores both the formatted text and the raw template; the arguments follow as
            // parameters.
            LogMessageText logMessage = new LogMessageText(messageId, DateTime.Now, source, workstationName, userName, priority, languageTextFormatted, language, languageText);

            // add the parameters
            for (int argIndex = 0; argIndex < args.Length; argIndex++)
            {
                LogMessageTextParam param;
                // Parameters are named by index ("0", "1", ...). A null argument is stored as an
                // empty string instead of throwing on ToString.
                if (args[argIndex] != null)
                {
                    param = new LogMessageTextParam(argIndex.ToString(), args[argIndex].ToString(), argIndex, true);
                }
                else
                {
                    param = new LogMessageTextParam(argIndex.ToString(), string.Empty, argIndex, true);
                }

                logMessage.AddParam(param);
            }

            // Write the log 
            Lanbevel.Utils.Log.Log.Write(logMessage);
        }

        #endregion


    }
}
