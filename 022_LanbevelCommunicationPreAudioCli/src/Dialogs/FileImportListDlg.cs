/*
 * Shows a list of file import results in a grid with columns for file name, path and message, and
 * closes when OK is clicked. The constructor builds the controls first, then binds the results and
 * sets the captions, since both need the grid and its columns to exist.
 */
using System.Windows.Forms;
using Lanbevel.Communication.PreAudioClient.Support;
using Lanbevel.MultiLanguage;
using DevExpress.XtraEditors;

namespace Lanbevel.Communication.PreAudioClient.Dialogs
{
    public partial class FileImportListDlg : XtraForm
    {
        public FileImportListDlg(FileImportResults results)
        {
            InitializeComponent();

            // A null results list leaves the grid empty, but the captions are still translated.
            if (results != null)
            {
                gridControl.BeginUpdate();
                // The Message column reads FileImportResult.Message, which builds its text from
                // Error.
                gridControl.DataSource = results;
                gridControl.EndUpdate();
            }

            Translate();
        }

        private void Translate()
        {
            MultiLang.Translate(this);
            colFileName.Caption = MultiLang.Text("FileImportListDlg.colFileName.Text");
            colFilePath.Caption = MultiLang.Text("FileImportListDlg.colFilePath.Text");
            colMessage.Caption = MultiLang.Text("FileImportListDlg.colMessage.Text");
        }

        private void cmdOK_Click(object sender, System.EventArgs e)
        {
            Close();
        }
    }
}
