/*
 * Handles license synchronisation tasks and drag-and-drop between the license pool grid, the
 * intercom server detail grid and the server tree. Sync tasks are created in the shared syncTasks
 * collection from a detail row, its cached entry in rowLicenseInfos and the slot and interface
 * indexes looked up in dsLicenses. They are later passed as a whole to isLicenseAdmin when
 * synchronisation starts, and CancelCurrentOperation can remove them again and roll the row back.
 * For drag-and-drop, a MouseDown handler stores the pressed row in gridDownHitInfo, and the
 * matching MouseMove handler starts the drag once the pointer leaves the system drag rectangle.
 * Each drop target checks the list type carried by the drag data: pool rows are attached, and
 * detail rows are detached or handed to HandleLicDragDrop.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using log4net;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Localization;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTreeList.Nodes;

using Lanbevel.Communication.ProxyCCT;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils;
using Lanbevel.Utils.UI;
using Lanbevel.Common;
using Lanbevel.Common.Defines;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Cct;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// The CCT systems user interface.
    /// </summary>
    public partial class XtraFormLicenseAdmin : DevExpress.XtraEditors.XtraForm, ITextTranslation
    {
        #region Private Methods
        /// <summary>
        /// Creates a sync task for the detail row, then moves the row to the requested active
        /// state. If no task can be created, the user is warned and the row is left as it is. The
        /// old state is read before anything is changed, because it decides whether an Updating
        /// state may be applied.
        /// </summary>
        private void HandleLicense(DataSetLicenseAdmin.ISLicDetailsRow detailRow, SyncCommandTypes syncCommand, ActiveStates activeState)
        {
            ILicAdminSyncTask newSyncTask = null;
            // The out overload is used so that the new task can be adjusted below for address
            // changes. It can report success and still leave newSyncTask null.
            if (CreateNewTask(detailRow, syncCommand, out newSyncTask) == false)
            {
                XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.TaskActionFailed"), MultiLang.Text("LICADM.LicenseAdmin"),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            ActiveStates oldActiveState = (ActiveStates)detailRow.ActiveState;
            // For any state other than Updating, the state is set unconditionally in the else
            // branch.
            if (activeState == ActiveStates.Updating)
            {
                switch((SyncCommandTypes)syncCommand)
                {
                    default: break;
                    case SyncCommandTypes.ChangeLicenseAddress:
                        // Notlösung -> wenn findSlaveFirst nicht ausgeführt, ist From in LicenseInfo flashed
                        // evtl. Zuweisungsfehler verursachen
                        if (newSyncTask != null)
                        {
                            // The addresses are only wired up when live data exists. FromAddress
                            // keeps a value that is already set, and ToAddress and the license
                            // info both take the address currently entered in the row.
                            if (newSyncTask.LicenseInfo != null && newSyncTask.LicenseInfo.LiveData != null)
                            {
                                if (newSyncTask.FromAddress == null)
                                {
                                    newSyncTask.FromAddress = new Address(newSyncTask.LicenseInfo.LiveData.Address);
                                }
                                newSyncTask.ToAddress = new Address(detailRow.Address);
                                newSyncTask.LicenseInfo.Address = newSyncTask.ToAddress;
                            }
                        }
                        break;
                }
                // A row that is TempDetached, TempAttached or Inactive keeps its state and is not
                // shown as Updating, even though a task may have been queued for it.
                if ((oldActiveState != ActiveStates.TempDetached)
                        && (oldActiveState != ActiveStates.Inactive) && (oldActiveState != ActiveStates.TempAttached))
                {
                    dsLicenses.ISLicDetails.SetActiveState(this, detailRow, activeState);
                }
            }
            else
            {
                dsLicenses.ISLicDetails.SetActiveState(this, detailRow, activeState);
            }
        }
        /// <summary>
        /// Queues a task for a whole intercom server from its number and central flags, and
        /// refreshes the sync buttons when a task came back.
        /// </summary>
        private bool CreateNewTask(DataSetLicenseAdmin.IntercomServersRow serverRow)
        {
            IISNr iSNr = new ISNr(serverRow.ISNr);
            if (syncTasks.CreateNewTask(iSNr, serverRow.CentralFlags) != null)
            {
                HandleSyncButtons();
                return true;
            }
            else
            {
                return false;
            }
        }
		/// <summary>
		/// Convenience overload for callers that only need to know whether queuing succeeded. The
		/// created task is discarded.
		/// </summary>
		private bool CreateNewTask(DataSetLicenseAdmin.ISLicDetailsRow detailRow, SyncCommandTypes syncCommand)
        {
            ILicAdminSyncTask newSyncTask = null;
            return CreateNewTask(detailRow, syncCommand, out newSyncTask);
        }
		/// <summary>
		/// Builds a license task from the row's cached license info and the slot and interface
		/// index of its intercom server. It returns false when either lookup fails, and also when
		/// syncTasks returns no task. On success the sync buttons are refreshed so that they
		/// reflect the queue.
		/// </summary>
		private bool CreateNewTask(DataSetLicenseAdmin.ISLicDetailsRow detailRow, SyncCommandTypes syncCommand, out ILicAdminSyncTask syncTask)
        {
            ILicenseInfo licenseInfo = null;
            syncTask = null;

            // The license info is looked up by the row's Guid. A row that has no cached entry
            // cannot be synchronised.
            if (rowLicenseInfos.TryGetValue(detailRow.Guid, out licenseInfo) == false)
            {
                return false;
            }

            IISNr iSNr = new ISNr(detailRow.ISNr);

            int slotIndex;
            int interfaceIndex;
            // GetSerialNrForIS supplies the slot and interface indexes that the task needs. It
            // returns false when the server number cannot be resolved.
            if (dsLicenses.IntercomServers.GetSerialNrForIS(iSNr, out slotIndex, out interfaceIndex) == false)
            {
                return false;
            }

            // An address change on a license whose previous state was Inactive, and which is not
            // TempAttached now, returns true without queuing a task. The out value stays null,
            // which is why HandleLicense checks newSyncTask for null.
            if((syncCommand == SyncCommandTypes.ChangeLicenseAddress)
                && (detailRow.OldActiveState == (byte)ActiveStates.Inactive)
                && (detailRow.ActiveState != (byte)ActiveStates.TempAttached))
            {
                return true;
            }

            syncTask = syncTasks.CreateNewTask(iSNr, detailRow.LicenseIndex, syncCommand, licenseInfo, slotIndex, interfaceIndex);
            if (syncTask != null)
            {
                HandleSyncButtons();
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Offers to cancel queued tasks for the focused license and restores the row's display
        /// state for each task the user confirms. Only attach, detach, address change and
        /// hotel-number tasks are offered, plus update tasks for the hotel license.
        /// </summary>
        private void CancelCurrentOperation()
        {
            // Da die handle-Methode im Master-Detail-View auch beim Umschalten im MasterView erreicht wird,
            // müssen wir die Detail-Row über den Cursor finden.
            DataSetLicenseAdmin.ISLicDetailsRow detailRow = GetFocusedDetailRow();

            // Nothing happens when no detail row has focus.
            if (detailRow != null)
            {
                // alle akutellen SyncTasks ermitteln. Cancel funktioniert ja nur für diese
                ILicAdminSyncTasks licAdminSyncTasks = syncTasks.GetTasksForISLic(new ISNr(detailRow.ISNr), detailRow.LicenseIndex);

                // The license type is the ID divided by 100 in integer division. For example, an
                // ID of 1234 gives 12, and that value is cast to LicenseIDs.
                LicenseIDs licenseId = (LicenseIDs)(detailRow.LicenseID / 100);
                // The user is asked separately for every matching task, so a license with two
                // cancellable tasks produces two questions.
                foreach (ILicAdminSyncTask licSyncTask in licAdminSyncTasks)
                {
                    if ((licSyncTask.SyncCommand == SyncCommandTypes.AttachLicense)
                        || (licSyncTask.SyncCommand == SyncCommandTypes.DetachLicense)

                        // Eine Änderung des Hotels sollte ja zum Abbruch passen, aber was ist mit der Adresse ?
                        // Die könnte eingetrage sein, aber das Sync trotzdem nicht funktionieren.
                        || (licSyncTask.SyncCommand == SyncCommandTypes.ChangeLicenseAddress)
                        || (licSyncTask.SyncCommand == SyncCommandTypes.ChangeHotelNr)

                        || ((licSyncTask.SyncCommand == SyncCommandTypes.UpdateLicense) && (licenseId == LicenseIDs.CctHotelLicense)))
                    {
                        // Button1 (Yes) is the default button, so pressing Enter confirms the
                        // cancellation.
                        if (XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.AskCancelTaskAction"), MultiLang.Text("LICADM.LicenseAdmin"),
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            // Anzeige wieder auf alten Zustand setzen

                            if (((licSyncTask.SyncCommand == SyncCommandTypes.AttachLicense) && (detailRow.ActiveState == (byte)ActiveStates.TempAttached) && (detailRow.OldActiveState == (byte)ActiveStates.Inactive))
                                || ((licSyncTask.SyncCommand == SyncCommandTypes.UpdateLicense) && (licenseId == LicenseIDs.CctHotelLicense)))
                            {
                                // A freshly attached license that was Inactive before, or a hotel
                                // license update, is undone by detaching the row again. The false
                                // argument is passed through to DetachLicenses, and this branch
                                // does not remove the task itself.
                                IList<DataSetLicenseAdmin.ISLicDetailsRow> detailRows = new List<DataSetLicenseAdmin.ISLicDetailsRow>();
                                detailRows.Add(detailRow);
                                DetachLicenses(detailRows, false);
                            }
                            else
                            {
                                // In every other case, an address that was being updated is
                                // reverted to the task's FromAddress, the previous active state is
                                // restored and the task is dropped from the queue.
                                if (detailRow.ActiveState == (byte)ActiveStates.Updating)
                                {
                                    dsLicenses.ISLicDetails.RevertAddress(this, detailRow, rowLicenseInfos, licSyncTask.FromAddress);
                                }
                                dsLicenses.ISLicDetails.SetActiveState(this, detailRow, (ActiveStates)detailRow.OldActiveState);

                                // SyncTask entfernen
                                syncTasks.Remove(licSyncTask);
                            }
                            // The buttons are refreshed after each confirmed cancellation so that
                            // they match the remaining queue.
                            HandleSyncButtons();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts synchronising all queued tasks in the given direction. Error flags and error info
        /// from an earlier run are cleared first. The form registers for events, enters the
        /// Synchronising state and resets progress to 0 before the run is started, so that
        /// notifications from the run have a form ready to receive them.
        /// </summary>
        private void DoSynchronisation(SyncDirections syncDirection)
        {
            dsLicenses.ISLicDetails.ClearAllErrorFlags();
            this.ShowErrorInfo = false;

            this.RegisterOnEvents();
            this.DialogState = DialogStates.Synchronising;
            this.SetProgress(0);
            this.isLicenseAdmin.DoSynchronisation(syncTasks, syncDirection);
        }

        /// <summary>
        /// Shows the error-info button only when showing is requested, allowed and there is
        /// something to show. Hiding it also clears the collected error info. A show request that
        /// fails either of the other conditions leaves the button as it was. Exceptions are logged
        /// and not rethrown.
        /// </summary>
        private void SetShowErrorInfo(bool show)
        {
            try
            {
                if ((show == true) && (this.errorInfo.AllowShowErrorInfoButton == true) && (this.errorInfo.IsEmpty() == false))
                {
                    this.btnErrorInfo.Visible = show;
                }
                else if (show == false)
                {
                    this.btnErrorInfo.Visible = show;
                    this.errorInfo.Clear();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("LicenseAdmin dialog, SetShowErrorInfo.", ex);
            }
        }
        /// <summary>
        /// Can be called from any thread. Off the UI thread, the call is re-invoked on the form's
        /// thread through SafeInvokeHelper with the same argument, and then returns.
        /// </summary>
        internal virtual void EnableControls(DialogStates dialogState)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { dialogState });
                return;
            }

            try
            {
                // Only the Normal state enables the network group. In any other state it is
                // locked, and the close button is relabelled as cancel.
                bool enabled = (dialogState == DialogStates.Normal);

                this.grpNetwork.Enabled = enabled;
                this.btnClose.Text = MultiLang.Text(enabled ? "XtraFormLicenseAdmin.btnClose.Text" : "XtraFormLicenseAdmin.btnCancel.Text");
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in \"XtraFormLicenseAdmin.EnableControls\": ", ex);
            }
        }
        /// <summary>
        /// Arms a possible drag from the license pool grid by remembering the pressed row. The
        /// stored hit info is reset on every press, so a drag can only start from the latest press.
        /// </summary>
        private void gridViewLicences_MouseDown(object sender, MouseEventArgs e)
        {
            GridView view = sender as GridView;
            gridDownHitInfo = null;

            GridHitInfo hitInfo = view.CalcHitInfo(new Point(e.X, e.Y));
            // Pr¨¹fen, ob eine Multi-Selektion vorliegt.
            // In diesem Fall nicht den Drag-Drop-Mechanismus starten, damit die Rows wieder abgew√§hlt werden k√∂nnen.
            // Alternativ k√∂nnte man eine tieferliegende Behandlung des MouseDown-Ereignisses einbauen,
            // sodass eine Multi-Selektion nur aufgehoben wird, wenn auf eine noch markierte Zeile geklickt wird und kein Drag-Drop-Vorgang startet.
            if (Control.ModifierKeys != Keys.None)
            {
                // With a modifier key held, nothing is armed and the selections in the server
                // grids are kept, so that the grid can extend or reduce the multi-selection.
                return;
            }
            // Only a left press on a data row arms the drag. Hits outside rows give a negative
            // handle and leave gridDownHitInfo null.
            if (e.Button == MouseButtons.Left && hitInfo.RowHandle >= 0)
            {
                gridDownHitInfo = hitInfo;
            }
            // Any unmodified press in the pool grid clears the selections in the three server
            // grids, even when no drag was armed.
            this.gridViewISList.ClearSelection();
            this.gridViewISCards.ClearSelection();
            this.gridViewISDetail.ClearSelection();
        }

        /// <summary>
        /// Starts a drag of the selected pool rows once the pointer has moved far enough from the
        /// press point with the left button held. Nothing starts while _storage is null.
        /// </summary>
        private void gridViewLicences_MouseMove(object sender, MouseEventArgs e)
        {
            GridView view = sender as GridView;
            if (e.Button == MouseButtons.Left && gridDownHitInfo != null && this._storage != null)
            {
                // The drag rectangle is centred on the press point. For example, with a 4x4 drag
                // size and a press at (100,50), the rectangle runs from (98,48) with width and
                // height 4, so moving to x = 102 leaves it and the drag checks begin.
                Size dragSize = SystemInformation.DragSize;
                Rectangle dragRect = new Rectangle(new Point(gridDownHitInfo.HitPoint.X - dragSize.Width / 2,
                    gridDownHitInfo.HitPoint.Y - dragSize.Height / 2), dragSize);

                if (!dragRect.Contains(new Point(e.X, e.Y)))
                {
                    // Prüfen, ob am Drag gestartet wurde eine ausgewählte Zeile vorliegt.
                    // Wenn ja: Dragop starten.
                    // Wenn nein: Möchte der Nutzer wahrscheinlich eine Multi-Selektion machen
                    bool isSelected = false;
                    // The drag starts only when the pressed row is part of the selection.
                    // Otherwise the move is treated as the user selecting rows.
                    int[] rowHandles = view.GetSelectedRows();
                    foreach (int handle in rowHandles)
                    {
                        if (handle == gridDownHitInfo.RowHandle)
                        {
                            isSelected = true;
                            break;
                        }
                    }
                    // Wenn wir auf eine schon markierte Zeile gezogen haben -> Drag-and-Drop starten
                    if (isSelected)
                    {
                        // von der View zur√ºck auf die Rows gehen
                        IList<DataSetLicenseAdmin.LicensePoolRow> licenseRows = new List<DataSetLicenseAdmin.LicensePoolRow>();
                        // All selected rows are carried, not just the pressed one. Handles without
                        // a data row are skipped.
                        foreach (int handle in rowHandles)
                        {
                            DataRow row = view.GetDataRow(handle);
                            if (row != null)
                            {
                                licenseRows.Add(row as DataSetLicenseAdmin.LicensePoolRow);
                            }
                        }
                        // The data is passed as a List of LicensePoolRow, and the DragOver
                        // handlers test for exactly that type. DoDragDrop returns when the drag
                        // ends. The stored press is then cleared and the mouse event is marked
                        // handled, so the grid does not go on processing the move.
                        view.GridControl.DoDragDrop(licenseRows, DragDropEffects.Move);
                        gridDownHitInfo = null;
                        DevExpress.Utils.DXMouseEventArgs.GetMouseArgs(e).Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// The pool grid accepts only lists of license detail rows, that is, licenses dragged back
        /// from a server.
        /// </summary>
        private void gridLicenses_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(List<DataSetLicenseAdmin.ISLicDetailsRow>)))
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Detail rows dropped on the pool grid are detached through DetachLicenses.
        /// </summary>
        private void gridLicenses_DragDrop(object sender, DragEventArgs e)
        {
            IList<DataSetLicenseAdmin.ISLicDetailsRow> licDetailRows = (e.Data.GetData(typeof(List<DataSetLicenseAdmin.ISLicDetailsRow>)) as IList<DataSetLicenseAdmin.ISLicDetailsRow>);
            DetachLicenses(licDetailRows);
        }

        /// <summary>
        /// Arms a drag from the server detail grid in the same way as the pool grid, but it does
        /// not clear the selections of other grids.
        /// </summary>
        private void gridViewISDetail_MouseDown(object sender, MouseEventArgs e)
        {
            GridView view = sender as GridView;
            gridDownHitInfo = null;

            GridHitInfo hitInfo = view.CalcHitInfo(new Point(e.X, e.Y));
            // Prüfen, ob eine Multi-Selektion vorliegt.
            // In diesem Fall nicht den Drag-Drop-Mechanismus starten, damit die Rows wieder abgew√§hlt werden k√∂nnen.
            // Alternativ k√∂nnte man eine tieferliegende Behandlung des MouseDown-Ereignisses einbauen,
            // sodass eine Multi-Selektion nur aufgehoben wird, wenn auf eine noch markierte Zeile geklickt wird und kein Drag-Drop-Vorgang startet.
            if (Control.ModifierKeys != Keys.None)
            {
                return;
            }
            if (e.Button == MouseButtons.Left && hitInfo.RowHandle >= 0)
            {
                gridDownHitInfo = hitInfo;
            }
        }

        /// <summary>
        /// Same drag start as the pool grid, except that the selected rows are carried as a List of
        /// ISLicDetailsRow. That list type is what the pool grid and the server targets recognise
        /// as detail rows.
        /// </summary>
        private void gridViewISDetail_MouseMove(object sender, MouseEventArgs e)
        {
            GridView view = sender as GridView;
            if (e.Button == MouseButtons.Left && gridDownHitInfo != null && this._storage != null)
            {
                Size dragSize = SystemInformation.DragSize;
                Rectangle dragRect = new Rectangle(new Point(gridDownHitInfo.HitPoint.X - dragSize.Width / 2,
                    gridDownHitInfo.HitPoint.Y - dragSize.Height / 2), dragSize);

                if (!dragRect.Contains(new Point(e.X, e.Y)))
                {
                    // Prüfen, ob am Drag gestartet wurde eine ausgewählte Zeile vorliegt.
                    // Wenn ja: Dragop starten.
                    // Wenn nein: Möchte der Nutzer wahrscheinlich eine Multi-Selektion machen
                    bool isSelected = false;
                    int[] rowHandles = view.GetSelectedRows();
                    foreach (int handle in rowHandles)
                    {
                        if (handle == gridDownHitInfo.RowHandle)
                        {
                            isSelected = true;
                            break;
                        }
                    }
                    // Wenn wir auf eine schon markierte Zeile gezogen haben -> Drag-and-Drop starten
                    if (isSelected)
                    {
                        // von der View zur√ºck auf die Rows gehen
                        IList<DataSetLicenseAdmin.ISLicDetailsRow> licenseRows = new List<DataSetLicenseAdmin.ISLicDetailsRow>();
                        foreach (int handle in rowHandles)
                        {
                            DataRow row = view.GetDataRow(handle);
                            if (row != null)
                            {
                                licenseRows.Add(row as DataSetLicenseAdmin.ISLicDetailsRow);
                            }
                        }
                        view.GridControl.DoDragDrop(licenseRows, DragDropEffects.Move);
                        gridDownHitInfo = null;
                        DevExpress.Utils.DXMouseEventArgs.GetMouseArgs(e).Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Accepts both pool rows and detail rows. While dragging, it moves focus to the view and
        /// the row under the cursor so that the user can see the drop target. The event gives
        /// screen coordinates, so they are converted to grid client coordinates first.
        /// </summary>
        private void gridISDetail_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(List<DataSetLicenseAdmin.ISLicDetailsRow>))
                || e.Data.GetDataPresent(typeof(List<DataSetLicenseAdmin.LicensePoolRow>)))
            {
                GridControl gridControl = sender as GridControl;
                Point pt = gridControl.PointToClient(new Point(e.X, e.Y));
                BaseView baseView = gridControl.GetViewAt(pt);
                if (baseView != null)
                {
                    gridControl.FocusedView = baseView;
                    if (baseView is GridView)
                    {
                        (baseView as GridView).FocusedRowHandle = ((baseView as GridView).CalcHitInfo(pt).RowHandle);
                    }
                }

                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        /// <summary>
        /// Resolves the card row under the drop point in two hit tests. The first finds the master
        /// row in the server list. The second, with the same client point, finds the row in its
        /// first detail view, which holds the cards. The drop is ignored if either test misses a
        /// row or returns int.MinValue.
        /// </summary>
        private void gridISDetail_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            Point point = gridISDetail.PointToClient(new Point(e.X, e.Y));
            GridHitInfo info = gridViewISList.CalcHitInfo(point);
            if (!info.InRow || info.RowHandle == int.MinValue)
                return;

            GridView childView = gridViewISList.GetDetailView(info.RowHandle, 0) as GridView; //Cards
            if (childView == null)
                return;

            info = childView.CalcHitInfo(point);
            if (!info.InRow || info.RowHandle == int.MinValue)
                return;

            DataSetLicenseAdmin.ISCardsRow cardRow;
            cardRow = childView.GetDataRow(info.RowHandle) as DataSetLicenseAdmin.ISCardsRow;   //IS Row
            if (cardRow == null)
                return;

            // Detail rows are moved one by one to the card's server number, slot and server serial
            // number. Pool rows are attached together after a single confirmation.
            IList<DataSetLicenseAdmin.ISLicDetailsRow> licDetailRows = (e.Data.GetData(typeof(List<DataSetLicenseAdmin.ISLicDetailsRow>)) as IList<DataSetLicenseAdmin.ISLicDetailsRow>);

            if (licDetailRows != null)
            {
                foreach (DataSetLicenseAdmin.ISLicDetailsRow licDetailRow in licDetailRows)
                {
                    this.HandleLicDragDrop(new ISNr(cardRow.ISNr), cardRow.Slot, cardRow.IntercomServersRow.SerialNr, licDetailRow);
                }
            }
            else
            {
                IList<DataSetLicenseAdmin.LicensePoolRow> licensePoolRows = (e.Data.GetData(typeof(List<DataSetLicenseAdmin.LicensePoolRow>)) as IList<DataSetLicenseAdmin.LicensePoolRow>);
                if ((licensePoolRows != null) && (XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.AskAttachLic"), MultiLang.Text("LICADM.LicenseAdmin"),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes))
                {
                    AttachSelectedLicenses(new ISNr(cardRow.ISNr), (IntercomServerTypes)cardRow.ISType, cardRow.Slot, licensePoolRows);
                }
            }
            // The detail filter is updated after every drop that reached a card row, even when the
            // attach question was declined. Master rows are expanded only when UpdateDetailFilter
            // returns true.
            if (UpdateDetailFilter())
            {
                ExpandAllMasterRows();
            }
        }
        /// <summary>
        /// The server tree accepts the same two row-list types as the server detail grid.
        /// </summary>
        private void treeISList_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(List<DataSetLicenseAdmin.LicensePoolRow>))
                || e.Data.GetDataPresent(typeof(List<DataSetLicenseAdmin.ISLicDetailsRow>)))
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Drops onto a tree node use that node's server number, type, serial number and slot as
        /// the target. A drop that misses a node, or lands on a node without an ISTreeDataRow, is
        /// ignored.
        /// </summary>
        private void treeISList_DragDrop(object sender, DragEventArgs e)
        {
            DevExpress.XtraTreeList.TreeListHitInfo info = treeISList.CalcHitInfo(
                treeISList.PointToClient(new Point(e.X, e.Y)));
            if (info.Node == null)
            {
                return;
            }

            DataRowView view = treeISList.GetDataRecordByNode(info.Node) as DataRowView;
            if (view == null)
            {
                return;
            }
            
            DataSetLicenseAdmin.ISTreeDataRow row = view.Row as DataSetLicenseAdmin.ISTreeDataRow;
            if (row == null)
            {
                return;
            }
            if(row.IsISNrNull())	// noch nichts assoziiert?
            {
                return;
            }

            byte isNr = row.ISNr;
            string serialNr = row.SerialNr;
            IntercomServerTypes isType = (IntercomServerTypes)row.ISType;
            // A node without a slot value is treated as slot 0.
            byte slot = 0;
            if(row.IsSlotNull())
                slot =0;
            else
                slot = (byte)row.Slot;

            // As in the detail grid drop, detail rows are handled one by one, while pool rows are
            // attached only after the user confirms once.
            IList<DataSetLicenseAdmin.ISLicDetailsRow> licDetailRows = (e.Data.GetData(typeof(List<DataSetLicenseAdmin.ISLicDetailsRow>)) as IList<DataSetLicenseAdmin.ISLicDetailsRow>);

            if (licDetailRows != null)
            {
                foreach (DataSetLicenseAdmin.ISLicDetailsRow licDetailRow in licDetailRows)
                {
                    this.HandleLicDragDrop(new ISNr(isNr), slot, serialNr, licDetailRow);
                }
            }
            else
            {
                IList<DataSetLicenseAdmin.LicensePoolRow> licensePoolRows = (e.Data.GetData(typeof(List<DataSetLicenseAdmin.LicensePoolRow>)) as IList<DataSetLicenseAdmin.LicensePoolRow>);
                if ((licensePoolRows != null) && (XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.AskAttachLic"), MultiLang.Text("LICADM.LicenseAdmin"),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes))
                {
                    AttachSelectedLicenses(new ISNr(isNr), isType, slot, licensePoolRows);
                }
            }

            // As with the grid drop, the filter is updated whatever the user answered, and rows
            // are expanded only when it reports true.
            if (UpdateDetailFilter())
            {
                ExpandAllMasterRows();
            }
        }
        #endregion

    }
}
