using log4net;
using System;
using System.IO;
using System.Reflection;

namespace Lanbevel.Support.Logging
{
    /// <summary>
    /// Static logging facade. Each call first raises the matching event so the application can show
    /// the message itself, and then writes it through log4net under a logger named after the
    /// source's type.
    /// </summary>
    public static class Log
    {
        #region Log4Net setup members

        /// <summary>
        /// Copies the log4net config template to the local profile folder, if missing.
        /// Sets the Log Path properties and starts log4net, watching the local config file
        /// </summary>
        /// <param name="log4netFileName">The local file name for the log4net config setting. App name for the file path is also appended.</param>
        /// <param name="log4netTemplateFileName">The name of the log4net config template, as found in the assembly folder</param>
        public static void Init(string log4netFileName = "log4net.config", string log4netTemplateFileName = "log4net_template.config")
        {
            #region Get Asm Name

            // The entry assembly is used rather than this library's assembly, so each application
            // using this helper gets its own profile folder and its own template location.
            Assembly asm = Assembly.GetEntryAssembly();

            String appName = asm.GetName().Name;

            #endregion Get Asm Name

            #region Local Config Paths

            String appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            // For example, with appName "Viewer" the config ends up at
            // <ApplicationData>\Lanbevel\TS\Viewer\log4net.config, and logs go to the Logs folder
            // beneath it.
            String subDir = Path.Combine("Lanbevel", "TS", appName);

            String localConfigPath = Path.Combine(appData, subDir, log4netFileName);

            #endregion Local Config Paths

            #region Ensure log4net file existence

            // The GlobalContext properties must be set before ConfigureAndWatch, because the
            // config file's log path reads them when the appenders are built. On any failure here,
            // the error is still raised through NewErrorLogEvent, even though log4net may not be
            // configured yet.
            try
            {
                // Create sub-dir if it doesn't exist
                Directory.CreateDirectory(Path.Combine(appData, subDir));

                // Does the local directory contain the log4net config file? If not, copy the template from the assembly directory
                if (!File.Exists(localConfigPath))
                {
                    // The template is copied only when no local file exists, so a user's edited
                    // copy is never overwritten. The template is taken from the entry assembly's
                    // folder, not the working directory.
                    File.Copy(Path.Combine(Path.GetDirectoryName(asm.Location), log4netTemplateFileName), localConfigPath);
                }

                #region Set global variables for logging

                // Set the base profile path used by the log path in the config file.
                log4net.GlobalContext.Properties["BaseProfilePath"] = appData;
                // Set the sub directory for the log files
                log4net.GlobalContext.Properties["SubDirPath"] = Path.Combine(subDir, "Logs");
                // Set the application name for display in the log
                log4net.GlobalContext.Properties["AppName"] = appName;
                #endregion Set global variables for logging

                #region Start Log4Net with local config watcher

                // Start XmlConfigurator for logging.
                // This does not change the log path after logging has started.
                log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo(localConfigPath));

                #endregion Start Log4Net with local config watcher
            }
            catch (Exception ex)
            {
                // Report the exception as an error log entry
                Error(null, ex.ToString());
            }

            #endregion Ensure log4net file existence
        }
        #endregion Log4Net setup members

        #region Logging Members

        /// <summary>
        /// logs an Information message
        /// </summary>
        /// <param name="source">the source of the log</param>
        /// <param name="message">the message to log</param>
        public static void Info(object source, string message)
        {
            Info(source, message, false);
        }
        /// <summary>
        /// logs an Information message
        /// </summary>
        /// <param name="source">the source of the log</param>
        /// <param name="message">the message to log</param>
        /// <param name="LogAsDebug">emits a debug log rather than an info log</param>
        public static void Info(object source, string message, bool LogAsDebug)
        {
            if (!LogAsDebug)
            {
                // The event fires before the log4net write. A handler that throws stops this entry
                // from reaching log4net.
                FireNewInfoLogEvent(source, message);
                For(source).Info(message);
            }
            else
            {
                // Debug output raises NewDebugLogEvent, not NewInfoLogEvent, so info listeners do
                // not see it.
                Debug(source, message);
            }
        }

        /// <summary>
        /// logs a Debugging message
        /// </summary>
        /// <param name="source">the source of the log</param>
        /// <param name="message">the message to log</param>
        public static void Debug(object source, string message)
        {
            FireNewDebugLogEvent(source, message);
            For(source).Debug(message);
        }

        /// <summary>
        /// logs an error message
        /// </summary>
        /// <param name="source">the source of the log</param>
        /// <param name="message">the message to log</param>
        public static void Error(object source, string message)
        {
            FireNewErrorLogEvent(source, message);
            For(source).Error(message);
        }

        /// <summary>
        /// logs an exception
        /// </summary>
        /// <param name="source">the source of the log</param>
        /// <param name="exception">the exception to log</param>
        public static void Exception(object source, Exception exception)
        {
            // Listeners get only the message text. log4net gets the full exception with its stack
            // trace. The exception must not be null, because its Message is read here.
            FireNewErrorLogEvent(source, exception.Message);
            For(source).Error(exception.Message, exception);
        }

        #endregion Logging Members

        #region Internal Logging

        /// <summary>
        /// The internal logger's delegate function header.
        /// </summary>
        /// <param name="logMessage">Information log entry</param>
        public delegate void NewInfoLogEventHandler(object source, String logMessage);
        /// <summary>
        /// The event that will be fired by the logger if a class wants to use logging.
        /// </summary>
        public static event Log.NewInfoLogEventHandler NewInfoLogEvent;

        /// <summary>
        /// This is the method that actually causes the internal logging event to be fired.
        /// </summary>
        /// <param name="Log">Information log entry</param>
        static private void FireNewInfoLogEvent(object source, String Log)
        {
            String newLog = Log;
            // With no subscribers the event is null, and the message only goes to log4net.
            if (NewInfoLogEvent != null) { NewInfoLogEvent(source, newLog); }
        }


        /// <summary>
        /// The internal logger's delegate function header.
        /// </summary>
        /// <param name="logMessage">Debug log entry</param>
        public delegate void NewDebugLogEventHandler(object source, String logMessage);
        /// <summary>
        /// The event that will be fired by the logger if a class wants to use logging.
        /// </summary>
        public static event Log.NewDebugLogEventHandler NewDebugLogEvent;

        /// <summary>
        /// This is the method that actually causes the internal logging event to be fired.
        /// </summary>
        /// <param name="Log">Debug log entry</param>
        static private void FireNewDebugLogEvent(object source, String Log)
        {
            String newLog = Log;
            if (NewDebugLogEvent != null) { NewDebugLogEvent(source, newLog); }
        }



        /// <summary>
        /// The internal logger's delegate function header.
        /// </summary>
        /// <param name="logMessage">Error log entry</param>
        public delegate void NewErrorLogEventHandler(object source, String logMessage);
        /// <summary>
        /// The event that will be fired by the logger if a class wants to use logging.
        /// </summary>
        public static event Log.NewErrorLogEventHandler NewErrorLogEvent;

        /// <summary>
        /// This is the method that actually causes the internal logging event to be fired.
        /// </summary>
        /// <param name="Log">Error log entry</param>
        static private void FireNewErrorLogEvent(object source, String Log)
        {
            String newLog = Log;
            if (NewErrorLogEvent != null) { NewErrorLogEvent(source, newLog); }
        }

        #endregion Internal Logging


        #region log4net

        /// <summary>
        /// Returns a specific logger for an object
        /// </summary>
        /// <param name="LoggedObject">Object whose type should be logged</param>
        /// <returns>Returns an ILog interface belonging to the object's type</returns>
        private static ILog For(object LoggedObject)
        {
            // A null source, as used by Init's error path, falls back to the root logger.
            if (LoggedObject != null)
                return For(LoggedObject.GetType());
            else
                return For((Type)null);
        }

        /// <summary>
        /// Returns a specific logger for a type
        /// </summary>
        /// <param name="ObjectType">Type to log</param>
        /// <returns>Returns an ILog interface belonging to the objects type</returns>
        private static ILog For(Type ObjectType, string ExtraLoggingMessage = null)
        {
            // Logger names follow the type's full name, for example
            // "Lanbevel.Support.Logging.Log". An extra message is added as a child name, such as
            // "Lanbevel.Support.Logging.Log.Startup", so the log4net hierarchy still applies to
            // it.
            if (ObjectType != null)
                if (string.IsNullOrEmpty(ExtraLoggingMessage))
                    return LogManager.GetLogger(ObjectType.FullName);
                else
                    return LogManager.GetLogger(ObjectType.FullName + "." + ExtraLoggingMessage);
            else
                return LogManager.GetLogger(string.Empty); // <- This is the default logger
        }
        #endregion log4net
    }
}
