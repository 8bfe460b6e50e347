/*
 * Attaches licenses from the pool to an intercom server slot, and detaches them back to the pool,
 * inside the license administration form. Both paths keep three things in step: rows in the
 * dataset's LicensePool and ISLicDetails tables, the per-server license counter in
 * intercomServerLicenseCount, and the queued sync tasks in syncTasks. Detail rows carry a current
 * ActiveState and an OldActiveState. The state checks compare these against a table of allowed
 * actions for each license type, state and runtime. Every refusal or confirmation goes through a
 * translated XtraMessageBox, and a No answer aborts the step in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanbevel.Communication.CommunicationCCT.Language;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.Handler;
using Lanbevel.Common.Cct;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils.UI;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using log4net;
using SyncCommandTypes = Lanbevel.Communication.Common.DataTypes.SyncCommandTypes;
using ActiveStates = Lanbevel.Communication.Common.DataTypes.ActiveStates;

namespace Lanbevel.Communication.CommunicationCCT
{
    public partial class XtraFormLicenseAdmin : XtraForm, ITextTranslation
    {
        #region private methods

        /// <summary>
        /// Attaches each selected pool row to one server slot. Each row is checked for hardware,
        /// card type, server type and SIS validity, then turned into a detail row, counted, and
        /// given sync tasks according to its resulting state. A failed check skips only that row. A
        /// hardware-ID batch failure, a counter failure or the count limit ends the whole method
        /// before the master row is expanded.
        /// </summary>
        private void AttachSelectedLicenses(IISNr isNr, IntercomServerTypes isType, byte slot, IList<DataSetLicenseAdmin.LicensePoolRow> rows)
        {
            // Check for base license and correct hardware ID
            if (isType == IntercomServerTypes.sisServer &&
                !this.dsLicenses.IntercomServers.AllowedToAddLicenses(isNr, slot, rows))
            {
                // The batch check for SIS servers failed, so nothing is attached at all.
                DevExpress.XtraEditors.XtraMessageBox.Show(lookAndFeel.LookAndFeel, LicenseHandlingErrorTypes.WrongHardwareID.TextTranslation(), LICADM.LicenseAdmin.TextTranslation(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            foreach (DataSetLicenseAdmin.LicensePoolRow licPool in rows)
            {
                if (isType == IntercomServerTypes.sisServer &&
                    !this.dsLicenses.IntercomServers.AllowedToAddLicense(isNr, slot, licPool))
                {
                    // The per-license SIS check failed; skip this row and keep processing the
                    // rest.
                    DevExpress.XtraEditors.XtraMessageBox.Show(lookAndFeel.LookAndFeel, LicenseHandlingErrorTypes.WrongHardwareIDBaseLicRequired.TextTranslation(), LICADM.LicenseAdmin.TextTranslation(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    continue;
                }

                // The server type, product and card revision decide whether the product suits this
                // server. The result feeds the IsLicenseForISType check below.
                bool isLicAllowedForType = LicenseHandler.Instance.IsLicenseAllowedForType(this.dsLicenses.IntercomServers.GetISType(isNr),
                                                                   (LicenseProductID)licPool.ProductID, this.dsLicenses.IntercomServers.GetISCardRevision(isNr));

                if (!this.dsLicenses.IntercomServers.IsLicenseForCardType(isNr, slot, licPool.ProductID))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(lookAndFeel.LookAndFeel, LicenseHandlingErrorTypes.LicenseNotForSlot.TextTranslation(), LICADM.LicenseAdmin.TextTranslation(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (!this.dsLicenses.IntercomServers.IsLicenseForISType(isNr, slot, licPool.ProductIDText, isLicAllowedForType))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(lookAndFeel.LookAndFeel, LicenseHandlingErrorTypes.WrongISTypeForLicense.TextTranslation(), LICADM.LicenseAdmin.TextTranslation(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    // This step is reached only after the slot and server-type checks pass. Any
                    // error other than NoSisError is shown and the row is left in the pool.
                    SisLicenseCheckError license = dsLicenses.IntercomServers.IsValidSisLicense(isNr, slot, licPool.ProductID, licPool.LicenseID);
                    if (license != SisLicenseCheckError.NoSisError)
                        ShowInvalidSisLicenseMessage(license);
                    else
                    {
                        // A detail row with the same server, product, license ID and code means
                        // this license is already known to the server. Only an existing row in
                        // ActivationCodeRequired may be re-attached; the other cases are refused.
                        DataSetLicenseAdmin.ISLicDetailsRow dr = this.dsLicenses.ISLicDetails.FindByLicData(isNr, licPool.ProductID, licPool.LicenseID, licPool.LicenseCode);
                        if (dr != null)
                        {
                            // This compares the whole LicenseID with Temp100 * 100, so only the
                            // variant whose runtime part is 0 matches here. LicenseIsTempLicense,
                            // by contrast, ignores the runtime digits.
                            if (dr.LicenseID == (int)LicenseIDs.Temp100 * 100) // No copy of temporary licenses allowed.
                            {
                                DevExpress.XtraEditors.XtraMessageBox.Show(lookAndFeel.LookAndFeel, LICADM.CannotAttachLic.TextTranslation(), LICADM.LicenseAdmin.TextTranslation(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                continue;
                            }
                            else if (dr.ActiveState == (int)ActiveStates.ActivationCodeRequired)
                            {
                                // The state is set to ActivationPending before the move, so the
                                // task selection further down treats the row as pending.
                                LicenseSetActiveState(ActiveStates.ActivationPending, dr);
                                this.MoveLicenseToNewSlot(dr, slot);
                            }
                            else
                            {
                                DevExpress.XtraEditors.XtraMessageBox.Show(lookAndFeel.LookAndFeel, LICADM.CannotAttachLic.TextTranslation(), LICADM.LicenseAdmin.TextTranslation(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                continue;
                            }
                        }
                        else
                            dr = dsLicenses.ISLicDetails.CreateNewLicEntry(this, isNr, slot, licPool, this.rowLicenseInfos);

                        // dr is null only when CreateNewLicEntry returned null.
                        if (dr != null)
                        {
                            // The pool row is marked deleted once the license is on the server. If
                            // the count limit forces a rollback, AddLicenseToPool below restores
                            // or updates a pool entry.
                            licPool.Delete();
                            byte keyCount = 0;
                            // The counter is raised per attached license. keyCount receives the
                            // new total for this server; a new server starts at 1.
                            if (!UpdateLicenseCount(isNr.Number, true, out keyCount))
                            {
                                Logger.Error("XtraFormLicenseAdmin.AttachSelectedLicenses: Error on updating license counter for intercom server " + isNr.Number);
                                return;
                            }
                            // A total of 123 or more triggers a rollback. The counter is lowered
                            // again, the license returns to the pool and the new detail row is
                            // removed. The remaining selected rows are not processed.
                            if (keyCount > 122)
                            {
                                DevExpress.XtraEditors.XtraMessageBox.Show(lookAndFeel.LookAndFeel, LICADM.MaxNumberOfLicensesReached.TextTranslation(), LICADM.LicenseAdmin.TextTranslation(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                UpdateLicenseCount(isNr.Number, false, out keyCount);
                                this.AddLicenseToPool(dr);
                                this.RemoveLicenseFromISList(dr);
                                return;
                            }
                            // Pending licenses need a serial-number task before activation when
                            // the server requires one. Otherwise a single Attach task is queued.
                            // Rows in other states get no task.
                            if (dr.ActiveState == (int)ActiveStates.ActivationPending)
                            {
                                if (dsLicenses.IntercomServers.RequiresSerialNumber(isNr))
                                {
                                    this.CreateNewTask(dr, SyncCommandTypes.IsNewSerialNr);
                                    this.CreateNewTask(dr, SyncCommandTypes.Activate);
                                }
                                else
                                {
                                    this.CreateNewTask(dr, SyncCommandTypes.Attach);
                                }
                            }
                            else if (dr.ActiveState == (int)ActiveStates.NotActivated)
                            {
                                this.CreateNewTask(dr, SyncCommandTypes.Activate);
                            }
                        }
                        else
                        {
                            DevExpress.XtraEditors.XtraMessageBox.Show(lookAndFeel.LookAndFeel, LICADM.CannotAttachLic.TextTranslation(), LICADM.LicenseAdmin.TextTranslation(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                }
            }
            // The target slot's master row is expanded after all rows are handled, including rows
            // that were refused.
            this.ExpandMasterRow(isNr, slot, true);
        }

        /// <summary>
        /// Returns false with a count of 0 when no counter dictionary exists or an exception is
        /// thrown. For a known server the stored byte goes up or down by one; an unknown server is
        /// added with 1 only when adding. Example: with no entry and licenseAdded false, nothing is
        /// stored and the method still returns true with licenseCount 1.
        /// </summary>
        private bool UpdateLicenseCount(byte isNr, bool licenseAdded, out byte licenseCount)
        {
            try
            {
                if (intercomServerLicenseCount == null)
                {
                    licenseCount = (byte)0;
                    return false;
                }
                byte count = 1;
                // This check repeats the null test above, so this block always runs once the
                // method gets here.
                if (intercomServerLicenseCount != null)
                {
                    if (intercomServerLicenseCount.ContainsKey(isNr))
                    {
                        intercomServerLicenseCount.TryGetValue(isNr, out count);
                        // The arithmetic is done on a byte cast, so the stored count stays within
                        // 0–255.
                        count = !licenseAdded ? (byte)(count - 1) : (byte)(count + 1);
                        intercomServerLicenseCount[isNr] = count;
                    }
                    else if (licenseAdded)
                    {
                        intercomServerLicenseCount.Add(isNr, count);
                    }
                }
                licenseCount = count;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in XtraFormLicense.UpdateLicenseCount: ", ex);
            }
            licenseCount = (byte)0;
            return false;
        }

        /// <summary>
        /// Maps a SIS check result to a translated warning. The three known errors get their own
        /// texts, and every other value falls back to the unknown-error text.
        /// </summary>
        private void ShowInvalidSisLicenseMessage(SisLicenseCheckError licenseCheckError)
        {
            string message = string.Empty;

            switch (licenseCheckError)
            {
                case SisLicenseCheckError.LicenseNotForSlot:
                    message = LicenseHandlingErrorTypes.LicenseNotForSlot.TextTranslation();
                    break;
                case SisLicenseCheckError.NoValidSerialNumber:
                    message = LicenseHandlingErrorTypes.NoValidSerialNumber.TextTranslation();
                    break;
                case SisLicenseCheckError.TempLicenseNotAllowed:
                    message = LicenseHandlingErrorTypes.TempLicenseNotAllowed.TextTranslation();
                    break;
                default:
                    message = LicenseHandlingErrorTypes.UnknownSisLicenseError.TextTranslation();
                    break;
            }

            DevExpress.XtraEditors.XtraMessageBox.Show(lookAndFeel.LookAndFeel, message,
                LICADM.LicenseAdmin.TextTranslation(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Detaches only the focused detail row. It uses the default overloads, so the user is
        /// asked before a valid license is detached, and the entry is not force-removed. Nothing
        /// happens when no row is focused.
        /// </summary>
        private void DetachCurrentLicense()
        {
            DataSetLicenseAdmin.ISLicDetailsRow row = GetFocusedDetailRow();
            if (row != null)
            {
                IList<DataSetLicenseAdmin.ISLicDetailsRow> rows = new List<DataSetLicenseAdmin.ISLicDetailsRow>();
                rows.Add(row);
                DetachLicenses(rows);
            }
        }

        private void DetachLicenses(IList<DataSetLicenseAdmin.ISLicDetailsRow> detailRows)
        {
            DetachLicenses(detailRows, true);
        }

        private void DetachLicenses(IList<DataSetLicenseAdmin.ISLicDetailsRow> detailRows, bool askDetach)
        {
            DetachLicenses(detailRows, askDetach, false);
        }

        /// <summary>
        /// A single warning is shown up front if any row is a SIS license outside
        /// SystemLicWaitForAct. The loop still visits every row, and DetachLicense skips those rows
        /// silently.
        /// </summary>
        private void DetachLicenses(IList<DataSetLicenseAdmin.ISLicDetailsRow> detailRows, bool askDetach, bool removeLicEntry)
        {
            if (detailRows == null)
                return;
            if (HasAnyNotDeactivateableSISLicense(detailRows))
                ShowError("LicenseHandlingErrorTypes.SISLicenseNotDeactivateable", "");
            foreach (DataSetLicenseAdmin.ISLicDetailsRow dr in detailRows)
            {
                this.DetachLicense(dr, askDetach, removeLicEntry);
            }
        }

        /// <summary>
        /// Returns one detail row to the pool. Which confirmation and side effects apply depends on
        /// the current and old states. A No answer aborts before anything changes. After the pool
        /// and counter updates, the row is removed from the server list only in the valid,
        /// temporary or forced cases.
        /// </summary>
        private void DetachLicense(DataSetLicenseAdmin.ISLicDetailsRow detailRow, bool askDetach, bool removeLicEntry)
        {
            // Licenses in SystemLicWaitForAct are returned to the pool and removed at once. There
            // is no question and no counter update.
            if (LicenseHasState(ActiveStates.SystemLicWaitForAct, detailRow))
            {
                AddLicenseToPool(detailRow);
                this.RemoveLicenseFromISList(detailRow);
                return;
            }
            // Other licenses on a card of a SIS server are never detached here.
            if (LicenseIsSISLicense(detailRow))
            {
                return;
            }

            var licText = LicenseGetEntryText(detailRow);
            var fireAddToPool = false;
            // Case one: a license that was valid and is still valid or pending. The question is
            // asked only when askDetach is true.
            if ((LicenseHasOldState(ActiveStates.Valid, detailRow) && (LicenseHasState(ActiveStates.Valid, detailRow) || LicenseHasState(ActiveStates.ActivationPending, detailRow))) && askDetach)
            {
                if (ShowQuestion(LICADM.AskDetachLic, licText))
                    return;
            }
            else if (LicenseHasOldState(ActiveStates.Valid, detailRow) && LicenseIsTempLicense(detailRow)) // special handling for temporary licenses
            {
                if (ShowQuestion(LICADM.AskDetachLic, licText))
                    return;
                fireAddToPool = true;
            }
            else if (!LicenseHasState(ActiveStates.ActivationCodeRequired, detailRow) && LicenseHasOldState(ActiveStates.ActivationCodeRequired, detailRow))
            {
                if (ShowQuestion(LICADM.AskCreateLicCopy, licText))
                    return;
                this.RemoveLicenseFromSyncTasks(detailRow);
            }
            else if (!removeLicEntry)
            {
                // LicenseIsActionAllowed returns true when the action is missing from the allowed
                // set. So this branch refuses licenses that may not be deactivated in their
                // current state.
                if (LicenseIsActionAllowed(AllowedActions.Deactivate, detailRow))
                {
                    ShowError(LICADM.MustNotDeactivate, licText);
                    return;
                }
                if (LicenseHasState(ActiveStates.NotActivated, detailRow))
                {
                    ShowError(LICADM.MustNotDetach, licText);
                    return;
                }
                if (ShowQuestion(LICADM.AskDeactAndMoveToPool, licText))
                    return;
                // The license is deactivated only after the user agrees to deactivate it and move
                // it to the pool.
                this.DeactivateLicense(detailRow);
            }
            // From here on the license is back in the pool and the server's counter is lowered,
            // whichever case above ran.
            this.AddLicenseToPool(detailRow);
            byte doNotCare = 0;
            if (!UpdateLicenseCount(detailRow.ISNr, false, out doNotCare))
            {
                Logger.Error("XtraFormLicenseAdmin.DetachLicense: Error on updating license counter for intercom server " + detailRow.ISNr);
                return;
            }
            // This check runs after the pool and counter updates, so those updates remain in place
            // when the error is shown and the detail row stays on the server.
            if (LicenseIsActionAllowed(AllowedActions.Detach, detailRow) && !removeLicEntry)
            {
                ShowError(LICADM.MustNotDetach, licText);
                return;
            }
            // Here !LicenseIsActionAllowed(Detach) means Detach is in the allowed set. The row is
            // deleted for a still-valid license, a temporary license, or when removeLicEntry
            // forces it.
            if (((!LicenseIsActionAllowed(AllowedActions.Detach, detailRow) && LicenseHasOldState(ActiveStates.Valid, detailRow) && (LicenseHasState(ActiveStates.Valid, detailRow) || LicenseHasState(ActiveStates.ActivationPending, detailRow))) || fireAddToPool) || removeLicEntry)
            {
                this.RemoveLicenseFromISList(detailRow);
            }
        }

        /// <summary>
        /// Requests deactivation only when the row is not already Deactivated, has license info
        /// under its Guid, and its server yields a serial number. Any other row is left unchanged.
        /// Older tasks for the license are dropped first, so only the deactivation request remains
        /// queued.
        /// </summary>
        private void DeactivateLicense(DataSetLicenseAdmin.ISLicDetailsRow detailRow)
        {
            if (detailRow.ActiveState != (int)ActiveStates.Deactivated)
            {
                ILicenseInfo licInfo = null;
                if (this.rowLicenseInfos.TryGetValue(detailRow.Guid, out licInfo))
                {
                    IISNr isNr = new ISNr(detailRow.ISNr);
                    int snr = 0;
                    int cs = 0;
                    if (dsLicenses.IntercomServers.GetSerialNrForIS(isNr, out snr, out cs))
                    {
                        foreach (var task in syncTasks.GetTasksForISLic(new ISNr(detailRow.ISNr), detailRow.LicenseIndex))
                            syncTasks.Remove(task);

                        this.HandleLicense(detailRow, SyncCommandTypes.GeneralRequest, ActiveStates.DeactivationPending);
                    }
                }
            }
        }

        /// <summary>
        /// Drops every queued task for this server and license index. It then puts the row back
        /// into its old state, which also refreshes the state text.
        /// </summary>
        private void RemoveLicenseFromSyncTasks(DataSetLicenseAdmin.ISLicDetailsRow detailRow)
        {
            foreach (var task in syncTasks.GetTasksForISLic(new ISNr(detailRow.ISNr), detailRow.LicenseIndex))
                syncTasks.Remove(task);
            LicenseSetActiveState((ActiveStates)detailRow.OldActiveState, detailRow);
        }

        /// <summary>
        /// Pool rows are matched by product, license ID, serial number and checksum. With no match,
        /// a new temporary pool row is built from the detail row.
        /// </summary>
        private void AddLicenseToPool(DataSetLicenseAdmin.ISLicDetailsRow detailRow)
        {
            var pr = dsLicenses.LicensePool.GetLicPoolRow(detailRow.ProductID, detailRow.LicenseID, detailRow.SerialNr, detailRow.Checksum);
            if (pr == null)
            {
                pr = this.dsLicenses.LicensePool.NewTempLicenseFromDetail(detailRow);
                this.dsLicenses.LicensePool.AddLicensePoolRow(pr);
                return;
            }

            // update the generation if there is an existing license in the pool
            pr.Generation = (detailRow.Generation > 0 ? detailRow.Generation.ToString() : "-");
        }

        /// <summary>
        /// Clears the license's sync tasks and refreshes the sync button before the row is deleted.
        /// The slot and server number are read first because a deleted DataRow's current values can
        /// no longer be read.
        /// </summary>
        private void RemoveLicenseFromISList(DataSetLicenseAdmin.ISLicDetailsRow detailRow)
        {
            foreach (var task in syncTasks.GetTasksForISLic(new ISNr(detailRow.ISNr), detailRow.LicenseIndex))
                syncTasks.Remove(task);
            HandleSyncButtons();
            // store the detached row so it can be expanded after the IS has been updated
            this.currentDetachedRow = detailRow.Slot;
            this.ExpandMasterRow(new ISNr(detailRow.ISNr), this.currentDetachedRow, false);
            detailRow.Delete();
        }

        #region states


        /// <summary>
        /// Sets both the numeric state and its display text, so the two columns stay consistent.
        /// </summary>
        private void LicenseSetActiveState(ActiveStates newState, DataSetLicenseAdmin.ISLicDetailsRow detailRow)
        {
            detailRow.ActiveState = (int)newState;
            detailRow.ActiveStateText = ActiveStateText(newState);
        }

        #endregion

        #region checks

        /// <summary>
        /// Builds the suffix appended to translated messages: a line break, the translated entry
        /// label, then the product text and license code in parentheses.
        /// </summary>
        private static string LicenseGetEntryText(DataSetLicenseAdmin.ISLicDetailsRow detailRow)
        {
            string licText = "\n" + LICADM.LicenseEntry.TextTranslation();
            licText = licText + detailRow.ProductIDText + " (" + detailRow.LicenseCode + ")";
            return licText;
        }

        /// <summary>
        /// A license counts as SIS by the type of its parent card row, not by its own license ID.
        /// </summary>
        private bool LicenseIsSISLicense(DataSetLicenseAdmin.ISLicDetailsRow detailRow)
        {
            return detailRow.ISCardsRowParent.ISType == (int)IntercomServerTypes.sisServer;
        }

        private bool LicenseIsTempLicense(DataSetLicenseAdmin.ISLicDetailsRow detailRow)
        {
            return LicenseGetLicenseIDs(detailRow) == LicenseIDs.Temp100;
        }

        /// <summary>
        /// Returns true when the action is absent from the set allowed for the row's current state,
        /// license type and runtime. It therefore also returns true for every action when _storage
        /// is null, because the table then yields NoAction.
        /// </summary>
        private bool LicenseIsActionAllowed(AllowedActions action, DataSetLicenseAdmin.ISLicDetailsRow detailRow)
        {
            LicenseIDs licIDs = this.LicenseGetLicenseIDs(detailRow);
            LicenseRuntimes licRuntimes = this.LicenseGetRuntimes(detailRow);
            AllowedActions allowedActionsExceptDetach = GetAllowedActionsForState((ActiveStates)detailRow.ActiveState, licIDs, licRuntimes);
            return (allowedActionsExceptDetach & action) == AllowedActions.NoAction;
        }

        /// <summary>
        /// LicenseID packs the license type in the hundreds and above. Example: 1234 gives type 12
        /// here and runtime 34 in LicenseGetRuntimes.
        /// </summary>
        private LicenseIDs LicenseGetLicenseIDs(DataSetLicenseAdmin.ISLicDetailsRow detailRow)
        {
            return (LicenseIDs)(detailRow.LicenseID / 100);
        }

        private LicenseRuntimes LicenseGetRuntimes(DataSetLicenseAdmin.ISLicDetailsRow detailRow)
        {
            return (LicenseRuntimes)(detailRow.LicenseID % 100);
        }

        private bool LicenseHasState(ActiveStates state, DataSetLicenseAdmin.ISLicDetailsRow detailRow)
        {
            return detailRow.ActiveState == (int)state;
        }

        private bool LicenseHasOldState(ActiveStates state, DataSetLicenseAdmin.ISLicDetailsRow detailRow)
        {
            return detailRow.OldActiveState == (int)state;
        }

        /// <summary>
        /// SIS licenses waiting for activation are excluded, since DetachLicense returns them to
        /// the pool.
        /// </summary>
        private bool IsNotDeactivateableSISLicense(DataSetLicenseAdmin.ISLicDetailsRow detailRow)
        {
            return LicenseIsSISLicense(detailRow) && !LicenseHasState(ActiveStates.SystemLicWaitForAct, detailRow);
        }

        private bool HasAnyNotDeactivateableSISLicense(IList<DataSetLicenseAdmin.ISLicDetailsRow> detailRows)
        {
            return detailRows.Any(IsNotDeactivateableSISLicense);
        }

        /// <summary>
        /// ShowError and ShowWarning produce the same dialog: a translated text, the untranslated
        /// suffix, and a warning icon.
        /// </summary>
        private void ShowError(string text, string additionalText)
        {
            DevExpress.XtraEditors.XtraMessageBox.Show(lookAndFeel.LookAndFeel, text.TextTranslation() + additionalText, LICADM.LicenseAdmin.TextTranslation(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void ShowWarning(string text, string additionalText)
        {
            DevExpress.XtraEditors.XtraMessageBox.Show(lookAndFeel.LookAndFeel, text.TextTranslation() + additionalText, LICADM.LicenseAdmin.TextTranslation(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Returns true when the user answers No, so callers abort on true.
        /// </summary>
        private bool ShowQuestion(string text, string additionalText)
        {
            return DevExpress.XtraEditors.XtraMessageBox.Show(lookAndFeel.LookAndFeel, text.TextTranslation() + additionalText, LICADM.LicenseAdmin.TextTranslation(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No;
        }

        #endregion

        /// <summary>
        /// Sync is offered only while tasks are queued and storage is available. Any exception is
        /// logged instead of propagated.
        /// </summary>
        private void HandleSyncButtons()
        {
            try
            {
                btnSyncBoth.Enabled = (syncTasks.Count > 0 && _storage != null);
            }
            catch (Exception ex)
            {
                Logger.Error("LicenseAdmin dialog, HandleSyncButtons.", ex);
            }
        }

        #endregion

        /// <summary>
        /// Passes runtime value 0, so SIS licenses are judged by whichever runtime table that value
        /// selects.
        /// </summary>
        private AllowedActions GetAllowedActionsForState(ActiveStates activeStates, LicenseIDs licType)
        {
            return GetAllowedActionsForState(activeStates, licType, 0);
        }

        #region protected methods

        /// <summary>
        /// State lookups are delegated to the server table. GetLastState reads the stored old
        /// state.
        /// </summary>
        protected State GetState(IISNr isNr)
        {
            return this.dsLicenses.IntercomServers.GetState(isNr);
        }

        protected State GetLastState(IISNr isNr)
        {
            return this.dsLicenses.IntercomServers.GetOldState(isNr);
        }

        #endregion
        /// <summary>
        /// Lookup table of permitted actions. Without storage every query yields NoAction. Full100
        /// and SIS with UnlimitedDesktop share the same per-state table, and states missing from it
        /// give NoAction. Temp100 allows Deactivate, Detach and Move in any unlisted state. Other
        /// SIS runtimes allow only Move outside the pending and locked states. Unknown license
        /// types give NoAction.
        /// </summary>
        private AllowedActions GetAllowedActionsForState(ActiveStates activeStates, LicenseIDs licType, LicenseRuntimes licRunTime)
        {
            AllowedActions allowed = AllowedActions.NoAction;
            if (_storage != null)
            {
                switch (licType)
                {
                    case LicenseIDs.Full100:
                        switch (activeStates)
                        {
                            case ActiveStates.NotActivated: allowed = AllowedActions.Activate | AllowedActions.EnterActivationCode | AllowedActions.RemoveActivationCode | AllowedActions.Move; break;
                            case ActiveStates.Deactivated: allowed = AllowedActions.ShowDeactivationCode | AllowedActions.Deactivate | AllowedActions.Move; break;
                            case ActiveStates.Valid: allowed = AllowedActions.Activate | AllowedActions.Detach | AllowedActions.EnterActivationCode | AllowedActions.Move; break;
                            case ActiveStates.ActivationCodeRequired: allowed = AllowedActions.Activate | AllowedActions.Deactivate | AllowedActions.Detach | AllowedActions.Move; break;
                            case ActiveStates.SISLicenseReplaced: allowed = AllowedActions.Deactivate | AllowedActions.Detach | AllowedActions.Move; break;
                            case ActiveStates.ActivationPending: allowed = AllowedActions.Detach | AllowedActions.EnterActivationCode | AllowedActions.CancelOperation | AllowedActions.Move; break;

                            case ActiveStates.DeactivationPending: allowed = AllowedActions.Detach | AllowedActions.CancelOperation | AllowedActions.Move; break;
                            case ActiveStates.Locked: allowed = AllowedActions.Detach | AllowedActions.CancelOperation | AllowedActions.Move; break;
                            case ActiveStates.SystemLicWaitForAct: allowed = AllowedActions.Deactivate | AllowedActions.Detach | AllowedActions.Move; break;
                            default: break;
                        }
                        break;
                    case LicenseIDs.Temp100:
                        switch (activeStates)
                        {
                            // A temporary license waiting for an activation code allows no action
                            // at all.
                            case ActiveStates.ActivationCodeRequired: allowed = AllowedActions.NoAction; break;
                            case ActiveStates.SISLicenseReplaced: allowed = AllowedActions.Deactivate | AllowedActions.Move; break;
                            case ActiveStates.Locked: allowed = AllowedActions.CancelOperation | AllowedActions.Move; break;
                            case ActiveStates.DeactivationPending: allowed = AllowedActions.Detach | AllowedActions.CancelOperation | AllowedActions.Move; break;
                            default: allowed = AllowedActions.Deactivate | AllowedActions.Detach | AllowedActions.Move; break;
                        }
                        break;
                    case LicenseIDs.SIS:
                        if (licRunTime == LicenseRuntimes.UnlimitedDesktop)
                        {
                            switch (activeStates)
                            {
                                case ActiveStates.NotActivated:
                                    allowed = AllowedActions.Activate | AllowedActions.EnterActivationCode | AllowedActions.RemoveActivationCode |
                                              AllowedActions.Move;
                                    break;
                                case ActiveStates.Deactivated:
                                    allowed = AllowedActions.ShowDeactivationCode | AllowedActions.Deactivate | AllowedActions.Move;
                                    break;
                                case ActiveStates.Valid:
                                    allowed = AllowedActions.Activate | AllowedActions.Detach | AllowedActions.EnterActivationCode | AllowedActions.Move;
                                    break;
                                case ActiveStates.ActivationCodeRequired:
                                    allowed = AllowedActions.Activate | AllowedActions.Deactivate | AllowedActions.Detach | AllowedActions.Move;
                                    break;
                                case ActiveStates.SISLicenseReplaced:
                                    allowed = AllowedActions.Deactivate | AllowedActions.Detach | AllowedActions.Move;
                                    break;
                                case ActiveStates.ActivationPending:
                                    allowed = AllowedActions.Detach | AllowedActions.EnterActivationCode | AllowedActions.CancelOperation | AllowedActions.Move;
                                    break;

                                case ActiveStates.DeactivationPending:
                                    allowed = AllowedActions.Detach | AllowedActions.CancelOperation | AllowedActions.Move;
                                    break;
                                case ActiveStates.Locked:
                                    allowed = AllowedActions.Detach | AllowedActions.CancelOperation | AllowedActions.Move;
                                    break;
                                case ActiveStates.SystemLicWaitForAct:
                                    allowed = AllowedActions.Deactivate | AllowedActions.Detach | AllowedActions.Move;
                                    break;
                                default: break;
                            }
                        }
                        else
                        {
                            switch (activeStates)
                            {
                                case ActiveStates.ActivationPending:
                                    allowed = AllowedActions.Detach | AllowedActions.EnterActivationCode | AllowedActions.CancelOperation | AllowedActions.Move; break;
                                case ActiveStates.Locked:
                                    allowed = AllowedActions.CancelOperation | AllowedActions.Move; break;
                                default: allowed = AllowedActions.Move; break;
                            }
                        }


                        break;
                    default: allowed = AllowedActions.NoAction; break;
                }
            }
            return allowed;
        }

        /// <summary>
        /// Applies a sync command and target state to the focused detail row through HandleLicense.
        /// Nothing happens when no row is focused.
        /// </summary>
        private void HandleCurrentLicense(SyncCommandTypes syncCommand, ActiveStates activeState)
        {
            DataSetLicenseAdmin.ISLicDetailsRow dr = GetFocusedDetailRow();
            if (dr != null)
            {
                this.HandleLicense(dr, syncCommand, activeState);
            }
        }
    }
}
