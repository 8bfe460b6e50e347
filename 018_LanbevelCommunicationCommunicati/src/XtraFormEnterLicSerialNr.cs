/*
 * Prompts for a license serial number of up to nine characters. Pressing OK copies the text into
 * SerialNr; cancelling leaves SerialNr null.
 */
using System;
using System.Windows.Forms;
using Lanbevel.MultiLanguage;
using DevExpress.XtraEditors;

namespace Lanbevel.Communication.CommunicationCCT
{
    public partial class XtraFormEnterLicSerialNr : XtraForm
    {
        public XtraFormEnterLicSerialNr()
        {
            InitializeComponent();

            this.Text                  = MultiLang.Text("XtraFormEnterLicSerialNr.Text");
            this.btnCancel.Text        = MultiLang.Text("XtraFormEnterLicSerialNr.btnCancel.Text");
            this.btnOk.Text            = MultiLang.Text("XtraFormEnterLicSerialNr.btnOk.Text");
            this.labelLicSerial.Text   = MultiLang.Text("XtraFormEnterLicSerialNr.labelLicSerial.Text");
        }

        public string SerialNr { get; private set; }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The click handler runs before the OK result closes the form, so SerialNr is set once
            // ShowDialog returns OK. The text is taken as typed, without checks.
            SerialNr = txtLicSerial.Text;
        }

    }
}
