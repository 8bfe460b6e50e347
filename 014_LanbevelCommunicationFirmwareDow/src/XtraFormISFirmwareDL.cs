/*
 * Runs a DevExpress dialog that gets firmware version data for intercom servers, cards, stations
 * and SIS masters, shows it in four grids and drives downloading and restarting through the
 * message-layer interfaces held by an ISFirmwareDL object. The working constructor binds each grid
 * to one table of a shared DataSetISFirmwareDL and takes the message interfaces and the
 * SettingsCCT from ISFirmwareDL. From those settings it loads master data and the list of
 * available GEH files. It also creates two 2-second reset timers and translates every caption. The
 * DialogState property ties it together: each state change first enables or disables controls,
 * then stops or starts the reset timers based on the old and new state. Error-info visibility is
 * always set on the GUI thread through SetShowErrorInfo.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

using System.Collections;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Utils;
using DevExpress.Data;
using DevExpress.LookAndFeel;

using Lanbevel.MultiLanguage;
using Lanbevel.Common;
using Lanbevel.Utils;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.Common.DataTypes;

using DevExpress.XtraBars;
using System.Timers;

#endregion


namespace Lanbevel.Communication.FirmwareDownload
{
    /// <summary>
    /// XtraForm of the ISFirmwareDL.
    /// </summary>
    public partial class XtraFormISFirmwareDL : XtraForm, ITextTranslation
    {
        #region fields

        /// <summary>
        /// Add-in object passed to the working constructor; it supplies the message-layer
        /// interfaces and the SettingsCCT used to load master data and GEH file data.
        /// </summary>
        private ISFirmwareDL isFirmwareDL;

        // Message Layer
        private IISFirmwareDLMsgs isFirmwareDLMsgs;
        /// <summary>
        /// Both message interfaces are copied from isFirmwareDL in the constructor, so they exist
        /// only on instances built with that constructor.
        /// </summary>
        private IISRestartMsgs isRestartMsgs;

        public const byte nG8DSPTel4Type = 0x72; // [114] DSP

        /// <summary>
        /// Created in the constructor. Its IntercomServers, Cards, Stations and SisMasters tables
        /// are the data sources of the four grids, so rows written here show up in those grids.
        /// </summary>
        private DataSetISFirmwareDL dsFirmware;
        /// <summary>
        /// Filled by Load from isFirmwareDL.SettingsCCT during construction.
        /// </summary>
        private DataSetMasterData dsMasterData;
        private CCTStorage storage;

        // Server
        private IDictionary<byte, string> intercomServerPasswords;

        // Member to save the filename of the action "Select Download File".
        private string fileName;

        // If getDownloadData is true and the result is ok, all Cards and Stations will be shown.
        // Intercom servers had been asked if they have new firmware.
        // Cards and Stations will be asked if they have new firmware.
        private bool getDownloadData;

        // If inOfflineDownload is true, the dialog will show up at the start
        // and than begin with GetData and Download.
        private bool inOfflineDownload;

        // if downloading is not successfull it will be set to false
        private bool successfulDownload;

        // used to store error information
        private CommunicationCCT.ErrorInfo errorInfo;

        // the current download version select
        private DownloadVersionSelect currentDlVersionSelect;

        // CPU Objects from the intercom servers
        private Dictionary<byte, ICPUObject> intercomServerCPUObjects;

        /// <summary>
        /// Loaded from SettingsCCT in the constructor, while gehFilesInUse below starts as a new
        /// empty UsingGEHFileDatas.
        /// </summary>
        private GEHFileDatas gehFilesAvailable;
        private UsingGEHFileDatas gehFilesInUse;
        #endregion

        #region timers to reset progressbar to 0

        // timer to reset the progressbar to zero after all firmware is downloaded
        private System.Timers.Timer timerResetProgress;

        // timer to reset the progressbar to zero after all firmware is downloaded
        private System.Timers.Timer timerResetGetDataProgress;

        #endregion

        #region controls

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraTab.XtraTabControl xtraTabLists;
        private DevExpress.XtraTab.XtraTabPage xtraTabIntercomServers;
        private DevExpress.XtraTab.XtraTabPage xtraTabCards;
        private DevExpress.XtraTab.XtraTabPage xtraTabStations;
        private DevExpress.XtraGrid.GridControl gridControlISs;
        private GridView gridViewISs;
        private GridColumn gridColISProgress;
        private GridColumn gridColISState;
        private GridColumn gridColISISNr;
        private GridColumn gridColISName;
        private GridColumn gridColISVers;
        private GridColumn gridColISVersNew;
        private DefaultLookAndFeel lookAndFeel;
        /// <summary>
        /// Progress bar editor for grid cells, used to show each row's progress value.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemGridProgressBar;
        private SimpleButton btnClose;
        private ProgressBarControl progressFull;
        private DevExpress.XtraGrid.GridControl gridControlCards;
        private GridView gridViewCards;
        private DevExpress.XtraGrid.GridControl gridControlStations;
        private GridView gridViewStations;
        private DataSetISFirmwareDL dataSetISFirmwareDL;
        private GridColumn gridColCardsProgress;
        private GridColumn gridColCardsState;
        private GridColumn gridColCardsISNr;
        private GridColumn gridColCardsAddress;
        private GridColumn gridColCardsType;
        private GridColumn gridColCardsName;
        private GridColumn gridColCardsVersion;
        private GridColumn gridColCardsVersionNew;
        private GridColumn gridColCardsDownloadable;
        private GridColumn gridColStationsProgress;
        private GridColumn gridColStationsState;
        private GridColumn gridColStationsISNr;
        private GridColumn gridColStationsCallNr;
        private GridColumn gridColStationsType;
        private GridColumn gridColStationsName;
        private GridColumn gridColStationsVersion;
        private GridColumn gridColStationsVersionNew;
        private GridColumn gridColStationsDownloadable;
        private GridColumn gridColCardsOnline;
        private GridColumn gridColStationsOnline;
        private SimpleButton btnGetData;
        private SimpleButton btnQueryNetwork;
        private GroupControl groupDownloadConfig;
        private SimpleButton btnDownloadExclude;
        private SimpleButton btnDownloadApply;
        private SimpleButton btnDownloadBrowse;
        /// <summary>
        /// Selection in this combo box is cleared when the dialog goes from
        /// DialogStates.DownloadFile back to Normal.
        /// </summary>
        private ComboBoxEdit cboDownloadFile;
        private GridColumn gridColStationsSubStation;
        private CheckEdit checkShowDownloadableOnly;
        private CheckEdit checkShowNames;
        private SimpleButton btnDownload;
        private LabelControl lblDownloadFile;
        private CheckEdit checkIgnoreDiffPasswords;
        /// <summary>
        /// Unlike the two System.Timers reset timers, this Windows Forms timer raises Tick on the
        /// GUI thread.
        /// </summary>
        private System.Windows.Forms.Timer timerImmediateOfflineDL;
        private SimpleButton btnErrorInfo;
        /// <summary>
        /// Its text is rewritten by the CurrentDownloadVersionSelect setter every time the
        /// selection changes.
        /// </summary>
        private DropDownButton dropDownBtnDownloadSelect;
        private BarManager barManager;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private PopupMenu popupMenuDownloadSelect;
        /// <summary>
        /// The three selection items get translated captions in the constructor.
        /// </summary>
        private BarButtonItem barButtonItemSelectHigher;
        private BarButtonItem barButtonItemSelectSameOrHigher;
        private BarButtonItem barButtonItemSelectAll;
        private GroupControl groupBoxRestart;
        private ISOverviewControl isOverviewControl;
        private DevExpress.XtraTab.XtraTabPage xtraTabSisMasters;
        private DevExpress.XtraGrid.GridControl gridControlSisMasters;
        private GridView gridViewSisMasters;
        private GridColumn gridColumnSisMasterProgress;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemProgressBarSisMaster;
        private GridColumn gridColumnSisMasterState;
        private GridColumn gridColumnSisMasterName;
        private GridColumn gridColumnSisMasterVersion;
        private GridColumn gridColumnSisMasterVersionNew;
        private GridColumn gridColISType;
        private GridColumn gridColCardsISType;
        /// <summary>
        /// Its caption uses the text key of another dialog's check box,
        /// XtraFormISSend.chkIndividual.
        /// </summary>
        private CheckEdit checkManualRestart;
        private CheckEdit chkRestartGracefully;
        private LabelControl lblMaxWaitTimeInSec;
        /// <summary>
        /// Labelled by lblMaxWaitTimeInSec, whose caption comes from the
        /// CCT.MangedRestart.TimeWindowToRestart key.
        /// </summary>
        private TextEdit txtWaitTime;
        private LabelControl lblCaption;

        #endregion

        /// <summary>
        /// Default constructor, only for designer!
        /// </summary>
        public XtraFormISFirmwareDL()
        {
            // This constructor creates only the controls and sets the restart host. isFirmwareDL,
            // the data sets, the reset timers and errorInfo all stay null. Members that use them,
            // such as DialogState or ShowErrorInfo, can't be used on an instance built this way.
            this.InitializeComponent();
            // Same restart host as the working constructor sets.
            CurrentRestartHost = RestartHost.GUIStartAllManaged;
        }

        #region Common GUI Configuration Settings

        // GUI Configuration Settings
        private string layoutFileCards = "GUICfgISFirmwareDLCards.xml";
        private string layoutFileISs = "GUICfgISFirmwareDLISs.xml";
        private string layoutFileStations = "GUICfgISFirmwareDLStations.xml";
        private string layoutFileSisMasters = "GUICfgISFirmwareDLSisMasters.xml";


        /// <summary>
        /// The getter reports the button's actual visibility. The setter goes through
        /// SetShowErrorInfo, so setting true can leave the button unchanged when there is no error
        /// information to show.
        /// </summary>
        private bool ShowErrorInfo
        {
            get { return btnErrorInfo.Visible; }
            set { SetShowErrorInfo(value); }
        }

        // get sets the current used jump table selection
        private DownloadVersionSelect CurrentDownloadVersionSelect
        {
            // Returns the stored selection; the default is Higher, set in the constructor.
            get
            {
                return currentDlVersionSelect;
            }
            // Besides storing the value, the setter rebuilds the button text as two translated
            // parts joined by a space. The second key is "DownloadVersionSelect." plus the enum
            // name; for Higher the key is "DownloadVersionSelect.Higher".
            set
            {
                // save the selection to the member
                currentDlVersionSelect = value;

                // set the text in the dropDownButton
                dropDownBtnDownloadSelect.Text = MultiLang.Text("XtraFormISFirmwareDL.dropDownBtnDownloadSelect.Text")
                    + " " + MultiLang.Text("DownloadVersionSelect." + currentDlVersionSelect.ToString());
            }
        }

        /// <summary>
        /// Fixed default selection that the constructor assigns, meaning only higher versions are
        /// chosen until the user picks another option.
        /// </summary>
        private DownloadVersionSelect DefaultDownloadVersionSelect
        {
            get
            {
                // download only higher versions of the stations
                return DownloadVersionSelect.Higher;
            }
        }
        #endregion

        #region Set Show Error Info

        /// <summary>
        /// Shows or hides the error-info button and stays usable from timer or worker threads.
        /// Invoke is synchronous, so a non-GUI caller blocks until the GUI thread has run the same
        /// method with the same value.
        /// </summary>
        private void SetShowErrorInfo(bool show)
        {
            // if the call comes from other than the GUI thread, issue an Invoke
            if (this.InvokeRequired == true)
            {
                // The delegate points back at this method, so the marshalled call takes the else
                // branch on the GUI thread.
                ShowErrorInfoDelegate del = new ShowErrorInfoDelegate(SetShowErrorInfo);
                this.Invoke(del, new object[] { show });
            }
            else
            {
                // Showing needs all three conditions. If errorInfo forbids the button or holds
                // nothing, a request to show changes nothing, and a visible button also stays
                // visible.
                if (show == true && errorInfo.AllowShowErrorInfoButton == true && !errorInfo.IsEmpty())
                {
                    btnErrorInfo.Visible = show;
                }
                else if (show == false)
                {
                    // Hiding always succeeds, whatever errorInfo holds.
                    btnErrorInfo.Visible = show;

                    // clear the information
                    errorInfo.Clear();
                }
            }
        }

        #endregion
        /// <summary>
        /// Constructor of this dialog. You must set isFirmwareDL.OnlineMode if you using this dialog online.
        /// </summary>
        /// <param name="isFirmwareDL">The main programm of this add in.</param>
        /// <param name="inOfflineDownload">If true the downloading starts immediatly and the dialog closes after downloading.</param>
        public XtraFormISFirmwareDL(ISFirmwareDL isFirmwareDL, bool inOfflineDownload)
        {
            // InitializeComponent has to run first because every later step, from grid binding to
            // captions, works on the controls it creates.
            this.InitializeComponent();
            MultiLang.Translate(this);
            // isFirmwareDL is not dereferenced until the message interfaces are read below; a null
            // argument fails there with a NullReferenceException.
            this.isFirmwareDL = isFirmwareDL;
            this.inOfflineDownload = inOfflineDownload;

            // Init Data
            dsFirmware = new DataSetISFirmwareDL();

            // Set Grid Data Sources
            SetGridDataSource(gridControlISs, dsFirmware.IntercomServers);
            // Each grid gets its own table of the one shared dsFirmware.
            SetGridDataSource(gridControlCards, dsFirmware.Cards);
            SetGridDataSource(gridControlStations, dsFirmware.Stations);
            SetGridDataSource(gridControlSisMasters, dsFirmware.SisMasters);

            // Message Layer
            isFirmwareDLMsgs = isFirmwareDL.ISFirmwareDLMsgs;
            // The interfaces are read once here, so later replacing them on isFirmwareDL does not
            // affect this dialog.
            isRestartMsgs = isFirmwareDL.ISRestartMsgs;

            // Member Init
            intercomServerPasswords = new Dictionary<byte, string>();

            // init the timers
            this.timerResetProgress = new System.Timers.Timer(2000);
            this.timerResetProgress.Elapsed += new System.Timers.ElapsedEventHandler(this.timerResetProgress_Elapsed);

            // init the timer get data fortimerResetGetDataProgress_Elapsed
            this.timerResetGetDataProgress = new System.Timers.Timer(2000);
            // Second 2000 ms timer, kept apart so that leaving GetData and leaving Downloading can
            // each start their own reset.
            this.timerResetGetDataProgress.Elapsed += new System.Timers.ElapsedEventHandler(this.timerResetGetDataProgress_Elapsed);

            // Load Masterdata
            dsMasterData = new DataSetMasterData();
            // Master data depends on the SettingsCCT of the add-in object.
            dsMasterData.Load(isFirmwareDL.SettingsCCT);

            // False until a get-data run succeeds.
            getDownloadData = false;
            // Set through the property, not the field, so EnableControls runs for Normal. The
            // timers must already exist at this point because the setter can stop or start them.
            DialogState = DialogStates.Normal;
            // Starts true; a failed download sets it to false.
            successfulDownload = true;
            // A fresh, empty ErrorInfo, so the error button stays hidden until errors are
            // recorded.
            errorInfo = new CommunicationCCT.ErrorInfo();

            // Goes through the property so the drop-down button text is filled in right away.
            CurrentDownloadVersionSelect = this.DefaultDownloadVersionSelect;
            CurrentRestartHost = RestartHost.GUIStartAllManaged;

            // The available GEH files are read from the same settings as the master data.
            gehFilesAvailable = GEHFileDatas.Load(isFirmwareDL.SettingsCCT);
            gehFilesInUse = new UsingGEHFileDatas();

            #region set text for controls
            // Captions are set one by one from MultiLang keys, most of them named after this form
            // and control.
            this.Text = MultiLang.Text("XtraFormISFirmwareDL.Text");
            barButtonItemSelectAll.Caption = MultiLang.Text("XtraFormISFirmwareDL.barButtonItemSelectAll.Caption");
            barButtonItemSelectHigher.Caption = MultiLang.Text("XtraFormISFirmwareDL.barButtonItemSelectHigher.Caption");
            barButtonItemSelectSameOrHigher.Caption = MultiLang.Text("XtraFormISFirmwareDL.barButtonItemSelectSameOrHigher.Caption");
            btnClose.Text = MultiLang.Text("XtraFormISFirmwareDL.btnClose.Text");
            btnDownload.Text = MultiLang.Text("XtraFormISFirmwareDL.btnDownload.Text");
            btnDownloadApply.Text = MultiLang.Text("XtraFormISFirmwareDL.btnDownloadApply.Text");
            btnDownloadBrowse.Text = MultiLang.Text("XtraFormISFirmwareDL.btnDownloadBrowse.Text");
            btnDownloadExclude.Text = MultiLang.Text("XtraFormISFirmwareDL.btnDownloadExclude.Text");
            btnErrorInfo.Text = MultiLang.Text("XtraFormISFirmwareDL.btnErrorInfo.Text");
            btnGetData.Text = MultiLang.Text("XtraFormISFirmwareDL.btnGetData.Text");
            btnQueryNetwork.Text = MultiLang.Text("XtraFormISFirmwareDL.btnQueryNetwork.Text");
            checkIgnoreDiffPasswords.Properties.Caption = MultiLang.Text("XtraFormISFirmwareDL.checkIgnoreDiffPasswords.Properties.Caption");
            // This caption reuses the key of another form's check box.
            checkManualRestart.Properties.Caption = MultiLang.Text("XtraFormISSend.chkIndividual.Properties.Caption");
            checkShowDownloadableOnly.Properties.Caption = MultiLang.Text("XtraFormISFirmwareDL.checkShowDownloadableOnly.Properties.Caption");
            checkShowNames.Properties.Caption = MultiLang.Text("XtraFormISFirmwareDL.checkShowNames.Properties.Caption");
            gridColCardsAddress.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColCardsAddress.Caption");
            gridColCardsDownloadable.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColCardsDownloadable.Caption");
            gridColCardsISNr.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColCardsISNr.Caption");
            gridColCardsISType.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColCardsISType.Caption");
            gridColCardsName.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColCardsName.Caption");
            gridColCardsOnline.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColCardsOnline.Caption");
            gridColCardsProgress.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColCardsProgress.Caption");
            gridColCardsState.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColCardsState.Caption");
            gridColCardsType.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColCardsType.Caption");
            gridColCardsVersion.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColCardsVersion.Caption");
            gridColCardsVersionNew.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColCardsVersionNew.Caption");
            gridColISISNr.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColISISNr.Caption");
            gridColISName.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColISName.Caption");
            gridColISProgress.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColISProgress.Caption");
            gridColISState.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColISState.Caption");
            gridColISType.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColISType.Caption");
            gridColISVers.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColISVers.Caption");
            gridColISVersNew.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColISVersNew.Caption");
            gridColStationsCallNr.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColStationsCallNr.Caption");
            gridColStationsDownloadable.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColStationsDownloadable.Caption");
            gridColStationsISNr.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColStationsISNr.Caption");
            gridColStationsName.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColStationsName.Caption");
            gridColStationsOnline.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColStationsOnline.Caption");
            gridColStationsProgress.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColStationsProgress.Caption");
            gridColStationsState.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColStationsState.Caption");
            gridColStationsSubStation.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColStationsSubStation.Caption");
            gridColStationsType.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColStationsType.Caption");
            gridColStationsVersion.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColStationsVersion.Caption");
            gridColStationsVersionNew.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColStationsVersionNew.Caption");

            gridColumnSisMasterName.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColumnSisMasterName.Caption");
            gridColumnSisMasterProgress.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColumnSisMasterProgress.Caption");
            gridColumnSisMasterState.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColumnSisMasterState.Caption");
            gridColumnSisMasterVersion.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColumnSisMasterVersion.Caption");
            gridColumnSisMasterVersionNew.Caption = MultiLang.Text("XtraFormISFirmwareDL.gridColumnSisMasterVersionNew.Caption");

            groupDownloadConfig.Text = MultiLang.Text("XtraFormISFirmwareDL.groupDownloadConfig.Text");
            lblDownloadFile.Text = MultiLang.Text("XtraFormISFirmwareDL.lblDownloadFile.Text");
            xtraTabCards.Text = MultiLang.Text("XtraFormISFirmwareDL.xtraTabCards.Text");
            xtraTabIntercomServers.Text = MultiLang.Text("XtraFormISFirmwareDL.xtraTabIntercomServers.Text");
            xtraTabSisMasters.Text = MultiLang.Text("XtraFormISFirmwareDL.xtraTabSisMasters.Text");
            xtraTabStations.Text = MultiLang.Text("XtraFormISFirmwareDL.xtraTabStations.Text");
            // The restart-settings texts come from keys shared under CCT.MangedRestart, spelled as
            // they stand.
            groupBoxRestart.Text = MultiLang.Text("CCT.MangedRestart.RestartSettings");
            chkRestartGracefully.Properties.Caption = MultiLang.Text("CCT.MangedRestart.RestartPreSelectedIntercomServerGracefully");
            lblMaxWaitTimeInSec.Text = MultiLang.Text("CCT.MangedRestart.TimeWindowToRestart");
            #endregion
        }

        /// <summary>
        /// Binds the grid straight to the DataTable with no BindingSource in between. The grid
        /// shows the table's current rows and later changes to them.
        /// </summary>
        private void SetGridDataSource(DevExpress.XtraGrid.GridControl gridControl, DataTable dataTable)
        {
            gridControl.DataSource = dataTable;
        }

        #region Gui Properties
        #region Properties for gui Layout

        /// <summary>
        /// Read-only access to the layout file names fixed in the field initialisers; nothing shown
        /// here changes them.
        /// </summary>
        protected string LayoutFileCards
        {
            get { return layoutFileCards; }
        }

        protected string LayoutFileISs
        {
            get { return layoutFileISs; }
        }

        protected string LayoutFileStations
        {
            get { return layoutFileStations; }
        }

        protected string LayoutFileSisMasters
        {
            get { return layoutFileSisMasters; }
        }
      
        #endregion
        /// <summary>
        /// Filename of the Firmware Informationfile to download.
        /// Its important to set this property before you call ShowDialog.
        /// </summary>
        internal string FileName
        {
            // Plain stored value. Per the summary it must be set before ShowDialog so the download
            // uses the intended file.
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// Set and get the state of this Dialog.
        /// If DialogState is 'Normal' all buttons are working. If it is in any other state,
        /// important Buttons and Controls are disabled where working with should be avoided.
        /// The states are DialogStates.GetData, DialogStates.Downloading, DialogStates.Restarting.
        /// </summary>
        internal DialogStates DialogState
        {
            // Returns the state stored at the end of the last set; it is DialogStates.Normal after
            // the working constructor.
            get { return dialogState; }
            set
            {
                // Controls are switched first, using the new state. The field still holds the old
                // state until the end of the setter, because the Normal case has to know which
                // state is being left.
                EnableControls(value);

                switch (value)
                {
                    // Entering any busy state stops both reset timers. Otherwise a reset still
                    // pending from the last run could zero the progress of the run that is just
                    // starting.
                    case DialogStates.GetData:
                        // stop the timers
                        timerResetProgress.Stop();
                        timerResetGetDataProgress.Stop();
                        break;

                    case DialogStates.Downloading:
                        // stop the timers
                        timerResetProgress.Stop();
                        timerResetGetDataProgress.Stop();
                        break;
                    case DialogStates.Restarting:
                        // stop the timers
                        timerResetProgress.Stop();
                        timerResetGetDataProgress.Stop();
                        break;

                    case DialogStates.Normal:

                        // The action depends on the state being left. For example, from
                        // Downloading to Normal the field still says Downloading, so
                        // timerResetProgress starts and its Elapsed fires 2000 ms later. Leaving
                        // GetData starts the get-data timer instead. Leaving Restarting or Normal
                        // starts no timer.
                        if (dialogState == DialogStates.GetData)
                        {
                            // start the reset timer
                            timerResetGetDataProgress.Start();
                        }
                        else if (dialogState == DialogStates.Downloading)
                        {
                            // start the reset timer
                            timerResetProgress.Start();
                        }
                        else if (dialogState == DialogStates.DownloadFile)
                        {
                            // Leaving DownloadFile clears the file combo box selection instead of
                            // starting a timer.
                            cboDownloadFile.SelectedItem = null;
                        }
                        break;
                }

                // Stored last, so the next set sees this value as the previous state.
                dialogState = value;
            }
        }

        /// <summary>
        /// Backing field for DialogState; it is written only at the end of the setter.
        /// </summary>
        private DialogStates dialogState;
        #endregion

        #region Action Selects and Downloads File

        private FirmwareData firmwareData;
        #endregion
    }
}
