using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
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
        /// A name that none of existingNames has (compared with comparison): name itself when it is
        /// free, else the name built with format from the prefix that pattern's first group takes out
        /// of name and the first free number from number on (pattern's second group is the number
        /// part). E.g. "Role 2" with "Role 2" taken, number 2, pattern "^(Role) ([0-9]*)$" and format
        /// "{0} {1}" gives "Role 3".
        /// </summary>
        public static string CalculateCopyOf(this string name, IEnumerable<string> existingNames, int number, string pattern, string format, StringComparison comparison)
        {
            var names = existingNames.Where(existing => existing != null).ToList();
            Func<string, bool> isTaken = candidate => names.Any(existing => string.Equals(existing, candidate, comparison));
            if (!isTaken(name))
            {
                return name;
            }

            var match = Regex.Match(name, pattern, comparison == StringComparison.OrdinalIgnoreCase || comparison == StringComparison.CurrentCultureIgnoreCase || comparison == StringComparison.InvariantCultureIgnoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
            var prefix = match.Success ? match.Groups[1].Value : name;
            string result;
            do
            {
                result = string.Format(CultureInfo.InvariantCulture, format, prefix, number++);
            }
            while (isTaken(result));
            return result;
        }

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
