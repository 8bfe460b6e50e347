/*
 * Deploys a local build folder to a Symphony-platform device over SSH and shows which dcs-folder
 * link exists there. Tick probes two fixed remote paths and stores the first one found in
 * currentDcsFolder, which the load handler needs before it will run. The load handler checks the
 * chosen folder for bin and lib and stops the service named after the first bin file. It then
 * recreates /root/<folder>, uploads both subfolders, repoints the dcs-folder link at the new copy,
 * restarts the service and calls Tick to refresh the label.
 */
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WPFFolderBrowser;

namespace Lanbevel.TS.rcis_ctl.Controls
{
	/// <summary>
	/// Interaction logic for SymphonyTools.xaml
	/// </summary>
	public partial class SymphonyTools : SshUserControl
	{
		/// <summary>
		/// Empty means neither probed path exists, and ButtonLoad_Click then refuses to deploy.
		/// </summary>
		string currentDcsFolder = string.Empty;

		public SymphonyTools()
		{
			visibleOnPlatform = new List<Linux.LinuxPlatform>() { Linux.LinuxPlatform.Symphony };
			// 360000 ms is a six-minute interval between probes.
			tickInterval = TimeSpan.FromMilliseconds(360000);
			tickWhenNotVisible = true;

			InitializeComponent();
		}

		public override async void Tick()
		{
			// The home path is checked before /root, so if both exist the home path wins.
			if (await SshConnection.Instance.FileExistsAsync("/home/lanbevel/dcs-folder"))
				currentDcsFolder = "/home/lanbevel/dcs-folder";
			else if (await SshConnection.Instance.FileExistsAsync("/root/dcs-folder"))
				currentDcsFolder = "/root/dcs-folder";
			else
				currentDcsFolder = string.Empty;
			// After the awaits Tick may not be on the UI thread, so the label is set through the
			// Dispatcher.
			Dispatcher.Invoke(() => labelSymLink.Text = currentDcsFolder);
		}

		static string ShellQuote(string value)
		{
			// Wraps the value in single quotes and turns each embedded quote into '\'' so the
			// shell sees one literal word; for example, it's becomes 'it'\''s'.
			return "'" + value.Replace("'", "'\\''") + "'";
		}

		async void ButtonLoad_Click(object sender, RoutedEventArgs e)
		{

			if (string.IsNullOrEmpty(currentDcsFolder))
			{
				await MetroDialogHelper.ShowDialogToShowMessageAsync("Cannot find dcs folder", "Symphony");
				return;
			}

			try
			{
				// Disabling the control blocks a second deploy while this one runs; the finally
				// block re-enables it on every exit, including the early returns.
				IsEnabled = false;

				var dlg = new WPFFolderBrowserDialog();
				if (dlg.ShowDialog() == true)
				{
					var dir = new DirectoryInfo(dlg.FileName);
					if (!dir.GetDirectories().Any(item => { return item.Name.Equals("bin");}) ||
						!dir.GetDirectories().Any(item => { return item.Name.Equals("lib"); }))
					{
						await MetroDialogHelper.ShowDialogToShowMessageAsync("Directory does not contain bin and lib folder", "Invalid Directory");
						return;
					}
					
					var binDir = dir.GetDirectories("bin")[0];
					var libDir = dir.GetDirectories("lib")[0];

					var binFiles = binDir.GetFiles();
					if (binFiles.Length == 0)
					{
						await MetroDialogHelper.ShowDialogToShowMessageAsync("bin folder contains no files", "Invalid Directory");
						return;
					}
					// The service name is the first file GetFiles returns, with a trailing .bat
					// removed: run.bat gives run.
					var bin = binFiles[0].Name;
					if (bin.EndsWith(".bat"))
						bin = bin.Substring(0, bin.Length - ".bat".Length);
					var dirName = ShellQuote(dir.Name);

					status.Content = "Stopping service...";
					await SshConnection.Instance.RunCommandAsync(String.Format("systemctl stop {0}", ShellQuote(bin)), 60000);

					status.Content = "Creating folder...";
					await SshConnection.Instance.RunCommandAsync(String.Format("mkdir -p /root/{0}", dirName));
					// The wildcard stays outside the quotes so the shell expands it and clears the
					// folder's old contents.
					await SshConnection.Instance.RunCommandAsync(String.Format("rm -r /root/{0}/* ; sync", dirName));
					await SshConnection.Instance.RunCommandAsync(String.Format("mkdir -p /root/{0}/bin ; sync", dirName));
					await SshConnection.Instance.RunCommandAsync(String.Format("mkdir -p /root/{0}/lib ; sync", dirName));

					var files = binDir.GetFiles().ToList();
					// If an upload fails, the deploy ends with the service still stopped and the
					// link unchanged.
					if (!await SshConnection.Instance.UploadFilesAsync(files, String.Format("/root/{0}/bin", dir.Name),
						(progress) =>
						{
							Dispatcher.Invoke(() => status.Content = progress);
						}))
						return;

					files = libDir.GetFiles().ToList();
					if (!await SshConnection.Instance.UploadFilesAsync(files, String.Format("/root/{0}/lib", dir.Name),
						(progress) =>
						{
							Dispatcher.Invoke(() => status.Content = progress);
						}))
						return;

					await SshConnection.Instance.RunCommandAsync(String.Format("chmod -R a+rx /root/{0}/* ; sync", dirName));
					// The old link is removed and recreated to point at the fresh copy, so the
					// service starts from the uploaded files.
					await SshConnection.Instance.RunCommandAsync(String.Format("rm {0} ; sync", currentDcsFolder));
					await SshConnection.Instance.RunCommandAsync(String.Format("ln -s /root/{0}/ {1} ; sync", dirName, currentDcsFolder));

					status.Content = "Starting service...";
					await SshConnection.Instance.RunCommandAsync(String.Format("systemctl start {0}", ShellQuote(bin)), 120000);
					status.Content = "Finished";
					
					// Refreshes the label now rather than waiting for the next timer tick.
					Tick();
				}
			}
			finally
			{
				IsEnabled = true;
			}

		}

		async void ButtonReset_Click(object sender, RoutedEventArgs e)
		{
			await MetroDialogHelper.ShowDialogToShowMessageAsync("Not implemented yet", "symphony");

		}
	}
}
