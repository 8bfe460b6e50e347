namespace Lanbevel.Communication.PreAudioClient.Dialogs
{
    partial class HeaderInfoDlg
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeaderInfoDlg));
            this.panelBase = new DevExpress.XtraEditors.PanelControl();
            this.panelCenter = new DevExpress.XtraEditors.PanelControl();
            this.gridHeaderInfo = new DevExpress.XtraGrid.GridControl();
            this.gridViewHeaderInfo = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.paneBottom = new DevExpress.XtraEditors.PanelControl();
            this.lbSize = new DevExpress.XtraEditors.LabelControl();
            this.progressFlashAlloc = new DevExpress.XtraEditors.ProgressBarControl();
            this.panelTop = new DevExpress.XtraEditors.PanelControl();
            this.lblCardText = new DevExpress.XtraEditors.LabelControl();
            this.labHeaderInformation = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelBase)).BeginInit();
            this.panelBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelCenter)).BeginInit();
            this.panelCenter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridHeaderInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewHeaderInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.paneBottom)).BeginInit();
            this.paneBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressFlashAlloc.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelTop)).BeginInit();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.panelCenter);
            this.panelBase.Controls.Add(this.paneBottom);
            this.panelBase.Controls.Add(this.panelTop);
            resources.ApplyResources(this.panelBase, "panelBase");
            this.panelBase.Name = "panelBase";
            // 
            // panelCenter
            // 
            this.panelCenter.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelCenter.Controls.Add(this.gridHeaderInfo);
            resources.ApplyResources(this.panelCenter, "panelCenter");
            this.panelCenter.Name = "panelCenter";
            // 
            // gridHeaderInfo
            // 
            resources.ApplyResources(this.gridHeaderInfo, "gridHeaderInfo");
            this.gridHeaderInfo.MainView = this.gridViewHeaderInfo;
            this.gridHeaderInfo.Name = "gridHeaderInfo";
            this.gridHeaderInfo.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewHeaderInfo});
            // 
            // gridViewHeaderInfo
            // 
            this.gridViewHeaderInfo.GridControl = this.gridHeaderInfo;
            this.gridViewHeaderInfo.Name = "gridViewHeaderInfo";
            this.gridViewHeaderInfo.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewHeaderInfo.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewHeaderInfo.OptionsBehavior.Editable = false;
            this.gridViewHeaderInfo.OptionsView.ShowGroupPanel = false;
            this.gridViewHeaderInfo.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.gridViewHeaderInfo_CustomColumnSort);
            // 
            // paneBottom
            // 
            this.paneBottom.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.paneBottom.Controls.Add(this.lbSize);
            this.paneBottom.Controls.Add(this.progressFlashAlloc);
            resources.ApplyResources(this.paneBottom, "paneBottom");
            this.paneBottom.Name = "paneBottom";
            // 
            // lbSize
            // 
            resources.ApplyResources(this.lbSize, "lbSize");
            this.lbSize.Name = "lbSize";
            // 
            // progressFlashAlloc
            // 
            resources.ApplyResources(this.progressFlashAlloc, "progressFlashAlloc");
            this.progressFlashAlloc.Name = "progressFlashAlloc";
            // 
            // panelTop
            // 
            this.panelTop.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelTop.Controls.Add(this.lblCardText);
            this.panelTop.Controls.Add(this.labHeaderInformation);
            resources.ApplyResources(this.panelTop, "panelTop");
            this.panelTop.Name = "panelTop";
            // 
            // lblCardText
            // 
            resources.ApplyResources(this.lblCardText, "lblCardText");
            this.lblCardText.Name = "lblCardText";
            // 
            // labHeaderInformation
            // 
            this.labHeaderInformation.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labHeaderInformation.Appearance.Font")));
            resources.ApplyResources(this.labHeaderInformation, "labHeaderInformation");
            this.labHeaderInformation.Name = "labHeaderInformation";
            // 
            // HeaderInfoDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelBase);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HeaderInfoDlg";
            this.ShowIcon = false;
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.panelBase)).EndInit();
            this.panelBase.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelCenter)).EndInit();
            this.panelCenter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridHeaderInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewHeaderInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.paneBottom)).EndInit();
            this.paneBottom.ResumeLayout(false);
            this.paneBottom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressFlashAlloc.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelTop)).EndInit();
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.PanelControl panelBase;
        private DevExpress.XtraEditors.PanelControl panelCenter;
        private DevExpress.XtraEditors.PanelControl paneBottom;
        private DevExpress.XtraEditors.PanelControl panelTop;
        private DevExpress.XtraEditors.LabelControl labHeaderInformation;
        private DevExpress.XtraEditors.LabelControl lblCardText;
        private DevExpress.XtraGrid.GridControl gridHeaderInfo;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewHeaderInfo;
        private DevExpress.XtraEditors.ProgressBarControl progressFlashAlloc;
        private DevExpress.XtraEditors.LabelControl lbSize;
    }
}
