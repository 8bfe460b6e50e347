using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Lanbevel.Utils.ExtensionMethods
{
    [Flags]
    public enum EFileAccess : uint
    {
        GenericRead = 0x80000000
    }

    public enum ECreationDisposition : uint
    {
        OpenExisting = 3
    }

    public static class StringExtensions
    {
        private const uint FileShareRead = 0x00000001;

        /// <summary>
        /// The pack URI of a resource path (e.g. "Resources/Templates.xaml") in the calling assembly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Uri ToLocalUri(this string path)
        {
            return path.ToLocalUri(Assembly.GetCallingAssembly());
        }

        /// <summary>
        /// The pack URI of a resource path in the given assembly:
        /// pack://application:,,,/ASSEMBLY;component/PATH.
        /// </summary>
        public static Uri ToLocalUri(this string path, Assembly assembly)
        {
            return new Uri($"pack://application:,,,/{assembly.GetName().Name};component/{path.TrimStart('/')}", UriKind.Absolute);
        }

        /// <summary>
        /// Opens the file at this path through CreateFile (Windows only); throws when it fails.
        /// </summary>
        public static SafeFileHandle ToFileHandle(this string path, EFileAccess access, ECreationDisposition creationDisposition)
        {
            SafeFileHandle handle = NativeMethods.CreateFile(path, access, FileShareRead, IntPtr.Zero, creationDisposition, 0, IntPtr.Zero);
            if (handle.IsInvalid)
            {
                throw new IOException(path, new Win32Exception(Marshal.GetLastWin32Error()));
            }
            return handle;
        }

        private static class NativeMethods
        {
            [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
            internal static extern SafeFileHandle CreateFile(string fileName, EFileAccess desiredAccess, uint shareMode, IntPtr securityAttributes,
                ECreationDisposition creationDisposition, uint flagsAndAttributes, IntPtr templateFile);
        }
    }
}
