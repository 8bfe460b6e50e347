/*
 * Runs the closing sequence of the license admin dialog, keeps its dialog state, and handles the
 * events raised by the license admin and restart message objects. Those events may arrive off the
 * UI thread. Most handlers first re-invoke themselves on the UI thread through SafeInvokeHelper,
 * passing the current method and its arguments. They then update the dsLicenses tables or the
 * errorInfo collection. Setting DialogState enables the controls and starts or stops the progress
 * reset timer. Closing the form cancels or confirms running work, writes the storage back to the
 * CCT file, and offers to save or delete the license pool file.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows.Forms;
using System.Data.SqlTypes;
using System.Reflection;
using log4net;
using Lanbevel.Communication.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.Defines;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Lanbevel.Utils;
using Lanbevel.Utils.UI;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
    public partial class XtraFormLicenseAdmin : XtraForm, ITextTranslation
    {
        /// <summary>
        /// Each stage below can set e.Cancel, and a later stage runs only if no earlier one
        /// cancelled the close, so the order of prompts matters. In GetData the close is always
        /// refused and the message layer is told to cancel, so the user has to close again once the
        /// dialog is back to Normal.
        /// </summary>
        private void XtraFormLicenseAdmin_FormClosing(object sender, FormClosingEventArgs e)
        {
            switch (DialogState)
            {
                case DialogStates.GetData:
                    e.Cancel = true;
                    licenseAdminMsgs.Cancel();
                    break;
                // Restarting uses return where the other cases use break. This makes no
                // difference, because e.Cancel is already true and the later check would return
                // anyway.
                case DialogStates.Restarting:
                    e.Cancel = true;
                    if (XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.CancelRestart.Text"), MultiLang.Text("LICADM.LicenseAdmin"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        DialogState = DialogStates.Normal;
                        isRestartMsgs.Cancel();
                    }
                    return;
                case DialogStates.Synchronising:
                    // The close is cancelled whether the user answers Yes or No. Yes only stops
                    // the synchronisation and returns the dialog to Normal, so the user must close
                    // again afterwards.
                    DialogResult result = XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.CancelSync.Text"), MultiLang.Text("LICADM.LicenseAdmin"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    e.Cancel = true;
                    if (result == DialogResult.Yes)
                    {
                        DialogState = DialogStates.Normal;
                        licenseAdminMsgs.Cancel();
                    }
                    break;
                default:
                    break;
            }

            // Pending sync tasks are asked about only when storage is loaded and nothing above has
            // cancelled. Answering No keeps the form open.
            if (syncTasks.Count > 0 && _storage != null  && !e.Cancel)  
                if (XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.CloseWithoutSync"), MultiLang.Text("LICADM.LicenseAdmin"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    e.Cancel = true;
            

            // Past this point the close goes ahead unless one of the save or delete prompts below
            // cancels it.
            if (e.Cancel)
                return;

            if (_storage != null)
            {
                // UpdateStorage returns a count that is compared with the number of queued sync
                // tasks. For example, 4 queued tasks and a return of 3 raise the CloseLosingSync
                // prompt, and No cancels the close before anything is written.
                int syncTaskCount = dsLicenses.ISLicDetails.UpdateStorage(_storage, rowLicenseInfos, syncTasks, SisPlatform);
                
                if (syncTasks.Count != syncTaskCount)
                    if (XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.CloseLosingSync"), MultiLang.Text("LICADM.LicenseAdmin"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                // The storage is saved to FileName here, before the license pool prompts. The file
                // is therefore written even if the user later cancels the close at one of those
                // prompts.
                Lanbevel.Communication.Common.Cct.CCTFile cctFile = new Lanbevel.Communication.Common.Cct.CCTFile((isLicenseAdmin.SettingsCCT.CCTVersion)) { Storage = _storage };
                cctFile.Save(FileName, true);
            }

            // Unsaved pool changes: Yes opens a save dialog, No closes and discards the changes,
            // and Cancel keeps the form open.
            if (dsLicenses.LicensePool.HasChanges())
            {
                DialogResult saveLicLicensePoolOnExit = XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.YesNoSavePool"), MultiLang.Text("LICADM.LicenseAdmin"),
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (saveLicLicensePoolOnExit == DialogResult.Yes)
                {
                    string fileName;
                    FileDialogSettings fileDialogSettings = new FileDialogSettings(true, "LIC");
                    fileDialogSettings.AddFilter("LIC", "LIC-Files");
                    // An empty LicPoolFileName means no pool file is known yet. In that case the
                    // dialog starts in LicPoolPath; otherwise it preselects the previous file name
                    // and its folder.
                    if (LicPoolFileName != String.Empty)
                    {
                        fileDialogSettings.FileName = System.IO.Path.GetFileName(LicPoolFileName);
                        fileDialogSettings.InitialDirectory = System.IO.Path.GetDirectoryName(LicPoolFileName);
                    }
                    else
                        fileDialogSettings.InitialDirectory = LicPoolPath;
                    if (FileDialogs.SaveFileDialog(fileDialogSettings, out fileName))
                    {
                        // Serialize reports failure by returning false. The error is shown and the
                        // close is refused, so the changes are not lost.
                        if (!dsLicenses.LicensePool.Serialize(fileName))
                        {
                            XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.WriteError"), MultiLang.Text("LICADM.SaveLicenses"),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            e.Cancel = true;
                            return;
                        }
                        else
                        {
                            // AcceptChanges clears the pending changes, so HasChanges is false
                            // from now on, and the chosen file becomes the current pool file.
                            dsLicenses.LicensePool.AcceptChanges();
                            LicPoolFileName = fileName;
                        }
                    }
                    else
                    {
                        // Dismissing the save dialog is treated like Cancel and keeps the form
                        // open.
                        e.Cancel = true;
                        return;
                    }
                }
                else if (saveLicLicensePoolOnExit == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // When the pool table is empty but a pool file is known, the user is offered deletion
            // of that file. Yes deletes it, No keeps it, and Cancel refuses the close.
            if (dsLicenses.LicensePool.Rows.Count == 0 && LicPoolFileName != String.Empty)
            {
                DialogResult deleteOnExit = XtraMessageBox.Show(lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.YesNoDeletePool"), MultiLang.Text("LICADM.LicenseAdmin"),
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (deleteOnExit == DialogResult.Yes)
                {
                    // A failed delete is only logged, and closing continues with LicPoolFileName
                    // unchanged.
                    try
                    {
                        System.IO.File.Delete(LicPoolFileName);
                        LicPoolFileName = String.Empty;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("LicenseAdmin dialog, deleting empty license pool file failed.", ex);
                    }
                }
                else if (deleteOnExit == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // This cleanup runs only once every prompt has let the close proceed. It stops the
            // reset timer, persists layout and configuration, and releases the action queue.
            timerResetProgress.Stop();
            SaveLayout();
            SaveConfiguration();
            actionQueue.Dispose();
        }

        /// <summary>
        /// The getter reads the error info button's visibility, while the setter goes through
        /// SetShowErrorInfo. A read returns whatever visibility that method leaves on the button.
        /// </summary>
        private bool ShowErrorInfo
        {
            get { return btnErrorInfo.Visible; }
            set { SetShowErrorInfo(value); }
        }

        /// <summary>
        /// String.Empty stands for no pool file. The closing logic compares against it to decide
        /// where the save dialog starts and whether deletion is offered.
        /// </summary>
        public string LicPoolFileName
        {
            get
            {
                return _licPoolFileName;
            }
            set
            {
                _licPoolFileName = value;
            }
        }

        public string LicPoolPath
        {
            get { return _licPoolPath; }
            set { _licPoolPath = value; }
        }

        public IISNr InitialISNr
        {
            get
            {
                return initialISNr;
            }
            set
            {
                initialISNr = value;
            }
        }

        public string SessionID
        {
            get
            {
                return _sessionID;
            }

            set
            {
                _sessionID = value;
            }
        }

        /// <summary>
        /// Path the storage is written to as a CCT file when the form closes.
        /// </summary>
        internal string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }

        /// <summary>
        /// EnableControls gets the new value while dialogState still holds the old one. The field
        /// is written last so the Normal branch can see which state is being left.
        /// </summary>
        internal DialogStates DialogState
        {
            get
            {
                return dialogState;
            }
            set
            {
                EnableControls(value);
                // Entering GetData, Synchronising or Restarting stops the reset timer. It restarts
                // only on a move from one of those busy states to Normal. For example, GetData to
                // Normal starts the timer, while Normal to Normal leaves it as it is.
                switch (value)
                {
                    case DialogStates.GetData:
                        timerResetProgress.Stop();
                        break;
                    case DialogStates.Synchronising:
                        timerResetProgress.Stop();
                        break;
                    case DialogStates.Restarting:
                        timerResetProgress.Stop();
                        break;
                    case DialogStates.Normal:
                        if ((dialogState == DialogStates.GetData)
                          || (dialogState == DialogStates.Synchronising)
                          || (dialogState == DialogStates.Restarting))
                        {
                            timerResetProgress.Start();
                        }
                        break;
                    default:
                        break;
                 }
                 dialogState = value;
            }
        }

        /// <summary>
        /// Subscribes every license admin handler. It must be paired with UnregisterOnEvents, or a
        /// handler runs once for each extra subscription. Removing with a new delegate works
        /// because delegate equality compares target and method.
        /// </summary>
        protected virtual void RegisterOnEvents()
        {
            licenseAdminMsgs.OnLicenseAdminProdDefs += new LicenseAdminProdDefsEventHandler(licenseAdminMsgs_OnLicenseAdminProdDefs);
            licenseAdminMsgs.OnSerialNumberChanged += new LicenseAdminISSerialNrChanged(licenseAdminMsgs_OnSerialNumberChanged);
            licenseAdminMsgs.OnPlatformInfoReceived += new LicenseAdminISPlatform(licenseAdminMsgs_OnPlatformInfoReceived);
            licenseAdminMsgs.OnCommunicationError += new CommunicationErrorEventHandler(licenseAdminMsgs_OnCommunicationError);
            licenseAdminMsgs.OnLicenseISInfo += new LicenseAdminISInfoEventHandler(licenseAdminMsgs_OnLicenseISInfo);
            licenseAdminMsgs.OnLicenseISMarkForRestart += new LicenseAdminISMarkForRestartEventHandler(licenseAdminMsgs_OnLicenseAdminISMarkForRestart);
            licenseAdminMsgs.OnLicenseSyncTaskFinished += new LicenseAdminSyncTaskFinishedEventHandler(licenseAdminMsgs_OnLicenseSyncTaskFinished);
            licenseAdminMsgs.OnLicenseData += new LicenseAdminDataEventHandler(licenseAdminMsgs_OnLicenseData);
            licenseAdminMsgs.OnLicenseSyncTaskError += new LicenseAdminSyncTaskErrorEventHandler(licenseAdminMsgs_OnLicenseSyncTaskError);
            licenseAdminMsgs.OnISContinue += new ISEventHandler(licenseAdminMsgs_OnISContinue);
            licenseAdminMsgs.OnRequestPassword += new RequestPasswdEventHandler(licenseAdminMsgs_OnRequestPassword);
            licenseAdminMsgs.OnISFailPassword += new ISPwdFailureEventHandler(licenseAdminMsgs_OnISFailPassword);
            licenseAdminMsgs.OnISPassword += new ISPasswordEventHandler(licenseAdminMsgs_OnISPassword);
            licenseAdminMsgs.OnFinished += new FinishedEventHandler(licenseAdminMsgs_OnFinished);
            licenseAdminMsgs.OnProgress += new ProgressEventHandler(licenseAdminMsgs_OnProgress);
            licenseAdminMsgs.OnLicenseAdminError += new LicenseAdminErrorEventHandler(licenseAdminMsgs_OnLicenseAdminError);
            licenseAdminMsgs.OnLicenseAdminSpecError += new LicenseAdminSpecErrorEventHandler(licenseAdminMsgs_OnLicenseAdminSpecError);
        }

        /// <summary>
        /// The restart messages share the communication error and progress handlers of the license
        /// admin messages, so both operations report errors and progress in the same place.
        /// </summary>
        protected virtual void RegisterOnRestartEvents()
        {
            isRestartMsgs.OnISFinished += new ISFinishedEventHandler(isRestartMsgs_OnISFinished);
            isRestartMsgs.OnRestartError += new RestartErrorEventHandler(isRestartMsgs_OnRestartError);
            isRestartMsgs.OnFinished += new FinishedEventHandler(isRestartMsgs_OnFinished);
            isRestartMsgs.OnCommunicationError += new CommunicationErrorEventHandler(licenseAdminMsgs_OnCommunicationError);
            isRestartMsgs.OnProgress += new ProgressEventHandler(licenseAdminMsgs_OnProgress);
        }

        protected virtual void UnregisterOnEvents()
        {
            licenseAdminMsgs.OnLicenseAdminProdDefs -= new LicenseAdminProdDefsEventHandler(licenseAdminMsgs_OnLicenseAdminProdDefs);
            licenseAdminMsgs.OnSerialNumberChanged -= new LicenseAdminISSerialNrChanged(licenseAdminMsgs_OnSerialNumberChanged);
            licenseAdminMsgs.OnPlatformInfoReceived -= new LicenseAdminISPlatform(licenseAdminMsgs_OnPlatformInfoReceived);
            licenseAdminMsgs.OnCommunicationError -= new CommunicationErrorEventHandler(licenseAdminMsgs_OnCommunicationError);
            licenseAdminMsgs.OnLicenseISMarkForRestart -= new LicenseAdminISMarkForRestartEventHandler(licenseAdminMsgs_OnLicenseAdminISMarkForRestart);
            licenseAdminMsgs.OnLicenseISInfo -= new LicenseAdminISInfoEventHandler(licenseAdminMsgs_OnLicenseISInfo);
            licenseAdminMsgs.OnLicenseSyncTaskFinished -= new LicenseAdminSyncTaskFinishedEventHandler(licenseAdminMsgs_OnLicenseSyncTaskFinished);
            licenseAdminMsgs.OnLicenseData -= new LicenseAdminDataEventHandler(licenseAdminMsgs_OnLicenseData);
            licenseAdminMsgs.OnLicenseSyncTaskError -= new LicenseAdminSyncTaskErrorEventHandler(licenseAdminMsgs_OnLicenseSyncTaskError);
            licenseAdminMsgs.OnISContinue -= new ISEventHandler(licenseAdminMsgs_OnISContinue);
            licenseAdminMsgs.OnRequestPassword -= new RequestPasswdEventHandler(licenseAdminMsgs_OnRequestPassword);
            licenseAdminMsgs.OnISFailPassword -= new ISPwdFailureEventHandler(licenseAdminMsgs_OnISFailPassword);
            licenseAdminMsgs.OnISPassword -= new ISPasswordEventHandler(licenseAdminMsgs_OnISPassword);
            licenseAdminMsgs.OnFinished -= new FinishedEventHandler(licenseAdminMsgs_OnFinished);
            licenseAdminMsgs.OnProgress -= new ProgressEventHandler(licenseAdminMsgs_OnProgress);
            licenseAdminMsgs.OnLicenseAdminError -= new LicenseAdminErrorEventHandler(licenseAdminMsgs_OnLicenseAdminError);
            licenseAdminMsgs.OnLicenseAdminSpecError -= new LicenseAdminSpecErrorEventHandler(licenseAdminMsgs_OnLicenseAdminSpecError);
        }

        /// <summary>
        /// Removes exactly the five handlers that RegisterOnRestartEvents added, including the two
        /// shared handlers.
        /// </summary>
        protected virtual void UnregisterOnRestartEvents()
        {
            isRestartMsgs.OnISFinished -= new ISFinishedEventHandler(isRestartMsgs_OnISFinished);
            isRestartMsgs.OnRestartError -= new RestartErrorEventHandler(isRestartMsgs_OnRestartError);
            isRestartMsgs.OnFinished -= new FinishedEventHandler(isRestartMsgs_OnFinished);
            isRestartMsgs.OnCommunicationError -= new CommunicationErrorEventHandler(licenseAdminMsgs_OnCommunicationError);
            isRestartMsgs.OnProgress -= new ProgressEventHandler(licenseAdminMsgs_OnProgress);
        }

        /// <summary>
        /// Every row whose state is not notSelected counts as selected. The SortedList keyed by IS
        /// number returns the servers in ascending number order, and Add throws if two rows carry
        /// the same number.
        /// </summary>
        protected IList<IISNr> GetSelectedIntercomServers()
        {
            SortedList<byte, IISNr> selectedIntercomServers = new SortedList<byte, IISNr>();
            foreach (DataSetLicenseAdmin.IntercomServersRow row in dsLicenses.IntercomServers)
            {
                if (row.State != (byte)State.notSelected)
                {
                    selectedIntercomServers.Add(row.ISNr, new ISNr(row.ISNr));
                }
            }
            return selectedIntercomServers.Values;
        }

        protected IList<IISNr> GetIntercomServers(State state)
        {
            return dsLicenses.IntercomServers.GetIntercomServers(state);
        }

        /// <summary>
        /// Numbers of zero or below are ignored. The card revision comes from the first card, and
        /// null cards give revision 0. The IS row and its card rows are then updated from the same
        /// data.
        /// </summary>
        protected void SetInfo(IISNr isNr, String name, String serialNr, byte centralFlags, IntercomServerTypes type, IDownloadDataCards cards, IVersionInfo version)
        {
            if (isNr.Number <= 0)
                return;

            byte cardsRevision = 0;
            if (cards != null)
                cardsRevision = cards[0].CardRevision;
            dsLicenses.IntercomServers.SetInfo(isNr, name, serialNr, centralFlags, type, cardsRevision, version);
            dsLicenses.ISCards.Update((ITextTranslation)this, cards);
        }

        /// <summary>
        /// When called off the UI thread, the method re-invokes itself with its own arguments in
        /// parameter order and returns. Only the UI thread writes the progress bar.
        /// </summary>
        protected void SetProgress(byte value)
        {
            if (InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] {value});
                return;
            }

            progressFull.Position = value;
        }

        /// <summary>
        /// Uses the same self re-invocation as SetProgress, so callers on any thread can use it.
        /// </summary>
        protected void SetSerialNumber(IISNr isNr, String serialNumber)
        {
            if (InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, serialNumber });
                return;
            }
            
            dsLicenses.IntercomServers.SetSerialNumber(isNr, serialNumber);                     
        }

        /// <summary>
        /// A connected or stateDone update does not replace an errorRegion or errorSyncAborted
        /// state, so errors stay visible. For example, connected arriving on an errorRegion row is
        /// dropped, while stateAwaitingRestart on the same row is written. Every other state is
        /// always written, together with its translated text.
        /// </summary>
        protected void SetState(IISNr isNr, State state)
        {  

            bool setState = true;   
            // prevent overwriting an error state
            if ((state == State.connected) || (state == State.stateDone))
            {
                State currentState = dsLicenses.IntercomServers.GetState(isNr);
                if ((currentState == State.errorRegion) || (currentState == State.errorSyncAborted))
                {
                    setState = false;
                }
            }
            if (setState)
            {
                dsLicenses.IntercomServers.SetState(isNr, state, StateText(state));
            }
        }
        // set old state on new query
        protected void SetOldState(IISNr isNr)
        {
            State oldState = dsLicenses.IntercomServers.GetOldState(isNr);
            dsLicenses.IntercomServers.SetState(isNr, oldState, StateText(oldState));
        }

        #region ITextTranslation Members


        /// <summary>
        /// The enum member name itself is the translation key.
        /// </summary>
        public string StateText(State state)
        {
            return MultiLang.Text(state.ToString());
        }

        /// <summary>
        /// Array.IndexOf over Enum.GetValues tests whether the value is a defined member. An
        /// undefined number cast to LicenseIDs gets the fallback text rather than a missing key.
        /// </summary>
        public string LicenseIDText(LicenseIDs licID)
        {
            if (Array.IndexOf(Enum.GetValues(typeof(LicenseIDs)), licID) >= 0)
                return MultiLang.Text("LicenseIDs." + licID.ToString());
            else
                return MultiLang.Text("LicenseIDs.UndefinedLicenseID");
        }

        /// <summary>
        /// Same defined-value check as LicenseIDText. An undefined runtime gets the fallback key
        /// given below.
        /// </summary>
        public string RuntimeText(LicenseRuntimes licRuntime)
        {
            if (Array.IndexOf(Enum.GetValues(typeof(LicenseRuntimes)), licRuntime) >= 0)
                return MultiLang.Text("LicenseRuntimes." + licRuntime.ToString());
            else
                return MultiLang.Text("LicenseIDs.UndefinedLicenseRuntime");
        }

        /// <summary>
        /// Product names come from the ProductDefs table, which the product definitions event
        /// fills.
        /// </summary>
        public string ProductText(short productID)
        {
            return dsLicenses.ProductDefs.GetProductIDText(productID);
        }

        /// <summary>
        /// Same defined-value check, with its own fallback key for undefined active states.
        /// </summary>
        public string ActiveStateText(ActiveStates activeState)
        {
            if (Array.IndexOf(Enum.GetValues(typeof(ActiveStates)), activeState) >= 0)
                return MultiLang.Text("ActiveStates." + activeState.ToString());
            else
                return MultiLang.Text("ActiveStates.UndefinedState");
        }

        public string TranslateKey(string langKey)
        {
            return MultiLang.Text(langKey);
        }

        /// <summary>
        /// Looks up the type through a temporary ISNr, since the table is queried by ISNr and not
        /// by the raw byte.
        /// </summary>
        public IntercomServerTypes IntercomServerType(byte isNr)
        {
            return dsLicenses.IntercomServers.GetISType(new ISNr(isNr));
        }

        #endregion
        

        #region IPasswordCheck Members
        /// <summary>
        /// Runs on the UI thread through the generic Invoke, which also carries the return value
        /// back to the calling thread. The password dialog is modal and owned by this form, and
        /// anything but OK returns null.
        /// </summary>
        private Lanbevel.Communication.MessageLayer.IPasswd licenseAdminMsgs_OnRequestPassword(Lanbevel.Common.DataTypes.IISNr isNr, bool isRetry)
        {
            if (InvokeRequired)
                return SafeInvokeHelper.Invoke<Lanbevel.Communication.MessageLayer.IPasswd>(this, MethodBase.GetCurrentMethod(), isNr, isRetry);

            XtraFormPasswordRequest frmPasswordRequest = new XtraFormPasswordRequest(isNr, isRetry);
            Lanbevel.Communication.MessageLayer.IPasswd passwd = null;
            if (frmPasswordRequest.ShowDialog(this) == DialogResult.OK)
                passwd = frmPasswordRequest.Password;
            return passwd;
        }

        /// <summary>
        /// Keeps one cached password per IS number. An existing entry is removed first so Add never
        /// meets a duplicate key. When the server carries no password, a fixed default string is
        /// stored instead.
        /// </summary>
        private void licenseAdminMsgs_OnISPassword(Lanbevel.Communication.MessageLayer.IISPasswd intercomServer)
        {
            if (InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), intercomServer); 
                return;
            }

            if (intercomServerPasswords.ContainsKey(intercomServer.Number.Number))
                intercomServerPasswords.Remove(intercomServer.Number.Number);

            String passwd = "0000";
            if (intercomServer.Password != null)
                passwd = intercomServer.Password.Password;
            intercomServerPasswords.Add(intercomServer.Number.Number, passwd);
        }
        #endregion

        #region ILicenseAdminMsgs Members
        /// <summary>
        /// Only a server currently shown as connected is moved back to its last recorded state. Any
        /// other state is left alone.
        /// </summary>
        private void licenseAdminMsgs_OnISContinue(Lanbevel.Common.DataTypes.IISNr isNr)
        {
            if (InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), isNr);
                return;
            }

            if (GetState(isNr) == State.connected)
                SetState(isNr, GetLastState(isNr));
        }

        /// <summary>
        /// The SerialNumber property is set on the calling thread. SetSerialNumber marshals to the
        /// UI thread itself before it updates the table.
        /// </summary>
        private void licenseAdminMsgs_OnSerialNumberChanged(Lanbevel.Common.DataTypes.IISNr isNr, string serialNumber)
        {
            SerialNumber = serialNumber; 
            SetSerialNumber(isNr, serialNumber);
        }


        /// <summary>
        /// Stores the platform cast to SisPlatforms. The closing sequence passes it to
        /// UpdateStorage.
        /// </summary>
        private void licenseAdminMsgs_OnPlatformInfoReceived(Lanbevel.Common.DataTypes.IISNr isNr, Platforms sisPlatform)
        {
            this.SisPlatform = (SisPlatforms)sisPlatform;
        }

        /// <summary>
        /// A null or empty dictionary keeps the existing product table. A non-empty one replaces it
        /// completely and stamps the update date in dd.MM.yyyy format in the app configuration.
        /// </summary>
        private void licenseAdminMsgs_OnLicenseAdminProdDefs(IDictionary<short, string> prodDefs)
        {
            if (InvokeRequired)
            {
            SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), prodDefs);
                return;
            }

            if ((prodDefs != null) && (prodDefs.Count > 0))
            {
                dsLicenses.ProductDefs.Clear();
                foreach (short productID in prodDefs.Keys)
                {
                    string productText;
                    // TryGetValue always succeeds here because the loop runs over the dictionary's
                    // own keys.
                    if (prodDefs.TryGetValue(productID, out productText))
                        this.dsLicenses.ProductDefs.AddProductDefsRow(productID, productText, "");
                }
                dsLicenses.AppConfig.SetValue("licAdmin_lastUpdate_date", DateTime.Now.ToString("dd.MM.yyyy"));
            }
        }
        /// <summary>
        /// Rows of unknown servers are ignored. The current state is copied to OldState only when
        /// the row is not already awaiting restart. This way repeated events don't overwrite
        /// OldState with stateAwaitingRestart, and SetOldState can still restore the earlier state.
        /// </summary>
        private void licenseAdminMsgs_OnLicenseAdminISMarkForRestart(Lanbevel.Common.DataTypes.IISNr isNr, bool deactivationsDone)
        {
            if (InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), isNr, deactivationsDone);
                return;
            }

            DataSetLicenseAdmin.IntercomServersRow evaluatedRow = dsLicenses.IntercomServers.GetISRow(isNr);
            if (evaluatedRow != null)
            {
                if (evaluatedRow.State != (byte)State.stateAwaitingRestart)
                {
                    evaluatedRow.OldState = evaluatedRow.State;           
                    evaluatedRow.State = (byte)State.stateAwaitingRestart;
                    evaluatedRow.StateText = StateText(State.stateAwaitingRestart);
                    evaluatedRow.DeactivationsDone = deactivationsDone;
                }

            }           
           
        }
        
        /// <summary>
        /// Marks the failing license row with the error flag and adds translated text to errorInfo
        /// for the server. Exceptions are logged here and not passed back to the message layer.
        /// </summary>
        private void licenseAdminMsgs_OnLicenseSyncTaskError(Lanbevel.Common.DataTypes.IISNr isNr, byte licenseIndex, SyncCommandTypes syncCommand, String specialText)
        {
            if (InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), isNr, licenseIndex, syncCommand, specialText);
                return;
            }
            try
            {             
                                
                String errorStr = specialText;
                DataSetLicenseAdmin.ISLicDetailsRow evalIsLicDetailRow = dsLicenses.ISLicDetails.GetLicDetailRow(isNr, licenseIndex);
                if (evalIsLicDetailRow != null)
                    {
                        // This result code means the license key belongs to other hardware, so the
                        // row's active state is also set to wrongSystem.
                        if (specialText == "ResultCode.LICENSEKEY_OTHERHARDWARE")
                        {
                            LicenseSetActiveState(ActiveStates.wrongSystem, evalIsLicDetailRow);
                        }
                        dsLicenses.ISLicDetails.SetErrorFlag(isNr, licenseIndex);
                        errorStr += " - " + MultiLang.Text("LICADM.LicAddr") + evalIsLicDetailRow.ISNr.ToString() + "-" + evalIsLicDetailRow.AddressText + " (" + evalIsLicDetailRow.LicenseIndex.ToString() + ")";
                    }
                if (errorStr.Length > 0)
                    errorInfo.Add(isNr, MultiLang.Text(specialText));                          
                 
            }   
            catch (Exception e)
            {
                Logger.Error("LicenseAdmin dialog, licenseAdminMsgs_OnLicenseSyncTaskError.", e);
            }
                        
        }

        /// <summary>
        /// A removeLicense action detaches the single matching license row, and rows that are not
        /// found are skipped. Any other action refreshes the row from rowLicenseInfos.
        /// </summary>
        private void licenseAdminMsgs_OnLicenseSyncTaskFinished(Lanbevel.Common.DataTypes.IISNr isNr, byte licenseIndex, SyncAddOnAction addOnAction)
        {
            if (InvokeRequired)
            {
                 SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), isNr, licenseIndex, addOnAction);
                return;
            }
            if (addOnAction == SyncAddOnAction.removeLicense)
            {
                IList<DataSetLicenseAdmin.ISLicDetailsRow> licenses = new List<DataSetLicenseAdmin.ISLicDetailsRow>();
                DataSetLicenseAdmin.ISLicDetailsRow licRow = dsLicenses.ISLicDetails.GetLicDetailRow(isNr, licenseIndex);
                if (licRow != null)
                {
                    licenses.Add(licRow);
                    DetachLicenses(licenses, false, true);
                }
            }
            else
                dsLicenses.ISLicDetails.UpdateData(this, isNr, licenseIndex, rowLicenseInfos); 
        }

        /// <summary>
        /// The translation key is "LicenseAdminError." followed by the enum member name, and the
        /// text is stored per server in errorInfo.
        /// </summary>
        private void licenseAdminMsgs_OnLicenseAdminError(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.MessageLayer.LicenseAdminError licenseAdminError)
        {
            if (InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(),
                    isNr, licenseAdminError);
                return;
            }

            errorInfo.Add(isNr, MultiLang.Text("LicenseAdminError." + licenseAdminError.ToString()));
        }

        /// <summary>
        /// This error belongs to no server, so it is shown through ShowToolErrorInfo instead of
        /// going into the per-server errorInfo.
        /// </summary>
        private void licenseAdminMsgs_OnLicenseAdminSpecError(LicenseAdminError error, String specialText)
        {
            if (InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), error, specialText);
                return;
            }
            else
                ShowToolErrorInfo(error, specialText);            
        }
        #endregion

    }
}
