namespace Lanbevel.Communication.FirmwareDownload
{
    partial class XtraFormISFirmwareDL
    {
#if DUPLICATE_MEMBERS // XtraFormISFirmwareDL.cs declares components and XtraFormISFirmwareDL.Selection.cs holds Dispose
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
#endif

        #region Code généré par le Concepteur Windows Form

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormISFirmwareDL));
            this.xtraTabLists = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabIntercomServers = new DevExpress.XtraTab.XtraTabPage();
            this.gridControlISs = new DevExpress.XtraGrid.GridControl();
            this.gridViewISs = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColISProgress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemGridProgressBar = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.gridColISState = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColISISNr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColISName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColISVers = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColISVersNew = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColISType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.xtraTabCards = new DevExpress.XtraTab.XtraTabPage();
            this.gridControlCards = new DevExpress.XtraGrid.GridControl();
            this.gridViewCards = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColCardsProgress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColCardsState = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColCardsISNr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColCardsAddress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColCardsType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColCardsOnline = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColCardsName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColCardsVersion = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColCardsVersionNew = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColCardsDownloadable = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColCardsISType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.xtraTabStations = new DevExpress.XtraTab.XtraTabPage();
            this.gridControlStations = new DevExpress.XtraGrid.GridControl();
            this.gridViewStations = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColStationsProgress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStationsState = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStationsISNr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStationsCallNr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStationsType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStationsSubStation = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStationsOnline = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStationsName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStationsVersion = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStationsVersionNew = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColStationsDownloadable = new DevExpress.XtraGrid.Columns.GridColumn();
            this.xtraTabSisMasters = new DevExpress.XtraTab.XtraTabPage();
            this.gridControlSisMasters = new DevExpress.XtraGrid.GridControl();
            this.gridViewSisMasters = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumnSisMasterProgress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemProgressBarSisMaster = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.gridColumnSisMasterState = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnSisMasterName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnSisMasterVersion = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnSisMasterVersionNew = new DevExpress.XtraGrid.Columns.GridColumn();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItemSelectHigher = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemSelectSameOrHigher = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemSelectAll = new DevExpress.XtraBars.BarButtonItem();
            this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.progressFull = new DevExpress.XtraEditors.ProgressBarControl();
            this.dataSetISFirmwareDL = new Lanbevel.Communication.FirmwareDownload.DataSetISFirmwareDL();
            this.checkIgnoreDiffPasswords = new DevExpress.XtraEditors.CheckEdit();
            this.checkShowDownloadableOnly = new DevExpress.XtraEditors.CheckEdit();
            this.checkShowNames = new DevExpress.XtraEditors.CheckEdit();
            this.btnGetData = new DevExpress.XtraEditors.SimpleButton();
            this.btnQueryNetwork = new DevExpress.XtraEditors.SimpleButton();
            this.btnDownload = new DevExpress.XtraEditors.SimpleButton();
            this.groupDownloadConfig = new DevExpress.XtraEditors.GroupControl();
            this.dropDownBtnDownloadSelect = new DevExpress.XtraEditors.DropDownButton();
            this.popupMenuDownloadSelect = new DevExpress.XtraBars.PopupMenu(this.components);
            this.lblDownloadFile = new DevExpress.XtraEditors.LabelControl();
            this.btnDownloadExclude = new DevExpress.XtraEditors.SimpleButton();
            this.btnDownloadApply = new DevExpress.XtraEditors.SimpleButton();
            this.btnDownloadBrowse = new DevExpress.XtraEditors.SimpleButton();
            this.cboDownloadFile = new DevExpress.XtraEditors.ComboBoxEdit();
            this.timerImmediateOfflineDL = new System.Windows.Forms.Timer(this.components);
            this.btnErrorInfo = new DevExpress.XtraEditors.SimpleButton();
            this.groupBoxRestart = new DevExpress.XtraEditors.GroupControl();
            this.checkManualRestart = new DevExpress.XtraEditors.CheckEdit();
            this.chkRestartGracefully = new DevExpress.XtraEditors.CheckEdit();
            this.lblMaxWaitTimeInSec = new DevExpress.XtraEditors.LabelControl();
            this.txtWaitTime = new DevExpress.XtraEditors.TextEdit();
            this.isOverviewControl = new Lanbevel.Communication.CommunicationCCT.ISOverviewControl();
            this.lblCaption = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabLists)).BeginInit();
            this.xtraTabLists.SuspendLayout();
            this.xtraTabIntercomServers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlISs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewISs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemGridProgressBar)).BeginInit();
            this.xtraTabCards.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlCards)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewCards)).BeginInit();
            this.xtraTabStations.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlStations)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewStations)).BeginInit();
            this.xtraTabSisMasters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlSisMasters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewSisMasters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBarSisMaster)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressFull.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetISFirmwareDL)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkIgnoreDiffPasswords.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkShowDownloadableOnly.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkShowNames.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupDownloadConfig)).BeginInit();
            this.groupDownloadConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuDownloadSelect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboDownloadFile.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxRestart)).BeginInit();
            this.groupBoxRestart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkManualRestart.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkRestartGracefully.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWaitTime.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // xtraTabLists
            // 
            resources.ApplyResources(this.xtraTabLists, "xtraTabLists");
            this.xtraTabLists.AppearancePage.Header.Font = ((System.Drawing.Font)(resources.GetObject("xtraTabLists.AppearancePage.Header.Font")));
            this.xtraTabLists.AppearancePage.Header.Options.UseFont = true;
            this.xtraTabLists.Name = "xtraTabLists";
            this.xtraTabLists.SelectedTabPage = this.xtraTabIntercomServers;
            this.xtraTabLists.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabIntercomServers,
            this.xtraTabCards,
            this.xtraTabStations,
            this.xtraTabSisMasters});
            this.xtraTabLists.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.xtraTabLists_SelectedPageChanged);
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
            this.gridControlISs.MainView = this.gridViewISs;
            this.gridControlISs.Name = "gridControlISs";
            this.gridControlISs.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemGridProgressBar});
            this.gridControlISs.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewISs});
            // 
            // gridViewISs
            // 
            this.gridViewISs.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColISProgress,
            this.gridColISState,
            this.gridColISISNr,
            this.gridColISName,
            this.gridColISVers,
            this.gridColISVersNew,
            this.gridColISType});
            this.gridViewISs.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.gridViewISs.GridControl = this.gridControlISs;
            this.gridViewISs.Name = "gridViewISs";
            this.gridViewISs.OptionsBehavior.AutoExpandAllGroups = true;
            this.gridViewISs.OptionsBehavior.Editable = false;
            this.gridViewISs.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewISs.OptionsSelection.MultiSelect = true;
            this.gridViewISs.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gridViewISs_SelectionChanged);
            this.gridViewISs.Click += new System.EventHandler(this.gridViewISs_Click);
            // 
            // gridColISProgress
            // 
            resources.ApplyResources(this.gridColISProgress, "gridColISProgress");
            this.gridColISProgress.ColumnEdit = this.repositoryItemGridProgressBar;
            this.gridColISProgress.FieldName = "Progress";
            this.gridColISProgress.Name = "gridColISProgress";
            // 
            // repositoryItemGridProgressBar
            // 
            this.repositoryItemGridProgressBar.Name = "repositoryItemGridProgressBar";
            this.repositoryItemGridProgressBar.ShowTitle = true;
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
            // gridColISVersNew
            // 
            resources.ApplyResources(this.gridColISVersNew, "gridColISVersNew");
            this.gridColISVersNew.FieldName = "VersionNew";
            this.gridColISVersNew.Name = "gridColISVersNew";
            // 
            // gridColISType
            // 
            resources.ApplyResources(this.gridColISType, "gridColISType");
            this.gridColISType.FieldName = "Type";
            this.gridColISType.Name = "gridColISType";
            // 
            // xtraTabCards
            // 
            this.xtraTabCards.Controls.Add(this.gridControlCards);
            this.xtraTabCards.Name = "xtraTabCards";
            resources.ApplyResources(this.xtraTabCards, "xtraTabCards");
            // 
            // gridControlCards
            // 
            resources.ApplyResources(this.gridControlCards, "gridControlCards");
            this.gridControlCards.MainView = this.gridViewCards;
            this.gridControlCards.Name = "gridControlCards";
            this.gridControlCards.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemGridProgressBar});
            this.gridControlCards.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewCards});
            // 
            // gridViewCards
            // 
            this.gridViewCards.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColCardsProgress,
            this.gridColCardsState,
            this.gridColCardsISNr,
            this.gridColCardsAddress,
            this.gridColCardsType,
            this.gridColCardsOnline,
            this.gridColCardsName,
            this.gridColCardsVersion,
            this.gridColCardsVersionNew,
            this.gridColCardsDownloadable,
            this.gridColCardsISType});
            this.gridViewCards.GridControl = this.gridControlCards;
            this.gridViewCards.Name = "gridViewCards";
            this.gridViewCards.OptionsBehavior.AutoExpandAllGroups = true;
            this.gridViewCards.OptionsBehavior.Editable = false;
            this.gridViewCards.OptionsSelection.MultiSelect = true;
            this.gridViewCards.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gridViewCards_SelectionChanged);
            this.gridViewCards.Click += new System.EventHandler(this.gridViewCards_Click);
            // 
            // gridColCardsProgress
            // 
            resources.ApplyResources(this.gridColCardsProgress, "gridColCardsProgress");
            this.gridColCardsProgress.ColumnEdit = this.repositoryItemGridProgressBar;
            this.gridColCardsProgress.FieldName = "Progress";
            this.gridColCardsProgress.Name = "gridColCardsProgress";
            // 
            // gridColCardsState
            // 
            resources.ApplyResources(this.gridColCardsState, "gridColCardsState");
            this.gridColCardsState.FieldName = "StateText";
            this.gridColCardsState.Name = "gridColCardsState";
            // 
            // gridColCardsISNr
            // 
            resources.ApplyResources(this.gridColCardsISNr, "gridColCardsISNr");
            this.gridColCardsISNr.FieldName = "ISNr";
            this.gridColCardsISNr.Name = "gridColCardsISNr";
            // 
            // gridColCardsAddress
            // 
            resources.ApplyResources(this.gridColCardsAddress, "gridColCardsAddress");
            this.gridColCardsAddress.FieldName = "AddressText";
            this.gridColCardsAddress.Name = "gridColCardsAddress";
            // 
            // gridColCardsType
            // 
            resources.ApplyResources(this.gridColCardsType, "gridColCardsType");
            this.gridColCardsType.FieldName = "TypeText";
            this.gridColCardsType.Name = "gridColCardsType";
            // 
            // gridColCardsOnline
            // 
            resources.ApplyResources(this.gridColCardsOnline, "gridColCardsOnline");
            this.gridColCardsOnline.FieldName = "OnlineText";
            this.gridColCardsOnline.Name = "gridColCardsOnline";
            // 
            // gridColCardsName
            // 
            resources.ApplyResources(this.gridColCardsName, "gridColCardsName");
            this.gridColCardsName.FieldName = "Name";
            this.gridColCardsName.Name = "gridColCardsName";
            // 
            // gridColCardsVersion
            // 
            resources.ApplyResources(this.gridColCardsVersion, "gridColCardsVersion");
            this.gridColCardsVersion.FieldName = "Version";
            this.gridColCardsVersion.Name = "gridColCardsVersion";
            // 
            // gridColCardsVersionNew
            // 
            resources.ApplyResources(this.gridColCardsVersionNew, "gridColCardsVersionNew");
            this.gridColCardsVersionNew.FieldName = "VersionNew";
            this.gridColCardsVersionNew.Name = "gridColCardsVersionNew";
            // 
            // gridColCardsDownloadable
            // 
            resources.ApplyResources(this.gridColCardsDownloadable, "gridColCardsDownloadable");
            this.gridColCardsDownloadable.FieldName = "Downloadable";
            this.gridColCardsDownloadable.Name = "gridColCardsDownloadable";
            // 
            // gridColCardsISType
            // 
            resources.ApplyResources(this.gridColCardsISType, "gridColCardsISType");
            this.gridColCardsISType.FieldName = "ISType";
            this.gridColCardsISType.Name = "gridColCardsISType";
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
            this.gridControlStations.MainView = this.gridViewStations;
            this.gridControlStations.Name = "gridControlStations";
            this.gridControlStations.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemGridProgressBar});
            this.gridControlStations.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewStations});
            // 
            // gridViewStations
            // 
            this.gridViewStations.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColStationsProgress,
            this.gridColStationsState,
            this.gridColStationsISNr,
            this.gridColStationsCallNr,
            this.gridColStationsType,
            this.gridColStationsSubStation,
            this.gridColStationsOnline,
            this.gridColStationsName,
            this.gridColStationsVersion,
            this.gridColStationsVersionNew,
            this.gridColStationsDownloadable});
            this.gridViewStations.GridControl = this.gridControlStations;
            this.gridViewStations.Name = "gridViewStations";
            this.gridViewStations.OptionsBehavior.AutoExpandAllGroups = true;
            this.gridViewStations.OptionsBehavior.Editable = false;
            this.gridViewStations.OptionsSelection.MultiSelect = true;
            this.gridViewStations.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gridViewStations_SelectionChanged);
            this.gridViewStations.Click += new System.EventHandler(this.gridViewStations_Click);
            // 
            // gridColStationsProgress
            // 
            resources.ApplyResources(this.gridColStationsProgress, "gridColStationsProgress");
            this.gridColStationsProgress.ColumnEdit = this.repositoryItemGridProgressBar;
            this.gridColStationsProgress.FieldName = "Progress";
            this.gridColStationsProgress.Name = "gridColStationsProgress";
            // 
            // gridColStationsState
            // 
            resources.ApplyResources(this.gridColStationsState, "gridColStationsState");
            this.gridColStationsState.FieldName = "StateText";
            this.gridColStationsState.Name = "gridColStationsState";
            // 
            // gridColStationsISNr
            // 
            resources.ApplyResources(this.gridColStationsISNr, "gridColStationsISNr");
            this.gridColStationsISNr.FieldName = "ISNr";
            this.gridColStationsISNr.Name = "gridColStationsISNr";
            // 
            // gridColStationsCallNr
            // 
            resources.ApplyResources(this.gridColStationsCallNr, "gridColStationsCallNr");
            this.gridColStationsCallNr.FieldName = "CallNrText";
            this.gridColStationsCallNr.Name = "gridColStationsCallNr";
            // 
            // gridColStationsType
            // 
            resources.ApplyResources(this.gridColStationsType, "gridColStationsType");
            this.gridColStationsType.FieldName = "TypeText";
            this.gridColStationsType.Name = "gridColStationsType";
            // 
            // gridColStationsSubStation
            // 
            resources.ApplyResources(this.gridColStationsSubStation, "gridColStationsSubStation");
            this.gridColStationsSubStation.FieldName = "SubStation";
            this.gridColStationsSubStation.Name = "gridColStationsSubStation";
            // 
            // gridColStationsOnline
            // 
            resources.ApplyResources(this.gridColStationsOnline, "gridColStationsOnline");
            this.gridColStationsOnline.FieldName = "OnlineText";
            this.gridColStationsOnline.Name = "gridColStationsOnline";
            // 
            // gridColStationsName
            // 
            resources.ApplyResources(this.gridColStationsName, "gridColStationsName");
            this.gridColStationsName.FieldName = "Name";
            this.gridColStationsName.Name = "gridColStationsName";
            // 
            // gridColStationsVersion
            // 
            resources.ApplyResources(this.gridColStationsVersion, "gridColStationsVersion");
            this.gridColStationsVersion.FieldName = "Version";
            this.gridColStationsVersion.Name = "gridColStationsVersion";
            // 
            // gridColStationsVersionNew
            // 
            resources.ApplyResources(this.gridColStationsVersionNew, "gridColStationsVersionNew");
            this.gridColStationsVersionNew.FieldName = "VersionNew";
            this.gridColStationsVersionNew.Name = "gridColStationsVersionNew";
            // 
            // gridColStationsDownloadable
            // 
            resources.ApplyResources(this.gridColStationsDownloadable, "gridColStationsDownloadable");
            this.gridColStationsDownloadable.FieldName = "Downloadable";
            this.gridColStationsDownloadable.Name = "gridColStationsDownloadable";
            // 
            // xtraTabSisMasters
            // 
            this.xtraTabSisMasters.Controls.Add(this.gridControlSisMasters);
            this.xtraTabSisMasters.Name = "xtraTabSisMasters";
            resources.ApplyResources(this.xtraTabSisMasters, "xtraTabSisMasters");
            // 
            // gridControlSisMasters
            // 
            resources.ApplyResources(this.gridControlSisMasters, "gridControlSisMasters");
            this.gridControlSisMasters.MainView = this.gridViewSisMasters;
            this.gridControlSisMasters.MenuManager = this.barManager;
            this.gridControlSisMasters.Name = "gridControlSisMasters";
            this.gridControlSisMasters.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemProgressBarSisMaster});
            this.gridControlSisMasters.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewSisMasters});
            // 
            // gridViewSisMasters
            // 
            this.gridViewSisMasters.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnSisMasterProgress,
            this.gridColumnSisMasterState,
            this.gridColumnSisMasterName,
            this.gridColumnSisMasterVersion,
            this.gridColumnSisMasterVersionNew});
            this.gridViewSisMasters.GridControl = this.gridControlSisMasters;
            this.gridViewSisMasters.Name = "gridViewSisMasters";
            this.gridViewSisMasters.OptionsBehavior.AutoExpandAllGroups = true;
            this.gridViewSisMasters.OptionsBehavior.Editable = false;
            this.gridViewSisMasters.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewSisMasters.OptionsSelection.MultiSelect = true;
            this.gridViewSisMasters.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gridViewSisMasters_SelectionChanged);
            this.gridViewSisMasters.Click += new System.EventHandler(this.gridViewSisMasters_Click);
            // 
            // gridColumnSisMasterProgress
            // 
            resources.ApplyResources(this.gridColumnSisMasterProgress, "gridColumnSisMasterProgress");
            this.gridColumnSisMasterProgress.ColumnEdit = this.repositoryItemProgressBarSisMaster;
            this.gridColumnSisMasterProgress.FieldName = "Progress";
            this.gridColumnSisMasterProgress.Name = "gridColumnSisMasterProgress";
            // 
            // repositoryItemProgressBarSisMaster
            // 
            this.repositoryItemProgressBarSisMaster.Name = "repositoryItemProgressBarSisMaster";
            this.repositoryItemProgressBarSisMaster.ShowTitle = true;
            // 
            // gridColumnSisMasterState
            // 
            resources.ApplyResources(this.gridColumnSisMasterState, "gridColumnSisMasterState");
            this.gridColumnSisMasterState.FieldName = "StateText";
            this.gridColumnSisMasterState.Name = "gridColumnSisMasterState";
            // 
            // gridColumnSisMasterName
            // 
            resources.ApplyResources(this.gridColumnSisMasterName, "gridColumnSisMasterName");
            this.gridColumnSisMasterName.FieldName = "Name";
            this.gridColumnSisMasterName.Name = "gridColumnSisMasterName";
            // 
            // gridColumnSisMasterVersion
            // 
            resources.ApplyResources(this.gridColumnSisMasterVersion, "gridColumnSisMasterVersion");
            this.gridColumnSisMasterVersion.FieldName = "Version";
            this.gridColumnSisMasterVersion.Name = "gridColumnSisMasterVersion";
            // 
            // gridColumnSisMasterVersionNew
            // 
            resources.ApplyResources(this.gridColumnSisMasterVersionNew, "gridColumnSisMasterVersionNew");
            this.gridColumnSisMasterVersionNew.FieldName = "VersionNew";
            this.gridColumnSisMasterVersionNew.Name = "gridColumnSisMasterVersionNew";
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
            this.barButtonItemSelectAll});
            this.barManager.MaxItemId = 3;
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
            // barButtonItemSelectHigher
            // 
            resources.ApplyResources(this.barButtonItemSelectHigher, "barButtonItemSelectHigher");
            this.barButtonItemSelectHigher.Id = 0;
            this.barButtonItemSelectHigher.Name = "barButtonItemSelectHigher";
            this.barButtonItemSelectHigher.Tag = 0;
            this.barButtonItemSelectHigher.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemSelectHigher_ItemClick);
            // 
            // barButtonItemSelectSameOrHigher
            // 
            resources.ApplyResources(this.barButtonItemSelectSameOrHigher, "barButtonItemSelectSameOrHigher");
            this.barButtonItemSelectSameOrHigher.Id = 1;
            this.barButtonItemSelectSameOrHigher.Name = "barButtonItemSelectSameOrHigher";
            this.barButtonItemSelectSameOrHigher.Tag = 1;
            this.barButtonItemSelectSameOrHigher.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemSelectSameOrHigher_ItemClick);
            // 
            // barButtonItemSelectAll
            // 
            resources.ApplyResources(this.barButtonItemSelectAll, "barButtonItemSelectAll");
            this.barButtonItemSelectAll.Id = 2;
            this.barButtonItemSelectAll.Name = "barButtonItemSelectAll";
            this.barButtonItemSelectAll.Tag = 2;
            this.barButtonItemSelectAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemSelectAll_ItemClick);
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
            // dataSetISFirmwareDL
            // 
            this.dataSetISFirmwareDL.DataSetName = "DataSetISFirmwareDL";
            this.dataSetISFirmwareDL.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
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
            // checkShowDownloadableOnly
            // 
            resources.ApplyResources(this.checkShowDownloadableOnly, "checkShowDownloadableOnly");
            this.checkShowDownloadableOnly.Name = "checkShowDownloadableOnly";
            this.checkShowDownloadableOnly.Properties.Appearance.Options.UseTextOptions = true;
            this.checkShowDownloadableOnly.Properties.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.checkShowDownloadableOnly.Properties.AppearanceDisabled.Options.UseTextOptions = true;
            this.checkShowDownloadableOnly.Properties.AppearanceDisabled.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.checkShowDownloadableOnly.Properties.AppearanceFocused.Options.UseTextOptions = true;
            this.checkShowDownloadableOnly.Properties.AppearanceFocused.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.checkShowDownloadableOnly.Properties.AutoHeight = ((bool)(resources.GetObject("checkShowDownloadableOnly.Properties.AutoHeight")));
            this.checkShowDownloadableOnly.Properties.Caption = resources.GetString("checkShowDownloadableOnly.Properties.Caption");
            this.checkShowDownloadableOnly.CheckedChanged += new System.EventHandler(this.checkShowDownloadableOnly_CheckedChanged);
            // 
            // checkShowNames
            // 
            resources.ApplyResources(this.checkShowNames, "checkShowNames");
            this.checkShowNames.Name = "checkShowNames";
            this.checkShowNames.Properties.Caption = resources.GetString("checkShowNames.Properties.Caption");
            this.checkShowNames.CheckedChanged += new System.EventHandler(this.checkShowNames_CheckedChanged);
            // 
            // btnGetData
            // 
            resources.ApplyResources(this.btnGetData, "btnGetData");
            this.btnGetData.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnGetData.Appearance.Font")));
            this.btnGetData.Appearance.Options.UseFont = true;
            this.btnGetData.Name = "btnGetData";
            this.btnGetData.Click += new System.EventHandler(this.btnGetData_Click);
            // 
            // btnQueryNetwork
            // 
            resources.ApplyResources(this.btnQueryNetwork, "btnQueryNetwork");
            this.btnQueryNetwork.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnQueryNetwork.Appearance.Font")));
            this.btnQueryNetwork.Appearance.Options.UseFont = true;
            this.btnQueryNetwork.Name = "btnQueryNetwork";
            this.btnQueryNetwork.Click += new System.EventHandler(this.btnQueryNetwork_Click);
            // 
            // btnDownload
            // 
            resources.ApplyResources(this.btnDownload, "btnDownload");
            this.btnDownload.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDownload.Appearance.Font")));
            this.btnDownload.Appearance.Options.UseFont = true;
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // groupDownloadConfig
            // 
            resources.ApplyResources(this.groupDownloadConfig, "groupDownloadConfig");
            this.groupDownloadConfig.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("groupDownloadConfig.AppearanceCaption.Font")));
            this.groupDownloadConfig.AppearanceCaption.Options.UseFont = true;
            this.groupDownloadConfig.Controls.Add(this.dropDownBtnDownloadSelect);
            this.groupDownloadConfig.Controls.Add(this.lblDownloadFile);
            this.groupDownloadConfig.Controls.Add(this.btnDownloadExclude);
            this.groupDownloadConfig.Controls.Add(this.btnDownloadApply);
            this.groupDownloadConfig.Controls.Add(this.btnDownloadBrowse);
            this.groupDownloadConfig.Controls.Add(this.cboDownloadFile);
            this.groupDownloadConfig.Name = "groupDownloadConfig";
            // 
            // dropDownBtnDownloadSelect
            // 
            resources.ApplyResources(this.dropDownBtnDownloadSelect, "dropDownBtnDownloadSelect");
            this.dropDownBtnDownloadSelect.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("dropDownBtnDownloadSelect.Appearance.Font")));
            this.dropDownBtnDownloadSelect.Appearance.Options.UseFont = true;
            this.dropDownBtnDownloadSelect.DropDownControl = this.popupMenuDownloadSelect;
            this.dropDownBtnDownloadSelect.Name = "dropDownBtnDownloadSelect";
            this.dropDownBtnDownloadSelect.Click += new System.EventHandler(this.dropDownBtnDownloadSelect_Click);
            // 
            // popupMenuDownloadSelect
            // 
            this.popupMenuDownloadSelect.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemSelectHigher),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemSelectSameOrHigher),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemSelectAll)});
            this.popupMenuDownloadSelect.Manager = this.barManager;
            this.popupMenuDownloadSelect.Name = "popupMenuDownloadSelect";
            this.popupMenuDownloadSelect.BeforePopup += new System.ComponentModel.CancelEventHandler(this.popupMenuDownloadSelect_BeforePopup);
            // 
            // lblDownloadFile
            // 
            resources.ApplyResources(this.lblDownloadFile, "lblDownloadFile");
            this.lblDownloadFile.Name = "lblDownloadFile";
            // 
            // btnDownloadExclude
            // 
            resources.ApplyResources(this.btnDownloadExclude, "btnDownloadExclude");
            this.btnDownloadExclude.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDownloadExclude.Appearance.Font")));
            this.btnDownloadExclude.Appearance.Options.UseFont = true;
            this.btnDownloadExclude.Name = "btnDownloadExclude";
            this.btnDownloadExclude.Click += new System.EventHandler(this.btnDownloadExclude_Click);
            // 
            // btnDownloadApply
            // 
            resources.ApplyResources(this.btnDownloadApply, "btnDownloadApply");
            this.btnDownloadApply.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDownloadApply.Appearance.Font")));
            this.btnDownloadApply.Appearance.Options.UseFont = true;
            this.btnDownloadApply.Name = "btnDownloadApply";
            this.btnDownloadApply.Click += new System.EventHandler(this.btnDownloadApply_Click);
            // 
            // btnDownloadBrowse
            // 
            resources.ApplyResources(this.btnDownloadBrowse, "btnDownloadBrowse");
            this.btnDownloadBrowse.Name = "btnDownloadBrowse";
            this.btnDownloadBrowse.Click += new System.EventHandler(this.btnDownloadBrowse_Click);
            // 
            // cboDownloadFile
            // 
            resources.ApplyResources(this.cboDownloadFile, "cboDownloadFile");
            this.cboDownloadFile.Name = "cboDownloadFile";
            this.cboDownloadFile.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cboDownloadFile.Properties.Buttons"))))});
            this.cboDownloadFile.Properties.DropDownRows = 8;
            this.cboDownloadFile.Properties.Sorted = true;
            this.cboDownloadFile.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cboDownloadFile.SelectedIndexChanged += new System.EventHandler(this.cboDownloadFile_SelectedIndexChanged);
            // 
            // timerImmediateOfflineDL
            // 
            this.timerImmediateOfflineDL.Interval = 200;
            this.timerImmediateOfflineDL.Tick += new System.EventHandler(this.timerImmediateOfflineDL_Tick);
            // 
            // btnErrorInfo
            // 
            resources.ApplyResources(this.btnErrorInfo, "btnErrorInfo");
            this.btnErrorInfo.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnErrorInfo.Appearance.Font")));
            this.btnErrorInfo.Appearance.Options.UseFont = true;
            this.btnErrorInfo.Name = "btnErrorInfo";
            this.btnErrorInfo.Click += new System.EventHandler(this.btnErrorInfo_Click);
            // 
            // groupBoxRestart
            // 
            resources.ApplyResources(this.groupBoxRestart, "groupBoxRestart");
            this.groupBoxRestart.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("groupBoxRestart.AppearanceCaption.Font")));
            this.groupBoxRestart.AppearanceCaption.Options.UseFont = true;
            this.groupBoxRestart.Controls.Add(this.checkManualRestart);
            this.groupBoxRestart.Controls.Add(this.chkRestartGracefully);
            this.groupBoxRestart.Controls.Add(this.lblMaxWaitTimeInSec);
            this.groupBoxRestart.Controls.Add(this.txtWaitTime);
            this.groupBoxRestart.Name = "groupBoxRestart";
            // 
            // checkManualRestart
            // 
            resources.ApplyResources(this.checkManualRestart, "checkManualRestart");
            this.checkManualRestart.Name = "checkManualRestart";
            this.checkManualRestart.Properties.Caption = resources.GetString("checkManualRestart.Properties.Caption");
            // 
            // chkRestartGracefully
            // 
            resources.ApplyResources(this.chkRestartGracefully, "chkRestartGracefully");
            this.chkRestartGracefully.Name = "chkRestartGracefully";
            this.chkRestartGracefully.Properties.Caption = resources.GetString("chkRestartGracefully.Properties.Caption");
            this.chkRestartGracefully.CheckedChanged += new System.EventHandler(this.chkRestartGracefully_CheckedChanged);
            // 
            // lblMaxWaitTimeInSec
            // 
            resources.ApplyResources(this.lblMaxWaitTimeInSec, "lblMaxWaitTimeInSec");
            this.lblMaxWaitTimeInSec.Name = "lblMaxWaitTimeInSec";
            // 
            // txtWaitTime
            // 
            resources.ApplyResources(this.txtWaitTime, "txtWaitTime");
            this.txtWaitTime.Name = "txtWaitTime";
            this.txtWaitTime.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.txtWaitTime.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.txtWaitTime.Properties.MaxLength = 4;
            // 
            // isOverviewControl
            // 
            resources.ApplyResources(this.isOverviewControl, "isOverviewControl");
            this.isOverviewControl.ISOnly = false;
            this.isOverviewControl.Name = "isOverviewControl";
            this.isOverviewControl.ShowOfflineColumn = true;
            this.isOverviewControl.ShowPreparedColumn = true;
            this.isOverviewControl.ShowSelectedColumn = true;
            this.isOverviewControl.WorkColumnCaption = Lanbevel.Communication.CommunicationCCT.WorkColumnCaption.Progress;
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
            // XtraFormISFirmwareDL
            // 
            this.CancelButton = this.btnClose;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.checkIgnoreDiffPasswords);
            this.Controls.Add(this.checkShowDownloadableOnly);
            this.Controls.Add(this.checkShowNames);
            this.Controls.Add(this.isOverviewControl);
            this.Controls.Add(this.btnGetData);
            this.Controls.Add(this.groupBoxRestart);
            this.Controls.Add(this.btnQueryNetwork);
            this.Controls.Add(this.btnErrorInfo);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.groupDownloadConfig);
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
            this.Name = "XtraFormISFirmwareDL";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.XtraFormISFirmwareDL_FormClosing);
            this.Load += new System.EventHandler(this.XtraFormISFirmwareDL_Load);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabLists)).EndInit();
            this.xtraTabLists.ResumeLayout(false);
            this.xtraTabIntercomServers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlISs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewISs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemGridProgressBar)).EndInit();
            this.xtraTabCards.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlCards)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewCards)).EndInit();
            this.xtraTabStations.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlStations)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewStations)).EndInit();
            this.xtraTabSisMasters.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlSisMasters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewSisMasters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBarSisMaster)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressFull.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetISFirmwareDL)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkIgnoreDiffPasswords.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkShowDownloadableOnly.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkShowNames.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupDownloadConfig)).EndInit();
            this.groupDownloadConfig.ResumeLayout(false);
            this.groupDownloadConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuDownloadSelect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboDownloadFile.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxRestart)).EndInit();
            this.groupBoxRestart.ResumeLayout(false);
            this.groupBoxRestart.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkManualRestart.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkRestartGracefully.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWaitTime.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
