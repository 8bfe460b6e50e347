/*
 * Runs package maintenance on the remote Linux host over the shared SSH connection: apt update and
 * upgrade, single package installs, cache cleaning, dependency repair, sideloading local
 * .deb/.gex/.csapp files and, when allowed, Debian dist-upgrades. Every long operation is wrapped
 * in IndicateProgressAsync(true, ...) and IndicateProgressAsync(false, ...). The start call
 * disables the buttons, blocks window closing, creates a fresh cancellation source and shows a
 * RemoteUpdateDialog whose close request cancels that source. All output goes through AppendText
 * into both the text box and that dialog. The end call re-queries the host to decide which
 * advanced buttons to show.
 */
using Lanbevel.Support.Logging;
using Lanbevel.TS.rcis_ctl.Debian;
using Lanbevel.TS.rcis_ctl.Linux;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Lanbevel.TS.rcis_ctl.Controls
{
    /// <summary>
    /// Interaktionslogik für UpdateManager.xaml
    /// </summary>
    public partial class UpdateManager : SshUserControl
    {
        /// <summary>
        /// Shared by all instances. The two dist-upgrade buttons appear only when this is true, the
        /// user is root and the detected distribution matches.
        /// </summary>
        public static bool AllowDistUpgrade = false;

        /// <summary>
        /// Replaced on each IndicateProgressAsync(true) call. The operations read its Token, which
        /// is why every handler starts progress before it runs apt commands.
        /// </summary>
        private CancellationTokenSource cancellationTokenSourceApt = null;
        /// <summary>
        /// The dialog shown while an operation runs, or null when none is shown. AppendText mirrors
        /// output into it, and the upgrade and install paths set its title, so they rely on it
        /// existing between the start and stop of progress.
        /// </summary>
        private RemoteUpdateDialog remoteUpdateDialog = null;

        public UpdateManager()
        {
            InitializeComponent();
            // Marks VirtuoSis and Debian as the platforms this control is meant for.
            visibleOnPlatform = new List<LinuxPlatform>() {
                LinuxPlatform.VirtuoSis,
                LinuxPlatform.Debian
            };
        }

        public override void ResetGui()
        {
            // Acts only while the control is visible, so a hidden control issues no SSH commands.
            // The option check is started without being awaited.
            if (Visibility == Visibility.Visible)
            {
                textBox.Clear();
                buttons.IsEnabled = true;

                CheckForPossibleAdvancedOptionsAsync();
            }
        }

        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            textBox.Clear();
        }

        private async Task CheckForPossibleAdvancedOptionsAsync()
        {
            Log.Debug(this, "CheckForPossibleAdvancedOptionsAsync called");
            // buttonsAdvanced.IsEnabled doubles as a guard. It is false while a check runs, so an
            // overlapping call from ResetGui or IndicateProgressAsync returns at once instead of
            // querying the host twice.
            if (!buttonsAdvanced.IsEnabled)
                return;

            // Every optional button is hidden first, and each one is revealed below only if its
            // own condition holds.
            buttonsAdvanced.IsEnabled = false;
            buttonSideload.Visibility = Visibility.Collapsed;
            buttonDistUpgrade78.Visibility = Visibility.Collapsed;
            buttonDistUpgrade89.Visibility = Visibility.Collapsed;
            buttonInstallOpenVmTools.Visibility = Visibility.Collapsed;
            buttonFixDependencies.Visibility = Visibility.Collapsed;
            buttonInstallZip.Visibility = Visibility.Collapsed;
            buttonInstallTcpdump.Visibility = Visibility.Collapsed;
            installPackages.Visibility = Visibility.Collapsed;

            // Sideloading and custom package installs are offered to root only.
            if(SshConnection.Instance.Root)
            {
                buttonSideload.Visibility = Visibility.Visible;
                installPackages.Visibility = Visibility.Visible;
            }

            // The command chains apt-get check with && echo TrUe, so the output ends with the
            // marker only when the check exits with status zero. Any failing check leaves the
            // marker missing and shows the fix-dependencies button.
            if (!(await SshConnection.Instance.RunCommandAsync(LinuxHelper.Sudo + "apt-get check" + " " + "&& echo TrUe", -1)).EndsWith("TrUe"))
                buttonFixDependencies.Visibility = Visibility.Visible;

            await Distribution.GetDistributionAsync(false);
            // Wheezy hosts get the 7 to 8 button and Jessie hosts get the 8 to 9 button. Both
            // buttons also require root and AllowDistUpgrade.
            if (SshConnection.Instance.Root && AllowDistUpgrade && (await Distribution.GetDistributionAsync(false)).IsDebian(Distribution.DebianVersion.Wheezy))
                buttonDistUpgrade78.Visibility = Visibility.Visible;
            if (SshConnection.Instance.Root && AllowDistUpgrade && (await Distribution.GetDistributionAsync(false)).IsDebian(Distribution.DebianVersion.Jessie))
                buttonDistUpgrade89.Visibility = Visibility.Visible;

            var openVm = await Packaging.GetPackageInfoAsync("open-vm-tools");
            // open-vm-tools is offered whenever it is missing, regardless of platform or root.
            if (!openVm.IsInstalled)
                buttonInstallOpenVmTools.Visibility = Visibility.Visible;

            // zip is offered only on VirtuoSis hosts.
            if (SshConnection.Instance.Platform == LinuxPlatform.VirtuoSis && !(await Packaging.GetPackageInfoAsync("zip")).IsInstalled)
                buttonInstallZip.Visibility = Visibility.Visible;

            // The capture button appears only when neither tcpdump nor tshark is installed.
            // Because && short-circuits, tshark is queried only when tcpdump is missing.
            if (!(await Packaging.GetPackageInfoAsync("tcpdump")).IsInstalled && !(await Packaging.GetPackageInfoAsync("tshark")).IsInstalled)
                buttonInstallTcpdump.Visibility = Visibility.Visible;

            buttonsAdvanced.IsEnabled = true;
        }

        #region Side-Load

        private void ControlSideload_DragEnter(object sender, DragEventArgs e)
        {
            if ((!e.Data.GetDataPresent(DataFormats.FileDrop)) || (sender == e.Source))
            {
                e.Effects = DragDropEffects.Move;
            }
        }

        private async void ControlSideload_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // FileDrop data is an array of paths, and an empty drop is ignored. Extensions are
                // checked later in ExecSideLoadAsync.
                string[] FileList = (string[])e.Data.GetData(DataFormats.FileDrop, false);
                if (FileList.Length > 0)
                {
                    await ExecSideLoadAsync(FileList.ToList());
                }
            }
        }

        private async void ButtonSideload_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();

            // Offers a combined entry and one entry per type. Multiselect lets several files go
            // into a single sideload run.
            dialog.Filter = "All packages (*.deb, *.gex, *.csapp)|*.deb;*.gex;*.csapp|Debian packages (*.deb)|*.deb|VirtuoSIS packages (*.gex)|*.gex|CSApp packages (*.csapp)|*.csapp";
            dialog.RestoreDirectory = true;
            dialog.Multiselect = true;

            var result = dialog.ShowDialog();
            if (result == true)
            {
                await ExecSideLoadAsync(dialog.FileNames.ToList());
            }
        }

        /// <summary>
        /// Returns false at the first name lacking .deb, .gex or .csapp (case-insensitive), so one
        /// bad file rejects the whole batch. An empty list passes. Example: ["a.DEB", "b.txt"]
        /// gives false because of b.txt.
        /// </summary>
        private bool CheckFileExtension(List<string> fileNames)
        {
            foreach (var name in fileNames)
            {
                if (!name.EndsWith(".deb", StringComparison.OrdinalIgnoreCase) &&!name.EndsWith(".gex", StringComparison.OrdinalIgnoreCase) && !name.EndsWith(".csapp", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// .csapp archives are unpacked into a local temp directory to yield .gex files. The .gex
        /// archives are unpacked into the same directory to yield .deb files. All .deb files,
        /// whether given directly or extracted, are then installed via dpkg after one confirmation.
        /// The caller's list is modified in place.
        /// </summary>
        private async Task ExecSideLoadAsync(List<string> fileNames)
        {
            await IndicateProgressAsync(true, "Installing...");
            try
            {
            if (CheckFileExtension(fileNames))
            {
                // Removed in the inner finally, so the temp directory is deleted even when
                // extraction or install throws.
                var localTemp = await TempDirectory.MakeLocalAsync();
                try
                {

                foreach (var file in fileNames.Where(x => x.EndsWith(".csapp", StringComparison.OrdinalIgnoreCase)))
                {
                    AppendText(string.Format("Extract CSApp package {0}...", file));
                    await ZipHelper.ExtractFilesFromZipAsync(file, localTemp.FullName, "<zip-password>", (progress) => { });
                }

                // Only top-level .gex files in the temp directory are picked up. Example:
                // [x.csapp, y.deb], where x holds z.gex, becomes [y.deb, temp\z.gex], so the next
                // loop sees only .gex and .deb names.
                fileNames.AddRange(new DirectoryInfo(localTemp.FullName).GetFiles("*.gex", SearchOption.TopDirectoryOnly).Select(x => x.FullName));
                fileNames.RemoveAll(x => x.EndsWith(".csapp", StringComparison.OrdinalIgnoreCase));

                List<FileInfo> debFiles = new List<FileInfo>();

                foreach (var file in fileNames)
                {
                    // Any name that is not .gex is taken as .deb here, since CheckFileExtension
                    // excluded other types and the .csapp entries were removed.
                    if (file.EndsWith(".gex", StringComparison.OrdinalIgnoreCase))
                    {
                        AppendText(string.Format("Extract gex package {0}...", file));
                        await ZipHelper.ExtractFilesFromZipAsync(file, localTemp.FullName, "<zip-password>", (progress) => { });
                    }
                    else
                    {
                        debFiles.Add(new FileInfo(file));
                    }
                }

                var dir = new DirectoryInfo(localTemp.FullName);
                // Adds the .deb files unpacked from .gex archives, again from the top level only.
                debFiles.AddRange(dir.GetFiles("*.deb", SearchOption.TopDirectoryOnly));
                string names = string.Join(",", debFiles.Select(o => o.Name));
                // An empty joined string means no .deb was found at all, so nothing is installed.
                if (string.IsNullOrEmpty(names))
                {
                    AppendText("No debian packages found");
                }
                else
                {
                    if (await MetroDialogHelper.ShowDialogToAskUserYesNoAsync(string.Format("The following packages will be installed:\r\n{0}\r\n\r\nDo you want to continue?", names), "Install packages?"))
                    {
                        AppendText("Upload packages...");
                        // Uses the token created by the IndicateProgressAsync call at the top, so
                        // closing the dialog requests cancellation of the install.
                        await Packaging.InstallDebianPackagesViaDpkgAsync(debFiles, cancellationTokenSourceApt.Token, (progress) =>
                        {
                            AppendText(progress);
                        });
                    }
                }

                // Checked regardless of the confirmation answer. Any .gex in the batch makes the
                // main window fire a connection change with true.
                if (fileNames.Any(x => x.EndsWith(".gex", StringComparison.OrdinalIgnoreCase)))
                {
                    (MetroWindowEx.GetMainWindow() as MainWindow).FireConnectionChanged(true);
                }

                }
                finally
                {
                    await localTemp.RemoveAsync();
                }
            }
            else
            {
                // The batch is rejected before any file is read or uploaded.
                AppendText("Unsupported file type selected");
            }
            }
            finally
            {
                // Always runs, so the dialog closes and the advanced options are rechecked even
                // after an exception.
                await IndicateProgressAsync(false, "Ready");
            }
        }
        #endregion

        /// <summary>
        /// The third argument of RunAptGetCommandViaProxyAsync is true for a dry run, as the later
        /// non-dry-run call with false shows. The returned text is the package list shown to the
        /// user.
        /// </summary>
        private async void ButtonUpdate_Click(object sender, RoutedEventArgs e)
        {
            await IndicateProgressAsync(true, "Updating...");

            try
            {
                await Packaging.RunAptGetCommandViaProxyAsync("update", cancellationTokenSourceApt.Token, false, (progress) =>
                {
                    AppendText(progress);
                });

                // If the user closed the dialog during update, the upgrade is skipped and the
                // finally block still ends progress.
                if (cancellationTokenSourceApt.Token.IsCancellationRequested)
                    return;

                var toBeInstalled = await Packaging.RunAptGetCommandViaProxyAsync("upgrade", cancellationTokenSourceApt.Token, true, (progress) =>
                {
                    AppendText(progress);
                });

                // An empty dry-run result means there is nothing to upgrade.
                if (!string.IsNullOrEmpty(toBeInstalled))
                {
                    // Show dialog and wait for "Yes"
                    bool? result = null;
                    if (await MetroDialogHelper.ShowDialogToAskUserYesNoAsync(string.Format("The following packages will be upgraded:\r\n{0}\r\n\r\nDo you want to continue?", toBeInstalled), "Install updates?"))
                    {
                        // Retitles the dialog opened at the start of this operation.
                        remoteUpdateDialog.SetTitle("Upgrading...");

                        // Upgrade (in non dry run)
                        var upgradedPackages = await Packaging.RunAptGetCommandViaProxyAsync("upgrade", cancellationTokenSourceApt.Token, false, (progress) =>
                        {
                            AppendText(progress);
                        });

                        // A reboot is offered only if the real upgrade returned output and was not
                        // cancelled. The message shows the dry-run list toBeInstalled.
                        if (!string.IsNullOrEmpty(upgradedPackages) && !cancellationTokenSourceApt.Token.IsCancellationRequested)
                        {
                            result = await MetroDialogHelper.ShowDialogToAskUserYesNoAsync(string.Format("Installed packages:\r\n{0}\r\n\r\nDo you want to reboot your VirtuoSIS machine now?", toBeInstalled), "Upgrade complete");
                        }
                    }

                    // result stays null when the user declines either dialog, so a reboot needs
                    // both confirmations.
                    if (result != null && result == true)
                    {
                        await SshConnection.Instance.RunCommandAsync(LinuxHelper.Sudo + "reboot", -1);
                    }
                }
                else
                {
                    AppendText("System up-to-date");

                    try
                    {
                        // Keeps "System up-to-date" visible for 5 s. Closing the dialog cancels
                        // the delay, and the resulting exception is swallowed.
                        await Task.Delay(5000, cancellationTokenSourceApt.Token);
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                await IndicateProgressAsync(false, "Ready");
            }
        }

        /// <summary>
        /// true begins an operation and false ends it. Beginning disables the buttons, blocks
        /// window closing, creates a new cancellation source and replaces the dialog. Ending hides
        /// the dialog and reruns the advanced-option check, which is how the buttons reflect the
        /// host's state after each action.
        /// </summary>
        private async Task IndicateProgressAsync(bool startStop, string labelText)
        {
            buttons.IsEnabled = !startStop;

            Log.Debug(this, string.Format("IndicateProgressAsync called. StartStop: {0}, LabelText: {1}", startStop, labelText));

            var window = MetroWindowEx.GetMainWindow();
            window.PreventClosing = startStop;
            if (startStop)
            {
                // A fresh source is needed per operation, because a cancelled source cannot be
                // reset and the next operation would otherwise start already cancelled.
                cancellationTokenSourceApt = new CancellationTokenSource();

                // Any leftover dialog is hidden before the field is overwritten. Otherwise it
                // would stay on screen with no reference left to hide it.
                await HideRemoteUpdateDialogAsync(window);

                remoteUpdateDialog = new RemoteUpdateDialog();

                remoteUpdateDialog.CloseRequested += (o, e) =>
                {
                    // Closing the dialog only requests cancellation, and only once. Repeated close
                    // requests after that do nothing, and the dialog is hidden later by the stop
                    // call.
                    if (cancellationTokenSourceApt != null && !cancellationTokenSourceApt.IsCancellationRequested)
                    {
                        AppendText("Send cancellation request...");
                        cancellationTokenSourceApt.Cancel();
                    }
                };

                remoteUpdateDialog.SetTitle(labelText);

                Log.Debug(this, "Open remote update dialog");
                await window.ShowMetroDialogAsync(remoteUpdateDialog);
            }
            else
            {
                await HideRemoteUpdateDialogAsync(window);
                await CheckForPossibleAdvancedOptionsAsync();
            }
        }

        /// <summary>
        /// Waits up to 5 s for the hide to finish. If it has not finished, the method calls itself
        /// and issues another hide request, repeating until one completes. The field is cleared
        /// only after a completed hide. Exceptions are logged and swallowed, which leaves the field
        /// set.
        /// </summary>
        private async Task HideRemoteUpdateDialogAsync(MetroWindowEx window)
        {
            Log.Debug(this, "HideRemoteUpdateDialogAsync called");
            try
            {
                if(remoteUpdateDialog != null)
                {
                    Log.Debug(this, "Hide remote update dialog");
                    var hideTask = window.HideMetroDialogAsync(remoteUpdateDialog);
                    await Task.WhenAny(hideTask, Task.Delay(5000));
                    if (!hideTask.IsCompleted)
                    {
                        Log.Debug(this, "Timeout");
                        await HideRemoteUpdateDialogAsync(window);
                        return;
                    }
                    Log.Debug(this, "Remote update dialog hidden");
                    remoteUpdateDialog = null;
                }
            }
            catch (Exception ex)
            {
                Log.Exception(this, ex);
            }
        }

        /// <summary>
        /// Ignores null or empty text and drops lines containing the two dpkg progress phrases. The
        /// text box is updated through Dispatcher.Invoke so callbacks from background threads can
        /// use it, but the dialog's AppendText is called on the calling thread.
        /// </summary>
        private void AppendText(string Text)
        {
            if (!string.IsNullOrEmpty(Text))
            {
                if (!Text.Contains("Reading database ...") && !Text.Contains("Extracting templates from packages"))
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        textBox.AppendText(string.Format("{0}\r\n", Text));
                    }));
                    Dispatcher.Invoke(new Action(() =>
                    {
                        textBox.ScrollToEnd();
                    }));
                    if (remoteUpdateDialog != null)
                        remoteUpdateDialog.AppendText(string.Format("{0}\r\n", Text));
                }
            }
        }

        private async void ButtonDistUpgrade78_Click(object sender, RoutedEventArgs e)
        {
            // Progress starts before the confirmation, so declining still falls through to the
            // final stop call.
            await IndicateProgressAsync(true, "Upgrading distribution...");
            if (await MetroDialogHelper.ShowDialogToAskUserYesNoAsync("Are your sure you want to upgrade from Debian Wheezy (Version 7) to Jessie (Version 8)?\r\nThis may take a while and VirtuoSIS will be down during this process.\r\nDo you want to continue?", "Perform dist-upgrade?"))
            {
                AppendText("Init dist-upgrade...");

                var result = await Packaging.UpgradeWheezyToJessieAsync(cancellationTokenSourceApt.Token, (progress) =>
                {
                    AppendText(progress);
                });
                if (result)
                    result = await MetroDialogHelper.ShowDialogToAskUserYesNoAsync("Reboot is required!\r\n\r\nDo you want to reboot your VirtuoSIS machine now?", "Dist-upgrade complete");
                // Progress ends before the reboot command is sent, and the return skips the second
                // stop call at the end.
                if (result)
                {
                    await IndicateProgressAsync(false, "Ready");
                    await SshConnection.Instance.RunCommandAsync(LinuxHelper.Sudo + "reboot", -1);
                    return;
                }
            }
            await IndicateProgressAsync(false, "Ready");
        }

        private async void ButtonDistUpgrade89_Click(object sender, RoutedEventArgs e)
        {
            await IndicateProgressAsync(true, "Upgrading distribution...");
            // Same flow as the Wheezy to Jessie upgrade, calling UpgradeJessieToStretchAsync
            // instead.
            if (await MetroDialogHelper.ShowDialogToAskUserYesNoAsync("Are your sure you want to upgrade from Debian Jessie (Version 8) to Stretch (Version 9)?\r\nThis may take a while and VirtuoSIS will be down during this process.\r\nDo you want to continue?", "Perform dist-upgrade?"))
            {
                AppendText("Init dist-upgrade...");

                var result = await Packaging.UpgradeJessieToStretchAsync(cancellationTokenSourceApt.Token, (progress) =>
                {
                    AppendText(progress);
                });
                if (result)
                    result = await MetroDialogHelper.ShowDialogToAskUserYesNoAsync("Reboot is required!\r\n\r\nDo you want to reboot your VirtuoSIS machine now?", "Dist-upgrade complete");
                if (result)
                {
                    await IndicateProgressAsync(false, "Ready");
                    await SshConnection.Instance.RunCommandAsync(LinuxHelper.Sudo + "reboot", -1);
                    return;
                }
            }
            await IndicateProgressAsync(false, "Ready");
        }

        /// <summary>
        /// Runs the given apt-get arguments first as a dry run. Only if that lists packages and the
        /// user confirms does it run them for real. Example: "install zip" is dry-run, zip is
        /// listed, and a second call installs it. With an empty dry-run result, the output stays
        /// visible for 5 s or until the user cancels.
        /// </summary>
        private async Task RunAptGetAsync(string command)
        {
            await IndicateProgressAsync(true, "Installing...");

            var toBeInstalled = await Packaging.RunAptGetCommandViaProxyAsync(command, cancellationTokenSourceApt.Token, true, (progress) =>
            {
                AppendText(progress);
            });

            if (!string.IsNullOrEmpty(toBeInstalled))
            {
                // Show dialog and wait for "Yes"
                if (await MetroDialogHelper.ShowDialogToAskUserYesNoAsync(string.Format("The following packages will be install:\r\n{0}\r\n\r\nDo you want to continue?", toBeInstalled), "Install packages?"))
                {
                    remoteUpdateDialog.SetTitle("Installing...");

                    // Install (in non dry run)
                    await Packaging.RunAptGetCommandViaProxyAsync(command, cancellationTokenSourceApt.Token, false, (progress) =>
                    {
                        AppendText(progress);
                    });
                }
            }
            else
            {
                try
                {
                    await Task.Delay(5000, cancellationTokenSourceApt.Token);
                }
                catch
                {
                }
            }

            await IndicateProgressAsync(false, "Ready");
        }


        private async void ButtonCleanCache_Click(object sender, RoutedEventArgs e)
        {
            await IndicateProgressAsync(true, "Cleaning apt cache...");

            // Runs directly over SSH rather than through RunAptGetCommandViaProxyAsync, so there
            // is no dry run or confirmation, and the token only shortens the 5 s pause afterwards.
            var command = LinuxHelper.Sudo + "apt-get clean";
            AppendText("Execute \"" + command + "\"...");
            AppendText(await SshConnection.Instance.RunCommandAsync(command, -1));
            AppendText("Done");

            try
            {
                await Task.Delay(5000, cancellationTokenSourceApt.Token);
            }
            catch
            {
            }

            await IndicateProgressAsync(false, "Ready");
        }
        private async void ButtonInstallOpenVmTools_Click(object sender, RoutedEventArgs e)
        {
            await RunAptGetAsync("install "+"open-vm-tools");
            // After the install finishes, fetches the distribution with true, whereas the option
            // check passes false.
            await Distribution.GetDistributionAsync(true);
        }

        private async void ButtonFixDependencies_Click(object sender, RoutedEventArgs e)
        {
            // Passes a bare "install" with no package name through the same dry-run and
            // confirmation path.
            await RunAptGetAsync("install");
        }

        private async void ButtonInstallZip_Click(object sender, RoutedEventArgs e)
        {
            // Afterwards fires a connection change with false on the main window, while
            // sideloading .gex files passes true.
            await RunAptGetAsync("install "+"zip");
            (MetroWindowEx.GetMainWindow() as MainWindow).FireConnectionChanged(false);
        }

        private async void ButtonInstallTcpdump_Click(object sender, RoutedEventArgs e)
        {
            await RunAptGetAsync("install "+"tcpdump");
            (MetroWindowEx.GetMainWindow() as MainWindow).FireConnectionChanged(false);
        }

        private async void ButtonRunCustomAptGetCommand_Click(object sender, RoutedEventArgs e)
        {
            // The user's text becomes the apt-get arguments unchanged and still goes through the
            // dry run and confirmation.
            await RunAptGetAsync(string.Format("{0}", textBoxCustomAptGetCommand.Text));
        }
    }
}
