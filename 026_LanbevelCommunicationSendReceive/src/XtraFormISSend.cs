/*
 * Sends data to the intercom servers selected in the base form's overview and, when the send
 * succeeds, restarts them. A click on Send filters the selection against Storage and the type each
 * device reports, builds one password entry per server, registers the message handlers and calls
 * isSend.Send. Progress events from the send and restart message objects arrive on other threads
 * and are marshalled onto the UI thread before they update row states. The shared action field
 * tells OnFinished whether a send or a restart has ended, so a successful send starts Restart
 * through OnRunRestart. Each finish unregisters the handlers, and the next operation registers
 * them again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.Remoting.Messaging;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid;

using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;

using Lanbevel.Utils;
using Lanbevel.MultiLanguage;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
    public partial class XtraFormISSend : XtraFormISBase
    {
        /// <summary>
        /// The sender whose Send call starts the transfer and whose connection is opened around the
        /// restart form.
        /// </summary>
        private IsSend isSend;
        /// <summary>
        /// Source of the send progress events; it also serves as the password check for both the
        /// send and the restart.
        /// </summary>
        private IISSendMsgs isSendMsgs;
        /// <summary>
        /// Source of the restart events; may be null, and then no restart handlers are attached.
        /// </summary>
        private IISRestartMsgs isRestartMsgs;
        /// <summary>
        /// Tells OnFinished which operation is completing: with Send, a successful finish starts
        /// the restart; with Restart, the run ends. It starts as Restart and is switched by
        /// bttnSend_Click and Restart.
        /// </summary>
        private Action action;
        /// <summary>
        /// Collects the control desks reported as failed for each server during a send; cleared at
        /// each click on Send.
        /// </summary>
        private DataSetFailedControlDesks dsFailedControlDesks;
        /// <summary>
        /// Set by each send and cleared once the failed-desks dialog has been shown, so that dialog
        /// appears at most once per send even though OnFinished runs again after the chained
        /// restart.
        /// </summary>
        private bool showFailedControlDesks;

        /// <summary>
        /// Takes the restart message source from isRestart and the send message source from isSend,
        /// and subscribes the restart runner once, so a successful send can chain into a restart
        /// until EndAsyncRunRestart removes it.
        /// </summary>
        public XtraFormISSend(IsSend isSend, IISRestartInternal isRestart)
          : base(isSend, false, isRestart)
        {
            InitializeComponent();

            LayoutFile = "GUICfgSendReceiveISSend.xml";
            this.Text = MultiLang.Text("XtraFormISBase.Send.Caption");

            this.isSend = isSend;
            this.isSendMsgs = isSend.IsSendMsgs;
            this.isRestartMsgs = isRestart.ISRestartMsgs;
            ISOverviewWorkColumnCaption = WorkColumnCaption.Orders;
            action = Action.Restart;
            OnRunRestart += new RunRestartEventHandler(this.XtraFormISSend_OnRunRestart);
            dsFailedControlDesks = new DataSetFailedControlDesks();
            showFailedControlDesks = false;

            this.Text = MultiLang.Text("XtraFormISSend.Text");
            this.bttnSend.Text = MultiLang.Text("XtraFormISSend.bttnSend.Text");
            this.checkIgnoreDiffPasswords.Properties.Caption = MultiLang.Text("XtraFormISSend.checkIgnoreDiffPasswords.Properties.Caption");
            this.chkIndividual.Properties.Caption = MultiLang.Text("XtraFormISSend.chkIndividual.Properties.Caption");
            this.lblMaxWaitTimeInSec.Text = MultiLang.Text("CCT.MangedRestart.TimeWindowToRestart");
            this.groupBoxRestart.Text = MultiLang.Text("CCT.MangedRestart.RestartSettings");            
            this.chkRestartGracefully.Text = MultiLang.Text("CCT.MangedRestart.RestartPreSelectedIntercomServerGracefully");
        }

        /// <summary>
        /// Written by XtraFormISSend_FormClosing, so the caller assigns it before the form closes.
        /// </summary>
        public IISRestartOption RestartOption { get; set; }
        /// <summary>
        /// Passed unchanged to isSend.Send as the temporary directory.
        /// </summary>
        public string PathToCurrentTmpDir { get; set; }
        /// <summary>
        /// Passed to isSend.Send; it is replaced at each send when the loaded file name contains
        /// .cctx.
        /// </summary>
        public string NameOfCurrentTmpFolderWithDataToBeSend { get; set; }

        /// <summary>
        /// Resets the options on each load: graceful restart on with a wait time of zero,
        /// individual start and ignore-different-passwords off.
        /// </summary>
        private void XtraFormISSend_Load(object sender, EventArgs e)
        {
            chkRestartGracefully.Checked = true;
            txtWaitTime.Text = "0";
            chkIndividual.Checked = false;
            checkIgnoreDiffPasswords.Checked = false;

            ShowISTypeColumn(true);

            // Lets the restart message object ask this form to attach its handlers again; detached
            // in the closing handler.
            if (isRestartMsgs != null)
                isRestartMsgs.OnDoRegisterEvents += isRestartMsgs_OnDoRegisterEvents;

            CaptionText = MultiLang.Text("CCT.SendLabelCaption");
        }

        private void isRestartMsgs_OnDoRegisterEvents(object sender, EventArgs e)
        {
            RegisterOnEvents();
        }

        /// <summary>
        /// Runs on a thread-pool thread through BeginInvoke. Restart marshals itself onto the UI
        /// thread and, given no list, restarts the current selection with readISInfo false.
        /// </summary>
        private void XtraFormISSend_OnRunRestart()
        {
            Restart(false);
        }

        private delegate void RunRestartEventHandler();
        private event RunRestartEventHandler OnRunRestart;

        /// <summary>
        /// Completes the asynchronous restart call. If EndInvoke throws, the handler is removed
        /// from OnRunRestart, so later successful sends no longer chain into a restart.
        /// </summary>
        private void EndAsyncRunRestart(IAsyncResult ar)
        {
            RunRestartEventHandler d = null;

            try
            {
                d = (RunRestartEventHandler)((AsyncResult)ar).AsyncDelegate;
                d.EndInvoke(ar);
            }
            catch
            {
                OnRunRestart -= d;
            }
        }

        private void bttnSend_Click(object sender, EventArgs e)
        {
            try
            {
                ShowErrorInfo = false;

                // The returned list is trimmed in place, so after the loop it holds exactly the
                // servers that got an entry in isPasswords.
                IList<IISNr> isNrs = GetSelectedIntercomServers(true);

                List<IISPasswd> isPasswords = new List<IISPasswd>();

                // RemoveAt(i--) keeps the index on the element that slid into the removed slot:
                // with [A, B, C], dropping A sets i to -1, and the loop increment brings it back
                // to 0, which is now B.
                for (int i = 0; i < isNrs.Count; i++)
                {
                    IISNr isNr = isNrs[i];

                    bool isWithPassword = false;
                    IntercomServerTypes isType = 0;

                    // Only servers present in Storage.IntercomServers are sent; the stored type is
                    // kept for the check against what the device reports.
                    foreach (StorageIntercomServer isInfo in Storage.IntercomServers)
                    {
                        if (isInfo.Number.Number == isNr.Number)
                        {
                            isWithPassword = true;
                            isType = isInfo.Type;
                            break;
                        }
                    }

                    if (!isWithPassword)
                    {
                        isNrs.RemoveAt(i--);
                        continue;
                    }

                    // With no CPU object the type check is skipped and the server stays in the
                    // list.
                    ICPUObject cpuObject = isSend.GetCPUObject(isNr);
                    if (cpuObject != null)
                    {
                        byte type = cpuObject.ISType;

                        if (type != (byte)isType)
                        {
                            // A mismatch is tolerated only when storage holds TLEs700 and the
                            // device reports TLEs700MiddleWare. A stored TLEs700MiddleWare against
                            // any other reported type still fails, and a rejected server shows the
                            // reported type in its row.
                            if (!((isType == IntercomServerTypes.TLEs700 || isType == IntercomServerTypes.TLEs700MiddleWare) &&
                                type == (byte)IntercomServerTypes.TLEs700MiddleWare))
                            {
                                SetState(isNr, State.ISTypeNotEqual);
                                SetISType(isNr, (IntercomServerTypes)type);
                                isNrs.RemoveAt(i--);
                                continue;
                            }
                        }
                    }

                    string passwd = GetISPassword(isNr);
                    // A null password gives an entry without one.
                    IISPasswd isPasswd = passwd != null ? new ISAndPassword(isNr, new Passwd(passwd)) : new ISAndPassword(isNr);
                    isPasswords.Add(isPasswd);
                }

                // When every server was dropped, nothing is registered or sent, so no OnFinished
                // follows.
                if (isNrs.Count <= 0)
                    return;

                // The send's message object supplies both the base progress events and the
                // password check.
                BaseMsgs = isSendMsgs;
                PasswordCheck = isSendMsgs;
                RegisterOnEvents();
                dsFailedControlDesks.Clear();
                // Allows the failed-desks dialog to appear for this send.
                showFailedControlDesks = true;
                SetProgress(0);
                Working = true;
                // Set before sending so OnFinished treats this completion as a send and, on
                // success, chains into the restart.
                action = Action.Send;

                // .cctx has five characters, so the folder name is the file name without its last
                // five: plant.cctx gives plant.
                if (!string.IsNullOrEmpty(FileNameWithoutPath) && FileNameWithoutPath.IndexOf(".cctx", StringComparison.Ordinal) > -1)
                {
                    NameOfCurrentTmpFolderWithDataToBeSend = FileNameWithoutPath.Substring(0, FileNameWithoutPath.Length - 5);
                }

                // Progress and completion arrive later through the handlers registered above.
                isSend.Send(isPasswords, Storage, checkIgnoreDiffPasswords.Checked, FileName, NameOfCurrentTmpFolderWithDataToBeSend, PathToCurrentTmpDir);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in methode \"bttnSend_Click\"!", ex);
            }
        }

        /// <summary>
        /// Marks a server as waiting for the filter. Like the other message handlers, it calls
        /// itself again on the UI thread through SafeInvokeHelper, so the argument array must
        /// follow the parameter order.
        /// </summary>
        private void isSendMsgs_OnISFiltered(IISNr isNr)
        {
            try
            {
                if (InvokeRequired)
                {
                    SafeInvokeHelper.Invoke(this, MethodInfo.GetCurrentMethod(), new object[] { isNr });
                    return;
                }

                SetState(isNr, State.WaitForFilter);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in methode \"isSendMsgs_OnISFiltered\"!", ex);
            }
        }

        private void isSendMsgs_OnISExecute(IISNr isNr)
        {
            try
            {
                if (InvokeRequired)
                {
                    SafeInvokeHelper.Invoke(this, MethodInfo.GetCurrentMethod(), new object[] { isNr });
                    return;
                }

                // The server's progress is reset to zero before it is marked as executing.
                SetISProgress(isNr, 0);
                SetState(isNr, State.Execute);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in methode \"isSendMsgs_OnISExecute\"!", ex);
            }
        }

        /// <summary>
        /// Shared by the send and restart message objects. It unregisters the handlers first, and
        /// Restart registers them again when a send chains into a restart.
        /// </summary>
        private void OnFinished(bool successful)
        {
            try
            {
                if (InvokeRequired)
                {
                    SafeInvokeHelper.Invoke(this, MethodInfo.GetCurrentMethod(), new object[] { successful });
                    return;
                }

                UnregisterOnEvents();

                // After a send, success starts the restart through OnRunRestart, and only failure
                // updates the controls here; after a restart pass, the controls are updated
                // either way.
                if (action == Action.Send)
                {
                    if (!successful)
                        SetProgress(100);
                    if (successful && OnRunRestart != null)
                        OnRunRestart.BeginInvoke(new AsyncCallback(EndAsyncRunRestart), null);
                    if (!successful)
                        UpdateControlState(successful);
                }
                else
                {
                    UpdateControlState(successful);
                }

                if (showFailedControlDesks)
                {
                    // Shown only if the send reported failed desks; the flag is cleared first so
                    // the restart's finish does not show the dialog again.
                    if (dsFailedControlDesks.FailedControlDesks.Rows.Count > 0)
                    {
                        showFailedControlDesks = false;
                        // The dialog is modal, so this call returns only after the user closes it.
                        Invoke(new ShowFailedControlDesksDelegate(ShowFailedControlDesks));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in methode \"OnFinished\"!", ex);
            }
        }

        /// <summary>
        /// Ends a run: success fills the bar and moves focus to Close; failure clears the bar and
        /// moves focus to Send unless the failed operation was a restart.
        /// </summary>
        private void UpdateControlState(bool successful)
        {
            Working = false;
            ShowErrorInfo = true;

            if (successful)
            {
                SetProgress(100);
                FocusToClose();
            }
            else
            {
                SetProgress(0);

                if (action != Action.Restart)
                {
                    FocusToSend();
                }
            }
        }

        private void isSendMsgs_OnFailedControlDesks(IISNr isNr, IList<ICallNr> failedControlDesks)
        {
            try
            {
                if (InvokeRequired)
                {
                    SafeInvokeHelper.Invoke(this, MethodInfo.GetCurrentMethod(), new object[] { isNr, failedControlDesks });
                    return;
                }

                // Adds the desks for one server to the data set shown after the send.
                dsFailedControlDesks.AddFailedControlDesks(isNr, failedControlDesks);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in methode \"isSendMsgs_OnFailedControlDesks\"!", ex);
            }
        }

        private void isSendMsgs_OnSendRecError(IISNr isNr, ISSendRecError sendRecError)
        {
            try
            {
                if (InvokeRequired)
                {
                    SafeInvokeHelper.Invoke(this, MethodInfo.GetCurrentMethod(), new object[] { isNr, sendRecError });
                    return;
                }

                // Unchanged sources get their own row state; any other error is shown as text
                // looked up with the key ISSendRecError. followed by the enum name.
                if (sendRecError == ISSendRecError.SourceFilesEqualsTarget)
                    SetState(isNr, State.SourceFilesEqualTarget);
                else
                    AddErrorInfo(isNr, MultiLang.Text("ISSendRecError." + sendRecError));
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in methode \"isSendMsgs_OnSendRecError\"!", ex);
            }
        }

        private delegate void RestartDelegate(bool readISInfo, IList<IISNr> restartNeededIsList = null);
        /// <summary>
        /// Restarts restartNeededIsList or, when that is null, the currently selected servers. When
        /// reached from the chained send it runs on a pool thread and marshals itself onto the UI
        /// thread with a blocking Invoke.
        /// </summary>
        private void Restart(bool readISInfo, IList<IISNr> restartNeededIsList = null)
        {
            try
            {
                if (InvokeRequired)
                {
                    RestartDelegate d = new RestartDelegate(Restart);
                    Invoke(d, new object[] { readISInfo, restartNeededIsList });
                    return;
                }

                IList<IISNr> isNrs;
                if (restartNeededIsList != null)
                {
                    isNrs = restartNeededIsList;
                }
                else
                {
                    isNrs = GetSelectedIntercomServers(true);
                }
                // Set even when nothing is restarted, so a later OnFinished is treated as the end
                // of a restart.
                action = Action.Restart;

                // With no servers the busy state is cleared and no handlers are registered.
                if (isNrs == null || isNrs.Count <= 0)
                {
                    Working = false;
                    return;
                }

                // The field allows at most four digits, so the value always fits a ushort. Text
                // that is not a number throws before any handler is registered, which is caught and
                // logged below: no restart is started, and the dialog, still busy from the send,
                // shows the failure.
                ushort restartWaitTimeInSeconds = string.IsNullOrEmpty(txtWaitTime.Text) ? (ushort)0 : Convert.ToUInt16(txtWaitTime.Text); //Maximum waittime for isRestart timeout.

                BaseMsgs = isRestartMsgs;
                // The restart keeps the send's password check.
                PasswordCheck = isSendMsgs;
                RegisterOnEvents();
                Working = true;

                // Matches the host passed to the restart call below.
                CurrentRestartHost = RestartHost.None;
                // Individual start, graceful restart and wait time come from the dialog's
                // controls.
                IsRestartInternal.Restart(isNrs, chkIndividual.Checked, readISInfo, restartWaitTimeInSeconds, RestartHost.None, chkRestartGracefully.Checked, true);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in methode \"Restart\"!", ex);
                // On failure the controls leave the busy state.
                UpdateControlState(false);
            }
        }

        /// <summary>
        /// Attaches the same OnFinished to both message objects, so the action field, not the
        /// source, decides what a finish means. UnregisterOnEvents must detach exactly these
        /// handlers.
        /// </summary>
        protected override void RegisterOnEvents()
        {
            base.RegisterOnEvents();

            if (isSendMsgs != null)
            {
                isSendMsgs.OnISFiltered += this.isSendMsgs_OnISFiltered;
                isSendMsgs.OnISExecute += this.isSendMsgs_OnISExecute;
                isSendMsgs.OnFinished += this.OnFinished;
                isSendMsgs.OnFailedControlDesks += this.isSendMsgs_OnFailedControlDesks;
                isSendMsgs.OnSendRecError += isSendMsgs_OnSendRecError;
            }
            if (isRestartMsgs != null)
            {
                isRestartMsgs.OnFinished += this.OnFinished;
                isRestartMsgs.OnManagedRestartWaitForRestart += isRestartMsgs_OnManagedRestartWaitForRestart;
                isRestartMsgs.OnStartRestartForm += isRestartMsgs_OnStartRestartForm;
            }
        }

        protected override void UnregisterOnEvents()
        {
            base.UnregisterOnEvents();

            if (isSendMsgs != null)
            {
                isSendMsgs.OnISFiltered -= this.isSendMsgs_OnISFiltered;
                isSendMsgs.OnISExecute -= this.isSendMsgs_OnISExecute;
                isSendMsgs.OnFinished -= this.OnFinished;
                isSendMsgs.OnFailedControlDesks -= this.isSendMsgs_OnFailedControlDesks;
                isSendMsgs.OnSendRecError -= this.isSendMsgs_OnSendRecError;
            }
            if (isRestartMsgs != null)
            {
                isRestartMsgs.OnFinished -= this.OnFinished;
                isRestartMsgs.OnManagedRestartWaitForRestart -= isRestartMsgs_OnManagedRestartWaitForRestart;
                isRestartMsgs.OnStartRestartForm -= isRestartMsgs_OnStartRestartForm;
            }
        }

        /// <summary>
        /// Shows the restart form for the listed servers, then relabels the Close button and
        /// focuses it.
        /// </summary>
        private void isRestartMsgs_OnStartRestartForm(IList<IISNr> IsList)
        {
            try
            {
                if (InvokeRequired)
                {
                    SafeInvokeHelper.Invoke(this, MethodInfo.GetCurrentMethod(), new object[] { IsList });
                    return;
                }

                ShowRestartForm(IsList);

                if (CloseButton != null)
                {
                    CloseButton.Text = MultiLang.Text("XtraFormISBase.bttnClose.Text");
                    FocusToClose();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in methode \"isRestartMsgs_OnStartRestartForm\"!", ex);
            }
        }

        /// <summary>
        /// Opens the connection only while the modal restart form is shown; Disconnect runs in
        /// finally, also when Connect returned false or threw.
        /// </summary>
        private void ShowRestartForm(IList<IISNr> isList)
        {
            try
            {
                if (isSend.Connect.Connect())
                {
                    XtraFormISRestart form = new XtraFormISRestart(IsRestartInternal as ISRestart, isList);
                    form.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in methode \"ShowRestartForm\"!", ex);
            }
            finally
            {
                isSend.Connect.Disconnect();
            }
        }

        /// <summary>
        /// Shows the managed-restart state for the server together with the counter from the
        /// restart object.
        /// </summary>
        private void isRestartMsgs_OnManagedRestartWaitForRestart(IISNr isNr, ushort counter)
        {
            try
            {
                if (InvokeRequired)
                {
                    SafeInvokeHelper.Invoke(this, MethodInfo.GetCurrentMethod(), new object[] { isNr, counter });
                    return;
                }

                SetState(isNr, State.ManagedRestart, counter);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in methode \"isRestartMsgs_OnManagedRestartWaitForRestart\"!", ex);
            }
        }
        private delegate void EnableControlsDelegate(bool enable);
        /// <summary>
        /// The wait time field and its label follow enable only while graceful restart is checked;
        /// otherwise they stay disabled, as chkRestartGracefully_CheckedChanged leaves them.
        /// </summary>
        protected override void EnableControls(bool enable)
        {

            if (InvokeRequired)
            {
                EnableControlsDelegate dlgt = new EnableControlsDelegate(EnableControls);
                Invoke(dlgt, new object[] { enable });
                return;
            }

            base.EnableControls(enable);
            bttnSend.Enabled = enable;
            chkIndividual.Enabled = enable;
            checkIgnoreDiffPasswords.Enabled = enable;
            if (!chkRestartGracefully.Checked)
            {
                txtWaitTime.Enabled = false;
                lblMaxWaitTimeInSec.Enabled = false;
            }
            else
            {
                txtWaitTime.Enabled = enable;
                lblMaxWaitTimeInSec.Enabled = enable;
            }
            groupBoxRestart.Enabled = enable;
        }

        /// <summary>
        /// Can be called from any thread; it re-enters itself on the UI thread before moving the
        /// focus.
        /// </summary>
        protected void FocusToSend()
        {
            if (InvokeRequired)
            {
                SetFocusDelegate dlgt = new SetFocusDelegate(FocusToSend);
                Invoke(dlgt);
                return;
            }

            bttnSend.Focus();
        }

        /// <summary>
        /// Stores the dialog's restart settings in RestartOption; auto start and start on active
        /// state are set to true on every close.
        /// </summary>
        private void XtraFormISSend_FormClosing(object sender, FormClosingEventArgs e)
        {
            RestartOption.AutoStartIS = true;
            RestartOption.StartIndividual = chkIndividual.Checked;
            RestartOption.StartOnActiveState = true;
            // The wait time is stored as the default for later restarts; text that is not a number
            // counts as no wait time, as an empty field does.
            RestartOption.MaxWaitTime = ushort.TryParse(txtWaitTime.Text, out ushort waitTime) ? waitTime : (ushort)0;

            // Hides the column that Load shows.
            ShowISTypeColumn(false);

            if (isRestartMsgs != null)
                isRestartMsgs.OnDoRegisterEvents -= isRestartMsgs_OnDoRegisterEvents;
        }

        private delegate void ShowFailedControlDesksDelegate();
        /// <summary>
        /// Opens modally over this form with the collected failed desks.
        /// </summary>
        private void ShowFailedControlDesks()
        {
            XtraFormFailedControlDesks form = new XtraFormFailedControlDesks(dsFailedControlDesks);
            form.ShowDialog(this);
        }

        /// <summary>
        /// Turning graceful restart off disables the wait time, its label and individual start, and
        /// clears individual start.
        /// </summary>
        private void chkRestartGracefully_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                txtWaitTime.Enabled = chkRestartGracefully.Checked;
                lblMaxWaitTimeInSec.Enabled = chkRestartGracefully.Checked;
                chkIndividual.Enabled = chkRestartGracefully.Checked;
                if (chkIndividual.Checked && !chkRestartGracefully.Checked)
                {
                    chkIndividual.Checked = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in methode \"chkRestartGracefully_CheckedChanged\"!", ex);
            }
        }
    }
}
