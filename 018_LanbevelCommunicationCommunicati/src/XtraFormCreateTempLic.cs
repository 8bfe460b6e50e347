/*
 * Lets the user choose how many temporary licenses to create for each product, then passes that
 * selection to the license pool. The caller supplies its license dataset. On Load, the dataset's
 * TempProdDefs table is refilled with one zero-count row per product that the license handler does
 * not hide, and the grid is bound to that table. Counts rise either by typing in the spin editor
 * or by double-clicking a row. The Create button checks that at least one count was set, asks the
 * pool to build the licenses, and closes with OK or Cancel depending on the result.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.Handler;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class XtraFormCreateTempLic : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Belongs to the caller, so the TempProdDefs rows built here are the same rows the license
        /// pool reads when creating licenses.
        /// </summary>
        DataSetLicenseAdmin dsLicenses;                     // Lizenzdaten
        /// <summary>
        /// Only passed on to the license pool during creation.
        /// </summary>
        XtraFormLicenseAdmin myParent;                      // Parent des Formulars
        /// <summary>
        /// Used only to style the warning box shown when creation fails.
        /// </summary>
        DefaultLookAndFeel lookAndFeel;                     // Look&Feel

        private const short cnMHFLic = 208;                 // Anzahl der Temporären Lizenzen für Montagehilfe 

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.LabelControl labelSelectTypes;
        private DevExpress.XtraGrid.GridControl gridProductDefs;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewProductDefs;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnCreate;
        private System.Windows.Forms.BindingSource dataSetLicenseAdminBindingSource;
        private DataSetLicenseAdmin dataSetLicenseAdmin;
        private DevExpress.XtraGrid.Columns.GridColumn colProductID;
        private DevExpress.XtraGrid.Columns.GridColumn colProductIDText;
        private DevExpress.XtraGrid.Columns.GridColumn colProdCount;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repositoryItemSpinEditProdCount;
        private DevExpress.Utils.ToolTipController toolTipController;

        /// <summary>
        /// Load and the Create handler dereference the dataset and the look and feel without
        /// checks, so both must be non-null.
        /// </summary>
        public XtraFormCreateTempLic(XtraFormLicenseAdmin myParent,
                                       DataSetLicenseAdmin dsLicenses,
                                       DefaultLookAndFeel lookAndFeel)
        {
            // The controls must exist before Translate and the caption assignments below touch
            // them.
            InitializeComponent();
            this.lookAndFeel = lookAndFeel;

            MultiLang.Translate(this);

            this.dsLicenses = dsLicenses;
            this.myParent = myParent;

            Text = MultiLang.Text("XtraFormCreateTempLic.Text");

            btnCancel.Text = MultiLang.Text("XtraFormCreateTempLic.btnCancel.Text");
            btnCreate.Text = MultiLang.Text("XtraFormCreateTempLic.btnCreate.Text");
            colProdCount.Caption = MultiLang.Text("XtraFormCreateTempLic.colProdCount.Caption");
            colProductID.Caption = MultiLang.Text("XtraFormCreateTempLic.colProductID.Caption");
            colProductIDText.Caption = MultiLang.Text("XtraFormCreateTempLic.colProductIDText.Caption");
            gridProductDefs.DataMember = MultiLang.Text("XtraFormCreateTempLic.gridProductDefs.DataMember");
            labelSelectTypes.Text = MultiLang.Text("XtraFormCreateTempLic.labelSelectTypes.Text");
            repositoryItemSpinEditProdCount.Mask.EditMask = MultiLang.Text("XtraFormCreateTempLic.repositoryItemSpinEditProdCount.Mask.EditMask");
        }

        private void XtraFormCreateTempLic_Load(object sender, System.EventArgs e)
        {
            // Vernichtung einer exception in DevExpress des Controls CurrencyDataController. Wird verursacht durch das löschen der Zeilen in der DataTable TempProdDefs.
            DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;

            // Clearing first makes each opening of the dialog start from zero counts, not from the
            // previous selection.
            dsLicenses.TempProdDefs.Clear();
            foreach (DataSetLicenseAdmin.ProductDefsRow r in dsLicenses.ProductDefs.Rows)
            {
                // Hidden products get no row, e.g. five product definitions with two hidden give
                // three selectable rows.
                if (!LicenseHandler.Instance.IsLicenseHidden((LicenseProductID)r.ProductID))
                {
                    dsLicenses.TempProdDefs.AddTempProdDefsRow(r.ProductID, r.ProductIDText, 0);
                }
            }

            gridProductDefs.BeginUpdate();
            // This replaces the designer's placeholder binding source with the shared table.
            // BeginUpdate/EndUpdate stop the grid redrawing between the two states.
            gridProductDefs.DataSource = dsLicenses.TempProdDefs;
            gridProductDefs.EndUpdate();
        }

        private void XtraFormCreateTempLic_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Has three outcomes: nothing selected keeps the dialog open, a pool failure closes with
        /// Cancel, and success closes with OK.
        /// </summary>
        private void btnCreate_Click( object sender, EventArgs e )
        {
            if ( dsLicenses.TempProdDefs.GetSelectedProdCount() == 0 )
            {
                // Any hint still showing is hidden first, so repeated clicks replace it instead of
                // stacking on the button.
                toolTipController.HideHint();
                ToolTipControllerShowEventArgs toolTipControllerShowEventArgs = new ToolTipControllerShowEventArgs();
                toolTipControllerShowEventArgs.Title = MultiLang.Text("LICADM.TempLicToolTitle");
                toolTipControllerShowEventArgs.ToolTip = MultiLang.Text("LICADM.TempLicToolText1") + "\n" + MultiLang.Text("LICADM.TempLicToolText2");
                toolTipControllerShowEventArgs.IconType = ToolTipIconType.Information;
                toolTipControllerShowEventArgs.ToolTipLocation = ToolTipLocation.TopCenter;
                toolTipController.ShowHint(toolTipControllerShowEventArgs, btnCreate);
            }
            else if ( !dsLicenses.LicensePool.AddTempLicFromProdID( myParent, dsLicenses.TempProdDefs ) )
            {
                // The warning is shown before closing so the user learns why the dialog returns
                // Cancel.
                XtraMessageBox.Show( lookAndFeel.LookAndFeel, MultiLang.Text( "LICADM.ErrorCreateTempLic" ), MultiLang.Text( "LICADM.CreateTempLic" ),
                                     MessageBoxButtons.OK, MessageBoxIcon.Warning );
                DialogResult = DialogResult.Cancel;
                Close();
            }
            else
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void gridProductDefs_DoubleClick( object sender, System.EventArgs e )
        {
            // GetDataRow yields no TempProdDefsRow when the focused handle is not a data row, and
            // then the double-click does nothing.
            DataSetLicenseAdmin.TempProdDefsRow r = ( this.gridViewProductDefs.GetDataRow( this.gridViewProductDefs.FocusedRowHandle ) as DataSetLicenseAdmin.TempProdDefsRow );
            if ( r != null )
            {
                // Wrapping the increment in BeginEdit/EndEdit commits it at once, so the grid and
                // the selected-count check see the new value, e.g. two double-clicks on a fresh
                // row give 2.
                r.BeginEdit();
                r.Count++;
                r.EndEdit();
            }
        }

        /// <summary>
        /// Gives a tooltip only over the grid. The hit-test result serves as the tooltip's object,
        /// so moving to a different grid element counts as a new target.
        /// </summary>
        private void toolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            if (!object.Equals(e.SelectedControl, gridProductDefs))
                return;

            ToolTipControlInfo toolTipControlInfo = null;
            try
            {
                GridView gridView = gridProductDefs.GetViewAt(e.ControlMousePosition) as GridView;

                if (gridView == null)
                    return;

                object objInfo = gridView.CalcHitInfo(e.ControlMousePosition).HitTest;

                toolTipControlInfo = new ToolTipControlInfo(objInfo, MultiLang.Text("LICADM.TempLicToolText1") + "\n" + MultiLang.Text("LICADM.TempLicToolText2"),
                                                             MultiLang.Text("LICADM.TempLicToolTitle"), ToolTipIconType.Information);
                toolTipControlInfo.Interval = 3000;
            }
            finally
            {
                // The finally block assigns e.Info even on the early return, so the controller
                // receives null and shows nothing.
                e.Info = toolTipControlInfo;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the grid with ProductID and text columns read-only, rows sorted by ProductID
        /// ascending, and an auto-filter row matching text by Contains. The count column is an
        /// integer spin editor capped at 100. Cancel is tied to DialogResult.Cancel and Create is
        /// the accept button.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormCreateTempLic));
            this.labelSelectTypes = new DevExpress.XtraEditors.LabelControl();
            this.gridProductDefs = new DevExpress.XtraGrid.GridControl();
            this.dataSetLicenseAdminBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataSetLicenseAdmin = new DataSetLicenseAdmin();
            this.gridViewProductDefs = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colProductID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colProductIDText = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colProdCount = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemSpinEditProdCount = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnCreate = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridProductDefs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLicenseAdminBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLicenseAdmin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewProductDefs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEditProdCount)).BeginInit();
            this.SuspendLayout();
            // 
            // labelSelectTypes
            // 
            resources.ApplyResources(this.labelSelectTypes, "labelSelectTypes");
            this.labelSelectTypes.Name = "labelSelectTypes";
            // 
            // gridProductDefs
            // 
            resources.ApplyResources(this.gridProductDefs, "gridProductDefs");
            this.gridProductDefs.DataSource = this.dataSetLicenseAdminBindingSource;
            this.gridProductDefs.MainView = this.gridViewProductDefs;
            this.gridProductDefs.Name = "gridProductDefs";
            this.gridProductDefs.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemSpinEditProdCount});
            this.gridProductDefs.ToolTipController = this.toolTipController;
            this.gridProductDefs.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewProductDefs});
            this.gridProductDefs.DoubleClick += new System.EventHandler(this.gridProductDefs_DoubleClick);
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
            // gridViewProductDefs
            // 
            this.gridViewProductDefs.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colProductID,
            this.colProductIDText,
            this.colProdCount});
            this.gridViewProductDefs.GridControl = this.gridProductDefs;
            this.gridViewProductDefs.Name = "gridViewProductDefs";
            this.gridViewProductDefs.OptionsCustomization.AllowColumnMoving = false;
            this.gridViewProductDefs.OptionsCustomization.AllowFilter = false;
            this.gridViewProductDefs.OptionsCustomization.AllowGroup = false;
            this.gridViewProductDefs.OptionsView.ShowAutoFilterRow = true;
            this.gridViewProductDefs.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridViewProductDefs.OptionsView.ShowGroupPanel = false;
            this.gridViewProductDefs.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colProductID, DevExpress.Data.ColumnSortOrder.Ascending)});
            // 
            // colProductID
            // 
            resources.ApplyResources(this.colProductID, "colProductID");
            this.colProductID.FieldName = "ProductID";
            this.colProductID.Name = "colProductID";
            this.colProductID.OptionsColumn.AllowEdit = false;
            // 
            // colProductIDText
            // 
            resources.ApplyResources(this.colProductIDText, "colProductIDText");
            this.colProductIDText.FieldName = "ProductIDText";
            this.colProductIDText.Name = "colProductIDText";
            this.colProductIDText.OptionsColumn.AllowEdit = false;
            this.colProductIDText.OptionsFilter.AutoFilterCondition = DevExpress.XtraGrid.Columns.AutoFilterCondition.Contains;
            // 
            // colProdCount
            // 
            resources.ApplyResources(this.colProdCount, "colProdCount");
            this.colProdCount.ColumnEdit = this.repositoryItemSpinEditProdCount;
            this.colProdCount.FieldName = "Count";
            this.colProdCount.Name = "colProdCount";
            // 
            // repositoryItemSpinEditProdCount
            // 
            resources.ApplyResources(this.repositoryItemSpinEditProdCount, "repositoryItemSpinEditProdCount");
            this.repositoryItemSpinEditProdCount.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemSpinEditProdCount.IsFloatValue = false;
            this.repositoryItemSpinEditProdCount.Mask.EditMask = resources.GetString("repositoryItemSpinEditProdCount.Mask.EditMask");
            this.repositoryItemSpinEditProdCount.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.repositoryItemSpinEditProdCount.Name = "repositoryItemSpinEditProdCount";
            // 
            // toolTipController
            // 
            this.toolTipController.InitialDelay = 1000;
            this.toolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController_GetActiveObjectInfo);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // btnCreate
            // 
            resources.ApplyResources(this.btnCreate, "btnCreate");
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.ToolTipController = this.toolTipController;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // XtraFormCreateTempLic
            // 
            this.AcceptButton = this.btnCreate;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.gridProductDefs);
            this.Controls.Add(this.labelSelectTypes);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XtraFormCreateTempLic";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.XtraFormCreateTempLic_FormClosing);
            this.Load += new System.EventHandler(this.XtraFormCreateTempLic_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridProductDefs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLicenseAdminBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLicenseAdmin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewProductDefs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEditProdCount)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
