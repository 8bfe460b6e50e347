/*
 * Handles the message-layer events of the license administration dialog and the helper methods
 * those events drive. GetCCTDataAsync and UpdateProductDefinitionsAsync put the real work on
 * actionQueue. That work attaches the event handlers, resets the progress bar and starts the
 * request on isLicenseAdmin. Progress, info, password and license-data events then update
 * dsLicenses and the server states. The Finished handler detaches the handlers, refreshes the
 * tree, disconnects, marks the queued action finished and, on success, offers to restart servers
 * left Blocked. Restart events follow the same register, run, finish and disconnect pattern. The
 * remaining methods set up grid formatting and filters, expand rows, and save or load grid layouts
 * and XML configuration from the local application-data folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Lanbevel.Common;
using Lanbevel.Common.Defines;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils;
using Lanbevel.Utils.Misc;
using DevExpress.Utils;
using log4net;

namespace Lanbevel.Communication.CommunicationCCT
{
    public partial class XtraFormLicenseAdmin : DevExpress.XtraEditors.XtraForm, ITextTranslation
    {
        #region Events and Event-Handlers
        /// <summary>
        /// Eventhandler for Event "ISFailPassword".
        /// </summary>
        private void licenseAdminMsgs_OnISFailPassword(IISNr isNr, PasswordError error) 
        {
            // Each event handler here can be raised off the form's thread, so it hands itself (via
            // MethodBase.GetCurrentMethod) and its own arguments to Invoke to run again on the
            // form's thread.
            if (this.InvokeRequired)
            {
                (this as Control).Invoke(MethodBase.GetCurrentMethod(), isNr, error);
                // Returning here keeps the body from also running on the calling thread, so it
                // runs exactly once.
                return;
            }

            // Remove this intercom server entry in list  "intercomServerPasswords" to be sure,
            // that the intercom server will answer with an error message and not listen any longer.
            if (isNr != null && intercomServerPasswords.ContainsKey(isNr.Number))
                intercomServerPasswords.Remove(isNr.Number);

            // A null server number cannot be looked up, so it skips the password-specific states
            // and goes straight to Error.
            if (isNr != null)
            {
                // NoPwSpecified maps to Locked and WrongPassword maps to BadPassword, and both
                // record the state text in errorInfo for display. Any other error only sets Error
                // and adds no errorInfo entry.
                if (error == PasswordError.NoPwSpecified)
                {
                    SetState(isNr, State.Locked);
                    errorInfo.Add(isNr, StateText(State.Locked));
                }
                else if (error == PasswordError.WrongPassword)
                {
                    SetState(isNr, State.BadPassword);
                    errorInfo.Add(isNr, StateText(State.BadPassword));
                }
                else
                {
                    SetState(isNr, State.Error);
                }
            }
            else
            {
                // Reached only when isNr is null; SetState is still called with that null number.
                SetState(isNr, State.Error);
            }
        }

        /// <summary>
        /// Eventhandler for Event "CommunicationError".
        /// </summary>
        private CommunicationErrorResponse licenseAdminMsgs_OnCommunicationError(IISNr isNr)
        {
            // Unlike the void handlers, this one must return a value, so the result of Invoke is
            // cast back and returned to the raiser of the event.
            if (this.InvokeRequired)
            {
                return (CommunicationErrorResponse) (this as Control).Invoke(MethodBase.GetCurrentMethod(), isNr);
            }

            // The response to a communication error is whatever Reconnect returns for this server,
            // cast to CommunicationErrorResponse.
            return (CommunicationErrorResponse)isLicenseAdmin.Connect.Reconnect(isNr);
        }
        #region LicenseAdmin Messages

        /// <summary>
        /// Eventhandler for Event "Progress".
        /// </summary>
        private void licenseAdminMsgs_OnProgress(byte value)
        {
            // Marshals the byte progress value to the form's thread before it reaches SetProgress.
            if (this.InvokeRequired)
            {
                (this as Control).Invoke(MethodBase.GetCurrentMethod(), value);
                return;
            }

            SetProgress(value);
        }

        /// <summary>
        /// Eventhandler for Event "LicenseISInfo".
        /// </summary>
        private void licenseAdminMsgs_OnLicenseISInfo(IISNr isNr, string name, string serialNr, byte centralFlags, 
                                                      IntercomServerTypes type, IDownloadDataCards cards, IVersionInfo version)
        {
            // Uses if/else instead of an early return, with the same effect: the info is applied
            // only on the form's thread.
            if (this.InvokeRequired)
            {
                (this as Control).Invoke(MethodBase.GetCurrentMethod(), isNr, name, serialNr, centralFlags, type, cards, version);
            }
            else
            {
                // Server name, serial number, central flags, type, cards and version are all
                // passed through unchanged to SetInfo.
                SetInfo(isNr, name, serialNr, centralFlags, type, cards, version);
            }
        }

        /// <summary>
        /// Eventhandler for Event "LicenseData".
        /// </summary>
        private void licenseAdminMsgs_OnLicenseData(IISNr isNr, Communication.Common.DataTypes.ILicenseInfos data)
        {
            // The cross-thread Invoke is wrapped so an exception thrown while handling the data on
            // the form's thread is logged here instead of propagating back to the raiser.
            if (this.InvokeRequired)
            {
                try
                {
                    (this as Control).Invoke(MethodBase.GetCurrentMethod(), isNr, data);
                }
                catch (Exception ex)
                {
                    Logger.Error("Exception in licenseAdminMsgs_OnLicenseData.", ex);
                }
                return;
            }

            // Null data is ignored entirely, so the existing live entries for the server stay in
            // place.
            if (data == null)
            {
                return;
            }

            // Live entries for this server are removed before the new ones are added, so the
            // detail table holds only the latest data. Empty data therefore clears the server's
            // live entries and adds nothing.
            try
            {
                // Remove all live entries in list of licenses of the current set of data for given intercom server
                dsLicenses.ISLicDetails.RemoveLiveEntriesForIS(isNr, rowLicenseInfos, syncTasks);

                // Add new entries to the list of licenses.
                byte generationValue = 0;
                // Each received license is written into ISLicDetails and then counted for the
                // server. The generation value returned by UpdateLicenseCount is not used here.
                foreach (ILicenseInfo info in data)
                {
                    dsLicenses.ISLicDetails.Update(this, info, rowLicenseInfos, syncTasks);
                    if (!UpdateLicenseCount(isNr.Number, true, out generationValue))
                    {
                        // On a failed count update the loop stops, so the licenses after the
                        // failing one are not written.
                        Logger.Error("XtraFormLicenseAdmin.licenseAdminMsgs_OnLicenseData: Error on updating license counter for intercom server " + isNr.Number);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from removing or updating entries is logged and the handler ends
                // quietly.
                Logger.Error("Exception in method \"XtraFormLicenseAdmin.licenseAdminMsgs_OnLicenseData\": " + ex);
            }
        }

        /// <summary>
        /// Eventhandler for Event "Finished".
        /// </summary>
        private void licenseAdminMsgs_OnFinished(bool successful)
        {
            if (this.InvokeRequired)
            {
                (this as Control).Invoke(MethodBase.GetCurrentMethod(), successful);
                return;
            }

            // Handlers are detached first so the cleanup below runs without further license events
            // arriving.
            UnregisterOnEvents();
            // The marquee indicator is pushed behind the other controls and the flag is cleared,
            // so a second Finished does not repeat this.
            if (IsProgressMarqueeDisplayed)
            {
                progressMarquee.SendToBack();
                IsProgressMarqueeDisplayed = false;
            }
            // The progress bar ends at 100 on success and is reset to 0 on failure.
            SetProgress(successful == true ? (byte) 100 : (byte) 0);

            // Update tree list data
            if (this.DialogState == DialogStates.GetData)
            {
                try
                {
                    // BeginUpdate and EndUpdate batch the rebuild and expansion so the tree
                    // redraws once.
                    treeISList.BeginUpdate();

                    dsLicenses.ISTreeData.UpdateEntries(this);

                    // Expand the first top level element
                    DevExpress.XtraTreeList.Nodes.TreeListNode treeNode = treeISList.Nodes[0];
                    // Only the first top-level node is expanded; the other nodes keep their
                    // current expansion.
                    if (treeNode != null)
                    {
                        treeNode.Expanded = true;
                    }

                    treeISList.EndUpdate();
                }
                catch (Exception ex)
                {
                    Logger.Error("Exception in licenseAdminMsgs_OnFinished.", ex);
                }
            }

            // Whatever the outcome, the dialog returns to Normal and error info display is
            // re-enabled.
            this.DialogState = DialogStates.Normal;
            this.ShowErrorInfo = true;
            // The connection is closed before actionQueue.SetFinished, so the queued action is
            // reported finished only after disconnecting.
            isLicenseAdmin.Connect.Disconnect();
            actionQueue.SetFinished();
            HandleSyncButtons();
            // The detail filters are rebuilt for the newly focused tree node before
            // SelectInitialIS may change the focus.
            UpdateDetailFilter();
            SelectInitialIS();
            // The restart prompt is offered only after a successful run; it restarts nothing
            // unless servers are in the Blocked state.
            if (successful)
            {
                AskRestartAffectedISs();
            }
            // Expands the first row of the server list grid.
            ExpandSingleRow(0);
        }
        #endregion

        #region IS-Restart

        /// <summary>
        /// Eventhandler for Event "RestartError".
        /// </summary>
        private void isRestartMsgs_OnRestartError(IISNr isNr, ISRestartError error)
        {
            // Restart errors are marshalled like the other events.
            if (this.InvokeRequired)
            {
                (this as Control).Invoke(MethodBase.GetCurrentMethod(), isNr, error);
                return;
            }

            // The translation key is "ISRestartError." followed by the enum member name; for a
            // member named Timeout the key would be "ISRestartError.Timeout".
            string errorText = MultiLang.Text("ISRestartError." + error.ToString());

            // The error is only recorded for display; the server's state is not changed here.
            errorInfo.Add(isNr, errorText);
        }

        /// <summary>
        /// Eventhandler for Event "ISFinished".
        /// </summary>
        private void isRestartMsgs_OnISFinished(IISNr isNr, byte percentFinished, bool restartNeeded, bool progressValue, 
            ushort safeMode, bool restartNeededValidatedByManagedRestart, ManagedRestartConfigState configState, 
            bool isManualRestart, byte connectedISType)
        {
            // The try also covers the Invoke call, so exceptions raised on the form's thread are
            // logged here too.
            try
            {
                if (this.InvokeRequired)
                {
                    (this as Control).Invoke(MethodBase.GetCurrentMethod(), isNr, percentFinished, restartNeeded,
                                            progressValue, safeMode, restartNeededValidatedByManagedRestart,
                                            configState, isManualRestart, connectedISType);
                    return;
                }

                // percentFinished reaches the progress bar only when progressValue is set. The
                // restart-related parameters are accepted but not used in this handler.
                if (progressValue)
                {
                    SetProgress(percentFinished);
                }

                // Servers in a failure or in-progress state (Error, Restarting, NoAnswer, Locked,
                // BadPassword) keep that state. Every other server is restored to the state it had
                // before the restart via SetOldState.
                switch (dsLicenses.IntercomServers.GetState(isNr))
                {
                    case State.Error:
                    case State.Restarting:
                    case State.NoAnswer:
                    case State.Locked:
                    case State.BadPassword:
                        break;
                    default:
                        SetOldState(isNr);
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in methode \"isRestartMsgs_OnISFinished\"!", ex);
            }
        }

        /// <summary>
        /// Eventhandler for Event "Finished".
        /// </summary>
        private void isRestartMsgs_OnFinished(bool successful)
        {
            if (this.InvokeRequired)
            {
                (this as Control).Invoke(MethodBase.GetCurrentMethod(), successful);
                return;
            }

            // Restart handlers are detached before the dialog state is reset.
            UnregisterOnRestartEvents();
            if (successful)
            {
                SetProgress(100);
            }
            else
            {
                SetProgress(0);
            }
            // Closes the connection used for the restart, then returns the dialog to Normal and
            // re-enables error display.
            isLicenseAdmin.Connect.Disconnect();
            this.DialogState = DialogStates.Normal;
            this.ShowErrorInfo = true;
            HandleSyncButtons();

            // One-shot request: if set before the restart, license data for the current servers is
            // fetched again. The flag is cleared after that fetch is started.
            if (getLicenseDataAfterNextRestart)
            {
                DoGetLicenseDataForCurrentServers();
                getLicenseDataAfterNextRestart = false;
            }
        }
        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// Ask to restart Intercom servers which require a restart after updating ProdDefs in TAK.
        /// </summary>
        private void AskRestartAffectedISs()
        {
            // Only servers whose state is Blocked are offered for restart; with none, nothing is
            // registered and no dialog opens.
            try
            {
                IList<IISNr> restartList = null;
                restartList = GetIntercomServers(State.Blocked);
                
                if ((restartList == null) || (restartList.Count == 0))
                    return;

                // Restart handlers are attached, progress is reset and the dialog state becomes
                // Restarting before the modal restart dialog opens.
                RegisterOnRestartEvents();
                SetProgress(0);
                this.DialogState = DialogStates.Restarting;

                // Get a list of online intercom servers.
                var onlineISs = licenseAdminMsgs.GetOnlineISs();

                // The restart dialog receives the restart details cast to ISRestart, the shared
                // dataset, and the online server list fetched just before.
                XtraFormISRestart dlg = new XtraFormISRestart((ISRestart)isLicenseAdmin.ISRestatDetails, this.dsLicenses, onlineISs);
                // ShowDialog is modal, so SetSisMasterState runs only after the restart dialog is
                // closed.
                dlg.ShowDialog();             
                SetSisMasterState();
            }
            catch (Exception ex)
            {
                Logger.Error("LicenseAdmin dialog, AskRestartAffectedISs.", ex);
            }
        }

        /// <summary>
        /// Show error information on tool level
        /// </summary>
        /// <param name="error">error code</param>
        private void ShowToolErrorInfo(LicenseAdminError error, string specialText)
        {
            // Without an explicit control, the hint is anchored to the btnSyncBoth button.
            ShowToolErrorInfo(error, specialText, btnSyncBoth);
        }

        /// <summary>
        /// Show error information for a specified control.
        /// </summary>
        private void ShowToolErrorInfo(LicenseAdminError error, string specialText, Control ctrl)
        {
            // Any visible hint is hidden first, so only one error hint is shown at a time.
            toolTipController.HideHint();
            ToolTipControllerShowEventArgs args = new ToolTipControllerShowEventArgs();
            // The title is chosen by error: FillTree uses the license-admin title, UpdateProdDefs
            // its own title, and every other error falls back to the sync title.
            switch (error)
            {
                case LicenseAdminError.FillTree:
                    args.Title = MultiLang.Text("LICADM.LicenseAdmin");
                    break;

                case LicenseAdminError.UpdateProdDefs:
                    args.Title = MultiLang.Text("LICADM.UpdateProdDefs");
                    break;

                default:
                    args.Title = MultiLang.Text("LICADM.Sync");
                    break;
            }
            // A non-empty specialText is itself used as the translation key. Otherwise the key is
            // "LicenseAdminError." plus the enum name, e.g. "LicenseAdminError.FillTree".
            args.ToolTip = (!string.IsNullOrEmpty(specialText)) ? MultiLang.Text(specialText) : MultiLang.Text("LicenseAdminError." + error.ToString());
            args.IconType = ToolTipIconType.Hand;
            args.ToolTipLocation = ToolTipLocation.BottomRight;
            toolTipController.ShowHint(args, ctrl);
        }

        /// <summary>
        /// Selects the initial intercom server.
        /// </summary>
        private void SelectInitialIS()
        {
            try
            {
                // Forces the tree to build its nodes from the data source, so the lookup by key
                // below can find them.
                treeISList.ForceInitialize();
            
                // Runs until the initial selection has succeeded once; an initial server number of
                // 0 disables it.
                if (!initialISSelectionDone && (initialISNr.Number != 0))
                {
                    int isEntryID = dsLicenses.ISTreeData.FindISEntry(this.InitialISNr);
                    DevExpress.XtraTreeList.Nodes.TreeListNode node = treeISList.FindNodeByKeyID(isEntryID);
                    if (node != null)
                    {
                        // The done flag is set only when the node was found, so later calls keep
                        // trying until the server appears in the tree.
                        initialISSelectionDone = true;

                        treeISList.BeginUpdate();
                        
                        node.Expanded = true;
                        node.Selected = true;
                        treeISList.SetFocusedNode(node);
                        treeISList.InvalidateNode(node);

                        treeISList.EndUpdate();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("LicenseAdmin dialog, SelectInitialIS.", ex);
            }
        }

        /// <summary>
        /// Set data source to islicDetails_GridCont
        /// </summary>
        /// <param name="gridControl">gridControl to which the datatable is bound to</param>
        /// <param name="dataTable">DataTable to which the GridControl is bound to.</param>
        private void SetGridDataSource(DevExpress.XtraGrid.GridControl gridControl, DataTable dataTable)
        {
            // Binding is done by assigning the DataTable directly as the grid's data source.
            gridControl.DataSource = dataTable;
        }

        /// <summary>
        /// Gets the ISPassword for the given intercomServer.
        /// </summary>
        private string GetISPassword(IISNr isNr)
        {
            // Returns null when no password is stored for the server, which includes servers
            // removed after a password failure.
            string password = null;
            intercomServerPasswords.TryGetValue(isNr.Number, out password);
            return password;
        }

        /// <summary>
        /// The dialog state switches to GetData immediately, while the fetch itself waits in
        /// actionQueue until earlier actions have finished.
        /// </summary>
        private void GetCCTDataAsync()
        {
            this.DialogState = DialogStates.GetData;
            actionQueue.Enqueue(GetCCTData);
        }

        private void GetCCTData()
        {
            // Handlers are attached before the request starts, so events raised by it find them.
            RegisterOnEvents();
            SetProgress(0);

            this.DialogState = DialogStates.GetData;
            // The fetch result arrives through the registered events, ending in
            // licenseAdminMsgs_OnFinished.
            isLicenseAdmin.GetCCTData(_storage);
        }

        /// <summary>
        /// Same queueing pattern as GetCCTDataAsync, but for updating the product definitions.
        /// </summary>
        private void UpdateProductDefinitionsAsync()
        {
            this.DialogState = DialogStates.GetData;
            actionQueue.Enqueue(UpdateProductDefinitions);
        }

        private void UpdateProductDefinitions()
        {
            // Uses the same event registration and progress reset as the data fetch, so its
            // completion also ends in licenseAdminMsgs_OnFinished.
            RegisterOnEvents();
            SetProgress(0);

            this.DialogState = DialogStates.GetData;
            isLicenseAdmin.UpdateProductDefinitions();
        }

        /// <summary>
        /// Restart the Intercom servers which require a restart.
        /// </summary>
        private void Restart()
        {
            // Blocked servers take priority. Only when none are Blocked are the servers selected
            // by the user restarted instead.
            IList<IISNr> restartList = null;
            restartList = GetIntercomServers(State.Blocked);

            if ((restartList == null) || (restartList.Count == 0))
                restartList = GetSelectedIntercomServers();

            // With no Blocked and no selected servers, nothing is started and no handlers are
            // attached.
            if (restartList.Count == 0)
                return;

            RegisterOnRestartEvents();
            SetProgress(0);
            this.DialogState = DialogStates.Restarting;

            // The restart runs asynchronously through isRestartMsgs; its progress and completion
            // come back through the isRestartMsgs handlers above.
            isRestartMsgs.Execute(restartList, false);
        }

        /// <summary>
        /// A null online list leaves the server table untouched.
        /// </summary>
        private void UpdateISs(IOnlineIntercomServers onlineISs)
        {
            if (onlineISs == null)
            {
                return;
            }

            IISNr rtIS;

            // detect all online ISs, but not yet in the list:
            foreach (IOnlineIntercomServer isNrInfo in onlineISs)
            {
                // First pass over the online servers. A server already in the table that was
                // NoAnswer becomes NoKeyCached, and an unknown server is added as NotDefined.
                // Example: online {1, 3}, table {1 (NoAnswer), 2} gives 1 → NoKeyCached and 3
                // added.
                if (isNrInfo.IsOnline)
                {
                    bool serverAlreadyKnown = false;

                    foreach (DataSetLicenseAdmin.IntercomServersRow row in dsLicenses.IntercomServers)
                    {
                        if (row.ISNr == isNrInfo.ISNr.Number)
                        {
                            if (row.State == (int) State.NoAnswer)
                            {
                                dsLicenses.IntercomServers.SetState(isNrInfo.ISNr, State.NoKeyCached, StateText(State.NoKeyCached));
                            }
                            serverAlreadyKnown = true;
                            // Server numbers are matched on the first table row only; any later
                            // row with the same number is not checked.
                            break;
                        }
                    }

                    if (!serverAlreadyKnown)
                    {
                        // New servers start as NotDefined, with 0 and null for the remaining Add
                        // arguments.
                        dsLicenses.IntercomServers.Add(isNrInfo.ISNr, State.NotDefined, StateText(State.NotDefined), 0, null);
                    }
                }
            }

            // set all ISs to NoAnswer that are not online any more, but in list 
            rtIS = new ISNr();
            // Second pass over the table: one ISNr instance is reused by changing its Number per
            // row. Any row the online list does not report as online becomes NoAnswer; in the
            // example above, server 2.
            foreach (DataSetLicenseAdmin.IntercomServersRow row in dsLicenses.IntercomServers)
            {
                rtIS.Number = row.ISNr;
                IOnlineIntercomServer info = onlineISs.GetAt(rtIS);
                if (!((info != null) && info.IsOnline))
                {
                    dsLicenses.IntercomServers.SetState(rtIS, State.NoAnswer, StateText(State.NoAnswer));
                }
            }
            // The tree data is rebuilt from the updated server table once both passes are done.
            dsLicenses.ISTreeData.UpdateEntries(this);
        }

        /// <summary>
        /// Define style conditions for gridcontrols
        /// </summary>
        private void StyleConditions()
        {
            // Create conditional, row based formatting rules for ...
            // ... generation of products        
            DevExpress.XtraGrid.StyleFormatCondition conditionGenOrange = new DevExpress.XtraGrid.StyleFormatCondition(
                DevExpress.XtraGrid.FormatConditionEnum.Equal,
                this.colISDetailGeneration, null, 12);
            // Generation values 12 and 13 colour only the generation cell orange, and 14 and
            // cnMAXGen colour it orange-red. The same four rules are repeated for the license-pool
            // grid below.
            conditionGenOrange.Appearance.BackColor = Color.Orange;
            conditionGenOrange.ApplyToRow = false;
            this.gridViewISDetail.FormatConditions.Add(conditionGenOrange);

            DevExpress.XtraGrid.StyleFormatCondition conditionGenDarkOrange = new DevExpress.XtraGrid.StyleFormatCondition(
                DevExpress.XtraGrid.FormatConditionEnum.Equal,
                this.colISDetailGeneration, null, 13);
            conditionGenDarkOrange.Appearance.BackColor = Color.Orange;
            conditionGenDarkOrange.ApplyToRow = false;
            this.gridViewISDetail.FormatConditions.Add(conditionGenDarkOrange);

            DevExpress.XtraGrid.StyleFormatCondition conditionGenRed = new DevExpress.XtraGrid.StyleFormatCondition(
                DevExpress.XtraGrid.FormatConditionEnum.Equal,
                this.colISDetailGeneration, null, 14);
            conditionGenRed.Appearance.BackColor = Color.OrangeRed;
            conditionGenRed.ApplyToRow = false;
            this.gridViewISDetail.FormatConditions.Add(conditionGenRed);

            DevExpress.XtraGrid.StyleFormatCondition conditionGenHighRed = new DevExpress.XtraGrid.StyleFormatCondition(
                DevExpress.XtraGrid.FormatConditionEnum.Equal,
                this.colISDetailGeneration, null, cnMAXGen);
            conditionGenHighRed.Appearance.BackColor = Color.OrangeRed;
            conditionGenHighRed.ApplyToRow = false;
            this.gridViewISDetail.FormatConditions.Add(conditionGenHighRed);


            // ... license status
            DevExpress.XtraGrid.StyleFormatCondition conditionActiveState0 = new DevExpress.XtraGrid.StyleFormatCondition(
                DevExpress.XtraGrid.FormatConditionEnum.Equal,
                this.colISDetailActiveState, null, 6);
            // Rows whose ActiveState equals 6 are drawn entirely in grey text.
            conditionActiveState0.Appearance.ForeColor = Color.Gray;
            conditionActiveState0.ApplyToRow = true;
            this.gridViewISDetail.FormatConditions.Add(conditionActiveState0);


            // ... license error status
            DevExpress.XtraGrid.StyleFormatCondition conditionError1 = new DevExpress.XtraGrid.StyleFormatCondition(
                DevExpress.XtraGrid.FormatConditionEnum.Equal,
                this.colISDetailError, null, true);
            // A row whose Error column is true gets a red background across the whole row.
            conditionError1.Appearance.BackColor = Color.Red;
            conditionError1.ApplyToRow = true;
            this.gridViewISDetail.FormatConditions.Add(conditionError1);


            // Create conditional, row based formatting rules for ...
            // ... ISList: unknown serial number
            string serNumUnknown = LicenseKeyConstants.SerialNumberAndChecksum("00000000", "001");

            DevExpress.XtraGrid.StyleFormatCondition conditionISLCountRed = new DevExpress.XtraGrid.StyleFormatCondition(
                DevExpress.XtraGrid.FormatConditionEnum.Equal,
                this.colISListSerial, null, serNumUnknown);
            // Server rows whose serial column equals the value SerialNumberAndChecksum returns for
            // these fixed arguments are painted red across the row.
            conditionISLCountRed.Appearance.BackColor = Color.Red;
            conditionISLCountRed.ApplyToRow = true;
            this.gridViewISList.FormatConditions.Add(conditionISLCountRed);

            string serNumUnknown2 = LicenseKeyConstants.ISTypeSerialNumberAndChecksum(IntercomServerTypes.SystemMasterIndoorStation, "00000000", "001");

            DevExpress.XtraGrid.StyleFormatCondition conditionISLCountOrange = new DevExpress.XtraGrid.StyleFormatCondition(
                DevExpress.XtraGrid.FormatConditionEnum.Equal,
                this.colListTypeAndSerial, null, serNumUnknown2);
            // Rows whose combined type-and-serial column equals the SystemMasterIndoorStation
            // value built the same way are painted orange.
            conditionISLCountOrange.Appearance.BackColor = Color.Orange;
            conditionISLCountOrange.ApplyToRow = true;
            this.gridViewISList.FormatConditions.Add(conditionISLCountOrange);

            // ... License pool: generation
            DevExpress.XtraGrid.StyleFormatCondition conditionLPGenOrange = new DevExpress.XtraGrid.StyleFormatCondition(
                DevExpress.XtraGrid.FormatConditionEnum.Equal,
                this.colGeneration, null, 12);
            // License-pool generation rules mirror the detail-grid rules, applied to the
            // colGeneration column of gridViewLicences.
            conditionLPGenOrange.Appearance.BackColor = Color.Orange;
            conditionLPGenOrange.ApplyToRow = false;
            this.gridViewLicences.FormatConditions.Add(conditionLPGenOrange);

            DevExpress.XtraGrid.StyleFormatCondition conditionLPGenDarkOrange = new DevExpress.XtraGrid.StyleFormatCondition(
                DevExpress.XtraGrid.FormatConditionEnum.Equal,
                this.colGeneration, null, 13);
            conditionLPGenDarkOrange.Appearance.BackColor = Color.Orange;
            conditionLPGenDarkOrange.ApplyToRow = false;
            this.gridViewLicences.FormatConditions.Add(conditionLPGenDarkOrange);

            DevExpress.XtraGrid.StyleFormatCondition conditionLPGenRed = new DevExpress.XtraGrid.StyleFormatCondition(
                DevExpress.XtraGrid.FormatConditionEnum.Equal,
                this.colGeneration, null, 14);
            conditionLPGenRed.Appearance.BackColor = Color.OrangeRed;
            conditionLPGenRed.ApplyToRow = false;
            this.gridViewLicences.FormatConditions.Add(conditionLPGenRed);

            DevExpress.XtraGrid.StyleFormatCondition conditionLPGenHighRed = new DevExpress.XtraGrid.StyleFormatCondition(
                DevExpress.XtraGrid.FormatConditionEnum.Equal,
                this.colGeneration, null, cnMAXGen);
            conditionLPGenHighRed.Appearance.BackColor = Color.OrangeRed;
            conditionLPGenHighRed.ApplyToRow = false;
            this.gridViewLicences.FormatConditions.Add(conditionLPGenHighRed);
        }

        private void SaveLayout()
        {
            try
            {
                // Each of the three grid views writes its layout to its own XML file in the local
                // application-data folder. An exception in one write skips the remaining ones and
                // is only logged.
                string layoutFile = Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, this.layoutFileLicensePool);
                this.gridViewLicences.SaveLayoutToXml(layoutFile);

                layoutFile = Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, this.layoutFileCards);
                this.gridViewISCards.SaveLayoutToXml(layoutFile);

                layoutFile = Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, this.layoutFileDetails);
                this.gridViewISDetail.SaveLayoutToXml(layoutFile);
            }
            catch (Exception ex)
            {
                Logger.Error("LicenseAdmin dialog, save GUI-Layout failed.", ex);
            }
        }

        private void RestoreLayout()
        {
            try
            {
                string layoutFile = Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, this.layoutFileLicensePool);
                // Each layout is restored only when its file exists, so a first run keeps the
                // designer layout.
                if (File.Exists(layoutFile))
                {
                    this.gridViewLicences.RestoreLayoutFromXml(layoutFile);
                }

                layoutFile = Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, this.layoutFileCards);
                if (File.Exists(layoutFile))
                {
                    this.gridViewISCards.RestoreLayoutFromXml(layoutFile);
                }

                layoutFile = Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, this.layoutFileDetails);
                if (File.Exists(layoutFile))
                {
                    this.gridViewISDetail.RestoreLayoutFromXml(layoutFile);
                }

                // If the restored detail filter already filters on ActiveState, the
                // inactive-filter check box is turned on to match it.
                if (this.gridViewISDetail.ActiveFilterString.Contains("[ActiveState]"))
                {
                    this.chkInactiveFilter.Checked = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("LicenseAdmin dialog, load GUI-Layout failed.", ex);
            }
        }

        private void SaveConfiguration()
        {
            try
            {
                // The last opened license-pool file name is stored in AppConfig before AppConfig
                // is written, so the saved file includes it.
                dsLicenses.AppConfig.SetValue("licAdmin_licensePool_lastOpenFile", LicPoolFileName);

                string prodDefXmlFile = Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, this.productDefinitionFile);
                // Product definitions are written as XML without the schema.
                dsLicenses.ProductDefs.WriteXml(prodDefXmlFile, XmlWriteMode.IgnoreSchema, false);

                // Save app config
                string appConfigFile = Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, this.applicationConfig);
                dsLicenses.AppConfig.WriteXml(appConfigFile, XmlWriteMode.IgnoreSchema, false);
            }
            catch (Exception ex)
            {
                Logger.Error("LicenseAdmin dialog, save configuration failed.", ex);
            }
        }

        /// <summary>
        /// Restore the product definitions and the application configuration from their XML files.
        /// </summary>
        private void RestoreConfiguration()
        {
            try
            {
                string prodDefXmlFile = Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, this.productDefinitionFile);

                // Restore product definitions if exists
                if (File.Exists(prodDefXmlFile))
                {
                    // Product definitions are read first; if reading throws, the pre-fill and the
                    // AppConfig read below are skipped.
                    dsLicenses.ProductDefs.ReadXml(prodDefXmlFile);
                }
                
                // Pre-feed dsLicenses.ProductDefs when file not exists or the table is still empty.
                if (dsLicenses.ProductDefs.Rows.Count == 0)
                {
                    // Covers both a missing file and a file that yields no rows: the table is
                    // pre-filled with default products.
                    dsLicenses.ProductDefs.PreInitProducts();                    
                }

                // Restore app config
                string appConfigFile = Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, this.applicationConfig);
                if (File.Exists(appConfigFile))
                {
                    // Application configuration is loaded only when its file exists; otherwise
                    // AppConfig keeps its current contents.
                    dsLicenses.AppConfig.ReadXml(appConfigFile);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("LicenseAdmin dialog, load configuration failed.", ex);
            }
        }

        /// <summary>
        /// Change the filter criteria for the detail table according to the selected intercom server and card
        /// </summary>
        /// <returns>true = new filter setting is equal to an already set.</returns>
        private bool UpdateDetailFilter()
        {
            bool sameSlot = false;
 
            try
            {
                // With the check box unchecked, three ActiveState values are excluded:
                // "[ActiveState] <> a AND [ActiveState] <> b AND [ActiveState] <> c ". Checked
                // leaves an empty filter, which shows every state.
                string inactiveFilter = "";
                if (!chkInactiveFilter.Checked)
                {
                    inactiveFilter = "[ActiveState] <> " + ((int)ActiveStatesForGrid.InvalidHardwareDevice).ToString()
                        + " AND [ActiveState] <> " + ((int)ActiveStatesForGrid.UndefinedHardwareDevice).ToString()
                        + " AND [ActiveState] <> " + ((int)ActiveStatesForGrid.InvalidCCTversion).ToString() + " ";
                }
            
                // Defaults the server list to ISNr '0' so that, without a usable focused node, the
                // list is filtered on server 0.
                colISListISNr.FilterInfo = new DevExpress.XtraGrid.Columns.ColumnFilterInfo("[ISNr] = '0'");
                if (treeISList.FocusedNode != null)
                {
                    DataRowView focusedRow = treeISList.GetDataRecordByNode(treeISList.FocusedNode) as DataRowView;
                    if (focusedRow != null)
                    {
                        DataSetLicenseAdmin.ISTreeDataRow row = focusedRow.Row as DataSetLicenseAdmin.ISTreeDataRow;
                        if (row != null)
                        {
                            if (!row.IsISNrNull())
                            {
                                // Example: a focused tree row with ISNr 5 and Slot 2 filters the
                                // list to "[ISNr] = '5'" and the cards to "[ISNr] = '5' AND [Slot]
                                // = '2'", and the method returns true.
                                colISListISNr.FilterInfo = new DevExpress.XtraGrid.Columns.ColumnFilterInfo("[ISNr] = '" + row.ISNr.ToString() + "'");
                                if (!row.IsSlotNull())
                                {
                                    colISCardsSlotText.FilterInfo = new DevExpress.XtraGrid.Columns.ColumnFilterInfo("[ISNr] = '" + row.ISNr.ToString() + "' AND [Slot] = '" + row.Slot.ToString() + "'");
                                    // The return value is true whenever the focused row has a
                                    // slot; it does not compare against the previously set filter.
                                    sameSlot = true;
                                }
                                else
                                {
                                    colISCardsSlotText.FilterInfo = new DevExpress.XtraGrid.Columns.ColumnFilterInfo();
                                }
                            }
                            else
                            {
                                // A tree row without a server number clears both the list and card
                                // filters, showing all entries.
                                colISListISNr.FilterInfo = new DevExpress.XtraGrid.Columns.ColumnFilterInfo();
                                colISCardsSlotText.FilterInfo = new DevExpress.XtraGrid.Columns.ColumnFilterInfo();
                            }                            
                            // The ActiveState filter is applied only when a focused tree row was
                            // resolved; otherwise the previous one stays.
                            colISDetailActiveState.FilterInfo = new DevExpress.XtraGrid.Columns.ColumnFilterInfo(inactiveFilter);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("LicenseAdmin dialog, UpdateDetailFilter.", ex);
            }

            return sameSlot;
        }

        /// <summary>
        /// Expand row(s) for specified intercom server in the grid view ISList.
        /// </summary>
        /// <param name="isNr">number of intercom server in ISList</param>
        /// <remarks>When more than one row in ISList-gridview belongs to specified intercom server, then all rows will be expanded.</remarks>
        private void ExpandSingleServer(byte isNr)
        {
            // Search the intercom server we want to expand in the data and pass its row number to the expand function
            for (int i = (gridViewISList.RowCount - 1); i >= 0; i--)
            {
                // Walks the rows backwards and expands every row whose server number matches,
                // since one server can appear in several rows.
                DataSetLicenseAdmin.IntercomServersRow row = gridViewISList.GetDataRow(i) as DataSetLicenseAdmin.IntercomServersRow;
                if (row != null)
                {
                    if (row.ISNr == isNr)
                    {
                        this.ExpandSingleRow(i);
                    }
                }
            }
        }

        /// <summary>
        /// Expand all master rows in ExpandISListGridView 
        /// </summary>
        private void ExpandAllMasterRows()
        {
            try
            {
                // Expands every master row from last to first; an exception stops the loop and is
                // only logged.
                for (int i = gridViewISList.RowCount - 1; i >= 0; i--)
                {
                    this.ExpandSingleRow(i);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("LicenseAdmin dialog, ExpandAllMasterRows.", ex);
            }
        }

        /// <summary>
        /// Collapse the given row in the detail view of the specified intercom server and expand it again
        /// when data is to be added or the row has more than one detail row.
        /// </summary>
        private void ExpandMasterRow(IISNr isNr, int row, bool addData)
        {
            try
            {
                DevExpress.XtraGrid.Views.Grid.GridView view = null;

                // Nothing is done for an empty list, a negative row, or server number 0.
                if (gridViewISList == null || gridViewISList.RowCount <= 0 || row < 0 || isNr.Number == 0)
                {
                    return;
                }

                DataView ISListView = gridViewISList.DataSource as DataView;
                if (ISListView == null)
                {
                    return;
                }

                // With a single list row, its detail view is used without checking its server
                // number.
                if (gridViewISList.RowCount == 1)
                {
                    view = gridViewISList.GetDetailView(0, 0) as DevExpress.XtraGrid.Views.Grid.GridView;
                }
                else
                {
                    // Otherwise the underlying table is searched for the server. The table index
                    // of the match is passed as the row handle to GetDetailView.
                    for (int index = 0; index < ISListView.Table.Rows.Count; index++)
                    {
                        DataSetLicenseAdmin.IntercomServersRow dr = ISListView.Table.Rows[index] as DataSetLicenseAdmin.IntercomServersRow;
                        // A table row of any other type ends the method without expanding
                        // anything.
                        if (dr == null)
                        {
                            return;
                        }

                        if (dr.ISNr == isNr.Number)
                        {
                            view = gridViewISList.GetDetailView(index, 0) as DevExpress.XtraGrid.Views.Grid.GridView;
                            break;
                        }
                    }
                }

                if (view == null)
                {
                    return;
                }

                int browserNodeCount = treeISList.AllNodesCount;
                DevExpress.XtraGrid.Views.Grid.GridView detailView = view.GetDetailView(row, 0) as DevExpress.XtraGrid.Views.Grid.GridView;
                // detailRowCount stays -1 when the row has no nested detail view.
                int detailRowCount = -1;
                if (detailView != null) detailRowCount = detailView.DataRowCount;
                // The row is always collapsed first. It is re-expanded only when data is being
                // added or it has more than one detail row: a count of 3 re-expands, while 0, 1 or
                // -1 leaves it collapsed.
                view.CollapseMasterRow(row);
                if (addData || detailRowCount > 1)
                {
                    view.ExpandMasterRow(row);
                }
            }
            catch (Exception ex)
            {
                // Any exception while looking up views or changing expansion is logged and the
                // rows are left as they are.
                Logger.Error("Exception in XtraFormLicenseAdmin.ExpandMasterRow:", ex);
            }
        }
        #endregion
    }
}
