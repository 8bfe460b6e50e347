/*
 * Handles the form's menu, toolbar and grid events for configuring IP stations. Status events from
 * _ipLib set the cursor and the menu buttons. Once no station is still pending, they also show one
 * error summary per round. Write commands collect all, modified or selected stations and hand them
 * to _ipLib.WriteSettings, on a background thread when a remote-station query is active. Whether a
 * station is modified is judged by comparing its grid row with its old copy. Selecting a group row
 * selects its child rows, and the navigator shows a selection count. Other handlers export the
 * grid, fill MRU menu slots and report network status changes through NetStatus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lanbevel.Communication.IPCommunication;
using Lanbevel.Communication.WinPcap;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using IPStationConfig.IPStation.Controls;
using Station = Lanbevel.Communication.IPCommunication.Station;

namespace IPStationConfig.IPStation
{
    public partial class IPStationConfigForm : XtraForm
    {
        #region Events

        /// <summary>
        /// Updates the GUI when the status of a station changes...
        /// </summary>
        /// <param name="sender">The origin of the event</param>
        /// <param name="e">The Event Arguments</param>
        private void StationStatusChangedEvent(object sender, StatusChangedEventArgs e)
        {
            //Lock GUI if operations are in progress...
            if (_ipLib.AtLeastOneWriteSettingsRunning || _ipLib.AtLeastOneQuerySettingsRunning || _ipLib.AtLeastOneDownloadRunning || _ipLib.BroadcastSent)
            {
                // Set The Wait Cursor For The Current Form
                Cursor = Cursors.WaitCursor;
                // Busy branch: while any write, query or download is running, or a broadcast was
                // sent, the wait cursor stays and no station totals are taken.
                SetGui();
            }
            else //ALL operation finished...
            {
                // Restore The Default Cursor For The Current Form
                Cursor = Cursors.Default;
                SetGui();

                // Menu buttons come back only outside a remote-station query; the query and write
                // handlers disable them when they start work, so this is where they are enabled
                // again.
                if (!_queryRemoteStationsDisplayed && !_queryingRemoteStations)
                {
                    SetEnableStateOfMenuButtons(true);
                }

                int nbrSuccessful = 0;
                int nbrFailed = 0;
                int nbrCanceled = 0;
                int nbrTimeouts = 0;

                // Every station falls into exactly one counter; Undefined and every status that
                // starts or is still running a query, write or download go into nbrUndefined, so a
                // nonzero count means the round has not settled.
                int nbrUndefined = 0;
                foreach (Station station in _ipLib.StationList.Values)
                {
                    switch (station.Status)
                    {
                        case Station.StatusE.Success:
                            nbrSuccessful++;
                            break;
                        // OtherError counts as a failure, so 2 Failed plus 1 OtherError appear as
                        // 3 in the error box.
                        case Station.StatusE.Failed:
                        case Station.StatusE.OtherError:
                            nbrFailed++;
                            break;
                        // Canceled-type outcomes, including unit-in-use and write or firmware
                        // errors, are counted but not reported in the box below.
                        case Station.StatusE.Canceled:
                        case Station.StatusE.UnitInUse:
                        case Station.StatusE.SettingsWriteError:
                        case Station.StatusE.FirmwareDownloadError:
                            nbrCanceled++;
                            break;
                        case Station.StatusE.Timeout:
                            nbrTimeouts++;
                            break;
                        case Station.StatusE.Undefined:
                        case Station.StatusE.StartQuerySettings:
                        case Station.StatusE.QuerySettingsIsRunning:
                        case Station.StatusE.StartWriteSettings:
                        case Station.StatusE.WriteSettingsIsRunning:
                        case Station.StatusE.StartDownloadFirmware:
                        case Station.StatusE.DownloadFirmwareIsRunning:
                            nbrUndefined++;
                            break;
                    }
                }
                // The summary is judged only when nothing is pending; the flag is set when the box
                // is shown and cleared in the else branch as soon as a station is pending again,
                // so the box appears once per round.
                if (nbrUndefined == 0)
                {
                    // With no failures or timeouts, or once the box was already shown this round,
                    // the else branch copies the current stations with CopyStationsToStationsOld.
                    if ((nbrFailed > 0 || nbrTimeouts > 0) && !_OneOrMoreStationsMessageBoxAlreadyShowed)
                    {
                        _OneOrMoreStationsMessageBoxAlreadyShowed = true;
                        // The data is refreshed before the modal box opens, so the grid already
                        // shows the final statuses while the message is read.
                        RefreshDataSource();
                        string msg = string.Format("One or more stations have not been programmed correctly!\r\n");
                        msg += string.Format("   {0} station(s) did not accept the new settings (Failed)\r\n", nbrFailed);
                        msg += string.Format("   {0} station(s) timed out (Timeout)\r\n", nbrTimeouts);
                        msg += "\r\n";
                        msg += string.Format("Please check the source of the error and retry programming the faulty entries...");
                        MessageBox.Show(this, msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        //copy current data to MyStationsOld...
                        CopyStationsToStationsOld();
                    }
                }
                else
                {
                    _OneOrMoreStationsMessageBoxAlreadyShowed = false;
                }
            }

            // Outside a remote-station query the whole data source is rebound and the method ends;
            // during that query only the grid view is refreshed in place and _refreshNeeded is
            // cleared.
            if (_currentQueryAction != CurrentQueryAction.QueryRemoteStations)
            {
                RefreshDataSource();
                return;
            }

            if (gvStations != null)
            {
                gvStations.RefreshData();
                gvStations.FocusedRowHandle = gvStations.FocusedRowHandle;
                _refreshNeeded = false;
            }
        }

        /// <summary>
        /// The three popup items only choose which stations bbiWriteSettings_ItemClick will
        /// collect; nothing is written until that button is clicked.
        /// </summary>
        private void popMwsAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            WriteSettingsType = WriteSettingsTypeE.All;
        }

        private void popMwsModified_ItemClick(object sender, ItemClickEventArgs e)
        {
            WriteSettingsType = WriteSettingsTypeE.Modified;
        }

        private void popMwsSelected_ItemClick(object sender, ItemClickEventArgs e)
        {
            WriteSettingsType = WriteSettingsTypeE.Selected;
        }

        /// <summary>
        /// Loads a settings file for further programming...
        /// </summary>
        /// <param name="sender">The origin of the event</param>
        /// <param name="e">The Event Arguments</param>
        private void bbiLoad_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenFile();
        }

        /// <summary>
        /// Saves all stations incl. current settings to a file...
        /// </summary>
        /// <param name="sender">The origin of the event</param>
        /// <param name="e">The Event Arguments</param>
        private void bbiSave_ItemClick(object sender, ItemClickEventArgs e)
        {
            SaveFile();
        }

        /// <summary>
        /// Try to find out if value (IP and MAC in a key) of given station is modified...
        /// </summary>
        /// <param name="pair">Key is IP and value is station</param>
        /// <returns> true if modified, false otherwise</returns>
        private bool IsValueOfStationModified(KeyValuePair<string, Station> pair)
        {
            // Answers false for an empty key, a null station, no matching visible row or any
            // exception; otherwise it returns IsStationParamModified for the first matching row.
            if (String.IsNullOrEmpty(pair.Key))
            {
                return false;
            }
            string key = pair.Key;
            Station value = pair.Value;
            if (value == null)
            {
                return false;
            }

            try
            {
                // Rows are visited by visible index and mapped to row handles; group rows fail
                // IsDataRow and are skipped.
                for (int i = 0; i < gvStations.RowCount; i++)
                {
                    int rowHandle = gvStations.GetVisibleRowHandle(i);
                    if (gvStations.IsDataRow(rowHandle))
                    {
                        string ip = string.Empty, mac = string.Empty, port = string.Empty;
                        // Cells are found by column caption among visible columns only, so a
                        // hidden column or a different caption leaves that part of the compare
                        // string empty.
                        for (int j = 0; j < gvStations.VisibleColumns.Count; j++)
                        {
                            GridColumn column = gvStations.VisibleColumns[j];
                            if (column.Caption == "IP-Address")
                            {
                                // A null cell value makes ToString throw; the catch logs it and
                                // the method answers false.
                                ip = gvStations.GetRowCellValue(rowHandle, column).ToString();
                            }
                            else if (column.Caption == "Mac")
                            {
                                mac = gvStations.GetRowCellValue(rowHandle, column).ToString();
                            }
                            else if (column.Caption == "Port")
                            {
                                port = gvStations.GetRowCellValue(rowHandle, column).ToString();
                            }
                        }
                        // 1st key compare Only Mac... is more unique than ip/port...
                        string keycompareold = string.Empty, keycomparenew = string.Empty;
                        if (key.Length == (17)) //MAC has 17 chars...
                        {
                            keycompareold = mac;
                            keycomparenew = value.MacAddress;
                        }
                        else
                        {
                            keycompareold = mac + ip + port;
                            keycomparenew = value.MacAddress + value.IPAddress + value.FirstPort;
                        }
                        // The first row whose compare string equals the station's decides the
                        // answer; later rows are not looked at.
                        if (keycompareold.CompareTo(keycomparenew) == 0)
                        {
                            return (IsStationParamModified(rowHandle));
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                log.Error("Exception in  \"IsValueOfStationModified\": " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Returns true at the first column of the first view whose field differs between the row's
        /// Station and its old copy; a row without a Station or without an old copy gives false.
        /// Called without an argument it checks the row with handle 0.
        /// </summary>
        private bool IsStationParamModified(int rowHandle = 0)
        {
            foreach (GridColumn column in gcStations.Views[0].Columns)
            {
                // A cell counts as changed when its value differs from the one last read, the test
                // that paints it OrangeRed; it is read from the row's data, which every row has.
                Station station = gvStations.GetRow(rowHandle) as Station;
                Station stationOld = station == null ? null : GetStationOldByRowHandle(rowHandle);
                if (stationOld != null && station.FieldChanged(column.FieldName, stationOld))
                {
                    return true;
                }
            }
            return false;
        }

        private void bbiQueryStations_ItemClick(object sender, ItemClickEventArgs e)
        {
            //Ask first...
            DialogResult result = DialogResult.None;

            // Only the row with handle 0 is checked here; if it has changed fields, re-querying
            // needs confirmation because the query replaces the edited data.
            bool modified = IsStationParamModified();
            if (modified)
            {
                result = MessageBox.Show("Modified stations exist!\r\nAre you sure you want to re-query all stations?\r\n(modified data will be lost)",
                    "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (result == DialogResult.No)
                {
                    return;
                }
            }

            //reset Queryflag...
            _currentQueryAction = CurrentQueryAction.QueryStations;

            //Clear List of IP-addresses
            _listOfIpAddresses.Clear();

            //Clear queryRemote is possible...
            _queryRemoteStationsDisplayed = false;

            // Any open cell editor is closed before the rows are cleared and queried again.
            gvStations.CloseEditor();

            if (modified && result != DialogResult.Yes)
            {
                //return without querying...
            }
            else
            {
                bbiDownloadFirmware.Enabled = true;
                // ClearAndQueryStations starts the query; the menu buttons stay disabled until
                // StationStatusChangedEvent sees every operation finished.
                ClearAndQueryStations();
                SetEnableStateOfMenuButtons(false);
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="sender">The origin of the event</param>
        /// <param name="e">The Event Arguments</param>
        private void bbiReadSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            _ipLib.QuerySettings();
        }

        /// <summary>
        /// Programs the stations chosen by the write settings type...
        /// </summary>
        /// <param name="sender">The origin of the event</param>
        /// <param name="e">The Event Arguments</param>
        private void bbiWriteSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            // With no station list or an empty one there is nothing to write, and the buttons are
            // left as they are.
            if (_ipLib.StationList == null || _ipLib.StationList.Count == 0)
            {
                return;
            }
            // Sending Return to an open cell editor commits the value still being typed, so it
            // takes part in the write.
            gvStations.ActiveEditor?.SendKey(new KeyEventArgs(Keys.Return));

            // Duplicate IPs only warn: the default button is No, and any answer other than Yes
            // aborts before the buttons are disabled.
            if (_ipLib.ExistsDuplicateIp() && MessageBox.Show("Not all IP-addresses are unique!\r\nAre you sure you want to continue with programming?",
                "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            // From here the buttons are disabled; an empty result re-enables them below, otherwise
            // StationStatusChangedEvent does so after the write.
            SetEnableStateOfMenuButtons(false);

            ArrayList stationsToWrite = new ArrayList();

            switch (WriteSettingsType)
            {
                // Every station must have SettingsRead; the first one without it clears the list
                // and the break leaves the foreach, so the empty list later aborts the whole
                // write.
                case WriteSettingsTypeE.All:
                    foreach (var item in _ipLib.StationList)
                    {
                        if (!item.Value.SettingsRead)
                        {
                            MessageBox.Show("Missing data for one or more stations...\r\ncannot continue!\r\n\r\nPlease (re-)load the missing data!", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            stationsToWrite.Clear();
                            break;
                        }
                        stationsToWrite.Add(item.Value);
                    }
                    break;

                // Only stations whose grid row differs from its old copy are taken; a modified
                // station without SettingsRead aborts the whole write in the same way.
                case WriteSettingsTypeE.Modified:
                    foreach (var item in _ipLib.StationList)
                    {
                        //show modified values in red...
                        if (IsValueOfStationModified(item))
                        {
                            if (!item.Value.SettingsRead)
                            {
                                MessageBox.Show("Missing data for one or more modified stations...\r\ncannot continue!\r\n\r\nPlease (re-)load the missing data!", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                stationsToWrite.Clear();
                                break;
                            }
                            stationsToWrite.Add(item.Value);
                        }
                    }
                    break;

                case WriteSettingsTypeE.Selected:
                    if (gvStations.GetSelectedRows() != null)
                    {
                        foreach (int rowHandle in gvStations.GetSelectedRows())
                        {
                            // Negative handles belong to group rows; they are skipped because
                            // SelectChildRows selects their data rows individually.
                            if (rowHandle < 0 || rowHandle == Int32.MinValue)
                            {
                                continue;
                            }
                            // The key is rebuilt from the row by GetDictionaryKey; a key missing
                            // from StationList is only logged, and that row is not written.
                            string key = GetDictionaryKey(gvStations, rowHandle);
                            if (_ipLib.StationList.ContainsKey(key))
                            {
                                Station station = _ipLib.StationList[key];
                                if (station != null)
                                {
                                    if (!station.SettingsRead)
                                    {
                                        MessageBox.Show("Missing data for one or more selected stations...\r\ncannot continue!\r\n\r\nPlease (re-)load the missing data!",
                                            "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        stationsToWrite.Clear();
                                        break;
                                    }
                                    stationsToWrite.Add(station);
                                }
                            }
                            else
                            {
                                log.Error("Method IPStationConfigForm.bbiWriteSettings_ItemClick: UNKNOWN dictionary key!");
                            }
                        }
                    }
                    break;
            }
            // ToArray(typeof(Station)) yields a typed array, which is empty when nothing matched
            // or a missing-data check cleared the list.
            Station[] writeData = (Station[])stationsToWrite.ToArray(typeof(Station));

            if (writeData.Length == 0)
            {
                SetEnableStateOfMenuButtons(true);
                return;
            }

            //Convert to dictionary
            Dictionary<string, Station> stationListCopy = _ipLib.StationList.Select((t, i) => _ipLib.StationList.ElementAt(i)).ToDictionary(pair => pair.Key, pair => pair.Value);

            //Check for any QuerySettings changes from CR30 v3.x (change mac-address/ip-address/port) => create a new entry...
            if (writeData.Length != 0 && _currentQueryAction == CurrentQueryAction.QueryRemoteStations)
            {
                // The loop walks stationListCopy, a separate dictionary built just above, so
                // _ipLib.StationList can gain and lose keys without breaking the enumeration; each
                // station's StationListOld must hold at least one entry for ElementAt(0).
                for (int i = 0; i < stationListCopy.Count; i++)
                {
                    KeyValuePair<string, Station> pair = stationListCopy.ElementAt(i);
                    Station newParam = pair.Value;
                    Station oldParam = newParam.StationListOld.Values.ElementAt(0);
                    if (newParam.MacAddress != oldParam.MacAddress ||
                        newParam.IPAddress != oldParam.IPAddress ||
                        newParam.FirstPort != oldParam.FirstPort)
                    {
                        //if new parameter set...
                        string key = newParam.MacAddress + newParam.IPAddress + newParam.FirstPort;
                        string keyold = oldParam.MacAddress + oldParam.IPAddress + oldParam.FirstPort;
                        if (_ipLib.StationList.ContainsKey(keyold))
                        {
                            // The same Station object moves to the new key and the old key is
                            // removed; Dictionary.Add throws if the new key already exists.
                            _ipLib.StationList.Add(key, _ipLib.StationList[keyold]);
                            _ipLib.StationList.Remove(keyold);
                            newParam = _ipLib.StationList[key];
                            if (newParam != null)
                            {
                                // After the key moves, the station keeps its previous IP in
                                // InternalCommunicationIpAddress.
                                newParam.InternalCommunicationIpAddress = oldParam.IPAddress;
                            }
                        }
                    }
                }
            }

            // Remote-query writes run on a background thread with WriteSettings' second argument
            // true, so the UI thread is not blocked and the thread does not keep the process alive
            // at exit; other writes run on the UI thread with false.
            if (writeData.Length != 0 && _currentQueryAction == CurrentQueryAction.QueryRemoteStations)
            {
                //NEW all data in a new thread...
                Thread workerThread = new Thread(this.RunWriteSettings);
                workerThread.IsBackground = true;
                workerThread.Start(writeData);
            }
            else
            {
                _ipLib.WriteSettings(writeData, false);
                // The old first-port and IP maps are cleared only after WriteSettings returns.
                _dicOldFirstPort.Clear();
                _dicOldIPAddress.Clear();
            }
        }
        /// <summary>
        /// Thread entry point: the argument is the Station[] given to Thread.Start, and any
        /// exception is logged instead of ending the process.
        /// </summary>
        private void RunWriteSettings(object writeData)
        {
            try
            {
                Station[] stations = (Station[])writeData;
                //Call Write Settings data in Background thread...
                _ipLib.WriteSettings(stations, true);
                // These clears run on the worker thread, after the write has returned.
                _dicOldFirstPort.Clear();
                _dicOldIPAddress.Clear();
            }
            catch (Exception ex)
            {
                log.Error("Exception in method 'RunExecuteErase'! ", ex);
            }
        }

        /// <summary>
        /// write changed values to grid control...
        /// </summary>
        /// <param name="sender">The origin of the event</param>
        /// <param name="e">The Event Arguments</param>
        private void gvStations_LostFocus(object sender, EventArgs e)
        {
            // A disabled text editor is left alone: its selection is not stored and no validation
            // runs.
            TextEdit edit = gvStations.ActiveEditor as TextEdit;
            if (edit != null && !edit.Enabled)
            {
                return;
            }
            // The caret position and selection length of the active text editor are stored; -1 in
            // both marks that no text editor was open.
            if (edit != null)
            {
                lastTextEditSelectionStart = edit.SelectionStart;
                lastTextEditSelectionLength = edit.SelectionLength;
            }
            else
            {
                lastTextEditSelectionStart = -1;
                lastTextEditSelectionLength = -1;
            }

            gvStations.ValidateEditor();
        }

        /// <summary>
        /// when the group is selected for the child rows, the child rows should be selected.
        /// prior to happening this, the child rows must be shown,
        /// so the user can see the child rows, whick is being selected.
        /// </summary>
        /// <param name="sender">The origin of the event</param>
        /// <param name="e">The Event Arguments</param>
        private void gvStations_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a change on a group row cascades: Add and Remove select or unselect every data
            // row below it, and Refresh is passed on but changes nothing in SelectChildRows.
            if (gvStations.IsGroupRow(e.ControllerRow))
            {
                switch (e.Action)
                {
                    case CollectionChangeAction.Add:
                        SelectChildRows(e.ControllerRow, CollectionChangeAction.Add);
                        break;

                    case CollectionChangeAction.Refresh:
                        SelectChildRows(e.ControllerRow, CollectionChangeAction.Refresh);
                        break;

                    case CollectionChangeAction.Remove:
                        SelectChildRows(e.ControllerRow, CollectionChangeAction.Remove);
                        break;
                }
            }
            //show # of selected rows in navigator...
            try
            {
                // Negative handles are group rows, so only data rows are counted, and the total is
                // the size of StationList, e.g. "3 of 10 selected"; with no library or list the
                // total is 0.
                int numofrowsselected = 0;
                foreach (int rowindex in gvStations.GetSelectedRows())
                {
                    if (rowindex >= 0) numofrowsselected++;
                }
                var numofstations = 0;
                if (_ipLib?.StationList != null)
                {
                    numofstations = _ipLib.StationList.Values.Count;
                }
                gcStations.EmbeddedNavigator.TextStringFormat = String.Format("{0} of {1} selected", numofrowsselected, numofstations);
            }
            catch (Exception exc)
            {
                log.Error("Exception in IPStationConfig.gvStations_SelectionChanged: " + exc);
            }
        }

        /// <summary>
        /// Recurses through nested groups down to data rows (handles &gt;= 0) and selects or
        /// unselects them; any action other than Add or Remove leaves them unchanged.
        /// </summary>
        private void SelectChildRows(int rowHandle, CollectionChangeAction action)
        {
            if (gvStations.IsGroupRow(rowHandle) && gvStations.GetChildRowCount(rowHandle) > 0)
            {
                for (int i = 0; i < gvStations.GetChildRowCount(rowHandle); i++)
                {
                    SelectChildRows(gvStations.GetChildRowHandle(rowHandle, i), action);
                }
            }
            else
            {
                if (rowHandle >= 0)
                {
                    if (action == CollectionChangeAction.Add)
                    {
                        gvStations.SelectRow(rowHandle);
                    }
                    else if (action == CollectionChangeAction.Remove)
                    {
                        gvStations.UnselectRow(rowHandle);
                    }
                }
            }
        }

        private void gvStations_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // Focusing a group row selects it, which raises SelectionChanged and so selects its
            // children.
            if (gvStations.IsGroupRow(e.FocusedRowHandle))
            {
                gvStations.SelectRow(e.FocusedRowHandle);
            }
            // An open custom-message form follows the focused row, with the station supplied by
            // GetStationByRowHandle.
            if (sendCustomMessageForm != null)
            {
                sendCustomMessageForm.MyStation = GetStationByRowHandle(e.FocusedRowHandle);
            }
        }

        /// <summary>
        /// Closes the main window...
        /// </summary>
        /// <param name="sender">The origin of the event</param>
        /// <param name="e">The Event Arguments</param>
        private void btnExit_ItemClick(object sender, ItemClickEventArgs e)
        {
            Close();
        }

        private void subFile_Popup(object sender, EventArgs e)
        {
            subFile.BeginUpdate();
            subFile.Reset();
            // mruindex points at the next MRU entry and advances only when an entry exists at that
            // index, so slots are filled in list order.
            int mruindex = 0;
            for (int i = 0; i < subFile.ItemLinks.Count; i++)
            {
                // Slots are recognised by "[MRU" in their caption, in any letter case; e.g. with
                // two entries and four slots, the first two show file names and the last two are
                // hidden.
                if (subFile.ItemLinks[i].Caption.ToUpper().IndexOf("[MRU") >= 0)
                {
                    try
                    {
                        if (mruindex < Global.Settings.MruRecentSettings.Entries.Count)   //There is MRU-File at index #
                        {
                            MruItem mruItem = Global.Settings.MruRecentSettings.Entries[mruindex] as MruItem;
                            // An entry with an empty file name hides its slot but still uses up
                            // its index.
                            if (mruItem != null && mruItem.FileName.Length > 0)
                            {
                                subFile.ItemLinks[i].Caption = mruItem.TrimmedFileName;
                                // The MruItem is kept in the item's Tag and the slot's shortcut is
                                // removed.
                                subFile.ItemLinks[i].Item.Tag = mruItem;
                                subFile.ItemLinks[i].Item.ItemShortcut = null;
                            }
                            else
                            {
                                subFile.ItemLinks[i].Visible = false;
                            }
                            mruindex++;
                        }
                        else
                        {
                            subFile.ItemLinks[i].Visible = false;
                        }
                    }
                    catch (Exception exc)
                    {
                        log.Error("error creating MRU-menu-entries: " + exc.Message);
                    }
                }
            }
            // BeginUpdate and EndUpdate wrap all caption and visibility changes into one update of
            // the menu.
            subFile.EndUpdate();
        }

        #endregion Events

        #region Button Methods

        private void btnClearSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The station list is cleared through ClearStations without a confirmation prompt.
            ClearStations();
        }

        /// <summary>
        /// Ask for Excel-file and export current grid as file to it...
        /// </summary>
        /// <param name="sender">The origin of the event</param>
        /// <param name="e">The Event Arguments</param>
        private void btntoEXCEL_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                string filter = "Excel files (*.xls)|*.xls|All files (*.*)|*.*";

                string fileName = GetExportFilename(filter);

                // A null fileName skips the export.
                if (fileName != null)
                {
                    // Each column's editor is kept in its Tag and replaced by
                    // _RepositoryItemTextEditForExcelExport for the export; the finally block puts
                    // the editors back even if the export throws.
                    for (int i = 0; i < gvStations.Columns.Count; i++)
                    {
                        gvStations.Columns[i].Tag = gvStations.Columns[i].ColumnEdit;
                        gvStations.Columns[i].ColumnEdit = _RepositoryItemTextEditForExcelExport;
                    }
                    // AutoWidth is off for the xls export, while the HTML export turns it on.
                    gvStations.OptionsPrint.AutoWidth = false;
                    gvStations.ExportToXls(fileName);
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is shown when there is one, otherwise the outer
                // one.
                if (ex.InnerException != null)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.InnerException.Message, "Export error");
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, "Export error");
                }
            }
            finally
            {
                for (int i = 0; i < gvStations.Columns.Count; i++)
                {
                    // Only columns still holding the export editor are restored, so when the swap
                    // never happened the columns keep their current editors.
                    if (gvStations.Columns[i].ColumnEdit == _RepositoryItemTextEditForExcelExport)
                        gvStations.Columns[i].ColumnEdit = gvStations.Columns[i].Tag as RepositoryItem;
                }

                gcStations.Refresh();
            }
        }

        /// <summary>
        /// Ask for HTML-file and export current grid as file to it...
        /// </summary>
        /// <param name="sender">The origin of the event</param>
        /// <param name="e">The Event Arguments</param>
        private void btntoHTML_ItemClick(object sender, ItemClickEventArgs e)
        {
            string filter = "Html files (*.htm;*.html)|*.htm;*.html|All files (*.*)|*.*";
            string fileName = GetExportFilename(filter);
            if (fileName != null)
            {
                gvStations.OptionsPrint.AutoWidth = true;
                gvStations.ExportToHtml(fileName);
            }
        }

        /// <summary>
        /// Ask for text file and export current grid as file to it...
        /// </summary>
        /// <param name="sender">The origin of the event</param>
        /// <param name="e">The Event Arguments</param>
        private void btntoTXT_ItemClick(object sender, ItemClickEventArgs e)
        {
            string filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
            string fileName = GetExportFilename(filter);
            if (fileName != null)
            {
                gvStations.ExportToText(fileName);
            }
        }

        /// <summary>
        /// display "Options" dialog form...
        /// </summary>
        /// <param name="sender">The origin of the event</param>
        /// <param name="e">The Event Arguments</param>
        private void btnOptions_ItemClick(object sender, ItemClickEventArgs e)
        {
            MessageBox.Show("not yet implemented!");
        }

        private void btnAutoQuerySettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Each click flips auto-query and mirrors it on the toggle button; Read Settings is
            // enabled only while auto-query is off.
            Global.Settings.AutoQuerySettings = !Global.Settings.AutoQuerySettings;
            btnAutoQuerySettings.Down = Global.Settings.AutoQuerySettings;
            //if we started with auto-query, we don't need the read-settings button...
            bbiReadSettings.Enabled = !Global.Settings.AutoQuerySettings;
        }

        /// <summary>
        /// display "help" dialog form...
        /// </summary>
        /// <param name="sender">The origin of the event</param>
        /// <param name="e">The Event Arguments</param>
        private void btnHelpTopics_ItemClick(object sender, ItemClickEventArgs e)
        {
            Help.ShowHelp(this, "IPStationConfig.chm");
        }

        /// <summary>
        /// display "about" dialog form...
        /// </summary>
        /// <param name="sender">The origin of the event</param>
        /// <param name="e">The Event Arguments</param>
        private void btnAbout_ItemClick(object sender, ItemClickEventArgs e)
        {
            AboutForm aboutForm = new AboutForm();
            // The About box is shown modally with this form as its owner.
            aboutForm.ShowDialog(this);
        }

        private void btnshowlog_ItemClick(object sender, ItemClickEventArgs e)
        {
            MessageBox.Show("no longer available...");
        }

        private void btnAllowGridCustomization_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Each click toggles the grid's column menu on or off.
            gvStations.OptionsMenu.EnableColumnMenu = !gvStations.OptionsMenu.EnableColumnMenu;
        }

        private void btnHideCImenu_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The CI submenu and the invisible band are hidden together, and no handler in this
            // class shows them again.
            subCI.Visibility = BarItemVisibility.Never;
            gridBandInvisible.Visible = false;
        }

        #endregion Button Methods

        #region GuiStatus

        private void ShowBalloonHelp(string caption, string text, Image image, int timeout)
        {
        }

        private void ShowBalloonHelp(string caption, string text, Icon icon, int timeout)
        {
            // The Icon overload converts the icon to a bitmap and forwards the call to the Image
            // overload.
            ShowBalloonHelp(caption, text, icon.ToBitmap(), timeout);
        }

        public NetStatusE NetStatus
        {
            get
            {
                return _NetStatus;
            }
            set
            {
                // Work happens only on a real change, so assigning the same value again shows no
                // new balloon; IsNetOk is kept in step and is true only for Ok.
                if (_NetStatus != value)
                {
                    _NetStatus = value;
                    IsNetOk = _NetStatus == NetStatusE.Ok;
                    switch (value)
                    {
                        case NetStatusE.Ok: break;

                        case NetStatusE.Unknown:
                            // The balloon text includes info on the adapter selected in
                            // barListItemAdapters, looked up in adapterList by its ItemIndex.
                            ShowBalloonHelp("Unknown network status", Device.GetAdapterInfo(adapterList[barListItemAdapters.ItemIndex]) + "\r\n\r\nPlease check your network and/or select a different adapter...", SystemIcons.Question, 10000);
                            break;

                        case NetStatusE.Broken:
                            ShowBalloonHelp("The network connection is broken!", Device.GetAdapterInfo(adapterList[barListItemAdapters.ItemIndex]), SystemIcons.Warning, 10000);
                            break;

                        case NetStatusE.Error:
                            ShowBalloonHelp("Network error!", Device.GetAdapterInfo(adapterList[barListItemAdapters.ItemIndex]), SystemIcons.Error, 10000);
                            break;
                    }
                }
            }
        }
        private void SetBarStaticItemNet(Image image, string caption)
        {
            // Glyph and caption are assigned only when they differ from the current ones, so
            // unchanged values are not set again.
            if (barStaticItemNet.Glyph != image)
            {
                barStaticItemNet.Glyph = image;
            }
            if (barStaticItemNet.Caption != caption)
            {
                barStaticItemNet.Caption = caption;
            }
        }

        #endregion GuiStatus
    }
}
