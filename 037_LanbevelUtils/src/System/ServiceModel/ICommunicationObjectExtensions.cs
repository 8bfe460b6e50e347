/*
 * Gives ICommunicationObject callback forms of Abort and Open. Every public overload only chooses
 * which of onSuccess, onError and onErrorFn stay null, and the Open overloads also wrap their
 * optional timeout in an IgnorableTimeout. PerformAbort and PerformOpen make the real call, run
 * onSuccess, and on any exception defer to Exception.Handle, rethrowing when it reports the
 * exception as unhandled. An onErrorFn that returns false therefore lets the exception reach the
 * caller unchanged.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using Lanbevel.Utils;

namespace System.ServiceModel
{
    [DebuggerStepThrough]
    public static class ICommunicationObjectExtensions
    {
        #region Abort

        #region Parameters

        public static void Abort(this ICommunicationObject commObj, Action<Exception> onError)
        {
            commObj.PerformAbort(null, onError, null);
        }

        public static void Abort(this ICommunicationObject commObj, Func<Exception, bool> onErrorFn)
        {
            commObj.PerformAbort(null, null, onErrorFn);
        }

        #endregion

        #region Dual Callbacks

        public static void Abort(this ICommunicationObject commObj, Action onSuccess, Action<Exception> onError)
        {
            commObj.PerformAbort(onSuccess, onError, null);
        }

        public static void Abort(this ICommunicationObject commObj, Action onSuccess, Func<Exception, bool> onErrorFn)
        {
            commObj.PerformAbort(onSuccess, null, onErrorFn);
        }

        #endregion

        #endregion

        #region Open

        #region Parameters

        public static void Open(this ICommunicationObject commObj, Action<Exception> onError)
        {
            // Without a TimeSpan argument the IgnorableTimeout is built with no value, and
            // PerformOpen decides from its Ignore flag whether to call Open() or Open(TimeSpan).
            commObj.PerformOpen(new IgnorableTimeout(), null, onError, null);
        }

        public static void Open(this ICommunicationObject commObj, Func<Exception, bool> onErrorFn)
        {
            commObj.PerformOpen(new IgnorableTimeout(), null, null, onErrorFn);
        }

        #endregion

        #region Dual Callbacks

        public static void Open(this ICommunicationObject commObj, Action onSuccess, Action<Exception> onError)
        {
            commObj.PerformOpen(new IgnorableTimeout(), onSuccess, onError, null);
        }

        public static void Open(this ICommunicationObject commObj, Action onSuccess, Func<Exception, bool> onErrorFn)
        {
            commObj.PerformOpen(new IgnorableTimeout(), onSuccess, null, onErrorFn);
        }

        #endregion

        #region Parameters w/Timeout

        public static void Open(this ICommunicationObject commObj, TimeSpan timeout, Func<Exception, bool> onErrorFn)
        {
            commObj.PerformOpen(new IgnorableTimeout(timeout), null, null, onErrorFn);
        }

        #endregion

        #region Dual Callbacks w/Timeout

        public static void Open(this ICommunicationObject commObj, TimeSpan timeout, Action onSuccess, Action<Exception> onError)
        {
            commObj.PerformOpen(new IgnorableTimeout(timeout), onSuccess, onError, null);
        }

        public static void Open(this ICommunicationObject commObj, TimeSpan timeout, Action onSuccess, Func<Exception, bool> onErrorFn)
        {
            commObj.PerformOpen(new IgnorableTimeout(timeout), onSuccess, null, onErrorFn);
        }

        #endregion

        #endregion

        #region PerformAbort

        private static void PerformAbort(this ICommunicationObject commObj, Action onSuccess, Action<Exception> onError, Func<Exception, bool> onErrorFn)
        {
            try
            {
                // onSuccess runs inside the try after Abort returns, so an exception it throws
                // goes to the same error callbacks as one from Abort.
                commObj.Abort();
                if (onSuccess != null) onSuccess();
            }
            catch (Exception ex)
            {
                bool exIsHandled = ex.Handle(onError, onErrorFn);
                if (!exIsHandled)
                {
                    throw;
                }
            }
        }

        #endregion

        #region PerformOpen

        private static void PerformOpen(this ICommunicationObject commObj, IgnorableTimeout timeout, Action onSuccess, Action<Exception> onError, Func<Exception, bool> onErrorFn)
        {
            try
            {
                // Ignore selects the overload: when it is set, Open() runs with the object's own
                // default timeout; otherwise the wrapped TimeSpan is passed to Open(TimeSpan).
                if (timeout.Ignore)
                {
                    commObj.Open();
                }
                else
                {
                    commObj.Open(timeout.TimeSpan);
                }
                // onSuccess runs only after Open returns without throwing, and it is still inside
                // the try.
                if (onSuccess != null) onSuccess();
            }
            catch (Exception ex)
            {
                // Handle returns the onErrorFn result when one is given, true after calling
                // onError, and false when there is no callback; false leads to the bare rethrow
                // below, which keeps the original stack trace.
                bool exIsHandled = ex.Handle(onError, onErrorFn);
                if (!exIsHandled)
                {
                    throw;
                }
            }
        }

        #endregion

    }
}
