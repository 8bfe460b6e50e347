/*
 * Lets the user restart selected Intercom Servers, and keeps the servers still awaiting a restart
 * in listOfIntercomServer. The constructors fill that list either from a given sequence or from
 * online servers whose license rows are at State 6 or 0x16, and Load preselects them in the grid.
 * The Restart button removes the servers it starts from that list, registers events and calls
 * ISRestart.Restart. Event handlers that fire off the UI thread re-invoke themselves on it to
 * update state, errors and progress, and the finished event unregisters them. Closing while
 * servers are still listed prompts the user and may start a restart for them instead of closing.
 */
namespace Lanbevel.Communication.CommunicationCCT
{
    using DevExpress.LookAndFeel;
    using DevExpress.Skins;
    using DevExpress.UserSkins;
    using DevExpress.XtraEditors;
    using Lanbevel.Common;
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Communication.Common;
    using Lanbevel.Communication.Common.DataTypes;
    using Lanbevel.Communication.MessageLayer;
    using Lanbevel.MultiLanguage;
    using Lanbevel.Utils;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Timers;
    using System.Windows.Forms;

    public class XtraFormISRestart : XtraFormISBase
    {
        private DataSetLicenseAdmin dsLicenses;
        private ISRestart isRestart;
        private IISRestartMsgs isRestartMsgs;
        /// <summary>
        /// Servers still pending restart; it shrinks as the button restarts them. When it is
        /// non-empty, closing the form prompts. It is null when the form is built with the
        /// single-argument constructor only.
        /// </summary>
        private IList<IISNr> listOfIntercomServer;
        private IContainer components;
        private SimpleButton bttnRestart;
        private CheckEdit chkIndividual;
        private GroupBox groupBoxRestart;
        private CheckEdit chkRestartGracefully;
        private LabelControl lblMaxWaitTimeInSec;
        private TextEdit txtWaitTime;

        /// <summary>
        /// The pending list is a copy of isList, so later removals never alter the caller's
        /// sequence.
        /// </summary>
        public XtraFormISRestart(ISRestart isRestart, IEnumerable<IISNr> isList) : this(isRestart)
        {
            this.listOfIntercomServer = new List<IISNr>(isList);
        }

        /// <summary>
        /// The same ISRestart is handed to the base as IISBase, and its restart message group
        /// becomes BaseMsgs.
        /// </summary>
        public XtraFormISRestart(ISRestart isRestart) : base((IISBase)isRestart)
        {
            this.InitializeComponent();
            base.LayoutFile = "GUICfgSendReceiveISRestart.xml";
            base.DefaultISState = State.Reached;
            this.Text = MultiLang.Text("XtraFormISBase.Restart.Caption", new object[0]);
            this.isRestart = isRestart;
            this.isRestartMsgs = isRestart.ISRestartMsgs;
            base.BaseMsgs = this.isRestartMsgs;
            base.ISOverviewWorkColumnCaption = WorkColumnCaption.Updating;
            this.Text = MultiLang.Text("XtraFormISRestart.Text", new object[0]);
            this.bttnRestart.Text = MultiLang.Text("XtraFormISRestart.bttnRestart.Text", new object[0]);
            this.chkIndividual.Properties.Caption = MultiLang.Text("XtraFormISRestart.chkIndividual.Properties.Caption", new object[0]);
            this.lblMaxWaitTimeInSec.Text = MultiLang.Text("CCT.MangedRestart.TimeWindowToRestart", new object[0]);
            this.groupBoxRestart.Text = MultiLang.Text("CCT.MangedRestart.RestartSettings", new object[0]);
            this.chkRestartGracefully.Text = MultiLang.Text("CCT.MangedRestart.RestartPreSelectedIntercomServerGracefully", new object[0]);
        }

        /// <summary>
        /// Keeps only online servers whose Number appears as ISNr in a license row at State 6 or
        /// 0x16. The passed onlineIntercomServers collection is filtered in place and then stored,
        /// and the ISNrs of what remains become the pending list.
        /// </summary>
        public XtraFormISRestart(ISRestart isRestart, DataSetLicenseAdmin dsLicenses, IOnlineIntercomServers onlineIntercomServers) : this(isRestart)
        {
            this.dsLicenses = dsLicenses;
            List<byte> listISNrRecentlyReplacedInCCT = this.dsLicenses.IntercomServers.Rows.Cast<DataSetLicenseAdmin.IntercomServersRow>().Where(row => ((row.State == 6) || (row.State == 0x16))).Select(row => row.ISNr).ToList();
            int index = 0;
            // RemoveAt(index--) followed by index++ keeps index on the same slot after a removal.
            // Example: servers 1, 2, 3 with only 2 in the rows. Index 0 removes 1 and stays at 0,
            // where 2 now sits and is kept; index 1 then removes 3, leaving just 2.
            while (index < onlineIntercomServers.Count)
            {
                if (!listISNrRecentlyReplacedInCCT.Any(t => onlineIntercomServers[index].ISNr.Number == t))
                {
                    onlineIntercomServers.RemoveAt(index--);
                }
                index++;
            }
            this.onlineOnlineIntercomServers = onlineIntercomServers;
            IList<IISNr> onlineServerNumbers = (from intercomServer in this.onlineOnlineIntercomServers select intercomServer.ISNr).ToList<IISNr>();
            this.listOfIntercomServer = new List<IISNr>(onlineServerNumbers);
        }

        /// <summary>
        /// Restarts the grid selection with restartOnClosingForm false; a null or empty selection
        /// does nothing.
        /// </summary>
        private void bttnRestart_Click(object sender, EventArgs e)
        {
            try
            {
                this.ShowErrorInfo = false;
                IList<IISNr> selectedIntercomServers = this.GetSelectedIntercomServers();
                if ((selectedIntercomServers != null) && (selectedIntercomServers.Count >= 1))
                {
                    // Text that is not a number, or that exceeds 65535, throws here. The catch
                    // logs it and no restart starts, and the pending list is untouched because
                    // removal comes later.
                    ushort waitTime = Convert.ToUInt16(this.txtWaitTime.Text);
                    if ((this.listOfIntercomServer != null) && (this.listOfIntercomServer.Count > 0))
                    {
                        // Drops the first entry matching each started server's Number from the
                        // pending list, so closing won't ask about it again. Example: pending 1,
                        // 2, 3 with 2 selected leaves 1, 3.
                        foreach (IISNr nr in selectedIntercomServers)
                        {
                            for (int i = 0; i < this.listOfIntercomServer.Count; i++)
                            {
                                if ((this.listOfIntercomServer[i] != null) && (this.listOfIntercomServer[i].Number == nr.Number))
                                {
                                    this.listOfIntercomServer.RemoveAt(i--);
                                    break;
                                }
                            }
                        }
                    }
                    if (this.isRestartMsgs != null)
                    {
                        this.isRestartMsgs.DoRegisterEvents();
                    }
                    this.RegisterOnEvents();
                    base.Working = true;
                    // The restart host is recorded on the base before Restart is called, and the
                    // same value is also passed as an argument.
                    base.CurrentRestartHost = RestartHost.RestartForm;
                    this.isRestart.Restart(selectedIntercomServers, this.chkIndividual.Checked, true, waitTime, RestartHost.RestartForm, this.chkRestartGracefully.Checked, false);
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in methode \"bttnRestart_Click\"!", exception);
            }
        }

        /// <summary>
        /// Off the UI thread, SafeInvokeHelper re-invokes this same method with the same argument.
        /// Handlers are unregistered here because each start registers them again; without that,
        /// handlers would stack up and run twice.
        /// </summary>
        private void isRestartMsgs_OnFinished(bool successful)
        {
            try
            {
                if (base.InvokeRequired)
                {
                    SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { successful });
                }
                else
                {
                    this.UnregisterOnEvents();
                    base.Working = false;
                    this.ShowErrorInfo = true;
                    if (successful)
                    {
                        this.SetProgress(100);
                        this.FocusToClose();
                    }
                    else
                    {
                        this.SetProgress(0);
                        this.FocusToRestart();
                    }
                    // Regardless of success, license rows at State 0x16 are moved to State 5,
                    // while rows at State 6 keep their state.
                    if (this.dsLicenses != null)
                    {
                        foreach (DataSetLicenseAdmin.IntercomServersRow row in this.dsLicenses.IntercomServers.Rows)
                        {
                            if (row.State == 0x16)
                            {
                                row.State = 5;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in methode \"isRestartMsgs_OnFinished\"!", exception);
            }
        }

        private void isRestartMsgs_OnRestartError(IISNr isNr, ISRestartError error)
        {
            if (base.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, error });
            }
            else
            {
                // The error text is looked up under "ISRestartError." followed by the enum
                // member's name.
                this.AddErrorInfo(isNr, MultiLang.Text("ISRestartError." + error.ToString(), new object[0]));
            }
        }

        /// <summary>
        /// Each += here is matched by a -= in UnregisterOnEvents. The removal works with fresh
        /// delegate instances because delegates compare equal by target and method.
        /// </summary>
        protected override void RegisterOnEvents()
        {
            base.RegisterOnEvents();
            this.isRestartMsgs.OnFinished += new FinishedEventHandler(this.isRestartMsgs_OnFinished);
            this.isRestartMsgs.OnRestartError += new RestartErrorEventHandler(this.isRestartMsgs_OnRestartError);
            this.isRestartMsgs.OnManagedRestartWaitForRestart += new ISWaitForRestartEventHandler(this.isRestartMsgs_OnManagedRestartWaitForRestart);
            this.isRestartMsgs.OnManagedRestartRestartAfterCertainTime += new ISWaitForRestartEventHandler(this.isRestartMsgs_OnManagedRestartRestartAfterCertainTime);
        }

        /// <summary>
        /// Unlike the wait handler, this one returns right after marshalling rather than using
        /// else; both reach SetState only on the UI thread, passing counter through unchanged.
        /// </summary>
        private void isRestartMsgs_OnManagedRestartRestartAfterCertainTime(IISNr isNr, ushort counter)
        {
            try
            {
                //// if not in UI thred then call this method again in the right thread
                if (this.InvokeRequired)
                {
                    SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, counter });
                    return;
                }
                //// yes we are in UI thred
                this.SetState(isNr, State.ManagedRestartRestartAfterCertainTime, counter);
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"isRestartMsgs_OnManagedRestartRestartAfterCertainTime\"!", exception);
            }
        }

        /// <summary>
        /// Shows a managed-restart wait as State.ManagedRestartConfigChanged together with its
        /// counter.
        /// </summary>
        private void isRestartMsgs_OnManagedRestartWaitForRestart(IISNr isNr, ushort counter)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, counter });
                }
                else
                {
                    this.SetState(isNr, State.ManagedRestartConfigChanged, counter);
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in methode \"isRestartMsgs_OnManagedRestartWaitForRestart\"!", exception);
            }
        }

        protected override void UnregisterOnEvents()
        {
            base.UnregisterOnEvents();
            this.isRestartMsgs.OnFinished -= new FinishedEventHandler(this.isRestartMsgs_OnFinished);
            this.isRestartMsgs.OnRestartError -= new RestartErrorEventHandler(this.isRestartMsgs_OnRestartError);
            this.isRestartMsgs.OnManagedRestartWaitForRestart -= new ISWaitForRestartEventHandler(this.isRestartMsgs_OnManagedRestartWaitForRestart);
            this.isRestartMsgs.OnManagedRestartRestartAfterCertainTime -= new ISWaitForRestartEventHandler(this.isRestartMsgs_OnManagedRestartRestartAfterCertainTime);
        }

        /// <summary>
        /// Marshals with a blocking Invoke through EnableControlsDelegate. The wait-time box and
        /// its label follow enable only while graceful restart is checked; otherwise they stay
        /// disabled even when the rest is enabled.
        /// </summary>
        protected override void EnableControls(bool enable)
        {
            if (base.InvokeRequired)
            {
                EnableControlsDelegate method = new EnableControlsDelegate(this.EnableControls);
                base.Invoke(method, new object[] { enable });
            }
            else
            {
                base.EnableControls(enable);
                this.bttnRestart.Enabled = enable;
                this.chkIndividual.Enabled = enable;
                if (!this.chkRestartGracefully.Checked)
                {
                    this.txtWaitTime.Enabled = false;
                    this.lblMaxWaitTimeInSec.Enabled = false;
                }
                else
                {
                    this.txtWaitTime.Enabled = enable;
                    this.lblMaxWaitTimeInSec.Enabled = enable;
                }
            }
        }

        /// <summary>
        /// A blocking Invoke moves to the UI thread first; this is used after a failed restart to
        /// put focus back on the Restart button.
        /// </summary>
        protected void FocusToRestart()
        {
            if (base.InvokeRequired)
            {
                SetFocusDelegate method = new SetFocusDelegate(this.FocusToRestart);
                base.Invoke(method, new object[0]);
            }
            else
            {
                this.bttnRestart.Focus();
            }
        }

        /// <summary>
        /// Preselects the pending servers in the grid, then resets the options: graceful off, wait
        /// time 0 and individual off.
        /// </summary>
        private void XtraFormISRestart_Load(object sender, EventArgs e)
        {
            this.txtWaitTime.Text = "0";
            if ((this.listOfIntercomServer != null) && (this.listOfIntercomServer.Count > 0))
            {
                base.SelectIsForRestart(this.listOfIntercomServer);
            }

            this.chkRestartGracefully.Checked = false;
            this.txtWaitTime.Text = "0";
            this.chkIndividual.Checked = false;
            this.CaptionText = MultiLang.Text("CCT.RestartLabelCaption", new object[0]);
        }
        /// <summary>
        /// Only the text box follows this checkbox; the label is updated only in EnableControls.
        /// </summary>
        private void chkRestartGracefully_CheckedChanged(object sender, EventArgs e)
        {
            this.txtWaitTime.Enabled = this.chkRestartGracefully.Checked;
        }

        /// <summary>
        /// With servers still pending, closing turns into a prompt. OK restarts them and Cancel
        /// keeps the form open, and in both cases this close is cancelled. The form therefore stays
        /// open until a later close finds the list empty.
        /// </summary>
        private void XtraFormISRestart_FormClosing(object sender, FormClosingEventArgs e)
        {
            if ((this.listOfIntercomServer != null) && (this.listOfIntercomServer.Count > 0))
            {
                DialogResult result = XtraMessageBox.Show(this.LookAndFeel, MultiLang.Text("SendWithoutRestart", new object[0]), MultiLang.Text("ExecuteRestart", new object[0]), MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);

                if ((this.listOfIntercomServer != null) && (this.listOfIntercomServer.Count > 0))
                {
                    // The pending servers are reselected in the grid whatever the answer was.
                    base.SelectIsForRestart(this.listOfIntercomServer);
                }

                switch (result)
                {
                    case DialogResult.OK:
                        ushort closingWaitTime;
                        // An unparseable wait time cancels the close and focuses the box without
                        // restarting. This keeps Convert.ToUInt16 in Restart from seeing the same
                        // bad text.
                        if (!ushort.TryParse(this.txtWaitTime.Text, out closingWaitTime))
                        {
                            this.txtWaitTime.Focus();
                            e.Cancel = true;
                            break;
                        }

                        if (this.isRestartMsgs != null)
                        {
                            this.isRestartMsgs.DoRegisterEvents();
                        }

                        // Restart copies this list before it is cleared below, so the restart
                        // still receives every pending server.
                        this.Restart(false, this.listOfIntercomServer);
                        if ((this.listOfIntercomServer != null) && (this.listOfIntercomServer.Count > 0))
                        {
                            this.listOfIntercomServer.Clear();
                        }

                        e.Cancel = true;
                        break;

                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                }
            }
            else
            {
                if ((this.listOfIntercomServer != null) && (this.listOfIntercomServer.Count > 0))
                {
                    this.listOfIntercomServer.Clear();
                }
            }
        }

        /// <summary>
        /// Restarts the given list, or the grid selection when the list is null, passing
        /// restartOnClosingForm as true. An empty list only clears Working.
        /// </summary>
        private void Restart(bool readISInfo, IList<IISNr> restartNeededIsList = null)
        {
            try
            {
                IList<IISNr> list = (restartNeededIsList != null) ? new List<IISNr>(restartNeededIsList) : new List<IISNr>(this.GetSelectedIntercomServers());
                if (list.Count < 1)
                {
                    base.Working = false;
                }
                else
                {
                    this.RegisterOnEvents();
                    this.SetProgress(0);
                    base.Working = true;
                    ushort waitTime = Convert.ToUInt16(this.txtWaitTime.Text);
                    this.isRestart.Restart(list, this.chkIndividual.Checked, readISInfo, waitTime, RestartHost.RestartForm, this.chkRestartGracefully.Checked, true);
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in methode \"Restart\"!", exception);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires the button, checkbox, Load and FormClosing handlers.
        /// txtWaitTime accepts at most four characters, so a digits-only wait time stays at or
        /// below 9999 and fits the ushort it is converted to.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(XtraFormISRestart));
            this.bttnRestart = new SimpleButton();
            this.chkIndividual = new CheckEdit();
            this.groupBoxRestart = new GroupBox();
            this.chkRestartGracefully = new CheckEdit();
            this.lblMaxWaitTimeInSec = new LabelControl();
            this.txtWaitTime = new TextEdit();
            ((ISupportInitialize)this.chkIndividual.Properties).BeginInit();
            this.groupBoxRestart.SuspendLayout();
            ((ISupportInitialize)this.chkRestartGracefully.Properties).BeginInit();
            ((ISupportInitialize)this.txtWaitTime.Properties).BeginInit();
            base.SuspendLayout();
            manager.ApplyResources(this.bttnRestart, "bttnRestart");
            this.bttnRestart.Appearance.Font = (System.Drawing.Font)manager.GetObject("bttnRestart.Appearance.Font");
            this.bttnRestart.Appearance.Options.UseFont = true;
            this.bttnRestart.Name = "bttnRestart";
            this.bttnRestart.Click += new EventHandler(this.bttnRestart_Click);
            manager.ApplyResources(this.chkIndividual, "chkIndividual");
            this.chkIndividual.Name = "chkIndividual";
            this.chkIndividual.Properties.Appearance.Options.UseTextOptions = true;
            this.chkIndividual.Properties.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.chkIndividual.Properties.AutoHeight = (bool)manager.GetObject("chkIndividual.Properties.AutoHeight");
            this.chkIndividual.Properties.Caption = manager.GetString("chkIndividual.Properties.Caption");
            manager.ApplyResources(this.groupBoxRestart, "groupBoxRestart");
            this.groupBoxRestart.Controls.Add(this.chkRestartGracefully);
            this.groupBoxRestart.Controls.Add(this.lblMaxWaitTimeInSec);
            this.groupBoxRestart.Controls.Add(this.chkIndividual);
            this.groupBoxRestart.Controls.Add(this.txtWaitTime);
            this.groupBoxRestart.Name = "groupBoxRestart";
            this.groupBoxRestart.TabStop = false;
            manager.ApplyResources(this.chkRestartGracefully, "chkRestartGracefully");
            this.chkRestartGracefully.Name = "chkRestartGracefully";
            this.chkRestartGracefully.Properties.Caption = manager.GetString("chkRestartGracefully.Properties.Caption");
            this.chkRestartGracefully.CheckedChanged += new EventHandler(this.chkRestartGracefully_CheckedChanged);
            manager.ApplyResources(this.lblMaxWaitTimeInSec, "lblMaxWaitTimeInSec");
            this.lblMaxWaitTimeInSec.Name = "lblMaxWaitTimeInSec";
            manager.ApplyResources(this.txtWaitTime, "txtWaitTime");
            this.txtWaitTime.Name = "txtWaitTime";
            this.txtWaitTime.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.txtWaitTime.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.txtWaitTime.Properties.MaxLength = 4;
            manager.ApplyResources(this, "$this");
            base.Controls.Add(this.groupBoxRestart);
            base.Controls.Add(this.bttnRestart);
            base.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            base.LookAndFeel.UseDefaultLookAndFeel = false;
            base.Name = "XtraFormISRestart";
            base.FormClosing += new FormClosingEventHandler(this.XtraFormISRestart_FormClosing);
            base.Load += new EventHandler(this.XtraFormISRestart_Load);
            base.Controls.SetChildIndex(this.bttnRestart, 0);
            base.Controls.SetChildIndex(this.groupBoxRestart, 0);
            ((ISupportInitialize)this.chkIndividual.Properties).EndInit();
            this.groupBoxRestart.ResumeLayout(false);
            this.groupBoxRestart.PerformLayout();
            ((ISupportInitialize)this.chkRestartGracefully.Properties).EndInit();
            ((ISupportInitialize)this.txtWaitTime.Properties).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Lets EnableControls re-invoke itself on the UI thread.
        /// </summary>
        private delegate void EnableControlsDelegate(bool enable);
    }
}
