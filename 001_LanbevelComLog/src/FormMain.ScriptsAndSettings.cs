/*
 * Handles the main form's script panel, shutdown, preferences dialog, command history, tab context
 * menu and capture pause/resume. Only one Script object runs at a time: the play and stop buttons
 * drive it, its callbacks send commands and write log rows, and its status events rewrite the
 * Status of every ScriptFile, which the grid's RowStyle turns into colours. ShowProperties records
 * the TCP and serial connection state before the dialog opens, and the dialog's closing handler
 * uses those flags on Cancel to put connections back. SuspendDataIO and ResumeDataIO dispatch on
 * the active interface and report success as a bool, so the suspend check item can undo a toggle
 * that failed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Lanbevel.ComLog.Connection;
using Lanbevel.ComLog.Scripting;
using Lanbevel.Utils.Misc;
using DevExpress.Data.ExpressionEditor;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using DevExpress.XtraTab.ViewInfo;
using DevExpress.XtraTabbedMdi;
using Excel = Microsoft.Office.Interop.Excel;
using log4net;
using System.Threading;
using MethodInvoker = System.Windows.Forms.MethodInvoker;

namespace Lanbevel.ComLog
{
    public partial class FormMain : XtraForm
    {
        

        #region Scripting
        /// <summary>
        /// Play/pause toggle for the focused script row. If the focused file is the one already
        /// loaded, it switches between paused and running; otherwise it loads and starts the
        /// focused file. Button image 5 marks running, 6 paused and 4 idle throughout this file.
        /// </summary>
        private void repositoryItemButtonEdit1_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (!ScriptPlayButtonEnabled(gridViewScripts.FocusedRowHandle))
            { return; }

            bool newScript = false;
            // The focused file counts as new when nothing has been loaded yet or its full path
            // differs from Path + Name of the loaded file.
            if (_CurrentScriptFile == null || GetFocusedScriptFileName() != Path.Combine(_CurrentScriptFile.Path, _CurrentScriptFile.Name))
            { newScript = true; }

            if (!newScript && _CurrentScript != null)
            {
                // Resuming sets CurrentStatus to Started directly instead of calling a method on
                // the script. Pausing goes through PauseScript.
                if(_CurrentScript.CurrentStatus == Lanbevel.ComLog.Scripting.Script.Status.Paused){
                    script_LogCallback(null, new Script.LogCallbackArgs("SCRIPT: resume"));
                    Logger.Info("SCRIPT: resuming");
                    repositoryItemButtonEdit1.Buttons[0].Image = imageListStatusInfo.Images[5];
                    _CurrentScript.CurrentStatus = Lanbevel.ComLog.Scripting.Script.Status.Started;

                }
                else{
                    script_LogCallback(null, new Script.LogCallbackArgs("SCRIPT: pause"));
                    repositoryItemButtonEdit1.Buttons[0].Image = imageListStatusInfo.Images[6];
                    _CurrentScript.PauseScript();
                }
            }
            else {
                script_LogCallback(null, new Script.LogCallbackArgs("SCRIPT: start"));
                repositoryItemButtonEdit1.Buttons[0].Image = imageListStatusInfo.Images[5];
                // The Script object is created and its three callbacks are wired only once. Later
                // starts reuse the same instance, so the handlers are never attached twice.
                if (_CurrentScript == null)
                {
                    _CurrentScript = new Lanbevel.ComLog.Scripting.Script();
                    _CurrentScript.SendCallback += new Lanbevel.ComLog.Scripting.Script.SendCallbackHandler(script_SendCallback);
                    _CurrentScript.LogCallback += new Lanbevel.ComLog.Scripting.Script.LogCallbackHandler(script_LogCallback);
                     _CurrentScript.ScriptStatusChanged += new Script.ScriptStatusChangedHandler(_CurrentScript_ScriptStatusChanged);
                }
                else
                {
                    // An existing script is stopped before another file is loaded into it. The 200
                    // ms sleep blocks the UI thread between the stop and the reload.
                    _CurrentScript.StopScript();
                    Thread.Sleep(200);
                }
                
                _CurrentScript.LoadScript(GetFocusedScriptFileName());
                _CurrentScriptFile = gridViewScripts.GetRow(gridViewScripts.FocusedRowHandle) as ScriptFile;
                // "start pending" shows in the grid until the script's first status event
                // overwrites it in _CurrentScript_ScriptStatusChanged.
                _CurrentScriptFile.Status = "start pending";
                _CurrentScript.StartScript();
                 // The row handle is stored only after StartScript, and it is reset to -1 whenever
                 // the script is stopped or ends.
                 _CurrentScriptRowHandle = gridViewScripts.FocusedRowHandle;
            }

        }

        /// <summary>
        /// Stop button: stops the running script and resets the play image. _CurrentScript and the
        /// row handle are cleared even when no script was running, so the next play always creates
        /// and wires a fresh Script.
        /// </summary>
        private void repositoryItemButtonEdit2_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (!ScriptStopButtonEnabled(gridViewScripts.FocusedRowHandle))
            { return; }
            if (_CurrentScript != null)
            {
                script_LogCallback(null, new Script.LogCallbackArgs("SCRIPT: stop"));
                _CurrentScript.StopScript();
                
                repositoryItemButtonEdit1.Buttons[0].Image = imageListStatusInfo.Images[4];

                
            }
            _CurrentScript = null;
            _CurrentScriptRowHandle = -1;
            
        }

        /// <summary>
        /// Forwards each message the script asks to send through the same SendCommand path used for
        /// typed commands.
        /// </summary>
        void script_SendCallback(object source, Script.SendCallbackArgs e)
        {
                SendCommand(e.Msg);
        }

        /// <summary>
        /// Turns a script log line into a log row in the active data form. The UI handlers above
        /// also call it with a null source to log start, pause, resume, stop and end.
        /// </summary>
        void script_LogCallback(object source, Script.LogCallbackArgs e)
        {
                LogMessage message = new LogMessage();
                message.IsLogEventPage = ActiveDataForm.IsLogEventPage;
                message.Timestamp = DateTime.Now;
                message.Info = e.Info;
                message.Source = "log";
                message.Status = MessageStatus.Log;

              
                AddDataLog(message, false);

            
        }

        /// <summary>
        /// Raised by the script for each status change. It sets the running file's Status to the
        /// lower-cased enum name, so Status.Paused becomes "paused", which matches the cases in
        /// gridViewScripts_RowStyle.
        /// </summary>
        void _CurrentScript_ScriptStatusChanged(object source, Script.ScriptStatusChangedArgs e)
        {
            if (_CurrentScriptFile != null)
            {
                _CurrentScriptFile.Status = e.Status.ToString().ToLowerInvariant();
            }
            // While any script is started or paused, every other file is marked "disabled" (grey).
            // Any other status clears their text back to "".
            foreach (var s in _scriptFiles)
            {
                if (s != _CurrentScriptFile)
                {
                    if (e.Status == Script.Status.Started || e.Status == Script.Status.Paused)
                    {
                        s.Status = "disabled";
                    }
                    else
                    {
                        s.Status = "";
                    }
                }
            }
            // The grid refresh is queued onto the form's thread with BeginInvoke instead of
            // running inside the script's callback.
            this.BeginInvoke((MethodInvoker)(() => { gridViewScripts.RefreshData(); }));
            if (e.Status == Script.Status.Ended)
            {
                // On Ended, the script reference, the row handle and the button image are reset in
                // a queued call, so they change on the form's thread after this handler returns.
                // The next play then builds a new Script.
                this.BeginInvoke((MethodInvoker)(() => { 
                    _CurrentScript = null; 
                    _CurrentScriptRowHandle = -1;
                    script_LogCallback(null, new Script.LogCallbackArgs("SCRIPT: ended"));
                    repositoryItemButtonEdit1.Buttons[0].Image = imageListStatusInfo.Images[4];                                              
                }));
            }
        }

        /// <summary>
        /// Colours script rows by Status, compared case-insensitively. "ended", "" and any unknown
        /// text keep the default appearance.
        /// </summary>
        private void gridViewScripts_RowStyle(object sender, RowStyleEventArgs e)
        {
            // Negative handles are not data rows, so they have no ScriptFile to read.
            if (e.RowHandle < 0) { return; }
            ScriptFile scriptFile = gridViewScripts.GetRow(e.RowHandle) as ScriptFile;
            if (scriptFile != null)
            {
                string gridStatus = scriptFile.Status;
                if (gridStatus != null)
                {
                    switch (gridStatus.ToLowerInvariant())
                    {
                        case "started":
                            e.Appearance.BackColor = System.Drawing.Color.LightGreen;
                            break;
                        case "paused":
                            e.Appearance.BackColor = System.Drawing.Color.Yellow;
                            break;
                        case "stopped":
                            e.Appearance.BackColor = System.Drawing.Color.Red;
                            break;
                        case "ended":
                        case "":
                            break;
                        case "disabled":
                            e.Appearance.BackColor = System.Drawing.Color.Gray;
                            break;
                        default:
                            break;
                    }

                }
            }
           
        }


        #endregion

        #region Base Form
        /// <summary>
        /// Runs BeginData and then EndData on the active data form back to back.
        /// </summary>
        private void barButtonItem1_ItemClick(object sender, ItemClickEventArgs e)
        {

            _ActiveDataForm.BeginData();
            _ActiveDataForm.EndData();
        }

        private void barButtonItem2_ItemClick(object sender, ItemClickEventArgs e)
        {
            Settings.Save();

        }

        private void barButtonItem3_ItemClick(object sender, ItemClickEventArgs e)
        {

            Settings.Load();

        }

        /// <summary>
        /// Shutdown runs over several passes through this handler. The first request only sets
        /// CloseMainForm and cancels. Later passes check for modified children. The pass with
        /// _closeCount at 0 clears the editor and calls Close() again. The teardown and settings
        /// save run only with the counter at 1.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
          if (!CloseMainForm)
            {
                //The first close request is cancelled; a later close request will come back here.
                CloseMainForm = true;
                e.Cancel = true;
                return;
            }
          


            if (xtraTabbedMdiManager != null)
            {
                // Walks pages from last to first; any modified child cancels the close, which
                // leaves the rest of the shutdown, including saving settings and layout, skipped.
                for (int i = xtraTabbedMdiManager.Pages.Count - 1; i >= 0; i--)
                {
                    XtraMdiChild xtraMdiChild = xtraTabbedMdiManager.Pages[i].MdiChild as XtraMdiChild;

                    if (xtraMdiChild != null && xtraMdiChild.IsModified)
                    {
                        e.Cancel = true;
                        return;

                    }
                }

            }
            // The counter goes from 0 to 1 before Close() is called, so the next pass falls
            // through to the teardown below instead of repeating this step.
            if (_closeCount == 0)
            {
                icxEditor.ClearEditorAndMask();
                _closeCount++;
                Close();
                return;
            }

            // The tab manager's handlers are detached before teardown so page changes during
            // shutdown do not reach this form's handlers.
            if (xtraTabbedMdiManager != null)
            {
                xtraTabbedMdiManager.MouseUp -= new MouseEventHandler(xtraTabbedMdiManager1_MouseUp);
                xtraTabbedMdiManager.SelectedPageChanged -= new EventHandler(xtraTabbedMdiManager_SelectedPageChanged);
                xtraTabbedMdiManager.PageRemoved -= new MdiTabPageEventHandler(xtraTabbedMdiManager_PageRemoved);
                IXtraTab xtraTab = xtraTabbedMdiManager;
                if (xtraTab != null)
                {
                    xtraTab.ViewInfo.SelectedPageChanging -= new ViewInfoTabPageChangingEventHandler(ViewInfo_SelectedPageChanging);
                }
            }
            
            if (frmEventLog != null && !frmEventLog.IsDisposed)
            {
                UnRegisterEventLogEvents();
                frmEventLog.Close();
                frmEventLog.Dispose();
            }

            // The auto-reconnect thread is aborted before the window geometry, history and
            // settings are saved.
            threadAutoReconnect.Abort();

            // When the window is maximized or minimized, RestoreBounds gives its normal-size
            // rectangle. For example, a window restored at 100,100 with size 800x600 and then
            // maximized still saves 100,100,800,600, while the maximized state goes into
            // WindowState.
            if (this.WindowState == FormWindowState.Normal)
            {
                Settings.Current.General.StartupLeft = this.Bounds.Left;
                Settings.Current.General.StartupTop = this.Bounds.Top;
                Settings.Current.General.StartupWidth = this.Bounds.Width;
                Settings.Current.General.StartupHeight = this.Bounds.Height;
            }
            else
            {
                Settings.Current.General.StartupLeft = this.RestoreBounds.Left;
                Settings.Current.General.StartupTop = this.RestoreBounds.Top;
                Settings.Current.General.StartupWidth = this.RestoreBounds.Width;
                Settings.Current.General.StartupHeight = this.RestoreBounds.Height;
            }
            Settings.Current.General.WindowState = this.WindowState;

            // Copies the editor's history into a string array of the same length, one Cmd per
            // entry in list order, for saving with the settings.
            string[] historyItems = new string[icxEditor.GetHistoryItems().Count];

            for (int i = 0; i < icxEditor.GetHistoryItems().Count; i++)
            {
                historyItems[i] = icxEditor.GetHistoryItems()[i].Cmd;
               
            }

            Settings.Current.General.CommandHistory = historyItems;
            Settings.Save();

            // The dock layout is written to layout.xml in the application data folder after the
            // settings are saved.
            dockManager.SaveLayoutToXml(Path.Combine(ApplicationEnvironment.ApplicationAppDataPath, "layout.xml"));

            // The counter is reset to 0 and the close is allowed on this final pass.
            _closeCount = 0;
            e.Cancel = false;
        }

        private void barButtonItem19_ItemClick(object sender, ItemClickEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Both the Preferences and Edit Interface items pass -1, which leaves the dialog on
        /// whatever tab it last showed.
        /// </summary>
        private void barButtonItemPreferences_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowProperties(-1);
        }

        private void barButtonItemEditInterface_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowProperties(-1);
        }

        /// <summary>
        /// Shows the single properties dialog, creating it again only when it is missing or
        /// disposed. tab selects a page only when it is within 0 to TabCount-1; any other value
        /// keeps the current page.
        /// </summary>
        private void ShowProperties(int tab)
        {
            if (formProperties == null || formProperties.IsDisposed)
            {
                formProperties = new FormProperties();
                formProperties.OnApply += new EventHandler<FormProperties.OnApplyEventArgs>(formProperties_OnApply);
                formProperties.FormClosing += new FormClosingEventHandler(formProperties_FormClosing);
                formProperties.Owner = this;
            }
            if (tab >= 0 && tab < formProperties.TabCount)
            {
                formProperties.SelectedTabPageIndex = tab;
            }
            // A SerialIO is created here if none exists yet, so the editor control and the state
            // capture below always have a serial object to read.
            if (_serialIO == null) { _serialIO = new SerialIO(); }
            formProperties.editInterfaceControl.MySerialIO = _serialIO;
            formProperties.editInterfaceControl.MyTcpIO = _tcpIO;
            switch (ActiveInterface)
            {
                case Interfaces.Interface.None:
                    formProperties.editInterfaceControl.SelectedInterface = "none";
                    break;
                case Interfaces.Interface.Serial:
                    formProperties.editInterfaceControl.SelectedInterface = "serial";
                    break;
                case Interfaces.Interface.Tcp:
                    formProperties.editInterfaceControl.SelectedInterface = "tcp";
                    break;
                case Interfaces.Interface.ComAdapter:
                    formProperties.editInterfaceControl.SelectedInterface = "comadapter";
                    break;
                default:
                    break;
            }
            // These flags hold the connection state from before any edits.
            // formProperties_FormClosing reads them on Cancel to reopen or close the connections.
            ConnectionStateTCPBeforePropertiesChange = _tcpIO.Connected;
            ConnectionStateSerialBeforePropertiesChange = _serialIO.SerialPort.IsOpen;
            // A dialog that is already visible is only brought up again with Show(). A hidden one
            // is shown with this form as owner.
            if (formProperties.Visible)
            {
                formProperties.Show();
            }
            else
            {
                formProperties.Show(this);
            }


        }

        /// <summary>
        /// Apply handler for the properties dialog. When e.Apply is set, it maps the editor's
        /// interface string back to the enum ("none", "serial", "tcp", "comadapter"). It always
        /// reapplies the serial settings and restarts capture if capture is not suspended.
        /// </summary>
        void formProperties_OnApply(object sender, FormProperties.OnApplyEventArgs e)
        {
            if (e.Apply)
            {
                
                if (_ActiveDataForm != null)
                {
                    _ActiveDataForm.MaxEntries = Settings.Current.General.MaxLogEntriesPerGrid;
                }
                switch (formProperties.editInterfaceControl.SelectedInterface)
                {
                    case "none":
                        Settings.Current.Interfaces.ActiveInterface = Interfaces.Interface.None;
                        break;
                    case "serial":
                        Settings.Current.Interfaces.ActiveInterface = Interfaces.Interface.Serial;
                        // Switching to serial or comadapter closes the event log window. TCP
                        // leaves it open.
                        if (frmEventLog != null)
                        {
                           frmEventLog.Close();
                        }
                        break;
                    case "tcp":
                        Settings.Current.Interfaces.ActiveInterface = Interfaces.Interface.Tcp;
                        
                        break;
                    case "comadapter":
                        Settings.Current.Interfaces.ActiveInterface = Interfaces.Interface.ComAdapter;
                        if (frmEventLog != null)
                        {
                            frmEventLog.Close();
                        }
                        break;
                    default:
                        break;
                }

            }
            if (_serialIO != null)
            {
               // Closed first: the port is reopened by ResumeDataIO below, which reports a port that cannot be opened.
               _serialIO.CloseSerial();
               _serialIO.SetSerialParams(Settings.Current.Interfaces.Serial.SerialPort, Settings.Current.Interfaces.Serial.SerialParams);
               _serialIO.NakRetries = Settings.Current.Interfaces.Serial.NakRetries;
               _serialIO.AckTimeout = Settings.Current.Interfaces.Serial.AckTimeout;
               _serialIO.PortIdleTimeout = Settings.Current.Interfaces.Serial.CloseWhenIdleTimeout;
            }
            // Capture restarts only when the suspend item is unchecked and the interface is
            // serial, or TCP with AutoReconnect. Applying TCP without AutoReconnect leaves the
            // connection as it was.
            if (!barCheckItemSuspendDataIO.Checked)
            {
                if (Settings.Current.Interfaces.ActiveInterface == Interfaces.Interface.Serial || (Settings.Current.Interfaces.ActiveInterface == Interfaces.Interface.Tcp && Settings.Current.Interfaces.Tcp.AutoReconnect))
                {
                    ResumeDataIO();
                }
            }
            // A Cancel after this keeps the port as applied.
            ConnectionStateSerialBeforePropertiesChange = _serialIO.SerialPort.IsOpen;
            ShowCurrentInterfaceInfo();
            Settings.Save();
            // The error log item is available only while TCP is the active interface.
            barButtonItemErrorLog.Enabled = this.ActiveInterface == Interfaces.Interface.Tcp;
        }

        /// <summary>
        /// Runs when the properties dialog closes. Any result other than Cancel pushes the TCP
        /// server and port from the settings into _tcpIO. Cancel restores each connection to the
        /// state captured by ShowProperties, or re-captured after Apply.
        /// </summary>
        void formProperties_FormClosing(object sender, FormClosingEventArgs e)
        {
            
            if (formProperties != null)
            {
                if (formProperties.DialogResult != DialogResult.Cancel)
                {
                    
                    
                    if (Settings.Current.Interfaces.ActiveInterface == Interfaces.Interface.Tcp)
                    {
                        // The previous server is taken from the status caption as the text between
                        // the first and second colon, trimmed. For example, a caption "x:
                        // srvA:4000" gives "srvA".
                        string serverOld = barStaticItemConnectionInfo.Caption.Split(':')[1].Trim();
                        if (Settings.Current.Interfaces.Tcp.ServerAddress != _tcpIO.Server)
                        {
                            _tcpIO.Server = Settings.Current.Interfaces.Tcp.ServerAddress;
                        }
                        if (Settings.Current.Interfaces.Tcp.ServerPort != _tcpIO.Port)
                        {
                            _tcpIO.Port = Settings.Current.Interfaces.Tcp.ServerPort;
                        }

                        // Only a changed server name forces a disconnect. A change of port alone
                        // updates _tcpIO.Port without disconnecting here.
                        if (serverOld != _tcpIO.Server)
                        {
                            _tcpIO.Disconnect();
                        }

                        ShowCurrentInterfaceInfo();
                    }else
                    {
                        if (frmEventLog != null)
                        {
                            frmEventLog.Close();
                        }
                    }
                    Settings.Save();
                }
                else
                {
                    //Cancel, restore to previous state
                    Interfaces.Interface originalInterface = Settings.Current.Interfaces.ActiveInterface;
                     // On Cancel, only the currently active interface is restored. Serial reopens
                     // or closes its port, and TCP reconnects or disconnects, to match the flags
                     // taken before the dialog opened.
                     switch (originalInterface)
                    {
                        case Interfaces.Interface.Serial:
                            if (ConnectionStateSerialBeforePropertiesChange)
                            {
                                OpenSerialIO(); //Will open the port as program started
                            }
                            else
                            {
                                _serialIO.SerialPort.Close();
                            }
                            break;
                        case Interfaces.Interface.Tcp:
                            if (ConnectionStateTCPBeforePropertiesChange)
                            {
                                OpenTcpIO();
                            }
                            else
                            {
                                _tcpIO.Disconnect();
                            }
                            break;
                        default:
                            break;
                    }
                }
                
            }
            ShowCurrentInterfaceInfo();
            barButtonItemErrorLog.Enabled = this.ActiveInterface == Interfaces.Interface.Tcp;
        }

        /// <summary>
        /// On the form's first activation only, it hands the splash screen to this form as owner,
        /// brings the main window to the front and starts closing the splash asynchronously. Later
        /// activations do nothing.
        /// </summary>
        private void FormMain_Activated(object sender, EventArgs e)
        {
            if (_IsFirstActivation)
            {
            
              
                _IsFirstActivation = false;

                if (SplashScreen.SplashForm != null)
                {
                    // The cross-thread check is turned off only while the splash form's Owner is
                    // set, then turned back on.
                    System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;
                    SplashScreen.SplashForm.Owner = this;
                    System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = true;
                }
                this.BringToFront();

                this.Activate();

                SplashScreen.CloseFormAsync();
            }
        }
        #endregion

        #region Log History
        /// <summary>
        /// A single click copies the selected history command into the editor without sending it.
        /// </summary>
        private void listBoxHistory_Click(object sender, EventArgs e)
        {
           
            if (listBoxHistory.SelectedIndex >= 0)
            {
                Lanbevel.IcxEditor.UI.Editor.HistoryItem h = listBoxHistory.SelectedItem as Lanbevel.IcxEditor.UI.Editor.HistoryItem;

                icxEditor.Text = h.Cmd;
            }
                  
        }
        
        /// <summary>
        /// A double click copies the selected command into the editor and sends it at once.
        /// </summary>
        void listBoxHistory_DoubleClick(object sender, EventArgs e)
        {
            if (listBoxHistory.SelectedIndex >= 0)
            {
                Lanbevel.IcxEditor.UI.Editor.HistoryItem h = listBoxHistory.SelectedItem as Lanbevel.IcxEditor.UI.Editor.HistoryItem;
                
                icxEditor.Text = h.Cmd;
                SendCommand(icxEditor.Text);
            }
        }

        /// <summary>
        /// Keyboard handling for the history list. Delete removes every selected entry, Ctrl+A
        /// selects all, and Return sends the selected entry.
        /// </summary>
        void listBoxHistory_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Delete:
                    // The selected items are copied into a separate list first because removing
                    // history entries while enumerating SelectedItems would change that collection
                    // during the loop.
                    List<Lanbevel.IcxEditor.UI.Editor.HistoryItem> remItem = new List<Lanbevel.IcxEditor.UI.Editor.HistoryItem>();
                    
                    foreach (Lanbevel.IcxEditor.UI.Editor.HistoryItem item in listBoxHistory.SelectedItems)
                    {
                        remItem.Add(item);
                    }
                    for (int i = 0; i < remItem.Count; i++)
                    {
                        icxEditor.RemoveHistoryItem(remItem[i]);
                    }
                    break;
                case System.Windows.Forms.Keys.A:
                    if ((e.Modifiers & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control)
                    {
                        listBoxHistory.SelectAll();
                    }
                    break;
                case System.Windows.Forms.Keys.Return:
                    // With several rows selected, SelectedItem is used, so only that one entry is
                    // sent.
                    Lanbevel.IcxEditor.UI.Editor.HistoryItem h = listBoxHistory.SelectedItem as Lanbevel.IcxEditor.UI.Editor.HistoryItem;
                
                    if (h != null)
                    {
                        icxEditor.Text = h.Cmd;
                        SendCommand(icxEditor.Text);
                    }
                    break;
                default:
                    break;
            }
            
            
        }

        /// <summary>
        /// The items in this region only make their dock panels visible again.
        /// </summary>
        private void barButtonItemShowHistory_ItemClick(object sender, ItemClickEventArgs e)
        {
            dockPanelHistory.Visibility = DockVisibility.Visible;
        }

        private void barButtonItemShowDetails_ItemClick(object sender, ItemClickEventArgs e)
        {
            dockPanelDetails.Visibility = DockVisibility.Visible;
        }

        private void barButtonItemShowHelp_ItemClick(object sender, ItemClickEventArgs e)
        {
            dockPanelHelp.Visibility = DockVisibility.Visible;
        }

        private void barButtonItemShowScripts_ItemClick(object sender, ItemClickEventArgs e)
        {
            dockPanelScripting.Visibility = DockVisibility.Visible;
        }

        private void barButtonItem4_ItemClick_1(object sender, ItemClickEventArgs e)
        {
            dockPanelRawData.Visibility = DockVisibility.Visible;
        }
        #endregion
        #region Help
         private void barButtonItemHelpAbout_ItemClick(object sender, ItemClickEventArgs e)
        {
           
            // The splash status text is cleared before the splash form is reused as the about
            // screen.
            SplashScreen.SetStatus("");
            SplashScreen.ShowAboutScreen(this);
       
        }

         private void barButtonItemHelpFixBCOD_ItemClick(object sender, ItemClickEventArgs e)
         {
             _ActiveDataForm.FixRCOD();
         }
       
        #endregion

        
        #region Command editor stuff

        /// <summary>
        /// The send button stays enabled only while the editor's current text passes
        /// ValidateMessage with all three flags false.
        /// </summary>
        private void icxEditor_EditValueChanged(object source, Lanbevel.IcxEditor.UI.Editor.EditValueChangedEventArgs e)
        {
            buttonSend.Enabled = icxEditor.ValidateMessage(false, false, false);

        }

        
        
        #endregion

        #region Context menu stuff for tabbed MDI Manager
        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _ActiveDataForm.Close();
        }

        /// <summary>
        /// Pages are walked from last to first so closing a page does not shift the indexes still
        /// to be visited. The active data form is skipped.
        /// </summary>
        private void closeAllButThisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = xtraTabbedMdiManager.Pages.Count - 1; i >= 0; i--)
            {
                XtraMdiChild xtraMdiChild = xtraTabbedMdiManager.Pages[i].MdiChild as XtraMdiChild;

                if (xtraMdiChild != _ActiveDataForm)
                {
                    xtraMdiChild.Close();
                }
            }
        }

        /// <summary>
        /// Closes every MDI child, walking backwards for the same index reason as the loop above.
        /// </summary>
        private void closeAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = xtraTabbedMdiManager.Pages.Count - 1; i >= 0; i--)
            {
                XtraMdiChild xtraMdiChild = xtraTabbedMdiManager.Pages[i].MdiChild as XtraMdiChild;
                xtraMdiChild.Close();
            }
        }

        /// <summary>
        /// Starts an in-place rename of the selected tab. It finds the selected page's index, then
        /// lays a new TextEdit over that tab's header. The header bounds are offset by the tab
        /// control owner's location so they become form coordinates.
        /// </summary>
        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int selectedIndex = -1;
            for (int i = 0; i < xtraTabbedMdiManager.Pages.Count; i++)
            {
                if (xtraTabbedMdiManager.Pages[i] == xtraTabbedMdiManager.SelectedPage)
                {
                    selectedIndex = i;
                    break;
                }
            }


            if (selectedIndex >= 0)
            {
                int x;
                int y;
                int w;
                int h;

                System.Drawing.Point tabRelativeTopRightPoint = new System.Drawing.Point(((IXtraTab)xtraTabbedMdiManager).ViewInfo.HeaderInfo.AllPages[selectedIndex].Bounds.Left, ((IXtraTab)xtraTabbedMdiManager).ViewInfo.HeaderInfo.AllPages[selectedIndex].Bounds.Top);
                TextEdit textEditor = new TextEdit();
                // The header bounds are relative to the tab control's owner. Adding its Location
                // gives the position in this form, where the TextEdit is added.
                x = xtraTabbedMdiManager.Handler.TabControl.OwnerControl.Location.X + tabRelativeTopRightPoint.X;
                y = xtraTabbedMdiManager.Handler.TabControl.OwnerControl.Location.Y + tabRelativeTopRightPoint.Y;
                w = ((IXtraTab)xtraTabbedMdiManager).ViewInfo.HeaderInfo.AllPages[selectedIndex].Bounds.Width;
                h = ((IXtraTab)xtraTabbedMdiManager).ViewInfo.HeaderInfo.AllPages[selectedIndex].Bounds.Height;

                this.Controls.Add(textEditor);
                textEditor.Left = x;
                textEditor.Top = y;
                textEditor.Width = w;
                textEditor.Height = h;
                textEditor.Show();
                textEditor.Focus();
                // The handlers are attached after the editor is shown and focused. Return, Escape
                // and leaving the editor all end the rename.
                textEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(textEdit1_KeyDown);
                textEditor.Leave += new EventHandler(textEdit1_Leave);

            }
        }
        /// <summary>
        /// Return keeps the typed text and Escape puts back the current page title, then each hides
        /// and disposes the editor. The page selected on entry is re-selected afterwards.
        /// </summary>
        private void textEdit1_KeyDown(object sender, KeyEventArgs e)
        {
            XtraMdiTabPage selectedPage = xtraTabbedMdiManager.SelectedPage;
            switch (e.KeyData)
            {
                case System.Windows.Forms.Keys.Return:
                    TextEdit txtEdit = sender as TextEdit;
                    txtEdit.Hide();
                    txtEdit.Dispose();
                    break;
                case System.Windows.Forms.Keys.Escape:
                    (sender as TextEdit).Text = xtraTabbedMdiManager.SelectedPage.Text;
                    TextEdit txtEdit2 = sender as TextEdit;
                    txtEdit2.Hide();
                    txtEdit2.Dispose();
                    break;
                default:
                    break;
            }
            xtraTabbedMdiManager.SelectedPage = selectedPage;
        }

        /// <summary>
        /// Leaving the editor writes its text to the selected page's title and then removes the
        /// editor.
        /// </summary>
        private void textEdit1_Leave(object sender, EventArgs e)
        {
            TextEdit t = sender as TextEdit;
            xtraTabbedMdiManager.SelectedPage.Text = t.Text;
            t.Hide();
            t.Dispose();
        }

        #endregion

        /// <summary>
        /// Opens the logs folder under the application data path. The folder is created first if
        /// missing so Process.Start always has an existing folder to open.
        /// </summary>
        private void barButtonItemOpenLogsFolder_ItemClick(object sender, ItemClickEventArgs e)
        {
            string logsFolder = System.IO.Path.Combine(ApplicationEnvironment.ApplicationAppDataPath, "logs");
            if (!System.IO.Directory.Exists(logsFolder))
            { System.IO.Directory.CreateDirectory(logsFolder); }

            System.Diagnostics.Process.Start(logsFolder);
        }

 
        /// <summary>
        /// Checked means capture is suspended. When suspend or resume fails, the item's Checked
        /// state is put back. The flag makes the next call of this handler return at once and clear
        /// itself, so the revert is not treated as a user toggle.
        /// </summary>
        private void barCheckItemSuspendDataIO_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            if (_disableBarCheckItemSuspendDataIO_CheckedChanged)
            {
                _disableBarCheckItemSuspendDataIO_CheckedChanged = false;
                return;
            }
            BarCheckItem barCheckItem = sender as BarCheckItem;
            if (!barCheckItem.Checked)
            {
                if (!ResumeDataIO())
                {
                    _disableBarCheckItemSuspendDataIO_CheckedChanged = true;
                    ((BarCheckItem)e.Item).Checked = true;
                }
                
            }
            else
            {
                if (!SuspendDataIO())
                {
                    _disableBarCheckItemSuspendDataIO_CheckedChanged = true;
                    ((BarCheckItem)e.Item).Checked = false;
                }
                
            }
            // The hint, the event log window, the error log item and the saved SuspendDataIO
            // setting all follow the final Checked state, including after a revert.
            if (barCheckItem.Checked)
            {
                barCheckItem.Hint = "Capturing is currently paused. Click to capture!";
                if (frmEventLog != null)
                {
                    frmEventLog.Close();
                }
            }
            else
            {
                barCheckItem.Hint = "Capturing...";
            }
            barButtonItemErrorLog.Enabled = !barCheckItem.Checked;
            Settings.Current.General.SuspendDataIO = barCheckItem.Checked;
        }

        /// <summary>
        /// Suspends the active interface and logs a "Paused" row from "User". None and ComAdapter
        /// have nothing to suspend but still log the row. Any exception is logged and returns
        /// false, so the caller reverts the check item.
        /// </summary>
        private bool SuspendDataIO()
        {
            try
            {
                switch (Settings.Current.Interfaces.ActiveInterface)
                {
                    case Interfaces.Interface.Serial:
                        _serialIO.SuspendDataIO();
                        break;
                    case Interfaces.Interface.Tcp:
                        _tcpIO.SuspendDataIO();
                        break;
                    case Interfaces.Interface.None:
                        break;
                    case Interfaces.Interface.ComAdapter:
                        break;
                    default:
                        break;
                }
                LogMessage message = new LogMessage();
                message.IsLogEventPage = ActiveDataForm.IsLogEventPage;
                message.Timestamp = DateTime.Now;
                message.Info = "Paused";
                message.Source = "User";
                message.Status = MessageStatus.Log;
                AddDataLog(message, false);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("EX in SuspendDataIO: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Resumes the active interface, opens it if needed and requests a challenge. Errors on
        /// serial and TCP are shown in a message box and return false. None and ComAdapter return
        /// true without doing anything. The finally block resets the wait cursor on every return
        /// path, including the early false returns.
        /// </summary>
        private bool ResumeDataIO()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                switch (Settings.Current.Interfaces.ActiveInterface)
                {
                    case Interfaces.Interface.Serial:
                        try
                        {
                            _serialIO.ResumeDataIO();
                            OpenSerialIO();
                            _serialIO.RequestChallenge();

                        }
                        catch (Exception)
                        {
                            XtraMessageBox.Show("Error enabling Serial-capture...", "Capture error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                        break;
                    case Interfaces.Interface.Tcp:
                        // TCP failures get separate messages for a socket error, a timeout and
                        // anything else. The order of the catch blocks matters because the general
                        // Exception catch must come last.
                        try
                        {
                            _tcpIO.ResumeDataIO();
                            OpenTcpIO();
                            _tcpIO.RequestChallenge();

                        }
                        catch (System.Net.Sockets.SocketException)
                        {
                            //Failed to connect
                            XtraMessageBox.Show("Error enabling TCP-capture: Failed to connect...", "Capture error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                        catch (TimeoutException)
                        {
                            //Failed to connect
                            XtraMessageBox.Show("Error enabling TCP-capture: Timeout...", "Capture error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                        catch (Exception)
                        {                                              
                            XtraMessageBox.Show("Error enabling TCP-capture...", "Capture error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }

                        break;
                    case Interfaces.Interface.None:
                        break;
                    case Interfaces.Interface.ComAdapter:
                        break;
                    default:
                        break;
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("EX in SuspendDataIO: " + ex.Message);       
                return false;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Connects only when _tcpIO is not already connected. A blank password in the settings
        /// leaves _tcpIO.Password as it was instead of clearing it.
        /// </summary>
        private static void OpenTcpIO()
        {
            if (!_tcpIO.Connected)
            {
                if (!String.IsNullOrEmpty(Settings.Current.Interfaces.Tcp.Password))
                {
                    _tcpIO.Password = Settings.Current.Interfaces.Tcp.Password;
                }
                _tcpIO.Connect(Settings.Current.Interfaces.Tcp.ServerAddress, Settings.Current.Interfaces.Tcp.ServerPort);
            }
        }

        /// <summary>
        /// Opens the serial port only if it is closed, so calling it again on an open port does
        /// nothing.
        /// </summary>
        private static void OpenSerialIO()
        {
            if (!_serialIO.SerialPort.IsOpen)
            {
                _serialIO.SerialPort.Open();
            }
        }

        /// <summary>
        /// Lets the editor substitute variables in a message before it is sent.
        /// </summary>
        private void icxEditor_ReplaceMessageVariables(object source, Lanbevel.IcxEditor.UI.Editor.ReplaceMessageVariablesEventArgs e)
        {
            e.Text = ReplaceMessageVariables(e.Text);
        }

        /// <summary>
        /// The whole command is upper-cased before the replace. This makes the [DESK] match
        /// case-insensitive, but it also upper-cases the rest of the text. For example, "send
        /// [desk]" becomes "SEND 1000".
        /// </summary>
        private string ReplaceMessageVariables(string cmd)
        {
            // replace desk address with its value
            cmd = cmd.ToUpperInvariant().Replace("[DESK]", "1000");
            return cmd;
        }
    }
}
