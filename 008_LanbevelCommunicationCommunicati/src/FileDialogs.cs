/*
 * Shows a modal open or save dialog configured from a FileDialogSettings instance, returning true
 * and the chosen path only when the user confirms with OK.
 */
using System.Windows.Forms;

namespace Lanbevel.Communication.CommunicationCCT
{
    public static class FileDialogs
    {
        public static bool OpenFileDialog(FileDialogSettings settings, out string fileName)
        {
            return FileDialog(new OpenFileDialog(), settings, out fileName);
        }

        public static bool SaveFileDialog(FileDialogSettings settings, out string fileName)
        {
            return FileDialog(new SaveFileDialog(), settings, out fileName);
        }

        private static bool FileDialog(FileDialog dlg, FileDialogSettings settings, out string fileName)
        {
            // Assigned first so the out parameter stays empty whenever the dialog is cancelled or
            // closed without OK.
            fileName = string.Empty;
            // Copies the settings' filter, file name, directory and extension options onto the
            // dialog before showing it.
            settings.SetFileDialogValues(dlg);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                fileName = dlg.FileName;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
