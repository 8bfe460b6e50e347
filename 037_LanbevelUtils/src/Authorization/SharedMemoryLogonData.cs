/*
 * Passes logon requests between processes through a named, 512-byte Windows memory mapping backed
 * by the paging file. The constructor creates or opens the mapping by name. Write serializes the
 * current LogonData into it as a 4-byte length followed by the payload, and Read copies those
 * bytes back and deserializes them, replacing the data held in memory. SetLogonData ties these
 * together: it reads the block, applies command-line switches, bumps Version for a logon or
 * logoff, and writes the block back. The properties change only the in-memory copy until Write is
 * called.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using log4net;
using log4net.Util;

namespace Lanbevel.Utils.Authorization
{
    public class SharedMemoryLogonData : IDisposable
    {
        [Serializable]
        internal class LogonData
        {
            public int version;
            public SharedMemoryAction action;
            public string user;
            public string password;
            public string project;
            public IntPtr windowHandle = IntPtr.Zero;
        }
        /// <summary>
        /// The total mapping size; 4 bytes hold the length prefix, which leaves 508 bytes for the
        /// serialized payload.
        /// </summary>
        const UInt32 MemSize = 512;
        const uint FileMapWrite = 0x0002;
        const uint FileMapRead = 0x0004;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(SharedMemoryLogonData));

        private LogonData logonData = new LogonData();
        private string sharedMemoryName;
        private IntPtr memHandle = IntPtr.Zero;
        private bool isDisposed = false;

        /// <summary>
        /// These values match the Win32 page-protection flags PAGE_READONLY and PAGE_READWRITE that
        /// CreateFileMapping takes.
        /// </summary>
        private enum MemoryAccess : uint
        {
            ReadOnly = 0x0002,
            ReadWrite = 0x0004,
        }

        public SharedMemoryLogonData(string sharedMemoryName)
        {
            this.sharedMemoryName = sharedMemoryName;
            // A handle of -1 (INVALID_HANDLE_VALUE) backs the mapping with the paging file; if a
            // mapping with this name already exists, Windows opens that one, so separate processes
            // reach the same block.
            memHandle = NativeMethods.CreateFileMapping(new IntPtr(-1),
                IntPtr.Zero,
                (uint)MemoryAccess.ReadWrite, 
                0, 
                MemSize,
                sharedMemoryName);
            if (memHandle == IntPtr.Zero)
            {
                throw new SharedMemoryException("Creating Shared Memory failed.");
            }
        }

        ~SharedMemoryLogonData()
        {
            Dispose(false);
        }

        // Properties
        public IntPtr WindowHandle
        {
            get { return logonData.windowHandle; }
            set { logonData.windowHandle = value; }
        }
        public SharedMemoryAction Action
        {
            get { return logonData.action; }
            set { logonData.action = value; }
        }
        public String Logon
        {
            get { return logonData.user; }
            set { logonData.user = value; }
        }
        public String Password
        {
            get { return logonData.password; }
            set { logonData.password = value; }
        }
        public int Version
        {
            get { return logonData.version; }
            set { logonData.version = value; }
        }
        public string Project
        {
            get { return logonData.project; }
            set { logonData.project = value; }
        }

        public void Write()
        {
            IntPtr ptr = NativeMethods.MapViewOfFile(memHandle, FileMapWrite, 0, 0, MemSize);
            if (ptr == IntPtr.Zero)
            {
                throw new SharedMemoryException("Creating a view of Shared Memory failed.");
            }
            using (MemoryStream ms = new MemoryStream())
            {
                SerializeLogonData(ms, logonData);
                byte[] data = ms.ToArray();
                ms.Close();

                // The payload is cut to 508 bytes; for a 600-byte payload the prefix stores 508
                // and the last 92 bytes are dropped, so Read then fails to deserialize and falls
                // back to empty data.
                int length = (int)Math.Min(data.Length, MemSize - 4);
                Marshal.WriteInt32(ptr, length);
                for (int i = 0; i < length; ++i)
                {
                    Marshal.WriteByte(ptr, i + 4, data[i]);
                }
            }
            NativeMethods.UnmapViewOfFile(ptr);
            NativeMethods.CloseHandle(ptr);
        }

        public void Read()
        {
            IntPtr ptr = NativeMethods.MapViewOfFile(memHandle, FileMapRead, 0, 0, MemSize);
            if (ptr == IntPtr.Zero)
            {
                throw new SharedMemoryException("Creating a view of Shared Memory failed.");
            }
            // A new paging-file mapping starts zeroed, so before any Write the prefix reads 0 and
            // no bytes are copied.
            int fileSize = Marshal.ReadInt32(ptr);
            // A negative or oversized prefix is treated as empty rather than read past the
            // 512-byte view.
            if (fileSize < 0 || fileSize > MemSize - 4)
            {
                fileSize = 0;
            }
            byte[] data = new byte[fileSize];
            for (int i = 0; i < fileSize; ++i)
            {
                data[i] = Marshal.ReadByte(ptr, i+4);
            }
            using (MemoryStream stream = new MemoryStream(data))
            {
                stream.Seek(0, SeekOrigin.Begin);
                try
                {
                    // An empty or truncated payload makes the reader throw, and the catch replaces
                    // the data with a default LogonData (version 0, null strings) instead of
                    // passing the error on.
                    logonData = DeserializeLogonData(stream);
                }
                catch
                {
                    logonData = new LogonData();
                }
            }
            NativeMethods.UnmapViewOfFile(ptr);

            try
            {
                NativeMethods.CloseHandle(ptr);
            }
            catch (Exception ex)
            {
                Logger.DebugExt("Problem closing handle", ex);
            }
        }

        public void SetLogonData(string[] args)
        {
            // Reading first carries over the stored Version, so the increment below continues from
            // the last written value.
            Read();
            string login = null;
            string password = null;
            bool loginFound = false;
            bool passwordFound = false;
            bool logOff = false;
            string project = null;
            bool projectFound = false;
            // A switch sets a pending flag, and the next argument that is not a switch fills it.
            // Pending flags are checked in the order login, password, project, so '-login
            // -password x' assigns x to the login. '-logoff' stops the scan at once.
            foreach (var arg in args)
            {
                if (arg == "-logoff")
                {
                    logOff = true;
                    break;
                }
                if (arg == "-login")
                {
                    loginFound = true;
                    continue;
                    
                }
                if (arg == "-password")
                {
                    passwordFound = true;
                    continue;
                }
                if (arg == "-project")
                {
                    projectFound = true;
                    continue;
                }

                if (loginFound)
                {
                    login = arg;
                    loginFound = false;
                    continue;
                }
                if (passwordFound)
                {
                    password = arg;
                    passwordFound = false;
                    continue;
                }
                if (projectFound)
                {
                    project = arg;
                    projectFound = false;
                    continue;
                }
            }

            // Logoff wins over any login given before it, and only a logon or a logoff bumps
            // Version; for a stored Version 3, '-login user1 -password pw' writes Version 4 with
            // Action Logon and a null Project.
            if (logOff)
            {
                Version++;
                Action = SharedMemoryAction.Logoff;
            }
            else if (login != null)
            {
                Version++;
                Logon = login;
                Password = password;
                Project = project;
                Action = SharedMemoryAction.Logon;
            }
            else
            {
                // With neither switch, Action becomes None, but the user, password and project
                // that were read stay and are written back.
                Action = SharedMemoryAction.None;
            }

            Write();
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            // Clears the stored handle values and marks the instance disposed; any later call
            // returns early.
            memHandle = IntPtr.Zero;
            WindowHandle = IntPtr.Zero;
            isDisposed = true;
        }

        private static void SerializeLogonData(Stream stream, LogonData data)
        {
            using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                // BinaryWriter writes ints little-endian and strings in UTF-8 with a length
                // prefix; the window handle is widened to 64 bits, so the layout is the same in
                // 32-bit and 64-bit processes.
                writer.Write(data.version);
                writer.Write((int)data.action);
                WriteString(writer, data.user);
                WriteString(writer, data.password);
                WriteString(writer, data.project);
                writer.Write(data.windowHandle.ToInt64());
            }
        }

        private static LogonData DeserializeLogonData(Stream stream)
        {
            using (var reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                var data = new LogonData();
                data.version = reader.ReadInt32();
                data.action = (SharedMemoryAction)reader.ReadInt32();
                data.user = ReadString(reader);
                data.password = ReadString(reader);
                data.project = ReadString(reader);
                data.windowHandle = new IntPtr(reader.ReadInt64());
                return data;
            }
        }

        private static void WriteString(BinaryWriter writer, string value)
        {
            // A leading bool separates null from a string, so a null user, password or project
            // comes back as null rather than empty.
            writer.Write(value != null);
            if (value != null)
            {
                writer.Write(value);
            }
        }

        private static string ReadString(BinaryReader reader)
        {
            // Must mirror WriteString: false means null, and no string follows.
            return reader.ReadBoolean() ? reader.ReadString() : null;
        }

        private class NativeMethods
        {
            #region Shared Memory

            [DllImport("Kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
            internal static extern IntPtr CreateFileMapping(
               IntPtr hFile, 
               IntPtr lpAttributes, 
               uint flProtect, 
               UInt32 dwMaximumSizeHigh, 
               UInt32 dwMaximumSizeLow, 
               string lpName);

            [DllImport("Kernel32.dll")]
            internal static extern IntPtr MapViewOfFile(
               IntPtr hFileMappingObject, 
               uint dwDesiredAccess, 
               uint dwFileOffsetHigh, 
               uint dwFileOffsetLow, 
               uint dwNumberOfBytesToMap);

            [DllImport("Kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
            internal static extern bool UnmapViewOfFile(IntPtr lpBaseAddress);

            [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
            internal static extern bool CloseHandle(
               IntPtr hHandle
            );

            #endregion
        }
    }
}
