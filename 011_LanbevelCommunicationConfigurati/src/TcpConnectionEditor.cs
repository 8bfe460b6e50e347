/*
 * Edits one TCP connection configuration element: OnLoad binds the controls to Config, and the
 * test button runs InformationProvider.TestConnection on a BackgroundWorker with the serialized
 * Config. Instances are built by FromConfiguration, which sets Config and InformationProvider
 * before OnLoad runs; most members read Config without a null check. The enabled state of the test
 * button is shared through pendingTestButtonState and applied only by SetTestButtonState, which
 * defers to blockTestTimer while a test click is still blocked. Connection state and usage updates
 * from the base class feed the same fields, the status item and the usage label.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanbevel.Communication.Contract;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils;
using Lanbevel.Utils.AppConfig;
using Lanbevel.Utils.UI.Controls.IPAddressControl;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.HitInfo;
using DevExpress.XtraLayout.Utils;
using EditorButton = DevExpress.XtraEditors.Controls.EditorButton;
using SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType;

#endregion

namespace Lanbevel.Communication.Configuration.Editor
{
	/// <summary>
	/// User control for editing a TCP connection.
	/// </summary>
	internal partial class TcpConnectionEditor : ConnectionEditor
	{
		/* Data types */

		#region ShowTestResultDelegate

		private delegate void ShowTestResultDelegate(ConnectionState state);

		#endregion

		/* Data members */

		private readonly BackgroundWorker _testWorker = new BackgroundWorker();

		/// <summary>
		/// Backing field for AllowEditInternal. Other methods also read it to combine with the
		/// disabled and in-use checks when deciding which controls are enabled.
		/// </summary>
		private bool _allowEdit;

		/// <summary>
		/// Written only by UpdateConnectionUsageInfoInternal, and only for this editor's own
		/// connection name. While it is true, txtName stays disabled even when editing is allowed.
		/// </summary>
		private bool _connectionInUse;

		/// <summary>
		/// A WinForms timer, so its Tick runs on the UI thread. Once a test starts, it keeps
		/// btnTest disabled until the tick fires, whatever state changes arrive in between.
		/// </summary>
		private System.Windows.Forms.Timer blockTestTimer;

		/// <summary>
		/// The enabled state btnTest should have. Many handlers write it, but only
		/// SetTestButtonState copies it to the button, and only when blockTestTimer is not running.
		/// </summary>
		private bool pendingTestButtonState;

		#region Non-Public API

		/* Construction, initialization, destruction */

		public TcpConnectionEditor()

		{
			// Must run first, because every line below sets properties on controls created there.
			InitializeComponent();

			_testWorker.WorkerSupportsCancellation = true;
			// Runs on a worker thread. If the provider is unavailable, it reports false without
			// testing. Otherwise it serializes the current Config to XML and passes that text,
			// with the Tcp type, to the provider's test.
			_testWorker.DoWork += (sender, e) =>
			                      {
			                      	if (!InformationProvider.IsAvailable)
			                      	{
			                      		e.Result = false;
			                      		return;
			                      	}

			                      	string
			                      		serializedConfig =
			                      			BaseConfigurationElement.ToXml(Config);
			                      	e.Result =
			                      		InformationProvider.TestConnection(
			                      			serializedConfig, ConnectionType.Tcp);
			                      };
			// Runs after DoWork and casts its result to bool. True shows Connected and false shows
			// Disconnected, and only a passing test reports the connection name as successfully
			// tested.
			_testWorker.RunWorkerCompleted += (sender, e) =>
			                                  {
			                                  	var result = (bool) e.Result;
			                                  	ShowTestResult(result
			                                  	               	                               	? ConnectionState.Connected
			                                  	               	                               	: ConnectionState.Disconnected);

			                                  	if (result)
			                                  	{
			                                  		SuccessfullyTestedConnectionInternal(
			                                  			Config.Name);
			                                  	}
			                                  };

			blockTestTimer = new System.Windows.Forms.Timer();
			// After a test click, the button stays blocked for 3010 ms before the pending state is
			// applied.
			blockTestTimer.Interval = 3010;
			blockTestTimer.Tick += UnblockTestTimer;

			// These localized texts replace the resource values that InitializeComponent applied,
			// so this block must stay after it.
			btnISQuery.Text = MultiLang.Text("TcpConnectionEditor.btnISQuery.Text");
			btnTest.Text = MultiLang.Text("TcpConnectionEditor.btnTest.Text");
			chkAutoActivate.Properties.Caption = MultiLang.Text("TcpConnectionEditor.chkAutoActivate.Properties.Caption");
			chkAutoActivate.ToolTip = MultiLang.Text("TcpConnectionEditor.chkAutoActivate.ToolTip");
			chkDisabled.Properties.Caption = MultiLang.Text("TcpConnectionEditor.chkDisabled.Properties.Caption");
			chkDisabled.ToolTip = MultiLang.Text("TcpConnectionEditor.chkDisabled.ToolTip");
			emptySpaceItem1.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.emptySpaceItem1.CustomizationFormText");
			emptySpaceItem10.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.emptySpaceItem10.CustomizationFormText");
			emptySpaceItem2.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.emptySpaceItem2.CustomizationFormText");
			emptySpaceItem3.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.emptySpaceItem3.CustomizationFormText");
			emptySpaceItem4.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.emptySpaceItem4.CustomizationFormText");
			emptySpaceItem5.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.emptySpaceItem5.CustomizationFormText");
			emptySpaceItem6.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.emptySpaceItem6.CustomizationFormText");
			emptySpaceItem7.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.emptySpaceItem7.CustomizationFormText");
			emptySpaceItem8.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.emptySpaceItem8.CustomizationFormText");
			emptySpaceItem9.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.emptySpaceItem9.CustomizationFormText");
			esiConnectionUsage.CustomizationFormText = MultiLang.Text(
				"TcpConnectionEditor.esiConnectionUsage.CustomizationFormText");
			esiHost.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.esiHost.CustomizationFormText");
			esiHost.Text = MultiLang.Text("TcpConnectionEditor.esiHost.Text");
			esiName.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.esiName.CustomizationFormText");
			esiName.Text = MultiLang.Text("TcpConnectionEditor.esiName.Text");
			esiPassword.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.esiPassword.CustomizationFormText");
			esiPassword.Text = MultiLang.Text("TcpConnectionEditor.esiPassword.Text");
			ipHost.Text = MultiLang.Text("TcpConnectionEditor.ipHost.Text");
			layoutControlGroup1.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.layoutControlGroup1.CustomizationFormText");
			layoutControlGroup1.Text = MultiLang.Text("TcpConnectionEditor.layoutControlGroup1.Text");
			layoutControlItem1.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.layoutControlItem1.CustomizationFormText");
			layoutControlItem2.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.layoutControlItem2.CustomizationFormText");
			lcAll.Text = MultiLang.Text("TcpConnectionEditor.lcAll.Text");
			lcgAdvancedOptions.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lcgAdvancedOptions.CustomizationFormText");
			lciAdvanced.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lciAdvanced.CustomizationFormText");
			lciAdvanced.Text = MultiLang.Text("TcpConnectionEditor.lciAdvanced.Text");
			lciAutoActivate.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lciAutoActivate.CustomizationFormText");
			lciAutoActivate.Text = MultiLang.Text("TcpConnectionEditor.lciAutoActivate.Text");
			lciDisabled.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lciDisabled.CustomizationFormText");
			lciDisabled.Text = MultiLang.Text("TcpConnectionEditor.lciDisabled.Text");
			lciInterval.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lciInterval.CustomizationFormText");
			lciInterval.Text = MultiLang.Text("TcpConnectionEditor.lciInterval.Text");
			lciName.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lciName.CustomizationFormText");
			lciName.Text = MultiLang.Text("TcpConnectionEditor.lciName.Text");
			lciPassword.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lciPassword.CustomizationFormText");
			lciPassword.Text = MultiLang.Text("TcpConnectionEditor.lciPassword.Text");
			lciPort.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lciPort.CustomizationFormText");
			lciPort.Text = MultiLang.Text("TcpConnectionEditor.lciPort.Text");
			lciQueueInterval.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lciQueueInterval.CustomizationFormText");
			lciQueueInterval.Text = MultiLang.Text("TcpConnectionEditor.lciQueueInterval.Text");
			lciResponseTimeout.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lciResponseTimeout.CustomizationFormText");
			lciResponseTimeout.Text = MultiLang.Text("TcpConnectionEditor.lciResponseTimeout.Text");
			lciShowLicenses.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lciShowLicenses.CustomizationFormText");
			lciShowLicenses.Text = MultiLang.Text("TcpConnectionEditor.lciShowLicenses.Text");
			lciStatusText.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lciStatusText.CustomizationFormText");
			lciStatusText.Text = MultiLang.Text("TcpConnectionEditor.lciStatusText.Text");
			lciTest.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lciTest.CustomizationFormText");
			lciTestProgress.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lciTestProgress.CustomizationFormText");
			lciTestStatus.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lciTestStatus.CustomizationFormText");
			lciTimeout.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lciTimeout.CustomizationFormText");
			lciTimeout.Text = MultiLang.Text("TcpConnectionEditor.lciTimeout.Text");
			lgrGeneral.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lgrGeneral.CustomizationFormText");
			lgrLocalEndpoint.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.lgrLocalEndpoint.CustomizationFormText");
			lgrLocalEndpoint.Text = MultiLang.Text("TcpConnectionEditor.lgrLocalEndpoint.Text");
			simpleSeparator1.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.simpleSeparator1.CustomizationFormText");
			simpleSeparator2.CustomizationFormText = MultiLang.Text("TcpConnectionEditor.simpleSeparator2.CustomizationFormText");
			// The name and port masks come from the language table, so the text of these keys
			// decides which input the editors accept.
			txtName.Properties.Mask.EditMask = MultiLang.Text("TcpConnectionEditor.txtName.Properties.Mask.EditMask");
			txtPort.EditValue = MultiLang.Text("TcpConnectionEditor.txtPort.EditValue");
			txtPort.Properties.Mask.EditMask = MultiLang.Text("TcpConnectionEditor.txtPort.Properties.Mask.EditMask");
		}

		/* Properties */

		protected override bool AllowEditInternal
		{
			get { return _allowEdit; }
			// Requires Config to be set, because auto-activate is also disabled while the
			// connection is disabled. The name field additionally needs the connection not to be
			// in use. The test button is left to HandleConnectionState.
			set
			{
				_allowEdit = value;

				txtName.Enabled = value && !_connectionInUse;
				txtPassword.Enabled = value;
				ipHost.Enabled = value;
				txtPort.Enabled = value;
				chkAutoActivate.Enabled = value && !Config.Disabled;
				chkDisabled.Enabled = value;
				spnQueueInterval.Enabled = value;
				spnTimeout.Enabled = value;
				spnInterval.Enabled = value;
				spnResponseTimeout.Enabled = value;

				/* Handle the test button specifically. */
				HandleConnectionState();
			}
		}

		#endregion

		/// <summary>
		/// The setter is private, so only FromConfiguration's initializer sets it; a directly
		/// constructed editor leaves it null.
		/// </summary>
		public TcpConnectionElement Config { get; private set; }

		/// <summary>
		/// Passed into ISQueryForm and read back from it after the dialog closes, so the choice
		/// carries over to the next query.
		/// </summary>
		internal string CurrentNetworkInterface { get; set; }

		#region Non-Public API

		/* Event Overrides */

		protected override void OnCloseRequest(CancelEventArgs e)
		{
			base.OnCloseRequest(e);
			// Overrides whatever the base decided. Closing is refused for as long as a test is
			// still running.
			e.Cancel = _testWorker.IsBusy;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The spin ranges come from ConnectionElement limits and are set before the bindings
			// below push the bound values into the editors.
			spnQueueInterval.Properties.MinValue = ConnectionElement.MinQueueInterval;
			spnQueueInterval.Properties.MaxValue = ConnectionElement.MaxQueueInterval;
			spnTimeout.Properties.MinValue = ConnectionElement.MinTimeout;
			spnTimeout.Properties.MaxValue = ConnectionElement.MaxTimeout;
			spnInterval.Properties.MinValue = ConnectionElement.MinIdleInterval;
			spnInterval.Properties.MaxValue = ConnectionElement.MaxIdleInterval;
			spnResponseTimeout.Properties.MinValue = ConnectionElement.MinIdleResponse;
			spnResponseTimeout.Properties.MaxValue = ConnectionElement.MaxIdleResponse;

			// Each binding links a control to a property of Config or its nested Protocol, Idle or
			// RemoteEndpoint objects.
			try
			{
				chkAutoActivate.DataBindings.Add("Checked", Config, "AutoActivate");
				chkDisabled.DataBindings.Add("Checked", Config, "Disabled");
				spnInterval.DataBindings.Add("Value", Config.Protocol.Idle, "Interval");
				spnQueueInterval.DataBindings.Add("Value", Config, "QueueInterval");
				spnResponseTimeout.DataBindings.Add("Value", Config.Protocol.Idle, "ResponseTimeout");
				spnTimeout.DataBindings.Add("Value", Config, "Timeout");
				ipHost.DataBindings.Add("Text", Config.Tcp.RemoteEndpoint, "Host");
				txtName.DataBindings.Add("Text", Config, "Name");
				txtPassword.DataBindings.Add("Text", Config.Protocol, "Password");
				txtPort.DataBindings.Add("Text", Config.Tcp.RemoteEndpoint, "Port");
			}
			catch (ArgumentException ex)
			{
				// Only an ArgumentException whose ParamName is "binding" is swallowed; any other
				// is rethrown. Bindings added before the failing one stay in place.
				if (!ex.ParamName.Equals("binding"))
				{
					throw;
				}
			}

			// Starts collapsed, which matches ImageIndex 1 that the designer gave lciAdvanced.
			lcgAdvancedOptions.Expanded = false;

			HandleConnectionState();

			pbTestProgress.BackColor = lcAll.BackColor;

			// Called directly to apply the bound Disabled value once, both to the auto-activate
			// checkbox and to the test button state.
			chkDisabled_CheckedChanged(chkDisabled, EventArgs.Empty);

			UpdateConnectionUsageInfo();
		}

		/// <summary>
		/// Takes over usage updates from the base class. The label and flag change only when the
		/// name matches Config.Name exactly, but txtName's enabled state is recomputed for every
		/// call.
		/// </summary>
		protected override void UpdateConnectionUsageInfoInternal(string connectionName, bool inUse)
		{
			base.UpdateConnectionUsageInfoInternal(connectionName, inUse);

			// The usage label and the in-use flag only reflect updates for this editor's own
			// connection name.
			if (string.Equals(Config.Name, connectionName))
			{
				_connectionInUse = inUse;
				if (_connectionInUse)
				{
					esiConnectionUsage.Text =
						MultiLang.Text(
							string.Format("ConfigurationEditor.ConnectionUsage.Used"));
					// The index selects an entry in imageCollection: 7 marks used, 6 not used, and
					// 5 disabled in UpdateConnectionUsageInfo.
					esiConnectionUsage.ImageIndex = 7;
				}
				else
				{
					esiConnectionUsage.Text =
						MultiLang.Text(
							string.Format("ConfigurationEditor.ConnectionUsage.NotUsed"));
					esiConnectionUsage.ImageIndex = 6;
				}
			}

			/* Disable the connection name edit control when the connection is used. */
			txtName.Enabled = _allowEdit && !_connectionInUse;
		}

		/* Event Toplevel Handlers */

		private void btnTest_Click(object sender, EventArgs e)
		{
			// Ignores clicks while a test is still running.
			if (_testWorker.IsBusy)
			{
				return;
			}

			/* Reset progress bar before test. */
			pbTestProgress.Properties.Stopped = false;

			/* Validate all children explicitly to ensure the latest user input is taken into account. */
			ValidateChildren(ValidationConstraints.None);
			// Clears the previous result, so a stale Ok or Fault is not shown while the new test
			// runs.
			UpdateTestResult(TestResult.Clear);

			// After the worker starts, the button is disabled and the timer started. Setting
			// pending to true lets the tick re-enable the button unless a later state change sets
			// it false first.
			_testWorker.RunWorkerAsync();

			btnTest.Enabled = false;
			blockTestTimer.Start();
			pendingTestButtonState = true;
		}

		/// <summary>
		/// Also called directly with null arguments by UpdateTestResult on success, which ends the
		/// block early.
		/// </summary>
		private void UnblockTestTimer(object sender, EventArgs e)
		{
			blockTestTimer.Stop();
			SetTestButtonState();
		}

		private void SetTestButtonState()
		{
			// While the timer runs, only the latest pending value is kept, and the tick applies
			// it.
			if (!blockTestTimer.Enabled)
			{
				btnTest.Enabled = pendingTestButtonState;
			}
		}

		private void chkDisabled_CheckedChanged(object sender, EventArgs e)
		{
			chkAutoActivate.Enabled = _allowEdit && !chkDisabled.Checked;

			HandleConnectionState();
		}

		private void HandleConnectionState()
		{
			// With no provider, or one that is unavailable, no state can be queried, so the test
			// button goes off and any result is cleared.
			if (InformationProvider != null && InformationProvider.IsAvailable)
			{
				ConnectionState connectionState =
					InformationProvider.GetConnectionState(Config.Name);
				UpdateConnectionStateInternal(Config.Name, connectionState);
				// Overrides the value UpdateConnectionStateInternal just set, adding the edit
				// permission. For example, an enabled, editable, Disconnected connection gives
				// true; the same connection when Connected gives false.
				pendingTestButtonState = !chkDisabled.Checked &&
				                         connectionState !=
				                         ConnectionState.Connected && _allowEdit;
				UpdateConnectionUsageInfo();
			}
			else
			{
				lcShowLicenses.Enabled = false;

				/* Disable button immediately as no valid state is available. */
				pendingTestButtonState = false;

				UpdateTestResult(TestResult.Clear);
			}

			/* Set button state according to blocking timer. */
			SetTestButtonState();
		}

		/// <summary>
		/// Precedence is disabled, then used, then not used. It calls InformationProvider.IsUsed
		/// without a null check. The used case disables txtName, but no branch here enables it
		/// again.
		/// </summary>
		private void UpdateConnectionUsageInfo()
		{
			if (chkDisabled.Checked)
			{
				esiConnectionUsage.Text =
					MultiLang.Text(
						string.Format("ConfigurationEditor.ConnectionUsage.Disabled"));
				esiConnectionUsage.ImageIndex = 5;
			}
			else if (InformationProvider.IsUsed(Config.Name))
			{
				esiConnectionUsage.Text =
					MultiLang.Text(
						string.Format("ConfigurationEditor.ConnectionUsage.Used"));
				esiConnectionUsage.ImageIndex = 7;
				txtName.Enabled = false;
			}
			else
			{
				esiConnectionUsage.Text =
					MultiLang.Text(
						string.Format("ConfigurationEditor.ConnectionUsage.NotUsed"));
				esiConnectionUsage.ImageIndex = 6;
			}
		}

		protected override void UpdateConnectionStateInternal(string connectionName, ConnectionState state)
		{
			base.UpdateConnectionStateInternal(connectionName, state);

			// Uses ordinal comparison. The status is cleared only while the marquee is stopped, so
			// a test in progress keeps its pending result display.
			if (string.Equals(connectionName, Config.Name, StringComparison.Ordinal))
			{
				if (pbTestProgress.Properties.Stopped)
				{
					/* Result may be ok due to LAN connections being killed immediately. */
					UpdateTestResult(TestResult.Clear);
				}
			}

			/* Set button state according to current connection state. */
			pendingTestButtonState = !chkDisabled.Checked &&
			                         state != ConnectionState.Connected;

			/* Only change state when not already blocked by timer. */
			SetTestButtonState();
		}

		private void ShowTestResult(ConnectionState state)
		{
			// Marshals to the UI thread with a blocking Invoke when called from another thread;
			// the control updates below need the UI thread.
			if (InvokeRequired)
			{
				Invoke(new ShowTestResultDelegate(ShowTestResult), state);
			}
			else
			{
				UpdateTestResult(state == ConnectionState.Connected
				                 	                 	? TestResult.Ok
				                 	                 	: TestResult.Fault);

				// Stops the marquee that btnTest_Click started. Update repaints it at once.
				pbTestProgress.Properties.Stopped = true;
				pbTestProgress.Update();
			}
		}

		private void txtName_EditValueChanged(object sender, EventArgs e)
		{
			OnEditValuesChanged(null);
		}

		private void txtName_InvalidValue(object sender, InvalidValueExceptionEventArgs e)
		{
			// Assigns the rejected value to Config.Name only to capture the message from the
			// setter's exception as the editor's error text. If the assignment succeeds, the old
			// name is put back straight away.
			try
			{
				string oldValue = Config.Name;
				Config.Name = e.Value as string;

				/* Reset the name to its old value. The actual 
				 * change is handled in txtName_EditValueChanging.
				 */
				Config.Name = oldValue;
			}
			catch (Exception ex)
			{
				e.ErrorText = ex.Message;
			}
		}

		#endregion

		#region Public API

		/* Construction, initialization, destruction */

		internal static TcpConnectionEditor FromConfiguration(TcpConnectionElement config, IComAdapterInformationProvider informationProvider)

		{
			// Returns null for a null config instead of an editor without configuration.
			return config != null
			       	? new TcpConnectionEditor{Config = config, InformationProvider = informationProvider}
			       	: null;
		}

		/* Methods */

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

		/// <summary>
		/// A timeout change invalidates an earlier test result, so the status is cleared. A queue
		/// interval change only raises the changed notice.
		/// </summary>
		private void spnTimeout_EditValueChanged(object sender, EventArgs e)
		{
			OnEditValuesChanged(null);
			UpdateTestResult(TestResult.Clear);
		}

		private void spnInterval_EditValueChanged(object sender, EventArgs e)
		{
			OnEditValuesChanged(null);
			UpdateTestResult(TestResult.Clear);
		}

		private void txtName_EditValueChanging(object sender, ChangingEventArgs e)
		{
			// Forwards the old and new text as the name-changing event arguments. Both edit values
			// are cast to string.
			OnConnectionNameChanging(
				new ConnectionNameChangingEventArgs((string) e.OldValue, (string) e.NewValue));
		}

		private void ipHost_ValueChanged(object sender, ValueChangedEventArgs e)
		{
			// Shared by the host, port and password editors. Any endpoint or credential change
			// clears the result and requests an enabled test button unless the connection is
			// disabled; edit permission and connection state are not checked here.
			OnEditValuesChanged(null);
			UpdateTestResult(TestResult.Clear);

			if (btnTest != null && chkDisabled != null)
			{
				/* Activate test button when connection becomes enabled. */
				pendingTestButtonState = !chkDisabled.Checked;
				SetTestButtonState();
			}
		}

		private void txtPort_EditValueChanged(object sender, EventArgs e)
		{
			// Reuses the host handler with empty arguments, because a port change needs the same
			// reset.
			ipHost_ValueChanged(sender,
			                    new ValueChangedEventArgs());
		}

		private void txtPassword_EditValueChanged(object sender, EventArgs e)
		{
			ipHost_ValueChanged(sender, new ValueChangedEventArgs());
		}

		private void lcAll_MouseMove(object sender, MouseEventArgs e)
		{
			// Hit-tests the pointer in client coordinates of the layout control. Nothing changes
			// while the pointer is over no item.
			var lc = sender as LayoutControl;

			Point absPoint = lc.PointToClient(MousePosition);
			BaseLayoutItemHitInfo hitTest = lc.CalcHitInfo(absPoint);

			if (hitTest != null && hitTest.Item != null)
			{
				if (hitTest.Item.Name == lciShowLicenses.Name)
				{
					// A new Font is created on every mouse move, underlining the licenses caption
					// only while the pointer is over it.
					lciShowLicenses.AppearanceItemCaption.Font = new Font(
						lciShowLicenses.AppearanceItemCaption.Font, FontStyle.Underline);
					Cursor = Cursors.Hand;
				}
				else
				{
					lciShowLicenses.AppearanceItemCaption.Font = new Font(
						lciShowLicenses.AppearanceItemCaption.Font, FontStyle.Regular);
					Cursor = Cursors.Default;
				}

				if (hitTest.Item.Name == lciAdvanced.Name)
				{
					Cursor = Cursors.Hand;
				}
				else
				{
					Cursor = Cursors.Default;
				}
			}
		}

		private void lciShowLicenses_Click(object sender, EventArgs e)
		{
		}

		private void lciAdvanced_Click(object sender, EventArgs e)
		{
			// Toggles the advanced group and shows the matching arrow: 1 + 0 gives image 1 when
			// collapsed, 1 + 1 gives image 2 when expanded.
			lcgAdvancedOptions.Expanded = !lcgAdvancedOptions.Expanded;
			lciAdvanced.ImageIndex = 1 + (lcgAdvancedOptions.Expanded
			                              	                              	? 1
			                              	                              	: 0);
		}

		private void UpdateTestResult(TestResult result)
		{
			// Clear hides the status text and image. Ok also sets pending to true and ends the
			// timer block at once, so a passing test re-enables the button straight away. Fault
			// leaves the timer running.
			switch (result)
			{
				case TestResult.Clear:
					lciTestStatus.TextVisible = false;
					lciTestStatus.Text = string.Empty;
					lciTestStatus.ImageIndex = -1;
					break;
				case TestResult.Ok:
					lciTestStatus.TextVisible = true;
					lciTestStatus.Text =
						MultiLang.Text(
							string.Format("ConfigurationEditor.ConectionTest.Success"));
					pendingTestButtonState = true;
					UnblockTestTimer(this, null);
					lciTestStatus.ImageIndex = 4;
					break;
				case TestResult.Fault:
					lciTestStatus.TextVisible = true;
					lciTestStatus.Text =
						MultiLang.Text(
							string.Format("ConfigurationEditor.ConectionTest.Failed"));
					lciTestStatus.ImageIndex = 3;
					break;
			}
		}

		#endregion

		private void chkAutoActivate_InvalidValue(object sender, InvalidValueExceptionEventArgs e)
		{
			// Invalid checkbox values are dropped without showing an error.
			e.ExceptionMode = ExceptionMode.Ignore;
		}

		private void chkDisabled_InvalidValue(object sender, InvalidValueExceptionEventArgs e)
		{
			e.ExceptionMode = ExceptionMode.Ignore;
		}

		private void esiConnectionUsage_TextChanged(object sender, EventArgs e)
		{
			// Reacts only when the label text equals the item's Name, and then replaces it with
			// the computed usage text.
			if (esiConnectionUsage.Text.Equals(esiConnectionUsage.Name))
			{
				UpdateConnectionUsageInfo();
			}
		}

		private void btnISQuery_Click(object sender, EventArgs e)
		{
			// The dialog gets the provider's mapped adapter configuration and the last chosen
			// interface.
			var queryForm = new ISQueryForm(InformationProvider.MappedComAdapterConfig, CurrentNetworkInterface);

			if (queryForm.ShowDialog() == DialogResult.OK)
			{
				// A null or empty address leaves the host unchanged. A port of 0 leaves the port
				// unchanged. Each value that is accepted is written both to its control and to
				// Config.
				if (!string.IsNullOrEmpty(queryForm.IPAddress))
				{
					ipHost.Text = queryForm.IPAddress;
					Config.Tcp.RemoteEndpoint.Host = queryForm.IPAddress;
				}

				if (queryForm.Port != 0)
				{
					txtPort.Text = queryForm.Port.ToString();
					Config.Tcp.RemoteEndpoint.Port = queryForm.Port;
				}
			}

			// Read back even when the dialog was cancelled, and the closed event is raised in both
			// cases.
			CurrentNetworkInterface = queryForm.CurrentNetworkInterface;
			OnConnectionEditorISQueryFormClosed(new EventArgs());
		}
	}
}
