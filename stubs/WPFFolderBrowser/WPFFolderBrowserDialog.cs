// Stand-in for WPFFolderBrowser's WPFFolderBrowserDialog (not served): a folder choice through the
// Windows Forms folder browser.
namespace WPFFolderBrowser
{
    public class WPFFolderBrowserDialog
    {
        /// <summary>The chosen folder's full path.</summary>
        public string FileName { get; set; } = string.Empty;

        public bool? ShowDialog()
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = FileName })
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return false;
                FileName = dialog.SelectedPath;
                return true;
            }
        }
    }
}
