/*
 * Modal prompt that edits a file name, pre-filled with the current one. A caller checks
 * DialogResult and then reads FileName.
 */
using System;
using System.Windows.Forms;
using Lanbevel.MultiLanguage;
using DevExpress.XtraEditors;

namespace Lanbevel.Communication.PreAudioClient.Dialogs
{
    public partial class RenameFileDlg : XtraForm
    {
        public RenameFileDlg(string fileName)
        {
            InitializeComponent();
            // Translation runs on the created controls before the box receives the file name.
            Lanbevel.MultiLanguage.MultiLang.Translate(this);
            txtFileName.Text = fileName;
        }

        public string FileName { get { return txtFileName.Text; } }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            //No input, do not allow
            if (txtFileName.Text == string.Empty) return;
            // Only an exactly empty box is refused; a name of spaces alone passes and closes with
            // OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
