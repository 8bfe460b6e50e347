/*
 * Splits a command line string into arguments using the Windows shell's parsing rules and copies
 * them into managed strings.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace Lanbevel.Utils.Application.Win32
{
    internal static class Shell32Imports
    {
        #region NativeMethods
        private static class NativeMethods
        {
            [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
            internal static extern IntPtr CommandLineToArgvW([MarshalAs(UnmanagedType.LPWStr)] string cmdLine, out int numArgs);
        }
        #endregion

        #region Methods

        public static string[] GetCommandLineArguments(string cmdLine)
        {
            IntPtr pArgAry = IntPtr.Zero;
            try
            {
                int argc = 0;
                pArgAry = NativeMethods.CommandLineToArgvW(cmdLine, out argc);
                // A null array pointer means the split failed.
                if (pArgAry == IntPtr.Zero)
                {
                    throw new Win32Exception();
                }

                var args = new string[argc];
                for (int i = 0; i < argc; i++)
                {
                    // The native result is an array of argc string pointers; element i sits at i
                    // times the pointer size, e.g. offset 16 for i = 2 in a 64-bit process.
                    IntPtr pArg = Marshal.ReadIntPtr(pArgAry, i*Marshal.SizeOf(typeof(IntPtr)));
                    args[i] = Marshal.PtrToStringUni(pArg);
                }

                return args;
            }
            finally
            {
                // The whole array is released in one call after every string has been copied out,
                // so the returned strings do not depend on native memory.
                Kernel32Imports.LocalFree(pArgAry);
            }
        }
        #endregion
    }
}
