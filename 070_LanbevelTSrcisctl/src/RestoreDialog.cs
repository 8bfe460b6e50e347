/*
 * Shows a confirmation dialog for restoring a backup archive and runs the restore. The constructor
 * sets the title and message, then starts a version check without awaiting it, so a warning can
 * appear after the dialog is already visible. The restore handler asks for a second confirmation
 * when license restore may be involved, then runs the restore and reports each progress message in
 * a separate progress dialog. It then refreshes the main window's connection state and raises
 * CloseRequested, which the owner must handle to actually close the dialog.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;

namespace Lanbevel.TS.rcis_ctl
{
    /// <summary>
    /// Eine spezielle Dialog-Ansicht um eine VirtuoSIS Backup-Datei in den VirtuoSIS wiederherzustellen
    /// </summary>
    public partial class RestoreDialog : CustomDialog
    {
        /// <summary>
        /// Event das gefeuert wird wenn der Dialog geschlossen werden soll
        /// </summary>
        public event EventHandler CloseRequested;

        /// <summary>
        /// Der Pfad zur VirtuoSIS Backup-Datei
        /// </summary>
        private string restoreFilePath = null;

        /// <summary>
        /// Initialisiert einen neuen <see cref="RestoreDialog"/>
        /// </summary>
        /// <param name="RestoreFilePath">Pfad zur VirtuoSIS Backup-Datei.</param>
        public RestoreDialog(string RestoreFilePath)
        {
            this.InitializeComponent();
            this.restoreFilePath = RestoreFilePath;

            // Only the file name appears in the title, so "C:\backups\a.zip" shows as Restore
            // "a.zip"?.
            this.Title = $"Restore \"{Path.GetFileName(this.restoreFilePath)}\"?";
            this.DialogTitleFontSize -= 2;
            this.PART_Message.Text = string.Join("\r\n",
                "This will overwrite existing VirtuoSIS and CSApps configuration.",
                "It's highly relanbeveled to verify a backup on a demo VirtuoSIS before applying it to a live system.");

            // The returned task is discarded, so exceptions thrown by the check are not observed
            // here.
            this.CheckBackupVersionAsync();
        }

        /// <summary>
        /// Der "Abbrechen" Button wurde gedrückt.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Der "Wiederherstellen" Button wurde gedrückt.
        /// </summary>
        private async void ButtonRestore_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so only an explicit false skips the extra question;
            // both true and an indeterminate null lead to the yes/no prompt.
            bool confirmed = this.PART_RestoreLicenses.IsChecked == false;
            if (!confirmed)
            {
                confirmed = await MetroDialogHelper.ShowDialogToAskUserYesNoAsync($"This process will overwrite your current license files.\r\nDo you really want to continue?", $"Are you sure?");
            }

            if (confirmed)
            {
                // Hiding the buttons and the checkbox keeps the user from starting a second
                // restore while this one is awaited.
                this.PART_AffirmativeButton.Visibility = Visibility.Hidden;
                this.PART_NegativeButton.Visibility = Visibility.Hidden;
                this.PART_RestoreLicenses.Visibility = Visibility.Hidden;

                var progressDialogController = await MetroDialogHelper.ShowDialogToShowProgressAsync("", "Please wait...");
#pragma warning disable
                // The license flag uses "== true", so an indeterminate checkbox restores without
                // licenses, even though the user was asked about them above.
                bool success = await VirtuoSis.Backup.RestoreAsync(this.restoreFilePath, (progress) => { progressDialogController.SetMessage(progress); }, this.PART_RestoreLicenses.IsChecked == true);
#pragma warning restore
                // The finish message and state depend on the restore result, but the dialog closes
                // further down either way.
                MetroDialogHelper.SetProgressFinished(progressDialogController, success ? "Finished" : "Restore failed", success, 5);

                // Refresh device status
                (MetroWindowEx.GetMainWindow() as MainWindow).FireConnectionChanged(UpdateCustomLogs: false);

                // CloseRequested is raised for both successful and failed restores; a declined
                // confirmation leaves the dialog open.
                this.CloseRequested?.Invoke(this, EventArgs.Empty);
            }
        }

        #region Async Tasks

        /// <summary>
        /// Prüft die geöffnete Backup Version und zeigt ggf. eine Warnmeldung an
        /// </summary>
        private async Task CheckBackupVersionAsync()
        {
            // read version from backup 
            string version = string.Empty;
            // A missing or empty manifest is treated as the older archive layout and handled in
            // the else branch.
            string manifestContent = await ZipHelper.ReadTextFileFromZipAsync(this.restoreFilePath, "manifest.yaml", "lanbevel");

            // determine new format
            if (!string.IsNullOrEmpty(manifestContent))
            {
                // example: manifest.yaml > version: 
                string checkFor = "version:";
                // Only the first "version:" in the manifest is used.
                int posStart = manifestContent.IndexOf(checkFor);
                if (posStart >= 0)
                {
                    int posEnd = manifestContent.IndexOf("\n", posStart);
                    // Without a newline after the key, the version stays empty and no warning is
                    // shown.
                    if (posEnd >= 0)
                    {
                        // TrimStart removes any leading characters from the set of "version:", not
                        // the literal prefix: "version: 3.2.0" becomes " 3.2.0", and Trim then
                        // gives "3.2.0".
                        version = manifestContent.Substring(posStart, posEnd - posStart).TrimStart(checkFor.ToCharArray()).Trim();
                    }
                }
            }
            else //determine old format and convert to new format
            {
                string sisVersionContent = await ZipHelper.ReadTextFileFromZipAsync(this.restoreFilePath, "sis-version.txt", "lanbevel");

                // If neither file yields text, the version stays empty and the check ends
                // silently.
                if (!string.IsNullOrEmpty(sisVersionContent))
                {
                    // Strips leading characters from the set of "Lanbevel SIS". Example: "Lanbevel
                    // SIS 3.2.0-20.04.04" becomes "3.2.0-20.04.04".
                    version = sisVersionContent.TrimStart("Lanbevel SIS".ToCharArray()).Trim();

                    // example: 3.2.0-20.04.04
                    int hyphen = version.IndexOf("-");
                    // The build suffix after the first hyphen is dropped, so "3.2.0-20.04.04"
                    // becomes "3.2.0" before the comparison.
                    if (hyphen >= 0)
                    {
                        version = version.Substring(0, hyphen);
                    }
                }
            }

            // display warning in case of invalid version
            if (!string.IsNullOrEmpty(version))
            {
                var installedPackage = await VirtuoSis.Version.GetLanbevelSisPackageInfoAsync();
                // The warning is shown only when comparing the installed package against the
                // backup version with "lt" returns true.
                if (await installedPackage.CompareVersionAsync("lt", version))
                {
                    this.PART_Version.Visibility = Visibility.Visible;
                    // Existing inlines are cleared so the warning text is built from scratch each
                    // time.
                    this.PART_Version.Inlines.Clear();
                    this.PART_Version.Inlines.Add(new Run("Warning")
                    {
                        FontWeight = FontWeights.SemiBold
                    });
                    this.PART_Version.Inlines.Add(new LineBreak());
                    this.PART_Version.Inlines.Add($"The backup you are trying to restore was created with a newer version of VirtuoSIS ({version}).");
                    this.PART_Version.Inlines.Add(new LineBreak());
                    // The installed version is shown next to the backup version so the user can
                    // see which update is needed.
                    this.PART_Version.Inlines.Add($"Please update your VirtuoSIS ({installedPackage.Version}) to same or higher version.");
                }
            }
        }
        #endregion //Async Tasks
    }
}
