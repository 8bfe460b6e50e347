/*
 * Maintains Debian packages on the remote machine over the shared SSH connection. It shows or
 * hides optional buttons based on root access, the result of apt-get check and whether certain
 * packages are installed. It runs apt-get update, upgrade and install through Packaging in two
 * phases: first it gets a package list and asks the user to confirm, then it runs the real
 * command. It also installs local .deb files, or .deb files extracted from .gex archives. Each
 * long operation is wrapped in IndicateProgressAsync, which locks the UI and creates a fresh
 * cancellation source at the start, then restores the UI and re-checks which buttons to show at
 * the end.
 */
using Lanbevel.TS.rcis_ctl.Debian;
using Lanbevel.TS.rcis_ctl.Linux;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Lanbevel.TS.rcis_ctl.Controls
{
    /// <summary>
    /// Interaction logic for WindowUpdateManager.xaml
    /// </summary>
    public partial class WindowUpdateManager : MetroWindowEx
    {
        /// <summary>
        /// Replaced by IndicateProgressAsync(true, ...) at the start of each operation, and every
        /// handler reads its Token only after that call, so each operation gets a new, uncancelled
        /// token that the Cancel button can trip.
        /// </summary>
        private CancellationTokenSource cancellationTokenSourceApt;
        /// <summary>
        /// Static, so it applies to every instance of this window; the dist-upgrade button appears
        /// only when this is true, the user is root and the distribution reports Wheezy.
        /// </summary>
        public static bool AllowDistUpgrade = false;

        public WindowUpdateManager()
        {
            InitializeComponent();
            // Started without being awaited, so the constructor returns while the remote checks
            // are still running.
            CheckForPossibleAdvancedOptionsAsync();
        }

        /// <summary>
        /// Hides every optional button and disables the advanced group, then makes each button
        /// visible again only if its remote check calls for it, and re-enables the group at the
        /// end. It runs at construction and again after every operation, so the offered buttons
        /// follow the current state of the remote machine.
        /// </summary>
        private async Task CheckForPossibleAdvancedOptionsAsync()
        {
            buttonsAdvanced.IsEnabled = false;
            buttonSideload.Visibility = Visibility.Collapsed;
            buttonDistUpgrade78.Visibility = Visibility.Collapsed;
            buttonInstallOpenVmTools.Visibility = Visibility.Collapsed;
            buttonFixDependencies.Visibility = Visibility.Collapsed;
            buttonInstallZip.Visibility = Visibility.Collapsed;
            buttonInstallTcpdump.Visibility = Visibility.Collapsed;
            installPackages.Visibility = Visibility.Collapsed;

            // sideload
            if (SshConnection.Instance.Root)
            {
                buttonSideload.Visibility = Visibility.Visible;
                installPackages.Visibility = Visibility.Visible;
            }
            // The echo runs only when apt-get check exits successfully, so output ending in the
            // marker means dependencies are consistent; any other output reveals the
            // fix-dependencies button.
            string result=await SshConnection.Instance.RunCommandAsync(string.Format("{0}apt-get check && echo TrUe", LinuxHelper.Sudo));
            if (!result.EndsWith("TrUe"))
                buttonFixDependencies.Visibility = Visibility.Visible;

            // dist-upgrade
            Distribution distribution = await Distribution.GetDistributionAsync();
            if (SshConnection.Instance.Root && AllowDistUpgrade && (await Distribution.GetDistributionAsync()).IsDebianWheezy)
                buttonDistUpgrade78.Visibility = Visibility.Visible;

            // install open-vm-tools
            DebianPackage packageOpenVmTools = await Packaging.GetPackageInfoAsync("open-vm-tools");
            if (!packageOpenVmTools.IsInstalled)
                buttonInstallOpenVmTools.Visibility = Visibility.Visible;

            // install zip
            if (SshConnection.Instance.Platform == LinuxPlatform.VirtuoSis && !(await Packaging.GetPackageInfoAsync("zip")).IsInstalled)
                buttonInstallZip.Visibility = Visibility.Visible;

            // install tcpdump
            DebianPackage packageTcpdump = await Packaging.GetPackageInfoAsync("tcpdump");
            if (!packageTcpdump.IsInstalled)
                buttonInstallTcpdump.Visibility = Visibility.Visible;

            buttonsAdvanced.IsEnabled = true;
        }

        #region "sideload"
        /// <summary>
        /// Sets the Move effect when the payload is not a file drop or when the drag comes from the
        /// control itself; file drops keep the default effect.
        /// </summary>
        private void ControlSideload_DragEnter(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(DataFormats.FileDrop) || sender == e.Source)
            {
                e.Effects = DragDropEffects.Move;
            }
        }

        async private void ControlSideload_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // The as-cast yields null for unexpected data, and the null-conditional length
                // test then skips sideloading, as it does for an empty array.
                var fileNames = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (fileNames?.Length > 0)
                {
                    await ExecSideLoadAsync(fileNames);
                }
            }
        }

        private async void ButtonSideload_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // One filter entry shows both .deb and .gex files; CheckFileExtension enforces the
            // same two extensions again because drag-and-drop never passes through this dialog.
            openFileDialog.Filter = "Debian packages (*.deb)|*.deb;*.gex";
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = true;
            // ShowDialog returns a nullable bool, so comparing with true treats both cancel and
            // null as no selection.
            if (openFileDialog.ShowDialog() == true)
            {
                await ExecSideLoadAsync(openFileDialog.FileNames);
            }
        }

        /// <summary>
        /// Compares each path case-insensitively against .deb and .gex; a single mismatch rejects
        /// the whole selection, and an empty array passes.
        /// </summary>
        private bool CheckFileExtension(string[] fileNames)
        {
            foreach (string fileName in fileNames)
            {
                string test = fileName.ToLower();
                if (!test.EndsWith(".deb") && !test.EndsWith(".gex"))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Uses plain .deb paths as given and unpacks each .gex into a local temp directory, then
        /// adds that directory's .deb files to the list. After a yes/no dialog listing the file
        /// names, the files go to Packaging for upload and dpkg installation, with progress
        /// streamed to the text box. The temp directory is removed whether the user confirms or
        /// not.
        /// </summary>
        private async Task ExecSideLoadAsync(string[] fileNames)
        {
            await IndicateProgressAsync(true, "Installing...");

            if (CheckFileExtension(fileNames))
            {

                TempDirectory localTemp = await TempDirectory.MakeLocalAsync();
                List<FileInfo> debFiles = new List<FileInfo>();
                foreach (string fileName in fileNames)
                {
                    if (fileName.ToLower().EndsWith(".gex"))
                    {
                        AppendText(string.Format("Extract gex package {0}...", fileName));
                        // Every .gex archive is extracted into the same temp directory with a
                        // fixed password argument; extraction progress is discarded.
                        await ZipHelper.ExtractFilesFromZipAsync(fileName, localTemp.FullName, "<gex-package-password>", (progress) => { });
                    }
                    else
                    {
                        debFiles.Add(new FileInfo(fileName));
                    }
                }
                DirectoryInfo directory = new DirectoryInfo(localTemp.FullName);
                // GetFiles with a pattern searches only the top directory, so .deb files inside
                // subfolders of an extracted archive are not picked up.
                debFiles.AddRange(directory.GetFiles("*.deb"));
                // Only the file names, joined with commas (for example a.deb,b.deb), for the
                // confirmation text.
                string toBeInstalled = string.Join(",", debFiles.Select((o) => o.Name));
                bool userConfirmed = await MetroDialogHelper.ShowDialogToAskUserYesNoAsync(string.Format("The following packages will be installed:\r\n{0}\r\n\r\nDo you want to continue?", toBeInstalled), "Install packages?", this);
                if (userConfirmed)
                {
                    AppendText("Upload packages...");
                    await Packaging.InstallDebianPackagesViaDpkgAsync(debFiles, cancellationTokenSourceApt.Token, (progress) => { AppendText(progress); });
                }
                await localTemp.RemoveAsync();
            }
            else
            {
                AppendText("Unsupported file type selected");
            }
            await IndicateProgressAsync(false, "Ready");
        }
        #endregion

        #region "big buttons"
        /// <summary>
        /// Runs apt-get update first. The first upgrade call, with the flag set, returns the
        /// package list shown for confirmation, and only after a yes does the second call, with the
        /// flag cleared, perform the upgrade. If that call reports packages and nothing was
        /// cancelled, the user is offered a reboot.
        /// </summary>
        private async void ButtonUpdate_Click(object sender, RoutedEventArgs e)
        {
            await IndicateProgressAsync(true, "Updating...");

            await Packaging.RunAptGetCommandViaProxyAsync("update", cancellationTokenSourceApt.Token, false, (progress) => { AppendText(progress); });
            // A cancelled update skips every upgrade step and goes straight to the final reset.
            if (!cancellationTokenSourceApt.Token.IsCancellationRequested)
            {
                string toBeUpdatedPackages = await Packaging.RunAptGetCommandViaProxyAsync("upgrade", cancellationTokenSourceApt.Token, true, (progress) => { AppendText(progress); });
                string toBeInstalled = toBeUpdatedPackages;
                // An empty list means nothing needs upgrading, so no dialog is shown.
                if (!string.IsNullOrEmpty(toBeInstalled))
                {
                    bool userConfirmed = await MetroDialogHelper.ShowDialogToAskUserYesNoAsync(string.Format("The following packages will be upgraded:\r\n{0}\r\n\r\nDo you want to continue?", toBeInstalled), "Install updates?", this);
                    if (userConfirmed)
                    {
                        labelStatus.Content = "Upgrading...";
                        string upgradedPackages = await Packaging.RunAptGetCommandViaProxyAsync("upgrade", cancellationTokenSourceApt.Token, false, (progress) => { AppendText(progress); });
                        if (!string.IsNullOrEmpty(upgradedPackages))
                        {
                            if (!cancellationTokenSourceApt.Token.IsCancellationRequested)
                            {
                                bool rebootConfirmed = await MetroDialogHelper.ShowDialogToAskUserYesNoAsync(string.Format("Installed packages:\r\n{0}\r\n\r\nDo you want to reboot your VirtuoSIS machine now?", toBeInstalled), "Upgrade complete", this);
                                if (rebootConfirmed)
                                {
                                    // The return below skips the final reset, so the UI is
                                    // restored before the reboot command is sent.
                                    await IndicateProgressAsync(false, "Ready");
                                    await SshConnection.Instance.RunCommandAsync(string.Format("{0}reboot", LinuxHelper.Sudo));
                                    return;
                                }
                            }
                        }
                    }
                }
                else
                {
                    AppendText("System up-to-date");
                }
            }
            await IndicateProgressAsync(false, "Ready");
        }
        #endregion

        #region "advanced options"
        /// <summary>
        /// With true, disables the main buttons, blocks closing, shows the progress bar and cancel
        /// button and replaces the cancellation source. With false, reverses these steps and then
        /// awaits CheckForPossibleAdvancedOptionsAsync, so finishing an operation also waits for
        /// the remote checks to complete.
        /// </summary>
        private async Task IndicateProgressAsync(bool startStop, string labelText)
        {
            labelStatus.Content = labelText;
            buttons.IsEnabled = !startStop;
            this.PreventClosing = startStop;

            if (startStop)
            {
                progressBar.Visibility = Visibility.Visible;
                cancelButton.Visibility = Visibility.Visible;
                cancellationTokenSourceApt = new CancellationTokenSource();
            }
            else
            {
                progressBar.Visibility = Visibility.Collapsed;
                // Hidden rather than Collapsed keeps the cancel button's layout space while it is
                // invisible.
                cancelButton.Visibility = Visibility.Hidden;
                await CheckForPossibleAdvancedOptionsAsync();
            }
        }

        /// <summary>
        /// Drops empty text and any line containing one of the two filtered dpkg phrases. Other
        /// text is appended with a line break and scrolled into view, and Dispatcher.Invoke lets
        /// progress callbacks call this from any thread.
        /// </summary>
        private void AppendText(string Text)
        {
            if (!string.IsNullOrEmpty(Text) && !Text.Contains("Reading database ...") && !Text.Contains("Extracting templates from packages"))
            {
                this.Dispatcher.Invoke(() => { textBox.AppendText(string.Format("{0}\r\n", Text)); });
                this.Dispatcher.Invoke(() => { textBox.ScrollToEnd(); });
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // The source is null before the first operation starts, and the
            // IsCancellationRequested test prevents logging a second request for the same
            // operation.
            if (cancellationTokenSourceApt != null && !cancellationTokenSourceApt.IsCancellationRequested)
            {
                AppendText("Send cancellation request...");
                cancellationTokenSourceApt.Cancel();
            }
        }

        /// <summary>
        /// The confirmation dialog appears after the progress state is entered, so the buttons stay
        /// disabled while it is open; declining falls through to the final reset. As with the
        /// upgrade, the reboot path restores the UI first and returns.
        /// </summary>
        private async void ButtonDistUpgrade78_Click(object sender, RoutedEventArgs e)
        {
            await IndicateProgressAsync(true, "Upgrading distribution...");
            bool confirmResult = await MetroDialogHelper.ShowDialogToAskUserYesNoAsync("Are your sure you want to upgrade from Debian Wheezy (Version 7) to Jessie (Version 8)?\r\n" +
                    "This may take a while and VirtuoSIS will be down during this process.\r\nDo you want to continue?", "Perform dist-upgrade?", this);
            if (confirmResult)
            {
                AppendText("Init dist-upgrade...");
                bool needToReboot = await Packaging.UpgradeWheezyToJessieAsync(cancellationTokenSourceApt.Token, (progress) => { AppendText(progress); });
                if (needToReboot && await MetroDialogHelper.ShowDialogToAskUserYesNoAsync("Reboot is required!\r\n\r\nDo you want to reboot your VirtuoSIS machine now?", "Dist-upgrade complete", this))
                {
                    await IndicateProgressAsync(false, "Ready");
                    string result=await SshConnection.Instance.RunCommandAsync(string.Format("{0}reboot", LinuxHelper.Sudo));
                    return;
                }
            }
            await IndicateProgressAsync(false, "Ready");
        }

        /// <summary>
        /// Uses the same two-phase pattern as the update: the command runs with the flag set to get
        /// the package list, then runs again with the flag cleared once the user agrees. An empty
        /// list skips the dialog, for example "install zip" when zip is already present.
        /// </summary>
        private async Task RunAptGetAsync(string command)
        {
            await IndicateProgressAsync(true, "Installing...");

            string toBeInstalled = await Packaging.RunAptGetCommandViaProxyAsync(command, cancellationTokenSourceApt.Token, true, (progress) => { AppendText(progress); });
            if (!string.IsNullOrEmpty(toBeInstalled))
            {
                bool userConfirmed = await MetroDialogHelper.ShowDialogToAskUserYesNoAsync(string.Format("The following packages will be install:\r\n{0}\r\n\r\nDo you want to continue?", toBeInstalled), "Install packages?", this);
                if (userConfirmed)
                {
                    labelStatus.Content = "Installing...";
                    string installedPackages = await Packaging.RunAptGetCommandViaProxyAsync(command, cancellationTokenSourceApt.Token, false, (progress) => { AppendText(progress); });
                }
            }
            await IndicateProgressAsync(false, "Ready");
        }

        private async void ButtonCleanCache_Click(object sender, RoutedEventArgs e)
        {
            await IndicateProgressAsync(true, "Cleaning apt cache...");
            string command = string.Format("{0}apt-get clean", LinuxHelper.Sudo);
            AppendText(string.Format("Execute \"{0}\"", command));
            string packages = await SshConnection.Instance.RunCommandAsync(command);
            AppendText(packages);
            await IndicateProgressAsync(false, "Ready");
        }

        /// <summary>
        /// Installs through RunAptGetAsync, then queries the distribution again, passing true.
        /// </summary>
        private async void ButtonInstallOpenVmTools_Click(object sender, RoutedEventArgs e)
        {
            await RunAptGetAsync("install open-vm-tools");
            Distribution distribution = await Distribution.GetDistributionAsync(true);
        }

        private async void ButtonFixDependencies_Click(object sender, RoutedEventArgs e)
        {
            // A bare "install" with no package names; this button is offered only when apt-get
            // check has failed.
            await RunAptGetAsync("install");
        }

        /// <summary>
        /// After installing, tells the main window that the connection changed, passing false.
        /// </summary>
        private async void ButtonInstallZip_Click(object sender, RoutedEventArgs e)
        {
            await RunAptGetAsync("install zip");
            (MetroWindowEx.GetMainWindow() as MainWindow).FireConnectionChanged(false);
        }

        /// <summary>
        /// Same steps as the zip button, but for tcpdump.
        /// </summary>
        private async void ButtonInstallTcpdump_Click(object sender, RoutedEventArgs e)
        {
            await RunAptGetAsync("install tcpdump");
            (MetroWindowEx.GetMainWindow() as MainWindow).FireConnectionChanged(false);
        }

        private async void ButtonRunCustomAptGetCommand_Click(object sender, RoutedEventArgs e)
        {
            // The text box contents are used verbatim as the apt-get arguments for both phases, so
            // typing "install zip" behaves like the zip button without the connection-changed
            // notice.
            await RunAptGetAsync(string.Format("{0}", textBoxCustomAptGetCommand.Text));
        }
        #endregion
    }
}
