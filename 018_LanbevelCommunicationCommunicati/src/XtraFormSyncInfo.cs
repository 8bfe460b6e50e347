/*
 * Lists the SyncInfo rows of a DataSetLicenseAdmin in a read-only grid, grouped by server ID, and
 * can export that grid to an HTML file. The constructor that takes a dataset points the grid
 * straight at that dataset's SyncInfo table, replacing the designer's binding to its own
 * dataSetLicenseAdmin instance. Load turns on skins and groups the rows by ISNr, and the groups
 * expand automatically. The Export button asks for a file name and writes the grid view there.
 */
#region Using Directives

using System;

using DevExpress.Data;
using DevExpress.Skins;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.UserSkins;

using System.Windows.Forms;


#endregion


namespace Lanbevel.Communication.CommunicationCCT
{
	/// <summary>
    /// Dialog box for XtraFormSyncInfo.
	/// </summary>
    public class XtraFormSyncInfo : DevExpress.XtraEditors.XtraForm
	{

        #region Private Data Members

        /// <summary>
        /// The caller's dataset; only the parameterised constructor sets it.
        /// </summary>
        private DataSetLicenseAdmin dsLicenses;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraGrid.GridControl gridCtrlSync;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewSync;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
        private DevExpress.XtraEditors.SimpleButton btnClose;
        private System.Windows.Forms.BindingSource syncInfoBindingSource;
        /// <summary>
        /// The designer-created dataset behind syncInfoBindingSource; it stays the data source only
        /// when the parameterless constructor is used.
        /// </summary>
        private Lanbevel.Communication.CommunicationCCT.DataSetLicenseAdmin dataSetLicenseAdmin;
        private DevExpress.XtraGrid.Columns.GridColumn colISNr;
        private DevExpress.XtraGrid.Columns.GridColumn colIndex;
        private DevExpress.XtraGrid.Columns.GridColumn colCommand;
        private DevExpress.XtraGrid.Columns.GridColumn colCurAddress;
        private DevExpress.XtraGrid.Columns.GridColumn colFromAddress;
        private DevExpress.XtraGrid.Columns.GridColumn colProdID;
        private DevExpress.XtraGrid.Columns.GridColumn colActCode;
        private DevExpress.XtraGrid.Columns.GridColumn colDeactCode;
        private DevExpress.XtraGrid.Columns.GridColumn colSyncCmds;
        private DevExpress.XtraGrid.Columns.GridColumn colHandlingError;
        private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
        private DevExpress.XtraEditors.SimpleButton btnExport;
        private DevExpress.XtraGrid.Columns.GridColumn colToAddress;

        #endregion

		/// <summary>
		/// Konstruktur.
		/// </summary>
        public XtraFormSyncInfo()
		{
			// The grid keeps the designer binding to dataSetLicenseAdmin.SyncInfo.
			InitializeComponent();
		}

        /// <summary>
        /// Konstruktor
        /// </summary>
        public XtraFormSyncInfo(DataSetLicenseAdmin dsLicenses)
        {
            InitializeComponent();

            this.dsLicenses = dsLicenses;
            // This overrides the designer's DataSource. A null dsLicenses throws
            // NullReferenceException here when SyncInfo is read.
            this.gridCtrlSync.DataSource = this.dsLicenses.SyncInfo;
        }

        private void XtraFormSyncInfo_Load(object sender, System.EventArgs e)
        {
            CurrencyDataController.DisableThreadingProblemsDetection = true;

            SkinManager.EnableFormSkins();
            SkinManager.Default.RegisterAssembly(typeof(LanbevelBlack).Assembly);

            // Groups the rows by the Server ID column. Because AutoExpandAllGroups is set in the
            // designer, the rows under each group stay visible.
            this.colISNr.Group();
        }

        /// <summary>
        /// Returns the chosen path, or null if the user cancels. The filter offers only .html
        /// files.
        /// </summary>
        private string GetFileNameToSave()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Title = "Export to Html";
            saveFileDialog.Filter = "Html File|*.html";

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
                return saveFileDialog.FileName;

            return null;
        }

        private void RunExport()
        {
            string fileName = GetFileNameToSave();

            // A null file name means the user cancelled, so nothing is written.
            if (fileName == null)
            {
                return;
            }

            // The using block disposes the provider once the export finishes.
            using (DevExpress.XtraExport.IExportProvider provider = new DevExpress.XtraExport.ExportHtmlProvider(fileName))
            {
                if (provider  == null)
                {
                    return;
                }

                ((GridView)this.gridCtrlSync.MainView).CreateExportLink(provider).ExportTo(true);
            }

            

        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            this.RunExport();
        }

        #region Clean Up Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// The grid binds through syncInfoBindingSource, with DataMember SyncInfo, to eleven
        /// columns matched by FieldName. gridViewSync is the main view and is not editable.
        /// btnClose is both the AcceptButton and the CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.gridCtrlSync = new DevExpress.XtraGrid.GridControl();
            this.syncInfoBindingSource = new System.Windows.Forms.BindingSource();
            this.dataSetLicenseAdmin = new Lanbevel.Communication.CommunicationCCT.DataSetLicenseAdmin();
            this.gridViewSync = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colISNr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colIndex = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCommand = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCurAddress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colFromAddress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colToAddress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colProdID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colActCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDeactCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSyncCmds = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colHandlingError = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridView2 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel();
            this.btnExport = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlSync)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.syncInfoBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLicenseAdmin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewSync)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).BeginInit();
            this.SuspendLayout();
            // 
            // gridCtrlSync
            // 
            this.gridCtrlSync.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridCtrlSync.DataSource = this.syncInfoBindingSource;
            this.gridCtrlSync.Location = new System.Drawing.Point(13, 13);
            this.gridCtrlSync.MainView = this.gridViewSync;
            this.gridCtrlSync.Name = "gridCtrlSync";
            this.gridCtrlSync.Size = new System.Drawing.Size(918, 408);
            this.gridCtrlSync.TabIndex = 0;
            this.gridCtrlSync.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewSync,
            this.gridView2});
            // 
            // syncInfoBindingSource
            // 
            this.syncInfoBindingSource.DataMember = "SyncInfo";
            this.syncInfoBindingSource.DataSource = this.dataSetLicenseAdmin;
            // 
            // dataSetLicenseAdmin
            // 
            this.dataSetLicenseAdmin.DataSetName = "DataSetLicenseAdmin";
            this.dataSetLicenseAdmin.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // gridViewSync
            // 
            this.gridViewSync.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colISNr,
            this.colIndex,
            this.colCommand,
            this.colCurAddress,
            this.colFromAddress,
            this.colToAddress,
            this.colProdID,
            this.colActCode,
            this.colDeactCode,
            this.colSyncCmds,
            this.colHandlingError});
            this.gridViewSync.GridControl = this.gridCtrlSync;
            this.gridViewSync.Name = "gridViewSync";
            this.gridViewSync.OptionsBehavior.AutoExpandAllGroups = true;
            this.gridViewSync.OptionsBehavior.Editable = false;
            // 
            // colISNr
            // 
            this.colISNr.Caption = "Server ID";
            this.colISNr.FieldName = "ISNr";
            this.colISNr.Name = "colISNr";
            this.colISNr.Visible = true;
            this.colISNr.VisibleIndex = 0;
            this.colISNr.Width = 108;
            // 
            // colIndex
            // 
            this.colIndex.FieldName = "Index";
            this.colIndex.Name = "colIndex";
            this.colIndex.Visible = true;
            this.colIndex.VisibleIndex = 1;
            this.colIndex.Width = 56;
            // 
            // colCommand
            // 
            this.colCommand.FieldName = "Command";
            this.colCommand.Name = "colCommand";
            this.colCommand.Visible = true;
            this.colCommand.VisibleIndex = 2;
            this.colCommand.Width = 114;
            // 
            // colCurAddress
            // 
            this.colCurAddress.FieldName = "CurAddress";
            this.colCurAddress.Name = "colCurAddress";
            this.colCurAddress.Visible = true;
            this.colCurAddress.VisibleIndex = 3;
            this.colCurAddress.Width = 74;
            // 
            // colFromAddress
            // 
            this.colFromAddress.FieldName = "FromAddress";
            this.colFromAddress.Name = "colFromAddress";
            this.colFromAddress.Visible = true;
            this.colFromAddress.VisibleIndex = 4;
            this.colFromAddress.Width = 83;
            // 
            // colToAddress
            // 
            this.colToAddress.FieldName = "ToAddress";
            this.colToAddress.Name = "colToAddress";
            this.colToAddress.Visible = true;
            this.colToAddress.VisibleIndex = 5;
            // 
            // colProdID
            // 
            this.colProdID.FieldName = "ProdID";
            this.colProdID.Name = "colProdID";
            this.colProdID.Visible = true;
            this.colProdID.VisibleIndex = 6;
            this.colProdID.Width = 88;
            // 
            // colActCode
            // 
            this.colActCode.FieldName = "ActCode";
            this.colActCode.Name = "colActCode";
            this.colActCode.Visible = true;
            this.colActCode.VisibleIndex = 7;
            this.colActCode.Width = 107;
            // 
            // colDeactCode
            // 
            this.colDeactCode.FieldName = "DeactCode";
            this.colDeactCode.Name = "colDeactCode";
            this.colDeactCode.Visible = true;
            this.colDeactCode.VisibleIndex = 8;
            this.colDeactCode.Width = 111;
            // 
            // colSyncCmds
            // 
            this.colSyncCmds.FieldName = "SyncCmds";
            this.colSyncCmds.Name = "colSyncCmds";
            this.colSyncCmds.Visible = true;
            this.colSyncCmds.VisibleIndex = 9;
            this.colSyncCmds.Width = 62;
            // 
            // colHandlingError
            // 
            this.colHandlingError.FieldName = "HandlingError";
            this.colHandlingError.Name = "colHandlingError";
            this.colHandlingError.Visible = true;
            this.colHandlingError.VisibleIndex = 10;
            this.colHandlingError.Width = 94;
            // 
            // gridView2
            // 
            this.gridView2.GridControl = this.gridCtrlSync;
            this.gridView2.Name = "gridView2";
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(758, 435);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(173, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExport.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnExport.Location = new System.Drawing.Point(12, 435);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(173, 23);
            this.btnExport.TabIndex = 2;
            this.btnExport.Text = "Export to Html";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // XtraFormSyncInfo
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(943, 470);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.gridCtrlSync);
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(959, 509);
            this.Name = "XtraFormSyncInfo";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Sync Info";
            this.Load += new System.EventHandler(this.XtraFormSyncInfo_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlSync)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.syncInfoBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLicenseAdmin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewSync)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
