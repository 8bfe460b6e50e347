/*
 * Provides three confirmed maintenance actions for the VirtuoSis platform over SSH: deleting
 * license files, re-arming the first-boot script, and wiping configuration together with licenses.
 * Each handler disables the group box, asks a yes/no question, shows a progress dialog, stops the
 * VirtuoSis service, runs shell commands and re-enables the group box whatever the answer was. The
 * two reset actions start the service again, while the first-boot action leaves it stopped.
 * ResetGui enables the first-boot button according to whether the script file exists.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Lanbevel.TS.rcis_ctl.Controls;
using Lanbevel.Support.Logging;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Lanbevel.TS.rcis_ctl.Linux;

namespace Lanbevel.TS.rcis_ctl.Controls
{
	/// <summary>
	/// Interaktionslogik für RootReset.xaml
	/// </summary>
	public partial class RootReset : SshUserControl
	{
		/// <summary>
		/// The same path is checked in ResetGui and written into the .bashrc command.
		/// </summary>
		private const string firstBootFile = "/usr/local/lib/lanbevel/first-boot";

		public RootReset()
		{
			InitializeComponent();

			this.tickInterval = TimeSpan.FromMilliseconds(3000);

			// This control is offered only on the VirtuoSis platform.
			this.visibleOnPlatform = new List<LinuxPlatform>() { LinuxPlatform.VirtuoSis };
		}

		public override async void ResetGui()
		{
			// Without a root connection, the button keeps whatever state it already had.
			if (SshConnection.Instance.Root)
			{
				this.buttonResetFirstBoot.IsEnabled = await SshConnection.Instance.FileExistsAsync(firstBootFile, false);
			}         
        }

		private async void ButtonResetLicenses_Click(object sender, RoutedEventArgs e)
		{
			this.SetIsEnabled(this.groupBox, false);
			
			if (await MetroDialogHelper.ShowDialogToAskUserYesNoAsync("Do you really want to delete all existing license files?",
				"Are you sure?"))
			{
				var dialog = await MetroDialogHelper.ShowDialogToShowProgressAsync("", "Please wait...");
				dialog.SetMessage("Resetting licenses...");

				// The service is stopped before the files are removed and is started again only
				// after the deletion.
				await VirtuoSis.Service.VirtuoSis.ControlStatusAsync(VirtuoSis.Service.Command.Stop);

				// The glob matches every master.license file; sync runs after rm through ";", so
				// it runs even if rm fails.
				await SshConnection.Instance.RunCommandAsync("rm /var/lib/lanbevel-sis/master.license* ; sync");

				await VirtuoSis.Service.VirtuoSis.ControlStatusAsync(VirtuoSis.Service.Command.Start);

				dialog.SetMessage("Licenses reset");

				MetroDialogHelper.SetProgressFinished(dialog, "Finished", true);
			}
			this.SetIsEnabled(this.groupBox, true);
		}

		private async void ButtonResetFirstBoot_Click(object sender, RoutedEventArgs e)
		{
			this.SetIsEnabled(this.groupBox, false);

			if (await MetroDialogHelper.ShowDialogToAskUserYesNoAsync("Do you really want to reset the first-boot script?",
				"Are you sure?"))
			{
				var dialog = await MetroDialogHelper.ShowDialogToShowProgressAsync("", "Please wait...");
				dialog.SetMessage("Resetting first boot script...");

				// The service is not restarted here, and the final message tells the user it stays
				// stopped.
				await VirtuoSis.Service.VirtuoSis.ControlStatusAsync(VirtuoSis.Service.Command.Stop);

				// Overwrites the whole .bashrc of user lanbevel, so the next login of that user
				// runs the first-boot script with sudo.
				await SshConnection.Instance.RunCommandAsync("echo \"sudo " + firstBootFile + "\" > /home/lanbevel/.bashrc");

				dialog.SetMessage("VirtuoSIS is stopped and first-boot script is re-enabled. Login with user 'lanbevel' to run it.");

				MetroDialogHelper.SetProgressFinished(dialog, "Finished", false);
			}
			this.SetIsEnabled(this.groupBox, true);
		}

        private async void ButtonResetConfigAndLicenses_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.groupBox, false);

            if (await MetroDialogHelper.ShowDialogToAskUserYesNoAsync("Do you really want to delete all existing configuration inclusing CSApps and license files?",
                "Are you sure?"))
            {
                var dialog = await MetroDialogHelper.ShowDialogToShowProgressAsync("", "Please wait...");
                dialog.SetMessage("Resetting configuration and licenses...");

                await VirtuoSis.Service.VirtuoSis.ControlStatusAsync(VirtuoSis.Service.Command.Stop);

                // Removes everything under the data directory; the second command also deletes the
                // apps config folder and then runs sync.
                await SshConnection.Instance.RunCommandAsync("rm -r /var/lib/lanbevel-sis/*");
				await SshConnection.Instance.RunCommandAsync("rm -r /usr/lib/i386-linux-gnu/lanbevel-sis/apps/config ; sync");

                await VirtuoSis.Service.VirtuoSis.ControlStatusAsync(VirtuoSis.Service.Command.Start);

                dialog.SetMessage("Configuration and licenses reset");

                MetroDialogHelper.SetProgressFinished(dialog, "Finished", true);
            }
            this.SetIsEnabled(this.groupBox, true);
        }
	}
}
