/*
 * Shows the VirtuoSIS version, state, platform and expiry, and installs .gex or .csapp packages on
 * the connected host. Every 30 seconds Tick asks the monitor for a JSON status and fills the
 * static VersionInfo model, which the group box binds to. When the monitor returns nothing, Tick
 * falls back to the installed package version. A one-second timer re-raises the countdown
 * properties so bindings recompute them from the clock. Dropping a file or using the update button
 * runs UpdateVirtuoSIS on a worker thread, which checks, confirms, installs with progress, then
 * re-enables the box and polls again.
 */
using Lanbevel.Support.Logging;
using Lanbevel.Support.NetworkUtils;
using Lanbevel.TS.rcis_ctl.Debian;
using Lanbevel.TS.rcis_ctl.Linux;
using Microsoft.Win32;
using MyToolkit.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Lanbevel.TS.rcis_ctl.VirtuoSis;

namespace Lanbevel.TS.rcis_ctl.Controls
{
    public partial class Version : SshUserControl
    {
        #region Version of VirtuoSIS

        /// <summary>
        /// Observable model behind the group box; setters raise change events for the computed
        /// properties that depend on them, since those have no backing fields.
        /// </summary>
        public class VirtuoSisVersionInfo : ObservableObject
        {
            string virtuoSisVersion;

            public string VirtuoSisVersion
            {
                get { return virtuoSisVersion; }
                set { Set(ref virtuoSisVersion, value); }
            }

            string virtuoSisState;

            public string VirtuoSisState
            {
                get { return virtuoSisState; }
                set { Set(ref virtuoSisState, value); }
            }

            string virtuoSisPlatform;

            public string VirtuoSisPlatform
            {
                get { return virtuoSisPlatform; }
                set
                {
                    if (Set(ref virtuoSisPlatform, value)) {
                        RaisePropertyChanged("IsVirtuoSisPlatformAvailable");
                        RaisePropertyChanged("IsHardwarePlatform");
                    }
                }
            }

            /// <summary>
            /// Reads the static Version.VersionInfo rather than this instance. It is true only for
            /// the exact strings "LANBEVEL S3" or "LANBEVEL S6", compared case-sensitively.
            /// </summary>
            public bool IsHardwarePlatform
            {
                get
                {
                    return !String.IsNullOrEmpty(Version.VersionInfo.VirtuoSisPlatform) &&
                           (Version.VersionInfo.VirtuoSisPlatform.Equals("LANBEVEL S3") ||
                            Version.VersionInfo.VirtuoSisPlatform.Equals("LANBEVEL S6"));
                }
            }

            public bool IsVirtuoSisPlatformAvailable
            {
                get { return !String.IsNullOrEmpty(VirtuoSisPlatform); }
            }

            /// <summary>
            /// No expiry date means not expired.
            /// </summary>
            public bool VirtuoSisIsExpired
            {
                get
                {
                    DateTime now = DateTime.Now;
                    DateTime? ve = VirtuoSisExpiringDateTime;
                    if (!ve.HasValue)
                        return false;

                    return now > ve;
                }
            }

            public TimeSpan? VirtuoSisExpiringDateTimeRemaining
            {
                get
                {
                    DateTime now = DateTime.Now;
                    DateTime? ve = VirtuoSisExpiringDateTime;
                    if (!ve.HasValue)
                        return null;

                    // Computed as now minus expiry, so it is negative before expiry: an expiry one
                    // hour ahead gives -01:00:00.
                    return (now - ve);
                }
            }

            DateTime? virtuoSisExpiringDateTime;

            public DateTime? VirtuoSisExpiringDateTime
            {
                get { return virtuoSisExpiringDateTime; }
                // The dependent notifications fire on every assignment, even when Set finds the
                // value unchanged.
                set
                {
                    Set(ref virtuoSisExpiringDateTime, value);
                    RaisePropertyChanged("VirtuoSisExpiringDateTimeRemaining");
                    RaisePropertyChanged("IsVirtuoSisExpiringDateTimeAvailable");
                    RaisePropertyChanged("VirtuoSisIsExpired");
                }
            }

            public bool IsVirtuoSisExpiringDateTimeAvailable
            {
                get { return VirtuoSisExpiringDateTime.HasValue; }
            }

            /// <summary>
            /// Called through ResetGui on each connection change, so values from a previous host
            /// are cleared.
            /// </summary>
            public void Init()
            {
                VirtuoSisVersion = string.Empty;
                VirtuoSisState = string.Empty;
                VirtuoSisPlatform = string.Empty;
                VirtuoSisExpiringDateTime = null;
            }
        }

        #endregion /* Version of VirtuoSIS */

        /// <summary>
        /// Static, so every Version control shares and updates this one model.
        /// </summary>
        public static VirtuoSisVersionInfo VersionInfo = new VirtuoSisVersionInfo();
        private DispatcherTimer expiringTimeCountdownTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public Version()
            : base()
        {
            InitializeComponent();
            this.expiringTimeCountdownTimer.Tick += new EventHandler(this.ExpiringTimeCountdownTimer_Tick);
            this.expiringTimeCountdownTimer.IsEnabled = true;
            this.tickWhenNotVisible = true;
            // 30 seconds between monitor queries; tickWhenNotVisible keeps them running while the
            // control is off screen.
            this.tickInterval = TimeSpan.FromMilliseconds(30 * 1000);
            this.visibleOnPlatform = new List<LinuxPlatform> {
                    LinuxPlatform.VirtuoSis,
                };

            this.groupBox.DataContext = VersionInfo;
        }

        private void ExpiringTimeCountdownTimer_Tick(Object sender, EventArgs e)
        {
            // Without this, the remaining time and expired flag would refresh only when a
            // 30-second query assigns a new expiry.
            if (VersionInfo.VirtuoSisExpiringDateTime.HasValue) {
                VersionInfo.RaisePropertyChanged("VirtuoSisExpiringDateTimeRemaining");
                VersionInfo.RaisePropertyChanged("VirtuoSisIsExpired");
            }
        }

        public override void ResetGui()
        {
            VersionInfo.Init();
        }

        public override async void Tick()
        {
            if (SshConnection.Instance.Platform != LinuxPlatform.VirtuoSis)
                return;

            // UpdateVirtuoSIS disables the group box, so polling pauses during an install.
            if (groupBox.IsEnabled) {
                try {
                    string reply = string.Empty;

                    // Expects a JSON array whose second element is the status object holding the
                    // keys read below.
                    reply = await Monitor.Instance.QueryJsonAsync("[\"query-master\",false]", true);
                    if (!string.IsNullOrEmpty(reply)) {
                        try {
                            JArray j = JArray.Parse(reply);
                            VersionInfo.VirtuoSisVersion = (string)j[1]["system-version"];
                            VersionInfo.VirtuoSisState = (string)j[1]["system-state"];
                            VersionInfo.VirtuoSisPlatform = (string)j[1]["platform"];
                            var expiringTime = (string)j[1]["expiring-time"];

                            // Expiry is optional; an empty or missing value means no countdown.
                            if (String.IsNullOrEmpty(expiringTime)) {
                                VersionInfo.VirtuoSisExpiringDateTime = null;
                                return;
                            }

                            var t = getExpiringTime(expiringTime);
                            // The remaining time is anchored to the local clock at the moment of
                            // this query.
                            if (t.HasValue)
                                VersionInfo.VirtuoSisExpiringDateTime = DateTime.Now.Add(t.Value);
                            else
                                VersionInfo.VirtuoSisExpiringDateTime = null;
                            return;
                        } catch (Exception ex) {
                            Log.Exception(this, ex);
                            // A malformed reply is logged, and the package-manager fallback is not
                            // tried.
                            return;
                        }
                    }

                    // query monitor failed. Get version from package manager

                    DebianPackage lanbevelSis = await VirtuoSis.Version.GetLanbevelSisPackageInfoAsync();
                    // Platform keeps its current value; only version, state and expiry are
                    // replaced.
                    VersionInfo.VirtuoSisVersion = lanbevelSis.Version;
                    VersionInfo.VirtuoSisState = string.Empty;
                    VersionInfo.VirtuoSisExpiringDateTime = null;

                } catch (Exception ex) {
                    Log.Exception(this, ex);
                }
            }
        }

        /// <summary>
        /// Treats expiring_time as seconds used out of a fixed two-week allowance and turns the
        /// rest into a TimeSpan. Example: "1119539" leaves 90061 seconds. That gives day 1, hour 25
        /// % 24 = 1, minute 1501 % 60 = 1 and second 1, so "1.1:1:1" parses to 1 day 1 h 1 min 1 s.
        /// Non-numeric input or an unparseable string is logged and gives null.
        /// </summary>
        TimeSpan? getExpiringTime(string expiring_time)
        {
            try {
                // expiring time: 2 weeks dev platform.

                double secondsRemaining = (1209600 - int.Parse(expiring_time));
                double day = Math.Floor(secondsRemaining / 86400);
                double hour = Math.Floor(secondsRemaining / 3600) % 24;
                double min = Math.Floor(secondsRemaining / 60) % 60;
                double sec = secondsRemaining % 60;
                string strTimeSpan = string.Format("{0}.{1}:{2}:{3}", day, hour, min, sec);

                if (strTimeSpan.StartsWith("-")) {
                    // A negative remainder puts a minus sign before every component, so the exact
                    // format expects one before each, and the parsed span is negated back.
                    return -TimeSpan.ParseExact(strTimeSpan, "\\-d\\.\\-h\\:\\-m\\:\\-s", CultureInfo.InvariantCulture);
                } else {
                    return TimeSpan.Parse(string.Format("{0}.{1}:{2}:{3}", day, hour, min, sec));
                }
            } catch (Exception ex) {
                Log.Exception(this, ex);
            }
            return null;
        }

        private void GroupBox_DragEnter(object sender, DragEventArgs e)
        {
            // Sets Move when the data is not a file drop or comes from the box itself; otherwise
            // the default effect stays.
            if (!e.Data.GetDataPresent(DataFormats.FileDrop) || (sender == e.Source)) {
                e.Effects = DragDropEffects.Move;
            }
        }

        private async void GroupBox_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
                // Only the first dropped file is used, and only when it has a .gex or .csapp
                // extension in any letter case.
                if (files.Length > 0) {
                    if (files[0].EndsWith(".gex", StringComparison.OrdinalIgnoreCase) ||
                        files[0].EndsWith(".csapp", StringComparison.OrdinalIgnoreCase)) {
                        // Runs off the UI thread, which is why UpdateVirtuoSIS changes controls
                        // through SetIsEnabled and the Dispatcher.
                        await Task.Run(() => {
                            UpdateVirtuoSIS(files[0]);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Every early return still passes through finally, so the group box is re-enabled and Tick
        /// runs again whatever the outcome.
        /// </summary>
        async void UpdateVirtuoSIS(string fileName)
        {
            bool result;
            MahApps.Metro.Controls.Dialogs.ProgressDialogController dialog = null;

            try {
                // Disabling the group box also keeps Tick from querying during the update.
                SetIsEnabled(groupBox, false);
                // Stays false for .csapp files and for .gex files without a lanbevel-sis entry, so
                // these go through as an update.
                bool isDowngrade = false;

                // Both .gex and .csapp files must be zip archives; anything else stops here with a
                // message.
                if (!await ZipHelper.IsZipFileAsync(fileName)) {
                    // File is no valid zip file

                    await MetroDialogHelper.ShowDialogToShowMessageAsync(
                        string.Format("{0} seems to be invalid or corrupt.", fileName), "Gex file invalid", null);

                    return;
                }

                if (fileName.EndsWith(".gex", StringComparison.OrdinalIgnoreCase)) {
                    // check lanbevel-sis version in gex package

                    List<GexPackage> packages = await GexFileHelper.ParseManifestAsync(fileName);
                    // Null-conditional access tolerates a null manifest list, which is then
                    // handled like a missing lanbevel-sis entry.
                    GexPackage lanbevelSisPackage = packages?.FirstOrDefault(x => x.Name.Equals("lanbevel-sis"));
                    if (lanbevelSisPackage == null) {
                        if (!await MetroDialogHelper.ShowDialogToAskUserYesNoAsync("No VirtuoSIS version found in gex package.\r\nDo you want to continue anyway?",
                                "Are you sure?", null, false)) {
                            return;
                        }
                    } else {
                        DebianPackage currentInstalledVersion = await VirtuoSis.Version.GetLanbevelSisPackageInfoAsync();

                        // A downgrade means the installed version is greater than the packaged
                        // one; equal versions count as an update.
                        isDowngrade = await currentInstalledVersion.CompareVersionAsync("gt", lanbevelSisPackage.Version);
                        bool newVersionIsLowerThan70 = await DebianPackage.CompareVersionAsync(lanbevelSisPackage.Version, "lt", VirtuoSis.Version.Version70);
                        bool installedVersionIsLowerThan70 = !await VirtuoSis.Version.IsVirtuoSisGreaterEqualSevenAsync(currentInstalledVersion);
                        bool installedVersionIsConfigureCapable = await VirtuoSis.Version.IsVirtuoSisConfigureCapableAsync(currentInstalledVersion);

                        // A downgrade from 7.0 or later to below 7.0 is blocked.
                        if (isDowngrade && newVersionIsLowerThan70 && !installedVersionIsLowerThan70) {
                            // Update from Debian Jessie to Debian Wheezy VirtuoSIS versions is not possible

                            await MetroDialogHelper.ShowDialogToShowMessageAsync(
                                string.Format("Downgrading from version {0} to version {1} is not possible.\r\nYou need to deploy a Debian Wheezy based image.",
                                currentInstalledVersion.Version, lanbevelSisPackage.Version),
                                "Downgrade not possible", null);
                            return;
                        }

                        // On configure-capable installs, a downgrade to below 8.0 also needs the
                        // resolvconf package installed on the host.
                        if (isDowngrade && installedVersionIsConfigureCapable) {
                            if (await DebianPackage.CompareVersionAsync(lanbevelSisPackage.Version, "lt", VirtuoSis.Version.Version80) &&
                                !(await Packaging.GetPackageInfoAsync("resolvconf")).IsInstalled) {
                                await MetroDialogHelper.ShowDialogToShowMessageAsync(
                                    string.Format("Downgrading from version {0} to version {1} is not possible with your image (missing resolvconf).\r\nYou need to deploy an older image, which is compatible to this version.",
                                    currentInstalledVersion.Version, lanbevelSisPackage.Version),
                                    "Downgrade not possible", null);
                                return;
                            }
                        }

                        // An upgrade from below 7.0 to 7.0 or later is blocked; the reverse
                        // direction is checked above.
                        if (!isDowngrade && !newVersionIsLowerThan70 && installedVersionIsLowerThan70) {
                            // upgrade from debian wheezy to debian jessie is not possible

                            await MetroDialogHelper.ShowDialogToShowMessageAsync(
                                string.Format("Upgrading from version {0} to version {1} is not possible.\r\nYou need to deploy a Debian Jessie based image.",
                                currentInstalledVersion.Version, lanbevelSisPackage.Version),
                                "Upgrade not possible", null);
                            return;
                        }

                        // Reached only after the blocking checks; the user still confirms either
                        // direction.
                        if (isDowngrade) {
                            if (!await MetroDialogHelper.ShowDialogToAskUserYesNoAsync(
                                string.Format("Downgrading VirtuoSIS is not supported and therefore not relanbeveled!\r\nDo you want to continue anyway and try to install version {0}?", lanbevelSisPackage.Version),
                                "Are you sure?", null, false)) {
                                return;
                            }
                        }

                        if (!isDowngrade) {
                            if (!await MetroDialogHelper.ShowDialogToAskUserYesNoAsync(string.Format("Do you want to update VirtuoSIS to version {0}?", lanbevelSisPackage.Version),
                                    "Are you sure?", null, false)) {
                                return;
                            }
                        }
                    }
                }

                // CSApp packages skip the version checks and only need confirmation of the
                // restart.
                if (fileName.EndsWith(".csapp", StringComparison.OrdinalIgnoreCase))
                {
                    if (!await MetroDialogHelper.ShowDialogToAskUserYesNoAsync("VirtuoSIS will be restarted after the installation of a CSApp.\r\nDo you want to continue?",
                            "Are you sure?", null, false)) {
                        return;
                    }
                }

                dialog = await MetroDialogHelper.ShowDialogToShowProgressAsync("", "Please wait...", null);
                // Each progress message is written into the dialog; isDowngrade is passed on so
                // the install knows the direction.
                result = await VirtuoSis.Version.UpdateAsync(fileName, (string progress) => {
                    dialog.SetMessage(progress);
                }, isDowngrade);
                MetroDialogHelper.SetProgressFinished(dialog, result ? "Finished" : "Update failed", result);
                // Cleared so the catch block does not finish this dialog a second time.
                dialog = null;

                if (fileName.EndsWith(".csapp", StringComparison.OrdinalIgnoreCase)) {
                    // start csapps after csapp installation

                    (MetroWindowEx.GetMainWindow() as MainWindow).FireConnectionChanged(true);
                }

                // update status (appears after update due to strange "log entries passed appears after update only" bug)
                // Note: This is an async call without async/await, which starts the communication
                //       using the GUI thread!!!

                var status = await this.Dispatcher.InvokeAsync(() => VirtuoSis.Service.VirtuoSis.GetStatusAsync());

            } catch (Exception ex) {
                Log.Exception(this, ex);
                // A progress dialog still running cannot be closed by the user, so it is finished
                // here.
                if (dialog != null)
                    MetroDialogHelper.SetProgressFinished(dialog, "Update failed", false);
            } finally {
                SetIsEnabled(groupBox, true);
                // Tick runs through the Dispatcher because it reads groupBox.IsEnabled and updates
                // bound properties.
                Dispatcher.Invoke(() => {
                    Tick();
                });
            }
        }

        /// <summary>
        /// The file dialog runs on the UI thread; only the update moves to a worker thread.
        /// RestoreDirectory resets the working directory after the dialog closes.
        /// </summary>
        private async void ButtonUpdate_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "VirtuoSIS package (*.gex)|*.gex|CSApp package (*.csapp)|*.csapp";
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == true) {
                await Task.Run(() => {
                    UpdateVirtuoSIS(openFileDialog.FileName);
                });
            }
        }
    }
}
