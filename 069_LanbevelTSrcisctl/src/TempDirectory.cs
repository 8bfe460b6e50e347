/*
 * Creates and removes temporary directories either on the remote host over SSH or locally under
 * the application data folder. Each created instance stays in a shared static list until its own
 * removal succeeds, so RemoveAllAsync can clean up what is left. Local directories sit in a
 * per-process temp.<pid> folder, which lets later runs delete the folders of ended processes.
 */
using Lanbevel.Support.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Lanbevel.TS.rcis_ctl
{
	public class TempDirectory
	{
		private static readonly string remoteTempDirectory = "/tmp/rcis-ctl";

		private static readonly string localTempDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Lanbevel", "TS", Assembly.GetEntryAssembly().GetName().Name);

		private static List<TempDirectory> tempDirectories = new List<TempDirectory>();

		public string FullName
		{
			get;
			set;
		}

		public async Task RemoveAsync()
		{
			try
			{
				// The path prefix alone decides whether removal runs over SSH or on the local
				// disk.
				if (this.FullName.StartsWith(remoteTempDirectory))
				{
					Log.Debug(this, $"Clear remote temp directory {this.FullName}");
					await SshConnection.Instance.RunCommandAsync($"rm -rf {this.FullName}");
					// rmdir fails on a non-empty directory, so the shared parent goes only after
					// its last child.
					await SshConnection.Instance.RunCommandAsync($"rmdir {remoteTempDirectory}");
				}
				else
				{
					Log.Debug(this, $"Clear local temp directory {this.FullName}");
					await DeleteDirectoryAsync(FullName, true);
					string path = Path.Combine(localTempDirectory, $"temp.{Process.GetCurrentProcess().Id}");
					// The per-process folder is removed only when empty, which keeps this
					// process's other temp directories intact.
					if (Directory.GetFiles(path).Length == 0 && Directory.GetDirectories(path).Length == 0)
					{
						await DeleteDirectoryAsync(path);
					}
				}
				// Reached only on success; a failed removal keeps the entry listed, so
				// RemoveAllAsync tries it again.
				tempDirectories.Remove(this);
			}
			catch (Exception exception)
			{
				Log.Exception(null, exception);
			}
		}

		public static async Task<TempDirectory> MakeRemoteAsync()
		{
			TempDirectory tmpdir = new TempDirectory();
			Log.Debug(tmpdir, "Make remote temp directory");
			await SshConnection.Instance.RunCommandAsync($"mkdir -p {remoteTempDirectory} ; chmod a+w {remoteTempDirectory} ; sync");
			// The name is the first 10 hex digits of a fresh GUID, for example
			// /tmp/rcis-ctl/3f9a0c1b2d.
			tmpdir.FullName = $"{remoteTempDirectory}/{Guid.NewGuid().ToString("N").Substring(0, 10)}";
			await SshConnection.Instance.RunCommandAsync($"mkdir -p {tmpdir.FullName} ; chmod a+w {tmpdir.FullName} ; sync");
			Log.Debug(tmpdir, $"Made remote directory: {tmpdir.FullName}");
			tempDirectories.Add(tmpdir);
			return tmpdir;
		}

		public static async Task<TempDirectory> MakeLocalAsync()
		{
			TempDirectory tmpdir = new TempDirectory();
			Log.Debug(tmpdir, "Make local temp directory");
			tmpdir.FullName = Path.Combine(localTempDirectory, $"temp.{Process.GetCurrentProcess().Id}", Path.GetRandomFileName());
			await ClearOutdatedTempDirectoriesAsync();
			Directory.CreateDirectory(tmpdir.FullName);
			// Creation is retried every 50 ms until the directory is visible, with no limit on
			// attempts.
			while (!Directory.Exists(tmpdir.FullName))
			{
				await Task.Delay(50);
				Directory.CreateDirectory(tmpdir.FullName);
			}
			Log.Debug(tmpdir, $"Made local directory: {tmpdir.FullName}");
			tempDirectories.Add(tmpdir);
			return tmpdir;
		}

		public static async Task RemoveAllAsync()
		{
			// Iterates a copy because RemoveAsync removes entries from the shared list.
			foreach (TempDirectory tmpdir in tempDirectories.ToList())
			{
				try
				{
					await tmpdir.RemoveAsync();
				}
				catch (Exception exception)
				{
					Log.Exception(null, exception);
				}
			}
		}

		private static async Task ClearOutdatedTempDirectoriesAsync()
		{
			if (!Directory.Exists(localTempDirectory))
			{
				return;
			}
			string[] directories = Directory.GetDirectories(localTempDirectory, "temp*");
			foreach (string dir in directories)
			{
				int startIndex = dir.IndexOf(Path.DirectorySeparatorChar + "temp.");
				// A name matched by temp* that does not start with temp. gives -1 and is deleted
				// outright.
				if (startIndex > 0)
				{
					// The 6 skips the separator and temp., so .../temp.4312 yields 4312; names
					// with a non-numeric suffix are kept.
					if (int.TryParse(dir.Substring(startIndex + 6), out int procid))
					{
						try
						{
							// GetProcessById throws when no process has that id, and only then is
							// the folder deleted.
							Process.GetProcessById(procid);
						}
						catch
						{
							await DeleteDirectoryAsync(dir, true);
						}
					}
				}
				else
				{
					await DeleteDirectoryAsync(dir, true);
				}
			}
		}

		private static async Task DeleteDirectoryAsync(string path, bool recursive = false)
		{
			DateTime startTime = DateTime.Now;
			int ExceptionsCaught = 0;
			// Retries every 100 ms until the directory is gone, 10 deletes have failed or 60
			// seconds have passed; a failed delete is logged and never thrown.
			while (Directory.Exists(path) && ExceptionsCaught < 10)
			{
				if ((DateTime.Now - startTime).TotalSeconds >= 60.0)
				{
					break;
				}
				try
				{
					Directory.Delete(path, recursive);
				}
				catch (Exception exception)
				{
					ExceptionsCaught++;
					Log.Exception(null, exception);
				}
				await Task.Delay(100);
			}
		}
	}
}
