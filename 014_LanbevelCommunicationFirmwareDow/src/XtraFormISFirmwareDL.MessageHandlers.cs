/*
 * Handles the events raised during an intercom firmware download and the restart that follows it,
 * and builds and starts a download when the download button is clicked. Each event handler first
 * checks InvokeRequired. When it is called off the UI thread, it calls itself again through
 * SafeInvokeHelper with its own MethodInfo and arguments, so every state, progress and version
 * change runs on the form's thread. btnDownload_Click collects the accepted rows of each GEH file
 * in use into FirmwareFiles, registers the download and restart handlers, then calls
 * ExecuteDownload; isFirmwareDLMsgs_OnFinished unregisters them again. The successfulDownload flag
 * and the gehFilesInUse list carry the outcome of one download into the row selection of the next
 * click, and dsFirmware holds the per-row states that the handlers read and write.
 */
namespace Lanbevel.Communication.FirmwareDownload
{
    /// <summary>
    /// Intercom firmware download.
    /// </summary>
    public partial class XtraFormISFirmwareDL : DevExpress.XtraEditors.XtraForm, ITextTranslation
    {
        /// <summary>
        /// Answers an authorization failure from the message layer by showing the SFTP settings
        /// dialog modally over this form and returning the error value the dialog holds once it is
        /// closed.
        /// </summary>
        private Lanbevel.Communication.MessageLayer.AuthorizationError IsFirmwareDLMsgs_OnAuthorizationFailed(Lanbevel.Communication.MessageLayer.ISftpSettings settings)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    // The generic Invoke overload runs this same method on the UI thread and
                    // passes its AuthorizationError back, so a caller on a background thread still
                    // gets the dialog's result. The argument array must match the parameter list
                    // in order and count.
                    return Lanbevel.Utils.SafeInvokeHelper.Invoke<Lanbevel.Communication.MessageLayer.AuthorizationError>(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { settings });
                }

                // The dialog is built from the settings object the message layer passed in, so any
                // change the user makes is made to that same object.
                Lanbevel.Communication.CommunicationCCT.XtraFormSftpSettings form = new Lanbevel.Communication.CommunicationCCT.XtraFormSftpSettings(settings);
                form.ShowDialog(this);
                // ShowDialog blocks until the user closes the dialog, so Error is read only after
                // the user has finished with it.
                return form.Error;
            }
            catch (System.Exception ex)
            {
                // A failure while showing the dialog is only logged, and control falls through to
                // the return below.
                Logger.Fatal("Exception in IsFirmwareDLMsgs_OnAuthorizationFailed.", ex);
            }
            // Reached only when an exception was caught, so a failure to show the dialog is
            // reported to the caller as Ok.
            return Lanbevel.Communication.MessageLayer.AuthorizationError.Ok;
        }

        /// <summary>
        /// Decides from the version alone whether an intercom server may be downloaded. It compares
        /// the version against a fixed minimum of 1.6.0 with the GreaterEqual option and returns
        /// that comparison unchanged.
        /// </summary>
        private static bool IsISDownloadable(Lanbevel.Communication.Common.DataTypes.IVersionInfo versionInfo)
        {
            // The minimum is built anew on each call from the three parts 1, 6 and 0. Changing the
            // lowest downloadable release means editing only this line.
            Lanbevel.Communication.Common.DataTypes.ISVersionInfo allowedMinimumVersion = new Lanbevel.Communication.Common.DataTypes.ISVersionInfo(1, 6, 0);
            // Check if software version of intercom server is lower then allowed minium version
            return Lanbevel.Communication.Common.DataTypes.ISVersion.Compare(versionInfo, allowedMinimumVersion, Lanbevel.Communication.Common.DataTypes.VersionCheckOption.GreaterEqual);
        }

        /// <summary>
        /// Adds network rules to the version check. The connected-type test comes first, so a SIR
        /// network accepts only SIR or SIR-plus targets, and those still need the version check.
        /// Outside a SIR network an AG5000IP is accepted whatever its version, and every other type
        /// falls back to the version check. Example: if the connected type is AG1000SIR and isType
        /// is AG5000IP, the result is false, because the SIR branch returns before the AG5000IP
        /// case is reached.
        /// </summary>
        private static bool IsISDownloadable(Lanbevel.Common.Defines.IntercomServerTypes isType, Lanbevel.Common.Defines.IntercomServerTypes isConnectedType, Lanbevel.Communication.Common.DataTypes.IVersionInfo versionInfo)
        {
            bool ret = XtraFormISFirmwareDL.IsISDownloadable(versionInfo);

            // This test looks at the type of the server that is connected, not the type being
            // downloaded.
            if (isConnectedType == Lanbevel.Common.Defines.IntercomServerTypes.AG1000SIR
               || isConnectedType == Lanbevel.Common.Defines.IntercomServerTypes.AG1000SIRplus)
            {
                if (isType == Lanbevel.Common.Defines.IntercomServerTypes.AG1000SIR
                    || isType == Lanbevel.Common.Defines.IntercomServerTypes.AG1000SIRplus)
                {
                    // You can only downlod a SIR in a SIR network!
                    return ret;
                }
                else
                {
                    // Any type other than SIR or SIR-plus is refused in a SIR network, even with a
                    // valid version.
                    return false;
                }
            }
            else if (isType == Lanbevel.Common.Defines.IntercomServerTypes.AG5000IP)
            {
                // An AG5000-IP can always be downloaded
                return true;
            }
            // A type that is neither in a SIR network nor an AG5000IP gets the plain version check
            // computed at the top.
            return ret;
        }

        #region isFirmwareDLMsgs Event Handlers

        /// <summary>
        /// Called once the whole download run ends. It unregisters the download and restart
        /// handlers, sets the overall progress, records whether the run is treated as successful,
        /// and returns the dialog to its normal state.
        /// </summary>
        private void isFirmwareDLMsgs_OnFinished(bool successful)
        {
            // Each handler starts with this marshalling step. SafeInvokeHelper calls the method
            // given by GetCurrentMethod on the form's thread with the array as arguments, and the
            // early return stops the background thread from also running the body.
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { successful });
                return;
            }

            // Sollte der User die Offlinedownload_Form noch offen haben kann er eine neue Downloadanfrage starten obwohl das ISD noch nicht fertig ist. Sobald sich dann das ISD beendet ist das GUI nicht mehr zur Verwendung freigegeben.
            UnregisterOnDownloadEvents();
            UnregisterOnRestartEvents();

            // The flag starts as true and is cleared only by a failed run that still has GEH files
            // in use. btnDownload_Click reads it: while it is false, every row of those files is
            // sent again, not just the rows queued for download.
            this.successfulDownload = true;

            if (successful)
            {
                // After success the list of files in use is emptied, so the next click has nothing
                // to send until files are selected again.
                if (this.gehFilesInUse.Count > 0) this.gehFilesInUse.Clear();
                SetProgress(100);
            }
            else
            {
                // A failed run resets the overall bar to zero instead of leaving it at a partial
                // value.
                SetProgress(0);

                if (this.gehFilesInUse.Count > 0)
                {
                    // Example: the run fails while two GEH files are still listed, so
                    // successfulDownload becomes false and a retry resends all their rows whatever
                    // their current state.
                    this.successfulDownload = false;
                }
            }

            // Putting the dialog back to Normal and showing the error info happens on both
            // outcomes, so the user can act again and see per-row errors.
            DialogState = DialogStates.Normal;
            ShowErrorInfo = true;

            if (this.inOfflineDownload)
            {
                // Only the offline download path needs the extra handling, and it receives the
                // real outcome of the run.
                HandleOfflineDLFinished(successful);
            }
        }

        /// <summary>
        /// Ends an SIS download the way a failed run ends, but does not unregister the message
        /// handlers. The offline path is always told the run failed.
        /// </summary>
        private void finishSisDownload()
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { });
                return;
            }

            // As in isFirmwareDLMsgs_OnFinished, the flag is cleared only when GEH files are still
            // in use, so a retry resends all of their rows.
            this.successfulDownload = true;

            // The progress bar always drops to zero here, because this path never reports a
            // successful finish.
            SetProgress(0);

            if (this.gehFilesInUse.Count > 0)
            {
                this.successfulDownload = false;
            }


            DialogState = DialogStates.Normal;
            ShowErrorInfo = true;

            if (this.inOfflineDownload)
            {
                // false is passed whatever state the rows are in.
                HandleOfflineDLFinished(false);
            }
        }


        /// <summary>
        /// Writes the software versions reported for one intercom server into its row.
        /// </summary>
        private void isFirmwareDLMsgs_OnISSWVersion(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.DataTypes.IVersionInfos versions)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, versions });
                return;
            }
            SetISVersion(isNr, versions);
        }

        /// <summary>
        /// Forwards the progress value of one station, identified by server number, address, type
        /// and the sub-station and extended-client flags, to its grid row.
        /// </summary>
        private void isFirmwareDLMsgs_OnStationProgress(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.DataTypes.IAddress address, byte stationType, bool subStation, bool extendedClient, byte value)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, address, stationType, subStation, extendedClient, value });
                return;
            }

            SetStationProgress(isNr, address, stationType, subStation, extendedClient, value);
        }

        /// <summary>
        /// Marks one station as downloaded. It waits for a restart if the device needs one, and
        /// counts as Updated otherwise. The owning intercom server is then updated as well.
        /// </summary>
        private void isFirmwareDLMsgs_OnStationFinished(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.DataTypes.IAddress address, byte stationType, bool subStation, bool extendedClient, bool restartNeeded)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, address, stationType, subStation, extendedClient, restartNeeded });
                return;
            }

            // restartNeeded selects the row state: true gives WaitForRestart, false gives Updated.
            // The restart handlers later move WaitForRestart rows on to Updated.
            SetStationState(isNr, address, stationType, subStation, extendedClient, restartNeeded ? Lanbevel.Communication.CommunicationCCT.State.WaitForRestart : Lanbevel.Communication.CommunicationCCT.State.Updated);
            // "State of intercom server can only be set to "WaitForRestart" after successful firmware download.
            // So here set the state of intercom server to state "Updated"
            // Person should observe value of column "ISN Restart Status" for IS restart
            SetStateOfIntercomServerToUpdated(isNr, restartNeeded);
        }

        /// <summary>
        /// Moves an intercom server to Updated after one of its devices finished without needing a
        /// restart. It does nothing when the firmware dataset or its server table is null, when a
        /// restart is still needed, or when the server is already Updated. Exceptions are logged,
        /// not passed on, so a failure here cannot stop the calling event handler.
        /// </summary>
        private void SetStateOfIntercomServerToUpdated(Lanbevel.Common.DataTypes.IISNr isNr, bool restartNeeded)
        {
            try
            {
                // Propagate States for an ISs
                if (this.dsFirmware != null &&
                     this.dsFirmware.IntercomServers != null)
                {
                    // The current state is read before any change, so an IS row that is already
                    // Updated is not written again.
                    Lanbevel.Communication.CommunicationCCT.State isState = this.dsFirmware.IntercomServers.GetState(isNr);
                    //The downloaded unit now has state "Updated".
                    if (restartNeeded == false)
                    // This should happen as soon as firmware download was successfull even if restart is needed.
                    //     But the Version of the intercom server does not reflect the IS-Software Version here.
                    //     That's why I preventded this here since May 2011 and this does not seem to cause a trouble
                    // If the ISN-restart does not take place in time or the ISN can not be updated then column "ISN_ErrorText"
                    // gives information about the failure which prevents the intercom server from beeing properly updated.
                    {
                        // Example: a card finishes with restartNeeded false while its server is in
                        // Downloading, so the server becomes Updated. A second card finishing
                        // later finds Updated and changes nothing.
                        if (isState != Lanbevel.Communication.CommunicationCCT.State.Updated)
                        {
                            SetState(isNr, Lanbevel.Communication.CommunicationCCT.State.Updated);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in method \"SetStateOfIntercomServerToUpdated\"!", ex);
            }
        }

        /// <summary>
        /// Marks one station row as failed. The station is matched by the same five keys used for
        /// its progress and state.
        /// </summary>
        private void isFirmwareDLMsgs_OnStationFailure(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.DataTypes.IAddress address, byte stationType, bool subStation, bool extendedClient)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, address, stationType, subStation, extendedClient });
                return;
            }
            SetStationFailure(isNr, address, stationType, subStation, extendedClient);
        }

        /// <summary>
        /// Writes the versions a station reported during the download into its row.
        /// </summary>
        private void isFirmwareDLMsgs_OnStationSWVersion(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.DataTypes.IAddress address, byte stationType, bool subStation, bool extendedClient, Lanbevel.Communication.Common.DataTypes.IVersionInfos versions)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, address, stationType, subStation, extendedClient, versions });
                return;
            }
            SetStationVersion(isNr, address, stationType, subStation, extendedClient, versions);
        }

        /// <summary>
        /// cardType arrives with the event but is not passed on. Card rows are found by server
        /// number and address alone.
        /// </summary>
        private void isFirmwareDLMsgs_OnCardProgress(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.DataTypes.IAddress address, Lanbevel.Common.Defines.Cards cardType, byte value)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, address, cardType, value });
                return;
            }

            SetCardProgress(isNr, address, value);
        }

        /// <summary>
        /// Card version of the station-finished handler: the card row becomes WaitForRestart or
        /// Updated, then its intercom server may be moved to Updated.
        /// </summary>
        private void isFirmwareDLMsgs_OnCardFinished(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.DataTypes.IAddress address, Lanbevel.Common.Defines.Cards cardType, bool restartNeeded)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, address, cardType, restartNeeded });
                return;
            }
            SetCardState(isNr, address, restartNeeded ? Lanbevel.Communication.CommunicationCCT.State.WaitForRestart : Lanbevel.Communication.CommunicationCCT.State.Updated);
            // "State of intercom server can only be set to "WaitForRestart" after successful firmware download.
            // So here set the state of intercom server to state "Updated"
            // Person should observe value of column "ISN Restart Status" for IS restart
            SetStateOfIntercomServerToUpdated(isNr, restartNeeded);
        }

        /// <summary>
        /// Marks the card row at this server and address as failed. The card type is again not used
        /// in the lookup.
        /// </summary>
        private void isFirmwareDLMsgs_OnCardFailure(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.DataTypes.IAddress address, Lanbevel.Common.Defines.Cards cardType)
        {
            if (this.InvokeRequired)
            {

                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, address, cardType });
                return;
            }
            SetCardFailure(isNr, address);
        }

        /// <summary>
        /// Writes the versions reported for a card into its row, matched by server number and
        /// address.
        /// </summary>
        private void isFirmwareDLMsgs_OnCardSWVersion(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.DataTypes.IAddress address, Lanbevel.Common.Defines.Cards cardType, Lanbevel.Communication.Common.DataTypes.IVersionInfos versions)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, address, cardType, versions });
                return;
            }
            SetCardVersion(isNr, address, versions);
        }

        /// <summary>
        /// SIS rows are keyed by serial number, not by server number and address like the other
        /// device rows.
        /// </summary>
        private void isFirmwareDLMsgs_OnSisProgress(string serialNr, byte value)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { serialNr, value });
                return;
            }
            SetSisProgress(serialNr, value);
        }

        /// <summary>
        /// A finished SIS unit goes straight to Updated. Unlike stations and cards, no restart case
        /// is handled here.
        /// </summary>
        private void isFirmwareDLMsgs_OnSisFinished(string serialNr)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { serialNr });
                return;
            }

            SetSisState(serialNr, Lanbevel.Communication.CommunicationCCT.State.Updated);
        }

        /// <summary>
        /// The failure item comes in as object and is cast to KindOfDLItem. Any other type makes
        /// the cast throw, and this handler catches nothing.
        /// </summary>
        private void isFirmwareDLMsgs_OnSisFailure(object item)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { item });
                return;
            }

            SetSisFailure((Lanbevel.Communication.MessageLayer.KindOfDLItem)item);
        }

        /// <summary>
        /// Switches the form to the tab page for the device type the message layer is now working
        /// on.
        /// </summary>
        private void isFirmwareDLMsgs_OnWorkingOn(Lanbevel.Communication.Common.DeviceTypes workingOn)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { workingOn
                    });
                return;
            }

            SelectTabPage(workingOn);
        }

        /// <summary>
        /// Translates a download state reported for one SIS unit into a row state, then resets that
        /// unit's progress to zero.
        /// </summary>
        private void isFirmwareDLMsgs_OnSetSisState(Lanbevel.Communication.MessageLayer.DownloadState dlState, string serialNr)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { dlState, serialNr
                    });
                return;
            }

            // Finished is the fallback for any DownloadState not listed below. Failure becomes
            // Failure, FinishedOK becomes Downloaded, and Progress becomes WaitForRestart.
            Lanbevel.Communication.CommunicationCCT.State state = Lanbevel.Communication.CommunicationCCT.State.Finished;
            switch (dlState)
            {
                case Lanbevel.Communication.MessageLayer.DownloadState.Failure:
                    state = Lanbevel.Communication.CommunicationCCT.State.Failure;
                    break;
                case Lanbevel.Communication.MessageLayer.DownloadState.FinishedOK:
                    state = Lanbevel.Communication.CommunicationCCT.State.Downloaded;
                    break;
                case Lanbevel.Communication.MessageLayer.DownloadState.Progress:
                    state = Lanbevel.Communication.CommunicationCCT.State.WaitForRestart;
                    break;
            }

            SetSisState(serialNr, state);
            SetSisProgress(serialNr, 0);
        }

        /// <summary>
        /// Applies a download state to an intercom server, station or card row, chosen by
        /// workingOn, and resets that row's progress to zero.
        /// </summary>
        private void isFirmwareDLMsgs_OnSetState(Lanbevel.Communication.MessageLayer.DownloadState dlState, Lanbevel.Communication.Common.DeviceTypes workingOn, Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.DataTypes.IAddress address, byte type, bool subStation, bool extendedClient)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { dlState, workingOn, isNr, address, type, subStation, extendedClient
                    });
                return;
            }

            // This mapping is the same as the one in isFirmwareDLMsgs_OnSetSisState, so SIS rows
            // and other rows show the same state for the same event only while the two switches
            // match.
            Lanbevel.Communication.CommunicationCCT.State state = Lanbevel.Communication.CommunicationCCT.State.Finished;
            switch (dlState)
            {
                case Lanbevel.Communication.MessageLayer.DownloadState.Failure:
                    state = Lanbevel.Communication.CommunicationCCT.State.Failure;
                    break;
                case Lanbevel.Communication.MessageLayer.DownloadState.FinishedOK:
                    state = Lanbevel.Communication.CommunicationCCT.State.Downloaded;
                    break;
                case Lanbevel.Communication.MessageLayer.DownloadState.Progress:
                    state = Lanbevel.Communication.CommunicationCCT.State.WaitForRestart;
                    break;
            }

            // A workingOn value other than IS, Station or Card matches no case, so neither the
            // state nor the progress changes.
            switch (workingOn)
            {
                case Lanbevel.Communication.Common.DeviceTypes.IS:
                    SetState(isNr, state);
                    SetISProgress(isNr, 0);
                    break;
                case Lanbevel.Communication.Common.DeviceTypes.Station:
                    SetStationState(isNr, address, type, subStation, extendedClient, state);
                    SetStationProgress(isNr, address, type, subStation, extendedClient, 0);
                    break;
                case Lanbevel.Communication.Common.DeviceTypes.Card:
                    SetCardState(isNr, address, state);
                    SetCardProgress(isNr, address, 0);
                    break;
            }
        }
        #endregion isFirmwareDLMsgs Event Handlers

        #region isRestartMsgs Event Handlers

        /// <summary>
        /// Shows that the server is waiting for restart information, on the server row and on its
        /// card rows.
        /// </summary>
        private void isRestartMsgs_OnManagedRestartWaitForRestartInfo(Lanbevel.Common.DataTypes.IISNr isNr)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr });
                    return;
                }
                SetState(isNr, Lanbevel.Communication.CommunicationCCT.State.ManagedRestartWaitForRestartInfo);
                // The card overload takes two states, a target state and a counter. This handler
                // passes -1 as the counter, while the timed handlers pass the counter they
                // received.
                SetCardState(isNr, Lanbevel.Communication.CommunicationCCT.State.WaitForRestart, Lanbevel.Communication.CommunicationCCT.State.ManagedRestartRestartAfterCertainTime, Lanbevel.Communication.CommunicationCCT.State.ManagedRestartWaitForRestartInfo, -1);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in methode \"isRestartMsgs_OnManagedRestartWaitForRestartInfo\"!", ex);
            }
        }

        /// <summary>
        /// Only the server row is set to WaitForRestart. Card rows are not changed by this event.
        /// </summary>
        private void isRestartMsgs_OnManagedRestartWaitingForRestart(Lanbevel.Common.DataTypes.IISNr isNr)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr });
                    return;
                }
                // The try around the marshalling step means that errors in both the direct call
                // and the invoked call are logged rather than passed on.
                SetState(isNr, Lanbevel.Communication.CommunicationCCT.State.WaitForRestart);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in \"isRestartMsgs_OnManagedRestartWaitingForRestart\"", ex);
            }
        }

        /// <summary>
        /// Marks the server as Restarting. The same two-state card call as before moves its cards
        /// to Restarting with counter -1.
        /// </summary>
        private void isRestartMsgs_OnManagedRestartRestarting(Lanbevel.Common.DataTypes.IISNr isNr)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr });
                    return;
                }
                SetState(isNr, Lanbevel.Communication.CommunicationCCT.State.Restarting);
                // isRestartMsgs_OnISFinished reads the Restarting state set here: later it turns
                // it into Updated and asks the downloader to refresh the GUI.
                SetCardState(isNr, Lanbevel.Communication.CommunicationCCT.State.WaitForRestart, Lanbevel.Communication.CommunicationCCT.State.ManagedRestartRestartAfterCertainTime, Lanbevel.Communication.CommunicationCCT.State.Restarting, -1);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in method \"isRestartMsgs_OnManagedRestartRestarting\"!", ex);
            }
        }

        /// <summary>
        /// Shows a restart scheduled after a time. The unsigned counter goes to the server row
        /// unchanged and to the card rows as a short.
        /// </summary>
        private void isRestartMsgs_OnManagedRestartRestartAfterCertainTime(Lanbevel.Common.DataTypes.IISNr isNr, ushort counter)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, counter });
                    return;
                }
                SetState(isNr, Lanbevel.Communication.CommunicationCCT.State.ManagedRestartRestartAfterCertainTime, counter);
                // The cast to short keeps the low 16 bits, so counters above 32767 reach the card
                // rows as negative values. For example, 40000 becomes -25536.
                SetCardState(isNr, Lanbevel.Communication.CommunicationCCT.State.WaitForRestart, Lanbevel.Communication.CommunicationCCT.State.ManagedRestartRestartAfterCertainTime, Lanbevel.Communication.CommunicationCCT.State.ManagedRestartRestartAfterCertainTime, (short)counter);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in method \"isRestartMsgs_OnManagedRestartRestartAfterCertainTime\"!", ex);
            }
        }

        /// <summary>
        /// Shows a restart start time that has been set, with the same counter handling as the
        /// timed handler above. The card call passes a different pair of states,
        /// WaitingRestartStartTimeSet and WaitingForRestartStartCounterSet.
        /// </summary>
        private void isRestartMsgs_OnManagedRestartWaitForRestart(Lanbevel.Common.DataTypes.IISNr isNr, ushort counter)
        {

            try
            {
                if (this.InvokeRequired)
                {
                    Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, counter });
                    return;
                }
                // The server row takes WaitingRestartStartTimeSet together with the unsigned
                // counter. The card rows take the same state with the counter cast to short.
                SetState(isNr, Lanbevel.Communication.CommunicationCCT.State.WaitingRestartStartTimeSet, counter);
                SetCardState(isNr, Lanbevel.Communication.CommunicationCCT.State.WaitingRestartStartTimeSet, Lanbevel.Communication.CommunicationCCT.State.WaitingForRestartStartCounterSet, Lanbevel.Communication.CommunicationCCT.State.WaitingRestartStartTimeSet, (short)counter);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in \"isRestartMsgs_OnManagedRestartWaitForRestart\"", ex);
            }
        }

        /// <summary>
        /// A canceled restart fills the server's progress to 100 before the state is set to
        /// ManagedRestartRestartCanceled.
        /// </summary>
        private void isRestartMsgs_OnManagedRestartRestartCanceled(Lanbevel.Common.DataTypes.IISNr isNr)
        {

            try
            {
                if (this.InvokeRequired)
                {
                    Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr });
                    return;
                }
                // Progress is written first because the state written next must be the final value
                // on the row.
                SetISProgress(isNr, 100); // Destroys other progress values
                SetState(isNr, Lanbevel.Communication.CommunicationCCT.State.ManagedRestartRestartCanceled);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in \"isRestartMsgs_OnManagedRestartRestartCanceled\"", ex);
            }

        }

        /// <summary>
        /// Handles a configuration change that needs no restart the same way as a canceled restart:
        /// progress goes to 100, then the matching state is set.
        /// </summary>
        private void isRestartMsgs_OnManagedRestartConfigChangedWithoutRestart(Lanbevel.Common.DataTypes.IISNr isNr)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr });
                    return;
                }
                SetISProgress(isNr, 100); // Destroys other progress values

                SetState(isNr, Lanbevel.Communication.CommunicationCCT.State.ManagedRestartConfigChangedNoRestart);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in \"isRestartMsgs_OnManagedRestartConfigChangedWithoutRestart\"", ex);
            }
        }


        /// <summary>
        /// Stores the translated text for a restart error under the server number. The text key is
        /// "ISRestartError." joined with the enum value's name, and the stored text is read later
        /// when failures are shown.
        /// </summary>
        private void isRestartMsgs_OnRestartError(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.CommunicationCCT.ISRestartError error)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, error });
                return;
            }

            // Proper text cannot be returned to method "HandleFailure", since this method is called (by 'isRestartMsgs_OnISFinished') before
            // "isRestartMsgs_OnRestartError" is called. That's why the error text is collected here.
            this.errorInfo.Add(isNr, Lanbevel.MultiLanguage.MultiLang.Text("ISRestartError." + error, new object[] { }));
        }

        /// <summary>
        /// Called when the restart phase of a server ends. It can move the overall progress, then
        /// sets the server's final state from the state it has now. Of the parameters, only isNr,
        /// percentFinished and progressValue affect the result; the rest are passed along only when
        /// marshalling.
        /// </summary>
        private void isRestartMsgs_OnISFinished(Lanbevel.Common.DataTypes.IISNr isNr, byte percentFinished, bool restartNeeded, bool progressValue, ushort safeMode, bool restartNeededValidatedByManagedRestart, Lanbevel.Communication.MessageLayer.ManagedRestartConfigState configState, bool isManualRestart, byte connectedISType)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, percentFinished, restartNeeded, progressValue, safeMode, restartNeededValidatedByManagedRestart, configState, isManualRestart, connectedISType });
                    return;
                }

                // percentFinished updates the overall bar only when progressValue is true, so an
                // event without a progress value leaves the bar unchanged.
                if (progressValue)
                {
                    SetProgress(percentFinished);
                }

                // The state is read once, before any change, so the Restarting test further down
                // sees the state from before this event.
                Lanbevel.Communication.CommunicationCCT.State isState = dsFirmware.IntercomServers.GetState(isNr);

                // The nested switches leave Error, Canceled, Downloading, DownloadingBackup,
                // IsDownloaded, BackupDownloaded and AddDownloaded unchanged. WaitForRestart,
                // Updated and Restarting become Updated, and every other state becomes Finished.
                switch (isState)
                {
                    case Lanbevel.Communication.CommunicationCCT.State.Error:
                    case Lanbevel.Communication.CommunicationCCT.State.Canceled:
                        break;
                    default:
                        switch (isState)
                        {
                            case Lanbevel.Communication.CommunicationCCT.State.Downloading:
                            case Lanbevel.Communication.CommunicationCCT.State.DownloadingBackup:
                                break;
                            default:
                                switch (isState)
                                {
                                    case Lanbevel.Communication.CommunicationCCT.State.IsDownloaded:
                                    case Lanbevel.Communication.CommunicationCCT.State.BackupDownloaded:
                                    case Lanbevel.Communication.CommunicationCCT.State.AddDownloaded:
                                        break;
                                    default:
                                        //This change resolves a bitrotten "<Progress> 100" in System.xml
                                        switch (isState)
                                        {
                                            case Lanbevel.Communication.CommunicationCCT.State.WaitForRestart:
                                            case Lanbevel.Communication.CommunicationCCT.State.Updated:
                                            case Lanbevel.Communication.CommunicationCCT.State.Restarting:
                                                // Example: a server in WaitForRestart becomes
                                                // Updated. A server in Restarting also becomes
                                                // Updated and additionally triggers the remote GUI
                                                // update below.
                                                SetState(isNr, Lanbevel.Communication.CommunicationCCT.State.Updated);

                                                // Hier wird das Default GEH-File ermittelt somit kann überprüft werden, ob der observer IS-Update-Messages nutzt.
                                                if (this.isFirmwareDL != null && isState == Lanbevel.Communication.CommunicationCCT.State.Restarting)
                                                {
                                                    // A false result from RemoteUpdateGui is only
                                                    // logged. The state has already been set to Updated.
                                                    if (this.isFirmwareDL.RemoteUpdateGui(isNr) == false)
                                                    {
                                                        Logger.Error("Methode \"RemoteUpdateGui\" has not been worked properly!");
                                                    }
                                                }
                                                break;
                                            default:
                                                // Any state not listed above, such as Failure or
                                                // Finished, ends as Finished.
                                                SetState(isNr, Lanbevel.Communication.CommunicationCCT.State.Finished);
                                                break;
                                        }
                                        break;

                                }
                                break;
                        }
                        break;
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in methode \"isRestartMsgs_OnISFinished\"!", ex);
            }
        }


        /// <summary>
        /// Restart-phase copy of the station version handler. It writes the versions reported after
        /// the restart into the station row.
        /// </summary>
        private void isRestartMsgs_OnStationSWVersion(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.DataTypes.IAddress address, byte stationType, bool subStation, bool extendedClient, Lanbevel.Communication.Common.DataTypes.IVersionInfos versions)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, address, stationType, subStation, extendedClient, versions });
                return;
            }
            SetStationVersion(isNr, address, stationType, subStation, extendedClient, versions);
        }

        /// <summary>
        /// Writes the versions a card reports after the restart into its row.
        /// </summary>
        private void isRestartMsgs_OnCardSWVersion(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.DataTypes.IAddress address, Lanbevel.Common.Defines.Cards cardType, Lanbevel.Communication.Common.DataTypes.IVersionInfos versions)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, address, cardType, versions });
                return;
            }
            SetCardVersion(isNr, address, versions);
        }

        /// <summary>
        /// Writes the server versions reported after the restart into the row, the same way as
        /// during the download.
        /// </summary>
        private void isRestartMsgs_OnISSWVersion(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.DataTypes.IVersionInfos versions)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, versions });
                return;
            }
            SetISVersion(isNr, versions);
        }

        /// <summary>
        /// Completes a station after its server restarted. Only a station still in WaitForRestart
        /// moves to progress 100 and Updated; a station in any other state stays as it is.
        /// </summary>
        private void isRestartMsgs_OnStationFinished(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.DataTypes.IAddress address, byte stationType, bool subStation, bool extendedClient)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, address, stationType, subStation, extendedClient });
                return;
            }
            // The dataset is read directly here, so this handler needs dsFirmware and its Stations
            // table to exist.
            if (dsFirmware.Stations.GetState(isNr, address, stationType, subStation, extendedClient) == Lanbevel.Communication.CommunicationCCT.State.WaitForRestart)
            {
                SetStationProgress(isNr, address, stationType, subStation, extendedClient, 100);
                SetStationState(isNr, address, stationType, subStation, extendedClient, Lanbevel.Communication.CommunicationCCT.State.Updated);
            }
        }

        /// <summary>
        /// Card version of the station restart completion. Only cards still waiting for a restart
        /// become Updated with progress 100.
        /// </summary>
        private void isRestartMsgs_OnCardFinished(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.DataTypes.IAddress address, Lanbevel.Common.Defines.Cards cardType)
        {
            if (this.InvokeRequired)
            {
                Lanbevel.Utils.SafeInvokeHelper.Invoke(this, System.Reflection.MethodInfo.GetCurrentMethod(), new object[] { isNr, address, cardType });
                return;
            }
            if (dsFirmware.Cards.GetState(isNr, address) == Lanbevel.Communication.CommunicationCCT.State.WaitForRestart)
            {
                SetCardProgress(isNr, address, 100);
                SetCardState(isNr, address, Lanbevel.Communication.CommunicationCCT.State.Updated);
            }
        }

        #endregion isRestartMsgs Event Handlers

        /// <summary>
        /// Builds the download request from the files in use and starts it. For each GEH file it
        /// picks the eligible rows, checks their version and compatibility, and turns each into
        /// FirmwareDLData under one FirmwareFile. It starts the download only if at least one file
        /// has data. Any exception, including bad wait-time text, is logged and nothing is started.
        /// </summary>
        private void btnDownload_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The restart options from the form apply to the whole request, not to single
                // files.
                Lanbevel.Communication.MessageLayer.FirmwareFiles firmwareFiles = new Lanbevel.Communication.MessageLayer.FirmwareFiles();
                firmwareFiles.ManualRestart = this.checkManualRestart.Checked;
                // ToUInt16 throws on text that is not a number or lies outside 0 to 65535. For
                // example, "70000" ends in the catch block, so no download starts.
                firmwareFiles.WaitTime = System.Convert.ToUInt16(this.txtWaitTime.Text);
                firmwareFiles.RestartGracefully = this.chkRestartGracefully.Checked;
                // One FirmwareFile at most is produced per GEH file, and only from that file's own
                // rows.
                foreach (UsingGEHFileData usingGEHFileData in this.gehFilesInUse)
                {
                    Lanbevel.Communication.MessageLayer.FirmwareFile firmwareFile = null;
                    Lanbevel.Communication.Common.Cct.Download.HeaderType HeaderType = usingGEHFileData.GEHFileData.GEHFile.HeaderType;

                    // A GEH file without rows adds nothing to the request.
                    if (usingGEHFileData.DataRows.Count > 0)
                    {
                        foreach (IDataRow dataRow in usingGEHFileData.DataRows)
                        {
                            // A row is used if it is queued for download, or if the previous run
                            // failed with files still in use, in which case every row is resent.
                            if ((dataRow.State == (int)Lanbevel.Communication.CommunicationCCT.State.QueuedForDownload) ||
                                this.successfulDownload == false)
                            {
                                // The sub-processor flag from the row counts only for SIS files
                                // and the two AG5000 BOS header types. It is forced to false for
                                // every other file.
                                bool isSubprocessor = dataRow.SubProcessor;
                                //Subprocessor of AG9000 not yet supported for firmware download
                                if (usingGEHFileData.GEHFileData.GEHFile.FileType != Lanbevel.Communication.Common.Cct.Download.DownloadFileType.SIS &&
                                    HeaderType != Lanbevel.Communication.Common.Cct.Download.HeaderType.IntercomServerAG5000BOS &&
                                    HeaderType != Lanbevel.Communication.Common.Cct.Download.HeaderType.IntercomServerAG5000IIBOS)
                                {
                                    isSubprocessor = false;
                                }
                                Lanbevel.Communication.Common.DataTypes.IVersionInfo version = null;
                                // No version is parsed for a GTEL ASC file or a row with an empty
                                // new version. version stays null, and both checks below then let
                                // the row through.
                                if ((!usingGEHFileData.GEHFileData.GEHFile.IsGTEL_ASCFile) && (dataRow.VersionNew.Length > 0))
                                {
                                    // The versions need to be parsed individually at this point.
                                    // Problem with parsing an IS version and parsing a station version, is that the string for an IS gets split into
                                    // four parts while the string for a station gets split into parts. Therefore we cannot
                                    // simply parse the string to become a version number.
                                    if (usingGEHFileData.GEHFileData.GEHFile.FileType == Lanbevel.Communication.Common.Cct.Download.DownloadFileType.SIS)
                                    {
                                        // SIS rows use the SIS display-string parser.
                                        version = Lanbevel.Communication.Common.DataTypes.SISVersion.GetSoftwareVersionFromDisplayString(dataRow.VersionNew);
                                    }
                                    else if (dataRow is DataSetISFirmwareDL.IntercomServersRow)
                                    {
                                        // Intercom server rows parse with their server type,
                                        // because that string splits differently from a station's.
                                        version = Lanbevel.Communication.Common.DataTypes.ISVersion.GetISSoftwareVersionFromOldText(((DataSetISFirmwareDL.IntercomServersRow)dataRow).Type, dataRow.VersionNew, isSubprocessor);
                                    }
                                    else
                                    {
                                        // All other rows, stations and cards, use the general
                                        // parser together with the sub-processor flag.
                                        version = Lanbevel.Communication.Common.DataTypes.Version.GetSoftwareVersionFromText(dataRow.VersionNew, isSubprocessor);
                                    }
                                }

                                // Check if the intercom server can be updated. If the software version is too old the
                                // intercom server cannot be downloaded.
                                if ((usingGEHFileData.IsISFile) &&
                                   (version != null) &&
                                   (XtraFormISFirmwareDL.IsISDownloadable(version) == false))
                                {
                                    // A row in an IS file whose parsed version fails the
                                    // minimum-version check is skipped without a message.
                                    continue;
                                }

                                // isVersion is the software version the GEH file itself delivers.
                                // The row's parsed version is compared with it below.
                                Lanbevel.Communication.Common.DataTypes.IVersionInfo isVersion;

                                if (usingGEHFileData.GEHFileData.GEHFile.FileType == Lanbevel.Communication.Common.Cct.Download.DownloadFileType.SIS)
                                {
                                    isVersion = usingGEHFileData.GEHFileData.GEHFile.NewSoftwareVersionSIS;
                                }
                                else
                                {
                                    isVersion = usingGEHFileData.GEHFileData.GEHFile.NewSoftwareVersion;
                                }

                                // Only files that are compatible with the intercom server's software version should
                                // be downloaded. First check if either no IS is selected or the selected IS version number is null (uninitialized).
                                // If the selected IS version number is not actually set, we cannot determine compatibility and just assume compatibility, so files can be downloaded.
                                // Then if this is not the case, validate the compatibility. 

                                if ((version == null) || (isVersion == null) || ((System.IComparable<Lanbevel.Communication.Common.DataTypes.IVersionInfo>)version).CompareTo(isVersion) == 0)
                                {
                                    // Rows pass when either version is null or the two compare as
                                    // exactly equal. Example: a row parsed as 2.1.0 against a file
                                    // version of 2.1.0 is accepted, and 2.2.0 against the same
                                    // file is skipped. The FirmwareFile is built here, on the
                                    // first accepted row, so a GEH file whose rows are all
                                    // rejected produces none.
                                    if (firmwareFile == null)
                                    {
                                        GEHFileData gehFileData = usingGEHFileData.GEHFileData;
                                        // The FirmwareFile is given a Clone of the GEH file, not
                                        // the instance the form keeps, together with its full
                                        // path, loaded data and IS flag.
                                        firmwareFile = new Lanbevel.Communication.MessageLayer.FirmwareFile((Lanbevel.Communication.Common.Cct.Download.GEHFile)gehFileData.GEHFile.Clone(), gehFileData.FileNameFull, gehFileData.Loaded, usingGEHFileData.IsISFile);
                                    }

                                    Lanbevel.Communication.MessageLayer.FirmwareDLData data;
                                    if (usingGEHFileData.GEHFileData.GEHFile.FileType == Lanbevel.Communication.Common.Cct.Download.DownloadFileType.SIS)
                                    {
                                        // For SIS rows, CreateDownloadData can return null. That
                                        // row is then skipped and the error info is shown, while
                                        // the other rows go on.
                                        data = dataRow.CreateDownloadData();
                                        if (data == null)
                                        {
                                            ShowErrorInfo = true;
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // Non-SIS download data gets the filtered sub-processor
                                        // flag from above, not the raw value from the row.
                                        data = dataRow.CreateDownloadData();
                                        data.SubProcessor = isSubprocessor;
                                    }

                                    if (usingGEHFileData.IsISFile == false)
                                    {
                                        // For a station or card file, the owning intercom server
                                        // row is found by the number in the data's ISPasswd.
                                        DataSetISFirmwareDL.IntercomServersRow intercomServerRow = dsFirmware.IntercomServers.GetISRow(data.ISPasswd.Number);
                                        if (intercomServerRow != null)
                                        {
                                            Lanbevel.Communication.Common.DataTypes.IVersionInfo isVersionOld = Lanbevel.Communication.Common.DataTypes.ISVersion.GetISSoftwareVersionFromOldText(intercomServerRow.Type, intercomServerRow.Version, false);
                                            // The server's current version is attached as the old
                                            // version only when no new server version is planned.
                                            // If a new version is set, ISVersionOld stays as
                                            // CreateDownloadData produced it.
                                            if (intercomServerRow.VersionNew.Length <= 0)
                                            {
                                                data.ISVersionOld = isVersionOld;
                                            }
                                        }
                                    }
                                    else if (XtraFormISFirmwareDL.IsISDownloadable(data.ISVersionOld) == false)
                                    {
                                        // For an IS file, the old version in the download data
                                        // must also pass the minimum-version check, or that row is
                                        // dropped.
                                        continue;
                                    }
                                    // The row is accepted and added to this GEH file's download
                                    // data.
                                    firmwareFile.Data.Add(data);
                                }
                            }
                        }
                    }

                    // A FirmwareFile whose rows were all skipped is not added, so the count
                    // checked below counts only files with data.
                    if (firmwareFile != null && firmwareFile.Data.Count > 0)
                        firmwareFiles.Add(firmwareFile);
                }

                if (firmwareFiles.Count > 0)
                {
                    // The handlers are registered before ExecuteDownload, so events the message
                    // layer raises right away still reach the form. isFirmwareDLMsgs_OnFinished
                    // unregisters both sets again.
                    RegisterOnDownloadEvents();
                    RegisterOnRestartEvents();

                    SetProgress(0);
                    // Downloading is set before the download starts, so the dialog is already in
                    // that state when the first event arrives.
                    DialogState = DialogStates.Downloading;

                    // Start firmware download via MessageLayer
                    isFirmwareDL.ExecuteDownload(firmwareFiles);
                }
                else
                {
                    // With nothing to download, only the progress bar is reset, and the dialog
                    // stays in its current state.
                    SetProgress(0);
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in XtraFormISFirmwareDL.btnDownload_Click! ", ex);
            }
        }

        /// <summary>
        /// Adds the GEH file returned by GetGEHFile. A null result adds nothing.
        /// </summary>
        private void btnDownloadBrowse_Click(object sender, System.EventArgs e)
        {
            GEHFileData gehFileData = GetGEHFile();
            if (gehFileData != null)
            {
                AddGEHFile(gehFileData);
            }
        }

        /// <summary>
        /// Before the download-select menu opens, the third item link is disabled while the SIS
        /// masters tab is shown and enabled on every other tab.
        /// </summary>
        private void popupMenuDownloadSelect_BeforePopup(object sender, System.EventArgs e)
        {
            DevExpress.XtraBars.PopupMenu popupMenu = sender as DevExpress.XtraBars.PopupMenu;
            if (popupMenu != null)
            {
                // SIS can't be forced
                if (this.xtraTabLists.SelectedTabPage == this.xtraTabSisMasters)
                {
                    // The item is found by its position, index 2, so reordering the menu's links
                    // changes which item this controls.
                    popupMenu.ItemLinks[2].Item.Enabled = false;
                }
                else
                {
                    popupMenu.ItemLinks[2].Item.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Applies the current and default version selections to the GEH file selected now, marking
        /// its rows for download.
        /// </summary>
        private void dropDownBtnDownloadSelect_Click(object sender, System.EventArgs e)
        {
            GEHFileData gehFileData = GetCurrentSelectedGEHFile();
            SelectForDownload(gehFileData, this.CurrentDownloadVersionSelect, this.DefaultDownloadVersionSelect);
        }
    }
}
