/*
 * Builds a DevExpress window for managing the licenses of intercom servers, with a server tree, a
 * grid of per-server license details and a license pool grid, all bound to tables of one
 * DataSetLicenseAdmin. The constructor that takes an ISLicenseAdmin gets the message interfaces
 * from it, creates the dataset, binds the controls to its tables and prepares column editors and
 * translated captions; the parameterless constructor does only the designer setup. On Load the
 * form calls RestoreConfiguration, reopens the last license pool file when the stored session ID
 * matches SessionID, and requests a product definition update when the stored update date is
 * missing or lies on an earlier day. It then fills the server table from the CCT file named in
 * _fileName. With storage present it sets the master state and starts the asynchronous data fetch;
 * without storage it switches to a read-only mode with syncing and drag-and-drop turned off.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Common.DataTypes;
using System.ComponentModel;
using System.Collections;
using System.Threading;
using System.Globalization;
using Lanbevel.Utils.UI.Forms;
using log4net;
using Lanbevel.Common;
using System.Linq;

namespace Lanbevel.Communication.CommunicationCCT
{
	/// <summary>
	/// XtraFormLicenseAdmin. 
	/// </summary>
	public partial class XtraFormLicenseAdmin : DevExpress.XtraEditors.XtraForm, ITextTranslation
    {
        #region private fields

        /// <summary>
        /// Constant for the maximum number of licenses assigned to an IS (single and cascaded).
        /// </summary>
        private const byte MaxNumberOfLicensesPerIntercomServer = 122;

        // Decoupling action queue for asynchronous actions.
        private DecouplingAsyncActionQueue<System.Action> actionQueue = new DecouplingAsyncActionQueue<System.Action>(ExecuteAsyncAction);

        /// <summary>
        /// Holds -1 at construction, and Load resets it to -1 as its last step.
        /// </summary>
        private int currentDetachedRow = -1;

        // boolean for setting and ending of shortcut control mode
        private bool editValueChangingBegin = true;

        // Property to store error values of columns in ISDetail
        private string oldValue = String.Empty;

        private const int cnMAXGen = 15;

        /// <summary>
        /// Set only by the constructor that takes an ISLicenseAdmin; the parameterless constructor
        /// leaves this and the message interfaces below null.
        /// </summary>
        private ISLicenseAdmin isLicenseAdmin = null;
        /// <summary>
        /// Taken from isLicenseAdmin in the constructor, which also gives it the CCT proxy before
        /// any other use.
        /// </summary>
        private ILicenseAdminMsgs licenseAdminMsgs = null;
        private ISisMsgs sisMsgs = null;
        /// <summary>
        /// Restart message interface, read from isLicenseAdmin.ISRestartMsgs in the constructor.
        /// </summary>
        private IISRestartMsgs isRestartMsgs = null;

        /// <summary>
        /// Created fresh in the constructor that takes an ISLicenseAdmin; stays null after the
        /// parameterless constructor.
        /// </summary>
        private ILicAdminSyncTasks syncTasks = null;
        /// <summary>
        /// License info per grid row, keyed by a Guid; starts empty in the constructor that takes
        /// an ISLicenseAdmin.
        /// </summary>
        private IDictionary<Guid, ILicenseInfo> rowLicenseInfos = null;

        // Dataset for licenses
        private DataSetLicenseAdmin dsLicenses;

        // CCT File
        private CCTStorage _storage;

        // Passwords of selected IS
        private IDictionary<byte, string> intercomServerPasswords = null;

        // Timer for reseting progress bar
        private System.Timers.Timer timerResetProgress = null;

        // DialogState / Application state for many controls
        private DialogStates dialogState = DialogStates.Normal;

        /// <summary>
        /// Path of the CCT file read in Load; when it is null or the file does not exist, no
        /// storage is loaded and the form opens read-only.
        /// </summary>
        private string _fileName = null;
        /// <summary>
        /// Compared in Load with the session ID stored in the application config, to decide whether
        /// the last open license pool file is reopened.
        /// </summary>
        private string _sessionID = null;

        // ISNr of selected IS (on form start)
        private IISNr initialISNr = new ISNr(0);

        // Indicates if initial IS selection is done
        private bool initialISSelectionDone = false;

        #region marking an IS with error

        /// <summary>
        /// Replaced with a new ErrorInfo in the constructor that takes an ISLicenseAdmin.
        /// </summary>
        private ErrorInfo errorInfo = null;

        #endregion

        /// <summary>
        /// Threads for the license server connection tests; both start out null.
        /// </summary>
        private System.Threading.Thread threadLicenseServerConnectionTest = null;
        private System.Threading.Thread threadLicenseServerConnectionFallBackTest = null;

        // HitInfo to store the source of the drag and drop
        private DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo gridDownHitInfo;

        // copy-paste container to copy a detail and paste it in to the list
        IList<object> _copypaste = new List<object>();

        // flag to determine if a drag/drop is already processed
        private bool isSelectionProcessed = false;

        // Container for actual displayed waitdialog
        private WaitingDialog waitingDialog = null;

        /// <summary>
        /// Starts false.
        /// </summary>
        private bool getLicenseDataAfterNextRestart = false;

        // Dictionary storing number of licenses per address
        private readonly IDictionary<byte, byte> intercomServerLicenseCount;

        /// <summary>
        /// Layout and configuration file names, kept as plain file names with no folder.
        /// </summary>
        private string layoutFileCards = "GUICfgLicenseAdminCards.xml";
        private string layoutFileDetails = "GUICfgLicenseAdminDetails.xml";
        private string layoutFileLicensePool = "GUICfgLicenseAdminLicPool.xml";
        private string applicationConfig = "CfgLicenseAdmin.xml";
        private string productDefinitionFile = "CfgLicenseAdminProductDefs.xml";

        /// <summary>
        /// Load sets this to true when CCT storage exists and to false when it does not.
        /// </summary>
        private bool IsProgressMarqueeDisplayed { get; set; }

        /// <summary>
        /// Both constructors set this to NotSet.
        /// </summary>
        public SisPlatforms SisPlatform { get; set; }

        /// <summary>
        /// Can only be set from inside this class.
        /// </summary>
        public string SerialNumber { get; private set; }

        /// <summary>
        /// Both start as empty strings.
        /// </summary>
        private string _licPoolFileName = "";
        private string _licPoolPath = "";

        private string easterEggCIMenu = "SYNC";
        private string easterEggString = "";

        #endregion

        #region controls

        /// <summary>
        /// Designer-created container and controls; both constructors call InitializeComponent
        /// before any code touches them.
        /// </summary>
        private IContainer components;
        private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
        private SimpleButton btnGetData;
        private DevExpress.XtraGrid.GridControl gridISDetail;
        private GridView gridViewISCards;
        private SimpleButton btnErrorInfo;
        private ProgressBarControl progressFull;
        private GroupControl grpNetwork;
        private SplitContainerControl splitContainerControl1;
        private SimpleButton btnLicEnter;
        private SimpleButton btnClose;
        private SimpleButton btnSyncBoth;
        private DataSetLicenseAdmin dataSetLicenseAdmin;
        private DevExpress.XtraGrid.GridControl gridLicenses;
        private DevExpress.XtraGrid.Columns.GridColumn colISCardsSlotText;
        private GridView gridViewISDetail;
        private DevExpress.XtraGrid.Columns.GridColumn colISDetailAddressText;
        private DevExpress.XtraGrid.Columns.GridColumn colISDetailLicenseIDText;
        private DevExpress.XtraGrid.Columns.GridColumn colISDetailProductIDText;
        private DevExpress.XtraGrid.Columns.GridColumn colISDetailGeneration;
        private DevExpress.XtraGrid.Columns.GridColumn colISDetailActiveStateText;
        private DevExpress.XtraBars.PopupMenu popupMenuISDetail;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarStaticItem barStaticItem1;
        private DevExpress.XtraBars.BarSubItem barSubItem1;
        private DevExpress.XtraBars.BarButtonItem barbtnISDetailActivate;
        private DevExpress.XtraBars.BarButtonItem barbtnISDetailDeactivate;
        private DevExpress.XtraBars.BarStaticItem barStaticItem2;
        private DevExpress.XtraBars.BarButtonItem barbtnISDetailDetach;
        private DevExpress.XtraBars.BarButtonItem barbtnISDetailEnterCode;
        private DevExpress.XtraBars.BarButtonItem barbtnISDetailCancel;
        private DevExpress.XtraGrid.Columns.GridColumn colISDetailError;
        private DevExpress.XtraGrid.Columns.GridColumn colISDetailActiveState;
        private DevExpress.XtraBars.BarButtonItem barbtnISDetailRemoveCode;
        private DevExpress.XtraBars.BarCheckItem barCheckItem1;
        private DevExpress.XtraBars.BarButtonItem barbtnISDetailRemoveCodes;
        private CheckEdit chkInactiveFilter;
        private GridView gridViewLicences;
        private DevExpress.XtraGrid.Columns.GridColumn colProductIDText;
        private DevExpress.XtraGrid.Columns.GridColumn colLicenseIDText;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
        private DevExpress.XtraBars.Docking.DockManager dockManager;
        private PanelControl panelControl;
        private DevExpress.XtraTreeList.TreeList treeISList;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryDetailAddressTextEdit;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colName;
        private DevExpress.XtraGrid.Columns.GridColumn colLicenseCode;
        private DevExpress.XtraGrid.Columns.GridColumn colGeneration;
        private GridView gridViewISList;
        private DevExpress.XtraGrid.Columns.GridColumn colISListISNr;
        private DevExpress.XtraGrid.Columns.GridColumn colISListName;
        private DevExpress.XtraGrid.Columns.GridColumn colISListSerial;
        private DevExpress.XtraGrid.Columns.GridColumn colISCardsISNr;
        private DevExpress.XtraGrid.Columns.GridColumn colISCardsSlot;
        private DevExpress.XtraGrid.Columns.GridColumn colISDetailLicenseCode;
        private SimpleButton btnCreateTempLic;
        private DevExpress.Utils.ToolTipController toolTipController;
        private DevExpress.Utils.Frames.NotePanel hintPanel;
        private DevExpress.XtraBars.BarButtonItem barbtnISDetailShowDeactCode;
        private DevExpress.XtraGrid.Columns.GridColumn colISListSerialRaw;
        private SimpleButton btnSyncInfo;
        private DevExpress.XtraGrid.Columns.GridColumn colListTypeAndSerial;
        private SimpleButton btnTestLicenseServerConnectivity;
        private DevExpress.Utils.ImageCollection imageCollection;
        private LabelControl labelLicenseServerConnectionTest;
        private System.Windows.Forms.Panel panelProgressFull;
        private DevExpress.XtraGrid.Columns.GridColumn colLicenseAssignmentMode;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox colLicenseAssignmentModeComboBox;
        private PanelControl panelControl3;
        private PanelControl panelControl2;
        private LabelControl lblCaption;
        private MarqueeProgressBarControl progressMarquee;
        private DevExpress.XtraGrid.Columns.GridColumn colISListStatus;

        #endregion

        #region constructor

        /// <summary>
        /// Does only the designer setup, the license count dictionary and the platform value. It
        /// does not translate the form, create dsLicenses or fetch the message interfaces, and Load
        /// reads dsLicenses and isLicenseAdmin.
        /// </summary>
        public XtraFormLicenseAdmin()
        {
			// Must come first, because the lines after it and InitDisplayText use controls that
			// InitializeComponent creates.
			InitializeComponent();

			// initialize
            this.intercomServerLicenseCount = new Dictionary<byte, byte>();
            // The readonly intercomServerLicenseCount has no field initializer, so each
            // constructor has to assign it, as this one does just above.
            this.SisPlatform = SisPlatforms.NotSet;
        }

		/// <summary>
		/// Form Constructor.
		/// </summary>
		public XtraFormLicenseAdmin(ISLicenseAdmin isLicenseAdmin)
        {
            // initialize
			InitializeComponent();

			// translate component content
			MultiLanguage.MultiLang.Translate(this);

            // initialize
            this.intercomServerLicenseCount = new Dictionary<byte, byte>();
            // A null argument is only logged in the checks below, so the constructor keeps going
            // past this point.
            this.isLicenseAdmin = isLicenseAdmin;

            if (this.isLicenseAdmin != null)
            {
                // A null SisMsgs is logged but not rejected, so sisMsgs may stay null for the life
                // of the form.
                this.sisMsgs = this.isLicenseAdmin.SisMsgs;
                if (this.sisMsgs == null)
                {
                    // Logging is the only reaction; the form is still built.
                    Logger.Error("XtraFormLicenseAdmin.XtraFormLicenseAdmin: \"SisMsgs\" is null!");
                }
            }
            else
            {
                // Logging is the only reaction; the LicenseAdminMsgs access further down still
                // dereferences isLicenseAdmin, so this constructor needs a non-null argument to
                // finish.
                Logger.Error("XtraFormLicenseAdmin.XtraFormLicenseAdmin: \"ISLicenseAdmin\" is null!");
            }
            // Cleared here; InitDisplayText later in this constructor sets it again to the
            // translated caption.
            this.labelLicenseServerConnectionTest.Text = "";

            // With no storage, Load opens the form read-only unless a CCT file from _fileName
            // supplies one.
            this._storage = null;
            // Reset together with initialISNr, so that the initial server selection starts again
            // from server number 0.
            this.initialISSelectionDone = false;

            this.initialISNr = new ISNr(0);

            this._copypaste = new List<object>();
            // Task list and per-row license info start empty for each form instance.
            this.syncTasks = new LicAdminSyncTasks();
            this.rowLicenseInfos = new Dictionary<Guid, ILicenseInfo>();

            // Must exist before the tree and grid bindings below, which point at its tables.
            this.dsLicenses = new DataSetLicenseAdmin();

            // for performance improvements
            this.treeISList.BeginInit();

            // The tree gets its hierarchy from the table itself: each row's parentID refers to the
            // ID of its parent row.
            this.treeISList.DataSource = this.dsLicenses.ISTreeData;
            this.treeISList.KeyFieldName = "ID";
            this.treeISList.ParentFieldName = "parentID";

            this.treeISList.EndInit();

            // The detail grid shows the IntercomServers table and the lower grid shows the
            // LicensePool table, so later edits to these tables show up in the grids.
            SetGridDataSource(this.gridISDetail, this.dsLicenses.IntercomServers);
            SetGridDataSource(this.gridLicenses, this.dsLicenses.LicensePool);

            // Needs a non-null isLicenseAdmin; the CCT proxy is passed in before the message
            // interface is used anywhere else in the form.
            licenseAdminMsgs = isLicenseAdmin.LicenseAdminMsgs;
            licenseAdminMsgs.SetProxyCCT(isLicenseAdmin.ProxyCCT.GetProxyCCT());

            // Restart message interface from the same admin object.
            isRestartMsgs = isLicenseAdmin.ISRestartMsgs;

            // Store passwords of selected IS
            this.intercomServerPasswords = new Dictionary<byte, string>();

            // Add progress bar to panel
            this.panelProgressFull.Controls.Add(this.progressFull);

            // Timer for tooltip of progress bar
            this.timerResetProgress = new System.Timers.Timer(2000);
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the handler cannot
            // touch controls directly; 2000 ms is the delay before the progress display is reset.
            this.timerResetProgress.Elapsed += new System.Timers.ElapsedEventHandler(this.timerResetProgress_Elapsed);

            // handle control states
            this.DialogState = DialogStates.Normal;

            // Replaced here even though the field starts null, so the form always works with a
            // fresh error state.
            this.errorInfo = new ErrorInfo();

            // Both constructors start the platform as NotSet.
            this.SisPlatform = SisPlatforms.NotSet;

            // Fills the combo box editor before InitDisplayText runs and before the grid shows its
            // first values.
            InitColumnEditors();

            // initialize display text
            InitDisplayText();

            // Mono gives InvokeRequired false on every thread until the handle exists, also during
            // Load: the handle is made now, so that the events of the actions Load starts reach the
            // UI thread.
            this.CreateHandle();
        }

        /// <summary>
        /// Adds one combo box item for each value that Enum.GetValues returns for
        /// LicenseAssignmentMode, and sets the same formatter for editing and for display, so a
        /// cell shows the same text whether or not it is being edited.
        /// </summary>
        private void InitColumnEditors()
        {
            // New enum values show up in the combo box with no change needed here.
            foreach (LicenseAssignmentMode licenseMode in Enum.GetValues(typeof(LicenseAssignmentMode)))
            {
                // The items wrap the enum value rather than a string, so the selected item carries
                // the mode itself.
                this.colLicenseAssignmentModeComboBox.Items.Add(new LicenseAssignmentModeItem(licenseMode));
            }
            // Giving both EditFormat and DisplayFormat the same formatter keeps the text the same
            // when a cell goes into edit mode.
            this.colLicenseAssignmentModeComboBox.EditFormat.Format = new LicenseAssignmentModeFormatter();
            this.colLicenseAssignmentModeComboBox.DisplayFormat.Format = new LicenseAssignmentModeFormatter();
        }

        /// <summary>
        /// Sets each caption by looking up a key in MultiLanguage, mostly shaped as form name,
        /// control name and property. A missing translation shows whatever MultiLang.Text returns
        /// for that key.
        /// </summary>
        private void InitDisplayText()
        {
            this.Text = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.Text");
            this.barbtnISDetailActivate.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.barbtnISDetailActivate.Caption");
            this.barbtnISDetailCancel.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.barbtnISDetailCancel.Caption");
            this.barbtnISDetailDeactivate.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.barbtnISDetailDeactivate.Caption");
            this.barbtnISDetailDetach.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.barbtnISDetailDetach.Caption");
            this.barbtnISDetailEnterCode.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.barbtnISDetailEnterCode.Caption");
            this.barbtnISDetailRemoveCode.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.barbtnISDetailRemoveCode.Caption");
            this.barbtnISDetailRemoveCodes.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.barbtnISDetailRemoveCodes.Caption");
            this.barbtnISDetailShowDeactCode.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.barbtnISDetailShowDeactCode.Caption");
            this.barCheckItem1.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.barCheckItem1.Caption");
            this.barStaticItem1.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.barStaticItem1.Caption");
            this.barStaticItem2.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.barStaticItem2.Caption");
            this.barSubItem1.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.barSubItem1.Caption");
            this.btnClose.Text = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.btnClose.Text");
            this.btnCreateTempLic.Text = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.btnCreateTempLic.Text");
            this.btnErrorInfo.Text = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.btnErrorInfo.Text");
            this.btnGetData.Text = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.btnGetData.Text");
            this.btnLicEnter.Text = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.btnLicEnter.Text");
            this.btnSyncBoth.Text = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.btnSyncBoth.Text");
            this.btnSyncInfo.Text = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.btnSyncInfo.Text");
            this.btnTestLicenseServerConnectivity.Text = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.btnTestLicenseServerConnectivity.Text");
            this.chkInactiveFilter.Properties.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.chkInactiveFilter.Properties.Caption");
            this.colGeneration.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colGeneration.Caption");
            this.colISCardsISNr.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colISCardsISNr.Caption");
            this.colISCardsSlot.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colISCardsSlot.Caption");
            this.colISCardsSlotText.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colISCardsSlotText.Caption");
            this.colISDetailActiveState.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colISDetailActiveState.Caption");
            this.colISDetailActiveStateText.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colISDetailActiveStateText.Caption");
            this.colISDetailAddressText.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colISDetailAddressText.Caption");
            this.colISDetailError.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colISDetailError.Caption");
            this.colISDetailGeneration.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colISDetailGeneration.Caption");
            this.colISDetailLicenseCode.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colISDetailLicenseCode.Caption");
            this.colISDetailLicenseIDText.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colISDetailLicenseIDText.Caption");
            this.colISDetailProductIDText.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colISDetailProductIDText.Caption");
            this.colISListISNr.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colISListISNr.Caption");
            this.colISListName.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colISListName.Caption");
            this.colISListSerial.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colISListSerial.Caption");
            this.colISListSerialRaw.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colISListSerialRaw.Caption");
            this.colLicenseCode.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colLicenseCode.Caption");
            this.colLicenseIDText.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colLicenseIDText.Caption");
            this.colListTypeAndSerial.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colListTypeAndSerial.Caption");
            this.colName.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colName.Caption");
            this.colProductIDText.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colProductIDText.Caption");
            this.gridViewLicences.ViewCaption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.gridViewLicences.ViewCaption");
            this.grpNetwork.Text = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.grpNetwork.Text");
            this.labelLicenseServerConnectionTest.Text = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.labelLicenseServerConnectionTest.Text");
            // The edit mask comes from the translation table, so the accepted address input can
            // differ from one language to another.
            this.repositoryDetailAddressTextEdit.Mask.EditMask = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.repositoryDetailAddressTextEdit.Mask.EditMask");
            this.splitContainerControl1.Panel1.Text = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.splitContainerControl1.Panel1.Text");
            this.splitContainerControl1.Panel2.Text = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.splitContainerControl1.Panel2.Text");
            this.splitContainerControl1.Text = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.splitContainerControl1.Text");
            // Uses the plain key "LicenseAssignment" rather than the form-prefixed pattern the
            // other lines use.
            this.colLicenseAssignmentMode.Caption = MultiLanguage.MultiLang.Text("LicenseAssignment");
            // Reuses the marquee text key of the firmware download form, so both forms show the
            // same text.
            this.progressMarquee.Text = MultiLanguage.MultiLang.Text("XtraFormISFirmwareDL.progressMarquee.Text");
            // The key names colStateText, not the control name colISListStatus.
            this.colISListStatus.Caption = MultiLanguage.MultiLang.Text("XtraFormLicenseAdmin.colStateText.Caption");
        }

        #endregion

        #region private methods

        /// <summary>
        /// performs the load operation
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void XtraFormLicenseAdmin_Load(object sender, EventArgs e)
        {
            // Static DevExpress switch for the whole process: it turns off the cross-thread access
            // check, since data changes may come from the asynchronous actions started below.
            DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;

            // Restore layout after its copy into appData folder
            this.RestoreConfiguration();

            // Hidden on every load.
            this.btnSyncInfo.Visible = false;

            // load license file, only if file is opened from ISDetail form
            // because cct.resx is a singleton, the last session ID is known at restart
            // (appData path gets missing because new App config is not loaded at new restart)
            // applicationPath is manually changed to sisRestartId for sisLicenseDetails at restart
            // -> only when sisRestartID=sessionID route into if block

            // get license pool path
            string _licPoolPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            // The folder separator sits inside the string literal, so Path.Combine adds a
            // separator only between the Personal folder and "CCT-Files"; for example, a Personal
            // folder of D:\Docs gives D:\Docs\CCT-Files\Licensepool.
            _licPoolPath = System.IO.Path.Combine(_licPoolPath, "CCT-Files\\Licensepool");
            // A path stored in the app config under licAdmin_licensePool_path wins, and the
            // Documents-based path is only the default. The local _licPoolPath above hides the
            // field of the same name, so that field stays unchanged here.
            this.LicPoolPath = this.dsLicenses.AppConfig.GetValue("licAdmin_licensePool_path", _licPoolPath);

            // Has to read the stored session ID before the SetValue call further down replaces it
            // with the current one; swapping the two steps would make this check always true.
            if (this.dsLicenses.AppConfig.GetValue("licAdmin_sessionID") == this.SessionID)
            {
                string lastOpenFileName = this.dsLicenses.AppConfig.GetValue("licAdmin_licensePool_lastOpenFile");
                // An empty stored name skips the restore and leaves the pool table as it is.
                if (lastOpenFileName != string.Empty)
                {
                    // Cleared first so that rows from the file are not added to rows already in
                    // the table.
                    this.dsLicenses.LicensePool.Clear();
                    // On failure the user gets an error box and the pool title is reset to empty.
                    if (!this.dsLicenses.LicensePool.Deserialize(lastOpenFileName))
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show(
                            this.lookAndFeel.LookAndFeel,
                            MultiLanguage.MultiLang.Text("LICADM.InvalidLicPoolFile"),
                            MultiLanguage.MultiLang.Text("LICADM.LoadLicenses"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        // Reset to default > Show title of opened License Pool
                        this.LicPoolFileName = "";
                    }
                    else
                    {
                        // Marks the rows just read as unchanged, so the pool does not count as
                        // edited right after loading.
                        this.dsLicenses.LicensePool.AcceptChanges();

                        // Show title of opened License Pool
                        this.LicPoolFileName = lastOpenFileName;
                    }
                }
            }
            // Stores the current session ID for the next Load, whether or not a pool file was
            // restored.
            this.dsLicenses.AppConfig.SetValue("licAdmin_sessionID", SessionID);

            // setup for updating product definitions:
            // - must be performed after each start
            // - must be performed until first success while current session
            // Updating product definitions at license pool load should result in updating definitions when used
            // (UPD process at shutdown not used because of minimized time for download)
            DateTime currDateTime = DateTime.Now;
            // A missing stored date counts as first use. The date string is then set to today, so
            // the parse gives a zero span, and isFirstTimeUsage alone forces the update.
            bool isFirstTimeUsage = false;
            // Read as a plain string and parsed with an exact day-month-year pattern in the
            // invariant culture, so the system locale does not affect it.
            string lastUpdateDateString = this.dsLicenses.AppConfig.GetValue("licAdmin_lastUpdate_date");
            if (lastUpdateDateString == String.Empty)
            {
                isFirstTimeUsage = true;
                // Same pattern as the ParseExact call below, so this string always parses.
                lastUpdateDateString = currDateTime.ToString("dd.MM.yyyy");
            }
            CultureInfo provider = CultureInfo.InvariantCulture;
            DateTime lastUpdateDate;
            try
            {
                // Keep 'dd.MM.yyyy' format due to DataRow string that also has to be kept in this format manually
                lastUpdateDate = DateTime.ParseExact(lastUpdateDateString, "dd.MM.yyyy", provider);
            }
            catch (FormatException)
            {
                // A stored value that does not match dd.MM.yyyy is treated as now, so the span is
                // zero and no update starts unless this is first use.
                lastUpdateDate = currDateTime;
            }

            // The parsed date is midnight of the stored day while currDateTime has a time of day,
            // so Days is at least 1 on any later calendar day and 0 on the same day. For example,
            // a stored yesterday with the clock at 00:30 gives 24.5 hours, so Days is 1 and the
            // update runs; a stored date later than now gives a negative span and no update.
            TimeSpan timeSinceLastUpdate = currDateTime - lastUpdateDate;
            // Load product definitions updated daily
            if (isFirstTimeUsage || timeSinceLastUpdate.Days > 0)
                UpdateProductDefinitionsAsync();

            // Performance for Tree
            treeISList.BeginUpdate();
            // Paired with the EndUpdate calls below, so the controls repaint once after the table
            // is refilled rather than once per row.
            gridISDetail.BeginUpdate();
            gridLicenses.BeginUpdate();

            // Read skin styles from settings file
            DevExpress.Skins.SkinManager.EnableFormSkins();
            // Registers the assembly that holds the custom skin, so the skin can be chosen once
            // form skins are enabled on the line above.
            DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.LanbevelBlack).Assembly);

            // Trigger style formatting conditions (colors of font and rows)
            this.StyleConditions();

            // Load data into tree
            if (_fileName != null && System.IO.File.Exists(_fileName))
            {
                // The CCT file is parsed for the CCT version in the admin settings.
                CCTFile cctFile = new CCTFile(this.isLicenseAdmin.SettingsCCT.CCTVersion);

                // Load returns false on failure, and the method then throws, so none of the steps
                // after this run.
                if (!cctFile.Load(_fileName))
                {
                    throw new System.Exception();
                }

                // When no file is read, _storage keeps its earlier value, which is null after the
                // constructor that takes an ISLicenseAdmin.
                _storage = cctFile.Storage;
            }
            // Cleared before filling so a repeated Load does not duplicate server rows.
            this.dsLicenses.IntercomServers.Clear();
            if (_storage != null)
            {
                foreach (Lanbevel.Communication.Common.StorageIntercomServer storageIntercomServer in _storage.IntercomServers)
                {
                    // Each stored server starts as Disconnected, with its state text, central
                    // flags and version from the file; real states only arrive through the data
                    // fetch.
                    this.dsLicenses.IntercomServers.Add(storageIntercomServer.Number, State.Disconnected, StateText(State.Disconnected), storageIntercomServer.CentralFlags, storageIntercomServer.Version);
                }
                // The marquee progress display is only shown when there is server data to fetch.
                this.IsProgressMarqueeDisplayed = true;
            }
            else
            {
                // Bring backgroundPanel in front of the progressBar -> otherwise it overlaps across all controls
                progressMarquee.SendToBack();
                IsProgressMarqueeDisplayed = false;
            }

            // Switch detail view to section for performance improvements
            gridViewISList.DetailHeight = 800;
            gridViewISCards.DetailHeight = 800;
            lblCaption.Text = MultiLanguage.MultiLang.Text("CCT.LicenseAdministrationLabelCaption");

            // Performance
            treeISList.EndUpdate();
            // Closes the BeginUpdate calls above, so the tree and both grids repaint now with the
            // new data.
            gridISDetail.EndUpdate();
            gridLicenses.EndUpdate();

            // If _storage is not null, there is an Intercom Server stored -> ReadOnly == false
            if (_storage != null)
			{
                // With storage present the hint panel is hidden and its space is given to the
                // split container and the network group.
                hintPanel.Visible = false;

                // Both controls are moved up to the hint panel's top and stretched to the split
                // container's old bottom; for example, a hint top of 10 and a bottom of 500 give a
                // height of 490.
                int hintPanelBottom = this.splitContainerControl1.Bottom;
                int hintPanelTop = hintPanel.Top;
                // bring in a new order
                this.splitContainerControl1.Top = hintPanelTop;
                this.grpNetwork.Top = hintPanelTop;

                // change the control height
                this.splitContainerControl1.Height = hintPanelBottom - hintPanelTop;
                this.grpNetwork.Height = hintPanelBottom - hintPanelTop;

                // Set master state
                SetSisMasterState();

                // Get data from server + file
                GetCCTDataAsync();
            }
            else
            {
                // The read-only path: there is no CCT storage, so the hint explains this and
                // syncing and every drag-and-drop target are turned off.
                this.hintPanel.Text = MultiLanguage.MultiLang.Text("LICADM.ReadOnly");
                this.ShowToolErrorInfo(LicenseAdminError.ReadOnly, "LICADM.ReadOnly");
                this.btnSyncBoth.Enabled = false;
                this.gridLicenses.AllowDrop = false;
                this.treeISList.AllowDrop = false;
                this.gridISDetail.AllowDrop = false;
            }
            // enable connectivity test button
            this.btnTestLicenseServerConnectivity.Enabled = true;

            // Clears any detached row marker left from before, so no row counts as detached when
            // the form opens.
            this.currentDetachedRow = -1;
        }
		#endregion
	}
}
