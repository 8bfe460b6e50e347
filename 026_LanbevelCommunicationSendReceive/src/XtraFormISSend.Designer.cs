namespace Lanbevel.Communication.SendReceiveRestartPwd
{
    partial class XtraFormISSend
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormISSend));
            this.bttnSend = new DevExpress.XtraEditors.SimpleButton();
            this.chkIndividual = new DevExpress.XtraEditors.CheckEdit();
            this.checkIgnoreDiffPasswords = new DevExpress.XtraEditors.CheckEdit();
            this.groupBoxRestart = new System.Windows.Forms.GroupBox();
            this.chkRestartGracefully = new DevExpress.XtraEditors.CheckEdit();
            this.lblMaxWaitTimeInSec = new DevExpress.XtraEditors.LabelControl();
            this.txtWaitTime = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIndividual.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkIgnoreDiffPasswords.Properties)).BeginInit();
            this.groupBoxRestart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkRestartGracefully.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWaitTime.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // bttnSend
            // 
            resources.ApplyResources(this.bttnSend, "bttnSend");
            this.bttnSend.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("bttnSend.Appearance.Font")));
            this.bttnSend.Appearance.Options.UseFont = true;
            this.bttnSend.Name = "bttnSend";
            this.bttnSend.Click += new System.EventHandler(this.bttnSend_Click);
            // 
            // chkIndividual
            // 
            resources.ApplyResources(this.chkIndividual, "chkIndividual");
            this.chkIndividual.Name = "chkIndividual";
            this.chkIndividual.Properties.Appearance.Options.UseTextOptions = true;
            this.chkIndividual.Properties.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.chkIndividual.Properties.AutoHeight = ((bool)(resources.GetObject("chkIndividual.Properties.AutoHeight")));
            this.chkIndividual.Properties.Caption = resources.GetString("chkIndividual.Properties.Caption");
            // 
            // checkIgnoreDiffPasswords
            // 
            resources.ApplyResources(this.checkIgnoreDiffPasswords, "checkIgnoreDiffPasswords");
            this.checkIgnoreDiffPasswords.Name = "checkIgnoreDiffPasswords";
            this.checkIgnoreDiffPasswords.Properties.Appearance.Options.UseTextOptions = true;
            this.checkIgnoreDiffPasswords.Properties.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.checkIgnoreDiffPasswords.Properties.AppearanceDisabled.Options.UseTextOptions = true;
            this.checkIgnoreDiffPasswords.Properties.AppearanceDisabled.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.checkIgnoreDiffPasswords.Properties.AppearanceFocused.Options.UseTextOptions = true;
            this.checkIgnoreDiffPasswords.Properties.AppearanceFocused.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.checkIgnoreDiffPasswords.Properties.AutoHeight = ((bool)(resources.GetObject("checkIgnoreDiffPasswords.Properties.AutoHeight")));
            this.checkIgnoreDiffPasswords.Properties.Caption = resources.GetString("checkIgnoreDiffPasswords.Properties.Caption");
            // 
            // groupBoxRestart
            // 
            resources.ApplyResources(this.groupBoxRestart, "groupBoxRestart");
            this.groupBoxRestart.Controls.Add(this.chkRestartGracefully);
            this.groupBoxRestart.Controls.Add(this.lblMaxWaitTimeInSec);
            this.groupBoxRestart.Controls.Add(this.chkIndividual);
            this.groupBoxRestart.Controls.Add(this.txtWaitTime);
            this.groupBoxRestart.Name = "groupBoxRestart";
            this.groupBoxRestart.TabStop = false;
            // 
            // chkRestartGracefully
            // 
            resources.ApplyResources(this.chkRestartGracefully, "chkRestartGracefully");
            this.chkRestartGracefully.Name = "chkRestartGracefully";
            this.chkRestartGracefully.Properties.Caption = resources.GetString("chkRestartGracefully.Properties.Caption");
            this.chkRestartGracefully.CheckedChanged += new System.EventHandler(this.chkRestartGracefully_CheckedChanged);
            // 
            // lblMaxWaitTimeInSec
            // 
            resources.ApplyResources(this.lblMaxWaitTimeInSec, "lblMaxWaitTimeInSec");
            this.lblMaxWaitTimeInSec.Name = "lblMaxWaitTimeInSec";
            // 
            // txtWaitTime
            // 
            resources.ApplyResources(this.txtWaitTime, "txtWaitTime");
            this.txtWaitTime.Name = "txtWaitTime";
            this.txtWaitTime.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.txtWaitTime.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.txtWaitTime.Properties.MaxLength = 4;
            // 
            // XtraFormISSend
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxRestart);
            this.Controls.Add(this.checkIgnoreDiffPasswords);
            this.Controls.Add(this.bttnSend);
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Name = "XtraFormISSend";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.XtraFormISSend_FormClosing);
            this.Load += new System.EventHandler(this.XtraFormISSend_Load);
            this.Controls.SetChildIndex(this.bttnSend, 0);
            this.Controls.SetChildIndex(this.checkIgnoreDiffPasswords, 0);
            this.Controls.SetChildIndex(this.groupBoxRestart, 0);
            ((System.ComponentModel.ISupportInitialize)(this.chkIndividual.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkIgnoreDiffPasswords.Properties)).EndInit();
            this.groupBoxRestart.ResumeLayout(false);
            this.groupBoxRestart.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkRestartGracefully.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWaitTime.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.SimpleButton bttnSend;
        private DevExpress.XtraEditors.CheckEdit chkIndividual;
        private DevExpress.XtraEditors.CheckEdit checkIgnoreDiffPasswords;
        private System.Windows.Forms.GroupBox groupBoxRestart;
        private DevExpress.XtraEditors.LabelControl lblMaxWaitTimeInSec;
        private DevExpress.XtraEditors.TextEdit txtWaitTime;
        private DevExpress.XtraEditors.CheckEdit chkRestartGracefully;
    }
}
