/*
 * Wraps the kernel32 LocalFree call so that other interop code can release memory the system
 * allocated for it.
 */
using System.Runtime.InteropServices;
namespace Lanbevel.Utils.Application.Win32
{
    internal static class Kernel32Imports
    {
        #region NaitiveMethods
        private static class NativeMethods
        {
            [DllImport("kernel32.dll", SetLastError = true)]
            internal static extern System.IntPtr LocalFree(System.IntPtr handle);
        }
        #endregion

        #region Methods

        public static void LocalFree(System.IntPtr handle)
        {
            // The native return value is discarded, so a failed free goes unnoticed by callers.
            NativeMethods.LocalFree(handle);
        }
        #endregion
    }
}
