/*
 * Drives the firmware download dialog through its grid, button, timer and close events, with
 * DialogState deciding what each event may do. On load the intercom server rows come from a stored
 * settings file and the servers currently online; in offline mode there is instead one row for
 * server 0, and a timer starts a download from a file the user picks. Picking a firmware file and
 * a version rule builds a pending selection in firmwareData, which Apply moves into gehFilesInUse.
 * Get Data sends each chosen server's number and password to isFirmwareDL, after download and
 * restart events are registered. Closing the form cancels, confirms or offers a restart depending
 * on DialogState, and the file list and grid layout are saved only when the close goes ahead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Utils;
using Lanbevel.Utils.ExtensionMethods;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.UserSkins;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;

using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using log4net;
using Defines = Lanbevel.Common.Defines;
using StorageIntercomServer = Lanbevel.Communication.Common.StorageIntercomServer;


namespace Lanbevel.Communication.FirmwareDownload {
    //===========================================================================
    public partial class XtraFormISFirmwareDL : DevExpress.XtraEditors.XtraForm , ITextTranslation
    {
    //===========================================================================
        #region  PRIVATE EVENTS

        private void barButtonItemSelectHigher_ItemClick(object sender, ItemClickEventArgs e)
    //--------------------------------------------
        {
            // Keeps the previous mode before overwriting it, so SelectForDownload receives both
            // the new and the previous version rule; the next two handlers follow the same
            // pattern.
            var lastSelect = CurrentDownloadVersionSelect;
            CurrentDownloadVersionSelect = DownloadVersionSelect.Higher;
            // Null when no file is chosen in the combo box or loading it threw; the null is passed
            // on to SelectForDownload unchanged.
            var gehFileData = GetCurrentSelectedGEHFile();
            SelectForDownload(gehFileData, CurrentDownloadVersionSelect, lastSelect);
        }

        private void barButtonItemSelectSameOrHigher_ItemClick(object sender, ItemClickEventArgs e)
    //---------------------------------------------------------------
        {
            var lastSelect = CurrentDownloadVersionSelect;
            CurrentDownloadVersionSelect = DownloadVersionSelect.SameOrHigher;
            var gehFileData = GetCurrentSelectedGEHFile();
            SelectForDownload(gehFileData, CurrentDownloadVersionSelect, lastSelect);
        }

        private void barButtonItemSelectAll_ItemClick(object sender, ItemClickEventArgs e)
    //------------------------------------------------
        {
            var lastSelect = CurrentDownloadVersionSelect;
            // On the SIS masters tab "All" is replaced by SameOrHigher, the same substitution
            // xtraTabLists_SelectedPageChanged makes when that tab is entered.
            if (xtraTabLists.SelectedTabPage != xtraTabSisMasters)
            {
                CurrentDownloadVersionSelect = DownloadVersionSelect.All;
            }
            else
            {
                CurrentDownloadVersionSelect = DownloadVersionSelect.SameOrHigher;
            }
            
            var gehFileData = GetCurrentSelectedGEHFile();
            SelectForDownload(gehFileData, CurrentDownloadVersionSelect, lastSelect);
        }
        
        private void btnDownloadApply_Click(object sender, EventArgs e)
    //-------------------------------------
        {
            // Stays null when no file selection is pending, so the null-conditional clear at the
            // end then does nothing.
            GridView gridView = null;
            if (firmwareData != null)
            {
                var gehFileData = firmwareData.GEHFileData;
                IList<IDataRow> rows;
                // Other tabs take every selected row; the SIS masters tab keeps only the selected
                // rows whose firmware can be updated under the current version rule.
                if (xtraTabLists.SelectedTabPage != xtraTabSisMasters)
                {
                    rows = firmwareData.GetSelectedRows();
                }
                else
                {
                    rows = firmwareData.GetSelectedSISRowsWhereFirmwareCanBeUpdated(CurrentDownloadVersionSelect);
                }

                // Only a non-empty row list is registered. AddGEHFileData returns the entry for
                // this file and the rows are added to it, so several Apply clicks can build up
                // files in gehFilesInUse.
                if (rows != null && rows.Count > 0)
                {
                    gehFilesInUse.AddGEHFileData(gehFileData, firmwareData.AreDeviceData).AddDataRows(rows);
                }
                gridView = firmwareData.GridView;
            }
            // Runs whether or not rows were added: overview entries move from New to Selected, the
            // dialog returns to Normal and the file choice and grid selection are cleared for the
            // next file.
            SetISOverview(TypeValueState.New, TypeValueState.Selected);
            DialogState = DialogStates.Normal;
            cboDownloadFile.SelectedItem = null;
            gridView?.ClearSelection();
        }

        private void btnDownloadExclude_Click(object sender, EventArgs e)
    //---------------------------------------------------------------------
        {
            GridView gridView = null;
            // Uses the grid of the visible tab; any tab other than cards, stations and SIS masters
            // falls back to the intercom servers grid.
            if (xtraTabLists.SelectedTabPage == xtraTabCards)
            {
                gridView = gridViewCards;
            }
            else if (xtraTabLists.SelectedTabPage == xtraTabStations)
            {
                gridView = gridViewStations;
            }
            else if (xtraTabLists.SelectedTabPage == xtraTabSisMasters)
            {
                gridView = gridViewSisMasters;
            }
            else
            {
                gridView = gridViewISs;
            }

            // A null row, for example when no data row has focus, leaves everything unchanged.
            var dataRow = (IDataRow)gridView.GetDataRow(gridView.FocusedRowHandle);
            if (dataRow != null)
            {
                // Only Selected or Failed rows can be excluded; rows in any other state are left
                // alone. Clearing VersionNew removes the planned version from the row.
                if ((State)dataRow.State == State.Selected || (State)dataRow.State == State.Failed)
                {
                    dataRow.State = (byte)State.Excluded;
                    dataRow.StateText = StateText(State.Excluded);
                    dataRow.VersionNew = "";

                    SetISOverview(dataRow, State.Excluded);
                }
            }
        }        

        private void cboDownloadFile_SelectedIndexChanged(object sender, EventArgs e)
    //-----------------------------------------------------------------------------
        {
            try
            {
                // Dropping firmwareData discards any pending selection for the previous file, so
                // Apply and closing treat it as nothing pending; Unknown is passed as the previous
                // rule.
                firmwareData = null;
                var gehFileData = GetCurrentSelectedGEHFile();
                SelectForDownload(gehFileData, CurrentDownloadVersionSelect,DownloadVersionSelect.Unknown);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in DownloadFile_SelectedIndexChanged", ex);
                // Rethrows after logging, keeping the original stack trace.
                throw;
            }
        }

        private void btnErrorInfo_Click(object sender, EventArgs e)
    //---------------------------------------------------------
        {
            errorInfo.Show();
        }
       
        /// <summary>
        /// Removes card and station rows and resets versions and SIS failure rows for the given
        /// servers, so a following data fetch rebuilds their rows from fresh results.
        /// </summary>
        private void RemoveAllItems(List<IISNr> selectedISs)
    //---------------------------------------
        {
            dsFirmware.Cards.RemoveCardsByISs(selectedISs);
            dsFirmware.Stations.RemoveStationsByISs(selectedISs);
            dsFirmware.ResetVersion(selectedISs);
            dsFirmware.SisMasters.ResetSISFailureRows(this);
            dsFirmware.SisMasters.ResetVersion(selectedISs);
        }

        /// <summary>
        /// Get all online IntercomServers in selected network and add them to dsFirmware.IntercomServers.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGetData_Click(object sender, EventArgs e)
    //------------------------------------------------------------
        {
            // Called from other threads and from the offline timer; it re-posts itself to the UI
            // thread with the same arguments and returns, so the rest of the body runs only on the
            // UI thread.
            if (InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodInfo.GetCurrentMethod(), sender, e);
                return;
            }

            try 
            {
                ShowErrorInfo = false;
                List<IISNr> selectedISs;
                // On the SIS masters tab an empty selection means nothing to do. On the other tabs
                // an empty selection means every online server, and then the whole data set and
                // overview are cleared instead of only the chosen servers' rows.
                if (xtraTabLists.SelectedTabPage == xtraTabSisMasters)
                {
                    selectedISs = GetSelectedSISMasters();
                    if (selectedISs.Count <= 0)
                    {
                        return;
                    }
                    // First remove existing selected IntercomServer/Cards/Stations
                    RemoveAllItems(selectedISs);
                }
                else
                {
                    selectedISs = GetSelectedIntercomServers();
                    if (selectedISs.Count <= 0)
                    {            
                        var onlineIntercomServers = isFirmwareDL.GetOnlineIntercomServers();
                        if (onlineIntercomServers != null)
                        {
                            foreach (IOnlineIntercomServer intercom in onlineIntercomServers)
                            {
                                if (intercom.IsOnline)
                                {
                                    selectedISs.Add(intercom.ISNr);
                                }
                            }
                        }
                        if (selectedISs.Count <= 0)
                        {
                            return; // should not happen
                        }
                        dsFirmware.Clear();
                        isOverviewControl.Clear();
                    }
                    else
                    {
                        // First remove existing selected IntercomServer/Cards/Stations
                        RemoveAllItems(selectedISs);
                    }
                }
                // Applied download selections are dropped because the device data is being fetched
                // again.
                gehFilesInUse.Clear();
                List<IISPasswd> accessDatas = new List<IISPasswd>();
                foreach (IISNr isNr in selectedISs)
                {
                    // A null password gives an entry with the server number only; for servers 1
                    // and 2 where only 2 has a stored password, the list holds two entries and
                    // just the second carries a Passwd.
                    string password = GetISPassword(isNr);
                    IISPasswd accessData;
                    if (password != null)
                    {
                        accessData = new ISAndPassword(isNr, new Passwd(password));
                    }
                    else
                    {
                        accessData = new ISAndPassword(isNr);
                    }
                    accessDatas.Add(accessData);
                }
                // Handlers are registered before the fetch starts so its callbacks are received;
                // the GetData state makes a close attempt cancel the fetch instead of closing.
                RegisterOnDownloadEvents();
                RegisterOnRestartEvents();
                SetProgress(0);
                DialogState = DialogStates.GetData;
                isFirmwareDL.GetDownloadData(accessDatas, checkShowNames.Checked, checkIgnoreDiffPasswords.Checked);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in GetData_Click", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Requery network for new online intercomservers. Update the dsFirmware.IntercomServerData with all online servers.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns>None</returns>
        private void btnQueryNetwork_Click(object sender, EventArgs e)
    //------------------------------------------------------------------
        {
            try
            {
                // UpdateISs returns without changes when the query yields null.
                IOnlineIntercomServers onlineISs = isFirmwareDL.GetOnlineIntercomServers();
                UpdateISs(onlineISs);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in QueryNetwork_Click", ex);
                throw ex;
            }
        }

        private void checkShowNames_CheckedChanged(object sender, EventArgs e)
    //----------------------------------------------------------------------
        {
            ShowNamesCheckChanged();            
        }

        private void checkShowDownloadableOnly_CheckedChanged(object sender, EventArgs e)
    //---------------------------------------------------------------------------------
        {
            ShowDownloadOnlyCheckChanged();            
        }

        private void XtraFormISFirmwareDL_Load(object sender, EventArgs e)
        //------------------------------------------------------------ 
        {
            // Set globally before any grid update begins in this handler.
            DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;
            // Paired with the EndUpdate calls further down, so the grids repaint once after rows,
            // grouping and selection are in place.
            gridControlCards.BeginUpdate();
            gridControlISs.BeginUpdate();
            gridControlStations.BeginUpdate(); 
            
            DevExpress.Skins.SkinManager.EnableFormSkins();
            DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.LanbevelBlack).Assembly);

            // ShowNamesCheckChanged is called directly because setting Checked to a value it
            // already has raises no CheckedChanged event.
            checkShowNames.Checked = false;
            ShowNamesCheckChanged();            

            checkShowDownloadableOnly.Checked = true;
            checkIgnoreDiffPasswords.Checked = false;

            StyleConditions();
            UpdateFileCombo();

            // Load last settings file
            if (fileName != null && System.IO.File.Exists(fileName))
            {
                // A settings file that exists but fails to load throws, which aborts the rest of
                // this handler; without a file, storage keeps whatever value it already had.
                var cctFileData = new Lanbevel.Communication.Common.Cct.CCTFile(isFirmwareDL.SettingsCCT.CCTVersion);
                if (!cctFileData.Load(fileName))
                {
                    throw new Exception();
                }
                storage = cctFileData.Storage;
            }
            
            // Upload data from settings file 
            if (!inOfflineDownload)
            {
                IOnlineIntercomServers onlineIntercomServers = isFirmwareDL.GetOnlineIntercomServers();
                dsFirmware.IntercomServers.Clear();
                dsFirmware.SisMasters.Clear();
                isOverviewControl.Clear();
                if (storage != null)
                {
                    foreach (StorageIntercomServer intercom in storage.IntercomServers)
                    {

                        // GetAt can return null for a stored server that the query does not list;
                        // that case is handled as offline.
                        IOnlineIntercomServer online = onlineIntercomServers.GetAt(intercom.Number);
                        State state;
                        if (online != null && online.IsOnline)
                        {
                            state = State.LoadedAndOnline;
                        }
                        else
                        {
                            state = State.Loaded;
                        }
                        dsFirmware.IntercomServers.Add(this, intercom.Number, state, intercom.Comment, intercom.Version, intercom.Type);
                        if (intercom.Type == Defines.IntercomServerTypes.SIS)
                        {
                            dsFirmware.SisMasters.Add(this, intercom.Number, state, intercom.SerialNr, null);
                        }
                        SetISOverview(intercom.Number, state);
                    }
                }
                // Adds online servers that are not stored and demotes stored ones that are
                // offline.
                UpdateISs(onlineIntercomServers);
            }
            else
            {
                // Offline download uses a single row for server number 0, version text "0.0" and
                // type SIS_Desktop; timerImmediateOfflineDL later marks this row Selected and
                // downloads to it.
                dsFirmware.IntercomServers.Add(this, new ISNr(0), State.LoadedAndOnline, "", Lanbevel.Communication.Common.DataTypes.Version.GetSoftwareVersionFromText("0.0", false), Defines.IntercomServerTypes.SIS_Desktop);
                SetISOverview(new ISNr(0), State.LoadedAndOnline);
            }

            // Grouping by state and server number is applied before the preselection loop below.
            gridColISState.Group();
            gridColCardsISNr.Group();
            gridColCardsState.Group();
            gridColStationsISNr.Group();
            gridColStationsState.Group();
            gridColumnSisMasterState.Group();

            // Preselects every intercom server row that is LoadedAndOnline, with the selection
            // batched between BeginSelection and EndSelection; IsDataRow skips handles that are
            // not data rows.
            gridViewISs.ClearSelection();
            gridViewISs.BeginSelection();
            for (int i = 0; i < gridViewISs.RowCount; i++)
            {
                if (gridViewISs.IsDataRow(i))
                {
                    DataSetISFirmwareDL.IntercomServersRow row = (DataSetISFirmwareDL.IntercomServersRow)gridViewISs.GetDataRow(i);
                    if (row.State == State.LoadedAndOnline)
                    {
                        gridViewISs.SelectRow(i);
                    }
                }
            }
            gridViewISs.EndSelection();

            if (cboDownloadFile != null)
            {
                cboDownloadFile.Properties.Buttons[0].Width = 25;
            }

            lblCaption.Text = MultiLanguage.MultiLang.Text("CCT.FirmwareDownloadLabelCaption");

            RestoreLayout();

            // The Downloading state makes a close attempt ask for confirmation; the timer starts
            // the offline download once this handler has finished.
            if (inOfflineDownload)
            {
                DialogState = DialogStates.Downloading;
                timerImmediateOfflineDL.Start();
            }
		
            gridControlCards.EndUpdate();
            gridControlISs.EndUpdate();
            gridControlStations.EndUpdate(); 
            
            // Restart defaults: graceful restart on, wait time 0 and manual restart off.
            chkRestartGracefully.Checked = true;
            txtWaitTime.Text = "0";
            checkManualRestart.Checked = false;
            if (isRestartMsgs != null)
            {
                // Unsubscribed in FormClosing once a close is not cancelled.
                isRestartMsgs.OnDoRegisterEvents += isRestartMsgs_OnDoRegisterEvents;
            }
            
        }

        private void isRestartMsgs_OnDoRegisterEvents(object sender, EventArgs e)
    //-------------------------------------------------------------------------
        {
            // Re-registers both handler sets whenever the restart messages request it.
            RegisterOnDownloadEvents();
            RegisterOnRestartEvents();
        }

        private void XtraFormISFirmwareDL_FormClosing(object sender, FormClosingEventArgs e)
    //--------------------------------------------------------------------------------------
        {
            try
            {
                // Every state except Normal keeps the form open: GetData cancels the fetch without
                // asking, Downloading and Restarting ask first, DownloadFile discards the pending
                // file selection. In Normal the form offers a restart when servers are in
                // Downloaded state.
                switch (DialogState)
                {
                    case DialogStates.GetData:
                        e.Cancel = true;
                        isFirmwareDLMsgs.Cancel();
                        break;
                    case DialogStates.Downloading:
                    {
                        DialogResult result = DevExpress.XtraEditors.XtraMessageBox.Show(lookAndFeel.LookAndFeel,
                        MultiLanguage.MultiLang.Text("XtraFormISFirmwareDL.CancelDownlaod.Text"),
                        MultiLanguage.MultiLang.Text("XtraFormISFirmwareDL.CancelDownlaod.Caption"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                        e.Cancel = true;
                        if (result == DialogResult.Yes)
                        {
                            isFirmwareDLMsgs.Cancel();

                            // if in sis-download stop isfirmwaredownload for remainig isnr's
                            if (xtraTabLists.SelectedTabPage.TabIndex == 3)
                            {
                                // Every SIS master row is marked Failed, whether or not its
                                // download had finished, before the SIS download is wound up.
                                foreach (DataSetISFirmwareDL.SisMastersRow row in dsFirmware.SisMasters)
                                {
                                    ISNr isNr = new ISNr(row.ISNr);

                                    dsFirmware.SisMasters.SetState(isNr, State.Failed, "");
                                    SetISOverview(isNr, State.Failed);
                                }
                                finishSisDownload();
                            }
                            else
                            {
                                // On the other tabs, servers that already reached Downloaded are
                                // handed to the restart form only when graceful restart is
                                // unchecked.
                                IList<IISNr> selectedISs = GetIntercomServers(State.Downloaded);
                                if (selectedISs != null && selectedISs.Count > 0 && !chkRestartGracefully.Checked)
                                {
                                    isRestartMsgs_OnStartRestartForm(selectedISs);
                                }
                            }
                        }
                        break;
                    }
                    case DialogStates.Restarting:
                    {
                        DialogResult result = DevExpress.XtraEditors.XtraMessageBox.Show(lookAndFeel.LookAndFeel,
                        MultiLanguage.MultiLang.Text("XtraFormISFirmwareDL.CancelRestart.Text"),
                        MultiLanguage.MultiLang.Text("XtraFormISFirmwareDL.CancelRestart.Caption"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                        e.Cancel = true;

                        if (result == DialogResult.Yes)
                        {
                            isFirmwareDLMsgs.Cancel();
                        }
                        break;
                    }
                    case DialogStates.DownloadFile:
                    {
                        e.Cancel = true;
                        if (firmwareData != null)
                        {
                            firmwareData.CancelRows();
                            firmwareData.GridView.ClearSelection();
                        }
                        DialogState = DialogStates.Normal;
                        break;
                    }
                    default:
                    {
                        // Only servers in Downloaded state count here; with none, the form closes
                        // without asking.
                        IList<IISNr> selectedIntercomServers = GetIntercomServers(State.Downloaded);
                        if (selectedIntercomServers != null && selectedIntercomServers.Count > 0)
                        {
                            DialogResult result = DevExpress.XtraEditors.XtraMessageBox.Show(lookAndFeel.LookAndFeel,
                            MultiLanguage.MultiLang.Text("XtraFormISFirmwareDL.ISsToRestart.Text"),
                            MultiLanguage.MultiLang.Text("XtraFormISFirmwareDL.ISsToRestart.Caption"),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                            // Yes starts the restart and keeps the form open; No lets it close
                            // without restarting.
                            if (result == DialogResult.Yes)
                            {
                                Restart();
                                e.Cancel = true;
                            }
                        }
                        break;
                    }
                }
                // Saving and unsubscribing only happen when the close really goes ahead.
                if (e.Cancel)
                { return; }
                timerResetProgress.Stop();

                GEHFileDatas.Save(isFirmwareDL.SettingsCCT, gehFilesAvailable);
                SaveLayout();

                if (isRestartMsgs != null)
                {
                    isRestartMsgs.OnDoRegisterEvents -= isRestartMsgs_OnDoRegisterEvents;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in \"XtraFormISFirmwareDL_FormClosing\"", ex);
            }
        }

        private void xtraTabLists_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
    //---------------------------------------------------------------------------------
        {
            // Manual restart and managed restart controls are enabled only in the Normal state and
            // when the tab's TabIndex is not 3, the same index FormClosing checks.
            checkManualRestart.Enabled = xtraTabLists.SelectedTabPage.TabIndex != 3 && DialogState == DialogStates.Normal;
            bool isEnabled = xtraTabLists.SelectedTabPage.TabIndex != 3 && DialogState == DialogStates.Normal;
            EnableManagedRestartControls(isEnabled);
            
            // While a file selection is pending the user cannot leave its tab; setting
            // SelectedTabPage may raise this handler again, and there the pages then match.
            if (firmwareData != null && xtraTabLists.SelectedTabPage != firmwareData.TabPage)
            {
                xtraTabLists.SelectedTabPage = firmwareData.TabPage;
            }

            // Set Select for Download-Action for sis-Software because there is no Cards or Station-Sourtware to upgrade.
            if ((xtraTabLists.SelectedTabPage == xtraTabSisMasters) &&( CurrentDownloadVersionSelect == DownloadVersionSelect.All))
            {
                var lastSelect = CurrentDownloadVersionSelect;
                CurrentDownloadVersionSelect = DownloadVersionSelect.SameOrHigher;
                var gehFileData = GetCurrentSelectedGEHFile();
                SelectForDownload(gehFileData, CurrentDownloadVersionSelect, lastSelect);
            }
        }

        private void timerResetProgress_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    //----------------------------------------------------------------------------------
        {
            // Only stops the timer; nothing else is reset here.
            timerResetProgress.Stop();
		}

        private void timerResetGetDataProgress_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    //-------------------------------------------------------------------------------------------
        {
            // The timer fires off the UI thread, so the call is re-posted before progress values
            // and the bar are reset to 0.
            if (InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodInfo.GetCurrentMethod(), sender, e);
                return;
            }
            dsFirmware.ResetProgressValues();
	        SetProgress(0);
            timerResetGetDataProgress.Stop();
        }

        private void timerImmediateOfflineDL_Tick(object sender, EventArgs e)
    //-------------------------------------------------------
        {
            // Stopped first so the handler runs only once.
            timerImmediateOfflineDL.Stop();
            if(inOfflineDownload)
            {
                // Opens a file dialog; cancelling it or a failed load returns to Normal before
                // closing, because in the Downloading state FormClosing would cancel the close and
                // ask a question instead.
                GEHFileData gehFileData = GetGEHFile();
                if (gehFileData != null)
                {
                    if (!gehFileData.Load())
                    {
                        DialogState = DialogStates.Normal;
                        Close();
                    }
                    else
                    {
                        FirmwareFiles firmWareFiles = new FirmwareFiles();
                        FirmwareFile fwFile = null;
                        var isnr =  new ISNr(0);
                        // The server 0 row created in the load handler is marked Selected and
                        // given the file's new software version.
                        var isRow = dsFirmware.IntercomServers.GetISRow(isnr);
                        dsFirmware.IntercomServers.SetState(isnr, State.Selected, StateText(State.Selected));
                        SetISOverview(isnr, State.Selected);

                        IVersionInfo info = Lanbevel.Communication.Common.DataTypes.Version.GetSoftwareVersionFromText(isRow.Version, false);

                        IVersionInfo newSoftwareVersion = gehFileData.GEHFile.NewSoftwareVersion;
                        dsFirmware.IntercomServers.SetVersionNew(isnr, newSoftwareVersion);
                        // A clone of the GEH file goes into the FirmwareFile, not the instance
                        // held by gehFileData, together with the download data built from the
                        // server 0 row.
                        fwFile = new FirmwareFile((GEHFile)gehFileData.GEHFile.Clone(), gehFileData.FileNameFull, gehFileData.Loaded, true);

                        FirmwareDLData data = isRow.CreateDownloadData();

                        fwFile.Data.Add(data);

                        firmWareFiles.Add(fwFile);

                        // The whole list holds one file with one server entry, flagged as an
                        // immediate offline download.
                        firmWareFiles.ImmediateOfflineDownload = true;

                        // Handlers are registered before the download starts so its progress and
                        // result events are received.
                        RegisterOnDownloadEvents();
                        RegisterOnRestartEvents();
                        SetProgress(0);

                        isFirmwareDL.ExecuteDownload(firmWareFiles);

                    }

                }
                else
                {
                    DialogState = DialogStates.Normal;
                    Close();
                }
            }
            else
            {
                // Outside offline mode the tick clears all data and runs the Get Data handler with
                // null event arguments.
                dsFirmware.Clear();
                isOverviewControl.Clear();

                btnGetData_Click(this, null);
            }

        }

        #endregion Private events

        #region  PRIVATE METHODS

        /// <summary>
        /// Prefers servers in Downloaded state and falls back to the servers selected in the grid;
        /// the version query is still built for Downloaded servers only. With neither, nothing
        /// happens.
        /// </summary>
        private void Restart()
    //------------------------------
        {
            try
            {
                IList<IISNr> selectedISs = GetIntercomServers(State.Downloaded);
                IRestartGetVersions getVersions = CreateGetVersions(null, State.Downloaded);

                if (selectedISs == null || selectedISs.Count < 1)
                {
                    selectedISs = GetSelectedIntercomServers();
                }
                if (selectedISs.Count > 0)
                {
                    // The wait time must be a number from 0 to 65535. Other text throws before
                    // anything changes, and that exception is only logged, so no restart starts.
                    ushort waitForTimeout = Convert.ToUInt16(txtWaitTime.Text);
                    // Versions are reset and applied selections dropped before the restart, since
                    // the versions are read again afterwards.
                    dsFirmware.ResetVersion(selectedISs);
                    gehFilesInUse.Clear();

                    SetProgress(0);
                    // The Restarting state makes a close attempt ask whether to cancel the
                    // restart.
                    DialogState = DialogStates.Restarting;

                    CurrentRestartHost = RestartHost.Station;
                    // Passes the manual restart flag, the wait time, the Station host and the
                    // graceful flag; CurrentRestartHost is set to the same host just before.
                    isRestartMsgs.Execute(selectedISs, checkManualRestart.Checked, true, waitForTimeout,
                        RestartHost.Station, chkRestartGracefully.Checked,
                                    getVersions, false);
                }
            }
            catch (Exception e)
            {
                // Only logged; the dialog state is left as it was when the exception happened.
                Logger.Error("Exception in \"Restart\"", e);
            }
        }

        /// <summary>
        /// Set to Station whenever Restart starts a restart.
        /// </summary>
        public RestartHost CurrentRestartHost { get; set; }


        /// <summary>
        /// Get access to the GEHFile to download. Returns null when no GEHFile is selected in Combobox or it could not be loaded. 
        /// </summary>
        /// <returns>Selected GEHFile or null if not succeeded.</returns>
        private GEHFileData GetCurrentSelectedGEHFile()
    //-----------------------------------------------------
        {
            // The bool returned by Load is not checked, so null comes only from an empty selection
            // or an exception; any other case returns the selected item.
            try
            {
                // No item selected?
                if (cboDownloadFile.SelectedItem == null)
                {
                    return null;
                }

                var gehFileData = (GEHFileData)cboDownloadFile.SelectedItem;

                // Content load is required.
                gehFileData.Load();
                return gehFileData;
            }
            catch (Exception e)
            {
                Logger.Error("Firmwaredownload dialog, load GEH-File failed.", e);
            }
            return null;
        }

        private GEHFileData GetGEHFile()
    //----------------------------------------------
        {
            // Builds one filter from the extensions of every registered download file type; a
            // cancelled dialog returns null.
            FileDialogSettings settingsExplorer = new FileDialogSettings(false, "");
            List<string> extensions = new List<string>();
            DownloadFileTypes.FileTypes.ForEach(delegate (DownloadFileTypeInfo fileType)
            {
                extensions.Add(fileType.Extension);
            });
            settingsExplorer.AddMultipleFilters(extensions);

            string newFile;

            #pragma warning disable CCT002 // Seems to do it's own security checks
            if (FileDialogs.OpenFileDialog(settingsExplorer, out newFile))
            #pragma warning restore CCT002 // Seems to do it's own security checks
            {
                return new GEHFileData(newFile);
            }

            return null;
        }

        private bool ISVersionRequiresOfflineDL(IVersionInfo versInfo)
    //----------------------------------------------------------------------------
        {
            // Compares the given version with 1.5.4 under the SoftwareOnly option and returns
            // Compare's result unchanged.
            IVersionInfo limit = new ISVersionInfo(1, 5, 4);
            return ISVersion.Compare(versInfo, limit, VersionCheckOption.SoftwareOnly);
        }

        /// <summary>
        /// Update state for all online intercomservers.
        /// For all offline items set state to Loaded.
        /// </summary>
        /// <param name="onlineISs">All intercomservers that are online</param>
        private void UpdateISs(IOnlineIntercomServers onlineISs)
            //--------------------------------------------------
        {
            try
            {
                // A null list leaves rows, states and the CPU object map unchanged.
                if (onlineISs == null) return;

                // The CPU object map is rebuilt on every call; a server number listed twice makes
                // Add throw, which is only logged and skips the rest of the update.
                intercomServerCPUObjects = new Dictionary<byte, ICPUObject>();

                foreach (IOnlineIntercomServer intercom in onlineISs)
                {
                    if (intercom.IsOnline)
                    {
                        ICPUObject cpuObject = isFirmwareDL.GetCPUObject(intercom.ISNr);
                        intercomServerCPUObjects.Add(intercom.ISNr.Number, cpuObject);

                        // Add new intercom server or update if already in list
                        DataSetISFirmwareDL.IntercomServersRow intercomRow = dsFirmware.IntercomServers.GetISRow(intercom.ISNr);
                        if (intercomRow != null)
                        {
                            // Update state and show if loaded and now online
                            if (intercomRow.State == State.Loaded)
                            {
                                dsFirmware.IntercomServers.SetState(intercom.ISNr, State.LoadedAndOnline, StateText(State.LoadedAndOnline));
                                SetISOverview(intercom.ISNr, State.LoadedAndOnline);

                                dsFirmware.SisMasters.SetState(intercom.ISNr, State.LoadedAndOnline, StateText(State.LoadedAndOnline));
                            }
                        }
                        else
                        {
                            // An online server without a row is added as SIS_Desktop, and it also
                            // gets a SIS master row when its CPU object reports the SIS type.
                            dsFirmware.IntercomServers.Add(this, intercom.ISNr, State.LoadedAndOnline, Defines.IntercomServerTypes.SIS_Desktop);
                            SetISOverview(intercom.ISNr, State.LoadedAndOnline);
                            if (cpuObject != null)
                            {
                                if ((Defines.IntercomServerTypes)cpuObject.ISType == Defines.IntercomServerTypes.SIS)
                                {
                                    bool wasAdded = false;
                                    dsFirmware.SisMasters.Add(this, intercom.ISNr, State.LoadedAndOnline, cpuObject.SerialNr, null, out wasAdded);
                                }
                            }
                        }
                    }
                }

                // Check state of all intercomservers in firmwaredl.intercomservers and update state if required
                var isnr = new ISNr();
                // Second pass: every row whose server is missing from the list or offline becomes
                // Loaded, whatever its previous state; with rows 1, 2 and 3 and servers 1 and 3
                // online, only row 2 changes. The single ISNr instance is reused for each lookup.
                foreach (DataSetISFirmwareDL.IntercomServersRow intercomRow in dsFirmware.IntercomServers)
                {
                    isnr.Number = intercomRow.ISNr;
                    var onlineIS = onlineISs.GetAt(isnr);
                    if (onlineIS == null || !onlineIS.IsOnline)
                    {
                        dsFirmware.IntercomServers.SetState(isnr, State.Loaded, StateText(State.Loaded));
                        SetISOverview(isnr, State.Loaded);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged only; rows updated before the exception keep their new state.
                Logger.Error("Catch EXCEPTION in methode 'XtraFormISFirmwareDL.UpdateISs': ", ex);
            }
        }
        #endregion Private methods
    //===========================================================================

    }
}
