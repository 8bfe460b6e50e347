/*
 * Moves messages between the connected device and the window's log tabs. Serial and TCP traffic
 * becomes LogMessage objects that AddDataLog passes to the UI thread, appends to the active tab's
 * BindingList and can also write to a rotating log file. Raw traffic is shown color-coded in a
 * separate panel, and commands typed in the editor are sent over the selected serial or TCP
 * interface. Switching tabs sets ActiveDataForm, which picks the _activeDataLog list that
 * AddDataLog writes to and enables or disables the toolbar. A folder watcher keeps the script grid
 * in step with the .clscript files in the scripts folder.
 */
namespace Lanbevel.ComLog
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.IO;
    using System.Linq;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using Lanbevel.ComLog.Connection;
    using Lanbevel.ComLog.EventLog;
    using DevExpress.LookAndFeel;
    using DevExpress.Utils;
    using DevExpress.XtraBars;
    using DevExpress.XtraBars.Docking;
    using DevExpress.XtraEditors;
    using DevExpress.XtraTabbedMdi;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraTab.ViewInfo;
    using System.Text.RegularExpressions;
    using DevExpress.XtraPrintingLinks;
    using System.Diagnostics;
    using System.Security.Cryptography;
    using Lanbevel.ComLog.Scripting;
    using System.Web.UI.WebControls;

    /// <summary>
    /// Summary description for FormMain.
    /// </summary>
    public partial class FormMain : XtraForm
    {
        /// <summary>
        /// Turns a serial send failure into an Error entry in the active log. It resets the serial
        /// status to Unknown and refreshes the interface display so the status bar no longer shows
        /// a stale connection state.
        /// </summary>
        private void _serialIO_Error(object source, Lanbevel.ComLog.Connection.SerialIO.ErrorArgs e)
        {
            LogMessage m = new LogMessage();
            m.IsLogEventPage = this.ActiveDataForm.IsLogEventPage;
            m.Timestamp = DateTime.Now;
            m.Info = "could not send data: " + e.Info;
            m.Source = "serial";
            m.Status = MessageStatus.Error;

            // The status is reset before ShowCurrentInterfaceInfo so the display reflects the
            // failure rather than the previous state.
            _serialIO.Status = Lanbevel.ComLog.Connection.SerialIO.ComStatus.Unknown;
            ShowCurrentInterfaceInfo();

            this.AddDataLog(m);
        }

        //////////////////////////////////////////////////////////////////////////
        private void PopulateScripts()
        {
            // The watcher is created only on the first call; later calls, including those made by
            // the watcher's own events, only rescan the folder.
            try
            {
                if (watchScriptsDir == null)
                {
                    watchScriptsDir = new FileSystemWatcher(Program.ScriptsPath);
                    // Change, delete and create events share one handler, and rename has its own.
                    // Each of them runs this method again, so any edit in the folder triggers a
                    // full rescan.
                    watchScriptsDir.Changed += watchScriptsDir_Changed;
                    watchScriptsDir.Deleted += watchScriptsDir_Changed;
                    watchScriptsDir.Created += watchScriptsDir_Changed;
                    watchScriptsDir.Renamed += watchScriptsDir_Renamed;
                    watchScriptsDir.EnableRaisingEvents = true;
                }

                DirectoryInfo dirInfo = new DirectoryInfo(Program.ScriptsPath);
                // Only files with the .clscript extension are listed; each becomes a ScriptFile
                // holding the file name and its directory.
                FileInfo[] fileInfos = dirInfo.GetFiles("*.clscript");

                BindingList<ScriptFile> _scriptFilesNew = new BindingList<ScriptFile>();
                foreach (FileInfo fi in fileInfos)
                {
                    ScriptFile sf = new ScriptFile();
                    sf.Name = fi.Name;
                    sf.Path = fi.DirectoryName;
                    _scriptFilesNew.Add(sf);
                }


                // SequenceEqual compares the old and new lists item by item using ScriptFile's
                // equality. The grid is only touched when the lists differ.
                if (false == Enumerable.SequenceEqual(this._scriptFiles, _scriptFilesNew))
                {
                    // Watcher events arrive on a thread pool thread, so the grid update is posted
                    // to the UI thread with BeginInvoke instead of running here.
                    this.BeginInvoke(new MethodInvoker(
                    delegate ()
                    {
                        // The name of the focused script is kept so that focus can be restored
                        // after the list is rebuilt.
                        string oldSelectedScripFileName = String.Empty;
                        ScriptFile sf = this.gridViewScripts.GetRow(this.gridViewScripts.FocusedRowHandle) as ScriptFile;
                        if (sf != null)
                            oldSelectedScripFileName = sf.Name;

                        // now replace list:
                        _scriptFiles.Clear();
                        for (int i = 0; i < _scriptFilesNew.Count; i++)
                        {
                            _scriptFiles.Add(_scriptFilesNew[i]);
                        }

                        if (gridControlScripts.DataSource != _scriptFiles)
                            this.gridControlScripts.DataSource = _scriptFiles;

                        // look for old selection:
                        if (oldSelectedScripFileName != String.Empty)
                        {
                            // Walks the grid's visible rows and focuses the first one whose name
                            // matches the old selection; if the script is gone, focus stays where
                            // the grid put it.
                            for (int i = 0; i < this.gridViewScripts.RowCount; i++)
                            {
                                sf = this.gridViewScripts.GetRow(i) as ScriptFile;
                                if (sf != null && sf.Name == oldSelectedScripFileName)
                                {
                                    this.gridViewScripts.FocusedRowHandle = i;
                                    break;
                                }
                            }

                        }
                    } // close BeginInvoke
                    ));
                }
            }

            catch (Exception ex)
            {
                Logger.Error("EX in PolulateScripts: " + ex.Message);
            }

        }

        /// <summary>
        /// Shared handler for Changed, Deleted and Created events; the event details are ignored
        /// and a full rescan is done.
        /// </summary>
        private void watchScriptsDir_Changed(object sender, FileSystemEventArgs e)
        {
            PopulateScripts();
        }
        private void watchScriptsDir_Renamed(object sender, RenamedEventArgs e)
        {
            PopulateScripts();
        }



        /// <summary>
        /// Chooses a color by traffic direction: blue for outgoing, dark green for incoming,
        /// magenta for info, and black for any other value. Text is only added while the raw data
        /// panel is not hidden, so traffic that arrives while it is hidden never appears in it.
        /// </summary>
        private void _serialIO_RawDataEvent(object source, Lanbevel.ComLog.Connection.SerialIO.RawDataEventArgs e)
        {
            Color rawDataColor = Color.Black;

            switch (e.Direction)
            {
                case Connection.SerialIO.RawDataDirection.Out:
                    rawDataColor = Color.Blue;
                    break;
                case Connection.SerialIO.RawDataDirection.In:
                    rawDataColor = Color.DarkGreen;
                    break;
                case Connection.SerialIO.RawDataDirection.Info:
                    rawDataColor = Color.Magenta;
                    break;
            }

            if (this.dockPanelRawData.Visibility != DockVisibility.Hidden)
            {
                AddRawData(e.DataRead, rawDataColor);
            }
        }

        /// <summary>
        /// Public entry point for raw text from any thread. While the form is alive the text is
        /// posted asynchronously to the UI thread, so the caller does not wait for the rich text
        /// box.
        /// </summary>
        public void AddRawData(string data, Color color)
        {
            if (this != null && !this.IsDisposed)
            {
                this.BeginInvoke(new AddRawDataTextHandler(AddRawDataText_Impl), new object[] { data, color });
            }
            else
            {
                AddRawDataText_Impl(data, color);
            }
        }

        /// <summary>
        /// Makes control characters readable and appends the text in one color. If a chunk contains
        /// an STX, rcvCount is increased once and every STX in that chunk becomes a numbered
        /// marker. Example: with rcvCount at 6, the chunk STX 'A' ETX becomes "\n007:[STX]A[ETX]".
        /// </summary>
        private void AddRawDataText_Impl(string data, Color color)
        {
            try
            {
                if (data.IndexOf(SerialIO.STX) >= 0)
                    rcvCount = rcvCount + 1;

                // The counter is formatted with three digits and a leading newline, so each
                // received frame starts a new line in the panel.
                data = data.Replace(SerialIO.STX.ToString(), string.Format("\n{0:000}:[STX]", rcvCount));
                data = data.Replace(SerialIO.ETX.ToString(), "[ETX]");
                data = data.Replace(SerialIO.ACK.ToString(), "[ACK]");
                data = data.Replace(SerialIO.NAK.ToString(), "[NAK]");
                data = data.Replace(((char)0x05).ToString(), "[ENQ]");
                data = data.Replace(((char)0x00).ToString(), "[NUL]");

                // The caret is moved to the end first so that assigning SelectedText appends
                // instead of replacing the user's current selection.
                if (this.richTextBoxRawData.Text.Length > 0)
                    // Select Cursor to End
                    this.richTextBoxRawData.Select(this.richTextBoxRawData.Text.Length, 0);

                this.richTextBoxRawData.SelectedText = data;

                // Selects exactly the text just inserted, using the length after replacement, so
                // only that text is recolored. Earlier text keeps its own color.
                this.richTextBoxRawData.Select(this.richTextBoxRawData.Text.Length - data.Length, data.Length);
                this.richTextBoxRawData.SelectionColor = color;

            }
            catch (Exception ex)
            {
                Logger.Error("EX in AddRawDataText_Impl: " + ex.Message);
            }
        }

        ////////////////////////////////////////////////////////

        internal BindingList<LogMessage> DefaultDataLog
        {
            // Auto-property with no logic here; it is separate from _activeDataLog, which is the
            // list AddDataLog actually writes to.
            get; set;
        }

        /// <summary>
        /// Switches the list that AddDataLog appends to. A null argument is ignored, so the
        /// previous list stays active instead of being cleared.
        /// </summary>
        private void SetCurrentActiveDataLog(BindingList<LogMessage> currentDataLog)
        {
            try
            {
                if (null != currentDataLog)
                {
                    this._activeDataLog = currentDataLog;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in method \"SetCurrentActiveDataLog\": " + ex);
            }
        }

        /////////////////////////////////////////////////////////////////////////
        public XtraMdiChild ActiveDataForm
        {
            get { return this._ActiveDataForm; }
            // Setting the same form again is a no-op, so the event below is not rewired and the
            // buttons are not re-enabled on repeated tab activations.
            set
            {
                if (this._ActiveDataForm == value)
                {
                    return;
                }

                this._ActiveDataForm = value;

                // With no form there is nowhere to log: _activeDataLog is cleared, which makes
                // AddDataLog drop messages, and the data buttons and the editor are disabled.
                if (null == this._ActiveDataForm)
                {
                    this._activeDataLog = null;
                    EnableButtons(false);
                    return;
                }

                // Only live pages become the target for new messages. For event log pages and
                // pages loaded from file, _activeDataLog and the button state are left as they
                // were.
                if (this._ActiveDataForm.IsLogEventPage == false && this._ActiveDataForm.DataFromFile == false)
                {
                    this._activeDataLog = this._ActiveDataForm.DataSource as BindingList<LogMessage>;
                    // The handler is removed before it is added so that activating the same form
                    // twice never subscribes it twice, which would start two detail threads per
                    // row change.
                    this._ActiveDataForm.FocusedRowChanged -= new XtraMdiChild.FocusedRowChangedEventHandler(_ActiveDataForm_FocusedRowChanged);
                    this._ActiveDataForm.FocusedRowChanged += new XtraMdiChild.FocusedRowChangedEventHandler(_ActiveDataForm_FocusedRowChanged);
                    EnableButtons(true);
                }
            }
        }

        /// <summary>
        /// Shows or hides the editor and the send button and toggles the data-related toolbar items
        /// together. The error log button ignores the argument and depends only on whether TCP is
        /// the active interface.
        /// </summary>
        private void EnableButtons(bool enable)
        {
            barBISaveData.Enabled = enable;
            barBIPrintData.Enabled = enable;
            barBIExportData.Enabled = enable;
            barBIClearData.Enabled = enable;
            barCheckItemSuspendDataIO.Enabled = enable;
            barButtonItem10.Enabled = enable;
            barCheckShowDate.Enabled = enable;
            barCILogToFile.Enabled = enable;
            barCheckItem2.Enabled = enable;
            barButtonItemErrorLog.Enabled = this.ActiveInterface == Interfaces.Interface.Tcp;
            barButtonItemHelpFixBCOD.Enabled = enable;
            barSubItemMenuTest.Enabled = enable;

            icxEditor.Visible = enable;
            buttonSend.Visible = enable;
        }

        /// <summary>
        /// Ignored while the form is in a bulk update, so that mass inserts do not start one worker
        /// per row change. Otherwise each focus change starts a new below-normal-priority thread to
        /// build the detail text.
        /// </summary>
        private void _ActiveDataForm_FocusedRowChanged(object source, XtraMdiChild.FocusedRowChangedEventArgs e)
        {
            if (this.ActiveDataForm.DataUpdatePending)
                return;

            _threadShowDetailAndHelp = new Thread(ShowDetailAndHelpThread);
            _threadShowDetailAndHelp.Priority = ThreadPriority.BelowNormal;

            // Pass object-array containing the parameters to the ThreadProc:
            _threadShowDetailAndHelp.Start(new object[] { e.Message });
        }

        /// <summary>
        /// Runs on a worker thread. It reads the focused control through a synchronous Invoke,
        /// builds the detail and decode text off the UI thread, and then posts the results back
        /// with BeginInvoke. The control read at the start is focused again at the end, so focus
        /// stays where the user left it.
        /// </summary>
        private void ShowDetailAndHelpThread(object parameters)
        {
            try
            {
                // Retrieve the parameters passed into the ThreadProc method:
                LogMessage m = (parameters as object[])[0] as LogMessage;

                // ActiveControl must be read on the UI thread, so this uses the blocking Invoke
                // and the result is available on the next line.
                Control ctrlFocused = (Control)this.Invoke(new Func<Control>(() => this.ActiveControl));
                Logger.Debug("ActiveControl1=" + ctrlFocused.Name);

                Lanbevel.IcxMessageStorage.MessageDefinition msg = null;

                if (m != null)
                {
                    // Looks for a matching definition in the first message storage (index 0); msg
                    // stays null when there is no match, and the decoded part is then left out.
                    msg = m.GetIcxMessageMatch(Lanbevel.IcxMessageStorage.ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(0).MessageStorage);
                }

                // The id is padded to five digits, so Id 42 shows as "#00042", followed by the
                // status and the data as hex.
                string detailInfo = "#" + m.Id.ToString("00000") + " " + m.Status + " " + Lanbevel.IcxMessageStorage.DataConverter.GetHexString(m.Data) + Environment.NewLine;
                detailInfo += "Received at " + m.Timestamp.ToString(LocalDateFormat + " HH:mm:ss.fff") + Environment.NewLine;
                detailInfo += "ASCII: <" + Lanbevel.IcxMessageStorage.DataConverter.ToAsciiString(m.Data) + ">";

                if (m.Info != null && m.Info.Length > 0)
                {
                    detailInfo += Environment.NewLine + "Additional Info: " + m.Info;
                }

                string decodedMessage = "";

                if (msg != null)
                {
                    string parameterDescription = "";
                    // Decoding works on the hex form of the data. The last argument tells the
                    // decoder whether the message carries checksum bytes.
                    decodedMessage = Lanbevel.IcxMessageStorage.MessageDefinition.DecodeData(Lanbevel.IcxMessageStorage.DataConverter.GetHexString(m.Data), out parameterDescription, msg, m.ChecksumBytes > 0);
                    detailInfo += Environment.NewLine + "Decoded: " + decodedMessage;
                    detailInfo += Environment.NewLine + "Version: " + msg.VersionD + Environment.NewLine + "Regex: " + msg.RegexD;
                }

                // needed first cross-thread call, tried to solve access error AccessViolationException in .Net 4.5.1
                // originating from new FormMainAnalytic - looks like NOT realte with .Net 4.5.1
                this.BeginInvoke(new MethodInvoker(
                () =>
                {
                    try
                    {
                        // The memo update is wrapped in its own try so that a failure here does
                        // not stop the status line and focus update posted below.
                        this.memoEditDetails.Text = detailInfo;
                    }
                    catch (Exception ex)
                    {
                        Logger.Debug("Exception 1 in method \"ShowDetailAndHelpThread\": " + ex);
                    }
                }));
                ///////////

                if (dockPanelHelp.Visibility != DockVisibility.Hidden)
                {
                    string searchFor = string.Empty;

                    if (msg != null && String.IsNullOrEmpty(msg.HtmlDocUrlD) == false)
                    {
                        searchFor = msg.HtmlDocUrlD.TrimStart(new char[] { '#' }).Trim();
                    }
                }

                // Posted after the detail text, so it runs after the memo is filled. It refreshes
                // the packet status line and gives focus back to the control read at the start.
                this.BeginInvoke(new MethodInvoker(
                () =>
                {
                    try
                    {
                        ShowPacketInfo(); //status line

                        if (this.ActiveControl != ctrlFocused)
                            this.ActiveControl = ctrlFocused;

                        Logger.Debug("ActiveControl2=" + this.ActiveControl.Name);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception 3 in method \"ShowDetailAndHelpThread\": " + ex);
                    }
                }));

            }
            catch (Exception e)
            {
                Logger.Error("Exception 2 in method \"ShowDetailAndHelpThread\": " + e);
            }
        }

        /// <summary>
        /// When the new tab holds a log child, that child becomes ActiveDataForm and receives the
        /// form's date format and show-date setting before the edit controls are enabled or
        /// disabled. Any other page, or no page at all, clears ActiveDataForm.
        /// </summary>
        private void xtraTabbedMdiManager_SelectedPageChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.HasAnyPageOpened() && this.xtraTabbedMdiManager.SelectedPage != null && this.xtraTabbedMdiManager.SelectedPage.MdiChild is XtraMdiChild)
                {
                    this.ActiveDataForm = this.xtraTabbedMdiManager.SelectedPage.MdiChild as XtraMdiChild;

                    //Vergabe Datum Format
                    this.ActiveDataForm.LocalDateFormat = this.LocalDateFormat;

                    this.ActiveDataForm.ShowDate = this.barCheckShowDate.Checked;

                    this.ManageEnableStatusDependingOnSelectedTabCategory();
                }
                else
                {
                    this.ActiveDataForm = null;
                }

            }
            catch (Exception ex)
            {
                Logger.Error("Exception in method \"xtraTabbedMdiManager_SelectedPageChanged\": " + ex);
            }
        }

        /// <summary>
        /// Event logging tabs, event log pages and pages loaded from file are read-only for
        /// sending, so the editor, send and clear controls are disabled there. On live tabs the
        /// editor stays enabled while its content is valid or empty, and send is enabled only when
        /// there is text.
        /// </summary>
        private void ManageEnableStatusDependingOnSelectedTabCategory()
        {
            XtraMdiChild activeChild = this.xtraTabbedMdiManager.SelectedPage.MdiChild as XtraMdiChild;

            if (activeChild == null || IsEventLoggingTab() || activeChild.IsLogEventPage || activeChild.DataFromFile)
            {
                this.icxEditor.Enabled = false;
                this.buttonSend.Enabled = false;
                this.barBIClearData.Enabled = false;
            }
            else
            {
                this.icxEditor.Enabled = this.icxEditor.ValidateMessage(false, false, false) || String.IsNullOrEmpty(this.icxEditor.IcxMessageString);
                this.buttonSend.Enabled = !String.IsNullOrEmpty(this.icxEditor.IcxMessageString);
            }
        }

        /// <summary>
        /// Makes sure a live log page always exists. When the last one is closed, the counter
        /// restarts at 1 and a page named "New 1" is opened.
        /// </summary>
        private void xtraTabbedMdiManager_PageRemoved(object sender, MdiTabPageEventArgs e)
        {
            if (!IsLiveLogPageAvailable())
            {
                this.newTabCounter = 1;
                this.AddMdiPage("New " + this.newTabCounter, false);
            }
        }

        /// <summary>
        /// Null-safe check that the tab manager exists and has at least one page.
        /// </summary>
        private bool HasAnyPageOpened()
        {
            return this.xtraTabbedMdiManager != null && this.xtraTabbedMdiManager.Pages != null && this.xtraTabbedMdiManager.Pages.Count > 0;
        }

        /// <summary>
        /// Shows the tab context menu only for a right-click on a tab header, not on the page body.
        /// </summary>
        private void xtraTabbedMdiManager1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && this.xtraTabbedMdiManager.CalcHitInfo(new Point(e.X, e.Y)).HitTest == XtraTabHitTest.PageHeader)
            {
                this.contextMenuTabs.Show(Cursor.Position);
            }
        }

        /// <summary>
        /// Fills the active log with 100000 random messages for load testing. Each message has 10
        /// to 19 bytes with values 0 to 254, because the upper bound of Random.Next is exclusive.
        /// </summary>
        private void barButtonItem20_ItemClick(object sender, ItemClickEventArgs e)
        {
            Random rnd = new Random();
            // Wrapping the loop in BeginDataUpdate and EndDataUpdate keeps the grid from redrawing
            // for every insert. The finally block ends the update even if adding a message throws.
            this._ActiveDataForm.BeginDataUpdate();

            try
            {
                for (int i = 0; i < 100000; i++)
                {
                    LogMessage m = new LogMessage();
                    m.IsLogEventPage = this.ActiveDataForm.IsLogEventPage;
                    m.Timestamp = DateTime.Now;
                    m.Status = MessageStatus.Unknown;
                    m.Source = "test";

                    int len = rnd.Next(10, 20);
                    byte[] data = new byte[len];

                    for (int j = 0; j < len; j++)
                    {
                        data[j] = (byte)rnd.Next(0, 255);
                    }
                    m.Data = data;

                    this.AddDataLog(m);
                }
            }
            finally
            {
                this._ActiveDataForm.EndDataUpdate();
            }
        }

        /// <summary>
        /// Sorts the selected tab's log by Id, newest first, inside a data update bracket so that
        /// the grid redraws only once.
        /// </summary>
        private void barButtonItem21_ItemClick(object sender, ItemClickEventArgs e)
        {
            XtraMdiChild currentChild = this.xtraTabbedMdiManager.SelectedPage.MdiChild as XtraMdiChild;
            currentChild.BeginDataUpdate();
            try
            {
                currentChild.Sort("Id", DevExpress.Data.ColumnSortOrder.Descending);
            }
            finally
            {
                currentChild.EndDataUpdate();
            }
        }

        /// <summary>
        /// Reads and writes the active interface in the current settings. Setting it also shows the
        /// new interface name in the connection status with the Unknown icon.
        /// </summary>
        public Interfaces.Interface ActiveInterface
        {
            get
            {
                return Settings.Current.Interfaces.ActiveInterface;
            }
            set
            {
                Settings.Current.Interfaces.ActiveInterface = value;
                this.SetConnectionInfo("Interface: " + this.ActiveInterface, StatusE.Unknown);
            }
        }

        /// <summary>
        /// Opens the serial port and reports success or the exception message in the connection
        /// status bar.
        /// </summary>
        private void barButtonItem22_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                _serialIO.OpenSerial(false);
                this.SetConnectionInfo("SerialIO: connected!", StatusE.OK);
            }
            catch (Exception ex)
            {
                this.SetConnectionInfo("Serial: " + ex.Message, StatusE.Error);
            }
        }
        /// <summary>
        /// Answers two kinds of intercom server message and returns true when it has sent a reply.
        /// A 20-byte message with 0xCC at indexes 1 and 3 carries a 16-byte challenge at indexes 4
        /// to 19; the computed response is sent as hex after the prefix "00CC00AA". A message with
        /// 0xCC at index 1 and 0x40 at index 3 carries a command from index 4 on, which is sent
        /// again unchanged. Both replies are hidden from the log.
        /// </summary>
        private bool CheckChallengeResponse(byte[] data)
        {
            // Message with ICx Challenge from a ICx Intercom Server
            if (data.Length == 20 && data[1] == 0xCC &&
                data[3] == 0xCC)
            {
                byte[] challenge = new byte[16];  // ICx fixed challenge Length
                Buffer.BlockCopy(data, 4, challenge, 0, 16);

                byte[] resultBytes = IntercomServerPassword.CalcIcxChallengeResponse(challenge);
                string result = IntercomServerPassword.GetHexString(resultBytes, resultBytes.Length, false);

                if (Logger.IsDebugEnabled)
                {
                    Logger.Debug("ICX-CR Challenge: sending <" + "00CC00AA" + result + ">");
                }
                this.SendCommand("00CC00AA" + result, true);

                return true;
            }
                
            // Message with ICx Resent Command from a ICx Intercom Server
            if (data[1] == 0xCC && data[3] == 0x40)
            {
                byte[] command = new byte[data.Length - 4];
                Buffer.BlockCopy(data, 4, command, 0, data.Length - 4);
                
                string resendMessage = IntercomServerPassword.GetHexString(command, command.Length, false);

                if (Logger.IsDebugEnabled)
                {
                    Logger.Debug("ICX-CR Resend: sending <" + resendMessage + ">");
                }
                this.SendCommand(resendMessage, true);

                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Central path for every message shown or logged. Adding to the list runs synchronously on
        /// the UI thread through Invoke, so the caller waits until the message is in the list.
        /// After that the same message may be appended to the log file, and the file is rotated
        /// according to the configured mode.
        /// </summary>
        private void AddDataLog(LogMessage m, bool displayInfoMessage = false)
        {
            if (null == this._activeDataLog || this.Disposing) return;

            // Invoke rather than BeginInvoke, so the id assigned by UpdateMessageCounter is set
            // before the file line below uses m.Id.
            this.Invoke(new MethodInvoker(
            () =>
            {
                if (this.Disposing)
                {
                    return;
                }

                // hide events for display on refresh/connect, starting connections and reading files
                if (this._activeDataLog == null)
                {
                    return;
                }

                // Before adding, the oldest entries are removed until the count is at MaxEntries,
                // so after the add the list holds at most MaxEntries + 1 items. Example:
                // MaxEntries 1000 and Count 1003 removes three entries, and the add brings the
                // count to 1001.
                lock (this._activeDataLog)
                {
                    while (this._activeDataLog.Count > this.ActiveDataForm.MaxEntries)
                    {
                        this._activeDataLog.RemoveAt(0);
                    }

                    // The counter is increased, and the id assigned, before filtering;
                    // AddCurrentLogItem decreases it again for messages it rejects.
                    this.UpdateMessageCounter(m);

                    // Info messages go straight into the list and skip the event log filtering and
                    // the file data list.
                    if (displayInfoMessage == true)
                    {
                        this._activeDataLog.Add(m);
                    }
                    else
                    {
                        this.AddCurrentLogItem(m);
                    }
                }
            }));

            // File logging runs only while a log file is open and happens outside the UI lock, on
            // the caller's thread.
            if (null != this._CurrentLogFile)
            {
                try
                {
                    switch (Settings.Current.General.LogFileMode)
                    {
                        // Count-based rotation: once the count of lines written reaches
                        // MaxLogEntriesPerFile, _LogFileCount is increased. If it then reaches
                        // MaxLogFiles, logging to file stops for good; otherwise a new file is
                        // started. A MaxLogFiles of zero or less means there is no limit on the
                        // number of files.
                        case FormProperties.LogFileMode.MaxEntries:
                            if (this._CurrentLogFileMessageCount >= Settings.Current.General.MaxLogEntriesPerFile)
                            {
                                this._LogFileCount++;

                                if (this._LogFileCount >= Settings.Current.General.MaxLogFiles && Settings.Current.General.MaxLogFiles > 0)
                                {
                                    Logger.Info("number of logfiles reached limit of " + Settings.Current.General.MaxLogFiles + "... logging to file stopped");

                                    this._CurrentLogFile.Close();
                                    this._CurrentLogFile = null;
                                }
                                else
                                {
                                    Logger.Info("New logfile as max-entries exceeded limit of '" + Settings.Current.General.MaxLogEntriesPerFile + "'");
                                    this.SetCurrentLogFile(true);
                                }
                            }

                            break;

                        // Hour-based rotation only reacts when the current hour differs from the
                        // last hour a file was rotated at and appears in NewLogFileAtHoursList.
                        // _previousLogFileHour is updated only in that case, so the check repeats
                        // for every message during hours that are not in the list.
                        case FormProperties.LogFileMode.PerHour:

                            if (DateTime.Now.Hour != this._previousLogFileHour)
                            {
                                if(Settings.Current.General.NewLogFileAtHoursList.Contains(DateTime.Now.Hour))
                                { 
                                    this._LogFileCount++;

                                    if (this._LogFileCount >= Settings.Current.General.MaxLogFiles && Settings.Current.General.MaxLogFiles > 0)
                                    {
                                        Logger.Info("number of logfiles reached limit of " + Settings.Current.General.MaxLogFiles + "... logging to file stopped");

                                        this._CurrentLogFile.Close();
                                        this._CurrentLogFile = null;
                                    }
                                    else
                                    {
                                        Logger.Info("New logfile as hour changed to '" + DateTime.Now.Hour + "'");
                                        this.SetCurrentLogFile(true);
                                    }

                                    this._previousLogFileHour = DateTime.Now.Hour;
                                }
                            }

                            break;
                    }

                    // The limit above may have just closed the file; this message is then not
                    // written.
                    if (null == this._CurrentLogFile)
                    {
                        return;
                    }

                    // Each line has the form "timestamp;id;status;hex data;", with the date in
                    // LocalDateFormat and the time to the millisecond.
                    this._CurrentLogFile.WriteLine(
                        m.Timestamp.ToString(LocalDateFormat + " HH:mm:ss.fff") + ";" +
                        m.Id + ";" +
                        m.Status + ";" +
                        Lanbevel.IcxMessageStorage.DataConverter.GetHexString(m.Data) + ";"
                        );
                    this._CurrentLogFileMessageCount++;

                }

                catch (Exception ex)
                {
                    Logger.Error("Exception in method \"AddDataLog\": " + ex);
                }
            }
            
        }

        /// <summary>
        /// Decides whether a message enters the active list. While an event log is being read, only
        /// messages of the selected event class are kept: rejected ones give back their id through
        /// UpdateMessageCounter(m, false). ICx messages are reshaped before they are shown. In live
        /// mode everything is kept except the ACK case checked below.
        /// </summary>
        private void AddCurrentLogItem(LogMessage m)
        {
            try
            {
                if (m == null)
                    return;

                if (this.eventLogHandler != null && this.eventLogHandler.IsReadingEventLog)
                {

                    if (this.eventLogHandler.LogEventClass == EventLog.LogEventClasses.SystemClass)
                    {
                        // A non-system message is dropped while the system event log is read, and
                        // the counter is decreased so the next id is reused.
                        if (IsSystemEventLogData(m) == false)
                        {
                            this.UpdateMessageCounter(m, false);
                            return;
                        }

                        this._activeDataLog.Add(m);
                        this.AddDataForWriteToFile(m);

                    }
                    else if (this.eventLogHandler.LogEventClass == EventLog.LogEventClasses.IcxClass)
                    {
                        // ICx event log entries are recognized by byte 1 matching one of the two
                        // ICx event types.
                        if (m.Data == null || (m.Data[1] != EventLogCommon.IcxLogEventType1 && m.Data[1] != EventLogCommon.IcxLogEventType2))
                        {
                            this.UpdateMessageCounter(m, false);
                            return;
                        }

                        // FormatIcxMessageFromEventLog rewrites m.Data in place and returns the
                        // same object, so the message shown and the one stored for the file share
                        // one instance.
                        LogMessage newMessage = FormatIcxMessageFromEventLog(m);
                        if (newMessage.Data != null)
                        {
                            this._activeDataLog.Add(newMessage);
                            this.AddDataForWriteToFile(m); // must be original information (timestamp and pckId), as only information are added from intercom and not replaced
                        }
                        else
                        {
                            this.UpdateMessageCounter(m, false);
                        }
                    }

                    else
                    {
                        this._activeDataLog.Add(m);
                        this.AddDataForWriteToFile(m);
                    }
                }
                else
                {
                    // Matches messages with 0xA8 at index 1 and 0x24 at index 3, then looks at
                    // index 5.
                    if (m.Data != null && m.Data[1] == 0xA8 && m.Data[3] == 0x24) // ACK
                    {
                        if (m.Data[5] == 0x0 || m.Data[5] == 0x1)
                        {

                            return; //discard ACK mit ID=0
                        }
                    }
                    // Live messages are counted and stored for file export before they are shown
                    // in the list.
                    this.AddDataForWriteToFile(m);
                    this._activeDataLog.Add(m);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Methode \"AddCurrentLogItem\"could not add log item: <" + m + ">!!!");
                Logger.Error("Exception in method \"AddCurrentLogItem\": " + ex);
            }
        }

        /// <summary>
        /// Counts every message passed in, but adds it to the active form's file data list only
        /// while an event log handler exists and a form is active.
        /// </summary>
        private void AddDataForWriteToFile(LogMessage m)
        {
            try
            {
                CurrentNumberOfReadData++;
                if (eventLogHandler != null && this._ActiveDataForm != null)
                {
                    this._ActiveDataForm.dataLogForFileData.Add(m);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in method \"AddDataForWriteToFile\": " + ex);
            }
        }

        /// <summary>
        /// True only when byte 1 equals one of the six system event log types; a null message or
        /// null data counts as not a system event.
        /// </summary>
        private bool IsSystemEventLogData(LogMessage m)
        {
            if (m == null || m.Data == null)
            {
                return false;
            }
            return (m.Data[1] == EventLogCommon.SystemLogEventType1 ||
                    m.Data[1] == EventLogCommon.SystemLogEventType2 ||
                    m.Data[1] == EventLogCommon.SystemLogEventType3 ||
                    m.Data[1] == EventLogCommon.SystemLogEventType4 ||
                    m.Data[1] == EventLogCommon.SystemLogEventType5 ||
                    m.Data[1] == EventLogCommon.SystemLogEventType6
                    );
        }

        /// <summary>
        /// Rebuilds an ICx event log entry as a plain ICx message that is four bytes shorter. Bytes
        /// 6, 4 and 7 become the first three bytes. The payload from index 8 on follows, and the
        /// type byte from index 5 is placed either at the end, for station events with sub-source
        /// 0x40 to 0x5F, or at index 3 before the payload. Example: 12 input bytes give 8 output
        /// bytes with 4 payload bytes.
        /// </summary>
        private LogMessage FormatIcxMessageFromEventLog(LogMessage m)
        {
            try
            {
                if (m == null || m.Data == null)
                {
                    return null;
                }

                byte[] newData = new byte[m.Data.Length - 4];
                byte source = m.Data[3];
                byte sourceSub = m.Data[4];
                byte messageType = m.Data[5];

                newData[0] = m.Data[6];
                newData[1] = sourceSub;
                newData[2] = m.Data[7];

                // Payload length excludes the eight header bytes of the event log entry.
                int newDataLength = m.Data.Length - 8;

                if (sourceSub >= 0x40 && sourceSub <= 0x5F) //station event
                {
                    Buffer.BlockCopy(m.Data, 8, newData, 3, newDataLength);
                    newData[newData.Length - 1] = messageType; //FCS ist byte 5 (initial gelesen), header is on start 0x25 CL, 0x55 CH and length
                }
                else
                {
                    newData[3] = messageType; //FCS ist byte 5 (initial gelesen), header is on start 0x25 CL, 0x55 CH and length
                    Buffer.BlockCopy(m.Data, 8, newData, 4, newDataLength);
                }

                // The rebuilt bytes replace m.Data on the message passed in; the message itself is
                // returned, not a copy.
                m.Data = new byte[newData.Length];
                Buffer.BlockCopy(newData, 0, m.Data, 0, newData.Length);

                return m;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"FormatIcxMessageFromEventLog\": " + e);
            }

            return null;
        }

        /// <summary>
        /// Moves the active form's message count up or down by one and stamps the new count on the
        /// message as its Id. Requires ActiveDataForm to be set; a null message changes nothing.
        /// </summary>
        private void UpdateMessageCounter(LogMessage m, bool increase = true)
        {
            if (m == null)
            {
                return;
            }
            
            if (increase)
            {
                this.ActiveDataForm.MessageCount++;
            }
            else
            {
                this.ActiveDataForm.MessageCount--;
            }
            
            m.Id = this.ActiveDataForm.MessageCount;
        }

        /// <summary>
        /// Thread controlled access to the StatusBar
        /// </summary>
        /// <param name="text"></param>
        public void SetStatusInfo(string text, StatusE status)
        {
            // Posts to the UI thread so any thread can call this. The icon is chosen by status
            // from indexes 0 to 3 of imageListStatusInfo, and the item is refreshed at once so the
            // change shows during long operations.
            this.BeginInvoke(new MethodInvoker(
            () =>
            {
                this.barStaticItemStatusInfo.Caption = text;
                switch (status)
                {
                    case StatusE.Unknown:
                        this.barStaticItemStatusInfo.Glyph = this.imageListStatusInfo.Images[0];
                        break;
                    case StatusE.OK:
                        this.barStaticItemStatusInfo.Glyph = this.imageListStatusInfo.Images[1];
                        break;
                    case StatusE.Error:
                        this.barStaticItemStatusInfo.Glyph = this.imageListStatusInfo.Images[2];
                        break;
                    case StatusE.Busy:
                        this.barStaticItemStatusInfo.Glyph = this.imageListStatusInfo.Images[3];
                        break;
                }
                this.barStaticItemStatusInfo.Refresh();
            }));
        }

        /// <summary>
        /// Same pattern for the connection item, returning early once the form is disposed. Only
        /// Unknown, OK and Error have icons here; any other status changes the text but keeps the
        /// previous icon.
        /// </summary>
        public void SetConnectionInfo(string text, StatusE status)
        {
            if (this.IsDisposed)
            {
                return;
            }

            this.BeginInvoke(new MethodInvoker(
            () =>
            {
                this.barStaticItemConnectionInfo.Caption = text;
                switch (status)
                {
                    case StatusE.Unknown:
                        this.barStaticItemConnectionInfo.Glyph = this.imageListConnectionInfo.Images[0];
                        break;
                    case StatusE.OK:
                        this.barStaticItemConnectionInfo.Glyph = this.imageListConnectionInfo.Images[1];
                        break;
                    case StatusE.Error:
                        this.barStaticItemConnectionInfo.Glyph = this.imageListConnectionInfo.Images[2];
                        break;
                }
            }));
        }

        /// <summary>
        /// Posts the packet info text to the status bar from any thread.
        /// </summary>
        public void SetStatusBarPacketInfo(string text)
        {
            this.BeginInvoke(new MethodInvoker(
            () =>
            {
                this.barStaticItemPacketInfo.Caption = text;
            }));
        }

        /// <summary>
        /// Sends the editor content after checking that an interface is selected and that the
        /// message passes validation. Sent messages are stored in the editor history together with
        /// the first message storage. Focus goes back to the send button in every case.
        /// </summary>
        private void buttonSend_Click(object sender, EventArgs e)
        {
            if (Settings.Current.Interfaces.ActiveInterface == Interfaces.Interface.None)
            {
                XtraMessageBox.Show("Please select a Interfaces.Interface first...", "No Interfaces.Interface selected");
                return;
            }

            if (this.icxEditor.ValidateMessage(true, true, true))
            {
                this.SendCommand(this.icxEditor.Text);

                // add item to history
                this.icxEditor.AddHistory(new Lanbevel.IcxEditor.UI.Editor.HistoryItem(DateTime.Now, this.icxEditor.Text, Lanbevel.IcxMessageStorage.ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(0).MessageStorage, false));
            }
            this.buttonSend.Focus();

        }

        private void icxEditor_EnterPressed(object source, Lanbevel.IcxEditor.UI.Editor.EnterPressedEventArgs e)
        {
        }

        /// <summary>
        /// Shorthand that sends a command which is shown in the log.
        /// </summary>
        private void SendCommand(string cmd)
        {
            this.SendCommand(cmd, false);
        }

        /// <summary>
        /// Prepares a command and sends it over the active interface. Message variables are
        /// replaced and all spaces are removed before sending, and the text is upper-cased at the
        /// point of sending. With serial the send runs on a new thread, so this method returns
        /// without waiting; with TCP it sends on the calling thread. With any other interface
        /// nothing is sent. The control that had focus before the call gets it back at the end.
        /// </summary>
        internal void SendCommand(string cmd, bool hideInLog, bool eventLogCmd = false)
        {
            // Stored in a field so that later handling can tell event log commands from normal
            // ones.
            this.isEventLogCmd = eventLogCmd;

            Control ctrlFocused = this.ActiveControl;
            cmd = ReplaceMessageVariables(cmd);
            cmd = cmd.Replace(" ", string.Empty); // some 'helpful' user might use spaces in the command - filter it
            switch (ActiveInterface)
            {
                case Interfaces.Interface.Serial:
                    try
                    {
                        // NSR3 Start Send Thread:
                        Thread t = new Thread(() => SendSerialDataWorkerThread(cmd, hideInLog));
                        t.Start();
                    }
                    catch (Exception e)
                    {
                        if (!(hideInLog))
                        {
                            LogMessage m = new LogMessage() { IsLogEventPage = this.ActiveDataForm.IsLogEventPage, Timestamp = DateTime.Now, Info = "Exception in Methode \"SendCommand\": " + e.Message, Source = "serial", Status = MessageStatus.Error };
                            this.AddDataLog(m);
                        }
                    }
                    break;
                case Interfaces.Interface.Tcp:
                    try
                    {
                        // When TCP is not connected, the connection is opened and the method waits
                        // 300 ms before sending on it.
                        if (!_tcpIO.Connected)
                        {
                            OpenTcpIO();

                            Thread.Sleep(300);
                        }
                        _tcpIO.Send(cmd.ToUpperInvariant(), hideInLog);
                    }

                    catch (Exception e)
                    {
                        // Send errors appear in the log only for visible commands; hidden ones
                        // such as challenge replies fail without a log entry.
                        if (!(hideInLog))
                        {
                            LogMessage m = new LogMessage() { IsLogEventPage = this.ActiveDataForm.IsLogEventPage, Timestamp = DateTime.Now, Info = "Exception in Methode \"SendCommand\": " + e.Message, Source = "tcp", Status = MessageStatus.Error };
                            this.AddDataLog(m);
                        }
                    }
                    break;
            }

            ShowCurrentInterfaceInfo();

            ctrlFocused.Focus();
        }

        /// <summary>
        /// Static worker that opens the serial port and sends the command upper-cased. Because it
        /// is static, _serialIO and OpenSerialIO must be static members.
        /// </summary>
        private static void SendSerialDataWorkerThread(string cmd, bool hideInLog)
        {
            OpenSerialIO();
            _serialIO.Send(cmd.ToUpperInvariant(), hideInLog);
        }



        /// <summary>
        /// Makes the raw data panel visible, which also lets new raw traffic be added to it again.
        /// </summary>
        private void barButtonItem23_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.dockPanelRawData.Visibility = DockVisibility.Visible;
        }

        /// <summary>
        /// Clears the raw data text; rcvCount is not reset, so frame numbering continues.
        /// </summary>
        private void barButtonItemRawDataClear_ItemClick_1(object sender, ItemClickEventArgs e)
        {
            this.richTextBoxRawData.Clear();
        }

        /// <summary>
        /// Copies only when there is text, because Clipboard.SetText throws on null or empty
        /// strings.
        /// </summary>
        private void barButtonItemRawDataCopy_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.richTextBoxRawData.Text))
            {
                Clipboard.SetText(this.richTextBoxRawData.Text);
            }
        }

        /// <summary>
        /// Creates the scripts folder if it does not exist, then passes its path to Process.Start
        /// to open it.
        /// </summary>
        private void barButtonItemScriptsOpenFolder_ItemClick(object sender, ItemClickEventArgs e)
        {
            string scriptsFolder = Program.ScriptsPath;
            if (!Directory.Exists(scriptsFolder))
            {
                Directory.CreateDirectory(scriptsFolder);
            }
            Process.Start(scriptsFolder);
        }
    }

}
