using System;

namespace System
{
    /// <summary>
    /// Extension methods to handle exceptions thrown while making Performing action/function
    /// </summary>
    public static class ExceptionExtensions
    {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(ExceptionExtensions));

        #region regular

        //Return true if exception is handled
        public static bool Handle(this Exception exception, Action<Exception> onError, Func<Exception, bool> onErrorFn)
        {
            // The guard avoids building the format string when debug output is off.
            if (Logger.IsDebugEnabled) Logger.DebugFormat("Handle exception: {0}", exception.GetType().FullName);

            //Set default value
            bool handled = true;
            // onErrorFn takes precedence over onError when both are given; onError is then never
            // called.
            if (onErrorFn != null)
            {
                Logger.Debug("   Using error function ...");
                // The function's result decides the outcome: false makes the caller rethrow the
                // original exception.
                handled = onErrorFn(exception);
                if (!handled)
                {
                    Logger.Debug("   Error function did not handle exception -> rethrow");
                }
            }
            else if (onError != null)
            {
                Logger.Debug("   Using error action ...");
                // An error action cannot refuse the exception, so it always counts as handled.
                onError(exception);
                //handled = true --> by default handled = true
            }
            else
            {
                // With neither callback the exception is reported as unhandled, so callers rethrow
                // and behave as if no wrapper were used.
                Logger.Debug("   No callback -> rethrow");

                //No onError handler -> rethrow exception
                handled = false;
            }

            return handled;
        }

        #endregion
    }
}
