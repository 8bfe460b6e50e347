using System;
using System.Runtime.InteropServices;
using Mmf = System.IO.MemoryMappedFiles;

namespace IPStationConfig.IPStation
{
	/// <summary>
	/// Named shared memory that holds the main window handle of the running instance, so that a
	/// second start can bring that window to the front.
	/// </summary>
	public class MemoryMappedFile
	{
		public enum FileAccess
		{
			ReadOnly,
			ReadWrite
		}

		private readonly Mmf.MemoryMappedFile _file;
		private readonly Mmf.MemoryMappedViewAccessor _view;

		private MemoryMappedFile(Mmf.MemoryMappedFile file, FileAccess access)
		{
			_file = file;
			_view = file.CreateViewAccessor(0, 0, access == FileAccess.ReadWrite ? Mmf.MemoryMappedFileAccess.ReadWrite : Mmf.MemoryMappedFileAccess.Read);
		}

		public static MemoryMappedFile CreateMMF(string name, FileAccess access, int size)
		{
			return new MemoryMappedFile(Mmf.MemoryMappedFile.CreateOrOpen(name, size), access);
		}

		public void WriteHandle(IntPtr handle)
		{
			_view.Write(0, handle.ToInt64());
		}

		public static IntPtr ReadHandle(string name)
		{
			using (var file = Mmf.MemoryMappedFile.OpenExisting(name))
			using (var view = file.CreateViewAccessor(0, 8, Mmf.MemoryMappedFileAccess.Read))
			{
				return new IntPtr(view.ReadInt64(0));
			}
		}
	}

	/// <summary>
	/// user32 calls that raise the window of the running instance.
	/// </summary>
	internal static class Win32
	{
		[DllImport("user32.dll")]
		public static extern bool IsIconic(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll")]
		public static extern bool UpdateWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);
	}
}
