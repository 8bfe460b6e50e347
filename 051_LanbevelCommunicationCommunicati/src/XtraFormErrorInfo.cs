/*
 * Shows a table of error rows (time of occurrence, IS number, error text) in a read-only
 * DevExpress grid and lets the user export that grid to HTML, XML, XLS or text. The caller sets
 * DataSource before the form loads, and the Load handler binds it to the grid, so replacing it
 * afterwards does not rebind. Picking a format from the drop-down menu stores it in CurrentExport,
 * which also relabels the button, and then exports at once. Clicking the button itself repeats the
 * stored format. Each export asks for a file name, builds the matching provider and writes the
 * grid view through it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraExport;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Layout;
using Lanbevel.MultiLanguage;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;

namespace Lanbevel.Communication.CommunicationCCT
{
	#region Enums
	/// <summary>
	/// Member names double as the file extension in GetFilter, as part of the translation key
	/// "Exports.&lt;name&gt;" and as text on the export button, so renaming one changes all three.
	/// </summary>
	internal enum Exports
	{
		Html,
		Xml,
		Xls,
		Txt
	}
	#endregion

	public class XtraFormErrorInfo : DevExpress.XtraEditors.XtraForm
	{
		#region Fields
		private DataSetErrorInfo.ErrorsDataTable dataSource;
		private Exports currentExport;
		#endregion

		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components;
		private SimpleButton btnOk;
		private GridControl gridControlErrorInfo;
		private GridView gridViewErrorInfo;
		private GridColumn gridColumnOccurs;
		private RepositoryItemTimeEdit repositoryItemTimeEdit1;
		private GridColumn gridColumnIS;
		private RepositoryItemTextEdit repositoryItemTextEdit;
		private GridColumn gridColumnErrorText;
		private DropDownButton dropDownButtonExport;
		private PopupMenu popupMenuExport;
		private BarButtonItem barButtonItemExportHtml;
		private BarButtonItem barButtonItemExportXml;
		private BarManager barManager;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		private BarButtonItem barButtonItemExportXls;
		private BarButtonItem barButtonItemExportTxt;
		#endregion

		#region Constructor, Destructor
		public XtraFormErrorInfo()
		{
			InitializeComponent();
			MultiLang.Translate(this);

			// Set through the property so the button caption follows, though the translated button
			// text assigned below replaces it until a format is picked from the menu.
			this.CurrentExport = Exports.Xml;
			
			Text                                        = MultiLang.Text("XtraFormErrorInfo.Text");
			barButtonItemExportHtml.Caption             = MultiLang.Text("XtraFormErrorInfo.barButtonItemExportHtml.Caption");
			barButtonItemExportTxt.Caption              = MultiLang.Text("XtraFormErrorInfo.barButtonItemExportTxt.Caption");
			barButtonItemExportXls.Caption              = Lanbevel.MultiLanguage.MultiLang.Text("XtraFormErrorInfo.barButtonItemExportXls.Caption");
			barButtonItemExportXml.Caption              = MultiLang.Text("XtraFormErrorInfo.barButtonItemExportXml.Caption");
			btnOk.Text                                  = MultiLang.Text("XtraFormErrorInfo.btnOk.Text");
			dropDownButtonExport.Text                   = MultiLang.Text("XtraFormErrorInfo.dropDownButtonExport.Text");
			gridColumnErrorText.Caption                 = MultiLang.Text("XtraFormErrorInfo.gridColumnErrorText.Caption");
			gridColumnIS.Caption                        = Lanbevel.MultiLanguage.MultiLang.Text("XtraFormErrorInfo.gridColumnIS.Caption");
			gridColumnOccurs.Caption                    = Lanbevel.MultiLanguage.MultiLang.Text("XtraFormErrorInfo.gridColumnOccurs.Caption");
			repositoryItemTimeEdit1.Mask.EditMask       = Lanbevel.MultiLanguage.MultiLang.Text("XtraFormErrorInfo.repositoryItemTimeEdit1.Mask.EditMask");
		}
		#endregion

		#region Form
		private void XtraFormErrorInfo_Load(object sender, System.EventArgs e)
		{
			// This is a static switch, so it turns the check off for every DevExpress currency
			// data controller in the process, not only this grid.
			DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;
			gridControlErrorInfo.DataSource = this.dataSource;
			// Links the popup so the button's arrow opens the four format items.
			dropDownButtonExport.DropDownControl = popupMenuExport;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The setter rebuilds the caption. For example, Xls gives the translated "ExportTo" text
		/// plus " Xls", and that caption also becomes the save dialog's title.
		/// </summary>
		private Exports CurrentExport
		{
			get
			{
				return this.currentExport;
			}
			set
			{
				this.currentExport = value;
				this.dropDownButtonExport.Text = Lanbevel.MultiLanguage.MultiLang.Text("ExportTo") + " "+this.currentExport.ToString();
			}
		}
		internal DataSetErrorInfo.ErrorsDataTable DataSource
		{
			get
			{
				return this.dataSource;
			}
			set
			{
				this.dataSource = value;
			}
		}
		#endregion

		#region EventHandler
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		/// <summary>
		/// Xml sits in the default branch, so it also covers any enum value not listed.
		/// </summary>
		private IExportProvider GetExportProvider(Exports export, string fileName)
		{
			switch (export)
			{
				case Exports.Html:
					return new ExportHtmlProvider(fileName);
				case Exports.Xls:
					return new ExportXlsProvider(fileName);
				case Exports.Txt:
					return new ExportTxtProvider(fileName);
				default:
					return new ExportXmlProvider(fileName);
			}
		}
		/// <summary>
		/// Returns null when the user cancels or closes the dialog.
		/// </summary>
		private string GetFileNameToSave(Exports export)
		{
			System.Windows.Forms.SaveFileDialog dlg = new SaveFileDialog();
			dlg.Title = this.dropDownButtonExport.Text;
			dlg.Filter = GetFilter(export);
			if (dlg.ShowDialog() == DialogResult.OK)
				return dlg.FileName;
			return null;
		}
		/// <summary>
		/// Builds a one-entry filter. For example, Xls yields the translated text for "Exports.Xls"
		/// followed by "|*.Xls".
		/// </summary>
		private string GetFilter(Exports export)
		{
			System.Text.StringBuilder sb = new StringBuilder();
			sb.Append(Lanbevel.MultiLanguage.MultiLang.Text("Exports." + export.ToString()));
			sb.Append("|*.");
			sb.Append(export.ToString());
			return sb.ToString();
		}
		/// <summary>
		/// Asks for the file first, so a cancel returns before any provider or file is created. The
		/// provider is disposed only after the grid view has been written through it.
		/// </summary>
		private void RunExport()
		{
			string fileName = GetFileNameToSave(CurrentExport);
			if (fileName == null)
				return ;
			IExportProvider provider = GetExportProvider(CurrentExport, fileName);
			if (provider == null) return;

			gridViewErrorInfo.CreateExportLink(provider).ExportTo(true);
			provider.Dispose();
		}
		#endregion

		/// <summary>
		/// Clicking the main part exports in the last chosen format, XML when none has been picked.
		/// </summary>
		private void dropDownButtonExport_Click(object sender, System.EventArgs e)
		{
			RunExport();
		}

		private void barButtonItemExportHtml_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			CurrentExport = Exports.Html;
			RunExport();
		}

		private void barButtonItemExportXml_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			CurrentExport = Exports.Xml;
			RunExport();
		}

		private void barButtonItemExportXls_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			CurrentExport = Exports.Xls;
			RunExport();
		}

		private void barButtonItemExportTxt_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			CurrentExport = Exports.Txt;
			RunExport();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Resource files supply layout and default texts, and the constructor overrides the
		/// captions afterwards. The column FieldNames "Occurs", "ISNr" and "ErrorText" must match
		/// columns of the bound table.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormErrorInfo));
			this.btnOk = new DevExpress.XtraEditors.SimpleButton();
			this.gridControlErrorInfo = new DevExpress.XtraGrid.GridControl();
			this.gridViewErrorInfo = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.gridColumnOccurs = new DevExpress.XtraGrid.Columns.GridColumn();
			this.repositoryItemTimeEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTimeEdit();
			this.gridColumnIS = new DevExpress.XtraGrid.Columns.GridColumn();
			this.repositoryItemTextEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
			this.gridColumnErrorText = new DevExpress.XtraGrid.Columns.GridColumn();
			this.dropDownButtonExport = new DevExpress.XtraEditors.DropDownButton();
			this.popupMenuExport = new DevExpress.XtraBars.PopupMenu();
			this.barButtonItemExportHtml = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemExportXml = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemExportXls = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItemExportTxt = new DevExpress.XtraBars.BarButtonItem();
			this.barManager = new DevExpress.XtraBars.BarManager();
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			((System.ComponentModel.ISupportInitialize)(this.gridControlErrorInfo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewErrorInfo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeEdit1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenuExport)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Name = "btnOk";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// gridControlErrorInfo
			// 
			resources.ApplyResources(this.gridControlErrorInfo, "gridControlErrorInfo");
			this.gridControlErrorInfo.MainView = this.gridViewErrorInfo;
			this.gridControlErrorInfo.Name = "gridControlErrorInfo";
			this.gridControlErrorInfo.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTimeEdit1,
            this.repositoryItemTextEdit});
			this.gridControlErrorInfo.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewErrorInfo});
			// 
			// gridViewErrorInfo
			// 
			this.gridViewErrorInfo.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnOccurs,
            this.gridColumnIS,
            this.gridColumnErrorText});
			this.gridViewErrorInfo.GridControl = this.gridControlErrorInfo;
			this.gridViewErrorInfo.Name = "gridViewErrorInfo";
			this.gridViewErrorInfo.OptionsBehavior.Editable = false;
			this.gridViewErrorInfo.OptionsCustomization.AllowColumnMoving = false;
			this.gridViewErrorInfo.OptionsCustomization.AllowColumnResizing = false;
			this.gridViewErrorInfo.OptionsCustomization.AllowFilter = false;
			this.gridViewErrorInfo.OptionsCustomization.AllowGroup = false;
			this.gridViewErrorInfo.OptionsDetail.AllowZoomDetail = false;
			this.gridViewErrorInfo.OptionsDetail.EnableMasterViewMode = false;
			this.gridViewErrorInfo.OptionsDetail.ShowDetailTabs = false;
			this.gridViewErrorInfo.OptionsFilter.AllowColumnMRUFilterList = false;
			this.gridViewErrorInfo.OptionsFilter.AllowFilterEditor = false;
			this.gridViewErrorInfo.OptionsFilter.AllowMRUFilterList = false;
			this.gridViewErrorInfo.OptionsMenu.EnableFooterMenu = false;
			this.gridViewErrorInfo.OptionsMenu.EnableGroupPanelMenu = false;
			this.gridViewErrorInfo.OptionsView.ShowDetailButtons = false;
			this.gridViewErrorInfo.OptionsView.ShowGroupPanel = false;
			// 
			// gridColumnOccurs
			// 
			resources.ApplyResources(this.gridColumnOccurs, "gridColumnOccurs");
			this.gridColumnOccurs.ColumnEdit = this.repositoryItemTimeEdit1;
			this.gridColumnOccurs.FieldName = "Occurs";
			this.gridColumnOccurs.Name = "gridColumnOccurs";
			// 
			// repositoryItemTimeEdit1
			// 
			resources.ApplyResources(this.repositoryItemTimeEdit1, "repositoryItemTimeEdit1");
			this.repositoryItemTimeEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.repositoryItemTimeEdit1.Mask.EditMask = resources.GetString("repositoryItemTimeEdit1.Mask.EditMask");
			this.repositoryItemTimeEdit1.Name = "repositoryItemTimeEdit1";
			this.repositoryItemTimeEdit1.ReadOnly = true;
			// 
			// gridColumnIS
			// 
			resources.ApplyResources(this.gridColumnIS, "gridColumnIS");
			this.gridColumnIS.ColumnEdit = this.repositoryItemTextEdit;
			this.gridColumnIS.FieldName = "ISNr";
			this.gridColumnIS.Name = "gridColumnIS";
			// 
			// repositoryItemTextEdit
			// 
			resources.ApplyResources(this.repositoryItemTextEdit, "repositoryItemTextEdit");
			this.repositoryItemTextEdit.Name = "repositoryItemTextEdit";
			this.repositoryItemTextEdit.ReadOnly = true;
			// 
			// gridColumnErrorText
			// 
			resources.ApplyResources(this.gridColumnErrorText, "gridColumnErrorText");
			this.gridColumnErrorText.ColumnEdit = this.repositoryItemTextEdit;
			this.gridColumnErrorText.FieldName = "ErrorText";
			this.gridColumnErrorText.Name = "gridColumnErrorText";
			// 
			// dropDownButtonExport
			// 
			resources.ApplyResources(this.dropDownButtonExport, "dropDownButtonExport");
			this.dropDownButtonExport.Name = "dropDownButtonExport";
			this.dropDownButtonExport.Click += new System.EventHandler(this.dropDownButtonExport_Click);
			// 
			// popupMenuExport
			// 
			this.popupMenuExport.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemExportHtml),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemExportXml),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemExportXls),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemExportTxt)});
			this.popupMenuExport.Manager = this.barManager;
			this.popupMenuExport.Name = "popupMenuExport";
			// 
			// barButtonItemExportHtml
			// 
			resources.ApplyResources(this.barButtonItemExportHtml, "barButtonItemExportHtml");
			this.barButtonItemExportHtml.Id = 3;
			this.barButtonItemExportHtml.Name = "barButtonItemExportHtml";
			this.barButtonItemExportHtml.Tag = 0;
			this.barButtonItemExportHtml.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemExportHtml_ItemClick);
			// 
			// barButtonItemExportXml
			// 
			resources.ApplyResources(this.barButtonItemExportXml, "barButtonItemExportXml");
			this.barButtonItemExportXml.Id = 4;
			this.barButtonItemExportXml.Name = "barButtonItemExportXml";
			this.barButtonItemExportXml.Tag = 1;
			this.barButtonItemExportXml.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemExportXml_ItemClick);
			// 
			// barButtonItemExportXls
			// 
			resources.ApplyResources(this.barButtonItemExportXls, "barButtonItemExportXls");
			this.barButtonItemExportXls.Id = 5;
			this.barButtonItemExportXls.Name = "barButtonItemExportXls";
			this.barButtonItemExportXls.Tag = 2;
			this.barButtonItemExportXls.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemExportXls_ItemClick);
			// 
			// barButtonItemExportTxt
			// 
			resources.ApplyResources(this.barButtonItemExportTxt, "barButtonItemExportTxt");
			this.barButtonItemExportTxt.Id = 6;
			this.barButtonItemExportTxt.Name = "barButtonItemExportTxt";
			this.barButtonItemExportTxt.Tag = 3;
			this.barButtonItemExportTxt.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemExportTxt_ItemClick);
			// 
			// barManager
			// 
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItemExportHtml,
            this.barButtonItemExportXml,
            this.barButtonItemExportXls,
            this.barButtonItemExportTxt});
			this.barManager.MaxItemId = 7;
			// 
			// barDockControlTop
			// 
			this.barDockControlTop.CausesValidation = false;
			resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.CausesValidation = false;
			resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.CausesValidation = false;
			resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.CausesValidation = false;
			resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
			// 
			// XtraFormErrorInfo
			// 
			this.AcceptButton = this.btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnOk;
			this.Controls.Add(this.dropDownButtonExport);
			this.Controls.Add(this.gridControlErrorInfo);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "XtraFormErrorInfo";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.XtraFormErrorInfo_Load);
			((System.ComponentModel.ISupportInitialize)(this.gridControlErrorInfo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewErrorInfo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeEdit1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenuExport)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
