namespace Lanbevel.Communication.CommunicationCCT
{
    public partial class XtraFormAskRestart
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Lanbevel.Communication.CommunicationCCT.XtraFormAskRestart));
            this.labelHint = new DevExpress.XtraEditors.LabelControl();
            this.gridISList = new DevExpress.XtraGrid.GridControl();
            this.dataSetLicenseAdminBindingSource = new System.Windows.Forms.BindingSource();
            this.dataSetLicenseAdmin = new Lanbevel.Communication.CommunicationCCT.DataSetLicenseAdmin();
            this.gridViewISList = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colISNr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDeactivationsDone = new DevExpress.XtraGrid.Columns.GridColumn();
            this.toolTipController = new DevExpress.Utils.ToolTipController();
            this.btnRestart = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridISList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLicenseAdminBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLicenseAdmin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewISList)).BeginInit();
            this.SuspendLayout();
            // 
            // labelHint
            // 
            resources.ApplyResources(this.labelHint, "labelHint");
            this.labelHint.Name = "labelHint";
            // 
            // gridISList
            // 
            resources.ApplyResources(this.gridISList, "gridISList");
            this.gridISList.DataSource = this.dataSetLicenseAdminBindingSource;
            this.gridISList.MainView = this.gridViewISList;
            this.gridISList.Name = "gridISList";
            this.gridISList.ToolTipController = this.toolTipController;
            this.gridISList.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewISList});
            // 
            // dataSetLicenseAdminBindingSource
            // 
            this.dataSetLicenseAdminBindingSource.DataSource = this.dataSetLicenseAdmin;
            this.dataSetLicenseAdminBindingSource.Position = 0;
            // 
            // dataSetLicenseAdmin
            // 
            this.dataSetLicenseAdmin.DataSetName = "DataSetLicenseAdmin";
            this.dataSetLicenseAdmin.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // gridViewISList
            // 
            this.gridViewISList.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colISNr,
            this.colName,
            this.colDeactivationsDone});
            this.gridViewISList.GridControl = this.gridISList;
            this.gridViewISList.Name = "gridViewISList";
            this.gridViewISList.OptionsBehavior.Editable = false;
            this.gridViewISList.OptionsCustomization.AllowFilter = false;
            this.gridViewISList.OptionsCustomization.AllowGroup = false;
            this.gridViewISList.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridViewISList.OptionsView.ShowGroupPanel = false;
            // 
            // colISNr
            // 
            resources.ApplyResources(this.colISNr, "colISNr");
            this.colISNr.FieldName = "ISNr";
            this.colISNr.Name = "colISNr";
            // 
            // colName
            // 
            resources.ApplyResources(this.colName, "colName");
            this.colName.FieldName = "Name";
            this.colName.Name = "colName";
            // 
            // colDeactivationsDone
            // 
            resources.ApplyResources(this.colDeactivationsDone, "colDeactivationsDone");
            this.colDeactivationsDone.FieldName = "DeactivationsDone";
            this.colDeactivationsDone.Name = "colDeactivationsDone";
            // 
            // toolTipController
            // 
            this.toolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController_GetActiveObjectInfo);
            // 
            // btnRestart
            // 
            resources.ApplyResources(this.btnRestart, "btnRestart");
            this.btnRestart.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnRestart.Name = "btnRestart";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // XtraFormAskRestart
            // 
            this.AcceptButton = this.btnRestart;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnRestart);
            this.Controls.Add(this.gridISList);
            this.Controls.Add(this.labelHint);
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MinimizeBox = false;
            this.Name = "XtraFormAskRestart";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.XtraFormAskRestart_FormClosing);
            this.Load += new System.EventHandler(this.XtraFormAskRestart_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridISList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLicenseAdminBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLicenseAdmin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewISList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelHint;
        private DevExpress.XtraGrid.GridControl gridISList;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewISList;
        private DevExpress.XtraEditors.SimpleButton btnRestart;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private System.Windows.Forms.BindingSource dataSetLicenseAdminBindingSource;
        private DataSetLicenseAdmin dataSetLicenseAdmin;
        private DevExpress.XtraGrid.Columns.GridColumn colISNr;
        private DevExpress.XtraGrid.Columns.GridColumn colName;
        private DevExpress.XtraGrid.Columns.GridColumn colDeactivationsDone;
        private DevExpress.Utils.ToolTipController toolTipController;
    }
}
