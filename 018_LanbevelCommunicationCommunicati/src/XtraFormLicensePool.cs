/*
 * A dialog that edits the license pool table handed in from the caller's data set. Typed codes are
 * parsed, checked against the license enums and added as rows. Selected rows are deleted after
 * confirmation. The pool is loaded from or saved to a LIC file whose path is kept on the parent
 * form. Rows are edited in the caller's table itself, and AcceptChanges after each successful load
 * or save makes HasChanges track edits since then, which drives the discard prompt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.ProxyCCT;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils.UI;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using log4net;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class XtraFormLicensePool : XtraForm
    {
        /// <summary>
        /// The LicensePool table of the data set passed to the constructor. The grid is bound to it
        /// on Load, which replaces the designer binding to the form's own empty data set.
        /// </summary>
        private DataSetLicenseAdmin.LicensePoolDataTable _licensePool;
        /// <summary>
        /// Parent whose LicPoolFileName and LicPoolPath seed the file dialogs and record the file
        /// last loaded or saved. It is also passed to LicensePool Add.
        /// </summary>
        private XtraFormLicenseAdmin myParent;
        /// <summary>
        /// Look and feel applied to every message box this form shows.
        /// </summary>
        private DefaultLookAndFeel lookAndFeel;

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.SimpleButton btnAddKey;
        private DevExpress.XtraEditors.SimpleButton btnRemoveKey;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.LabelControl labelLicCode;
        private DevExpress.XtraEditors.TextEdit tbLicCode;
        private DevExpress.XtraGrid.GridControl gridLicenses;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewLicenses;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
        private System.Windows.Forms.BindingSource licensePoolBindingSource;
        private DataSetLicenseAdmin dataSetLicenseAdmin;
        private DevExpress.XtraGrid.Columns.GridColumn colLicenseIDText;
        private DevExpress.XtraGrid.Columns.GridColumn colProductIDText;
        private DevExpress.XtraGrid.Columns.GridColumn colLicenseCode;
        private DevExpress.XtraEditors.SimpleButton btnLoad;
        private DevExpress.XtraEditors.SimpleButton btnSave;
        private DevExpress.XtraEditors.GroupControl grpLicensePool;

        public XtraFormLicensePool(XtraFormLicenseAdmin myParent, DataSetLicenseAdmin dsLicenses, DefaultLookAndFeel lookAndFeel)
        {
            // Controls must exist before MultiLang.Translate and the explicit texts below. The
            // explicit texts overwrite whatever the translation set, including the code mask.
            InitializeComponent();
            this.lookAndFeel = lookAndFeel;
            MultiLang.Translate(this);
            _licensePool = dsLicenses.LicensePool;
            this.myParent = myParent;
            this.Text = MultiLang.Text("XtraFormLicensePool.Text");
            this.btnAddKey.Text = MultiLang.Text("XtraFormLicensePool.btnAddKey.Text");
            this.btnLoad.Text = MultiLang.Text("XtraFormLicensePool.btnLoad.Text");
            this.btnOK.Text = MultiLang.Text("XtraFormLicensePool.btnOK.Text");
            this.btnRemoveKey.Text = MultiLang.Text("XtraFormLicensePool.btnRemoveKey.Text");
            this.btnSave.Text = MultiLang.Text("XtraFormLicensePool.btnSave.Text");
            this.colLicenseCode.Caption = MultiLang.Text("XtraFormLicensePool.colLicenseCode.Caption");
            this.colLicenseIDText.Caption = MultiLang.Text("XtraFormLicensePool.colLicenseIDText.Caption");
            this.colProductIDText.Caption = MultiLang.Text("XtraFormLicensePool.colProductIDText.Caption");
            this.grpLicensePool.Text = MultiLang.Text("XtraFormLicensePool.grpLicensePool.Text");
            this.labelLicCode.Text = MultiLang.Text("XtraFormLicensePool.labelLicCode.Text");
            this.tbLicCode.EditValue = MultiLang.Text("XtraFormLicensePool.tbLicCode.EditValue");
            this.tbLicCode.Properties.Mask.EditMask = MultiLang.Text("XtraFormLicensePool.tbLicCode.Properties.Mask.EditMask");
        }

        private void XtraFormLicensePool_Load(object sender, System.EventArgs e)
        {
            // This is a static DevExpress setting, so it turns off threading-problem detection for
            // every grid in the process, not just this one.
            CurrencyDataController.DisableThreadingProblemsDetection = true;
            this.gridLicenses.BeginUpdate();
            this.gridLicenses.DataSource = _licensePool;
            this.gridLicenses.EndUpdate();
        }

        private void btnAddKey_Click(object sender, System.EventArgs e)
        {
            string licCode = tbLicCode.Text;
            short productID, licenseID;
            short index = 0;

            // Input made only of 'T', '_' and '-' characters counts as empty, for example "T__-__"
            // strips to length 0. Such input is ignored without a message.
            if (licCode.Replace("T", "").Replace("_", "").Replace("-", "").Length == 0)
                return;

            string licKey;
            // A code that CreateDataFromCode cannot parse gets the invalid-code message, and
            // nothing is added.
            if (DataSetLicenseAdmin.LicensePoolDataTable.CreateDataFromCode(licCode, out productID, out licenseID, out licKey, out index))
            {
                // licenseID packs two values: the hundreds give a LicenseIDs value and the
                // remainder gives a LicenseRuntimes value. For example, 305 splits into 3 and 5,
                // and both must be defined enum members for the row to be added.
                if (System.Array.IndexOf(System.Enum.GetValues(typeof(Lanbevel.Communication.Common.DataTypes.LicenseIDs)), (Lanbevel.Communication.Common.DataTypes.LicenseIDs)(licenseID / 100)) >= 0
                 && System.Array.IndexOf(System.Enum.GetValues(typeof(Lanbevel.Communication.Common.DataTypes.LicenseRuntimes)), (Lanbevel.Communication.Common.DataTypes.LicenseRuntimes)(licenseID % 100)) >= 0)
                {
                    _licensePool.Add(myParent, productID, licenseID, licKey, index);
                    // Clearing and refocusing the box lets the next code be typed straight away.
                    // Because AcceptButton is btnAddKey, Enter adds it.
                    this.tbLicCode.Text = string.Empty;
                    this.tbLicCode.Focus();
                }
                else
                    DevExpress.XtraEditors.XtraMessageBox.Show(this.lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.NoValidLicType"), MultiLang.Text("LICADM.AddLicCode"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
                DevExpress.XtraEditors.XtraMessageBox.Show(this.lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.NoValidLicCode"), MultiLang.Text("LICADM.AddLicCode"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void btnRemoveKey_Click(object sender, System.EventArgs e)
        {
            if (gridViewLicenses.SelectedRowsCount > 0)
                if (DevExpress.XtraEditors.XtraMessageBox.Show(this.lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.YesNoRemoveCode"), MultiLang.Text("LICADM.RemoveLicCode"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Handles are turned into rows before any deletion, so deleting one row cannot
                    // shift what a later handle refers to. With GroupCount 1, selected group rows
                    // give no data row and are skipped.
                    List<DataSetLicenseAdmin.LicensePoolRow> rows = new List<DataSetLicenseAdmin.LicensePoolRow>();
                    foreach (int i in gridViewLicenses.GetSelectedRows())
                    {
                        DataSetLicenseAdmin.LicensePoolRow row = gridViewLicenses.GetDataRow(i) as DataSetLicenseAdmin.LicensePoolRow;
                        if (row != null)
                            rows.Add(row);
                    }
                    foreach (DataSetLicenseAdmin.LicensePoolRow row in rows)
                        row.Delete();
                }
        }

        private void XtraFormLicensePool_FormClosing(object sender, FormClosingEventArgs e)
        {

        }

        private void tbLicCode_KeyDown(object sender, KeyEventArgs e)
        {
            // Swallows both the keypad minus key and key code 189, the main-keyboard minus, so
            // neither reaches the masked editor.
            if (e.KeyValue == (int)Keys.Subtract || e.KeyValue == 189)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            // The prompt appears only when HasChanges reports edits since the last accept.
            // Answering No keeps the current rows and cancels the load.
            if (_licensePool.HasChanges()
                && DevExpress.XtraEditors.XtraMessageBox.Show(this.lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.YesNoDiscardChanges"), MultiLang.Text("LICADM.LicensePool"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;

            string licFileName;
            FileDialogSettings dlgSettings = new FileDialogSettings(true, "LIC");
            dlgSettings.AddFilter("LIC", "LIC-Files");

            // The dialog opens on the last loaded or saved file if one is remembered, otherwise in
            // the parent's pool folder.
            if (this.myParent.LicPoolFileName != string.Empty)
            {
                dlgSettings.InitialDirectory = System.IO.Path.GetDirectoryName(this.myParent.LicPoolFileName);
                dlgSettings.FileName = System.IO.Path.GetFileName(this.myParent.LicPoolFileName);
            }
            else
                dlgSettings.InitialDirectory = this.myParent.LicPoolPath;

            if (FileDialogs.OpenFileDialog(dlgSettings, out licFileName))
            {
                // The table is cleared before reading. A failed read therefore leaves the previous
                // rows gone, and the remembered file name is reset.
                _licensePool.Clear();
                if (!_licensePool.Deserialize(licFileName))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(this.lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.InvalidLicPoolFile"), MultiLang.Text("LICADM.LoadLicenses"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.myParent.LicPoolFileName = string.Empty;
                }
                else
                {
                    // Marks the loaded rows as unchanged, so HasChanges stays false until the next
                    // add or remove.
                    _licensePool.AcceptChanges();
                    this.myParent.LicPoolFileName = licFileName;
                }
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Rows.Count still includes rows marked deleted until AcceptChanges, so live rows
            // remain only when it exceeds the deleted count. For example, 3 rows with 3 deleted
            // fall through to the delete-file branch.
            if (_licensePool.Rows.Count > _licensePool.GetDeletedRowCount())
            {
                string licFileName;
                FileDialogSettings dlgSettings = new FileDialogSettings(true, "LIC");
                dlgSettings.AddFilter("LIC", "LIC-Files");

                if (this.myParent.LicPoolFileName != string.Empty)
                {
                    dlgSettings.FileName = System.IO.Path.GetFileName(this.myParent.LicPoolFileName);
                    dlgSettings.InitialDirectory = System.IO.Path.GetDirectoryName(this.myParent.LicPoolFileName);
                }
                else
                    dlgSettings.InitialDirectory = this.myParent.LicPoolPath;

                // Only a successful write accepts the deletions and additions. After a failed
                // write they stay pending, and the remembered file name is cleared.
                if (FileDialogs.SaveFileDialog(dlgSettings, out licFileName))
                {
                    if (!_licensePool.Serialize(licFileName))
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show(this.lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.WriteError"), MultiLang.Text("LICADM.SaveLicenses"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.myParent.LicPoolFileName = string.Empty;
                    }
                    else
                    {
                        _licensePool.AcceptChanges();
                        this.myParent.LicPoolFileName = licFileName;
                    }
                }
            }
            else if (this.myParent.LicPoolFileName != string.Empty
                   && DevExpress.XtraEditors.XtraMessageBox.Show(this.lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.YesNoDeletePool"), MultiLang.Text("LICADM.LicenseAdmin"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                // If the delete throws, the error is swallowed and LicPoolFileName keeps its old
                // value.
                try
                {
                    System.IO.File.Delete(this.myParent.LicPoolFileName);
                    this.myParent.LicPoolFileName = string.Empty;
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Disposes designer components only on explicit disposal, then lets the base form release
        /// its handle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Enter triggers btnAddKey, and Escape triggers btnOK, which closes with
        /// DialogResult OK. The code box is limited to 22 characters, and the grid is read-only,
        /// multi-select and sorted by license code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormLicensePool));
            this.btnAddKey = new DevExpress.XtraEditors.SimpleButton();
            this.btnRemoveKey = new DevExpress.XtraEditors.SimpleButton();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.labelLicCode = new DevExpress.XtraEditors.LabelControl();
            this.tbLicCode = new DevExpress.XtraEditors.TextEdit();
            this.gridLicenses = new DevExpress.XtraGrid.GridControl();
            this.licensePoolBindingSource = new System.Windows.Forms.BindingSource();
            this.dataSetLicenseAdmin = new DataSetLicenseAdmin();
            this.gridViewLicenses = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colLicenseIDText = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colProductIDText = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLicenseCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridView2 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnLoad = new DevExpress.XtraEditors.SimpleButton();
            this.btnSave = new DevExpress.XtraEditors.SimpleButton();
            this.grpLicensePool = new DevExpress.XtraEditors.GroupControl();
            ((System.ComponentModel.ISupportInitialize)(this.tbLicCode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridLicenses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.licensePoolBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLicenseAdmin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewLicenses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpLicensePool)).BeginInit();
            this.grpLicensePool.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnAddKey
            // 
            resources.ApplyResources(this.btnAddKey, "btnAddKey");
            this.btnAddKey.Name = "btnAddKey";
            this.btnAddKey.Click += new System.EventHandler(this.btnAddKey_Click);
            // 
            // btnRemoveKey
            // 
            resources.ApplyResources(this.btnRemoveKey, "btnRemoveKey");
            this.btnRemoveKey.Name = "btnRemoveKey";
            this.btnRemoveKey.Click += new System.EventHandler(this.btnRemoveKey_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            // 
            // labelLicCode
            // 
            resources.ApplyResources(this.labelLicCode, "labelLicCode");
            this.labelLicCode.Name = "labelLicCode";
            // 
            // tbLicCode
            // 
            resources.ApplyResources(this.tbLicCode, "tbLicCode");
            this.tbLicCode.Name = "tbLicCode";
            this.tbLicCode.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.tbLicCode.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("tbLicCode.Properties.Mask.AutoComplete")));
            this.tbLicCode.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("tbLicCode.Properties.Mask.BeepOnError")));
            this.tbLicCode.Properties.Mask.EditMask = resources.GetString("tbLicCode.Properties.Mask.EditMask");
            this.tbLicCode.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("tbLicCode.Properties.Mask.MaskType")));
            this.tbLicCode.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("tbLicCode.Properties.Mask.UseMaskAsDisplayFormat")));
            this.tbLicCode.Properties.MaxLength = 22;
            this.tbLicCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbLicCode_KeyDown);
            // 
            // gridLicenses
            // 
            resources.ApplyResources(this.gridLicenses, "gridLicenses");
            this.gridLicenses.DataSource = this.licensePoolBindingSource;
            this.gridLicenses.MainView = this.gridViewLicenses;
            this.gridLicenses.Name = "gridLicenses";
            this.gridLicenses.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewLicenses,
            this.gridView2});
            // 
            // licensePoolBindingSource
            // 
            this.licensePoolBindingSource.DataMember = "LicensePool";
            this.licensePoolBindingSource.DataSource = this.dataSetLicenseAdmin;
            // 
            // dataSetLicenseAdmin
            // 
            this.dataSetLicenseAdmin.DataSetName = "DataSetLicenseAdmin";
            this.dataSetLicenseAdmin.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // gridViewLicenses
            // 
            this.gridViewLicenses.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colLicenseIDText,
            this.colProductIDText,
            this.colLicenseCode});
            this.gridViewLicenses.GridControl = this.gridLicenses;
            this.gridViewLicenses.GroupCount = 1;
            this.gridViewLicenses.Name = "gridViewLicenses";
            this.gridViewLicenses.OptionsBehavior.Editable = false;
            this.gridViewLicenses.OptionsCustomization.AllowColumnMoving = false;
            this.gridViewLicenses.OptionsCustomization.AllowFilter = false;
            this.gridViewLicenses.OptionsCustomization.AllowGroup = false;
            this.gridViewLicenses.OptionsCustomization.AllowSort = false;
            this.gridViewLicenses.OptionsSelection.MultiSelect = true;
            this.gridViewLicenses.OptionsView.ShowGroupPanel = false;
            this.gridViewLicenses.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colLicenseCode, DevExpress.Data.ColumnSortOrder.Ascending)});
            // 
            // colLicenseIDText
            // 
            resources.ApplyResources(this.colLicenseIDText, "colLicenseIDText");
            this.colLicenseIDText.FieldName = "LicenseIDText";
            this.colLicenseIDText.Name = "colLicenseIDText";
            this.colLicenseIDText.OptionsColumn.AllowEdit = false;
            // 
            // colProductIDText
            // 
            resources.ApplyResources(this.colProductIDText, "colProductIDText");
            this.colProductIDText.FieldName = "ProductIDText";
            this.colProductIDText.Name = "colProductIDText";
            // 
            // colLicenseCode
            // 
            resources.ApplyResources(this.colLicenseCode, "colLicenseCode");
            this.colLicenseCode.FieldName = "LicenseCode";
            this.colLicenseCode.Name = "colLicenseCode";
            // 
            // gridView2
            // 
            this.gridView2.GridControl = this.gridLicenses;
            this.gridView2.Name = "gridView2";
            // 
            // btnLoad
            // 
            resources.ApplyResources(this.btnLoad, "btnLoad");
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // grpLicensePool
            // 
            this.grpLicensePool.Controls.Add(this.btnLoad);
            this.grpLicensePool.Controls.Add(this.btnSave);
            resources.ApplyResources(this.grpLicensePool, "grpLicensePool");
            this.grpLicensePool.Name = "grpLicensePool";
            // 
            // XtraFormLicensePool
            // 
            this.AcceptButton = this.btnAddKey;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnOK;
            this.Controls.Add(this.grpLicensePool);
            this.Controls.Add(this.gridLicenses);
            this.Controls.Add(this.tbLicCode);
            this.Controls.Add(this.labelLicCode);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnRemoveKey);
            this.Controls.Add(this.btnAddKey);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XtraFormLicensePool";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.XtraFormLicensePool_FormClosing);
            this.Load += new System.EventHandler(this.XtraFormLicensePool_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tbLicCode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridLicenses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.licensePoolBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLicenseAdmin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewLicenses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpLicensePool)).EndInit();
            this.grpLicensePool.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
