using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraNavBar;
using IPStationConfig.IPStation.Controls;

namespace IPStationConfig.IPStation
{
	/// <summary>
	/// The designer part of the main form (the original designer file is not in the repository):
	/// bars and menus, the station grid with its bands and columns, the docking panel with the
	/// presets, ping and custom-message groups, timers and images.
	/// </summary>
	public partial class IPStationConfigForm
	{
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private BarButtonItem NewButton(string name, string caption, ItemClickEventHandler click, Keys shortcut = Keys.None)
		{
			var item = new BarButtonItem { Name = name, Caption = caption };
			if (click != null) item.ItemClick += click;
			if (shortcut != Keys.None) item.ItemShortcut = new BarShortcut(shortcut);
			barManager.Items.Add(item);
			return item;
		}

		private BarSubItem NewSubItem(string name, string caption, params BarItem[] items)
		{
			var item = new BarSubItem { Name = name, Caption = caption };
			foreach (var i in items) item.LinksPersistInfo.Add(new LinkPersistInfo(i));
			barManager.Items.Add(item);
			return item;
		}

		private MyBandedGridColumn NewColumn(string name, string fieldName, string caption, GridBand band, bool allowEdit = true)
		{
			var column = new MyBandedGridColumn { Name = name, FieldName = fieldName, Caption = caption, OwnerBand = band, Visible = true, Width = 90 };
			column.OptionsColumn.AllowEdit = allowEdit;
			band.Columns.Add(column);
			gvStations.Columns.Add(column);
			return column;
		}

		private T Place<T>(T control, Control parent, int x, int y, int width, string text = null) where T : Control
		{
			control.Location = new Point(x, y);
			control.Width = width;
			if (text != null) control.Text = text;
			parent.Controls.Add(control);
			return control;
		}

		private void InitializeComponent()
		{
			components = new Container();
			var resources = new ComponentResourceManager(typeof(IPStationConfigForm));
			SuspendLayout();

			// ---- images ----
			imageListNetStatus = new ImageList(components);
			for (int i = 0; i < 7; i++)
				imageListNetStatus.Images.Add((Image)resources.GetObject("imageListNetStatus.Images" + i));
			imgListConnectionState = new ImageList(components);
			defaultToolTipController = new DefaultToolTipController(components);
			defaultToolTipController.DefaultController.GetActiveObjectInfo += defaultToolTipController_DefaultController_GetActiveObjectInfo;

			// ---- repository items ----
			repositoryItemComboBox1 = new RepositoryItemComboBox();
			repositoryItemLookUpEdit1 = new RepositoryItemLookUpEdit();
			repositoryItemImageComboBox1 = new RepositoryItemImageComboBox();
			repositoryItemTextEdit1 = new RepositoryItemTextEdit();
			repositoryItemTextEdit2 = new RepositoryItemTextEdit();
			repositoryItemTextEdit3 = new RepositoryItemTextEdit();
			repositoryItemTextEdit4 = new RepositoryItemTextEdit();
			repositoryItemColorEditMarkEdit = new RepositoryItemColorEdit();
			repositoryItemCheckEdit1 = new RepositoryItemCheckEdit();
			repositoryItemCheckEdit2 = new RepositoryItemCheckEdit();
			repositoryItemTextEditPassword = new RepositoryItemTextEdit();
			repositoryItemTextEditPassword.PasswordChar = '*';
			repositoryItemTextEditLogonPassword = new RepositoryItemTextEdit();
			repositoryItemTextEditLogonPassword.PasswordChar = '*';
			repositoryItemTextEditDescription = new RepositoryItemTextEdit();
			repositoryItemTextEditHostName = new RepositoryItemTextEdit();
			repositoryItemTextLogonUserName = new RepositoryItemTextEdit();
			repositoryItemTextEditIpAdressFilterRow = new RepositoryItemTextEdit();
			repositoryItemComboBoxSpeedDuplex = new RepositoryItemComboBox();
			repositoryItemLookUpEditSpeedDuplex = new RepositoryItemLookUpEdit();
			repositoryItemComboBoxBootMode = new RepositoryItemComboBox();
			repositoryItemLookUpBootMode = new RepositoryItemLookUpEdit();
			repositoryItemSpinEditVlanTagPriority = new RepositoryItemSpinEdit();
			repositoryItemSpinEditVlanTagCFI = new RepositoryItemSpinEdit();
			repositoryItemSpinEditVlanTagVID = new RepositoryItemSpinEdit();
			repositoryItemButtonEditIPEI = new RepositoryItemButtonEdit();
			repositoryItemButtonEditFooSend = new RepositoryItemButtonEdit();
			repositoryItemRadioGroup1 = new RepositoryItemRadioGroup();
			connectionState1ImgCombo = new RepositoryItemImageComboBox();
			connectionState2ImgCombo = new RepositoryItemImageComboBox();
			connectionState3ImgCombo = new RepositoryItemImageComboBox();

			// ---- bars ----
			barAndDockingController1 = new BarAndDockingController(components);
			barManager = new BarManager(components);
			barManager.BeginInit();
			barManager.Controller = barAndDockingController1;
			barMainMenu = new Bar { BarName = "Main menu", Text = "Main menu", DockStyle = BarDockStyle.Top, DockRow = 0 };
			barToolBar = new Bar { BarName = "Tools", Text = "Tools", DockStyle = BarDockStyle.Top, DockRow = 1 };
			barStatus = new Bar { BarName = "Status bar", Text = "Status bar", DockStyle = BarDockStyle.Bottom };
			barManager.Bars.AddRange(new[] { barMainMenu, barToolBar, barStatus });
			barManager.MainMenu = barMainMenu;
			barManager.StatusBar = barStatus;

			bbiLoad = NewButton("bbiLoad", "&Open...", bbiLoad_ItemClick, Keys.Control | Keys.O);
			bbiSave = NewButton("bbiSave", "&Save...", bbiSave_ItemClick, Keys.Control | Keys.S);
			bbiPrint = NewButton("bbiPrint", "&Print preview...", bbiPrint_ItemClick, Keys.Control | Keys.P);
			btnMRU1 = NewButton("btnMRU1", "[MRU1]", btnFileMru_ItemClick);
			btnMRU2 = NewButton("btnMRU2", "[MRU2]", btnFileMru_ItemClick);
			btnMRU3 = NewButton("btnMRU3", "[MRU3]", btnFileMru_ItemClick);
			btnMRU4 = NewButton("btnMRU4", "[MRU4]", btnFileMru_ItemClick);
			btnMRU5 = NewButton("btnMRU5", "[MRU5]", btnFileMru_ItemClick);
			btnExit = NewButton("btnExit", "E&xit", btnExit_ItemClick);
			btntoEXCEL = NewButton("btntoEXCEL", "to &Excel...", btntoEXCEL_ItemClick);
			btntoHTML = NewButton("btntoHTML", "to &HTML...", btntoHTML_ItemClick);
			btntoTXT = NewButton("btntoTXT", "to &Text...", btntoTXT_ItemClick);
			subExportSettings = NewSubItem("subExportSettings", "&Export", btntoEXCEL, btntoHTML, btntoTXT);
			subFile = NewSubItem("subFile", "&File", bbiLoad, bbiSave, subExportSettings, bbiPrint, btnMRU1, btnMRU2, btnMRU3, btnMRU4, btnMRU5, btnExit);
			subFile.Popup += subFile_Popup;

			bbiQueryStations = NewButton("bbiQueryStations", "&Query stations", bbiQueryStations_ItemClick, Keys.F5);
			bbiQueryRemoteStation = NewButton("bbiQueryRemoteStation", "Query &remote stations...", null);
			bbiQueryRemoteStation.Visibility = BarItemVisibility.Never;
			bbiReadSettings = NewButton("bbiReadSettings", "&Read settings", bbiReadSettings_ItemClick);
			popMwsAll = NewButton("popMwsAll", "write &all", popMwsAll_ItemClick);
			popMwsModified = NewButton("popMwsModified", "write &modified", popMwsModified_ItemClick);
			popMwsSelected = NewButton("popMwsSelected", "write &selected", popMwsSelected_ItemClick);
			popupMenuWriteSettings = new PopupMenu(components) { Manager = barManager, Name = "popupMenuWriteSettings" };
			popupMenuWriteSettings.LinksPersistInfo.AddRange(new[] { new LinkPersistInfo(popMwsAll), new LinkPersistInfo(popMwsModified), new LinkPersistInfo(popMwsSelected) });
			bbiWriteSettings = NewButton("bbiWriteSettings", "&Write settings", bbiWriteSettings_ItemClick);
			bbiWriteSettings.ButtonStyle = BarButtonStyle.DropDown;
			bbiWriteSettings.DropDownControl = popupMenuWriteSettings;
			bbiSetPassword = NewButton("bbiSetPassword", "Set &password...", bbiSetPassword_ItemClick);
			bbiSetFactoryDefault = NewButton("bbiSetFactoryDefault", "Set &factory default", bbiSetFactoryDefault_ItemClick);
			bbiDownloadFirmware = NewButton("bbiDownloadFirmware", "&Download firmware...", bbiDownloadFirmware_ItemClick);
			bbiAbort = NewButton("bbiAbort", "&Abort", bbiAbort_ItemClick);
			btnClearSettings = NewButton("btnClearSettings", "&Clear list", btnClearSettings_ItemClick);
			bbiShowSendCustomCommand = NewButton("bbiShowSendCustomCommand", "Send &custom message...", bbiShowSendCustomCommand_ItemClick);
			bbiEditIpeiTable = NewButton("bbiEditIpeiTable", "Edit IPEI table", null);
			subStation = NewSubItem("subStation", "&Station", bbiQueryStations, bbiReadSettings, bbiWriteSettings, bbiSetPassword, bbiSetFactoryDefault, bbiDownloadFirmware, btnClearSettings, bbiShowSendCustomCommand);

			barListItemAdapters = new BarListItem { Name = "barListItemAdapters", Caption = "&Network adapter" };
			barListItemAdapters.ListItemClick += barListItem_ListItemClick;
			barManager.Items.Add(barListItemAdapters);
			btnAutoQuerySettings = NewButton("btnAutoQuerySettings", "&Auto query settings", btnAutoQuerySettings_ItemClick);
			btnAutoQuerySettings.ButtonStyle = BarButtonStyle.Check;
			btnOptions = NewButton("btnOptions", "&Options...", btnOptions_ItemClick);
			bbiResetGridLayout = NewButton("bbiResetGridLayout", "Reset &grid layout", bbiResetGridLayout_ItemClick);
			bbiResetMenuLayout = NewButton("bbiResetMenuLayout", "Reset &menu layout", bbiResetMenuLayout_ItemClick);
			bbiCustomizeLookAndFeel = NewButton("bbiCustomizeLookAndFeel", "&Look and feel", null);
			subOptions = NewSubItem("subOptions", "&Options", barListItemAdapters, btnAutoQuerySettings, btnOptions, bbiResetGridLayout, bbiResetMenuLayout);

			btnHelpTopics = NewButton("btnHelpTopics", "&Help topics", btnHelpTopics_ItemClick, Keys.F1);
			btnAbout = NewButton("btnAbout", "&About...", btnAbout_ItemClick);
			subHelp = NewSubItem("subHelp", "&Help", btnHelpTopics, btnAbout);

			btnshowlog = NewButton("btnshowlog", "show log", btnshowlog_ItemClick);
			btnallowgridcustomization = NewButton("btnallowgridcustomization", "allow grid customization", btnAllowGridCustomization_ItemClick);
			btnHideCImenu = NewButton("btnHideCImenu", "hide menu", btnHideCImenu_ItemClick);
			btnGroupBySubscriber = new BarCheckItem { Name = "btnGroupBySubscriber", Caption = "group by subscriber" };
			barManager.Items.Add(btnGroupBySubscriber);
			bciShowLoginCredentials = new BarCheckItem { Name = "bciShowLoginCredentials", Caption = "show login credentials" };
			barManager.Items.Add(bciShowLoginCredentials);
			barCheckItem1 = new BarCheckItem { Name = "barCheckItem1" };
			subCI = NewSubItem("subCI", "&CI", btnshowlog, btnallowgridcustomization, btnHideCImenu);
			bbiHideBctMenu = NewButton("bbiHideBctMenu", "hide menu", null);
			btnOpenWiDiagFolder = NewButton("btnOpenWiDiagFolder", "open diagnostics folder", null);
			subBCT = NewSubItem("subBCT", "&BCT", bbiEditIpeiTable, btnOpenWiDiagFolder, bbiHideBctMenu);
			btnResetGridLayout = bbiResetGridLayout;
			barButtonItem1 = NewButton("barButtonItem1", "", null);
			barButtonItem2 = NewButton("barButtonItem2", "", null);
			barButtonItem3 = NewButton("barButtonItem3", "", null);
			barButtonItem4 = NewButton("barButtonItem4", "", null);
			barButtonItem5 = NewButton("barButtonItem5", "", null);
			barButtonItem6 = NewButton("barButtonItem6", "", null);
			barEditItem1 = new BarEditItem { Name = "barEditItem1" };
			barEditItemFooSend = new BarEditItem { Name = "barEditItemFooSend", Edit = repositoryItemButtonEditFooSend };

			barStaticItemInfo = new BarStaticItem { Name = "barStaticItemInfo", Caption = "ready!", AutoSize = BarStaticItemSize.Spring };
			barStaticItemNet = new BarStaticItem { Name = "barStaticItemNet", Caption = "" };
			barManager.Items.Add(barStaticItemInfo);
			barManager.Items.Add(barStaticItemNet);

			barMainMenu.LinksPersistInfo.AddRange(new[] { new LinkPersistInfo(subFile), new LinkPersistInfo(subStation), new LinkPersistInfo(subOptions), new LinkPersistInfo(subHelp), new LinkPersistInfo(subCI), new LinkPersistInfo(subBCT) });
			barToolBar.LinksPersistInfo.AddRange(new[] { new LinkPersistInfo(bbiLoad), new LinkPersistInfo(bbiSave), new LinkPersistInfo(bbiQueryStations, true), new LinkPersistInfo(bbiReadSettings), new LinkPersistInfo(bbiWriteSettings), new LinkPersistInfo(bbiAbort), new LinkPersistInfo(bbiPrint, true) });
			barStatus.LinksPersistInfo.AddRange(new[] { new LinkPersistInfo(barStaticItemInfo), new LinkPersistInfo(barStaticItemNet) });

			popupMenuGrid = new PopupMenu(components) { Manager = barManager, Name = "popupMenuGrid" };

			barDockControl1 = new BarDockControl { Dock = DockStyle.Top };
			barDockControl2 = new BarDockControl { Dock = DockStyle.Bottom };
			barDockControl3 = new BarDockControl { Dock = DockStyle.Left };
			barDockControl4 = new BarDockControl { Dock = DockStyle.Right };
			barManager.DockControls.AddRange(new[] { barDockControl1, barDockControl2, barDockControl3, barDockControl4 });

			// ---- station grid ----
			gcStations = new MyGridControl { Name = "gcStations", Dock = DockStyle.Fill };
			gcStations.BeginInit();
			gvStations = new MyBandedGridView(gcStations) { Name = "gvStations" };
			gridBandMain = new GridBand { Name = "gridBandMain", Caption = "Station" };
			gridBandGeneral = new GridBand { Name = "gridBandGeneral", Caption = "General" };
			gridBandAddress = new GridBand { Name = "gridBandAddress", Caption = "Address" };
			gridBandFallback = new GridBand { Name = "gridBandFallback", Caption = "Fallback", Tag = "Fallback" };
			gridBandVlan = new GridBand { Name = "gridBandVlan", Caption = "VLAN", Tag = "VLAN" };
			gridBandSNMP = new GridBand { Name = "gridBandSNMP", Caption = "SNMP", Tag = "SNMP" };
			gridBandInvisible = new GridBand { Name = "gridBandInvisible", Caption = "CI" };
			gvStations.Bands.AddRange(new[] { gridBandMain, gridBandGeneral, gridBandAddress, gridBandFallback, gridBandVlan, gridBandSNMP, gridBandInvisible });

			gvStations.OptionsSelection.MultiSelect = true;
			gvStations.OptionsView.ShowAutoFilterRow = true;
			gvStations.OptionsView.ShowGroupPanel = false;
			gvStations.OptionsView.ColumnAutoWidth = false;
			colStatus = NewColumn("colStatus", "Status", "Status", gridBandMain, false);
			colColor = NewColumn("colColor", "MarkColor", "Color", gridBandMain);
			colColor.ColumnEdit = repositoryItemColorEditMarkEdit;
			colMac = NewColumn("colMac", "MacAddress", "Mac", gridBandMain, false);
			colIpAddress = NewColumn("colIpAddress", "IPAddress", "IP-Address", gridBandAddress);
			colSubnetMask = NewColumn("colSubnetMask", "SubnetMask", "Subnet mask", gridBandAddress);
			colRouterIp = NewColumn("colRouterIp", "RouterIP", "Router-IP", gridBandAddress);
			colCardIp = NewColumn("colCardIp", "CentralIP", "Central-IP", gridBandAddress);
			colPort = NewColumn("colPort", "FirstPort", "Port", gridBandAddress);
			colStation = NewColumn("colStation", "StationTypeString", "Station", gridBandMain, false);
			colVersion = NewColumn("colVersion", "VersionString", "Version", gridBandMain, false);
			colOnline = NewColumn("colOnline", "OnlineStatus", "Online", gridBandMain, false);
			colIsModified = NewColumn("colIsModified", "IsModified", "Modified", gridBandMain, false);
			colRead = NewColumn("colRead", "SettingsRead", "Read", gridBandMain, false);
			colCallNr = NewColumn("colCallNr", "CallNr", "CallNr", gridBandGeneral);
			colDesc = NewColumn("colDesc", "Description", "Description", gridBandGeneral);
			colDesc.ColumnEdit = repositoryItemTextEditDescription;
			colHostName = NewColumn("colHostName", "HostName", "Host name", gridBandGeneral);
			colHostName.ColumnEdit = repositoryItemTextEditHostName;
			colDevicePassword = NewColumn("colDevicePassword", "Password", "Password", gridBandGeneral);
			colDevicePassword.ColumnEdit = repositoryItemTextEditPassword;
			colLogonUser = NewColumn("colLogonUser", "LogonUserName", "Logon user", gridBandGeneral);
			colLogonUser.ColumnEdit = repositoryItemTextLogonUserName;
			colLogonPassword = NewColumn("colLogonPassword", "LogonPassword", "Logon password", gridBandGeneral);
			colLogonPassword.ColumnEdit = repositoryItemTextEditLogonPassword;
			colEbInterface = NewColumn("colEbInterface", "EBInterface", "EB-Interface", gridBandGeneral, false);
			colUplink = NewColumn("colUplink", "SpeedDuplexUplinkString", "Uplink", gridBandGeneral);
			colUplink.ColumnEdit = repositoryItemComboBoxSpeedDuplex;
			colDownlink = NewColumn("colDownlink", "SpeedDuplexDownlinkString", "Downlink", gridBandGeneral);
			colDownlink.ColumnEdit = repositoryItemComboBoxSpeedDuplex;
			colBootMode = NewColumn("colBootMode", "BootModeString", "Boot mode", gridBandGeneral);
			colBootMode.ColumnEdit = repositoryItemComboBoxBootMode;
			colDynLogon = NewColumn("colDynLogon", "DynamicLogin", "Dyn. logon", gridBandGeneral);
			colDhcp = NewColumn("colDhcp", "EnableDHCP", "DHCP", gridBandGeneral);
			colGarpActive = NewColumn("colGarpActive", "GarpActive", "GARP", gridBandGeneral);
			colDisableDownlinkPort = NewColumn("colDisableDownlinkPort", "DisableDownlink", "Downlink off", gridBandGeneral);
			colOfflineLed = NewColumn("colOfflineLed", "OfflineLed", "Offline LED", gridBandGeneral);
			colConnectionState1 = NewColumn("colConnectionState1", "Connection1", "Connection 1", gridBandGeneral, false);
			colConnectionState2 = NewColumn("colConnectionState2", "Connection2", "Connection 2", gridBandGeneral, false);
			colConnectionState3 = NewColumn("colConnectionState3", "Connection3", "Connection 3", gridBandGeneral, false);
			colCardIp2 = NewColumn("colCardIp2", "FallbackIP", "Fallback-IP", gridBandFallback);
			colPort2 = NewColumn("colPort2", "FallbackPort", "Fallback port", gridBandFallback);
			colCardIp3 = NewColumn("colCardIp3", "FallbackIP3", "Fallback-IP 2", gridBandFallback);
			colPort3 = NewColumn("colPort3", "FallbackPort3", "Fallback port 2", gridBandFallback);
			colVlanTag = NewColumn("colVlanTag", "VlanTag", "VLAN tag", gridBandVlan);
			colVlanPriority = NewColumn("colVlanPriority", "VlanTagPriority", "Priority", gridBandVlan);
			colVlanPriority.ColumnEdit = repositoryItemSpinEditVlanTagPriority;
			colVlanCfi = NewColumn("colVlanCfi", "VlanTagCFI", "CFI", gridBandVlan);
			colVlanCfi.ColumnEdit = repositoryItemSpinEditVlanTagCFI;
			colVlanVid = NewColumn("colVlanVid", "VlanTagVID", "VID", gridBandVlan);
			colVlanVid.ColumnEdit = repositoryItemSpinEditVlanTagVID;
			colSnmpOnOff = NewColumn("colSnmpOnOff", "SnmpOnOff", "SNMP", gridBandSNMP);
			colSnmpIp = NewColumn("colSnmpIp", "SnmpIP", "SNMP-IP", gridBandSNMP);
			colSnmpSubnetMask = NewColumn("colSnmpSubnetMask", "SnmpSubnetMask", "SNMP subnet mask", gridBandSNMP);
			colSnmpTrapIp1 = NewColumn("colSnmpTrapIp1", "SnmpTrapIP1", "Trap-IP 1", gridBandSNMP);
			colSnmpTrapPort1 = NewColumn("colSnmpTrapPort1", "SnmpTrapPort1", "Trap port 1", gridBandSNMP);
			colSnmpTrapIp2 = NewColumn("colSnmpTrapIp2", "SnmpTrapIP2", "Trap-IP 2", gridBandSNMP);
			colSnmpTrapPort2 = NewColumn("colSnmpTrapPort2", "SnmpTrapPort2", "Trap port 2", gridBandSNMP);
			colUnboundGroupByMac = NewColumn("colUnboundGroupByMac", "MacAddressParent", "Parent", gridBandInvisible, false);
			colWebserverPort = NewColumn("colWebserverPort", "IPEI", "IPEI", gridBandInvisible, false);
			colConverter = NewColumn("colConverter", "FirmwareTypeString", "Firmware", gridBandInvisible, false);
			myBandedGridColumn1 = NewColumn("myBandedGridColumn1", "RFPI0", "RFPI", gridBandInvisible, false);
			gridBandInvisible.Visible = false;

			gvStations.CellValueChanged += gvStations_CellValueChanged;
			gvStations.CellValueChanging += gvStations_CellValueChanging;
			gvStations.FocusedRowChanged += gvStations_FocusedRowChanged;
			gvStations.SelectionChanged += gvStations_SelectionChanged;
			gvStations.RowStyle += gvStations_RowStyle;
			gvStations.RowCellStyle += gvStations_RowCellStyle;
			gvStations.ShownEditor += gvStations_ShownEditor;
			gvStations.HiddenEditor += gvStations_HiddenEditor;
			gvStations.ValidatingEditor += gvStations_ValidatingEditor;
			gvStations.KeyDown += gvStations_KeyDown;
			gvStations.MouseWheel += gvStations_MouseWheel;
			gvStations.LostFocus += gvStations_LostFocus;
			gcStations.MainView = gvStations;
			gcStations.EndInit();

			// ---- detail view (card of the focused station, hidden) ----
			gridControlCardView = new GridControl { Name = "gridControlCardView", Dock = DockStyle.Fill };
			layoutViewDetail = new LayoutView { Name = "layoutViewDetail" };
			layoutViewCard1 = new LayoutViewCard();
			gridControlCardView.MainView = layoutViewDetail;

			// ---- docking panels ----
			dockManager = new DockManager(components);
			dockManager.BeginInit();
			dockPanel1 = new DockPanel { Name = "dockPanel1", Text = "Presets", Dock = DockingStyle.Left, Width = 250 };
			dockPanel1_Container = new ControlContainer { Name = "dockPanel1_Container" };
			dockPanel1.Controls.Add(dockPanel1_Container);
			dockPanelDetailView = new DockPanel { Name = "dockPanelDetailView", Text = "Details", Dock = DockingStyle.Right, Width = 250 };
			dockPanel2_Container = new ControlContainer { Name = "dockPanel2_Container" };
			dockPanel2_Container.Controls.Add(gridControlCardView);
			dockPanelDetailView.Controls.Add(dockPanel2_Container);
			dockManager.RootPanels.AddRange(new[] { dockPanel1, dockPanelDetailView });

			navBarControl = new NavBarControl { Name = "navBarControl", Dock = DockStyle.Fill };
			navBarControl.BeginInit();
			dockPanel1_Container.Controls.Add(navBarControl);

			// presets: default values for the selected rows
			navBarGroupControlContainerPresets = new NavBarGroupControlContainer { Name = "navBarGroupControlContainerPresets" };
			var p = navBarGroupControlContainerPresets;
			cbAutoIncrementIP = Place(new CheckEdit { Name = "cbAutoIncrementIP", Checked = true }, p, 4, 4, 200, "auto-increment IP");
			label2 = Place(new Label { Name = "label2" }, p, 4, 30, 70, "IP:");
			tbDefaultIP = Place(new TextEditIP { Name = "tbDefaultIP" }, p, 76, 28, 110);
			btSetDefaultIP = Place(new SimpleButton { Name = "btSetDefaultIP" }, p, 190, 27, 40, "set");
			label3 = Place(new Label { Name = "label3" }, p, 4, 56, 70, "Subnet:");
			tbDefaultSubnet = Place(new TextEditIP { Name = "tbDefaultSubnet" }, p, 76, 54, 110);
			btSetDefaultSubnet = Place(new SimpleButton { Name = "btSetDefaultSubnet" }, p, 190, 53, 40, "set");
			label4 = Place(new Label { Name = "label4" }, p, 4, 82, 70, "Router:");
			tbDefaultRouterIP = Place(new TextEditIP { Name = "tbDefaultRouterIP" }, p, 76, 80, 110);
			btSetDefaultRouterIP = Place(new SimpleButton { Name = "btSetDefaultRouterIP" }, p, 190, 79, 40, "set");
			label5 = Place(new Label { Name = "label5" }, p, 4, 108, 70, "Central IP:");
			tbDefaultCentralIP = Place(new TextEditIP { Name = "tbDefaultCentralIP" }, p, 76, 106, 110);
			btSetDefaultCentralIP = Place(new SimpleButton { Name = "btSetDefaultCentralIP" }, p, 190, 105, 40, "set");
			label6 = Place(new Label { Name = "label6" }, p, 4, 134, 70, "Port:");
			tbDefaultFirstPort = Place(new TextEdit { Name = "tbDefaultFirstPort" }, p, 76, 132, 110);
			btSetDefaultFirstPort = Place(new SimpleButton { Name = "btSetDefaultFirstPort" }, p, 190, 131, 40, "set");
			label1 = Place(new Label { Name = "label1" }, p, 4, 160, 70, "CallNr:");
			tbDefaultCallNr = Place(new TextEdit { Name = "tbDefaultCallNr" }, p, 76, 158, 110);
			btSetDefaultCallNr = Place(new SimpleButton { Name = "btSetDefaultCallNr" }, p, 190, 157, 40, "set");
			label10 = Place(new Label { Name = "label10" }, p, 4, 186, 70, "Description:");
			tbDefaultDesc = Place(new TextEdit { Name = "tbDefaultDesc" }, p, 76, 184, 110);
			btSetDefaultDesc = Place(new SimpleButton { Name = "btSetDefaultDesc" }, p, 190, 183, 40, "set");
			panel3 = Place(new Panel { Name = "panel3", Height = 26 }, p, 0, 210, 240);
			label11 = Place(new Label { Name = "label11" }, panel3, 4, 4, 70, "{n} start:");
			tbPlaceholderStart = Place(new TextEdit { Name = "tbPlaceholderStart" }, panel3, 76, 2, 40);
			label12 = Place(new Label { Name = "label12" }, panel3, 120, 4, 60, "increment:");
			tbPlaceholderIncrement = Place(new TextEdit { Name = "tbPlaceholderIncrement" }, panel3, 182, 2, 40);
			btSetDefaultIP.Click += btSetDefaultIP_Click;
			btSetDefaultSubnet.Click += btSetDefaultSubnet_Click;
			btSetDefaultRouterIP.Click += btSetDefaultRouterIP_Click;
			btSetDefaultCentralIP.Click += btSetDefaultCentralIP_Click;
			btSetDefaultFirstPort.Click += btSetDefaultFirstPort_Click;
			btSetDefaultCallNr.Click += btSetDefaultCallNr_Click;
			btSetDefaultDesc.Click += btSetDefaultDesc_Click;
			tbDefaultFirstPort.Validating += tbDefaultFirstPort_Validating;

			// ping
			navBarGroupControlContainer2 = new NavBarGroupControlContainer { Name = "navBarGroupControlContainer2" };
			var q = navBarGroupControlContainer2;
			label9 = Place(new Label { Name = "label9" }, q, 4, 6, 70, "Target IP:");
			tbPingTargetIP = Place(new TextEditIP { Name = "tbPingTargetIP" }, q, 76, 4, 110);
			btPing = Place(new SimpleButton { Name = "btPing" }, q, 190, 3, 40, "ping");
			tbPingResult = Place(new TextEdit { Name = "tbPingResult" }, q, 4, 30, 226);
			mePingError = Place(new MemoEdit { Name = "mePingError", Height = 70 }, q, 4, 54, 226);
			btPing.Click += btPing_Click;

			// custom message
			navBarGroupControlContainer1 = new NavBarGroupControlContainer { Name = "navBarGroupControlContainer1" };
			teSendCustomMsg = Place(new TextEdit { Name = "teSendCustomMsg" }, navBarGroupControlContainer1, 4, 4, 180);
			sbSendCustomMsg = Place(new SimpleButton { Name = "sbSendCustomMsg" }, navBarGroupControlContainer1, 190, 3, 40, "send");

			navBarItem1 = new NavBarItem { Name = "navBarItem1" };
			navBarItem2 = new NavBarItem { Name = "navBarItem2" };
			navBarItem3 = new NavBarItem { Name = "navBarItem3" };
			navBarGroupPresets = new NavBarGroup { Name = "navBarGroupPresets", Caption = "Presets", ControlContainer = navBarGroupControlContainerPresets, GroupClientHeight = 240, Expanded = true };
			navBarGroupPing = new NavBarGroup { Name = "navBarGroupPing", Caption = "Ping", ControlContainer = navBarGroupControlContainer2, GroupClientHeight = 130, Expanded = true };
			navBarGroupCustomMsg = new NavBarGroup { Name = "navBarGroupCustomMsg", Caption = "Custom message", ControlContainer = navBarGroupControlContainer1, GroupClientHeight = 30 };
			navBarControl.Groups.AddRange(new[] { navBarGroupPresets, navBarGroupPing, navBarGroupCustomMsg });
			navBarControl.EndInit();

			panel2 = new Panel { Name = "panel2", Dock = DockStyle.Fill };
			panel2.Controls.Add(gcStations);
			labAdapter = new Label { Name = "labAdapter", Dock = DockStyle.Top, Height = 0 };

			// ---- timers ----
			timerUpdate = new Timer(components) { Interval = 1000, Enabled = true };
			timerUpdate.Tick += timerUpdate_Tick;
			timerNetStatusIcon = new Timer(components) { Interval = 500, Enabled = true };
			timerNetStatusIcon.Tick += timerNetStatusIcon_Tick;

			// ---- form ----
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(1100, 650);
			Controls.Add(panel2);
			Controls.Add(barDockControl3);
			Controls.Add(barDockControl4);
			Controls.Add(barDockControl2);
			Controls.Add(barDockControl1);
			Name = "IPStationConfigForm";
			Text = "IPStationConfig";
			KeyPreview = true;
			Load += IPStationConfigForm_Load;
			Activated += IPStationConfigForm_Activated;
			KeyDown += IPStationConfigForm_KeyDown;
			barManager.Form = this;
			barManager.EndInit();
			dockManager.Form = this;
			dockManager.EndInit();
			ResumeLayout(false);
		}
	}
}
