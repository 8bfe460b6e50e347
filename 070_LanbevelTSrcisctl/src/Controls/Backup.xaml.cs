/*
 * Drives the VirtuoSis backup and restore panel: ResetGui enables the group box only on a
 * VirtuoSis connection and shows the directory-restore and V1-download buttons only to root. A
 * backup builds a default zip name from the reported version and platform, asks where to save it,
 * then streams progress text from VirtuoSis.Backup into a progress dialog. A restore takes a zip
 * or a folder and hands it to a RestoreDialog shown over the main window. Each operation disables
 * the group box and re-enables it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Lanbevel.TS.rcis_ctl.Debian;
using Lanbevel.TS.rcis_ctl.Linux;
using Lanbevel.TS.rcis_ctl.VirtuoSis;
using MahApps.Metro.Controls.Dialogs;

namespace Lanbevel.TS.rcis_ctl.Controls
{
    public partial class Backup
    {
        public Backup()
        {
            InitializeComponent();

            // Only VirtuoSis is listed, so this panel is tied to that platform.
            visibleOnPlatform = new List<LinuxPlatform> { LinuxPlatform.VirtuoSis };
        }

        public async override void ResetGui()
        {
            SetIsEnabled(groupBox, SshConnection.Instance.Platform == LinuxPlatform.VirtuoSis);
            // Both buttons are collapsed first, so a non-root session never keeps them visible
            // from an earlier call.
            restorDirButton.Visibility = Visibility.Collapsed;
            downloadV1Button.Visibility = Visibility.Collapsed;
            if (SshConnection.Instance.Root)
            {
                restorDirButton.Visibility = Visibility.Visible;
                // The V1 button needs root and also a true result from the awaited version check,
                // so it appears only after that query returns.
                if (await VirtuoSis.Version.IsVirtuoSisGreaterEqualSevenAsync())
                {
                    downloadV1Button.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// ForceV1Backup is passed straight on to BackupAsync; only the V1 button passes true.
        /// </summary>
        private async void DoBackup(bool ForceV1Backup)
        {
            try
            {
                SetIsEnabled(groupBox, false);

                // The file name is built from the parts that are known, e.g.
                // "Backup_<version>_<platform>" with "LANBEVEL " removed and spaces turned into
                // underscores.
                string filename = "Backup";
                if (!String.IsNullOrEmpty(Version.VersionInfo.VirtuoSisVersion)) {
                    filename += String.Format("_{0}", Version.VersionInfo.VirtuoSisVersion);
                }

                if (Version.VersionInfo.IsVirtuoSisPlatformAvailable) {
                    // A platform without the prefix only has its spaces replaced, e.g. "Foo Bar"
                    // becomes "Foo_Bar".
                    filename += String.Format("_{0}", Version.VersionInfo.VirtuoSisPlatform.Replace("LANBEVEL ","").Replace(" ","_"));
                }
                string LocalFile = AskForSaveFileName("zip", filename, "");
                // An empty name means the save dialog was cancelled, so nothing runs and the
                // finally block still re-enables the box.
                if (!String.IsNullOrEmpty(LocalFile))
                {
                    var dialog = await MetroDialogHelper.ShowDialogToShowProgressAsync("", "Please wait...");
                    // Each progress string from the backup replaces the dialog's message.
                    bool succeeded = await VirtuoSis.Backup.BackupAsync(LocalFile, delegate (string progress)
                    {
                        dialog.SetMessage(progress);
                    }, false, ForceV1Backup);
                    // The final message and flag follow the success result of the backup.
                    MetroDialogHelper.SetProgressFinished(dialog, succeeded ? "Finished" : "Backup failed", succeeded, 5);
                }
            }
            finally
            {
                SetIsEnabled(groupBox, true);
            }
        }

        private void ButtonBackup_Click(object sender, RoutedEventArgs e)
        {
            DoBackup(false);
        }

        private void ButtonBackupV1_Click(object sender, RoutedEventArgs e)
        {
            DoBackup(true);
        }

        private void ButtonRestore_Click(object sender, RoutedEventArgs e)
        {
            string path = AskForOpenFileName("zip");
            if (!String.IsNullOrEmpty(path))
            {
                Restore(path);
            }
        }

        private void ButtonDirectory_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new WPFFolderBrowser.WPFFolderBrowserDialog();
            if (dialog.ShowDialog().GetValueOrDefault())
            {
                Restore(dialog.FileName);
            }
        }

        private async void Restore(String path)
        {
            try
            {
                SetIsEnabled(groupBox, false);

                var dialog = new RestoreDialog(path);

                var mainWindow = MetroWindowEx.GetMainWindow();
                // Closing the main window stays blocked until the dialog raises CloseRequested,
                // which hides it and clears the flag.
                mainWindow.PreventClosing = true;
                dialog.CloseRequested += async (o, e) =>
                {
                    await DialogManager.HideMetroDialogAsync(mainWindow, dialog);
                    mainWindow.PreventClosing = false;
                };
                await DialogManager.ShowMetroDialogAsync(mainWindow, dialog);
            }
            finally
            {
                SetIsEnabled(groupBox, true);
            }
        }
    }
}
