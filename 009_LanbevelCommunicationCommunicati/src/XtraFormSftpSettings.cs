/*
 * Dialog for entering SFTP credentials for one server, shown with an ISftpSettings object that it
 * edits in place. Each change in the user name or password box is written straight into that
 * object, so edits remain there even when the dialog is cancelled. The caller can tell OK from
 * cancel only by reading Error after the form closes. Error stays Cancel unless the OK button was
 * clicked.
 */
using System;
using System.Windows.Forms;

using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT {
    public partial class XtraFormSftpSettings : DevExpress.XtraEditors.XtraForm {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("XtraFormSftpSettings");

        public XtraFormSftpSettings( ISftpSettings sftpSettings ) {
            // Must be set before InitText, which reads Serial, UserName and Password from it.
            this.SftpSettings = sftpSettings;

            InitializeComponent();

            this.InitText();

            this.Error = AuthorizationError.Cancel;
        }

        private void InitText() {
            this.Text = MultiLang.Text("XtraFormSftpSettings.Text");
            this.lbInfo.Text = String.Format( MultiLang.Text( "XtraFormSftpSettings.lbInfo.Text" ), SftpSettings.Serial );
            this.lbUsername.Text = MultiLang.Text("XtraFormSftpSettings.lbUsername.Text");
            this.lbPassword.Text = MultiLang.Text("XtraFormSftpSettings.lbPassword.Text");
            this.bttnOk.Text = MultiLang.Text("XtraFormSftpSettings.bttnOk.Text");
            this.bttnCancel.Text = MultiLang.Text("XtraFormSftpSettings.bttnCancel.Text");

            // InitializeComponent has already wired the TextChanged handlers, so a change here
            // also writes the value back to the settings.
            this.txtUsername.Text = this.SftpSettings.UserName;
            this.txtPassword.Text = this.SftpSettings.Password;
        }

        public ISftpSettings SftpSettings {
            get;
            private set;
        }

        public AuthorizationError Error {
            get;
            set;
        }

        private void txtUsername_TextChanged( object sender, EventArgs e ) {
            this.SftpSettings.UserName = this.txtUsername.Text;
        }

        private void txtPassword_TextChanged( object sender, EventArgs e ) {
            this.SftpSettings.Password = this.txtPassword.Text;
        }

        private void bttnOk_Click( object sender, EventArgs e ) {
            // Only the OK button sets Ok.
            this.Error = AuthorizationError.Ok;
            this.Close();
        }

        private void bttnCancel_Click( object sender, EventArgs e ) {
            // Closing with the window's close box skips this handler, and Error then keeps the
            // Cancel value set in the constructor.
            this.Error = AuthorizationError.Cancel;
            this.Close();
        }
    }
}
