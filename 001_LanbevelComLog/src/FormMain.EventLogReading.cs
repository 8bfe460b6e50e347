/*
 * Reads, clears and configures the event and error logs of an intercom server over the active
 * connection, and also holds a few toolbar, keyboard and script-grid handlers. Each request builds
 * a hex text message from the server byte and a random command byte. It stores a matching reply
 * pattern on the shared log handler, sends the message, and then blocks on the handler's
 * CommandReceived wait handle for up to two seconds. Long reads run on new threads started by the
 * event log dialog's events; they report through DisplayInfo and the progress bar, add messages to
 * a fresh MDI page, and finish in UpdateInternals, which restores the previous data log and clears
 * the reading flags. Results go back to the dialog through the public events, whose Fire methods
 * catch and log any exception a subscriber throws.
 */
namespace Lanbevel.ComLog
{
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using DevExpress.XtraGrid.Views.Base;
    using log4net;
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml.XPath;

    public partial class FormMain : XtraForm
    {
        /// <summary>
        /// Makes the suspend button flash by counting _timerFlashPauseCount down once per tick.
        /// While the count stays at zero or above, Checked is set to true on even counts and false
        /// on odd ones. Starting from 4, the ticks give 3 (off), 2 (on), 1 (off) and 0 (on), so the
        /// button is left checked. The next tick reaches -1 and stops the timer.
        /// </summary>
        private void timerFlashPause_Tick(object sender, EventArgs e)
        {
            if(--_timerFlashPauseCount >= 0)
            {
                // The flag is set before every programmatic change of Checked, and this method
                // never clears it.
                _disableBarCheckItemSuspendDataIO_CheckedChanged = true;
                barCheckItemSuspendDataIO.Checked = (_timerFlashPauseCount%2) == 0;
                barCheckItemSuspendDataIO.Refresh();
                Console.WriteLine(barCheckItemSuspendDataIO.Checked);
            }    
            else
            {
                timerFlashPause.Enabled = false;
            }
        }

        /// <summary>
        /// Collects a key sequence typed while Ctrl and Shift are both held, and compares it with
        /// easterEggCIMenu after each key. Releasing either modifier and pressing any other key
        /// empties the buffer, so the whole sequence must be typed in one chord.
        /// </summary>
        private void FormMain_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Control && e.Shift)
            {
                // A letter key's Keys value equals its upper-case character code, and D0 to D9
                // equal '0' to '9', so the cast gives the typed character. Modifier keys such as
                // ControlKey cast to control characters and are skipped here.
                if(Char.IsLetterOrDigit((char)e.KeyCode))
                {
                    easterEggString += ((char)e.KeyCode).ToString();
                }

                // A wrong key keeps growing the buffer, so after a mistake a match is only
                // possible once the modifiers are released and the buffer is reset.
                if(easterEggString == easterEggCIMenu)
                {
                    // A matching sequence toggles the CI submenu between hidden and shown and
                    // clears the buffer, so typing the sequence again reverses the change.
                    if(barSubItemCI.Visibility == BarItemVisibility.Never)
                        barSubItemCI.Visibility = BarItemVisibility.Always;
                    else
                        barSubItemCI.Visibility = BarItemVisibility.Never;
                    easterEggString = "";
                }
            }
            else
                easterEggString = "";
        }

        private void barButtonItemHideCIMenu_ItemClick(object sender, ItemClickEventArgs e)
        {
            barSubItemCI.Visibility = BarItemVisibility.Never;
        }

        /// <summary>
        /// Applies the show-date choice to the active data page and also saves it in the settings,
        /// so later sessions keep it.
        /// </summary>
        private void barCheckShowDate_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            _ActiveDataForm.ShowDate = barCheckShowDate.Checked;
            Settings.Current.General.ShowDateActive = barCheckShowDate.Checked;
        }


        /// <summary>
        /// Opens the same event log dialog as the toolbar button, including its lazy creation and
        /// event registration.
        /// </summary>
        private void barButtonItemErrorLog_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.ToolbarButtonTestNewEventLogClick(sender, e);
        }

        /// <summary>
        /// Writes a status line into the active data log as a Log-status message stamped with the
        /// current local time. The message is marked with whether the active page is the log event
        /// page.
        /// </summary>
        private void WriteInfo(string textMessage)
        {
            LogMessage msg = new LogMessage() {IsLogEventPage = ActiveDataForm.IsLogEventPage, Timestamp = DateTime.Now, TextMessage = textMessage, Status = MessageStatus.Log};
            AddDataLog(msg, true);
        }

        /// <summary>
        /// Reads the error and event log in pages of messages until the server's reply no longer
        /// moves the log ID forward, the Until time is passed, or the user cancels. When
        /// errorLogHandler.From is set, a first request (code 25) converts that date to an ID; if
        /// no answer comes within one second, reading starts from ID 0. Each page request (code 26)
        /// sends the last ID received. Afterwards the method can clear the log up to the last ID
        /// and save the output.
        /// </summary>
        private void ReadErrorLogWorker()
        {
            if(errorLogHandler == null)
            {
                return;
            }
            ActiveDataForm.ProgressCancelled = false;
            // ReadingEventLog stays true for the whole read and is cleared on the cancel path and
            // after the loop.
            errorLogHandler.ReadingEventLog = true;
            byte intercomServer = errorLogHandler.IntercomServer;
            Random random = new Random();
            // The random byte tags the request and is also placed in the reply pattern, so only an
            // answer carrying the same byte is expected for this request.
            byte command = (byte)random.Next(0x100);
            WriteInfo("Reading Error and Event Log...");
            uint fromID = 0;
            if(errorLogHandler.From != null)
            {
                uint calculatedTime = EventLogHandler.CalcSntpFromDate(errorLogHandler.From.Value);
                // With server 0x05, command byte 0x3C and time 0x0001E240, the message is
                // "05A800253C0001E24000": server, fixed "A800", code 25, command byte, eight-digit
                // time, then "00".
                String msg = String.Format("{0}A800{1}{2}{3}00", intercomServer.ToString("X2"), 
                                           "25", 
                                           command.ToString("X2"), 
                                           calculatedTime.ToString("X8"));
                // The pattern is stored before the message is sent, so it is already in place when
                // the reply arrives.
                errorLogHandler.ReceiveCommandPattern = String.Format("(..)B8(..){0}{1}*", "25", command.ToString("X2"));
                this.SendCommand(msg, this.hideErrInLog, false);
                if(errorLogHandler.CommandReceived.WaitOne(1000))
                {
                    fromID = errorLogHandler.ReceivedLogId;
                }
            }            
            do
            {
                // Cancellation is checked once per page, before the next request is sent; a page
                // already being waited on still completes.
                if(ActiveDataForm.ProgressCancelled)
                {
                    WriteInfo("Reading Error and Event Log cancelled.");
                    ActiveDataForm.ProgressCancelled = false;
                    errorLogHandler.ReadingEventLog = false;
                    return;
                }
                // A fresh command byte is drawn for every page, so a late reply to an earlier page
                // does not match the new pattern.
                command = (byte)random.Next(0x100);
                String msg = String.Format("{0}A800{1}{2}{3}", intercomServer.ToString("X2"), 
                                           "26", 
                                           command.ToString("X2"),
                                           fromID.ToString("X8"));
                errorLogHandler.ReceiveCommandPattern = String.Format("(..)B8(..){0}{1}*", "26", command.ToString("X2"));
                this.SendCommand(msg, this.hideErrInLog, false);
                if(errorLogHandler.CommandReceived.WaitOne(1000))
                {
                    // Reading stops when the reply's ID is not greater than the ID that was sent.
                    // For example, sending 0 and getting 12 moves on to 12; sending 12 and getting
                    // 12 again ends the loop.
                    if(fromID >= errorLogHandler.ReceivedLogId)
                    {
                        break;
                    }
                    if(fromID == errorLogHandler.ReceivedLogId)
                    {
                        WriteInfo("No log message found!");
                        break;
                    }
                    // fromID advances before the messages are added, so the next request asks for
                    // the messages after this page.
                    fromID = errorLogHandler.ReceivedLogId;
                    if(errorLogHandler.LogMessages != null)
                    {
                        foreach(LogMessage logMessage in errorLogHandler.LogMessages)
                        {
                            // Messages later than Until are not added. The break only leaves the
                            // foreach loop, and setting EndReadingEventLog makes the do-while
                            // condition end the read.
                            if(errorLogHandler.Until != null)
                            {
                                if(logMessage.Timestamp > errorLogHandler.Until.Value)
                                {
                                    errorLogHandler.EndReadingEventLog = true;
                                    break;
                                }
                            }
                            AddDataLog(logMessage, false);
                        }
                    }
                }
                else
                {
                    // A one-second timeout on any page ends the read. Messages already added stay
                    // in the log.
                    WriteInfo("No valid answer received from Intercom Server!");
                    break;
                }
            }while (!errorLogHandler.EndReadingEventLog);
            errorLogHandler.ReadingEventLog = false;
            WriteInfo("End of Log");
            // Clearing uses the last ID the server returned, which covers exactly what was read.
            if(errorLogHandler.ClearLog)
            {
                ClearErrorLog(errorLogHandler.ReceivedLogId);
            }
            if(errorLogHandler.SaveOutput)
            {
                // Saving is posted to the UI thread with BeginInvoke because this worker does not
                // own the form's controls.
                this.BeginInvoke(new MethodInvoker(() => 
                {
                    this.SaveToComlogFile();
                }));
            }
        }

        /// <summary>
        /// Clears the log up to maxLogCount, the default limit when no ID from a read is at hand.
        /// </summary>
        private void ClearErrorLog()
        {
            ClearErrorLog(maxLogCount);
        }
        /// <summary>
        /// Asks the server, with code 27, to delete log entries up to deleteUntilID, and waits 500
        /// ms for the tagged reply. Only a reply within that time resets ReadingEventLog to false.
        /// </summary>
        private void ClearErrorLog(UInt32 deleteUntilID)
        {
            if(errorLogHandler == null)
                return;
            errorLogHandler.ReadingEventLog = true;
            WriteInfo("Clearing Error and Event Log...");
            byte intercomServer = errorLogHandler.IntercomServer;
            byte command = (byte)new Random().Next(0x100);
            // With server 0x05, command byte 0x3C and ID 12, the message is "05A800273C0000000C".
            String msg = String.Format("{0}A800{1}{2}{3}", intercomServer.ToString("X2"), 
                                                "27", 
                                                command.ToString("X2"),
                                                deleteUntilID.ToString("X8"));
            errorLogHandler.ReceiveCommandPattern = String.Format("(..)B8(..){0}{1}*", "27", command.ToString("X2"));
            this.SendCommand(msg, this.hideErrInLog, false);

            if(errorLogHandler.CommandReceived.WaitOne(500))
            {
                WriteInfo("Error and Event Log cleared!");
                errorLogHandler.ReadingEventLog = false;
            }
            else
            {
                WriteInfo("No valid answer received from Intercom Server!");
                return;
            }
        }

        private void barCheckItemDisableChallengeResponse_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            Settings.Current.Interfaces.DisableChallengeResponse = barCheckItemDisableChallengeResponse.Checked;
        }

        /// <summary>
        /// Reloads the checkbox from the settings each time the CI menu opens, so it always shows
        /// the stored value.
        /// </summary>
        private void barSubItemCI_Popup(object sender, EventArgs e)
        {
            barCheckItemDisableChallengeResponse.Checked = Settings.Current.Interfaces.DisableChallengeResponse;
        }

        /// <summary>
        /// Setting Handled on the play or stop column skips the grid's default painting, so a
        /// disabled button is drawn as an empty cell.
        /// </summary>
        private void gridViewScripts_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            if(e.Column == colScriptButtonPlay && !this.ScriptPlayButtonEnabled(e.RowHandle))
            {
                e.Handled = true;
            }
            if(e.Column == colScriptButtonStop && !this.ScriptStopButtonEnabled(e.RowHandle))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Play is allowed only on the row of the current script, or on every row when no script
        /// row is current (handle -1).
        /// </summary>
        private bool ScriptPlayButtonEnabled(int rowHandle)
        {
            return rowHandle == this._CurrentScriptRowHandle || this._CurrentScriptRowHandle == -1;
            
        }
        /// <summary>
        /// Stop is allowed on every row while no script is loaded; otherwise it follows the same
        /// row rule as Play.
        /// </summary>
        private bool ScriptStopButtonEnabled(int rowHandle)
        {
            if(this._CurrentScript == null)
                return true;
            return rowHandle == this._CurrentScriptRowHandle || this._CurrentScriptRowHandle == -1;
        }

        /// <summary>
        /// Cancelling the editor on the focused row stops the play button from being activated in a
        /// row where it is not drawn.
        /// </summary>
        private void gridViewScripts_ShowingEditor(object sender, CancelEventArgs e)
        {
            if(!ScriptPlayButtonEnabled(gridViewScripts.FocusedRowHandle))
                e.Cancel = true;
        }

        /// <summary>
        /// Picks image 1 and an ON hint for the checked state, and image 0 and an OFF hint
        /// otherwise. The image list therefore needs at least two images.
        /// </summary>
        private void SetBarCheckItemTCPAutoReconectImage()
        {
            if(barCheckItemTCPAutoReconnect.Checked)
            {
                barCheckItemTCPAutoReconnect.Glyph = imageListCloseWhenIdle.Images[1];
                barCheckItemTCPAutoReconnect.Hint = "TCP Autoreconnect: ON";
            }
            else
            {
                barCheckItemTCPAutoReconnect.Glyph = imageListCloseWhenIdle.Images[0];
                barCheckItemTCPAutoReconnect.Hint = "TCP Autoreconnect: OFF";
            }
        }

        /// <summary>
        /// Updates the glyph, stores the choice in the settings, and refreshes the interface info
        /// so it shows the new auto-reconnect state.
        /// </summary>
        private void barCheckItemTCPAutoReconnect_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            SetBarCheckItemTCPAutoReconectImage();
            Settings.Current.Interfaces.Tcp.AutoReconnect = barCheckItemTCPAutoReconnect.Checked;
            ShowCurrentInterfaceInfo();
        }

        #region event log events

        /// <summary>
        /// Delegates for the events that pass progress, status text, status refresh, password
        /// results, NV RAM responses and log status between this form and the event log dialog.
        /// </summary>
        public delegate void EventLogInt32EventHandler(int value);
        public delegate void EventLogStringEventHandler(String text);
        public delegate void EventLogBoolEventHandler(bool value);
        public delegate void NvRamObjectEventHandler(String response, EventLog.NvRamObjectTypes nvRamObject);

        public event EventLogInt32EventHandler OnEventLogNewProgressbarValue;
        public event EventLogStringEventHandler OnEventLogNewStatusText;
        public event EventLogBoolEventHandler OnEventLogRefreshStatus;
        public event EventLogInt32EventHandler OnEventLogSetNewPasswordResult;
        public event NvRamObjectEventHandler OnResponseNvRamObject;

        public delegate void LogStatusEventHandler(String response, EventLog.LogEventClasses logEventClass);

        public event LogStatusEventHandler OnResponseEventLogStatus;

        public delegate void EventLogLogEventClassesEventHandler(EventLog.LogEventClasses logEventClass);

        public event EventLogLogEventClassesEventHandler OnEventLogRefreshStatusOfCertainLog;

        public event EventLogBoolEventHandler OnXtraMdiChildCloseForm;

        #endregion

        /// <summary>
        /// True from the start of an event log read until its worker or UpdateInternals ends it.
        /// </summary>
        private bool ReadingEventLogData { get; set; }

        /// <summary>
        /// Set by the dialog's cancel event, and reset to false when a status request or a read
        /// starts.
        /// </summary>
        private bool CancelCurrentAction { get; set; }

        public bool CloseMainForm { get; set; }

        /// <summary>
        /// Reset to 0 before each event log read starts.
        /// </summary>
        private UInt32 CurrentNumberOfReadData { get; set; }
        #region fire events
        /// <summary>
        /// Each Fire method raises its event only when it has subscribers, and catches and logs any
        /// subscriber exception. A faulty handler therefore cannot break the worker thread or UI
        /// handler that raised it.
        /// </summary>
        private void FireOnXtraMdiChildCloseForm(bool closeForm)
        {
            try
            {
                if(OnXtraMdiChildCloseForm != null)
                {
                    OnXtraMdiChildCloseForm(closeForm);
                }
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in method \"FireOnXtraMdiChildCloseForm\": " + ex);
            }
        }

        private void FireOnEventLogSetNewPasswordResult(int result)
        {
            try
            {
                if(OnEventLogSetNewPasswordResult != null)
                {
                    this.OnEventLogSetNewPasswordResult(result);
                }
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in method \"FireOnEventLogSetNewPasswordResult\": " + ex);
            }
        }

        private void FireOnEventLogRefreshStatus(bool updateIsNo)
        {
            try
            {
                if(OnEventLogRefreshStatus != null)
                {
                    this.OnEventLogRefreshStatus(updateIsNo);
                }
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in method \"FireOnEventLogRefreshStatus\": " + ex);
            }
        }

        private void FireOnEventLogRefreshStatusOfCertainLog(EventLog.LogEventClasses logEventClass)
        {
            try
            {
                if(OnEventLogRefreshStatusOfCertainLog != null)
                {
                    this.OnEventLogRefreshStatusOfCertainLog(logEventClass);
                }
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in method \"FireOnEventLogRefreshStatusOfCertainLog\": " + ex);
            }
        }

        private void FireOnEventLogNewProgressbarValue(int value)
        {
            try
            {
                if(OnEventLogNewProgressbarValue != null)
                {
                    this.OnEventLogNewProgressbarValue(value);
                }
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in method \"FireOnEventLogNewProgressbarValue\": " + ex);
            }
        }

        private void FireOnEventLogNewStatusText(string text)
        {
            try
            {
                if(OnEventLogNewStatusText != null)
                {
                    this.OnEventLogNewStatusText(text);
                }
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in method \"FireOnEventLogNewStatusText\": " + ex);
            }
        }

        /// <summary>
        /// Sends the handler's current Response and NvRamObjectType to subscribers. Timeout paths
        /// set the type to NoResponse first, so listeners can tell that no answer came.
        /// </summary>
        private void FireOnResponseNvRamObject()
        {
            try
            {
                if(eventLogHandler == null)
                {
                    Logger.Error("Methode \"FireOnResponseNvRamObject\": \"this.eventLogHandler\" is null!");
                    return;
                }
                if(OnResponseNvRamObject != null)
                {
                    this.OnResponseNvRamObject(eventLogHandler.Response, eventLogHandler.NvRamObjectType);
                }
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in method \"FireOnResponseNvRamObject\": " + ex);
            }
        }

        /// <summary>
        /// Forwards a status response only for the System and ICX log classes; any other class is
        /// logged as an error and not raised.
        /// </summary>
        private void FireOnResponseEventLogStatus()
        {
            try
            {
                if(eventLogHandler == null)
                {
                    Logger.Error("Methode \"FireOnResponseEventLogStatus\": \"this.eventLogHandler\" is null!");
                    return;
                }
                if(eventLogHandler.LogEventClass == EventLog.LogEventClasses.SystemClass
                   || eventLogHandler.LogEventClass == EventLog.LogEventClasses.IcxClass)
                {
                    if(OnResponseEventLogStatus != null)
                    {
                        this.OnResponseEventLogStatus(eventLogHandler.Response, eventLogHandler.LogEventClass);
                    }
                }
                else
                {
                    Logger.Error("Methode \"FireOnResponseEventLogStatus\": Response from unknown log event class!");
                    return;
                }
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in method \"FireOnResponseEventLogStatus\": " + ex);
            }
        }

        #endregion

        #region access with dialog

        /// <summary>
        /// Creates the event log dialog once, under lockObject, and subscribes to its events only
        /// at creation. Later clicks reuse the same dialog, so handlers are never added twice. Each
        /// opening resets the read-all checkbox, shows the dialog owned by this form, and asks for
        /// a status refresh.
        /// </summary>
        private void ToolbarButtonTestNewEventLogClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                lock(this.lockObject)
                {
                    if(this.frmEventLog == null)
                    {
                        this.frmEventLog = new EventLog.FormEventLog(this, this.eventLogHandler);
                        this.RegisterEventLogEvents();
                        this.CancelCurrentAction = false;
                    }
                    this.frmEventLog.ResetReadAllEventsCheckBox();
                    this.frmEventLog.Show(this);
                    this.FireOnEventLogRefreshStatus(true);
                }
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in method \"ToolbarButtonTestNewEventLogClick\": " + ex);
            }
        }


        /// <summary>
        /// Connects the dialog's read, clear, cancel and password events, and the NV RAM and status
        /// requests of the EventLogCommunication singleton, to this form's handlers.
        /// </summary>
        private void RegisterEventLogEvents()
        {
            try
            {
                if(this.frmEventLog != null)
                {
                    this.frmEventLog.OnReadEventLogData +=
                        this.OnEventLogReadEventLogData;
                    this.frmEventLog.OnClearEventLogData +=
                        this.OnEventLogClearEventLogData;
                    this.frmEventLog.OnCancelCurrentAction +=
                        this.OnEventLogCancelCurrentAction;
                    this.frmEventLog.OnSetNewPassword +=
                        this.OnEventLogSetNewPassword;
                }
                if(EventLog.EventLogCommunication.Instance != null)
                {
                    EventLog.EventLogCommunication.Instance.OnRequestNvRamObject += this.OnRequestNvRamObject;
                    EventLog.EventLogCommunication.Instance.OnRequestEventLogStatus +=
                        OnRequestEventLogStatus;
                }
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in method \"RegisterEventLogEvents\": " + ex);
            }
        }

        void OnSerialDataSendEventHandler()
        {
            eventLogHandler.CommandReceived.Set();
        }

        /// <summary>
        /// Undoes RegisterEventLogEvents handler by handler. Unsubscribing uses the same methods,
        /// so each -= removes the matching subscription.
        /// </summary>
        private void UnRegisterEventLogEvents()
        {
            try
            {
                if(this.frmEventLog != null)
                {
                    this.frmEventLog.OnReadEventLogData -=
                        this.OnEventLogReadEventLogData;
                    this.frmEventLog.OnClearEventLogData -=
                        this.OnEventLogClearEventLogData;
                    this.frmEventLog.OnCancelCurrentAction -=
                        this.OnEventLogCancelCurrentAction;
                    this.frmEventLog.OnSetNewPassword -=
                        this.OnEventLogSetNewPassword;
                }
                if(EventLog.EventLogCommunication.Instance != null)
                {
                    EventLog.EventLogCommunication.Instance.OnRequestNvRamObject -= this.OnRequestNvRamObject;
                    EventLog.EventLogCommunication.Instance.OnRequestEventLogStatus -=
                        OnRequestEventLogStatus;
                }

            }
            catch(Exception ex)
            {
                Logger.Error("Exception in method \"UnRegisterEventLogEvents\": " + ex);
            }
        }

        /// <summary>
        /// Requests one NV RAM object and reports the reply through FireOnResponseNvRamObject.
        /// Response is emptied first, so listeners never see the text of an earlier reply. The wait
        /// is up to two seconds; on timeout the type becomes NoResponse and the event is still
        /// raised. The null check comes first because UpdateInternals uses both frmEventLog and
        /// eventLogHandler.
        /// </summary>
        private void OnRequestNvRamObject(EventLog.NvRamObjectTypes nvRamObject, byte address)
        {
            try
            {
                this.UpdateProgressbarInEventLogForm(0);
                if(this.frmEventLog == null || this.eventLogHandler == null)
                {
                    Logger.Error(
                        "Methode \"OnEventLogSetNewPassword\": \"this.frmEventLog\" or \"this.eventLogHandler\" is null!");
                    this.UpdateProgressbarInEventLogForm(100);
                    return;
                }

                this.DisplayInfo("Request NV RAM object...", false, false);
                this.eventLogHandler.Response = string.Empty;
                this.eventLogHandler.ReadingEventLog = true;
                
                string msgToRequestNvRamObject = GetMessageToRequestNvRamObject(nvRamObject, address);
                // An empty message means building it failed. UpdateInternals resets the flags and
                // progress, and nothing is sent.
                if (msgToRequestNvRamObject == String.Empty)
                {
                    this.UpdateInternals();
                    return;
                }
                this.SendCommand(msgToRequestNvRamObject, hideErrInLog, false);             
                if(!eventLogHandler.CommandReceived.WaitOne(2000))
                {
                    this.DisplayInfo("No answer from Intercom Server!", true, false);
                    this.eventLogHandler.NvRamObjectType = EventLog.NvRamObjectTypes.NoResponse;
                    this.UpdateInternals();
                    this.FireOnResponseNvRamObject();
                    return;
                }

                this.eventLogHandler.ReadingEventLog = false;
                this.UpdateProgressbarInEventLogForm(100);
                this.FireOnResponseNvRamObject();
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in method \"OnRequestNvRamObject\": " + ex);
            }
        }

        /// <summary>
        /// Requests the memory status of the chosen log class. The class is stored on the handler
        /// before sending, because FireOnResponseEventLogStatus reads it to decide whether to
        /// forward the reply.
        /// </summary>
        private void OnRequestEventLogStatus(EventLog.LogEventClasses logEventClasse)
        {
            try
            {
                if(this.frmEventLog == null || this.eventLogHandler == null)
                {
                    Logger.Error("Methode \"OnRequestSystemEventsStatus\": " 
                        + "\"this.frmEventLog\" or \"this.eventLogHandler\" is null!");
                    this.UpdateProgressbarInEventLogForm(100);
                    return;
                }

                this.DisplayInfo("Request status data...", false, false);
                this.CancelCurrentAction = false;
                this.ActiveDataForm.ProgressCancelled = false;
                this.eventLogHandler.LogEventClass = logEventClasse;
                this.eventLogHandler.ReadingEventLog = true;

                byte intercomServer = this.eventLogHandler.IntercomServer;
                byte command = (byte)new Random().Next(0x100);
                string msgToRequestmemoryStatus = this.GetMessageToRequestMemoryStatus(command);
                if (msgToRequestmemoryStatus == String.Empty)
                {
                    return;
                }
                // The status request is sent with false as the second argument, where the other
                // requests pass hideErrInLog or true.
                this.SendCommand(msgToRequestmemoryStatus, false, false);
                if(!this.eventLogHandler.CommandReceived.WaitOne(2000))
                {
                    this.DisplayInfo("No answer from Intercom Server!", true, false);
                    this.eventLogHandler.ReadingEventLog = false;
                    this.UpdateProgressbarInEventLogForm(100);
                    return;
                }
                this.eventLogHandler.ReadingEventLog = false;
                this.FireOnResponseEventLogStatus();
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in method \"OnRequestSystemEventsStatus\": " + ex);
            }
        }

        /// <summary>
        /// Sends a password change for the current log class. It reports the device's status code
        /// through OnEventLogSetNewPasswordResult, or -1 on legacy systems, which have no password
        /// support.
        /// </summary>
        private void OnEventLogSetNewPassword(object sender, EventArgs args)
        {
            try
            {
                this.UpdateProgressbarInEventLogForm(0);
                if(this.frmEventLog == null || this.eventLogHandler == null)
                {
                    Logger.Error(
                        "Methode \"OnEventLogSetNewPassword\": \"this.frmEventLog\" or \"this.eventLogHandler\" is null!");
                    this.UpdateProgressbarInEventLogForm(100);
                    return;
                }

                if(this.eventLogHandler.IsLegacySystem)
                {
                    this.DisplayInfo("Password functionality not available!", false, false);
                    this.FireOnEventLogSetNewPasswordResult(-1);
                    this.UpdateProgressbarInEventLogForm(100);
                    return;
                }

                this.DisplayInfo(this.eventLogHandler.LogEventClass == EventLog.LogEventClasses.SystemClass
                                     ? "Setting password for System events..."
                                     : "Setting password for ICX events...", false, false);
                this.eventLogHandler.ReadingEventLog = true;

                string msgToSetNewPassword = this.GetMessageToSetNewPassword(this.eventLogHandler.OldPassword,
                                                                               this.eventLogHandler.NewPassword);
                if (msgToSetNewPassword == String.Empty)
                {
                    this.UpdateInternals();
                    return;
                }
                this.SendCommand(msgToSetNewPassword, hideErrInLog, false);
                // A timeout is reported through the NV RAM response event with type NoResponse,
                // not through the password result event.
                if(!this.eventLogHandler.CommandReceived.WaitOne(2000))
                {
                    this.DisplayInfo("No answer from Intercom Server!", true, false);
                    this.eventLogHandler.NvRamObjectType = EventLog.NvRamObjectTypes.NoResponse;
                    this.UpdateInternals();
                    this.FireOnResponseNvRamObject();
                    return;
                }

                this.UpdateProgressbarInEventLogForm(100);

                // The result is raised before ReadingEventLog is cleared.
                this.FireOnEventLogSetNewPasswordResult(this.eventLogHandler.ReceivedSetNewPasswordStatus);
                this.eventLogHandler.ReadingEventLog = false;
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in method \"OnEventLogSetNewPassword\": " + ex);
            }
        }

        private void OnEventLogCancelCurrentAction(object sender, EventArgs e)
        {
            this.CancelCurrentAction = true;
        }

        /// <summary>
        /// Clearing runs on a new thread so the UI is not blocked while waiting for the server. It
        /// is a foreground thread, so the process keeps running until the clear finishes.
        /// </summary>
        private void OnEventLogClearEventLogData(object sender, EventArgs e)
        {
            try
            {
                ThreadStart workerStart = new ThreadStart(this.ClearEventLogWorkerThread);
                Thread workerThread = new Thread(workerStart);
                workerThread.Start();
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in method \"OnEventLogClearEventLogData\": " + ex);
            }
        }

        /// <summary>
        /// Starts a read for the given log class. The current data log is saved as DefaultDataLog
        /// so UpdateInternals can switch back to it afterwards. A new MDI page is then opened and
        /// the worker thread is started. The third read of system events, for example, opens a page
        /// named "System events 3 *".
        /// </summary>
        private void OnEventLogReadEventLogData(EventLog.LogEventClasses logEventClass)
        {
            try
            {
                #region

                this.DefaultDataLog = this._activeDataLog;
                this.newTabCounter++;
                if(logEventClass == EventLog.LogEventClasses.SystemClass)
                {
                    this.AddMdiPage("System events " + newTabCounter + " *", false);
                }
                else if(logEventClass == EventLog.LogEventClasses.IcxClass)
                {
                    this.AddMdiPage("ICX events " + newTabCounter + " *", false);
                }
                else
                {
                    this.AddMdiPage(logEventClass + " " + newTabCounter + " *", false);
                }

                this.ReadingEventLogData = true;
                if(this.ActiveDataForm != null)
                {
                    if(this.ActiveDataForm.dataLogForFileData != null)
                    {
                        // Old file data on the new active page is cleared so the read starts with
                        // an empty list.
                        this.ActiveDataForm.dataLogForFileData.Clear();
                    }
                }
                this.CurrentNumberOfReadData = 0;


                if(this.frmEventLog != null)
                {
                    // With "read all events" checked, the full ID range is read; otherwise the
                    // dialog's From and Until dates limit the range.
                    if (this.frmEventLog.IsReadAllEventsCheckBoxChecked())
                    {
                         ThreadStart workerStart = new ThreadStart(this.ReadAllEventLogsWorkerThread);
                         Thread workerThread = new Thread(workerStart);
                         workerThread.Start();                                           
                    }
                    else
                    {
                        ThreadStart workerStart = new ThreadStart(this.ReadEventLogWorkerThread);
                        Thread workerThread = new Thread(workerStart);
                        workerThread.Start();
                    }
                }
                else
                {
                    Logger.Error("Method \"OnEventLogReadEventLogData\": Cannot read events because \"FormEventLog\" is null!");
                }
                #endregion
            }
            catch(Exception ex)
            {
                // Clears the flag if starting the worker fails, so a later read is not blocked.
                this.ReadingEventLogData = false;
                Logger.Error("Exception in method \"OnEventLogReadEventLogData\": " + ex);
            }
        }
        #endregion



        #region read event log

        /// <summary>
        /// Reads every message of the current class from ID 0 to LogIdEnd, without asking the
        /// server for date-based IDs. Early returns depend on UpdateInternals to clear the flags.
        /// The final line still clears ReadingEventLogData after a caught exception.
        /// </summary>
        private void ReadAllEventLogsWorkerThread()
      {
        try
        {
          this.UpdateProgressbarInEventLogForm(0);
          if (this.frmEventLog == null || this.eventLogHandler == null)
          {
            Logger.Error(
                "Methode \"ReadAllEventLogsWorkerThread\": \"this.frmEventLog\" or \"this.eventLogHandler\" is null!");
            this.UpdateProgressbarInEventLogForm(100);
            this.ReadingEventLogData = false;
            return;
          }

          this.eventLogHandler.IsReadingEventLog = true;
          this.CancelCurrentAction = false;
          this.ActiveDataForm.ProgressCancelled = false;
          this.eventLogHandler.ReadingEventLog = true;


          byte intercomServer = this.eventLogHandler.IntercomServer;
          Random randomCommand = new Random();
          byte command = (byte)randomCommand.Next(0x100);


          if(this.eventLogHandler.IsLegacySystem)
          {
            this.DisplayInfo("Reading Event log...", false, false);
          }
          else
          {
            this.DisplayInfo(this.eventLogHandler.LogEventClass == EventLog.LogEventClasses.SystemClass
                               ? "Reading System events..."
                               : "Reading ICX events...", false, false);
          }

          // A false result from ReadLogMessages means the read stopped early. UpdateInternals runs
          // on both paths, and only a full read gets the closing message and the optional save.
          if (!this.ReadLogMessages(randomCommand, 1048575u, 0, 
              EventLog.EventLogCommon.LogIdEnd))
          {
            this.UpdateInternals();
            return;
          }

          this.UpdateInternals();

          if(this.eventLogHandler.IsLegacySystem)
          {
            this.DisplayInfo("End of reading Event Log.", false, false);
          }
          else
          {
            this.DisplayInfo(this.eventLogHandler.LogEventClass == EventLog.LogEventClasses.SystemClass
                               ? "End of reading System events."
                               : "End of reading ICX events.", false, false);
          }

          if (this.eventLogHandler.SaveOutput)
          {
            // Saving is posted to the UI thread, and the path is read from the handler when the
            // posted call runs.
            this.BeginInvoke(new MethodInvoker(() =>
            {
              this.SaveEventLogDataToComlogFile(this.eventLogHandler.OutputPath);
            }));
          }
        }
        catch(Exception ex)
        {
          Logger.Error("Exception in method \"ReadEventLogWorkerThread\": " + ex);
        }


        this.ReadingEventLogData = false;
      }

      /// <summary>
      /// Reads the messages between the From and Until dates. The server converts each date, sent
      /// in seconds, into a log ID; the count of IDs between them is then passed to
      /// ReadLogMessages. A date that is unset, or not after 2000-01-01, leaves its end at 0 or at
      /// LogIdEnd.
      /// </summary>
      private void ReadEventLogWorkerThread()
        {
            try
            {
                this.UpdateProgressbarInEventLogForm(0);
                if(this.frmEventLog == null || this.eventLogHandler == null)
                {
                    Logger.Error(
                        "Methode \"ReadEventLogWorkerThread\": \"this.frmEventLog\" or \"this.eventLogHandler\" is null!");
                    this.UpdateProgressbarInEventLogForm(100);
                    this.ReadingEventLogData = false;
                    return;
                }

                this.eventLogHandler.IsReadingEventLog = true;
                this.CancelCurrentAction = false;
                this.ActiveDataForm.ProgressCancelled = false;
                this.eventLogHandler.ReadingEventLog = true;


                byte intercomServer = this.eventLogHandler.IntercomServer;
                Random randomCommand = new Random();
                byte command = (byte)randomCommand.Next(0x100);


                if(this.eventLogHandler.IsLegacySystem)
                {
                    this.DisplayInfo("Reading Event log...", false, false);
                }
                else
                {
                    this.DisplayInfo(this.eventLogHandler.LogEventClass == EventLog.LogEventClasses.SystemClass
                                         ? "Reading System events..."
                                         : "Reading ICX events...", false, false);
                }


                uint fromID = 0;
                uint untilID;
                uint numElements;


                #region "from"
                if(this.eventLogHandler.From != null)
                {
                    if(this.eventLogHandler.From.Value > new DateTime(2000, 1, 1, 0, 0, 0))
                    {
                        uint calculatedTime = EventLogHandler.CalcTimeInSecondsFromDate(this.eventLogHandler.From.Value);

                        // The same command byte tags both the From and the Until request. The
                        // requests run one after the other, and each waits for its reply before
                        // the next is sent.
                        String msgToRequestLogIdFrom = this.GetMessageToRequestLogIdFrom(calculatedTime, command);
                        if (msgToRequestLogIdFrom == String.Empty)
                        {
                            this.UpdateInternals();
                            return;
                        }
                        this.SendCommand(msgToRequestLogIdFrom, true, false);
                        if(!this.eventLogHandler.CommandReceived.WaitOne(2000))
                        {
                            this.DisplayInfo("No answer from Intercom Server!", true, false);
                            this.eventLogHandler.NvRamObjectType = EventLog.NvRamObjectTypes.NoResponse;
                            this.UpdateInternals();
                            this.FireOnResponseNvRamObject();
                            return;
                        }

                        fromID = this.eventLogHandler.ReceivedLogId;
                        // uint.MaxValue in the reply means no message exists at or after the From
                        // time, so the read ends here.
                        if(fromID == uint.MaxValue)
                        {
                            this.DisplayInfo("No log message found!", false, true);
                            this.UpdateInternals();
                            return;
                        }
                    }
                }
                #endregion

                #region "until"
                // When no Until is given, untilID stays at the maximum ID (0xFFFFF).
                untilID = EventLog.EventLogCommon.LogIdEnd;
                if(this.eventLogHandler.Until != null)
                {
                    if(this.eventLogHandler.Until.Value > new DateTime(2000, 1, 1, 0, 0, 0))
                    {
                        uint calculatedTime = EventLogHandler.CalcTimeInSecondsFromDate(this.eventLogHandler.Until.Value);
                        String msgToRequestLogIdUntil = this.GetMessageToRequestLogIdUntil(calculatedTime, command);
                        if(msgToRequestLogIdUntil == String.Empty)
                        {
                            this.UpdateInternals();
                            return;
                        }
                        this.SendCommand(msgToRequestLogIdUntil, true, false);
                        if(!this.eventLogHandler.CommandReceived.WaitOne(2000))
                        {
                            this.DisplayInfo("No answer from Intercom Server!", true, false);
                            this.eventLogHandler.NvRamObjectType = EventLog.NvRamObjectTypes.NoResponse;
                            this.UpdateInternals();
                            this.FireOnResponseNvRamObject();
                            return;
                        }

                        untilID = this.eventLogHandler.ReceivedLogId;
                    }
                }
                #endregion

                // The range is inclusive: from 10 to 25 gives 16 messages. An Until ID below the
                // From ID gives 0 and avoids unsigned wrap-around. Since the count is unsigned,
                // "<= 0" is true only for 0.
                numElements = untilID >= fromID ? Convert.ToUInt32(untilID - fromID + 1) : 0;
                if(numElements <= 0 && !this.eventLogHandler.IsLegacySystem)
                {
                    this.DisplayInfo("No log message found!", false, true);
                    this.UpdateInternals();
                    return;
                }

                // On legacy systems an empty range is not final; the count is taken from the
                // category selected in the dialog.
                if(this.eventLogHandler.IsLegacySystem && numElements <= 0)
                    //fix for legacy EventLog (count for certain event category is initially zero)
                {
                    if(this.frmEventLog == null)
                    {
                        this.UpdateInternals();
                        this.DisplayInfo("EventLOG dialog is not valid!", true, true);
                        return;
                    }
                    numElements =
                        this.frmEventLog.GetUsedCountOfCurrentSelectedEventCategory();
                }


                if(!this.ReadLogMessages(randomCommand, numElements, fromID, untilID))
                {
                    this.UpdateInternals();
                    return;
                }

                this.UpdateInternals();

                if(this.eventLogHandler.IsLegacySystem)
                {
                    this.DisplayInfo("End of reading Event Log.", false, false);
                }
                else
                {
                    this.DisplayInfo(this.eventLogHandler.LogEventClass == EventLog.LogEventClasses.SystemClass
                                         ? "End of reading System events."
                                         : "End of reading ICX events.", false, false);
                }

                if(this.eventLogHandler.SaveOutput)
                {
                    this.BeginInvoke(new MethodInvoker(() => { this.SaveEventLogDataToComlogFile(this.eventLogHandler.OutputPath);}));
 
                }
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in method \"ReadEventLogWorkerThread\": " + ex);
            }


            // Runs after both success and a caught exception. Early returns leave the clearing to
            // UpdateInternals.
            this.ReadingEventLogData = false;
        }

        /// <summary>
        /// Shared cleanup for every read or request path. It sets the progress bar to 100, switches
        /// back to the data log saved before the read, and clears IsReadingEventLog,
        /// ReadingEventLog, ReadingEventLogData and the dialog's RefreshingStatusOfCertainLog. It
        /// uses both frmEventLog and eventLogHandler, so callers check them for null first.
        /// </summary>
        private void UpdateInternals()
        {
            this.UpdateProgressbarInEventLogForm(100);
            this.SetCurrentActiveDataLog(this.DefaultDataLog);
            this.eventLogHandler.IsReadingEventLog = false;
            this.eventLogHandler.ReadingEventLog = false;
            this.ReadingEventLogData = false;
            this.frmEventLog.RefreshingStatusOfCertainLog = false;
        }

        /// <summary>
        /// Builds the NV RAM request and stores the reply pattern as a side effect, so it must be
        /// called before SendCommand. With server 0x05, object value 3 and address 0x10, the
        /// message is "05AA00280310" and the pattern is "(..)BA(..)280310*". Any exception is
        /// logged, and String.Empty is returned; callers treat that as a reason to abort.
        /// </summary>
        private string GetMessageToRequestNvRamObject(EventLog.NvRamObjectTypes nvRamObject, byte address)
        {
              byte intercomServer = this.eventLogHandler.IntercomServer;

              try
              {
                  var msg = String.Format("{0}AA0028{1}{2}", intercomServer.ToString("X2"),
                                           ((byte)nvRamObject).ToString("X2"),
                                           address.ToString("X2"));

                  this.eventLogHandler.ReceiveCommandPattern = String.Format("(..)BA(..)28{0}{1}*",
                                                      ((byte)(nvRamObject)).ToString("X2"), address.ToString("X2"));
                 return msg;
              }
              catch (Exception ex)
              {
                  Logger.Error("Exception in method \"GetMessageToRequestNvRamObject\": " + ex);
              }

              return String.Empty;
        }


        #endregion
    }
}
