namespace Lanbevel.Communication.Configuration.Editor
{
    using Lanbevel.Common.Contracts;
    using Lanbevel.Communication.Common;
    using Lanbevel.Communication.Contract;
    using Lanbevel.ISQuery;
    using Lanbevel.MultiLanguage;
    using Lanbevel.Utils;
    using Lanbevel.Utils.Collections.Generic;
    using Lanbevel.Utils.Functions;
    using Lanbevel.Utils.Misc;
    using DevExpress.Data;
    using DevExpress.LookAndFeel;
    using DevExpress.Utils;
    using DevExpress.Utils.Menu;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraTab;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Tool to manage configuration of multiple Intercom Servers in a network
    /// </summary>
    public partial class ISQueryForm : XtraForm
    {
        private static readonly ILog Logger = LogManager.GetLogger("ISQueryForm");

        #region instance variables

        private MappedComAdapterConfiguration _config;
        private IPServerDetails _servers;
        private NetDevice _curNetDevice;

        private IList<NetDevice> _netDevices = new List<NetDevice>();
        private IPServerDetail _tunneledServer;
        private DialogStates _dialogState;

        private IDictionary<GridColumn, QueryProperties> _trackedCols =
            new Dictionary<GridColumn, QueryProperties>();

        private string _curNetAddress = "";
        private string _curMACAddress = "";

        /// <summary>
        /// Queue for query state create operations
        /// </summary>
        private DecouplingActionQueue<QueryStateEventArgs> _configQueryQueue;
        #endregion

        #region constructor, load and closing
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="config"></param>
        /// <param name="currentNetworkInterface"></param>
        public ISQueryForm(
            MappedComAdapterConfiguration config,
            string currentNetworkInterface)
        {
            InitializeComponent();

            // initialize gui with multi language strings
            MultiLang.Translate(this);

            // Only these columns are checked for pending changes in RowCellStyle; all other
            // columns are never coloured.
            _trackedCols.Add(colIPAddress, QueryProperties.IPAddress);
            _trackedCols.Add(colSubnetMask, QueryProperties.SubnetMask);
            _trackedCols.Add(colRouterIP, QueryProperties.RouterIP);
            _trackedCols.Add(colDescription, QueryProperties.Name);

            _config = config;
            CurrentNetworkInterface = currentNetworkInterface;

            // Config events are only enqueued by _config_QueryState. HandleQueryState dequeues
            // them later, so the raising thread is not blocked by UI work.
            _configQueryQueue = new DecouplingActionQueue<QueryStateEventArgs>(HandleQueryState, "Handling Query State");

            this.Text = MultiLang.Text("ISQueryForm.Text");
            btnClose.Text = MultiLang.Text("ISQueryForm.btnClose.Text");
            btnCloseTunnel.Text = MultiLang.Text("ISQueryForm.btnCloseTunnel.Text");
            btnOpenTunnel.Text = MultiLang.Text("ISQueryForm.btnOpenTunnel.Text");
            btnQueryNetwork.Text = MultiLang.Text("ISQueryForm.btnQueryNetwork.Text");
            btnWriteChanges.Text = MultiLang.Text("ISQueryForm.btnWriteChanges.Text");
            colNetAddress.Caption = MultiLang.Text("ISQueryForm.colNetAddress.Caption");
            colServerID.Caption = MultiLang.Text("ISQueryForm.colServerID.Caption");
            colServerType.Caption = MultiLang.Text("ISQueryForm.colServerType.Caption");
            colTunnelIP.Caption = MultiLang.Text("ISQueryForm.colTunnelIP.Caption");
            colTunnelOwner.Caption = MultiLang.Text("ISQueryForm.colTunnelOwner.Caption");
            colDescription.Caption = MultiLang.Text("ISQueryForm.colDescription.Caption");
            colMacAddress.Caption = MultiLang.Text("ISQueryForm.colMacAddress.Caption");
            colIPAddress.Caption = MultiLang.Text("ISQueryForm.colIPAddress.Caption");
            colSubnetMask.Caption = MultiLang.Text("ISQueryForm.colSubnetMask.Caption");
            colRouterIP.Caption = MultiLang.Text("ISQueryForm.colRouterIPAddress.Caption");
            groupNetwork.Text = MultiLang.Text("ISQueryForm.groupNetwork.Text");
            progressFull.EditValue = MultiLang.Text("ISQueryForm.progressFull.EditValue");
            xtraTabISs.Text = MultiLang.Text("ISQueryForm.xtraTabISs.Text");
        }

        /// <summary>
        /// Load event handler
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void ISQueryForm_Load(object sender, EventArgs e)
        {
            try
            {
                int i = 0;

                // The saved layout is restored before any data is bound.
                RestoreLayout(); // restore last grid view layout

                // Devices without an address are dropped. Combo indices follow _netDevices
                // indices, which cmbNetAdapter_SelectedIndexChanged relies on.
                _config.GetNetworkDevices().Where(device => (device?.Address != null)).ToList().ForEach(item => _netDevices.Add(item));
                if (_netDevices != null && _netDevices.Count > 0)
                {
                    NetDevice curDev = null;
                    foreach (NetDevice dev in _netDevices)
                    {
                        String curMac = Conversions.MacAddressBytesToString(dev.MacAddress);
                        // CurrentNetworkInterface holds a MAC string from the caller. If several
                        // devices match, the last one wins; with no match, the first device is
                        // used.
                        if (CurrentNetworkInterface != null && CurrentNetworkInterface == curMac)
                        {
                            curDev = dev;
                        }
                        cmbNetAdapter.Properties.Items.Add(string.Format("{0}: {1} ({2})", (i + 1), dev.Address, dev.Description));
                        i++;
                    }
                    // SelectDevice sets the combo text, not SelectedIndex, so the selection
                    // handler does not fire here.
                    SelectDevice(curDev ?? _netDevices[0]);
                }

                // Returning here skips the styling, tooltips and button update below, so the
                // controls keep their designer state.
                if (_netDevices == null || _netDevices.Count == 0)
                {
                    MessageBox.Show(MultiLang.Text("ISQueryForm.NoAdapterAvailable"),
                                    MultiLang.Text("ISQueryForm.IPTunnelSetup.Title"),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                    return;
                }

                // initialize conditional formatting
                StyleConditions();

                btnQueryNetwork.ToolTip = MultiLang.Text("ISQueryForm.hintTipController.ToolTip");
                btnOpenTunnel.ToolTip = MultiLang.Text("ISQueryForm.btnOpenTunnel.ToolTip");
                btnCloseTunnel.ToolTip = MultiLang.Text("ISQueryForm.btnCloseTunnel.ToolTip");

                UpdateButtonsForState();

                lblCaption.Text = MultiLang.Text("CCT.IntercomServerSearchLabelCaption");

            }
            catch (Exception)
            {
                MessageBox.Show(MultiLang.Text("ISQueryForm.NoAdapterAvailable"),
                                MultiLang.Text("ISQueryForm.IPTunnelSetup.Title"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Initialize the conditional styles for the grid view
        /// </summary>
        private void StyleConditions()
        {
            // Conditions are rebuilt on every adapter change. Without the clear, each switch would
            // add another pair.
            gridViewTerminals.FormatConditions.Clear();

            // The compared values are captured when the condition is created, so a change of
            // _curMACAddress or _curNetAddress needs a rebuild. Rows whose tunnel belongs to this
            // adapter are shown bold.
            var condTunnelOwner = new StyleFormatCondition(FormatConditionEnum.Equal,
                                                            colTunnelOwner,
                                                            null,
                                                            _curMACAddress);
            condTunnelOwner.Appearance.Font = new Font(AppearanceObject.DefaultFont, FontStyle.Bold);
            condTunnelOwner.ApplyToRow = true;
            gridViewTerminals.FormatConditions.Add(condTunnelOwner);

            // Rows in the same network as the selected adapter get a green background. Before any
            // selection both values are empty strings.
            var condNetOwner = new StyleFormatCondition(FormatConditionEnum.Equal,
                                                            colNetAddress,
                                                            null,
                                                            _curNetAddress);
            condNetOwner.Appearance.BackColor = Color.LightGreen;
            condNetOwner.ApplyToRow = true;
            gridViewTerminals.FormatConditions.Add(condNetOwner);
        }

        /// <summary>
        /// closing event handler
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void ISQueryForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // The result is derived from IPAddress and overrides the Cancel set by btnClose.
                // OK is returned only when HandleOpenTunnel filled in an address.
                this.DialogResult = !string.IsNullOrEmpty(this.IPAddress) ? DialogResult.OK : System.Windows.Forms.DialogResult.Cancel;

                SaveLayout(); // save grid view layout for next invocation

                if (_curNetDevice != null)
                {
                    // The last selected adapter's MAC is handed back through
                    // CurrentNetworkInterface so the caller can preselect it next time.
                    CurrentNetworkInterface = Conversions.MacAddressBytesToString(_curNetDevice.MacAddress);
                }

                hintTipController.HideHint();

                // clean up event queue
                _configQueryQueue.Clear();
                _configQueryQueue.Dispose();
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in method \"ISQueryForm_FormClosing\"", ex);
            }
        }

        /// <summary>
        /// Store the layout of the grid control in a XML file
        /// </summary>
        private void SaveLayout()
        {
            try
            {
                // The layout file lives in the application's local data folder. Errors are
                // swallowed so a bad path or file never blocks closing.
                var storage = Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, this.layoutFileISQueryForm);
                gridViewTerminals.SaveLayoutToXml(storage);
            }
            catch (Exception)
            {
            }

        }

        private string layoutFileISQueryForm = "GUICfgISQueryForm.xml";

        /// <summary>
        /// Restore the layout of the grid control from XML
        /// </summary>
        private void RestoreLayout()
        {
            try
            {
                var storage = Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, this.layoutFileISQueryForm);
                // On first use there is no file and the designer layout is kept.
                if (File.Exists(storage))
                {
                    gridViewTerminals.RestoreLayoutFromXml(storage);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region network adapter selection
        /// <summary>
        /// Change device if adapter selection is changed via the control
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event arguments</param>
        private void cmbNetAdapter_SelectedIndexChanged(object sender, EventArgs e)
        {
            int selectedIndex = cmbNetAdapter.SelectedIndex;
            if (selectedIndex >= 0 && selectedIndex < _netDevices.Count)
            {
                SelectDevice(_netDevices[selectedIndex]);
            }
        }

        /// <summary>
        /// Select a new device and update displayed device and network
        /// </summary>
        /// <param name="dev">selected device</param>
        private void SelectDevice(NetDevice dev)
        {
            _curNetDevice = dev;
            if (_curNetDevice != null)
            {
                _curMACAddress = Conversions.MacAddressBytesToString(_curNetDevice.MacAddress);
                var netAdrBytes = Conversions.ToNetworkAddress(Conversions.IPAddressStringToBytes(_curNetDevice.Address),
                                                               Conversions.IPAddressStringToBytes(_curNetDevice.Netmask));
                _curNetAddress = Conversions.IPAddressBytesToString(netAdrBytes);

                cmbNetAdapter.Text = string.Format("{0} ({1})", _curNetDevice.Address, _curNetDevice.Description);
                cmbNetAdapter.ToolTip = _curNetDevice.Description ?? "";
            }

            // clear all servers from prior device
            if (_servers != null)
            {
                // The listed servers belong to the previous adapter. The grid stays bound to the
                // same collection, so only a refresh is needed.
                _servers.Clear();
                gridControlTerminals.RefreshDataSource();
            }

            StyleConditions();

            UpdateButtonsForState();
        }
        #endregion

        #region UI Event Handling
        /// <summary>
        /// Start query network
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void btnQueryNetwork_Click(object sender, EventArgs e)
        {
            hintTipController.HideHint();
            if (_curNetDevice != null)
            {
                // A new query replaces _servers in OnNewData, so pending edits would be lost
                // without this confirmation.
                if (GetChangedProperties().Count > 0)
                {
                    if (MessageBox.Show(MultiLang.Text("ISQueryForm.DiscardChanges"),
                                            MultiLang.Text("ISQueryForm.QueryNetwork.Title"),
                                            MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return;
                    }
                }

                progressFull.Properties.Stopped = false;
                progressFull.Text = MultiLang.Text("ISQueryForm.Querying");

                // The state is set before the config call so the QueryState handler is already
                // attached when the first progress or result event is raised.
                DialogState = DialogStates.QueryingTerminals;
                _config.QueryIntercomServers(_curNetDevice);
            }
            else
            {
                MessageBox.Show(MultiLang.Text("ISQueryForm.SelectAdapterFirst"),
                                    MultiLang.Text("ISQueryForm.QueryNetwork.Title"),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Start write changes
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void btnWriteChanges_Click(object sender, EventArgs e)
        {
            var changes = GetChangedProperties();
            if (changes.Count > 0)
            {
                // As with the query, the state is set first so the write's completion events are
                // received. OnFinished checks this state to decide how to read e.Value.
                DialogState = DialogStates.WritingChanges;
                _config.WriteChangedProperties(_curNetDevice, changes);
            }
        }

        /// <summary>
        /// Collect changed properties for all servers
        /// </summary>
        /// <returns>dictionary with changed properties</returns>
        private IDictionary<IPServerDetail, IDictionary<QueryProperties, string>> GetChangedProperties()
        {
            IDictionary<IPServerDetail, IDictionary<QueryProperties, string>> changes =
                new Dictionary<IPServerDetail, IDictionary<QueryProperties, string>>();

            if (_servers != null)
            {
                _servers.ForEach((term) =>
                {
                    if (term.ChangedProperties.Count > 0)
                    {
                        // The server's own ChangedProperties dictionary is added, keyed by the
                        // server instance.
                        changes.Add(term, term.ChangedProperties);
                    }
                });
            }

            return changes;
        }

        /// <summary>
        /// currently tunneled server
        /// </summary>
        public IPServerDetail TunneledServer
        {
            get { return _tunneledServer; }
            set
            {
                _tunneledServer = value;
                UpdateButtonsForState();
            }
        }

        /// <summary>
        /// IP-Address for ICad - will be set when open tunnel button is clicked
        /// </summary>
        public String IPAddress { get; internal set; }

        /// <summary>
        /// Port-Number for ICad - will be set when open tunnel button is clicked
        /// </summary>
        public Int32 Port { get; internal set; }

        /// <summary>
        /// Represent the current network interface
        /// </summary>
        internal string CurrentNetworkInterface { get; private set; }

        /// <summary>
        /// current dialog state
        /// </summary>
        internal DialogStates DialogState
        {
            get { return _dialogState; }
            set
            {
                // QueryState is attached on every non-Idle assignment and detached on Idle. A new
                // operation should therefore start only from Idle, which the disabled buttons
                // enforce. A second non-Idle assignment would attach the handler a second time.
                _dialogState = value;
                if (_dialogState == DialogStates.Idle)
                {
                    UnregisterConfigEvents();
                }
                else
                {
                    RegisterConfigEvents();
                }

                UpdateButtonsForState();
            }
        }

        /// <summary>
        /// register the events of the config
        /// </summary>
        private void RegisterConfigEvents()
        {
            if (_config == null)
            {
                return;
            }
            _config.QueryState += _config_QueryState;
        }

        /// <summary>
        /// unregister the events of the config
        /// </summary>
        private void UnregisterConfigEvents()
        {
            if (_config == null)
            {
                return;
            }
            _config.QueryState -= _config_QueryState;
        }

        /// <summary>
        /// update buttons (enabled / disabled) depending on tunnel state
        /// and other conditions
        /// </summary>
        private void UpdateButtonsForState()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    // Same re-dispatch as in HandleQueryState; the empty array matches the
                    // parameterless signature.
                    SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[0]);
                    return;
                }

                cmbNetAdapter.Enabled = DialogState == DialogStates.Idle;
                btnQueryNetwork.Enabled = DialogState == DialogStates.Idle;
                btnWriteChanges.Enabled = DialogState == DialogStates.Idle;
                // Opening a tunnel needs at least one listed server.
                btnOpenTunnel.Enabled = DialogState == DialogStates.Idle && _servers != null && _servers.Count > 0;

                var curServer = GetSelectedIS();
                // A selected server in the adapter's own network needs no tunnel, so the button is
                // relabelled for that case.
                if (curServer != null && curServer.NetAddress == _curNetAddress)
                {
                    btnOpenTunnel.Text = MultiLang.Text("ISQueryForm.SelectCurrentIS.Text");
                }
                else
                {
                    btnOpenTunnel.Text = MultiLang.Text("ISQueryForm.btnOpenTunnel.Text");
                }

                // Closing is possible for the focused server's tunnel or for the own tunnel, even
                // when another row is focused.
                btnCloseTunnel.Enabled = DialogState == DialogStates.Idle && ((curServer != null && curServer.HasTunnel()) || TunneledServer != null);

                // Exactly one progress bar is visible: the marquee while querying, and the percent
                // bar otherwise.
                progressFull.Visible = DialogState == DialogStates.QueryingTerminals;
                progressPercent.Visible = (DialogState != DialogStates.QueryingTerminals);

                if (TunneledServer != null)
                {
                    btnCloseTunnel.Text = MultiLang.Text("ISQueryForm.CloseOwnTunnel.Text");
                }
                else
                {
                    btnCloseTunnel.Text = MultiLang.Text("ISQueryForm.btnCloseTunnel.Text");
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method 'UpdateButtonsForState'!", e);
            }

        }

        /// <summary>
        /// process the "hidden" event - post the changes made into the table
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void gridViewTerminals_HiddenEditor(object sender, EventArgs e)
        {
            // Posting on hide writes the editor's value into the row, so it is counted by
            // GetChangedProperties.
            this.gridViewTerminals.PostEditor();
        }

        /// <summary>
        /// color text in red of any modified value
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void gridViewTerminals_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            QueryProperties changeProp;
            // Cells of untracked columns, and cells of tracked properties without a pending value,
            // keep the default colour.
            if (this._trackedCols.TryGetValue(e.Column, out changeProp))
            {
                var server = gridViewTerminals.GetRow(e.RowHandle) as IPServerDetail;
                String value;
                if (server != null && server.ChangedProperties.TryGetValue(changeProp, out value))
                {
                    e.Appearance.ForeColor = Color.Red;
                }
            }
        }

        /// <summary>
        /// Process IP tunnel button click
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void btnOpenTunnel_Click(object sender, EventArgs e)
        {
            this.HandleIPTunnel();
        }

        /// <summary>
        /// Handle IP Tunnel.
        /// - if any tunnel is existing, close it
        /// - open new tunnel
        /// </summary>
        private void HandleIPTunnel()
        {
            if (_curNetDevice == null)
            {
                MessageBox.Show(MultiLang.Text("ISQueryForm.SelectAdapterFirst"),
                                MultiLang.Text("ISQueryForm.IPTunnelSetup.Title"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }

            bool success = true;
            if (TunneledServer != null)
            {
                // An existing own tunnel is closed first with a prompt; answering No aborts the
                // open.
                success = this.HandleCloseTunnel(false);
            }

            if (success)
            {
                this.HandleOpenTunnel();
            }
        }

        /// <summary>
        /// Handle close tunnel.
        /// </summary>
        /// <param name="silent">if <c>true</c> do not ask user before closing tunnel</param>
        /// <returns><c>true</c>, if tunnel successfully closed or not existing<br />
        /// <c>false</c>, otherwise</returns>
        private bool HandleCloseTunnel(bool silent)
        {
            return HandleCloseTunnel(TunneledServer, silent);
        }

        /// <summary>
        /// Handle close tunnel for selected server.
        /// </summary>
        /// <param name="selServer">the server</param>
        /// <param name="silent">if <c>true</c> do not ask user before closing tunnel</param>
        /// <returns><c>true</c>, if no server selected or server not tunneled or tunnel successfully closed or not existing<br />
        /// <c>false</c>, otherwise</returns>
        private bool HandleCloseTunnel(IPServerDetail selServer, bool silent)
        {
            if (selServer != null)
            {
                // The tunnel is closed through the adapter it was opened on, falling back to the
                // current adapter when none was recorded.
                return HandleCloseTunnel((selServer.TunnelNetDevice ?? _curNetDevice), selServer, silent);
            }

            // With nothing to close, true is returned so HandleIPTunnel goes on to open a tunnel.
            return true;
        }

        /// <summary>
        /// Handle close tunnel.
        /// </summary>
        /// <param name="selNetDevice">The selected net device.</param>
        /// <param name="selServer">The server</param>
        /// <param name="silent">if <c>true</c> do not ask user before closing tunnel</param>
        /// <returns><c>true</c>, if successfully closed or not existing<br />
        /// <c>false</c>, otherwise</returns>
        private bool HandleCloseTunnel(NetDevice selNetDevice, IPServerDetail selServer, bool silent)
        {
            if (selServer == null)
            {
                return true;
            }

            if (!silent)
            {
                if (MessageBox.Show(MultiLang.Text("ISQueryForm.AskCloseTunnel"),
                                     MultiLang.Text("ISQueryForm.IPTunnelSetup.Title"),
                                     MessageBoxButtons.YesNo,
                                     MessageBoxIcon.Question)
                    == DialogResult.No)
                {
                    return false;
                }
            }

            // close tunnel - set tunnel IP address for server to none
            if (!_config.SetTunnelIPAddress(selNetDevice, selServer, "0.0.0.0"))
            {
                Logger.Error("ISQueryForm.HandleCloseTunnel() - Could not set IP Address to 0");
            }

            Logger.Info(String.Format("ISQueryForm.HandleCloseTunnel() - ResetTunnelInfo on selected server {0}", selServer.MacAddress));
            selServer.ResetTunnelInfo();

            // find existing tunneled server and remove tunnel properties
            if (TunneledServer != null && selServer.MacAddress == TunneledServer.MacAddress)
            {
                if (_servers != null)
                {
                    foreach (var server in _servers)
                    {
                        if (server.MacAddress == TunneledServer.MacAddress)
                        {
                            Logger.Info(String.Format("ISQueryForm.HandleCloseTunnel() - ResetTunnelInfo on server {0}", server.MacAddress));
                            server.ResetTunnelInfo();
                        }
                    }
                }

                TunneledServer = null;
            }

            // update display
            gridControlTerminals.RefreshDataSource();

            // update buttons
            UpdateButtonsForState();

            return true;
        }

        /// <summary>
        /// if there is a selected server, try to lookup his
        /// properties and return them
        /// </summary>
        /// <returns>properties of selected server, <c>null</c> otherwise</returns>
        private IPServerDetail GetSelectedIS()
        {
            // The data source index is used instead of a row handle so sorting does not break the
            // mapping into _servers. It is negative when no row is focused.
            var idx = gridViewTerminals.GetFocusedDataSourceRowIndex();
            IPServerDetail term = null;
            // The bounds check covers no focus and a list that has shrunk or been cleared.
            if (_servers != null && idx >= 0 && idx < _servers.Count)
            {
                term = _servers[idx];
            }

            return term;
        }

        /// <summary>
        /// Handle Open Tunnel.
        /// </summary>
        private void HandleOpenTunnel()
        {
            var selServer = this.GetSelectedIS();
            if (selServer == null)
            {
                MessageBox.Show(MultiLang.Text("ISQueryForm.SelectISFirst"),
                                MultiLang.Text("ISQueryForm.IPTunnelSetup.Title"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }

            bool isExistingTunnel = false;
            byte[] ownNetAdr;
            if (selServer.HasTunnel())
            {
                // For a server that already has a tunnel, the tunnel address and mask decide
                // whether it is reachable from the current adapter.
                ownNetAdr = Conversions.ToNetworkAddress(Conversions.IPAddressStringToBytes(selServer.TunnelIPAddress),
                                                         Conversions.IPAddressStringToBytes(selServer.TunnelSubnetMask));
                isExistingTunnel = true;
            }
            else
            {
                ownNetAdr = Conversions.ToNetworkAddress(selServer.IPAddressBytes,
                                                         Conversions.IPAddressStringToBytes(selServer.SubnetMask));
            }

            var curNetAdr = Conversions.ToNetworkAddress(Conversions.IPAddressStringToBytes(_curNetDevice.Address),
                                                         Conversions.IPAddressStringToBytes(_curNetDevice.Netmask));

            // no tunnel active so far
            TunneledServer = null;
            // The result fields are reset first, so a cancelled tunnel dialog leaves IPAddress
            // empty and the form closes with Cancel.
            IPAddress = "";
            Port = 0;

            if (!ownNetAdr.SequenceEqual(curNetAdr))
            {
                using (var ti = new ISQueryTunnelForm(_config, _curNetDevice, selServer))
                {
                    if (ti.ShowDialog() == DialogResult.OK)
                    {
                        // save configuration as new TunneledServer
                        selServer.TunnelIPAddress = ti.TunnelIPAddress;
                        // The adapter's netmask is stored as the tunnel mask, so on the next
                        // attempt the tunnel address computes to the adapter's network and takes
                        // the existing-tunnel branch.
                        selServer.TunnelSubnetMask = _curNetDevice.Netmask;
                        selServer.TunnelOwnerMac = Conversions.MacAddressBytesToString(_curNetDevice.MacAddress);
                        selServer.TunnelNetDevice = _curNetDevice;
                        TunneledServer = selServer;

                        this.IPAddress = ti.TunnelIPAddress;
                        this.Port = selServer.FirstPort;

                        // update display and select TunneledServer
                        gridControlTerminals.RefreshDataSource();
                        UpdateButtonsForState();

                        // Closing runs FormClosing, which saves the layout and returns OK because
                        // IPAddress is now set.
                        this.Close(); // save last settings - optimized for frequent use
                    }
                }
            }
            else
            {
                // same net adapter - we close the form after we have filled
                // the IP address
                if (isExistingTunnel)
                {
                    MessageBox.Show(MultiLang.Text("ISQueryForm.AlreadyTunnelExisting"),
                                    MultiLang.Text("ISQueryForm.IPTunnelSetup.Title"),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);

                    this.IPAddress = selServer.TunnelIPAddress;
                    this.Port = selServer.FirstPort;

                    // The tunnel is in this subnet but not yet tracked, so it is adopted with the
                    // current adapter as its owner, and it can later be closed as the own tunnel.
                    if (TunneledServer == null)
                    {
                        // we have newly found another ISQuery tunneled server, add to our list
                        selServer.TunnelSubnetMask = _curNetDevice.Netmask;
                        selServer.TunnelOwnerMac = Conversions.MacAddressBytesToString(_curNetDevice.MacAddress);
                        selServer.TunnelNetDevice = _curNetDevice;

                        TunneledServer = selServer;
                    }

                    this.Close();
                }
                else
                {
                    MessageBox.Show(MultiLang.Text("ISQueryForm.SameSubnet"),
                                        MultiLang.Text("ISQueryForm.IPTunnelSetup.Title"),
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                    this.IPAddress = selServer.IPAddress;
                    this.Port = selServer.FirstPort;
                    this.Close();
                }
            }
        }

        /// <summary>
        /// On doubleclick do the same as the "open tunnel" button
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void gridViewTerminals_DoubleClick(object sender, EventArgs e)
        {
            this.HandleIPTunnel();
        }

        /// <summary>
        /// process the close tunnel button
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void btnCloseTunnel_Click(object sender, EventArgs e)
        {
            // if we have a tunneled server, close it's tunnel..
            if (TunneledServer != null)
            {
                // The own tunnel takes priority over whatever row is focused.
                this.HandleCloseTunnel(false);
                return;
            }

            // .. otherwise check if the selected server has a tunnel
            var selServer = GetSelectedIS();
            if (_curNetDevice != null && selServer != null && selServer.HasTunnel())
            {
                // Only a tunnel owned by another adapter needs confirmation. The close below is
                // silent because the question was already asked or not needed.
                if (Conversions.MacAddressBytesToString(_curNetDevice.MacAddress) != selServer.TunnelOwnerMac)
                {
                    if (MessageBox.Show(MultiLang.Text("ISQueryForm.CloseForeignTunnel"),
                                        MultiLang.Text("ISQueryForm.IPTunnelSetup.Title"),
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question)
                        == DialogResult.No)
                    {
                        return;
                    }
                }

                this.HandleCloseTunnel(selServer, true);
            }
        }

        /// <summary>
        /// update button state if current row changed in IS list
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void gridViewTerminals_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            UpdateButtonsForState();
        }
        #endregion

        #region Receive state from config
        /// <summary>
        /// Process query state events (create lightweight object, put to transfer queue)
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void _config_QueryState(object sender, QueryStateEventArgs e)
        {
            // Enqueueing is the only work on the raising thread.
            if (_configQueryQueue != null)
            {
                _configQueryQueue.Enqueue(e);
            }
        }

        /// <summary>
        /// dispatch query states
        /// </summary>
        /// <param name="e">state arguments</param>
        private void HandleQueryState(QueryStateEventArgs e)
        {
            // Queued states can arrive on a worker thread, so the call is re-dispatched to the UI
            // thread. The method is passed by reflection, so the argument array must match this
            // method's parameter list.
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { e });
                return;
            }

            switch (e.State)
            {
                case QueryStates.Progress:
                    OnProgress(e);
                    break;
                case QueryStates.Finished:
                    // While writing changes, a Finished event must not replace the bound list.
                    // Only a query result carries the new IPServerDetails in e.Value; OnFinished
                    // reads e.Value as bool in the writing state.
                    if (DialogState != DialogStates.WritingChanges)
                    {
                        OnNewData(e);
                    }
                    OnFinished(e);
                    break;
                case QueryStates.WriteCompletion:
                case QueryStates.TimedOut:
                    OnFinished(e);
                    break;
            }
        }

        /// <summary>
        /// Handle progress
        /// </summary>
        /// <param name="e">state arguments</param>
        private void OnProgress(QueryStateEventArgs e)
        {
            var progress = (int)(e.Value);
            progressPercent.Position = progress;
        }

        /// <summary>
        /// Handle new data
        /// </summary>
        /// <param name="e">state arguments</param>
        private void OnNewData(QueryStateEventArgs e)
        {
            _servers = (IPServerDetails)e.Value;
            // The fresh list is committed before binding, as after a successful write.
            _servers.Commit();
            _servers.ForEach((IPServerDetail server) =>
            {
                // colServerType is bound to TypeText, so the callback is set on every server
                // before the list is bound.
                server.TypeTranslationCallback = DefTranslation.IntercomServerText;
            });

            UpdateTunneledServer();

            // Swapping the data source inside BeginInit/EndInit updates the grid once.
            gridControlTerminals.BeginInit();
            gridControlTerminals.DataSource = _servers;
            gridControlTerminals.EndInit();
        }

        /// <summary>
        /// searches _servers for a tunneled server (ISQuery tunnel)
        /// and makes the first one found the tunneled server.
        /// </summary>
        private void UpdateTunneledServer()
        {
            if (_servers != null)
            {
                foreach (IPServerDetail server in _servers)
                {
                    if (server != null && server.HasTunnel())
                    {
                        TunneledServer = server;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Handle finish
        /// </summary>
        /// <param name="e">state arguments</param>
        private void OnFinished(QueryStateEventArgs e)
        {
            progressPercent.Position = 0;
            progressFull.Properties.Stopped = true;
            progressFull.Text = "";

            if (DialogState == DialogStates.WritingChanges)
            {
                // In the writing state e.Value is unboxed as bool. The commit and refresh are
                // skipped on false, so the collection is left uncommitted.
                if ((bool)e.Value == true)
                {
                    _servers.Commit(); // we want a black display
                    gridControlTerminals.RefreshDataSource();
                }
            }

            // Returning to Idle detaches QueryState and re-enables the controls. It runs on the UI
            // thread, after HandleQueryState has been marshalled.
            DialogState = DialogStates.Idle;
        }
        #endregion
    }
}
