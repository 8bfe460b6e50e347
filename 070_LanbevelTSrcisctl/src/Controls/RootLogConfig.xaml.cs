/*
 * Shows and edits VirtuoSis log settings on the remote host and downloads systemd journal entries.
 * ResetGui reveals the panel for the Wheezy or Jessie release detected on the remote host. On
 * Wheezy, Tick runs every 3 seconds as root, reads a size and a file count from a config file, and
 * pushes them into two numeric fields. While it does so, blockUpdateValue is set so that
 * ValueChanged does not write those values back. A user edit in either field sends both values to
 * SetLogConfigurationAsync. The download handler builds a journalctl command from the chosen dates
 * and units, runs it, and saves its output as a text file.
 */
using Lanbevel.Support.Logging;
using Lanbevel.TS.rcis_ctl.Debian;
using Lanbevel.TS.rcis_ctl.Linux;
using Lanbevel.TS.rcis_ctl.VirtuoSis;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Text.RegularExpressions;

namespace Lanbevel.TS.rcis_ctl.Controls
{
    /// <summary>
    /// Lógica de interacción para RootLogConfig.xaml
    /// </summary>
    public partial class RootLogConfig : SshUserControl
    {
        /// <summary>
        /// True only while Tick assigns the numeric fields, so ValueChanged ignores those
        /// programmatic changes; it is reset after both assignments.
        /// </summary>
        private bool blockUpdateValue = false;

        public RootLogConfig()
        {
            InitializeComponent();

            tickInterval = TimeSpan.FromMilliseconds(3000);

            visibleOnPlatform = new List<LinuxPlatform> { LinuxPlatform.VirtuoSis };
        }

        public override async void ResetGui()
        {
            // Both panels are collapsed first, so neither shows on any other release.
            loggingWheezy.Visibility = Visibility.Collapsed;
            loggingJessie.Visibility = Visibility.Collapsed;

            var distribution = await Distribution.GetDistributionAsync();
            if (distribution.IsDebian(Distribution.DebianVersion.Wheezy))
            {
                loggingWheezy.Visibility = Visibility.Visible;
            }
            else if (distribution.IsDebian(Distribution.DebianVersion.Jessie))
            {
                loggingJessie.Visibility = Visibility.Visible;
            }
        }

        public async override void Tick()
        {
            if (SshConnection.Instance.Root)
            {
                // if Wheezy
                if ((await Distribution.GetDistributionAsync()).IsDebian(Distribution.DebianVersion.Wheezy))
                {
                    try
                    {
                        var logConfigExists = await SshConnection.Instance.FileExistsAsync("/var/log/lanbevel-sis/config");

                        // The value -1 marks a setting as not found, which leaves the matching
                        // field unchanged.
                        var newSize = -1.0;
                        var newNumber = -1.0;
                        if (logConfigExists)
                        {
                            var result = await SshConnection.Instance.RunCommandAsync("cat /var/log/lanbevel-sis/config");
                            // Each line starts with a key letter: s carries a size that is divided
                            // by 1,000,000 for display, and n carries a count. For example,
                            // s1500000 gives 1.5 and n10 gives 10. A non-numeric value throws and
                            // is logged by the catch below.
                            var lines = Regex.Split(result, "\n");
                            foreach (var line in lines)
                            {
                                if (line.StartsWith("s"))
                                {
                                    newSize = int.Parse(line.Substring(1));
                                    newSize = newSize / (1000 * 1000);
                                }
                                else if (line.StartsWith("n"))
                                {
                                    newNumber = int.Parse(line.Substring(1));
                                }
                            }
                        }
                        else
                        {
                            // When the config file is missing, the fields show 1 and 10.
                            newSize = 1;
                            newNumber = 10;
                        }

                        // A field is updated only when the value differs, was found, and the field
                        // is not disabled by a write still running in ValueChanged.
                        if ((numLogSize.Value != newSize) && (newSize >= 0) && numLogSize.IsEnabled)
                        {
                            blockUpdateValue = true;
                            numLogSize.Value = newSize;
                        }

                        if ((numLogNumber.Value != newNumber) && (newNumber >= 0) && numLogNumber.IsEnabled)
                        {
                            blockUpdateValue = true;
                            numLogNumber.Value = newNumber;
                        }

                        blockUpdateValue = false;
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(this, ex);
                    }
                }
            }
        }

        private async void ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            // IsInitialized skips events raised while the XAML is loading.
            if (this.IsInitialized && !blockUpdateValue)
            {
                // Both fields are disabled during the write, so Tick leaves them alone and no
                // second edit can start; progress messages are ignored.
                numLogSize.IsEnabled = false;
                numLogNumber.IsEnabled = false;

                await VirtuoSis.Logging.SetLogConfigurationAsync((double)numLogSize.Value, (double)numLogNumber.Value, progress =>
                {
                });

                numLogSize.IsEnabled = true;
                numLogNumber.IsEnabled = true;
            }
        }

        private async void download_Click(object sender, RoutedEventArgs e)
        {
            // If neither unit is checked, nothing is downloaded.
            if ((checkboxUnitAsterisk.IsChecked == false) && (checkboxUnitSis.IsChecked == false))
                return;

            string dateTimeFormat = "yyyy-MM-dd HH:mm:ss";


            // With a since date and only the asterisk unit checked, the command becomes journalctl
            // --no-pager --since followed by the quoted date in yyyy-MM-dd HH:mm:ss form, then -u
            // asterisk. Repeated -u options match entries from any of the listed units.
            string command = "journalctl --no-pager";
            if (dateTimeSince.SelectedDate.HasValue)
                command += string.Format(" --since \"{0}\"", dateTimeSince.SelectedDate.Value.ToString(dateTimeFormat));
            if (dateTimeUntil.SelectedDate.HasValue)
                command += string.Format(" --until \"{0}\"", dateTimeUntil.SelectedDate.Value.ToString(dateTimeFormat));

            if (checkboxUnitAsterisk.IsChecked == true)
                command += " -u asterisk";
            if (checkboxUnitSis.IsChecked == true)
                command += " -u lanbevel-sis -u lanbevel-sis-webmon -u lanbevel-sis-updater";

            SetIsEnabled(this, false);

            var localFile = AskForSaveFileName("txt", "Journal");
            if (!string.IsNullOrEmpty(localFile))
            {
                var dialog = await MetroDialogHelper.ShowDialogToShowProgressAsync("", "Please wait...");
                dialog.SetMessage("Downloading journal...");

                // The full journal output is held in memory as one string before being written to
                // the file.
                var fileContent = await SshConnection.Instance.RunCommandAsync(command, 3600000);
                if (!string.IsNullOrEmpty(fileContent))
                {
                    dialog.SetMessage("Download finished. Saving to file...");
                    System.IO.File.WriteAllText(localFile, fileContent);
                    dialog.SetMessage("Finished");
                }
                else
                {
                    // On empty output, the dialog shows the command that was run, and the finished
                    // call is told that no content was received.
                    dialog.SetMessage(string.Format("No result for\r\n{0}", command));
                }

                MetroDialogHelper.SetProgressFinished(dialog, "Finished", !string.IsNullOrEmpty(fileContent));
            }

            SetIsEnabled(this, true);
        }
    }
}
