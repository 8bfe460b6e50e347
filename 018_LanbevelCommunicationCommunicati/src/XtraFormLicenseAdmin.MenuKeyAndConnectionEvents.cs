/*
 * Handles the license-admin form's menu commands, keyboard copy/paste, grid selection and cell
 * drawing, and the license-server connectivity test. The detail-menu handlers look up the focused
 * license row, its license info and a pending sync task, show a code dialog, then change the
 * license data, the row's active state and the task before refreshing the sync buttons through
 * HandleSyncButtons. Copy and paste share the _copypaste list: Ctrl+X fills it and puts only a
 * format marker with a count on the clipboard, and Ctrl+V uses that marker to choose between
 * attaching, moving or detaching. The isSelectionProcessed flag keeps selection clearing in detail
 * views from re-entering itself. The connectivity test runs on a background thread, tries a
 * fallback check if the first one fails, and then re-enables the buttons and closes the waiting
 * dialog on the UI thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Runtime;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTreeList;
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Proxy;
using Lanbevel.Communication.ProxyCCT;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils;
using Lanbevel.Utils.UI.Forms;


namespace Lanbevel.Communication.CommunicationCCT
{
    public partial class XtraFormLicenseAdmin : XtraForm, ITextTranslation
    {
        #region Events


        #region CI Detail Menu
        /// <summary>
        /// Shows the deactivation code of the focused license and, once the user confirms, drops
        /// that code and its pending sync task. It stops without a message if there is no focused
        /// row, no license info for the row's Guid, no live data, no serial number for the IS, or
        /// no RemoveDeactCode task for this IS and license index.
        /// </summary>
        private void barbtnISDetailShowDeactCode_ItemClick(object sender, ItemClickEventArgs e)
        {
            DataSetLicenseAdmin.ISLicDetailsRow detailRow = GetFocusedDetailRow();
            if (detailRow != null)
            {
                ILicenseInfo licInfo = null;
                if (!rowLicenseInfos.TryGetValue(detailRow.Guid, out licInfo))
                    return;

                if (licInfo.LiveData == null)
                    return;


                IISNr isNr = new ISNr(detailRow.ISNr);
                int serNrLow;
                int serNrHigh;
                // The low and high serial parts are both needed below to build the encrypted IS
                // serial shown in the dialog.
                if (!dsLicenses.IntercomServers.GetSerialNrForIS(isNr, out serNrLow, out serNrHigh))
                    return;

                // check if the sync info has removed this task, or if this license does not need a sync info 
                ILicAdminSyncTask syncTask = syncTasks.HasSyncCommandForISLic(isNr, detailRow.LicenseIndex, SyncCommandTypes.RemoveDeactCode);
                if (syncTask == null)
                    return;

                // The low part is padded to eight digits before the checksum is added, for example
                // 1234 becomes "00001234".
                string encryptedISSN = LicenseKeyConstants.SerialNumberAndChecksum(serNrLow.ToString("00000000"), serNrHigh);
                string fullLicString = LicenseKeyConstants.GetFullLicenseString(licInfo.LiveData.ProductID,
                                                                                licInfo.LiveData.LicenseType,
                                                                                licInfo.LiveData.SerialNumber, licInfo.LiveData.LicChecksum);
                // The product ID is padded to three digits, so 7 becomes "007".
                string productID = licInfo.LiveData.ProductID.ToString("000");

                // The code is "T" plus the product ID, followed by the first 20 characters of the
                // stored code in five dash-separated groups of four. For example, product 7 with
                // code "AAAABBBBCCCCDDDDEEEE" gives "T007AAAA-BBBB-CCCC-DDDD-EEEE". Without a
                // stored code only "T007" is shown. A stored code shorter than 20 characters makes
                // Substring throw.
                string deactCode = "T" + productID;
                if(licInfo.DeactCode != null)
                    deactCode += licInfo.DeactCode.Code.Substring(0, 4) + "-"
                               + licInfo.DeactCode.Code.Substring(4, 4) + "-"
                               + licInfo.DeactCode.Code.Substring(8, 4) + "-"
                               + licInfo.DeactCode.Code.Substring(12, 4) + "-"
                               + licInfo.DeactCode.Code.Substring(16, 4);

                XtraFormShowDeactCode form = new XtraFormShowDeactCode(lookAndFeel);
                form.ISSerial = encryptedISSN;
                form.LicenseKey = fullLicString;
                form.DeactCode = deactCode;
                form.ProductID = productID;

                // Nothing changes unless the dialog returns OK and the user then answers Yes. No
                // is the default button, so pressing Enter by accident keeps the code.
                if (form.ShowDialog() == DialogResult.OK)
                {
                    if (XtraMessageBox.Show(lookAndFeel.LookAndFeel,
                            MultiLang.Text("LICADM.WantRemoveDeactCode"),
                            MultiLang.Text("LICADM.RemoveDeactCode"),
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button2) == DialogResult.No)
                        return;

                    // The deactivation entry is removed from the license data and the row state is
                    // updated. The sync task is then taken out of syncTasks, so no later lookup
                    // finds it and the sync buttons no longer count it.
                    licInfo.RemoveDataOfType(LicenseEntryTypes.Deactivation);
                    dsLicenses.ISLicDetails.SetActiveState(this, detailRow, ActiveStates.NoDeactivationCode);

                    ((ICollection<ILicAdminSyncTask>)syncTasks).Remove(syncTask);

                    // check the 2 buttons
                    HandleSyncButtons();
                }
            }
        }

        /// <summary>
        /// Lets the user enter or edit the activation code of the focused license and records the
        /// result as a pending EnterActivationCode sync task. It needs the license info, live data
        /// and an existing activation-related task, except on a PSTN gateway IS, where a new task
        /// can be created.
        /// </summary>
        private void barbtnISDetailEnterCode_ItemClick(object sender, ItemClickEventArgs e)
        {
            DataSetLicenseAdmin.ISLicDetailsRow detailRow = GetFocusedDetailRow();
            if (detailRow != null)
            {
                ILicenseInfo licInfo = null;
                if (!rowLicenseInfos.TryGetValue(detailRow.Guid, out licInfo))
                    return;

                if (licInfo.LiveData == null)
                    return;

                IISNr isNr = new ISNr(detailRow.ISNr);
                int serNrLow;
                int serNrHigh;
                // If no serial number is found, the handler still continues unless the low part
                // came back as 0.
                if (!dsLicenses.IntercomServers.GetSerialNrForIS(isNr, out serNrLow, out serNrHigh))
                {
                    if (serNrLow == 0)
                        return;
                }

                // check if the sync info has removed this task, or if this license does not need a sync info 
                ILicAdminSyncTask syncTask = syncTasks.HasSyncCommandForISLic(isNr, detailRow.LicenseIndex, SyncCommandTypes.RemoveActivationCode);
                IntercomServerTypes isType = dsLicenses.IntercomServers.GetISType(isNr);
                if (syncTask == null)
                {
                    syncTask = syncTasks.HasSyncCommandForISLic(isNr, detailRow.LicenseIndex, SyncCommandTypes.EnterActivationCode);
                }
                // Without an existing task, only a PSTN gateway IS goes on; every other IS type
                // stops here.
                if (syncTask == null && isType != IntercomServerTypes.PSTNGatewayIS)
                    return;

                string encryptedISSN = LicenseKeyConstants.SerialNumberAndChecksum(serNrLow.ToString("00000000"), serNrHigh);
                string fullLicString = LicenseKeyConstants.GetFullLicenseString(licInfo.LiveData.ProductID,
                                                                                licInfo.LiveData.LicenseType,
                                                                                licInfo.LiveData.SerialNumber, licInfo.LiveData.LicChecksum);
                string productID = licInfo.LiveData.ProductID.ToString("000");

                // The prefill is built the same way as the deactivation code: "T", the three-digit
                // product ID, then five dash-separated groups of four from the stored code if one
                // exists.
                string activationCode = "T" + productID;
                if(licInfo.ActCode != null)
                    activationCode += licInfo.ActCode.Code.Substring(0, 4) + "-"
                                    + licInfo.ActCode.Code.Substring(4, 4) + "-"
                                    + licInfo.ActCode.Code.Substring(8, 4) + "-"
                                    + licInfo.ActCode.Code.Substring(12, 4) + "-"
                                    + licInfo.ActCode.Code.Substring(16, 4);

                XtraFormEnterActCode form = new XtraFormEnterActCode(lookAndFeel);
                form.ISSerial = encryptedISSN;
                form.LicenseKey = fullLicString;
                form.ActCode = activationCode;
                form.ProductID = productID;

                if (form.ShowDialog() == DialogResult.OK)
                {
                    // If the license has no activation code yet, a new one is created and added to
                    // LicenseData before the code from the dialog is stored.
                    ILicActivationCode licActCode = licInfo.ActCode;
                    if (licInfo.ActCode == null)
                    {
                        licActCode = new LicActivationCode(true);  // true = for CIS
                        licInfo.LicenseData.Add(licActCode);
                    }

                    licActCode.Code = form.ActCode;
                    // The row is marked as waiting for activation sync before any task exists; a
                    // newly created task must be set up after this.
                    dsLicenses.ISLicDetails.SetActiveState(this, detailRow, ActiveStates.SyncActivation);

                    // create a new sync task
                    if (syncTask == null)
                    {
                        // A new task is only needed in the PSTN gateway case, where no existing
                        // task was found. If it cannot be created, a warning is shown and the
                        // handler returns without refreshing the sync buttons.
                        if (!CreateNewTask(detailRow, SyncCommandTypes.EnterActivationCode, out syncTask))
                        {
                            XtraMessageBox.Show(lookAndFeel.LookAndFeel,
                                MultiLang.Text("LICADM.TaskActionFailed"),
                                MultiLang.Text("LICADM.LicenseAdmin"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                            return;
                        }
                    }
                    // Setting the command covers both a reused RemoveActivationCode task and a
                    // freshly created one.
                    syncTask.SyncCommand = SyncCommandTypes.EnterActivationCode;

                    // check the 2 buttons
                    HandleSyncButtons();
                }
            }
        }

        /// <summary>
        /// Removes an activation code that is still waiting for sync. It needs a pending
        /// EnterActivationCode task, live data and an activation code, and asks for confirmation
        /// with No as the default.
        /// </summary>
        private void barbtnISDetailRemoveCodes_ItemClick(object sender, ItemClickEventArgs e)
        {
            DataSetLicenseAdmin.ISLicDetailsRow detailRow = GetFocusedDetailRow();
            if (detailRow != null)
            {
                ILicenseInfo licInfo = null;
                if (!rowLicenseInfos.TryGetValue(detailRow.Guid, out licInfo))
                    return;

                IISNr isNr = new ISNr(detailRow.ISNr);

                // check if the sync info has removed this task, or if this license does not need a sync info 
                ILicAdminSyncTask syncTask = syncTasks.HasSyncCommandForISLic(isNr, detailRow.LicenseIndex, SyncCommandTypes.EnterActivationCode);
                if (syncTask == null)
                    return;

                if (licInfo.LiveData == null || licInfo.ActCode == null)
                    return;

                if (XtraMessageBox.Show(lookAndFeel.LookAndFeel, 
                        MultiLang.Text("LICADM.WantRemoveActCode"), 
                        MultiLang.Text("LICADM.RemoveActCode"), 
                        MessageBoxButtons.YesNo, 
                        MessageBoxIcon.Question, 
                        MessageBoxDefaultButton.Button2) == DialogResult.No)
                    return;

                // The activation data is dropped and the row goes back to LicenseOK. The same task
                // is kept but switched to RemoveActivationCode, so the Enter Code handler can find
                // it again and switch it back.
                licInfo.RemoveDataOfType(LicenseEntryTypes.Activation);
                dsLicenses.ISLicDetails.SetActiveState(this, detailRow, ActiveStates.LicenseOK);

                syncTask.SyncCommand = SyncCommandTypes.RemoveActivationCode;

                // check the 2 buttons
                HandleSyncButtons();
            }
        }
        #endregion CI Detail Menu

        #region Tb Licenses
        private void btnCreateTempLic_Click(object sender, EventArgs e)
        {
            // The dialog gets this form and the shared dataset, so any changes it makes go
            // straight into dsLicenses.
            XtraFormCreateTempLic form = new XtraFormCreateTempLic(this, dsLicenses, lookAndFeel);
            form.ShowDialog();
        }

        /// <summary>
        /// Ctrl+X collects the selected license-pool rows into _copypaste. Ctrl+V here handles only
        /// IS detail rows that were copied earlier, and detaches them from their IS.
        /// </summary>
        private void gridLicenses_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.X)
            {  // CTRL + x
                // COPY
                _copypaste.Clear();
                int[] selectedIndexes = gridViewLicences.GetSelectedRows();
                foreach (int index in selectedIndexes)
                {
                    DataSetLicenseAdmin.LicensePoolRow row = gridViewLicences.GetDataRow(index) as DataSetLicenseAdmin.LicensePoolRow;
                    if (row != null)
                    {
                        _copypaste.Add(row);
                    }
                }
                if (_copypaste.Count > 0)
                {
                    // write to clip board
                    System.Windows.Forms.DataFormats.Format format = DataFormats.GetFormat("LicenseAdmin_LicenseKeys");
                    DataObject data = new DataObject();
                    data.SetData(format.Name, _copypaste.Count.ToString());
                    Clipboard.SetDataObject(data);
                    e.Handled = true;
                }
            }
            else if (e.Control && e.KeyCode == Keys.V)
            {  // CTRL + v
                // PASTE
                IDataObject obj = Clipboard.GetDataObject();
                // Pool-license rows pasted back into the pool grid are ignored; only detail rows
                // taken from _copypaste lead to a detach.
                if (obj != null && obj.GetDataPresent("LicenseAdmin_LicenseDetailKeys"))
                {
                    // collect the license
                    List<DataSetLicenseAdmin.ISLicDetailsRow> licDetails = new List<DataSetLicenseAdmin.ISLicDetailsRow>();
                    foreach (object entry in _copypaste)
                    {
                        DataSetLicenseAdmin.ISLicDetailsRow licRow = entry as DataSetLicenseAdmin.ISLicDetailsRow;
                        if (licRow != null)
                            licDetails.Add(licRow);
                    }
                    if (licDetails.Count > 0)
                    {
                        DetachLicenses(licDetails);
                    }
                }
            }
        }
        #endregion Tb Licenses

        #region Tb IS Detail
        /// <summary>
        /// Ctrl+X copies the selected IS detail rows from every view of the detail grid. Ctrl+V
        /// takes the focused IS, card or detail row as the target and either attaches copied pool
        /// licenses to it or moves copied detail rows there.
        /// </summary>
        private void gridISDetail_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.X)
            {  // CTRL + x
                // COPY
                _copypaste.Clear();
                // Each level of the master-detail grid has its own view, so the selections of
                // every view are collected.
                foreach (GridView gView in gridISDetail.Views)
                {
                    int[] selectedIndexes = gView.GetSelectedRows();
                    foreach (int index in selectedIndexes)
                    {
                        DataSetLicenseAdmin.ISLicDetailsRow row = gView.GetDataRow(index) as DataSetLicenseAdmin.ISLicDetailsRow;
                        if (row != null)
                        {
                            _copypaste.Add(row);
                        }
                    }
                }
                if (_copypaste.Count > 0)
                {
                    // write to clip board
                    System.Windows.Forms.DataFormats.Format format = System.Windows.Forms.DataFormats.GetFormat("LicenseAdmin_LicenseDetailKeys");
                    DataObject data = new DataObject();
                    data.SetData(format.Name, _copypaste.Count.ToString());
                    Clipboard.SetDataObject(data);
                    e.Handled = true;
                }
            }
            else if (e.Control && e.KeyCode == Keys.V)
            {  // CTRL + v
                // PASTE
                GridView fView = gridISDetail.FocusedView as GridView;
                if (fView == null)
                    return;

                IISNr isNr = null;
                string encryptedISSN = string.Empty;
                IntercomServerTypes isType = IntercomServerTypes.UnknownType;
                byte cardSlot = 0;
                // The target IS, encrypted serial, type and card slot come from whichever view has
                // focus. An IS-level row always means slot 0, while card and detail rows supply
                // their own slot. For any other view name the starting values stay: a null IS
                // number, an empty serial, UnknownType and slot 0.
                switch (fView.Name)
                {
                    case "gridViewISList":
                        DataSetLicenseAdmin.IntercomServersRow isRow = fView.GetDataRow(fView.FocusedRowHandle) as DataSetLicenseAdmin.IntercomServersRow;
                        if (isRow == null)
                            return;

                        isNr = new ISNr(isRow.ISNr);
                        encryptedISSN = isRow.SerialNr;
                        isType = (IntercomServerTypes)isRow.Type;
                        cardSlot = 0;
                        break;

                    case "gridViewISCards":
                        DataSetLicenseAdmin.ISCardsRow cardRow = fView.GetDataRow(fView.FocusedRowHandle) as DataSetLicenseAdmin.ISCardsRow;
                        if (cardRow == null)
                            return;

                        isNr = new ISNr(cardRow.ISNr);
                        encryptedISSN = cardRow.IntercomServersRow.SerialNr;
                        isType = (IntercomServerTypes)cardRow.ISType;
                        cardSlot = cardRow.Slot;
                        break;

                    case "gridViewISDetail":
                        DataSetLicenseAdmin.ISLicDetailsRow detailRow = fView.GetDataRow(fView.FocusedRowHandle) as DataSetLicenseAdmin.ISLicDetailsRow;
                        if (detailRow == null)
                            return;

                        isNr = new ISNr(detailRow.ISNr);
                        encryptedISSN = detailRow.ISCardsRowParent.IntercomServersRow.SerialNr;
                        isType = (IntercomServerTypes)detailRow.ISCardsRowParent.ISType;
                        cardSlot = detailRow.Slot;
                        break;
                }

                IDataObject obj = Clipboard.GetDataObject();
                // Pool licenses are attached only after the user confirms. Detail rows are moved
                // one by one through HandleLicDragDrop, the same path a drag and drop takes.
                if (obj != null && obj.GetDataPresent("LicenseAdmin_LicenseKeys"))
                {
                    // what to do?
                    // collect the license
                    List<DataSetLicenseAdmin.LicensePoolRow> licInfos = new List<DataSetLicenseAdmin.LicensePoolRow>();
                    foreach (object entry in _copypaste)
                    {
                        DataSetLicenseAdmin.LicensePoolRow licRow = entry as DataSetLicenseAdmin.LicensePoolRow;
                        if (licRow != null)
                            licInfos.Add(licRow);
                    }
                    if (licInfos.Count > 0)
                    {
                        // sure?
                        if (XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.AskAttachLic"), MultiLang.Text("LICADM.LicenseAdmin"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            AttachSelectedLicenses(isNr, isType, cardSlot, licInfos);
                        }
                    }
                }
                else if (obj != null && obj.GetDataPresent("LicenseAdmin_LicenseDetailKeys"))
                {
                    // move?
                    // collect the license
                    List<DataSetLicenseAdmin.ISLicDetailsRow> licDetails = new List<DataSetLicenseAdmin.ISLicDetailsRow>();
                    foreach (object entry in _copypaste)
                    {
                        DataSetLicenseAdmin.ISLicDetailsRow licRow = entry as DataSetLicenseAdmin.ISLicDetailsRow;
                        if (licRow != null)
                            licDetails.Add(licRow);
                    }
                    if (licDetails.Count > 0)
                    {
                        // move them all to target IS
                        foreach (DataSetLicenseAdmin.ISLicDetailsRow ldrow in licDetails)
                        { 
                            HandleLicDragDrop(isNr, cardSlot, encryptedISSN, ldrow);
                        }
                    }
                }
            }
        }
        #endregion Tb IS Detail

        #region Tb IS List
        /// <summary>
        /// Paste target in the IS tree: the focused node must be backed by an ISTreeDataRow with an
        /// IS number. A node without a slot counts as slot 0, that is the IS itself. The clipboard
        /// marker then decides between attaching pool licenses and moving detail rows, as in the
        /// detail grid.
        /// </summary>
        private void treeISList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.V)
            {  // CTRL + v
                // PASTE
                // 1. determine this machine
                // 2. get the relevant drop target
                DataRowView drv = treeISList.GetDataRecordByNode(treeISList.FocusedNode) as DataRowView;
                if (drv == null)
                    return;

                DataSetLicenseAdmin.ISTreeDataRow isRow = drv.Row as DataSetLicenseAdmin.ISTreeDataRow;
                if (isRow == null)
                    return;
                // Tree rows that are not an IS have a null IS number, and nothing can be pasted
                // onto them.
                if (isRow.IsISNrNull())  // no IS? return
                    return;

                byte isNr = isRow.ISNr;
                string encrSerNumb = isRow.SerialNr;
                IntercomServerTypes isType = (IntercomServerTypes)isRow.ISType;
                byte cardSlot = 0;
                if (isRow.IsSlotNull())
                    cardSlot = 0;
                else
                    cardSlot = isRow.Slot;

                IDataObject obj = Clipboard.GetDataObject();
                if (obj != null && obj.GetDataPresent("LicenseAdmin_LicenseKeys"))
                {
                    // what to do?
                    // collect the license
                    List<DataSetLicenseAdmin.LicensePoolRow> licInfos = new List<DataSetLicenseAdmin.LicensePoolRow>();
                    foreach (object entry in _copypaste)
                    {
                        DataSetLicenseAdmin.LicensePoolRow licRow = entry as DataSetLicenseAdmin.LicensePoolRow;
                        if (licRow != null)
                            licInfos.Add(licRow);
                    }
                    if (licInfos.Count > 0)
                    {
                        // sure?
                        if (XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.AskAttachLic"), MultiLang.Text("LICADM.LicenseAdmin"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            AttachSelectedLicenses(new ISNr(isNr), isType, cardSlot, licInfos);
                        }
                    }
                }
                else if (obj != null && obj.GetDataPresent("LicenseAdmin_LicenseDetailKeys"))
                {
                    // move?
                    // collect the license
                    List<DataSetLicenseAdmin.ISLicDetailsRow> licDetails = new List<DataSetLicenseAdmin.ISLicDetailsRow>();
                    foreach (object entry in _copypaste)
                    {
                        DataSetLicenseAdmin.ISLicDetailsRow licRow = entry as DataSetLicenseAdmin.ISLicDetailsRow;
                        if (licRow != null)
                            licDetails.Add(licRow);
                    }
                    if (licDetails.Count > 0)
                    {
                        // move them all to target IS
                        foreach (DataSetLicenseAdmin.ISLicDetailsRow ldrow in licDetails)
                        { 
                            HandleLicDragDrop(new ISNr(isNr), cardSlot, encrSerNumb, ldrow);
                        }
                    }
                }
            }
        }
        #endregion Tb IS List
        #region Tb IS Cards

        private void gridViewISList_MasterRowExpanded(object sender, CustomMasterRowEventArgs e)
        {
        }

        /// <summary>
        /// When a card row is expanded, its new detail view starts with nothing selected. The flag
        /// is set during ClearSelection so the SelectionChanged handler does not react to this
        /// clearing.
        /// </summary>
        private void gridViewISCards_MasterRowExpanded(object sender, CustomMasterRowEventArgs e)
        {
            // this avoids having a selection in a detail view
            isSelectionProcessed = true;
            GridView currentParent = sender as GridView;
            GridView viewInDetail = currentParent.GetDetailView(e.RowHandle, e.RelationIndex) as GridView;
            viewInDetail.ClearSelection();
            isSelectionProcessed = false;
        }

        #endregion Tb IS Cards
        #region Tb IS Detail

        /// <summary>
        /// Keeps the selection to a single detail view: when a view's selection is refreshed, every
        /// other detail view of the same grid control is cleared. The flag stops the
        /// SelectionChanged events raised by those ClearSelection calls from running this loop
        /// again.
        /// </summary>
        private void gridViewISDetail_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            if (isSelectionProcessed)
                return;

            if (e.Action == CollectionChangeAction.Refresh)
            {
                isSelectionProcessed = true;
                GridView currentParent = sender as GridView;
                GridView currentSource = currentParent.SourceView as GridView;
                GridControl gridControl = currentParent.GridControl;
                for (int i = 0; i < gridControl.Views.Count; i++)
                {
                    if (!gridControl.Views[i].IsDetailView)
                        continue;

                    if (gridControl.Views[i] != currentParent)
                    {
                        GridView first = gridControl.Views[i] as GridView;
                        if (first != null)
                            first.ClearSelection();
                    }
                }

                isSelectionProcessed = false;
            }
        }

        /// <summary>
        /// A plain click clears the selection in all other detail views. With Ctrl, Shift or
        /// another modifier held, the click is skipped so selections in several views are kept.
        /// </summary>
        private void gridViewISDetail_Click(object sender, EventArgs e)
        {
            if (Control.ModifierKeys != Keys.None)
                return;

            isSelectionProcessed = true;

            GridView currentParent = sender as GridView;
            GridView currentSource = currentParent.SourceView as GridView;
            GridControl gridControl = currentParent.GridControl;
            for (int i = 0; i < gridControl.Views.Count; i++)
            {
                if (!gridControl.Views[i].IsDetailView)
                    continue;

                if (gridControl.Views[i] != currentParent)
                {
                    GridView first = gridControl.Views[i] as GridView;
                    first.ClearSelection();
                }
            }

            isSelectionProcessed = false;
        }

        #endregion Tb IS Detail

        #endregion Events

        #region Buttons


        /// <summary>
        /// The pending sync tasks are copied into the dataset's SyncInfo first, because the info
        /// form only receives dsLicenses.
        /// </summary>
        private void btnSyncInfo_Click(object sender, EventArgs e)
        {
            dsLicenses.SyncInfo.AddTasks(syncTasks);
            XtraFormSyncInfo form = new XtraFormSyncInfo(dsLicenses);
            form.ShowDialog();
        }

        #endregion Buttons

        #region XtraFormLicenseAdmin

        /// <summary>
        /// While Ctrl and Shift are both held, each letter or digit key is added to
        /// easterEggString. When the collected text equals easterEggCIMenu, the Sync Info button's
        /// visibility is toggled and the text is reset. Any key press without both modifiers clears
        /// the text. A key value maps straight to its character, so Keys.A becomes 'A' and Keys.D5
        /// becomes '5'.
        /// </summary>
        private void XtraFormLicenseAdmin_KeyDown(object sender, KeyEventArgs e)
        {
            // developer menu
            if (e.Control && e.Shift)
            {
                if (Char.IsLetterOrDigit((char)e.KeyCode))
                    easterEggString += ((char)e.KeyCode).ToString();
                if (easterEggString == easterEggCIMenu)
                {
                    btnSyncInfo.Visible = !btnSyncInfo.Visible;
                    easterEggString = "";
                }
            }
            else
            {
                easterEggString = "";
            }

        }

        #endregion XtraFormLicenseAdmin

        #region Static Helpers
        /// <summary>
        /// Runs the action directly on the calling thread and returns once it has finished.
        /// </summary>
        private static void ExecuteAsyncAction(Action action)
        {
            action.Invoke();
        }
        #endregion Static Helpers

        #region Cell Custom Drawing

        /// <summary>
        /// In the first visible column of a card row with no detail rows, the cell's button
        /// rectangle is emptied, so no expand button is drawn for a card that has nothing to
        /// expand.
        /// </summary>
        private void gridViewISCards_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            GridView currentView = sender as GridView;
            if (currentView == null)
                return;

            if (e.Column.VisibleIndex != 0 || !currentView.IsMasterRowEmpty(e.RowHandle))
                return;
            GridCellInfo ci = e.Cell as GridCellInfo;
            if (ci == null)
                return;
            ci.CellButtonRect = Rectangle.Empty;
        }

        #endregion Cell Custom Drawing

        // copy error codes from editing a cell in detail view for address
        private void repositoryDetailAddressTextEdit_EditValueChanging(object sender, ChangingEventArgs e)
        {
            // Only the first change after editValueChangingBegin is set gets recorded; the flag is
            // cleared right away, so later keystrokes in the same edit leave oldValue alone.
            if (editValueChangingBegin == false)
                return;
            editValueChangingBegin = false;

            oldValue = e.OldValue as string;
            if (string.IsNullOrEmpty(oldValue))
                return;

            // A space is added on each side of the first '/', for example "12/3" becomes "12 /3"
            // and then "12 / 3". A value with no slash, or a slash at the very start, is kept
            // unchanged.
            int index = oldValue.IndexOf('/');
            if (index <= 0)
                return;
            oldValue = oldValue.Insert(index, " ");
            oldValue = oldValue.Insert(index + 2, " ");
        }

        /// <summary>
        /// Starts the connectivity test. The close controls and the test button are disabled, the
        /// result icon and label are cleared, and a waiting dialog is shown. The check then runs on
        /// a background thread so the UI stays responsive. Both result callbacks re-enable the
        /// buttons and close the dialog.
        /// </summary>
        internal void btnTestLicenseServerConnectivity_Click(object sender, EventArgs e)
        {
            ProxyCheckEnableButtons(false);
            btnTestLicenseServerConnectivity.ImageIndex = -1;
            labelLicenseServerConnectionTest.Text = "";

            waitingDialog = new WaitingDialog(WaitingMode.Default);
            waitingDialog.FormBorderStyle = FormBorderStyle.FixedSingle;
            waitingDialog.Show();

            threadLicenseServerConnectionTest = new Thread(new ThreadStart(LicenseServerConnectionTest));
            threadLicenseServerConnectionTest.IsBackground = true;
            threadLicenseServerConnectionTest.Start();
        }

        /// <summary>
        /// Runs on the background thread, and its result comes back through
        /// ProxyConnectionCheckedWithoutFallback. If the admin or its proxy is missing, no callback
        /// is made, so the buttons stay disabled and the waiting dialog stays open.
        /// </summary>
        private void LicenseServerConnectionTest()
        {
            if (isLicenseAdmin != null && isLicenseAdmin.ProxyCCT != null)
            {
                isLicenseAdmin.ProxyCCT.ProxyCheckConnectivityWithoutWaitingDialog(ProxyConnectionCheckedWithoutFallback);
            }
        }

        private void LicenseServerConnectionFallBackTest()
        {
            if (isLicenseAdmin != null && isLicenseAdmin.ProxyCCT != null)
            {
                isLicenseAdmin.ProxyCCT.ProxyCheckConnectivityFallBackMode(ProxyConnectionFallbackModeChecked);
            }
        }

        /// <summary>
        /// The callback may arrive on a worker thread, so it re-invokes itself on the UI thread
        /// through SafeInvokeHelper before touching any controls.
        /// </summary>
        private void ProxyConnectionCheckedWithoutFallback(bool succeeded)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), succeeded);
                return;
            }

            // On failure a second background thread runs the fallback check. The buttons and
            // waiting dialog are left as they are, and ProxyConnectionFallbackModeChecked finishes
            // the test.
            if (!succeeded)
            {
                // try again in fallback mode 
                threadLicenseServerConnectionFallBackTest = new Thread(new ThreadStart(LicenseServerConnectionFallBackTest));
                threadLicenseServerConnectionFallBackTest.IsBackground = true;
                threadLicenseServerConnectionFallBackTest.Start();
                return;
            }

            // The success text shows whether the connection went through an enabled proxy or
            // directly.
            if (isLicenseAdmin != null && isLicenseAdmin.ProxyCCT != null && isLicenseAdmin.ProxyCCT.ProxyIsEnabled())
            {
                labelLicenseServerConnectionTest.Text = MultiLang.Text("LicenseAdminConnectionTest.ProxyOK");
            }
            else
            {
                labelLicenseServerConnectionTest.Text = MultiLang.Text("LicenseAdminConnectionTest.Successful");
            }
            btnTestLicenseServerConnectivity.ImageIndex = 0;
            ProxyCheckEnableButtons(true);
            if (this.waitingDialog != null)
            {
                this.waitingDialog.Close();
                this.waitingDialog = null;
            }
        }

        /// <summary>
        /// Finishes the test after the fallback check, on the UI thread. Only success sets a label
        /// text; on failure the label stays as the click handler left it, and the icon index is 1
        /// instead of 0.
        /// </summary>
        private void ProxyConnectionFallbackModeChecked(bool succeeded)
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), succeeded);
                return;
            }
            if (succeeded)
            {
                labelLicenseServerConnectionTest.Text = MultiLang.Text("LicenseAdminConnectionTest.ProxyNOKFallbackOK");
            }
            btnTestLicenseServerConnectivity.ImageIndex = succeeded ? 0 : 1; ;
            ProxyCheckEnableButtons(true);
            if (this.waitingDialog != null)
            {
                this.waitingDialog.Close();
                this.waitingDialog = null;
            }
        }


        /// <summary>
        /// Turning off btnClose and the ControlBox stops the form from being closed while a test
        /// thread is still going to report back to it.
        /// </summary>
        internal void ProxyCheckEnableButtons(bool enable)
        {
            btnClose.Enabled = enable;
            this.ControlBox = enable;
            btnTestLicenseServerConnectivity.Enabled = enable;
        }

        /// <summary>
        /// Returns true when the user answers No to the warning about changing the license
        /// assignment mode, meaning the change should be cancelled.
        /// </summary>
        private bool ShouldLicenseAssignmentModeChangeBeCanceled()
        {
            return (MessageBox.Show(MultiLang.Text("XtraFormLicenseAdmin.LicenseAssignmentModeChange"), MultiLang.Text("XtraFormLicenseAdmin.Text"),
            MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No);
        }
    }
}
