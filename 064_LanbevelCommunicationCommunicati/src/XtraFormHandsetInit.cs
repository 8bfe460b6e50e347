/*
 * A modal dialog that lets the user pick a station from the data list and send it an install or a
 * deinstall through HandsetInit. Load fills the combo box with the list's entries and selects the
 * first one. Clicking Execute reads the selected entry, disables the buttons and radio options,
 * makes a synchronous call with the values narrowed to bytes, then re-enables the controls and
 * focuses Close. Close is the form's cancel button, so it ends the dialog.
 */
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.CommunicationCCT
{
    public partial class XtraFormHandsetInit : DevExpress.XtraEditors.XtraForm
    {
        private HandsetInit handsetInit;
        private IHandsetInitDataList dataList;

        public XtraFormHandsetInit(HandsetInit handsetInit, IHandsetInitDataList dataList)
        {
            // needed for Designer support
            InitializeComponent();
            // The explicit assignments after Translate overwrite the captions loaded from the
            // designer resources with texts looked up by key.
            MultiLanguage.MultiLang.Translate(this);

            this.handsetInit = handsetInit;
            this.dataList = dataList;
           
            this.Text = MultiLanguage.MultiLang.Text("XtraFormHandsetInit.Text");
            this.bttnClose.Text = MultiLanguage.MultiLang.Text("XtraFormHandsetInit.bttnClose.Text");
            this.bttnExecute.Text = MultiLanguage.MultiLang.Text("XtraFormHandsetInit.bttnExecute.Text");
            this.chkDeinstall.Properties.Caption = MultiLanguage.MultiLang.Text("XtraFormHandsetInit.chkDeinstall.Properties.Caption");
            this.chkInstall.Properties.Caption = MultiLanguage.MultiLang.Text("XtraFormHandsetInit.chkInstall.Properties.Caption");
            this.lblDescription.Text = MultiLanguage.MultiLang.Text("XtraFormHandsetInit.lblDescription.Text");
            
        }

        private void bttnExecute_Click(object sender, System.EventArgs e)
        {
            IHandsetInitData data;
            // The combo box items are the IHandsetInitData objects added in Load, so the cast gets
            // the entry back. It is null when the list was empty and nothing is selected.
            data = (IHandsetInitData)cboStation.SelectedItem;
            if (data == null)
                return;
            
            // The call runs on the UI thread, so disabling the controls stops a second click from
            // starting another request until it returns.
            EnalbeControls(false);
            #region install
            // Both check boxes share radio group 0, so at most one is checked. Deinstall is sent
            // only when Deinstall is checked.
            if (chkInstall.Checked)
            {                
                // The bool result is ignored, so the dialog gives no feedback on success or
                // failure.
                handsetInit.Install(new ISNr((byte)data.ISNr),new Address((byte)data.Address));
            }
            #endregion
            #region deinstall
            else if (chkDeinstall.Checked)
            {
                handsetInit.Deinstall(new ISNr((byte)data.ISNr), new Address((byte)data.Address));
            }
            #endregion


            EnalbeControls(true);
            this.bttnClose.Focus();
        }

        private void XtraFormHandsetInit_Load(object sender, System.EventArgs e)
        {
            DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;
            DevExpress.Skins.SkinManager.EnableFormSkins();
            DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.LanbevelBlack).Assembly);

            // Clearing first means the items come only from the current list, with no duplicates
            // if Load runs again.
            this.cboStation.Properties.Items.Clear();
            for (int i = 0; i < dataList.Count; i++)
            {
                this.cboStation.Properties.Items.Add(dataList.GetAt(i));
            }
            if (dataList.Count > 0)
            {
                // Preselecting the first entry lets Execute work right away. With an empty list
                // nothing is selected, and Execute returns early.
                this.cboStation.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// The station combo box is not included, so it stays enabled while a request runs.
        /// </summary>
        private void EnalbeControls(bool enable)
        {
            this.bttnExecute.Enabled = enable;
            this.bttnClose.Enabled = enable;
            this.chkInstall.Enabled = enable;
            this.chkDeinstall.Enabled = enable;
        }
    }
}
