/*
 * Edits a communication configuration by showing its connections in a serial grid and a TCP grid,
 * with the focused connection's editor in a panel beside them and Add, Remove, Save, Discard,
 * Close, Import and Export buttons. On Load the control binds a MappedComAdapterConfiguration. Its
 * ConfigurationReloaded event fetches both connection lists and, through BeginInvoke, binds them
 * to the grids and restores the focused connection. Focusing a row asks the configuration for a
 * matching ConnectionEditor and installs it through SetEditor, which moves event subscriptions
 * from the old editor to the new one. State and usage events may arrive on another thread, so
 * handlers check InvokeRequired, cache the last state per connection and refresh status images and
 * the Remove button. The flags _loading, _renaming and _connectionNameChanging stop focus handling
 * from re-entering while grids rebind or names change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Lanbevel.Common;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Contract;
using Lanbevel.Utils.AppConfig;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils.UI;
using Lanbevel.Utils.UI.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using Lanbevel.Utils.Misc;
using log4net;

namespace Lanbevel.Communication.Configuration.Editor {
    public class ConfigurationEditorControl : XtraUserControl {
        #region Constants

        /// <summary>
        /// Remote endpoint port given to every TCP connection created by the Add button; serial
        /// connections get a free COM port from the configuration instead.
        /// </summary>
        private const int DefaultTcpConnectionPort = 17000;
        /// <summary>
        /// Value written to Protocol.Idle.Interval of each new TCP connection created by the Add
        /// button.
        /// </summary>
        private const int DefaultTcpIdleInterval = 60000;
        /// <summary>
        /// Cap on serial and TCP connections counted together; when the sum reaches it,
        /// CanAddMoreConnections turns false and Add stays disabled.
        /// </summary>
        public static readonly int MaxConnections = 60;
        private const string PortNumberGroupName = "portNumber";
        private const string PostFixGroupName = "postFix";

        /// <summary>
        /// Pattern used to sort connection names numerically. It captures the digits after the
        /// prefix "ICX_" or "ICX_IP_" as portNumber and the rest as postFix. For "ICX_IP_5", the
        /// "ICX_" branch fails on "IP_" and the regex backtracks to "ICX_IP_", so portNumber is
        /// "5". The match is not anchored, so the prefix may appear anywhere in the name.
        /// </summary>
        private readonly Regex NumericMatch = new Regex(String.Format(@"({0}|{1})(?<{2}>\d+)(?<{3}>.*)", "ICX_", "ICX_IP_", PortNumberGroupName, PostFixGroupName),
                                                        RegexOptions.IgnoreCase | RegexOptions.Compiled);

        #endregion //Constants

        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ConfigurationEditorControl));

        /// <summary>
        /// Last ConnectionState reported for each connection. While an entry exists,
        /// AssignStatusImage shows it instead of querying the configuration. It is cleared on every
        /// reload and before every save.
        /// </summary>
        private readonly Dictionary<ConnectionElement, ConnectionState> _lastConnectionChecks = new Dictionary<ConnectionElement, ConnectionState>();
        private bool _allowEdit;
        /// <summary>
        /// Guarded by a lock in its setter. Save sets it to false for the duration of _config.Save
        /// and restores it in a finally block.
        /// </summary>
        private bool _canUpdateStatus = true;
        /// <summary>
        /// True once a non-null Config has been assigned from outside. BindConfiguration then
        /// forces a reload, and Dispose leaves that configuration undisposed because this control
        /// does not own it.
        /// </summary>
        private bool _configRemotelySet;
        /// <summary>
        /// Set only while OnConnectionNameChanging raises its event; SetConfigurationFocus skips
        /// TCP matches while it is true.
        /// </summary>
        private bool _connectionNameChanging;
        private MappedComAdapterConfiguration _config;
        /// <summary>
        /// When true, CheckRemoveEnabled also disables Remove for the connection whose name equals
        /// _setConfigurationName.
        /// </summary>
        private bool _preventRemove;
        /// <summary>
        /// True while the grids receive new DataSource values in LoadData, so the FocusedRowChanged
        /// handlers fired by rebinding return at once.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// True while a Name change from an editor refreshes the grid, so the focus events caused
        /// by that refresh do not rebuild the editor being typed in.
        /// </summary>
        private bool _renaming;
        /// <summary>
        /// Name of the connection most recently requested through SetConfigurationFocus. After a
        /// reload, SelectConnection uses it to focus the same connection again.
        /// </summary>
        private string _setConfigurationName = String.Empty;
        /// <summary>
        /// Cleared by sbClose_Click while it raises its button events, so UserInteractSaveChanges
        /// returns No at once instead of asking a second time.
        /// </summary>
        private bool _askForChanges = true;
        private System.ComponentModel.IContainer components;

        #endregion //Fields

        #region Constructors

        /// <summary>
        /// Builds the designer layout first, because the controls must exist before their captions,
        /// texts and tooltips are replaced with MultiLang lookups keyed by class and control name.
        /// </summary>
        public ConfigurationEditorControl() {
            InitializeComponent();
            colSerialConnectionName.Caption = MultiLang.Text("ConfigurationEditorControl.colSerialConnectionName.Caption");
            colSerialConnectionStatus.Caption = MultiLang.Text("ConfigurationEditorControl.colSerialConnectionStatus.Caption");
            colTcpConnectionName.Caption = MultiLang.Text("ConfigurationEditorControl.colTcpConnectionName.Caption");
            colTcpConnectionSatus.Caption = MultiLang.Text("ConfigurationEditorControl.colTcpConnectionSatus.Caption");
            emptySpaceItem1.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.emptySpaceItem1.CustomizationFormText");
            emptySpaceItem2.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.emptySpaceItem2.CustomizationFormText");
            emptySpaceItem3.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.emptySpaceItem3.CustomizationFormText");
            emptySpaceItem4.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.emptySpaceItem4.CustomizationFormText");
            emptySpaceItem6.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.emptySpaceItem6.CustomizationFormText");
            emptySpaceItem7.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.emptySpaceItem7.CustomizationFormText");
            layoutControlGroup1.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.layoutControlGroup1.CustomizationFormText");
            layoutControlItem1.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.layoutControlItem1.CustomizationFormText");
            layoutControlItem2.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.layoutControlItem2.CustomizationFormText");
            layoutControlItem3.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.layoutControlItem3.CustomizationFormText");
            lcAll.Text = MultiLang.Text("ConfigurationEditorControl.lcAll.Text");
            lciAdd.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.lciAdd.CustomizationFormText");
            lciClose.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.lciClose.CustomizationFormText");
            lciDiscard.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.lciDiscard.CustomizationFormText");
            lciRemove.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.lciRemove.CustomizationFormText");
            lciSave.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.lciSave.CustomizationFormText");
            lciSerialConnections.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.lciSerialConnections.CustomizationFormText");
            lciTcpConnections.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.lciTcpConnections.CustomizationFormText");
            lgrRoot.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.lgrRoot.CustomizationFormText");
            lgrRoot.Text = MultiLang.Text("ConfigurationEditorControl.lgrRoot.Text");
            lgrSerialConnections.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.lgrSerialConnections.CustomizationFormText");
            lgrSerialConnections.Text = MultiLang.Text("ConfigurationEditorControl.lgrSerialConnections.Text");
            lgrTcpConnections.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.lgrTcpConnections.CustomizationFormText");
            lgrTcpConnections.Text = MultiLang.Text("ConfigurationEditorControl.lgrTcpConnections.Text");
            sbAdd.Text = MultiLang.Text("ConfigurationEditorControl.sbAdd.Text");
            sbClose.Text = MultiLang.Text("ConfigurationEditorControl.sbClose.Text");
            sbDiscard.Text = MultiLang.Text("ConfigurationEditorControl.sbDiscard.Text");
            sbExport.Text = MultiLang.Text("ConfigurationEditorControl.sbExport.Text");
            sbImport.Text = MultiLang.Text("ConfigurationEditorControl.sbImport.Text");
            sbRemove.Text = MultiLang.Text("ConfigurationEditorControl.sbRemove.Text");
            sbRemove.ToolTip = MultiLang.Text("ConfigurationEditorControl.sbRemove.ToolTip");
            sbSave.Text = MultiLang.Text("ConfigurationEditorControl.sbSave.Text");
            splitterItem1.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.splitterItem1.CustomizationFormText");
            tgrConnections.CustomizationFormText = MultiLang.Text("ConfigurationEditorControl.tgrConnections.CustomizationFormText");
        }

#endregion //Constructors

        #region Properties

        /// <summary>
        /// Editor now docked in panelControl1, or null when no connection is focused. Only
        /// SetEditor assigns it.
        /// </summary>
        public ConnectionEditor CurrentEditor { get; private set; }
        /// <summary>
        /// Passed to a configuration this control creates itself and copied to
        /// ServiceModelProperties on Load, so it must be set before the control loads.
        /// </summary>
        public string InternalAddressSuffix { get; set; }
        /// <summary>
        /// Bound list of serial connections from the configuration; it stays null until the first
        /// ConfigurationReloaded. Code that needs the typed collection casts it to
        /// SerialConnectionElementCollection.
        /// </summary>
        private IBindingList SerialConnections { get; set; }
        private IBindingList TcpConnections { get; set; }

        /// <summary>
        /// Assign before Load to supply an externally owned configuration. Assigning null leaves
        /// _configRemotelySet unchanged, so a previous external assignment still counts.
        /// </summary>
        public MappedComAdapterConfiguration Config
        {
            get { return _config; }
            set
            {
                _config = value;
                if (value != null) {
                    _configRemotelySet = true;
                }
            }
        }

        /// <summary>
        /// Network interface handed to each TCP editor when it is focused, and read back from the
        /// TCP editor after its query form closes.
        /// </summary>
        internal string CurrentNetworkInterface { get; set; }

        /// <summary>
        /// Setting this refreshes both grids and the current editor together, so the Add/Remove
        /// buttons and editor fields follow the new edit permission immediately.
        /// </summary>
        public bool AllowEdit {
            get { return _allowEdit; }
            set {
                _allowEdit = value;
                UpdateAddRemoveButtons();
                gvTcpConnections.RefreshData();
                gvSerialConnections.RefreshData();
                if (CurrentEditor != null) {
                    CurrentEditor.AllowEdit = AllowEdit;
                }
            }
        }

        /// <summary>
        /// The setter locks on the control instance, so a write from the Save background action
        /// does not overlap another writer taking the same lock.
        /// </summary>
        public bool CanUpdateStatus {
            get { return _canUpdateStatus; }
            private set {
                lock (this) {
                    _canUpdateStatus = value;
                }
            }
        }

        public bool Authenticated { get; set; }
        #endregion //Properties

        #region Methods

        /// <summary>
        /// Creates its own configuration when none was assigned, subscribes to reload, state and
        /// usage events, then calls Connect. Only an externally supplied configuration gets an
        /// explicit ReloadConfiguration here. Each call adds the three subscriptions again, so it
        /// is meant to run once, from Load.
        /// </summary>
        public void BindConfiguration() {
            Logger.Debug("bind config");
            if (_config == null) {
                _config = new MappedComAdapterConfiguration(InternalAddressSuffix);
            }
            _config.ConfigurationReloaded += OnConfigurationReloaded;
            _config.ConnectionStateChanged += OnConnectionStateChanged;
            _config.ConnectionUsingChanged += OnConnectionUsingChanged;
            _config.Connect();
            if (_configRemotelySet) {
                _config.ReloadConfiguration();
            }
        }

        /// <summary>
        /// Add also needs room under MaxConnections; Remove depends here only on AllowEdit, and
        /// CheckRemoveEnabled narrows it further to the focused row.
        /// </summary>
        public void UpdateAddRemoveButtons() {
            sbAdd.Enabled = AllowEdit && CanAddMoreConnections();
            sbRemove.Enabled = AllowEdit;
        }

        /// <summary>
        /// Returns false until both lists are loaded. With 40 serial and 19 TCP connections the sum
        /// is 59, below 60, so the result is true; one more connection makes it false.
        /// </summary>
        private bool CanAddMoreConnections() {
            if (SerialConnections == null || TcpConnections == null) {
                return false;
            }
            return (SerialConnections.Count + TcpConnections.Count) < MaxConnections;
        }


        /// <summary>
        /// Fills the unbound status column with an image picked by casting the ConnectionState to
        /// an int index into icConnectionStates. The image collection therefore has to stay in the
        /// enum's order, with one image per state.
        /// </summary>
        private void AssignStatusImage(CustomColumnDataEventArgs e, GridColumn col, IBindingList source) {
            if (e.Column == col) {
                var con = source[e.ListSourceRowIndex] as ConnectionElement;

                if (con == null)
                {
                    return;
                }

                //On disconnect we need to stop the check for "Unknown" state, so we save
                //the last known state and return that instead. Not perfect but works.
                if (_lastConnectionChecks.ContainsKey(con)) {
                    e.Value = icConnectionStates.Images[(int)_lastConnectionChecks[con]];
                    return;
                }

                // No cached state exists yet, so the configuration is asked for the live state by
                // connection name.
                e.Value = icConnectionStates.Images[(int)_config.GetConnectionState(con.Name)];
            }
        }

        #endregion //Methods

        #region Event handling

        /// <summary>
        /// Removes from whichever tab is showing, then enables Save and Discard because the
        /// connection list has changed.
        /// </summary>
        private void sbRemove_Click(object sender, EventArgs e) {
            if (tgrConnections.SelectedTabPage == lgrSerialConnections) {
                RemoveFocussedElement(gvSerialConnections, SerialConnections);
            }
            else if (tgrConnections.SelectedTabPage == lgrTcpConnections) {
                RemoveFocussedElement(gvTcpConnections, TcpConnections);
            }
            UpdateButtons(true);
        }

        /// <summary>
        /// Asks for confirmation with the connection's name and deletes the row through the binding
        /// list. A ConnectionNameChanging event with a new name of null then tells listeners that
        /// the name has gone.
        /// </summary>
        private void RemoveFocussedElement(GridView gv, IBindingList connections) {
            // Grid row handles differ from list positions once the grid is sorted, so the focused
            // handle is mapped back to a data source index before indexing the list.
            var con = connections[gv.GetDataSourceRowIndex(gv.FocusedRowHandle)] as ConnectionElement;
            if (con != null && XtraMessageBox.Show(this, MultiLang.Text("ConfigurationEditor.AskRemoveConnection.Text", con.Name), MultiLang.Text("ConfigurationEditor.AskRemoveConnection.Caption"), MessageBoxButtons.YesNo) == DialogResult.Yes) {
                connections.RemoveAt(gv.GetDataSourceRowIndex(gv.FocusedRowHandle));
                OnConnectionNameChanging(this, new ConnectionNameChangingEventArgs(con.Name, null));
                gv.RefreshData();
            }
        }

        /// <summary>
        /// Creates a connection of the type for the visible tab and fills defaults: a free COM port
        /// for serial, the default port and idle interval for TCP. The new row is then focused and
        /// announced as a name change from null to the new name.
        /// </summary>
        private void sbAdd_Click(object sender, EventArgs e) {
            if (tgrConnections.SelectedTabPage == lgrSerialConnections) {
                var newItem = SerialConnections.AddNew() as SerialConnectionElement;
                newItem.Serial.Port = _config.GetFreeComPort();
                gcSerialConnections.RefreshDataSource();
                // The list is refreshed before the new item's index is mapped to a row handle, so
                // the grid already contains the row when focus moves to it.
                gvSerialConnections.FocusedRowHandle = gvSerialConnections.GetRowHandle(SerialConnections.IndexOf(newItem));
                OnConnectionNameChanging(this, new ConnectionNameChangingEventArgs(null, newItem.Name));
            }
            else if (tgrConnections.SelectedTabPage == lgrTcpConnections) {
                var newItem = TcpConnections.AddNew() as TcpConnectionElement;
                newItem.Tcp.RemoteEndpoint.Port = DefaultTcpConnectionPort;
                newItem.Protocol.Idle.Interval = DefaultTcpIdleInterval;
                gcTcpConnections.RefreshDataSource();
                gvTcpConnections.FocusedRowHandle = gvTcpConnections.GetRowHandle(TcpConnections.IndexOf(newItem));
                OnConnectionNameChanging(this, new ConnectionNameChangingEventArgs(null, newItem.Name));
            }
            UpdateButtons(true);
        }


        /// <summary>
        /// Replaces the grid's sort for the name column only; other columns and rows that are not
        /// serial elements keep the default comparison.
        /// </summary>
        private void gvSerialConnections_CustomColumnSort(object sender, CustomColumnSortEventArgs e) {
            if(SerialConnections == null) { return;}
            if (e.Column.FieldName == colSerialConnectionName.FieldName) {
                var left = SerialConnections[e.ListSourceRowIndex1] as SerialConnectionElement;
                var right = SerialConnections[e.ListSourceRowIndex2] as SerialConnectionElement;
                if(left == null || right == null) {return;}
                NumericalColumnCompare(e, left.Name, right.Name);
            }
        }

        /// <summary>
        /// Orders names that match NumericMatch by their number and then their suffix, and places
        /// matching names before non-matching ones. Non-matching names are compared as strings.
        /// Example: "ICX_3" sorts before "ICX_12", because 3 &lt; 12, although a plain string
        /// comparison would put "ICX_12" first. For "ICX_7a" and "ICX_7b" the numbers tie and "a"
        /// is compared with "b".
        /// </summary>
        private void NumericalColumnCompare(CustomColumnSortEventArgs e, string leftName, string rightName) {
            var leftMatch = NumericMatch.Match(leftName);
            var rightMatch = NumericMatch.Match(rightName);
            if (leftMatch.Success) {
                if (rightMatch.Success) {
                    e.Result = Int32.Parse(leftMatch.Groups[PortNumberGroupName].Value).CompareTo(Int32.Parse(rightMatch.Groups[PortNumberGroupName].Value));
                    if (e.Result == 0) {
                        e.Result = leftMatch.Groups[PostFixGroupName].Value.CompareTo(rightMatch.Groups[PostFixGroupName].Value);
                    }
                } else {
                    e.Result = -1;
                }
            } else {
                e.Result = rightMatch.Success ? 1 : leftName.CompareTo(rightName);
            }
            // The comparison above is always ascending, so descending order flips the sign;
            // Handled stops the grid from applying its own comparison.
            if (e.SortOrder == DevExpress.Data.ColumnSortOrder.Descending) {
                e.Result *= -1;
            }
            e.Handled = true;
        }

        private void gvSerialConnections_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e) {
            AssignStatusImage(e, colSerialConnectionStatus, SerialConnections);
        }



        /// <summary>
        /// Builds the editor for the focused serial row unless the grids are rebinding or a rename
        /// is in progress. It hooks the editor's Name changes to refresh the grid and announces the
        /// focused name. Any exception, such as an empty list giving an invalid index, leaves no
        /// editor shown. The finally block recomputes Remove in every case.
        /// </summary>
        private void gvSerialConnections_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e) {
            if (_loading || _renaming) {return;}
            try {
                var edit = (_config.GetConnectionEditor(SerialConnections[gvSerialConnections.GetDataSourceRowIndex(gvSerialConnections.FocusedRowHandle)] as ConnectionElement) as
                            SerialConnectionEditor);
                // A handler is added for each editor instance the configuration returns. On a Name
                // change it raises _renaming around the grid refresh so the focus events from that
                // refresh are ignored.
                edit.Config.PropertyChanged += (s1, e1) => {
                                                   if(e1.PropertyName == "Name") {
                                                       _renaming = true;
                                                       OnConnectionNameChanged(s1, e1);
                                                       _renaming = false;
                                                   }
                };
                SetEditor(edit);
                // If the cast to SerialConnectionEditor gives null, this dereference throws and
                // the catch clears the editor panel.
                OnConnectionFocusChanged(new DataEventArgs<string>(edit.Config.Name));
            } catch {
                SetEditor(null);            
            } finally {
                CheckRemoveEnabled();
            }

        }

        /// <summary>
        /// Same numeric name ordering as the serial grid, applied to TCP connection names.
        /// </summary>
        private void gvTcpConnections_CustomColumnSort(object sender, CustomColumnSortEventArgs e) {
            if (TcpConnections == null) { return;}
            if (e.Column.FieldName == colTcpConnectionName.FieldName) {
                var left = TcpConnections[e.ListSourceRowIndex1] as TcpConnectionElement;
                var right = TcpConnections[e.ListSourceRowIndex2] as TcpConnectionElement;
                if (left == null || right == null) { return; }
                NumericalColumnCompare(e, left.Name, right.Name);
            }
        }

        private void gvTcpConnections_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e) {
            AssignStatusImage(e, colTcpConnectionSatus, TcpConnections);
        }

        /// <summary>
        /// Like the serial handler, but it builds the editor only when the configuration returns a
        /// TcpConnectionEditor, and also passes the current network interface to it.
        /// </summary>
        private void gvTcpConnections_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e) {
            if (_loading || _renaming) {return;}
            try {
                var edit = (_config.GetConnectionEditor(TcpConnections[gvTcpConnections.GetDataSourceRowIndex(gvTcpConnections.FocusedRowHandle)] as ConnectionElement) as
                            TcpConnectionEditor);
                if (edit != null) {                
                edit.Config.PropertyChanged += (s1, e1) => {
                                                   if(e1.PropertyName == "Name") {
                                                      _renaming = true;
                                                       OnConnectionNameChanged(s1, e1);
                                                      _renaming = false;
                                                   }
                };
                SetEditor(edit);
                    edit.CurrentNetworkInterface = CurrentNetworkInterface;

                    OnConnectionFocusChanged(new DataEventArgs<string>(edit.Config.Name));
                }
            } catch {
                SetEditor(null);
            } finally {
                CheckRemoveEnabled();
            }

        }

        /// <summary>
        /// Remove is enabled only when editing is allowed, the visible tab has connections, and the
        /// focused connection is not reported in use by Config.IsUsed. When _preventRemove is set,
        /// the connection named by _setConfigurationName is excluded too. The method runs on the UI
        /// thread and re-invokes itself when called from another thread.
        /// </summary>
        private void CheckRemoveEnabled() {
            if (InvokeRequired) {
                Invoke(new CheckRemoveEnabledDelegate(CheckRemoveEnabled));
                return;
            }
            if(SerialConnections == null || TcpConnections == null) {
                sbRemove.Enabled = false;
                return;
            }

            var enabled = AllowEdit;
            if (tgrConnections.SelectedTabPage == lgrSerialConnections) {
                enabled &= SerialConnections != null && SerialConnections.Count > 0;
                var serialIndex = gvSerialConnections.GetDataSourceRowIndex(gvSerialConnections.FocusedRowHandle);
                // An index outside the list, as when no row is focused, yields no connection; with
                // no connection the in-use and protected-name tests do not disable the button.
                var serialConnection = serialIndex >= 0 && serialIndex < SerialConnections.Count ? SerialConnections[serialIndex] as ConnectionElement : null;
                enabled &= (serialConnection == null || !Config.IsUsed(serialConnection.Name));               

                if(_preventRemove) {
                    enabled &= serialConnection == null || !serialConnection.Name.Equals(_setConfigurationName);
                }
            }
            else {
                enabled &= TcpConnections != null && TcpConnections.Count > 0;
                var tcpIndex = gvTcpConnections.GetDataSourceRowIndex(gvTcpConnections.FocusedRowHandle);
                var tcpConnection = TcpConnections != null && tcpIndex >= 0 && tcpIndex < TcpConnections.Count ? TcpConnections[tcpIndex] as ConnectionElement : null;
                enabled &= (tcpConnection == null || !Config.IsUsed(tcpConnection.Name));                

                if (_preventRemove) {
                    enabled &= tcpConnection == null || !tcpConnection.Name.Equals(_setConfigurationName);
                }
            }
            sbRemove.Enabled = enabled;

        }



        /// <summary>
        /// Both grids share this handler; the row may be left only if the current editor validates
        /// and reports CanClose, so invalid input keeps focus on its row.
        /// </summary>
        private void ConnectionView_BeforeLeaveRow(object sender, RowAllowEventArgs e) {
            e.Allow = CanCloseEditor(true);
        }



        /// <summary>
        /// The handlers ignore their arguments, so calling them with nulls rebuilds the editor for
        /// the row focused on the newly shown tab.
        /// </summary>
        private void tgrConnections_SelectedPageChanged(object sender, LayoutTabPageChangedEventArgs e) {
            if (e.Page == lgrSerialConnections) {
                gvSerialConnections_FocusedRowChanged(null, null);
            }
            else if(e.Page == lgrTcpConnections) {
                gvTcpConnections_FocusedRowChanged(null,null);
            }
        }

        #endregion //Event handling

        #region Private methods

        /// <summary>
        /// With no editor open there is nothing to block, so the result is true. Otherwise the
        /// editor is validated first when asked, and its CanClose decides.
        /// </summary>
        private bool CanCloseEditor(bool validate) {
            if (CurrentEditor == null) {return true;}
            if (validate) {
                CurrentEditor.Validate();
            }
            return CurrentEditor.CanClose;
        }

        /// <summary>
        /// Runs on the UI thread. It drops cached states, fetches fresh serial and TCP lists, and
        /// sets AllowEdit and Authenticated from ValidateEditPassword called with an empty string.
        /// Binding is deferred through BeginInvoke to LoadData, so the grids are rebound after this
        /// handler returns.
        /// </summary>
        private void OnConfigurationReloaded(object sender, EventArgs e) {
            if (InvokeRequired) {
                Invoke(new HandleEvent<EventArgs>(OnConfigurationReloaded), sender, e);
                return;
            }

            _lastConnectionChecks.Clear();
            
            Logger.Debug("set connections");
            SerialConnections = _config.GetSerialConnections();
            TcpConnections = _config.GetTcpConnections();

            AllowEdit = Authenticated = _config.ValidateEditPassword(String.Empty);
             
            try {
                BeginInvoke(new LoadDataDelegate(LoadData));
            } catch (Exception ex) {
                Logger.Fatal("Exception in OnConfigurationReloaded", ex);
            }          
        }

        /// <summary>
        /// Binds both lists with _loading set so rebinding does not build editors. With no lists at
        /// all it disables editing, clears the editor and shows the TCP tab; otherwise it refocuses
        /// a connection. ConfigurationLoaded is raised in both cases, and any exception is logged
        /// instead of raised.
        /// </summary>
        private void LoadData() {
            try {
                _loading = true;
                gcSerialConnections.DataSource = SerialConnections;
                gcTcpConnections.DataSource = TcpConnections;
                _loading = false;

                if (SerialConnections == null && TcpConnections == null) {
                    AllowEdit = false;
                    UpdateButtons(false);
                    _lastConnectionChecks.Clear();
                    gvTcpConnections.RefreshData();
                    gvSerialConnections.RefreshData();
                    tgrConnections.SelectedTabPage = lgrTcpConnections;
                    SetEditor(null);
                }
                else {
                    SelectConnection();
                }

                var handler = ConfigurationLoaded;
                if (handler != null) {
                    handler(this, new EventArgs());
                }
            } catch (Exception ex) {
                Logger.Fatal("Exception in ConfigurationEditorControl.LoadData", ex);
            }
        }

        /// <summary>
        /// Returns to the connection last requested through SetConfigurationFocus. Without one it
        /// shows the TCP tab and calls the page-change handler directly, so the editor is built
        /// whether or not setting the page raised SelectedPageChanged.
        /// </summary>
        private void SelectConnection() {
            if (!String.IsNullOrEmpty(_setConfigurationName)) {
                SetConfigurationFocus(_setConfigurationName);
                return;
            }

            tgrConnections.SelectedTabPage = lgrTcpConnections;
            tgrConnections_SelectedPageChanged(this, new LayoutTabPageChangedEventArgs(null, lgrTcpConnections));
        }

        /// <summary>
        /// State changes may come from another thread, so the handler re-enters itself through
        /// Invoke before touching the editor or the grid.
        /// </summary>
        private void OnConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e) {
            if (InvokeRequired) {
                Invoke(new ConnectionStateChangedDelegate(OnConnectionStateChanged), sender, e);
                return;
            }

            if (CurrentEditor != null) {
                CurrentEditor.UpdateConnectionState(e.ConnectionName, e.State);
            }

            UpdateGridAfterConnectionStateChange(e);
        }

        /// <summary>
        /// The editor is told of the usage change on the calling thread; only CheckRemoveEnabled
        /// switches to the UI thread, because a used connection must not be removable.
        /// </summary>
        private void OnConnectionUsingChanged(object sender, ConnectionUsingChangedEventArgs e) {
            if (CurrentEditor != null) {
                CurrentEditor.UpdateConnectionInUse(e.ConnectionName, e.InUse);
            }
            CheckRemoveEnabled();
        }


        /// <summary>
        /// Swaps the panel's editor. The old one is unsubscribed from all four events and disposed;
        /// the new one is docked, translated, given AllowEdit and subscribed. Layout is resumed in
        /// finally, so the early return for a null editor still resumes it.
        /// </summary>
        private void SetEditor(ConnectionEditor editor) {
            SuspendLayout();
            try
            {
                panelControl1.Controls.Clear();
                if (CurrentEditor != null && !CurrentEditor.IsDisposed) {
                    CurrentEditor.ConnectionNameChanging -= OnConnectionNameChanging;
                    CurrentEditor.ConnectionEditorISQueryFormClosed -= OnConnectionEditorISQueryFormClosed;
                    CurrentEditor.EditValuesChanged -= OnEditValuesChanged;
                    CurrentEditor.SuccessfullyTestedConnection -= OnSuccessfullyTestedConnection;
                    CurrentEditor.Dispose();
                }
                CurrentEditor = editor;
                if (CurrentEditor == null) {return;}
                editor.Dock = DockStyle.Fill;
                MultiLang.Translate(editor);
                panelControl1.Controls.Add(editor);
                editor.AllowEdit = AllowEdit;
                CurrentEditor.ConnectionNameChanging += OnConnectionNameChanging;
                CurrentEditor.ConnectionEditorISQueryFormClosed += OnConnectionEditorISQueryFormClosed;
                CurrentEditor.EditValuesChanged += OnEditValuesChanged;
                CurrentEditor.SuccessfullyTestedConnection += OnSuccessfullyTestedConnection;
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Only a TCP editor has a network interface. Its value becomes this control's
        /// CurrentNetworkInterface, which the next focused TCP editor receives, and
        /// NewNetworkInterface is raised.
        /// </summary>
        private void OnConnectionEditorISQueryFormClosed(object sender, EventArgs e) {
            var editor = CurrentEditor as TcpConnectionEditor;
            if (editor != null)
            {
                CurrentNetworkInterface = editor.CurrentNetworkInterface;
                OnNewNetworkInterface(sender, e);
            }
                        
        }

       

        /// <summary>
        /// Forwards the editor's event unchanged, keeping the editor as sender, to subscribers of
        /// this control's SuccessfullyTestedConnection.
        /// </summary>
        private void OnSuccessfullyTestedConnection(object sender, DataEventArgs<string> e) {
            var handler = SuccessfullyTestedConnection;
            if (handler != null) {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Refreshes the grid that matches the current editor's type, so the renamed connection
        /// shows its new name and sort position.
        /// </summary>
        private void OnConnectionNameChanged(object sender, EventArgs e) {
            if (CurrentEditor is SerialConnectionEditor) {
                gcSerialConnections.RefreshDataSource();
            }
            else {
                gcTcpConnections.RefreshDataSource();
            }
        }

        private void OnEditValuesChanged(object sender, EventArgs e) {
            UpdateButtons(true);
        }

        /// <summary>
        /// Save and Discard follow the given flag, while Add and Remove are always recomputed from
        /// AllowEdit and the connection count.
        /// </summary>
        private void UpdateButtons(bool enable) {
            sbSave.Enabled = enable;
            sbDiscard.Enabled = enable;
            UpdateAddRemoveButtons();
        }

        /// <summary>
        /// Finds the named connection in the serial list and then in the TCP list, caches the
        /// reported state for AssignStatusImage and redraws only that row. The code treats null
        /// from the collection's name indexer as "not present". Nothing is updated when the serial
        /// collection is missing, the name is null or neither list holds the connection.
        /// </summary>
        private void UpdateGridAfterConnectionStateChange(ConnectionStateChangedEventArgs e) {
            var serialConnections = SerialConnections as SerialConnectionElementCollection;

            if(serialConnections == null) { return;}
            if(e.ConnectionName == null) { return;}

            ConnectionElement connection = serialConnections[e.ConnectionName];
            GridView view = null;
            int handle = -1;

            if (connection != null) {
                view = gvSerialConnections;
                handle = gvSerialConnections.GetRowHandle(serialConnections.IndexOf(connection));
            }
            else {
                var tcpConnections = TcpConnections as TcpConnectionElementCollection;
                        connection = tcpConnections[e.ConnectionName];
                if (connection != null) {
                    view = gvTcpConnections;
                    handle = gvTcpConnections.GetRowHandle(tcpConnections.IndexOf(connection));
                }
                else {                
                    return;
                }
            }

            if (view == null || handle < 0) {return;}

            //On disconnect we need to stop the check for "Unknown" state, so we save
            //the last known state and return that instead. Not perfect but works.
            if(!_lastConnectionChecks.ContainsKey(connection)) {
                // Stores or overwrites the state, so each connection keeps one entry holding the
                // newest value until the next reload or save clears the dictionary.
                _lastConnectionChecks.Add(connection, e.State);
            }
            else {
                _lastConnectionChecks[connection] = e.State;
            }
                     

            view.RefreshRow(handle);
            CheckRemoveEnabled();
        }

        /// <summary>
        /// Translates this control and then the current editor separately, because editors created
        /// later are translated in SetEditor instead.
        /// </summary>
        public void Translate() {
            MultiLang.Translate(this);
            if (CurrentEditor != null)
            {
                MultiLang.Translate(CurrentEditor);
            }
        }

        /// <summary>
        /// Saves only when the configuration reports changes; an exception while reading HasChanges
        /// is logged and treated as no changes. The save runs as a ProgressDialog background
        /// action, with status updates blocked and cached states dropped. On error the failure is
        /// logged and the buttons are left enabled; otherwise Save and Discard are disabled.
        /// </summary>
        public void Save() {
            bool changes = false;
            try {
                changes = _config.HasChanges;
            } catch(Exception ex) {
                Logger.Fatal("Exception in bbiSave_ItemClick.", ex);
            }

            if (changes) {
                using (var pd = new ProgressDialog()) {
                    pd.BackgroundAction = () => {
                                              try {
                                                  CanUpdateStatus = false;
                                                  _lastConnectionChecks.Clear();
                                                  _config.Save();
                                              } finally {
                                                  CanUpdateStatus = true;
                                              }
                    };
                    pd.ShowDialog(this);
                    if (pd.Error != null) { Logger.Fatal("Exception in bbiSave_ItemClick.", pd.Error); return; }
                }                
            }

            UpdateButtons(false);
        }        

        /// <summary>
        /// The static InternalAddressSuffix is published before the configuration is created and
        /// connected in BindConfiguration; translation runs last over the finished layout.
        /// </summary>
        private void ConfigurationEditorControl_Load(object sender, EventArgs e) {
            ServiceModelProperties.InternalAddressSuffix = InternalAddressSuffix;
            BindConfiguration();
            MultiLang.Translate(this);
        }

        #endregion //Private methods

        #region Class EventHandling
        #region ControlButton

        /// <summary>
        /// Raised for Save, Close, Discard and DiscardNoUi actions so a host form can react, for
        /// example by closing after Close.
        /// </summary>
        public event EventHandler<ControlButtonClickedEventArgs> ControlButtonClicked;
        protected virtual void OnControlButtonClicked(ControlButtonClickedEventArgs e) {
            EventHandler<ControlButtonClickedEventArgs> handler = ControlButtonClicked;
            if (handler != null) {
                handler(this, e);
            }
        }
        /// <summary>
        /// Carries the name of the connection whose editor was just built by a focus change.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> ConnectionFocusChanged;
        protected virtual void OnConnectionFocusChanged(DataEventArgs<string> e) {
            EventHandler<DataEventArgs<string>> handler = ConnectionFocusChanged;
            if (handler != null) {
                handler(this, e);
            }
        }
        #endregion //ControlButton

        public event EventHandler<DataEventArgs<string>> SuccessfullyTestedConnection;

        public event EventHandler<ConnectionNameChangingEventArgs> ConnectionNameChanging;
        public event EventHandler<EventArgs> NewNetworkInterface;
        /// <summary>
        /// Raises ConnectionNameChanging with _connectionNameChanging set. If a subscriber calls
        /// SetConfigurationFocus during the event, TCP matches are skipped instead of refocused.
        /// </summary>
        protected virtual void OnConnectionNameChanging(object sender, ConnectionNameChangingEventArgs e) {
            _connectionNameChanging = true;
            EventHandler<ConnectionNameChangingEventArgs> handler = ConnectionNameChanging;
            if (handler != null) {
                handler(sender, e);
            }
            _connectionNameChanging = false;
        }

        protected virtual void OnNewNetworkInterface(object sender, EventArgs e) {
            if (NewNetworkInterface != null) {
                NewNetworkInterface(sender, e);
            }
        }
        #endregion //Class EventHandling

        #region Delegates
        /// <summary>
        /// Delegate types used with Invoke and BeginInvoke to re-run the handlers of the same
        /// signature on the UI thread.
        /// </summary>
        private delegate void CheckRemoveEnabledDelegate();
        private delegate void ConnectionStateChangedDelegate(object sender, ConnectionStateChangedEventArgs e);
        private delegate void HandleEvent<T>(object sender, T e);
        private delegate void LoadDataDelegate();
        #endregion //Delegates

        /// <summary>
        /// Raised at the end of LoadData, after the grids are bound and a connection is selected,
        /// whether or not lists were present.
        /// </summary>
        public event EventHandler<EventArgs> ConfigurationLoaded;
        /// <summary>
        /// Raised by ImportClick after a reload when the chosen import action was Overwrite.
        /// </summary>
        public event EventHandler<EventArgs> OnConfigurationOverwritten;

        /// <summary>
        /// Validates the active control so pending edits reach the configuration, then asks Yes or
        /// No only when there are changes. It returns None when there is nothing to discard or when
        /// anything fails.
        /// </summary>
        public DialogResult UserInteractDiscardChanges()
        {
            try
            {
                Validate();                
                bool changes = false;
                try
                {
                    changes = _config.HasChanges;
                }
                catch (Exception ex)
                {
                    Logger.Fatal("Exception in UserInteractDiscardChanges.", ex);
                }
               
                if (changes)
                {
                    return XtraMessageBox.Show(this, MultiLang.Text("Communication.Configuration.Editor.DiscardChanges.Text"), MultiLang.Text("Communication.Configuration.Editor.DiscardChanges.Caption"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                  
                }
            }
            catch
            {

            }
            return DialogResult.None;
        }
        /// <summary>
        /// Returns No at once while sbClose_Click is handling its own answer. Otherwise it
        /// validates and, when changes exist, asks Yes, No or Cancel; no changes or any exception
        /// give None.
        /// </summary>
        public DialogResult UserInteractSaveChanges()
        {
            try
            {
                if (!_askForChanges)
                    return DialogResult.No;

                Validate();
                bool changes = false;
                try
                {
                    changes = _config.HasChanges;
                }
                catch (Exception ex)
                {
                    Logger.Fatal("Exception in UserInteractSaveChanges.", ex);
                }

                if (changes)
                {
                    return XtraMessageBox.Show(this, MultiLang.Text("Communication.Configuration.Editor.SaveChanges.Text"), MultiLang.Text("Communication.Configuration.Editor.SaveChanges.Caption"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                   
                }
            }
            catch
            {

            }
            return DialogResult.None;
        }

        /// <summary>
        /// Listeners see the Save button event before Save runs, so they act before the
        /// configuration is written.
        /// </summary>
        private void sbSave_Click(object sender, EventArgs e)
        {
            OnControlButtonClicked(new ControlButtonClickedEventArgs(ControlButton.Save));
            Save();
        }

        /// <summary>
        /// A No answer keeps the edits. Otherwise authentication is reset and the configuration
        /// reloaded. None, meaning no changes were found, raises Discard, while an explicit Yes
        /// raises DiscardNoUi because the user already confirmed.
        /// </summary>
        private void sbDiscard_Click(object sender, EventArgs e)
        {
            if (_config == null)
                return;

            var ret = UserInteractDiscardChanges();

            if (ret == DialogResult.No)
                return;

            Authenticated = false;
            _config.ReloadConfiguration();

            if (ret == DialogResult.None)
                OnControlButtonClicked(new ControlButtonClickedEventArgs(ControlButton.Discard));
            else if (ret == DialogResult.Yes)
                OnControlButtonClicked(new ControlButtonClickedEventArgs(ControlButton.DiscardNoUi));




            UpdateButtons(false);
        }

        /// <summary>
        /// Closing is refused while the current editor cannot close. The user's answer then chooses
        /// the events: Yes saves first, No raises DiscardNoUi, None just closes and Cancel does
        /// nothing. _askForChanges is off meanwhile so subscribers that ask again get No without a
        /// second prompt.
        /// </summary>
        private void sbClose_Click(object sender, EventArgs e)
        {
            if (!CanCloseEditor(true))
                return;
            var ret = UserInteractSaveChanges();
            _askForChanges = false;
            switch (ret)
            {
                case DialogResult.Yes:
                    Save();
                    OnControlButtonClicked(new ControlButtonClickedEventArgs(ControlButton.Save));
                    OnControlButtonClicked(new ControlButtonClickedEventArgs(ControlButton.Close));
                    break;
                case DialogResult.No:
                    OnControlButtonClicked(new ControlButtonClickedEventArgs(ControlButton.DiscardNoUi));
                    OnControlButtonClicked(new ControlButtonClickedEventArgs(ControlButton.Close));
                    break;
                case DialogResult.None:
                    OnControlButtonClicked(new ControlButtonClickedEventArgs(ControlButton.Close));
                    break;
                case DialogResult.Cancel:
                    break;

            }
            _askForChanges = true;
        }

        /// <summary>
        /// Mouse hover over the Remove button's area is tracked on the layout control because a
        /// disabled button does not receive mouse events itself. The explanatory tooltip appears
        /// only when Remove is disabled although editing is allowed.
        /// </summary>
        private void lcAll_MouseMove(object sender, MouseEventArgs e)
        {
            var pos = e.Location;
            var parent = lcAll;
            SimpleButton btn = parent.GetChildAtPoint(pos) as SimpleButton;

            if (btn != sbRemove)
            {
                toolTipController.HideHint();
                return;
            }

            if (!sbRemove.Enabled && AllowEdit)
            {
                toolTipController.ShowHint(sbRemove.ToolTip, MousePosition);
            }

            base.OnMouseMove(e);

        }

        /// <summary>
        /// Mouse events reach the button only while it is enabled, and then the explanation does
        /// not apply, so the hint is hidden.
        /// </summary>
        private void sbRemove_MouseMove(object sender, MouseEventArgs e)
        {
            toolTipController.HideHint();
        }

        /// <summary>
        /// Builds a new list on each read: serial names first, then TCP names, skipping any name
        /// that contains "TEMP" (case-sensitive). An empty list is returned before the first
        /// reload.
        /// </summary>
        public List<string> Connections
        {
            get {
                List<string> ret = new List<string>();
                var sConns = SerialConnections as SerialConnectionElementCollection;

                if (sConns != null)
                {
                    foreach (ConnectionElement conn in sConns)
                    {
                        if (!conn.Name.Contains("TEMP"))
                            ret.Add(conn.Name);
                    }
                }

                var tConns = TcpConnections as TcpConnectionElementCollection;

                if (tConns != null)
                {
                    foreach (ConnectionElement conn in tConns)
                    {
                        if (!conn.Name.Contains("TEMP"))
                            ret.Add(conn.Name);
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Only Close, Discard and Save have layout items; any other ControlButton value is
        /// ignored.
        /// </summary>
        public void SetControlButtonsVisible(ControlButton button, bool visible)
        {
            switch (button)
            {
                case ControlButton.Close:
                    lciClose.Visibility = visible ? DevExpress.XtraLayout.Utils.LayoutVisibility.Always : DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                    break;
                case ControlButton.Discard:
                    lciDiscard.Visibility = visible ? DevExpress.XtraLayout.Utils.LayoutVisibility.Always : DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                    break;
                case ControlButton.Save:
                    lciSave.Visibility = visible ? DevExpress.XtraLayout.Utils.LayoutVisibility.Always : DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                    break;
            }
        }
        /// <summary>
        /// Changes only the given button; later UpdateButtons calls can override Save and Discard
        /// again.
        /// </summary>
        public void SetControlButtonsEnabled(ControlButton button, bool enabled)
        {
            switch (button)
            {
                case ControlButton.Close:
                    sbClose.Enabled = enabled;
                    break;
                case ControlButton.Discard:
                    sbDiscard.Enabled = enabled;
                    break;
                case ControlButton.Save:
                    sbSave.Enabled = enabled;
                    break;
            }
        }

        /// <summary>
        /// Stores the protection flag before focusing so CheckRemoveEnabled, run last, already
        /// judges the newly focused connection.
        /// </summary>
        public void SetConfigurationFocus(string configurationName, bool preventRemove)
        {
            _preventRemove = preventRemove;
            SetConfigurationFocus(configurationName);
            CheckRemoveEnabled();
        }

        /// <summary>
        /// Remembers the name for later reloads and focuses its row, checking serial connections
        /// first with an exact, case-sensitive name match. A null name only clears the editor. An
        /// unknown name leaves focus unchanged but is still remembered.
        /// </summary>
        public void SetConfigurationFocus(string configurationName)
        {
            if (configurationName == null) {
                SetEditor(null);
                return;
            }
            _setConfigurationName = configurationName;
            var serialConnections = SerialConnections as SerialConnectionElementCollection;
            if (serialConnections != null)
            {
                foreach (var cfg in serialConnections)
                {
                    if (cfg.Name.Equals(configurationName))
                    {
                        tgrConnections.SelectedTabPage = lgrSerialConnections;
                        var rowHandle = gvSerialConnections.LocateByValue(0, colSerialConnectionName, configurationName);
                        // Setting the same handle again would not raise FocusedRowChanged, so
                        // focus is first moved to -1 to force the editor to be rebuilt.
                        if (gvSerialConnections.FocusedRowHandle == rowHandle) {
                            gvSerialConnections.FocusedRowHandle = -1;
                        }
                        gvSerialConnections.FocusedRowHandle = rowHandle;
                        return;
                    }

                }
            }

            var tcpConnections = TcpConnections as TcpConnectionElementCollection;
            if (tcpConnections != null)
            {
                foreach (var cfg in tcpConnections)
                {
                    // A TCP match is ignored while a name-change event is being raised, which
                    // stops re-entrant focusing during a rename.
                    if (cfg.Name.Equals(configurationName) && !_connectionNameChanging)
                    {
                        tgrConnections.SelectedTabPage = lgrTcpConnections;
                        var rowHandle = gvTcpConnections.LocateByValue(0, colTcpConnectionName, configurationName);
                        if (gvTcpConnections.FocusedRowHandle == rowHandle) {
                            gvTcpConnections.FocusedRowHandle = -1;
                        }

                        gvTcpConnections.FocusedRowHandle = rowHandle;                       
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Lets the host explain the Save button's state; the icon type is set together with the
        /// message.
        /// </summary>
        public void SetTooltip(string message, ToolTipIconType toolTipIconType)
        {
            sbSave.ToolTip = message;
            sbSave.ToolTipIconType = toolTipIconType;
        }

        /// <summary>
        /// Offers to save pending changes first; Cancel aborts, while No and None export without
        /// saving. The chosen file path is captured by the background action, which runs in a
        /// ProgressDialog. Errors from the dialog or from any step are logged and not shown to the
        /// user.
        /// </summary>
        private void ExportClick(object sender, EventArgs e)
        {
            try
            {
                string path = string.Empty;
                var result = DialogResult.No;
                result = UserInteractSaveChanges();
                if (result == DialogResult.Yes)
                {
                    Save();
                    OnControlButtonClicked(new ControlButtonClickedEventArgs(ControlButton.Save));
                }
                else if (result == DialogResult.Cancel)
                    return;

               SaveFileDialog saveFileDialog = new SaveFileDialog
                {
                    Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*",
                    InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + "Lanbevel\\CCT",
                    DefaultExt = "xml",
                    Title = MultiLang.Text("ConfigurationEditorControl.ExportClick.SaveFile"),
                    FilterIndex = 1
                };

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                { 
                    path = saveFileDialog.FileName; 
                }
                else
                {
                    return;
                }
                using (var pd = new ProgressDialog())
                {
                    pd.BackgroundAction = () =>
                    {
                        _config.ExportSettings(path);
                    };
                    pd.ShowDialog(this);
                    if (pd.Error != null) { Logger.Fatal("Exception in ExportClick", pd.Error); }
                }

            }
            catch (Exception ex)
            {
                Logger.Fatal("Exception in ExportClick", ex);
            }
        }

        /// <summary>
        /// After a file is chosen, a chooser form picks the import action, and Abort cancels. The
        /// import runs in a ProgressDialog and marks the configuration dirty. A reload then
        /// refreshes the grids, and an Overwrite import also raises OnConfigurationOverwritten. On
        /// an import error the method logs and returns before reloading.
        /// </summary>
        private void ImportClick(object sender, EventArgs e)
        {
            //Open
            try
            {
                var actionResult = ChooseNewConnectionSettingsAction.ActioResults.Merge;
                string path = string.Empty;
                OpenFileDialog ofd = new OpenFileDialog
                {
                    Title = MultiLang.Text("ConfigurationEditorControl.ExportClick.OpenFile"),
                    InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + "Lanbevel\\CCT",
                    Filter =  "xml files (*.xml)|*.xml|All files (*.*)|*.*"
                };

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    path = ofd.FileName;
                    var actionFrm = new ChooseNewConnectionSettingsAction();
                    if (actionFrm.ShowDialog() == DialogResult.Abort) { return; }
                    actionResult = actionFrm.ActionResult;
                }
                else
                    return;
                using (var pd = new ProgressDialog())
                {
                    pd.BackgroundAction = () =>
                                          {
                                              _config.ImportSettings(path, actionResult);
                                              UpdateButtons(true);
                    };
                    pd.ShowDialog(this);
                    if (pd.Error != null) { Logger.Fatal("Exception in ImportClick", pd.Error); return; }
                }
                _config.ReloadConfiguration();
                if(actionResult == ChooseNewConnectionSettingsAction.ActioResults.Overwrite)
                    OnConfigurationOverwritten?.Invoke(this, new EventArgs());

            }
            catch (Exception ex)
            {
                Logger.Fatal("Exception in ImportClick", ex);
            }
        }

        /// <summary>
        /// Hides TCP rows whose name contains "_TEMP" without removing them from the list. This is
        /// narrower than Connections, which drops any name containing "TEMP".
        /// </summary>
        private void gvTcpConnections_CustomRowFilter(object sender, RowFilterEventArgs e)
        {
            var view = sender as GridView;
            if (view == null || e.ListSourceRow < 0)
                return;

            var grid = view.GridControl;
            if (grid == null)
                return;

            var source = grid.DataSource as IBindingList;
            if (source == null)
                return;

            var item = source[e.ListSourceRow] as TcpConnectionElement;
            if (item != null && item.Name.Contains("_TEMP"))
            {
                e.Visible = false;
                e.Handled = true;
            }
        }



        #region Disposing

        /// <summary>
        /// Detaches from the configuration's events so it cannot call back into a disposed control.
        /// The configuration is disposed only when this control created it in BindConfiguration,
        /// never when it came through Config.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                if (_config != null) {
                    _config.ConfigurationReloaded -= OnConfigurationReloaded;
                    _config.ConnectionStateChanged -= OnConnectionStateChanged;
                    _config.ConnectionUsingChanged -= OnConnectionUsingChanged;
                    if (!_configRemotelySet) {
                        _config.Dispose();
                    }
                }
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion //Disposing

        #region Component designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationEditorControl));
            this.lcAll = new DevExpress.XtraLayout.LayoutControl();
            this.sbExport = new DevExpress.XtraEditors.SimpleButton();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.sbImport = new DevExpress.XtraEditors.SimpleButton();
            this.gcTcpConnections = new DevExpress.XtraGrid.GridControl();
            this.gvTcpConnections = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colTcpConnectionName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colTcpConnectionSatus = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemPictureEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.gcSerialConnections = new DevExpress.XtraGrid.GridControl();
            this.gvSerialConnections = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colSerialConnectionName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSerialConnectionStatus = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemPictureEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.sbAdd = new DevExpress.XtraEditors.SimpleButton();
            this.sbRemove = new DevExpress.XtraEditors.SimpleButton();
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.sbClose = new DevExpress.XtraEditors.SimpleButton();
            this.sbDiscard = new DevExpress.XtraEditors.SimpleButton();
            this.sbSave = new DevExpress.XtraEditors.SimpleButton();
            this.lgrRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.tgrConnections = new DevExpress.XtraLayout.TabbedControlGroup();
            this.lgrSerialConnections = new DevExpress.XtraLayout.LayoutControlGroup();
            this.lciSerialConnections = new DevExpress.XtraLayout.LayoutControlItem();
            this.lgrTcpConnections = new DevExpress.XtraLayout.LayoutControlGroup();
            this.lciTcpConnections = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.splitterItem1 = new DevExpress.XtraLayout.SplitterItem();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.lciAdd = new DevExpress.XtraLayout.LayoutControlItem();
            this.lciRemove = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem4 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.lciDiscard = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem6 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem7 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.lciClose = new DevExpress.XtraLayout.LayoutControlItem();
            this.lciSave = new DevExpress.XtraLayout.LayoutControlItem();
            this.icConnectionStates = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.lcAll)).BeginInit();
            this.lcAll.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcTcpConnections)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvTcpConnections)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcSerialConnections)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSerialConnections)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lgrRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tgrConnections)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lgrSerialConnections)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciSerialConnections)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lgrTcpConnections)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciTcpConnections)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitterItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciAdd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciRemove)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciDiscard)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciSave)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.icConnectionStates)).BeginInit();
            this.SuspendLayout();
            // 
            // lcAll
            // 
            this.lcAll.AllowCustomization = false;
            this.lcAll.Controls.Add(this.sbExport);
            this.lcAll.Controls.Add(this.panelControl1);
            this.lcAll.Controls.Add(this.sbImport);
            this.lcAll.Controls.Add(this.gcTcpConnections);
            this.lcAll.Controls.Add(this.gcSerialConnections);
            this.lcAll.Controls.Add(this.sbAdd);
            this.lcAll.Controls.Add(this.sbRemove);
            this.lcAll.Controls.Add(this.sbClose);
            this.lcAll.Controls.Add(this.sbDiscard);
            this.lcAll.Controls.Add(this.sbSave);
            resources.ApplyResources(this.lcAll, "lcAll");
            this.lcAll.Name = "lcAll";
            this.lcAll.Root = this.lgrRoot;
            this.lcAll.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lcAll_MouseMove);
            // 
            // sbExport
            // 
            this.sbExport.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("sbExport.Appearance.Font")));
            this.sbExport.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.sbExport, "sbExport");
            this.sbExport.Name = "sbExport";
            this.sbExport.StyleController = this.lcAll;
            this.sbExport.Click += new System.EventHandler(this.ExportClick);
            // 
            // panelControl1
            // 
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // sbImport
            // 
            this.sbImport.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("sbImport.Appearance.Font")));
            this.sbImport.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.sbImport, "sbImport");
            this.sbImport.Name = "sbImport";
            this.sbImport.StyleController = this.lcAll;
            this.sbImport.Click += new System.EventHandler(this.ImportClick);
            // 
            // gcTcpConnections
            // 
            resources.ApplyResources(this.gcTcpConnections, "gcTcpConnections");
            this.gcTcpConnections.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.gcTcpConnections.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gcTcpConnections.MainView = this.gvTcpConnections;
            this.gcTcpConnections.Name = "gcTcpConnections";
            this.gcTcpConnections.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemPictureEdit1});
            this.gcTcpConnections.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvTcpConnections});
            // 
            // gvTcpConnections
            // 
            this.gvTcpConnections.Appearance.FocusedCell.BackColor = ((System.Drawing.Color)(resources.GetObject("gvTcpConnections.Appearance.FocusedCell.BackColor")));
            this.gvTcpConnections.Appearance.FocusedCell.Options.UseBackColor = true;
            this.gvTcpConnections.Appearance.FocusedRow.BackColor = ((System.Drawing.Color)(resources.GetObject("gvTcpConnections.Appearance.FocusedRow.BackColor")));
            this.gvTcpConnections.Appearance.FocusedRow.Font = ((System.Drawing.Font)(resources.GetObject("gvTcpConnections.Appearance.FocusedRow.Font")));
            this.gvTcpConnections.Appearance.FocusedRow.Options.UseBackColor = true;
            this.gvTcpConnections.Appearance.FocusedRow.Options.UseFont = true;
            this.gvTcpConnections.Appearance.SelectedRow.Font = ((System.Drawing.Font)(resources.GetObject("gvTcpConnections.Appearance.SelectedRow.Font")));
            this.gvTcpConnections.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colTcpConnectionName,
            this.colTcpConnectionSatus});
            this.gvTcpConnections.GridControl = this.gcTcpConnections;
            this.gvTcpConnections.Name = "gvTcpConnections";
            this.gvTcpConnections.OptionsBehavior.Editable = false;
            this.gvTcpConnections.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gvTcpConnections.OptionsView.ShowColumnHeaders = false;
            this.gvTcpConnections.OptionsView.ShowGroupPanel = false;
            this.gvTcpConnections.OptionsView.ShowIndicator = false;
            this.gvTcpConnections.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colTcpConnectionName, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.gvTcpConnections.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gvTcpConnections_FocusedRowChanged);
            this.gvTcpConnections.BeforeLeaveRow += new DevExpress.XtraGrid.Views.Base.RowAllowEventHandler(this.ConnectionView_BeforeLeaveRow);
            this.gvTcpConnections.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.gvTcpConnections_CustomColumnSort);
            this.gvTcpConnections.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.gvTcpConnections_CustomUnboundColumnData);
            this.gvTcpConnections.CustomRowFilter += gvTcpConnections_CustomRowFilter;
            // 
            // colTcpConnectionName
            // 
            resources.ApplyResources(this.colTcpConnectionName, "colTcpConnectionName");
            this.colTcpConnectionName.FieldName = "Name";
            this.colTcpConnectionName.Name = "colTcpConnectionName";
            this.colTcpConnectionName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
            // 
            // colTcpConnectionSatus
            // 
            this.colTcpConnectionSatus.AppearanceCell.BackColor = ((System.Drawing.Color)(resources.GetObject("colTcpConnectionSatus.AppearanceCell.BackColor")));
            this.colTcpConnectionSatus.AppearanceCell.Options.UseBackColor = true;
            resources.ApplyResources(this.colTcpConnectionSatus, "colTcpConnectionSatus");
            this.colTcpConnectionSatus.ColumnEdit = this.repositoryItemPictureEdit1;
            this.colTcpConnectionSatus.FieldName = "colTcpConnectionSatus";
            this.colTcpConnectionSatus.MaxWidth = 20;
            this.colTcpConnectionSatus.Name = "colTcpConnectionSatus";
            this.colTcpConnectionSatus.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            // 
            // repositoryItemPictureEdit1
            // 
            this.repositoryItemPictureEdit1.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("repositoryItemPictureEdit1.Appearance.BackColor")));
            this.repositoryItemPictureEdit1.Appearance.Options.UseBackColor = true;
            this.repositoryItemPictureEdit1.AppearanceFocused.BackColor = ((System.Drawing.Color)(resources.GetObject("repositoryItemPictureEdit1.AppearanceFocused.BackColor")));
            this.repositoryItemPictureEdit1.AppearanceFocused.Options.UseBackColor = true;
            this.repositoryItemPictureEdit1.Name = "repositoryItemPictureEdit1";
            // 
            // gcSerialConnections
            // 
            resources.ApplyResources(this.gcSerialConnections, "gcSerialConnections");
            this.gcSerialConnections.MainView = this.gvSerialConnections;
            this.gcSerialConnections.Name = "gcSerialConnections";
            this.gcSerialConnections.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemPictureEdit2});
            this.gcSerialConnections.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvSerialConnections});
            // 
            // gvSerialConnections
            // 
            this.gvSerialConnections.Appearance.FocusedCell.BackColor = ((System.Drawing.Color)(resources.GetObject("gvSerialConnections.Appearance.FocusedCell.BackColor")));
            this.gvSerialConnections.Appearance.FocusedCell.Options.UseBackColor = true;
            this.gvSerialConnections.Appearance.FocusedRow.BackColor = ((System.Drawing.Color)(resources.GetObject("gvSerialConnections.Appearance.FocusedRow.BackColor")));
            this.gvSerialConnections.Appearance.FocusedRow.Font = ((System.Drawing.Font)(resources.GetObject("gvSerialConnections.Appearance.FocusedRow.Font")));
            this.gvSerialConnections.Appearance.FocusedRow.Options.UseBackColor = true;
            this.gvSerialConnections.Appearance.FocusedRow.Options.UseFont = true;
            this.gvSerialConnections.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colSerialConnectionName,
            this.colSerialConnectionStatus});
            this.gvSerialConnections.GridControl = this.gcSerialConnections;
            this.gvSerialConnections.Name = "gvSerialConnections";
            this.gvSerialConnections.OptionsBehavior.Editable = false;
            this.gvSerialConnections.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gvSerialConnections.OptionsView.ShowColumnHeaders = false;
            this.gvSerialConnections.OptionsView.ShowGroupPanel = false;
            this.gvSerialConnections.OptionsView.ShowIndicator = false;
            this.gvSerialConnections.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colSerialConnectionName, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.gvSerialConnections.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gvSerialConnections_FocusedRowChanged);
            this.gvSerialConnections.BeforeLeaveRow += new DevExpress.XtraGrid.Views.Base.RowAllowEventHandler(this.ConnectionView_BeforeLeaveRow);
            this.gvSerialConnections.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.gvSerialConnections_CustomColumnSort);
            this.gvSerialConnections.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.gvSerialConnections_CustomUnboundColumnData);
            // 
            // colSerialConnectionName
            // 
            resources.ApplyResources(this.colSerialConnectionName, "colSerialConnectionName");
            this.colSerialConnectionName.FieldName = "Name";
            this.colSerialConnectionName.Name = "colSerialConnectionName";
            this.colSerialConnectionName.OptionsColumn.AllowEdit = false;
            this.colSerialConnectionName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
            // 
            // colSerialConnectionStatus
            // 
            this.colSerialConnectionStatus.AppearanceCell.BackColor = ((System.Drawing.Color)(resources.GetObject("colSerialConnectionStatus.AppearanceCell.BackColor")));
            this.colSerialConnectionStatus.AppearanceCell.Options.UseBackColor = true;
            resources.ApplyResources(this.colSerialConnectionStatus, "colSerialConnectionStatus");
            this.colSerialConnectionStatus.ColumnEdit = this.repositoryItemPictureEdit2;
            this.colSerialConnectionStatus.FieldName = "colConnectionStatus";
            this.colSerialConnectionStatus.MaxWidth = 20;
            this.colSerialConnectionStatus.Name = "colSerialConnectionStatus";
            this.colSerialConnectionStatus.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            // 
            // repositoryItemPictureEdit2
            // 
            this.repositoryItemPictureEdit2.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("repositoryItemPictureEdit2.Appearance.BackColor")));
            this.repositoryItemPictureEdit2.Appearance.Options.UseBackColor = true;
            this.repositoryItemPictureEdit2.AppearanceFocused.BackColor = ((System.Drawing.Color)(resources.GetObject("repositoryItemPictureEdit2.AppearanceFocused.BackColor")));
            this.repositoryItemPictureEdit2.AppearanceFocused.Options.UseBackColor = true;
            this.repositoryItemPictureEdit2.Name = "repositoryItemPictureEdit2";
            // 
            // sbAdd
            // 
            this.sbAdd.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("sbAdd.Appearance.Font")));
            this.sbAdd.Appearance.Options.UseFont = true;
            this.sbAdd.AutoWidthInLayoutControl = true;
            resources.ApplyResources(this.sbAdd, "sbAdd");
            this.sbAdd.Name = "sbAdd";
            this.sbAdd.StyleController = this.lcAll;
            this.sbAdd.Click += new System.EventHandler(this.sbAdd_Click);
            // 
            // sbRemove
            // 
            this.sbRemove.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("sbRemove.Appearance.Font")));
            this.sbRemove.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.sbRemove, "sbRemove");
            this.sbRemove.Name = "sbRemove";
            this.sbRemove.StyleController = this.lcAll;
            this.sbRemove.ToolTipController = this.toolTipController;
            this.sbRemove.Click += new System.EventHandler(this.sbRemove_Click);
            this.sbRemove.MouseMove += new System.Windows.Forms.MouseEventHandler(this.sbRemove_MouseMove);
            // 
            // sbClose
            // 
            this.sbClose.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("sbClose.Appearance.Font")));
            this.sbClose.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.sbClose, "sbClose");
            this.sbClose.Name = "sbClose";
            this.sbClose.StyleController = this.lcAll;
            this.sbClose.Click += new System.EventHandler(this.sbClose_Click);
            // 
            // sbDiscard
            // 
            this.sbDiscard.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("sbDiscard.Appearance.Font")));
            this.sbDiscard.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.sbDiscard, "sbDiscard");
            this.sbDiscard.Name = "sbDiscard";
            this.sbDiscard.StyleController = this.lcAll;
            this.sbDiscard.Click += new System.EventHandler(this.sbDiscard_Click);
            // 
            // sbSave
            // 
            this.sbSave.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("sbSave.Appearance.Font")));
            this.sbSave.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.sbSave, "sbSave");
            this.sbSave.Name = "sbSave";
            this.sbSave.StyleController = this.lcAll;
            this.sbSave.Click += new System.EventHandler(this.sbSave_Click);
            // 
            // lgrRoot
            // 
            resources.ApplyResources(this.lgrRoot, "lgrRoot");
            this.lgrRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.tgrConnections,
            this.layoutControlItem2,
            this.emptySpaceItem2,
            this.emptySpaceItem3,
            this.splitterItem1,
            this.layoutControlGroup1,
            this.layoutControlItem1,
            this.layoutControlItem3,
            this.emptySpaceItem4,
            this.lciDiscard,
            this.emptySpaceItem6,
            this.emptySpaceItem7,
            this.lciClose,
            this.lciSave});
            this.lgrRoot.Location = new System.Drawing.Point(0, 0);
            this.lgrRoot.Name = "Root";
            this.lgrRoot.Size = new System.Drawing.Size(771, 480);
            this.lgrRoot.TextVisible = false;
            // 
            // tgrConnections
            // 
            resources.ApplyResources(this.tgrConnections, "tgrConnections");
            this.tgrConnections.Location = new System.Drawing.Point(0, 0);
            this.tgrConnections.Name = "tgrConnections";
            this.tgrConnections.SelectedTabPage = this.lgrSerialConnections;
            this.tgrConnections.SelectedTabPageIndex = 1;
            this.tgrConnections.Size = new System.Drawing.Size(213, 392);
            this.tgrConnections.TabPages.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.lgrTcpConnections,
            this.lgrSerialConnections});
            this.tgrConnections.SelectedPageChanged += new DevExpress.XtraLayout.LayoutTabPageChangedEventHandler(this.tgrConnections_SelectedPageChanged);
            // 
            // lgrSerialConnections
            // 
            this.lgrSerialConnections.AppearanceTabPage.Header.Font = ((System.Drawing.Font)(resources.GetObject("lgrSerialConnections.AppearanceTabPage.Header.Font")));
            this.lgrSerialConnections.AppearanceTabPage.Header.Options.UseFont = true;
            resources.ApplyResources(this.lgrSerialConnections, "lgrSerialConnections");
            this.lgrSerialConnections.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.lciSerialConnections});
            this.lgrSerialConnections.Location = new System.Drawing.Point(0, 0);
            this.lgrSerialConnections.Name = "lgrSerialConnections";
            this.lgrSerialConnections.Size = new System.Drawing.Size(189, 343);
            // 
            // lciSerialConnections
            // 
            this.lciSerialConnections.Control = this.gcSerialConnections;
            resources.ApplyResources(this.lciSerialConnections, "lciSerialConnections");
            this.lciSerialConnections.Location = new System.Drawing.Point(0, 0);
            this.lciSerialConnections.Name = "lciSerialConnections";
            this.lciSerialConnections.Size = new System.Drawing.Size(189, 343);
            this.lciSerialConnections.TextSize = new System.Drawing.Size(0, 0);
            this.lciSerialConnections.TextVisible = false;
            // 
            // lgrTcpConnections
            // 
            this.lgrTcpConnections.AppearanceTabPage.Header.Font = ((System.Drawing.Font)(resources.GetObject("lgrTcpConnections.AppearanceTabPage.Header.Font")));
            this.lgrTcpConnections.AppearanceTabPage.Header.Options.UseFont = true;
            resources.ApplyResources(this.lgrTcpConnections, "lgrTcpConnections");
            this.lgrTcpConnections.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.lciTcpConnections});
            this.lgrTcpConnections.Location = new System.Drawing.Point(0, 0);
            this.lgrTcpConnections.Name = "lgrTcpConnections";
            this.lgrTcpConnections.Size = new System.Drawing.Size(189, 343);
            // 
            // lciTcpConnections
            // 
            this.lciTcpConnections.Control = this.gcTcpConnections;
            resources.ApplyResources(this.lciTcpConnections, "lciTcpConnections");
            this.lciTcpConnections.Location = new System.Drawing.Point(0, 0);
            this.lciTcpConnections.Name = "lciTcpConnections";
            this.lciTcpConnections.Size = new System.Drawing.Size(189, 343);
            this.lciTcpConnections.TextSize = new System.Drawing.Size(0, 0);
            this.lciTcpConnections.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.panelControl1;
            resources.ApplyResources(this.layoutControlItem2, "layoutControlItem2");
            this.layoutControlItem2.Location = new System.Drawing.Point(218, 24);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(533, 368);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            resources.ApplyResources(this.emptySpaceItem2, "emptySpaceItem2");
            this.emptySpaceItem2.Location = new System.Drawing.Point(211, 392);
            this.emptySpaceItem2.MaxSize = new System.Drawing.Size(0, 34);
            this.emptySpaceItem2.MinSize = new System.Drawing.Size(104, 34);
            this.emptySpaceItem2.Name = "emptySpaceItem2";
            this.emptySpaceItem2.Size = new System.Drawing.Size(540, 34);
            this.emptySpaceItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem3
            // 
            this.emptySpaceItem3.AllowHotTrack = false;
            resources.ApplyResources(this.emptySpaceItem3, "emptySpaceItem3");
            this.emptySpaceItem3.Location = new System.Drawing.Point(213, 0);
            this.emptySpaceItem3.MaxSize = new System.Drawing.Size(0, 24);
            this.emptySpaceItem3.MinSize = new System.Drawing.Size(104, 24);
            this.emptySpaceItem3.Name = "emptySpaceItem3";
            this.emptySpaceItem3.Size = new System.Drawing.Size(538, 24);
            this.emptySpaceItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
            // 
            // splitterItem1
            // 
            this.splitterItem1.AllowHotTrack = true;
            resources.ApplyResources(this.splitterItem1, "splitterItem1");
            this.splitterItem1.Location = new System.Drawing.Point(213, 24);
            this.splitterItem1.Name = "splitterItem1";
            this.splitterItem1.Size = new System.Drawing.Size(5, 368);
            // 
            // layoutControlGroup1
            // 
            resources.ApplyResources(this.layoutControlGroup1, "layoutControlGroup1");
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.lciAdd,
            this.lciRemove,
            this.emptySpaceItem1});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 392);
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Size = new System.Drawing.Size(211, 34);
            // 
            // lciAdd
            // 
            this.lciAdd.Control = this.sbAdd;
            resources.ApplyResources(this.lciAdd, "lciAdd");
            this.lciAdd.Location = new System.Drawing.Point(1, 0);
            this.lciAdd.MinSize = new System.Drawing.Size(34, 26);
            this.lciAdd.Name = "lciAdd";
            this.lciAdd.Size = new System.Drawing.Size(108, 34);
            this.lciAdd.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lciAdd.TextSize = new System.Drawing.Size(0, 0);
            this.lciAdd.TextVisible = false;
            // 
            // lciRemove
            // 
            this.lciRemove.Control = this.sbRemove;
            resources.ApplyResources(this.lciRemove, "lciRemove");
            this.lciRemove.Location = new System.Drawing.Point(109, 0);
            this.lciRemove.MinSize = new System.Drawing.Size(54, 26);
            this.lciRemove.Name = "lciRemove";
            this.lciRemove.Size = new System.Drawing.Size(102, 34);
            this.lciRemove.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lciRemove.TextSize = new System.Drawing.Size(0, 0);
            this.lciRemove.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            resources.ApplyResources(this.emptySpaceItem1, "emptySpaceItem1");
            this.emptySpaceItem1.Location = new System.Drawing.Point(0, 0);
            this.emptySpaceItem1.MinSize = new System.Drawing.Size(1, 1);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(1, 34);
            this.emptySpaceItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.sbImport;
            resources.ApplyResources(this.layoutControlItem1, "layoutControlItem1");
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 426);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(109, 34);
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.sbExport;
            resources.ApplyResources(this.layoutControlItem3, "layoutControlItem3");
            this.layoutControlItem3.Location = new System.Drawing.Point(109, 426);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(101, 34);
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            // 
            // emptySpaceItem4
            // 
            this.emptySpaceItem4.AllowHotTrack = false;
            resources.ApplyResources(this.emptySpaceItem4, "emptySpaceItem4");
            this.emptySpaceItem4.Location = new System.Drawing.Point(230, 426);
            this.emptySpaceItem4.Name = "emptySpaceItem4";
            this.emptySpaceItem4.Size = new System.Drawing.Size(61, 34);
            this.emptySpaceItem4.TextSize = new System.Drawing.Size(0, 0);
            // 
            // lciDiscard
            // 
            this.lciDiscard.Control = this.sbDiscard;
            resources.ApplyResources(this.lciDiscard, "lciDiscard");
            this.lciDiscard.Location = new System.Drawing.Point(471, 426);
            this.lciDiscard.MaxSize = new System.Drawing.Size(180, 30);
            this.lciDiscard.MinSize = new System.Drawing.Size(180, 30);
            this.lciDiscard.Name = "lciDiscard";
            this.lciDiscard.Size = new System.Drawing.Size(180, 34);
            this.lciDiscard.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lciDiscard.TextSize = new System.Drawing.Size(0, 0);
            this.lciDiscard.TextVisible = false;
            // 
            // emptySpaceItem6
            // 
            this.emptySpaceItem6.AllowHotTrack = false;
            resources.ApplyResources(this.emptySpaceItem6, "emptySpaceItem6");
            this.emptySpaceItem6.Location = new System.Drawing.Point(210, 426);
            this.emptySpaceItem6.Name = "emptySpaceItem6";
            this.emptySpaceItem6.Size = new System.Drawing.Size(10, 34);
            this.emptySpaceItem6.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem7
            // 
            this.emptySpaceItem7.AllowHotTrack = false;
            resources.ApplyResources(this.emptySpaceItem7, "emptySpaceItem7");
            this.emptySpaceItem7.Location = new System.Drawing.Point(220, 426);
            this.emptySpaceItem7.Name = "emptySpaceItem7";
            this.emptySpaceItem7.Size = new System.Drawing.Size(10, 34);
            this.emptySpaceItem7.TextSize = new System.Drawing.Size(0, 0);
            // 
            // lciClose
            // 
            this.lciClose.Control = this.sbClose;
            resources.ApplyResources(this.lciClose, "lciClose");
            this.lciClose.Location = new System.Drawing.Point(651, 426);
            this.lciClose.MaxSize = new System.Drawing.Size(100, 34);
            this.lciClose.MinSize = new System.Drawing.Size(100, 34);
            this.lciClose.Name = "lciClose";
            this.lciClose.Size = new System.Drawing.Size(100, 34);
            this.lciClose.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lciClose.TextSize = new System.Drawing.Size(0, 0);
            this.lciClose.TextVisible = false;
            this.lciClose.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            // 
            // lciSave
            // 
            this.lciSave.Control = this.sbSave;
            resources.ApplyResources(this.lciSave, "lciSave");
            this.lciSave.Location = new System.Drawing.Point(291, 426);
            this.lciSave.MaxSize = new System.Drawing.Size(180, 30);
            this.lciSave.MinSize = new System.Drawing.Size(180, 30);
            this.lciSave.Name = "lciSave";
            this.lciSave.Size = new System.Drawing.Size(180, 34);
            this.lciSave.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lciSave.TextSize = new System.Drawing.Size(0, 0);
            this.lciSave.TextVisible = false;
            // 
            // icConnectionStates
            // 
            this.icConnectionStates.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("icConnectionStates.ImageStream")));
            this.icConnectionStates.Images.SetKeyName(3, "Delete-01_red_16x16.png");
            this.icConnectionStates.Images.SetKeyName(4, "Delete-01_red_16x16.png");
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lcAll);
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.Name = "ConfigurationEditorControl";
            this.Load += new System.EventHandler(this.ConfigurationEditorControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.lcAll)).EndInit();
            this.lcAll.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcTcpConnections)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvTcpConnections)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcSerialConnections)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSerialConnections)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lgrRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tgrConnections)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lgrSerialConnections)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciSerialConnections)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lgrTcpConnections)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciTcpConnections)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitterItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciAdd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciRemove)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciDiscard)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciSave)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.icConnectionStates)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Layout items, grids, columns and buttons wired up in InitializeComponent; the serial and
        /// TCP grids share the leave-row handler but have separate sort, status and focus handlers.
        /// </summary>
        private DevExpress.XtraLayout.LayoutControl lcAll;
        private DevExpress.XtraLayout.LayoutControlGroup lgrRoot;
        private DevExpress.XtraLayout.TabbedControlGroup tgrConnections;
        private DevExpress.XtraLayout.LayoutControlGroup lgrTcpConnections;
        private DevExpress.XtraLayout.LayoutControlItem lciTcpConnections;
        private DevExpress.XtraLayout.LayoutControlGroup lgrSerialConnections;
        private DevExpress.XtraLayout.LayoutControlItem lciSerialConnections;
        private DevExpress.XtraGrid.GridControl gcTcpConnections;
        private DevExpress.XtraGrid.Views.Grid.GridView gvTcpConnections;
        private DevExpress.XtraGrid.Columns.GridColumn colTcpConnectionName;
        private DevExpress.XtraGrid.Columns.GridColumn colTcpConnectionSatus;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit1;
        private DevExpress.XtraGrid.GridControl gcSerialConnections;
        private DevExpress.XtraGrid.Views.Grid.GridView gvSerialConnections;
        private DevExpress.XtraGrid.Columns.GridColumn colSerialConnectionName;
        private DevExpress.XtraGrid.Columns.GridColumn colSerialConnectionStatus;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit2;
        private DevExpress.XtraLayout.LayoutControlItem lciAdd;
        private SimpleButton sbAdd;
        private SimpleButton sbRemove;
        /// <summary>
        /// Status images indexed by the integer value of ConnectionState in AssignStatusImage.
        /// </summary>
        private DevExpress.Utils.ImageCollection icConnectionStates;
        private ToolTipController toolTipController;
        private DevExpress.XtraEditors.SimpleButton sbSave;
        private DevExpress.XtraEditors.SimpleButton sbDiscard;
        private DevExpress.XtraLayout.LayoutControlItem lciDiscard;
        private DevExpress.XtraLayout.LayoutControlItem lciSave;
        /// <summary>
        /// Host panel that SetEditor clears and fills with the current connection editor.
        /// </summary>
        private PanelControl panelControl1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
        private DevExpress.XtraEditors.SimpleButton sbClose;
        private DevExpress.XtraLayout.LayoutControlItem lciClose;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
        private DevExpress.XtraLayout.SplitterItem splitterItem1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraLayout.LayoutControlItem lciRemove;
        private DevExpress.XtraEditors.SimpleButton sbExport;
        private DevExpress.XtraEditors.SimpleButton sbImport;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem4;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem6;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem7;

        #endregion //Component designer generated code
    }
}
