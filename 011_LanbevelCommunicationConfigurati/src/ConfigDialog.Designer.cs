namespace Lanbevel.Communication.Configuration.Editor
{
    partial class ConfigDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ConfigurationEditorControl configurationEditorControl;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.ComboBoxEdit cbeConnection;
        private DevExpress.XtraEditors.CheckEdit chkExclusive;
        private DevExpress.XtraEditors.LabelControl lblConnection;
        private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
        private DevExpress.Utils.DefaultToolTipController defaultToolTipController;
        private DevExpress.XtraEditors.LabelControl lblCaption;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigDialog));
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.chkExclusive = new DevExpress.XtraEditors.CheckEdit();
            this.defaultToolTipController = new DevExpress.Utils.DefaultToolTipController(this.components);
            this.configurationEditorControl = new ConfigurationEditorControl();
            this.lblConnection = new DevExpress.XtraEditors.LabelControl();
            this.cbeConnection = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            this.lblCaption = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkExclusive.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeConnection.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl1
            // 
            this.defaultToolTipController.SetAllowHtmlText(this.panelControl1, ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("panelControl1.AllowHtmlText"))));
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Controls.Add(this.chkExclusive);
            this.panelControl1.Controls.Add(this.lblConnection);
            this.panelControl1.Controls.Add(this.cbeConnection);
            this.panelControl1.Name = "panelControl1";
            // 
            // chkExclusive
            // 
            resources.ApplyResources(this.chkExclusive, "chkExclusive");
            this.chkExclusive.Name = "chkExclusive";
            this.chkExclusive.Properties.Caption = resources.GetString("chkExclusive.Properties.Caption");
            this.chkExclusive.ToolTipController = this.defaultToolTipController.DefaultController;
            this.chkExclusive.CheckedChanged += new System.EventHandler(this.chkExclusive_CheckedChanged);
            // 
            // defaultToolTipController
            // 
            this.defaultToolTipController.DefaultController.AutoPopDelay = 10000;
            this.defaultToolTipController.DefaultController.Rounded = true;
            this.defaultToolTipController.DefaultController.ShowBeak = true;
            // 
            // configurationEditorControl
            // 
            this.configurationEditorControl.AllowEdit = false;
            this.defaultToolTipController.SetAllowHtmlText(this.configurationEditorControl, ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("configurationEditorControl.AllowHtmlText"))));
            resources.ApplyResources(this.configurationEditorControl, "configurationEditorControl");
            this.configurationEditorControl.Authenticated = false;
            this.configurationEditorControl.InternalAddressSuffix = null;
            this.configurationEditorControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.configurationEditorControl.Name = "configurationEditorControl";
            // 
            // lblConnection
            // 
            resources.ApplyResources(this.lblConnection, "lblConnection");
            this.lblConnection.Name = "lblConnection";
            // 
            // cbeConnection
            // 
            resources.ApplyResources(this.cbeConnection, "cbeConnection");
            this.cbeConnection.Name = "cbeConnection";
            this.cbeConnection.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cbeConnection.Properties.Buttons"))))});
            this.cbeConnection.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbeConnection.SelectedIndexChanged += new System.EventHandler(this.cbeConnection_SelectedIndexChanged);
            this.cbeConnection.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.cbeConnection_QueryPopUp);
            // 
            // lblCaption
            // 
            resources.ApplyResources(this.lblCaption, "lblCaption");
            this.lblCaption.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("lblCaption.Appearance.BackColor")));
            this.lblCaption.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption.Appearance.Font")));
            this.lblCaption.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblCaption.Appearance.ForeColor")));
            this.lblCaption.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblCaption.Name = "lblCaption";
            // 
            // ConfigDialog
            // 
            this.defaultToolTipController.SetAllowHtmlText(this, ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("$this.AllowHtmlText"))));
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.configurationEditorControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigDialog";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConfigDialog_FormClosing);
            this.Load += new System.EventHandler(this.ConfigDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkExclusive.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeConnection.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
