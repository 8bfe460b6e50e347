namespace Lanbevel.Communication.CellSensing
{
    partial class XtraFormCellSensing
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormCellSensing));
            this.xtraTabLists = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabIntercomServers = new DevExpress.XtraTab.XtraTabPage();
            this.gridControlISs = new DevExpress.XtraGrid.GridControl();
            this.dataSetCellSensingBindingSource = new System.Windows.Forms.BindingSource();
            this.dataSetCellSensing = new Lanbevel.Communication.CellSensing.DataSetCellSensing();
            this.gridViewISs = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColISState = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColISISNr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColISName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColISVers = new DevExpress.XtraGrid.Columns.GridColumn();
            this.xtraTabStations = new DevExpress.XtraTab.XtraTabPage();
            this.gridControlStations = new DevExpress.XtraGrid.GridControl();
            this.gridViewStations = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColStationsISNr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStationsState = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStationsCallNr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStationsType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStationsCalib = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckCalibMode = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gridColStationsOnline = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStationsVersion = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStationsVersionEF = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStationsName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel();
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.progressFull = new DevExpress.XtraEditors.ProgressBarControl();
            this.groupNetwork = new DevExpress.XtraEditors.GroupControl();
            this.btnQueryState = new DevExpress.XtraEditors.SimpleButton();
            this.checkShowNames = new DevExpress.XtraEditors.CheckEdit();
            this.btnGetData = new DevExpress.XtraEditors.SimpleButton();
            this.btnQueryNetwork = new DevExpress.XtraEditors.SimpleButton();
            this.checkOnlineMode = new DevExpress.XtraEditors.CheckEdit();
            this.btnSendMode = new DevExpress.XtraEditors.SimpleButton();
            this.btnToggleMode = new DevExpress.XtraEditors.SimpleButton();
            this.popupMenuDownloadSelect = new DevExpress.XtraBars.PopupMenu();
            this.barButtonItemSelectHigher = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemSelectSameOrHigher = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemSelectAll = new DevExpress.XtraBars.BarButtonItem();
            this.barManager = new DevExpress.XtraBars.BarManager();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItemExportHtml = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemExportXml = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemExportXls = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemExportTxt = new DevExpress.XtraBars.BarButtonItem();
            this.btnErrorInfo = new DevExpress.XtraEditors.SimpleButton();
            this.groupDownload = new DevExpress.XtraEditors.GroupControl();
            this.dropDownButtonExport = new DevExpress.XtraEditors.DropDownButton();
            this.popupMenuExport = new DevExpress.XtraBars.PopupMenu();
            this.lblCaption = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabLists)).BeginInit();
            this.xtraTabLists.SuspendLayout();
            this.xtraTabIntercomServers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlISs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetCellSensingBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetCellSensing)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewISs)).BeginInit();
            this.xtraTabStations.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlStations)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewStations)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckCalibMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressFull.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupNetwork)).BeginInit();
            this.groupNetwork.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkShowNames.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOnlineMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuDownloadSelect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupDownload)).BeginInit();
            this.groupDownload.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuExport)).BeginInit();
            this.SuspendLayout();
            // 
            // xtraTabLists
            // 
            resources.ApplyResources(this.xtraTabLists, "xtraTabLists");
            this.xtraTabLists.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("xtraTabLists.Appearance.Font")));
            this.xtraTabLists.Appearance.Options.UseFont = true;
            this.xtraTabLists.AppearancePage.Header.Font = ((System.Drawing.Font)(resources.GetObject("xtraTabLists.AppearancePage.Header.Font")));
            this.xtraTabLists.AppearancePage.Header.Options.UseFont = true;
            this.xtraTabLists.Name = "xtraTabLists";
            this.xtraTabLists.SelectedTabPage = this.xtraTabIntercomServers;
            this.xtraTabLists.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabIntercomServers,
            this.xtraTabStations});
            // 
            // xtraTabIntercomServers
            // 
            this.xtraTabIntercomServers.Controls.Add(this.gridControlISs);
            this.xtraTabIntercomServers.Name = "xtraTabIntercomServers";
            resources.ApplyResources(this.xtraTabIntercomServers, "xtraTabIntercomServers");
            // 
            // gridControlISs
            // 
            resources.ApplyResources(this.gridControlISs, "gridControlISs");
            this.gridControlISs.DataSource = this.dataSetCellSensingBindingSource;
            this.gridControlISs.MainView = this.gridViewISs;
            this.gridControlISs.Name = "gridControlISs";
            this.gridControlISs.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewISs});
            // 
            // dataSetCellSensingBindingSource
            // 
            this.dataSetCellSensingBindingSource.DataSource = this.dataSetCellSensing;
            this.dataSetCellSensingBindingSource.Position = 0;
            // 
            // dataSetCellSensing
            // 
            this.dataSetCellSensing.DataSetName = "DataSetCellSensing";
            this.dataSetCellSensing.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // gridViewISs
            // 
            this.gridViewISs.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColISState,
            this.gridColISISNr,
            this.gridColISName,
            this.gridColISVers});
            this.gridViewISs.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.gridViewISs.GridControl = this.gridControlISs;
            this.gridViewISs.Name = "gridViewISs";
            this.gridViewISs.OptionsBehavior.AutoExpandAllGroups = true;
            this.gridViewISs.OptionsBehavior.Editable = false;
            this.gridViewISs.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewISs.OptionsSelection.MultiSelect = true;
            this.gridViewISs.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.GridViewISs_SelectionChanged);
            this.gridViewISs.Click += new System.EventHandler(this.GridViewISs_Click);
            // 
            // gridColISState
            // 
            resources.ApplyResources(this.gridColISState, "gridColISState");
            this.gridColISState.FieldName = "StateText";
            this.gridColISState.Name = "gridColISState";
            // 
            // gridColISISNr
            // 
            resources.ApplyResources(this.gridColISISNr, "gridColISISNr");
            this.gridColISISNr.FieldName = "ISNr";
            this.gridColISISNr.Name = "gridColISISNr";
            // 
            // gridColISName
            // 
            resources.ApplyResources(this.gridColISName, "gridColISName");
            this.gridColISName.FieldName = "Name";
            this.gridColISName.Name = "gridColISName";
            // 
            // gridColISVers
            // 
            resources.ApplyResources(this.gridColISVers, "gridColISVers");
            this.gridColISVers.FieldName = "Version";
            this.gridColISVers.Name = "gridColISVers";
            // 
            // xtraTabStations
            // 
            this.xtraTabStations.Controls.Add(this.gridControlStations);
            this.xtraTabStations.Name = "xtraTabStations";
            resources.ApplyResources(this.xtraTabStations, "xtraTabStations");
            // 
            // gridControlStations
            // 
            resources.ApplyResources(this.gridControlStations, "gridControlStations");
            this.gridControlStations.DataSource = this.dataSetCellSensingBindingSource;
            this.gridControlStations.MainView = this.gridViewStations;
            this.gridControlStations.Name = "gridControlStations";
            this.gridControlStations.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckCalibMode});
            this.gridControlStations.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewStations});
            // 
            // gridViewStations
            // 
            this.gridViewStations.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColStationsISNr,
            this.gridColStationsState,
            this.gridColStationsCallNr,
            this.gridColStationsType,
            this.gridColStationsCalib,
            this.gridColStationsOnline,
            this.gridColStationsVersion,
            this.gridColStationsVersionEF,
            this.gridColStationsName});
            this.gridViewStations.GridControl = this.gridControlStations;
            this.gridViewStations.Name = "gridViewStations";
            this.gridViewStations.OptionsBehavior.AutoExpandAllGroups = true;
            this.gridViewStations.OptionsSelection.MultiSelect = true;
            this.gridViewStations.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.GridViewStations_RowCellStyle);
            this.gridViewStations.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.GridViewStations_SelectionChanged);
            this.gridViewStations.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.GridViewStations_ShowingEditor);
            this.gridViewStations.Click += new System.EventHandler(this.GridViewStations_Click);
            // 
            // gridColStationsISNr
            // 
            resources.ApplyResources(this.gridColStationsISNr, "gridColStationsISNr");
            this.gridColStationsISNr.FieldName = "ISNr";
            this.gridColStationsISNr.Name = "gridColStationsISNr";
            this.gridColStationsISNr.OptionsColumn.AllowEdit = false;
            // 
            // gridColStationsState
            // 
            resources.ApplyResources(this.gridColStationsState, "gridColStationsState");
            this.gridColStationsState.FieldName = "StateText";
            this.gridColStationsState.Name = "gridColStationsState";
            this.gridColStationsState.OptionsColumn.AllowEdit = false;
            this.gridColStationsState.OptionsColumn.ReadOnly = true;
            // 
            // gridColStationsCallNr
            // 
            resources.ApplyResources(this.gridColStationsCallNr, "gridColStationsCallNr");
            this.gridColStationsCallNr.FieldName = "CallNrText";
            this.gridColStationsCallNr.Name = "gridColStationsCallNr";
            this.gridColStationsCallNr.OptionsColumn.AllowEdit = false;
            this.gridColStationsCallNr.OptionsColumn.ReadOnly = true;
            // 
            // gridColStationsType
            // 
            resources.ApplyResources(this.gridColStationsType, "gridColStationsType");
            this.gridColStationsType.FieldName = "TypeText";
            this.gridColStationsType.Name = "gridColStationsType";
            this.gridColStationsType.OptionsColumn.AllowEdit = false;
            this.gridColStationsType.OptionsColumn.ReadOnly = true;
            // 
            // gridColStationsCalib
            // 
            resources.ApplyResources(this.gridColStationsCalib, "gridColStationsCalib");
            this.gridColStationsCalib.ColumnEdit = this.repositoryItemCheckCalibMode;
            this.gridColStationsCalib.FieldName = "Calibration";
            this.gridColStationsCalib.Name = "gridColStationsCalib";
            // 
            // repositoryItemCheckCalibMode
            // 
            resources.ApplyResources(this.repositoryItemCheckCalibMode, "repositoryItemCheckCalibMode");
            this.repositoryItemCheckCalibMode.Name = "repositoryItemCheckCalibMode";
            this.repositoryItemCheckCalibMode.CheckedChanged += new System.EventHandler(this.RepositoryItemCheckCalibMode_CheckedChanged);
            // 
            // gridColStationsOnline
            // 
            resources.ApplyResources(this.gridColStationsOnline, "gridColStationsOnline");
            this.gridColStationsOnline.FieldName = "OnlineText";
            this.gridColStationsOnline.Name = "gridColStationsOnline";
            this.gridColStationsOnline.OptionsColumn.AllowEdit = false;
            this.gridColStationsOnline.OptionsColumn.ReadOnly = true;
            // 
            // gridColStationsVersion
            // 
            resources.ApplyResources(this.gridColStationsVersion, "gridColStationsVersion");
            this.gridColStationsVersion.FieldName = "Version";
            this.gridColStationsVersion.Name = "gridColStationsVersion";
            this.gridColStationsVersion.OptionsColumn.AllowEdit = false;
            this.gridColStationsVersion.OptionsColumn.ReadOnly = true;
            // 
            // gridColStationsVersionEF
            // 
            resources.ApplyResources(this.gridColStationsVersionEF, "gridColStationsVersionEF");
            this.gridColStationsVersionEF.FieldName = "VersionEF";
            this.gridColStationsVersionEF.Name = "gridColStationsVersionEF";
            this.gridColStationsVersionEF.OptionsColumn.AllowEdit = false;
            this.gridColStationsVersionEF.OptionsColumn.ReadOnly = true;
            // 
            // gridColStationsName
            // 
            resources.ApplyResources(this.gridColStationsName, "gridColStationsName");
            this.gridColStationsName.FieldName = "Name";
            this.gridColStationsName.Name = "gridColStationsName";
            this.gridColStationsName.OptionsColumn.AllowEdit = false;
            this.gridColStationsName.OptionsColumn.ReadOnly = true;
            // 
            // lookAndFeel
            // 
            this.lookAndFeel.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnClose.Appearance.Font")));
            this.btnClose.Appearance.Options.UseFont = true;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            // 
            // progressFull
            // 
            resources.ApplyResources(this.progressFull, "progressFull");
            this.progressFull.Name = "progressFull";
            this.progressFull.Properties.ShowTitle = true;
            // 
            // groupNetwork
            // 
            resources.ApplyResources(this.groupNetwork, "groupNetwork");
            this.groupNetwork.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("groupNetwork.Appearance.Font")));
            this.groupNetwork.Appearance.Options.UseFont = true;
            this.groupNetwork.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("groupNetwork.AppearanceCaption.Font")));
            this.groupNetwork.AppearanceCaption.Options.UseFont = true;
            this.groupNetwork.Controls.Add(this.btnQueryState);
            this.groupNetwork.Controls.Add(this.checkShowNames);
            this.groupNetwork.Controls.Add(this.btnGetData);
            this.groupNetwork.Controls.Add(this.btnQueryNetwork);
            this.groupNetwork.Name = "groupNetwork";
            // 
            // btnQueryState
            // 
            resources.ApplyResources(this.btnQueryState, "btnQueryState");
            this.btnQueryState.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnQueryState.Appearance.Font")));
            this.btnQueryState.Appearance.Options.UseFont = true;
            this.btnQueryState.Name = "btnQueryState";
            this.btnQueryState.Click += new System.EventHandler(this.BtnQueryState_Click);
            // 
            // checkShowNames
            // 
            resources.ApplyResources(this.checkShowNames, "checkShowNames");
            this.checkShowNames.Name = "checkShowNames";
            this.checkShowNames.Properties.Caption = resources.GetString("checkShowNames.Properties.Caption");
            this.checkShowNames.CheckedChanged += new System.EventHandler(this.CheckShowNames_CheckedChanged);
            // 
            // btnGetData
            // 
            resources.ApplyResources(this.btnGetData, "btnGetData");
            this.btnGetData.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnGetData.Appearance.Font")));
            this.btnGetData.Appearance.Options.UseFont = true;
            this.btnGetData.Name = "btnGetData";
            this.btnGetData.Click += new System.EventHandler(this.BtnGetData_Click);
            // 
            // btnQueryNetwork
            // 
            resources.ApplyResources(this.btnQueryNetwork, "btnQueryNetwork");
            this.btnQueryNetwork.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnQueryNetwork.Appearance.Font")));
            this.btnQueryNetwork.Appearance.Options.UseFont = true;
            this.btnQueryNetwork.Name = "btnQueryNetwork";
            this.btnQueryNetwork.Click += new System.EventHandler(this.BtnQueryNetwork_Click);
            // 
            // checkOnlineMode
            // 
            resources.ApplyResources(this.checkOnlineMode, "checkOnlineMode");
            this.checkOnlineMode.Name = "checkOnlineMode";
            this.checkOnlineMode.Properties.Caption = resources.GetString("checkOnlineMode.Properties.Caption");
            this.checkOnlineMode.CheckedChanged += new System.EventHandler(this.CheckOnlineMode_CheckedChanged);
            // 
            // btnSendMode
            // 
            this.btnSendMode.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnSendMode.Appearance.Font")));
            this.btnSendMode.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.btnSendMode, "btnSendMode");
            this.btnSendMode.Name = "btnSendMode";
            this.btnSendMode.Click += new System.EventHandler(this.BtnSendMode_Click);
            // 
            // btnToggleMode
            // 
            this.btnToggleMode.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnToggleMode.Appearance.Font")));
            this.btnToggleMode.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.btnToggleMode, "btnToggleMode");
            this.btnToggleMode.Name = "btnToggleMode";
            this.btnToggleMode.Click += new System.EventHandler(this.BtnToggleMode_Click);
            // 
            // popupMenuDownloadSelect
            // 
            this.popupMenuDownloadSelect.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemSelectHigher),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemSelectSameOrHigher),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemSelectAll)});
            this.popupMenuDownloadSelect.Manager = this.barManager;
            this.popupMenuDownloadSelect.Name = "popupMenuDownloadSelect";
            // 
            // barButtonItemSelectHigher
            // 
            resources.ApplyResources(this.barButtonItemSelectHigher, "barButtonItemSelectHigher");
            this.barButtonItemSelectHigher.Id = 0;
            this.barButtonItemSelectHigher.Name = "barButtonItemSelectHigher";
            this.barButtonItemSelectHigher.Tag = 0;
            // 
            // barButtonItemSelectSameOrHigher
            // 
            resources.ApplyResources(this.barButtonItemSelectSameOrHigher, "barButtonItemSelectSameOrHigher");
            this.barButtonItemSelectSameOrHigher.Id = 1;
            this.barButtonItemSelectSameOrHigher.Name = "barButtonItemSelectSameOrHigher";
            this.barButtonItemSelectSameOrHigher.Tag = 1;
            // 
            // barButtonItemSelectAll
            // 
            resources.ApplyResources(this.barButtonItemSelectAll, "barButtonItemSelectAll");
            this.barButtonItemSelectAll.Id = 2;
            this.barButtonItemSelectAll.Name = "barButtonItemSelectAll";
            this.barButtonItemSelectAll.Tag = 2;
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItemSelectHigher,
            this.barButtonItemSelectSameOrHigher,
            this.barButtonItemSelectAll,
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
            // barButtonItemExportHtml
            // 
            resources.ApplyResources(this.barButtonItemExportHtml, "barButtonItemExportHtml");
            this.barButtonItemExportHtml.Id = 3;
            this.barButtonItemExportHtml.Name = "barButtonItemExportHtml";
            this.barButtonItemExportHtml.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemExportHtml_ItemClick);
            // 
            // barButtonItemExportXml
            // 
            resources.ApplyResources(this.barButtonItemExportXml, "barButtonItemExportXml");
            this.barButtonItemExportXml.Id = 4;
            this.barButtonItemExportXml.Name = "barButtonItemExportXml";
            this.barButtonItemExportXml.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemExportXml_ItemClick);
            // 
            // barButtonItemExportXls
            // 
            resources.ApplyResources(this.barButtonItemExportXls, "barButtonItemExportXls");
            this.barButtonItemExportXls.Id = 5;
            this.barButtonItemExportXls.Name = "barButtonItemExportXls";
            this.barButtonItemExportXls.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemExportXls_ItemClick);
            // 
            // barButtonItemExportTxt
            // 
            resources.ApplyResources(this.barButtonItemExportTxt, "barButtonItemExportTxt");
            this.barButtonItemExportTxt.Id = 6;
            this.barButtonItemExportTxt.Name = "barButtonItemExportTxt";
            this.barButtonItemExportTxt.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemExportTxt_ItemClick);
            // 
            // btnErrorInfo
            // 
            resources.ApplyResources(this.btnErrorInfo, "btnErrorInfo");
            this.btnErrorInfo.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnErrorInfo.Appearance.Font")));
            this.btnErrorInfo.Appearance.Options.UseFont = true;
            this.btnErrorInfo.Name = "btnErrorInfo";
            this.btnErrorInfo.Click += new System.EventHandler(this.BtnErrorInfo_Click);
            // 
            // groupDownload
            // 
            resources.ApplyResources(this.groupDownload, "groupDownload");
            this.groupDownload.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("groupDownload.AppearanceCaption.Font")));
            this.groupDownload.AppearanceCaption.Options.UseFont = true;
            this.groupDownload.Controls.Add(this.checkOnlineMode);
            this.groupDownload.Controls.Add(this.btnToggleMode);
            this.groupDownload.Controls.Add(this.btnSendMode);
            this.groupDownload.Name = "groupDownload";
            // 
            // dropDownButtonExport
            // 
            resources.ApplyResources(this.dropDownButtonExport, "dropDownButtonExport");
            this.dropDownButtonExport.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("dropDownButtonExport.Appearance.Font")));
            this.dropDownButtonExport.Appearance.Options.UseFont = true;
            this.dropDownButtonExport.Name = "dropDownButtonExport";
            this.dropDownButtonExport.Click += new System.EventHandler(this.DropDownButtonExport_Click);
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
            // lblCaption
            // 
            resources.ApplyResources(this.lblCaption, "lblCaption");
            this.lblCaption.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("lblCaption.Appearance.BackColor")));
            this.lblCaption.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption.Appearance.Font")));
            this.lblCaption.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblCaption.Appearance.ForeColor")));
            this.lblCaption.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblCaption.Name = "lblCaption";
            // 
            // XtraFormCellSensing
            // 
            this.CancelButton = this.btnClose;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.dropDownButtonExport);
            this.Controls.Add(this.groupDownload);
            this.Controls.Add(this.btnErrorInfo);
            this.Controls.Add(this.groupNetwork);
            this.Controls.Add(this.progressFull);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.xtraTabLists);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MinimizeBox = false;
            this.Name = "XtraFormCellSensing";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.XtraFormISFirmwareDL_FormClosing);
            this.Load += new System.EventHandler(this.XtraFormISFirmwareDL_Load);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabLists)).EndInit();
            this.xtraTabLists.ResumeLayout(false);
            this.xtraTabIntercomServers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlISs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetCellSensingBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetCellSensing)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewISs)).EndInit();
            this.xtraTabStations.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlStations)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewStations)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckCalibMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressFull.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupNetwork)).EndInit();
            this.groupNetwork.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkShowNames.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOnlineMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuDownloadSelect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupDownload)).EndInit();
            this.groupDownload.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuExport)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraTab.XtraTabControl xtraTabLists;
        private DevExpress.XtraTab.XtraTabPage xtraTabIntercomServers;
        private DevExpress.XtraTab.XtraTabPage xtraTabStations;
        private DevExpress.XtraGrid.GridControl gridControlISs;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewISs;
        private DevExpress.XtraGrid.Columns.GridColumn gridColISState;
        private DevExpress.XtraGrid.Columns.GridColumn gridColISISNr;
        private DevExpress.XtraGrid.Columns.GridColumn gridColISName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColISVers;
        private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
        private DevExpress.XtraEditors.SimpleButton btnClose;
        private DevExpress.XtraEditors.ProgressBarControl progressFull;
        private DevExpress.XtraGrid.GridControl gridControlStations;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewStations;
        private DevExpress.XtraGrid.Columns.GridColumn gridColStationsState;
        private DevExpress.XtraGrid.Columns.GridColumn gridColStationsISNr;
        private DevExpress.XtraGrid.Columns.GridColumn gridColStationsCallNr;
        private DevExpress.XtraGrid.Columns.GridColumn gridColStationsType;
        private DevExpress.XtraGrid.Columns.GridColumn gridColStationsName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColStationsVersion;
        private DevExpress.XtraGrid.Columns.GridColumn gridColStationsOnline;
        private DevExpress.XtraEditors.GroupControl groupNetwork;
        private DevExpress.XtraEditors.SimpleButton btnGetData;
        private DevExpress.XtraEditors.SimpleButton btnQueryNetwork;
        private DevExpress.XtraEditors.CheckEdit checkShowNames;
        private DevExpress.XtraEditors.SimpleButton btnToggleMode;
        private DevExpress.XtraEditors.SimpleButton btnErrorInfo;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.PopupMenu popupMenuDownloadSelect;
        private DevExpress.XtraBars.BarButtonItem barButtonItemSelectHigher;
        private DevExpress.XtraBars.BarButtonItem barButtonItemSelectSameOrHigher;
        private DevExpress.XtraBars.BarButtonItem barButtonItemSelectAll;
        private DevExpress.XtraEditors.SimpleButton btnSendMode;
        private DevExpress.XtraEditors.CheckEdit checkOnlineMode;
        private DevExpress.XtraEditors.GroupControl groupDownload;
        private DevExpress.XtraEditors.SimpleButton btnQueryState;
        private DevExpress.XtraGrid.Columns.GridColumn gridColStationsCalib;
        private DevExpress.XtraGrid.Columns.GridColumn gridColStationsVersionEF;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckCalibMode;
        private System.Windows.Forms.BindingSource dataSetCellSensingBindingSource;
        private DataSetCellSensing dataSetCellSensing;
        private DevExpress.XtraEditors.DropDownButton dropDownButtonExport;
        private DevExpress.XtraBars.PopupMenu popupMenuExport;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExportHtml;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExportXml;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExportXls;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExportTxt;
        private DevExpress.XtraEditors.LabelControl lblCaption;
    }
}
