/*
 * Runs license administration for intercom servers on background threads and reports results
 * through events rather than return values. Each public start method resets the cancel event and
 * starts one thread for one job: product definitions from the secure license service, server data
 * replayed from CCT storage, license data read live through a fixed chain of per-server steps that
 * share one LicenseAdminGetDataStep, or synchronisation. Synchronisation alternates intercom
 * server passes and license server passes over one task list held in LicenseAdminDoSyncStep. Each
 * task's SyncCommand is rewritten as it moves between passes, and the task is removed once done.
 * Each thread ends its normal paths with FireOnFinished.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.FeatureDefinitions;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.MessageLayer.LicenseServer.Transaction;
using Lanbevel.Utils.Functions;
using Lanbevel.Utils.Security.Cryptography;
using log4net;
using SecureResultCode = Lanbevel.Communication.MessageLayer.LicenseServer.TransactionSecure.ResultCode;
using SecurityDataSet = Lanbevel.Communication.MessageLayer.LicenseServer.TransactionSecure.SecurityDataSet;

namespace Lanbevel.Communication.MessageLayer {
    /// <summary>
    /// this class implements all message methods for the special built (in) addin LicenseAdmin!
    /// normally addins are built as libraries and loaded dynamically from a path but the LicenseAdmin
    /// addin is loaded statically because of the tight connection to the LicenseServer wehich is 
    /// compiled in the same library.
    /// all methods which are public (not from the interfaces) use the messagelayer to connect, send and
    /// receive messages and disconnect from an intercomserver.
    /// </summary>
    public class LicenseAdminMsgs : AddInBaseISEvents, ILicenseAdminMsgs, IMessageGroupInternals {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(LicenseAdminMsgs));
        /// <summary>
        /// Optional proxy for license server transactions, set by SetProxyCCT. SyncLicenseSrvTasks
        /// sets it to null after an exception and retries without it, so once cleared it stays
        /// cleared until it is set again.
        /// </summary>
        private WebProxy proxy;
        /// <summary>
        /// Password checker shared by all GetLicenseData runs. Its unknown-password memory is
        /// cleared at the start of each run, and the constructor forwards its three events to this
        /// class's own password events.
        /// </summary>
        private PasswordCheck pwdCheck;
        /// <summary>
        /// Highest card slot number, so slots 0 to 15 are read, 16 in all. It is also used as a bit
        /// mask: in GetCardsFromStorageIS a stored entry counts as a card only when the low four
        /// bits of its second byte are zero. For example, 0x20 &amp; 15 = 0 passes and 0x21 &amp;
        /// 15 = 1 does not.
        /// </summary>
        private const int MAX_SLOT = 15;
        /// <summary>
        /// Three card tag ranges, 1–31, 88–95 and 113–127, used as min/max bounds when a slot is
        /// asked for its card. GetMinTag and GetMaxTag map a known tag to the bounds of the range
        /// it falls in.
        /// </summary>
        private const byte MIN_LOWER_CARD_TAG = 1;
        private const byte MAX_LOWER_CARD_TAG = 31;
        private const byte MIN_MIDDLE_CARD_TAG = 88;
        private const byte MAX_MIDDLE_CARD_TAG = 95;
        private const byte MIN_HIGHER_CARD_TAG = 113;
        private const byte MAX_HIGHER_CARD_TAG = 127;
        //used as state store for ongoing synchronisation
        private IOnlineIntercomServers onlineIntercomServers;
        /// <summary>
        /// Steps run in order for each server by RunGetLicenseData. The order matters because later
        /// steps read the CPUObject and Name that StartAndReadISInfo stores in the shared step
        /// object.
        /// </summary>
        private IList<LicenseAdminGetDataStepCallback> stepsGetData;
        private byte[] encryptionKey = new byte[] { };
        //service threads
        private Thread threadGetCCTData;
        private Thread threadGetLicenseData;
        private Thread threadDoSynchronisation;
        private Thread threadUpdateProdDefs;

        //intercom type of last intercom computer of the serial number changed event
        private Platforms currentPlatform = Platforms.NO_PLATFORM;

        //The events for ISLicenseAdmin
        public event LicenseAdminProdDefsEventHandler OnLicenseAdminProdDefs;
        //hack in the case of changing the serial number
        public event LicenseAdminISSerialNrChanged OnSerialNumberChanged;
        //hack in the case of changing the serial number
        public event LicenseAdminISPlatform OnPlatformInfoReceived;
        /// <summary>
        /// An Error raised from the Messagecomponents (ISMessages / LicenseMessages /...)
        /// </summary>
        public event LicenseAdminErrorEventHandler OnLicenseAdminError;

        /// <summary>
        /// An Error specific to this ISLicense component (ISLicenseAdmin) raised from the loop
        /// </summary>
        public event LicenseAdminSpecErrorEventHandler OnLicenseAdminSpecError;

        /// <summary>
        /// An Error specific to this ISLicense component (ISLicenseAdmin) raised from the loop
        /// </summary>
        public event LicenseAdminSyncTaskErrorEventHandler OnLicenseSyncTaskError;

        /// <summary>
        /// The events OnLicenseData Licdata raised from the loop
        /// </summary>
        public event LicenseAdminDataEventHandler OnLicenseData;

        /// <summary>
        /// The events OnLicenseISInfo raised from the loop
        /// </summary>
        public event LicenseAdminISInfoEventHandler OnLicenseISInfo;

        /// <summary>
        /// The events OnLicenseISMarkForRestart raised from the loop
        /// </summary>
        public event LicenseAdminISMarkForRestartEventHandler OnLicenseISMarkForRestart;

        /// <summary>
        /// Raised when a license task finishes a pass. The add-on action is NONE except for license
        /// server deactivations, which pass the task's own action.
        /// </summary>
        public event LicenseAdminSyncTaskFinishedEventHandler OnLicenseSyncTaskFinished;

        /// <summary>
        /// Raised with each activation code the license server returns, before the task moves on to
        /// FinishActivate.
        /// </summary>
        public event LicenseAdminSyncTaskActivationCodeEventHandler OnLicenseSyncTaskActivationCode;

        /// <summary>
        /// The events OnISFailPassword raised from the loop
        /// </summary>
        public event ISPwdFailureEventHandler OnISFailPassword;

        /// <summary>
        /// The events OnRequestPassword raised from the loop
        /// </summary>
        public event RequestPasswdEventHandler OnRequestPassword;

        /// <summary>
        /// The events OnISPassword raised from the loop
        /// </summary>
        public event ISPasswordEventHandler OnISPassword;
        
        /// <summary>
        /// ctor
        /// </summary>
        public LicenseAdminMsgs() {
            // The password checker's events are wired before any run starts, so prompts raised
            // during CheckPassword reach this class's subscribers.
            pwdCheck = new PasswordCheck();
            pwdCheck.OnISFailPassword += pwdCheck_OnISFailPassword;
            pwdCheck.OnRequestPassword += pwdCheck_OnRequestPassword;
            pwdCheck.OnISPassword += pwdCheck_OnISPassword;
            stepsGetData = new List<LicenseAdminGetDataStepCallback>();
            // Step order: read server info (fills CPUObject and Name), check the password, read
            // cards, then read licenses. Each later step depends on the CPUObject the first step
            // stores.
            stepsGetData.Add(StartAndReadISInfo);
            stepsGetData.Add(CheckPassword);
            stepsGetData.Add(GetCardInfo);
            stepsGetData.Add(LicenseDirectoryRead);
        }

        /// <summary>
        /// The fireing method for LicenseAdminProdDefs loop-events
        /// </summary>
        /// <param name="prodDefs">dictionary of product Ids with product names</param>
        private void FireOnLicenseAdminProdDefs(IDictionary<Int16, string> prodDefs) {
            if (OnLicenseAdminProdDefs != null) {
                OnLicenseAdminProdDefs(prodDefs);
            }
        }

        /// <summary>
        /// The fireing method for ISLicense loop-events
        /// </summary>
        /// <param name="isNr">is nr</param>
        /// <param name="serialNumber">serial number</param>
        private void FireOnSerialNumberChanged(IISNr isNr, String serialNumber) {
            if (OnSerialNumberChanged != null) {
                OnSerialNumberChanged(isNr, serialNumber);
            }
        }

        /// <summary>
        /// The fireing method for ISLicense loop-events
        /// </summary>
        /// <param name="isNr">is nr</param>
        /// <param name="platform">intercom type of is</param>
        private void FireOnPlatformInfoReceived(IISNr isNr, Platforms platform) {
            if (OnPlatformInfoReceived != null) {
                OnPlatformInfoReceived(isNr, platform);
            }
        }

        /// <summary>
        /// The fireing method for ISLicense loop-events
        /// </summary>
        /// <returns>a communication error response</returns>
        public CommunicationErrorResponse FireOnCommunicationError(IISNr isNr) {
            // Exposes the base class's communication error handler publicly and returns the
            // subscriber's response unchanged.
            return base.FireOnCommunicationError(isNr);
        }

        /// <summary>
        /// The fireing method for ISLicenseAdmin loop-events
        /// </summary>
        /// <param name="licenseAdminError">an ISLicenseAdmin error</param>
        private void FireOnLicenseAdminError(LicenseAdminError licenseAdminError) {
            // Forwards with a null server number, for errors that are not tied to one server.
            FireOnLicenseAdminError(null, licenseAdminError);
        }

        /// <summary>
        /// The fireing method for ISLicenseAdmin loop-events
        /// </summary>
        /// <param name="isNr">is nr</param>
        /// <param name="licenseAdminError">an ISLicenseAdmin error</param>
        private void FireOnLicenseAdminError(IISNr isNr, LicenseAdminError licenseAdminError) {
            // Error events are suppressed once the run is canceled, so a canceled run does not
            // report follow-up errors. The data and task-finished events in this class have no
            // such check.
            if (OnLicenseAdminError != null && !Canceled) {
                OnLicenseAdminError(isNr, licenseAdminError);
            }
        }

        /// <summary>
        /// The fireing method for ISLicenseAdmin loop-events
        /// </summary>
        /// <param name="licenseAdminError">an ISLicenseAdmin error</param>
        /// <param name="specialText">special error message or null</param>
        private void FireOnLicenseAdminSpecError(LicenseAdminError licenseAdminError, String specialText) {
            // Like the general error event, this one is dropped while Canceled is set.
            if (OnLicenseAdminSpecError != null && !Canceled) {
                OnLicenseAdminSpecError(licenseAdminError, specialText);
            }
        }

        /// <summary>
        /// generate error event for given sync step
        /// </summary>
        /// <param name="step">the sync step</param>
        private void FireSyncStepError(LicenseAdminDoSyncStep step) {
            // The step's ResultCode string becomes the special text, for example the "ResultCode."
            // text built by SyncLicenseSrvTasks.
            FireOnLicenseAdminSpecError(step.LicenseAdminError, step.ResultCode);
        }

        /// <summary>
        /// The fireing method for ISLicenseSyncTask loop-events
        /// </summary>
        /// <param name="isNr">is nr</param>
        /// <param name="licenseIndex">license index</param>
        /// <param name="syncCommand">sync command</param>
        /// <param name="specialText">special error message or null</param>
        private void FireOnLicenseAdminSyncTaskError(IISNr isNr, byte licenseIndex, SyncCommandTypes syncCommand, String specialText) {
            // Also dropped while canceled. It carries the license index and the failing command so
            // a subscriber can mark that single task.
            if (OnLicenseSyncTaskError != null && !Canceled) {
                OnLicenseSyncTaskError(isNr, licenseIndex, syncCommand, specialText);
            }
        }

        /// <summary>
        /// The fireing method for ISLicenseAdminSyncTask loop-events
        /// </summary>
        /// <param name="isNr">is nr</param>
        /// <param name="licenseIndex">license index</param>
        /// <param name="addOnAction">sync add on action</param>
        private void FireOnLicenseAdminSyncTaskFinished(IISNr isNr, byte licenseIndex, SyncAddOnAction addOnAction) {
            if (OnLicenseSyncTaskFinished != null) {
                OnLicenseSyncTaskFinished(isNr, licenseIndex, addOnAction);
            }
        }

        /// <summary>
        /// The fireing method for ISLicenseAdminSyncTask loop-events
        /// </summary>
        /// <param name="isNr">is nr</param>
        /// <param name="licenseIndex">license index</param>
        private void FireOnLicenseAdminSyncTaskFinished(IISNr isNr, byte licenseIndex) {
            if (OnLicenseSyncTaskFinished != null) {
                OnLicenseSyncTaskFinished(isNr, licenseIndex, SyncAddOnAction.NONE);
            }
        }

        /// <summary>
        /// The fireing method for ISLicenseAdminSyncTask loop-events
        /// </summary>
        /// <param name="activationCode">activation code</param>
        private void FireOnActivationCode(string activationCode) {
            if (OnLicenseSyncTaskActivationCode != null) {
                OnLicenseSyncTaskActivationCode(activationCode);
            }
        }

        /// <summary>
        /// The fireing method for ISLicense loop-events
        /// </summary>
        /// <param name="isNr">is nr</param>
        /// <param name="data">the license info</param>
        private void FireOnLicenseData(IISNr isNr, ILicenseInfos data) {
            // Also raised with null license data for servers of the older type; see
            // LicenseDirectoryRead.
            if (OnLicenseData != null) {
                OnLicenseData(isNr, data);
            }
        }

        /// <summary>
        /// fire on request password event
        /// </summary>
        /// <param name="isNr">is nr</param>
        /// <param name="isRetry">retry flag</param>
        /// <returns>password</returns>
        private IPasswd FireRequestPasswordEvent(IISNr isNr, bool isRetry) {
            // With no subscriber the password request yields null, and that null goes back to
            // PasswordCheck as the answer.
            if (OnRequestPassword != null) {
                return OnRequestPassword(isNr, isRetry);
            }
            return null;
        }

        /// <summary>
        /// fire on is fail password event
        /// </summary>
        /// <param name="isNr">is nr</param>
        /// <param name="error">password error type</param>
        private void FireISFailPasswordEvent(IISNr isNr, PasswordError error) {
            if (OnISFailPassword != null) {
                OnISFailPassword(isNr, error);
            }
        }

        /// <summary>
        /// fire on is password event
        /// </summary>
        /// <param name="intercomServer">the current 'is'</param>
        private void FireOnISPasswordEvent(IISPasswd intercomServer) {
            if (OnISPassword != null) {
                OnISPassword(intercomServer);
            }
        }

        /// <summary>
        /// The fireing method for ISLicense loop-events
        /// </summary>
        /// <param name="isNr">is nr</param>
        /// <param name="name">name</param>
        /// <param name="serialNr">current serial number id</param>
        /// <param name="centralFlags">central flags</param>
        /// <param name="type">current intercom type</param>
        /// <param name="cards">download data cards</param>
        /// <param name="version">software version</param>
        private void FireOnLicenseISInfo(IISNr isNr, string name, string serialNr, byte centralFlags
            , IntercomServerTypes type, IDownloadDataCards cards, IVersionInfo version) {
            if (OnLicenseISInfo != null) {
                OnLicenseISInfo(isNr, name, serialNr, centralFlags, type, cards, version);
            }
        }

        /// <summary>
        /// The fireing method for ISLicense loop-events
        /// </summary>
        /// <param name="isNr">is nr</param>
        /// <param name="deactivationsDone">variable to mark none REG license deactivations</param>
        private void FireOnLicenseISMarkForRestart(IISNr isNr, bool deactivationsDone) {
            // deactivationsDone tells the subscriber whether any license on this server was
            // deactivated in the pass that asks for the restart.
            if (OnLicenseISMarkForRestart != null) {
                OnLicenseISMarkForRestart(isNr, deactivationsDone);
            }
        }

        /// <summary>
        /// Relays PasswordCheck's request to this class's subscribers and returns their answer.
        /// </summary>
        private IPasswd pwdCheck_OnRequestPassword(IISNr isNr, bool isRetry) {
            return FireRequestPasswordEvent(isNr, isRetry);
        }

        private void pwdCheck_OnISFailPassword(IISNr isNr, PasswordError error) {
            FireISFailPasswordEvent(isNr, error);
        }

        private void pwdCheck_OnISPassword(IISPasswd intercomServer) {
            FireOnISPasswordEvent(intercomServer);
        }

        #region Public methods
        /// <summary>
        /// This method downloads the current products and their descriptions.
        /// This function starts a new WorkerThread for this task
        /// </summary>
        public void UpdateProductDefinitions() {
            // Clears a cancel left from an earlier run so the new thread does not see Canceled at
            // once. The call returns immediately, and results arrive only through events.
            CancelEvent.Reset();
            threadUpdateProdDefs = new Thread(RunUpdateProdDefs);
            threadUpdateProdDefs.Name = "LicenseAdminAddIn UpdateProdDefs thread";
            // Starts with null because RunUpdateProdDefs takes no input.
            threadUpdateProdDefs.Start(null);
        }

        /// <summary>
        /// This method reads the data for the Intercomservers contained in the storage.
        /// This function starts a new WorkerThread for this task
        /// </summary>
        /// <param name="storage">storage</param>
        public void GetCCTData(CCTStorage storage) {
            CancelEvent.Reset();
            threadGetCCTData = new Thread(RunGetCCTData);
            threadGetCCTData.Name = "LicenseAdminAddIn GetCCTData thread";
            // The storage object is handed to the thread as it is. A null storage ends the run at
            // once with success.
            threadGetCCTData.Start(storage);
        }

        /// <summary>
        /// This method gets the license data for all selected Intercomservers.
        /// This function starts a new WorkerThread for this task
        /// </summary>
        /// <param name="getISs">getISs</param>
        /// <param name="storage">storage</param>
        /// <param name="ignoreDiffPasswords">ignoreDiffPasswords</param>
        public void GetLicenseData(IList<IISPasswd> getISs, CCTStorage storage, bool ignoreDiffPasswords) {
            CancelEvent.Reset();
            // The three arguments are bundled into one object because a thread start accepts a
            // single object.
            GetLicenseDataThreadData threadData = new GetLicenseDataThreadData(getISs, storage, ignoreDiffPasswords);
            threadGetLicenseData = new Thread(RunGetLicenseData);
            threadGetLicenseData.Name = "LicenseAdminAddIn GetLicenseData thread";
            threadGetLicenseData.Start(threadData);
        }

        /// <summary>
        /// Execute sync tasks
        /// </summary>
        /// <param name="tasks">tasks</param>
        /// <param name="syncDirection">sync direction</param>
        /// <param name="bISCommAvailable">marker if a connection is available or not</param>
        public void DoSynchronisation(ILicAdminSyncTasks tasks, SyncDirections syncDirection, bool bISCommAvailable) {
            CancelEvent.Reset();
            // bISCommAvailable decides whether the intercom server passes can run at all; see
            // RunSynchronisation.
            DoSyncThreadData threadData = new DoSyncThreadData(tasks, syncDirection, bISCommAvailable);
            threadDoSynchronisation = new Thread(RunSynchronisation);
            threadDoSynchronisation.Name = "LicenseAdminAddIn DoSynchronisation thread";
            threadDoSynchronisation.Start(threadData);
        }

        /// <summary>
        /// returns the online IS's
        /// </summary>
        /// <returns>the current IS online information</returns>
        public IOnlineIntercomServers GetOnlineISs() {
            // Returns what the last intercom pass of a synchronisation saved after connecting. It
            // is null until such a pass has connected.
            return onlineIntercomServers;
        }
        #endregion

        #region Private methods
        //------ Threads ------//

        /// <summary>
        /// Thread target method for async UpdateProductDefinitions-call
        /// </summary>
        /// <param name="dataObj">not used</param>
        private void RunUpdateProdDefs(object dataObj) {
            // Any exception, including a network failure, ends in a SYNCHRONIZATION_FAILED event
            // and an unsuccessful finish.
            try {
                IDictionary<Int16, string> prodDefs = new Dictionary<Int16, string>();

                Lanbevel.Communication.MessageLayer.LicenseServer.TransactionSecure.TransactionSecure transSvc;
                transSvc = new Lanbevel.Communication.MessageLayer.LicenseServer.TransactionSecure.TransactionSecure();
                // The product list call gets a timeout of 30000 ms, that is 30 seconds.
                transSvc.Timeout = 30000;
                SecurityDataSet productData;

                String username = StringEncryption.Decrypt("", encryptionKey);
                String password = StringEncryption.Decrypt("", encryptionKey);
                transSvc.Credentials = new NetworkCredential(username, password, "");

                // The product table arrives through the out parameter and is read only when the
                // result is OK.
                SecureResultCode productList = transSvc.GetProductList(out productData);
                if (productList == SecureResultCode.OK) {
                    StringBuilder li = new StringBuilder();
                    HashSet<int> prodIds = new HashSet<int>();
                    // Only rows whose kind ID has hundreds digit 1 are kept: 104 / 100 = 1 is
                    // kept, 204 / 100 = 2 is skipped. The HashSet keeps only the first row per
                    // product ID, so the dictionary Add below never sees a duplicate key.
                    foreach (SecurityDataSet.sprIfcProductRow row in productData.sprIfcProduct.Rows) {
                        //license kind_id 1xx means productcode
                        if (row.LicenseKind_ID / 100 == 1 && prodIds.Add(row.ProductID)) {
                            String prodName = row.MnrName;
                            // ProductID is narrowed to Int16 for the dictionary key.
                            prodDefs.Add((Int16)row.ProductID, prodName);
                            li.Append(row.ProductID); li.Append(", ");
                        }
                    }
                    //Debug
                    Logger.Debug("Received license product IDs: " + li.ToString());
                    // Subscribers get the whole dictionary at once, after the loop. An empty
                    // dictionary still raises the event.
                    FireOnLicenseAdminProdDefs(prodDefs);
                }
                else {
                    FireOnLicenseAdminSpecError(LicenseAdminError.SYNCHRONIZATION_FAILED, "ResultCode." + productList.ToString());
                    Logger.Error("Error at updating product definitions. ResultCode." + productList.ToString());
                }
                // The finish is successful exactly when the list call returned OK.
                FireOnFinished(productList == SecureResultCode.OK);
            }
            catch (Exception e) {
                Logger.Error("Exception in ISLicenseAdmin.RunUpdateProdDefs.", e);
                FireOnLicenseAdminSpecError(LicenseAdminError.SYNCHRONIZATION_FAILED, "");
                FireOnFinished(false);
            }
        }

        /// <summary>
        /// reads the cards and the name of an intercomserver from its storage data
        /// </summary>
        /// <param name="storageIS">the stored intercomserver</param>
        /// <param name="name">the name of the intercomserver</param>
        /// <returns>the cards found in the storage data</returns>
        private IDownloadDataCards GetCardsFromStorageIS(StorageIntercomServer storageIS, out String name) {
            // Each storage entry is a hex string: the first two characters give the card type and
            // the next two give a byte whose low four bits must be zero for a card. For example,
            // an entry starting "0A20" gives type 10 and byte 0x20. The entry of type COMMENT with
            // byte 0 supplies the name instead of a card.
            IDownloadDataCards cardsData = new DownloadDataCards();
            // The name stays empty when no comment entry is present.
            name = "";
            foreach (KeyValuePair<uint, StorageData> data in storageIS.Data) {
                try {
                    //data bytes as integer
                    int dataAsInt = Convert.ToInt32(data.Value.Data.Substring(0, 2), 16);
                    //data bytes as integer
                    byte dataAsByte = Convert.ToByte(data.Value.Data.Substring(2, 2), 16);
                    //comment
                    if (dataAsInt == (int)Cards.COMMENT && dataAsByte == 0) {
                        // The comment text starts after the first 16 hex characters, that is after
                        // 8 bytes.
                        IComment c = new Comment(Conversions.HexStringToBytes(data.Value.Data.Substring(16)));
                        name = c.Comment;
                    }
                    //contains card data
                    else if ((dataAsByte & MAX_SLOT) == 0 && Enum.IsDefined(typeof(Cards), dataAsInt)
                        && dataAsInt != (int)Cards.FAILED && dataAsInt != (int)Cards.NOT_FOUND) {

                        // The whole entry, header included, is decoded into the card together with
                        // the server number, the byte read above and the server type.
                        IDownloadDataCard cardData = new DownloadDataCard(Conversions.HexStringToBytes(data.Value.Data)
                            , storageIS.Number, dataAsByte, storageIS.Type);
                        cardsData.Add(cardData);
                    }
                }
                catch (Exception e) {
                    // A malformed entry, for example one shorter than four characters or not hex,
                    // is logged and skipped, and the other entries are still read.
                    Logger.Error("Exception in ISLicenseAdmin.GetCardsFromStorageIS.", e);
                }
            }
            return cardsData;
        }

        /// <summary>
        /// Thread target method for async GetCCTData-call
        /// </summary>
        /// <param name="dataObj">CCTStorage</param>
        private void RunGetCCTData(object dataObj) {
            // The cast throws for any other object type. A null storage counts as nothing to do
            // and finishes successfully.
            CCTStorage storage = (CCTStorage)dataObj;
            if (storage == null) {
                FireOnFinished(true);
                return;
            }

            //Intercomservers
            foreach (StorageIntercomServer storageIS in storage.IntercomServers) {
                string name = "";
                IDownloadDataCards cardsData = GetCardsFromStorageIS(storageIS, out name);
                // Only newer server types carry cards and license data. Older ones are reported
                // with null cards and get no license data event.
                if (IntercomServerSupports.IsNewIntercomServer(storageIS.Type)) {
                    FireOnLicenseISInfo(storageIS.Number, name, storageIS.SerialNr, storageIS.CentralFlags, storageIS.Type
                        , cardsData, storageIS.Version);

                    FireOnLicenseData(storageIS.Number, storageIS.LicenseData.ExportLicenseInfos());
                }
                else {
                    FireOnLicenseISInfo(storageIS.Number, name, storageIS.SerialNr, storageIS.CentralFlags, storageIS.Type
                        , null, storageIS.Version);
                }
            }

            // Success is reported even if single entries failed to parse, because
            // GetCardsFromStorageIS logs and skips those.
            FireOnFinished(true);
        }

        /// <summary>
        /// Thread target method for async GetLicenseData-call
        /// </summary>
        /// <param name="dataObj">GetLicenseDataThreadData</param>
        private void RunGetLicenseData(object dataObj) {
            GetLicenseDataThreadData threadData = (GetLicenseDataThreadData)dataObj;
            IList<IISPasswd> ISs = threadData.IntercomServers;

            // Forgets passwords marked unknown in an earlier run, so every server is checked
            // afresh.
            pwdCheck.ClearUnknownPasswords();

            // Each server's progress share starts at 100. For an empty list no connection is
            // opened and the run finishes at once with success.
            float endProgress = 100f;
            //display progress in percent in english notation
            if (ISs.Count > 0) {
                // The integer division happens before the float assignment: 3 servers give 33
                // each, 7 give 14, and more than 100 give 0.
                endProgress = 100 / ISs.Count;
            //connect to IS Server
                if (!MessageLayer.ConnectMessages.Connect()) {
                    // Without a base connection nothing can be read, so the run ends before any
                    // server is touched.
                    Error = CommunicationError.NO_COMMUNICATION_POSSIBLE;
                    FireOnLicenseAdminSpecError(LicenseAdminError.LICENSE_CPU_UNREACHABLE, "LICADM.ISUnreachable");
                    FireOnFinished(false);
                    return;
                }
            }

            float startProgress;
            startProgress = 0;
            //process all IS's
            foreach (IISPasswd intercomServer in ISs) {
                // Resets the base class's further-execution state so a decision taken for the
                // previous server does not carry over.
                ClearFurtherExecution();
                FurtherExecution furtherExecution = FurtherExecution.NONE;

                //prepare data structure for all following ops on this IS
                LicenseAdminGetDataStep step
                    = new LicenseAdminGetDataStep(intercomServer, ISs, threadData.Storage, threadData.IgnoreDiffPasswords);
                //invoke all steps
                foreach (LicenseAdminGetDataStepCallback cb in stepsGetData) {
                    cb(step);
                    // After each step the base class is asked how to continue for this server.
                    // CheckPassword sets BREAK itself before this query.
                    furtherExecution = GetFurtherExecution(intercomServer.Number, true);
                    if (furtherExecution == FurtherExecution.REPEAT) {
                        // A step asking for a repeat is run exactly once more. A second REPEAT
                        // falls through without a third try.
                        cb(step);
                        furtherExecution = GetFurtherExecution(intercomServer.Number, true);
                        //continue not allowed because this step is needed
                        if (furtherExecution == FurtherExecution.NONE) {
                            // After the retry, a NONE result tells the base class this server may
                            // continue, since the step cannot be skipped.
                            FireOnISContinue(intercomServer.Number);
                        }
                    }
                    //break step execution if aborted or error occured
                    if (furtherExecution == FurtherExecution.BREAK) {
                        // BREAK stops only this server's remaining steps, and the next server is
                        // still processed.
                        break;
                    }
                    if (furtherExecution == FurtherExecution.ABORT) {
                        // ABORT reports the step's error and ends the whole run as unsuccessful,
                        // skipping the remaining servers.
                        FireOnLicenseAdminError(intercomServer.Number, step.LicenseAdminError);
                        FireOnFinished(false);
                        return;
                    }
                    // Progress is this server's base plus its share scaled by the step's own
                    // percentage. With 3 servers (33 each), a step at 60 on the second server
                    // gives 33 + 33 × 0.6 = 52.8, sent as 52.
                    FireOnProgress((byte)(startProgress + endProgress * (step.Progress / 100f)));
                }
                //communication errors are mapped, so this is distinguishing code
                if (furtherExecution == FurtherExecution.BREAK) {
                    // PARAMETER_ERROR comes from StartAndReadISInfo for older server types. Those
                    // servers are passed over quietly with the progress bar moved past them, while
                    // any other break is reported as an error.
                    if (step.LicenseAdminError != LicenseAdminError.PARAMETER_ERROR) {
                        FireOnLicenseAdminError(intercomServer.Number, step.LicenseAdminError);
                    } else {
                        FireOnProgress((byte)(startProgress + endProgress));
                    }
                }
                else {
                    // Only a server whose steps all ran moves the base forward. 3 servers at 33
                    // each end at 99, not 100.
                    startProgress += endProgress;
                    FireOnProgress((byte)startProgress);
                }
            }

            // The run counts as successful even when some servers broke off, because those were
            // reported one by one.
            FireOnFinished(true);
        }

        /// <summary>
        /// Synchronize IS's
        /// object type is DoSyncThreadData
        /// </summary>
        /// <param name="objTasks">object type is DoSyncThreadData</param>
        private void RunSynchronisation(object objTasks) {
            DoSyncThreadData param = (DoSyncThreadData)objTasks;
            //get sync tasks
            ILicAdminSyncTasks tasks = param.Tasks;
            //sync direction
            SyncDirections syncDirection = param.SyncDirection;

            // An empty task list finishes successfully without connecting anywhere.
            if (tasks.Count == 0) {
                FireOnFinished(true);
                return;
            }

            // The whole synchronisation starts from a clean further-execution state.
            ClearFurtherExecution();
            FurtherExecution furtherExecution = FurtherExecution.NONE;

            //calculation variables
            LicenseAdminDoSyncStep step = new LicenseAdminDoSyncStep(tasks);
            // Integer share per processed task: 4 tasks give 25, 3 give 33, and more than 100 give
            // 0. Both pass types add this share to step.Progress for each task they handle.
            step.ProgressStep = 100 / tasks.Count;
            bool licensingSuccessful = true;
            // Starts from the caller's flag that an intercom connection exists; each intercom pass
            // overwrites it with its own result.
            bool intercomSuccessful = param.ISCommAvailable;

            //IntercomServer will be only updated to serial nr IS_UNKNOWN and check sum IS_UNKNOWN
            if ((syncDirection & SyncDirections.IntercomServer) != 0 && !intercomSuccessful) {
                // The intercom direction was requested but no connection exists. The error is
                // raised here, yet the license server direction still runs below.
                Error = CommunicationError.NO_COMMUNICATION_POSSIBLE;
                step.LicenseAdminError = LicenseAdminError.CONNECT;
                FireOnLicenseAdminSpecError(LicenseAdminError.CONNECT, "LICADM.ISUnreachable");
            }

            // Passes run in a fixed order: serial number renewal on the intercom server, license
            // server, intercom server, license server again, intercom server again. This follows
            // the task chain: LicenseActivate is answered by the license server and becomes
            // FinishActivate for the intercom server, and LicenseDeactivate on the intercom server
            // becomes FinishDeactivate for the license server. The single '&' evaluates both
            // operands, which gives the same result as '&&' on these bools.
            if ((syncDirection & SyncDirections.IntercomServer) != 0 &  intercomSuccessful) {
                // handle RenewSerialNumber tasks first - to provid correct information about platform

                currentPlatform = Platforms.NO_PLATFORM;
                // Only RenewSerialNumber tasks run in this pass. They rewrite the serial number
                // and checksum of other tasks for the same server and set currentPlatform.
                intercomSuccessful = SyncIntercomSrvTasks(step, SyncCommandTypes.RenewSerialNumber);
                // The further-execution query here is made with server number 0, not with a
                // specific server.
                furtherExecution = GetFurtherExecution(new ISNr(0), true);
                // A failed renewal or an abort ends the whole synchronisation, because later tasks
                // use the renewed serial numbers and platform.
                if (!(intercomSuccessful && furtherExecution != FurtherExecution.ABORT)) {
                    FireOnLicenseAdminSpecError(step.LicenseAdminError, step.ResultCode);
                    FireOnFinished(false);
                    return;
                }

                // for 5000 and 7000 systems the first remaining task becomes an activation task
                if (step.SyncTasks.Count > 0) {
                    // currentPlatform holds the platform of the last serial renewed in this pass.
                    // For these two platforms, the first remaining task of the whole list,
                    // whatever its server, is switched to LicenseActivate so the license server
                    // pass activates it.
                    if (currentPlatform == Platforms.PLATFORM_SERIES5000 || currentPlatform == Platforms.PLATFORM_SERIES7000) {
                        step.SyncTasks[0].SyncCommand = SyncCommandTypes.LicenseActivate;
                    }
                }
            }            
            if ((syncDirection & SyncDirections.Server) != 0) {
                // False here means the license server pass stopped: the server was unreachable, an
                // exception occurred, or it answered with a timeout or locked code. Failures of
                // single tasks only raise task error events and still return true.
                licensingSuccessful = SyncLicenseSrvTasks(step);
                if (!licensingSuccessful) {
                    FireOnLicenseAdminSpecError(LicenseAdminError.LICENSE_SRV_UNREACHABLE, "LICADM.LicSrvUnreachable");
                    FireOnFinished(false);
                    return;
                }
                // An abort decided in the base class stops the run even after a successful pass.
                furtherExecution = GetFurtherExecution(new ISNr(0), true);
                if (furtherExecution == FurtherExecution.ABORT) {
                    FireOnLicenseAdminSpecError(step.LicenseAdminError, step.ResultCode);
                    FireOnFinished(false);
                    return;
                }
                if (step.LicenseAdminError == LicenseAdminError.LICENSE_SRV_UNREACHABLE) {
                    FireOnLicenseAdminSpecError(LicenseAdminError.LICENSE_SRV_UNREACHABLE, "LICADM.LicSrvUnreachable");
                }
            }
            if ((syncDirection & SyncDirections.IntercomServer) != 0 && !intercomSuccessful) {
                // Without an intercom connection the remaining intercom passes are skipped, and
                // the connection error is raised again here.
                Error = CommunicationError.NO_COMMUNICATION_POSSIBLE;
                step.LicenseAdminError = LicenseAdminError.CONNECT;
                FireOnLicenseAdminSpecError(LicenseAdminError.CONNECT, "LICADM.ISUnreachable");
            }
            if ((syncDirection & SyncDirections.IntercomServer) != 0 &  intercomSuccessful) {
                // Main intercom pass. It handles the FinishActivate tasks just answered by the
                // license server, plus deactivations, address changes, moves and NV accesses.
                intercomSuccessful = SyncIntercomSrvTasks(step);
                furtherExecution = GetFurtherExecution(new ISNr(0), true);
                if (furtherExecution == FurtherExecution.ABORT) {
                    FireOnLicenseAdminSpecError(step.LicenseAdminError, step.ResultCode);
                    FireOnFinished(false);
                    return;
                }
            }
            if ((syncDirection & SyncDirections.Server) != 0 & licensingSuccessful) {
                // The second license server pass completes deactivations produced by the intercom
                // pass. It runs only if the first license server pass succeeded.
                licensingSuccessful = SyncLicenseSrvTasks(step);
                furtherExecution = GetFurtherExecution(new ISNr(0), true);
                if (furtherExecution == FurtherExecution.ABORT) {
                    FireOnLicenseAdminSpecError(step.LicenseAdminError, step.ResultCode);
                    FireOnFinished(false);
                    return;
                }
            }
            if ((syncDirection & SyncDirections.IntercomServer) != 0 & intercomSuccessful) {
                // The last intercom pass picks up any tasks still listed with an intercom command.
                // An example is an activation that waited on a deactivation of the same license
                // and was answered in the second license server pass.
                intercomSuccessful = SyncIntercomSrvTasks(step);
                furtherExecution = GetFurtherExecution(new ISNr(0), true);
                if (furtherExecution == FurtherExecution.ABORT) {
                    FireOnLicenseAdminSpecError(step.LicenseAdminError, step.ResultCode);
                    FireOnFinished(false);
                    return;
                }
            }
            // A true finish does not mean every task succeeded. Failed tasks were reported through
            // task error events and may remain in the list.
            FireOnFinished(true);
        }

        /// <summary>
        /// startandreadisinfo
        /// </summary>
        /// <param name="step">life license admin get data step</param>
        private void StartAndReadISInfo(LicenseAdminGetDataStep step) {
            try {
                ICPUObject cpuObject;
                // The base class starts communication with the server and returns its CPU object.
                // Later steps read type, password, serial number, flags and version from it.
                base.StartAndReadISInfo(step.IntercomServer.Number, out cpuObject);
                step.CPUObject = cpuObject;

                // Older server types go no further. The step is marked PARAMETER_ERROR, which
                // RunGetLicenseData treats as a quiet skip.
                if (IntercomServerSupports.IsOldIntercomServer(cpuObject.ISType)) {
                    Error = CommunicationError.NO_COMMUNICATION_POSSIBLE;
                    step.LicenseAdminError = LicenseAdminError.PARAMETER_ERROR;
                    //signal something wrong
                    return;
                }
                // The name is read from the comment at address 0. A missing comment gives an empty
                // name.
                IComment comment = MessageLayer.ISMessages.GetComment(step.IntercomServer.Number, new Address(0));
                step.Name = comment != null ? comment.Comment : String.Empty;
                // The values 5, 10, 60 and 100 set by the steps are percentages of this server's
                // share of the progress bar.
                step.Progress = 5;
            }
            catch (Exception e) {
                Logger.Error("Exception in ISLicenseAdmin.StartAndReadISInfo.", e);
                step.LicenseAdminError = LicenseAdminError.NONE;
            }
        }

        /// <summary>
        /// checkpassword
        /// </summary>
        /// <param name="step">life license admin get data step</param>
        private void CheckPassword(LicenseAdminGetDataStep step) {
            try {
                // The checker gets the CPU object, this server, all selected servers and the
                // ignore flag. A false result breaks off this server.
                if (!pwdCheck.CheckPassword(step.CPUObject, step.IntercomServer, step.IntercomServers
                    , step.IgnoreDiffPasswords)) {
                    Logger.Error("Check password failed for intercomserver " + step.IntercomServer.Number);
                    step.LicenseAdminError = LicenseAdminError.NO_EQUAL_PASSWORD;
                    // BREAK is set directly, so RunGetLicenseData stops this server's remaining
                    // steps and reports NO_EQUAL_PASSWORD.
                    FurtherExecution = FurtherExecution.BREAK;
                    step.Progress = 0;
                    return;
                }
                step.Progress = 10;
            }
            catch (Exception e) {
                Logger.Error("Exception in ISLicenseAdmin.CheckPassword.", e);
                step.LicenseAdminError = LicenseAdminError.NO_EQUAL_PASSWORD;
            }
        }

        /// <summary>
        /// getcardinfo
        /// </summary>
        /// <param name="step">life license admin get data step</param>
        private void GetCardInfo(LicenseAdminGetDataStep step) {
            try {
                step.CardData = null;
                bool nonePreviousCards = true;

                // Repeat handling is switched off for the normal path. It is switched on only when
                // a slot read fails with a communication error.
                RepeatBreaksCurrent(false);

                IISNr isNr = step.IntercomServer.Number;
                //take retrieved data from CCT file if possible
                if (step.Storage != null) {
                    // Cards from a CCT file are preferred. They are used only if at least one card
                    // was found; otherwise the live read below runs.
                    StorageIntercomServer storageIS = step.Storage.IntercomServers.GetIntercomServer(isNr);
                    if (storageIS != null) {
                        String name;
                        IDownloadDataCards cardsData = GetCardsFromStorageIS(storageIS, out name);
                        if (cardsData.Count > 0) {
                            step.CardData = cardsData;
                            nonePreviousCards = false;
                        }
                    }
                }
                //no cct file, download via NV directory read download
                if (nonePreviousCards) {
                    // The NV directory is downloaded with the server's password and software
                    // version. A null result is allowed and makes GetCardFromSlot try the tag
                    // ranges one by one.
                    INVDirData nvDir = MessageLayer.ISMessages.NVDirectoryReadDownload(step.IntercomServer.Number, step.CPUObject.Password, step.CPUObject.SoftwareVersion);
                    step.CardData = new DownloadDataCards();
                    //download card tag on every card slot
                    for (byte j = 0; j <= MAX_SLOT; j++) {
                        // Slots 0 to 15 are read in order, so CardData ends with 16 entries. A
                        // slot that returns null without a communication error still adds a null
                        // entry, which keeps the list position equal to the slot number.
                        IDownloadDataCard cardData = GetCardFromSlot(nvDir, step, j);
                        if (cardData == null) {
                            Error = MessageLayer.ISMessages.Error;
                            if (Error != CommunicationError.NONE) {
                                // A communication error stops the whole card read and marks the
                                // server as unreachable.
                                step.LicenseAdminError = LicenseAdminError.CPU_UNREACHABLE;
                                RepeatBreaksCurrent(true);
                                return;
                            }
                        }
                        step.CardData.Add(cardData);
                    }
                }
                // Card info goes to subscribers only after all slots are read, together with the
                // name and CPU data from the first step.
                step.Progress = 60;
                FireOnLicenseISInfo(step.IntercomServer.Number, step.Name, step.CPUObject.SerialNr
                    , step.CPUObject.CentralFlags, (IntercomServerTypes)step.CPUObject.ISType, step.CardData, step.CPUObject.SoftwareVersion);
            }
            catch (Exception e) {
                Logger.Error("Exception in ISLicenseAdmin.GetCardInfo.", e);
                step.LicenseAdminError = LicenseAdminError.NONE;
            }
        }

        /// <summary>
        /// Chooses the tag range a slot is asked for. Server types 4 and 5 always use 113–127 on
        /// slots 1 to 8. Without an NV directory, the lower, higher and middle ranges are tried in
        /// that order until one returns a card. With a directory, the range of the tag listed for
        /// that slot is used, falling back to 1–31.
        /// </summary>
        private IDownloadDataCard GetCardFromSlot(INVDirData nvDirData, LicenseAdminGetDataStep step, byte slot) {
            // slots 1 to 8 of these intercom types are read with the higher card tags
            if ((step.CPUObject.ISType == 4 || step.CPUObject.ISType == 5) && slot >= 1 && slot <= 8) {
                return GetCardFromSlot(step, slot, MIN_HIGHER_CARD_TAG, MAX_HIGHER_CARD_TAG);
            }
            // no cpu access has required minimal tag
            if (nvDirData == null) {
                # region No NV Directory
                // Each attempt is a separate request to the server, so an empty slot costs three
                // requests here.
                IDownloadDataCard cardData = GetCardFromSlot(step, slot, MIN_LOWER_CARD_TAG, MAX_LOWER_CARD_TAG);
                if (cardData == null) {
                    cardData = GetCardFromSlot(step, slot, MIN_HIGHER_CARD_TAG, MAX_HIGHER_CARD_TAG);
                }
                if (cardData == null) {
                    cardData = GetCardFromSlot(step, slot, MIN_MIDDLE_CARD_TAG, MAX_MIDDLE_CARD_TAG);
                }
                return cardData;
                # endregion
            } else {
                // The two lookups of the same slot give matching bounds; for example, a listed tag
                // of 90 yields 88 and 95.
                return GetCardFromSlot(step, slot, this.GetMinTag(nvDirData, slot), this.GetMaxTag(nvDirData, slot));
            }
        }

        /// <summary>
        /// Thin wrapper so every request goes to the server of the current step.
        /// </summary>
        private IDownloadDataCard GetCardFromSlot(LicenseAdminGetDataStep step, byte slot, byte minTag, byte maxTag) {
            return MessageLayer.ISMessages.GetCardFromSlot(step.IntercomServer.Number, slot, minTag, maxTag);
        }

        /// <summary>
        /// searches for a matching card tag range for the nvdir entry on the corresponding slot
        /// </summary>
        /// <param name="nvDir">the nv directory</param>
        /// <param name="slot">the slot</param>
        /// <returns>minimal tag of the card in the slot</returns>
        private byte GetMinTag(INVDirData nvDir, byte slot) {
            try {
                // Only the first card listed for the slot counts.
                IDownloadDataCard tmpCardData = nvDir.DownloadData.Cards.FirstOrDefault(cardData => cardData.Address.Slot == slot);
                if (tmpCardData != null) {
                    byte tmpTag = tmpCardData.Tag;
                    if (tmpTag >= MIN_LOWER_CARD_TAG && tmpTag <= MAX_LOWER_CARD_TAG) {
                        return MIN_LOWER_CARD_TAG;
                    } else if (tmpTag >= MIN_MIDDLE_CARD_TAG && tmpTag <= MAX_MIDDLE_CARD_TAG) {
                        return MIN_MIDDLE_CARD_TAG;
                    } else if (tmpTag >= MIN_HIGHER_CARD_TAG && tmpTag <= MAX_HIGHER_CARD_TAG) {
                        return MIN_HIGHER_CARD_TAG;
                    } else {
                        // A tag outside all three ranges, for example 50, falls through to the
                        // lower-range default after the warning.
                        Logger.Warn("LicenseAdminMsgs.GetMinTag: Unknown card tag: " + tmpTag);
                    }
                } else {
                    Logger.Warn("LicenseAdminMsgs.GetMinTag: Card on slot " + slot + " not found");
                }
            } catch (Exception e) {
                Logger.Error("Exception in LicenseAdminMsgs.GetMinTag: " + e.StackTrace);
            }
            // Default for a missing card, an unknown tag or any exception. GetMaxTag uses the
            // matching default, so the pair becomes 1–31.
            return MIN_LOWER_CARD_TAG;
        }

        /// <summary>
        /// searches for a matching card tag range for the nvdir entry on the corresponding slot
        /// </summary>
        /// <param name="nvDir">the nv directory</param>
        /// <param name="slot">the slot</param>
        /// <returns>maximal tag of the card in the slot</returns>
        private byte GetMaxTag(INVDirData nvDir, byte slot) {
            try {
                IDownloadDataCard tmpCardData = nvDir.DownloadData.Cards.FirstOrDefault(cardData => cardData.Address.Slot == slot);
                if (tmpCardData != null) {
                    byte tmpTag = tmpCardData.Tag;
                    if (tmpTag >= MIN_LOWER_CARD_TAG && tmpTag <= MAX_LOWER_CARD_TAG) {
                        return MAX_LOWER_CARD_TAG;
                    } else if (tmpTag >= MIN_MIDDLE_CARD_TAG && tmpTag <= MAX_MIDDLE_CARD_TAG) {
                        return MAX_MIDDLE_CARD_TAG;
                    } else if (tmpTag >= MIN_HIGHER_CARD_TAG && tmpTag <= MAX_HIGHER_CARD_TAG) {
                        return MAX_HIGHER_CARD_TAG;
                    } else {
                        Logger.Warn("LicenseAdminMsgs.GetMaxTag: Unknown card tag: " + tmpTag);
                    }
                } else {
                    Logger.Warn("LicenseAdminMsgs.GetMaxTag: Card on slot " + slot + " not found");
                }
            } catch (Exception e) {
                Logger.Error("Exception in LicenseAdminMsgs.GetMaxTag: " + e.StackTrace);
            }
            // Matches GetMinTag's default, giving the range 1–31.
            return MAX_LOWER_CARD_TAG;
        }

        /// <summary>
        /// licensedirectoryread
        /// </summary>
        /// <param name="step">life license admin get data step</param>
        private void LicenseDirectoryRead(LicenseAdminGetDataStep step) {
            try {
                // Only newer server types have a license list. Older ones get null license data
                // but still end this step at 100.
                if (IntercomServerSupports.IsNewIntercomServer(step.CPUObject.ISType)) {
                    // Licenses are read for address 0.
                    ILicenseInfos licInfos = MessageLayer.LicenseMsgs.GetLicenseListForAddress(step.IntercomServer.Number, new Address(0));
                    if (licInfos == null) {
                        // The error kept by the IS message group is used when it is set. Otherwise
                        // the null answer is recorded as NO_CONNECTION, so Error is never left
                        // NONE on this path.
                        CommunicationError e = MessageLayer.ISMessages.Error;
                        if (e != CommunicationError.NONE) {
                            Error = e;
                        }
                        else {
                            Error = CommunicationError.NO_CONNECTION;
                        }
                        step.LicenseAdminError = LicenseAdminError.LICENSE_CPU_UNREACHABLE;
                        step.Progress = 0;
                        return;
                    }
                    //cct file save ccu
                    if (step.Storage != null && step.Storage.IntercomServers != null) {
                        // When a CCT storage is in use, the fresh license list is copied into the
                        // stored server. Servers missing from the storage, or without license data
                        // there, are skipped.
                        StorageIntercomServer storeCPU = step.Storage.IntercomServers.GetIntercomServer(step.IntercomServer.Number);
                        if (storeCPU != null && storeCPU.LicenseData != null) {
                            storeCPU.LicenseData.ImportLicenseInfos(licInfos);
                        }
                    }
                    step.LicenseInfos = licInfos;
                } else {
                    step.LicenseInfos = null;
                }
                step.Progress = 100;
                // Subscribers receive the list, or null for older servers, after progress is set
                // to 100.
                FireOnLicenseData(step.IntercomServer.Number, step.LicenseInfos);
            } catch (Exception e) {
                Logger.Error("Exception in ISLicenseAdmin.LicenseDirectoryRead.", e);
                step.LicenseAdminError = LicenseAdminError.LICENSE_CPU_UNREACHABLE;
            }
        }

        /// <summary>
        /// syncs all sync tasks with license server
        /// </summary>
        /// <param name="step">current steps</param>
        /// <returns>successful</returns>
        private bool SyncLicenseSrvTasks(LicenseAdminDoSyncStep step) {
            try {
                // Tasks are collected into a SortedList keyed by command, server and license
                // index: key = command << 24 + server << 16 + index. For example, command 3,
                // server 2 and index 5 give 0x03020005, so tasks of one command come together,
                // ordered by server and index. Two tasks with the same key make Add throw, and
                // that exception lands in the outer catch.
                SortedList<uint, ILicAdminSyncTask> syncTaskList = new SortedList<uint, ILicAdminSyncTask>();
                foreach (ILicAdminSyncTask syncTask in step.SyncTasks) {
                    uint key = ((uint)syncTask.SyncCommand << 24) +
                        ((uint)syncTask.ISNr.Number << 16) +
                        ((uint)syncTask.LicenseIndex);
                    if (syncTask.SyncCommand == SyncCommandTypes.LicenseActivate) {
                        // An activation is left for a later pass while HasDeactTaskForThisLic
                        // reports a deactivation task for the same license.
                        if (!step.SyncTasks.HasDeactTaskForThisLic(syncTask)) {
                            syncTaskList.Add(key, syncTask);
                        }
                    } else if (syncTask.SyncCommand == SyncCommandTypes.FinishDeactivate) {
                        // FinishDeactivate tasks come from the intercom pass, which turned a
                        // LicenseDeactivate into them.
                        syncTaskList.Add(key, syncTask);
                    }
                }

                // With nothing to send, the pass succeeds without contacting the license server.
                if (syncTaskList.Count > 0) {
                    Stopwatch totTimeWatch = new Stopwatch();
                    totTimeWatch.Start();

                    //First transaction to LicenseSrv. Check if LicenseSrv is reachable
                    bool check = true;

                    // Each task uses its own Transaction, which is disposed before the loop moves
                    // on.
                    foreach (ILicAdminSyncTask syncTask in syncTaskList.Values) {

                        Lanbevel.Communication.MessageLayer.LicenseServer.Transaction.Transaction transSvc;
                        transSvc = new Lanbevel.Communication.MessageLayer.LicenseServer.Transaction.Transaction();

                        //proxy
                        if (proxy != null) {
                            transSvc.Proxy = proxy;
                        }
                        //20 seconds timeout
                        transSvc.Timeout = 20000;

                        // IsAccessible fills this with the server's answer. It is used only in the
                        // error text.
                        ResultCode? code = null;

                        Stopwatch accTimeWatch = new Stopwatch();
                        accTimeWatch.Start();

                        //first transaction to control if licensing server is accessible or not
                        if (check && !transSvc.IsAccessible(out code)) {
                            // Only the first transaction checks reachability. A failed check stops
                            // the pass with false and an error event before any task is changed.
                            Error = CommunicationError.NO_COMMUNICATION_POSSIBLE;
                            step.LicenseAdminError = LicenseAdminError.LICENSE_SRV_UNREACHABLE;
                            step.ResultCode = "ResultCode." + code.ToString();
                            FireSyncStepError(step);
                            if (transSvc != null) {
                                transSvc.Dispose();
                            }
                            return false;
                        }

                        accTimeWatch.Stop();
                        TimeSpan mes1 = accTimeWatch.Elapsed;
                        Logger.InfoFormat("ACCESSIBLE CHECK TIME SPAN: {0}:{1}:{2}.{3}",
                                       mes1.Hours, mes1.Minutes, mes1.Seconds, mes1.Milliseconds);

                        // Later tasks in this pass skip the reachability check.
                        check = false;

                        // Starts as OK for every task, so the timeout/locked check below reacts
                        // only to this task's answer.
                        ResultCode licResCode = ResultCode.OK;

                        ILicenseInfo licInfo = syncTask.LicenseInfo;

                        ILicLiveData licData = null;
                        ILicActivationCode actCode = null;
                        ILicActivationCode deactCode = null;
                        
                        //search the data types
                        foreach (ILicenseDataBase dataBase in licInfo.LicenseData) {
                            // If a license holds several entries of one type, the last one wins.
                            if (dataBase.LicEntryType == LicenseEntryTypes.LIVELICENSE) {
                                licData = dataBase as ILicLiveData;
                            } else if (dataBase.LicEntryType == LicenseEntryTypes.ACTIVATIONCODE) {
                                actCode = dataBase as ILicActivationCode;
                            } else if (dataBase.LicEntryType == LicenseEntryTypes.DEACTIVATIONCODE) {
                                deactCode = dataBase as ILicActivationCode;
                            }
                        }

                        //2. Argument in SyncTask should have the info about the ISSerialNr  
                        if (licData == null) {
                            // A license without live data cannot be sent. It raises
                            // INVALID_INPUT_VALUES, and the loop moves to the next task without
                            // adding progress.
                            Error = CommunicationError.NO_COMMUNICATION_POSSIBLE;
                            step.LicenseAdminError = LicenseAdminError.INVALID_INPUT_VALUES;
                            step.ResultCode = String.Empty;
                            FireSyncStepError(step);
                            if (transSvc != null) {
                                transSvc.Dispose();
                            }
                            continue;
                        }

                        //_______________ACTIVATE _______________// 
                        if (syncTask.SyncCommand == SyncCommandTypes.LicenseActivate) {
                            //here: Activate the License                       
                            string activationCode = "";
                            string activationCheckSum;
                            string activationKey;
                            byte generation;
                            short timeout;
                            long serialNumber = 0;
                            try {
                                // A serial number that does not convert is logged and sent as 0.
                                serialNumber = Convert.ToInt32(licData.SerialNumber);
                            }
                            catch (Exception e) {
                                Logger.Error("Exception in method \"SyncLicenseSrvTasks\": ", e);
                            }

                            // Activation needs the server's serial number, which a
                            // RenewSerialNumber pass may have filled in. A value of 0 skips the
                            // task with a NoISSerialNr error and no progress step.
                            if (syncTask.ISSerialNr == 0) {
                                step.ResultCode = "ResultCode.NoISSerialNr";
                                FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, step.ResultCode);
                                continue;
                            }

                            try {
                                Stopwatch timeWatch = new Stopwatch();
                                timeWatch.Start();
                                //Activation
                                licResCode = transSvc.Activate(licData.ProductID, licData.LicenseType, serialNumber, licData.LicChecksum,
                                                     syncTask.ISSerialNr, (short)syncTask.ISChecksum,
                                                     out activationCode, out activationCheckSum, out generation, out activationKey, out timeout);
                                timeWatch.Stop();
                                TimeSpan ts = timeWatch.Elapsed;
                                Logger.InfoFormat("MEASURED ACTIVATION TIME SPAN: {0}:{1}:{2}.{3}",
                                               ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);
                                // An already-used key is accepted like success, so the returned
                                // code is stored in both cases.
                                if (licResCode == ResultCode.OK || licResCode == ResultCode.LICENSEKEY_ALREADYINUSE) {

                                    if (actCode == null) {
                                        // A new activation code entry is created if the license
                                        // had none.
                                        actCode = new LicActivationCode(true);
                                        licInfo.LicenseData.Add(actCode);
                                    }
                                    actCode.Code = activationCode;
                                    FireOnActivationCode(activationCode);

                                    licData.Generation = generation;
                                    // A non-positive timeout from the server is stored as 1: 0 or
                                    // -5 becomes 1, while 30 stays 30.
                                    if (timeout > 0) {
                                        licData.Timeout = (UInt16)timeout;
                                    }
                                    else {
                                        licData.Timeout = 1;
                                    }

                                    // Switches the task so the next intercom pass writes the
                                    // activation code to the server.
                                    syncTask.SyncCommand = SyncCommandTypes.FinishActivate;                                   
                                    FireOnLicenseAdminSyncTaskFinished(licInfo.ISNr, licData.LicenseIndex);
                                }
                                else {
                                    //the LicenseSrv was not able to activate!
                                    step.ResultCode = "ResultCode." + licResCode.ToString();
                                    FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, step.ResultCode);
                                    if (actCode != null) {
                                        // A failed activation drops the stored activation code,
                                        // and the task keeps LicenseActivate.
                                        licInfo.LicenseData.Remove(actCode);
                                    }
                                }
                            }
                            catch (Exception e) {
                                Logger.Error("Exception in ISLicenseAdmin.SyncLicenseSrvTasks.", e);
                                // An exception while activating stops the pass with false, and
                                // tasks after it are not sent.
                                step.LicenseAdminError = LicenseAdminError.LICENSE_SRV_UNREACHABLE;
                                if (transSvc != null) {
                                    transSvc.Dispose();
                                }
                                return false;
                            }
                        }
                        //_______________DEACTIVATE _______________//
                        else if (syncTask.SyncCommand == SyncCommandTypes.FinishDeactivate) {

                            //here: Deactivate the License 
                            if (deactCode != null) {
                                try {
                                    string confirmationCode;
                                    byte generation;
                                    DateTime expire;
                                    // Sends the deactivation code the intercom server produced.
                                    // The confirmation code and expiry that come back are not
                                    // kept.
                                    licResCode = transSvc.Deactivate(licData.ProductID, deactCode.Code, out confirmationCode, out generation, out expire);
                                    // An activation that is already deactivated counts as success,
                                    // so the task completes in either case.
                                    if (licResCode == ResultCode.OK || licResCode == ResultCode.ACTIVATION_DEACTIVATED) {
                                        licInfo.LicenseData.Remove(deactCode);
                                        licData.Generation = generation;
                                        licData.Timeout = 0;

                                        // Passes the task's add-on action, such as ComeBackLater
                                        // set by the intercom pass.
                                        FireOnLicenseAdminSyncTaskFinished(licInfo.ISNr, licData.LicenseIndex, syncTask.AddOnAction);
                                        // Finished deactivations leave the shared task list. This
                                        // loop walks its own sorted list, not the shared one.
                                        step.SyncTasks.Remove(syncTask);
                                    }
                                    else {
                                        //the LicenseSrv was not able to deactivate!
                                        step.ResultCode = "ResultCode." + licResCode.ToString();
                                        FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, step.ResultCode);
                                    }
                                }
                                catch (Exception e) {
                                    Logger.Error("Exception in ISLicenseAdmin.SyncLicenseSrvTasks.", e);
                                    step.LicenseAdminError = LicenseAdminError.LICENSE_SRV_UNREACHABLE;
                                    if (transSvc != null) {
                                        transSvc.Dispose();
                                    }
                                    return false;
                                }
                            }
                            else {
                                //the LicenseSrv was not able to deactivate!
                                step.ResultCode = "LicenseAdminError." + LicenseAdminError.INVALID_INPUT_VALUES.ToString();
                                // Without a deactivation code the task fails with
                                // INVALID_INPUT_VALUES text and stays in the list.
                                FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, step.ResultCode);
                            }                            
                        }
                        // Both task types add one progress share here, whether they failed or not.
                        step.Progress += step.ProgressStep;
                        FireOnProgress((byte)step.Progress);
                        //Reset of the connection! 
                        if (licResCode == ResultCode.LICENSECENTRAL_TIMEOUT || licResCode == ResultCode.INTERFACE_LOCKED) {
                            // These two answers stop the pass with false, and the tasks not yet
                            // sent stay unchanged.
                            Error = CommunicationError.NO_COMMUNICATION_POSSIBLE;
                            step.LicenseAdminError = LicenseAdminError.LICENSE_SRV_UNREACHABLE;
                            step.ResultCode = "ResultCode." + licResCode.ToString();
                            if (transSvc != null) {
                                transSvc.Dispose();
                            }
                            return false;
                        }
                        if (transSvc != null) {
                            transSvc.Dispose();
                        }
                    }
                    totTimeWatch.Stop();
                    TimeSpan mes = totTimeWatch.Elapsed;
                    Logger.InfoFormat("TOTAL TIME SPAN: {0}:{1}:{2}.{3}",
                                   mes.Hours, mes.Minutes, mes.Seconds, mes.Milliseconds);
                }
                // True also covers passes in which single tasks failed; only the stopping cases
                // above return false.
                return true;
            } catch (Exception e) {
                Logger.Error("Exception in ISLicenseAdmin.SyncLicenseSrvTasks.", e);
                // After an exception with a proxy set, the proxy is dropped for good and the whole
                // pass runs again without it. A second failure, now without a proxy, returns
                // false. The rerun rebuilds its list from the current state of the tasks.
                if (proxy != null) {
                    proxy = null;
                    return SyncLicenseSrvTasks(step);
                }
                step.LicenseAdminError = LicenseAdminError.LICENSE_SRV_UNREACHABLE;
                return false;
            }
        }

        /// <summary>
        /// syncs all sync tasks with intercomserver
        /// </summary>
        /// <param name="step">current steps</param>
        /// <returns>successful</returns>
        private bool SyncIntercomSrvTasks(LicenseAdminDoSyncStep step) {
            // NONE selects every command the intercom server handles rather than a single type.
            return SyncIntercomSrvTasks(step, SyncCommandTypes.NONE);
        }

        /// <summary>
        /// syncs all sync tasks with intercomserver
        /// </summary>
        /// <param name="step">current steps</param>
        /// <param name="commandType">type of command to execute (or none for all relevant commands)</param>
        /// <returns>successful</returns>
        private bool SyncIntercomSrvTasks(LicenseAdminDoSyncStep step, SyncCommandTypes commandType) {
            try {
                //calc license sync task export list
                ILicAdminSyncTasks syncTaskList = new LicAdminSyncTasks();
                // Set when any selected task is a license move, which makes each server's tasks
                // run in license index order.
                bool hasMoveLicenseTask = false;
                foreach (ILicAdminSyncTask syncTask in step.SyncTasks) {
                    // In the general pass the intercom server handles deactivation, finishing an
                    // activation, address change, move and NV access. LicenseActivate and
                    // FinishDeactivate are left for the license server, and RenewSerialNumber runs
                    // only when requested by name.
                    if (commandType == SyncCommandTypes.NONE) {
                        if (syncTask.SyncCommand == SyncCommandTypes.LicenseDeactivate
                            || syncTask.SyncCommand == SyncCommandTypes.FinishActivate
                            || syncTask.SyncCommand == SyncCommandTypes.ChangeAddress
                            || syncTask.SyncCommand == SyncCommandTypes.LicenseMove
                            || syncTask.SyncCommand == SyncCommandTypes.NVAccess) {
                            // Contains keeps a task listed twice in step.SyncTasks from being
                            // processed twice.
                            if (!syncTaskList.Contains(syncTask)) {
                                syncTaskList.Add(syncTask);
                            }
                        }
                        if (syncTask.SyncCommand == SyncCommandTypes.LicenseMove) {
                            hasMoveLicenseTask = true;
                        }
                    } else {
                        //add only commands of type commandType
                        if (commandType == syncTask.SyncCommand) {
                            if (!syncTaskList.Contains(syncTask)) {
                                syncTaskList.Add(syncTask);
                            }
                        }
                    }
                }

                //perform synchronisation if needed
                if (syncTaskList.Count > 0) {
                    //first connect to IS Server
                    if (!MessageLayer.ConnectMessages.Connect()) {
                        Error = CommunicationError.NO_COMMUNICATION_POSSIBLE;
                        step.LicenseAdminError = LicenseAdminError.CONNECT;
                        FireOnLicenseAdminSpecError(LicenseAdminError.CONNECT, "LICADM.ISUnreachable");
                        return false;
                    }
                    //save online is's for later use
                    onlineIntercomServers = MessageLayer.ConnectMessages.OnlineISs;

                    // Carries the last decision from one task to the next within a server.
                    FurtherExecution furtherExecution = FurtherExecution.NONE;
                    
                    //export list of all intercomservers involved
                    IList<IISNr> isNrs = syncTaskList.GetAffectedISs();

                    //start main control structure
                    for (int i = 0; i < isNrs.Count; i++) {
                        // An index loop rather than foreach, so a REPEAT decision can step back
                        // and run the same server again.
                        IISNr isNr = isNrs[i];
                        // A server that cannot be reached is reported and skipped, and its tasks
                        // stay in the list.
                        if (!MessageLayer.ConnectMessages.ConnectTo(isNr)) {
                            FireOnLicenseAdminSpecError(LicenseAdminError.CONNECT, "LICADM.ISUnreachable");
                            continue;
                        }
                        //build export list for current intercomserver
                        ILicAdminSyncTasks isTaskList = syncTaskList.GetTasksForIS(isNr) ;
                        if (hasMoveLicenseTask) {
                            // When a move is present, this server's tasks run in license index
                            // order.
                            isTaskList = isTaskList.SortByLicenseIndex();
                        }

                        // Records whether any license on this server was deactivated; the value is
                        // passed on with the restart request.
                        bool deactivationsPerformed = false;

                        //perform commands that are! related to previous and current isnr
                        foreach (ILicAdminSyncTask syncTask in isTaskList) {   
                             
                            // NV access writes the task's central flags as hex to NV RAM at
                            // address 0. The task leaves the list whatever the write returns.
                            if (syncTask.SyncCommand == SyncCommandTypes.NVAccess) {
                                //run NVAccess (!!!!before entering new serial number!!!)
                                MessageLayer.ISMessages.NVRamWrite(isNr, new Address(0), 0xe, 0x25
                                    , syncTask.CentralFlags.ByteToHexString());
                                step.SyncTasks.Remove(syncTask);
                            }           
                            else { 
                                // handle normal sync tasks
                                ILicenseInfo licInfo = syncTask.LicenseInfo;
                                //search the data types
                                ILicLiveData licData = null;
                                ILicActivationCode actCode = null;
                                ILicActivationCode deactCode = null;
                                // Null entries are skipped here. As in the license server pass,
                                // the last entry of each type wins.
                                foreach (ILicenseDataBase dataBase in licInfo.LicenseData) {
                                    if (dataBase != null) {
                                        if (dataBase.LicEntryType == LicenseEntryTypes.LIVELICENSE) {
                                            licData = dataBase as ILicLiveData;
                                        }
                                        else if (dataBase.LicEntryType == LicenseEntryTypes.ACTIVATIONCODE) {
                                            actCode = dataBase as ILicActivationCode;
                                        }
                                        else if (dataBase.LicEntryType == LicenseEntryTypes.DEACTIVATIONCODE) {
                                            deactCode = dataBase as ILicActivationCode;
                                        }
                                    }
                                }
                                //read bytes from fields or exit if something is wrong
                                if (licData != null) {
                                    // Asks the message layer to create a serial number for this
                                    // server from the live license data.
                                    if (syncTask.SyncCommand == SyncCommandTypes.RenewSerialNumber) {
                                        //renew serial number
                                        string serialNumber = MessageLayer.LicenseMsgs.CreateSerialNumber(licInfo.ISNr, licData);
                                        if (!String.IsNullOrEmpty(serialNumber)) {
                                            //hack that inforrmation about intercom type is hidden in first two digits of serial number
                                            string control = (255).ToString();
                                            string serial = String.Empty;
                                            // A 10-character serial carries two trailing control
                                            // digits: "1234567807" splits into serial "12345678"
                                            // and control "07". Any other length keeps the whole
                                            // string as the serial, and control stays "255".
                                            if (serialNumber.Length == 10) {
                                                //new algorithm 7000 intercoms
                                                serial = serialNumber.Substring(0, serialNumber.Length - 2);
                                                control = serialNumber.Substring(serialNumber.Length - 2);
                                            } else {
                                                serial = serialNumber;
                                            }

                                            //number part of this serial number
                                            int serialNr = Convert.ToInt32(serial);
                                            //checksum of serial number
                                            int checkSum = LicenseAdminHelper.CalcChecksumForSerial(serialNr);
                                            //have the following tasks to change too
                                            int oldSerialNr = syncTask.ISSerialNr;
                                            // The old serial and checksum identify every task of
                                            // the same server before they are overwritten. A
                                            // serial that is not numeric throws in the conversion
                                            // above and ends the pass through the outer catch.
                                            int oldChecksum = syncTask.ISChecksum;
                                            
                                            //change all subsequenten tasks of same intercomserver
                                            foreach (ILicAdminSyncTask newSerialSync in step.SyncTasks) {
                                                // Every task with the old serial and checksum, this
                                                // one included, gets the new pair. Pending
                                                // FinishActivate tasks get a fresh activation code
                                                // object in place of the old one.
                                                if (newSerialSync.ISSerialNr == oldSerialNr
                                                    && newSerialSync.ISChecksum == oldChecksum) {
                                                    newSerialSync.ISSerialNr = serialNr;
                                                    newSerialSync.ISChecksum = checkSum;
                                                    //first activation action has to be performed later on
                                                    if (newSerialSync.SyncCommand == SyncCommandTypes.FinishActivate) {
                                                        newSerialSync.LicenseInfo.ActCode = new LicActivationCode(true);
                                                    }
                                                }
                                            }

                                            //remove this change as processed
                                            step.SyncTasks.Remove(syncTask);

                                            // Subscribers get the serial without its control
                                            // digits.
                                            FireOnSerialNumberChanged(licInfo.ISNr, serial);
                                            // The control digits are converted to a byte and cast
                                            // to Platforms. "255" is used when no control digits
                                            // were present.
                                            FireOnPlatformInfoReceived(licInfo.ISNr, (Platforms)Convert.ToByte(control));

                                            // Kept for RunSynchronisation, which reads it right
                                            // after this pass.
                                            currentPlatform = (Platforms)Convert.ToByte(control);
                                            
                                        }
                                        else {
                                            //failed change serial number
                                            step.SyncTasks.Clear();
                                            //set information and break io execution
                                            step.ResultCode = "LicenseHandlingErrorTypes." + LicenseHandlingErrorTypes.SerialNumberReading.ToString();
                                            // An empty serial clears the whole task list, so no
                                            // later pass runs any task, and the error names
                                            // SerialNumberReading.
                                            FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, step.ResultCode);

                                        }

                                    }
                                    else if (syncTask.SyncCommand == SyncCommandTypes.ChangeAddress) {
                                        //change address
                                        ILicenseInfo res = MessageLayer.LicenseMsgs.ChangeLicenseAddress(licInfo.ISNr, licData.LicenseIndex, licInfo.Address);
                                        // Success requires the answer's license index and address
                                        // to match the request. Otherwise the returned index is
                                        // read as a LicenseHandlingErrorTypes code when it is a
                                        // defined one; if not, the error text stays empty.
                                        if (res != null) {
                                            ILicLiveData resLicData = res.LiveData;
                                            if (resLicData != null) {
                                                if (resLicData.LicenseIndex == licData.LicenseIndex
                                                   && resLicData.Address == licInfo.Address.Number) {
                                                    //move in file, just copy the change
                                                    licData.Address = licInfo.Address.Number;
                                                    FireOnLicenseAdminSyncTaskFinished(licInfo.ISNr, licData.LicenseIndex);
                                                    step.SyncTasks.Remove(syncTask);
                                                }
                                                else {
                                                    step.ResultCode = "";
                                                    if (Enum.IsDefined(typeof(LicenseHandlingErrorTypes), (int)resLicData.LicenseIndex)) {
                                                        step.ResultCode = "LicenseHandlingErrorTypes." + ((LicenseHandlingErrorTypes)resLicData.LicenseIndex).ToString();
                                                    }
                                                    FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, step.ResultCode);
                                                }
                                            }
                                            else {
                                                FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, "");
                                            }
                                        }
                                        else {
                                            FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, "");
                                        }
                                    }
                                    else if (syncTask.SyncCommand == SyncCommandTypes.LicenseMove) {
                                        // A move works like an address change but also names the
                                        // target server. On success it also asks for a restart of
                                        // the source server, with no deactivations.
                                        ILicenseInfo res = MessageLayer.LicenseMsgs.MoveLicense(licInfo.ISNr, licData.LicenseIndex, licInfo.MoveLicenseToISNr, licInfo.Address);
                                        if (res != null) {
                                            ILicLiveData resLicData = res.LiveData;
                                            if (resLicData != null) {
                                                if (resLicData.LicenseIndex == licData.LicenseIndex
                                                    && resLicData.Address == licInfo.Address.Number) {
                                                    //move in file, just copy the change
                                                    licData.Address = licInfo.Address.Number;
                                                    FireOnLicenseAdminSyncTaskFinished(licInfo.ISNr, licData.LicenseIndex);
                                                    step.SyncTasks.Remove(syncTask);
                                                    FireOnLicenseISMarkForRestart(licInfo.ISNr, false);
                                                }
                                                else {
                                                    step.ResultCode = "";
                                                    if (Enum.IsDefined(typeof(LicenseHandlingErrorTypes), (int)resLicData.LicenseIndex)) {
                                                        step.ResultCode = "LicenseHandlingErrorTypes." + ((LicenseHandlingErrorTypes)resLicData.LicenseIndex).ToString();
                                                    }
                                                    FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, step.ResultCode);
                                                }
                                            }
                                            else {
                                                FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, "");
                                            }
                                        }
                                        else {
                                            FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, "");
                                        }
                                    }
                                    else if (syncTask.SyncCommand == SyncCommandTypes.FinishActivate) {
                                        
                                        if (actCode != null) {
                                            
                                            // The stored activation code is written to the server
                                            // for the license's address and product.
                                            ILicenseInfo activatedLicense = MessageLayer.LicenseMsgs.ActivateLicenseForAddress(licInfo.ISNr, licInfo.Address, licData.ProductID, actCode.Code);
                                            if (activatedLicense != null) {

                                                ILicLiveData activatedLicData = activatedLicense.LiveData;
                                                if (activatedLicData != null) {
                                                    //deactivation - section
                                                    //transformed deactivation of previously deactivated site licenses 
                                                    //need to be transformed back to an deactivation afterwards
                                                    //by this I want to avoid an rebooting intercomserver.
                                                    bool ignoreLicNrZero = false;
                                                    // When the answer's index is one of the two site
                                                    // license codes and a deactivation code came back,
                                                    // the result is handled as a deactivation rather
                                                    // than an error.
                                                    if (activatedLicData.LicenseIndex == (byte)LicenseHandlingErrorTypes.SyncSiteLicIntercomCode || 
                                                        activatedLicData.LicenseIndex == (byte)LicenseHandlingErrorTypes.SyncSiteLicSwCode) {
                                                        if (activatedLicense.DeactCode != null) {
                                                            ignoreLicNrZero = true;
                                                        }
                                                    }

                                                    // Any other defined error code except 0 fails the
                                                    // task, and the task stays in the list. Index 0 is
                                                    // always taken as a real license index, even if 0 is
                                                    // also a defined code.
                                                    if (Enum.IsDefined(typeof(LicenseHandlingErrorTypes), (int)activatedLicData.LicenseIndex) 
                                                        && activatedLicData.LicenseIndex != 0 && !ignoreLicNrZero) {
                                                        //the CPU was not able to activate the Live License, so the received data
                                                        //(serialnumber, checksum and the license generation) are not from the CPU.
                                                        //Ignore it if you are purely interested in the current data                                            
                                                        step.ResultCode = "LicenseHandlingErrorTypes." + ((LicenseHandlingErrorTypes)activatedLicData.LicenseIndex).ToString();
                                                        FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, step.ResultCode);
                                                    }
                                                    else {
                                                        // The finished event reports the index as it was
                                                        // before being overwritten.
                                                        byte originalLicIndex = licData.LicenseIndex;
                                                        
                                                        //remove the old act code
                                                        licInfo.LicenseData.Remove(actCode);
                                                        
                                                        if (ignoreLicNrZero) {
                                                            if (deactCode == null) {
                                                                deactCode = new LicActivationCode(false);
                                                                licInfo.LicenseData.Add(deactCode);
                                                            }
                                                            // The server's deactivation code replaces any stored
                                                            // one. The task becomes FinishDeactivate with
                                                            // ComeBackLater and then leaves the shared list.
                                                            deactCode.Code = activatedLicense.DeactCode.Code;
                                                            
                                                            syncTask.SyncCommand = SyncCommandTypes.FinishDeactivate;
                                                            syncTask.AddOnAction = SyncAddOnAction.ComeBackLater;
                                                            licData.Timeout = 0;
                                                            step.ResultCode = "LicenseHandlingErrorTypes." + ((LicenseHandlingErrorTypes)activatedLicData.LicenseIndex).ToString();
                                                            step.SyncTasks.Remove(syncTask);

                                                        } else {

                                                            //all fine, keep the whole live license
                                                            licData.LicenseIndex = activatedLicData.LicenseIndex;
                                                            licData.Generation = activatedLicData.Generation;
                                                            licData.Address = licInfo.Address.Number;
                                                            // Serial number and checksum are taken from the
                                                            // answer only for license types 3xx (305 / 100 = 3).
                                                            // Other types keep their own values.
                                                            if (licData.LicenseType / 100 == 3) {
                                                                licData.SerialNumber = activatedLicData.SerialNumber;
                                                                licData.LicChecksum = activatedLicData.LicChecksum;
                                                            }
                                                            licData.Timeout = activatedLicData.Timeout;
                                                            step.SyncTasks.Remove(syncTask);
                                                        }
                                                        FireOnLicenseAdminSyncTaskFinished(licInfo.ISNr, originalLicIndex);     
                                                        
                                                        // A zero timeout in the answer still finishes the
                                                        // task but adds a LicenseNotAllowed error.
                                                        if (activatedLicData.Timeout == 0) {
                                                            FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, "LicenseHandlingErrorTypes.LicenseNotAllowed");
                                                        }
                                                    }
                                                }
                                                else {
                                                    FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, "");
                                                    // An answer without live data fails the task and
                                                    // drops both its activation code and the task
                                                    // itself.
                                                    licInfo.LicenseData.Remove(actCode);
                                                    step.SyncTasks.Remove(syncTask);
                                                }
                                            }
                                            else {
                                                FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, "");
                                                step.SyncTasks.Remove(syncTask);
                                            }
                                        }
                                        else {
                                            if (syncTask.SyncCommand != SyncCommandTypes.FinishActivate) {
                                                FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, "");
                                            }
                                            // A FinishActivate task without an activation code is
                                            // dropped from the list.
                                            step.SyncTasks.Remove(syncTask);
                                        }                                        
                                    }
                                    else if (syncTask.SyncCommand == SyncCommandTypes.LicenseDeactivate) {             
                                        // Deactivation on the server must return both live data
                                        // and a deactivation code for the task to proceed.
                                        ILicenseInfo deactivatedLicense = MessageLayer.LicenseMsgs.DeactivateLicense(licInfo.ISNr, licData.LicenseIndex);
                                        if (deactivatedLicense != null) {
                                            ILicLiveData deactivatedLicData = deactivatedLicense.LiveData;
                                            ILicActivationCode deactivatedDeactCode = deactivatedLicense.DeactCode;
                                            if (deactivatedLicData != null && deactivatedDeactCode != null) {
                                                // A license index that is a defined
                                                // LicenseHandlingErrorTypes value marks failure, and
                                                // the task stays in the list.
                                                if (Enum.IsDefined(typeof(LicenseHandlingErrorTypes), (int)deactivatedLicData.LicenseIndex)) {
                                                    step.ResultCode = "LicenseHandlingErrorTypes." + ((LicenseHandlingErrorTypes)deactivatedLicData.LicenseIndex).ToString();
                                                    FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, step.ResultCode);
                                                }
                                                else {
                                                    //if no soft license, so re-add deactivation code to file,
                                                    //for later deactivation operation (except serial lics)
                                                    if (licData.LicenseType / 100 != 3) {
                                                        // Types other than 3xx keep the returned code and
                                                        // become FinishDeactivate, so the next license
                                                        // server pass confirms the deactivation. 3xx
                                                        // licenses leave the list at once.
                                                        if (deactCode == null) {
                                                            deactCode = new LicActivationCode(false);
                                                            licInfo.LicenseData.Add(deactCode);
                                                        }
                                                        deactCode.Code = deactivatedDeactCode.Code;
                                                        syncTask.SyncCommand = SyncCommandTypes.FinishDeactivate;
                                                    }
                                                    else {
                                                        //delete sw licenses from list, if deactivation was successful
                                                        step.SyncTasks.Remove(syncTask);
                                                    }
                                                    // The license is shown as inactive in both cases,
                                                    // and the server is flagged as having had
                                                    // deactivations for the restart event.
                                                    licData.Timeout = 0;
                                                    deactivationsPerformed = true;

                                                    FireOnLicenseAdminSyncTaskFinished(licInfo.ISNr, licData.LicenseIndex);
                                                }
                                            }
                                            else {
                                                FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, "");
                                            }
                                        }
                                        else {
                                            FireOnLicenseAdminSyncTaskError(licInfo.ISNr, licData.LicenseIndex, syncTask.SyncCommand, "");
                                        }
                                    }
                                }
                                else {
                                    // Without live data nothing can be sent. The rest of this
                                    // server's tasks are abandoned, and the step is marked
                                    // INVALID_INPUT_VALUES.
                                    Error = MessageLayer.ISMessages.Error;
                                    step.LicenseAdminError = LicenseAdminError.INVALID_INPUT_VALUES;
                                    break;
                                }

                                //generade and handrle communication errors
                                if (Error == CommunicationError.NO_CONNECTION) {
                                    // A lost connection makes the code ask the base class how to
                                    // continue. REPEAT, BREAK and ABORT all leave this server's
                                    // task loop, and BREAK or ABORT also report the server as
                                    // failed.
                                    furtherExecution = GetFurtherExecution(isNr, true, false);
                                    if (furtherExecution == FurtherExecution.REPEAT || furtherExecution == FurtherExecution.BREAK || furtherExecution == FurtherExecution.ABORT) {
                                        if (furtherExecution == FurtherExecution.REPEAT) {
                                            break;
                                        } else {
                                            FireOnISFail(isNr);
                                            break;
                                        }
                                    }
                                }

                                // Each handled task adds one progress share, whether it failed or
                                // not.
                                step.Progress += step.ProgressStep;
                                FireOnProgress((byte)step.Progress);
                                
                            }                            
                        }
                        // The server-level decision is taken after its tasks, whether they ran out
                        // or the loop was left early.
                        furtherExecution = GetFurtherExecution(isNr, true, false);
                        //handle repeat -> current intercomserver is processed again
                        if (furtherExecution == FurtherExecution.REPEAT) {
                            // Repeat: i-- makes the loop run the same server again from its first
                            // task.
                            i--;
                        //handle break = don't mark for restart
                        } else if (furtherExecution == FurtherExecution.BREAK) {                        
                        //handle abort -> abort at all 
                        } else if (furtherExecution == FurtherExecution.ABORT) {
                            // Abort ends the pass with false, and RunSynchronisation turns that
                            // into an unsuccessful finish.
                            return false;
                        //handle success - check for sucsess
                        } else if (isTaskList.Count > 0) {
                            // A server that had tasks and was neither repeated, broken off nor
                            // aborted is asked to restart.
                            FireOnLicenseISMarkForRestart(isNr, deactivationsPerformed);
                        }
                    }
                    // Disconnects once after all servers. The early returns above leave before
                    // reaching this.
                    MessageLayer.ConnectMessages.Disconnect();
                }
                return true;
            } catch (Exception e) {
                Logger.Error("Exception in ISLicenseAdmin.SyncIntercomSrvTasks.", e);
                // Any exception inside the pass, such as a non-numeric serial, is reported as a
                // connection error and returns false.
                step.LicenseAdminError = LicenseAdminError.CONNECT;
                return false;
            }
        }

        #endregion

        #region Proxy

        /// <summary>
        /// SetProxy
        /// </summary>
        /// <param name="proxy">proxy</param>
        public void SetProxyCCT(WebProxy proxy) {
            // Used for every license server transaction from the next synchronisation on. Null
            // leaves each transaction's default proxy setting.
            this.proxy = proxy;
        }

        #endregion

        /// <summary>
        /// methods needed for ProtocolAddInBaseInterface.IMessageGroup
        /// </summary>
        /// <param name="dataReceived">datareceived</param>
        /// <returns>recognised</returns>
        public bool DataReceiveEvent(IDataReceived dataReceived) {
            // This group receives no messages of its own, so incoming data is never claimed.
            return false; //because of no receiving
        }

        /// <summary>
        /// recevie conditions
        /// </summary>
        /// <returns>receive conditions</returns>
        public IThreadSafeReceiveConditions ReceiveConditions {
            get {
                return null; //because of no receiving
            }
        }

        /// <summary>
        /// definitions
        /// </summary>
        /// <param name="methodName">method name</param>
        /// <returns>interface message definition</returns>
        public IMessage GetInterfaceDefinitionMessage(String methodName) {
            // This group defines no interface messages, so every name yields null.
            return null; //because of no receiving
        }

        /// <summary>
        /// The message layer arrives through the internal interface and is assigned to
        /// MessageLayer, through which every server and license call here goes.
        /// </summary>
        IMessageLayerEx IMessageGroupInternals.MessageLayer {
            set {
                MessageLayer = value;
            }
        }

        /// <summary>
        /// dispose method
        /// </summary>
        public void Dispose() {
        }
    }
}
