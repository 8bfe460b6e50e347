/*
 * Sends a broadcast ARP request through the pcap adapter to find stations, loads saved settings
 * into the form at startup, and binds station dictionaries to the banded grid. Remote queries run
 * one address at a time: each reply goes from SetDatasource to
 * SetDatasourceAfterQueryRemoteStations, which removes the answered address from
 * _listOfIpAddresses, adds the station to _stationsToDisplay, and calls DoFurtherActions to query
 * the next address or, when none remain, show the results. The default-value buttons and the
 * cell-edit handler copy one value into every selected row. They set _DisableRowValueChangedEvent
 * while writing so that their own writes do not fan out again. Ping runs on a background thread
 * and writes its results back through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Principal;
using Lanbevel.Communication.IPCommunication;
using Lanbevel.Communication.IPStationCommunication;
using Lanbevel.Communication.WinPcap;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting.Export;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Base;

namespace IPStationConfig.IPStation
{
    public partial class IPStationConfigForm : DevExpress.XtraEditors.XtraForm
    {
        private void QueryStationsThread()
        {
            // Sets the library-wide static flag before the raw broadcast frame is built and sent.
            IPLibrary.SendRawEther = true;
            // Both text boxes are read inside one Invoke, so the control access runs on the UI
            // thread while this method runs on a worker thread.
            string[] placeholderTexts = (string[])Invoke(new Func<string[]>(() => new[] { this.tbPlaceholderStart.Text, this.tbPlaceholderIncrement.Text }));
            int start, increment;
            // Resets the {n} placeholder counter from the text boxes, when they are numeric.
            if (int.TryParse(placeholderTexts[0], out start) && int.TryParse(placeholderTexts[1], out increment))
                Misc.SetPlaceholderValues(start, increment, 0);
            //broadcast
            byte[] buffer = new byte[]       
            { 255, 255, 255, 255, 255, 255,  //Dest MAC (broadcast MAC)          
	          myMac[0],myMac[1],myMac[2],myMac[3],myMac[4],myMac[5],  //Source MAC (my MAC)          
	          8,6,  //Protocol (ARP for 0x806)          
	          0,1, 
	          8,0, //Protocol type ip = 0x0800(IPV4)
	          6, //hardware size
	          4,  //Protocol size
	          0,1,//request
	          myMac[0],myMac[1],myMac[2],myMac[3],myMac[4],myMac[5],// Source MAC = my MAC
	          myIP[0],myIP[1],myIP[2],myIP[3], //Source IP = my IP
           	 0,0,0,0,0,0, //request: Mac = nulls
	          255,255,255,255}; //request: IP = 255.255.255.255 
            log.Debug("---searching for IP-Stations (Broadcast)---");

            // This method only sends the frame and logs the result. Replies are not read here, and
            // a failed send is logged but not reported to the caller.
            if (pcap.SendPacket(buffer, "broadcast"))
            {
                log.Debug("Sent: " + Misc.ByteArrayToHexString(buffer));
            }
            else
            {
                log.Error("#ER# Send unsuccessful");
            }
        }

        /// <summary>
        /// The setter keeps the form's copy and _ipLib.MyMac pointing at the same array. Assigning
        /// _ipLib.MyMac directly would let the two diverge, because the getter reads only the
        /// form's field.
        /// </summary>
        public byte[] myMac
        {
            get { return _myMac; }
            set
            {
                _myMac = value;
                _ipLib.MyMac = _myMac;
            }
        }

        /// <summary>
        /// Works like myMac: the form's field and _ipLib.MyIP are kept in step by the setter, and
        /// the getter returns the form's field.
        /// </summary>
        public byte[] myIP
        {
            get { return _myIP; }
            set
            {
                _myIP = value;
                _ipLib.MyIP = _myIP;
            }
        }

        /// <summary>
        /// Has no backing field in the form. The adapter lives in _ipLib, so a null value means no
        /// adapter has been opened yet.
        /// </summary>
        public dotnetWinpCap pcap
        {
            get { return _ipLib.Pcap; }
            set { _ipLib.Pcap = value; }
        }

        private void IPStationConfigForm_Load(object sender, EventArgs e)
        {
            log.Info("started!");

            //only use one core (for welss-software test-reasons)
            var rand = new Random();
            // Picks one random core as a one-bit mask. For example, with 4 cores rand.Next returns
            // 0 to 3, giving a mask of 1, 2, 4 or 8.
            int processorId = 1 << rand.Next(Environment.ProcessorCount);
            Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)processorId;

            // Stays false during setup and becomes true only after all controls and events are set
            // up below.
            IsNetOk = false;

            Global.ReadSettings();
            if (Global.Settings.WindowSize != Size.Empty) Size = Global.Settings.WindowSize;
            if (Global.Settings.WindowLocation != Point.Empty) Location = Global.Settings.WindowLocation;
            if (Global.Settings.FullScreen) WindowState = FormWindowState.Maximized;
            // Runs after the saved size and location are applied. If the restored bounds touch no
            // connected screen, the window is moved to 100,100 so it stays reachable.
            if (!Screen.AllScreens.Any(f => f.Bounds.IntersectsWith(Bounds))) Location = new Point(100, 100);

            tbDefaultIP.Text = Global.Settings.DefaultIPAddress;
            tbDefaultSubnet.Text = Global.Settings.DefaultSubnetMask;
            tbDefaultRouterIP.Text = Global.Settings.DefaultRouterIP;
            tbDefaultCentralIP.Text = Global.Settings.DefaultCentralIP;
            tbDefaultFirstPort.Text = Global.Settings.DefaultFirstPort.ToString();
            tbPingTargetIP.Text = Global.Settings.PingTargetIP
                ;
            // Placeholder start and increment are written back as text. QueryStationsThread later
            // uses them only if both parse as integers.
            WriteSettingsType = Global.Settings.WriteSettingsType;
            tbDefaultCallNr.Text = Global.Settings.DefaultCallNrString;
            tbDefaultDesc.Text = Global.Settings.DefaultDescriptionString;
            tbPlaceholderStart.Text = Global.Settings.DefaultInitialValue.ToString();
            tbPlaceholderIncrement.Text = Global.Settings.DefaultIncrement.ToString();

            barToolBar.DockStyle = Global.Settings.ToolBarDockStyle;

            // am Beginn ausblenden
            navBarGroupCustomMsg.Visible = false;

            // Adapters are listed only when no pcap adapter is open yet. The display strings are
            // copied into the toolbar list in the same order as adapterList, so a list index is
            // also an adapterList index.
            if (pcap == null)
            {
                adapterList = IPLibrary.FindAllDevs();
                var adapterNames = new object[adapterList.Count];
                for (int i = 0; i <= adapterList.Count - 1; i++)
                {
                    adapterNames[i] = adapterList[i].ToString();
                }
                barListItemAdapters.Strings.AddRange(adapterNames);
            }
            if (barListItemAdapters.Strings.Count > 0)
            {
                //search for settingsexisting device
                for (int i = 0; i < adapterList.Count; i++)
                {
                    // Reopens the adapter saved in the settings by simulating a click on its list
                    // index. If several adapters share the saved GUID, the handler runs once for
                    // each.
                    if (adapterList[i].NameGuid == Global.Settings.DeviceName)
                    {
                        barListItem_ListItemClick(barListItemAdapters, new ListItemClickEventArgs(new BarListItem(), i));
                    }
                }
            }

            btnAutoQuerySettings.Down = Global.Settings.AutoQuerySettings;
            // When settings are queried automatically, the manual read button is disabled.
            bbiReadSettings.Enabled = !Global.Settings.AutoQuerySettings;

            // One editor instance is shared by all IP-address columns of the grid.
            var repositoryItemTextEditIp = new Controls.RepositoryItemTextEditIP();
            colIpAddress.ColumnEdit = repositoryItemTextEditIp;
            colSubnetMask.ColumnEdit = repositoryItemTextEditIp;
            colRouterIp.ColumnEdit = repositoryItemTextEditIp;
            colCardIp.ColumnEdit = repositoryItemTextEditIp;
            colCardIp2.ColumnEdit = repositoryItemTextEditIp;
            colCardIp3.ColumnEdit = repositoryItemTextEditIp;
            colSnmpIp.ColumnEdit = repositoryItemTextEditIp;
            colSnmpSubnetMask.ColumnEdit = repositoryItemTextEditIp;
            colSnmpTrapIp1.ColumnEdit = repositoryItemTextEditIp;
            colSnmpTrapIp2.ColumnEdit = repositoryItemTextEditIp;

            //Events
            Station.StatusChanged += StationStatusChangedEvent;

            subCI.Visibility = BarItemVisibility.Never;
            subBCT.Visibility = BarItemVisibility.Never;

            IsNetOk = true;

            // Tooltip text for the placeholder fields. Its example shows {ip4}=123 and {port}=1121
            // producing 1123/1221, with {n:000} giving 001 on the first loop pass.
            var help = "possible placeholders for customizing CallNr and Description strings:\r\n"
                       + "   {ip1} ... IP-Address, first byte\r\n   {ip2} (to {ip4} ... IP-Address,  2nd (to 4th) byte\r\n"
                       + "   {sn1} (to {sn4} ... Subnet Mask, 1st (to 4th) byte\r\n   {ce1} (to {ce4} ... Central-IP,  1st (to 4th) byte\r\n"
                       + "   {rt1} (to {rt4} ... Router-IP,   1st (to 4th) byte\r\n   {mac1} (to {mac6}) ... MAC-Address, 1st (to 6th) byte\r\n"
                       + "   {port}\t... FirstPort\r\n   {n} ... Auto-Increment (InitialValue+Increment)\r\n"
                       + "(optional format specifiers before closig bracket are possible - see help for details)\r\n\r\n"
                       + "example: 'Box# 1{ip4}/{port} {n:000}' results in 'Box# 1123/1221 001'\r\n"
                       + "         (if ip=xxx.xxx.xxx.123, port=1121, first loop-pass)";

            tbDefaultCallNr.ToolTip = help;
            tbDefaultDesc.ToolTip = help;
            tbPlaceholderStart.ToolTip = help;
            tbPlaceholderIncrement.ToolTip = help;

            //specifiy combo boxes
            //SpeedDuplex
            repositoryItemComboBoxSpeedDuplex.Items.Clear();
            // The combo items are the dictionary values in enumeration order, so the cell shows
            // the display text and not the key.
            foreach (var item in Station.SpeedDuplexDict.Values)
            {
                repositoryItemComboBoxSpeedDuplex.Items.Add(item);
            }

            //Boot-Mode
            repositoryItemComboBoxBootMode.Items.Clear();
            foreach (var item in Station.BootModeDict.Values)
            {
                repositoryItemComboBoxBootMode.Items.Add(item);
            }

            dockPanelDetailView.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Hidden;

            var first = true;
            // Adds one toggle button to the toolbar for each band that has a tag. A tag that is
            // empty after removing spaces is skipped. The band object is kept in the button's Tag
            // so the click handler can reach it.
            foreach (DevExpress.XtraGrid.Views.BandedGrid.GridBand b in this.gvStations.Bands)
            {
                if (b.Tag == null || b.Tag.ToString().Replace(" ", "").Length == 0)
                {
                    continue;
                }
                var addedItem = new BarCheckItem(this.barManager, true)
                {
                    Caption = b.Tag.ToString(),
                    Name = "barCheckItemShowBand_" + b.Tag,
                    Visibility = BarItemVisibility.Always,
                    Tag = b
                };

                addedItem.ItemClick
                       += this.barButtonItemShowBand_ItemClick;
                this.barToolBar.AddItem(addedItem);

                if (first)
                {
                    // Only the first added toggle starts a new group, which puts a single
                    // separator before the whole set of band buttons.
                    addedItem.Links[0].BeginGroup = true;
                }

                first = false;
            }
        }

        /// <summary>
        /// Band is hide- or shown
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void barButtonItemShowBand_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The button's Down state becomes the band's Visible state. The band is taken from the
            // Tag that was set when the button was built.
            var item = e.Item as BarCheckItem;
            if (item != null)
            {
                (item.Tag as DevExpress.XtraGrid.Views.BandedGrid.GridBand).Visible
                    = item.Down;
            }
        }

        /// <summary>
        /// sets the stations to the datasource
        /// </summary>
        /// <param name="stations">stations</param>
        private void SetDatasource(Dictionary<string, Station> stations)
        {
            // Binds without preselecting any rows.
            SetDatasource(stations, false);
        }

        /// <summary>
        /// Returns true only when there are exactly six parts and they join, without separators,
        /// into CommendDefaultMacWithoutColon. A station key split on ':' supplies the parts. Any
        /// exception is shown in a message box and the method returns false.
        /// </summary>
        private bool IsCommendDefaultMacAddress(IReadOnlyList<string> macParts)
        {
            try
            {
                if (macParts.Count != 6)
                {
                    return false;
                }
                var joinedMac = string.Join(string.Empty, macParts.ToArray());
                return joinedMac == CommendDefaultMacWithoutColon;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error while checking MAC Address");  
            }
            return false;
        }

        private void RemoveStationFromListOfIpAddresses(Dictionary<string, Station> stations, out string stationKey, out Station stationData)
        {
            stationKey = string.Empty;
            stationData = null;
            try
            {
                foreach (var entry in stations)
                {
                    var station = entry.Value;
                    if (station == null)
                    {
                        continue;
                    }
                    for (var i = 0; i < _listOfIpAddresses.Count; i++)
                    {
                        var ipAddressWithoutPort = _listOfIpAddresses[i];
                        if (ipAddressWithoutPort.IndexOf(":", StringComparison.Ordinal) > -1)
                        {
                            ipAddressWithoutPort = ipAddressWithoutPort.Substring(0, ipAddressWithoutPort.IndexOf(':'));
                        }

                        if (station.IPAddressReal == ipAddressWithoutPort)
                        {
                            _listOfIpAddresses.RemoveAt(i);
                            stationKey = entry.Key;
                            stationData = entry.Value;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Cannot remove IP address from \"_listOfIpAddresses\"!");
            }
        }

        /// <summary>
        /// Continues the sequential remote query. While addresses remain, it asks for the first
        /// one, and that reply comes back through SetDatasource. When the queue is empty, it
        /// replaces _ipLib.StationList with _stationsToDisplay, binds the grid, re-enables the menu
        /// and clears the querying flag.
        /// </summary>
        private void DoFurtherActions()
        {
            if (_ipLib == null)
            {
                MessageBox.Show("\"IPLibrary\" is null!", "Error while doing further work for quering remote stations");
                return;
            }
            if (gcStations == null)
            {
                MessageBox.Show("\"MyGridControl\" is null!", "Error while doing further work for quering remote stations");
                return;
            }
            try
            {
                if (_listOfIpAddresses.Count > 0)
                {
                    GetStationData(_listOfIpAddresses[0]);
                }
                else
                {
                    _ipLib.StationList.Clear();
                    foreach (var entry in _stationsToDisplay)
                    {
                        _ipLib.StationList.Add(entry.Key, entry.Value);
                    }
                    gcStations.DataSource = StationsToList(_stationsToDisplay);
                    // From now on, SetDatasource sends every later call through
                    // SetDatasourceAfterQueryRemoteStations instead of binding directly.
                    _queryRemoteStationsDisplayed = true;
                    if (_currentQueryAction == CurrentQueryAction.QueryRemoteStations)
                    {
                        CopyStationsToStationsOld();
                    }
                    SetEnableStateOfMenuButtons(true);
                    _queryingRemoteStations = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Exeption while doing further work for quering remote stations");
            }
        }

        /// <summary>
        /// Handles one reply from a remote query. If no station key is the default MAC and the
        /// station was reachable, the reply is ignored and the next query is not started. If the
        /// station was unreachable, its address is dropped from the queue without adding a station.
        /// Otherwise the matched station is added to _stationsToDisplay. In both of the last two
        /// cases DoFurtherActions moves the query along.
        /// </summary>
        private void SetDatasourceAfterQueryRemoteStations(Dictionary<string, Station> stations)
        {
            try
            {
                var stationKey = string.Empty;
                var stationData = (Station)null;
                if (stations.All(item => ! IsCommendDefaultMacAddress(item.Key.Split(':'))) && !_stationNotReachable)
                {
                    return;
                }
                if (_stationNotReachable)
                {
                    _stationNotReachable = false;
                    RemoveStationFromListOfIpAddresses(stations, out stationKey, out stationData);
                    DoFurtherActions();
                    return;
                }
                RemoveStationFromListOfIpAddresses(stations, out stationKey, out stationData);
                if (! string.IsNullOrEmpty(stationKey) && stationData != null)
                {
                    // Dictionary Add throws if the key is already present. Such an exception ends
                    // in the catch below, and the next query is then not started.
                    _stationsToDisplay.Add(stationKey, stationData);
                }
                DoFurtherActions();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Cannot set datasource after quering remote stations!");
            }
        }

        private void SetDatasource(Dictionary<string, Station> stations, bool selectRowsWithPassword)
        {
            // Marshals to the UI thread with a synchronous Invoke, so the caller waits until the
            // grid is updated.
            if (InvokeRequired)
            {
                Invoke(new SetDatasourceDelegate(SetDatasource), new object[] {stations, selectRowsWithPassword});
                return;
            }

            if (gvStations == null)
            {
                MessageBox.Show("\"MyGridControl\" is null!", "Error on setting Datasource");
                return;
            }
            if (gcStations == null)
            {
                MessageBox.Show("\"MyBandedGridView\" is null!", "Error on setting Datasource");
                return;
            }

            try
            {
                gcStations.BeginUpdate();
                // Resets the navigator text to "0 of 0 selected" before the new data is bound.
                gcStations.EmbeddedNavigator.TextStringFormat = string.Format("{0} of {1} selected", 0, 0);
                if (stations == null)
                {
                    gcStations.DataSource = null;
                }
                else
                {
                    // Binds directly only when no remote query addresses are pending and remote
                    // results have not been shown. Otherwise the dictionary is treated as a reply
                    // to the remote query.
                    if (_listOfIpAddresses.Count == 0 && ! _queryRemoteStationsDisplayed)
                    {
                        gcStations.DataSource = StationsToList(stations);
                    }
                    else
                    {
                        SetDatasourceAfterQueryRemoteStations(stations);
                    }
                }

                //select Rows with password
                if (selectRowsWithPassword)
                {
                    gvStations.ClearSelection();

                    var firstRow = -1;
                    // Loops over visible indices. Non-negative handles are data rows, and group
                    // rows are skipped. firstRow becomes the first data row whether or not it has
                    // a password, and focus moves there.
                    for (var i = 0; i < gvStations.RowCount; i++)
                    {
                        var handle = gvStations.GetVisibleRowHandle(i);
                        if (handle >= 0) //selectable
                        {
                            var station = GetStationByRowHandle(handle);
                            if (station != null && station.StoredPassword != String.Empty)
                                gvStations.SelectRow(handle);
                            if (firstRow == -1)
                                firstRow = handle;
                        }
                    }

                    if (firstRow >= 0)
                        gvStations.FocusedRowHandle = firstRow;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Cannot set datasource!");
            }
            finally
            {
                // Always pairs the BeginUpdate above, even when binding fails. After remote
                // results have been shown, the warning appears on every call while
                // _allStationsReceived is false.
                gcStations.EndUpdate();
                if (_queryRemoteStationsDisplayed && ! _allStationsReceived)
                {
                    MessageBox.Show("Not all devices were received!", "IPStationConfig", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// The argument is ignored. When re-posted to the UI thread, null is passed. BeginInvoke
        /// queues the call without waiting, unlike the Invoke used in SetDatasource.
        /// </summary>
        private void UpdateDataGrid(object dummy)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateDataGridDelegate(UpdateDataGrid), new object[] {null});
                return;
            }

            // The first call binds _ipLib.StationList. Later calls only ask the view to relayout,
            // so changes to the already bound stations are redrawn.
            if (gcStations.DataSource == null)
            {
                gcStations.DataSource = StationsToList(_ipLib.StationList);
            }
            else
            {
                gcStations.MainView.LayoutChanged();
            }
        }

        private void gvStations_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            var rowhandle = e.RowHandle;
            // Negative handles are not data rows, so only real rows have their edits copied.
            if (rowhandle < 0 || rowhandle == int.MinValue)
            {
                return;
            }
            // Set while this handler or a default-value button writes cells. Each SetRowCellValue
            // raises this event again, and without the guard every copy would copy itself to all
            // selected rows once more.
            if (_DisableRowValueChangedEvent)
            {
                return;
            }

            try
            {
                _DisableRowValueChangedEvent = true;
                gcStations.SuspendLayout();
                gvStations.BeginUpdate();

                //datagrid sorts itself automaticly (depending on sorted column)
                //if the column is empty this occurs for every single key press
                //this behavior also results in wrong selected rows
                //therefore we disable the sort
                if (gvStations.OptionsBehavior.ImmediateUpdateRowPosition)
                {
                    gvStations.BeginSort();
                }
                // Copies the edited value into every other selected row. With one row selected
                // there is nothing to copy.
                if (gvStations.SelectedRowsCount > 1)
                {
                    foreach (int row in gvStations.GetSelectedRows())
                    {
                        if (row != e.RowHandle)
                        {
                            gvStations.SetRowCellValue(row, e.Column, e.Value);
                        }
                    }
                }
            }
            finally
            {
                // The flag is cleared and the sort, update and layout calls are ended in finally,
                // so a failed copy cannot leave the grid frozen or the handler disabled.
                _DisableRowValueChangedEvent = false;
                gvStations.EndUpdate();
                if (gvStations.OptionsBehavior.ImmediateUpdateRowPosition)
                {
                    gvStations.EndSort();
                }
                gcStations.ResumeLayout();
            }
        }

        private void gvStations_RowStyle(object sender, RowStyleEventArgs e)
        {
            try
            {
                // Colors only the auto-filter row. Setting BackColor2 as well makes the row one
                // solid color instead of a gradient. Any exception is ignored, so styling never
                // interrupts drawing.
                if (e.RowHandle == GridControl.AutoFilterRowHandle)
                {
                    e.Appearance.BackColor = System.Drawing.Color.LightYellow;
                    e.Appearance.BackColor2 = System.Drawing.Color.LightYellow;
                }
            }
            catch { }
        }

        #region Station Options - Buttons for setting default values

        private void btSetDefaultIP_Click(object sender, EventArgs e)
        {
            if (gvStations.SelectedRowsCount <= 0) return;

            // prepare IP string
            string[] octets = tbDefaultIP.Text.Replace(" ", "").Split(new Char[] { '.' });
            string ip = "";
            // The last octet is parsed on its own so it can be increased for each selected row.
            // Byte.Parse throws for values above 255, and octets[3] throws if the text has fewer than
            // four parts.
            int lastbyte = Byte.Parse(octets[3]);
            for (int i = 0; i < 3; i++)
            {
                int octet = Byte.Parse(octets[i]);
                if ((octet >= 0) && (octet <= 255))
                    ip = ip + octet.ToString() + ".";
            }
            // update grid view
            try
            {
                _DisableRowValueChangedEvent = true;
                if (gvStations.OptionsBehavior.ImmediateUpdateRowPosition)
                {
                    gvStations.BeginSort();
                }
                // Rows are written in the order GetSelectedRows returns them. With auto-increment
                // and three selected rows starting at 10, they receive .10, .11 and .12. Once the
                // last byte reaches 255 it stops growing, so every remaining row gets .255.
                foreach (int row in gvStations.GetSelectedRows())
                {
                    if (row >= 0 && row != int.MinValue)
                    {
                        gvStations.SetRowCellValue(row, "IPAddress", ip + lastbyte);
                        if (cbAutoIncrementIP.Checked && lastbyte < 255)
                        {
                            lastbyte++; 
                        }
                    }
                }
            }
            finally
            {
                // Runs even if a write fails. It refreshes the bound data and then clears the
                // guard, so CellValueChanged works normally again.
                RefreshDataSource();
                _DisableRowValueChangedEvent = false;
                if (gvStations.OptionsBehavior.ImmediateUpdateRowPosition)
                {
                    gvStations.EndSort();
                }
            }
        }

        /// <summary>
        /// Writes the default subnet text, with spaces removed, into every selected data row. The
        /// text is not checked here. The guard flag keeps CellValueChanged from copying each write
        /// again.
        /// </summary>
        private void btSetDefaultSubnet_Click(object sender, EventArgs e)
        {
            if (gvStations.SelectedRowsCount <= 0) return;

            // update grid-view
            try
            {
                _DisableRowValueChangedEvent = true;
                if (gvStations.OptionsBehavior.ImmediateUpdateRowPosition)
                {
                    gvStations.BeginSort();
                }

                foreach (int row in gvStations.GetSelectedRows())
                {
                    if (row >= 0 && row != int.MinValue)
                    {
                        gvStations.SetRowCellValue(row, "SubnetMask", tbDefaultSubnet.Text.Replace(" ", ""));
                    }
                }
            }
            finally
            {
                RefreshDataSource();
                _DisableRowValueChangedEvent = false;
                if (gvStations.OptionsBehavior.ImmediateUpdateRowPosition)
                {
                    gvStations.EndSort();
                }
            }
        }

        /// <summary>
        /// Same pattern as the subnet button, but for RouterIP. Here the sort is suspended before
        /// the guard flag is set.
        /// </summary>
        private void btSetDefaultRouterIP_Click(object sender, EventArgs e)
        {
            if (gvStations.SelectedRowsCount <= 0) return;

            try
            {
                if (gvStations.OptionsBehavior.ImmediateUpdateRowPosition)
                {
                    gvStations.BeginSort();
                }
                _DisableRowValueChangedEvent = true;
                foreach (int row in gvStations.GetSelectedRows())
                {
                    if (row >= 0 && row != int.MinValue)
                    {
                        gvStations.SetRowCellValue(row, "RouterIP", tbDefaultRouterIP.Text.Replace(" ", ""));
                    }
                }
            }
            finally
            {
                RefreshDataSource();
                _DisableRowValueChangedEvent = false;
                if (gvStations.OptionsBehavior.ImmediateUpdateRowPosition)
                {
                    gvStations.EndSort();
                }
            }
        }

        /// <summary>
        /// Writes the default central IP text, with spaces removed, into each selected data row,
        /// using the same guard and sort suspension as the other default buttons.
        /// </summary>
        private void btSetDefaultCentralIP_Click(object sender, EventArgs e)
        {
            if (gvStations.SelectedRowsCount <= 0) return;

            try
            {
                _DisableRowValueChangedEvent = true;
                if (gvStations.OptionsBehavior.ImmediateUpdateRowPosition)
                {
                    gvStations.BeginSort();
                }

                foreach (int row in gvStations.GetSelectedRows())
                {
                    if (row >= 0 && row != int.MinValue)
                    {
                        gvStations.SetRowCellValue(row, "CentralIP", tbDefaultCentralIP.Text.Replace(" ", ""));
                    }
                }
            }
            finally
            {
                RefreshDataSource();
                _DisableRowValueChangedEvent = false;
                if (gvStations.OptionsBehavior.ImmediateUpdateRowPosition)
                {
                    gvStations.EndSort();
                }
            }
        }

        /// <summary>
        /// The port is written as text with spaces removed. It is not parsed here, so any
        /// conversion happens when the cell value is stored.
        /// </summary>
        private void btSetDefaultFirstPort_Click(object sender, EventArgs e)
        {
            if (gvStations.SelectedRowsCount <= 0) return;

            try
            {
                _DisableRowValueChangedEvent = true;
                if (gvStations.OptionsBehavior.ImmediateUpdateRowPosition)
                {
                    gvStations.BeginSort();
                }

                foreach (int row in gvStations.GetSelectedRows())
                {
                    if (row >= 0 && row != int.MinValue)
                    {
                        gvStations.SetRowCellValue(row, "FirstPort", tbDefaultFirstPort.Text.Replace(" ", ""));
                    }
                }
            }
            finally
            {
                RefreshDataSource();
                _DisableRowValueChangedEvent = false;
                if (gvStations.OptionsBehavior.ImmediateUpdateRowPosition)
                {
                    gvStations.EndSort();
                }
            }
        }

        #endregion

        #region Ping functions

        /// <summary>
        /// executes the ping
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void btPing_Click(object sender, EventArgs e)
        {
            
            try
            {
                // Clears the result field, then starts the worker. The ping output itself is
                // appended to mePingError by the thread.
                tbPingResult.Text = "---";
                // A background thread does not keep the process alive, so closing the form ends a
                // ping in progress.
                var thr = new Thread(PingThread) { Name = "pingThread", IsBackground = true };
                thr.Start();
            }
            catch
            {
            }
            finally
            {
                SetPingButton(true);
            }
        }

        private void PingThread()
        {
            try
            {
                SetPingButton(false);
                // Empties the output box on the UI thread before the new results are appended.
                Invoke(new Action(mePingError.ResetText));

                // The target text is read on the UI thread, and spaces are removed before parsing.
                // An unparsable address stops the thread after a single message.
                string ip = ((string)Invoke(new Func<string>(() => tbPingTargetIP.Text))).Replace(" ", string.Empty);
                var ping = new Ping();
                System.Net.IPAddress pingTarget;
                if (!IPAddress.TryParse(ip, out pingTarget))
                {
                    AppendPingResult("invalid IP address");
                    return;
                }
                // Sends four pings one second apart. Each result is followed by a line break, so
                // the output shows one line per attempt.
                for (int i = 0; i < 4; i++)
                {
                    PingReply reply = ping.Send(pingTarget);
                    if (reply.Status == IPStatus.Success)
                    {
                        // Round trips of 0 or 1 ms are both shown as "1". A failed ping shows the
                        // status name instead of a time.
                        string pingtime = reply.RoundtripTime <= 1 ? "1" : reply.RoundtripTime.ToString();
                        AppendPingResult("time = " + pingtime + " ms");
                    }
                    else
                        AppendPingResult(reply.Status.ToString());

                    AppendPingResult("\r\n");
                    Thread.Sleep(1000);
                }
            }
            finally
            {
                // Runs whether the loop finishes, returns early or throws, so the button is
                // restored after each run.
                SetPingButton(true);
            }
        }

        private void AppendPingResult(string text)
        {
            // Marshals each append synchronously, so lines appear in the order they are produced.
            // New text is added to the existing content, which PingThread clears at the start of
            // each run.
            if (InvokeRequired)
            {
                Invoke(new Action<string>(AppendPingResult), text);
                return;
            }
            mePingError.Text = mePingError.Text + text;
        }

        #endregion

    }
}
