/*
 * Adds callback forms of Stream.Flush and Stream.Write, plus a ReadToEnd helper. Each Flush or
 * Write overload only fixes which of onSuccess, onError and onErrorFn are null, then hands off to
 * PerformFlush or PerformWrite. Those make the real stream call and then run onSuccess. On any
 * exception they ask Exception.Handle: a non-null onErrorFn decides by its return value; otherwise
 * onError is called and the exception counts as handled; with neither callback the exception is
 * rethrown.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace System.IO
{
    [DebuggerStepThrough]
    public static class StreamExtensions
    {
        #region Flush

        #region Basic

        /// <summary>
        /// These overloads do not clash with the instance Flush(), which takes no arguments, so a
        /// plain stream.Flush() still binds to the instance method.
        /// </summary>
        public static void Flush(this Stream stream, Action onSuccess)
        {
            stream.PerformFlush(onSuccess, null, null);
        }

        public static void Flush(this Stream stream, Action<Exception> onError)
        {
            stream.PerformFlush(null, onError, null);
        }

        public static void Flush(this Stream stream, Func<Exception, bool> onErrorFn)
        {
            stream.PerformFlush(null, null, onErrorFn);
        }

        #endregion

        #region Dual Callbacks

        public static void Flush(this Stream stream, Action onSuccess, Action<Exception> onError)
        {
            stream.PerformFlush(onSuccess, onError, null);
        }

        public static void Flush(this Stream stream, Action onSuccess, Func<Exception, bool> onErrorFn)
        {
            stream.PerformFlush(onSuccess, null, onErrorFn);
        }

        #endregion

        #endregion

        #region Write

        #region Basic

        public static void Write(this Stream stream, byte[] buffer, int offset, int count, Action onSuccess)
        {
            stream.PerformWrite(buffer, offset, count, onSuccess, null, null);
        }

        public static void Write(this Stream stream, byte[] buffer, int offset, int count, Action<Exception> onError)
        {
            stream.PerformWrite(buffer, offset, count, null, onError, null);
        }

        public static void Write(this Stream stream, byte[] buffer, int offset, int count, Func<Exception, bool> onErrorFn)
        {
            stream.PerformWrite(buffer, offset, count, null, null, onErrorFn);
        }

        #endregion

        #region Dual Callbacks

        public static void Write(this Stream stream, byte[] buffer, int offset, int count, Action onSuccess, Action<Exception> onError)
        {
            stream.PerformWrite(buffer, offset, count, onSuccess, onError, null);
        }

        public static void Write(this Stream stream, byte[] buffer, int offset, int count, Action onSuccess, Func<Exception, bool> onErrorFn)
        {
            stream.PerformWrite(buffer, offset, count, onSuccess, null, onErrorFn);
        }

        #endregion

        #endregion

        #region Read

        /// <summary>
        /// Reads from the stream's current position in 16384-byte chunks until Read returns 0, so
        /// an empty or exhausted stream yields an empty array; the source stream is left open.
        /// </summary>
        public static byte[] ReadToEnd(this Stream stream)
        {
            byte[] buffer = new byte[16384];

            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                // Read may return fewer bytes than asked, so only the bytes read are copied; a
                // 20000-byte stream takes one read of 16384, one of 3616, then one that returns 0.
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        #endregion

        #region PerformFlush

        private static void PerformFlush(this Stream stream, Action onSuccess, Action<Exception> onError, Func<Exception, bool> onErrorFn)
        {
            try
            {
                stream.Flush();
                if (onSuccess != null) onSuccess();
            }
            catch (Exception ex)
            {
                bool exIsHandled = ex.Handle(onError, onErrorFn);
                if (!exIsHandled)
                {
                    // Rethrows only when Handle returns false; a bare throw keeps the original
                    // stack trace.
                    throw;
                }
            }
        }

        #endregion

        #region PerformWrite

        private static void PerformWrite(this Stream stream, byte[] buffer, int offset, int count, Action onSuccess, Action<Exception> onError, Func<Exception, bool> onErrorFn)
        {
            try
            {
                // Instance methods win over extension methods, so this calls Stream.Write itself
                // rather than recursing into the callback overloads.
                stream.Write(buffer, offset, count);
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
    }
}
