/*
 * Wraps MemoryStream.WriteTo in callback form: each public overload forwards to PerformWriteTo and
 * sets to null the callbacks it was not given. After a successful copy onSuccess runs. On failure
 * Exception.Handle chooses between the error function and the error action, and an exception that
 * neither handles is rethrown.
 */
using System;
using System.Diagnostics;

namespace System.IO
{
    [DebuggerStepThrough]
    public static class MemoryStreamExtensions
    {
        #region WriteTo

        #region Basic

        public static void WriteTo(this MemoryStream stream, Stream target, Action onSuccess)
        {
            stream.PerformWriteTo(target, onSuccess, null, null);
        }

        public static void WriteTo(this MemoryStream stream, Stream target, Action<Exception> onError)
        {
            stream.PerformWriteTo(target, null, onError, null);
        }

        public static void WriteTo(this MemoryStream stream, Stream target, Func<Exception, bool> onErrorFn)
        {
            stream.PerformWriteTo(target, null, null, onErrorFn);
        }

        #endregion

        #region Dual Callbacks

        public static void WriteTo(this MemoryStream stream, Stream target, Action onSuccess, Action<Exception> onError)
        {
            stream.PerformWriteTo(target, onSuccess, onError, null);
        }

        public static void WriteTo(this MemoryStream stream, Stream target, Action onSuccess, Func<Exception, bool> onErrorFn)
        {
            stream.PerformWriteTo(target, onSuccess, null, onErrorFn);
        }

        #endregion

        #region Parameters

        private static void PerformWriteTo(this MemoryStream stream, Stream target, Action onSuccess, Action<Exception> onError, Func<Exception, bool> onErrorFn)
        {
            try
            {
                // Calls the instance WriteTo, which writes the stream's whole contents to target;
                // onSuccess sits inside the try, so an exception it throws also reaches the error
                // callbacks.
                stream.WriteTo(target);
                if (onSuccess != null) onSuccess();
            }
            catch (Exception ex)
            {
                bool exIsHandled = ex.Handle(onError, onErrorFn);
                if (!exIsHandled)
                {
                    // A bare throw keeps the original stack trace.
                    throw;
                }
            }
        }

        #endregion

        #endregion
    }
}
