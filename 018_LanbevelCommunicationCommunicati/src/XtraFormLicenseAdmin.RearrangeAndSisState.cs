/*
 * Handles edits to an intercom server's license assignment mode in the license grid and keeps the
 * SIS master state in the license dataset current. A mode edit is either reverted after a cancel
 * prompt or written into the row's central flags bitfield. It then queues a task, reassigns client
 * addresses to the server's central-scoped and slot-scoped licenses, and expands that server's
 * entries. Every license whose address actually changed gets a standalone state change command.
 * For online servers whose configured type is SISMaster, the master state and copy protection info
 * are copied into the dataset on the UI thread.
 */
using System;
using System.Windows.Forms;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Utils;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using Lanbevel.Communication.MessageLayer;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Lanbevel.Communication.Common.DataTypes;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.Handler;
using Lanbevel.Common;
using Lanbevel.Communication.Common;
using Lanbevel.MultiLanguage;
using DataSetLicenseAdmin = Lanbevel.Communication.CommunicationCCT.DataSetLicenseAdmin;
using System.Runtime.CompilerServices;

namespace Lanbevel.Communication.CommunicationCCT
{
    public partial class XtraFormLicenseAdmin : XtraForm, ITextTranslation
    {
        /// <summary>
        /// Only edits in the assignment mode column are acted on. Any exception is logged and not
        /// rethrown, so a failed edit leaves the grid running.
        /// </summary>
        private void gridViewISList_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            try
            {
                GridView gridView = sender as GridView;
                if (null == gridView || null == e)
                    return;

                if (e.Column == this.colLicenseAssignmentMode)
                {
                    DataSetLicenseAdmin.IntercomServersRow isRow = gridView.GetDataRow(e.RowHandle) as DataSetLicenseAdmin.IntercomServersRow;

                    // The previous mode is read from the CentralFlags bitfield, because the row's
                    // LicenseAssignmentMode already holds the value just edited.
                    int oldValue = LicenseAssignmentModeConverter.FromByte(isRow.CentralFlags);
                    int newValue = isRow.LicenseAssignmentMode;

                    // Choosing the mode the server already has causes no prompt, task or
                    // rearrangement.
                    if (oldValue == newValue)
                        return;

                    // If the user cancels, the edited value is put back and none of the following
                    // steps run.
                    if (ShouldLicenseAssignmentModeChangeBeCanceled()) // new and master address licenses are present -> ask for cancel
                    {
                        isRow.LicenseAssignmentMode = oldValue; // restore old value
                        return;
                    }

                    // convert bitfield to write access
                    isRow.CentralFlags = LicenseAssignmentModeConverter.ToByte(isRow.CentralFlags, newValue);

                    // last command not confirmed by corresponding event -> create new task
                    this.CreateNewTask(isRow);

                    // rearrange the licenses of this server
                    this.RearrangeLicenses(new ISNr(isRow.ISNr));

                    // expand all entries
                    this.BeginInvoke(new MethodInvoker(() => this.ExpandSingleServer(isRow.ISNr)));
                }
            }
            catch (Exception exc)
            {
                XtraFormLicenseAdmin.Logger.Error("Exception in method 'gridViewISList_CellValueChanged'.",exc);
            }
        }

        private void RearrangeLicenses(IISNr isNr)
        {
            this.RearrangeCentralScopedLicenses(isNr);
            this.RearrangeSlotScopedLicenses(isNr);
        }

        private void RearrangeCentralScopedLicenses(IISNr isNr)
        {
            // Central-scoped licenses get consecutive addresses, starting at the logical central
            // address and following the sorted order returned by FindByLicDataSorted.
            ClientAddress clientAddress = new ClientAddress((byte)ClientAddress.LogicalClientAddresses.Central);

            foreach (var isLicDetailsRow in this.dsLicenses.FindByLicDataSorted(isNr, LicenseScope.central))
            {
                // The state change command is sent only when UpdateAddress reports a change, so
                // licenses that keep their address produce no traffic.
                if(this.dsLicenses.ISLicDetails.UpdateAddress(isLicDetailsRow, clientAddress))
                {
                    // send command to change access for the license
                    this.HandleLicense(isLicDetailsRow, SyncCommandTypes.ChangeStandaloneLicenseState, ActiveStates.Active | ActiveStates.IsStandalone);
                }
                // The running address is advanced using the license's client count, so the next
                // license in the sorted list starts after this license's range.
                clientAddress.Increase(Common.Handler.LicenseHandler.Instance.GetLicenseClientCount((LicenseProductID)isLicDetailsRow.ProductID));
            }
        }

        private void RearrangeSlotScopedLicenses(IISNr isNr)
        {
            foreach (var isLicDetailsRow in this.dsLicenses.FindByLicDataSorted(isNr, LicenseScope.slot))
            {
                // Slot-scoped licenses don't share a counter: each one is addressed from its own
                // slot with 0 as the second part.
                ClientAddress clientAddress = new ClientAddress(isLicDetailsRow.Slot, (byte)0);

                if (this.dsLicenses.ISLicDetails.UpdateAddress(isLicDetailsRow, clientAddress))
                {
                    // send command to change access for the license
                    this.HandleLicense(isLicDetailsRow, SyncCommandTypes.ChangeStandaloneLicenseState, ActiveStates.Active | ActiveStates.IsStandalone);
                }
            }
        }

        /// <summary>
        /// Nothing happens without an intercom server connection. Servers reported as offline are
        /// skipped.
        /// </summary>
        private void SetSisMasterState()
        {
            if (this.HasISConnection())
            {
                IOnlineIntercomServers onlineIntercomServers = this.isLicenseAdmin.GetOnlineIntercomServers();
                if (onlineIntercomServers != null)
                {
                    foreach (IOnlineIntercomServer oIS in onlineIntercomServers)
                    {
                        if (oIS.IsOnline)
                            this.SetSisMasterState(oIS.ISNr);
                    }
                }
            }
        }

        /// <summary>
        /// Logs and returns when the configuration storage or its server list is missing.
        /// </summary>
        private void SetSisMasterState(IISNr isNo)
        {
            if (_storage == null || _storage.IntercomServers == null)
            {
                XtraFormLicenseAdmin.Logger.Error("Can't execute \"SetSisMasterState(IISNr isNo)\" because this._storage == null || this._storage.IntercomServers == null!");
                return;
            }

            // get server type from configuration file
            IntercomServerTypes serverType = IntercomServerTypes.Invalid;
            foreach (StorageIntercomServer isServer in this._storage.IntercomServers)
            {
                if (isServer == null)
                    continue;

                // Servers are matched by number. If none matches, serverType stays Invalid and
                // nothing is updated.
                if (isServer.Number.Number == isNo.Number)
                {
                    serverType = isServer.Type;
                    break;
                }
            }

            // only SIS also master
            if (serverType == IntercomServerTypes.SISMaster)
            {
                // A null master state means nothing is applied. The copy protection infos are
                // passed on even if they are null.
                ISisMasterState sisMasterState = this.sisMsgs.GetSisMasterState(isNo);
                if (sisMasterState != null)
                {
                    ISisCopyProtectionStateInfos sisCopyProtectionStateInfos = this.sisMsgs.GetCopyProtectionStateInfos(isNo);
                    SetSisMasterState(isNo, sisMasterState, sisCopyProtectionStateInfos);
                }
            }
        }

        private void SetSisMasterState(IISNr isNr, ISisMasterState sisMasterState, ISisCopyProtectionStateInfos sisCopyProtectionStateInfos)
        {
            // When called from a worker thread, the same method is invoked again on the form's
            // thread with the same three arguments, so the dataset is only touched there.
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, System.Reflection.MethodBase.GetCurrentMethod(), new object[] { isNr, sisMasterState, sisCopyProtectionStateInfos });
            }
            else
            {
                if (sisMasterState != null)
                    this.dsLicenses?.IntercomServers?.SetSisMasterState(isNr, sisMasterState, sisCopyProtectionStateInfos);
            }
        }
        /// <summary>
        /// Disposes the designer components container before the base form's own disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
