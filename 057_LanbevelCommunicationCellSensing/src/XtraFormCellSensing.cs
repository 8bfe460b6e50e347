/*
 * Shows the intercom servers and their stations in two grids, and lets the user fetch station
 * data, query station state, flip the calibration flag and send the mode to the stations. Each
 * operation button subscribes the form's handlers to the two message interfaces, switches
 * DialogState to a busy value and starts the call on isCellSensing. The callbacks then fill the
 * dataset, collect error texts and move the progress bar. The shared OnFinished handler
 * unsubscribes everything and returns the dialog to Normal. Callbacks and timers may run off the
 * UI thread, so handlers first marshal themselves onto it. Grid layouts are restored on load and
 * saved on close.
 */
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace Lanbevel.Communication.CellSensing
{
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Communication.Common.Cct.Download;
    using DevExpress.XtraExport;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;
    using log4net;
    using System.IO;
    using System.Timers;

    public partial class XtraFormCellSensing : XtraForm, ITextTranslation
    {
        #region members
        
        /// <summary>
        /// log4net logger named "Communication". It records exceptions caught in the click handlers
        /// and in the download-data callback.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("Communication");
        /// <summary>
        /// Set only by the constructor that takes a CellSensing. It provides the two message
        /// interfaces, the list of online servers and the GetDownloadData, QueryState and SendMode
        /// operations.
        /// </summary>
        private CellSensing isCellSensing = null;
        /// <summary>
        /// Event source for station queries, cell-sensing errors, progress and completion. Its
        /// Cancel aborts a running query or send.
        /// </summary>
        private ICellSensingMsgs cellSensingMsgs;
        /// <summary>
        /// Event source for the data download: per-server info, state, password, version, download
        /// data, progress and completion. Its Cancel aborts a running download.
        /// </summary>
        private IISFirmwareDLMsgs isFirmwareDLMsgs;
        /// <summary>
        /// The dataset the grids are actually bound to. The constructor assigns its tables directly
        /// as grid data sources, replacing the designer's binding source.
        /// </summary>
        private DataSetCellSensing dscellSensing;
        /// <summary>
        /// Passwords keyed by server number. OnISPassword adds or replaces an entry,
        /// OnISFailPassword removes it, and GetData reads it through GetISPassword when it builds
        /// the request list.
        /// </summary>
        private IDictionary<byte, string> intercomServerPasswords;
        /// <summary>
        /// Collects error texts per server during an operation. btnErrorInfo displays it, and
        /// hiding that button through ShowErrorInfo empties it.
        /// </summary>
        private ErrorInfo errorInfo;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a pool thread, which is why its handler marshals
        /// to the UI thread. It zeroes the progress bar 2 s after a state query or send finishes.
        /// </summary>
        private Timer timerResetProgress;
        /// <summary>
        /// Zeroes the progress bar 2 s after a data download finishes. It is kept apart from the
        /// other reset timer so that each operation stops and starts only its own timer.
        /// </summary>
        private Timer timerResetGetDataProgress;
        /// <summary>
        /// Started when closing cancels a busy operation. After 2 s it forces DialogState back to
        /// Normal, whether or not the OnFinished callback has arrived.
        /// </summary>
        private Timer timerResetDialogStatus;
        /// <summary>
        /// Backing field of CurrentExport. It holds the format the export drop-down uses when its
        /// main part is clicked.
        /// </summary>
        private Exports currentExport;
        /// <summary>
        /// Flipped on every CheckedChanged of checkOnlineMode. While true, toggling or editing
        /// calibration sends the mode at once, and btnSendMode stays disabled.
        /// </summary>
        private bool onlineMode;
        /// <summary>
        /// True when at least one non-offline station row is selected. SelectionChangedHandling
        /// sets it and EnableControls reads it.
        /// </summary>
        private bool hasSelection;
        private bool hasValidSelection;
        /// <summary>
        /// Text colour for the calibration cell of stations in FailedPasswordRequest state. Load
        /// sets it to GrayText, translated through the active skin when skins are in use.
        /// </summary>
        private Color disableCellColor;
        private DialogStates dialogState; // exact definition see below at getter/setter
        /// <summary>
        /// Layout file names. SaveLayout and RestoreLayout combine them with the application's
        /// local app data folder.
        /// </summary>
        private string layoutFileISs = "GUICfgCellSensingISs.xml";
        private string layoutFileStations = "GUICfgCellSensingStations.xml";
        /// <summary>
        /// The setter first stops the dialog-status timer, locks the stations grid and sets control
        /// enabling for the new state. Busy states stop both progress-reset timers so the bar is
        /// not zeroed mid-run. Normal unlocks the grid and starts the reset timer that matches the
        /// previous state. Example: GetData to Normal starts timerResetGetDataProgress, and 2 s
        /// later the bar reads 0. The old state is read from the field before it is overwritten at
        /// the end, so the assignment must stay last.
        /// </summary>
        internal DialogStates DialogState
        {
            get { return dialogState; }
            set
            {
                // Stops a pending cancel-reset so it cannot fire again after the state has already
                // changed.
                timerResetDialogStatus.Stop();
                gridViewStations.OptionsBehavior.Editable = false;
                EnableControls(value);
                switch (value)
                {
                    case DialogStates.GetData:
                        timerResetProgress.Stop();
                        timerResetGetDataProgress.Stop();
                        break;
                    case DialogStates.QueryingStatus:
                        timerResetProgress.Stop();
                        timerResetGetDataProgress.Stop();
                        break;
                    case DialogStates.SendingMode:
                        timerResetProgress.Stop();
                        timerResetGetDataProgress.Stop();
                        break;
                    case DialogStates.Normal:
                        gridViewStations.OptionsBehavior.Editable = true;
                        // dialogState still holds the state being left here, so this branch
                        // chooses a timer by the operation that just ended.
                        if (dialogState == DialogStates.GetData) timerResetGetDataProgress.Start();
                        else if (dialogState == DialogStates.QueryingStatus || dialogState == DialogStates.SendingMode) timerResetProgress.Start();
                        break;
                }
                dialogState = value;
            }
        }

        /// <summary>
        /// Relative layout file names. SaveLayout and RestoreLayout resolve them against the local
        /// app data path.
        /// </summary>
        protected string LayoutFileISs { get { return layoutFileISs; } }
        protected string LayoutFileStations { get { return layoutFileStations; } }

        /// <summary>
        /// The getter reports whether the button is visible. The setter goes through
        /// SetShowErrorInfo, so setting true may leave the button hidden when there is nothing to
        /// show.
        /// </summary>
        private bool ShowErrorInfo
        {
            get
            {
                return btnErrorInfo.Visible;
            }
            set
            {
                SetShowErrorInfo(value);
            }
        }
        /// <summary>
        /// The setter also rewrites the drop-down caption, e.g. the translated "ExportTo" followed
        /// by " Xml". The constructor later overwrites this caption with its fixed translated text,
        /// so the format name appears only after the first menu choice.
        /// </summary>
        private Exports CurrentExport
        {
            get
            {
                return currentExport;
            }
            set
            {
                currentExport = value;
                dropDownButtonExport.Text = MultiLang.Text("ExportTo") + " " + currentExport.ToString();
            }
        }
        #endregion

        #region construction
        /// <summary>
        /// Runs only InitializeComponent. isCellSensing, the dataset, the timers and the message
        /// interfaces stay unset.
        /// </summary>
        public XtraFormCellSensing()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Order matters here. The timers are created before DialogState is first assigned, because
        /// its setter calls Stop on all three. The dataset is bound before any handler can write
        /// rows.
        /// </summary>
        public XtraFormCellSensing(CellSensing cellSensing)
        {
            InitializeComponent();
            MultiLang.Translate(this);
            isCellSensing = cellSensing;

            dscellSensing = new DataSetCellSensing();
            // Binds each grid to one table directly, so the designer's binding source no longer
            // feeds these grids.
            SetGridDataSource(gridControlISs, dscellSensing.IntercomServers);
            SetGridDataSource(gridControlStations, dscellSensing.Stations);
            cellSensingMsgs = isCellSensing.ISCellSensingMsgs;
            isFirmwareDLMsgs = isCellSensing.ISFirmwareDLMsgs;
            intercomServerPasswords = new Dictionary<byte, string>();

            // All three timers use a 2000 ms interval.
            timerResetProgress = new Timer(2000);
            timerResetProgress.Elapsed += TimerResetProgress_Elapsed;

            timerResetGetDataProgress = new Timer(2000);
            timerResetGetDataProgress.Elapsed += TimerResetGetDataProgress_Elapsed;

            timerResetDialogStatus = new Timer(2000);
            timerResetDialogStatus.Elapsed += TimerResetDialogStatus_Elapsed;

            // Puts the controls into their idle enabling. It relies on the timers created above.
            DialogState = DialogStates.Normal;
            errorInfo = new ErrorInfo();
            // Sets the initial format to Xml. The caption it writes is replaced at the
            // dropDownButtonExport.Text assignment below.
            CurrentExport = Exports.Xml;
            Text = MultiLang.Text("XtraFormCellSensing.Text");
            barButtonItemExportHtml.Caption = MultiLang.Text("XtraFormCellSensing.barButtonItemExportHtml.Caption");
            barButtonItemExportTxt.Caption = MultiLang.Text("XtraFormCellSensing.barButtonItemExportTxt.Caption");
            barButtonItemExportXls.Caption = MultiLang.Text("XtraFormCellSensing.barButtonItemExportXls.Caption");
            barButtonItemExportXml.Caption = MultiLang.Text("XtraFormCellSensing.barButtonItemExportXml.Caption");
            barButtonItemSelectAll.Caption = MultiLang.Text("XtraFormCellSensing.barButtonItemSelectAll.Caption");
            barButtonItemSelectHigher.Caption = MultiLang.Text("XtraFormCellSensing.barButtonItemSelectHigher.Caption");
            barButtonItemSelectSameOrHigher.Caption = MultiLang.Text("XtraFormCellSensing.barButtonItemSelectSameOrHigher.Caption");
            btnClose.Text = MultiLang.Text("XtraFormCellSensing.btnClose.Text");
            btnErrorInfo.Text = MultiLang.Text("XtraFormCellSensing.btnErrorInfo.Text");
            btnGetData.Text = MultiLang.Text("XtraFormCellSensing.btnGetData.Text");
            btnQueryNetwork.Text = MultiLang.Text("XtraFormCellSensing.btnQueryNetwork.Text");
            btnQueryState.Text = MultiLang.Text("XtraFormCellSensing.btnQueryState.Text");
            btnSendMode.Text = MultiLang.Text("XtraFormCellSensing.btnSendMode.Text");
            btnToggleMode.Text = MultiLang.Text("XtraFormCellSensing.btnToggleMode.Text");
            checkOnlineMode.Properties.Caption = MultiLang.Text("XtraFormCellSensing.checkOnlineMode.Properties.Caption");
            checkShowNames.Properties.Caption = MultiLang.Text("XtraFormCellSensing.checkShowNames.Properties.Caption");
            dropDownButtonExport.Text = MultiLang.Text("XtraFormCellSensing.dropDownButtonExport.Text");
            gridColISISNr.Caption = MultiLang.Text("XtraFormCellSensing.gridColISISNr.Caption");
            gridColISName.Caption = MultiLang.Text("XtraFormCellSensing.gridColISName.Caption");
            gridColISState.Caption = MultiLang.Text("XtraFormCellSensing.gridColISState.Caption");
            gridColISVers.Caption = MultiLang.Text("XtraFormCellSensing.gridColISVers.Caption");
            gridColStationsCalib.Caption = MultiLang.Text("XtraFormCellSensing.gridColStationsCalib.Caption");
            gridColStationsCallNr.Caption = MultiLang.Text("XtraFormCellSensing.gridColStationsCallNr.Caption");
            gridColStationsISNr.Caption = MultiLang.Text("XtraFormCellSensing.gridColStationsISNr.Caption");
            gridColStationsName.Caption = MultiLang.Text("XtraFormCellSensing.gridColStationsName.Caption");
            gridColStationsOnline.Caption = MultiLang.Text("XtraFormCellSensing.gridColStationsOnline.Caption");
            gridColStationsState.Caption = MultiLang.Text("XtraFormCellSensing.gridColStationsState.Caption");
            gridColStationsType.Caption = MultiLang.Text("XtraFormCellSensing.gridColStationsType.Caption");
            gridColStationsVersion.Caption = MultiLang.Text("XtraFormCellSensing.gridColStationsVersion.Caption");
            gridColStationsVersionEF.Caption = MultiLang.Text("XtraFormCellSensing.gridColStationsVersionEF.Caption");
            groupDownload.Text = MultiLang.Text("XtraFormCellSensing.groupDownload.Text");
            groupNetwork.Text = MultiLang.Text("XtraFormCellSensing.groupNetwork.Text");
            xtraTabIntercomServers.Text = MultiLang.Text("XtraFormCellSensing.xtraTabIntercomServers.Text");
            xtraTabStations.Text = MultiLang.Text("XtraFormCellSensing.xtraTabStations.Text");
        }
        #endregion

        #region methods

        #region public functions
        /// <summary>
        /// Builds the key "CCT.States." plus the enum name, e.g. State.Online gives
        /// "CCT.States.Online". StyleConditions compares grid text against these same strings, so
        /// state colouring follows the translation.
        /// </summary>
        public string StateText(State state)
        {
            return MultiLang.Text("CCT.States." + state.ToString());
        }
        /// <summary>
        /// Same pattern as StateText, with the key prefix "Tristate.".
        /// </summary>
        public string TristateText(Tristate tristate)
        {
            return MultiLang.Text("Tristate." + tristate.ToString());
        }
        #endregion

        #region protected and internal functions
        /// <summary>
        /// Marshals to the UI thread if needed. Everything is enabled only in Normal. Query state
        /// also needs a selection, toggle also needs a valid selection, and send additionally needs
        /// online mode off. While busy, the close button reads as Cancel, and pressing it goes
        /// through FormClosing, which aborts the running operation instead of closing.
        /// </summary>
        internal virtual void EnableControls(DialogStates dialogState)
        {
            if (this.InvokeRequired)
            {
                EnableControlsDelegate enableControlsDelegate = new EnableControlsDelegate(EnableControls);
                this.Invoke(enableControlsDelegate, new object[] { dialogState });
                return;
            }
            bool enable = false;
            if (dialogState == DialogStates.Normal) enable = true;
            btnQueryNetwork.Enabled = enable;
            btnGetData.Enabled = enable;
            checkShowNames.Enabled = enable;
            btnQueryState.Enabled = enable && hasSelection;
            btnToggleMode.Enabled = enable && hasValidSelection;
            checkOnlineMode.Enabled = enable;
            btnSendMode.Enabled = enable && hasValidSelection && !onlineMode;
            if (enable) btnClose.Text = MultiLang.Text("XtraFormCellSensing.btnClose.Text");
            else btnClose.Text = MultiLang.Text("XtraFormCellSensing.btnCancel.Text");
        }

        /// <summary>
        /// Failed and Failed2 do not overwrite WrongPassword or PasswordIs, so a later generic
        /// failure cannot hide the password reason. Example: a server at WrongPassword that then
        /// reports Failed stays at WrongPassword.
        /// </summary>
        internal void SetState(IISNr isNr, State state)
        {
            bool setState = true;
            if (state == State.Failed || state == State.Failed2)
            {
                State isState = dscellSensing.IntercomServers.GetState(isNr);
                if (isState == State.WrongPassword || isState == State.PasswordIs) setState = false;
            }
            if (setState) dscellSensing.IntercomServers.SetState(isNr, state, StateText(state));
        }

        /// <summary>
        /// Forwards block, version and comment data to the servers table for that server's row.
        /// </summary>
        protected void SetInfo(IISNr isNr, IBlockNr blockNr, IList<IVersionInfo> versInfos, string comment)
        {
            dscellSensing.IntercomServers.SetInfo(isNr, blockNr, versInfos, comment);
        }

        /// <summary>
        /// Every operation calls this right before starting, and the shared OnFinished handler
        /// undoes it. Because += attaches a handler again on each call, calls must stay paired with
        /// UnregisterOnDownloadEvents. OnFinished and OnProgress from both interfaces feed the same
        /// handlers, so one completion path serves download, query and send.
        /// </summary>
        protected virtual void RegisterOnDownloadEvents()
        {
            isFirmwareDLMsgs.OnCommunicationError += OnCommunicationError;
            isFirmwareDLMsgs.OnISInfo += IsFirmwareDLMsgs_OnISInfo;
            isFirmwareDLMsgs.OnISExecute += IsFirmwareDLMsgs_OnISExecute;
            isFirmwareDLMsgs.OnISFail += OnISFail;
            isFirmwareDLMsgs.OnISFinished += IsFirmwareDLMsgs_OnISFinished;
            isFirmwareDLMsgs.OnDownloadData += IsFirmwareDLMsgs_OnDownloadData;
            isFirmwareDLMsgs.OnRequestPassword += IsFirmwareDLMsgs_OnRequestPassword;
            isFirmwareDLMsgs.OnISFailPassword += IsFirmwareDLMsgs_OnISFailPassword;
            isFirmwareDLMsgs.OnISPassword += IsFirmwareDLMsgs_OnISPassword;
            isFirmwareDLMsgs.OnISSWVersion += IsFirmwareDLMsgs_OnISSWVersion;
            isFirmwareDLMsgs.OnFirmwareDLError += IsFirmwareDLMsgs_OnFirmwareDLError;
            isFirmwareDLMsgs.OnFinished += IsFirmwareDLMsgs_OnFinished;
            cellSensingMsgs.OnFinished += IsFirmwareDLMsgs_OnFinished;
            isFirmwareDLMsgs.OnProgress += OnProgress;
            cellSensingMsgs.OnProgress += OnProgress;
            cellSensingMsgs.OnCellSensingError += CellSensingMsgs_OnCellSensingError;
            cellSensingMsgs.OnStationQuery += CellSensingMsgs_OnStationQuery;
        }

        /// <summary>
        /// Detaches exactly the set attached in RegisterOnDownloadEvents, so events arriving after
        /// completion no longer reach the form.
        /// </summary>
        protected virtual void UnregisterOnDownloadEvents()
        {
            isFirmwareDLMsgs.OnCommunicationError -= OnCommunicationError;
            isFirmwareDLMsgs.OnISInfo -= IsFirmwareDLMsgs_OnISInfo;
            isFirmwareDLMsgs.OnISExecute -= IsFirmwareDLMsgs_OnISExecute;
            isFirmwareDLMsgs.OnISFail -= OnISFail;
            isFirmwareDLMsgs.OnISFinished -= IsFirmwareDLMsgs_OnISFinished;
            isFirmwareDLMsgs.OnDownloadData -= IsFirmwareDLMsgs_OnDownloadData;
            isFirmwareDLMsgs.OnRequestPassword -= IsFirmwareDLMsgs_OnRequestPassword;
            isFirmwareDLMsgs.OnISFailPassword -= IsFirmwareDLMsgs_OnISFailPassword;
            isFirmwareDLMsgs.OnISPassword -= IsFirmwareDLMsgs_OnISPassword;
            isFirmwareDLMsgs.OnISSWVersion -= IsFirmwareDLMsgs_OnISSWVersion;
            isFirmwareDLMsgs.OnFirmwareDLError -= IsFirmwareDLMsgs_OnFirmwareDLError;
            isFirmwareDLMsgs.OnFinished -= IsFirmwareDLMsgs_OnFinished;
            cellSensingMsgs.OnFinished -= IsFirmwareDLMsgs_OnFinished;
            isFirmwareDLMsgs.OnProgress -= OnProgress;
            cellSensingMsgs.OnProgress -= OnProgress;
            cellSensingMsgs.OnCellSensingError -= CellSensingMsgs_OnCellSensingError;
            cellSensingMsgs.OnStationQuery -= CellSensingMsgs_OnStationQuery;
        }

        /// <summary>
        /// With no selection in the servers grid, it takes every row whose state is not Offline.
        /// Otherwise it takes only selected data rows that are not Offline, skipping group rows
        /// through IsDataRow. The result can be empty, for example when only offline servers are
        /// selected.
        /// </summary>
        protected List<IISNr> GetSelectedIntercomServers()
        {
            int[] selectedHandles = gridViewISs.GetSelectedRows();
            List<IISNr> isNrs = new List<IISNr>();
            if (gridViewISs.SelectedRowsCount == 0)
            {
                foreach (DataSetCellSensing.IntercomServersRow row in dscellSensing.IntercomServers)
                {
                    if (row.State != (byte)State.Offline) isNrs.Add(new ISNr(row.ISNr));
                }
            }
            else
            {
                for (int i = 0; i < gridViewISs.SelectedRowsCount; i++)
                {
                    if (gridViewISs.IsDataRow(selectedHandles[i]))
                    {
                        DataSetCellSensing.IntercomServersRow row = (DataSetCellSensing.IntercomServersRow)gridViewISs.GetDataRow(selectedHandles[i]);
                        if (row.State != (byte)State.Offline) isNrs.Add(new ISNr(row.ISNr));
                    }
                }
            }
            return isNrs;
        }

        /// <summary>
        /// Unlike the server version, there is no fallback: with nothing selected the list is
        /// empty. Offline stations and group rows are skipped.
        /// </summary>
        protected ICellSensingDatas GetSelectedStations()
        {
            int[] selectedHandles = gridViewStations.GetSelectedRows();
            ICellSensingDatas stations = new CellSensingDatas();
            for (int i = 0; i < gridViewStations.SelectedRowsCount; i++)
            {
                if (gridViewStations.IsDataRow(selectedHandles[i]))
                {
                    DataSetCellSensing.StationsRow row = (DataSetCellSensing.StationsRow)gridViewStations.GetDataRow(selectedHandles[i]);
                    if (row.State != (byte)State.Offline) stations.Add(row.GetCellSensingData());
                }
            }
            return stations;
        }


        /// <summary>
        /// A failure during a data download is recorded as Failed2, and at any other time as
        /// Failed. StyleConditions colours both red.
        /// </summary>
        protected void SetFail(IISNr isNr)
        {
            if (DialogState == DialogStates.GetData) SetState(isNr, State.Failed2);
            else SetState(isNr, State.Failed);
        }

        /// <summary>
        /// Progress events can come from other threads, so the call is re-posted to the UI thread.
        /// Any exception thrown by that Invoke is discarded, and the bar simply keeps its old
        /// position.
        /// </summary>
        protected void SetProgress(byte value)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    SetProgressDelegate setProgressDelegate = new SetProgressDelegate(SetProgress);
                    this.Invoke(setProgressDelegate, new object[] { value });
                }
                catch (Exception ex)
                {
                }

                return;
            }
            progressFull.Position = value;
        }

        /// <summary>
        /// Stores the software versions reported for one server in its row.
        /// </summary>
        protected void SetISVersion(IISNr isNr, IVersionInfos versions)
        {
            dscellSensing.IntercomServers.SetVersion(isNr, versions);
        }

        /// <summary>
        /// Marshals to the UI thread, then shows the tab that matches the device type being worked
        /// on. Any other device type leaves the current tab unchanged.
        /// </summary>
        protected void SelectTabPage(DeviceTypes workingOn)
        {
            if (this.InvokeRequired)
            {
                SelectTabPageDelegate selectTabPageDelegate = new SelectTabPageDelegate(SelectTabPage);
                this.Invoke(selectTabPageDelegate, new object[] { workingOn });
                return;
            }
            switch (workingOn)
            {
                case DeviceTypes.IntercomServer:
                    xtraTabLists.SelectedTabPage = xtraTabIntercomServers;
                    break;
                case DeviceTypes.Station:
                    xtraTabLists.SelectedTabPage = xtraTabStations;
                    break;
            }
        }
        #endregion

        #region private functions

        /// <summary>
        /// Answers a communication error by asking the connection to reconnect to that server. The
        /// result is cast to the response type the caller expects.
        /// </summary>
        private CommunicationErrorResponse OnCommunicationError(IISNr isNr)
        {
            return (CommunicationErrorResponse)isCellSensing.Connect.Reconnect(isNr);
        }

        /// <summary>
        /// Adapter so progress events from both message interfaces share one signature.
        /// </summary>
        private void OnProgress(byte value)
        {
            SetProgress(value);
        }

        /// <summary>
        /// Routes a per-server failure through SetFail, so the Failed or Failed2 choice depends on
        /// the current dialog state.
        /// </summary>
        private void OnISFail(IISNr isNr)
        {
            SetFail(isNr);
        }

        /// <summary>
        /// Inverts Calibration on each selected station, leaving Offline and FailedPasswordRequest
        /// rows untouched. It does not check CalibrationState, so selected rows that count as
        /// invalid are flipped too. BeginDataUpdate and EndDataUpdate bundle the row changes into
        /// one grid refresh.
        /// </summary>
        private void ToggleSelectedStations()
        {
            gridViewStations.BeginDataUpdate();

            int[] selectedHandles = gridViewStations.GetSelectedRows();

            for (int i = 0; i < gridViewStations.SelectedRowsCount; i++)
            {
                if (gridViewStations.IsDataRow(selectedHandles[i]))
                {
                    DataSetCellSensing.StationsRow row = (DataSetCellSensing.StationsRow)gridViewStations.GetDataRow(selectedHandles[i]);
                    switch ((State)row.State)
                    {
                        case State.Offline:   // fall thru
                        case State.FailedPasswordRequest:
                            break;
                        default:
                            row.Calibration = !row.Calibration;
                            break;
                    }
                }
            }
            gridViewStations.EndDataUpdate();
        }

        /// <summary>
        /// Returns null when no password is stored for the server. GetData then builds the entry
        /// without a password.
        /// </summary>
        private string GetISPassword(IISNr isNr)
        {
            string password = null;
             intercomServerPasswords.TryGetValue(isNr.Number, out password);

            return password;
        }

        /// <summary>
        /// Maps a state to a value-state category. Retrieve, Checking, Wait and any state not
        /// listed keep the initial Ok.
        /// </summary>
        private TypeValueState GetValueState(State state)
        {
            TypeValueState tvs = TypeValueState.Ok;
            switch (state)
            {
                case State.Online:
                    tvs = TypeValueState.Online;
                    break;
                case State.Failed:             // fall thru
                case State.WrongPassword:      // fall thru
                case State.PasswordIs:         // fall thru
                case State.Failed2:
                    tvs = TypeValueState.Failure;
                    break;
                case State.SurfaceSensingSuccessful:
                    tvs = TypeValueState.Ok;
                    break;
                case State.Working:
                    tvs = TypeValueState.Working;
                    break;
                case State.Offline:
                    tvs = TypeValueState.Offline;
                    break;
                case State.Retrieve: // fall thru
                case State.Checking: // fall thru
                case State.Wait:
                    break;
            }
            return tvs;
        }


        /// <summary>
        /// Xml is the default branch, so any unlisted format also exports as XML.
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
        /// Returns null when the user cancels the dialog. The title copies the drop-down caption.
        /// </summary>
        private string GetFileNameToSave(Exports export)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = dropDownButtonExport.Text;
            sfd.Filter = GetFilter(export);
            if (sfd.ShowDialog() == DialogResult.OK) return sfd.FileName;
            return null;
        }
        /// <summary>
        /// Example: Exports.Xls gives the translated "Exports.Xls" text followed by "|*.Xls". The
        /// extension uses the enum name exactly as written.
        /// </summary>
        private string GetFilter(Exports export)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(MultiLang.Text("Exports." + export.ToString()));
            sb.Append("|*.");
            sb.Append(export.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Exports only the stations grid view, with its current grouping and filtering. It returns
        /// quietly when the save dialog is cancelled. The provider is disposed after ExportTo
        /// returns.
        /// </summary>
        private void RunExport()
        {
            string fileName = GetFileNameToSave(CurrentExport);
            if (fileName == null) return;
            IExportProvider provider = GetExportProvider(CurrentExport, fileName);
            if (provider == null) return;
            gridViewStations.CreateExportLink(provider).ExportTo(true);
            provider.Dispose();
        }

        /// <summary>
        /// Showing happens only if the error collection allows the button and holds entries;
        /// otherwise a show request changes nothing. Hiding also clears the collected errors, so
        /// each new data download starts with an empty error list.
        /// </summary>
        private void SetShowErrorInfo(bool show)
        {
            if (this.InvokeRequired)
            {
                ShowErrorInfoDelegate showErrorInfoDelegate = new ShowErrorInfoDelegate(SetShowErrorInfo);
                this.Invoke(showErrorInfoDelegate, new object[] { show });
                return;
            }

            if (show && errorInfo.AllowShowErrorInfoButton && errorInfo.IsEmpty() == false)
                btnErrorInfo.Visible = show;
            else if (show == false)
            {
                btnErrorInfo.Visible = show;
                errorInfo.Clear();
            }
        }

        /// <summary>
        /// Binds a table directly as the grid's data source.
        /// </summary>
        private void SetGridDataSource(GridControl gridControl, DataTable dataTable)
        {
            gridControl.DataSource = dataTable;
        }
        #endregion

        #region controller event handlers

        /// <summary>
        /// Like the other controller handlers, it re-invokes itself on the UI thread through
        /// reflection on the current method, so the argument array must match the parameter list.
        /// It then records the translated download error for the server.
        /// </summary>
        private void IsFirmwareDLMsgs_OnFirmwareDLError(IISNr isNr, ISFirmwareDLError firmwareDLError)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, firmwareDLError });
                return;
            }
            errorInfo.Add(isNr, MultiLang.Text("ISFirmwareDLError." + firmwareDLError.ToString()));
        }
        
        /// <summary>
        /// Builds text such as "Station 1234: &lt;error&gt;". Call numbers with more than four
        /// digits use the 8-digit format. A null call number leaves out the number and its leading
        /// space. The entry is filed under the station's server.
        /// </summary>
        private void CellSensingMsgs_OnCellSensingError(ICellSensingData station, CellSensingError cellSensingError)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { station, cellSensingError });
                return;
            }
            StringBuilder sb = new StringBuilder(MultiLang.Text("CellSensing.Station"));
            if (station.CallNr != null)
            {
                sb.Append(" ");
                if (station.CallNr.MoreThan4Digits) sb.Append(station.CallNr.ToString8Digits());
                else sb.Append(station.CallNr.ToString());
            }
            sb.Append(": ");
            sb.Append(MultiLang.Text("CellSensingError." + cellSensingError.ToString()));
            errorInfo.Add(station.IntercomServer, sb.ToString());
        }

        /// <summary>
        /// Shows a modal password prompt owned by this form. It returns the entered password, or
        /// null when cancelled. The generic Invoke hands that value back to the calling thread.
        /// </summary>
        private IPasswd IsFirmwareDLMsgs_OnRequestPassword(IISNr isNr, bool isRetry)
        {
            if (this.InvokeRequired)
            {
                return SafeInvokeHelper.Invoke<IPasswd>(this, MethodBase.GetCurrentMethod(), new object[] { isNr, isRetry });
            }
            XtraFormPasswordRequest formPasswordRequest = new XtraFormPasswordRequest(isNr, isRetry);
            IPasswd password = null;
            if (formPasswordRequest.ShowDialog(this) == DialogResult.OK) password = formPasswordRequest.Password;
            return password;
        }
        
        /// <summary>
        /// Stores the password a server reported, replacing any earlier entry. A null password is
        /// stored as "0000". The stored value is sent again with the next data download for that
        /// server.
        /// </summary>
        private void IsFirmwareDLMsgs_OnISPassword(IISPasswd intercomServer)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { intercomServer });
                return;
            }

            if (intercomServerPasswords.ContainsKey(intercomServer.Number.Number))
                intercomServerPasswords.Remove(intercomServer.Number.Number);

            string password = "0000";
            if (intercomServer.Password != null) password = intercomServer.Password.Password;
            intercomServerPasswords.Add(intercomServer.Number.Number, password);
        }

        /// <summary>
        /// Drops any stored password for the server. Wrong and DataNotFound get their own state and
        /// an error entry. Every other error goes through SetFail. The later SetFail from Failed
        /// cannot overwrite these two states, because of the guard in SetState.
        /// </summary>
        private void IsFirmwareDLMsgs_OnISFailPassword(IISNr isNr, Lanbevel.Communication.MessageLayer.PasswordError error)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, error });
                return;
            }

            if (intercomServerPasswords.ContainsKey(isNr.Number))
                intercomServerPasswords.Remove(isNr.Number);

            if(isNr!=null)
            {
                switch (error)
                {
                    case Lanbevel.Communication.MessageLayer.PasswordError.Wrong:
                        SetState(isNr, State.WrongPassword);
                        errorInfo.Add(isNr, StateText(State.WrongPassword));
                        break;
                    case Lanbevel.Communication.MessageLayer.PasswordError.DataNotFound:
                        SetState(isNr, State.PasswordIs);
                        errorInfo.Add(isNr, StateText(State.PasswordIs));
                        break;
                    default:
                        SetFail(isNr);
                        break;
                }
            }
            else
            {
                SetFail(isNr);
            }
        }

        /// <summary>
        /// Passes the comment text, not the comment object, to SetInfo.
        /// </summary>
        private void IsFirmwareDLMsgs_OnISInfo(IISNr isNr, IBlockNr blockNr, IList<IVersionInfo> versInfos, IComment comment)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, blockNr, versInfos, comment });
                return;
            }
            SetInfo(isNr, blockNr, versInfos, comment.Comment);
        }

        /// <summary>
        /// Marks the server as Working while the controller runs its operation.
        /// </summary>
        private void IsFirmwareDLMsgs_OnISExecute(IISNr isNr)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr });
                return;
            }
            SetState(isNr, State.Working);
        }

        /// <summary>
        /// Of these parameters, only isNr, progress and progressValue are used. The progress bar
        /// moves only when progressValue is true. Failed, Failed2 and Offline servers keep their
        /// state. Any other state, including WrongPassword and PasswordIs, becomes
        /// SurfaceSensingSuccessful.
        /// </summary>
        private void IsFirmwareDLMsgs_OnISFinished(IISNr isNr, byte progress, bool restartNeeded, bool progressValue,
            UInt16 safeMode, bool restartNeededValidatedByManagedRestart, ManagedRestartConfigState configState,
            bool isManualRestart, byte connectedISType)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, progress, restartNeeded, progressValue,
                        safeMode, restartNeededValidatedByManagedRestart, configState,
                        isManualRestart, connectedISType});
                return;
            }
            if (progressValue) SetProgress(progress);
            State state = dscellSensing.IntercomServers.GetState(isNr);
            switch (state)
            {
                case State.Failed:   // fall thru
                case State.Failed2:
                    break;
                case State.Offline:
                    break;
                default:
                    SetState(isNr, State.SurfaceSensingSuccessful);
                    break;
            }
        }

        /// <summary>
        /// Adds one stations row per downloaded station and then switches to the stations tab. An
        /// exception is logged and swallowed, so rows added before it remain and the tab may not
        /// switch.
        /// </summary>
        private void IsFirmwareDLMsgs_OnDownloadData(IISNr isNr, StorageDownloadData data)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, data });
                return;
            }
            try
            {
                foreach (StorageStationData station in data.Stations)
                {
                    dscellSensing.Stations.Add(this, station);
                }
                SelectTabPage(DeviceTypes.Station);
            }
            catch (Exception ex)
            {
                Logger.Fatal("Exception in FirmwareDLMsgs_OnDownloadData", ex);
            }

        }

        /// <summary>
        /// Unsubscribes first, so no further events touch the grids. After a data download, it
        /// selects every station left in FailedPasswordRequest. The bar then shows 100 on success
        /// or 0 on failure. Returning to Normal starts the matching reset timer, and the error
        /// button appears only if errors were collected.
        /// </summary>
        private void IsFirmwareDLMsgs_OnFinished(bool successful)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { successful });
                return;
            }
            UnregisterOnDownloadEvents();
            if (DialogState == DialogStates.GetData)
            {
                gridViewStations.ClearSelection();
                gridViewStations.BeginSelection();
                // Walks row handles 0 to RowCount-1 and selects only data rows. BeginSelection and
                // EndSelection raise a single SelectionChanged, which refreshes the button counts.
                for (int i = 0; i < gridViewStations.RowCount; i++)
                {
                    if (gridViewStations.IsDataRow(i))
                    {
                        DataSetCellSensing.StationsRow row = (DataSetCellSensing.StationsRow)gridViewStations.GetDataRow(i);
                        if (row.State == (byte)State.FailedPasswordRequest) gridViewStations.SelectRow(i);
                    }
                }
                gridViewStations.EndSelection();
            }
            if (successful) SetProgress(100);
            else SetProgress(0);
            DialogState = DialogStates.Normal;
            ShowErrorInfo = true;
        }

        /// <summary>
        /// Stores the version list reported for a server.
        /// </summary>
        private void IsFirmwareDLMsgs_OnISSWVersion(IISNr isNr, IVersionInfos versions)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, versions });
                return;
            }
            SetISVersion(isNr, versions);
        }

        /// <summary>
        /// Writes a station's query result into its row. The form is passed along as well.
        /// </summary>
        private void CellSensingMsgs_OnStationQuery(ICellSensingData station)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { station });
                return;
            }
            dscellSensing.Stations.UpdateStationCellSensing(station, this);
        }

        #endregion

        #region application event handler
        /// <summary>
        /// Opens the collected error list.
        /// </summary>
        private void BtnErrorInfo_Click(object sender, EventArgs e)
        {
            errorInfo.Show();
        }

        /// <summary>
        /// Hides and clears earlier errors, then chooses servers. If the grid yields none, it asks
        /// for the currently online servers and clears the dataset before a full reload. If that
        /// also yields none, it returns before anything is subscribed. Otherwise only the chosen
        /// servers' stations are removed. Each server goes out with its stored password when one
        /// exists. Handlers are subscribed before the call starts, so early events are not missed.
        /// </summary>
        private void BtnGetData_Click(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { sender, e });
                return;
            }
            try
            {
                ShowErrorInfo = false;
                List<IISNr> isNrs = GetSelectedIntercomServers();
                if (isNrs.Count <= 0)
                {
                    IOnlineIntercomServers onlineIntercomServers = isCellSensing.GetOnlineIntercomServers();
                    if (onlineIntercomServers != null)
                        foreach (IOnlineIntercomServer onlineIntercomServer in onlineIntercomServers)
                            if (onlineIntercomServer.IsOnline)
                                isNrs.Add(onlineIntercomServer.ISNr);
                    // Nothing online: the method leaves before subscribing, so DialogState stays
                    // Normal and no cleanup is needed.
                    if (isNrs.Count <= 0) return;
                    dscellSensing.Clear();
                }
                else
                {
                    dscellSensing.Stations.RemoveStationsByISs(isNrs);
                }
                List<IISPasswd> ispolist = new List<IISPasswd>();
                foreach (IISNr isNr in isNrs)
                {
                    string password = GetISPassword(isNr);
                    IISPasswd ispo;
                    if (password != null) ispo = new ISAndPassword(isNr,new Passwd(password));
                    else ispo = new ISAndPassword(isNr);
                    ispolist.Add(ispo);
                }
                RegisterOnDownloadEvents();
                SetProgress(0);
                DialogState = DialogStates.GetData;
                // The show-names check decides whether names are requested with the download. The
                // third argument is passed as false.
                isCellSensing.GetDownloadData(ispolist, checkShowNames.Checked, false);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in GetData_Click", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Refreshes the servers table from the current online list. Exceptions are logged and
        /// rethrown.
        /// </summary>
        private void BtnQueryNetwork_Click(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { sender, e });
                return;
            }
            try
            {
                IOnlineIntercomServers onlineISs = isCellSensing.GetOnlineIntercomServers();
                UpdateISs(onlineISs);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in QueryNetwork_Click", ex);
                throw ex;
            }

        }

        /// <summary>
        /// Shows or hides the station name column to match the check box.
        /// </summary>
        private void CheckShowNames_CheckedChanged(object sender, EventArgs e)
        {
            ShowNamesCheckChanged();
        }

        /// <summary>
        /// Queries the selected non-offline stations, using the same subscribe, zero-progress and
        /// busy-state order as GetData. The button is enabled only while hasSelection is true.
        /// </summary>
        private void BtnQueryState_Click(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { sender, e });
                return;
            }
            try
            {
                RegisterOnDownloadEvents();
                SetProgress(0);
                DialogState = DialogStates.QueryingStatus;
                isCellSensing.QueryState(GetSelectedStations());
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in QueryState_Click", ex);
                throw ex;
            }
        }

        private void BtnSendMode_Click(object sender, EventArgs e)
        {
            HandleSendMode();
        }

        /// <summary>
        /// Sends the current Calibration values of the selected stations. It is reached from the
        /// button, and also from a toggle or calibration edit while online mode is on.
        /// </summary>
        private void HandleSendMode()
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { });
                return;
            }
            try
            {
                RegisterOnDownloadEvents();
                SetProgress(0);
                DialogState = DialogStates.SendingMode;
                isCellSensing.SendMode(GetSelectedStations());
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in HandleSendMode", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Flips calibration locally. In online mode it sends at once; otherwise the change waits
        /// until Send mode is pressed.
        /// </summary>
        private void BtnToggleMode_Click(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { sender, e });
                return;
            }
            ToggleSelectedStations();
            if (onlineMode) HandleSendMode();
        }

        /// <summary>
        /// Both grids stay in BeginUpdate until the end, so grouping, selection and layout restore
        /// apply in one pass. DisableThreadingProblemsDetection turns off the grid's check for data
        /// changes made from other threads. Online servers are preselected, which makes GetData use
        /// them by default.
        /// </summary>
        private void XtraFormISFirmwareDL_Load(object sender, EventArgs e)
        {
            DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;
            gridControlISs.BeginUpdate();
            gridControlStations.BeginUpdate();
            DevExpress.Skins.SkinManager.EnableFormSkins();
            DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.LanbevelBlack).Assembly);
            disableCellColor = SystemColors.GrayText;
            if (DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveStyle == DevExpress.LookAndFeel.ActiveLookAndFeelStyle.Skin)
            {
                // Under a skin, GrayText is translated through the skin so the disabled cell
                // colour matches the theme.
                disableCellColor = DevExpress.Skins.NavBarSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default).TranslateColor(SystemColors.GrayText);
            }
            dropDownButtonExport.DropDownControl = popupMenuExport;
            checkShowNames.Checked = false;
            ShowNamesCheckChanged();
            StyleConditions();
            IOnlineIntercomServers onlineISs = isCellSensing.GetOnlineIntercomServers();
            UpdateISs(onlineISs);
            // Groups servers by state, and stations by server number and then by state. Group rows
            // are why the selection loops check IsDataRow.
            gridColISState.Group();
            gridColStationsISNr.Group();
            gridColStationsState.Group();
            gridViewISs.ClearSelection();
            gridViewISs.BeginSelection();
            for (int i = 0; i < gridViewISs.RowCount; i++)
            {
                if (gridViewISs.IsDataRow(i))
                {
                    DataSetCellSensing.IntercomServersRow row = (DataSetCellSensing.IntercomServersRow)gridViewISs.GetDataRow(i);
                    if (row.State == (byte)State.Online) gridViewISs.SelectRow(i);
                }
            }
            gridViewISs.EndSelection();
            lblCaption.Text = MultiLang.Text("CCT.SurfaceSensingLabelCaption");
            // Set saved Layout last after all columns have been initialized.
            RestoreLayout();
            gridControlISs.EndUpdate();
            gridControlStations.EndUpdate();

        }

        /// <summary>
        /// While busy, the form never closes. During a download, close cancels at once, and the
        /// reset timer returns to Normal after 2 s. During a query or send, the user is asked
        /// first, and only Yes cancels. Once Normal, a further close saves the layouts.
        /// </summary>
        private void XtraFormISFirmwareDL_FormClosing(object sender, FormClosingEventArgs e)
        {
            switch (DialogState)
            {
                case DialogStates.GetData:
                    e.Cancel = true;
                    isFirmwareDLMsgs.Cancel();
                    timerResetDialogStatus.Start();
                    return;
                case DialogStates.QueryingStatus:
                    DialogResult result = XtraMessageBox.Show(lookAndFeel.LookAndFeel,
                        MultiLang.Text("XtraFormCellSensing.CancelQuery.Text"),
                        MultiLang.Text("XtraFormCellSensing.CancelQuery.Caption"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    e.Cancel = true;
                    if (result == DialogResult.Yes)
                    {
                        cellSensingMsgs.Cancel();
                        timerResetDialogStatus.Start();
                    }
                    return;
                case DialogStates.SendingMode:
                    result = XtraMessageBox.Show(lookAndFeel.LookAndFeel,
                        MultiLang.Text("XtraFormCellSensing.CancelQuery.Text"),
                        MultiLang.Text("XtraFormCellSensing.CancelQuery.Caption"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    e.Cancel = true;
                    if (result == DialogResult.Yes)
                    {
                        cellSensingMsgs.Cancel();
                        timerResetDialogStatus.Start();
                    }
                    return;

            }
            // Another handler or the caller may already have cancelled the close. In that case
            // nothing is saved.
            if (e.Cancel) return;
            timerResetProgress.Stop();
            SaveLayout();
        }

        /// <summary>
        /// The timer auto-resets by default, so it stops itself after one reset of the bar.
        /// </summary>
        private void TimerResetProgress_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { sender, e });
                return;
            }
            SetProgress(0);
            timerResetProgress.Stop();
        }

        /// <summary>
        /// Same as the other progress timer, but started only after a data download.
        /// </summary>
        private void TimerResetGetDataProgress_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { sender, e });
                return;
            }
            SetProgress(0);
            timerResetGetDataProgress.Stop();
        }

        /// <summary>
        /// Ends a cancelled operation's busy state. The DialogState setter also stops this timer.
        /// </summary>
        private void TimerResetDialogStatus_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { sender, e });
                return;
            }
            DialogState = DialogStates.Normal;
        }

        #endregion

        /// <summary>
        /// Null input leaves the table as it is. Online servers already in the table go from
        /// Offline back to Online, and other states stay. Unknown servers are added as Online. Then
        /// every row missing from the list or not online becomes Offline. Example: rows 1 (Failed)
        /// and 2 (Online), report 1 and 3 online: 1 stays Failed, 3 is added, 2 goes Offline.
        /// </summary>
        private void UpdateISs(IOnlineIntercomServers onlineISs)
        {
            if (onlineISs == null) return;
            foreach (IOnlineIntercomServer onlineIS in onlineISs)
            {
                if (onlineIS.IsOnline)
                {
                    bool found = false;
                    foreach (DataSetCellSensing.IntercomServersRow intercomServer in dscellSensing.IntercomServers)
                    {
                        if (intercomServer.ISNr == onlineIS.ISNr.Number)
                        {
                            if (intercomServer.State == (byte)State.Offline) dscellSensing.IntercomServers.SetState(onlineIS.ISNr, State.Online, StateText(State.Online));
                            found = true;
                            break;
                        }
                    }
                    if (!found) dscellSensing.IntercomServers.Add(this, onlineIS.ISNr, State.Online);
                }
            }
            // One ISNr object is reused, with its Number rewritten for each row before the lookup
            // and the state change.
            ISNr nr = new ISNr();
            foreach (DataSetCellSensing.IntercomServersRow intercomServer in dscellSensing.IntercomServers)
            {
                nr.Number = intercomServer.ISNr;
                IOnlineIntercomServer onlineIS = onlineISs.GetAt(nr);
                if (onlineIS == null || onlineIS.IsOnline == false) dscellSensing.IntercomServers.SetState(nr, State.Offline, StateText(State.Offline));
            }
        }

        /// <summary>
        /// Each rule compares the displayed state text with StateText of a state, so colours follow
        /// the translated strings. Offline rows are light grey, and Failed, Failed2, WrongPassword
        /// and PasswordIs rows are red. The Failed rule object is added to both grid views.
        /// </summary>
        private void StyleConditions()
        {
            StyleFormatCondition format = new StyleFormatCondition(FormatConditionEnum.Equal, gridColISState, null, StateText(State.Offline));
            format.Appearance.BackColor = Color.LightGray;
            format.ApplyToRow = true;
            gridViewISs.FormatConditions.Add(format);

            format = new StyleFormatCondition(FormatConditionEnum.Equal, gridColISState, null, StateText(State.Failed));
            format.Appearance.BackColor = Color.Red;
            format.ApplyToRow = true;
            gridViewISs.FormatConditions.Add(format);
            gridViewStations.FormatConditions.Add(format);

            format = new StyleFormatCondition(FormatConditionEnum.Equal, gridColISState, null, StateText(State.Failed2));
            format.Appearance.BackColor = Color.Red;
            format.ApplyToRow = true;
            gridViewISs.FormatConditions.Add(format);

            format = new StyleFormatCondition(FormatConditionEnum.Equal, gridColISState, null, StateText(State.WrongPassword));
            format.Appearance.BackColor = Color.Red;
            format.ApplyToRow = true;
            gridViewISs.FormatConditions.Add(format);

            format = new StyleFormatCondition(FormatConditionEnum.Equal, gridColISState, null, StateText(State.PasswordIs));
            format.Appearance.BackColor = Color.Red;
            format.ApplyToRow = true;
            gridViewISs.FormatConditions.Add(format);
        }

        private void ShowNamesCheckChanged()
        {
            gridColStationsName.Visible = checkShowNames.Checked;
        }

        /// <summary>
        /// Called from FormClosing only once the dialog is Normal. It writes both grid layouts to
        /// the local app data folder.
        /// </summary>
        private void SaveLayout()
        {
            string layoutFile = Path.Combine(Lanbevel.Utils.Misc.ApplicationEnvironment.ApplicationLocalAppDataPath, LayoutFileISs);
            gridViewISs.SaveLayoutToXml(layoutFile);
            layoutFile = Path.Combine(Lanbevel.Utils.Misc.ApplicationEnvironment.ApplicationLocalAppDataPath, LayoutFileStations);
            gridViewStations.SaveLayoutToXml(layoutFile);
        }

        /// <summary>
        /// Each layout is restored only if its file exists, so the first run keeps the designer
        /// layout.
        /// </summary>
        private void RestoreLayout()
        {
            string layoutFile = Path.Combine(Lanbevel.Utils.Misc.ApplicationEnvironment.ApplicationLocalAppDataPath, LayoutFileISs);
            if (File.Exists(layoutFile))
                gridViewISs.RestoreLayoutFromXml(layoutFile);
            layoutFile = Path.Combine(Lanbevel.Utils.Misc.ApplicationEnvironment.ApplicationLocalAppDataPath, LayoutFileStations);
            if (File.Exists(layoutFile))
                gridViewStations.RestoreLayoutFromXml(layoutFile);
        }

        /// <summary>
        /// Selection and click events of both grids all go to the same handler. Clicks are included
        /// because a click may leave the selection unchanged.
        /// </summary>
        private void GridViewStations_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            SelectionChangedHandling();
        }

        private void GridViewStations_Click(object sender, EventArgs e)
        {
            SelectionChangedHandling();
        }

        private void GridViewISs_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            SelectionChangedHandling();
        }

        private void GridViewISs_Click(object sender, EventArgs e)
        {
            SelectionChangedHandling();
        }

        /// <summary>
        /// Counts come from the stations grid even when the servers grid raised the event. Example:
        /// five stations selected, one Offline, one with Invalid calibration state: Query state
        /// shows "(4)", and Toggle and Send show "(3)". The flags are updated before EnableControls
        /// reads them.
        /// </summary>
        private void SelectionChangedHandling()
        {
            ICellSensingDatas selectedStations = GetSelectedStations();
            string selectedCountText = " (" + selectedStations.Count.ToString() + ")";
            int countValid = 0;
            foreach (ICellSensingData station in selectedStations)
            {
                if (station.CalibrationState != CalibrationStates.Invalid) countValid++;
            }
            string validCountText = " (" + countValid.ToString() + ")";
            hasSelection = selectedStations.Count > 0;
            hasValidSelection = countValid > 0;
            btnQueryState.Text = MultiLang.Text("XtraFormCellSensing.btnQueryState.Text") + selectedCountText;
            btnToggleMode.Text = MultiLang.Text("XtraFormCellSensing.btnToggleMode.Text") + validCountText;
            btnSendMode.Text = MultiLang.Text("XtraFormCellSensing.btnSendMode.Text") + validCountText;
            EnableControls(DialogState);
        }
        /// <summary>
        /// PostEditor commits the check box value to the row, so a send in online mode uses the new
        /// Calibration value.
        /// </summary>
        private void RepositoryItemCheckCalibMode_CheckedChanged(object sender, EventArgs e)
        {
            gridViewStations.PostEditor();
            if (onlineMode) HandleSendMode();
        }

        /// <summary>
        /// Inverts the field rather than reading Checked, so it stays in step only while every
        /// check change raises this event once, starting from unchecked.
        /// </summary>
        private void CheckOnlineMode_CheckedChanged(object sender, EventArgs e)
        {
            onlineMode = !onlineMode;
            EnableControls(DialogState);
        }
        /// <summary>
        /// Greys the calibration cell of stations in FailedPasswordRequest, matching ShowingEditor,
        /// which blocks editing there.
        /// </summary>
        private void GridViewStations_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            if (e.Column == gridColStationsCalib)
            {
                DataSetCellSensing.StationsRow row = (DataSetCellSensing.StationsRow)gridViewStations.GetDataRow(e.RowHandle);
                if (row.State == (byte)State.FailedPasswordRequest) e.Appearance.BackColor = disableCellColor;
            }
        }
        /// <summary>
        /// Blocks editing any cell of a FailedPasswordRequest station. With no focused data row,
        /// the editor opens as usual.
        /// </summary>
        private void GridViewStations_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            DataSetCellSensing.StationsRow row = (DataSetCellSensing.StationsRow)gridViewStations.GetFocusedDataRow();
            if (row != null) e.Cancel = (row.State == (byte)State.FailedPasswordRequest);
        }

        /// <summary>
        /// Each menu item sets the format, which also becomes the drop-down's default, and then
        /// exports at once.
        /// </summary>
        private void BarButtonItemExportHtml_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            CurrentExport = Exports.Html;
            RunExport();
        }
        private void BarButtonItemExportXml_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            CurrentExport = Exports.Xml;
            RunExport();
        }
        private void BarButtonItemExportXls_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            CurrentExport = Exports.Xls;
            RunExport();
        }
        private void BarButtonItemExportTxt_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            CurrentExport = Exports.Txt;
            RunExport();
        }

        /// <summary>
        /// Repeats the export with the last chosen format, Xml until a menu item is picked.
        /// </summary>
        private void DropDownButtonExport_Click(object sender, EventArgs e)
        {
            RunExport();
        }

        #region delegates
        /// <summary>
        /// Delegate types used with Control.Invoke to re-run these methods on the UI thread.
        /// </summary>
        private delegate void EnableControlsDelegate(DialogStates dialogState);
        private delegate IPasswd RequestPasswordDelegate(IISNr isNr);
        private delegate void SelectTabPageDelegate(DeviceTypes workingOn);
        private delegate void SetProgressDelegate(byte value);
        private delegate void ShowErrorInfoDelegate(bool show);
        #endregion
        #endregion


    }
}
