namespace Lanbevel.Communication.CommunicationCCT
{
    partial class XtraFormHandsetInit
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormHandsetInit));
            this.lblDescription = new DevExpress.XtraEditors.LabelControl();
            this.bttnExecute = new DevExpress.XtraEditors.SimpleButton();
            this.bttnClose = new DevExpress.XtraEditors.SimpleButton();
            this.chkInstall = new DevExpress.XtraEditors.CheckEdit();
            this.chkDeinstall = new DevExpress.XtraEditors.CheckEdit();
            this.cboStation = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel();
            ((System.ComponentModel.ISupportInitialize)(this.chkInstall.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkDeinstall.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboStation.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // bttnExecute
            // 
            resources.ApplyResources(this.bttnExecute, "bttnExecute");
            this.bttnExecute.Name = "bttnExecute";
            this.bttnExecute.Click += new System.EventHandler(this.bttnExecute_Click);
            // 
            // bttnClose
            // 
            this.bttnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.bttnClose, "bttnClose");
            this.bttnClose.Name = "bttnClose";
            // 
            // chkInstall
            // 
            resources.ApplyResources(this.chkInstall, "chkInstall");
            this.chkInstall.Name = "chkInstall";
            this.chkInstall.Properties.Caption = resources.GetString("chkInstall.Properties.Caption");
            this.chkInstall.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.chkInstall.Properties.RadioGroupIndex = 0;
            // 
            // chkDeinstall
            // 
            resources.ApplyResources(this.chkDeinstall, "chkDeinstall");
            this.chkDeinstall.Name = "chkDeinstall";
            this.chkDeinstall.Properties.Caption = resources.GetString("chkDeinstall.Properties.Caption");
            this.chkDeinstall.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.chkDeinstall.Properties.RadioGroupIndex = 0;
            this.chkDeinstall.TabStop = false;
            // 
            // cboStation
            // 
            resources.ApplyResources(this.cboStation, "cboStation");
            this.cboStation.Name = "cboStation";
            this.cboStation.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cboStation.Properties.Buttons"))))});
            this.cboStation.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // XtraFormHandsetInit
            // 
            this.AcceptButton = this.bttnExecute;
            this.CancelButton = this.bttnClose;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cboStation);
            this.Controls.Add(this.chkDeinstall);
            this.Controls.Add(this.chkInstall);
            this.Controls.Add(this.bttnClose);
            this.Controls.Add(this.bttnExecute);
            this.Controls.Add(this.lblDescription);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XtraFormHandsetInit";
            this.Load += new System.EventHandler(this.XtraFormHandsetInit_Load);
            ((System.ComponentModel.ISupportInitialize)(this.chkInstall.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkDeinstall.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboStation.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblDescription;
        private DevExpress.XtraEditors.SimpleButton bttnExecute;
        private DevExpress.XtraEditors.SimpleButton bttnClose;
        private DevExpress.XtraEditors.CheckEdit chkInstall;
        private DevExpress.XtraEditors.CheckEdit chkDeinstall;
        private DevExpress.XtraEditors.ComboBoxEdit cboStation;
        private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;

    }
}
