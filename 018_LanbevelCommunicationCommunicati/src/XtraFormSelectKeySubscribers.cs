/*
 * Lets the user choose key subscribers for each SIS master and then runs the licence activation
 * for them. Load starts a background thread that asks, for each call number in KeySubscribers,
 * whether that subscriber may be a key. The replies, collected by
 * sisMsgs_OnIsPossibleKeySubscriber, fill the dataset that the tree list and the grid are bound
 * to. A timer then polls online state and pending activation data. OK turns the selection into
 * sync tasks for the licence admin; its events, followed by optional restarts, update the row
 * states until DoClose writes the results into the CCT file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.UI.Forms;

using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;

namespace Lanbevel.Communication.CommunicationCCT
{
	public partial class XtraFormSelectKeySubscribers : XtraForm
	{
		/// <summary>
		/// The enum only holds numeric constants. MinKeySubscribers is the number of checked key
		/// subscribers that enables OK. WaitTillStorageAvailable is a millisecond value: it is the
		/// timer interval, the wait for late replies in the fetch thread, and the timeout when
		/// waiting for the storage.
		/// </summary>
		private enum XtraFormSelectKeySubscribersConstants
		{
			MinKeySubscribers = 3,
			WaitTillStorageAvailable = 5000
		};

		/// <summary>
		/// One log4net logger for the form, shared by the UI thread and all worker threads.
		/// </summary>
		private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof (XtraFormSelectKeySubscribers));

		/// <summary>
		/// Win32 call that hides the text cursor of a window handle. It is used on the inner mask
		/// box of the two read-only key text boxes each time they get focus.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "HideCaret")]
		internal static extern bool HideCaret(IntPtr hWnd);

		/// <summary>
		/// Source of the three message channels cached in the constructor, and of the licence,
		/// runtime key, online server and synchronisation calls.
		/// </summary>
		private ISLicenseAdmin licenseAdmin;

		private ILicenseAdminMsgs licenseAdminMsgs;
		private ISisMsgs sisMsgs;
		private IISRestartMsgs restartMsgs;

		/// <summary>
		/// CCT storage loaded from FileName in the fetch thread. It stays null when FileName is
		/// empty. Readers wait on storageAvailable before using it.
		/// </summary>
		private Communication.Common.Cct.CCTStorage Storage { get; set; }

		/// <summary>
		/// Manual-reset event set by the fetch thread once the storage has been loaded or was
		/// skipped. Nothing in this class resets it, so after the first set, GetISBaseLicenseInfo
		/// and HasStorageRuntimeKey no longer wait.
		/// </summary>
		private System.Threading.ManualResetEvent storageAvailable = new System.Threading.ManualResetEvent(false);
		/// <summary>
		/// Auto-reset event used to cancel the fetch thread. FormClosing sets it, and any wait on
		/// it in ThreadFetchKeySubscriber that returns true makes the thread return at once.
		/// </summary>
		private System.Threading.AutoResetEvent fetchKeySubscriberFinished = new System.Threading.AutoResetEvent(false);

		/// <summary>
		/// Set by DoClose. bttnClose_Click turns it into DialogResult.OK or Cancel.
		/// </summary>
		private bool activationSuccessful = false;
		/// <summary>
		/// Set by the fetch thread when it finishes. The timer handler takes it once, clears it and
		/// starts the pending activation query, so that query runs once per fetch.
		/// </summary>
		private bool keySubscriberReady = false;
		/// <summary>
		/// Extra check editor that replaces the designer's editor on the KeySubscriber column, so
		/// that each click can recount the checked rows in CheckBoxItemCheckedChanged.
		/// </summary>
		private RepositoryItemCheckEdit checkBoxItem = new RepositoryItemCheckEdit();

		/// <summary>
		/// Number of online SIS masters counted by GetPendingActivationData. The next field counts
		/// the replies handled. Progress is reported as finished when the two are equal.
		/// </summary>
		private int AmountOfSisMaster = 0;
		private int CountOfSisMasterAlreadyProcessed = 0;

		/// <summary>
		/// Threads for the licence server connectivity test and its fallback test, started from the
		/// test button and from the first test's failure callback.
		/// </summary>
		private System.Threading.Thread threadLicenseServerConnectionTest = null;
		private System.Threading.Thread threadLicenseServerConnectionFallBackTest = null;
		private WaitingDialog waitingDialog = null;

		/// <summary>
		/// Makes ReadOnlineData fetch copy-protection state from one online master and then no
		/// more. Only Load resets it, so Get Data does not fetch it again.
		/// </summary>
		private bool IsCopyProtectionStateInfoAlreadyReceived { get; set; }
		/// <summary>
		/// Thread that runs ThreadFetchKeySubscriber. It is replaced by Load and by Get Data.
		/// </summary>
		private System.Threading.Thread threadFetchKeySubscriber = null;
		/// <summary>
		/// A non-null value blocks GetPendingActivationData from starting another query. The query
		/// thread clears it when it is done.
		/// </summary>
		private System.Threading.Thread threadGetPendingActivationData = null;

		/// <summary>
		/// Subscribers confirmed by the SIS replies. The reply handler fills it, and the fetch
		/// thread clears it and copies it into the dataset.
		/// </summary>
		private readonly IKeySubscribers possibleKeySubscribers = new CCTKeySubscribers();
		/// <summary>
		/// Candidates to ask about. Load replaces this empty default with the caller's
		/// KeySubscribers.
		/// </summary>
		private IKeySubscribers possibleKeySubscribersFromCCTFile = new CCTKeySubscribers();
		/// <summary>
		/// One entry per SIS master that takes part in the current activation. Built by
		/// SetSisMastersToUpdate. The licence and restart event handlers look up their entry by
		/// ISNr.
		/// </summary>
		private IList<SisMasterRuntimeKey> SisMastersToUpdate { get; set; }
		/// <summary>
		/// Task list for the licence admin. The normal OK path creates it anew each time. The
		/// pending-data path creates it when it is null, or patches its first task.
		/// </summary>
		private ILicAdminSyncTasks SyncTasks { get; set; }

		/// <summary>
		/// Runtime key and MAC addresses of an activation already pending on a master. When set, OK
		/// uses it instead of computing new key subscribers, and the grid stays read-only (see
		/// FocusedNodeChanged).
		/// </summary>
		private ISisPendingActivationData pendingActivationData = null;

		/// <summary>
		/// Polls online data every 5000 ms. Its Elapsed handler is attached in Load, but the timer
		/// first runs when the fetch thread found candidates.
		/// </summary>
		private System.Timers.Timer updateTimer = new System.Timers.Timer((double)XtraFormSelectKeySubscribersConstants.WaitTillStorageAvailable);

		/// <summary>
		/// Builds the dialog for the given licence admin. The caller sets FileName and
		/// KeySubscribers before showing it, because Load reads both.
		/// </summary>
		public XtraFormSelectKeySubscribers(ISLicenseAdmin licenseAdmin)
		{
			InitializeComponent();
			// MultiLang.Translate runs after InitializeComponent, so the controls it translates
			// already exist. The explicit MultiLang.Text assignments below then set the captions
			// again by key.
			MultiLang.Translate(this);

			this.licenseAdmin = licenseAdmin;

			this.labelTestLicenseServerConnection.Text = "";

			// The channels are cached once. sisMsgs may be null, and the fetch thread and
			// ReadOnlineData check for that.
			this.licenseAdminMsgs = this.licenseAdmin.LicenseAdminMsgs;
			this.sisMsgs = this.licenseAdmin.SisMsgs;
			this.restartMsgs = this.licenseAdmin.ISRestartMsgs;

			// Must be called to create handles for grid-control and repository.
			gridControlSubscribers.ForceInitialize();
			// Add a checkbox to the embedded repository. 
			if (checkBoxItem != null)
			{
				// The editor is added to the grid's repository, as its ColumnEdit assignment below
				// needs.
				gridControlSubscribers.RepositoryItems.Add(checkBoxItem);
				// Assign the repository to a particular column. 
				gridViewSubscribers.Columns["KeySubscriber"].ColumnEdit = checkBoxItem;
				// Detached again in FormClosing.
				checkBoxItem.CheckedChanged += CheckBoxItemCheckedChanged;
			}

			// Enabled later through SetBtnGetDataEnableState, which calls ProxyCheckEnableButtons
			// once loading has ended.
			btnTestLicenseServerConnectivity.Enabled = false;


			// Every caption is set from a MultiLang key. This replaces the texts the resource file
			// applied in InitializeComponent.
			Text = MultiLang.Text(@"XtraFormSelectKeySubscribers.Text");
			btnTestLicenseServerConnectivity.Text = MultiLang.Text(@"XtraFormSelectKeySubscribers.btnTestLicenseServerConnectivity.Text");
			bttnClose.Text = MultiLang.Text(@"XtraFormSelectKeySubscribers.bttnClose.Text");
			bttnGetData.Text = MultiLang.Text(@"XtraFormSelectKeySubscribers.bttnGetData.Text");
			bttnOk.Text = MultiLang.Text(@"XtraFormSelectKeySubscribers.bttnOk.Text");
			checkEditKeySubscribers.Properties.Caption = MultiLang.Text(@"XtraFormSelectKeySubscribers.checkEditKeySubscribers.Properties.Caption");
			colCountdown.Caption = MultiLang.Text(@"XtraFormSelectKeySubscribers.colCountdown.Caption");
			colName.Caption = MultiLang.Text(@"XtraFormSelectKeySubscribers.colName.Caption");
			colSerialNr.Caption = MultiLang.Text(@"XtraFormSelectKeySubscribers.colSerialNr.Caption");
			colStateImageIndex.Caption = MultiLang.Text(@"XtraFormSelectKeySubscribers.colStateImageIndex.Caption");
			colSubscriberCallNr.Caption = MultiLang.Text(@"XtraFormSelectKeySubscribers.colSubscriberCallNr.Caption");
			colSubscriberIsKeySubscriber.Caption = MultiLang.Text(@"XtraFormSelectKeySubscribers.colSubscriberIsKeySubscriber.Caption");
			colSubscriberMacAddress.Caption = MultiLang.Text(@"XtraFormSelectKeySubscribers.colSubscriberMacAddress.Caption");
			colSubscriberName.Caption = MultiLang.Text(@"XtraFormSelectKeySubscribers.colSubscriberName.Caption");
			colSubscriberState.Caption = MultiLang.Text(@"XtraFormSelectKeySubscribers.colSubscriberState.Caption");
			colSubscriberType.Caption = MultiLang.Text(@"XtraFormSelectKeySubscribers.colSubscriberType.Caption");
			labelTestLicenseServerConnection.Text = MultiLang.Text(@"XtraFormSelectKeySubscribers.labelTestLicenseServerConnection.Text");
			lblSisInstances.Text = MultiLang.Text(@"XtraFormSelectKeySubscribers.lblSisInstances.Text");
			linkLicenseInfo.Text = MultiLang.Text(@"XtraFormSelectKeySubscribers.linkLicenseInfo.Text");
			marqueeProgress.EditValue = MultiLang.Text(@"XtraFormSelectKeySubscribers.marqueeProgress.EditValue");
			txtActivationKey.EditValue = MultiLang.Text(@"XtraFormSelectKeySubscribers.txtActivationKey.EditValue");
			txtActivationKey.ToolTip = MultiLang.Text(@"XtraFormSelectKeySubscribers.txtActivationKey.ToolTip");
			txtActivationKey.ToolTipTitle = MultiLang.Text(@"XtraFormSelectKeySubscribers.txtActivationKey.ToolTipTitle");
			txtRuntimeKey.EditValue = MultiLang.Text(@"XtraFormSelectKeySubscribers.txtRuntimeKey.EditValue");
			txtRuntimeKey.ToolTip = MultiLang.Text(@"XtraFormSelectKeySubscribers.txtRuntimeKey.ToolTip");
			txtRuntimeKey.ToolTipTitle = MultiLang.Text(@"XtraFormSelectKeySubscribers.txtRuntimeKey.ToolTipTitle");

			// Mono gives InvokeRequired false on every thread until the handle exists, also during
			// Load: the handle is made now, so that the fetch thread Load starts reaches the UI thread.
			this.CreateHandle();
		}

		/// <summary>
		/// Path of the CCT file. The fetch thread loads it and UpdateStorageData saves it back.
		/// Null or empty means no storage is used.
		/// </summary>
		public string FileName { get; set; }
		/// <summary>
		/// Input and output. On input it lists the candidates from the CCT file. The OK handler
		/// replaces it with the chosen key subscribers, so the caller can read the result after the
		/// dialog closes.
		/// </summary>
		public IKeySubscribers KeySubscribers { get; set; }

		#region Events

		/// <summary>
		/// Runs on each click in the KeySubscriber column. PostEditor first writes the clicked
		/// value into the row; without it the count would see the old value. RowCount covers only
		/// rows that pass the Id filter set by the focused tree node. So with 5 rows shown and 3
		/// checked, OK is enabled; with 2 checked it is disabled.
		/// </summary>
		private void CheckBoxItemCheckedChanged(object sender, System.EventArgs e)
		{
			gridViewSubscribers.PostEditor();
			// When the grid is read-only, clicks do not change the OK button.
			if (gridViewSubscribers.OptionsBehavior.Editable)
			{
				int CountChecked = 0;
				for (int i = 0; i < gridViewSubscribers.RowCount; i++)
				{
					// The cell value is compared through its string form, "True". A DBNull value
					// gives an empty string and is not counted.
					if (gridViewSubscribers.GetRowCellValue(i, "KeySubscriber").ToString().CompareTo("True") == 0)
					{
						CountChecked++;
					}
				}
				if (CountChecked >= (int)XtraFormSelectKeySubscribersConstants.MinKeySubscribers)
				{
					bttnOk.Enabled = true;
				}
				else
				{
					bttnOk.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Registers the form skin, attaches the timer handler, clears both tables and starts the
		/// fetch thread. The handle already exists from the constructor, so the thread's marshalled
		/// calls reach the UI thread.
		/// </summary>
		void XtraFormSelectKeySubscribers_Load(object sender, EventArgs e)
		{
			DevExpress.Skins.SkinManager.EnableFormSkins();
			DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.LanbevelBlack).Assembly);

			IsCopyProtectionStateInfoAlreadyReceived = false;
			if (updateTimer != null)
			{
				// The handler is attached here, but the timer itself is enabled only at the end of
				// ThreadFetchKeySubscriber.
				updateTimer.Elapsed += UpdateGuiInfosTimerEventHandler;
			}

			// Clear CCT Settings
			dataSetKeySubscribers.IntercomServers.Clear();
			// The data is cleared before the fetch thread starts. That thread fills the tables
			// through SetKeySubscriber.
			dataSetKeySubscribers.Subscribers.Clear();

			// Get CCT Data
			possibleKeySubscribersFromCCTFile = KeySubscribers;

			// Fetch key subscriber
			threadFetchKeySubscriber = new System.Threading.Thread(ThreadFetchKeySubscriber)
			{
				Name = "Fetch key subscriber",
				IsBackground = true
			};
			// A background thread, so an unfinished fetch does not keep the process alive.
			threadFetchKeySubscriber.Start();

			// With no selected node, or no online server under the selected master, the licence
			// info link starts disabled.
			if (GetSelectedMaster() == null || GetSelectedMaster().GetFirstOnlineIS() == null)
			{
				linkLicenseInfo.Enabled = false;
			}

			// Hide Key/SerialNr CaretPos in TextBoxExt
			txtRuntimeKey.GotFocus += TxtRuntimeKeyGotFocus;
			// Both handlers only hide the caret. They are detached in FormClosing.
			txtActivationKey.GotFocus += TxtActivationKeyGotFocus;
		}
		
		/// <summary>
		/// System.Timers.Timer raises Elapsed on a pool thread, so the handler first moves itself
		/// to the UI thread with the same arguments. The timer is turned off while it reads, so a
		/// slow pass does not overlap the next one. When online masters exist, it reads online
		/// data. After a completed fetch it also starts the pending activation query once.
		/// </summary>
		private void UpdateGuiInfosTimerEventHandler(object sender, ElapsedEventArgs e)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { sender, e });
				return;
			}

			updateTimer.Enabled = false;
			try
			{
				if (GetFirstSisIntercomServers(true) != null)
				{
					ReadOnlineData();

					if (keySubscriberReady)
					{
                        // The processed counter is reset before a new round, so the equality check
                        // in GetPendingActivationDataFromIS counts from zero. Clearing the flag
                        // limits the query to one round per fetch.
                        CountOfSisMasterAlreadyProcessed = 0;
                        keySubscriberReady = false;
						GetPendingActivationData();
					}
				}
				else
				{
					updateTimer.Enabled = true;
				}
			}
			catch (Exception exception)
			{
				// Errors are logged and the handler carries on, so a single failed read does not
				// stop the polling.
				Logger.Error(@"Exception in method ""stateTimer_Tick"": ", exception);
			}
			updateTimer.Enabled = true;
		}

		/// <summary>
		/// Hides the caret so the read-only key text shows no blinking cursor.
		/// </summary>
		private void TxtRuntimeKeyGotFocus(object sender, EventArgs e)
		{
			HideCaret(txtRuntimeKey.MaskBox.Handle);
		}

		private void TxtActivationKeyGotFocus(object sender, EventArgs e)
		{
			HideCaret(txtActivationKey.MaskBox.Handle);
		}

		/// <summary>
		/// Enables or disables OK from any thread. On a worker thread it calls itself through the
		/// private delegate with Control.Invoke, which blocks until the UI thread has run it.
		/// </summary>
		private void SetEnableStateOfActivationBtn(bool enable)
		{
			if (this.InvokeRequired)
			{
				SetEnableStateOfActivationBtnDelegate del = SetEnableStateOfActivationBtn;
				this.Invoke(del, new object[] { enable });
			}
			else
			{
				bttnOk.Enabled = enable;
			}
		}

		private delegate void SetEnableStateOfActivationBtnDelegate(bool enable);
		#endregion

		#region Working Thread

		/// <summary>
		/// Worker thread behind Load and Get Data. It queries each CCT candidate, waits for late
		/// replies, copies the confirmed ones into the dataset, (re)wires the events, starts an
		/// online read, loads the CCT storage and finally starts the timer or reports that no
		/// candidates exist. Any exception leads to a warning box.
		/// </summary>
		private void ThreadFetchKeySubscriber()
		{
			try
			{
				MarqueeProgressText(MultiLang.Text(@"XtraFormSelectKeySubscribers.ProgressBar.LoadDataInfo"));
				// The result list is emptied, so a repeated fetch from Get Data does not keep
				// subscribers from an earlier run.
				CCTKeySubscribers possibleKeySubscriber = possibleKeySubscribers as CCTKeySubscribers;
				if (possibleKeySubscriber != null)
				{
					possibleKeySubscriber.Clear();
				}

				// The reply handler is attached before any query is sent, so early replies are not
				// lost. It is detached at the end or in the catch block.
				RegisterIsPossibleKeySubscriberEvent(true);
                // false starts the marquee animation (Stopped = false).
                MarqueeProgressStop(false);
				// One query per candidate, with a pause of up to 200 ms after each one. With 10
				// candidates that is up to 2 s. If the event is signalled during a pause, the form
				// is closing and the thread ends without touching the UI.
				for (int i = 0; i < possibleKeySubscribersFromCCTFile.Count; i++)
				{
					IKeySubscriber possibleKeySubscriberFromCCTFile = possibleKeySubscribersFromCCTFile.GetAt(i);
					if (possibleKeySubscriberFromCCTFile != null && sisMsgs != null)
					{
						// The candidate's call number is turned into text with
						// CallNr.ToString(false) before it is sent.
						string callNrString = new CallNr(possibleKeySubscriberFromCCTFile.CallNr).ToString(false);
						sisMsgs.GetIsPossibleSisKeySubscriber(callNrString);
						if (fetchKeySubscriberFinished.WaitOne(200))
						{
							return;
						}
					}
				}

				// After the last query, the thread waits up to 5000 ms more for late replies,
				// unless the form closes first.
				if (possibleKeySubscribersFromCCTFile.Count > 0)
				{
					if (fetchKeySubscriberFinished.WaitOne((int)XtraFormSelectKeySubscribersConstants.WaitTillStorageAvailable))
					{
						return;
					}
				}

				// The tree list and the grid get data only when at least one reply confirmed a
				// candidate.
				if (possibleKeySubscribers != null && possibleKeySubscribers.Count > 0)
				{
					SetKeySubscriber();
					SetCheckEditKeySubscribersEnableState(true);
				}

				// Detach, then attach, so a second fetch through Get Data does not leave the
				// handler attached twice. The same pattern is used for the licence and restart
				// events below.
				RegisterSubscribersRowChangedEvent(false);
				RegisterSubscribersRowChangedEvent(true);

				ExpandTreeListSisInstances();
				RegisterEvents(false);
				RegisterEvents(true);

				if (dataSetKeySubscribers.IntercomServers.Count > 0)
				{
					// A separate, non-background thread reads the online state, so this thread can
					// go on loading the storage.
					Thread readOnlineDataThread = new Thread(ReadOnlineData)
					{
						Name = "Read online data thread"
					};
					readOnlineDataThread.Start();
				}

				if (!String.IsNullOrEmpty(FileName))
				{
					var cctFile = new CCTFile(licenseAdmin.SettingsCCT.CCTVersion);
					if (!cctFile.Load(FileName))
					{
						// A failed load goes to the catch block. On that path storageAvailable is
						// not set, and later storage lookups return after their 5000 ms timeout.
						throw new Exception();
					}

					Storage = cctFile.Storage;
				}

				// Releases GetISBaseLicenseInfo and HasStorageRuntimeKey, which wait for the
				// storage.
				storageAvailable.Set();

				if (GetSelectedMaster() == null || GetSelectedMaster().GetFirstOnlineIS() == null)
				{
					SetLinkLicenseInfoEnableState(false);
				}

				// After the copy into the dataset, late replies should no longer change the list,
				// so the handler is detached.
				RegisterIsPossibleKeySubscriberEvent(false);
				keySubscriberReady = true;

				// With no confirmed subscribers the progress stops at once and Get Data is enabled
				// again. Otherwise the timer takes over, and the buttons are enabled once the
				// pending activation data has been handled.
				if (possibleKeySubscribers != null && possibleKeySubscribers.Count == 0)
				{
					MarqueeProgressStop(true);
					MarqueeProgressText(MultiLang.Text(@"XtraFormSelectKeySubscribers.ProgressBar.NoKeySubscribers"));
					SetBtnGetDataEnableState(true);
				}
				else
				{
					updateTimer.Enabled = true;
				}
			}
			catch (Exception exc)
			{
				// The handler is detached in the error path too. The warning box is shown from
				// this worker thread.
				RegisterIsPossibleKeySubscriberEvent(false);

				Logger.Error(@"Exception in 'ThreadFetchKeySubscriber' -> " + exc.Message);
				XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text(@"KeySubscribers.ExceptionFetchKeySubscriber"),
									MultiLang.Text(@"KeySubscribers.KeySubscriberSelection"),
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Called from the timer handler on the UI thread. It counts the online masters for the
		/// progress check, then starts a query thread for them. No thread starts while pending data
		/// with a positive key is present or a query thread is still set. The field is set in the
		/// same pass, so one call starts at most one thread.
		/// </summary>
		private void GetPendingActivationData()
		{
			var onlineSis = GetFirstSisIntercomServers(true);
			AmountOfSisMaster = onlineSis.Count;

			onlineSis.ForEach(
				sisOnlineIS =>
				{
                    if (pendingActivationData == null || pendingActivationData.RuntimeKey.Key <= 0)
                    {
                        if (threadGetPendingActivationData == null)
                        {
                            threadGetPendingActivationData = new System.Threading.Thread(() =>
                            {
                                GetPendingActivationDataFromIS(sisOnlineIS);
                            })
                            {
                                Name = "Get pending activation data"
                            };
                            threadGetPendingActivationData.Start();
                        }
                    }
				});
		}

		/// <summary>
		/// Runs on a query thread and stores the reply in the shared pendingActivationData field. A
		/// positive runtime key shows the key, enables OK and pre-checks the matching subscribers.
		/// Every other outcome ends the progress and enables Get Data. Each branch clears the
		/// thread field, which allows a later query.
		/// </summary>
		private void GetPendingActivationDataFromIS(IISNr sisOnlineIS)
		{
            pendingActivationData = sisMsgs.GetSisPendingActivationData(sisOnlineIS);
            if (pendingActivationData != null && pendingActivationData.RuntimeKey.Key > 0)
            {
                // The displayed key is the runtime key as 8 zero-padded digits, a dash, and its
                // checksum as 3 digits. For example, key 1234 with checksum 7 shows as
                // 00001234-007.
                int runtimeKeyCheckSum = LicenseAdminHelper.CalcChecksumForSerial((int)pendingActivationData.RuntimeKey.Key);
                string runtimeKeyToString = pendingActivationData.RuntimeKey.Key.ToString("D" + 8);
                RuntimeKeyText(runtimeKeyToString + "-" + runtimeKeyCheckSum.ToString("D" + 3));

                // When the dataset holds no subscribers, there is nothing to pre-check, and
                // progress is reported as finished straight away.
                if (dataSetKeySubscribers.Subscribers.Rows.Count > 0)
                {
                    SetEnableStateOfActivationBtn(true);
                    foreach (var subscriber in dataSetKeySubscribers.Subscribers)
                    {
                        // A subscriber's MAC address is compared without colons. A row with
                        // "00:11:22:33:44:55" matches a pending entry whose ToString gives
                        // "001122334455".
                        var subscriberInPendingMacAddresses = pendingActivationData.PendingMacAddresses.Where(selectedMac => selectedMac.ToString() == subscriber["MacAddress"].ToString().Replace(":", ""));
                        foreach (var subscriberInList in subscriberInPendingMacAddresses)
                        {
                            // Setting the column raises SubscribersRowChanged. Its handler updates
                            // the header check box through UpdateCheckEditState, which marshals
                            // itself to the UI thread.
                            subscriber["KeySubscriber"] = true;
                            // One match is enough to mark the row, so the loop stops after the
                            // first.
                            break;
                        }
                    }
                    threadGetPendingActivationData = null;
                    CountOfSisMasterAlreadyProcessed++;
                    // Progress ends only when the replies handled equal the masters counted in
                    // GetPendingActivationData.
                    if (AmountOfSisMaster == CountOfSisMasterAlreadyProcessed)
                    {
                        SetBtnGetDataEnableState(true);
                        MarqueeProgressText(MultiLang.Text(@"XtraFormSelectKeySubscribers.ProgressBar.LoadDataInfoFinished"));
                        MarqueeProgressStop(true);
                    }
                }
                else
                {
                    SetBtnGetDataEnableState(true);
                    MarqueeProgressText(MultiLang.Text(@"XtraFormSelectKeySubscribers.ProgressBar.LoadDataInfoFinished"));
                    MarqueeProgressStop(true);
                    threadGetPendingActivationData = null;
                }
            }
            else
            {
                SetBtnGetDataEnableState(true);
                MarqueeProgressText(MultiLang.Text(@"XtraFormSelectKeySubscribers.ProgressBar.LoadDataInfoFinished"));
                MarqueeProgressStop(true);
                threadGetPendingActivationData = null;
            }
        }

        /// <summary>
        /// Called for each reply to GetIsPossibleSisKeySubscriber. Every CCT candidate with the
        /// reply's call number is added to possibleKeySubscribers, unless an entry with the same
        /// MAC address is already there; the add flag here means "already present". Two candidates
        /// with the same call number but different MACs are both added.
        /// </summary>
        private void sisMsgs_OnIsPossibleKeySubscriber(object sender, IsPossibleKeySubscriberEventArgs e)
		{
			for (int i = 0; i < possibleKeySubscribersFromCCTFile.Count; i++)
			{
				IKeySubscriber possibleKeySubscriberFromCCTFile = possibleKeySubscribersFromCCTFile.GetAt(i);
				if (possibleKeySubscriberFromCCTFile != null && sisMsgs != null && possibleKeySubscriberFromCCTFile.CallNr == e.CallNr)
				{
					bool add = false;
					for (int j = 0; j < possibleKeySubscribers.Count; j++)
					{
						if (possibleKeySubscribers.GetAt(j).MacAddress == possibleKeySubscriberFromCCTFile.MacAddress)
						{
							add = true;
							break;
						}
					}

					if (!add)
					{
						possibleKeySubscribers.Add(possibleKeySubscriberFromCCTFile);
					}
				}
			}
		}

		#endregion

		#region Activation

		/// <summary>
		/// Sets the cancel event first, so the fetch thread leaves any pending wait. Then it stops
		/// and disposes the timer and detaches every handler this form attached, so late events do
		/// not reach a closed form.
		/// </summary>
		void XtraFormSelectKeySubscribers_FormClosing(object sender, FormClosingEventArgs e)
		{
			fetchKeySubscriberFinished.Set();
			if (updateTimer != null)
			{
				updateTimer.Enabled = false;
				updateTimer.Dispose();
			}

			RegisterSubscribersRowChangedEvent(false);
			UnregisterOnEvents();

			// CheckBoxEvent
			if (checkBoxItem != null)
			{
				checkBoxItem.CheckedChanged -= CheckBoxItemCheckedChanged;
			}

			// Hide CaretPos
			if (txtRuntimeKey != null)
			{
				txtRuntimeKey.GotFocus -= TxtRuntimeKeyGotFocus;
			}
			if (txtActivationKey != null)
			{
				txtActivationKey.GotFocus -= TxtActivationKeyGotFocus;
			}
		}

		/// <summary>
		/// Only Change actions recompute the header check box, for the subscribers of the selected
		/// server. Added and deleted rows during a fill or clear do not.
		/// </summary>
		private void Subscribers_SubscribersRowChanged(object sender, DataSetKeySubscribers.SubscribersRowChangeEvent e)
		{
			if (e.Action == DataRowAction.Change)
			{
				IList<DataSetKeySubscribers.SubscribersRow> subscribers = GetSubscribers();
				UpdateCheckEditState(subscribers);
			}
		}

		/// <summary>
		/// The header check box has three states, since the designer sets AllowGrayed. Checked
		/// marks all of the selected server's subscribers, Unchecked clears them all, and
		/// Indeterminate restores each row's KeySubscriberOriginal value. Then OK is enabled when
		/// at least MinKeySubscribers rows are checked. For example, 4 rows with 3 checked enable
		/// it.
		/// </summary>
		private void checkEditKeySubscribers_CheckStateChanged(object sender, EventArgs e)
		{
			IList<DataSetKeySubscribers.SubscribersRow> subscribers = GetSubscribers();

			switch (checkEditKeySubscribers.CheckState)
			{
				case CheckState.Checked:
					{
						subscribers.ForEach(subscriber =>
						{
							if (!subscriber.KeySubscriber)
							{
								// Each assignment raises SubscribersRowChanged.
								// UpdateCheckEditState detaches this handler while it sets the
								// state, so there is no recursion.
								subscriber.KeySubscriber = true;
							}
						});
						break;
					}

				case CheckState.Indeterminate:
					{
						subscribers.ForEach(subscriber =>
						{
							if (subscriber.KeySubscriber != subscriber.KeySubscriberOriginal)
							{
								subscriber.KeySubscriber = subscriber.KeySubscriberOriginal;
							}
						});
						break;
					}

				case CheckState.Unchecked:
					{
						subscribers.ForEach(subscriber =>
						{
							if (subscriber.KeySubscriber)
							{
								subscriber.KeySubscriber = false;
							}
						});
						break;
					}
			}

			int count = 0;
			subscribers.ForEach(subscriber =>
			{
				if (subscriber.KeySubscriber)
				{
					count++;
				}
			});
			bttnOk.Enabled = count >= (int)XtraFormSelectKeySubscribersConstants.MinKeySubscribers;
		}

		/// <summary>
		/// Reloads everything. It stops the timer, disables the buttons, drops any pending
		/// activation data and empties the dataset. Then it starts a new fetch thread, as Load
		/// does.
		/// </summary>
		private void bttnGetData_Click(object sender, EventArgs e)
		{
			updateTimer.Enabled = false;
			bttnOk.Enabled = false;
			bttnGetData.Enabled = false;
			checkEditKeySubscribers.Enabled = false;
			btnTestLicenseServerConnectivity.Enabled = false;
            
			// Without this reset, the next OK would still take the pending-data path.
			pendingActivationData = null;

			// Clear all Storage Server
			dataSetKeySubscribers.IntercomServers2Subscribers.Clear();

			// The link rows were cleared above, before the IntercomServers and Subscribers rows
			// they point to. Each table's rows are deleted one by one through Delete, and then the
			// table is cleared.
			while (dataSetKeySubscribers.IntercomServers.Count > 0)
			{
				dataSetKeySubscribers.IntercomServers[0].Delete();
			}
			dataSetKeySubscribers.IntercomServers.Clear();

			while (dataSetKeySubscribers.Subscribers.Count > 0)
			{
				dataSetKeySubscribers.Subscribers[0].Delete();
			}
			dataSetKeySubscribers.Subscribers.Clear();

			// Fetch key subscriber
			threadFetchKeySubscriber = new System.Threading.Thread(ThreadFetchKeySubscriber)
			{
				Name = "Fetch key subscriber",
				IsBackground = true
			};
			threadFetchKeySubscriber.Start();

			if (GetSelectedMaster() == null || GetSelectedMaster().GetFirstOnlineIS() == null)
			{
				linkLicenseInfo.Enabled = false;
			}
		}

		/// <summary>
		/// ControlBox also removes the title bar's close button, so the dialog cannot be closed
		/// while an activation runs.
		/// </summary>
		private void EnableClosingOfDialog(bool enable)
		{
			bttnClose.Enabled = enable;
			ControlBox = enable;
		}

		/// <summary>
		/// Starts the activation. Without pending data, it checks and confirms the selection,
		/// builds sync tasks from the stored licences, and gets new runtime keys by updating the
		/// key subscribers of each master. With pending data it reuses that key. If tasks exist,
		/// the licence admin synchronises them and reports back through the licenseAdminMsgs
		/// handlers; otherwise DoClose runs at once.
		/// </summary>
		private void bttnOk_Click(object sender, EventArgs e)
		{
			bool successful = true;
			// Closing stays off until DoClose, an early return, an error handler or the catch
			// block turns it on again.
			EnableClosingOfDialog(false);

			try
			{
				bttnOk.Enabled = false;

				if (pendingActivationData == null)
				{
					// CheckKeySubscriberUpdate shows its own warning when it fails.
					if (!CheckKeySubscriberUpdate())
					{
						EnableClosingOfDialog(true);
						return;
					}

					if (XtraMessageBox.Show(lookAndFeel.LookAndFeel,
						MultiLang.Text(@"XtraFormSelectKeySubscribers.ActivationProceedMessage"),
						MultiLang.Text(@"XtraFormSelectKeySubscribers.ActivationProceed"),
						MessageBoxButtons.OKCancel, MessageBoxIcon.Question)
						== DialogResult.Cancel)
					{
						bttnOk.Enabled = true;
						EnableClosingOfDialog(true);
						return;
					}

					// Initialize data
					SyncTasks = new LicAdminSyncTasks();

					// Entries from an earlier OK are dropped before SetSisMastersToUpdate builds
					// new ones.
					if (SisMastersToUpdate != null)
					{
						SisMastersToUpdate.Clear();
						SisMastersToUpdate = null;
					}

					// Set up key subscribers for the sis master, that will be updated
					CCTKeySubscribers keySubscribers = GetKeySubscribers();
					// The caller reads this property after the dialog closes.
					KeySubscribers = keySubscribers;

					// Update license information in storage for completely synchronization
					if (Storage != null)
					{
						// Each stored licence with a runtime key becomes an UPDATE_LIC task, using
						// the key as serial number together with its checksum. The master row is
						// marked UpdateLicense, and the key is removed from the stored licence
						// data. The return only ends the lambda for this licence info.
						foreach (StorageIntercomServer isStorage in Storage.IntercomServers)
						{
							ILicenseInfos infos = isStorage.LicenseData.ExportLicenseInfos();
							infos.ToList().ForEach(licenseInfo =>
							{
								if (licenseInfo.RuntimeKey != null)
								{
									int serialNumber = (int)licenseInfo.RuntimeKey.Key;
									int checksum = LicenseAdminHelper.CalcChecksumForSerial(serialNumber);
									SyncTasks.CreateNewTask(licenseInfo.ISNr, licenseInfo.LiveData.LicenseIndex, SyncCommandTypes.UPDATE_LIC, licenseInfo, serialNumber, checksum);

									DataSetKeySubscribers.IntercomServersRow sisMaster = dataSetKeySubscribers.IntercomServers.GetSisMaster(serialNumber);
									if (sisMaster != null)
									{
										sisMaster.SetState(IntercomServerState.UpdateLicense);
									}

									licenseInfo.LicenseData.Remove(licenseInfo.RuntimeKey);
									infos.Remove(licenseInfo);
									return;
								}
								else
								{
									// For licences without a runtime key, each CRYPT entry of a
									// SIS base run licence is queued again with its own command
									// type. The serial number comes from the master row.
									licenseInfo.LicenseData.ForEach(licData =>
									{
										if (licData.LicEntryType == LicenseEntryTypes.CRYPT
											&& LicenseKeyConstants.IsSisBaseRunLicense((int)licenseInfo.LiveData.ProductID, (int)licenseInfo.LiveData.LicenseType))
										{
											DataSetKeySubscribers.IntercomServersRow sisMaster = dataSetKeySubscribers.IntercomServers.GetSisMaster(licenseInfo.ISNr);
											if (sisMaster != null)
											{
												int serialNumber = sisMaster.SerialNr;
												int checksum = LicenseAdminHelper.CalcChecksumForSerial(serialNumber);
												SyncTasks.CreateNewTask(licenseInfo.ISNr, licenseInfo.LiveData.LicenseIndex, ((ILicSyncCommand)licData).CommandType, licenseInfo, serialNumber, checksum);
											}
										}
									});
								}
							});
						}
					}

					// Must run before the loop below, which iterates over the list it builds.
					SetSisMastersToUpdate(keySubscribers);

					// Update sis masters
					SisMastersToUpdate.ForEach(sisMaster =>
					{
						DataSetKeySubscribers.IntercomServersRow intercomServer = dataSetKeySubscribers.IntercomServers.GetSisMaster(sisMaster.ISSerialNr);
						if (intercomServer != null)
						{
							// A master under reactivation goes back to setup state before its
							// update.
							if (intercomServer.IsInState(IntercomServerState.SISReactivation))
							{
								intercomServer.SetState(IntercomServerState.SISSetup);
							}

							Logger.DebugFormat(@"SelectKeySubscribers: start update for sis master {0} {1}.", intercomServer.Name, intercomServer.SerialNr);
							var keySubscribersInIS = keySubscribers.Subscribers.Where(subscriber => subscriber.ISSerialNr == sisMaster.ISSerialNr && subscriber.IsKey);
							// The master's ISNr is taken from its first key subscriber. The
							// licence at index 0 of that server decides the path below.
							IISNr isNr = new ISNr((byte)keySubscribersInIS.FirstOrDefault().ISNr);
							sisMaster.ISNr = isNr;
							var licenseInfo = licenseAdmin.GetLicenseForIndex(sisMaster.ISNr, 0);

							// Only licences below generation 15 (or with no licence data) are
							// updated. For example, generation 14 goes ahead and 15 ends in the
							// error state.
							if (licenseInfo == null || licenseInfo.LiveData == null || licenseInfo.LiveData.Generation < 15)
							{
									sisMaster.SetState(IntercomServerState.UpdateKeySubscribers);
									// The count is decremented inside the log call, before
									// UpdateKeySubscriber uses it. So with 3 key subscribers the
									// calls pass 2, 1 and 0 as the number left. Removing or moving
									// the log line would change the values sent.
									var currentKeySubscribers = keySubscribersInIS.Count();
									keySubscribersInIS.ForEach(keySubscriber =>
									{
										var mac = ((CCTMacAddress)keySubscriber.MacAddress).ToPhysicalAddress();
										Logger.DebugFormat(@"SelectKeySubscribers: update key subscriber in intercom server {0}, subscribers left{1}, subscriber mac address {2}.", sisMaster.ISNr.Number, --currentKeySubscribers, mac);
										// Each call overwrites RuntimeKey. The key from the last
										// call is the one checked and used below.
										sisMaster.RuntimeKey = licenseAdmin.UpdateKeySubscriber(sisMaster.ISNr, (short)currentKeySubscribers, mac);
										if (sisMaster.RuntimeKey != null)
										{
											Logger.DebugFormat(@"SelectKeySubscribers: runtime key {3} received for subscriber {1} in intercom server {0} and mac address {2}.", sisMaster.ISNr.Number, currentKeySubscribers, mac, sisMaster.RuntimeKey.Key.ToString("D" + 8));
										}
										else
										{
											Logger.DebugFormat(@"SelectKeySubscribers: no runtime key received for subscriber {1} in intercom server {0} and mac address {2}.", sisMaster.ISNr.Number, currentKeySubscribers, mac);
										}
									});

									if (sisMaster.HasValidRuntimeKey && licenseInfo != null && licenseInfo.LiveData != null)
									{
										int serialNumber = (int)sisMaster.RuntimeKey.Key;
										int checksum = LicenseAdminHelper.CalcChecksumForSerial(serialNumber);

										string serialNumberString = sisMaster.RuntimeKey.Key.ToString("D" + 8);
										txtRuntimeKey.Text = serialNumberString + @"-" + checksum.ToString("D" + 3);
										Logger.DebugFormat(@"SelectKeySubscribers: runtimekey for intercom server {0} is {1} -> serialNr = {2}, checksum = {3}.", sisMaster.ISNr.Number, serialNumberString, serialNumber, checksum);

										// The serial number of the base licence comes from the
										// storage. This blocks for up to 5000 ms while the storage
										// is not yet available. If there is none, the user is
										// asked to enter a serial number.
										var isBaseInfo = GetISBaseLicenseInfo(sisMaster.ISNr);
										if (isBaseInfo == null)
										{
											XtraFormEnterLicSerialNr enterSerial = new XtraFormEnterLicSerialNr();
											if (enterSerial.ShowDialog(this) == DialogResult.OK && !String.IsNullOrEmpty(enterSerial.SerialNr))
											{
												licenseInfo.LiveData.SerialNumber = enterSerial.SerialNr;
												licenseInfo.LiveData.LicChecksum = (short)LicenseAdminHelper.CalcChecksumForSerial(licenseInfo.LiveData.SerialNumber);
											}
											else
											{
												// Cancel or an empty entry means no update task; the
												// master then goes back to state SIS.
												licenseInfo = null;
											}
										}
										else
										{
											licenseInfo.LiveData.SerialNumber = isBaseInfo.LiveData.SerialNumber;
											licenseInfo.LiveData.LicChecksum = isBaseInfo.LiveData.LicChecksum;
											// When the serial number is copied from the stored
											// base licence, the generation is increased by one.
											licenseInfo.LiveData.Generation++;
										}

										if (licenseInfo != null)
										{
											Logger.DebugFormat(@"SelectKeySubscribers: license serial number is {0}, checksum = {1}.", licenseInfo.LiveData.SerialNumber, licenseInfo.LiveData.LicChecksum);
											// The task is kept on the entry, so UpdateStorageData
											// can find its licence later. RequiresRestart makes
											// licenseAdminMsgs_OnFinished restart this master and
											// its servers.
											sisMaster.Task = SyncTasks.CreateNewTask(sisMaster.ISNr, 0, SyncCommandTypes.UPDATE_LIC, licenseInfo, serialNumber, checksum);
											sisMaster.SetState(IntercomServerState.UpdateLicense);
											sisMaster.RequiresRestart = true;
										}
										else
										{
											sisMaster.SetState(IntercomServerState.SIS);
										}
									}
									else
									{
										sisMaster.SetState(IntercomServerState.Error);
										// Marks the whole run as failed. This matters when no
										// tasks exist and DoClose is called directly below.
										successful = false;
										if (!sisMaster.HasValidRuntimeKey)
										{
											sisMaster.SetAdditionalStateText(MultiLang.Text(@"XtraFormSelectKeySubscribers.Error.InvalidRuntimeKey"));
											Logger.DebugFormat(@"SelectKeySubscribers: runtimekey for intercom server {0} is null or invalid.", sisMaster.ISNr.Number);
										}
										else
										{
											sisMaster.SetAdditionalStateText(MultiLang.Text(@"XtraFormSelectKeySubscribers.Error.NoBaseLicense"));
											Logger.DebugFormat(@"SelectKeySubscribers: base license for intercom server {0} is null.", sisMaster.ISNr.Number);
										}
									}
							}
							else
							{
								sisMaster.SetState(IntercomServerState.Error);
								successful = false;
								sisMaster.SetAdditionalStateText(MultiLang.Text(@"XtraFormSelectKeySubscribers.Error.InvalidBaseLicenseGeneration"));
								Logger.DebugFormat(@"SelectKeySubscribers: base license generation of intercom server {0} >= 15. It's not possible to use this license anymore.", sisMaster.ISNr.Number);
							}
						}
					});
				}
				else if (!PreparatoryWorkForActivatingWithPendingActivationData())
				{
					// Planning failed, so the failure message is shown at once.
					DoClose(false);
					EnableClosingOfDialog(true);
					return;
				}

				// With tasks, the synchronisation reports back through the licenseAdminMsgs
				// events, and DoClose runs in their OnFinished or restart handlers. Without tasks,
				// the result is shown now.
				if (SyncTasks.Count > 0)
				{
					licenseAdmin.DoSynchronisation(SyncTasks, SyncDirections.DBTOIS);
				}
				else
				{
					DoClose(successful);
				}
			}
			catch (Exception ex)
			{
				Logger.Debug(@"Exception executing key subscriber update.", ex);
				// Closing is turned on again before the exception leaves the handler.
				EnableClosingOfDialog(true);
				throw ex;
			}
		}

		/// <summary>
		/// Make the needed steps for activating with a <see cref="ISisPendingActivationData"/>.
		/// </summary>
		/// <returns>TRUE if the planning is successfull, other wise FALSE.</returns>
		private bool PreparatoryWorkForActivatingWithPendingActivationData()
		{
			try
			{
				// The selection is stored and the master list rebuilt as in the normal path, so
				// the event handlers can find their entries.
				CCTKeySubscribers keySubscribers = GetKeySubscribers();
				KeySubscribers = keySubscribers;

				SetSisMastersToUpdate(keySubscribers);

				// The pending runtime key is the serial number for every task created or patched
				// here.
				int isSerialNr = (int)pendingActivationData.RuntimeKey.Key;
				int isChecksum = LicenseAdminHelper.CalcChecksumForSerial(isSerialNr);

				if (SyncTasks == null)
				{
					SisMastersToUpdate.ForEach(sisMaster =>
					{
						var keySubscriber = keySubscribers.Subscribers.Where(subscriber => subscriber.ISSerialNr == sisMaster.ISSerialNr && subscriber.IsKey).FirstOrDefault();
						if (keySubscriber != null)
						{
							IISNr isNr = new ISNr((byte)keySubscriber.ISNr);
							sisMaster.ISNr = isNr;
						}
						var licenseInfo = licenseAdmin.GetLicenseForIndex(sisMaster.ISNr, 0);

						if (licenseInfo == null)
						{
							// Masters with no licence at index 0 get no task.
							return;
						}

						SyncTasks = new LicAdminSyncTasks();
						SyncTasks.CreateNewTask(sisMaster.ISNr, 0, SyncCommandTypes.UPDATE_LIC, licenseInfo, isSerialNr, isChecksum);
					});
				}
				else
				{
					// An existing task list is kept, and only its first task gets the pending
					// serial number and checksum.
					ILicAdminSyncTask firstTask = SyncTasks[0];
					firstTask.ISSerialNr = isSerialNr;
					firstTask.ISChecksum = isChecksum;
				}

				return true;
			}
			catch (Exception exc)
			{
				Logger.Error(@"Exception in method ""PreparatoryWorkForPendingActivationData"": ", exc);
			}

			return false;
		}
		#endregion

		/// <summary>
		/// Opens the reactivation dialog for the first online server of the selected master, filled
		/// with its licence at index 0 and its runtime key. When confirmed, the master moves to
		/// SISReactivation and its subscribers become editable.
		/// </summary>
		private void linkLicenseInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			DataSetKeySubscribers.IntercomServersRow sisServer = GetSelectedMaster();
			if (sisServer == null)
			{
				return;
			}

			DataSetKeySubscribers.IntercomServersRow onlineSis = sisServer.GetFirstOnlineIS();
			if (onlineSis == null)
			{
				return;
			}

			IISNr isNr = new ISNr((byte)onlineSis.ISNr);
			var isLicense = licenseAdmin.GetLicenseForIndex(isNr, 0);
			var sisSerialAndChecksum = licenseAdmin.GetRuntimeKey(isNr);

			XtraFormSisReactivation formSisReactivation = new XtraFormSisReactivation();
			formSisReactivation.ReactivationData = new SisReactivationData(isLicense, sisSerialAndChecksum);

			if (formSisReactivation.ShowDialog() == DialogResult.OK)
			{
				sisServer.SetState(IntercomServerState.SISReactivation);

				// Allow edit subscribers
				AllowEditSubscribers(true);
			}
		}

		/// <summary>
		/// Shows the subscribers linked to the newly focused server by filtering the Id column.
		/// Links to ids 3, 7 and 9 give the filter "Id IN(3,7,9)". It then updates the header check
		/// box, enables the licence link only for a master in an expired, expiring or live state,
		/// and allows editing only during setup or reactivation with no pending activation data.
		/// </summary>
		private void treeListSisInstances_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
		{
			DataRowView row = (DataRowView)treeListSisInstances.GetDataRecordByNode(e.Node);
			if (row == null || row.Row == null)
			{
				return;
			}

			DataSetKeySubscribers.IntercomServersRow intercomServer = (DataSetKeySubscribers.IntercomServersRow)row.Row;

			StringBuilder filter = new StringBuilder();
			IList<DataSetKeySubscribers.SubscribersRow> subscribers = new List<DataSetKeySubscribers.SubscribersRow>();

			foreach (DataSetKeySubscribers.IntercomServers2SubscribersRow row2 in ((DataSetKeySubscribers.IntercomServersRow)row.Row).GetIntercomServers2SubscribersRows())
			{
				if (filter.Length <= 0)
				{
					filter.Append(@"Id IN(");
				}
				else
				{
					filter.Append(@",");
				}

				filter.Append(row2.Id);
				subscribers.Add(row2.SubscribersRow);
			}

			if (filter.Length > 0)
			{
				filter.Append(@")");
			}

			gridViewSubscribers.Columns["Id"].FilterInfo = new ColumnFilterInfo(filter.ToString());

			UpdateCheckEditState(subscribers);

			if (intercomServer.IsSisMaster && intercomServer.IsInState(IntercomServerState.SISExpired,
																		IntercomServerState.SISExpiring1, IntercomServerState.SISExpiring2, IntercomServerState.SISExpiring3,
																		IntercomServerState.SISLive))
			{
				linkLicenseInfo.Enabled = true;
			}
			else
			{
				linkLicenseInfo.Enabled = false;
			}

			bool allowEdit = intercomServer.GetSisMasterRow().IsInState(IntercomServerState.SISSetup, IntercomServerState.SISReactivation) && pendingActivationData == null;

			AllowEditSubscribers(allowEdit);
		}

		#region toolTipController
		/// <summary>
		/// Builds tool tips for the two state columns. A tip shows the translated state name and,
		/// after a blank line, any additional state text, plus the state image. An error while
		/// building it is swallowed, and no tip is shown.
		/// </summary>
		void toolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
		{
			ToolTipControlInfo info = null;

			// Check what control invoked the event.
			if (e.SelectedControl == treeListSisInstances)
			{
				// Get the tree list node object that is currently under the mouse cursor.
				TreeListHitInfo hitInfo = treeListSisInstances.CalcHitInfo(e.ControlMousePosition);

				if (hitInfo.Column == colStateImageIndex)
				{
					DataRowView row = (DataRowView)treeListSisInstances.GetDataRecordByNode(hitInfo.Node);
					if (row != null)
					{
						DataSetKeySubscribers.IntercomServersRow intercomServer = (DataSetKeySubscribers.IntercomServersRow)row.Row;
						try
						{
							StringBuilder sb = new StringBuilder(new MultiLangEnumeration<IntercomServerState>((IntercomServerState)intercomServer.State).ToString());
							if (!intercomServer.IsAdditionalStateTextNull())
							{
								sb.AppendLine();
								sb.AppendLine();
								sb.Append(intercomServer.AdditionalStateText);
							}

							info = new ToolTipControlInfo(hitInfo.Column, sb.ToString());
							info.SuperTip = SuperTip.Create(imageCollection, 0, MultiLang.Text(@"XtraFormSelectKeySubscribers.SisState"), intercomServer.StateImageIndex, sb.ToString(), false);
							e.Info = info;
						}
						catch (Exception)
						{
						}
					}
				}
			}
			else if (e.SelectedControl == gridControlSubscribers)
			{
				// Get the grid view node object that is currently under the mouse cursor.
				GridHitInfo hitInfo = gridViewSubscribers.CalcHitInfo(e.ControlMousePosition);

				if (hitInfo.Column == colSubscriberState)
				{
					DataSetKeySubscribers.SubscribersRow subscriber = (DataSetKeySubscribers.SubscribersRow)gridViewSubscribers.GetDataRow(hitInfo.RowHandle);
					if (subscriber != null)
					{
						try
						{
							StringBuilder sb = new StringBuilder(new MultiLangEnumeration<SisSubscriberState>((SisSubscriberState)subscriber.State).ToString());

							// 1 is the image used when the subscriber state has no item in the
							// state combo box.
							int imageIndex = 1;
							ImageComboBoxItem item = repositoryItemImageComboBoxSubscriberState.Items.GetItem(subscriber.State);
							if (item != null)
							{
								imageIndex = item.ImageIndex;
							}

							info = new ToolTipControlInfo(hitInfo.Column, sb.ToString());
							info.SuperTip = SuperTip.Create(imageCollection, -1, MultiLang.Text(@"XtraFormSelectKeySubscribers.SisSubscriberState"), imageIndex, sb.ToString(), false);
							e.Info = info;
						}
						catch (Exception)
						{
						}
					}
				}
			}
		}
		#endregion
		
		#region Event Handlers

		/// <summary>
		/// Both message channels call this on a communication error. The reconnect result, cast, is
		/// returned to them as their response.
		/// </summary>
		private CommunicationErrorResponse OnCommunicationError(IISNr isNr)
		{
			return (CommunicationErrorResponse)licenseAdmin.Connect.Reconnect(isNr);
		}

		/// <summary>
		/// A finished sync task moves the master entry to SIS and drops its task. A server that is
		/// not a master in this run goes back to Online.
		/// </summary>
		private void licenseAdminMsgs_OnLicenseSyncTaskFinished(IISNr isNr, byte licenseIndex, SyncAddOnAction addOnAction)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, licenseIndex, addOnAction });
				return;
			}

			try
			{
				SisMasterRuntimeKey nextSisMasterRuntimeKey = GetMasterRuntimeKeyForISNr(isNr);
				if (nextSisMasterRuntimeKey != null)
				{
					nextSisMasterRuntimeKey.Task = null;
					nextSisMasterRuntimeKey.SetState(IntercomServerState.SIS);
				}
				else
				{
					SetIntercomServerState(isNr, IntercomServerState.Online);
				}
			}
			catch (Exception ex)
			{
				Logger.Debug(@"Exception in licenseAdminMsgs_OnLicenseSyncTaskFinished", ex);
			}
		}

		/// <summary>
		/// Shows the activation code the licence admin reports for a sync task.
		/// </summary>
		private void licenseAdminMsgs_OnLicenseSyncTaskActivationCode(string activationCode)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { activationCode });
				return;
			}

			try
			{
				txtActivationKey.Text = activationCode;
			}
			catch (Exception ex)
			{
				Logger.Debug(@"Exception in licenseAdminMsgs_OnLicenseSyncTaskActivationCode", ex);
			}
		}

		/// <summary>
		/// The error text from the licence admin becomes the master's additional state text, which
		/// the tree list tool tip shows.
		/// </summary>
		private void licenseAdminMsgs_OnLicenseSyncTaskError(IISNr isNr, byte licenseIndex, SyncCommandTypes syncCommand, string specialText)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, licenseIndex, syncCommand, specialText });
				return;
			}

			SisMasterRuntimeKey nextSisMasterRuntimeKey = GetMasterRuntimeKeyForISNr(isNr);
			if (nextSisMasterRuntimeKey != null)
			{
				nextSisMasterRuntimeKey.SetState(IntercomServerState.Error);
				nextSisMasterRuntimeKey.SetAdditionalStateText(specialText);
			}
			else
			{
				SetIntercomServerState(isNr, IntercomServerState.Error);
			}
		}

		private void licenseAdminMsgs_OnLicenseISMarkForRestart(IISNr isNr, bool deactivationsDone)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, deactivationsDone });
				return;
			}

			SisMasterRuntimeKey nextSisMasterRuntimeKey = GetMasterRuntimeKeyForISNr(isNr);
			if (nextSisMasterRuntimeKey != null)
			{
				nextSisMasterRuntimeKey.SetState(IntercomServerState.RestartWaiting);
			}
			else
			{
				SetIntercomServerState(isNr, IntercomServerState.RestartWaiting);
			}
		}

		/// <summary>
		/// The licence server cannot be reached. After the error box, closing and OK are enabled
		/// again, so the user can retry or leave.
		/// </summary>
		private void licenseAdminMsgs_OnLicenseAdminSpecError(LicenseAdminError licenseAdminError, string specialText)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { licenseAdminError, specialText });
				return;
			}

			Logger.Debug(@"Connection to License Server could not be established.");
			XtraMessageBox.Show(MultiLang.Text(@"LICADM.LicSrvUnreachable"), MultiLang.Text(@"IntercomServerState.Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			EnableClosingOfDialog(true);
			SetEnableStateOfActivationBtn(true);
		}

		/// <summary>
		/// End of synchronisation. When any master needs a restart, the ISNrs of the child rows of
		/// those masters are collected. Every master in the list is set to Restart and the restart
		/// is sent; DoClose then waits for restartMsgs_OnFinished. Otherwise the sync result is
		/// shown directly.
		/// </summary>
		private void licenseAdminMsgs_OnFinished(bool successful)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { successful });
				return;
			}

			if (SisMastersToUpdate != null)
			{
				// Restart sis masters?
				if (SisMastersToUpdate.Count(sisMaster => sisMaster.RequiresRestart) > 0)
				{
					// Restart sis master and their sis's
					var isNrToRestart = SisMastersToUpdate.Where(sisMaster => sisMaster.RequiresRestart)
														  .SelectMany(master => dataSetKeySubscribers.IntercomServers.GetSisMasterChilds(master.ISSerialNr))
														  .Select(intercomServer => new ISNr((byte)intercomServer.ISNr)).ToList<IISNr>();

					SisMastersToUpdate.ForEach(sisMaster =>
					{
						sisMaster.SetState(IntercomServerState.Restart);
					});

					restartMsgs.Execute(isNrToRestart, false, false);
					return;
				}
			}

			DoClose(successful);
		}

		/// <summary>
		/// A restarted server returns to SIS if it is a master in this run, and to Online
		/// otherwise.
		/// </summary>
		private void restartMsgs_OnISFinished(IISNr isNr, byte percentFinished, bool restartNeeded, bool progressValue, ushort safeMode, bool restartNeededValidatedByManagedRestart, ManagedRestartConfigState configState, bool isManualRestart, byte connectedISType)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, percentFinished, restartNeeded, progressValue, safeMode, restartNeededValidatedByManagedRestart, configState, isManualRestart, connectedISType });
				return;
			}

			SisMasterRuntimeKey nextSisMasterRuntimeKey = GetMasterRuntimeKeyForISNr(isNr);
			if (nextSisMasterRuntimeKey != null)
			{
				nextSisMasterRuntimeKey.SetState(IntercomServerState.SIS);
			}
			else
			{
				SetIntercomServerState(isNr, IntercomServerState.Online);
			}
		}

		private void restartMsgs_OnISFail(IISNr isNr)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr });
				return;
			}

			SisMasterRuntimeKey nextSisMasterRuntimeKey = GetMasterRuntimeKeyForISNr(isNr);
			if (nextSisMasterRuntimeKey != null)
			{
				nextSisMasterRuntimeKey.SetState(IntercomServerState.Error);
			}
			else
			{
				SetIntercomServerState(isNr, IntercomServerState.Error);
			}
		}

		/// <summary>
		/// The restart result, not the earlier sync result, decides the final message.
		/// </summary>
		private void restartMsgs_OnFinished(bool successful)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { successful });
				return;
			}

			DoClose(successful);
		}
		#endregion

		#region helper methods

		/// <summary>
		/// The five setup states in which ReadOnlineData also asks for the key subscribers' state.
		/// </summary>
		private bool IsActivatedState(SisSetupState setupState)
		{
			return setupState == SisSetupState.ActivationCompleted ||
					setupState == SisSetupState.ActivationWaiting ||
					setupState == SisSetupState.DeactivationCompleted ||
					setupState == SisSetupState.DeactivationWaiting ||
					setupState == SisSetupState.WaitForRestart;
		}

		private bool IsSisBaseLicense(ILicenseInfo licenseInfo)
		{
			if (licenseInfo == null || licenseInfo.LiveData == null)
			{
				return false;
			}

			return LicenseKeyConstants.IsSisBaseRunLicense((int)licenseInfo.LiveData.ProductID, (int)licenseInfo.LiveData.LicenseType);
		}

		/// <summary>
		/// Entries whose ISNr has not been assigned yet are skipped. Returns null when no entry
		/// matches.
		/// </summary>
		private SisMasterRuntimeKey GetMasterRuntimeKeyForISNr(IISNr isNr)
		{
			return SisMastersToUpdate.FirstOrDefault(masterToUpdate => masterToUpdate.ISNr != null && masterToUpdate.ISNr.CompareTo(isNr) == 0);
		}

		/// <summary>
		/// Finds the stored SIS base licence of a server. It blocks for up to 5000 ms until the
		/// storage is available. It returns null on timeout, without storage, without a stored
		/// entry for the server, or without a base licence.
		/// </summary>
		private ILicenseInfo GetISBaseLicenseInfo(IISNr isNr)
		{
			if (!storageAvailable.WaitOne((int)XtraFormSelectKeySubscribersConstants.WaitTillStorageAvailable))
			{
				return null;
			}

			if (Storage == null)
			{
				return null;
			}

			StorageIntercomServer isStorage = Storage.IntercomServers.FirstOrDefault((storageIS) => storageIS.Number.CompareTo(isNr) == 0);
			if (isStorage == null)
			{
				return null;
			}

			StorageLicenseData isLicenseDataISBase = isStorage.LicenseData.FirstOrDefault(license => license != null && IsSisBaseLicense(license.LicenseInfo));
			if (isLicenseDataISBase == null)
			{
				return null;
			}

			return isLicenseDataISBase.LicenseInfo;
		}

		/// <summary>
		/// Joins the master names with ", ". A separator goes before each name, and the first two
		/// characters are removed. ["A", "B"] gives ", A, B" and then "A, B". An empty list gives
		/// an empty string.
		/// </summary>
		private string GetSisMastersString(IList<DataSetKeySubscribers.IntercomServersRow> sisMasters)
		{
			StringBuilder sisMastersStringBuilder = new StringBuilder();
			sisMasters.ForEach(row =>
			{
				sisMastersStringBuilder.Append(@", ");
				sisMastersStringBuilder.Append(row.Name);
			});

			if (sisMastersStringBuilder.Length >= 2)
			{
				sisMastersStringBuilder.Remove(0, 2);
			}

			return sisMastersStringBuilder.ToString();
		}

		/// <summary>
		/// Subscriber rows linked to the first selected tree node. Returns an empty list when
		/// nothing is selected.
		/// </summary>
		private IList<DataSetKeySubscribers.SubscribersRow> GetSubscribers()
		{
			List<DataSetKeySubscribers.SubscribersRow> subscribers = new List<DataSetKeySubscribers.SubscribersRow>();
			if (treeListSisInstances.Selection == null || treeListSisInstances.Selection.Count <= 0)
			{
				return subscribers;
			}

			((DataSetKeySubscribers.IntercomServersRow)((DataRowView)treeListSisInstances.GetDataRecordByNode(treeListSisInstances.Selection[0])).Row).GetIntercomServers2SubscribersRows().ForEach(assignmentRow =>
			{
				subscribers.Add(assignmentRow.SubscribersRow);
			});

			return subscribers;
		}

		/// <summary>
		/// Returns null when nothing is selected. Otherwise it returns GetSisMasterRow of the
		/// selected row, which the link and GetData checks use.
		/// </summary>
		private DataSetKeySubscribers.IntercomServersRow GetSelectedMaster()
		{
			if (treeListSisInstances.Selection == null || treeListSisInstances.Selection.Count <= 0)
			{
				return null;
			}
			DataRowView row = (DataRowView)treeListSisInstances.GetDataRecordByNode(treeListSisInstances.Selection[0]);

			DataSetKeySubscribers.IntercomServersRow intercomServer = (DataSetKeySubscribers.IntercomServersRow)row.Row;
			return intercomServer.GetSisMasterRow();
		}

        /// <summary>
        /// This and the next two getters read the dataset on the UI thread. From a worker thread
        /// they marshal the call and return its result.
        /// </summary>
        private IntercomServerState GetIntercomServerInitialState(IISNr isNr)
        {
            if (this.InvokeRequired)
            {
                return SafeInvokeHelper.Invoke<IntercomServerState>(this, MethodBase.GetCurrentMethod(), new object[] { isNr });
            }

            return dataSetKeySubscribers.IntercomServers.GetInitialState(isNr);
        }

        private IntercomServerTypes GetIntercomServerType(IISNr isNr)
        {
            if (this.InvokeRequired)
            {
                return SafeInvokeHelper.Invoke<IntercomServerTypes>(this, MethodBase.GetCurrentMethod(), new object[] { isNr });
            }

            return dataSetKeySubscribers.IntercomServers.GetIntercomServerType(isNr);
        }

        private IList<IISNr> GetFirstSisIntercomServers(bool onlyOnline)
        {
            if (this.InvokeRequired)
            {
                return SafeInvokeHelper.Invoke<IList<IISNr>>(this, MethodBase.GetCurrentMethod(), new object[] { onlyOnline });
            }

            return dataSetKeySubscribers.IntercomServers.GetFirstSisIntercomServers(onlyOnline);
        }

		/// <summary>
		/// Two checks in turn, each on all masters. First, that the key subscribers are not only
		/// intercom clients; then, that each master has at least MinKeySubscribers of them. The
		/// first check that fails lists the master names in a warning and returns false.
		/// </summary>
		private bool CheckKeySubscriberUpdate()
		{
			IList<DataSetKeySubscribers.IntercomServersRow> intercomServers = dataSetKeySubscribers.IntercomServers.CheckUseOnlyIntercomClientsAsKeySubscribers();
			if (intercomServers.Count > 0)
			{
				string sisMasters = GetSisMastersString(intercomServers);

				XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text(@"KeySubscribers.OnlyIntercomClientsAsKeys", sisMasters),
									MultiLang.Text(@"KeySubscribers.KeySubscriberSelection"),
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			intercomServers = dataSetKeySubscribers.IntercomServers.CheckMinKeySubscribers((int)XtraFormSelectKeySubscribersConstants.MinKeySubscribers);
			if (intercomServers.Count > 0)
			{
				string sisMasters = GetSisMastersString(intercomServers);

				XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text(@"KeySubscribers.MinKeySubscribers", sisMasters),
									MultiLang.Text(@"KeySubscribers.KeySubscriberSelection"),
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			return true;
		}

		private CCTKeySubscribers GetKeySubscribers()
		{
			return dataSetKeySubscribers.Subscribers.GetKeySubscriberData();
		}

		/// <summary>
		/// One entry per distinct ISSerialNr among the chosen subscribers. Serial numbers 5, 5 and
		/// 8 give two entries. Each entry gets its master row's name and two callbacks, so its
		/// state changes appear in the tree list.
		/// </summary>
		private void SetSisMastersToUpdate(CCTKeySubscribers keySubscribers)
		{
			this.SisMastersToUpdate = keySubscribers.Subscribers.Select(subscriber => subscriber.ISSerialNr).Distinct()
								.Select(isSerialNr => new SisMasterRuntimeKey(isSerialNr, dataSetKeySubscribers.IntercomServers.GetSisMaster(isSerialNr).Name, SetSisMasterAndChildsState, SetSisMasterAdditionalStateText)).ToList();
		}

		/// <summary>
		/// The handler is detached while the state is set, so this programmatic change does not
		/// rewrite the rows. 2 of 4 checked gives Indeterminate, 4 of 4 gives Checked, and none, or
		/// an empty list, gives Unchecked.
		/// </summary>
		private void UpdateCheckEditState(IList<DataSetKeySubscribers.SubscribersRow> subscribers)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { subscribers });
				return;
			}

			checkEditKeySubscribers.CheckStateChanged -= checkEditKeySubscribers_CheckStateChanged;
			int subscribersChecked = subscribers.Count(subscriber => subscriber.KeySubscriber);
			if (subscribersChecked > 0)
			{
				checkEditKeySubscribers.CheckState = subscribersChecked == subscribers.Count ? CheckState.Checked : CheckState.Indeterminate;
			}
			else
			{
				checkEditKeySubscribers.CheckState = CheckState.Unchecked;
			}
			checkEditKeySubscribers.CheckStateChanged += checkEditKeySubscribers_CheckStateChanged;
		}

		/// <summary>
		/// Runs on the read thread started by the fetch and on the timer's UI pass. It sets the
		/// online state of SIS clients. Then, for each online master, it reads copy-protection
		/// state (once), master state, and the key subscribers' state when the master is in an
		/// activated setup state. The dataset is changed only through helpers that marshal
		/// themselves.
		/// </summary>
		private void ReadOnlineData()
		{
			if (licenseAdmin == null || sisMsgs == null)
			{
				Logger.Error(@"Method ""ReadOnlineData"": Working object is null!");
				return;
			}

			try
			{
				IOnlineIntercomServers onlineIntercomServers = licenseAdmin.GetOnlineIntercomServers();
				if (onlineIntercomServers == null)
				{
					Logger.Error(@"Method ""ReadOnlineData"": 'IOnlineIntercomServers' object is null!");
                    return;
                }

                onlineIntercomServers.ForEach(onlineIS =>
                {
                    // Only rows of type SIS_CLIENT get their Online or Offline state from this
                    // list.
                    if (onlineIS != null && onlineIS.IsOnline && GetIntercomServerType(onlineIS.ISNr) == IntercomServerTypes.SIS_CLIENT)
                    {
                        SetIntercomServerState(onlineIS);
                    }
                });

                IList<IISNr> isNrSis = GetFirstSisIntercomServers(true);
                if (isNrSis == null)
                {
                    Logger.Error(@"Method ""ReadOnlineData"": SIS online intercom server list is null!");
                    return;
                }

                isNrSis.ForEach(sisOnlineIS =>
                {
                    if (sisOnlineIS != null)
                    {
                        if (!IsCopyProtectionStateInfoAlreadyReceived)
                        {
                            ISisCopyProtectionStateInfos isisCopyProtectionStateInfos = sisMsgs.GetCopyProtectionStateInfos(sisOnlineIS);
                            SetSisCopyProtectionStates(isisCopyProtectionStateInfos);
                            IsCopyProtectionStateInfoAlreadyReceived = true;
                        }

                        ISisMasterState sisMasterState = sisMsgs.GetSisMasterState(sisOnlineIS);
                        SetSisMasterState(sisMasterState);

                        if (sisMasterState != null && IsActivatedState(sisMasterState.SetupState))
                        {
                            ISisKeySubscribersState keySubState = sisMsgs.GetSisKeySubscribersState(sisOnlineIS);
                            SetSisKeySubscribersState(keySubState);
                        }
                    }
                });
            }
            catch (Exception exc)
            {
                Logger.Error(@"Exception executing methode ""ReadOnlineData""!", exc);
            }
        }
		

		/// <summary>
		/// Ends an activation. It saves the licence data into the CCT file, records the result for
		/// the Close button and shows a success or failure message. The dialog stays open until the
		/// user closes it.
		/// </summary>
		private void DoClose(bool successful)
		{
			UpdateStorageData();

			activationSuccessful = successful;
			
				linkLicenseInfo.Enabled = true;

			if (successful)
			{
				Logger.Debug(MultiLang.Text(@"KeySubscribers.Updated"));
				XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text(@"KeySubscribers.Updated"),
									MultiLang.Text(@"KeySubscribers.KeySubscriberSelection"),
									MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				Logger.Debug(MultiLang.Text(@"KeySubscribers.UpdateFailed"));
				XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text(@"KeySubscribers.UpdateFailed"),
									MultiLang.Text(@"KeySubscribers.KeySubscriberSelection"),
									MessageBoxButtons.OK, MessageBoxIcon.Error); ;
			}

			EnableClosingOfDialog(true);
		}

		/// <summary>
		/// Writes the synchronised licence data back into the CCT storage, and then into FileName.
		/// For each stored server with a master task, its runtime keys are dropped and the task's
		/// licence info is rebuilt from the sync tasks. Nothing is saved when no master list
		/// exists.
		/// </summary>
		private void UpdateStorageData()
		{
			if (Storage != null)
			{
				if (SisMastersToUpdate != null)
				{
					foreach (StorageIntercomServer isStorage in Storage.IntercomServers)
					{
						ILicenseInfos infos = new LicenseInfos();
						SisMastersToUpdate.Where(sisMaster => sisMaster.Task != null && sisMaster.ISNr.CompareTo(isStorage.Number) == 0).ToList()
								.ForEach(sisMasterTask =>
						{
							isStorage.LicenseData.ForEach(licenseData =>
							{
								if (licenseData.LicenseInfo.RuntimeKey != null)
								{
									licenseData.LicenseInfo.RuntimeKey = null;
								}
							});

							// All tasks queued for this server and the licence index of the
							// master's task.
							ILicAdminSyncTasks licenseTask = SyncTasks.GetTasksForISLic(sisMasterTask.ISNr, sisMasterTask.Task.LicenseInfo.LiveData.LicenseIndex);
							if (licenseTask != null)
							{
								ILicenseInfo info = sisMasterTask.Task.LicenseInfo;
								infos.Add(info);

								// Old CRYPT and SYNCCOMMAND entries are removed first, so the
								// rebuilt entries below replace them and are not added twice.
								info.RemoveDataOfType(LicenseEntryTypes.CRYPT);
								info.RemoveDataOfType(LicenseEntryTypes.SYNCCOMMAND);
								licenseTask.ForEach(infoTask =>
								{
									// The UPDATE_LIC task whose serial equals the master's runtime
									// key becomes a new runtime key entry. The return only skips
									// the command entry for that task.
									if (infoTask.SyncCommand == SyncCommandTypes.UPDATE_LIC && infoTask.ISNr.CompareTo(sisMasterTask.ISNr) == 0
									&& infoTask.ISSerialNr == (int)sisMasterTask.RuntimeKey.Key)
									{
										ILicRuntimeKey runtimeKey = new LicRuntimeKey();
										runtimeKey.Key = (UInt32)infoTask.ISSerialNr;
										info.LicenseData.Add(runtimeKey);
										info.RuntimeKey = runtimeKey;
										return;
									}

									// Every other task is stored as a sync command entry. Its
									// addresses are cloned, so the stored entry does not share
									// them with the task.
									ILicSyncCommand licTask = new LicSyncCommand();
									licTask.CommandType = infoTask.SyncCommand;

									if (infoTask.FromAddress != null)
									{
										licTask.FromAddress = (IAddress)infoTask.FromAddress.Clone();
									}
									if (infoTask.ToAddress != null)
									{
										licTask.ToAddress = (IAddress)infoTask.ToAddress.Clone();
									}

									licTask.AddOnAction = infoTask.AddOnAction;

									info.LicenseData.Add(licTask);
								});
							}
						});

						if (infos.Count > 0)
						{
							isStorage.LicenseData.ImportLicenseInfos(infos);
						}
					}

					CCTFile cctFile = new CCTFile(licenseAdmin.SettingsCCT.CCTVersion);
					cctFile.Storage = Storage;
					cctFile.Save(FileName, true);
				}
			}
		}

		/// <summary>
		/// Turns editing of the subscriber grid and the header check box on or off. Read-only rows
		/// are drawn light gray.
		/// </summary>
		private void AllowEditSubscribers(bool allowEdit)
		{
			checkEditKeySubscribers.Enabled = allowEdit;
			gridViewSubscribers.OptionsBehavior.Editable = allowEdit;
			gridViewSubscribers.Appearance.Row.BackColor = allowEdit ? System.Drawing.Color.Empty : System.Drawing.Color.LightGray;
		}

		/// <summary>
		/// Attaches the licence and restart handlers. It must stay in step with UnregisterOnEvents,
		/// which FormClosing and RegisterEvents(false) call; a handler attached only here would
		/// outlive the form.
		/// </summary>
		private void RegisterOnEvents()
		{
			licenseAdminMsgs.OnCommunicationError += OnCommunicationError;
			licenseAdminMsgs.OnFinished += licenseAdminMsgs_OnFinished;
			licenseAdminMsgs.OnLicenseAdminSpecError += licenseAdminMsgs_OnLicenseAdminSpecError;
			licenseAdminMsgs.OnLicenseISMarkForRestart += licenseAdminMsgs_OnLicenseISMarkForRestart;
			licenseAdminMsgs.OnLicenseSyncTaskError += licenseAdminMsgs_OnLicenseSyncTaskError;
			licenseAdminMsgs.OnLicenseSyncTaskFinished += licenseAdminMsgs_OnLicenseSyncTaskFinished;
		    licenseAdminMsgs.OnLicenseSyncTaskActivationCode += licenseAdminMsgs_OnLicenseSyncTaskActivationCode;

			restartMsgs.OnCommunicationError += OnCommunicationError;
			restartMsgs.OnFinished += restartMsgs_OnFinished;
			restartMsgs.OnISFail += restartMsgs_OnISFail;
			restartMsgs.OnISFinished += restartMsgs_OnISFinished;
		}

		private void UnregisterOnEvents()
		{
			licenseAdminMsgs.OnCommunicationError -= OnCommunicationError;
			licenseAdminMsgs.OnFinished -= licenseAdminMsgs_OnFinished;
			licenseAdminMsgs.OnLicenseAdminSpecError -= licenseAdminMsgs_OnLicenseAdminSpecError;
			licenseAdminMsgs.OnLicenseISMarkForRestart -= licenseAdminMsgs_OnLicenseISMarkForRestart;
			licenseAdminMsgs.OnLicenseSyncTaskError -= licenseAdminMsgs_OnLicenseSyncTaskError;
			licenseAdminMsgs.OnLicenseSyncTaskFinished -= licenseAdminMsgs_OnLicenseSyncTaskFinished;
		    licenseAdminMsgs.OnLicenseSyncTaskActivationCode -= licenseAdminMsgs_OnLicenseSyncTaskActivationCode;

			restartMsgs.OnCommunicationError -= OnCommunicationError;
			restartMsgs.OnFinished -= restartMsgs_OnFinished;
			restartMsgs.OnISFail -= restartMsgs_OnISFail;
			restartMsgs.OnISFinished -= restartMsgs_OnISFinished;
		}

		#region thread safety
		/// <summary>
		/// True when the server's stored licence data contains a licence with a runtime key. It
		/// waits up to 5000 ms for the storage and returns false on timeout or without storage.
		/// </summary>
		private bool HasStorageRuntimeKey(IISNr isNr)
		{
			if (!storageAvailable.WaitOne((int)XtraFormSelectKeySubscribersConstants.WaitTillStorageAvailable))
			{
				return false;
			}

			if (Storage == null)
			{
				return false;
			}

			var isLicense = Storage.IntercomServers.GetIntercomServer(isNr).LicenseData.ExportLicenseInfos()
								 .FirstOrDefault(licenseInfo => licenseInfo.RuntimeKey != null);
			if (isLicense == null)
			{
				return false;
			}

			return true;
		}

        /// <summary>
        /// Copies the confirmed subscribers into both tables on the UI thread, because the tables
        /// are bound to the tree list and the grid.
        /// </summary>
        private void SetKeySubscriber()
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[0]);
                return;
            }

            dataSetKeySubscribers.IntercomServers.Fill(possibleKeySubscribers);
            dataSetKeySubscribers.Subscribers.Fill(possibleKeySubscribers);
        }

        private void SetCheckEditKeySubscribersEnableState(bool enable)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { enable });
                return;
            }

            checkEditKeySubscribers.Enabled = enable;
        }

        private void RegisterIsPossibleKeySubscriberEvent(bool register)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { register });
                return;
            }

            if (sisMsgs != null)
            {
                if (register)
                {
                    sisMsgs.OnIsPossibleKeySubscriber += sisMsgs_OnIsPossibleKeySubscriber;
                }
                else
                {
                    sisMsgs.OnIsPossibleKeySubscriber -= sisMsgs_OnIsPossibleKeySubscriber;
                }
            }
            else
            {
                Logger.Error(@"Error in 'ThreadFetchKeySubscriber' -> Object 'SisMsg' is null!");
            }

        }

        private void RegisterSubscribersRowChangedEvent(bool register)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { register });
                return;
            }

            if (dataSetKeySubscribers != null && dataSetKeySubscribers.Subscribers != null)
            {
                if (register)
                {
                    dataSetKeySubscribers.Subscribers.SubscribersRowChanged += Subscribers_SubscribersRowChanged;
                }
                else
                {
                    dataSetKeySubscribers.Subscribers.SubscribersRowChanged -= Subscribers_SubscribersRowChanged;
                }
            }
            else
            {
                Logger.Error(@"Error in 'RegisterIsPossibleKeySubscriberEvent' -> Object 'dataSetKeySubscribers' or 'dataSetKeySubscribers.Subscribers' is null!");
            }
        }

        /// <summary>
        /// Unlike the other helpers, it has no return after marshalling; the else branch keeps the
        /// work to the UI thread call.
        /// </summary>
        private void RegisterEvents(bool register)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { register });
            }
            else
            {
                if (register)
                {
                    RegisterOnEvents();
                }
                else
                {
                    UnregisterOnEvents();
                }
            }
        }

		
		/// <summary>
		/// Expands the tree list after the fill, so servers below their master are visible.
		/// </summary>
		private void ExpandTreeListSisInstances()
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[0]);
				return;
			}

			treeListSisInstances.ExpandAll();
		}
		
		private void SetLinkLicenseInfoEnableState(bool enable)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { enable });
				return;
			}
			linkLicenseInfo.Enabled = enable;
		}
		
		/// <summary>
		/// Also turns closing and the test button on or off through ProxyCheckEnableButtons.
		/// </summary>
		private void SetBtnGetDataEnableState(bool enable)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { enable });
				return;
			}

			bttnGetData.Enabled = enable;
			ProxyCheckEnableButtons(enable);
		}

		private void SetIntercomServerState(IISNr isNr, IntercomServerState state)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, state });
				return;
			}

			dataSetKeySubscribers.IntercomServers.SetState(isNr, state);
		}

		private void SetIntercomServerState(IOnlineIntercomServer onlineIS)
		{
			// Maps the online flag to Online or Offline before the marshalled setter runs.
			SetIntercomServerState(onlineIS.ISNr, (IntercomServerState)(onlineIS.IsOnline ? (int)IntercomServerState.Online : (int)IntercomServerState.Offline));
		}

		private void SetIntercomServerInfo(IISNr isNr, IVersionInfo versInfo, IComment comment)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, versInfo, comment });
				return;
			}

			dataSetKeySubscribers.IntercomServers.SetInfo(isNr, versInfo, comment);
		}

		private void SetSisCopyProtectionStates(ISisCopyProtectionStateInfos copyProtectionStates)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { copyProtectionStates });
				return;
			}

			dataSetKeySubscribers.IntercomServers.SetSisCopyProtectionStates(copyProtectionStates);
		}
		
		/// <summary>
		/// HasStorageRuntimeKey runs here on the UI thread and can block for up to 5000 ms while
		/// the storage is still loading.
		/// </summary>
		private void SetSisMasterState(ISisMasterState sisMasterState)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { sisMasterState });
				return;
			}

			if (sisMasterState != null)
			{
				dataSetKeySubscribers.IntercomServers.SetSisMasterState(sisMasterState, HasStorageRuntimeKey(sisMasterState.ISNr));
			}
		}

		private void SetSisKeySubscribersState(ISisKeySubscribersState sisKeySubscribersState)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { sisKeySubscribersState });
				return;
			}

			dataSetKeySubscribers.IntercomServers.SetSisKeySubscribersState(sisKeySubscribersState);
		}

		/// <summary>
		/// Callback given to each SisMasterRuntimeKey. The state goes to the master row and to each
		/// of its child rows.
		/// </summary>
		private void SetSisMasterAndChildsState(IISNr isNr, IntercomServerState state)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, state });
				return;
			}

			DataSetKeySubscribers.IntercomServersRow master = dataSetKeySubscribers.IntercomServers.GetSisMaster(isNr);
			if (master != null)
			{
				master.SetState(state);
				master.GetIntercomServersRows().ForEach(intercomServer =>
				{
					intercomServer.SetState(state);
				});
			}
		}

		/// <summary>
		/// Callback for additional state text. Rows of unknown masters are ignored.
		/// </summary>
		private void SetSisMasterAdditionalStateText(IISNr isNr, string text)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, text });
				return;
			}

			DataSetKeySubscribers.IntercomServersRow sisMaster = dataSetKeySubscribers.IntercomServers.GetSisMaster(isNr);
			if (sisMaster != null)
			{
				sisMaster.SetAdditionalStateText(text);
			}
		}

		private void MarqueeProgressText(string text)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { text });
				return;
			}

			marqueeProgress.Text = text;
		}

		private void RuntimeKeyText(string text)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { text });
				return;
			}

			txtRuntimeKey.Text = text;
		}

		/// <summary>
		/// true stops the marquee animation and false starts it.
		/// </summary>
		private void MarqueeProgressStop(bool stop)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { stop });
				return;
			}

			marqueeProgress.Properties.Stopped = stop;
		}
		#endregion

		#endregion

		private void bttnClose_Click(object sender, EventArgs e)
		{
			// Close with DialogResult
			DialogResult = activationSuccessful ? DialogResult.OK : DialogResult.Cancel;
			// Close() follows the assignment, so the caller sees OK only after a successful
			// DoClose.
			Close();
		}

		#region Check License Server connection

		/// <summary>
		/// Starts the licence server test. It disables the buttons, clears the result image and
		/// text, shows a non-modal waiting dialog and runs the check on a background thread. The
		/// result comes back through ProxyConnectionCheckedWithoutFallback.
		/// </summary>
		private void btnTestLicenseServerConnectivity_Click(object sender, EventArgs e)
		{
			this.btnTestLicenseServerConnectivity.Enabled = false;
			ProxyCheckEnableButtons(false);

			this.btnTestLicenseServerConnectivity.ImageIndex = ((int)LicenseAdminTest.NoTest);
			this.labelTestLicenseServerConnection.Text = "";
			waitingDialog = new WaitingDialog(Utils.UI.Forms.WaitingMode.Indeterminate);
			waitingDialog.FormBorderStyle = FormBorderStyle.FixedSingle;
			waitingDialog.Show();

			this.threadLicenseServerConnectionTest = new System.Threading.Thread(LicenseServerConnectionTest);
			this.threadLicenseServerConnectionTest.IsBackground = true;
			this.threadLicenseServerConnectionTest.Start();
		}

		void LicenseServerConnectionTest()
		{
			if (this.licenseAdmin != null && this.licenseAdmin.ProxyCCT != null)
			{
				// The check calls its callback with the result. The callback marshals itself to
				// the UI thread.
				this.licenseAdmin.ProxyCCT.ProxyCheckConnectivityWithoutWaitingDialog(ProxyConnectionCheckedWithoutFallback);
			}
		}

		void LicenseServerConnectionFallBackTest()
		{			
			if (this.licenseAdmin != null && this.licenseAdmin.ProxyCCT != null)
			{
				this.licenseAdmin.ProxyCCT.ProxyCheckConnectivityFallBackMode(ProxyConnectionFallbackModeChecked);
			}
		}

		
		/// <summary>
		/// Determines whether [the Intercom Server proxy connection] were successful or not
		/// </summary>
		/// <param name="succeeded"></param>
		private void ProxyConnectionCheckedWithoutFallback(bool succeeded)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { succeeded });
				return;
			}

			if (!succeeded)
			{
				this.threadLicenseServerConnectionFallBackTest = new System.Threading.Thread(LicenseServerConnectionFallBackTest);
				this.threadLicenseServerConnectionFallBackTest.IsBackground = true;
				this.threadLicenseServerConnectionFallBackTest.Start();
			}
			else
			{
				if (this.licenseAdmin != null && this.licenseAdmin.ProxyCCT != null && this.licenseAdmin.ProxyCCT.ProxyIsEnabled())
				{
					this.labelTestLicenseServerConnection.Text = MultiLang.Text(@"LicenseAdminConnectionTest.ProxyOK");
				}
				else
				{
					this.labelTestLicenseServerConnection.Text = MultiLang.Text(@"LicenseAdminConnectionTest.Successful");
				}
				this.btnTestLicenseServerConnectivity.ImageIndex = ((int)LicenseAdminTest.Successful);
				ProxyCheckEnableButtons(true);
				if (this.waitingDialog != null)
				{
					this.waitingDialog.Close();
					this.waitingDialog = null;
				}
			}
		}
		
		/// <summary>
		/// Determines whether [the Intercom Server proxy connection] were successful or not
		/// </summary>
		/// <param name="succeeded"></param>
		private void ProxyConnectionFallbackModeChecked(bool succeeded)
		{
			if (this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { succeeded });
				return;
			}

			// A failed fallback only sets the failed image; the text stays as cleared when the
			// test started. In both cases the buttons come back and the waiting dialog closes.
			if (succeeded)
			{
				this.labelTestLicenseServerConnection.Text = MultiLang.Text(@"LicenseAdminConnectionTest.ProxyNOKFallbackOK");
				this.btnTestLicenseServerConnectivity.ImageIndex = ((int)LicenseAdminTest.Successful);
			}
			else
			{
				this.btnTestLicenseServerConnectivity.ImageIndex = ((int)LicenseAdminTest.Failed);
			}
			ProxyCheckEnableButtons(true);
			if (this.waitingDialog != null)
			{
				this.waitingDialog.Close();
				this.waitingDialog = null;
			}
		}

		/// <summary>
		/// Enable or disable Buttons in XtraFormSelectKeySubscribers
		/// </summary>
		/// <param name="enable">"true" = enable, "false" = disable</param>
		internal void ProxyCheckEnableButtons(bool enable)
		{
			// Closing the dialog is turned on or off together with the test button.
			EnableClosingOfDialog(enable);
			this.btnTestLicenseServerConnectivity.Enabled = enable;
		}
		#endregion
	}
}
