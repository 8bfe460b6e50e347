/*
 * Edits one serial connection configuration, held in Config, by binding its properties to the
 * layout's editors and reporting every edit through OnEditValuesChanged. FromConfiguration sets
 * Config and InformationProvider, and OnLoad then fills the lists, adds the data bindings and sets
 * up the initial enabled state, so both must be set before the control loads. The Test button
 * serializes the in-memory Config to XML and hands it to InformationProvider.TestConnection on a
 * BackgroundWorker. The result is marshalled back to show a status caption. The preset combo of
 * speed, parity and byte size is kept in step with the three separate combos through
 * UpdateComParams. Edit permission, disabled state, connection state and connection usage together
 * decide which controls are enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using Lanbevel.Communication.Configuration;
using Lanbevel.Communication.Contract;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils.AppConfig;

namespace Lanbevel.Communication.Configuration.Editor
{
    public partial class SerialConnectionEditor : ConnectionEditor
    {
        /// <summary>
        /// Preset strings in the form "speed, parity, byteSize". UpdateComParams builds its lookup
        /// key with "{0}, {1}, {2}", so an entry is only recognised when its spacing and enum names
        /// match that format exactly. For example, "9600, None, 8" matches, but "9600,None,8" never
        /// would.
        /// </summary>
        private readonly string[] _standardComProperties =
        {
            "19200, Even, 7", "19200, None, 8",
            "9600, Even, 7", "9600, None, 8",
            "4800, Even, 7", "4800, None, 8"
        };

        /// <summary>
        /// Only one test runs at a time. IsBusy is checked both before starting a test and when a
        /// close is requested.
        /// </summary>
        private readonly BackgroundWorker _testWorker = new BackgroundWorker();

        /// <summary>
        /// Backing store for AllowEditInternal. Several enable rules read it directly, including
        /// the test button and the name box.
        /// </summary>
        private bool _allowEdit;
        /// <summary>
        /// Set only by UpdateConnectionUsageInfoInternal for this editor's own connection. While it
        /// is true, the name box stays disabled even when editing is allowed.
        /// </summary>
        private bool _connectionInUse;

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialConnectionEditor"/> class.
        /// </summary>
        public SerialConnectionEditor()
        {
            // Creates the controls that every statement below refers to, so it has to run first.
            InitializeComponent();

            _testWorker.WorkerSupportsCancellation = true;
            // Runs on a worker thread. When no provider is available it reports false, which the
            // completion handler shows as a failed test.
            _testWorker.DoWork += (sender, e) =>
                        {
                            if (!InformationProvider.IsAvailable)
                            {
                                e.Result = false;
                                return;
                            }

                            // Serializes the current in-memory configuration, so unsaved edits are
                            // tested. btnTest_Click validates the children first so that values
                            // still pending in an editor reach Config before this runs.
                            var serializedConfig = BaseConfigurationElement.ToXml(Config);
                            e.Result = InformationProvider.TestConnection(serializedConfig, ConnectionType.Serial);
                        };
            // Maps true to AtWork and false to Fault for the status display. Only a successful
            // test is reported to the base class, under the connection's current name.
            _testWorker.RunWorkerCompleted += (sender, e) =>
                                    {
                                        var result = (bool)e.Result;
                                        ShowTestResult(result ? ConnectionState.AtWork : ConnectionState.Fault);
                                        if (result)
                                        {
                                            SuccessfullyTestedConnectionInternal(Config.Name);
                                        }
                                    };

            // Localized texts replace the captions and tooltips that InitializeComponent applied
            // from resources, so this block must come after that call.
            btnTest.Text = MultiLang.Text("SerialConnectionEditor.btnTest.Text");
            chkAutoActivate.Properties.Caption = MultiLang.Text("SerialConnectionEditor.chkAutoActivate.Properties.Caption");
            chkAutoActivate.ToolTip = MultiLang.Text("SerialConnectionEditor.chkAutoActivate.ToolTip");
            chkDisabled.Properties.Caption = MultiLang.Text("SerialConnectionEditor.chkDisabled.Properties.Caption");
            chkDisabled.ToolTip = MultiLang.Text("SerialConnectionEditor.chkDisabled.ToolTip");
            emptySpaceItem1.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.emptySpaceItem1.CustomizationFormText");
            emptySpaceItem10.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.emptySpaceItem10.CustomizationFormText");
            emptySpaceItem11.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.emptySpaceItem11.CustomizationFormText");
            emptySpaceItem2.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.emptySpaceItem2.CustomizationFormText");
            emptySpaceItem3.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.emptySpaceItem3.CustomizationFormText");
            emptySpaceItem4.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.emptySpaceItem4.CustomizationFormText");
            emptySpaceItem5.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.emptySpaceItem5.CustomizationFormText");
            emptySpaceItem6.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.emptySpaceItem6.CustomizationFormText");
            emptySpaceItem7.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.emptySpaceItem7.CustomizationFormText");
            emptySpaceItem8.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.emptySpaceItem8.CustomizationFormText");
            esiComPort.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.esiComPort.CustomizationFormText");
            esiComPort.Text = MultiLang.Text("SerialConnectionEditor.esiComPort.Text");
            esiConnectionUsage.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.esiConnectionUsage.CustomizationFormText");
            esiName.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.esiName.CustomizationFormText");
            esiName.Text = MultiLang.Text("SerialConnectionEditor.esiName.Text");
            esiParameters.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.esiParameters.CustomizationFormText");
            esiParameters.Text = MultiLang.Text("SerialConnectionEditor.esiParameters.Text");
            layoutControlGroup1.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.layoutControlGroup1.CustomizationFormText");
            layoutControlGroup1.Text = MultiLang.Text("SerialConnectionEditor.layoutControlGroup1.Text");
            lcAll.Text = MultiLang.Text("SerialConnectionEditor.lcAll.Text");
            lcgAdvancedOptions.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lcgAdvancedOptions.CustomizationFormText");
            lciAdvanced.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciAdvanced.CustomizationFormText");
            lciAdvanced.Text = MultiLang.Text("SerialConnectionEditor.lciAdvanced.Text");
            lciAutoActivate.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciAutoActivate.CustomizationFormText");
            lciAutoActivate.Text = MultiLang.Text("SerialConnectionEditor.lciAutoActivate.Text");
            lciByteSize.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciByteSize.CustomizationFormText");
            lciByteSize.Text = MultiLang.Text("SerialConnectionEditor.lciByteSize.Text");
            lciComParams.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciComParams.CustomizationFormText");
            lciComParams.Text = MultiLang.Text("SerialConnectionEditor.lciComParams.Text");
            lciDisabled.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciDisabled.CustomizationFormText");
            lciDisabled.Text = MultiLang.Text("SerialConnectionEditor.lciDisabled.Text");
            lciHandShake.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciHandShake.CustomizationFormText");
            lciHandShake.Text = MultiLang.Text("SerialConnectionEditor.lciHandShake.Text");
            lciInterval.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciInterval.CustomizationFormText");
            lciInterval.Text = MultiLang.Text("SerialConnectionEditor.lciInterval.Text");
            lciName.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciName.CustomizationFormText");
            lciName.Text = MultiLang.Text("SerialConnectionEditor.lciName.Text");
            lciParity.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciParity.CustomizationFormText");
            lciParity.Text = MultiLang.Text("SerialConnectionEditor.lciParity.Text");
            lciPort.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciPort.CustomizationFormText");
            lciPort.Text = MultiLang.Text("SerialConnectionEditor.lciPort.Text");
            lciQueueInterval.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciQueueInterval.CustomizationFormText");
            lciQueueInterval.Text = MultiLang.Text("SerialConnectionEditor.lciQueueInterval.Text");
            lciRetries.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciRetries.CustomizationFormText");
            lciRetries.Text = MultiLang.Text("SerialConnectionEditor.lciRetries.Text");
            lciShowLicenses.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciShowLicenses.CustomizationFormText");
            lciShowLicenses.Text = MultiLang.Text("SerialConnectionEditor.lciShowLicenses.Text");
            lciSpeed.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciSpeed.CustomizationFormText");
            lciSpeed.Text = MultiLang.Text("SerialConnectionEditor.lciSpeed.Text");
            lciStopBits.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciStopBits.CustomizationFormText");
            lciStopBits.Text = MultiLang.Text("SerialConnectionEditor.lciStopBits.Text");
            lciTest.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciTest.CustomizationFormText");
            lciTestProgress.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciTestProgress.CustomizationFormText");
            lciTestStatus.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciTestStatus.CustomizationFormText");
            lciTimeout.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lciTimeout.CustomizationFormText");
            lciTimeout.Text = MultiLang.Text("SerialConnectionEditor.lciTimeout.Text");
            lgrGeneral.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.lgrGeneral.CustomizationFormText");
            simpleSeparator1.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.simpleSeparator1.CustomizationFormText");
            simpleSeparator2.CustomizationFormText = MultiLang.Text("SerialConnectionEditor.simpleSeparator2.CustomizationFormText");
            // The name's edit mask also comes from the localized text, so the names accepted by
            // the box depend on that entry.
            txtName.Properties.Mask.EditMask = MultiLang.Text("SerialConnectionEditor.txtName.Properties.Mask.EditMask");
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow edit].
        /// </summary>
        /// <value>
        /// <c>true</c> if [allow edit]; otherwise, <c>false</c>.
        /// </value>
        protected override bool AllowEditInternal
        {
            get
            {
                return _allowEdit;
            }

            // Applies edit permission to each editor and then re-evaluates the
            // connection-dependent controls.
            set
            {
                // Stored before HandleConnectionState runs, because that method reads _allowEdit
                // to decide whether the test button is enabled.
                _allowEdit = value;

                // name is special, because we don't want to use it when in use
                txtName.Enabled = value && !_connectionInUse;

                cbPort.Enabled = value;
                cbeComParams.Enabled = value;
                // Auto-activate stays locked while the configuration is disabled. This is the same
                // rule chkDisabled_CheckedChanged applies, except that here it reads
                // Config.Disabled rather than the checkbox.
                chkAutoActivate.Enabled = value && !Config.Disabled;
                chkDisabled.Enabled = value;
                spnQueueInterval.Enabled = value;
                spnRetries.Enabled = value;
                spnTimeout.Enabled = value;
                spnInterval.Enabled = value;
                cbSpeed.Enabled = value;
                cbParity.Enabled = value;
                cbByteSize.Enabled = value;
                cbStopBits.Enabled = value;

                // Refreshes the test button, the status caption and the usage caption for the new
                // permission.
                HandleConnectionState();
            }
        }

        /// <summary>
        /// Gets the serial connection configuration.
        /// </summary>
        /// <value>
        /// The serial connection configuration.
        /// </value>
        public SerialConnectionElement Config { get; private set; }

        protected override void OnCloseRequest(CancelEventArgs e)
        {
            base.OnCloseRequest(e);

            // Refuses to close while a test is running. A cancel that the base class already set
            // is kept.
            e.Cancel = e.Cancel || _testWorker.IsBusy;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Spin ranges come from the ConnectionElement limits and are set before the bindings
            // push the configured values into the editors.
            spnQueueInterval.Properties.MinValue = ConnectionElement.MinQueueInterval;
            spnQueueInterval.Properties.MaxValue = ConnectionElement.MaxQueueInterval;
            spnRetries.Properties.MinValue = ConnectionElement.MinRetries;
            spnRetries.Properties.MaxValue = ConnectionElement.MaxRetries;
            spnTimeout.Properties.MinValue = ConnectionElement.MinTimeout;
            spnTimeout.Properties.MaxValue = ConnectionElement.MaxTimeout;
            spnInterval.Properties.MinValue = ConnectionElement.MinIdleInterval;
            spnInterval.Properties.MaxValue = ConnectionElement.MaxIdleInterval;

            // Any exception in this block skips every binding after the failing one. Only an
            // ArgumentException whose ParamName is "binding" is swallowed, and all others are
            // rethrown.
            try
            {
                cbByteSize.Properties.Items.AddRange(SerialElement.PossibleByteSizeValues);
                // Each binding writes edits back into Config.Serial or Config, so the
                // configuration object is edited in place.
                cbByteSize.DataBindings.Add("EditValue", Config.Serial, "ByteSize");
                cbHandShake.Properties.Items.AddRange(Enum.GetValues(typeof(Handshake)));
                cbHandShake.DataBindings.Add("EditValue", Config.Serial, "HandShake");
                cbParity.Properties.Items.AddRange(Enum.GetValues(typeof(Parity)));
                cbParity.DataBindings.Add("EditValue", Config.Serial, "Parity");

                // The port list is filled only when a provider is available. Because the port
                // combo has its text editor disabled, an empty list leaves only the bound value to
                // show.
                if (InformationProvider.IsAvailable)
                {
                    // Ports are ordered with ComPortSorter, for example COM8 before COM9.
                    cbPort.Properties.Items.AddRange(InformationProvider.PossibleComPorts.OrderBy(x => x, new ComPortSorter()).ToList());
                }

                cbPort.DataBindings.Add("EditValue", Config.Serial, "Port");
                cbSpeed.Properties.Items.AddRange(SerialElement.PossibleSpeedValues);
                cbSpeed.DataBindings.Add("EditValue", Config.Serial, "Speed");
                cbStopBits.Properties.Items.AddRange(Enum.GetValues(typeof(StopBits)));
                cbStopBits.DataBindings.Add("EditValue", Config.Serial, "StopBits");

                chkAutoActivate.DataBindings.Add("EditValue", Config, "AutoActivate");
                chkDisabled.DataBindings.Add("EditValue", Config, "Disabled");
                spnQueueInterval.DataBindings.Add("EditValue", Config, "QueueInterval");
                spnRetries.DataBindings.Add("EditValue", Config, "Retries");
                spnTimeout.DataBindings.Add("EditValue", Config, "Timeout");
                txtName.DataBindings.Add("EditValue", Config, "Name");

                cbeComParams.Properties.Items.AddRange(_standardComProperties);
                // The idle interval is bound through the Value property rather than EditValue, and
                // it targets Config.Protocol.Idle.
                spnInterval.DataBindings.Add("Value", Config.Protocol.Idle, "Interval");
            }
            catch (ArgumentException ax)
            {
                if (!ax.ParamName.Equals("binding"))
                {
                    throw;
                }
            }

            // The advanced group starts collapsed. This matches image index 1, which the designer
            // gave lciAdvanced.
            lcgAdvancedOptions.Expanded = false;
            // First pass over the connection state, the test button and the usage caption, once
            // the bindings exist.
            HandleConnectionState();
            // Gives the stopped progress bar the layout's background colour.
            pbTestProgress.BackColor = lcAll.BackColor;
            // Applies the disabled-to-auto-activate rule to the bound value; this also runs
            // HandleConnectionState again.
            chkDisabled_CheckedChanged(chkDisabled, EventArgs.Empty);
            UpdateConnectionUsageInfo();
            // Selects the matching preset, or "Advanced", for the loaded values.
            UpdateComParams();
        }

        protected override void UpdateConnectionUsageInfoInternal(string connectionName, bool inUse)
        {
            // The base class is called first. After that, only a notification for this editor's
            // own connection name changes the stored flag and the caption.
            base.UpdateConnectionUsageInfoInternal(connectionName, inUse);

            // The usage caption and the in-use flag are only updated for this editor's own
            // connection.
            if (string.Equals(Config.Name, connectionName))
            {
                _connectionInUse = inUse;
                if (_connectionInUse)
                {
                    // string.Format with no arguments returns the key unchanged, so the key is
                    // passed straight to MultiLang. Image index 7 marks an in-use connection and
                    // index 6 an unused one.
                    esiConnectionUsage.Text = MultiLang.Text(string.Format("ConfigurationEditor.ConnectionUsage.Used"));
                    esiConnectionUsage.ImageIndex = 7;
                }
                else
                {
                    esiConnectionUsage.Text = MultiLang.Text(string.Format("ConfigurationEditor.ConnectionUsage.NotUsed"));
                    esiConnectionUsage.ImageIndex = 6;
                }
            }

            // The name box follows the same rule as in AllowEditInternal.
            txtName.Enabled = _allowEdit && !_connectionInUse;
        }

        protected override void UpdateConnectionStateInternal(string connectionName, ConnectionState state)
        {
            base.UpdateConnectionStateInternal(connectionName, state);

            // A state change of this connection clears an earlier test result, so an old success
            // or failure is not shown against a new state.
            if (string.Equals(connectionName, Config.Name, StringComparison.Ordinal))
            {
                UpdateTestResult(TestResult.Clear);
            }

            // This line does not consult _allowEdit. HandleConnectionState calls this method and
            // then sets the button again with that check added.
            btnTest.Enabled = !chkDisabled.Checked && state != ConnectionState.AtWork;
        }

        /// <summary>
        /// Handles the Click event of the btnTest control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnTest_Click(object sender, EventArgs e)
        {
            // A second click while a test is running is ignored rather than queued.
            if (_testWorker.IsBusy)
            {
                return;
            }

            // Starts the marquee. ShowTestResult stops it when the worker completes.
            pbTestProgress.Properties.Stopped = false;
            // Runs validation on all children so that pending editor values are committed to the
            // bound Config before the worker serializes it.
            ValidateChildren(ValidationConstraints.None);
            UpdateTestResult(TestResult.Clear);
            _testWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Handles the CheckedChanged event of the chkDisabled control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void chkDisabled_CheckedChanged(object sender, EventArgs e)
        {
            // Auto-activate is enabled only when editing is allowed and the connection is not
            // disabled.
            chkAutoActivate.Enabled = _allowEdit && !chkDisabled.Checked;

            // The disabled flag also blocks the test button and changes the usage caption, so both
            // are refreshed here.
            HandleConnectionState();
        }

        /// <summary>
        /// Handles the state of the connection.
        /// </summary>
        private void HandleConnectionState()
        {
            // Without a reachable provider, testing is impossible, so the button is disabled and
            // any earlier result is cleared.
            if (InformationProvider == null || !InformationProvider.IsAvailable)
            {
                lcShowLicenses.Enabled = false;
                btnTest.Enabled = false;
                UpdateTestResult(TestResult.Clear);
            }
            else
            {
                // Queries the live state by the current name and routes it through the same
                // handler that external state notifications use.
                var state = InformationProvider.GetConnectionState(Config.Name);
                UpdateConnectionStateInternal(Config.Name, state);

                // The test button needs all three conditions: the connection is not disabled, the
                // connection is not already at work, and editing is allowed.
                btnTest.Enabled = !chkDisabled.Checked && state != ConnectionState.AtWork && _allowEdit;
                UpdateConnectionUsageInfo();
            }
        }

        /// <summary>
        /// Updates the connection usage info.
        /// </summary>
        private void UpdateConnectionUsageInfo()
        {
            // Produces one of three captions: disabled (image 5), in use (image 7) or not used
            // (image 6). The disabled checkbox takes precedence over the usage query.
            bool componentIsDisabled = chkDisabled.Checked;

            if (!componentIsDisabled)
            {
                bool connectionIsUsed = InformationProvider.IsUsed(Config.Name);

                if (connectionIsUsed)
                {
                    esiConnectionUsage.Text = MultiLang.Text(string.Format("ConfigurationEditor.ConnectionUsage.Used"));
                    esiConnectionUsage.ImageIndex = 7;
                    // This only disables the name box. Re-enabling happens through
                    // AllowEditInternal or UpdateConnectionUsageInfoInternal, and the disabled
                    // branch leaves the box as it was.
                    txtName.Enabled = false;
                }
                else
                {
                    esiConnectionUsage.Text = MultiLang.Text(string.Format("ConfigurationEditor.ConnectionUsage.NotUsed"));
                    esiConnectionUsage.ImageIndex = 6;
                }
            }
            else
            {
                esiConnectionUsage.Text = MultiLang.Text(string.Format("ConfigurationEditor.ConnectionUsage.Disabled"));
                esiConnectionUsage.ImageIndex = 5;
            }
        }

        /// <summary>
        /// Delegate used to re-enter ShowTestResult on the UI thread.
        /// </summary>
        private delegate void ShowTestResultInvoke(ConnectionState state);

        /// <summary>
        /// Shows the test result.
        /// </summary>
        /// <param name="state">The state.</param>
        private void ShowTestResult(ConnectionState state)
        {
            // Invoke is synchronous, so the caller waits until the UI has been updated. After the
            // marshalled call the method returns, so the body does not run twice.
            if (InvokeRequired)
            {
                Invoke(new ShowTestResultInvoke(ShowTestResult), state);
                return;
            }

            // AtWork shows the success caption and any other state shows the failure caption.
            UpdateTestResult(state == ConnectionState.AtWork ? TestResult.Ok : TestResult.Fault);
            pbTestProgress.Properties.Stopped = true;

            // Forces an immediate repaint so the marquee visibly stops.
            pbTestProgress.Update();
        }

        /// <summary>
        /// Handles the EditValueChanging event of the txtName control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DevExpress.XtraEditors.Controls.ChangingEventArgs"/> instance containing the event data.</param>
        private void txtName_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            // Raised before the new name is committed, with both the old and the new value, so
            // listeners can react to the rename ahead of it.
            OnConnectionNameChanging(new ConnectionNameChangingEventArgs((string)e.OldValue, (string)e.NewValue));
        }

        /// <summary>
        /// Handles the EditValueChanged event of the txtName control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void txtName_EditValueChanged(object sender, EventArgs e)
        {
            OnEditValuesChanged(null);
        }

        /// <summary>
        /// Handles the InvalidValue event of the txtName control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs"/> instance containing the event data.</param>
        private void txtName_InvalidValue(object sender, DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs e)
        {
            // Checks a rejected name against the Config.Name setter, then restores the previous
            // name. If the setter throws, its message becomes the error text shown on the box. If
            // the setter accepts the value, the name is still restored and the editor's own error
            // text stays.
            try
            {
                var value = Config.Name;

                Config.Name = e.Value as string;

                Config.Name = value;
            }
            catch (Exception ix)
            {
                e.ErrorText = ix.Message;
            }
        }

        /// <summary>
        /// Froms the configuration.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <param name="informationProvider">The information provider.</param>
        /// <returns></returns>
        internal static SerialConnectionEditor FromConfiguration(SerialConnectionElement config, IComAdapterInformationProvider informationProvider)
        {
            // Returns null instead of throwing when either argument is missing, so callers must
            // check the result.
            if (config == null || informationProvider == null)
            {
                return null;
            }

            // The constructor runs before the initializer assigns Config and InformationProvider.
            // Both are therefore set before OnLoad uses them, but not while the constructor body
            // runs.
            return new SerialConnectionEditor
            {
                Config = config,
                InformationProvider = informationProvider
            };
        }

        #region Event Handling

        /// <summary>
        /// Each editor reports its change to the base class with no event data.
        /// </summary>
        private void chkAutoActivate_EditValueChanged(object sender, EventArgs e)
        {
            OnEditValuesChanged(null);
        }

        private void chkDisabled_EditValueChanged(object sender, EventArgs e)
        {
            OnEditValuesChanged(null);
        }

        private void spnQueueInterval_EditValueChanged(object sender, EventArgs e)
        {
            OnEditValuesChanged(null);
        }

        private void spnRetries_EditValueChanged(object sender, EventArgs e)
        {
            OnEditValuesChanged(null);
        }

        private void spnTimeout_EditValueChanged(object sender, EventArgs e)
        {
            // From here on, each handler belongs to a field that affects the link itself. Such a
            // change also clears the last test result, because that result no longer describes the
            // configuration.
            OnEditValuesChanged(null);
            UpdateTestResult(TestResult.Clear);
        }

        private void spnInterval_EditValueChanged(object sender, EventArgs e)
        {
            OnEditValuesChanged(null);
            UpdateTestResult(TestResult.Clear);
        }

        /// <summary>
        /// Byte size, parity and speed also re-derive the preset selection, because they form the
        /// three parts of a preset.
        /// </summary>
        private void cbByteSize_EditValueChanged(object sender, EventArgs e)
        {
            OnEditValuesChanged(null);
            UpdateTestResult(TestResult.Clear);
            UpdateComParams();
        }

        private void cbPort_EditValueChanged(object sender, EventArgs e)
        {
            OnEditValuesChanged(null);
            UpdateTestResult(TestResult.Clear);
        }

        private void cbParity_EditValueChanged(object sender, EventArgs e)
        {
            OnEditValuesChanged(null);
            UpdateTestResult(TestResult.Clear);
            UpdateComParams();
        }

        private void cbHandShake_EditValueChanged(object sender, EventArgs e)
        {
            OnEditValuesChanged(null);
            UpdateTestResult(TestResult.Clear);
        }

        private void cbStopBits_EditValueChanged(object sender, EventArgs e)
        {
            OnEditValuesChanged(null);
            UpdateTestResult(TestResult.Clear);
        }

        private void cbSpeed_EditValueChanged(object sender, EventArgs e)
        {
            OnEditValuesChanged(null);
            UpdateTestResult(TestResult.Clear);
            UpdateComParams();
        }

        private void lcAll_MouseMove(object sender, MouseEventArgs e)
        {
            // Hit-tests the pointer position inside the layout to find the item under the mouse.
            var layoutControl = sender as DevExpress.XtraLayout.LayoutControl;

            var point = layoutControl.PointToClient(Control.MousePosition);
            var info = layoutControl.CalcHitInfo(point);

            if (info == null || info.Item == null)
            {
                return;
            }

            if (info.Item.Name == lciShowLicenses.Name)
            {
                // Underlines the licence caption while the pointer is over it and sets it back to
                // regular when the pointer is elsewhere. A new Font is created on each move.
                lciShowLicenses.AppearanceItemCaption.Font = new Font(lciShowLicenses.AppearanceItemCaption.Font, FontStyle.Underline);
                Cursor = Cursors.Hand;
            }
            else
            {
                lciShowLicenses.AppearanceItemCaption.Font = new Font(lciShowLicenses.AppearanceItemCaption.Font, FontStyle.Regular);
                Cursor = Cursors.Default;
            }

            // Overwrites the cursor chosen in the branch above. The final cursor is a hand only
            // over lciAdvanced; from that branch only the font change survives.
            Cursor = info.Item.Name == lciAdvanced.Name ? Cursors.Hand : Cursors.Default;
        }

        private void lciShowLicenses_Click(object sender, EventArgs e)
        {
        }

        private void lciAdvanced_Click(object sender, EventArgs e)
        {
            // Toggles the advanced group. Image index 1 shows the collapsed state and index 2 the
            // expanded state.
            lcgAdvancedOptions.Expanded = !lcgAdvancedOptions.Expanded;
            lciAdvanced.ImageIndex = 1 + (lcgAdvancedOptions.Expanded ? 1 : 0);
        }

        private void cbeComParams_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateTestResult(TestResult.Clear);
            // Splits the selected preset on commas. For example, "9600, Even, 7" gives "9600", "
            // Even" and " 7", which become speed 9600, Parity.Even and byte size 7.
            string[] comProperties = ((string)cbeComParams.EditValue).Split(',');

            // Any text that does not split into three parts, such as "Advanced", leaves the
            // configuration unchanged.
            if (comProperties.Length != 3)
            {
                return;
            }

            // Each assignment writes Config.Serial and the matching combo together. The combos'
            // change handlers then re-derive the preset from those values.
            cbSpeed.EditValue = Config.Serial.Speed = Convert.ToInt32(comProperties[0]);
            cbParity.EditValue = Config.Serial.Parity = ((Parity)Enum.Parse(typeof(Parity), comProperties[1]));
            cbByteSize.EditValue = Config.Serial.ByteSize = Convert.ToInt32(comProperties[2]);
        }

        /// <summary>
        /// Builds the preset key from the three combos, falling back to the stored configuration
        /// while any combo is still empty. For example, 19200, None and 8 give "19200, None, 8",
        /// which selects that preset, while 38400 with the same parity and byte size would show
        /// "Advanced".
        /// </summary>
        private void UpdateComParams()
        {
            string newComParams;
            if (cbSpeed.EditValue == null ||
                cbParity.EditValue == null ||
                cbByteSize.EditValue == null)
            {
                newComParams = string.Format("{0}, {1}, {2}", Config.Serial.Speed, Config.Serial.Parity, Config.Serial.ByteSize);
            }
            else
            {
                newComParams = string.Format("{0}, {1}, {2}", cbSpeed.EditValue, cbParity.EditValue, cbByteSize.EditValue);
            }

            if (_standardComProperties.Contains(newComParams))
            {
                cbeComParams.EditValue = newComParams;
            }
            else
            {
                // "Advanced" is not one of the list items; it is shown as the combo's value when
                // no preset matches.
                cbeComParams.EditValue = "Advanced";
            }
        }
        #endregion

        #region Test Result handling

        /// <summary>
        /// Updates the test result.
        /// </summary>
        /// <param name="result">The result.</param>
        private void UpdateTestResult(TestResult result)
        {
            // Sets the status item's caption visibility, text and image together. Ok uses image 4,
            // Fault uses image 3, and Clear hides the caption and removes the image with -1.
            switch (result)
            {
                case TestResult.Ok:
                    {
                        lciTestStatus.TextVisible = true;
                        // The resource key is used exactly as written, including its spelling.
                        lciTestStatus.Text = MultiLang.Text(string.Format("ConfigurationEditor.ConectionTest.Success"));
                        lciTestStatus.ImageIndex = 4;
                        break;
                    }

                case TestResult.Fault:
                    {
                        lciTestStatus.TextVisible = true;
                        lciTestStatus.Text = MultiLang.Text(string.Format("ConfigurationEditor.ConectionTest.Failed"));
                        lciTestStatus.ImageIndex = 3;
                        break;
                    }

                case TestResult.Clear:
                    {
                        lciTestStatus.TextVisible = false;
                        lciTestStatus.Text = string.Empty;
                        lciTestStatus.ImageIndex = -1;
                        break;
                    }
            }
        }
        #endregion

        private void chkAutoActivate_InvalidValue(object sender, DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs e)
        {
            // An invalid value in the auto-activate box is dropped without showing an error.
            e.ExceptionMode = DevExpress.XtraEditors.Controls.ExceptionMode.Ignore;
        }

        private void chkDisabled_InvalidValue(object sender, DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs e)
        {
            // An invalid value in the disabled box is treated the same way.
            e.ExceptionMode = DevExpress.XtraEditors.Controls.ExceptionMode.Ignore;
        }

        /// <summary>
        /// Handles the TextChanged event of the esiConnectionUsage control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void esiConnectionUsage_TextChanged(object sender, EventArgs e)
        {
            // When the caption equals the item's own name, it is refilled from
            // UpdateConnectionUsageInfo.
            if (esiConnectionUsage.Text.Equals(esiConnectionUsage.Name))
            {
                UpdateConnectionUsageInfo();
            }
        }

        #region ComPortSorter class

        /// <summary>
        /// Implements the functionality to sorty COM ports (COM8 comes before COM9, etc).
        /// </summary>
        private class ComPortSorter : IComparer<string>
        {
            #region IComparer<string> Members

            /// <summary>
            /// Compares two port names character by character over their common length. The first
            /// differing character decides the result, for example "COM8" sorts before "COM9".
            /// </summary>
            public int Compare(string x, string y)
            {
                // If either string is null or empty, the comparison falls back to string.Compare.
                if (string.IsNullOrEmpty(x) || string.IsNullOrEmpty(y))
                {
                    return string.Compare(x, y);
                }

                // Names equal apart from letter case count as equal; from here on the characters
                // are compared case-sensitively.
                if (string.Equals(x, y, StringComparison.OrdinalIgnoreCase))
                {
                    return 0;
                }

                // When x is longer, y's length bounds the loop, and after an
                // equal prefix the result is 1.
                int min = x.Length;
                bool xIsLonger = x.Length > y.Length;
                min = xIsLonger ? y.Length : x.Length;

                for (int i = 0; i < min; i++)
                {
                    int result = x[i].CompareTo(y[i]);
                    if (result != 0)
                    {
                        return result;
                    }
                }

                // Reached only when one name is a prefix of the other, and the shorter name sorts
                // first. For example, "COM1" sorts before "COM12".
                if (!xIsLonger)
                {
                    return -1;
                }

                return 1;
            }
            #endregion
        }
        #endregion

        #region Dispose functionality
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container before the base control releases its children.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
