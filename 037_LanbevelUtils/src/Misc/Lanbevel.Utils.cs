using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Management;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Net;
using System.IO;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Utils.Misc
	{
		public static class MSMQHelper
		{
			public static string BuildFormatString(string server, string queueName)
			{
				bool local = false;
				//If the server is refered to as ".", "localhost", "127.0.0.1" or the name of the local computer then the queue is local
				if (server.Equals(".") || server.ToLower().Equals("localhost") || server.Equals("127.0.0.1")) {
					local = true;
				} else {
					string localhost = System.Net.Dns.GetHostName();
					if (server.ToLower().Equals(localhost.ToLower())) {
						local = true;
					} else {
						//As a last resort we need to resolve the hostname and check the ip addresses
						System.Net.IPHostEntry hostentry = System.Net.Dns.GetHostEntry(localhost);
						Array.ForEach(hostentry.AddressList, (ipaddress) =>
						{
							if (ipaddress.ToString().Equals(server)) {
								local = true;
							}
						});
					}
				}

				if (local) {
					// Local queues use the ".\queue" form. Remote ones need a direct format name,
					// shown in the comments below.
					return Path.Combine(".", queueName);
				} else {
					  //If it is an IP address the format name starts with FormatName:Direct=TCP:<MachineIPAddress>
					  //otherwise it starts with FormatName:Direct=OS:<serverName>
					const string ipv4Pattern = @"([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])";
					string format;
					// The pattern is not anchored, so any server string containing four dotted
					// octets takes the TCP form.
					if (Regex.Match(server, ipv4Pattern).Success) {
						format = @"FormatName:Direct=TCP:";
					} else {
						format = @"FormatName:Direct=OS:";
					}
					// Path.Combine inserts the backslash, for example "FormatName:Direct=OS:srv"
					// and "q" give "FormatName:Direct=OS:srv\q".
					return Path.Combine(format + server, queueName);
				}
			}

			/// <summary>
			/// A path with no colon, or a colon at index 0, counts as local. Otherwise it is local
			/// only when the text after the first colon starts with ".".
			/// "FormatName:Direct=OS:srv\q" gives "Direct=..." and so is not local, while "x:.\q"
			/// is local.
			/// </summary>
			public static bool IsLocal(string path)
			{
				int pos = path.IndexOf(":");

				return (pos <= 0 || path.Substring(pos + 1).StartsWith("."));
			}
		}
	}

namespace Lanbevel.Utils.Misc
	{
		#region Main Class

		/// <summary>
		/// For manipulate file and folder shares
		/// </summary>
		public sealed class NetShare : IDisposable
		{
			#region Constructors

			/// <summary>
			/// Object is typically constructed by other methods of this class
			/// </summary>
			/// <param name="share"></param>
			private NetShare(ManagementObject share)
			{
				this.share = share;
			}

			#endregion Constructors

			#region Static Methods

			/// <summary>
			/// Create a share
			/// </summary>
			/// <param name="path">Path of file or folder</param>
			/// <param name="name">Share name</param>
			/// <returns>NetShare object for the new share</returns>
			public static NetShare Create(string path, string name)
			{
				return Create (".", path, ShareType.DiskDrive, name, -1, null, null);
			}

			/// <summary>
			/// Create a share
			/// </summary>
			/// <param name="path">Path of file or folder</param>
			/// <param name="name">Share name</param>
			/// <param name="password">Share password (read-only share)</param>
			/// <returns>NetShare object for the new share</returns>
			public static NetShare Create(string path, string name, string password)
			{
				return Create (".", path, ShareType.DiskDrive, name, -1, null, password);
			}

			/// <summary>
			/// Create a share
			/// </summary>
			/// <param name="path">Path of file or folder</param>
			/// <param name="type">Type of share</param>
			/// <param name="name">Share name</param>
			/// <param name="maximumAllowed">Limit on number of simultaneous connections, or -1 for unlimited</param>
			/// <param name="description">Free-form share description</param>
			/// <param name="password">Password for read-only share</param>
			/// <returns>NetShare object for the new share</returns>
			public static NetShare Create(string path, ShareType type, string name, int maximumAllowed, string description, string password)
			{
				return Create (".", path, type, name, maximumAllowed, description, password);
			}

			/// <summary>
			/// Create a share
			/// </summary>
			/// <param name="computerName">Name of computer on which to create the share</param>
			/// <param name="path">Path of file or folder</param>
			/// <param name="type">Type of share</param>
			/// <param name="name">Share name</param>
			/// <param name="maximumAllowed">Limit on number of simultaneous connections, or -1 for unlimited</param>
			/// <param name="description">Free-form share description</param>
			/// <param name="password">Password for read-only share</param>
			/// <returns>NetShare object for the new share</returns>
			public static NetShare Create(string computerName, string path, ShareType type, string name, int maximumAllowed, string description, string password)
			{
				ManagementClass shareClass = new ManagementClass(string.Format(@"\\{0}\root\cimv2:Win32_Share", computerName));
				try {
					int ret;
					// A negative limit passes null for MaximumAllowed, which Win32_Share.Create
					// takes as no connection limit. Otherwise the number is sent as given.
					if (maximumAllowed < 0) {
						ret = Convert.ToInt32(shareClass.InvokeMethod("Create", new object[7] { path, name, type, null, description, password, null }), CultureInfo.InvariantCulture);
					} else {
						ret = Convert.ToInt32(shareClass.InvokeMethod("Create", new object[7] { path, name, type, maximumAllowed, description, password, null }), CultureInfo.InvariantCulture);
					}
					// Win32_Share methods return 0 on success. Any other code is turned into an
					// exception by ThrowException.
					if (ret != 0) {
						ThrowException(ret);
					}
					// The share is read back after creation so the caller gets a live object with
					// its current properties. The caller owns it and should dispose it.
					return GetShare(computerName, name);
				} finally {
					shareClass.Dispose();
				}
			}

			/// <summary>
			/// Get information about an existing share
			/// </summary>
			/// <param name="computerName">Name of computer owning share</param>
			/// <param name="shareName">Share name of share to retrieve information about</param>
			/// <returns>NetShare object for the share</returns>
			public static NetShare GetShare(string computerName, string shareName)
			{
				// Get() loads the instance now, so a share that does not exist fails here rather
				// than on a later property read.
				ManagementObject share = new ManagementObject(string.Format(@"\\{0}\root\cimv2:Win32_Share.Name=""{1}""", computerName, shareName));
				share.Get();
				return new NetShare(share);
			}

			/// <summary>
			/// Get information about an existing share
			/// </summary>
			/// <param name="shareName">Share name of share to retrieve information about</param>
			/// <returns>NetShare object for the share</returns>
			public static NetShare GetShare(string shareName)
			{
				return GetShare(".", shareName);
			}

			/// <summary>
			/// Get a list of all file and folder shares on the computer
			/// </summary>
			/// <param name="computername"></param>
			/// <returns></returns>
			public static string[] GetShares(string computername)
			{
				ManagementClass shareClass = new ManagementClass(string.Format(@"\\{0}\root\cimv2:Win32_Share", computername));
				try {
					ArrayList alShares = new ArrayList();
					// Each enumerated instance is disposed right after its Name is read, so only
					// the names outlive the loop.
					foreach (ManagementObject share in shareClass.GetInstances()) {
						try {
							alShares.Add(share.GetPropertyValue("Name"));
						} finally {
							share.Dispose();
						}
					}
					return (string[]) alShares.ToArray(typeof(string));
				} finally {
					shareClass.Dispose();
				}
			}

			/// <summary>
			/// Get a list of all file and folder shares on the computer
			/// </summary>
			/// <returns></returns>
			public static string[] GetShares()
			{
				return GetShares(".");
			}

			/// <summary>
			/// Delete the share
			/// </summary>
			public void Delete()
			{
				int ret = Convert.ToInt32(share.InvokeMethod("Delete", null), CultureInfo.InvariantCulture);
				if (ret != 0) {
					ThrowException(ret);
				}
			}

			#endregion Static Methods

			#region Enums

			[FlagsAttribute]
			public enum AccessMasks
			{
				ListDirectory = 0x0001,
				AddFile = 0x0002,
				AddSubdirectory = 0x0004,
				ReadExtendedAttributes = 0x0008,
				WriteExtendedAttributes = 0x0010,
				Traverse = 0x0020,
				DeleteChild = 0x0040,
				ReadAttributes = 0x0080,
				WriteAttributes = 0x0100,
				Delete = 0x00010000,
				ReadControl = 0x00020000,
				WriteDac = 0x00040000,
				WriteOwner = 0x00080000,
				Synchronize = 0x00100000,
				/// <summary>
				/// The composite rights are sums of distinct single bits, so + gives the same value
				/// as |.
				/// </summary>
				Read = ReadAttributes + ListDirectory + ReadExtendedAttributes + ReadControl + Synchronize,
				ReadAndExecute = Read + Traverse,
				Write = AddFile + AddSubdirectory + WriteAttributes + WriteExtendedAttributes + Synchronize,
				Modify = ReadAndExecute | Write | Delete,
				FullControl = Modify | DeleteChild | WriteDac | WriteOwner
			}

			/// <summary>
			/// Share types
			/// </summary>
			public enum ShareType : uint
			{
				/// <summary>
				/// Disk drive
				/// </summary>
				DiskDrive = 0x00000000,
				/// <summary>
				/// Print queue
				/// </summary>
				PrintQueue = 0x00000001,
				/// <summary>
				/// Device
				/// </summary>
				Device = 0x00000002,
				/// <summary>
				/// IPC
				/// </summary>
				Ipc = 0x00000003,
				/// <summary>
				/// Disk drive admin share
				/// </summary>
				DiskDriveAdmin = 0x80000000,
				/// <summary>
				/// Print queue admin share
				/// </summary>
				PrintQueueAdmin = 0x80000001,
				/// <summary>
				/// Device admin share
				/// </summary>
				DeviceAdmin = 0x80000002,
				/// <summary>
				/// IPC admin share
				/// </summary>
				IpcAdmin = 0x80000003
			}

			#endregion Enums

			#region Public Properties

			/// <summary>
			/// Computer access rights mask for this share
			/// </summary>
			public AccessMasks AccessMask
			{
				get
				{
					return (AccessMasks) Convert.ToInt32(share.InvokeMethod("GetAccessMask", null), CultureInfo.InvariantCulture);
				}
			}

			/// <summary>
			/// Maximum connections allowed on this share
			/// </summary>
			public int AllowMaximum
			{
				get
				{
					return Convert.ToInt32(share.GetPropertyValue("AllowMaximum"), CultureInfo.InvariantCulture);
				}
				// Each setter writes back the current value of the other field, because
				// SetShareInfo replaces the limit and the description together. Passing a null
				// descriptor leaves the permissions as they are.
				set
				{
					SetShareInfo(value, Description, null);
				}
			}

			/// <summary>
			/// Share description
			/// </summary>
			public string Description
			{
				get
				{
					// A share with no description reports null, which is returned as is.
					return (string) share.GetPropertyValue("Description");
				}
				set
				{
					// A share with no limit reports null, which is written back as is.
					SetShareInfo(share.GetPropertyValue("MaximumAllowed"), value, null);
				}
			}

			/// <summary>
			/// Maximum connections specified for this share
			/// </summary>
			public int MaximumAllowed
			{
				get
				{
					return Convert.ToInt32(share.GetPropertyValue("MaximumAllowed"), CultureInfo.InvariantCulture);
				}
				set
				{
					SetShareInfo(value, Description, null);
				}
			}

			/// <summary>
			/// Share name
			/// </summary>
			public string Name
			{
				get
				{
					return share.GetPropertyValue("Name").ToString();
				}
			}

			/// <summary>
			/// Path of shared folder
			/// </summary>
			public string Path
			{
				get
				{
					return share.GetPropertyValue("Path").ToString();
				}
			}

			/// <summary>
			/// Share status
			/// </summary>
			public string Status
			{
				get
				{
					return share.GetPropertyValue("Status").ToString();
				}
			}

			/// <summary>
			/// Share type
			/// </summary>
			public ShareType Type
			{
				get
				{
					long shareType = Convert.ToInt64(share.GetPropertyValue("Type"), CultureInfo.InvariantCulture);
					int ret;
					// WMI reports Type as an unsigned 32-bit value. Admin shares set the high bit,
					// for example 0x80000000 for DiskDriveAdmin, which does not fit in an int. The
					// high bit is rebuilt with unchecked casts, so the result maps onto the
					// uint-based ShareType values instead of overflowing.
					if ((shareType & 0x80000000L) > 0) {
						ret = unchecked((int) (0x80000000L | Convert.ToInt64(shareType & 0x7fffffff, CultureInfo.InvariantCulture)));
					} else {
						ret = Convert.ToInt32(shareType, CultureInfo.InvariantCulture);
					}
					return (ShareType) unchecked((uint) ret);
				}
			}

			#endregion Public Properties

			#region Public Methods

			/// <summary>
			/// Release associated resources
			/// </summary>
			public void Dispose()
			{
				share.Dispose();
				GC.SuppressFinalize(this);
			}

			#endregion Public Methods

			#region Private Methods

			#region ThrowException

			/// <summary>
			/// Maps Win32_Share return codes to Win32 error codes, so callers get a Win32Exception
			/// with the system message. It always throws, including for codes it does not list.
			/// </summary>
			private static void ThrowException(int res)
			{
				switch (res) {
				case 2:
					throw new Win32Exception(0x41);
				case 9:
					throw new Win32Exception(0x4bf);
				case 10:
					throw new Win32Exception(0x7c);
				case 21:
					throw new Win32Exception(0x57);
				case 22:
					throw new Win32Exception(0x846);
				case 23:
					throw new Win32Exception(0x845);
				case 24:
					throw new Win32Exception(0x844);
				case 25:
					throw new Win32Exception(0x43);
				default:
					throw new Exception("Unknown error: " + res);
				}
			}

			#endregion ThrowException

			#region SetShareInfo

			/// <summary>
			/// Set share details
			/// </summary>
			/// <param name="maximumAllowed"></param>
			/// <param name="description"></param>
			/// <param name="descriptor"></param>
			private void SetShareInfo(object maximumAllowed, string description, ManagementBaseObject descriptor)
			{
				int ret = Convert.ToInt32(share.InvokeMethod("SetShareInfo", new object[3] { maximumAllowed, description, descriptor }), CultureInfo.InvariantCulture);
				if (ret != 0) {
					ThrowException(ret);
				}
			}

			#endregion SetShareInfo

			#endregion Private Methods

			#region Private Data

			readonly ManagementObject share;

			#endregion Private Data
		}

		#endregion Main Class
	}
namespace Lanbevel.Utils.Misc.DataStorage
	{
		public class ArchiveFile : IArchiveFile
		{
			public ArchiveFile(string path)
			{
				// Reads the whole file into memory at construction and keeps only its file name,
				// not the directory.
				name = Path.GetFileName(path);
				content = File.ReadAllBytes(path);
				attributes = new Dictionary<string, string>();
			}

			public ArchiveFile(string name, byte[] content)
			{
				this.name = name;
				this.content = content;
				attributes = new Dictionary<string, string>();
			}

			public ArchiveFile(string name, string tempFileName)
			{
				this.name = name;
				this.tempFileName = tempFileName;
				attributes = new Dictionary<string, string>();
			}

			public ArchiveFile(string name, string tempFileName, Dictionary<string, string> attributes)
			{
				this.name = name;
				this.tempFileName = tempFileName;
				this.attributes = attributes;
			}

			public string Name
			{
				get
				{
					return name;
				}
			}

			public byte[] Content
			{
				get
				{
					// File content is either held in memory or read fresh from tempFileName on
					// every access. Each read copies the whole file in 1 KB chunks, and the stream
					// owns and closes the handle.
					if (tempFileName == null) {
						return content;
					} else {
						Microsoft.Win32.SafeHandles.SafeFileHandle fileHandle = tempFileName.ToFileHandle(EFileAccess.GenericRead, ECreationDisposition.OpenExisting);
						using (MemoryStream memoryStream = new MemoryStream()) {
							using (FileStream input = new FileStream(fileHandle, FileAccess.Read)) {
								byte[] rbuff = new byte[1024];
								int read;
								while ((read = input.Read(rbuff, 0, 1024)) > 0) {
									memoryStream.Write(rbuff, 0, read);
								}
							}
							return memoryStream.ToArray();
						}
					}
				}
			}

			public Dictionary<string, string> Attributes
			{
				get
				{
					return attributes;
				}
			}

			private readonly Dictionary<string, string> attributes;
			private readonly byte[] content;
			private readonly string name;
			private readonly string tempFileName;
		}
	}
namespace Lanbevel.Utils.Misc.DataStorage
	{
		public class ArchiveFolder : IArchiveFolder
		{
			public ArchiveFolder(string name, Dictionary<string, string> attributes)
			{
				this.name = name;
				this.attributes = attributes;
			}

			public ArchiveFolder(string name)
			{
				this.name = name;
				attributes = new Dictionary<string, string>();
			}

			/// <summary>
			/// A folder made here has a null Name. It suits only the root, whose name is never used
			/// as a path.
			/// </summary>
			public ArchiveFolder()
			{
				attributes = new Dictionary<string, string>();
			}

			public Dictionary<string, string> Attributes
			{
				get
				{
					return attributes;
				}
			}

			public IEnumerable<ArchiveFile> Files
			{
				get
				{
					return files;
				}
			}

			public IEnumerable<ArchiveFolder> Folders
			{
				get
				{
					return folders;
				}
			}

			IEnumerable<IArchiveFile> IArchiveFolder.Files
			{
				get
				{
					return files.Cast<IArchiveFile>();
				}
			}

			IEnumerable<IArchiveFolder> IArchiveFolder.Folders
			{
				get
				{
					return folders.Cast<IArchiveFolder>();
				}
			}

			public string Name
			{
				get
				{
					return name;
				}
			}

			/// <summary>
			/// File names within a folder must be unique, ignoring case. A duplicate throws and the
			/// folder is left unchanged.
			/// </summary>
			public void AddFile(ArchiveFile file)
			{
				foreach (ArchiveFile a in files) {
					if (((IArchiveFile)a).Name.Equals(file.Name, StringComparison.InvariantCultureIgnoreCase)) {
						throw new InvalidOperationException("Filename exists.");
					}
				}
				files.Add(file);
			}

			/// <summary>
			/// Files are added one by one, so a duplicate part way leaves the earlier ones already
			/// added.
			/// </summary>
			public void AddFiles(IEnumerable<ArchiveFile> files)
			{
				foreach (ArchiveFile file in files) {
					AddFile(file);
				}
			}

			/// <summary>
			/// Folder names follow the same case-insensitive uniqueness rule as file names.
			/// </summary>
			public void AddFolder(ArchiveFolder folder)
			{
				foreach (ArchiveFolder f in folders) {
					if (((IArchiveFolder)f).Name.Equals(folder.Name, StringComparison.InvariantCultureIgnoreCase)) {
						throw new InvalidOperationException("Foldername exists.");
					}
				}
				folders.Add(folder);
			}

			public void AddFolders(IEnumerable<ArchiveFolder> folders)
			{
				foreach (ArchiveFolder folder in folders) {
					AddFolder(folder);
				}
			}

			public bool FileExists(string fileName)
			{
				return files.Exists((ArchiveFile a) => a.Name.Equals(fileName, StringComparison.InvariantCultureIgnoreCase));
			}

			public bool FolderExists(string folderName)
			{
				return folders.Exists((ArchiveFolder a) => a.Name.Equals(folderName, StringComparison.InvariantCultureIgnoreCase));
			}

			private readonly Dictionary<string, string> attributes;
			private readonly List<ArchiveFile> files = new List<ArchiveFile>();
			private readonly List<ArchiveFolder> folders = new List<ArchiveFolder>();
			private readonly string name;
		}
	}
namespace Lanbevel.Utils.Misc.DataStorage
	{
		public static class ArchiveUtilities
		{
			public static void UnzipArchiveFolder(IArchiveFolder folder, string destinationPath, bool overwrite)
			{
				if (!Directory.Exists(destinationPath)) {
					Directory.CreateDirectory(destinationPath);
				}
				// Subfolders are written before the files of this level. Every child name passes
				// through CombineWithinFolder, so a bad entry throws part way and leaves earlier
				// output on disk.
				foreach (IArchiveFolder nextFolder in folder.Folders) {
					string nextPath = CombineWithinFolder(destinationPath, nextFolder.Name);
					UnzipArchiveFolder(nextFolder, nextPath, overwrite);
				}
				foreach (IArchiveFile nextFile in folder.Files) {
					string destinationFile = CombineWithinFolder(destinationPath, nextFile.Name);
					// The non-short-circuit | evaluates File.Exists even when overwrite is true.
					// Existing files are skipped only when overwrite is false. Folders are always
					// merged into existing ones.
					if (!File.Exists(destinationFile) | overwrite) File.WriteAllBytes(destinationFile, nextFile.Content);
				}
			}

			/// <summary>
			/// Resolves a child entry name against basePath and rejects any result that is not
			/// strictly inside it, so names like "..\x" or rooted names cannot write outside the
			/// destination. The base gets a trailing separator first, so with base "C:\out" the
			/// path "C:\outer\a" does not pass as a prefix match. The comparison ignores case
			/// because Windows paths do. The relative combined form is returned, not the full one.
			/// </summary>
			private static string CombineWithinFolder(string basePath, string name)
			{
				string baseFull = Path.GetFullPath(basePath);
				if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)) {
					baseFull += Path.DirectorySeparatorChar;
				}
				string combined = Path.Combine(basePath, name);
				string full = Path.GetFullPath(combined);
				if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase)) {
					throw new InvalidOperationException(string.Format("Entry '{0}' lies outside the destination folder.", name));
				}
				return combined;
			}

			public static void ZipToArchiveFolder(string directoryPath, ArchiveFolder destinationArchiveFolder)
			{
				if (!Directory.Exists(directoryPath)) {
					throw new DirectoryNotFoundException(string.Format("Directory '{0}' not found", directoryPath));
				}
				RecursiveZipArchiveFolder(destinationArchiveFolder, directoryPath);
			}

			/// <summary>
			/// Subdirectories are archived before the files of each level. The case-insensitive
			/// name checks match the Windows file system, so enumeration normally raises no
			/// duplicate. All file content is loaded into memory.
			/// </summary>
			private static void RecursiveZipArchiveFolder(ArchiveFolder folder, string path)
			{
				foreach (string directoryPath in Directory.GetDirectories(path)) {
					ArchiveFolder archiveFolder = new ArchiveFolder(Path.GetFileName(directoryPath));
					folder.AddFolder(archiveFolder);
					RecursiveZipArchiveFolder(archiveFolder, directoryPath);
				}
				foreach (string filePath in Directory.GetFiles(path)) {
					ArchiveFile file = new ArchiveFile(filePath);
					folder.AddFile(file);
				}
			}
		}
	}
