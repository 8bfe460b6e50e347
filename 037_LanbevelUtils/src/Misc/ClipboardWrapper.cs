/*
 * Routes every WinForms Clipboard call through one of two helpers that catch a COMException, yield
 * the thread and retry the call once. If the retry also throws a COMException, the shared
 * InAccessableClipboardHandler runs when set and the failure is otherwise swallowed;
 * value-returning calls then give their type's default. Exceptions of any other type pass straight
 * to the caller. The handler is a single static slot, so whoever sets it last receives every
 * failure.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Clipboard = System.Windows.Forms.Clipboard;
using TextDataFormat = System.Windows.Forms.TextDataFormat;

namespace Lanbevel.Utils.Misc
{
    /// <summary>
    /// Wrapper around the WinForms Clipboard class to work around the buggy
    /// unhandling of errors in the Clipboard code and some additional miscellaneous
    /// error handling.  Errors raised in various places around the Clipboard class
    /// require the use of the wrapper to make sure the error handling works correctly.
    /// The wrapper only wraps the methods it can see on the base WinForms Clipboard object.
    /// </summary>
    public static class ClipboardWrapper
    {
        #region Class Data

        /// <summary>
        /// Runs with no arguments after the second failure, not the first; null means failures are
        /// ignored silently.
        /// </summary>
        public static Action InAccessableClipboardHandler { get; set; }

        #endregion

        #region Public Methods

        public static void Clear()
        {
            // Clear follows the same once-retried scheme; if both attempts fail, nothing reports
            // it unless a handler is set.
            InvokeWrappedClipboardAction(Clipboard.Clear);
        }

        public static bool ContainsAudio()
        {
            // Like the other Contains methods, yields false when both attempts fail, which can't
            // be told apart from the format being absent.
            return InvokeWrappedClipboardFunction(Clipboard.ContainsAudio);
        }

        public static bool ContainsData(string format)
        {
            return InvokeWrappedClipboardFunction(() => Clipboard.ContainsData(format));
        }

        public static bool ContainsFileDropList()
        {
            return InvokeWrappedClipboardFunction(Clipboard.ContainsFileDropList);
        }

        public static bool ContainsImage()
        {
            return InvokeWrappedClipboardFunction(Clipboard.ContainsImage);
        }

        public static bool ContainsText()
        {
            return InvokeWrappedClipboardFunction(Clipboard.ContainsText);
        }

        public static bool ContainsText(TextDataFormat format)
        {
            return InvokeWrappedClipboardFunction(() => Clipboard.ContainsText(format));
        }

        /// <summary>
        /// Getters return null after two failures, so callers must allow for a null result.
        /// </summary>
        public static Stream GetAudioStream()
        {
            return InvokeWrappedClipboardFunction(Clipboard.GetAudioStream);
        }

        public static object GetData(string format)
        {
            return InvokeWrappedClipboardFunction(() => Clipboard.GetData(format));
        }

        public static System.Windows.Forms.IDataObject GetDataObject()
        {
            return InvokeWrappedClipboardFunction(Clipboard.GetDataObject);
        }

        public static System.Collections.Specialized.StringCollection GetFileDropList()
        {
            return InvokeWrappedClipboardFunction(Clipboard.GetFileDropList);
        }

        public static System.Drawing.Image GetImage()
        {
            return InvokeWrappedClipboardFunction(Clipboard.GetImage);
        }

        public static string GetText()
        {
            return InvokeWrappedClipboardFunction(Clipboard.GetText);
        }

        public static string GetText(TextDataFormat format)
        {
            return InvokeWrappedClipboardFunction(() => Clipboard.GetText(format));
        }

        public static void SetAudio(byte[] audioBytes)
        {
            InvokeWrappedClipboardAction(() => Clipboard.SetAudio(audioBytes));
        }

        public static void SetAudio(Stream audioStream)
        {
            InvokeWrappedClipboardAction(() => Clipboard.SetAudio(audioStream));
        }

        public static void SetData(string format, object data)
        {
            InvokeWrappedClipboardAction(() => Clipboard.SetData(format, data));
        }

        public static void SetDataObject(object data)
        {
            InvokeWrappedClipboardAction(() => Clipboard.SetDataObject(data));
        }

        public static void SetDataObject(object data, bool copy)
        {
            InvokeWrappedClipboardAction(() => Clipboard.SetDataObject(data, copy));
        }

        /// <summary>
        /// WinForms already retries up to retryTimes times with retryDelay milliseconds between
        /// tries; a COMException that still escapes gets the wrapper's one extra retry on top.
        /// </summary>
        public static void SetDataObject(object data, bool copy, int retryTimes, int retryDelay)
        {
            InvokeWrappedClipboardAction(() => Clipboard.SetDataObject(data, copy, retryTimes, retryDelay));
        }

        public static void SetFileDropList(System.Collections.Specialized.StringCollection filePaths)
        {
            InvokeWrappedClipboardAction(() => Clipboard.SetFileDropList(filePaths));
        }

        public static void SetImage(System.Drawing.Image image)
        {
            InvokeWrappedClipboardAction(() => Clipboard.SetImage(image));
        }

        public static void SetText(string text)
        {
            InvokeWrappedClipboardAction(() => Clipboard.SetText(text));
        }

        public static void SetText(string text, TextDataFormat format)
        {
            InvokeWrappedClipboardAction(() => Clipboard.SetText(text, format));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The lambda is run again as is, so its captured arguments, such as the data or format,
        /// are reused unchanged on the retry.
        /// </summary>
        private static void InvokeWrappedClipboardAction(Action func)
        {
            try
            {
                func();
            }
            catch (COMException)
            {
                // Sleep(0) gives up the rest of the thread's time slice so other ready threads can
                // run before the retry.
                Thread.Sleep(0);

                try
                {
                    func();
                }
                catch (COMException)
                {
                    // A handler that throws lets its exception escape to the caller of the public
                    // method.
                    if (InAccessableClipboardHandler != null)
                    {
                        InAccessableClipboardHandler();
                    }
                }
            }
        }

        /// <summary>
        /// Same retry scheme as the action helper, returning func's value from whichever attempt
        /// succeeds.
        /// </summary>
        private static T InvokeWrappedClipboardFunction<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (COMException)
            {
                Thread.Sleep(0);

                try
                {
                    return func();
                }
                catch (COMException)
                {
                    if (InAccessableClipboardHandler != null)
                    {
                        InAccessableClipboardHandler();
                    }
                    // default is false for bool results and null for Stream, Image, string and the
                    // other reference types.
                    return default;
                }
            }
        }

        #endregion
    }
}
