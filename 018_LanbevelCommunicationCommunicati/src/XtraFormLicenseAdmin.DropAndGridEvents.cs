/*
 * Event handlers and helpers for the licence administration form, working on the shared dataset
 * dsLicenses and the sync queue syncTasks. Dropping a licence detail row on a server slot goes
 * through a chain of checks: card type, server type, SIS validity, then the rights that
 * GetAllowedActionsForState derives from the row's state. The dataset is then changed and
 * HandleLicense queues a sync command. Grid events gate address editing and build the detail
 * context menu from the same rights. Tree focus expands the matching server rows. The get-data
 * path connects, picks servers, warns about pending sync tasks and starts an asynchronous fetch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Timers;
using System.Windows.Forms;

using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.Handler;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Lanbevel.Utils;
using Lanbevel.Utils.UI;

namespace Lanbevel.Communication.CommunicationCCT
{
    public partial class XtraFormLicenseAdmin : XtraForm, ITextTranslation
    {
        #region Private methods

        /// <summary>
        /// Returns false when a check fails or the user answers No, and true otherwise. After the
        /// server checks there are three cases. A different server number with a missing or
        /// different serial moves the licence to another server. A different number with the same
        /// serial moves it within that server. The same number with another slot changes only the
        /// slot. Same number and same slot changes nothing and still returns true, as does a move
        /// that fails with NoFreeIndex.
        /// </summary>
        private bool HandleLicDragDrop(IISNr isNr, byte slot, String isSerialNr, DataSetLicenseAdmin.ISLicDetailsRow detailRow)
        {
            // Diese Lizenz darf nicht für diesen Steckplatz sein:
            if (!dsLicenses.IntercomServers.IsLicenseForCardType(isNr, slot, detailRow.ProductID))
            {
                XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LicenseHandlingErrorTypes.LicenseNotForSlot"),
                    MultiLang.Text("LICADM.LicenseAdmin"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Built once and appended to each message below; the leading newline puts the licence
            // entry on its own line under the message text.
            String licenseText = "\n" + MultiLang.Text("LICADM.LicenseEntry");
            licenseText = licenseText + detailRow.ProductIDText + " (" + detailRow.LicenseCode + ")";

            bool isTempLicenseOfUrsalicLicenseInPreRuntimeISType = false;

            // LicenseID packs two values: the hundreds give the licence id and the last two digits
            // give the runtime. For example 1203 gives id 12 and runtime 3. The same split is
            // repeated at every GetAllowedActionsForState call in this file.
            LicenseIDs licId = (LicenseIDs)(detailRow.LicenseID / 100);
            LicenseRuntimes licRuntime = (LicenseRuntimes)(detailRow.LicenseID % 100);

            IntercomServerTypes isType = dsLicenses.IntercomServers.GetISType(isNr);
            // Whether the server takes the product is worked out from the server type and the card
            // revision, as for a licence attached from the pool.
            bool allowedForType = LicenseHandler.Instance.IsLicenseAllowedForType(isType, (LicenseProductID)detailRow.ProductID, dsLicenses.IntercomServers.GetISCardRevision(isNr));
            // ENDS

            if (!dsLicenses.IntercomServers.IsLicenseForISType(isNr, slot, detailRow.ProductIDText, allowedForType))
            {
                XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LicenseHandlingErrorTypes.WrongISTypeForLicense"), MultiLang.Text("LICADM.LicenseAdmin"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Any result other than SISLIC_NO_ERROR is shown through ShowInvalidSisLicenseMessage
            // and aborts the drop before anything is changed.
            SisLicenseCheckError error = dsLicenses.IntercomServers.IsValidSisLicense(isNr, slot, detailRow.ProductID, detailRow.LicenseID);
            if (error != SisLicenseCheckError.SISLIC_NO_ERROR)
            {
                ShowInvalidSisLicenseMessage(error);
                return false;
            }

            if (detailRow.ISNr != isNr.Number)
            {
                // The serial of the server that currently holds the licence is read through the
                // row's parent card and that card's server row.
                String detailSerial = detailRow.ISCardsRowParent.IntercomServersRow.SerialNr;

                DataSetLicenseAdmin.LicensePoolRow tempLicense   = null;
                DataSetLicenseAdmin.ISLicDetailsRow newDetailRow = null;

                // An empty serial on either side counts as a different server. Only two equal,
                // non-empty serials take the same-server branch, even when the server numbers
                // differ.
                if (String.IsNullOrEmpty(isSerialNr) || String.IsNullOrEmpty(detailSerial) || isSerialNr.CompareTo(detailSerial) != 0)
                {
                    // Die Lizenz darf nicht auf eine andere IS überführt werden:
                    if ((GetAllowedActionsForState(
                          (ActiveStates)detailRow.ActiveState, 
                          (LicenseIDs)(detailRow.LicenseID / 100), 
                          (LicenseRuntimes)(detailRow.LicenseID % 100)) & AllowedActions.Detach) == 0)
                    {
                        XtraMessageBox.Show(lookAndFeel.LookAndFeel, 
                            MultiLang.Text("LICADM.MustNotDetach") + licenseText,
                            MultiLang.Text("LICADM.LicenseAdmin"), 
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    if (XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.AskMoveToOtherIS") + licenseText,
                        MultiLang.Text("LICADM.LicenseAdmin"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return false;
                    }
                    // Set only for a Temp licence whose previous state was NotActive. The flag
                    // later skips the GetState query and lets the old row be cleaned up whatever
                    // its current state.
                    if ((detailRow.OldActiveState == (ushort)ActiveStates.NotActive) && (licId == LicenseIDs.Temp))
                    {
                        isTempLicenseOfUrsalicLicenseInPreRuntimeISType = true;
                    }
                    // A temporary pool entry is built from the detail and handed to
                    // MoveLicenseToOtherIS. That call returns the new detail row on the target, or
                    // null when no free index is left there.
                    tempLicense = dsLicenses.LicensePool.NewTempLicenseFromDetail(detailRow);
                    newDetailRow = dsLicenses.ISLicDetails.MoveLicenseToOtherIS(this, detailRow, tempLicense, isNr, slot, rowLicenseInfos);
                    if (newDetailRow != null)
                    {
                        ExpandAllMasterRows();
                        // Rights are computed again from the old row's current state. A GetState
                        // query goes to its server only if deactivation is allowed and the row is
                        // not already Deactivated, Deactivated_by_other_LicSys or
                        // License_Not_Available.
                        if ((GetAllowedActionsForState((ActiveStates)detailRow.ActiveState,
                                (LicenseIDs)(detailRow.LicenseID / 100), (LicenseRuntimes)(detailRow.LicenseID % 100)) &
                            AllowedActions.Deactivate) != 0)
                        {
                            // We allow temp tables to go deactive automatically on sisServer (ursalic-migration)
                            if (!isTempLicenseOfUrsalicLicenseInPreRuntimeISType &&
                                detailRow.ActiveState != (ushort)ActiveStates.Deactivated &&
                                detailRow.ActiveState != (ushort)ActiveStates.Deactivated_by_other_LicSys &&
                                detailRow.ActiveState != (ushort)ActiveStates.License_Not_Available)
                            {
                                HandleLicense(detailRow, SyncCommandTypes.GetState, ActiveStates.Unknown);
                            }
                        }
                        // The old row is cleaned up only if detaching is allowed, it was
                        // previously NotActive or Deactivated, and it is now NotActive or
                        // Activated, or the Temp flag is set.
                        if ((GetAllowedActionsForState((ActiveStates)detailRow.ActiveState,
                                licId, licRuntime) &
                            AllowedActions.Detach) != 0)
                        {
                            if ((detailRow.OldActiveState == (ushort)ActiveStates.NotActive) ||
                                (detailRow.OldActiveState == (ushort)ActiveStates.Deactivated))
                            {
                                if ((detailRow.ActiveState == (ushort)ActiveStates.NotActive) ||
                                    (detailRow.ActiveState == (ushort)ActiveStates.Activated) ||
                                    isTempLicenseOfUrsalicLicenseInPreRuntimeISType)
                                {
                                    // Every queued task for the old server number and licence
                                    // index is dropped. HandleSyncButtons then refreshes the sync
                                    // buttons for the shortened queue.
                                    IEnumerable<ILicAdminSyncTask> tasks = syncTasks.GetTasksForISLic(new ISNr(detailRow.ISNr), detailRow.LicenseIndex);
                                    foreach (ILicAdminSyncTask task in tasks)
                                    {
                                        syncTasks.Remove(task);
                                    }
                                    HandleSyncButtons();
                                    // A row that was previously NotActive is deleted. A row that
                                    // was previously Deactivated is kept and marked Deactivated.
                                    if (detailRow.OldActiveState != (ushort)ActiveStates.Deactivated)
                                    {
                                        detailRow.Delete();
                                    }
                                    else
                                    {
                                        dsLicenses.ISLicDetails.SetActiveState(this, detailRow, ActiveStates.Deactivated);
                                    }
                                    ExpandAllMasterRows();
                                }
                            }
                        }
                        // Activation of the new row is queued with the row's own state, whether or
                        // not the old row was cleaned up.
                        HandleLicense(newDetailRow, SyncCommandTypes.Activate, (ActiveStates)newDetailRow.ActiveState);
                    }
                    else
                    {
                        // Only an error message is shown; nothing was moved, and the method still
                        // returns true.
                        XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.NoFreeIndex") + licenseText,
                            MultiLang.Text("LICADM.LicenseAdmin"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else 
                { // gleiche IS - Steckplatz ändern und ggf. auch Licenslot
                    // Here the serial is the same but the server number differs, so the move is
                    // handled as one within a single server and needs the Move right rather than
                    // Detach. The confirmation defaults to No.
                    if ((GetAllowedActionsForState(
                        (ActiveStates)detailRow.ActiveState,
                        (LicenseIDs)(detailRow.LicenseID / 100),
                        (LicenseRuntimes)(detailRow.LicenseID % 100)) & AllowedActions.Move) == 0)
                    {
                        XtraMessageBox.Show(lookAndFeel.LookAndFeel,
                            MultiLang.Text("LICADM.MustNotMove") + licenseText,
                            MultiLang.Text("LICADM.LicenseAdmin"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }

                    if (XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.AskMoveInIS") + licenseText,
                          MultiLang.Text("LICADM.LicenseAdmin"), MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                          MessageBoxDefaultButton.Button2) == DialogResult.No)
                    {
                        return false;
                    }
                    isTempLicenseOfUrsalicLicenseInPreRuntimeISType = false;
                    tempLicense = dsLicenses.LicensePool.NewTempLicenseFromDetail(detailRow);

                    // Activated stays Activated and any other state becomes Deactivated. For
                    // example, a NotActive licence arrives Deactivated.
                    ActiveStates targetActiveState = (ActiveStates)(detailRow.ActiveState == (ushort)ActiveStates.Activated
                                                                         ? ActiveStates.Activated
                                                                         : ActiveStates.Deactivated);

                    newDetailRow = dsLicenses.ISLicDetails.MoveLicenseToOtherIS(this, detailRow, tempLicense, isNr,
                                                                                slot, rowLicenseInfos, targetActiveState,
                                                                                true);
                    if (newDetailRow != null)
                    {
                        // Unlike the cross-server path, the old row is always deleted once the new
                        // row exists.
                        detailRow.Delete();
                        ExpandAllMasterRows();

                        // Only SIS2 targets set getLicenseDataAfterNextRestart; the Move command
                        // below is queued for every server type.
                        if (dsLicenses.IntercomServers.GetISType(isNr) == IntercomServerTypes.SIS2)
                        {
                            this.getLicenseDataAfterNextRestart = true;
                        }
                        HandleLicense(newDetailRow, SyncCommandTypes.Move, (ActiveStates)newDetailRow.ActiveState);
                    }
                    else
                    {
                        XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.NoFreeIndex") + licenseText,
                            MultiLang.Text("LICADM.LicenseAdmin"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else if (detailRow.Slot != slot)
            { // Steckplatz ändern und ggf. auch Licenslot
                // Same server and another slot: the Move right and a confirmation that defaults to
                // No are needed, then the existing row is changed in place.
                if ((GetAllowedActionsForState(
                        (ActiveStates)detailRow.ActiveState, 
                        (LicenseIDs)(detailRow.LicenseID/100), 
                        (LicenseRuntimes)(detailRow.LicenseID%100)) & AllowedActions.Move) == 0)
                {
                    XtraMessageBox.Show(lookAndFeel.LookAndFeel,
                        MultiLang.Text("LICADM.MustNotMove") + licenseText,
                        MultiLang.Text("LICADM.LicenseAdmin"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                if (XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.AskMoveInIS") + licenseText,
                    MultiLang.Text("LICADM.LicenseAdmin"), MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    return false;
                }
                MoveLicenseToNewSlot(detailRow, slot);
            }
            return true;
        }

        /// <summary>
        /// UpdateAddressFromSlot reports whether the row was changed. Only then is the grid
        /// re-expanded and a MoveNetAdr command queued; otherwise nothing is sent.
        /// </summary>
        private void MoveLicenseToNewSlot(DataSetLicenseAdmin.ISLicDetailsRow detailRow, byte slot)
        {
            if (dsLicenses.ISLicDetails.UpdateAddressFromSlot(detailRow, slot))
            {
                ExpandAllMasterRows();
                HandleLicense(detailRow, SyncCommandTypes.MoveNetAdr, ActiveStates.Unknown);
            }
        }

        /// <summary>
        /// Reads the row under the focused handle of the currently focused view of gridISDetail.
        /// The result is null when that row is not a licence detail row.
        /// </summary>
        private DataSetLicenseAdmin.ISLicDetailsRow GetFocusedDetailRow()
        {
            GridView view = gridISDetail.FocusedView as GridView;
            return view.GetDataRow(view.FocusedRowHandle) as DataSetLicenseAdmin.ISLicDetailsRow;
        }

        private void btnErrorInfo_Click(object sender, EventArgs e)
        {
            errorInfo.Show();
        }

        private void btnLicEnter_Click(object sender, EventArgs e)
        {
            // The pool form is modal and gets the same dsLicenses, so entries made there land in
            // the dataset this form shows.
            XtraFormLicensePool formLicenseEnter = new XtraFormLicensePool(this, dsLicenses, lookAndFeel);
            formLicenseEnter.ShowDialog();
        }

        /// <summary>
        /// Editing in the server list is blocked when there is no _storage, no focused server row,
        /// or that row's assignment mode is NotSet.
        /// </summary>
        private void gridViewISList_ShowingEditor(object sender, CancelEventArgs e)
        {
            GridView gridView = sender as GridView;
            if (gridView == null || _storage == null)
            {
                e.Cancel = true;
                return;
            }

            DataSetLicenseAdmin.IntercomServersRow isrow = gridView.GetFocusedDataRow() as DataSetLicenseAdmin.IntercomServersRow;
            if (isrow == null || isrow.LicenseAssignmentMode == (int)LicenseAssignmentMode.NotSet)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// The detail editor opens only when the row's state allows Move. A focused row that is not
        /// a licence detail is not blocked.
        /// </summary>
        private void gridViewISDetail_ShowingEditor(object sender, CancelEventArgs e)
        {
            GridView gridView = sender as GridView;
            if (gridView != null)
            {
                DataSetLicenseAdmin.ISLicDetailsRow detailRow = gridView.GetFocusedDataRow() as DataSetLicenseAdmin.ISLicDetailsRow;
                if (detailRow != null &&
                    (GetAllowedActionsForState(
                            (ActiveStates)detailRow.ActiveState, 
                            (LicenseIDs)(detailRow.LicenseID / 100), 
                            (LicenseRuntimes)(detailRow.LicenseID % 100)) & AllowedActions.Move) == 0)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Reacts only to the address text column. PostEditor commits the editor value before the
        /// row is read.
        /// </summary>
        private void gridViewISDetail_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            GridView gridView = sender as GridView;
            if (gridView != null && e.Column.Name == colISDetailAddressText.Name)
            {
                gridView.PostEditor();
                DataSetLicenseAdmin.ISLicDetailsRow detailRow = gridView.GetDataRow(e.RowHandle) as DataSetLicenseAdmin.ISLicDetailsRow;
                if (detailRow != null) 
                { 
                    if ((GetAllowedActionsForState(
                            (ActiveStates)detailRow.ActiveState, 
                            (LicenseIDs)(detailRow.LicenseID/100), 
                            (LicenseRuntimes)(detailRow.LicenseID%100)) & AllowedActions.Move) == 0)
                    {
                        string licenseText = "\n" + MultiLang.Text("LICADM.LicenseEntry");
                        licenseText = licenseText + detailRow.ProductIDText + " (" + detailRow.LicenseCode + ")";
                        XtraMessageBox.Show(lookAndFeel.LookAndFeel,
                            MultiLang.Text("LICADM.MustNotMove") + licenseText,
                            MultiLang.Text("LICADM.LicenseAdmin"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // Only an address that UpdateAddressFromText accepts goes on to the conflict
                    // scan and the MoveNetAdr command; otherwise nothing is queued.
                    if (dsLicenses.ISLicDetails.UpdateAddressFromText(this, detailRow, rowLicenseInfos))
                    {
                        // dieses flag hindert die GridView daran, bei einem Wertewechsel sofort die Änderungen an das Backend zu senden
                        // NOKIS-40842
                        editValueChangingBegin = true;                        
                        // The scan runs only for a SIS2 server with the row's server number, and
                        // only over its cards of type 88. btnSyncBoth is enabled after the first
                        // matching server, and the loop then stops.
                        foreach (DataSetLicenseAdmin.IntercomServersRow isrow in dsLicenses.IntercomServers)
                        {
                            if (isrow.Type == (int)IntercomServerTypes.SIS2 && isrow.ISNr == detailRow.ISNr)
                            {
                                foreach (DataSetLicenseAdmin.ISCardsRow icrow in isrow.GetISCardsRows())
                                {
                                    if (icrow.CardType == 88)
                                    {
                                        foreach (DataSetLicenseAdmin.ISLicDetailsRow detailsrow in icrow.GetISLicDetailsRows())
                                        {
                                            if (detailsrow.Address == detailRow.Address)
                                            {

                                                // Another detail with the same address conflicts if
                                                // it sits in another slot, or in the same slot with
                                                // another licence index. For example, slot 2 index 0
                                                // and slot 3 sharing an address is rejected. Only
                                                // the row itself, same slot and same index, passes.
                                                if (detailsrow.Slot != detailRow.Slot || (detailsrow.Slot == detailRow.Slot && detailsrow.LicenseIndex != detailRow.LicenseIndex))
                                                {
                                                    XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.LicenseAlreadyAssignedToAddress", detailRow.AddressText), MultiLang.Text("LICADM.LicenseAdmin"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                    // On a conflict the text is restored from oldValue
                                                    // and no command is queued.
                                                    detailRow.AddressText = oldValue;
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }

                                btnSyncBoth.Enabled = true;
                                break;
                            }
                        }                        

                        // Queued for every server type once the address is accepted and no
                        // conflict was found.
                        HandleLicense(detailRow, SyncCommandTypes.MoveNetAdr, ActiveStates.Unknown);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the menu only for clicks on a detail row. Focus moves to that row, and the card
        /// grid's focus moves to the detail's source row, so menu commands act on the clicked
        /// licence.
        /// </summary>
        private void gridViewISDetail_ShowGridMenu(object sender, GridMenuEventArgs e)
        {
            GridView gridViewDetail = sender as GridView;
            if (gridViewDetail == null)
            {
                return;
            }

            GridHitInfo hitInfo = gridViewDetail.CalcHitInfo(e.Point);

            if (hitInfo == null || !hitInfo.InRow)
            {
                return;
            }

            gridViewDetail.FocusedRowHandle = hitInfo.RowHandle;
            gridViewISCards.FocusedRowHandle = gridViewDetail.SourceRowHandle;

            DataSetLicenseAdmin.ISLicDetailsRow row = 
                gridViewDetail.GetDataRow(hitInfo.RowHandle) as DataSetLicenseAdmin.ISLicDetailsRow;

            if (row != null)
            {
                AllowedActions allowedActions = GetAllowedActionsForState(
                    (ActiveStates)row.ActiveState,
                    (LicenseIDs)(row.LicenseID / 100), 
                    (LicenseRuntimes)(row.LicenseID % 100));

                barbtnISDetailActivate.Enabled = (allowedActions & AllowedActions.Activate) != 0;

                // For a SIS licence that cannot be deactivated, Deactivate is disabled and
                // entering an activation code is enabled even if the state rules do not allow it.
                if (IsNotDeactivateableSISLicense(row))
                {
                    barbtnISDetailDeactivate.Enabled = false;
                    allowedActions |= AllowedActions.EnterActivationCode;
                }
                else
                {
                    barbtnISDetailDeactivate.Enabled = (allowedActions & AllowedActions.Deactivate) != 0;
                }

                barbtnISDetailDetach.Enabled = (allowedActions & AllowedActions.Detach) != 0;
                barbtnISDetailEnterCode.Enabled = (allowedActions & AllowedActions.EnterActivationCode) != 0;
                barbtnISDetailRemoveCodes.Enabled = (allowedActions & AllowedActions.RemoveActivationCode) != 0;
                barbtnISDetailShowDeactCode.Enabled = (allowedActions & AllowedActions.ShowDeactivationCode) != 0;
                barbtnISDetailCancel.Enabled = (allowedActions & AllowedActions.CancelOperation) != 0;

                // e.Point is converted to screen coordinates through gridISDetail before the popup
                // is shown.
                popupMenuISDetail.ShowPopup(gridISDetail.PointToScreen(e.Point));
            }
        }

        /// <summary>
        /// The Detach item and the Deactivate item both call DetachCurrentLicense.
        /// </summary>
        private void barbtnISDetailDetach_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DetachCurrentLicense();
        }

        private void btnSyncBoth_Click(object sender, EventArgs e)
        {
            DoSynchronisation(Lanbevel.Communication.MessageLayer.SyncDirections.BothDirections);
        }

        private void chkInactiveFilter_CheckedChanged(object sender, EventArgs e)
        {
            UpdateDetailFilter();
            ExpandAllMasterRows();
        }

        /// <summary>
        /// Every docking attempt is cancelled, so the panels cannot be redocked.
        /// </summary>
        private void dockManager_StartDocking(object sender, DevExpress.XtraBars.Docking.DockPanelCancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// The detail filter is updated before the matching server rows are expanded.
        /// </summary>
        private void treeISList_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            UpdateDetailFilter();
            ExpandFocusedNode();
        }

        private void ExpandFocusedNode()
        {
            if (treeISList.FocusedNode != null)
            {
                DataRowView row = treeISList.GetDataRecordByNode(treeISList.FocusedNode) as DataRowView;
                if (row != null)
                {
                    DataSetLicenseAdmin.ISTreeDataRow treeRow = row.Row as DataSetLicenseAdmin.ISTreeDataRow;
                    if (treeRow != null)
                    {
                        // Every server row whose number equals the tree node's is re-expanded,
                        // scanning from last to first. A tree row with a null server number
                        // expands nothing.
                        for (int i = gridViewISList.RowCount - 1; i >= 0; i--)
                        {
                            DataSetLicenseAdmin.IntercomServersRow isrow = gridViewISList.GetDataRow(i) as DataSetLicenseAdmin.IntercomServersRow;
                            if (isrow != null && !treeRow.IsISNrNull() && isrow.ISNr == treeRow.ISNr)
                            {
                                this.ExpandSingleRow(i);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collapsing and then expanding rebuilds the first detail view, at index 0. Each of that
        /// view's own rows is then collapsed and expanded the same way.
        /// </summary>
        private void ExpandSingleRow(int row)
        {
            if (gridViewISList == null || (row < 0 || row > gridViewISList.RowCount))
            {
                return;
            }

            gridViewISList.CollapseMasterRow(row);
            gridViewISList.ExpandMasterRow(row);

            GridView gridViewDetail = gridViewISList.GetDetailView(row, 0) as GridView;
            if (gridViewDetail != null)
            {
                for (int i = gridViewDetail.RowCount - 1; i >= 0; i--)
                {
                    gridViewDetail.CollapseMasterRow(i);
                    gridViewDetail.ExpandMasterRow(i);
                }
            }
        }

        private void btnGetData_Click(object sender, EventArgs e)
        {
            // The button takes the online path. DoGetLicenseDataForCurrentServers instead includes
            // every server in the dataset without an online check.
            DoGetLicenseDataForOnlineServers();
        }

        private void DoGetLicenseDataForCurrentServers()
        {
            if (!HasISConnection())
            {
                return;
            }

            IList<IISNr> selectedISs = new List<IISNr>();

            // get all servers and include them in login
            foreach (DataSetLicenseAdmin.IntercomServersRow row in dsLicenses.IntercomServers)
            {
                selectedISs.Add(new ISNr(row.ISNr));
            }

            DoGetLicenseData(selectedISs);
        }

        private bool HasISConnection()
        {
            // A failed DoConnect shows the no-connection error tied to btnGetData and stops the
            // caller.
            if (!isLicenseAdmin.DoConnect())
            {
                ShowToolErrorInfo(LicenseAdminError.ErrorNoISConnected, "LICADM.NoISConnected", btnGetData);
                return false;
            }

            return true;
        }

        private void DoGetLicenseDataForOnlineServers()
        {
            if (!HasISConnection())
            {
                return;
            }

            // get all servers and look if they are online and include them in login
            IOnlineIntercomServers onlineIntercomServers = isLicenseAdmin.GetOnlineIntercomServers();

            // The online list is applied to the form before filtering. ShowErrorInfo is reset, and
            // each online server also gets its SIS master state set. A null list leaves the
            // selection empty, so DoGetLicenseData returns at once.
            this.UpdateISs(onlineIntercomServers);
            ShowErrorInfo = false;

            IList<IISNr> selectedISs = new List<IISNr>();

            if (onlineIntercomServers != null)
            {
                foreach (IOnlineIntercomServer onlineIntercomServer in onlineIntercomServers)
                {
                    if (onlineIntercomServer.IsOnline)
                    {
                        selectedISs.Add(onlineIntercomServer.ISNr);
                        this.SetSisMasterState(onlineIntercomServer.ISNr);
                    }
                }
            }

            DoGetLicenseData(selectedISs);
        }

        private void DoGetLicenseData(IList<IISNr> selectedISs)
        {
            // An empty selection starts nothing. The check below looks for any selected server
            // with pending sync tasks and stops at the first match.
            if (selectedISs.Count <= 0)
            {
                return;
            }

            if (selectedISs.Count > 0)
            {
                IList<IISNr> pendingSyncISs = syncTasks.GetAffectedISs();
                bool pendingSync = false;
                foreach (IISNr selectedIS in selectedISs)
                {
                    foreach (IISNr pendingSyncIS in pendingSyncISs)
                    {
                        if (pendingSyncIS.CompareTo(selectedIS) == 0)
                        {
                            pendingSync = true;
                            break;
                        }
                    }

                    if (pendingSync)
                    {
                        break;
                    }
                }

                // Fetching new data would drop the pending sync work, so the user must confirm.
                // The dialog defaults to No, and No cancels the fetch.
                if ((pendingSync == true) &&
                    (XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.GetLosingSync"),
                        MultiLang.Text("LICADM.LicenseAdmin"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No))
                {
                    return;
                }
            }

            IList<IISPasswd> passwords = new List<IISPasswd>();
            foreach (IISNr isNr in selectedISs)
            {
                // GetISPassword returning null yields an entry without a password; any other value
                // is wrapped in a Passwd.
                string passwd = GetISPassword(isNr);
                IISPasswd isPasswd;
                if (passwd != null)
                {
                    isPasswd = new ISAndPassword(isNr, new Passwd(passwd));
                }
                else
                {
                    isPasswd = new ISAndPassword(isNr);
                }

                passwords.Add(isPasswd);
            }

            // Event handlers are registered, progress reset and DialogState set to GetData before
            // GetLicenseData starts, so the form is ready for the events the fetch raises.
            RegisterOnEvents();
            SetProgress(0);

            DialogState = DialogStates.GetData;
            isLicenseAdmin.GetLicenseData(passwords, _storage, true);
        }

        private void timerResetProgress_Elapsed(object sender, ElapsedEventArgs e)
        {
            // When raised off the UI thread, the same method is re-dispatched with the same
            // arguments through SafeInvokeHelper before any control is touched.
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), sender, e);
                return;
            }

            SetProgress(0);
            // Stopping the timer makes it reset the progress only once per start.
            timerResetProgress.Stop();
        }

        private void barbtnISDetailCancel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            CancelCurrentOperation();
        }

        private void barbtnISDetailActivate_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            HandleCurrentLicense(SyncCommandTypes.Activate, ActiveStates.Activated);
        }

        private void barbtnISDetailDeactivate_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DetachCurrentLicense();
        }
        #endregion
    }
}
