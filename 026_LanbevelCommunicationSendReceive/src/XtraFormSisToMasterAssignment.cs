/*
 * Lets the user move online SIS instances between a grid of free instances and a tree of masters
 * with their assigned instances, then sends the result to the SIS. Load fills the free, assigned
 * and to-delete tables of DataSetSisAssignment from sisAssignment's online instances, with
 * intercom server data from an optional CCT file. Rows move into the tree by drag, double-click or
 * the Add button, each time through MoveFreeToAssignedInstances. Rows leave the tree for the
 * delete table through the popup menu. Execute passes both tables to UpdateInstances, and the
 * add-in events then update row states, save the file and may start a restart of the connected
 * instance. Callbacks from other threads are sent back to the UI thread through SafeInvokeHelper
 * before they touch any control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.MessageLayer;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils;
using log4net;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
	public partial class XtraFormSisToMasterAssignment : XtraForm
	{
		private const int MaxAllowedInstancesForVirtuoSisS3 = 1;

		private static readonly ILog Logger = LogManager.GetLogger("Communication");

		/// <summary>
		/// Supplies the online instances, the CCT settings, the message layer, the connection and
		/// the add-in and restart message objects used throughout the form.
		/// </summary>
		private SisAssignment sisAssignment;

		/// <summary>
		/// Receives the number of each instance that SisAddInMsgs_SisFinished reports as Removed;
		/// SisDeletedInstances hands out this same list object.
		/// </summary>
		private IList<int> deletedSis = new List<int>();

		/// <summary>
		/// Set by a left-button press on a grid data row and cleared once a drag starts; while it
		/// is null, MouseMove starts no drag.
		/// </summary>
		private DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo gridDownHitInfo;
		/// <summary>
		/// Set by a plain left-button press on a tree node and cleared after the tree drag starts.
		/// </summary>
		private DevExpress.XtraTreeList.TreeListHitInfo treeDownHitInfo; 
		
		/// <summary>
		/// Serialises GetSisMasterISNr, which is handed to UpdateInstances as a callback and so may
		/// be called outside the click handler.
		/// </summary>
		private readonly object lockGetSisMasterISNr = new object();

		/// <summary>
		/// Reset on each Execute and set when an Added action is reported; SisAddInMsgs_OnFinished
		/// uses it to choose between showing a message and restarting the connected instance.
		/// </summary>
		private bool sisInstancesAdded;
		/// <summary>
		/// Taken from sisAssignment; its handlers are attached only while a restart run is in
		/// progress.
		/// </summary>
		private Lanbevel.Communication.CommunicationCCT.IISRestartMsgs isRestartMsgs;
		/// <summary>
		/// List handed to isRestartMsgs.Execute; each Execute refills it with the message layer's
		/// connected IS number.
		/// </summary>
		private IList<IISNr> connectedISs;
		/// <summary>
		/// allowRemove decides whether dragging from the tree can start; all captions are then
		/// replaced with MultiLang texts.
		/// </summary>
		public XtraFormSisToMasterAssignment(SisAssignment sisAssignment, bool allowRemove)
		{
			InitializeComponent();
			this.sisAssignment = sisAssignment;
			AllowRemove = allowRemove;
			if (sisAssignment != null)
				isRestartMsgs = sisAssignment.IsRestartMsgs;
			// The field has no initializer, so the constructor always creates the list here.
			if (connectedISs == null)
			{
				connectedISs = new List<IISNr>();
			}

			//Language Pack
			Text = MultiLang.Text("XtraFormSisToMasterAssignment.Text");
			barStaticItemRemoveInstance.Caption = MultiLang.Text("XtraFormSisToMasterAssignment.barStaticItemRemoveInstance.Caption");
			bttnCancel.Text = MultiLang.Text("XtraFormSisToMasterAssignment.bttnCancel.Text");
			bttnExecute.Text = MultiLang.Text("XtraFormSisToMasterAssignment.bttnExecute.Text");
			colImage.Caption = MultiLang.Text("XtraFormSisToMasterAssignment.colImage.Caption");
			colISName.Caption = MultiLang.Text("XtraFormSisToMasterAssignment.colISName.Caption");
			colISNr.Caption = MultiLang.Text("XtraFormSisToMasterAssignment.colISNr.Caption");
			lblSisInstances.Text = MultiLang.Text("XtraFormSisToMasterAssignment.lblSisInstances.Text");
            lblSisMasters.Text = MultiLang.Text("XtraFormSisToMasterAssignment.lblSisMasters.Text");
			marqueeProgress.EditValue = MultiLang.Text("XtraFormSisToMasterAssignment.marqueeProgress.EditValue");
			treeListColumnSisMasters.Caption = MultiLang.Text("XtraFormSisToMasterAssignment.treeListColumnSisMasters.Caption");
		}

		#region Properties

		/// <summary>
		/// When set, Load reads the CCT storage from this path, and a successful add-in run saves
		/// the storage back to it.
		/// </summary>
		public string FileName { get; set; }
		/// <summary>
		/// Reset to false in Load and set to true once an instance is reported as added or removed,
		/// or a successful run has updated storage.
		/// </summary>
		public bool FileMustBeLoaded { get; set; }

		public IList<int> SisDeletedInstances
		{
			get
			{
				return deletedSis;
			}
		}
		
		/// <summary>
		/// Checked in treeListSisMasters_MouseMove; when false, no drag starts from the tree.
		/// </summary>
		private bool AllowRemove { get; set; }
		/// <summary>
		/// Stays null unless FileName loads; IsInstanceAssignmentAllowed and
		/// MoveFreeToAssignedInstances both return false without it, so nothing can be assigned
		/// without a loaded file.
		/// </summary>
		private CCTStorage Storage { get; set; }
		
		#endregion
		
		#region Marquee progress bar

		/// <summary>
		/// On a worker thread the call is re-sent to the UI thread with the same argument and this
		/// call returns; only the UI thread sets the text.
		/// </summary>
		private void MarqueeProgressText(string text)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), text);
				return;
			}

			marqueeProgress.Text = text;
		}

		/// <summary>
		/// true halts the marquee animation and false starts it; calls from a worker thread are
		/// sent to the UI thread like MarqueeProgressText.
		/// </summary>
		private void MarqueeProgressStop(bool stop)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), stop);
				return;
			}

			marqueeProgress.Properties.Stopped = stop;
		}

		#endregion 

				#region Form functions

		/// <summary>
		/// Selects the first tree node and grid row, loads the optional CCT file, fills the tables
		/// and attaches the add-in handlers; with no online instances it reports a lost connection
		/// and closes.
		/// </summary>
		private void XtraFormSisToMasterAssignment_Load(object sender, EventArgs e)
		{
			DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;
			DevExpress.Skins.SkinManager.EnableFormSkins();
			DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.LanbevelBlack).Assembly);
			if (treeListSisMasters.Nodes.Count > 0)
			{
				treeListSisMasters.Nodes[0].Selected = true;
			}
			if (gridViewSisInstances.RowCount > 0)
			{
				gridViewSisInstances.SelectRow(0);
			}
			FileMustBeLoaded = false;
			if (!string.IsNullOrEmpty(FileName))
			{
				var cctFile = new CCTFile(sisAssignment.SettingsCCT.CCTVersion);
				
				// A failed load ends Load with an exception before any table is filled.
				if (!cctFile.Load(FileName))
				{
					throw new Exception();
				}
				Storage = cctFile.Storage;
			}

			// A null result is treated as a lost connection to the SIS.
			var onlineSisInstances = sisAssignment.GetOnlineSisInstances();
			if (onlineSisInstances != null)
			{
				var storageIntercomServers = Storage != null ? Storage.IntercomServers : null;
				// Both tables are built from the same online list; storageIntercomServers is null
				// when no file was loaded.
				dataSetSisAssignment.FreeInstances.Fill(onlineSisInstances, storageIntercomServers);
				dataSetSisAssignment.AssignedInstances.Fill(onlineSisInstances, storageIntercomServers);
				// Emptied so that closing the form right away does not ask about pending
				// deletions.
				dataSetSisAssignment.InstancesToDelete.Clear();
				treeListSisMasters.AllowDrop = onlineSisInstances != null;
				gridControlSisInstances.AllowDrop = onlineSisInstances != null;
				bttnAddAssignment.Enabled = onlineSisInstances != null;

				

				// Handlers are attached only on this branch; FormClosing detaches them again.
				RegisterOnEvents();
			}
			else
			{
				Logger.Info("XtraFormSisToMasterAssignment.XtraFormSisToMasterAssignment_Load: Connection to SIS instance lost!");

				XtraMessageBox.Show(
					lookAndFeel.LookAndFeel, 
					MultiLang.Text("SisToMasterAssignment.ConnectionLost"),
					MultiLang.Text("SisToMasterAssignment.MessageBoxCaption"),
					MessageBoxButtons.OK, 
					MessageBoxIcon.Asterisk);

				Close();
			}

			// Runs on both branches: the form starts idle with Execute and Add disabled. Tag must
			// be a bool before the first click, because bttnExecuteClick unboxes it.
			bttnExecute.Enabled = false;
			MarqueeProgressStop(true);
			bttnAddAssignment.Enabled = false;
			bttnExecute.Tag = false;
		}

		/// <summary>
		/// Called from SisAddInMsgs_OnFinished just before the restart is executed;
		/// isRestartMsgs_OnFinished detaches the handlers again.
		/// </summary>
		protected virtual void RegisterOnRestartEvents()
		{
			isRestartMsgs.OnISFinished += isRestartMsgs_OnISFinished;
			isRestartMsgs.OnRestartError += isRestartMsgs_OnRestartError;
			isRestartMsgs.OnFinished += isRestartMsgs_OnFinished;
			isRestartMsgs.OnCommunicationError += isRestartMsgs_OnCommunicationError;
		}

		protected virtual void UnregisterOnRestartEvents()
		{
			isRestartMsgs.OnISFinished -= isRestartMsgs_OnISFinished;
			isRestartMsgs.OnRestartError -= isRestartMsgs_OnRestartError;
			isRestartMsgs.OnFinished -= isRestartMsgs_OnFinished;
			isRestartMsgs.OnCommunicationError -= isRestartMsgs_OnCommunicationError;
		}

		/// <summary>
		/// Resets the marquee and Execute button to the idle state and empties the free and
		/// to-delete tables; the other parameters are only passed on when the call is re-sent to
		/// the UI thread.
		/// </summary>
		void isRestartMsgs_OnISFinished(IISNr isNr, byte percentFinished, bool restartNeeded, bool progressValue, ushort safeMode, bool restartNeededValidatedByManagedRestart, ManagedRestartConfigState configState, bool isManualRestart, byte connectedISType)
		{
			try
			{
				if (InvokeRequired)
				{
					SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), isNr, percentFinished, restartNeeded, progressValue, safeMode, restartNeededValidatedByManagedRestart, configState, isManualRestart, connectedISType);
					return;
				}
				MarqueeProgressText(MultiLang.Text("XtraFormPasswordNew.MarqueeProgressFinished.Text"));
				MarqueeProgressStop(true);
				bttnExecute.Text = MultiLang.Text("XtraFormPasswordNew.bttnExecute.Execute.Text");
				bttnExecute.Tag = false;
				bttnExecute.Enabled = false;
				dataSetSisAssignment.FreeInstances.Clear();
				dataSetSisAssignment.InstancesToDelete.Clear();
			}
			catch (Exception ex)
			{
				Logger.Error("Exception in methode \"isRestartMsgs_OnISFinished\"!", ex);
			}
		}

		/// <summary>
		/// Puts the form back to idle and shows the restart error; the restart handlers remain
		/// attached.
		/// </summary>
		void isRestartMsgs_OnRestartError(IISNr isNr, ISRestartError error)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), isNr, error);
				return;
			}

			MarqueeProgressText(MultiLang.Text("XtraFormPasswordNew.MarqueeProgressFinished.Text"));
			MarqueeProgressStop(true);
			bttnExecute.Text = MultiLang.Text("XtraFormPasswordNew.bttnExecute.Execute.Text");
			bttnExecute.Tag = false;
			bttnExecute.Enabled = false;
			
			Logger.Info("XtraFormSisToMasterAssignment.isRestartMsgs_OnRestartError -> The following error occurs while restarting the connected SIS instance: " + error);

			XtraMessageBox.Show(
				lookAndFeel.LookAndFeel, 
				MultiLang.Text("SisToMasterAssignment.ErrorOnRestartingConnectedSISInstance", error),
				MultiLang.Text("SisToMasterAssignment.MessageBoxCaption"),
				MessageBoxButtons.OK, 
				MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Detaches the restart handlers first, so the next run attaches them once again without
		/// doubling them, then puts the form back to idle.
		/// </summary>
		void isRestartMsgs_OnFinished(bool successful)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), successful);
				return;
			}
			
			UnregisterOnRestartEvents();

			MarqueeProgressText(MultiLang.Text("XtraFormPasswordNew.MarqueeProgressFinished.Text"));
			MarqueeProgressStop(true);
			bttnExecute.Text = MultiLang.Text("XtraFormPasswordNew.bttnExecute.Execute.Text");
			bttnExecute.Tag = false;
			bttnExecute.Enabled = false;
		}

		/// <summary>
		/// Re-sent to the UI thread with the typed Invoke so the reconnect result can be returned
		/// to the restart logic.
		/// </summary>
		private CommunicationErrorResponse isRestartMsgs_OnCommunicationError(IISNr isNr)
		{
			if (InvokeRequired)
			{
				return SafeInvokeHelper.Invoke<CommunicationErrorResponse>(this, MethodBase.GetCurrentMethod(), isNr);
			}
			return (CommunicationErrorResponse)sisAssignment.Connect.Reconnect(isNr);
		}

		/// <summary>
		/// With deletions still queued, answering No keeps the form open; otherwise the hint is
		/// hidden and the add-in handlers are detached.
		/// </summary>
		private void XtraFormSisToMasterAssignment_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (dataSetSisAssignment.InstancesToDelete.Count > 0)
			{
				if (XtraMessageBox.Show(
					lookAndFeel.LookAndFeel, 
					MultiLang.Text("SisToMasterAssignment.DeletingSISInstancesNotExecutedOnSIS"),
					MultiLang.Text("SisToMasterAssignment.MessageBoxCaption"),
					MessageBoxButtons.YesNo, 
					MessageBoxIcon.Exclamation) == DialogResult.No)
				{
					e.Cancel = true;
					return;
				}
			}
			toolTipController.HideHint();
			UnregisterOnEvents(); 
		}
		
		/// <summary>
		/// Tag true means a run is in progress, and a click then only returns the marquee and
		/// button to the canceled idle state. Tag false starts a run when either table has changes:
		/// it switches the button to Cancel, collects the data and calls UpdateInstances.
		/// </summary>
		private void bttnExecuteClick(object sender, EventArgs e)
		{
			try
			{
				if ((bool)bttnExecute.Tag)
				{
					MarqueeProgressStop(true);
					MarqueeProgressText(MultiLang.Text("XtraFormPasswordNew.MarqueeProgressCanceled.Text"));
					bttnExecute.Text = MultiLang.Text("XtraFormPasswordNew.bttnExecute.Execute.Text");
					bttnExecute.Tag = false;
				}
				else
				{
					// With no pending changes in either table the click does nothing.
					if (dataSetSisAssignment.AssignedInstances.HasChanges || dataSetSisAssignment.InstancesToDelete.HasChanges)
					{
						bttnExecute.Text = MultiLang.Text("XtraFormPasswordNew.bttnExecute.Cancel.Text");
						bttnExecute.Tag = true;

                        MarqueeProgressText(MultiLang.Text("XtraFormPasswordNew.MarqueeProgressRunning.Text"));
						MarqueeProgressStop(false);

						//in the case of using a new created SIS instance, the connected SIS instance must be restarted first!

						if (sisAssignment.MessageLayer != null)
						{
							// Only the instance of the current session goes into the list that is
							// restarted later.
							connectedISs.Clear();
							connectedISs.Add(sisAssignment.MessageLayer.ConnectedISNumber);
						}

						sisInstancesAdded = false;

						var instancesToRemove = dataSetSisAssignment.InstancesToDelete.GetDataToSend();

						var assignedInstancesData = dataSetSisAssignment.AssignedInstances.GetDataToSend();

						byte connectedIsNr = 0; //0 = unknown 

						// connectedIsNr stays 0 unless the instances to remove include the master
						// of the first one. If they do, the first assigned row that is not being
						// removed and does not have serial "00000000" becomes the connected
						// instance. Example: rows with ISNr 1, 2 (serial "00000000") and 3;
						// removing master 1 gives connectedIsNr 3.
						if (instancesToRemove.Count > 0)
						{
							bool removedInstanceIsMaster = false;
							IISNr masterNumber = GetSisMasterISNr(instancesToRemove[0].ISNr, SisInstanceAction.ToRemove);

							if (instancesToRemove.Any(sisAssignmentData => sisAssignmentData.ISNr.Number.Equals(masterNumber.Number)))
							{
								removedInstanceIsMaster = true;
							}

							if (removedInstanceIsMaster)
							{
								var activeInstance = from instance in dataSetSisAssignment.AssignedInstances
																	 where instance.SerialNr.Equals("00000000") == false
								                     let useThisInstance = instancesToRemove.All(sisAssignmentData => !sisAssignmentData.ISNr.Number.Equals(instance.ISNr))
								                     where useThisInstance
																	 select instance;

								foreach (DataSetSisAssignment.AssignedInstancesRow row in activeInstance)
								{
									connectedIsNr = row.ISNr;
									break;
								}
							}
						}

						// GetSisMasterISNr is passed as the callback UpdateInstances uses to look
						// up masters.
						sisAssignment.UpdateInstances(assignedInstancesData, instancesToRemove, GetSisMasterISNr, new ISNr(connectedIsNr));
					}
				}
			}
			catch (Exception ex)
			{
				// Only the stack trace is logged, not the exception message.
				Logger.Error("Exception in XtraFormSisToMasterAssignment.bttnExecuteClick: " + ex.StackTrace);
			}	
		}


		
		/// <summary>
		/// Returns the ISNr of the master row found for the given instance and action, or null when
		/// there is none.
		/// </summary>
		private IISNr GetSisMasterISNr(IISNr isNr, SisInstanceAction action)
		{
			lock (lockGetSisMasterISNr)
			{
				var masterRow = dataSetSisAssignment.AssignedInstances.GetMasterForIS(isNr, action);
				if (masterRow != null)
				{
					return new ISNr(masterRow.ISNr);
				}
				return null;
			}
		}

		/// <summary>
		/// Moves the selected free rows to the master of the selected tree node, after the S3 check
		/// in IsInstanceAssignmentAllowed.
		/// </summary>
		private void bttnAddAssignment_Click(object sender, EventArgs e)
		{
			try
			{
				//at least one instance has to be selected
				if (gridViewSisInstances.SelectedRowsCount <= 0)
				{
					return;
				}

				//get the Master node...
				var masterNode = GetSelectedSisMaster();
				DataSetSisAssignment.AssignedInstancesRow masterRow = GetNodeDataRow(masterNode);

				if (masterRow == null)
				{
					return;
				}

				if (IsInstanceAssignmentAllowed(masterRow) == false)
				{
					return;
				}

				//move selected free instances to the Master...
				var rows = gridViewSisInstances.GetSelectedRows().Select(t => (DataSetSisAssignment.FreeInstancesRow) gridViewSisInstances.GetDataRow(t)).ToList();
				// Execute's enabled state is replaced by the result of this move, whatever it was
				// before.
				bttnExecute.Enabled = MoveFreeToAssignedInstances(masterNode, masterRow, rows);

				// Reselects the first row so that a following Add has a selection; an empty grid
				// disables Add.
				if (gridViewSisInstances.RowCount > 0)
				{
					if (gridViewSisInstances.IsDataRow(0))
					{
						gridViewSisInstances.SelectRow(0);
					}
				}
				else
				{
					bttnAddAssignment.Enabled = false;
				}
			}
			catch (Exception ex)
			{
				Logger.Error("Exception in XtraFormSisToMasterAssignment.bttnAddAssignment_Click: " + ex.StackTrace);
			} 
		}

		/// <summary>
		/// Returns false without storage or without a storage master whose number matches
		/// masterRow.ISNr. Among the master's send frames, only the first one starting "40"
		/// decides: characters 32-33 other than "03", or no assigned instances, allow the
		/// assignment. Otherwise a message is shown, Execute is disabled and false is returned.
		/// With no "40" frame, true; any exception, such as a frame too short for Substring, gives
		/// false.
		/// </summary>
		private bool IsInstanceAssignmentAllowed(DataSetSisAssignment.AssignedInstancesRow masterRow)
		{
			try
			{
				var assignedInstances = dataSetSisAssignment.AssignedInstances.GetInstancesForMaster(masterRow);
				
				if (Storage == null)
				{
					return false;
				}

				ISNr masterNumber = new ISNr(masterRow.ISNr);
					
				var storageSisMaster = Storage.SisMasters.FirstOrDefault(storageMaster => storageMaster.IsNo.CompareTo(masterNumber) == 0);

				if (storageSisMaster == null)
				{
					return false;
				}

				foreach (var storageData in storageSisMaster.DataToSend.Values)
				{
					var configFrame = storageData.Data;

					if (configFrame.Substring(0, 2) == "40") //SIS Settings Frame
					{
						if ((configFrame.Substring(32, 2) != "03") || (assignedInstances.Count < 1))
						{
							//SIS Instance type is not an MasterS3 or is a MasterS3 without any attached instances
							break;
						}

						XtraMessageBox.Show(
							lookAndFeel.LookAndFeel, 
							MultiLang.Text("SisToMasterAssignment.ErrorOnInstanceAssignmentToSisS3"),
							MultiLang.Text("SisToMasterAssignment.MessageBoxCaption"),
							MessageBoxButtons.OK, 
							MessageBoxIcon.Exclamation); 

						// we need to avoid to execute the jobs in queue
						bttnExecute.Enabled = false;

						return false;
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				Logger.Error("Exception in XtraFormSisToMasterAssignment.IsInstanceAssignmentAllowed: " + ex);
			}

			return false;
		}

		#endregion
		
		#region Treelist
		
		/// <summary>
		/// The screen drop point is converted to tree coordinates, and whatever node lies under it
		/// is walked up to its root master before the dropped rows are moved.
		/// </summary>
		private void treeListSisMasters_DragDrop(object sender, DragEventArgs e)
		{
			var treeList = sender as DevExpress.XtraTreeList.TreeList;

			if (treeList == null)
			{
				Logger.Error("XtraFormSisToMasterAssignment.treeListSisMasters_DragDrop: Treelist is null!");
				return;
			}

			Point p = treeList.PointToClient(new Point(e.X, e.Y));
			var node = treeList.CalcHitInfo(p).Node;
			if (node != null)
			{
				node = GetSisMaster(node);
				
				var masterRow = GetNodeDataRow(node);

				//IS Instance assignment is allowed...

				if ((masterRow != null) && IsInstanceAssignmentAllowed(masterRow))
				{
				
					// The data object is the list of free rows built in
					// gridViewSisInstances_MouseMove.
					var rows = e.Data.GetData(typeof (List<DataSetSisAssignment.FreeInstancesRow>)) as List<DataSetSisAssignment.FreeInstancesRow>;
					bttnExecute.Enabled = MoveFreeToAssignedInstances(node, masterRow, rows);
				}
			}
		}

		/// <summary>
		/// Allows Move only over a node and only for a list of free rows, so rows dragged out of
		/// the tree itself cannot be dropped back on it.
		/// </summary>
		private void treeListSisMasters_DragOver(object sender, DragEventArgs e)
		{
			var treeList = sender as DevExpress.XtraTreeList.TreeList;
			var p = treeList.PointToClient(new Point(e.X, e.Y));
			if ((treeList.CalcHitInfo(p).Node != null) &&
					e.Data.GetDataPresent(typeof (List<DataSetSisAssignment.FreeInstancesRow>)))
			{
				e.Effect = DragDropEffects.Move;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Any held modifier key, or a press outside a node, leaves the previous hit info
		/// unchanged.
		/// </summary>
		void treeListSisMasters_MouseDown(object sender, MouseEventArgs e)
		{
			if (Control.ModifierKeys != Keys.None)
				return;

			var treeView = sender as DevExpress.XtraTreeList.TreeList;

			var hitInfo = treeView.CalcHitInfo(e.Location);

			if ((e.Button == MouseButtons.Left) && (hitInfo.Node != null))
				treeDownHitInfo = hitInfo;
		}

		/// <summary>
		/// Starts a drag from the tree only while the left button is held after a press on a node,
		/// AllowRemove is true and the pointer has left the system drag rectangle.
		/// </summary>
		void treeListSisMasters_MouseMove(object sender, MouseEventArgs e)
		{
			var treeList = sender as DevExpress.XtraTreeList.TreeList;
			if (treeList == null)
				return;

			if ((e.Button != MouseButtons.Left) || (treeDownHitInfo == null) || !AllowRemove)
				return;

			//Only with a little drag movement
			var movedSizeFromMouseDown = SystemInformation.DragSize;
			// The rectangle is DragSize centred on the press point. Example: DragSize 4x4 and a
			// press at (100,50) gives a rectangle from (98,48) to (102,52); moving to (103,50)
			// starts the drag.
			var dragRect = new Rectangle(
				new Point(treeDownHitInfo.MousePoint.X - (movedSizeFromMouseDown.Width / 2),
					treeDownHitInfo.MousePoint.Y - (movedSizeFromMouseDown.Height / 2)), movedSizeFromMouseDown);

			if (dragRect.Contains(e.Location))
				return;

			// The drag carries the selected node, not necessarily the node under the press.
			DevExpress.XtraTreeList.Nodes.TreeListNode selectedNode = GetSelectedNode(treeList.Nodes);

			if (selectedNode == null)
				return;

			var assignedInstancesData = GetAssignedInstancesToMove(selectedNode);

			// The payload may be null when the selected node has no data row.
			treeList.DoDragDrop(assignedInstancesData, DragDropEffects.Move);
			treeDownHitInfo = null;
			DXMouseEventArgs.GetMouseArgs(e).Handled = true;
		}

		#endregion

		#region GridControl

		/// <summary>
		/// Allows Move only when the data is a list of assigned rows; no handler for the drop
		/// itself is attached to the grid.
		/// </summary>
		private void gridControlSisInstances_DragOver(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof (List<DataSetSisAssignment.AssignedInstancesRow>)))
			{
				e.Effect = DragDropEffects.Move;
				return;
			}
			e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// Cleared first, so that a press outside a data row cancels any drag left pending.
		/// </summary>
		private void gridViewSisInstances_MouseDown(object sender, MouseEventArgs e)
		{
			if (Control.ModifierKeys != Keys.None)
				return;
			var gridView = sender as DevExpress.XtraGrid.Views.Grid.GridView;

			if (gridView == null)
				return;

			gridDownHitInfo = null;
			var hitInfo = gridView.CalcHitInfo(e.Location);

			if ((e.Button == MouseButtons.Left) && (hitInfo.RowHandle >= 0))
				gridDownHitInfo = hitInfo;
		}

		/// <summary>
		/// Starts a drag of all selected free rows once the pointer leaves the DragSize rectangle
		/// around the press point, as in the tree handler.
		/// </summary>
		private void gridViewSisInstances_MouseMove(object sender, MouseEventArgs e)
		{
			try
			{
				var view = sender as DevExpress.XtraGrid.Views.Grid.GridView;

				if (view == null)
					return;

				if ((e.Button != MouseButtons.Left) || (gridDownHitInfo == null))
					return;

				//Only with a little drag movement
				var movedSizeFromMouseDown = SystemInformation.DragSize;
				var dragRect = new Rectangle(
					new Point(gridDownHitInfo.HitPoint.X - (movedSizeFromMouseDown.Width / 2),
						gridDownHitInfo.HitPoint.Y - (movedSizeFromMouseDown.Height / 2)), movedSizeFromMouseDown);

				if (dragRect.Contains(e.Location))
					return;

				int[] dragSelectedRows = view.GetSelectedRows();

				// Pressing on a row that is not selected and then dragging starts nothing.
				if (!dragSelectedRows.Any(selRow => selRow == gridDownHitInfo.RowHandle))
					return;

				//Fill List of selected Rows
				IList<DataSetSisAssignment.FreeInstancesRow> rows = dragSelectedRows.Select(selRow => view.GetDataRow(selRow)).Where(row => row != null).Cast<DataSetSisAssignment.FreeInstancesRow>().ToList();

				view.GridControl.DoDragDrop(rows, DragDropEffects.Move);
				gridDownHitInfo = null;
				DXMouseEventArgs.GetMouseArgs(e).Handled = true;
			}
			catch (Exception ex)
			{
				Logger.Error("Exception in XtraFormSisToMasterAssignment.gridViewSisInstances_MouseMove: " + ex.StackTrace);
			}
		}

		#endregion
		
		#region Helpers

		/// <summary>
		/// Depth-first, parents before children: returns the first selected node found, or null.
		/// </summary>
		private DevExpress.XtraTreeList.Nodes.TreeListNode GetSelectedNode(DevExpress.XtraTreeList.Nodes.TreeListNodes nodes)
		{
			foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in nodes)
			{
				if (node.Selected)
				{
					return node;
				}
				var childNode = GetSelectedNode(node.Nodes);
				if (childNode != null)
				{
					return childNode;
				}
			}
			return null;
		}

		private DevExpress.XtraTreeList.Nodes.TreeListNode GetSelectedSisMaster()
		{
			var node = GetSelectedNode(treeListSisMasters.Nodes);
			if (node != null)
			{
				node = GetSisMaster(node);
			}
			return node;
		}

		/// <summary>
		/// Climbs to the root, so any node resolves to the top-level node of its branch.
		/// </summary>
		private DevExpress.XtraTreeList.Nodes.TreeListNode GetSisMaster(DevExpress.XtraTreeList.Nodes.TreeListNode node)
		{
			while (node.ParentNode != null)
			{
				node = node.ParentNode;
			}
			return node;
		}

		/// <summary>
		/// Unwraps the DataRowView behind the node; a null node gives null.
		/// </summary>
		private DataSetSisAssignment.AssignedInstancesRow GetNodeDataRow(DevExpress.XtraTreeList.Nodes.TreeListNode node)
		{
			return node != null
				? (DataSetSisAssignment.AssignedInstancesRow)((System.Data.DataRowView)treeListSisMasters.GetDataRecordByNode(node)).Row
				: null;
		}

		/// <summary>
		/// Removes the rows from AssignedInstances and queues them for deletion only when the first
		/// removed row's serial is not "00000000"; otherwise they are just taken off the tree. A
		/// tooltip is shown when not all instances could be removed.
		/// </summary>
		private void MoveAssignedToInstancesToDelete(MoveAssignedInstancesData assignedInstancesToMove)
		{
			if (assignedInstancesToMove == null)
			{
				return;
			}
			

			if (assignedInstancesToMove.Count > 0)
			{
				var currentInstancesToDelete = dataSetSisAssignment.AssignedInstances.RemoveSelectedAssignments(assignedInstancesToMove.AssignedRows);

				if (currentInstancesToDelete != null)
				{
					// Only the first returned row is checked and logged, yet the whole set is
					// queued.
					if (currentInstancesToDelete[0].SerialNr.CompareTo("00000000") != 0)
					{
						dataSetSisAssignment.InstancesToDelete.AddAssignments(currentInstancesToDelete);
						Logger.Info("XtraFormSisToMasterAssignment.MoveAssignedToInstancesToDelete -> Try to delete SIS no.:" + currentInstancesToDelete[0].ISNr);
					}
				}
			}

			if (assignedInstancesToMove.NotPossibleToRemoveAllInstances)
			{
				ShowToolTip(treeListSisMasters, MultiLang.Text("SisToMasterAssignment.NotPossibleToMoveAllInstances"));
			}
		}

		/// <summary>
		/// A null license or null live data counts as no license; the same holds for the two checks
		/// below.
		/// </summary>
		private static bool IsSisBaseLicense(ILicenseInfo licenseInfo)
		{
			if ((licenseInfo == null) || (licenseInfo.LiveData == null))
				return false;
			return LicenseKeyConstants.IsSisBaseRunLicense(licenseInfo.LiveData.ProductID, licenseInfo.LiveData.LicenseType);
		}

		private static bool IsSisLightBaseLicense(ILicenseInfo licenseInfo)
		{
			if ((licenseInfo == null) || (licenseInfo.LiveData == null))
				return false;
			return LicenseKeyConstants.IsSisLightBaseRunLicense(licenseInfo.LiveData.ProductID, licenseInfo.LiveData.LicenseType);
		}

		private static bool IsSisUpgradeLightBaseRunLicense(ILicenseInfo licenseInfo)
		{
			if ((licenseInfo == null) || (licenseInfo.LiveData == null))
				return false;
				return LicenseKeyConstants.IsSisUpgradeLightBaseRunLicense(licenseInfo.LiveData.ProductID, licenseInfo.LiveData.LicenseType);
		}

		/// <summary>
		/// Needs storage, a storage intercom server matching the master's number and a base license
		/// there. A light base license without an upgrade license shows a message and refuses.
		/// Example: {base} or {base, light, upgrade} allow the move, {base, light} refuses with a
		/// message, {light} refuses silently. Returns true only when the rows were taken from the
		/// free table and added under the master.
		/// </summary>
		private bool MoveFreeToAssignedInstances(DevExpress.XtraTreeList.Nodes.TreeListNode masterNode, DataSetSisAssignment.AssignedInstancesRow masterRow, IList<DataSetSisAssignment.FreeInstancesRow> rows)
		{
			if (Storage != null)
			{
				ISNr masterISNr = new ISNr(masterRow.ISNr);
				var storageIntercomServer = Storage.IntercomServers.FirstOrDefault(storageIS => storageIS.Number.CompareTo(masterISNr) == 0);
				if (storageIntercomServer == null)
				{
					return false;
				}

				var baseLicenseData = storageIntercomServer.LicenseData.FirstOrDefault(license => license != null && IsSisBaseLicense(license.LicenseInfo));
				var sisLightBaseLicenseData = storageIntercomServer.LicenseData.FirstOrDefault(license => license != null && IsSisLightBaseLicense(license.LicenseInfo));

				if (baseLicenseData == null)
				{
					return false;
				}

				if ((sisLightBaseLicenseData != null) && (storageIntercomServer.LicenseData.FirstOrDefault(license => license != null && IsSisUpgradeLightBaseRunLicense(license.LicenseInfo)) == null))
				{
					XtraMessageBox.Show(lookAndFeel.LookAndFeel, 
						MultiLang.Text("SisToMasterAssignment.AddInstanceFailsOnlyLightLicense"), 
						MultiLang.Text("Failure"),
						MessageBoxButtons.OK, 
						MessageBoxIcon.Question);

					return false;
				}

				var freeInstances = dataSetSisAssignment.FreeInstances.RemoveSelectedAssignments(rows);

				if (freeInstances != null)
				{
                    dataSetSisAssignment.AssignedInstances.AddAssignments(masterRow, freeInstances);

					masterNode.ExpandAll();
					return true;
				}
			}
			return false;
		}
		#endregion

		#region ... AddIn Events

		/// <summary>
		/// Called only from Load, and only when online instances were found.
		/// </summary>
		private void RegisterOnEvents()
		{
			sisAssignment.SisAddInMsgs.OnFinished += SisAddInMsgs_OnFinished;
			sisAssignment.SisAddInMsgs.SisFinished += SisAddInMsgs_SisFinished;
			sisAssignment.SisAddInMsgs.SisFailed += SisAddInMsgs_SisFailed;
		}

		private void UnregisterOnEvents()
		{
			sisAssignment.SisAddInMsgs.OnFinished -= SisAddInMsgs_OnFinished;
			sisAssignment.SisAddInMsgs.SisFinished -= SisAddInMsgs_SisFinished;
			sisAssignment.SisAddInMsgs.SisFailed -= SisAddInMsgs_SisFailed;
		}

		/// <summary>
		/// Added marks the row in AssignedInstances. Removed records the number in deletedSis and
		/// marks the row in InstancesToDelete, or in AssignedInstances when InstancesToDelete
		/// reports it has no such row.
		/// </summary>
		private void SisAddInMsgs_SisFinished(object sender, SisActionEventArgs e)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), sender, e);
				return;
			}
			if (e != null)
			{
				switch (e.Action)
				{
					case SisInstanceAction.Added:
						FileMustBeLoaded = true;

						sisInstancesAdded = true;
						dataSetSisAssignment.AssignedInstances.SetState(e.ISNr, e.Action);
						break;
					case SisInstanceAction.Removed:
						FileMustBeLoaded = true;
						deletedSis.Add(e.ISNr.Number); 
						if (!dataSetSisAssignment.InstancesToDelete.SetState(e.ISNr, e.Action))
						{
							dataSetSisAssignment.AssignedInstances.SetState(e.ISNr, e.Action);
						}
						break;
				}
			}
		}

		/// <summary>
		/// errorCode is -1 when the event carries no error code. Each failed action marks its row
		/// failed, resets the marquee and Execute button and shows a message chosen by the result
		/// code.
		/// </summary>
		private void SisAddInMsgs_SisFailed(object sender, SisActionEventArgs e)
		{
			try
			{
				if (InvokeRequired)
				{
					SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), sender, e);
					return;
				}

				if (e != null)
				{
					int errorCode = -1;
					if (e.ErrorCode != null)
					{
						errorCode = e.ErrorCode.ErrorCode;
					}
					switch (e.Action)
					{
						case SisInstanceAction.ToAdd:
							dataSetSisAssignment.AssignedInstances.SetFailed(e.ISNr);
							MarqueeProgressStop(true);
							MarqueeProgressText(string.Empty);
							bttnExecute.Text = MultiLang.Text("XtraFormPasswordNew.bttnExecute.Execute.Text");
							bttnExecute.Tag = false;
							Logger.InfoFormat("XtraFormSisToMasterAssignment.SisAddInMsgs_SisFailed -> Error {0} on deleting SIS no.: {1}", errorCode, e.ISNr.Number);

							if (errorCode == (int)CctLicenceDataValues.eSisResultCode.ePresuppositionsFail)
							{
								XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("SisToMasterAssignment.ErrorOnInstanceAssignmentToSisS3"), MultiLang.Text("SisToMasterAssignment.MessageBoxCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							}
							else
							{
								XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("SisToMasterAssignment.ErrorOnCreatingSISInstance", e.ISNr.Number), MultiLang.Text("SisToMasterAssignment.MessageBoxCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							}

							break;
						case SisInstanceAction.ToRemove:
							// When InstancesToDelete reports it has no such row, the failure is
							// marked in AssignedInstances instead.
							if (!dataSetSisAssignment.InstancesToDelete.SetFailed(e.ISNr))
							{
								dataSetSisAssignment.AssignedInstances.SetFailed(e.ISNr);
							}

							MarqueeProgressStop(true);
							MarqueeProgressText(string.Empty);
							bttnExecute.Text = MultiLang.Text("XtraFormPasswordNew.bttnExecute.Execute.Text");
							bttnExecute.Tag = false;
							if (errorCode == (int)CctLicenceDataValues.eSisResultCode.eHaveLicences)
							{
								Logger.Info("XtraFormSisToMasterAssignment.SisAddInMsgs_SisFailed -> Unable to delete because there are licenses on SIS no.:" + e.ISNr.Number);
								XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("SisToMasterAssignment.ErrorOnDeletingInstance2", e.ISNr.Number), MultiLang.Text("SisToMasterAssignment.MessageBoxCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							}
							else
							{
								Logger.InfoFormat("XtraFormSisToMasterAssignment.SisAddInMsgs_SisFailed -> Error {0} on deleting SIS no.: {1}", errorCode, e.ISNr.Number);
								XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("SisToMasterAssignment.ErrorOnDeletingSISInstance", e.ISNr.Number.ToString()), MultiLang.Text("SisToMasterAssignment.MessageBoxCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							}
							break;
					}
				}
			}
			catch (Exception exception)
			{
				Logger.Error("Exception in method 'SisAddInMsgs_SisFailed'!, " + exception);
			}
		}

		/// <summary>
		/// Does nothing on failure. On success with storage, both tables update the intercom server
		/// data and the storage is saved to FileName. Then a run that added instances ends with a
		/// message; any other run starts the restart of connectedISs, and the restart handlers
		/// restore the idle state.
		/// </summary>
		private void SisAddInMsgs_OnFinished(bool successful)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), successful);
				return;
			}
			if (successful)
			{
				if (Storage != null)
				{
					FileMustBeLoaded = true;
					dataSetSisAssignment.FreeInstances.UpdateStorage(Storage.IntercomServers);
					dataSetSisAssignment.AssignedInstances.UpdateStorage(Storage.IntercomServers);
					var cctFile = new CCTFile(sisAssignment.SettingsCCT.CCTVersion) { Storage = Storage };
					cctFile.Save(FileName, true);
				}

				if (sisInstancesAdded)
				{
					MarqueeProgressStop(true);
					MarqueeProgressText(MultiLang.Text("XtraFormPasswordNew.MarqueeProgressFinished.Text"));
					bttnExecute.Text = MultiLang.Text("XtraFormPasswordNew.bttnExecute.Execute.Text");
					bttnExecute.Tag = false;
					bttnExecute.Enabled = false;
					Logger.Info("XtraFormSisToMasterAssignment.SisAddInMsgs_OnFinished: -> SIS added successfully!");
					XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("SisToMasterAssignment.TimeToCreateAndConnectToInstance"), MultiLang.Text("SisToMasterAssignment.MessageBoxCaption"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					RegisterOnRestartEvents();
					isRestartMsgs.Execute(connectedISs, false);
				}
			}
		}

		#endregion ... AddIn Events

		#region Drag Drop XtraGid Instances

		/// <summary>
		/// Moves the focused free row to the master of the focused tree node; when that node is not
		/// a master, its master is looked up with the ToAdd action.
		/// </summary>
		private void gridControlSisInstances_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				var gridView = (DevExpress.XtraGrid.Views.Grid.GridView) gridControlSisInstances.MainView;
				if (gridView == null)
				{
					return;
				}

				if ( gridView.IsDataRow(gridView.FocusedRowHandle) == false)
				{
					return;
				}

				var masterRow = GetNodeDataRow(treeListSisMasters.FocusedNode);
				if (masterRow == null)
				{
					return;
				}

				var freeInstance = (DataSetSisAssignment.FreeInstancesRow) gridView.GetFocusedDataRow();

				if (masterRow.IsSisMaster == false)
				{
					masterRow = dataSetSisAssignment.AssignedInstances.GetMasterForIS(masterRow, SisInstanceAction.ToAdd);
				}
				DevExpress.XtraTreeList.Nodes.TreeListNode masterNode = treeListSisMasters.FindNodeByKeyID(masterRow.Id);

				if (masterNode == null)
				{
					return;
				}

				var rows = new List<DataSetSisAssignment.FreeInstancesRow>();
				rows.Add(freeInstance);
				bttnExecute.Enabled = MoveFreeToAssignedInstances(masterNode, masterRow, rows);
			}
			catch (Exception ex)
			{
				Logger.Error("Exception in XtraFormSisToMasterAssignment.gridControlSisInstances_DoubleClick: " + ex.StackTrace);
			}
		}

		/// <summary>
		/// Wraps the node's row and the assigned table for removal; returns null when the node has
		/// no row.
		/// </summary>
		private MoveAssignedInstancesData GetAssignedInstancesToMove(DevExpress.XtraTreeList.Nodes.TreeListNode selectedNode)
		{
			var masterRow = GetNodeDataRow(selectedNode);
			if (masterRow == null)
			{
				return null;
			}
			return new MoveAssignedInstancesData(masterRow, dataSetSisAssignment.AssignedInstances);
		}

		#endregion

		#region ToolTip

		/// <summary>
		/// Hides any hint still shown so that only one is visible, then shows it at the control.
		/// </summary>
		private void ShowToolTip(Control ctrl, string tipText)
		{
			toolTipController.HideHint();
			var tte = new ToolTipControllerShowEventArgs();
			tte.Title = MultiLang.Text("SisToMasterAssignment.ToolTipTitle");
			tte.ToolTip = tipText;
			tte.IconType = ToolTipIconType.Hand;
			tte.ToolTipLocation = ToolTipLocation.TopLeft;
			tte.ShowBeak = true;
			toolTipController.ShowHint(tte, ctrl);
		}

		#endregion 

		private void gridViewSisInstances_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
		{
			// Add is usable only while at least one free row is selected.
			bttnAddAssignment.Enabled = gridViewSisInstances.SelectedRowsCount > 0;
		}

		#region PopupMenu RemoveInstance

		/// <summary>
		/// Shows the remove menu only for a right click with no modifier keys, with the tree in its
		/// regular state, over a cell.
		/// </summary>
		private void treeListSisMasters_MouseUp(object sender, MouseEventArgs e)
		{
			var treeList = sender as DevExpress.XtraTreeList.TreeList;
			if (treeList == null)
			{
				return;
			}
			if ((e.Button == MouseButtons.Right) && (Control.ModifierKeys == Keys.None) && (treeList.State == DevExpress.XtraTreeList.TreeListState.Regular))
			{
				Point p = treeList.PointToClient(Control.MousePosition);

				if (DevExpress.XtraTreeList.HitInfoType.Cell == treeList.CalcHitInfo(p).HitInfoType)
				{
					popupMenuRemoveInstance.ShowPopup(Control.MousePosition);
				}
			}
		}

		/// <summary>
		/// Queues the selected node's instances for deletion; Execute is enabled even when nothing
		/// was queued.
		/// </summary>
		private void barStaticItemRemoveInstance_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			try
			{
				popupMenuRemoveInstance.HidePopup();
				DevExpress.XtraTreeList.Nodes.TreeListNode selectedNode = GetSelectedNode(treeListSisMasters.Nodes);

				if (selectedNode == null)
					return;

				var assignedInstancesToMove = GetAssignedInstancesToMove(selectedNode);

				MoveAssignedToInstancesToDelete(assignedInstancesToMove);
				
				bttnExecute.Enabled = true;
			}
			catch (Exception ex)
			{
				Logger.Error("Exception in XtraFormSisToMasterAssignment.barStaticItemRemoveInstance_ItemClick: " + ex.StackTrace);
			}
		}

		/// <summary>
		/// Cancels the menu when no node is selected or the first column's text contains "Master".
		/// Otherwise the item is disabled for the sibling with the lowest ISNr and for the instance
		/// of the current session. Example: siblings 3, 5, 7 while connected to 5: 3 and 5 are
		/// disabled, 7 is enabled.
		/// </summary>
		private void popupMenuRemoveInstance_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
		{
			var selectedNode = GetSelectedNode(treeListSisMasters.Nodes);

			var enable = true; //default -> enabled for Remove-Option

			if (selectedNode == null || selectedNode.GetDisplayText(0).Contains("Master"))
				e.Cancel = true;
			else if (selectedNode != null)
			{
				//Special case: If this SIS instance has currently the lowest instance number, so it is not possible to delete!
				byte selectedIsNr = GetNodeDataRow(selectedNode).ISNr;

				byte minIsNr = byte.MaxValue;

				foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in selectedNode.ParentNode.Nodes)
				{
					byte currentIsNr = GetNodeDataRow(node).ISNr;
					if (currentIsNr < minIsNr)
						minIsNr = currentIsNr;
				}

				if (selectedIsNr == minIsNr)
				{
					enable = false;
				}
				else
				{
					//Special case: It is actually not possible to delete the instance which is used for the current session!
					if (sisAssignment != null && sisAssignment.MessageLayer != null)
					{
						if (sisAssignment.MessageLayer.ConnectedISNumber.Number == selectedIsNr)
						{
							enable = false;
						}
					}	
				}
			}

			//disable Remove-Option, if not possible
			if (barManagerPopupMenu != null && barManagerPopupMenu.Items.Count > 0)
			{
				// Items[0] is barStaticItemRemoveInstance, the only item the bar manager holds.
				barManagerPopupMenu.Items[0].Enabled = enable;
			}
		}
		#endregion
	}
}
