/*
 * Manages core dumps on the remote host over SSH. A switch shows and toggles whether the kernel
 * writes core files, and buttons download or delete the files in /var/tmp/cores. Tick runs every 3
 * seconds as root: it enables the buttons when that folder lists anything and syncs the switch
 * with the kernel's core_pattern. ResetGui shows the switch only on Debian Wheezy. The switch
 * handler re-reads the remote state before acting, so when Tick sets the switch to a value that
 * already matches the kernel, no command is sent.
 */
using Lanbevel.TS.rcis_ctl.Debian;
using Lanbevel.TS.rcis_ctl.Linux;
using Lanbevel.TS.rcis_ctl.VirtuoSis;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Lanbevel.TS.rcis_ctl.Controls
{
    /// <summary>
    /// Lógica de interacción para RootCoreDumps.xaml
    /// </summary>
    public partial class RootCoreDumps : SshUserControl
    {
        public RootCoreDumps()
        {
            InitializeComponent();

            tickInterval = TimeSpan.FromMilliseconds(3000);

            visibleOnPlatform = new List<LinuxPlatform> { LinuxPlatform.VirtuoSis };
        }

        public async override void ResetGui()
        {
            bool isDebian7 = (await Distribution.GetDistributionAsync()).IsDebian(Distribution.DebianVersion.Wheezy);

            if (isDebian7)
            {
                switchCore.Visibility = Visibility.Visible;
            }
            else
            {
                switchCore.Visibility = Visibility.Collapsed;
            }
        }

        public async override void Tick()
        {
            if (SshConnection.Instance.Root)
            {
                string result = await SshConnection.Instance.RunCommandAsync("ls -1 /var/tmp/cores");
                // Non-empty output from the listing enables both buttons; empty output disables
                // them.
                download.IsEnabled = !string.IsNullOrEmpty(result);
                delete.IsEnabled = !string.IsNullOrEmpty(result);

                bool isCore = await isCoreDumpEnabled();
                // Skipped while the switch is disabled, which is the case while its change handler
                // is applying a change, so Tick does not override the user's choice mid-operation.
                if ((switchCore.IsChecked != isCore) && switchCore.IsEnabled)
                {
                    switchCore.IsChecked = isCore;
                }
            }
        }

        private async Task<bool> isCoreDumpEnabled()
        {
            string result = await SshConnection.Instance.RunCommandAsync("sysctl kernel.core_pattern");
            // Dumps count as enabled for any core_pattern other than the plain value core; for
            // example, output "kernel.core_pattern = core" gives false. Empty output also gives
            // false.
            bool isCore = (result.Equals("kernel.core_pattern = core") == false);

            if (!string.IsNullOrEmpty(result))
                return isCore;

            return false;
        }

        private async void switchCore_IsCheckedChanged(object sender, EventArgs e)
        {
            switchCore.IsEnabled = false;

            bool isCore = await isCoreDumpEnabled();

            // Enables only when switched on and currently off, and disables only when switched off
            // and currently on; every other combination sends nothing.
            if ((switchCore.IsChecked == true) && (!isCore))
            {
                await CoreDumps.EnableCoreDumpsAsync();
            }
            else if ((switchCore.IsChecked == false) && (isCore))
            {
                await CoreDumps.DisableCoreDumpsAsync();
            }

            switchCore.IsEnabled = true;
        }

        private async void download_Click(object sender, RoutedEventArgs e)
        {
            // The group box stays disabled during the whole download; cancelling the save dialog
            // just enables it again.
            SetIsEnabled(groupBox, false);

            var localFile = AskForSaveFileName("zip", "CoreDumps");
            if (!string.IsNullOrEmpty(localFile))
            {
                var dialog = await MetroDialogHelper.ShowDialogToShowProgressAsync("", "Please wait...");

                // Each progress text reported by CollectCoreDumpsAsync replaces the dialog
                // message.
                await CoreDumps.CollectCoreDumpsAsync(localFile, progress =>
                {
                    dialog.SetMessage(progress);
                });

                MetroDialogHelper.SetProgressFinished(dialog, "Finished");
            }

            SetIsEnabled(groupBox, true);
        }

        private async void delete_Click(object sender, RoutedEventArgs e)
        {
            SetIsEnabled(groupBox, false);

            var result = await MetroDialogHelper.ShowDialogToAskUserYesNoAsync("Do you really want to delete all core dump files?", "Are you sure?");
            if (result == true)
            {
                // Deletes with a shell glob, then Tick refreshes the button states; that call is
                // not awaited.
                await SshConnection.Instance.RunCommandAsync("rm /var/tmp/cores/*");

                Tick();
            }

            SetIsEnabled(groupBox, true);
        }
    }
}
