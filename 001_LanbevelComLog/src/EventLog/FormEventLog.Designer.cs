namespace Lanbevel.ComLog.EventLog
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using DevExpress.Data;
    using DevExpress.Utils;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using DevExpress.XtraLayout;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraTab;
    
    public class FormEventLog : DevExpress.XtraEditors.XtraForm
    {
        #region Private static variables

        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("ComLOG.EventLog60");

        #endregion

        #region Private members

        private FormMain parentForm = null;
        private EventLogHandler eventLogHandler = null;

        private readonly BindingList<EventLogCategory> eventLogCategories = new BindingList<EventLogCategory>();
        private FormPassword pwdForm = new FormPassword();

        #endregion

        #region Properties

        private bool CloseForm { get; set; }

        private bool RefreshConnectedServerNo { get; set; }

        public bool RefreshingStatusOfCertainLog { get; set; }

        private uint CurrentServerTimeInSeconds { get; set; }

        private uint DeltaPcTimeFromUtcToLocalInSeconds { get; set; }

        private uint OffsetServerTimeToPcTimeInSeconds { get; set; }

        #endregion

        #region Events

        public delegate void EventLogClassesEventHandler(LogEventClasses logEventClasses);
        public event EventLogClassesEventHandler OnReadEventLogData;
        public event EventHandler OnClearEventLogData;
        public event EventHandler OnCancelCurrentAction;
        public event EventHandler OnSetNewPassword;
       
        #endregion

        #region Construction and initialization

        public FormEventLog(FormMain parent, EventLogHandler eventLogHandler)
        {
            InitializeComponent();
            parentForm = parent;
            this.eventLogHandler = eventLogHandler;
            EventLogCommunication.Instance.Initialize(parent);
        }

        private void FormEventLog_Load(object sender, EventArgs e)
        {
            CloseForm = false;
            RefreshConnectedServerNo = true;
            InitializeTabReadEventLog();
            InitializeTabClearEventLog();
            InitializeTabChangePwd();
            InitializeGrid();
            RegisterEvents();
            CenterToParent();
        }

        private void OnParentFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CloseForm = true;
        }

        private void OnFormEventLogClosing(object sender, FormClosingEventArgs e)
        {
            if (!CloseForm)
            {
                Hide();
                e.Cancel = true;
                return;
            }

            UnRegisterEvents();
            EventLogCommunication.Instance.Disopose();
        }
        
        private void RegisterEvents()
        {
            try
            {
                gridViewEventCategory.RowClick += OnGridViewEventCategoryRowClick;

                if (EventLogCommunication.Instance != null)
                {
                    EventLogCommunication.Instance.OnServerName += this.OnServerName;
                    EventLogCommunication.Instance.OnSystemEventsStatus +=
                        this.OnSystemEventsState;
                    EventLogCommunication.Instance.OnIcxEventsStatus +=
                        this.OnIcxEventsState;
                    EventLogCommunication.Instance.OnCommunicationError +=
                        this.OnCommunicationError;
                }

                if (parentForm != null)
                {
                    parentForm.Closing += OnParentFormClosing;
                    parentForm.OnEventLogNewProgressbarValue += OnEventLogNewProgressbarValueHandler;
                    parentForm.OnEventLogNewStatusText += OnEventLogNewStatusTextHandler;
                    parentForm.OnEventLogRefreshStatus += OnEventLogRefreshStatusHandler;
                    parentForm.OnEventLogSetNewPasswordResult += OnEventLogSetNewPasswordResultHandler;
                    parentForm.OnEventLogRefreshStatusOfCertainLog +=
                        OnEventLogRefreshStatusOfCertainLogHandler;
                }

                if (eventLogHandler != null)
                {
                    eventLogHandler.OnIsLegacySystem += OnEventLogHandlerIsLegacySystem;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"RegisterEvents\": " + e);
            }
        }

        private void UnRegisterEvents()
        {
            try
            {
                gridViewEventCategory.RowClick -= OnGridViewEventCategoryRowClick;

                if (EventLogCommunication.Instance != null)
                {
                    EventLogCommunication.Instance.OnServerName -= this.OnServerName;
                    EventLogCommunication.Instance.OnSystemEventsStatus -=
                        this.OnSystemEventsState;
                    EventLogCommunication.Instance.OnIcxEventsStatus -=
                        this.OnIcxEventsState;
                    EventLogCommunication.Instance.OnCommunicationError -=
                        this.OnCommunicationError;
                }

                if (parentForm != null)
                {
                    parentForm.Closing -= OnParentFormClosing;
                    parentForm.OnEventLogNewProgressbarValue -= OnEventLogNewProgressbarValueHandler;
                    parentForm.OnEventLogNewStatusText -= OnEventLogNewStatusTextHandler;
                    parentForm.OnEventLogRefreshStatus -= OnEventLogRefreshStatusHandler;
                    parentForm.OnEventLogSetNewPasswordResult -= OnEventLogSetNewPasswordResultHandler;
                    parentForm.OnEventLogRefreshStatusOfCertainLog -=
                        OnEventLogRefreshStatusOfCertainLogHandler;
                }

                if (eventLogHandler != null)
                {
                    eventLogHandler.OnIsLegacySystem -= OnEventLogHandlerIsLegacySystem;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"UnRegisterEvents\": " + e);
            }
        }

        private void OnEventLogHandlerIsLegacySystem(bool value)
        {
            tabPageChangePwd.PageEnabled = !value;
        }

        #endregion

        #region Internal helper methods

        private void OnServerNoEditValueChanged(object sender, EventArgs e)
        {
            try
            {
                EventLogUtils.ConnectedServerNo = Convert.ToByte(txtServerNo.Text);
            }
            catch (Exception f)
            {
                Logger.Error("Exception in method \"OnServerNoEditValueChanged\": " + f);
            }
        }

        private void RefreshStatus(bool refereshConnectedServerNo)
        {
            RefreshConnectedServerNo = refereshConnectedServerNo;
            // We don't know yet if the connected server is a legacy system
            EventLogCommunication.Instance.IsLegacySystem = false;
            SetProgressValue(0);
            SetStatusMessage("Reading memory status ...");
            
            if (!EventLogCommunication.Instance.RequestServerTypeNameNo())
            {
                Logger.Info("Methode \"RefreshStatus\": "+
                    "Cant't read server type, name and number. -> Communication error!");
            }
        }

        private void RefreshStatusOfCertainLog(LogEventClasses logEventClass)
        {
            // We don't know yet if the connected server is a legacy system
            EventLogCommunication.Instance.IsLegacySystem = false;
            SetProgressValue(0);
            SetStatusMessage("Reading memory status ...");

            if (logEventClass == LogEventClasses.SystemClass)
            {
                if (!EventLogCommunication.Instance.RequestSystemEventsStatus())
                {
                    Logger.Info("Methode \"RefreshStatusOfCertainLog\": " +
                        "Cant't read status of System Log. -> Communication error!");
                }
            }
            else if (logEventClass == LogEventClasses.IcxClass)
            {
                if (!EventLogCommunication.Instance.RequestIcxEventsStatus())
                {
                    Logger.Info("Methode \"RefreshStatusOfCertainLog\": " +
                        "Cant't read status of ICX Log. -> Communication error!");
                }
            }
            else
            {
                Logger.Error("Methode \"RefreshStatusOfCertainLog\": " +
                    "Unknown \"LogEventClass\" received!");
            }
        }

        private void RefreshReadClearTimeTimeSpans(int rowIndex)
        {
            try
            {
                EventLogCategory eventLogCategory = gridViewEventCategory.GetRow(rowIndex) as EventLogCategory;

                if (eventLogCategory == null)
                {
                    Logger.Error("Methode \"RefreshReadClearTimeTimeSpans\": EventLog category can't be determined!");
                    return;
                }

                string dtOfFirstEvent = eventLogCategory.DTOfFirstEvent;
                string dtOfLastEvent = eventLogCategory.DTOfLastEvent;

                CheckStatusForReadAndClearControls();

                BeginInvoke((MethodInvoker)(() =>
                {
                    if (string.Compare(dtOfFirstEvent, "---", StringComparison.Ordinal) == 0 &&
                        string.Compare(dtOfLastEvent, "---", StringComparison.Ordinal) == 0)
                    {
                        DateTime dtEmpty = new DateTime(2000, 1, 1, 0, 0, 0);

                        dateReadEventLogFrom.Text = "00.00.0000";
                        timeReadEventLogFrom.Time = dtEmpty;
                        dateClearEventLogFrom.Text = "00.00.0000";
                        timeClearEventLogFrom.Time = dtEmpty;
                        dateReadEventLogUntil.Text = "00.00.0000";
                        timeReadEventLogUntil.Time = dtEmpty;
                        dateClearEventLogUntil.Text = "00.00.0000";
                        timeClearEventLogUntil.Time = dtEmpty;

                        SetStatusForReadAndClearControlsAndFlags(false);
                        gridViewEventCategory.RefreshData();

                        return;
                    }
                    
                    string[] resolveDateTime = dtOfFirstEvent.Split(new[]{' '});

                    if (resolveDateTime.Length < 2)
                    {
                        // Internal error
                        return;
                    }

                    string[] resolveDate = resolveDateTime[0].Split(new[]{'.'});

                    if (resolveDate.Length < 3)
                    {
                        // Internal error
                        return;
                    }

                    DateTime dateTime = new DateTime(
                        Convert.ToInt32(resolveDate[2]), 
                        Convert.ToInt32(resolveDate[1]), 
                        Convert.ToInt32(resolveDate[0]), 
                        0, 
                        0, 
                        0);
                    dateReadEventLogFrom.DateTime = dateTime;
                    dateClearEventLogFrom.DateTime = dateTime;

                    string[] resolveTime = resolveDateTime[1].Split(new[]{':'});

                    if (resolveTime.Length < 3)
                    {
                        // Internal error
                        return;
                    }

                    dateTime = new DateTime(
                        2000,
                        1,
                        1,
                        Convert.ToInt32(resolveTime[0]),
                        Convert.ToInt32(resolveTime[1]),
                        Convert.ToInt32(resolveTime[2]));
                    timeReadEventLogFrom.Time = dateTime;
                    timeClearEventLogFrom.Time = dateTime;
                    
                    resolveDateTime = dtOfLastEvent.Split(new[]{' '});

                    if (resolveDateTime.Length < 2)
                    {
                        // Internal error
                        return;
                    }

                    resolveDate = resolveDateTime[0].Split(new[]{'.'});

                    if (resolveDate.Length < 3)
                    {
                        // Internal error
                        return;
                    }

                    dateTime = new DateTime(
                        Convert.ToInt32(resolveDate[2]),
                        Convert.ToInt32(resolveDate[1]),
                        Convert.ToInt32(resolveDate[0]),
                        0,
                        0,
                        0);
                    dateReadEventLogUntil.DateTime = dateTime;
                    dateClearEventLogUntil.DateTime = dateTime;
                    
                    resolveTime = resolveDateTime[1].Split(new[]{':'});

                    if (resolveTime.Length < 3)
                    {
                        // Internal error
                        return;
                    }

                    dateTime = new DateTime(
                        2000,
                        1, 
                        1,
                        Convert.ToInt32(resolveTime[0]), 
                        Convert.ToInt32(resolveTime[1]), 
                        Convert.ToInt32(resolveTime[2]));
                    timeReadEventLogUntil.Time = dateTime;
                    timeClearEventLogUntil.Time = dateTime;
                    SetStatusForReadAndClearControlsAndFlags(true);
                    gridViewEventCategory.RefreshData();
                }));
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"RefreshReadClearTimeTimeSpans\": " + e);
            }
        }

        #endregion

        #region Controlling the enable status of read and clear controls

        private bool CurrentEnableStateOfReadAndClearControlsAndFlags { get; set; }

        private void SetStatusForReadAndClearControlsAndFlags(bool enable)
        {
            bool enableReadDateTime = !checkReadAllEvents.Checked && enable;

            CurrentEnableStateOfReadAndClearControlsAndFlags = enable;
            toolBarButtonRead.Enabled = enable;
            toolBarButtonClear.Enabled = enable;

            dateReadEventLogFrom.Enabled = enableReadDateTime;
            timeReadEventLogFrom.Enabled = enableReadDateTime;
            dateReadEventLogUntil.Enabled = enableReadDateTime;
            timeReadEventLogUntil.Enabled = enableReadDateTime;
            dateClearEventLogUntil.Enabled = enable;
            timeClearEventLogUntil.Enabled = enable;
        }

        private void SetEnableStateOfReadEventLogDateControls(bool enable)
        {
            bool enableStatus = CurrentEnableStateOfReadAndClearControlsAndFlags && enable;

            dateReadEventLogFrom.Enabled = enableStatus;
            timeReadEventLogFrom.Enabled = enableStatus;
            dateReadEventLogUntil.Enabled = enableStatus;
            timeReadEventLogUntil.Enabled = enableStatus;
        }

        #endregion

        #region Control "EventLog Category" - Event handlers

        private void OnEventLogSelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            try
            {
                // On selection of "change password" - page 
                if (e.Page.TabIndex == 2)
                {
                    // Delete password controls
                    DeleteTextInPasswordControls();

                    // Enable/disable controls
                    txtOldPwd.Enabled = !EventLogCommunication.Instance.IsLegacySystem;
                    txtNewPwd.Enabled = !EventLogCommunication.Instance.IsLegacySystem;
                    txtConfirmNewPwd.Enabled =
                        !EventLogCommunication.Instance.IsLegacySystem;

                    // Set focus on first control
                    txtOldPwd.Focus();
                }
            }
            catch (Exception f)
            {
                Logger.Error("Exception in method \"OnEventLogSelectedPageChanged\": " + f);
            }
        }

        #endregion

        #region Control "Toolbar" - Event handlers

        private void OnToolBarButtonRefreshClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (eventLogHandler != null)
                {
                    eventLogHandler.IntercomServer = EventLogUtils.ConnectedServerNo;
                }

                RefreshStatus(false);
            }
            catch (Exception f)
            {
                Logger.Error("Exception in method \"OnToolBarButtonRefreshClick\": " + f);
            }
        }

        private void OnToolBarButtonReadClick(object sender, ItemClickEventArgs e)
        {
            gridCtrlEventCategory.Focus();
            tabCtrlEventLog.SelectedTabPage = tabPageReadEventLog;
            eventLogHandler.IsLegacySystem = EventLogCommunication.Instance.IsLegacySystem;
            eventLogHandler.IntercomServer = EventLogUtils.ConnectedServerNo;
            int rowIndex = gridViewEventCategory.GetSelectedRows()[0];
            eventLogHandler.LogEventClass = rowIndex == 0 ? LogEventClasses.SystemClass : LogEventClasses.IcxClass;
            
            if (!SetTimespanForNextAction(rowIndex, NextActions.ReadEventLog))
            {
                return;
            }

            eventLogHandler.SaveOutput = checkSaveFile.Checked;
            eventLogHandler.OutputPath = txtOutputFile.Text;
            
            if (eventLogHandler.From != null &&
                eventLogHandler.Until != null &&
                !checkReadAllEvents.Checked &&
                eventLogHandler.From > eventLogHandler.Until)
            {
                MessageBox.Show(
                    "Cannot read logging data because time \"Events until\" is earlier to time \"Events from\"!",
                    "EventLOG",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }
           
            FireOnReadLogEventData(eventLogHandler.LogEventClass);
        }

        private void OnToolBarButtonClearClick(object sender, ItemClickEventArgs e)
        {
            gridCtrlEventCategory.Focus();
            tabCtrlEventLog.SelectedTabPage = tabPageClearEventLog;
            eventLogHandler.IsLegacySystem = EventLogCommunication.Instance.IsLegacySystem;
            eventLogHandler.IntercomServer = EventLogUtils.ConnectedServerNo;
            int rowIndex = gridViewEventCategory.GetSelectedRows()[0];
            eventLogHandler.LogEventClass = rowIndex == 0 ? LogEventClasses.SystemClass : LogEventClasses.IcxClass;
            
            if (!SetTimespanForNextAction(rowIndex, NextActions.ClearEventLog))
            {
                return;
            }

            if (eventLogHandler.From != null &&
                eventLogHandler.Until != null &&
                eventLogHandler.From > eventLogHandler.Until)
            {
                MessageBox.Show(
                    "Cannot delete logging data because time \"Events until\" is earlier to time \"Events from\"!",
                    "EventLOG",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            if (!EventLogCommunication.Instance.IsLegacySystem)
            {
                if (pwdForm.ShowDialog() == DialogResult.Cancel)
                {
                    eventLogHandler.Password = string.Empty;
                    Logger.Info("Methode \"OnToolBarButtonClearClick\": Clear event log canceled.");
                    return;
                }
                    
                eventLogHandler.Password = pwdForm.Password;
            }

            FireOnClearLogEventData();
        }

        private bool SetTimespanForNextAction(int row,
            NextActions nextAction)
        {
            try
            {
                EventLogCategory eventLogCategory = gridViewEventCategory.GetRow(row) as EventLogCategory;

                if (eventLogCategory == null)
                {
                    Logger.Error("Methode \"SetTimespanForNextAction\": EventLog category can't be determined!");
                    return false;
                }

                DateEdit dataEditDateFrom;
                TimeEdit dataEditTimeFrom;
                DateEdit dataEditDateUntil;
                TimeEdit dataEditTimeUntil;

                if (nextAction == NextActions.ReadEventLog)
                {
                    dataEditDateFrom = dateReadEventLogFrom;
                    dataEditTimeFrom = timeReadEventLogFrom;
                    dataEditDateUntil = dateReadEventLogUntil;
                    dataEditTimeUntil = timeReadEventLogUntil;
                }
                else if (nextAction == NextActions.ClearEventLog)
                {
                    dataEditDateFrom = dateClearEventLogFrom;
                    dataEditTimeFrom = timeClearEventLogFrom;
                    dataEditDateUntil = dateClearEventLogUntil;
                    dataEditTimeUntil = timeClearEventLogUntil;
                }
                else
                {
                    Logger.Error("Methode \"SetTimespanForNextAction\": Unknown action!");
                    return false;
                }

                DateTime dtFrom = new DateTime(
                    dataEditDateFrom.DateTime.Year,
                    dataEditDateFrom.DateTime.Month,
                    dataEditDateFrom.DateTime.Day); 
                dtFrom = dtFrom.Add(new TimeSpan(
                    dataEditTimeFrom.Time.Hour, 
                    dataEditTimeFrom.Time.Minute, 
                    dataEditTimeFrom.Time.Second));                  
                
                DateTime dtUntil = new DateTime(
                    dataEditDateUntil.DateTime.Year,
                    dataEditDateUntil.DateTime.Month,
                    dataEditDateUntil.DateTime.Day);
                dtUntil = dtUntil.Add(new TimeSpan(
                    dataEditTimeUntil.Time.Hour,
                    dataEditTimeUntil.Time.Minute,
                    dataEditTimeUntil.Time.Second));

                if (eventLogHandler.IsLegacySystem)
                {
                    eventLogHandler.From = dtFrom;
                    eventLogHandler.Until = dtUntil;
                    return true;
                }

                TimeRequestErrors timeRequestErrors = CompareTimesForReadClearMessages(
                    dtFrom, dtUntil, eventLogCategory);

                if (timeRequestErrors == TimeRequestErrors.UnknownError)
                {
                    return false;
                }

                if (timeRequestErrors != TimeRequestErrors.TimeBasesOk)
                {
                    CorrectTimesForReadClearMessages(timeRequestErrors, eventLogCategory,
                        dataEditDateFrom, dataEditTimeFrom, dataEditDateUntil, dataEditTimeUntil);
                }
                
                dtFrom = EventLogUtils.CalculateEventLogRequestTime(
                    eventLogCategory.IsTimeOfFirstEventValid,
                    eventLogCategory.IdOfFirstEvent >= eventLogCategory.IdOfLastColdstart,
                    dtFrom,
                    eventLogCategory.OffsetToUtcInSecondsOfFirstEvent,
                    OffsetServerTimeToPcTimeInSeconds);
                eventLogHandler.From = dtFrom;

                dtUntil = EventLogUtils.CalculateEventLogRequestTime(
                    eventLogCategory.IsTimeOfLastEventValid,
                    eventLogCategory.IdOfFirstEvent >= eventLogCategory.IdOfLastColdstart,
                    dtUntil,
                    eventLogCategory.OffsetToUtcInSecondsOfLastEvent,
                    OffsetServerTimeToPcTimeInSeconds);
                eventLogHandler.Until = dtUntil;

                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"SetTimespanForNextAction\": " + e);
            }
            return false;
        }

        private TimeRequestErrors CompareTimesForReadClearMessages(
            DateTime dtFrom,
            DateTime dtUntil,
            EventLogCategory eventLogCategory)
        {
            TimeRequestErrors timeRequestErrors = TimeRequestErrors.TimeBasesOk;

            try
            {
                // Is the time "From" on the intercom server before the time of the first log event?
                if (DateTime.Compare(dtFrom, eventLogCategory.DateTimeOfFirstEvent) < 0)
                {
                    timeRequestErrors = TimeRequestErrors.TimeFrom_ToEarly;
                }

                // Is the time "Until" on the intercom server later than the time of the last log event?
                if (DateTime.Compare(dtUntil, eventLogCategory.DateTimeOfLastEvent) > 0)
                {
                    timeRequestErrors = timeRequestErrors == TimeRequestErrors.TimeBasesOk ?
                        TimeRequestErrors.TimeUntil_ToLate :
                        TimeRequestErrors.TimeFrom_ToEarlyAndTimeUntil_ToLate;
                }

                return timeRequestErrors;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"CompareTimesForReadClearMessages\": " + e);
            }

            return TimeRequestErrors.UnknownError;
        }

        private void CorrectTimesForReadClearMessages(
            TimeRequestErrors timeRequestErrors, 
            EventLogCategory eventLogCategory,
            DateEdit dataEditDateFrom,
            TimeEdit dataEditTimeFrom,
            DateEdit dataEditDateUntil,
            TimeEdit dataEditTimeUntil)
        {
            try
            {
                string[] resolveDateTime = eventLogCategory.DTOfFirstEvent.Split(' ');
                string[] resolveDate = resolveDateTime[0].Split('.');
                DateTime dtDateFrom = new DateTime(
                    Convert.ToInt32(resolveDate[2]), 
                    Convert.ToInt32(resolveDate[1]), 
                    Convert.ToInt32(resolveDate[0]),
                    0,
                    0,
                    0);
                string[] resolveTime = resolveDateTime[1].Split(':');
                DateTime dtTimeFrom = new DateTime(
                    2000,
                    1,
                    1,
                    Convert.ToInt32(resolveTime[0]), 
                    Convert.ToInt32(resolveTime[1]),
                    Convert.ToInt32(resolveTime[2]));

                resolveDateTime = eventLogCategory.DTOfLastEvent.Split(' ');
                resolveDate = resolveDateTime[0].Split('.');
                DateTime dtDateUntil = new DateTime(
                    Convert.ToInt32(resolveDate[2]), 
                    Convert.ToInt32(resolveDate[1]), 
                    Convert.ToInt32(resolveDate[0]), 
                    0, 
                    0,
                    0);
                resolveTime = resolveDateTime[1].Split(':');
                DateTime dtTimeUntil = new DateTime(
                    2000,
                    1,
                    1,
                    Convert.ToInt32(resolveTime[0]),
                    Convert.ToInt32(resolveTime[1]),
                    Convert.ToInt32(resolveTime[2]));

                switch (timeRequestErrors)
                {
                    case TimeRequestErrors.TimeFrom_ToEarly:
                        BeginInvoke((MethodInvoker)(() =>
                        {
                            dataEditDateFrom.DateTime = dtDateFrom;
                            dataEditTimeFrom.Time = dtTimeFrom;
                        }));
                        break;
                    case TimeRequestErrors.TimeUntil_ToLate:
                        BeginInvoke((MethodInvoker)(() =>
                        {
                            dataEditDateUntil.DateTime = dtDateUntil;
                            dataEditTimeUntil.Time = dtTimeUntil;
                        }));
                        break;
                    case TimeRequestErrors.TimeFrom_ToEarlyAndTimeUntil_ToLate:
                        BeginInvoke((MethodInvoker)(() =>
                        {
                            dataEditDateFrom.DateTime = dtDateFrom;
                            dataEditTimeFrom.Time = dtTimeFrom;
                            dataEditDateUntil.DateTime = dtDateUntil;
                            dataEditTimeUntil.Time = dtTimeUntil;
                        }));
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"CorrectTimesForReadClearMessages\": " + e);
            }
        }

        private void FireOnReadLogEventData(LogEventClasses logEventClass)
        {
            if (OnReadEventLogData != null)
            {
                OnReadEventLogData(logEventClass);
            }
        }
        
        private void FireOnClearLogEventData()
        {
            if (OnClearEventLogData != null)
            {
                OnClearEventLogData(this, new EventArgs());
            }
        }

        #endregion

        #region Tab control  "Read EventLog" - Initialisation
        private void InitializeTabReadEventLog()
        {
            try
            {
                txtOutputFile.Enabled = false;
                btnSelectOutputFile.Enabled = false;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"InitalizeTabReadEventLog\": " + e);
            }
        }

        private void OnSaveFileCheckStateChanged(object sender, EventArgs e)
        {
            txtOutputFile.Enabled = checkSaveFile.Checked;
            btnSelectOutputFile.Enabled = checkSaveFile.Checked;
        }

        private void OnSelectOutputFileMouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

            if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            
            if (!string.IsNullOrEmpty(folderBrowserDialog.SelectedPath))
            {
                txtOutputFile.Text = folderBrowserDialog.SelectedPath;
            }
        }
        #endregion

        #region Tab control  "Clear Event Log" - Initialisation
        private void InitializeTabClearEventLog()
        {
            try
            {
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"InitalizeTabClearEventLog\": " + e);
            }
        }
        #endregion

        #region Tab control "Change Password" - Event handlers

        private void InitializeTabChangePwd()
        {
            try
            {
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"InitalizeTabChangePwd\": " + e);
            }
        }

        private void FireOnSetNewPassword()
        {
            if (OnSetNewPassword != null)
            {
                OnSetNewPassword(this, new EventArgs());
            }
        }

        #endregion

        private void OnEventLogSetNewPasswordResultHandler(int value)
        {
            try
            {
                switch (value)
                {
                    case -1:
                        SetStatusMessage("Password functionality not available on legacy system!");
                        break;
                    case 0:
                        SetStatusMessage("Password successfully changed.");
                        break;
                    case 2:
                        SetStatusMessage("Wrong password for this class!");
                        break;
                    case 1:
                        SetStatusMessage("Wrong password!");
                        break;
                    default:
                        SetStatusMessage("Unknown response received!");
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"OnEventLogSetNewPasswordResultHandler\": " + e);
            }
        }

        private void OnChangePasswordClick(object sender, EventArgs e)
        {
            try
            {
                // Is the new password and confirm the new passwor the same?
                if (string.Compare(txtNewPwd.Text, txtConfirmNewPwd.Text, StringComparison.Ordinal) != 0)
                {
                    MessageBox.Show("The new passwords are not identical!",
                        "ComLOG",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1);
                    return;
                }

                eventLogHandler.IsLegacySystem = EventLogCommunication.Instance.IsLegacySystem;
                eventLogHandler.IntercomServer = EventLogUtils.ConnectedServerNo;
                int rowIndex = gridViewEventCategory.GetSelectedRows()[0];
                eventLogHandler.LogEventClass = rowIndex == 0 ? LogEventClasses.SystemClass : LogEventClasses.IcxClass;
                eventLogHandler.OldPassword = txtOldPwd.Text;
                eventLogHandler.NewPassword = txtNewPwd.Text;
                FireOnSetNewPassword();

                btnChangePassword.Enabled = false;
                DeleteTextInPasswordControls();

                // Set focus on first control
                txtOldPwd.Focus();
            }
            catch (Exception f)
            {
                Logger.Error("Exception in method \"OnChangePasswordClick\": " + f);
            }
        }

        private void DeleteTextInPasswordControls()
        {
            try
            {
                txtOldPwd.Text = string.Empty;
                txtNewPwd.Text = string.Empty;
                txtConfirmNewPwd.Text = string.Empty;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"DeleteTextInPasswordControls\": " + e);
            }
        }

        private void OnOldPwdEditValueChanged(object sender, EventArgs e)
        {
            try
            {
                EnableButtonChangePassword();
            }
            catch (Exception f)
            {
                Logger.Error("Exception in method \"OnOldPwdEditValueChanged\": " + f);
            }
        }

        private void OnNewPwdEditValueChanged(object sender, EventArgs e)
        {
            try
            {
                EnableButtonChangePassword();
            }
            catch (Exception f)
            {
                Logger.Error("Exception in method \"OnNewPwdEditValueChanged\": " + f);
            }
        }

        private void OnConfirmNewPwdEditValueChanged(object sender, EventArgs e)
        {
            try
            {
                EnableButtonChangePassword();
            }
            catch (Exception f)
            {
                Logger.Error("Exception in method \"OnConfirmNewPwdEditValueChanged\": " + f);
            }
        }

        private void EnableButtonChangePassword()
        {
            try
            {
                // Is one of the password empty or the password does not have the min. length of four characters?
                if (string.IsNullOrEmpty(txtOldPwd.Text) ||
                    string.IsNullOrEmpty(txtNewPwd.Text) ||
                    string.IsNullOrEmpty(txtConfirmNewPwd.Text) ||
                    txtNewPwd.Text.Length != txtConfirmNewPwd.Text.Length ||
                    txtOldPwd.Text.Length < 4 ||
                    txtNewPwd.Text.Length < 4)
                {
                    btnChangePassword.Enabled = false;
                    return;
                }

                // Enable the change password button
                btnChangePassword.Enabled = true;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"EnableButtonChangePassword\": " + e);
            }
        }

        private void OnOldPasswordGotFocus(object sender, EventArgs e)
        {
            try
            {
                txtOldPwd.SelectAll();
            }
            catch (Exception f)
            {
                Logger.Error("Exception in method \"OnOldPasswordGotFocus\": " + f);
            }
        }

        private void OnNewPasswordGotFocus(object sender, EventArgs e)
        {
            try
            {
                txtNewPwd.SelectAll();
            }
            catch (Exception f)
            {
                Logger.Error("Exception in method \"OnNewPasswordGotFocus\": " + f);
            }
        }

        private void OnConfirmPasswordGotFocus(object sender, EventArgs e)
        {
            txtConfirmNewPwd.SelectAll();
        }

        private void OnGridViewEventCategoryRowClick(object sender, RowClickEventArgs e)
        {
            try
            {
                RefreshReadClearTimeTimeSpans(e.RowHandle);
            }
            catch (Exception f)
            {
                Logger.Error("Exception in method \"OnGridViewEventCategoryRowClick\": " + f);
            }
        }

        private void InitializeGrid()
        {
            try
            {
                AddNewGridRow("System events", string.Empty, string.Empty, string.Empty);
                AddNewGridRow("ICX events", string.Empty, string.Empty, string.Empty);

                if (gridCtrlEventCategory != null &&
                    gridCtrlEventCategory.DataSource != eventLogCategories)
                {
                    gridCtrlEventCategory.DataSource = eventLogCategories;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"InitializeGrid\": " + e);
            }
        }
        
        private void AddNewGridRow(string category, string used, string dateOfFirstEvent, string dateOfLastEvent)
        {

            try
            {
                EventLogCategory eventLogCategory = new EventLogCategory(category, used, dateOfFirstEvent, dateOfLastEvent);
                eventLogCategories.Add(eventLogCategory);
               
            }
            catch (Exception f)
            {
                Logger.Error("Exception in method \"AddNewRow\": " + f);
            }
        }
       
        private void UpdateEventLogCategoryCommonData(
            EventLogCategory eventLogCategory, 
            byte[] data, 
            bool isICXState = false)
        {
            try
            {
                string usedEventLogSpace = string.Empty;

                // Format for ICX-Log: XXX/YYY (XXX – number of used events, YYY – max. number of events).
                if (isICXState)
                {
                    uint usedSpace = Convert.ToUInt32(EventLogUtils.GetUsedMemoryFromData(data));
                    uint freeSpace = Convert.ToUInt32(EventLogUtils.GetFreeMemoryFromData(data));
                    uint totalSpace = usedSpace + freeSpace;
                    usedEventLogSpace = usedSpace + "/" + totalSpace; 
                }
                else
                {
                    usedEventLogSpace = EventLogUtils.GetUsedMemoryFromData(data);
                }

                eventLogCategory.UsedEventLogSpace = usedEventLogSpace;
                eventLogCategory.IdOfFirstEvent = EventLogUtils.GetIdOfFirstEvent(data);
                eventLogCategory.IdOfLastColdstart = EventLogUtils.GetIdOfLastColdstart(data);
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"UpdateEventLogCategoryCommonData\": " + e);
            }
        }

        private void UpdateEventLogCategoryFirstEvent(
            EventLogCategory eventLogCategory,
            byte[] data)
        {
            try
            {
                DateTime dtOfFirstEventInServerTimeInSeconds = EventLogUtils.CalcDateTimeFromSeconds(
                    EventLogUtils.GetFirstEventInSecondsFromData(data));
                eventLogCategory.UtcFragmentInMsecOfFirstEvent = data[21];
                eventLogCategory.OffsetToUtcInSecondsOfFirstEvent =
                    EventLogUtils.GetOffsetToUtcInSecondsFromData(data[22]);
                eventLogCategory.IsTimeOfFirstEventValid = EventLogUtils.IsTimeValid(data[22]);
                eventLogCategory.DateTimeOfFirstEvent
                    = EventLogUtils.CalculateLocalTime(
                        eventLogCategory.IsTimeOfFirstEventValid,
                        eventLogCategory.IdOfFirstEvent >= eventLogCategory.IdOfLastColdstart,
                        dtOfFirstEventInServerTimeInSeconds,
                        eventLogCategory.OffsetToUtcInSecondsOfFirstEvent,
                        EventLogUtils.GetOffsetServerTimeToPcTimeInSeconds(data));
                string dTOfFirstEvent = EventLogUtils.FormatDateTimeToStringFromServerTimeInSeconds(
                    eventLogCategory.DateTimeOfFirstEvent);
                eventLogCategory.DTOfFirstEvent = dTOfFirstEvent;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"UpdateEventLogCategoryFirstEvent\": " + e);
            }
        }

        private void UpdateEventLogCategoryFirstEventForLegacySystem(
            EventLogCategory eventLogCategory,
            byte[] data)
        {
            try
            {
                DateTime dtOfFirstEventInServerTimeInSeconds = EventLogUtils.CalcDateTimeFromSeconds(
                    EventLogUtils.GetEventInSecondsFromData(data, 20));
                string dtOfFirstEvent = EventLogUtils.FormatDateTimeToStringFromServerTimeInSeconds(
                    dtOfFirstEventInServerTimeInSeconds);
                eventLogCategory.DTOfFirstEvent = dtOfFirstEvent;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"UpdateEventLogCategoryFirstEventForLegacySystem\": " + e);
            }
        }

        private void UpdateEventLogCategoryLastEvent(
            EventLogCategory eventLogCategory,
            byte[] data)
        {
            try
            {
                DateTime dtOfLastEventInServerTimeInSeconds = EventLogUtils.CalcDateTimeFromSeconds(
                    EventLogUtils.GetLastEventInSecondsFromData(data));
                eventLogCategory.UtcFragmentInMsecOfLastEvent = data[27];
                eventLogCategory.OffsetToUtcInSecondsOfLastEvent =
                    EventLogUtils.GetOffsetToUtcInSecondsFromData(data[28]);
                eventLogCategory.IsTimeOfLastEventValid = EventLogUtils.IsTimeValid(data[28]);
                eventLogCategory.DateTimeOfLastEvent
                    = EventLogUtils.CalculateLocalTime(
                        eventLogCategory.IsTimeOfLastEventValid,
                        eventLogCategory.IdOfFirstEvent >= eventLogCategory.IdOfLastColdstart,
                        dtOfLastEventInServerTimeInSeconds,
                        eventLogCategory.OffsetToUtcInSecondsOfLastEvent,
                        EventLogUtils.GetOffsetServerTimeToPcTimeInSeconds(data));
                string dTOfLastEvent = EventLogUtils.FormatDateTimeToStringFromServerTimeInSeconds(
                    eventLogCategory.DateTimeOfLastEvent);
                eventLogCategory.DTOfLastEvent = dTOfLastEvent;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"UpdateEventLogCategoryLastEvent\": " + e);
            }
        }

        private void UpdateEventLogCategoryLastEventForLegacySystem(
            EventLogCategory eventLogCategory,
            byte[] data)
        {
            try
            {
                DateTime dtOfLastEventInServerTimeInSeconds = EventLogUtils.CalcDateTimeFromSeconds(
                    EventLogUtils.GetEventInSecondsFromData(data, 24));
                string dtOfLastEvent = EventLogUtils.FormatDateTimeToStringFromServerTimeInSeconds(
                    dtOfLastEventInServerTimeInSeconds);
                eventLogCategory.DTOfLastEvent = dtOfLastEvent;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"UpdateEventLogCategoryLastEventForLegacySystem\": " + e);
            }
        }

        private void UpdateEventLogCategoryCurrentDateTime(EventLogCategory eventLogCategory, byte[] data)
        {
            try
            {
                eventLogCategory.CurrentServerDateTimeInSeconds = CurrentServerTimeInSeconds;
                eventLogCategory.UtcFragmentInMsecOfCurrentDateTime = data[33];
                eventLogCategory.OffsetToUtcInMinutesOfCurrentDateTime =
                    EventLogUtils.GetOffsetToUtcInSecondsFromData(data[34]);
                eventLogCategory.IsTimeOfCurrentDateTimeValid = EventLogUtils.IsTimeValid(data[34]);
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"UpdateEventLogCategoryCurrentDateTime\": " + e);
            }
        }

        private void UpdateEventLogCategoryCurrentDateTimeForLegacySystem(EventLogCategory eventLogCategory, byte[] data)
        {
            try
            {
                uint curDateTimeInServerTimeInSeconds = EventLogUtils.GetEventInSecondsFromData(data, 24);
                eventLogCategory.CurrentServerDateTimeInSeconds = curDateTimeInServerTimeInSeconds;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"UpdateEventLogCategoryCurrentDateTimeForLegacySystem\": " + e);
            }
        }

        private bool UpdateViewForIcxEventsOnLegacySystem()
        {
            try
            {
                EventLogCategory eventLogCategory = gridViewEventCategory.GetRow(1) as EventLogCategory;
                if (eventLogCategory == null)
                {
                    Logger.Error("Couldn't change grid because second row doesn't exist!");
                    return false;
                }
                eventLogCategory.UsedEventLogSpace = "---";
                eventLogCategory.DTOfFirstEvent = "---";
                eventLogCategory.DTOfLastEvent = "---";

                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"UpdateViewForIcxEventsOnLegacySystem\": " + e);
            }

            return false;
        }

        private void UpdateGridCtrlEventCategory(byte[] data, bool isICXState)
        {
            try
            {
                // Determine the data category
                EventLogCategory eventLogCategory;
                if (!isICXState)
                {
                    eventLogCategory = gridViewEventCategory.GetRow(0) as EventLogCategory;
                }
                else
                {
                    eventLogCategory = gridViewEventCategory.GetRow(1) as EventLogCategory;
                }
                
                if (eventLogCategory == null)
                {
                    Logger.Error("Couldn't change grid because current row doesn't exist!");
                    return;
                }

                // Current date and time is needed for the further calculations
                CurrentServerTimeInSeconds = EventLogUtils.GetCurrentServerTimeInSeconds(data);
                DeltaPcTimeFromUtcToLocalInSeconds = EventLogUtils.GetDeltaTimeFromUtcToLocalInSeconds();
                OffsetServerTimeToPcTimeInSeconds = EventLogUtils.GetOffsetServerTimeToPcTimeInSeconds(
                    CurrentServerTimeInSeconds);

                // Update the common data from response
                UpdateEventLogCategoryCommonData(eventLogCategory, data, isICXState);

                // Are events available?
                if (eventLogCategory.UsedEventLogSpace == "0")
                {
                    eventLogCategory.DTOfFirstEvent = "---";
                    eventLogCategory.DTOfLastEvent = "---";
                    return;
                }

                // Refresh data
                if (EventLogCommunication.Instance.IsLegacySystem)
                {
                    UpdateEventLogCategoryFirstEventForLegacySystem(
                        eventLogCategory, data);
                    UpdateEventLogCategoryLastEventForLegacySystem(
                        eventLogCategory, data);
                    UpdateEventLogCategoryCurrentDateTimeForLegacySystem(
                        eventLogCategory, data);
                }
                else
                {
                    UpdateEventLogCategoryFirstEvent(eventLogCategory, data);
                    UpdateEventLogCategoryLastEvent(eventLogCategory, data);
                    UpdateEventLogCategoryCurrentDateTime(eventLogCategory, data);
                }

                // Rare case: No events in in-system-log, but interrupted in iCX-log?
                if (isICXState && eventLogCategory.UsedEventLogSpace == "0/0" && !EventLogCommunication.Instance.IsLegacySystem)
                {
                    eventLogCategory.DTOfFirstEvent = "---";
                    eventLogCategory.DTOfLastEvent = "---";
                }

                // Legacy system?
                if (EventLogCommunication.Instance.IsLegacySystem)
                {
                    // Change data in ICX-portion of grid not possible - not available for legacy system!
                    if (!UpdateViewForIcxEventsOnLegacySystem())
                    {
                        return;
                    }
                }

                // Description row may need to be updated
                if (eventLogCategory.Category == string.Empty && !EventLogCommunication.Instance.IsLegacySystem)
                {
                    eventLogCategory.Category = "ICX events";
                }

                // Refresh the event log view
                gridViewEventCategory.RefreshData();
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"UpdateGridCtrlEventCategory\": " + e);
            }
        }

        private void ResetControls()
        {
            try
            {
                // First row
                EventLogCategory eventLogCategory = gridViewEventCategory.GetRow(0) as EventLogCategory;

                if (eventLogCategory == null)
                {
                    Logger.Error("Couldn't change grid because current row doesn't exist!");
                    return;
                }

                eventLogCategory.Category = "System events";
                eventLogCategory.UsedEventLogSpace = "0";
                eventLogCategory.DTOfFirstEvent = "0";
                eventLogCategory.DTOfLastEvent = "0";

                // Second row
                eventLogCategory = gridViewEventCategory.GetRow(1) as EventLogCategory;

                if (eventLogCategory == null)
                {
                    Logger.Error("Couldn't change grid because current row doesn't exist!");
                    return;
                }

                eventLogCategory.Category = "ICX events";
                eventLogCategory.UsedEventLogSpace = "0/0";
                eventLogCategory.DTOfFirstEvent = "0";
                eventLogCategory.DTOfLastEvent = "0";

                // Refresh the event log view
                gridViewEventCategory.RefreshData();

                // Text boxes of controls for interval
                DateTime dtEmpty = new DateTime(2000, 1, 1, 0, 0, 0);

                dateReadEventLogFrom.Text = "01.01.2000";
                timeReadEventLogFrom.Time = dtEmpty;
                dateClearEventLogFrom.Text = "01.01.2000";
                timeClearEventLogFrom.Time = dtEmpty;
                dateReadEventLogUntil.Text = "01.01.2000";
                timeReadEventLogUntil.Time = dtEmpty;
                dateClearEventLogUntil.Text = "01.01.2000";
                timeClearEventLogUntil.Time = dtEmpty;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"ResetControls\": " + e);
            }
        }

        private void SetProgressValue(int value)
        {
            try
            {
                BeginInvoke((MethodInvoker)(() => { statusBarProgressbar.EditValue = value; }));
            }
            catch (Exception f)
            {
                Logger.Error("Exception in method \"SetProgressValue\": " + f);
            }
        }

        private void SetStatusMessage(string text)
        {
            try
            {
                BeginInvoke((MethodInvoker)(() => { statusBarStaticStatusMessage.Caption = text; }));
            }
            catch (Exception f)
            {
                Logger.Error("Exception in method \"SetStatusMessage\": " + f);
            }
        }
        
        #region Status bar - Event handlers

        private void OnStatusBarButtonCancelClick(object sender, ItemClickEventArgs e)
        {
            SetStatusMessage("Canceled current action!");
            FireOnCancelCurrentAction();
        }

        private void FireOnCancelCurrentAction()
        {
            try
            {
                if (OnCancelCurrentAction != null)
                {
                    OnCancelCurrentAction(this, new EventArgs());
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"FireOnCancelCurrentAction\": " + e);
            }
        }
        #endregion

        #region Public methods
        public uint GetUsedCountOfCurrentSelectedEventCategory()
        {
            try
            {
                uint usedCount = 0;
                // First row
                EventLogCategory eventLogCategory = gridViewEventCategory.GetRow(0) as EventLogCategory;

                if (eventLogCategory == null)
                {
                    Logger.Error("Methode \"GetUsedCountOfCurrentSelectedEventCategory\": EventLog category can't be determined!");
                    return usedCount;
                }

                if (!string.IsNullOrEmpty(eventLogCategory.UsedEventLogSpace))
                {
                    usedCount = Convert.ToUInt32(eventLogCategory.UsedEventLogSpace);
                }

                return usedCount;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"GetUsedCountOfCurrentSelectedEventCategory\": " + e);
            }
            return 0;
        }
        #endregion
        #region Event handlers
        private void CheckStatusForReadAndClearControls()
        {
            try
            {
                // First row
                EventLogCategory eventLogCategory = gridViewEventCategory.GetRow(0) as EventLogCategory;

                if (eventLogCategory == null)
                {
                    Logger.Error("Methode \"CheckStatusForReadAndClearControls\": EventLog category can't be determined!");
                    return;
                }

                string dtOfFirstEvent = eventLogCategory.DTOfFirstEvent;
                string dtOfLastEvent = eventLogCategory.DTOfLastEvent;

                uint freeSpace = 0;
                uint usedCount = 0;

                if (!string.IsNullOrEmpty(eventLogCategory.FreeEventLogSpace))
                {
                    freeSpace = Convert.ToUInt32(eventLogCategory.FreeEventLogSpace);
                }

                if (!string.IsNullOrEmpty(eventLogCategory.UsedEventLogSpace))
                {
                    usedCount = Convert.ToUInt32(eventLogCategory.UsedEventLogSpace);
                }

                SetStatusForReadAndClearControlsAndFlags((freeSpace > 0 || usedCount > 0) && 
                    !string.IsNullOrEmpty(dtOfFirstEvent) && 
                    !string.IsNullOrEmpty(dtOfLastEvent));

            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"CheckStatusForReadAndClearControls\": " + e);
            }
        }

        private void OnEventLogNewProgressbarValueHandler(int value)
        {
            try
            {
                CheckStatusForReadAndClearControls();
                SetProgressValue(value);
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"OnEventLogNewProgressbarValueHandler\": " + e);
            }
        }

        private void OnEventLogNewStatusTextHandler(string text)
        {
            try
            {
                SetStatusMessage(text);
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"OnEventLogNewStatusTextHandler\": " + e);
            }
        }

        private void OnServerName(string serverName)
        {
            try
            {
                SetProgressValue(33);

                if (RefreshConnectedServerNo)
                {
                    txtServerNo.Text = Convert.ToString(EventLogUtils.ConnectedServerNo);
                }

                RefreshConnectedServerNo = false;

                txtServerName.Text = serverName;
                Text = "EventLOG - " + serverName;

                // Request system log event status
                if (!EventLogCommunication.Instance.RequestSystemEventsStatus())
                {
                    Logger.Info("Cant't read system event log status. -> Communication error!");
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"OnServerName\": " + e);
            }
        }

        private void OnSystemEventsState(byte[] data)
        {
            try
            {
                // Legacy systems do not support iCX log
                if (data[3] == 36)
                {
                    EventLogCommunication.Instance.IsLegacySystem = true;
                    SetStatusMessage("Reading memory status finished.");
                }

                SetProgressValue(EventLogCommunication.Instance.IsLegacySystem ? 100 : 66);
                UpdateGridCtrlEventCategory(data, false);

                if (!EventLogCommunication.Instance.IsLegacySystem && !RefreshingStatusOfCertainLog)
                {
                    // Request iCX-log event state
                    if (!EventLogCommunication.Instance.RequestIcxEventsStatus())
                    {
                        Logger.Info("Cant't read ICX event log status. -> Communication error!");
                    }
                }
                else
                {
                    int rowIndex = gridViewEventCategory.GetSelectedRows()[0];

                    if (rowIndex >= 0)
                    {
                        RefreshReadClearTimeTimeSpans(rowIndex);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"OnSystemEventsState\": " + e);
            }
        }

        private void OnIcxEventsState(byte[] data)
        {
            try
            {
                SetProgressValue(100);
                UpdateGridCtrlEventCategory(data, true);
                int rowIndex = gridViewEventCategory.GetSelectedRows()[0];

                if (rowIndex >= 0)
                {
                    RefreshReadClearTimeTimeSpans(rowIndex);
                }

                SetStatusMessage("Reading memory status finished.");
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"OnIcxEventsState\": " + e);
            }
        }

        private void OnCommunicationError(LogEventCommunicationErrors error)
        {
            try
            {
                switch (error)
                {
                    case LogEventCommunicationErrors.NoError:
                        break;
                    case LogEventCommunicationErrors.NoAnswerFromServer:
                        BeginInvoke((MethodInvoker)(() =>
                        {
                            try
                            {
                                SetStatusMessage("No answer from server " + txtServerNo.Text + "!");
                                ResetControls();
                                SetStatusForReadAndClearControlsAndFlags(false);
                                Text = "EventLOG";
                            }
                            catch (Exception e)
                            {
                                Logger.Error("Exception 1 in methode \"OnCommunicationError\": " + e);
                            }
                        }));
                        break;
                    default:
                        Logger.Info("Unknown communication error received!");
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception 2 in methode \"OnCommunicationError\": " + e);
            }
        }

        private void OnEventLogRefreshStatusHandler(bool updateIsNo)
        {
            try
            {
                RefreshStatus(updateIsNo);
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"OnEventLogRefreshStatusHandler\": " + e);
            }
        }

        private void OnEventLogRefreshStatusOfCertainLogHandler(LogEventClasses logEventClass)
        {
            try
            {
                RefreshStatusOfCertainLog(logEventClass);
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"OnEventLogRefreshStatusOfCertainLogHandler\": " + e);
            }
        }

        private void OnReadAllEventsCheckStateChanged(object sender, EventArgs e)
        {
            SetEnableStateOfReadEventLogDateControls(!checkReadAllEvents.Checked);
        }

        public void ResetReadAllEventsCheckBox()
        {
            if (checkReadAllEvents != null)
            {
                checkReadAllEvents.Checked = false;
            }
        }

        public bool IsReadAllEventsCheckBoxChecked()
        {
            return checkReadAllEvents != null && checkReadAllEvents.Checked;
        }
        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEventLog));
            this.tabCtrlEventLog = new DevExpress.XtraTab.XtraTabControl();
            this.tabPageReadEventLog = new DevExpress.XtraTab.XtraTabPage();
            this.checkReadAllEvents = new DevExpress.XtraEditors.CheckEdit();
            this.barManager1 = new DevExpress.XtraBars.BarManager();
            this.barToolbarEventLog = new DevExpress.XtraBars.Bar();
            this.toolBarButtonRefresh = new DevExpress.XtraBars.BarButtonItem();
            this.toolBarButtonRead = new DevExpress.XtraBars.BarButtonItem();
            this.toolBarButtonClear = new DevExpress.XtraBars.BarButtonItem();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.statusBarStaticStatusMessage = new DevExpress.XtraBars.BarStaticItem();
            this.statusBarProgressbar = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.statusBarButtonCancel = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.dateReadEventLogUntil = new DevExpress.XtraEditors.DateEdit();
            this.btnSelectOutputFile = new DevExpress.XtraEditors.SimpleButton();
            this.txtOutputFile = new DevExpress.XtraEditors.TextEdit();
            this.checkSaveFile = new DevExpress.XtraEditors.CheckEdit();
            this.timeReadEventLogUntil = new DevExpress.XtraEditors.TimeEdit();
            this.lblEventsUntil = new DevExpress.XtraEditors.LabelControl();
            this.lblReadEventsFrom = new DevExpress.XtraEditors.LabelControl();
            this.dateReadEventLogFrom = new DevExpress.XtraEditors.DateEdit();
            this.timeReadEventLogFrom = new DevExpress.XtraEditors.TimeEdit();
            this.tabPageClearEventLog = new DevExpress.XtraTab.XtraTabPage();
            this.lblClearEventsUntil = new DevExpress.XtraEditors.LabelControl();
            this.lblClearEventsFrom = new DevExpress.XtraEditors.LabelControl();
            this.dateClearEventLogUntil = new DevExpress.XtraEditors.DateEdit();
            this.dateClearEventLogFrom = new DevExpress.XtraEditors.DateEdit();
            this.timeClearEventLogUntil = new DevExpress.XtraEditors.TimeEdit();
            this.timeClearEventLogFrom = new DevExpress.XtraEditors.TimeEdit();
            this.tabPageChangePwd = new DevExpress.XtraTab.XtraTabPage();
            this.txtOldPwd = new DevExpress.XtraEditors.TextEdit();
            this.txtNewPwd = new DevExpress.XtraEditors.TextEdit();
            this.btnChangePassword = new DevExpress.XtraEditors.SimpleButton();
            this.txtConfirmNewPwd = new DevExpress.XtraEditors.TextEdit();
            this.lblConfirmNewPwd = new DevExpress.XtraEditors.LabelControl();
            this.lblNewPwd = new DevExpress.XtraEditors.LabelControl();
            this.lblOldPwd = new DevExpress.XtraEditors.LabelControl();
            this.gridCtrlEventCategory = new DevExpress.XtraGrid.GridControl();
            this.gridViewEventCategory = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColCategory = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColUsedEventLogSpace = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColFirstEventDate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColLastEventDate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridItemRadiobuttonSelectCategory = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.txtServerNo = new DevExpress.XtraEditors.TextEdit();
            this.lblIntercomServer = new DevExpress.XtraEditors.LabelControl();
            this.lblServerName = new DevExpress.XtraEditors.LabelControl();
            this.txtServerName = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.tabCtrlEventLog)).BeginInit();
            this.tabCtrlEventLog.SuspendLayout();
            this.tabPageReadEventLog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkReadAllEvents.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateReadEventLogUntil.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateReadEventLogUntil.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtOutputFile.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSaveFile.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeReadEventLogUntil.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateReadEventLogFrom.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateReadEventLogFrom.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeReadEventLogFrom.Properties)).BeginInit();
            this.tabPageClearEventLog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dateClearEventLogUntil.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateClearEventLogUntil.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateClearEventLogFrom.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateClearEventLogFrom.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeClearEventLogUntil.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeClearEventLogFrom.Properties)).BeginInit();
            this.tabPageChangePwd.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtOldPwd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNewPwd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtConfirmNewPwd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlEventCategory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewEventCategory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridItemRadiobuttonSelectCategory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtServerNo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtServerName.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tabCtrlEventLog
            // 
            this.tabCtrlEventLog.Location = new System.Drawing.Point(12, 164);
            this.tabCtrlEventLog.Name = "tabCtrlEventLog";
            this.tabCtrlEventLog.SelectedTabPage = this.tabPageReadEventLog;
            this.tabCtrlEventLog.Size = new System.Drawing.Size(548, 162);
            this.tabCtrlEventLog.TabIndex = 0;
            this.tabCtrlEventLog.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabPageReadEventLog,
            this.tabPageClearEventLog,
            this.tabPageChangePwd});
            this.tabCtrlEventLog.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.OnEventLogSelectedPageChanged);
            // 
            // tabPageReadEventLog
            // 
            this.tabPageReadEventLog.Controls.Add(this.checkReadAllEvents);
            this.tabPageReadEventLog.Controls.Add(this.dateReadEventLogUntil);
            this.tabPageReadEventLog.Controls.Add(this.btnSelectOutputFile);
            this.tabPageReadEventLog.Controls.Add(this.txtOutputFile);
            this.tabPageReadEventLog.Controls.Add(this.checkSaveFile);
            this.tabPageReadEventLog.Controls.Add(this.timeReadEventLogUntil);
            this.tabPageReadEventLog.Controls.Add(this.lblEventsUntil);
            this.tabPageReadEventLog.Controls.Add(this.lblReadEventsFrom);
            this.tabPageReadEventLog.Controls.Add(this.dateReadEventLogFrom);
            this.tabPageReadEventLog.Controls.Add(this.timeReadEventLogFrom);
            this.tabPageReadEventLog.Image = global::Lanbevel.ComLog.Properties.Resources.read_event_log;
            this.tabPageReadEventLog.Name = "tabPageReadEventLog";
            this.tabPageReadEventLog.Size = new System.Drawing.Size(539, 130);
            this.tabPageReadEventLog.Text = "Read Event Log";
            // 
            // checkReadAllEvents
            // 
            this.checkReadAllEvents.Location = new System.Drawing.Point(19, 10);
            this.checkReadAllEvents.MenuManager = this.barManager1;
            this.checkReadAllEvents.Name = "checkReadAllEvents";
            this.checkReadAllEvents.Properties.Caption = "Read all events";
            this.checkReadAllEvents.Size = new System.Drawing.Size(122, 17);
            this.checkReadAllEvents.TabIndex = 12;
            this.checkReadAllEvents.CheckStateChanged += new System.EventHandler(this.OnReadAllEventsCheckStateChanged);
            // 
            // barManager1
            // 
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.barToolbarEventLog,
            this.bar3});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.statusBarStaticStatusMessage,
            this.statusBarProgressbar,
            this.statusBarButtonCancel,
            this.toolBarButtonRefresh,
            this.toolBarButtonRead,
            this.toolBarButtonClear});
            this.barManager1.MaxItemId = 8;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemProgressBar1});
            this.barManager1.StatusBar = this.bar3;
            // 
            // barToolbarEventLog
            // 
            this.barToolbarEventLog.BarName = "Tools";
            this.barToolbarEventLog.DockCol = 0;
            this.barToolbarEventLog.DockRow = 0;
            this.barToolbarEventLog.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.barToolbarEventLog.FloatLocation = new System.Drawing.Point(2015, 135);
            this.barToolbarEventLog.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.toolBarButtonRefresh),
            new DevExpress.XtraBars.LinkPersistInfo(this.toolBarButtonRead),
            new DevExpress.XtraBars.LinkPersistInfo(this.toolBarButtonClear)});
            this.barToolbarEventLog.Text = "Tools";
            // 
            // toolBarButtonRefresh
            // 
            this.toolBarButtonRefresh.Caption = "Refresh";
            this.toolBarButtonRefresh.Glyph = ((System.Drawing.Image)(resources.GetObject("toolBarButtonRefresh.Glyph")));
            this.toolBarButtonRefresh.Id = 5;
            this.toolBarButtonRefresh.Name = "toolBarButtonRefresh";
            this.toolBarButtonRefresh.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.toolBarButtonRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnToolBarButtonRefreshClick);
            // 
            // toolBarButtonRead
            // 
            this.toolBarButtonRead.Caption = "Read";
            this.toolBarButtonRead.Glyph = global::Lanbevel.ComLog.Properties.Resources.read_event_log;
            this.toolBarButtonRead.Id = 6;
            this.toolBarButtonRead.Name = "toolBarButtonRead";
            this.toolBarButtonRead.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.toolBarButtonRead.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnToolBarButtonReadClick);
            // 
            // toolBarButtonClear
            // 
            this.toolBarButtonClear.Caption = "Clear";
            this.toolBarButtonClear.Glyph = global::Lanbevel.ComLog.Properties.Resources.clear_event_log;
            this.toolBarButtonClear.Id = 7;
            this.toolBarButtonClear.Name = "toolBarButtonClear";
            this.toolBarButtonClear.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.toolBarButtonClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnToolBarButtonClearClick);
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.statusBarStaticStatusMessage),
            new DevExpress.XtraBars.LinkPersistInfo(this.statusBarProgressbar),
            new DevExpress.XtraBars.LinkPersistInfo(this.statusBarButtonCancel)});
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Status bar";
            // 
            // statusBarStaticStatusMessage
            // 
            this.statusBarStaticStatusMessage.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
            this.statusBarStaticStatusMessage.Caption = "Readind data...";
            this.statusBarStaticStatusMessage.Id = 0;
            this.statusBarStaticStatusMessage.Name = "statusBarStaticStatusMessage";
            this.statusBarStaticStatusMessage.Size = new System.Drawing.Size(32, 0);
            this.statusBarStaticStatusMessage.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // statusBarProgressbar
            // 
            this.statusBarProgressbar.Edit = this.repositoryItemProgressBar1;
            this.statusBarProgressbar.EditWidth = 210;
            this.statusBarProgressbar.Id = 1;
            this.statusBarProgressbar.Name = "statusBarProgressbar";
            // 
            // repositoryItemProgressBar1
            // 
            this.repositoryItemProgressBar1.Name = "repositoryItemProgressBar1";
            this.repositoryItemProgressBar1.ShowTitle = true;
            // 
            // statusBarButtonCancel
            // 
            this.statusBarButtonCancel.Caption = "Cancel";
            this.statusBarButtonCancel.Id = 2;
            this.statusBarButtonCancel.Name = "statusBarButtonCancel";
            this.statusBarButtonCancel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnStatusBarButtonCancelClick);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(570, 30);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 337);
            this.barDockControlBottom.Size = new System.Drawing.Size(570, 32);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 30);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 307);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(570, 30);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 307);
            // 
            // dateReadEventLogUntil
            // 
            this.dateReadEventLogUntil.EditValue = "01.01.2000";
            this.dateReadEventLogUntil.Location = new System.Drawing.Point(107, 69);
            this.dateReadEventLogUntil.Name = "dateReadEventLogUntil";
            this.dateReadEventLogUntil.Properties.Appearance.Options.UseTextOptions = true;
            this.dateReadEventLogUntil.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.dateReadEventLogUntil.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateReadEventLogUntil.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateReadEventLogUntil.Size = new System.Drawing.Size(100, 20);
            this.dateReadEventLogUntil.TabIndex = 2;
            // 
            // btnSelectOutputFile
            // 
            this.btnSelectOutputFile.Location = new System.Drawing.Point(503, 102);
            this.btnSelectOutputFile.Name = "btnSelectOutputFile";
            this.btnSelectOutputFile.Size = new System.Drawing.Size(22, 22);
            this.btnSelectOutputFile.TabIndex = 6;
            this.btnSelectOutputFile.Text = "...";
            this.btnSelectOutputFile.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnSelectOutputFileMouseClick);
            // 
            // txtOutputFile
            // 
            this.txtOutputFile.Location = new System.Drawing.Point(107, 103);
            this.txtOutputFile.MenuManager = this.barManager1;
            this.txtOutputFile.Name = "txtOutputFile";
            this.txtOutputFile.Size = new System.Drawing.Size(390, 20);
            this.txtOutputFile.TabIndex = 5;
            this.txtOutputFile.ToolTip = "Path to output files";
            // 
            // checkSaveFile
            // 
            this.checkSaveFile.Location = new System.Drawing.Point(19, 105);
            this.checkSaveFile.MenuManager = this.barManager1;
            this.checkSaveFile.Name = "checkSaveFile";
            this.checkSaveFile.Properties.Caption = "Save output:";
            this.checkSaveFile.Size = new System.Drawing.Size(122, 17);
            this.checkSaveFile.TabIndex = 4;
            this.checkSaveFile.CheckStateChanged += new System.EventHandler(this.OnSaveFileCheckStateChanged);
            // 
            // timeReadEventLogUntil
            // 
            this.timeReadEventLogUntil.EditValue = null;
            this.timeReadEventLogUntil.Location = new System.Drawing.Point(213, 69);
            this.timeReadEventLogUntil.MenuManager = this.barManager1;
            this.timeReadEventLogUntil.Name = "timeReadEventLogUntil";
            this.timeReadEventLogUntil.Properties.Appearance.Options.UseTextOptions = true;
            this.timeReadEventLogUntil.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.timeReadEventLogUntil.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeReadEventLogUntil.Properties.DisplayFormat.FormatString = "T";
            this.timeReadEventLogUntil.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.timeReadEventLogUntil.Properties.EditFormat.FormatString = "T";
            this.timeReadEventLogUntil.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.timeReadEventLogUntil.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.timeReadEventLogUntil.Size = new System.Drawing.Size(100, 20);
            this.timeReadEventLogUntil.TabIndex = 3;
            // 
            // lblEventsUntil
            // 
            this.lblEventsUntil.Location = new System.Drawing.Point(19, 72);
            this.lblEventsUntil.Name = "lblEventsUntil";
            this.lblEventsUntil.Size = new System.Drawing.Size(60, 13);
            this.lblEventsUntil.TabIndex = 11;
            this.lblEventsUntil.Text = "Events until:";
            // 
            // lblReadEventsFrom
            // 
            this.lblReadEventsFrom.Location = new System.Drawing.Point(19, 40);
            this.lblReadEventsFrom.Name = "lblReadEventsFrom";
            this.lblReadEventsFrom.Size = new System.Drawing.Size(62, 13);
            this.lblReadEventsFrom.TabIndex = 10;
            this.lblReadEventsFrom.Text = "Events from:";
            // 
            // dateReadEventLogFrom
            // 
            this.dateReadEventLogFrom.EditValue = "01.01.2000";
            this.dateReadEventLogFrom.Location = new System.Drawing.Point(107, 37);
            this.dateReadEventLogFrom.Name = "dateReadEventLogFrom";
            this.dateReadEventLogFrom.Properties.Appearance.Options.UseTextOptions = true;
            this.dateReadEventLogFrom.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.dateReadEventLogFrom.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateReadEventLogFrom.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateReadEventLogFrom.Size = new System.Drawing.Size(100, 20);
            this.dateReadEventLogFrom.TabIndex = 0;
            // 
            // timeReadEventLogFrom
            // 
            this.timeReadEventLogFrom.EditValue = null;
            this.timeReadEventLogFrom.Location = new System.Drawing.Point(213, 37);
            this.timeReadEventLogFrom.Name = "timeReadEventLogFrom";
            this.timeReadEventLogFrom.Properties.Appearance.Options.UseTextOptions = true;
            this.timeReadEventLogFrom.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.timeReadEventLogFrom.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeReadEventLogFrom.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.timeReadEventLogFrom.Size = new System.Drawing.Size(100, 20);
            this.timeReadEventLogFrom.TabIndex = 1;
            // 
            // tabPageClearEventLog
            // 
            this.tabPageClearEventLog.Controls.Add(this.lblClearEventsUntil);
            this.tabPageClearEventLog.Controls.Add(this.lblClearEventsFrom);
            this.tabPageClearEventLog.Controls.Add(this.dateClearEventLogUntil);
            this.tabPageClearEventLog.Controls.Add(this.dateClearEventLogFrom);
            this.tabPageClearEventLog.Controls.Add(this.timeClearEventLogUntil);
            this.tabPageClearEventLog.Controls.Add(this.timeClearEventLogFrom);
            this.tabPageClearEventLog.Image = global::Lanbevel.ComLog.Properties.Resources.clear_event_log;
            this.tabPageClearEventLog.Name = "tabPageClearEventLog";
            this.tabPageClearEventLog.Size = new System.Drawing.Size(539, 130);
            this.tabPageClearEventLog.Text = "Clear Event Log";
            // 
            // lblClearEventsUntil
            // 
            this.lblClearEventsUntil.Location = new System.Drawing.Point(19, 72);
            this.lblClearEventsUntil.Name = "lblClearEventsUntil";
            this.lblClearEventsUntil.Size = new System.Drawing.Size(60, 13);
            this.lblClearEventsUntil.TabIndex = 10;
            this.lblClearEventsUntil.Text = "Events until:";
            // 
            // lblClearEventsFrom
            // 
            this.lblClearEventsFrom.Location = new System.Drawing.Point(19, 40);
            this.lblClearEventsFrom.Name = "lblClearEventsFrom";
            this.lblClearEventsFrom.Size = new System.Drawing.Size(62, 13);
            this.lblClearEventsFrom.TabIndex = 9;
            this.lblClearEventsFrom.Text = "Events from:";
            // 
            // dateClearEventLogUntil
            // 
            this.dateClearEventLogUntil.EditValue = null;
            this.dateClearEventLogUntil.Location = new System.Drawing.Point(107, 69);
            this.dateClearEventLogUntil.MenuManager = this.barManager1;
            this.dateClearEventLogUntil.Name = "dateClearEventLogUntil";
            this.dateClearEventLogUntil.Properties.Appearance.Options.UseTextOptions = true;
            this.dateClearEventLogUntil.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.dateClearEventLogUntil.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateClearEventLogUntil.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateClearEventLogUntil.Size = new System.Drawing.Size(100, 20);
            this.dateClearEventLogUntil.TabIndex = 2;
            // 
            // dateClearEventLogFrom
            // 
            this.dateClearEventLogFrom.EditValue = null;
            this.dateClearEventLogFrom.Enabled = false;
            this.dateClearEventLogFrom.Location = new System.Drawing.Point(107, 37);
            this.dateClearEventLogFrom.MenuManager = this.barManager1;
            this.dateClearEventLogFrom.Name = "dateClearEventLogFrom";
            this.dateClearEventLogFrom.Properties.Appearance.Options.UseTextOptions = true;
            this.dateClearEventLogFrom.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.dateClearEventLogFrom.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateClearEventLogFrom.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateClearEventLogFrom.Size = new System.Drawing.Size(100, 20);
            this.dateClearEventLogFrom.TabIndex = 0;
            // 
            // timeClearEventLogUntil
            // 
            this.timeClearEventLogUntil.EditValue = null;
            this.timeClearEventLogUntil.Location = new System.Drawing.Point(213, 69);
            this.timeClearEventLogUntil.MenuManager = this.barManager1;
            this.timeClearEventLogUntil.Name = "timeClearEventLogUntil";
            this.timeClearEventLogUntil.Properties.Appearance.Options.UseTextOptions = true;
            this.timeClearEventLogUntil.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.timeClearEventLogUntil.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeClearEventLogUntil.Properties.DisplayFormat.FormatString = "T";
            this.timeClearEventLogUntil.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.timeClearEventLogUntil.Properties.EditFormat.FormatString = "T";
            this.timeClearEventLogUntil.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.timeClearEventLogUntil.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.timeClearEventLogUntil.Properties.Mask.EditMask = "HH:mm:ss";
            this.timeClearEventLogUntil.Size = new System.Drawing.Size(100, 20);
            this.timeClearEventLogUntil.TabIndex = 3;
            // 
            // timeClearEventLogFrom
            // 
            this.timeClearEventLogFrom.EditValue = null;
            this.timeClearEventLogFrom.Enabled = false;
            this.timeClearEventLogFrom.Location = new System.Drawing.Point(213, 37);
            this.timeClearEventLogFrom.MenuManager = this.barManager1;
            this.timeClearEventLogFrom.Name = "timeClearEventLogFrom";
            this.timeClearEventLogFrom.Properties.Appearance.Options.UseTextOptions = true;
            this.timeClearEventLogFrom.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.timeClearEventLogFrom.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeClearEventLogFrom.Properties.DisplayFormat.FormatString = "T";
            this.timeClearEventLogFrom.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.timeClearEventLogFrom.Properties.EditFormat.FormatString = "T";
            this.timeClearEventLogFrom.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.timeClearEventLogFrom.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.timeClearEventLogFrom.Properties.Mask.EditMask = "HH:mm:ss";
            this.timeClearEventLogFrom.Size = new System.Drawing.Size(100, 20);
            this.timeClearEventLogFrom.TabIndex = 1;
            // 
            // tabPageChangePwd
            // 
            this.tabPageChangePwd.Controls.Add(this.txtOldPwd);
            this.tabPageChangePwd.Controls.Add(this.txtNewPwd);
            this.tabPageChangePwd.Controls.Add(this.btnChangePassword);
            this.tabPageChangePwd.Controls.Add(this.txtConfirmNewPwd);
            this.tabPageChangePwd.Controls.Add(this.lblConfirmNewPwd);
            this.tabPageChangePwd.Controls.Add(this.lblNewPwd);
            this.tabPageChangePwd.Controls.Add(this.lblOldPwd);
            this.tabPageChangePwd.Image = global::Lanbevel.ComLog.Properties.Resources.change_password;
            this.tabPageChangePwd.Name = "tabPageChangePwd";
            this.tabPageChangePwd.Size = new System.Drawing.Size(539, 130);
            this.tabPageChangePwd.Text = "Change password";
            // 
            // txtOldPwd
            // 
            this.txtOldPwd.Location = new System.Drawing.Point(147, 21);
            this.txtOldPwd.MenuManager = this.barManager1;
            this.txtOldPwd.Name = "txtOldPwd";
            this.txtOldPwd.Properties.MaxLength = 20;
            this.txtOldPwd.Properties.PasswordChar = '*';
            this.txtOldPwd.Size = new System.Drawing.Size(172, 20);
            this.txtOldPwd.TabIndex = 0;
            this.txtOldPwd.EditValueChanged += new System.EventHandler(this.OnOldPwdEditValueChanged);
            this.txtOldPwd.Enter += new System.EventHandler(this.OnOldPasswordGotFocus);
            // 
            // txtNewPwd
            // 
            this.txtNewPwd.Location = new System.Drawing.Point(147, 53);
            this.txtNewPwd.MenuManager = this.barManager1;
            this.txtNewPwd.Name = "txtNewPwd";
            this.txtNewPwd.Properties.MaxLength = 20;
            this.txtNewPwd.Properties.PasswordChar = '*';
            this.txtNewPwd.Size = new System.Drawing.Size(172, 20);
            this.txtNewPwd.TabIndex = 1;
            this.txtNewPwd.EditValueChanged += new System.EventHandler(this.OnNewPwdEditValueChanged);
            this.txtNewPwd.Enter += new System.EventHandler(this.OnNewPasswordGotFocus);
            // 
            // btnChangePassword
            // 
            this.btnChangePassword.Enabled = false;
            this.btnChangePassword.Location = new System.Drawing.Point(354, 82);
            this.btnChangePassword.Name = "btnChangePassword";
            this.btnChangePassword.Size = new System.Drawing.Size(75, 23);
            this.btnChangePassword.TabIndex = 3;
            this.btnChangePassword.Text = "Change";
            this.btnChangePassword.Click += new System.EventHandler(this.OnChangePasswordClick);
            // 
            // txtConfirmNewPwd
            // 
            this.txtConfirmNewPwd.Location = new System.Drawing.Point(147, 85);
            this.txtConfirmNewPwd.MenuManager = this.barManager1;
            this.txtConfirmNewPwd.Name = "txtConfirmNewPwd";
            this.txtConfirmNewPwd.Properties.MaxLength = 20;
            this.txtConfirmNewPwd.Properties.PasswordChar = '*';
            this.txtConfirmNewPwd.Size = new System.Drawing.Size(172, 20);
            this.txtConfirmNewPwd.TabIndex = 2;
            this.txtConfirmNewPwd.EditValueChanged += new System.EventHandler(this.OnConfirmNewPwdEditValueChanged);
            this.txtConfirmNewPwd.Enter += new System.EventHandler(this.OnConfirmPasswordGotFocus);
            // 
            // lblConfirmNewPwd
            // 
            this.lblConfirmNewPwd.Location = new System.Drawing.Point(19, 88);
            this.lblConfirmNewPwd.Name = "lblConfirmNewPwd";
            this.lblConfirmNewPwd.Size = new System.Drawing.Size(113, 13);
            this.lblConfirmNewPwd.TabIndex = 12;
            this.lblConfirmNewPwd.Text = "Confirm new password:";
            // 
            // lblNewPwd
            // 
            this.lblNewPwd.Location = new System.Drawing.Point(19, 56);
            this.lblNewPwd.Name = "lblNewPwd";
            this.lblNewPwd.Size = new System.Drawing.Size(74, 13);
            this.lblNewPwd.TabIndex = 11;
            this.lblNewPwd.Text = "New password:";
            // 
            // lblOldPwd
            // 
            this.lblOldPwd.Location = new System.Drawing.Point(19, 24);
            this.lblOldPwd.Name = "lblOldPwd";
            this.lblOldPwd.Size = new System.Drawing.Size(69, 13);
            this.lblOldPwd.TabIndex = 10;
            this.lblOldPwd.Text = "Old password:";
            // 
            // gridCtrlEventCategory
            // 
            this.gridCtrlEventCategory.Location = new System.Drawing.Point(12, 81);
            this.gridCtrlEventCategory.MainView = this.gridViewEventCategory;
            this.gridCtrlEventCategory.MenuManager = this.barManager1;
            this.gridCtrlEventCategory.Name = "gridCtrlEventCategory";
            this.gridCtrlEventCategory.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.gridItemRadiobuttonSelectCategory});
            this.gridCtrlEventCategory.Size = new System.Drawing.Size(545, 67);
            this.gridCtrlEventCategory.TabIndex = 5;
            this.gridCtrlEventCategory.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewEventCategory});
            // 
            // gridViewEventCategory
            // 
            this.gridViewEventCategory.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColCategory,
            this.gridColUsedEventLogSpace,
            this.gridColFirstEventDate,
            this.gridColLastEventDate});
            this.gridViewEventCategory.GridControl = this.gridCtrlEventCategory;
            this.gridViewEventCategory.Name = "gridViewEventCategory";
            this.gridViewEventCategory.OptionsView.ShowGroupPanel = false;
            // 
            // gridColCategory
            // 
            this.gridColCategory.Caption = "Event category";
            this.gridColCategory.FieldName = "Category";
            this.gridColCategory.Name = "gridColCategory";
            this.gridColCategory.OptionsColumn.AllowEdit = false;
            this.gridColCategory.OptionsColumn.AllowFocus = false;
            this.gridColCategory.OptionsColumn.AllowMove = false;
            this.gridColCategory.OptionsColumn.AllowShowHide = false;
            this.gridColCategory.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gridColCategory.OptionsColumn.ReadOnly = true;
            this.gridColCategory.OptionsColumn.TabStop = false;
            this.gridColCategory.OptionsFilter.AllowAutoFilter = false;
            this.gridColCategory.OptionsFilter.AllowFilter = false;
            this.gridColCategory.OptionsFilter.AllowFilterModeChanging = DevExpress.Utils.DefaultBoolean.False;
            this.gridColCategory.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.gridColCategory.Visible = true;
            this.gridColCategory.VisibleIndex = 0;
            this.gridColCategory.Width = 107;
            // 
            // gridColUsedEventLogSpace
            // 
            this.gridColUsedEventLogSpace.AppearanceCell.Options.UseTextOptions = true;
            this.gridColUsedEventLogSpace.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColUsedEventLogSpace.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColUsedEventLogSpace.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColUsedEventLogSpace.Caption = "Number of events";
            this.gridColUsedEventLogSpace.FieldName = "UsedEventLogSpace";
            this.gridColUsedEventLogSpace.Name = "gridColUsedEventLogSpace";
            this.gridColUsedEventLogSpace.OptionsColumn.AllowEdit = false;
            this.gridColUsedEventLogSpace.OptionsColumn.AllowFocus = false;
            this.gridColUsedEventLogSpace.OptionsColumn.AllowMove = false;
            this.gridColUsedEventLogSpace.OptionsColumn.AllowShowHide = false;
            this.gridColUsedEventLogSpace.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gridColUsedEventLogSpace.OptionsColumn.ReadOnly = true;
            this.gridColUsedEventLogSpace.OptionsColumn.TabStop = false;
            this.gridColUsedEventLogSpace.OptionsFilter.AllowAutoFilter = false;
            this.gridColUsedEventLogSpace.OptionsFilter.AllowFilter = false;
            this.gridColUsedEventLogSpace.OptionsFilter.AllowFilterModeChanging = DevExpress.Utils.DefaultBoolean.False;
            this.gridColUsedEventLogSpace.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.gridColUsedEventLogSpace.Visible = true;
            this.gridColUsedEventLogSpace.VisibleIndex = 1;
            this.gridColUsedEventLogSpace.Width = 130;
            // 
            // gridColFirstEventDate
            // 
            this.gridColFirstEventDate.AppearanceCell.Options.UseTextOptions = true;
            this.gridColFirstEventDate.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColFirstEventDate.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColFirstEventDate.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColFirstEventDate.Caption = "First event";
            this.gridColFirstEventDate.FieldName = "DTOfFirstEvent";
            this.gridColFirstEventDate.Name = "gridColFirstEventDate";
            this.gridColFirstEventDate.OptionsColumn.AllowEdit = false;
            this.gridColFirstEventDate.OptionsColumn.AllowFocus = false;
            this.gridColFirstEventDate.OptionsColumn.AllowMove = false;
            this.gridColFirstEventDate.OptionsColumn.AllowShowHide = false;
            this.gridColFirstEventDate.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gridColFirstEventDate.OptionsColumn.ReadOnly = true;
            this.gridColFirstEventDate.OptionsColumn.TabStop = false;
            this.gridColFirstEventDate.OptionsFilter.AllowAutoFilter = false;
            this.gridColFirstEventDate.OptionsFilter.AllowFilter = false;
            this.gridColFirstEventDate.OptionsFilter.AllowFilterModeChanging = DevExpress.Utils.DefaultBoolean.False;
            this.gridColFirstEventDate.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.gridColFirstEventDate.Visible = true;
            this.gridColFirstEventDate.VisibleIndex = 2;
            this.gridColFirstEventDate.Width = 121;
            // 
            // gridColLastEventDate
            // 
            this.gridColLastEventDate.AppearanceCell.Options.UseTextOptions = true;
            this.gridColLastEventDate.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColLastEventDate.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColLastEventDate.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridColLastEventDate.Caption = "Last event";
            this.gridColLastEventDate.FieldName = "DTOfLastEvent";
            this.gridColLastEventDate.Name = "gridColLastEventDate";
            this.gridColLastEventDate.OptionsColumn.AllowEdit = false;
            this.gridColLastEventDate.OptionsColumn.AllowFocus = false;
            this.gridColLastEventDate.OptionsColumn.AllowMove = false;
            this.gridColLastEventDate.OptionsColumn.AllowShowHide = false;
            this.gridColLastEventDate.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gridColLastEventDate.OptionsColumn.ReadOnly = true;
            this.gridColLastEventDate.OptionsColumn.TabStop = false;
            this.gridColLastEventDate.OptionsFilter.AllowAutoFilter = false;
            this.gridColLastEventDate.OptionsFilter.AllowFilter = false;
            this.gridColLastEventDate.OptionsFilter.AllowFilterModeChanging = DevExpress.Utils.DefaultBoolean.False;
            this.gridColLastEventDate.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.gridColLastEventDate.Visible = true;
            this.gridColLastEventDate.VisibleIndex = 3;
            this.gridColLastEventDate.Width = 104;
            // 
            // gridItemRadiobuttonSelectCategory
            // 
            this.gridItemRadiobuttonSelectCategory.AutoHeight = false;
            this.gridItemRadiobuttonSelectCategory.Caption = "Check";
            this.gridItemRadiobuttonSelectCategory.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.gridItemRadiobuttonSelectCategory.Name = "gridItemRadiobuttonSelectCategory";
            // 
            // txtServerNo
            // 
            this.txtServerNo.EditValue = ((short)(0));
            this.txtServerNo.Location = new System.Drawing.Point(101, 45);
            this.txtServerNo.MenuManager = this.barManager1;
            this.txtServerNo.Name = "txtServerNo";
            this.txtServerNo.Properties.Appearance.Options.UseTextOptions = true;
            this.txtServerNo.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtServerNo.Properties.Mask.EditMask = "d";
            this.txtServerNo.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.txtServerNo.Properties.MaxLength = 3;
            this.txtServerNo.Size = new System.Drawing.Size(39, 20);
            this.txtServerNo.TabIndex = 6;
            this.txtServerNo.EditValueChanged += new System.EventHandler(this.OnServerNoEditValueChanged);
            // 
            // lblIntercomServer
            // 
            this.lblIntercomServer.Location = new System.Drawing.Point(13, 48);
            this.lblIntercomServer.Name = "lblIntercomServer";
            this.lblIntercomServer.Size = new System.Drawing.Size(82, 13);
            this.lblIntercomServer.TabIndex = 7;
            this.lblIntercomServer.Text = "Intercom Server:";
            // 
            // lblServerName
            // 
            this.lblServerName.Location = new System.Drawing.Point(229, 48);
            this.lblServerName.Name = "lblServerName";
            this.lblServerName.Size = new System.Drawing.Size(31, 13);
            this.lblServerName.TabIndex = 8;
            this.lblServerName.Text = "Name:";
            // 
            // txtServerName
            // 
            this.txtServerName.EditValue = "";
            this.txtServerName.Enabled = false;
            this.txtServerName.Location = new System.Drawing.Point(266, 45);
            this.txtServerName.MenuManager = this.barManager1;
            this.txtServerName.Name = "txtServerName";
            this.txtServerName.Size = new System.Drawing.Size(291, 20);
            this.txtServerName.TabIndex = 9;
            this.txtServerName.TabStop = false;
            // 
            // FormEventLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(570, 369);
            this.Controls.Add(this.txtServerName);
            this.Controls.Add(this.lblServerName);
            this.Controls.Add(this.lblIntercomServer);
            this.Controls.Add(this.txtServerNo);
            this.Controls.Add(this.gridCtrlEventCategory);
            this.Controls.Add(this.tabCtrlEventLog);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(588, 423);
            this.MinimumSize = new System.Drawing.Size(580, 400);
            this.Name = "FormEventLog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EventLOG";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormEventLogClosing);
            this.Load += new System.EventHandler(this.FormEventLog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tabCtrlEventLog)).EndInit();
            this.tabCtrlEventLog.ResumeLayout(false);
            this.tabPageReadEventLog.ResumeLayout(false);
            this.tabPageReadEventLog.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkReadAllEvents.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateReadEventLogUntil.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateReadEventLogUntil.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtOutputFile.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSaveFile.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeReadEventLogUntil.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateReadEventLogFrom.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateReadEventLogFrom.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeReadEventLogFrom.Properties)).EndInit();
            this.tabPageClearEventLog.ResumeLayout(false);
            this.tabPageClearEventLog.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dateClearEventLogUntil.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateClearEventLogUntil.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateClearEventLogFrom.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateClearEventLogFrom.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeClearEventLogUntil.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeClearEventLogFrom.Properties)).EndInit();
            this.tabPageChangePwd.ResumeLayout(false);
            this.tabPageChangePwd.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtOldPwd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNewPwd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtConfirmNewPwd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridCtrlEventCategory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewEventCategory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridItemRadiobuttonSelectCategory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtServerNo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtServerName.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraTab.XtraTabControl tabCtrlEventLog;
        private DevExpress.XtraTab.XtraTabPage tabPageReadEventLog;
        private DevExpress.XtraTab.XtraTabPage tabPageClearEventLog;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar barToolbarEventLog;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarStaticItem statusBarStaticStatusMessage;
        private DevExpress.XtraBars.BarEditItem statusBarProgressbar;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemProgressBar1;
        private DevExpress.XtraBars.BarButtonItem statusBarButtonCancel;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem toolBarButtonRefresh;
        private DevExpress.XtraBars.BarButtonItem toolBarButtonRead;
        private DevExpress.XtraBars.BarButtonItem toolBarButtonClear;
        private DevExpress.XtraGrid.GridControl gridCtrlEventCategory;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewEventCategory;
        private DevExpress.XtraEditors.TextEdit txtServerNo;
        private DevExpress.XtraTab.XtraTabPage tabPageChangePwd;
        private DevExpress.XtraEditors.TextEdit txtServerName;
        private DevExpress.XtraEditors.LabelControl lblServerName;
        private DevExpress.XtraEditors.LabelControl lblIntercomServer;
        private DevExpress.XtraGrid.Columns.GridColumn gridColCategory;
        private DevExpress.XtraGrid.Columns.GridColumn gridColUsedEventLogSpace;
        private DevExpress.XtraGrid.Columns.GridColumn gridColFirstEventDate;
        private DevExpress.XtraGrid.Columns.GridColumn gridColLastEventDate;
        private DevExpress.XtraEditors.LabelControl lblEventsUntil;
        private DevExpress.XtraEditors.LabelControl lblReadEventsFrom;
        private DevExpress.XtraEditors.DateEdit dateReadEventLogFrom;
        private DevExpress.XtraEditors.TimeEdit timeReadEventLogFrom;
        private DevExpress.XtraEditors.SimpleButton btnSelectOutputFile;
        private DevExpress.XtraEditors.TextEdit txtOutputFile;
        private DevExpress.XtraEditors.CheckEdit checkSaveFile;
        private DevExpress.XtraEditors.TimeEdit timeReadEventLogUntil;
        private DevExpress.XtraEditors.LabelControl lblClearEventsFrom;
        private DevExpress.XtraEditors.DateEdit dateClearEventLogUntil;
        private DevExpress.XtraEditors.DateEdit dateClearEventLogFrom;
        private DevExpress.XtraEditors.TimeEdit timeClearEventLogUntil;
        private DevExpress.XtraEditors.TimeEdit timeClearEventLogFrom;
        private DevExpress.XtraEditors.LabelControl lblClearEventsUntil;
        private DevExpress.XtraEditors.TextEdit txtOldPwd;
        private DevExpress.XtraEditors.TextEdit txtNewPwd;
        private DevExpress.XtraEditors.SimpleButton btnChangePassword;
        private DevExpress.XtraEditors.TextEdit txtConfirmNewPwd;
        private DevExpress.XtraEditors.LabelControl lblConfirmNewPwd;
        private DevExpress.XtraEditors.LabelControl lblNewPwd;
        private DevExpress.XtraEditors.LabelControl lblOldPwd;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit gridItemRadiobuttonSelectCategory;
        private DevExpress.XtraEditors.DateEdit dateReadEventLogUntil;
        private DevExpress.XtraEditors.CheckEdit checkReadAllEvents;

        #endregion
    }
}
