namespace Lanbevel.Communication.PreAudioClient
{
    partial class ClientMainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClientMainForm));
            this.cmdClose = new DevExpress.XtraEditors.SimpleButton();
            this.groupControlPlaylist = new DevExpress.XtraEditors.GroupControl();
            this.exportPlaylist = new DevExpress.XtraEditors.SimpleButton();
            this.importPlaylist = new DevExpress.XtraEditors.SimpleButton();
            this.groupOptions = new DevExpress.XtraEditors.GroupControl();
            this.btnSettings = new DevExpress.XtraEditors.SimpleButton();
            this.groupControlIS = new DevExpress.XtraEditors.GroupControl();
            this.cmdErase = new DevExpress.XtraEditors.SimpleButton();
            this.cmdDownload = new DevExpress.XtraEditors.SimpleButton();
            this.cmdUpload = new DevExpress.XtraEditors.SimpleButton();
            this.groupControlFileSystem = new DevExpress.XtraEditors.GroupControl();
            this.cmdExport = new DevExpress.XtraEditors.SimpleButton();
            this.cmdImport = new DevExpress.XtraEditors.SimpleButton();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel();
            this.lblCaption = new DevExpress.XtraEditors.LabelControl();
            this.preAudioClientCtrl = new Lanbevel.Communication.PreAudioClient.Controls.PreAudioClientCtrl();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlPlaylist)).BeginInit();
            this.groupControlPlaylist.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupOptions)).BeginInit();
            this.groupOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlIS)).BeginInit();
            this.groupControlIS.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlFileSystem)).BeginInit();
            this.groupControlFileSystem.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdClose
            // 
            resources.ApplyResources(this.cmdClose, "cmdClose");
            this.cmdClose.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cmdClose.Appearance.Font")));
            this.cmdClose.Appearance.Options.UseFont = true;
            this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // groupControlPlaylist
            // 
            resources.ApplyResources(this.groupControlPlaylist, "groupControlPlaylist");
            this.groupControlPlaylist.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("groupControlPlaylist.AppearanceCaption.Font")));
            this.groupControlPlaylist.AppearanceCaption.Options.UseFont = true;
            this.groupControlPlaylist.Controls.Add(this.exportPlaylist);
            this.groupControlPlaylist.Controls.Add(this.importPlaylist);
            this.groupControlPlaylist.Name = "groupControlPlaylist";
            // 
            // exportPlaylist
            // 
            this.exportPlaylist.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("exportPlaylist.Appearance.Font")));
            this.exportPlaylist.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.exportPlaylist, "exportPlaylist");
            this.exportPlaylist.Name = "exportPlaylist";
            this.exportPlaylist.Click += new System.EventHandler(this.exportPlaylist_Click);
            // 
            // importPlaylist
            // 
            this.importPlaylist.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("importPlaylist.Appearance.Font")));
            this.importPlaylist.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.importPlaylist, "importPlaylist");
            this.importPlaylist.Name = "importPlaylist";
            this.importPlaylist.Click += new System.EventHandler(this.importPlaylist_Click);
            // 
            // groupOptions
            // 
            resources.ApplyResources(this.groupOptions, "groupOptions");
            this.groupOptions.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("groupOptions.AppearanceCaption.Font")));
            this.groupOptions.AppearanceCaption.Options.UseFont = true;
            this.groupOptions.Controls.Add(this.btnSettings);
            this.groupOptions.Name = "groupOptions";
            // 
            // btnSettings
            // 
            this.btnSettings.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnSettings.Appearance.Font")));
            this.btnSettings.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.btnSettings, "btnSettings");
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // groupControlIS
            // 
            resources.ApplyResources(this.groupControlIS, "groupControlIS");
            this.groupControlIS.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("groupControlIS.AppearanceCaption.Font")));
            this.groupControlIS.AppearanceCaption.Options.UseFont = true;
            this.groupControlIS.Controls.Add(this.cmdErase);
            this.groupControlIS.Controls.Add(this.cmdDownload);
            this.groupControlIS.Controls.Add(this.cmdUpload);
            this.groupControlIS.Name = "groupControlIS";
            // 
            // cmdErase
            // 
            this.cmdErase.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cmdErase.Appearance.Font")));
            this.cmdErase.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.cmdErase, "cmdErase");
            this.cmdErase.Name = "cmdErase";
            this.cmdErase.Click += new System.EventHandler(this.cmdErase_Click);
            // 
            // cmdDownload
            // 
            this.cmdDownload.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cmdDownload.Appearance.Font")));
            this.cmdDownload.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.cmdDownload, "cmdDownload");
            this.cmdDownload.Name = "cmdDownload";
            this.cmdDownload.Click += new System.EventHandler(this.cmdDownload_Click);
            // 
            // cmdUpload
            // 
            this.cmdUpload.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cmdUpload.Appearance.Font")));
            this.cmdUpload.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.cmdUpload, "cmdUpload");
            this.cmdUpload.Name = "cmdUpload";
            this.cmdUpload.Click += new System.EventHandler(this.cmdUpload_Click);
            // 
            // groupControlFileSystem
            // 
            resources.ApplyResources(this.groupControlFileSystem, "groupControlFileSystem");
            this.groupControlFileSystem.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("groupControlFileSystem.AppearanceCaption.Font")));
            this.groupControlFileSystem.AppearanceCaption.Options.UseFont = true;
            this.groupControlFileSystem.Controls.Add(this.cmdExport);
            this.groupControlFileSystem.Controls.Add(this.cmdImport);
            this.groupControlFileSystem.Name = "groupControlFileSystem";
            // 
            // cmdExport
            // 
            this.cmdExport.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cmdExport.Appearance.Font")));
            this.cmdExport.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.cmdExport, "cmdExport");
            this.cmdExport.Name = "cmdExport";
            this.cmdExport.Click += new System.EventHandler(this.cmdExport_Click);
            // 
            // cmdImport
            // 
            this.cmdImport.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cmdImport.Appearance.Font")));
            this.cmdImport.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.cmdImport, "cmdImport");
            this.cmdImport.Name = "cmdImport";
            this.cmdImport.Click += new System.EventHandler(this.cmdImport_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog1";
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
            // preAudioClientCtrl
            // 
            resources.ApplyResources(this.preAudioClientCtrl, "preAudioClientCtrl");
            // 
            // preAudioClientCtrl.LookAndFeel
            // 
            this.preAudioClientCtrl.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.preAudioClientCtrl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.preAudioClientCtrl.Name = "preAudioClientCtrl";
            // 
            // ClientMainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupControlIS);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.preAudioClientCtrl);
            this.Controls.Add(this.groupControlPlaylist);
            this.Controls.Add(this.groupControlFileSystem);
            this.Controls.Add(this.groupOptions);
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MinimizeBox = false;
            this.Name = "ClientMainForm";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ClientMainForm_FormClosing);
            this.Load += new System.EventHandler(this.ClientMainForm_Load);
            this.Shown += new System.EventHandler(this.ClientMainForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.groupControlPlaylist)).EndInit();
            this.groupControlPlaylist.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupOptions)).EndInit();
            this.groupOptions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControlIS)).EndInit();
            this.groupControlIS.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControlFileSystem)).EndInit();
            this.groupControlFileSystem.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.GroupControl groupControlFileSystem;
        private DevExpress.XtraEditors.SimpleButton cmdImport;
        private DevExpress.XtraEditors.SimpleButton cmdClose;
        private Controls.PreAudioClientCtrl preAudioClientCtrl;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private DevExpress.XtraEditors.GroupControl groupControlIS;
        private DevExpress.XtraEditors.SimpleButton cmdUpload;
        private DevExpress.XtraEditors.SimpleButton cmdExport;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private DevExpress.XtraEditors.SimpleButton cmdDownload;
        private DevExpress.XtraEditors.SimpleButton cmdErase;
        private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
        private DevExpress.XtraEditors.GroupControl groupControlPlaylist;
        private DevExpress.XtraEditors.SimpleButton exportPlaylist;
        private DevExpress.XtraEditors.SimpleButton importPlaylist;
        private DevExpress.XtraEditors.LabelControl lblCaption;
        private DevExpress.XtraEditors.GroupControl groupOptions;
        private DevExpress.XtraEditors.SimpleButton btnSettings;

    }
}
