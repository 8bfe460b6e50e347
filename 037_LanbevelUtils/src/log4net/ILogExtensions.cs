using System;
using System.Diagnostics;
using log4net.Core;
using log4net.Layout;
using log4net.Repository;
using System.Reflection;

namespace log4net
{
    public static class ILogExtensions
    {
        #region log exception

        /// <summary>
        /// Logs without a caller message; the exception alone goes to Error.
        /// </summary>
        public static void LogErrorDetail(this ILog logger, Exception exception, bool includeStackTrace = false)
        {
            logger.LogErrorDetail(null, exception, includeStackTrace);
        }

        /// <summary>
        /// <para>If DEBUG is enabled, log exception and then go deep down to all Inner Exceptions</para>
        /// <para>If includeStackTrace is true, then print out the stack trace too (no matter it's DEBUG or INFO level)</para>
        /// </summary>
        public static void LogErrorDetail(this ILog logger, string message, Exception exception, bool includeStackTrace = false)
        {
            // An empty message is treated like null, so Error gets only the exception and not a
            // blank text.
            if (string.IsNullOrEmpty(message))
            {
                logger.Error(exception);
            }
            else
            {
                logger.Error(message, exception);
            }

            //In debug mode, we need more details
            if (logger.IsDebugEnabled)
            {
                // A type load failure keeps its real causes in LoaderExceptions rather than
                // InnerException, so it is walked separately.
                ReflectionTypeLoadException reflectionLoadException = exception as ReflectionTypeLoadException;
                if (reflectionLoadException != null)
                {
                    // The search directories and path are logged because they decide where
                    // dependent assemblies were looked for.
                    logger.InfoFormat("AppDomain base directory: {0}", AppDomain.CurrentDomain.BaseDirectory);
                    logger.InfoFormat("Current directory: {0}", Environment.CurrentDirectory);
                    logger.InfoFormat("Path environment variable: {0}", Environment.GetEnvironmentVariable("path"));

                    //Log more detail
                    foreach (Exception loaderException in reflectionLoadException.LoaderExceptions)
                    {
                        // Each loader exception recurses without the stack trace flag, so the
                        // trace is printed once, for the outer call only.
                        logger.LogErrorDetail(loaderException);
                    }
                }
                else if (exception.InnerException != null)
                {
                    // Recursion follows the InnerException chain to its end, one Error entry per
                    // level.
                    logger.LogErrorDetail(exception.InnerException);
                }

                //Print stack trace only if includeStackTrace is true
                if (includeStackTrace)
                {
                    // Environment.StackTrace is the current call stack at logging time, not the
                    // stack where the exception was thrown.
                    logger.Debug(Environment.StackTrace);
                }
            }
            else
            {
                // Written at Error level so the hint is seen even when only errors are logged.
                logger.Error("Enable DEBUG log to get detailed error information.");
            }
        }

        #endregion
    }
}
