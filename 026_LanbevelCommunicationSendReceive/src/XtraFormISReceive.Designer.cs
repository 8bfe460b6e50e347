namespace Lanbevel.Communication.SendReceiveRestartPwd
{
    partial class XtraFormISReceive
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormISReceive));
            this.bttnReceive = new DevExpress.XtraEditors.SimpleButton();
            this.checkIgnoreDiffPasswords = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.checkIgnoreDiffPasswords.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // bttnReceive
            // 
            resources.ApplyResources(this.bttnReceive, "bttnReceive");
            this.bttnReceive.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("bttnReceive.Appearance.Font")));
            this.bttnReceive.Appearance.Options.UseFont = true;
            this.bttnReceive.Name = "bttnReceive";
            this.bttnReceive.Click += new System.EventHandler(this.bttnReceive_Click);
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
            // XtraFormISReceive
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.checkIgnoreDiffPasswords);
            this.Controls.Add(this.bttnReceive);
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Name = "XtraFormISReceive";
            this.Load += new System.EventHandler(this.XtraFormISReceive_Load);
            this.Controls.SetChildIndex(this.bttnReceive, 0);
            this.Controls.SetChildIndex(this.checkIgnoreDiffPasswords, 0);
            ((System.ComponentModel.ISupportInitialize)(this.checkIgnoreDiffPasswords.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private DevExpress.XtraEditors.SimpleButton bttnReceive;
        private DevExpress.XtraEditors.CheckEdit checkIgnoreDiffPasswords;


    }
}
