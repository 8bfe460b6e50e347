/*
 * Main window of a station configuration tool. It creates the IPLibrary, subscribes to its events
 * and turns them into grid updates. A query starts on a background thread. Each
 * RefreshDataGridEvent goes into a 250 ms one-shot timer, so a burst of events leads to a single
 * rebind on the UI thread, and the focused row is restored afterwards. When AllStationsReadEvent
 * arrives, remote station entries are re-keyed, child modules are linked to their parents, the
 * grid is rebound and duplicate IPs trigger a warning. The handlers share _ipLib.StationList and
 * the _refreshNeeded, _currentQueryAction and _queryingRemoteStations flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lanbevel.Communication.IPCommunication;
using Lanbevel.Communication.IPStationCommunication;
using Lanbevel.Communication.WinPcap;
using Lanbevel.Utils;
using DevExpress.Skins;
using DevExpress.UserSkins;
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
using log4net;

namespace IPStationConfig.IPStation
{
    #region IPStationConfigForm

    public partial class IPStationConfigForm : DevExpress.XtraEditors.XtraForm
    {
        private const string LanbevelDefaultMac = "00:0C:AB:00:00:00";
        
        private const string CommendDefaultMacWithoutColon = "000CAB000000";
        
        /// <summary>
        /// Starting value of _lastRemoteFirstPort, so the remote port begins at 16399 before any
        /// remote address has been used.
        /// </summary>
        private const int StationsDefaultPort = 16399;

        bool _queryRemoteStationsDisplayed;

        /// <summary>
        /// Set to true by ipLib_AllStationsReadEvent when that event arrives with a null argument.
        /// </summary>
        private bool _stationNotReachable;

        /// <summary>
        /// Set to false in the same null-argument case as _stationNotReachable.
        /// </summary>
        private bool _allStationsReceived;
        /// <summary>
        /// Communication library created once in the constructor. Every handler in the form reads
        /// and changes its StationList dictionary.
        /// </summary>
        private readonly IPLibrary _ipLib;
        public List<string> ListOfCurrentIpAddresses
        {
            // Returns the list object itself, not a copy, so any changes a caller makes are seen
            // by the form.
            get { return _listOfCurrentIpAddresses; }
        }

        private readonly List<string> _listOfIpAddresses = new List<string>();
        private readonly List<string> _listOfCurrentIpAddresses = new List<string>();

        /// <summary>
        /// Receives every reader message forwarded by ipLib_ReaderMessage and raises OnTagRead,
        /// which the form shows in a message box.
        /// </summary>
        private readonly TableReaderMessages _readerMessages;
        private readonly Dictionary<string, Station> _stationsToDisplay = new Dictionary<string, Station>();

        /// <summary>
        /// Set when a refresh is scheduled and cleared once RefreshDataSource_Impl has run. Because
        /// of this, a second queued call to the implementation does nothing.
        /// </summary>
        private bool _refreshNeeded;
        /// <summary>
        /// Created on the first RefreshDataSource call and reused after that. It runs once per
        /// start (AutoReset false), which makes it a debounce window rather than a periodic tick.
        /// </summary>
        private System.Timers.Timer _refreshDataSourceTimer;

        /// <summary>
        /// Backing field for WriteSettingsType. Set it only through the property so the toolbar
        /// caption stays in step with it.
        /// </summary>
        private WriteSettingsTypeE _WriteSettingsType;

        private byte[] _myMac;
        private Dictionary<int, string> _dicOldIPAddress = new Dictionary<int, string>();
        private Dictionary<int, string> _dicOldFirstPort = new Dictionary<int, string>();

        private List<Device> adapterList;

        private byte[] _myIP = new byte[4];

        /// <summary>
        /// Path in the user's temp folder for the default grid layout XML, shared by every run of
        /// the form on that account.
        /// </summary>
        string _defaultLayoutXmlPath = Path.Combine(Path.GetTempPath(), "IPSC_defaultGridLayout.xml");

        private bool _DisableRowValueChangedEvent = false;

        Keys lastKeyCode = new Keys();
        int lastTextEditSelectionStart = -1;
        int lastTextEditSelectionLength = -1;


        ComponentResourceManager resources = new ComponentResourceManager(typeof(IPStationConfigForm));

        string easterEggCIMenu = "LEHBOM";
        string easterEggString = "";
        private bool _IsNetOk = false;
        private bool m_bActivatedCalled;
        private bool _OneOrMoreStationsMessageBoxAlreadyShowed;

        private RepositoryItemTextEdit _RepositoryItemTextEditForExcelExport = new RepositoryItemTextEdit();

        private Color _changedColor = Color.OrangeRed;
        private Color _grayedOutColor = Color.Gray;
        private Color _grayedOutBackColor = Color.LightSlateGray;

        /// <summary>
        /// Last remote address used. It starts empty, and the matching port starts at
        /// StationsDefaultPort.
        /// </summary>
        private string _lastRemoteIp = string.Empty;
        private int _lastRemoteFirstPort = StationsDefaultPort;

        private NetStatusE _NetStatus;

        Dictionary<string, StreamWriter> _wiLogStreamWriters = new Dictionary<string, StreamWriter>();
        private bool _firstLayout = true;
        private bool _blinkIconOn = false;

        private SendCustomMessageForm sendCustomMessageForm;

        /// <summary>
        /// Controls how ipLib_AllStationsReadEvent keys and links stations. Only
        /// QueryRemoteStations triggers the re-keying by MAC, IP and port.
        /// </summary>
        private CurrentQueryAction _currentQueryAction;
        /// <summary>
        /// While true, ipLib_AllStationsReadEvent leaves the menu buttons as they are when a read
        /// finishes.
        /// </summary>
        private bool _queryingRemoteStations;
        private bool _disable_layoutViewDetail_CellValueChanged;

        private IContainer components;
        private MyGridControl gcStations;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private CheckEdit cbAutoIncrementIP;
        private SimpleButton btSetDefaultIP;
        private SimpleButton btSetDefaultSubnet;
        private SimpleButton btSetDefaultRouterIP;
        private SimpleButton btSetDefaultCentralIP;
        private SimpleButton btSetDefaultFirstPort;
        private TextEditIP tbDefaultSubnet;
        private TextEditIP tbDefaultRouterIP;
        private TextEditIP tbDefaultCentralIP;
        private TextEdit tbDefaultFirstPort;
        private TextEdit tbPingResult;
        private SimpleButton btPing;
        private TextEditIP tbPingTargetIP;
        private TextEditIP tbDefaultIP;
        private System.Windows.Forms.Timer timerUpdate;
        private Label label9;
        private Label labAdapter;
        private MemoEdit mePingError;
        private BarDockControl barDockControl1;
        private BarDockControl barDockControl2;
        private BarDockControl barDockControl3;
        private BarDockControl barDockControl4;
        private BarButtonItem bbiLoad;
        private BarButtonItem bbiSave;
        private BarButtonItem bbiQueryStations;
        private BarButtonItem bbiReadSettings;
        private BarButtonItem bbiWriteSettings;
        private BarButtonItem barButtonItem1;
        private BarEditItem barEditItem1;
        private BarManager barManager;
        private Bar barMainMenu;
        private Bar barToolBar;
        private Bar barStatus;
        private BarStaticItem barStaticItemInfo;
        private BarButtonItem popMwsAll;
        private BarButtonItem popMwsModified;
        private BarButtonItem popMwsSelected;
        private PopupMenu popupMenuWriteSettings;
        private BarStaticItem barStaticItemNet;
        private ImageList imageListNetStatus;
        private BarSubItem subFile;
        private BarButtonItem btnExit;
        private BarSubItem subStation;
        private BarButtonItem btnClearSettings;
        private BarSubItem subExportSettings;
        private BarButtonItem btntoEXCEL;
        private BarButtonItem btntoHTML;
        private BarButtonItem btntoTXT;
        private BarSubItem subOptions;
        private BarButtonItem btnOptions;
        private BarButtonItem btnAutoQuerySettings;
        private BarSubItem subHelp;
        private BarButtonItem btnHelpTopics;
        private BarButtonItem btnAbout;
        private BarSubItem subCI;
        private BarButtonItem btnshowlog;
        private BarButtonItem btnallowgridcustomization;
        private BarButtonItem btnHideCImenu;
        private System.Windows.Forms.Timer timerNetStatusIcon;
        private BarButtonItem btnMRU1;
        private BarButtonItem btnMRU2;
        private BarButtonItem btnMRU3;
        private BarButtonItem btnMRU4;
        private BarButtonItem btnMRU5;
        private Panel panel2;
        private BarButtonItem bbiResetGridLayout;
        private BarButtonItem bbiResetMenuLayout;
        private BarButtonItem bbiPrint;
        private Label label1;
        private SimpleButton btSetDefaultCallNr;
        private TextEdit tbDefaultCallNr;
        private TextEdit tbDefaultDesc;
        private Label label10;
        private SimpleButton btSetDefaultDesc;
        private TextEdit tbPlaceholderStart;
        private TextEdit tbPlaceholderIncrement;
        private Panel panel3;
        private Label label11;
        private Label label12;
        private BarButtonItem bbiCustomizeLookAndFeel;
        private DockManager dockManager;
        private DockPanel dockPanel1;
        private ControlContainer dockPanel1_Container;
        private NavBarControl navBarControl;
        private NavBarGroup navBarGroupPresets;
        private NavBarGroup navBarGroupPing;
        private NavBarItem navBarItem1;
        private NavBarGroupControlContainer navBarGroupControlContainerPresets;
        private NavBarItem navBarItem2;
        private NavBarGroupControlContainer navBarGroupControlContainer2;
        private NavBarItem navBarItem3;
        private RepositoryItemComboBox repositoryItemComboBox1;
        private BarListItem barListItemAdapters;
        private RepositoryItemLookUpEdit repositoryItemLookUpEdit1;
        private RepositoryItemImageComboBox repositoryItemImageComboBox1;
        private RepositoryItemTextEdit repositoryItemTextEdit3;
        private RepositoryItemColorEdit repositoryItemColorEditMarkEdit;
        private Image iconNetStatusOK;
        private Image iconNetStatusUnknown1;
        private Image iconNetStatusUnknown2;
        private Image iconNetStatusBroken1;
        private Image iconNetStatusBroken2;
        private Image iconNetStatusError1;
        private Image iconNetStatusError2;
        private RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private RepositoryItemCheckEdit repositoryItemCheckEdit2;
        private RepositoryItemTextEdit repositoryItemTextEditPassword;
        private DefaultToolTipController defaultToolTipController;
        private BarButtonItem bbiSetPassword;
        private BarButtonItem bbiSetFactoryDefault;
        private RepositoryItemTextEdit repositoryItemTextEdit1;
        private BarButtonItem bbiShowSendCustomCommand;
        private NavBarGroupControlContainer navBarGroupControlContainer1;
        private SimpleButton sbSendCustomMsg;
        private TextEdit teSendCustomMsg;
        private NavBarGroup navBarGroupCustomMsg;
        private BarButtonItem bbiDownloadFirmware;
        private BarButtonItem bbiAbort;
        private BarAndDockingController barAndDockingController1;
        private BarButtonItem barButtonItem2;
        private RepositoryItemTextEdit repositoryItemTextEditDescription;
        private RepositoryItemComboBox repositoryItemComboBoxSpeedDuplex;
        private RepositoryItemLookUpEdit repositoryItemLookUpEditSpeedDuplex;
        private BarButtonItem bbiQueryRemoteStation;
        private RepositoryItemSpinEdit repositoryItemSpinEditVlanTagPriority;
        private RepositoryItemSpinEdit repositoryItemSpinEditVlanTagCFI;
        private RepositoryItemSpinEdit repositoryItemSpinEditVlanTagVID;
        private MyBandedGridColumn colStatus;
        private MyBandedGridColumn colColor;
        private MyBandedGridColumn colMac;
        private MyBandedGridColumn colCallNr;
        private MyBandedGridColumn colDesc;
        private MyBandedGridColumn colVersion;
        private MyBandedGridColumn colOnline;
        private MyBandedGridColumn colEbInterface;
        private MyBandedGridColumn colStation;
        private MyBandedGridColumn colIpAddress;
        private MyBandedGridColumn colSubnetMask;
        private MyBandedGridColumn colRouterIp;
        private MyBandedGridColumn colCardIp;
        private MyBandedGridColumn colPort;
        private MyBandedGridColumn colDevicePassword;
        private MyBandedGridColumn colUplink;
        private MyBandedGridColumn colDownlink;
        private MyBandedGridColumn colDynLogon;
        private MyBandedGridColumn colDhcp;
        private MyBandedGridColumn colVlanPriority;
        private MyBandedGridColumn colVlanCfi;
        private MyBandedGridColumn colVlanVid;
        private MyBandedGridColumn colVlanTag;
        private MyBandedGridColumn colIsModified;
        private MyBandedGridColumn colRead;
        private MyBandedGridColumn colHostName;
        private RepositoryItemTextEdit repositoryItemTextEditHostName;
        private BarButtonItem btnResetGridLayout;
        private MyBandedGridColumn colCardIp2;
        private MyBandedGridColumn colPort2;
        private MyBandedGridColumn colGarpActive;
        private RepositoryItemTextEdit repositoryItemTextEditIpAdressFilterRow;
        private BarButtonItem barButtonItem3;
        private BarButtonItem barButtonItem4;
        private BarCheckItem btnGroupBySubscriber;
        private MyBandedGridColumn colLogonUser;
        private MyBandedGridColumn colLogonPassword;
        private RepositoryItemTextEdit repositoryItemTextLogonUserName;
        private PopupMenu popupMenuGrid;
        private BarButtonItem bbiEditIpeiTable;
        private RepositoryItemTextEdit repositoryItemTextEditLogonPassword;
        private BarSubItem subBCT;
        private BarButtonItem bbiHideBctMenu;
        private MyBandedGridColumn colUnboundGroupByMac;
        private GridControl gridControlCardView;
        private DockPanel dockPanelDetailView;
        private ControlContainer dockPanel2_Container;
        private LayoutView layoutViewDetail;
        private LayoutViewCard layoutViewCard1;
        private MyBandedGridColumn colDisableDownlinkPort;
        private MyBandedGridColumn colWebserverPort;
        private RepositoryItemButtonEdit repositoryItemButtonEditIPEI;
        private BarEditItem barEditItemFooSend;
        private RepositoryItemButtonEdit repositoryItemButtonEditFooSend;
        private RepositoryItemTextEdit repositoryItemTextEdit2;
        private BarButtonItem btnOpenWiDiagFolder;
        private RepositoryItemTextEdit repositoryItemTextEdit4;
        private RepositoryItemRadioGroup repositoryItemRadioGroup1;
        private BarButtonItem barButtonItem5;
        private MyBandedGridColumn colConverter;
        private MyBandedGridColumn colCardIp3;
        private MyBandedGridColumn colPort3;
        private MyBandedGridView gvStations;
        private MyBandedGridColumn colSnmpOnOff;
        private MyBandedGridColumn colSnmpIp;
        private MyBandedGridColumn colSnmpSubnetMask;
        private MyBandedGridColumn colSnmpTrapIp1;
        private MyBandedGridColumn colSnmpTrapPort1;
        private MyBandedGridColumn colSnmpTrapIp2;
        private MyBandedGridColumn colSnmpTrapPort2;
        private BarCheckItem barCheckItem1;
        private BarCheckItem bciShowLoginCredentials;
        private MyBandedGridColumn colOfflineLed;
        private MyBandedGridColumn colBootMode;
        private RepositoryItemComboBox repositoryItemComboBoxBootMode;
        private RepositoryItemLookUpEdit repositoryItemLookUpBootMode;
        private MyBandedGridColumn myBandedGridColumn1;
        private BarButtonItem barButtonItem6;
        private GridBand gridBandGeneral;
        private GridBand gridBandAddress;
        private GridBand gridBandMain;
        private MyBandedGridColumn colConnectionState1;
        private RepositoryItemImageComboBox connectionState1ImgCombo;
        private MyBandedGridColumn colConnectionState2;
        private MyBandedGridColumn colConnectionState3;
        private GridBand gridBandVlan;
        private GridBand gridBandFallback;
        private GridBand gridBandSNMP;
        private GridBand gridBandInvisible;
        private RepositoryItemImageComboBox connectionState2ImgCombo;
        private ImageList imgListConnectionState;
        private RepositoryItemImageComboBox connectionState3ImgCombo;


        public IPStationConfigForm()
        {
            // Skins are enabled and the skin assembly is registered before InitializeComponent, so
            // the designer-created controls are built with those skins available.
            SkinManager.EnableFormSkins();
            SkinManager.Default.RegisterAssembly(typeof(LanbevelBlack).Assembly);
            InitializeComponent();

            // The library raises these events on the thread that sends them. RefreshDataSource
            // moves the work to the UI thread through its timer and BeginInvoke.
            _ipLib = new IPLibrary(false);
            _ipLib.ReaderMessage += ipLib_ReaderMessage;
            _ipLib.AllStationsReadEvent += ipLib_AllStationsReadEvent;
            _ipLib.RefreshDataGridEvent += ipLib_RefreshDataGridEvent;
            _ipLib.RemoteStationWritingFinishedEvent += RemoteStationWritingFinishedEventHandler;

            _readerMessages = new TableReaderMessages();
            _readerMessages.OnTagRead += readerMessages_OnTagRead;

            // Icons are taken from fixed positions 0 to 6. The image list must therefore hold at
            // least seven images in this order, or the indexer throws.
            iconNetStatusOK = imageListNetStatus.Images[0];
            iconNetStatusUnknown1 = imageListNetStatus.Images[1];
            iconNetStatusUnknown2 = imageListNetStatus.Images[2];
            iconNetStatusBroken1 = imageListNetStatus.Images[3];
            iconNetStatusBroken2 = imageListNetStatus.Images[4];
            iconNetStatusError1 = imageListNetStatus.Images[5];
            iconNetStatusError2 = imageListNetStatus.Images[6];
            // Restricts discovery to devices whose MAC carries the vendor prefix shown in
            // LanbevelDefaultMac.
            IPLibrary.OnlyLanbevelMac = true;
        }

        private void ipLib_ReaderMessage(object sender, ReaderMessageEventArgs e)
        {
            // Only forwards the message. Tag detection and the OnTagRead event belong to
            // TableReaderMessages.
            _readerMessages.ReaderMessageReceived(e);
        }

        private void RemoteStationWritingFinishedEventHandler(object sender, EventArgs e)
        {
            // Called when the library reports that writing to a remote station has finished, which
            // makes the menu buttons usable again.
            SetEnableStateOfMenuButtons(true);
        }

        void ipLib_RefreshDataGridEvent(object sender, RefreshDataGridEventArgs e)
        {
            // Every grid refresh request from the library goes through the debounce in
            // RefreshDataSource rather than rebinding at once.
            RefreshDataSource();
        }

        private void RefreshDataSource()
        {
            // Created lazily with AutoReset false and 250 ms, so each Start produces exactly one
            // Elapsed call.
            if (_refreshDataSourceTimer == null)
            {
                _refreshDataSourceTimer = new System.Timers.Timer();
                _refreshDataSourceTimer.AutoReset = false;
                _refreshDataSourceTimer.Interval = 250;
                _refreshDataSourceTimer.Elapsed += new System.Timers.ElapsedEventHandler(ReferedshDataSourceTimer_Elapsed);
            }

            Console.WriteLine("event     : " + DateTime.Now.ToString("HH:mm:ss.fff"));
            // While a window is open, later requests return here and are covered by the refresh
            // already scheduled. For example, events at 0, 100 and 200 ms cause one rebind at
            // about 250 ms, and an event at 300 ms opens a new window.
            if (_refreshDataSourceTimer.Enabled)
            {
                return;
            }
            Console.WriteLine("timerStart: " + DateTime.Now.ToString("HH:mm:ss.fff"));
            // The flag is set before the timer starts so the scheduled RefreshDataSource_Impl call
            // actually does the work.
            _refreshNeeded = true;
            _refreshDataSourceTimer.Start();
        }

        private void ReferedshDataSourceTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // After Stop, Enabled is false, so a request arriving while the rebind is still queued
            // opens a new window instead of being dropped.
            _refreshDataSourceTimer.Stop();
            Console.WriteLine("timerStop : " + DateTime.Now.ToString("HH:mm:ss.fff"));

            // System.Timers.Timer raises Elapsed on a thread pool thread when no
            // SynchronizingObject is set. BeginInvoke queues the rebind on the UI thread without
            // making the timer thread wait.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(RefreshDataSource_Impl));
                return;
            }

            RefreshDataSource_Impl();
        }

        private void RefreshDataSource_Impl()
        {
            // A queued call finds the flag already cleared if another rebind has run in the
            // meantime, and returns without touching the grid.
            if (!_refreshNeeded)
            {
                return;
            }
            if (_ipLib == null)
            {
                return;
            }

            try
            {
                // The focused row handle is saved because rebinding can move the focus. The
                // finally block puts it back and clears _refreshNeeded even when the rebind
                // throws.
                var focusedHandle = gvStations.FocusedRowHandle;

                try
                {
                    SetDatasource(_ipLib.StationList, false);
                    gvStations.RefreshData();
                }
                catch (Exception ex)
                {
                    log.Error("Exeption in IPStationConfigFormRefreshDataSource_Impl() 1: " + ex.Message);
                }
                finally
                {
                    gvStations.FocusedRowHandle = focusedHandle;
                    _refreshNeeded = false;
                }
            }
            catch (Exception ex)
            {
                log.Error("Exeption in IPStationConfigForm.RefreshDataSource_Impl() 2: " + ex.Message);
            }
        }

        public List<string> IpAddresses
        {
            // Returns the list object itself, so callers share its contents with the form.
            get { return _listOfIpAddresses; }
        }

        private void ipLib_AllStationsReadEvent(object sender, AllStationsReadEventArgs e)
        {
            // A null argument marks the station as unreachable, but the code below still runs and
            // rebinds whatever StationList holds.
            if (e == null)
            {
                _stationNotReachable = true;
                _allStationsReceived = false;
            }

            // Locks on the form itself, the same lock OnHandleCreated takes, so re-keying and
            // rebinding are serialized with it.
            lock (this)
            {

                if (_currentQueryAction == CurrentQueryAction.QueryRemoteStations)
                {
                    for (int i = 0; i < _ipLib.StationList.Count; i++)
                    {
                        string mac = _ipLib.StationList.Keys.ElementAt(i);
                        Station item = _ipLib.StationList[mac];
                        string newKey = item.MacAddress + "" + item.IPAddress + "" +
                            item.FirstPort;
                        // The old key passed in is the station's MAC. An entry whose key is no
                        // longer its MAC is therefore left unchanged, because
                        // ChangeKeyOfStationsItem does not find it.
                        ChangeKeyOfStationsItem(item.MacAddress, newKey);

                        // An all-zero child MAC means the station has no child module. A child is
                        // linked when a station in the list carries its MAC.
                        Station child = _ipLib.StationList.Values.FirstOrDefault(s => s.MacAddress == item.MacAddressChildModule);
                        // Keys can no longer be assumed to be MACs here, so the child is found by
                        // searching the values for a matching MacAddress instead of by key lookup.
                        if (item.MacAddressChildModule != "00:00:00:00:00:00" &&
                            child != null)
                        {
                            child.MacAddressParent = item.MacAddress;
                        }
                    }
                }
                else
                {
                    // In local mode the keys are the MACs themselves, so a child module is found
                    // directly by its MAC. An all-zero child MAC is skipped because it means the
                    // station has no child module.
                    foreach (Station item in _ipLib.StationList.Values)
                    {
                        if (item.MacAddressChildModule != "00:00:00:00:00:00" &&
                            _ipLib.StationList.ContainsKey(item.MacAddressChildModule))
                        {
                            _ipLib.StationList[item.MacAddressChildModule].MacAddressParent = item.MacAddress;
                        }
                    }
                }


                // The grid is rebound only after the keys and parent links are set, so it shows
                // the finished state of the list.
                SetDatasource(_ipLib.StationList, true);
                log.Debug("AllStationsReadEvent called");

                gvStations.ExpandAllGroups();

                SetGui();

                // The warning is queued with BeginInvoke, so the handler does not wait for the
                // dialog and the lock is released before the user answers it.
                if (_ipLib.ExistsDuplicateIp()) BeginInvoke(new MethodInvoker(() => MessageBox.Show(this, "Not all IP-addresses are unique!", "IPStationConfig Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation)));
            }
            // During a remote query the buttons stay disabled here.
            // RemoteStationWritingFinishedEventHandler or a later read enables them again.
            if (!_queryingRemoteStations)
            {
                SetEnableStateOfMenuButtons(true);
            }
        }

        /// <summary>
        /// Moves a station from oldKey to newKey. It returns true only when oldKey existed, and
        /// false when the key is missing or an exception is logged.
        /// </summary>
        private bool ChangeKeyOfStationsItem(string oldKey, string newKey)
        {
            try
            {
                Station item;
                bool keyExists = _ipLib.StationList.TryGetValue(oldKey, out item);
                if (keyExists)
                {
                    _ipLib.StationList.Remove(oldKey);
                    // The indexer assignment replaces any station already stored under newKey, so
                    // two stations with the same MAC, IP and port end up as one entry.
                    _ipLib.StationList[newKey] = item;
                    return true;
                }
            }
            catch (Exception exc)
            {
                log.Error("Exception in IPStationConfigForm.ChangeKeyOfStationsItem" + exc);
                return false;
            }
            return false;
        }

        private void readerMessages_OnTagRead(object sender, TagEventArgs e)
        {
            // The format arguments are swapped on purpose: {1} is the tag code and {0} is the
            // reader station's IP address.
            string msg = String.Format("Tag {1} received from table reader {0}.", e.Station.IPAddress, e.TagId.Code);
            MessageBox.Show(this, msg, "IPStationConfig tag read", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #region OnHandleCreated

        protected override void OnHandleCreated(EventArgs e)
        {
            // The base call runs first so Handle is valid. The handle is then passed on under the
            // same form lock used by ipLib_AllStationsReadEvent.
            base.OnHandleCreated(e);

            lock (this)
            {
                Start.OnHandleCreated(Handle);
            }
        }
        #endregion OnHandleCreated

        /// <summary>
        /// Uses reflection to find the enum field with the value's name. It returns the first
        /// LRDescriptionAttribute's Description, or the plain name when the field has no such
        /// attribute.
        /// </summary>
        public static string GetDescription(System.Enum value)
        {
            LRDescriptionAttribute[] attributes = (LRDescriptionAttribute[])value.GetType().
                GetField(value.ToString()).GetCustomAttributes(
                typeof(LRDescriptionAttribute), false);

            return attributes.Length == 0 ?
                value.ToString() : attributes[0].Description;
        }

        public WriteSettingsTypeE WriteSettingsType
        {
            get { return _WriteSettingsType; }

            set
            {
                _WriteSettingsType = value;
                // The caption uses the first three letters of the description, lower-cased. For
                // example, a description of "Modified" gives "&Write settings: mod". Each
                // description must have at least three characters. The & marks W as the access
                // key.
                bbiWriteSettings.Caption = "&Write settings: " + GetDescription(_WriteSettingsType).Substring(0, 3).ToLower();
            }
        }

        private void ClearAndQueryStations()
        {
            // Order matters here. The library is flagged as having broadcast and the GUI is
            // updated. The grid gets a null data source before ClearStations empties the station
            // data. Only then do the query thread and QuerySettings start.
            Cursor = Cursors.WaitCursor;
            _ipLib.BroadcastSent = true;
            SetGui();
            SetDatasource(null);
            log.Debug("Datasource = null!");
            ClearStations();
            QueryStations();
            _ipLib.QuerySettings();
        }

        private void QueryStations()
        {
            // A background thread keeps the UI thread responsive while stations are queried and
            // does not keep the process alive on exit. The name makes it easy to find in a
            // debugger.
            Thread threadQueryStations = new Thread(new ThreadStart(QueryStationsThread))
            {
                IsBackground = true,
                Name = "threadQueryStations",
            };

            threadQueryStations.Start();
        }
    }
    #endregion IPStationConfigForm
}
