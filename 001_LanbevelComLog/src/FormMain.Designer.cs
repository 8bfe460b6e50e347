namespace Lanbevel.ComLog
{
    public partial class FormMain : DevExpress.XtraEditors.XtraForm
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barToolbar = new DevExpress.XtraBars.Bar();
            this.barSubItem1 = new DevExpress.XtraBars.BarSubItem();
            this.barBIAddNewTab = new DevExpress.XtraBars.BarButtonItem();
            this.barBILoadData = new DevExpress.XtraBars.BarButtonItem();
            this.barBISaveData = new DevExpress.XtraBars.BarButtonItem();
            this.barBISaveAll = new DevExpress.XtraBars.BarButtonItem();
            this.barBICloseAll = new DevExpress.XtraBars.BarButtonItem();
            this.barBIPrintData = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenuPrint = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barButtonItemPrintSelectedRows = new DevExpress.XtraBars.BarButtonItem();
            this.barBIExportData = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenuExport = new DevExpress.XtraBars.PopupMenu(this.components);
            this.popupMenuHtml = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenuExcelViaHtml = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenuExportExcel = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenuText = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenuPdf = new DevExpress.XtraBars.BarButtonItem();
            this.barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
            this.barBIClearData = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem19 = new DevExpress.XtraBars.BarButtonItem();
            this.barSubItem4 = new DevExpress.XtraBars.BarSubItem();
            this.barButtonItem10 = new DevExpress.XtraBars.BarButtonItem();
            this.barCILogToFile = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonItemShowHistory = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemShowScripts = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemShowDetails = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemPreferences = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemOpenLogsFolder = new DevExpress.XtraBars.BarButtonItem();
            this.barMdiChildrenListItem1 = new DevExpress.XtraBars.BarMdiChildrenListItem();
            this.barSubItem3 = new DevExpress.XtraBars.BarSubItem();
            this.barButtonItemHelpAbout = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemHelpFixBCOD = new DevExpress.XtraBars.BarButtonItem();
            this.barSubItemMenuTest = new DevExpress.XtraBars.BarSubItem();
            this.barButtonItem20 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem21 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem22 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            this.barSubItemCI = new DevExpress.XtraBars.BarSubItem();
            this.barButtonItem4 = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItemDisableChallengeResponse = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonItemHideCIMenu = new DevExpress.XtraBars.BarButtonItem();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barStaticItemStatusInfo = new DevExpress.XtraBars.BarStaticItem();
            this.barStaticItemConnectionInfo = new DevExpress.XtraBars.BarStaticItem();
            this.barCheckItemCloseWhenIdle = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItemTCPAutoReconnect = new DevExpress.XtraBars.BarCheckItem();
            this.barStaticItemPacketInfo = new DevExpress.XtraBars.BarStaticItem();
            this.barStaticItem2 = new DevExpress.XtraBars.BarStaticItem();
            this.barMenu = new DevExpress.XtraBars.Bar();
            this.barBISaveAllToolBar = new DevExpress.XtraBars.BarButtonItem();
            this.barBICloseAllToolBar = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItemSuspendDataIO = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckShowDate = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItem2 = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonItemErrorLog = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem6 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem9 = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItem1 = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonItem11 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem14 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem15 = new DevExpress.XtraBars.BarButtonItem();
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barButtonItemScriptsOpenFolder = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemScriptsOpenScriptWindow = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemScriptsEditScript = new DevExpress.XtraBars.BarButtonItem();
            this.standaloneBarDockControl1 = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.barButtonItem29 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem27 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem28 = new DevExpress.XtraBars.BarButtonItem();
            this.standaloneBarDockControl2 = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.bar4 = new DevExpress.XtraBars.Bar();
            this.barButtonItemRawDataClear = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemRawDataCopy = new DevExpress.XtraBars.BarButtonItem();
            this.standaloneBarDockControl3 = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.dockManager = new DevExpress.XtraBars.Docking.DockManager(this.components);
            this.hideContainerBottom = new DevExpress.XtraBars.Docking.AutoHideContainer();
            this.dockPanelHelp = new DevExpress.XtraBars.Docking.DockPanel();
            this.controlContainer4 = new DevExpress.XtraBars.Docking.ControlContainer();
            this.dockPanelDetails = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel1_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.memoEditDetails = new DevExpress.XtraEditors.MemoEdit();
            this.dockPanelSend = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel2_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.comboBoxEditSend = new DevExpress.XtraEditors.ComboBoxEdit();
            this.imageListDockManager = new System.Windows.Forms.ImageList(this.components);
            this.panelContainer1 = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanelScripting = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel3_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.gridControlScripts = new DevExpress.XtraGrid.GridControl();
            this.gridViewScripts = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colScriptButtonPlay = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colScriptButtonStop = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemButtonEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.gridColumn8 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.memoEdit1 = new DevExpress.XtraEditors.MemoEdit();
            this.dockPanelHistory = new DevExpress.XtraBars.Docking.DockPanel();
            this.controlContainer3 = new DevExpress.XtraBars.Docking.ControlContainer();
            this.listBoxHistory = new DevExpress.XtraEditors.ListBoxControl();
            this.dockPanelRawData = new DevExpress.XtraBars.Docking.DockPanel();
            this.controlContainer1 = new DevExpress.XtraBars.Docking.ControlContainer();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.richTextBoxRawData = new System.Windows.Forms.RichTextBox();
            this.dockPanelScriptWindow = new Lanbevel.ComLog.ScriptDockPanel();
            this.controlContainer2 = new DevExpress.XtraBars.Docking.ControlContainer();
            this.richTextBoxScriptWindow = new System.Windows.Forms.RichTextBox();
            this.lineNumbers_For_RichTextBox1 = new LineNumbers.LineNumbers_For_RichTextBox();
            this.barButtonItem8 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem12 = new DevExpress.XtraBars.BarButtonItem();
            this.barSubItem2 = new DevExpress.XtraBars.BarSubItem();
            this.barButtonItem16 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem17 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem18 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem26 = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItem3 = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonItem24 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem25 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem30 = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItem6 = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonItemHelpHelp = new DevExpress.XtraBars.BarButtonItem();
            this.barSubItem5 = new DevExpress.XtraBars.BarSubItem();
            this.barButtonItemEditInterface = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem5 = new DevExpress.XtraBars.BarButtonItem();
            this.repositoryItemCheckEditCloseOnIdle = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.buttonSend = new DevExpress.XtraEditors.SimpleButton();
            this.xtraTabbedMdiManager = new DevExpress.XtraTabbedMdi.XtraTabbedMdiManager(this.components);
            this.contextMenuTabs = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeAllButThisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageListStatusInfo = new System.Windows.Forms.ImageList(this.components);
            this.imageListConnectionInfo = new System.Windows.Forms.ImageList(this.components);
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.barCheckItem4 = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItem5 = new DevExpress.XtraBars.BarCheckItem();
            this.timerUpdate = new System.Windows.Forms.Timer(this.components);
            this.imageListCloseWhenIdle = new System.Windows.Forms.ImageList(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.icxEditor = new Lanbevel.IcxEditor.UI.Editor();
            this.barButtonItem23 = new DevExpress.XtraBars.BarButtonItem();
            this.imageListButtonCapture = new System.Windows.Forms.ImageList(this.components);
            this.timerFlashPause = new System.Windows.Forms.Timer(this.components);
            this.defaultLookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuPrint)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuExport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager)).BeginInit();
            this.hideContainerBottom.SuspendLayout();
            this.dockPanelHelp.SuspendLayout();
            this.dockPanelDetails.SuspendLayout();
            this.dockPanel1_Container.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditDetails.Properties)).BeginInit();
            this.dockPanelSend.SuspendLayout();
            this.dockPanel2_Container.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditSend.Properties)).BeginInit();
            this.panelContainer1.SuspendLayout();
            this.dockPanelScripting.SuspendLayout();
            this.dockPanel3_Container.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlScripts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewScripts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit1.Properties)).BeginInit();
            this.dockPanelHistory.SuspendLayout();
            this.controlContainer3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.listBoxHistory)).BeginInit();
            this.dockPanelRawData.SuspendLayout();
            this.controlContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.dockPanelScriptWindow.SuspendLayout();
            this.controlContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEditCloseOnIdle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabbedMdiManager)).BeginInit();
            this.contextMenuTabs.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.barToolbar,
            this.bar3,
            this.barMenu,
            this.bar1,
            this.bar2,
            this.bar4});
            this.barManager.Controller = this.barAndDockingController;
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.DockControls.Add(this.standaloneBarDockControl1);
            this.barManager.DockControls.Add(this.standaloneBarDockControl2);
            this.barManager.DockControls.Add(this.standaloneBarDockControl3);
            this.barManager.DockManager = this.dockManager;
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barBILoadData,
            this.barBISaveData,
            this.barBIPrintData,
            this.barBIExportData,
            this.barBIClearData,
            this.barButtonItem6,
            this.barButtonItem8,
            this.barButtonItem9,
            this.barButtonItem10,
            this.barButtonItem11,
            this.barButtonItem12,
            this.barCheckItem1,
            this.barCheckItem2,
            this.barBIAddNewTab,
            this.barStaticItemStatusInfo,
            this.barStaticItemConnectionInfo,
            this.barStaticItemPacketInfo,
            this.barButtonItem14,
            this.barButtonItem15,
            this.barSubItem1,
            this.barSubItem2,
            this.barMdiChildrenListItem1,
            this.barButtonItem16,
            this.barButtonItem17,
            this.barButtonItem18,
            this.barButtonItem19,
            this.barSubItemMenuTest,
            this.barButtonItem20,
            this.barButtonItem21,
            this.barButtonItem22,
            this.barSubItem4,
            this.barButtonItemScriptsOpenFolder,
            this.barButtonItemScriptsOpenScriptWindow,
            this.barButtonItem26,
            this.barButtonItem27,
            this.barButtonItem28,
            this.barButtonItem29,
            this.barButtonItemRawDataClear,
            this.barButtonItemRawDataCopy,
            this.barCheckItem3,
            this.barButtonItemScriptsEditScript,
            this.barButtonItem24,
            this.barButtonItem25,
            this.barButtonItem30,
            this.popupMenuExportExcel,
            this.popupMenuText,
            this.popupMenuPdf,
            this.popupMenuHtml,
            this.barStaticItem1,
            this.popupMenuExcelViaHtml,
            this.barCILogToFile,
            this.barCheckItemCloseWhenIdle,
            this.barStaticItem2,
            this.barButtonItem1,
            this.barButtonItem2,
            this.barButtonItem3,
            this.barButtonItemPreferences,
            this.barButtonItemShowHistory,
            this.barButtonItemShowDetails,
            this.barCheckItem6,
            this.barButtonItemShowScripts,
            this.barButtonItem4,
            this.barSubItem3,
            this.barButtonItemHelpFixBCOD,
            this.barButtonItemHelpHelp,
            this.barButtonItemHelpAbout,
            this.barSubItem5,
            this.barButtonItemPrintSelectedRows,
            this.barButtonItemOpenLogsFolder,
            this.barCheckItemSuspendDataIO,
            this.barButtonItemEditInterface,
            this.barSubItemCI,
            this.barButtonItemHideCIMenu,
            this.barButtonItemErrorLog,
            this.barCheckShowDate,
            this.barCheckItemDisableChallengeResponse,
            this.barCheckItemTCPAutoReconnect,
            this.barButtonItem5,
            this.barBISaveAll,
            this.barBISaveAllToolBar,
            this.barBICloseAll,
            this.barBICloseAllToolBar});
            this.barManager.MainMenu = this.barToolbar;
            this.barManager.MaxItemId = 95;
            this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEditCloseOnIdle});
            this.barManager.StatusBar = this.bar3;
            // 
            // barToolbar
            // 
            this.barToolbar.BarName = "Main menu";
            this.barToolbar.DockCol = 0;
            this.barToolbar.DockRow = 0;
            this.barToolbar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.barToolbar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem4),
            new DevExpress.XtraBars.LinkPersistInfo(this.barMdiChildrenListItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem3),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItemMenuTest),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItemCI)});
            this.barToolbar.OptionsBar.AllowQuickCustomization = false;
            this.barToolbar.OptionsBar.DisableClose = true;
            this.barToolbar.OptionsBar.DisableCustomization = true;
            this.barToolbar.OptionsBar.DrawDragBorder = false;
            this.barToolbar.OptionsBar.MultiLine = true;
            this.barToolbar.OptionsBar.UseWholeRow = true;
            this.barToolbar.Text = "Main Menu";
            // 
            // barSubItem1
            // 
            this.barSubItem1.Caption = "&File";
            this.barSubItem1.Id = 22;
            this.barSubItem1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barBIAddNewTab),
            new DevExpress.XtraBars.LinkPersistInfo(this.barBILoadData),
            new DevExpress.XtraBars.LinkPersistInfo(this.barBISaveData),
            new DevExpress.XtraBars.LinkPersistInfo(this.barBISaveAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.barBICloseAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.barBIPrintData),
            new DevExpress.XtraBars.LinkPersistInfo(this.barBIExportData),
            new DevExpress.XtraBars.LinkPersistInfo(this.barBIClearData),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem19, true)});
            this.barSubItem1.Name = "barSubItem1";
            // 
            // barBIAddNewTab
            // 
            this.barBIAddNewTab.Caption = "Add new tab";
            this.barBIAddNewTab.Glyph = ((System.Drawing.Image)(resources.GetObject("barBIAddNewTab.Glyph")));
            this.barBIAddNewTab.Hint = "New tab";
            this.barBIAddNewTab.Id = 14;
            this.barBIAddNewTab.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.N | System.Windows.Forms.Keys.Control));
            this.barBIAddNewTab.Name = "barBIAddNewTab";
            this.barBIAddNewTab.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem13_ItemClick);
            // 
            // barBILoadData
            // 
            this.barBILoadData.Caption = "Open data";
            this.barBILoadData.Glyph = ((System.Drawing.Image)(resources.GetObject("barBILoadData.Glyph")));
            this.barBILoadData.Hint = "Open log";
            this.barBILoadData.Id = 0;
            this.barBILoadData.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.O | System.Windows.Forms.Keys.Control));
            this.barBILoadData.Name = "barBILoadData";
            this.barBILoadData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barBILoadData_ItemClick);
            // 
            // barBISaveData
            // 
            this.barBISaveData.Caption = "Save data";
            this.barBISaveData.Glyph = ((System.Drawing.Image)(resources.GetObject("barBISaveData.Glyph")));
            this.barBISaveData.Hint = "Save log";
            this.barBISaveData.Id = 1;
            this.barBISaveData.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control));
            this.barBISaveData.Name = "barBISaveData";
            this.barBISaveData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barBISaveData_ItemClick);
            // 
            // barBISaveAll
            // 
            this.barBISaveAll.Caption = "Save all";
            this.barBISaveAll.Glyph = ((System.Drawing.Image)(resources.GetObject("barBISaveAll.Glyph")));
            this.barBISaveAll.Id = 91;
            this.barBISaveAll.Name = "barBISaveAll";
            this.barBISaveAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnSaveAllMenuItemClick);
            // 
            // barBICloseAll
            // 
            this.barBICloseAll.Caption = "Close all";
            this.barBICloseAll.Glyph = ((System.Drawing.Image)(resources.GetObject("barBICloseAll.Glyph")));
            this.barBICloseAll.Id = 93;
            this.barBICloseAll.Name = "barBICloseAll";
            this.barBICloseAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnCloseAllMenuItemClick);
            // 
            // barBIPrintData
            // 
            this.barBIPrintData.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.barBIPrintData.Caption = "Print data";
            this.barBIPrintData.DropDownControl = this.popupMenuPrint;
            this.barBIPrintData.Glyph = ((System.Drawing.Image)(resources.GetObject("barBIPrintData.Glyph")));
            this.barBIPrintData.Hint = "Sends the data to the default browser from where it can be printed...";
            this.barBIPrintData.Id = 2;
            this.barBIPrintData.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.P | System.Windows.Forms.Keys.Control));
            this.barBIPrintData.Name = "barBIPrintData";
            this.barBIPrintData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonPrint_ItemClick);
            // 
            // popupMenuPrint
            // 
            this.popupMenuPrint.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemPrintSelectedRows)});
            this.popupMenuPrint.Manager = this.barManager;
            this.popupMenuPrint.Name = "popupMenuPrint";
            // 
            // barButtonItemPrintSelectedRows
            // 
            this.barButtonItemPrintSelectedRows.Caption = "Print selected rows only";
            this.barButtonItemPrintSelectedRows.Id = 79;
            this.barButtonItemPrintSelectedRows.Name = "barButtonItemPrintSelectedRows";
            this.barButtonItemPrintSelectedRows.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemPrintSelectedRows_ItemClick);
            // 
            // barBIExportData
            // 
            this.barBIExportData.ActAsDropDown = true;
            this.barBIExportData.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.barBIExportData.Caption = "Export data";
            this.barBIExportData.DropDownControl = this.popupMenuExport;
            this.barBIExportData.Glyph = ((System.Drawing.Image)(resources.GetObject("barBIExportData.Glyph")));
            this.barBIExportData.Hint = "Export log";
            this.barBIExportData.Id = 3;
            this.barBIExportData.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.E | System.Windows.Forms.Keys.Control));
            this.barBIExportData.Name = "barBIExportData";
            this.barBIExportData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem4_ItemClick);
            // 
            // popupMenuExport
            // 
            this.popupMenuExport.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.popupMenuHtml),
            new DevExpress.XtraBars.LinkPersistInfo(this.popupMenuExcelViaHtml),
            new DevExpress.XtraBars.LinkPersistInfo(this.popupMenuExportExcel, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.popupMenuText),
            new DevExpress.XtraBars.LinkPersistInfo(this.popupMenuPdf),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItem1, true)});
            this.popupMenuExport.Manager = this.barManager;
            this.popupMenuExport.Name = "popupMenuExport";
            // 
            // popupMenuHtml
            // 
            this.popupMenuHtml.Caption = "HTML";
            this.popupMenuHtml.Id = 56;
            this.popupMenuHtml.Name = "popupMenuHtml";
            this.popupMenuHtml.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.popupMenuHtml_ItemClick);
            // 
            // popupMenuExcelViaHtml
            // 
            this.popupMenuExcelViaHtml.Caption = "Excel (via HTML)";
            this.popupMenuExcelViaHtml.Id = 58;
            this.popupMenuExcelViaHtml.Name = "popupMenuExcelViaHtml";
            this.popupMenuExcelViaHtml.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.popupMenuExcelViaHtml_ItemClick);
            // 
            // popupMenuExportExcel
            // 
            this.popupMenuExportExcel.Caption = "Excel*";
            this.popupMenuExportExcel.Id = 53;
            this.popupMenuExportExcel.Name = "popupMenuExportExcel";
            this.popupMenuExportExcel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.popupMenuExportExcel_ItemClick);
            // 
            // popupMenuText
            // 
            this.popupMenuText.Caption = "Text*";
            this.popupMenuText.Id = 54;
            this.popupMenuText.Name = "popupMenuText";
            this.popupMenuText.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.popupMenuText_ItemClick);
            // 
            // popupMenuPdf
            // 
            this.popupMenuPdf.Caption = "PDF*";
            this.popupMenuPdf.Id = 55;
            this.popupMenuPdf.Name = "popupMenuPdf";
            this.popupMenuPdf.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.popupMenuPdf_ItemClick);
            // 
            // barStaticItem1
            // 
            this.barStaticItem1.Caption = "*) Info: no custom coloring!";
            this.barStaticItem1.Enabled = false;
            this.barStaticItem1.Id = 57;
            this.barStaticItem1.Name = "barStaticItem1";
            this.barStaticItem1.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // barBIClearData
            // 
            this.barBIClearData.Caption = "Clear data";
            this.barBIClearData.Glyph = ((System.Drawing.Image)(resources.GetObject("barBIClearData.Glyph")));
            this.barBIClearData.Hint = "Clear log";
            this.barBIClearData.Id = 4;
            this.barBIClearData.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Alt));
            this.barBIClearData.Name = "barBIClearData";
            this.barBIClearData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barBIClearData_ItemClick);
            // 
            // barButtonItem19
            // 
            this.barButtonItem19.Caption = "E&xit";
            this.barButtonItem19.Id = 29;
            this.barButtonItem19.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt));
            this.barButtonItem19.Name = "barButtonItem19";
            this.barButtonItem19.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem19_ItemClick);
            // 
            // barSubItem4
            // 
            this.barSubItem4.Caption = "&View";
            this.barSubItem4.Id = 34;
            this.barSubItem4.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem10),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCILogToFile),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemShowHistory, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemShowScripts),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemShowDetails),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemPreferences, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemOpenLogsFolder, true)});
            this.barSubItem4.Name = "barSubItem4";
            // 
            // barButtonItem10
            // 
            this.barButtonItem10.Caption = "Highlighting";
            this.barButtonItem10.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem10.Glyph")));
            this.barButtonItem10.Hint = "Highlight rows matching certain criteria";
            this.barButtonItem10.Id = 9;
            this.barButtonItem10.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.H | System.Windows.Forms.Keys.Control));
            this.barButtonItem10.Name = "barButtonItem10";
            this.barButtonItem10.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barButtonItem10.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem10_ItemClick);
            // 
            // barCILogToFile
            // 
            this.barCILogToFile.Caption = "Log to file";
            this.barCILogToFile.Description = "log to file";
            this.barCILogToFile.Glyph = ((System.Drawing.Image)(resources.GetObject("barCILogToFile.Glyph")));
            this.barCILogToFile.Hint = "Log to file";
            this.barCILogToFile.Id = 59;
            this.barCILogToFile.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.F | System.Windows.Forms.Keys.Control));
            this.barCILogToFile.Name = "barCILogToFile";
            this.barCILogToFile.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barCILogToFile.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barCILogToFile_CheckedChanged);
            // 
            // barButtonItemShowHistory
            // 
            this.barButtonItemShowHistory.Caption = "Show History";
            this.barButtonItemShowHistory.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItemShowHistory.Glyph")));
            this.barButtonItemShowHistory.Id = 66;
            this.barButtonItemShowHistory.Name = "barButtonItemShowHistory";
            this.barButtonItemShowHistory.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemShowHistory_ItemClick);
            // 
            // barButtonItemShowScripts
            // 
            this.barButtonItemShowScripts.Caption = "Show Scripts";
            this.barButtonItemShowScripts.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItemShowScripts.Glyph")));
            this.barButtonItemShowScripts.Id = 70;
            this.barButtonItemShowScripts.Name = "barButtonItemShowScripts";
            this.barButtonItemShowScripts.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemShowScripts_ItemClick);
            // 
            // barButtonItemShowDetails
            // 
            this.barButtonItemShowDetails.Caption = "Show Details";
            this.barButtonItemShowDetails.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItemShowDetails.Glyph")));
            this.barButtonItemShowDetails.Id = 67;
            this.barButtonItemShowDetails.Name = "barButtonItemShowDetails";
            this.barButtonItemShowDetails.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemShowDetails_ItemClick);
            // 
            // barButtonItemPreferences
            // 
            this.barButtonItemPreferences.Caption = "Settings";
            this.barButtonItemPreferences.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItemPreferences.Glyph")));
            this.barButtonItemPreferences.Hint = "Settings";
            this.barButtonItemPreferences.Id = 65;
            this.barButtonItemPreferences.Name = "barButtonItemPreferences";
            this.barButtonItemPreferences.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemPreferences_ItemClick);
            // 
            // barButtonItemOpenLogsFolder
            // 
            this.barButtonItemOpenLogsFolder.Caption = "Open logs folder";
            this.barButtonItemOpenLogsFolder.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItemOpenLogsFolder.Glyph")));
            this.barButtonItemOpenLogsFolder.Id = 80;
            this.barButtonItemOpenLogsFolder.Name = "barButtonItemOpenLogsFolder";
            this.barButtonItemOpenLogsFolder.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemOpenLogsFolder_ItemClick);
            // 
            // barMdiChildrenListItem1
            // 
            this.barMdiChildrenListItem1.Caption = "&Window";
            this.barMdiChildrenListItem1.Id = 25;
            this.barMdiChildrenListItem1.Name = "barMdiChildrenListItem1";
            // 
            // barSubItem3
            // 
            this.barSubItem3.Caption = "&Help";
            this.barSubItem3.Id = 74;
            this.barSubItem3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemHelpAbout),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemHelpFixBCOD, true)});
            this.barSubItem3.Name = "barSubItem3";
            // 
            // barButtonItemHelpAbout
            // 
            this.barButtonItemHelpAbout.Caption = "About";
            this.barButtonItemHelpAbout.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItemHelpAbout.Glyph")));
            this.barButtonItemHelpAbout.Id = 77;
            this.barButtonItemHelpAbout.Name = "barButtonItemHelpAbout";
            this.barButtonItemHelpAbout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemHelpAbout_ItemClick);
            // 
            // barButtonItemHelpFixBCOD
            // 
            this.barButtonItemHelpFixBCOD.Caption = "Refresh log";
            this.barButtonItemHelpFixBCOD.Id = 75;
            this.barButtonItemHelpFixBCOD.Name = "barButtonItemHelpFixBCOD";
            this.barButtonItemHelpFixBCOD.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemHelpFixBCOD_ItemClick);
            // 
            // barSubItemMenuTest
            // 
            this.barSubItemMenuTest.Caption = "#Test#";
            this.barSubItemMenuTest.Id = 30;
            this.barSubItemMenuTest.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem20),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem21),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem22),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem2),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem3)});
            this.barSubItemMenuTest.Name = "barSubItemMenuTest";
            // 
            // barButtonItem20
            // 
            this.barButtonItem20.Caption = "create 100.000 messages";
            this.barButtonItem20.Id = 31;
            this.barButtonItem20.Name = "barButtonItem20";
            this.barButtonItem20.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem20_ItemClick);
            // 
            // barButtonItem21
            // 
            this.barButtonItem21.Caption = "sort by ID desc";
            this.barButtonItem21.Id = 32;
            this.barButtonItem21.Name = "barButtonItem21";
            this.barButtonItem21.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem21_ItemClick);
            // 
            // barButtonItem22
            // 
            this.barButtonItem22.Caption = "open COM1";
            this.barButtonItem22.Id = 33;
            this.barButtonItem22.Name = "barButtonItem22";
            this.barButtonItem22.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem22_ItemClick);
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Caption = "select row test";
            this.barButtonItem1.Id = 62;
            this.barButtonItem1.Name = "barButtonItem1";
            this.barButtonItem1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem1_ItemClick);
            // 
            // barButtonItem2
            // 
            this.barButtonItem2.Caption = "save layout";
            this.barButtonItem2.Id = 63;
            this.barButtonItem2.Name = "barButtonItem2";
            this.barButtonItem2.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem2_ItemClick);
            // 
            // barButtonItem3
            // 
            this.barButtonItem3.Caption = "load layout";
            this.barButtonItem3.Id = 64;
            this.barButtonItem3.Name = "barButtonItem3";
            this.barButtonItem3.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem3_ItemClick);
            // 
            // barSubItemCI
            // 
            this.barSubItemCI.Caption = "#CI#";
            this.barSubItemCI.Id = 83;
            this.barSubItemCI.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem4),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemDisableChallengeResponse),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemHideCIMenu, true)});
            this.barSubItemCI.Name = "barSubItemCI";
            this.barSubItemCI.Popup += new System.EventHandler(this.barSubItemCI_Popup);
            // 
            // barButtonItem4
            // 
            this.barButtonItem4.Caption = "Show Raw Data 1";
            this.barButtonItem4.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem4.Glyph")));
            this.barButtonItem4.Id = 71;
            this.barButtonItem4.Name = "barButtonItem4";
            this.barButtonItem4.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem4_ItemClick_1);
            // 
            // barCheckItemDisableChallengeResponse
            // 
            this.barCheckItemDisableChallengeResponse.Caption = "Disable ChallengeResponse";
            this.barCheckItemDisableChallengeResponse.Id = 87;
            this.barCheckItemDisableChallengeResponse.Name = "barCheckItemDisableChallengeResponse";
            this.barCheckItemDisableChallengeResponse.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckItemDisableChallengeResponse_CheckedChanged);
            // 
            // barButtonItemHideCIMenu
            // 
            this.barButtonItemHideCIMenu.Caption = "hide #CI# menu";
            this.barButtonItemHideCIMenu.Id = 84;
            this.barButtonItemHideCIMenu.Name = "barButtonItemHideCIMenu";
            this.barButtonItemHideCIMenu.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemHideCIMenu_ItemClick);
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItemStatusInfo),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItemConnectionInfo, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemCloseWhenIdle),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemTCPAutoReconnect),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItemPacketInfo, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItem2, true)});
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DisableClose = true;
            this.bar3.OptionsBar.DisableCustomization = true;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Status bar";
            // 
            // barStaticItemStatusInfo
            // 
            this.barStaticItemStatusInfo.AutoSize = DevExpress.XtraBars.BarStaticItemSize.None;
            this.barStaticItemStatusInfo.Caption = "Status";
            this.barStaticItemStatusInfo.Glyph = ((System.Drawing.Image)(resources.GetObject("barStaticItemStatusInfo.Glyph")));
            this.barStaticItemStatusInfo.Id = 15;
            this.barStaticItemStatusInfo.Name = "barStaticItemStatusInfo";
            this.barStaticItemStatusInfo.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barStaticItemStatusInfo.Size = new System.Drawing.Size(100, 0);
            this.barStaticItemStatusInfo.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // barStaticItemConnectionInfo
            // 
            this.barStaticItemConnectionInfo.AutoSize = DevExpress.XtraBars.BarStaticItemSize.None;
            this.barStaticItemConnectionInfo.Caption = "Connection Info";
            this.barStaticItemConnectionInfo.Glyph = ((System.Drawing.Image)(resources.GetObject("barStaticItemConnectionInfo.Glyph")));
            this.barStaticItemConnectionInfo.Id = 16;
            this.barStaticItemConnectionInfo.Name = "barStaticItemConnectionInfo";
            this.barStaticItemConnectionInfo.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barStaticItemConnectionInfo.Size = new System.Drawing.Size(300, 0);
            this.barStaticItemConnectionInfo.TextAlignment = System.Drawing.StringAlignment.Near;
            this.barStaticItemConnectionInfo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barStaticItemConnectionInfo_ItemClick);
            // 
            // barCheckItemCloseWhenIdle
            // 
            this.barCheckItemCloseWhenIdle.BindableChecked = true;
            this.barCheckItemCloseWhenIdle.Checked = true;
            this.barCheckItemCloseWhenIdle.Glyph = ((System.Drawing.Image)(resources.GetObject("barCheckItemCloseWhenIdle.Glyph")));
            this.barCheckItemCloseWhenIdle.Hint = "Close when idle...";
            this.barCheckItemCloseWhenIdle.Id = 60;
            this.barCheckItemCloseWhenIdle.Name = "barCheckItemCloseWhenIdle";
            this.barCheckItemCloseWhenIdle.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barCheckItemCloseWhenIdle.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckItemCloseWhenIdle_CheckedChanged);
            // 
            // barCheckItemTCPAutoReconnect
            // 
            this.barCheckItemTCPAutoReconnect.BindableChecked = true;
            this.barCheckItemTCPAutoReconnect.Checked = true;
            this.barCheckItemTCPAutoReconnect.Description = "TCP Autoreconnect...";
            this.barCheckItemTCPAutoReconnect.Glyph = ((System.Drawing.Image)(resources.GetObject("barCheckItemTCPAutoReconnect.Glyph")));
            this.barCheckItemTCPAutoReconnect.Id = 88;
            this.barCheckItemTCPAutoReconnect.Name = "barCheckItemTCPAutoReconnect";
            this.barCheckItemTCPAutoReconnect.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barCheckItemTCPAutoReconnect.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckItemTCPAutoReconnect_CheckedChanged);
            // 
            // barStaticItemPacketInfo
            // 
            this.barStaticItemPacketInfo.Caption = "Packets: Captured, Shown, Selected";
            this.barStaticItemPacketInfo.Id = 17;
            this.barStaticItemPacketInfo.Name = "barStaticItemPacketInfo";
            this.barStaticItemPacketInfo.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barStaticItemPacketInfo.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // barStaticItem2
            // 
            this.barStaticItem2.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
            this.barStaticItem2.Id = 61;
            this.barStaticItem2.Name = "barStaticItem2";
            this.barStaticItem2.Size = new System.Drawing.Size(32, 0);
            this.barStaticItem2.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // barMenu
            // 
            this.barMenu.BarName = "Tool Bar";
            this.barMenu.DockCol = 0;
            this.barMenu.DockRow = 1;
            this.barMenu.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.barMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barBIAddNewTab),
            new DevExpress.XtraBars.LinkPersistInfo(this.barBILoadData),
            new DevExpress.XtraBars.LinkPersistInfo(this.barBISaveData),
            new DevExpress.XtraBars.LinkPersistInfo(this.barBISaveAllToolBar),
            new DevExpress.XtraBars.LinkPersistInfo(this.barBICloseAllToolBar),
            new DevExpress.XtraBars.LinkPersistInfo(this.barBIPrintData),
            new DevExpress.XtraBars.LinkPersistInfo(this.barBIExportData),
            new DevExpress.XtraBars.LinkPersistInfo(this.barBIClearData),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemSuspendDataIO, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem10, true),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barCheckShowDate, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCILogToFile),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItem2),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItemErrorLog, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemPreferences),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem6, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem9),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem11),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem14),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem15)});
            this.barMenu.OptionsBar.AllowQuickCustomization = false;
            this.barMenu.OptionsBar.MultiLine = true;
            this.barMenu.OptionsBar.UseWholeRow = true;
            this.barMenu.Text = "Tool Bar";
            // 
            // barBISaveAllToolBar
            // 
            this.barBISaveAllToolBar.Caption = "Save all";
            this.barBISaveAllToolBar.Glyph = ((System.Drawing.Image)(resources.GetObject("barBISaveAllToolBar.Glyph")));
            this.barBISaveAllToolBar.Id = 92;
            this.barBISaveAllToolBar.Name = "barBISaveAllToolBar";
            this.barBISaveAllToolBar.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnSaveAllToolBarItemClick);
            // 
            // barBICloseAllToolBar
            // 
            this.barBICloseAllToolBar.Caption = "Close all";
            this.barBICloseAllToolBar.Glyph = ((System.Drawing.Image)(resources.GetObject("barBICloseAllToolBar.Glyph")));
            this.barBICloseAllToolBar.Id = 94;
            this.barBICloseAllToolBar.Name = "barBICloseAllToolBar";
            this.barBICloseAllToolBar.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnCloseAllToolBarItemClick);
            // 
            // barCheckItemSuspendDataIO
            // 
            this.barCheckItemSuspendDataIO.BindableChecked = true;
            this.barCheckItemSuspendDataIO.Caption = "Pause";
            this.barCheckItemSuspendDataIO.Checked = true;
            this.barCheckItemSuspendDataIO.Glyph = ((System.Drawing.Image)(resources.GetObject("barCheckItemSuspendDataIO.Glyph")));
            this.barCheckItemSuspendDataIO.Hint = "Capturing is currently paused. Click to capture!";
            this.barCheckItemSuspendDataIO.Id = 81;
            this.barCheckItemSuspendDataIO.Name = "barCheckItemSuspendDataIO";
            this.barCheckItemSuspendDataIO.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barCheckItemSuspendDataIO.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckItemSuspendDataIO_CheckedChanged);
            // 
            // barCheckShowDate
            // 
            this.barCheckShowDate.Caption = "Show Date";
            this.barCheckShowDate.Glyph = ((System.Drawing.Image)(resources.GetObject("barCheckShowDate.Glyph")));
            this.barCheckShowDate.Id = 86;
            this.barCheckShowDate.Name = "barCheckShowDate";
            this.barCheckShowDate.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckShowDate_CheckedChanged);
            // 
            // barCheckItem2
            // 
            this.barCheckItem2.BindableChecked = true;
            this.barCheckItem2.Caption = "AutoScroll";
            this.barCheckItem2.Checked = true;
            this.barCheckItem2.Glyph = ((System.Drawing.Image)(resources.GetObject("barCheckItem2.Glyph")));
            this.barCheckItem2.Hint = "Automatically scroll to last log entry";
            this.barCheckItem2.Id = 13;
            this.barCheckItem2.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.L | System.Windows.Forms.Keys.Control));
            this.barCheckItem2.Name = "barCheckItem2";
            this.barCheckItem2.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barCheckItem2.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckItem2_CheckedChanged);
            // 
            // barButtonItemErrorLog
            // 
            this.barButtonItemErrorLog.Caption = "EventLOG";
            this.barButtonItemErrorLog.Glyph = global::Lanbevel.ComLog.Properties.Resources.event_log;
            this.barButtonItemErrorLog.Id = 85;
            this.barButtonItemErrorLog.Name = "barButtonItemErrorLog";
            this.barButtonItemErrorLog.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemErrorLog_ItemClick);
            // 
            // barButtonItem6
            // 
            this.barButtonItem6.Caption = "log to file (name, Timestamp, one file per hour, ...)";
            this.barButtonItem6.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem6.Glyph")));
            this.barButtonItem6.Id = 5;
            this.barButtonItem6.Name = "barButtonItem6";
            this.barButtonItem6.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // barButtonItem9
            // 
            this.barButtonItem9.Caption = "edit capture filter?";
            this.barButtonItem9.Enabled = false;
            this.barButtonItem9.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem9.Glyph")));
            this.barButtonItem9.Id = 8;
            this.barButtonItem9.Name = "barButtonItem9";
            this.barButtonItem9.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // barCheckItem1
            // 
            this.barCheckItem1.Caption = "show/hide checksum";
            this.barCheckItem1.Glyph = ((System.Drawing.Image)(resources.GetObject("barCheckItem1.Glyph")));
            this.barCheckItem1.Id = 12;
            this.barCheckItem1.Name = "barCheckItem1";
            this.barCheckItem1.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // barButtonItem11
            // 
            this.barButtonItem11.Caption = "first";
            this.barButtonItem11.Enabled = false;
            this.barButtonItem11.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem11.Glyph")));
            this.barButtonItem11.Id = 10;
            this.barButtonItem11.Name = "barButtonItem11";
            this.barButtonItem11.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // barButtonItem14
            // 
            this.barButtonItem14.Caption = "last";
            this.barButtonItem14.Enabled = false;
            this.barButtonItem14.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem14.Glyph")));
            this.barButtonItem14.Id = 20;
            this.barButtonItem14.Name = "barButtonItem14";
            this.barButtonItem14.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // barButtonItem15
            // 
            this.barButtonItem15.Caption = "goto";
            this.barButtonItem15.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem15.Glyph")));
            this.barButtonItem15.Id = 21;
            this.barButtonItem15.Name = "barButtonItem15";
            this.barButtonItem15.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // bar1
            // 
            this.bar1.BarName = "Scriptbar";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.bar1.FloatLocation = new System.Drawing.Point(1005, 234);
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemScriptsOpenFolder),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemScriptsOpenScriptWindow),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemScriptsEditScript)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.StandaloneBarDockControl = this.standaloneBarDockControl1;
            this.bar1.Text = "Scriptbar";
            // 
            // barButtonItemScriptsOpenFolder
            // 
            this.barButtonItemScriptsOpenFolder.Caption = "OpenFolder";
            this.barButtonItemScriptsOpenFolder.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItemScriptsOpenFolder.Glyph")));
            this.barButtonItemScriptsOpenFolder.Hint = "Open scripts folder";
            this.barButtonItemScriptsOpenFolder.Id = 36;
            this.barButtonItemScriptsOpenFolder.Name = "barButtonItemScriptsOpenFolder";
            this.barButtonItemScriptsOpenFolder.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemScriptsOpenFolder_ItemClick);
            // 
            // barButtonItemScriptsOpenScriptWindow
            // 
            this.barButtonItemScriptsOpenScriptWindow.Caption = "ShowScriptWindow";
            this.barButtonItemScriptsOpenScriptWindow.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItemScriptsOpenScriptWindow.Glyph")));
            this.barButtonItemScriptsOpenScriptWindow.Id = 37;
            this.barButtonItemScriptsOpenScriptWindow.Name = "barButtonItemScriptsOpenScriptWindow";
            this.barButtonItemScriptsOpenScriptWindow.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInCustomizing;
            this.barButtonItemScriptsOpenScriptWindow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemScriptsOpenScriptWindow_ItemClick);
            // 
            // barButtonItemScriptsEditScript
            // 
            this.barButtonItemScriptsEditScript.Caption = "edit script";
            this.barButtonItemScriptsEditScript.Description = "Edit selected script";
            this.barButtonItemScriptsEditScript.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItemScriptsEditScript.Glyph")));
            this.barButtonItemScriptsEditScript.Hint = "Edit script in default editor";
            this.barButtonItemScriptsEditScript.Id = 49;
            this.barButtonItemScriptsEditScript.Name = "barButtonItemScriptsEditScript";
            this.barButtonItemScriptsEditScript.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemScriptsEditScript_ItemClick);
            // 
            // standaloneBarDockControl1
            // 
            this.standaloneBarDockControl1.CausesValidation = false;
            this.standaloneBarDockControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.standaloneBarDockControl1.Location = new System.Drawing.Point(0, 0);
            this.standaloneBarDockControl1.Name = "standaloneBarDockControl1";
            this.standaloneBarDockControl1.Size = new System.Drawing.Size(192, 23);
            this.standaloneBarDockControl1.Text = "standaloneBarDockControl1";
            // 
            // bar2
            // 
            this.bar2.BarName = "ScriptWindowBar";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.bar2.FloatLocation = new System.Drawing.Point(728, 662);
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem29),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem27),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem28)});
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.DrawDragBorder = false;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.StandaloneBarDockControl = this.standaloneBarDockControl2;
            this.bar2.Text = "ScriptWindowBar";
            // 
            // barButtonItem29
            // 
            this.barButtonItem29.Caption = "play";
            this.barButtonItem29.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem29.Glyph")));
            this.barButtonItem29.Id = 42;
            this.barButtonItem29.Name = "barButtonItem29";
            // 
            // barButtonItem27
            // 
            this.barButtonItem27.Caption = "stop";
            this.barButtonItem27.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem27.Glyph")));
            this.barButtonItem27.Id = 39;
            this.barButtonItem27.Name = "barButtonItem27";
            // 
            // barButtonItem28
            // 
            this.barButtonItem28.Caption = "singleStep";
            this.barButtonItem28.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem28.Glyph")));
            this.barButtonItem28.Id = 40;
            this.barButtonItem28.Name = "barButtonItem28";
            // 
            // standaloneBarDockControl2
            // 
            this.standaloneBarDockControl2.CausesValidation = false;
            this.standaloneBarDockControl2.Dock = System.Windows.Forms.DockStyle.Top;
            this.standaloneBarDockControl2.Location = new System.Drawing.Point(0, 0);
            this.standaloneBarDockControl2.Name = "standaloneBarDockControl2";
            this.standaloneBarDockControl2.Size = new System.Drawing.Size(319, 23);
            this.standaloneBarDockControl2.Text = "standaloneBarDockControl2";
            // 
            // bar4
            // 
            this.bar4.BarName = "RawDataBar";
            this.bar4.DockCol = 0;
            this.bar4.DockRow = 0;
            this.bar4.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.bar4.FloatLocation = new System.Drawing.Point(505, 645);
            this.bar4.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRawDataClear),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRawDataCopy)});
            this.bar4.OptionsBar.AllowQuickCustomization = false;
            this.bar4.OptionsBar.DisableClose = true;
            this.bar4.OptionsBar.DisableCustomization = true;
            this.bar4.OptionsBar.DrawDragBorder = false;
            this.bar4.OptionsBar.UseWholeRow = true;
            this.bar4.StandaloneBarDockControl = this.standaloneBarDockControl3;
            this.bar4.Text = "RawDataBar";
            // 
            // barButtonItemRawDataClear
            // 
            this.barButtonItemRawDataClear.Caption = "clear";
            this.barButtonItemRawDataClear.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItemRawDataClear.Glyph")));
            this.barButtonItemRawDataClear.Hint = "Clear";
            this.barButtonItemRawDataClear.Id = 43;
            this.barButtonItemRawDataClear.Name = "barButtonItemRawDataClear";
            this.barButtonItemRawDataClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemRawDataClear_ItemClick_1);
            // 
            // barButtonItemRawDataCopy
            // 
            this.barButtonItemRawDataCopy.Caption = "copy to clip";
            this.barButtonItemRawDataCopy.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItemRawDataCopy.Glyph")));
            this.barButtonItemRawDataCopy.Hint = "Copy to clipboard";
            this.barButtonItemRawDataCopy.Id = 45;
            this.barButtonItemRawDataCopy.Name = "barButtonItemRawDataCopy";
            this.barButtonItemRawDataCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemRawDataCopy_ItemClick);
            // 
            // standaloneBarDockControl3
            // 
            this.standaloneBarDockControl3.CausesValidation = false;
            this.standaloneBarDockControl3.Dock = System.Windows.Forms.DockStyle.Top;
            this.standaloneBarDockControl3.Location = new System.Drawing.Point(0, 0);
            this.standaloneBarDockControl3.Name = "standaloneBarDockControl3";
            this.standaloneBarDockControl3.Size = new System.Drawing.Size(434, 23);
            this.standaloneBarDockControl3.Text = "standaloneBarDockControl3";
            // 
            // barAndDockingController
            // 
            this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
            this.barAndDockingController.PropertiesBar.DefaultGlyphSize = new System.Drawing.Size(16, 16);
            this.barAndDockingController.PropertiesBar.DefaultLargeGlyphSize = new System.Drawing.Size(32, 32);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(886, 91);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 569);
            this.barDockControlBottom.Size = new System.Drawing.Size(886, 27);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 91);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 478);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(886, 91);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 478);
            // 
            // dockManager
            // 
            this.dockManager.AutoHideContainers.AddRange(new DevExpress.XtraBars.Docking.AutoHideContainer[] {
            this.hideContainerBottom});
            this.dockManager.Controller = this.barAndDockingController;
            this.dockManager.DockingOptions.ShowCaptionImage = true;
            this.dockManager.Form = this;
            this.dockManager.HiddenPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[] {
            this.dockPanelSend});
            this.dockManager.Images = this.imageListDockManager;
            this.dockManager.MenuManager = this.barManager;
            this.dockManager.RootPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[] {
            this.panelContainer1,
            this.dockPanelRawData,
            this.dockPanelScriptWindow});
            this.dockManager.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "DevExpress.XtraBars.StandaloneBarDockControl",
            "System.Windows.Forms.StatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl"});
            // 
            // hideContainerBottom
            // 
            this.hideContainerBottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(236)))), ((int)(((byte)(239)))));
            this.hideContainerBottom.Controls.Add(this.dockPanelHelp);
            this.hideContainerBottom.Controls.Add(this.dockPanelDetails);
            this.hideContainerBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.hideContainerBottom.Location = new System.Drawing.Point(0, 547);
            this.hideContainerBottom.Name = "hideContainerBottom";
            this.hideContainerBottom.Size = new System.Drawing.Size(886, 22);
            // 
            // dockPanelHelp
            // 
            this.dockPanelHelp.Controls.Add(this.controlContainer4);
            this.dockPanelHelp.Dock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            this.dockPanelHelp.FloatVertical = true;
            this.dockPanelHelp.ID = new System.Guid("b256e075-97a9-4294-8ae1-e0a4677250e5");
            this.dockPanelHelp.ImageIndex = 3;
            this.dockPanelHelp.Location = new System.Drawing.Point(0, 343);
            this.dockPanelHelp.Name = "dockPanelHelp";
            this.dockPanelHelp.OriginalSize = new System.Drawing.Size(886, 200);
            this.dockPanelHelp.SavedDock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            this.dockPanelHelp.SavedIndex = 0;
            this.dockPanelHelp.Size = new System.Drawing.Size(886, 200);
            this.dockPanelHelp.Text = "Help";
            this.dockPanelHelp.Visibility = DevExpress.XtraBars.Docking.DockVisibility.AutoHide;
            // 
            // controlContainer4
            // 
            this.controlContainer4.Location = new System.Drawing.Point(3, 24);
            this.controlContainer4.Name = "controlContainer4";
            this.controlContainer4.Size = new System.Drawing.Size(880, 173);
            this.controlContainer4.TabIndex = 0;
            // 
            // dockPanelDetails
            // 
            this.dockPanelDetails.Controls.Add(this.dockPanel1_Container);
            this.dockPanelDetails.Dock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            this.dockPanelDetails.ID = new System.Guid("e4b2df94-92c0-423f-9579-92874de63adb");
            this.dockPanelDetails.ImageIndex = 2;
            this.dockPanelDetails.Location = new System.Drawing.Point(0, 440);
            this.dockPanelDetails.Name = "dockPanelDetails";
            this.dockPanelDetails.Options.AllowDockFill = false;
            this.dockPanelDetails.OriginalSize = new System.Drawing.Size(886, 103);
            this.dockPanelDetails.SavedDock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            this.dockPanelDetails.SavedIndex = 4;
            this.dockPanelDetails.Size = new System.Drawing.Size(886, 103);
            this.dockPanelDetails.Text = "Details";
            this.dockPanelDetails.Visibility = DevExpress.XtraBars.Docking.DockVisibility.AutoHide;
            // 
            // dockPanel1_Container
            // 
            this.dockPanel1_Container.Controls.Add(this.memoEditDetails);
            this.dockPanel1_Container.Location = new System.Drawing.Point(3, 24);
            this.dockPanel1_Container.Name = "dockPanel1_Container";
            this.dockPanel1_Container.Size = new System.Drawing.Size(880, 76);
            this.dockPanel1_Container.TabIndex = 0;
            // 
            // memoEditDetails
            // 
            this.memoEditDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.memoEditDetails.Location = new System.Drawing.Point(0, 0);
            this.memoEditDetails.MenuManager = this.barManager;
            this.memoEditDetails.Name = "memoEditDetails";
            this.memoEditDetails.Properties.ReadOnly = true;
            this.memoEditDetails.Size = new System.Drawing.Size(880, 76);
            this.memoEditDetails.TabIndex = 0;
            // 
            // dockPanelSend
            // 
            this.dockPanelSend.Controls.Add(this.dockPanel2_Container);
            this.dockPanelSend.Dock = DevExpress.XtraBars.Docking.DockingStyle.Float;
            this.dockPanelSend.FloatLocation = new System.Drawing.Point(842, 489);
            this.dockPanelSend.FloatVertical = true;
            this.dockPanelSend.ID = new System.Guid("a6666c6b-a99d-409f-9d81-b961e808c5c9");
            this.dockPanelSend.ImageIndex = 0;
            this.dockPanelSend.Location = new System.Drawing.Point(-32768, -32768);
            this.dockPanelSend.Name = "dockPanelSend";
            this.dockPanelSend.Options.FloatOnDblClick = false;
            this.dockPanelSend.Options.ShowAutoHideButton = false;
            this.dockPanelSend.Options.ShowCloseButton = false;
            this.dockPanelSend.Options.ShowMaximizeButton = false;
            this.dockPanelSend.OriginalSize = new System.Drawing.Size(0, 0);
            this.dockPanelSend.SavedIndex = 2;
            this.dockPanelSend.Size = new System.Drawing.Size(200, 200);
            this.dockPanelSend.Text = "Send";
            this.dockPanelSend.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Hidden;
            // 
            // dockPanel2_Container
            // 
            this.dockPanel2_Container.Controls.Add(this.comboBoxEditSend);
            this.dockPanel2_Container.Location = new System.Drawing.Point(2, 24);
            this.dockPanel2_Container.Name = "dockPanel2_Container";
            this.dockPanel2_Container.Size = new System.Drawing.Size(196, 174);
            this.dockPanel2_Container.TabIndex = 0;
            // 
            // comboBoxEditSend
            // 
            this.comboBoxEditSend.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxEditSend.EditValue = "01A8002000FF4020";
            this.comboBoxEditSend.Location = new System.Drawing.Point(3, 3);
            this.comboBoxEditSend.MenuManager = this.barManager;
            this.comboBoxEditSend.Name = "comboBoxEditSend";
            this.comboBoxEditSend.Properties.Appearance.BackColor = System.Drawing.Color.LightSkyBlue;
            this.comboBoxEditSend.Properties.Appearance.Font = new System.Drawing.Font("Consolas", 14F);
            this.comboBoxEditSend.Properties.Appearance.Options.UseBackColor = true;
            this.comboBoxEditSend.Properties.Appearance.Options.UseFont = true;
            this.comboBoxEditSend.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, "", 24, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, false)});
            this.comboBoxEditSend.Size = new System.Drawing.Size(1, 28);
            this.comboBoxEditSend.TabIndex = 2;
            // 
            // imageListDockManager
            // 
            this.imageListDockManager.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListDockManager.ImageStream")));
            this.imageListDockManager.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListDockManager.Images.SetKeyName(0, "play.png");
            this.imageListDockManager.Images.SetKeyName(1, "edit in default txteditor.png");
            this.imageListDockManager.Images.SetKeyName(2, "view_detail_plan.png");
            this.imageListDockManager.Images.SetKeyName(3, "Help.png");
            this.imageListDockManager.Images.SetKeyName(4, "show history.png");
            // 
            // panelContainer1
            // 
            this.panelContainer1.Controls.Add(this.dockPanelScripting);
            this.panelContainer1.Controls.Add(this.dockPanelHistory);
            this.panelContainer1.Dock = DevExpress.XtraBars.Docking.DockingStyle.Right;
            this.panelContainer1.ID = new System.Guid("30cb872e-b8ef-46cb-bee4-ac3d2879f366");
            this.panelContainer1.Location = new System.Drawing.Point(686, 91);
            this.panelContainer1.Name = "panelContainer1";
            this.panelContainer1.OriginalSize = new System.Drawing.Size(200, 200);
            this.panelContainer1.Size = new System.Drawing.Size(200, 456);
            this.panelContainer1.Text = "panelContainer1";
            // 
            // dockPanelScripting
            // 
            this.dockPanelScripting.Controls.Add(this.dockPanel3_Container);
            this.dockPanelScripting.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dockPanelScripting.ID = new System.Guid("85b5c390-9218-4f59-81b1-c16612498eb7");
            this.dockPanelScripting.ImageIndex = 1;
            this.dockPanelScripting.Location = new System.Drawing.Point(0, 0);
            this.dockPanelScripting.Name = "dockPanelScripting";
            this.dockPanelScripting.Options.ShowMaximizeButton = false;
            this.dockPanelScripting.OriginalSize = new System.Drawing.Size(200, 222);
            this.dockPanelScripting.Size = new System.Drawing.Size(200, 228);
            this.dockPanelScripting.Text = "Scripts";
            // 
            // dockPanel3_Container
            // 
            this.dockPanel3_Container.Controls.Add(this.gridControlScripts);
            this.dockPanel3_Container.Controls.Add(this.standaloneBarDockControl1);
            this.dockPanel3_Container.Controls.Add(this.memoEdit1);
            this.dockPanel3_Container.Location = new System.Drawing.Point(4, 24);
            this.dockPanel3_Container.Name = "dockPanel3_Container";
            this.dockPanel3_Container.Size = new System.Drawing.Size(192, 200);
            this.dockPanel3_Container.TabIndex = 0;
            // 
            // gridControlScripts
            // 
            this.gridControlScripts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControlScripts.Location = new System.Drawing.Point(0, 23);
            this.gridControlScripts.MainView = this.gridViewScripts;
            this.gridControlScripts.MenuManager = this.barManager;
            this.gridControlScripts.Name = "gridControlScripts";
            this.gridControlScripts.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemButtonEdit1,
            this.repositoryItemButtonEdit2});
            this.gridControlScripts.Size = new System.Drawing.Size(192, 177);
            this.gridControlScripts.TabIndex = 0;
            this.gridControlScripts.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewScripts});
            // 
            // gridViewScripts
            // 
            this.gridViewScripts.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn1,
            this.colScriptButtonPlay,
            this.colScriptButtonStop,
            this.gridColumn8});
            this.gridViewScripts.GridControl = this.gridControlScripts;
            this.gridViewScripts.Name = "gridViewScripts";
            this.gridViewScripts.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewScripts.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridViewScripts.OptionsView.ShowGroupPanel = false;
            this.gridViewScripts.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridViewScripts_CustomDrawCell);
            this.gridViewScripts.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.gridViewScripts_RowStyle);
            this.gridViewScripts.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.gridViewScripts_ShowingEditor);
            // 
            // gridColumn1
            // 
            this.gridColumn1.Caption = "Name";
            this.gridColumn1.FieldName = "Name";
            this.gridColumn1.Name = "gridColumn1";
            this.gridColumn1.Visible = true;
            this.gridColumn1.VisibleIndex = 0;
            this.gridColumn1.Width = 115;
            // 
            // colScriptButtonPlay
            // 
            this.colScriptButtonPlay.Caption = "go";
            this.colScriptButtonPlay.ColumnEdit = this.repositoryItemButtonEdit1;
            this.colScriptButtonPlay.MaxWidth = 28;
            this.colScriptButtonPlay.MinWidth = 28;
            this.colScriptButtonPlay.Name = "colScriptButtonPlay";
            this.colScriptButtonPlay.OptionsColumn.AllowSize = false;
            this.colScriptButtonPlay.OptionsColumn.FixedWidth = true;
            this.colScriptButtonPlay.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.colScriptButtonPlay.Visible = true;
            this.colScriptButtonPlay.VisibleIndex = 1;
            this.colScriptButtonPlay.Width = 28;
            // 
            // repositoryItemButtonEdit1
            // 
            this.repositoryItemButtonEdit1.AutoHeight = false;
            serializableAppearanceObject2.Options.UseTextOptions = true;
            serializableAppearanceObject2.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Play/Pause", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, ((System.Drawing.Image)(resources.GetObject("repositoryItemButtonEdit1.Buttons"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject2, "", null, null, true)});
            this.repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            this.repositoryItemButtonEdit1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemButtonEdit1.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repositoryItemButtonEdit1_ButtonClick);
            // 
            // colScriptButtonStop
            // 
            this.colScriptButtonStop.Caption = "st";
            this.colScriptButtonStop.ColumnEdit = this.repositoryItemButtonEdit2;
            this.colScriptButtonStop.MaxWidth = 28;
            this.colScriptButtonStop.MinWidth = 28;
            this.colScriptButtonStop.Name = "colScriptButtonStop";
            this.colScriptButtonStop.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.colScriptButtonStop.Visible = true;
            this.colScriptButtonStop.VisibleIndex = 2;
            this.colScriptButtonStop.Width = 28;
            // 
            // repositoryItemButtonEdit2
            // 
            this.repositoryItemButtonEdit2.AutoHeight = false;
            this.repositoryItemButtonEdit2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, ((System.Drawing.Image)(resources.GetObject("repositoryItemButtonEdit2.Buttons"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject3, "", null, null, true)});
            this.repositoryItemButtonEdit2.Name = "repositoryItemButtonEdit2";
            this.repositoryItemButtonEdit2.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemButtonEdit2.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repositoryItemButtonEdit2_ButtonClick);
            // 
            // gridColumn8
            // 
            this.gridColumn8.Caption = "Status";
            this.gridColumn8.FieldName = "Status";
            this.gridColumn8.Name = "gridColumn8";
            // 
            // memoEdit1
            // 
            this.memoEdit1.EditValue = "play + loop (KAT)";
            this.memoEdit1.Location = new System.Drawing.Point(26, 34);
            this.memoEdit1.MenuManager = this.barManager;
            this.memoEdit1.Name = "memoEdit1";
            this.memoEdit1.Size = new System.Drawing.Size(186, 335);
            this.memoEdit1.TabIndex = 1;
            // 
            // dockPanelHistory
            // 
            this.dockPanelHistory.Controls.Add(this.controlContainer3);
            this.dockPanelHistory.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dockPanelHistory.ID = new System.Guid("498825aa-4f69-41c0-a351-70c0bd7b38c1");
            this.dockPanelHistory.ImageIndex = 4;
            this.dockPanelHistory.Location = new System.Drawing.Point(0, 228);
            this.dockPanelHistory.Name = "dockPanelHistory";
            this.dockPanelHistory.Options.ShowMaximizeButton = false;
            this.dockPanelHistory.OriginalSize = new System.Drawing.Size(200, 222);
            this.dockPanelHistory.Size = new System.Drawing.Size(200, 228);
            this.dockPanelHistory.Text = "History";
            // 
            // controlContainer3
            // 
            this.controlContainer3.Controls.Add(this.listBoxHistory);
            this.controlContainer3.Location = new System.Drawing.Point(4, 24);
            this.controlContainer3.Name = "controlContainer3";
            this.controlContainer3.Size = new System.Drawing.Size(192, 200);
            this.controlContainer3.TabIndex = 0;
            // 
            // listBoxHistory
            // 
            this.listBoxHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxHistory.Location = new System.Drawing.Point(0, 0);
            this.listBoxHistory.Name = "listBoxHistory";
            this.listBoxHistory.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxHistory.Size = new System.Drawing.Size(192, 200);
            this.listBoxHistory.TabIndex = 0;
            this.listBoxHistory.Click += new System.EventHandler(this.listBoxHistory_Click);
            this.listBoxHistory.DoubleClick += new System.EventHandler(this.listBoxHistory_DoubleClick);
            this.listBoxHistory.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxHistory_KeyDown);
            // 
            // dockPanelRawData
            // 
            this.dockPanelRawData.Controls.Add(this.controlContainer1);
            this.dockPanelRawData.Dock = DevExpress.XtraBars.Docking.DockingStyle.Float;
            this.dockPanelRawData.FloatLocation = new System.Drawing.Point(319, 174);
            this.dockPanelRawData.FloatSize = new System.Drawing.Size(440, 200);
            this.dockPanelRawData.ID = new System.Guid("e64f6d7f-47cd-44b7-a142-2373692a4122");
            this.dockPanelRawData.Location = new System.Drawing.Point(0, 0);
            this.dockPanelRawData.Name = "dockPanelRawData";
            this.dockPanelRawData.Options.AllowDockBottom = false;
            this.dockPanelRawData.Options.AllowDockFill = false;
            this.dockPanelRawData.Options.AllowDockLeft = false;
            this.dockPanelRawData.Options.AllowDockRight = false;
            this.dockPanelRawData.Options.AllowDockTop = false;
            this.dockPanelRawData.OriginalSize = new System.Drawing.Size(200, 200);
            this.dockPanelRawData.Padding = new System.Windows.Forms.Padding(5);
            this.dockPanelRawData.Size = new System.Drawing.Size(440, 200);
            this.dockPanelRawData.Text = "RawData";
            // 
            // controlContainer1
            // 
            this.controlContainer1.Controls.Add(this.panelControl1);
            this.controlContainer1.Controls.Add(this.standaloneBarDockControl3);
            this.controlContainer1.Location = new System.Drawing.Point(3, 22);
            this.controlContainer1.Name = "controlContainer1";
            this.controlContainer1.Size = new System.Drawing.Size(434, 175);
            this.controlContainer1.TabIndex = 0;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.richTextBoxRawData);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 23);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(434, 152);
            this.panelControl1.TabIndex = 2;
            // 
            // richTextBoxRawData
            // 
            this.richTextBoxRawData.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxRawData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxRawData.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBoxRawData.Location = new System.Drawing.Point(2, 2);
            this.richTextBoxRawData.Name = "richTextBoxRawData";
            this.richTextBoxRawData.Size = new System.Drawing.Size(430, 148);
            this.richTextBoxRawData.TabIndex = 0;
            this.richTextBoxRawData.Text = "";
            // 
            // dockPanelScriptWindow
            // 
            this.dockPanelScriptWindow.Controls.Add(this.controlContainer2);
            this.dockPanelScriptWindow.Dock = DevExpress.XtraBars.Docking.DockingStyle.Float;
            this.dockPanelScriptWindow.FloatLocation = new System.Drawing.Point(509, 150);
            this.dockPanelScriptWindow.FloatSize = new System.Drawing.Size(325, 240);
            this.dockPanelScriptWindow.ID = new System.Guid("b01b2ce2-6b84-406a-8257-7f4a1ef8946d");
            this.dockPanelScriptWindow.Location = new System.Drawing.Point(0, 0);
            this.dockPanelScriptWindow.Name = "dockPanelScriptWindow";
            this.dockPanelScriptWindow.OriginalSize = new System.Drawing.Size(200, 200);
            this.dockPanelScriptWindow.Padding = new System.Windows.Forms.Padding(4);
            this.dockPanelScriptWindow.Size = new System.Drawing.Size(325, 240);
            this.dockPanelScriptWindow.Text = "Script";
            // 
            // controlContainer2
            // 
            this.controlContainer2.Controls.Add(this.richTextBoxScriptWindow);
            this.controlContainer2.Controls.Add(this.lineNumbers_For_RichTextBox1);
            this.controlContainer2.Controls.Add(this.standaloneBarDockControl2);
            this.controlContainer2.Location = new System.Drawing.Point(3, 22);
            this.controlContainer2.Name = "controlContainer2";
            this.controlContainer2.Size = new System.Drawing.Size(319, 215);
            this.controlContainer2.TabIndex = 0;
            // 
            // richTextBoxScriptWindow
            // 
            this.richTextBoxScriptWindow.AcceptsTab = true;
            this.richTextBoxScriptWindow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.richTextBoxScriptWindow.DetectUrls = false;
            this.richTextBoxScriptWindow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxScriptWindow.EnableAutoDragDrop = true;
            this.richTextBoxScriptWindow.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBoxScriptWindow.Location = new System.Drawing.Point(18, 23);
            this.richTextBoxScriptWindow.Name = "richTextBoxScriptWindow";
            this.richTextBoxScriptWindow.Size = new System.Drawing.Size(301, 192);
            this.richTextBoxScriptWindow.TabIndex = 3;
            this.richTextBoxScriptWindow.Text = "";
            this.richTextBoxScriptWindow.WordWrap = false;
            // 
            // lineNumbers_For_RichTextBox1
            // 
            this.lineNumbers_For_RichTextBox1._SeeThroughMode_ = false;
            this.lineNumbers_For_RichTextBox1.AutoSizing = true;
            this.lineNumbers_For_RichTextBox1.BackgroundGradient_AlphaColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lineNumbers_For_RichTextBox1.BackgroundGradient_BetaColor = System.Drawing.Color.SlateGray;
            this.lineNumbers_For_RichTextBox1.BackgroundGradient_Direction = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.lineNumbers_For_RichTextBox1.BorderLines_Color = System.Drawing.Color.SlateGray;
            this.lineNumbers_For_RichTextBox1.BorderLines_Style = System.Drawing.Drawing2D.DashStyle.Dot;
            this.lineNumbers_For_RichTextBox1.BorderLines_Thickness = 1F;
            this.lineNumbers_For_RichTextBox1.DebugLine = 0;
            this.lineNumbers_For_RichTextBox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.lineNumbers_For_RichTextBox1.DockSide = LineNumbers.LineNumbers_For_RichTextBox.LineNumberDockSide.Left;
            this.lineNumbers_For_RichTextBox1.GridLines_Color = System.Drawing.Color.SlateGray;
            this.lineNumbers_For_RichTextBox1.GridLines_Style = System.Drawing.Drawing2D.DashStyle.Dot;
            this.lineNumbers_For_RichTextBox1.GridLines_Thickness = 1F;
            this.lineNumbers_For_RichTextBox1.LineNrs_Alignment = System.Drawing.ContentAlignment.TopRight;
            this.lineNumbers_For_RichTextBox1.LineNrs_AntiAlias = true;
            this.lineNumbers_For_RichTextBox1.LineNrs_AsHexadecimal = false;
            this.lineNumbers_For_RichTextBox1.LineNrs_ClippedByItemRectangle = true;
            this.lineNumbers_For_RichTextBox1.LineNrs_LeadingZeroes = true;
            this.lineNumbers_For_RichTextBox1.LineNrs_Offset = new System.Drawing.Size(0, 0);
            this.lineNumbers_For_RichTextBox1.Location = new System.Drawing.Point(0, 23);
            this.lineNumbers_For_RichTextBox1.Margin = new System.Windows.Forms.Padding(0);
            this.lineNumbers_For_RichTextBox1.MarginLines_Color = System.Drawing.Color.SlateGray;
            this.lineNumbers_For_RichTextBox1.MarginLines_Side = LineNumbers.LineNumbers_For_RichTextBox.LineNumberDockSide.Right;
            this.lineNumbers_For_RichTextBox1.MarginLines_Style = System.Drawing.Drawing2D.DashStyle.Solid;
            this.lineNumbers_For_RichTextBox1.MarginLines_Thickness = 1F;
            this.lineNumbers_For_RichTextBox1.Name = "lineNumbers_For_RichTextBox1";
            this.lineNumbers_For_RichTextBox1.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.lineNumbers_For_RichTextBox1.ParentRichTextBox = this.richTextBoxScriptWindow;
            this.lineNumbers_For_RichTextBox1.Show_BackgroundGradient = true;
            this.lineNumbers_For_RichTextBox1.Show_BorderLines = false;
            this.lineNumbers_For_RichTextBox1.Show_GridLines = true;
            this.lineNumbers_For_RichTextBox1.Show_LineNrs = true;
            this.lineNumbers_For_RichTextBox1.Show_MarginLines = true;
            this.lineNumbers_For_RichTextBox1.Size = new System.Drawing.Size(18, 192);
            this.lineNumbers_For_RichTextBox1.TabIndex = 7;
            // 
            // barButtonItem8
            // 
            this.barButtonItem8.Caption = "barButtonItem8";
            this.barButtonItem8.Id = 7;
            this.barButtonItem8.Name = "barButtonItem8";
            // 
            // barButtonItem12
            // 
            this.barButtonItem12.Caption = "barButtonItem12";
            this.barButtonItem12.Id = 11;
            this.barButtonItem12.Name = "barButtonItem12";
            // 
            // barSubItem2
            // 
            this.barSubItem2.Caption = "&New";
            this.barSubItem2.Id = 23;
            this.barSubItem2.Name = "barSubItem2";
            // 
            // barButtonItem16
            // 
            this.barButtonItem16.Caption = "&New";
            this.barButtonItem16.Id = 26;
            this.barButtonItem16.Name = "barButtonItem16";
            // 
            // barButtonItem17
            // 
            this.barButtonItem17.Caption = "&Open";
            this.barButtonItem17.Id = 27;
            this.barButtonItem17.Name = "barButtonItem17";
            // 
            // barButtonItem18
            // 
            this.barButtonItem18.Caption = "&Save";
            this.barButtonItem18.Id = 28;
            this.barButtonItem18.Name = "barButtonItem18";
            // 
            // barButtonItem26
            // 
            this.barButtonItem26.Caption = "play/pause";
            this.barButtonItem26.Id = 38;
            this.barButtonItem26.Name = "barButtonItem26";
            // 
            // barCheckItem3
            // 
            this.barCheckItem3.Caption = "close on idle";
            this.barCheckItem3.Id = 47;
            this.barCheckItem3.Name = "barCheckItem3";
            // 
            // barButtonItem24
            // 
            this.barButtonItem24.Caption = "Excel";
            this.barButtonItem24.Id = 50;
            this.barButtonItem24.Name = "barButtonItem24";
            // 
            // barButtonItem25
            // 
            this.barButtonItem25.Caption = "Txt";
            this.barButtonItem25.Id = 51;
            this.barButtonItem25.Name = "barButtonItem25";
            // 
            // barButtonItem30
            // 
            this.barButtonItem30.Caption = "Pdf";
            this.barButtonItem30.Id = 52;
            this.barButtonItem30.Name = "barButtonItem30";
            // 
            // barCheckItem6
            // 
            this.barCheckItem6.Caption = "barCheckItem6";
            this.barCheckItem6.Id = 69;
            this.barCheckItem6.Name = "barCheckItem6";
            // 
            // barButtonItemHelpHelp
            // 
            this.barButtonItemHelpHelp.Id = 90;
            this.barButtonItemHelpHelp.Name = "barButtonItemHelpHelp";
            // 
            // barSubItem5
            // 
            this.barSubItem5.Caption = "file";
            this.barSubItem5.Id = 78;
            this.barSubItem5.Name = "barSubItem5";
            // 
            // barButtonItemEditInterface
            // 
            this.barButtonItemEditInterface.Caption = "Edit Interface";
            this.barButtonItemEditInterface.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItemEditInterface.Glyph")));
            this.barButtonItemEditInterface.Id = 82;
            this.barButtonItemEditInterface.Name = "barButtonItemEditInterface";
            this.barButtonItemEditInterface.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemEditInterface_ItemClick);
            // 
            // barButtonItem5
            // 
            this.barButtonItem5.Caption = "New Event Log";
            this.barButtonItem5.Id = 89;
            this.barButtonItem5.Name = "barButtonItem5";
            this.barButtonItem5.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ToolbarButtonTestNewEventLogClick);
            // 
            // repositoryItemCheckEditCloseOnIdle
            // 
            this.repositoryItemCheckEditCloseOnIdle.AutoHeight = false;
            this.repositoryItemCheckEditCloseOnIdle.Caption = "";
            this.repositoryItemCheckEditCloseOnIdle.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            this.repositoryItemCheckEditCloseOnIdle.Name = "repositoryItemCheckEditCloseOnIdle";
            // 
            // buttonSend
            // 
            this.buttonSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSend.Appearance.Font = new System.Drawing.Font("Tahoma", 14F);
            this.buttonSend.Appearance.Options.UseFont = true;
            this.buttonSend.Image = global::Lanbevel.ComLog.Properties.Resources.send;
            this.buttonSend.Location = new System.Drawing.Point(564, 2);
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Size = new System.Drawing.Size(117, 45);
            this.buttonSend.TabIndex = 4;
            this.buttonSend.Text = "Send...";
            this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
            // 
            // xtraTabbedMdiManager
            // 
            this.xtraTabbedMdiManager.ClosePageButtonShowMode = DevExpress.XtraTab.ClosePageButtonShowMode.InActiveTabPageAndTabControlHeader;
            this.xtraTabbedMdiManager.Controller = this.barAndDockingController;
            this.xtraTabbedMdiManager.HeaderButtons = DevExpress.XtraTab.TabButtons.Close | DevExpress.XtraTab.TabButtons.Default;
            this.xtraTabbedMdiManager.MdiParent = this;
            this.xtraTabbedMdiManager.SelectedPageChanged += new System.EventHandler(this.OnTabbedMdiManagerSelectedPageChanged);
            // 
            // contextMenuTabs
            // 
            this.contextMenuTabs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.closeToolStripMenuItem,
            this.closeAllButThisToolStripMenuItem,
            this.closeAllToolStripMenuItem,
            this.renameToolStripMenuItem});
            this.contextMenuTabs.Name = "contextMenuStrip1";
            this.contextMenuTabs.Size = new System.Drawing.Size(162, 92);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.closeToolStripMenuItem.Text = "Close";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // closeAllButThisToolStripMenuItem
            // 
            this.closeAllButThisToolStripMenuItem.Name = "closeAllButThisToolStripMenuItem";
            this.closeAllButThisToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.closeAllButThisToolStripMenuItem.Text = "Close all but this";
            this.closeAllButThisToolStripMenuItem.Click += new System.EventHandler(this.closeAllButThisToolStripMenuItem_Click);
            // 
            // closeAllToolStripMenuItem
            // 
            this.closeAllToolStripMenuItem.Name = "closeAllToolStripMenuItem";
            this.closeAllToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.closeAllToolStripMenuItem.Text = "Close all";
            this.closeAllToolStripMenuItem.Click += new System.EventHandler(this.closeAllToolStripMenuItem_Click);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.renameToolStripMenuItem.Text = "Rename";
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // imageListStatusInfo
            // 
            this.imageListStatusInfo.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListStatusInfo.ImageStream")));
            this.imageListStatusInfo.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListStatusInfo.Images.SetKeyName(0, "Help.png");
            this.imageListStatusInfo.Images.SetKeyName(1, "ready.png");
            this.imageListStatusInfo.Images.SetKeyName(2, "Off-04.png");
            this.imageListStatusInfo.Images.SetKeyName(3, "Play_16.png");
            this.imageListStatusInfo.Images.SetKeyName(4, "GlyphPlay.png");
            this.imageListStatusInfo.Images.SetKeyName(5, "GlyphPause.png");
            this.imageListStatusInfo.Images.SetKeyName(6, "GlyphResume.png");
            // 
            // imageListConnectionInfo
            // 
            this.imageListConnectionInfo.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListConnectionInfo.ImageStream")));
            this.imageListConnectionInfo.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListConnectionInfo.Images.SetKeyName(0, "Help.png");
            this.imageListConnectionInfo.Images.SetKeyName(1, "connected.png");
            this.imageListConnectionInfo.Images.SetKeyName(2, "Delete-02_red_16x16.png");
            // 
            // toolTipController
            // 
            this.toolTipController.Rounded = true;
            this.toolTipController.ShowBeak = true;
            this.toolTipController.ToolTipLocation = DevExpress.Utils.ToolTipLocation.RightCenter;
            this.toolTipController.ToolTipType = DevExpress.Utils.ToolTipType.SuperTip;
            // 
            // barCheckItem4
            // 
            this.barCheckItem4.Caption = "autoscroll";
            this.barCheckItem4.Glyph = ((System.Drawing.Image)(resources.GetObject("barCheckItem4.Glyph")));
            this.barCheckItem4.Id = 13;
            this.barCheckItem4.Name = "barCheckItem4";
            // 
            // barCheckItem5
            // 
            this.barCheckItem5.Caption = "autoscroll";
            this.barCheckItem5.Glyph = ((System.Drawing.Image)(resources.GetObject("barCheckItem5.Glyph")));
            this.barCheckItem5.Id = 13;
            this.barCheckItem5.Name = "barCheckItem5";
            // 
            // timerUpdate
            // 
            this.timerUpdate.Enabled = true;
            this.timerUpdate.Interval = 500;
            this.timerUpdate.Tick += new System.EventHandler(this.timerUpdate_Tick);
            // 
            // imageListCloseWhenIdle
            // 
            this.imageListCloseWhenIdle.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCloseWhenIdle.ImageStream")));
            this.imageListCloseWhenIdle.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListCloseWhenIdle.Images.SetKeyName(0, "connect-failure.png");
            this.imageListCloseWhenIdle.Images.SetKeyName(1, "connect-ok.png");
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.buttonSend);
            this.panel1.Controls.Add(this.icxEditor);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.ForeColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(0, 91);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(686, 51);
            this.panel1.TabIndex = 9;
            // 
            // icxEditor
            // 
            this.icxEditor.AllowAllVariables = false;
            this.icxEditor.AllowedVariables = null;
            this.icxEditor.AllowUserFilter = false;
            this.icxEditor.AllowWildCard = false;
            this.icxEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.icxEditor.Appearance.Font = new System.Drawing.Font("Consolas", 12F);
            this.icxEditor.Appearance.Options.UseFont = true;
            this.icxEditor.AutoValidateMessage = false;
            this.icxEditor.CustomFilter = "[Direction] Like \'ToIS\'";
            this.icxEditor.EnterSendsTab = false;
            this.icxEditor.IcxMessageString = null;
            this.icxEditor.Location = new System.Drawing.Point(2, 2);
            this.icxEditor.Name = "icxEditor";
            this.icxEditor.ShowDecodeAsDisplayText = false;
            this.icxEditor.ShowDecodeBox = true;
            this.icxEditor.ShowDecodeTooltip = false;
            this.icxEditor.ShowHistoryCombo = true;
            this.icxEditor.Size = new System.Drawing.Size(559, 47);
            this.icxEditor.TabIndex = 5;
            this.icxEditor.EditValueChanged += new Lanbevel.IcxEditor.UI.Editor.EditValueChangedEventHandler(this.icxEditor_EditValueChanged);
            this.icxEditor.EnterPressed += new Lanbevel.IcxEditor.UI.Editor.EnterPressedEventHandler(this.icxEditor_EnterPressed);
            this.icxEditor.ReplaceMessageVariables += new Lanbevel.IcxEditor.UI.Editor.ReplaceMessageVariablesEventHandler(this.icxEditor_ReplaceMessageVariables);
            this.icxEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.icxEditor_KeyDown);
            // 
            // barButtonItem23
            // 
            this.barButtonItem23.Caption = "Raw Data";
            this.barButtonItem23.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem23.Glyph")));
            this.barButtonItem23.Hint = "Show raw data";
            this.barButtonItem23.Id = 35;
            this.barButtonItem23.Name = "barButtonItem23";
            this.barButtonItem23.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barButtonItem23.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem23_ItemClick);
            // 
            // imageListButtonCapture
            // 
            this.imageListButtonCapture.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButtonCapture.ImageStream")));
            this.imageListButtonCapture.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListButtonCapture.Images.SetKeyName(0, "pause - red.png");
            this.imageListButtonCapture.Images.SetKeyName(1, "play - green.png");
            // 
            // timerFlashPause
            // 
            this.timerFlashPause.Interval = 150;
            this.timerFlashPause.Tick += new System.EventHandler(this.timerFlashPause_Tick);
            // 
            // defaultLookAndFeel
            // 
            this.defaultLookAndFeel.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(886, 596);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelContainer1);
            this.Controls.Add(this.hideContainerBottom);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.KeyPreview = true;
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MinimumSize = new System.Drawing.Size(300, 200);
            this.Name = "FormMain";
            this.Text = "ComLOG";
            this.Activated += new System.EventHandler(this.FormMain_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.Load += new System.EventHandler(this.FormMainLoad);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormMain_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuPrint)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuExport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager)).EndInit();
            this.hideContainerBottom.ResumeLayout(false);
            this.dockPanelHelp.ResumeLayout(false);
            this.dockPanelDetails.ResumeLayout(false);
            this.dockPanel1_Container.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.memoEditDetails.Properties)).EndInit();
            this.dockPanelSend.ResumeLayout(false);
            this.dockPanel2_Container.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditSend.Properties)).EndInit();
            this.panelContainer1.ResumeLayout(false);
            this.dockPanelScripting.ResumeLayout(false);
            this.dockPanel3_Container.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlScripts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewScripts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit1.Properties)).EndInit();
            this.dockPanelHistory.ResumeLayout(false);
            this.controlContainer3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.listBoxHistory)).EndInit();
            this.dockPanelRawData.ResumeLayout(false);
            this.controlContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.dockPanelScriptWindow.ResumeLayout(false);
            this.controlContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEditCloseOnIdle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabbedMdiManager)).EndInit();
            this.contextMenuTabs.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        // These fields stand again (with more) in FormMain.cs; that copy is built.
        #if DUPLICATE_FIELDS
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.Bar barToolbar;
        private DevExpress.XtraBars.BarButtonItem barBILoadData;
        private DevExpress.XtraBars.BarButtonItem barBISaveData;
        private DevExpress.XtraBars.BarButtonItem barBIPrintData;
        private DevExpress.XtraBars.BarButtonItem barBIExportData;
        private DevExpress.XtraBars.BarButtonItem barBIClearData;
        private DevExpress.XtraBars.BarButtonItem barButtonItem6;
        private DevExpress.XtraBars.BarButtonItem barButtonItem8;
        private DevExpress.XtraBars.BarButtonItem barButtonItem9;
        private DevExpress.XtraBars.BarButtonItem barButtonItem10;
        private DevExpress.XtraBars.BarButtonItem barButtonItem11;
        private DevExpress.XtraBars.BarButtonItem barButtonItem12;
        private DevExpress.XtraBars.BarCheckItem barCheckItem1;
        private DevExpress.XtraBars.BarCheckItem barCheckItem2;
        private DevExpress.XtraBars.BarButtonItem barBIAddNewTab;
        private DevExpress.XtraBars.BarStaticItem barStaticItemStatusInfo;
        private DevExpress.XtraBars.BarStaticItem barStaticItemConnectionInfo;
        private DevExpress.XtraBars.BarStaticItem barStaticItemPacketInfo;
        private DevExpress.XtraBars.BarButtonItem barButtonItem14;
        private DevExpress.XtraBars.BarButtonItem barButtonItem15;
        private DevExpress.XtraBars.BarSubItem barSubItem1;
        private DevExpress.XtraBars.BarSubItem barSubItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem16;
        private DevExpress.XtraBars.BarButtonItem barButtonItem17;
        private DevExpress.XtraBars.BarButtonItem barButtonItem18;
        private DevExpress.XtraBars.BarButtonItem barButtonItem19;
        private DevExpress.XtraBars.BarSubItem barSubItemMenuTest;
        private DevExpress.XtraBars.BarButtonItem barButtonItem20;
        private DevExpress.XtraBars.BarButtonItem barButtonItem21;
        private DevExpress.XtraBars.BarButtonItem barButtonItem22;
        private DevExpress.XtraBars.BarMdiChildrenListItem barMdiChildrenListItem1;
        private DevExpress.XtraBars.BarSubItem barSubItem4;
        private DevExpress.XtraBars.BarButtonItem barButtonItem23;
        private DevExpress.XtraBars.BarButtonItem barButtonItemScriptsOpenFolder;
        private DevExpress.XtraBars.BarButtonItem barButtonItemScriptsOpenScriptWindow;
        private DevExpress.XtraBars.BarButtonItem barButtonItem26;
        private DevExpress.XtraBars.BarButtonItem barButtonItem27;
        private DevExpress.XtraBars.BarButtonItem barButtonItem28;
        private DevExpress.XtraBars.BarButtonItem barButtonItem29;
        private DevExpress.XtraBars.BarButtonItem barButtonItemRawDataClear;
        private DevExpress.XtraBars.BarButtonItem barButtonItemRawDataCopy;
        private DevExpress.XtraBars.BarCheckItem barCheckItem3;
        private DevExpress.XtraBars.BarButtonItem barButtonItemScriptsEditScript;
        private DevExpress.XtraBars.BarButtonItem barButtonItem24;
        private DevExpress.XtraBars.BarButtonItem barButtonItem25;
        private DevExpress.XtraBars.BarButtonItem barButtonItem30;
        private DevExpress.XtraBars.BarButtonItem popupMenuHtml;
        private DevExpress.XtraBars.BarButtonItem popupMenuExcelViaHtml;
        private DevExpress.XtraBars.BarButtonItem popupMenuExportExcel;
        private DevExpress.XtraBars.BarButtonItem popupMenuText;
        private DevExpress.XtraBars.BarButtonItem popupMenuPdf;
        private DevExpress.XtraBars.PopupMenu popupMenuPrint;
        private DevExpress.XtraBars.BarStaticItem barStaticItem1;
        private DevExpress.XtraBars.PopupMenu popupMenuExport;
        private DevExpress.XtraBars.BarCheckItem barCILogToFile;
        private DevExpress.XtraBars.BarCheckItem barCheckItemCloseWhenIdle;
        private DevExpress.XtraBars.BarStaticItem barStaticItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraBars.BarButtonItem barButtonItemPreferences;
        private DevExpress.XtraBars.BarButtonItem barButtonItemShowHistory;
        private DevExpress.XtraBars.BarButtonItem barButtonItemShowDetails;
        private DevExpress.XtraBars.BarCheckItem barCheckItem6;
        private DevExpress.XtraBars.BarButtonItem barButtonItemShowScripts;
        private DevExpress.XtraBars.BarButtonItem barButtonItem4;
        private DevExpress.XtraBars.BarButtonItem barButtonItemPrintSelectedRows;
        private DevExpress.XtraBars.BarButtonItem barButtonItemOpenLogsFolder;
        private DevExpress.XtraBars.BarSubItem barSubItem3;
        private DevExpress.XtraBars.BarButtonItem barButtonItemHelpAbout;
        private DevExpress.XtraBars.BarButtonItem barButtonItemHelpFixBCOD;
        private DevExpress.XtraBars.BarButtonItem barButtonItemHelpHelp;
        private DevExpress.XtraBars.BarSubItem barSubItem5;
        private Lanbevel.IcxEditor.UI.Editor icxEditor;
        private DevExpress.XtraBars.BarCheckItem barCheckItemSuspendDataIO;
        private DevExpress.XtraBars.BarButtonItem barButtonItemEditInterface;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.Docking.DockPanel dockPanelHelp;
        private DevExpress.XtraBars.Docking.ControlContainer controlContainer4;
        private DevExpress.XtraBars.Docking.DockPanel dockPanelRawData;
        private DevExpress.XtraBars.Docking.ControlContainer controlContainer1;
        private Lanbevel.ComLog.ScriptDockPanel dockPanelScriptWindow;
        private DevExpress.XtraBars.Docking.ControlContainer controlContainer2;
        public DevExpress.XtraBars.Docking.DockPanel panelContainer1;
        private DevExpress.XtraBars.Docking.DockPanel dockPanelSend;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel2_Container;
        private DevExpress.XtraBars.Docking.DockPanel dockPanelScripting;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel3_Container;
        private DevExpress.XtraGrid.GridControl gridControlScripts;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewScripts;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn colScriptButtonPlay;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn colScriptButtonStop;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn8;
        private DevExpress.XtraBars.Docking.DockPanel dockPanelDetails;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel1_Container;
        private DevExpress.XtraEditors.MemoEdit memoEditDetails;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditSend;
        private System.Windows.Forms.ImageList imageListDockManager;
        private DevExpress.XtraEditors.MemoEdit memoEdit1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar4;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl1;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.Docking.DockManager dockManager;
        private DevExpress.XtraBars.Docking.AutoHideContainer hideContainerBottom;
        private DevExpress.XtraBars.Bar barMenu;
        private DevExpress.XtraBars.BarButtonItem barButtonItemErrorLog;
        private DevExpress.XtraBars.BarCheckItem barCheckShowDate;
        private DevExpress.XtraBars.BarSubItem barSubItemCI;
        private DevExpress.XtraBars.BarCheckItem barCheckItemDisableChallengeResponse;
        private DevExpress.XtraBars.BarButtonItem barButtonItemHideCIMenu;
        private DevExpress.XtraEditors.SimpleButton buttonSend;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl2;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl3;

        private LineNumbers.LineNumbers_For_RichTextBox lineNumbers_For_RichTextBox1;
        private System.Windows.Forms.RichTextBox richTextBoxScriptWindow;
        private System.Windows.Forms.RichTextBox richTextBoxRawData;

        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraTabbedMdi.XtraTabbedMdiManager xtraTabbedMdiManager;
        private System.Windows.Forms.ContextMenuStrip contextMenuTabs;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeAllButThisToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.ImageList imageListStatusInfo;
        private System.Windows.Forms.ImageList imageListConnectionInfo;
        private System.Windows.Forms.ImageList imageListCloseWhenIdle;
        private System.Windows.Forms.Panel panel1;
        private DevExpress.XtraBars.Docking.DockPanel dockPanelHistory;
        private DevExpress.XtraBars.Docking.ControlContainer controlContainer3;
        private DevExpress.Utils.ToolTipController toolTipController;
        private DevExpress.XtraBars.BarCheckItem barCheckItem4;
        private DevExpress.XtraBars.BarCheckItem barCheckItem5;
        private DevExpress.XtraEditors.ListBoxControl listBoxHistory;
        private DevExpress.XtraBars.BarButtonItem barButtonItem5;
        private DevExpress.XtraBars.BarButtonItem barBISaveAll;
        private DevExpress.XtraBars.BarButtonItem barBISaveAllToolBar;
        private DevExpress.XtraBars.BarButtonItem barBICloseAll;
        private DevExpress.XtraBars.BarButtonItem barBICloseAllToolBar;
        private System.Windows.Forms.ImageList imageListButtonCapture;
        private System.Windows.Forms.Timer timerFlashPause;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEditCloseOnIdle;
        private System.Windows.Forms.Timer timerUpdate;
        private DevExpress.XtraBars.BarCheckItem barCheckItemTCPAutoReconnect;
        private DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel;
        #endif
    }
}
