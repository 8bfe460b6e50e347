/*
 * Shows one SisReactivationData object as a read-only card with its serial number, generation and
 * runtime key. The caller sets ReactivationData before the form loads, and Load hands that object
 * to the binding source the card view reads from. The Close button and Escape return Cancel.
 * Ctrl+R is the only path to OK, and it works only when the data has a serial number and a nonzero
 * runtime key; otherwise the reason is logged.
 */
#region Using Directives

using System;

using DevExpress.Data;
using DevExpress.Skins;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.UserSkins;

using Lanbevel.MultiLanguage;

using log4net;
using System.Windows.Forms;
using System.Drawing;

#endregion

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Summary description for XtraFormSisReactivation.
    /// </summary>
    public class XtraFormSisReactivation : DevExpress.XtraEditors.XtraForm
    {
        #region Private Data Members
        /// <summary>
        /// Used only for the warnings written when Ctrl+R is refused.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(XtraFormSisReactivation));
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraGrid.GridControl gridControlReactivationValues;
        private CardView cardViewReactivationValues;
        private GridView gridView2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnLicenseSerialNr;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnLicenseGeneration;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnRuntimeKey;
        private DevExpress.XtraEditors.SimpleButton bttnClose;
        #endregion
        private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
        /// <summary>
        /// The designer binds this to the SisReactivationData type so the columns resolve by field
        /// name. Load replaces that with the actual object.
        /// </summary>
        private BindingSource bindingSource;

        /// <summary>
        /// Konstruktur.
        /// </summary>
        public XtraFormSisReactivation()
        {
            InitializeComponent();

            // Runs after InitializeComponent so the controls exist. The explicit assignments that
            // follow then set the title, the button text and the three column captions from their
            // own keys.
            MultiLang.Translate(this);
            this.Text = MultiLang.Text("XtraFormSisReactivation.Text");
            this.bttnClose.Text = MultiLang.Text("XtraFormSisReactivation.bttnClose.Text");
            this.gridColumnLicenseGeneration.Caption = MultiLang.Text("XtraFormSisReactivation.gridColumnLicenseGeneration.Caption");
            this.gridColumnLicenseSerialNr.Caption = MultiLang.Text("XtraFormSisReactivation.gridColumnLicenseSerialNr.Caption");
            this.gridColumnRuntimeKey.Caption = MultiLang.Text("XtraFormSisReactivation.gridColumnRuntimeKey.Caption");
        }

        #region Properties
        /// <summary>
        /// Must be assigned before the form loads, because Load reads it only once.
        /// </summary>
        public SisReactivationData ReactivationData { get; set; }
        #endregion

        #region Event Methods
        private void XtraFormSisReactivation_Load(object sender, System.EventArgs e)
        {
            // A process-wide static switch, not a setting for this form alone.
            CurrencyDataController.DisableThreadingProblemsDetection = true;

            SkinManager.EnableFormSkins();
            // Registers the custom skin assembly so the "Lanbevel_Black_Skin" name set on this
            // form can be resolved.
            SkinManager.Default.RegisterAssembly(typeof(LanbevelBlack).Assembly);

            // Binding here rather than in the constructor lets the caller set ReactivationData
            // between construction and showing the form.
            this.bindingSource.DataSource = this.ReactivationData;
        }

        protected override Boolean ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.R | Keys.Control))
            {
                // All three conditions must hold. For example, serial "A1" with RuntimeKey 0 fails
                // this check and is logged by the third warning below.
                if (this.ReactivationData != null && !String.IsNullOrEmpty(this.ReactivationData.LicenseSerialNr)
                    && this.ReactivationData.RuntimeKey != 0)
                {
                    this.DialogResult = DialogResult.OK;
                    Close();
                    // Returning true marks Ctrl+R as handled, so it is not passed on.
                    return true;
                }

                // The checks are independent, so an empty serial number and a zero key together
                // log two warnings.
                if (this.ReactivationData == null)
                    Logger.Warn("Reactivation not possible because 'this.ReactivationData' is null!");

                if (this.ReactivationData != null && String.IsNullOrEmpty(this.ReactivationData.LicenseSerialNr))
                    Logger.Warn("Reactivation not possible because no 'this.ReactivationData.LicenseSerialNr' is available!");

                if (this.ReactivationData != null && this.ReactivationData.RuntimeKey == 0)
                    Logger.Warn("Reactivation not possible because no 'this.ReactivationData.RuntimeKey' is 0!");

            }

            // Every other key, and a refused Ctrl+R, falls through to the default processing.
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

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
        /// The card view is the main view and the only one with columns; its columns bind by
        /// FieldName to SisReactivationData properties and it is not editable. bttnClose is the
        /// CancelButton with result Cancel, and KeyPreview is on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormSisReactivation));
            this.gridControlReactivationValues = new DevExpress.XtraGrid.GridControl();
            this.bindingSource = new System.Windows.Forms.BindingSource();
            this.cardViewReactivationValues = new DevExpress.XtraGrid.Views.Card.CardView();
            this.gridColumnLicenseSerialNr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnLicenseGeneration = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnRuntimeKey = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridView2 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.bttnClose = new DevExpress.XtraEditors.SimpleButton();
            this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlReactivationValues)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cardViewReactivationValues)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControlReactivationValues
            // 
            resources.ApplyResources(this.gridControlReactivationValues, "gridControlReactivationValues");
            this.gridControlReactivationValues.DataSource = this.bindingSource;
            this.gridControlReactivationValues.MainView = this.cardViewReactivationValues;
            this.gridControlReactivationValues.Name = "gridControlReactivationValues";
            this.gridControlReactivationValues.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.cardViewReactivationValues,
            this.gridView2});
            // 
            // bindingSource
            // 
            this.bindingSource.DataSource = typeof(Lanbevel.Communication.CommunicationCCT.SisReactivationData);
            // 
            // cardViewReactivationValues
            // 
            this.cardViewReactivationValues.CardWidth = 280;
            this.cardViewReactivationValues.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnLicenseSerialNr,
            this.gridColumnLicenseGeneration,
            this.gridColumnRuntimeKey});
            this.cardViewReactivationValues.FocusedCardTopFieldIndex = 0;
            this.cardViewReactivationValues.GridControl = this.gridControlReactivationValues;
            this.cardViewReactivationValues.Name = "cardViewReactivationValues";
            this.cardViewReactivationValues.OptionsBehavior.AllowExpandCollapse = false;
            this.cardViewReactivationValues.OptionsBehavior.Editable = false;
            this.cardViewReactivationValues.OptionsFilter.AllowColumnMRUFilterList = false;
            this.cardViewReactivationValues.OptionsFilter.AllowFilterEditor = false;
            this.cardViewReactivationValues.OptionsFilter.AllowMRUFilterList = false;
            this.cardViewReactivationValues.OptionsPrint.PrintEmptyFields = false;
            this.cardViewReactivationValues.OptionsView.ShowCardCaption = false;
            this.cardViewReactivationValues.OptionsView.ShowCardExpandButton = false;
            this.cardViewReactivationValues.OptionsView.ShowHorzScrollBar = false;
            this.cardViewReactivationValues.OptionsView.ShowQuickCustomizeButton = false;
            this.cardViewReactivationValues.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
            // 
            // gridColumnLicenseSerialNr
            // 
            this.gridColumnLicenseSerialNr.AppearanceCell.Options.UseTextOptions = true;
            this.gridColumnLicenseSerialNr.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.gridColumnLicenseSerialNr, "gridColumnLicenseSerialNr");
            this.gridColumnLicenseSerialNr.FieldName = "LicenseSerialNr";
            this.gridColumnLicenseSerialNr.Name = "gridColumnLicenseSerialNr";
            // 
            // gridColumnLicenseGeneration
            // 
            this.gridColumnLicenseGeneration.AppearanceCell.Options.UseTextOptions = true;
            this.gridColumnLicenseGeneration.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.gridColumnLicenseGeneration, "gridColumnLicenseGeneration");
            this.gridColumnLicenseGeneration.FieldName = "LicenseGeneration";
            this.gridColumnLicenseGeneration.Name = "gridColumnLicenseGeneration";
            // 
            // gridColumnRuntimeKey
            // 
            this.gridColumnRuntimeKey.AppearanceCell.Options.UseTextOptions = true;
            this.gridColumnRuntimeKey.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.gridColumnRuntimeKey, "gridColumnRuntimeKey");
            this.gridColumnRuntimeKey.FieldName = "RuntimeKey";
            this.gridColumnRuntimeKey.Name = "gridColumnRuntimeKey";
            // 
            // gridView2
            // 
            this.gridView2.GridControl = this.gridControlReactivationValues;
            this.gridView2.Name = "gridView2";
            // 
            // bttnClose
            // 
            resources.ApplyResources(this.bttnClose, "bttnClose");
            this.bttnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bttnClose.Name = "bttnClose";
            // 
            // XtraFormSisReactivation
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bttnClose;
            this.Controls.Add(this.bttnClose);
            this.Controls.Add(this.gridControlReactivationValues);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XtraFormSisReactivation";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.XtraFormSisReactivation_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlReactivationValues)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cardViewReactivationValues)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
