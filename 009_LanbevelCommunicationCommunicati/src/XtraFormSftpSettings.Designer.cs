namespace Lanbevel.Communication.CommunicationCCT {
    partial class XtraFormSftpSettings {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
        private DevExpress.XtraEditors.SimpleButton bttnOk;
        private DevExpress.XtraEditors.SimpleButton bttnCancel;
        private System.Windows.Forms.BindingSource iSftpSettingsBindingSource;
        private DevExpress.Utils.ImageCollection imageCollection;
        private System.Windows.Forms.Label lbInfo;
        private System.Windows.Forms.Label lbUsername;
        private System.Windows.Forms.Label lbPassword;
        private System.Windows.Forms.TextBox txtUsername;
        private System.Windows.Forms.TextBox txtPassword;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( XtraFormSftpSettings ) );
            this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel( this.components );
            this.bttnOk = new DevExpress.XtraEditors.SimpleButton();
            this.bttnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.imageCollection = new DevExpress.Utils.ImageCollection( this.components );
            this.lbInfo = new System.Windows.Forms.Label();
            this.lbUsername = new System.Windows.Forms.Label();
            this.lbPassword = new System.Windows.Forms.Label();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.iSftpSettingsBindingSource = new System.Windows.Forms.BindingSource( this.components );
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.iSftpSettingsBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // bttnOk
            // 
            resources.ApplyResources( this.bttnOk, "bttnOk" );
            this.bttnOk.Name = "bttnOk";
            this.bttnOk.Click += new System.EventHandler( this.bttnOk_Click );
            // 
            // bttnCancel
            // 
            resources.ApplyResources( this.bttnCancel, "bttnCancel" );
            this.bttnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bttnCancel.Name = "bttnCancel";
            this.bttnCancel.Click += new System.EventHandler( this.bttnCancel_Click );
            // 
            // imageCollection
            // 
            this.imageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject( "imageCollection.ImageStream" )));
            this.imageCollection.Images.SetKeyName( 0, "Okay 01.png" );
            this.imageCollection.Images.SetKeyName( 1, "Delete-01_red_16x16.png" );
            // 
            // lbInfo
            // 
            resources.ApplyResources( this.lbInfo, "lbInfo" );
            this.lbInfo.Name = "lbInfo";
            // 
            // lbUsername
            // 
            resources.ApplyResources( this.lbUsername, "lbUsername" );
            this.lbUsername.Name = "lbUsername";
            // 
            // lbPassword
            // 
            resources.ApplyResources( this.lbPassword, "lbPassword" );
            this.lbPassword.Name = "lbPassword";
            // 
            // txtUsername
            // 
            resources.ApplyResources( this.txtUsername, "txtUsername" );
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.TextChanged += new System.EventHandler( this.txtUsername_TextChanged );
            // 
            // txtPassword
            // 
            resources.ApplyResources( this.txtPassword, "txtPassword" );
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.TextChanged += new System.EventHandler( this.txtPassword_TextChanged );
            // 
            // iSftpSettingsBindingSource
            // 
            this.iSftpSettingsBindingSource.DataSource = typeof( Lanbevel.Communication.MessageLayer.ISftpSettings );
            // 
            // XtraFormSftpSettings
            // 
            this.AcceptButton = this.bttnOk;
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bttnCancel;
            this.Controls.Add( this.txtPassword );
            this.Controls.Add( this.txtUsername );
            this.Controls.Add( this.lbPassword );
            this.Controls.Add( this.lbUsername );
            this.Controls.Add( this.lbInfo );
            this.Controls.Add( this.bttnCancel );
            this.Controls.Add( this.bttnOk );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XtraFormSftpSettings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.iSftpSettingsBindingSource)).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();

        }
        #endregion
    }
}
