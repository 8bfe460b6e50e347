/*
 * Receives configuration data from a list of servers on a worker thread, merges it into a
 * CCTStorage and reports progress, warnings, failures and the finished storage through events.
 * Execute starts RunReceive, which first runs the seven steps registered in the constructor, in
 * order, for every server. After each step a FurtherExecution decision selects continue, one
 * retry, skipping the server or aborting the whole run. Servers whose CPU object reports the SIS
 * type are queued for a second phase, which runs the three SIS master steps by index and waits up
 * to 30 seconds on masterObjectIsComplete before turning the collected object lines into SIS
 * master and SIS connection entries. CreateAndExecuteCommands hands this object to
 * SendRecCommands, which call back into ExecuteCmdReceive and ExecuteCmdDelete for each command.
 * Per-server state travels in IsSendRecStep, while the block version dictionary, the storages and
 * the SIS master fields are shared across servers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Text;
using System.Threading;

using log4net;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Receive side of the send/receive message group. Implementing ISendRecExec lets
    /// SendRecCommands call back into it for each command, and IMessageGroupInternals lets the
    /// message layer be injected.
    /// </summary>
    public class ISReceiveMsgs : ISSendRecMsgs, IISReceiveMsgs, IMessageGroupInternals, IDisposable, ISendRecExec
    {
        #region Klassenvariablen

        /// <summary>
        /// Shared logger for the "Communication" category, used by every step and callback here.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("Communication");
        /// <summary>
        /// Timeout in milliseconds passed to masterObjectIsComplete.WaitOne in RunReceive. If no
        /// SIS master data arrive within 30000 ms, that SIS instance is reported as failed and
        /// nothing is stored for it.
        /// </summary>
        private const int WaitTillSisMasterDirectoryIsComplete = 30000; // maximal 30 Sekunden warten;
        /// <summary>
        /// Set by Execute before the worker starts and read only in ReceiveSisMasterData, where it
        /// is handed to DataLogic.Request.
        /// </summary>
        private string cctFilePath;
        /// <summary>
        /// Created on the first ReceiveSisMasterData call that finds a matching SIS connection,
        /// then reused for later connections so its last working SSH connection can be read after
        /// each request.
        /// </summary>
        private DataLogic dataLogic;
        #endregion

        #region Klassenkonstanten

        /// <summary>
        /// Prozent-Wert für die Empfangsroutine, bei dem eine Anwendung benachrichtigt wird, das das Laden beendet ist
        /// </summary>
        private const int PROGRESS_100 = 100;
        /// <summary>
        /// Prozent-Wert für die Empfangsroutine, bei dem eine Anwendung benachrichtigt wird, das das laden beendet ist,
        /// hier wird EE880 Laden als Prozesausgabe noch genutzt.
        /// </summary>
        private const int PROGRESS_90 = 90;
        /// <summary>
        /// Prozent-Wert für die Empfangsroutine, bei dem eine Anwendung benachrichtigt wird, das die Passwortprüfung beendet ist, hier wird EE880 Laden als Prozesausgabe noch genutzt.
        /// </summary>
        private const int PROGRESS_25 = 25;
        /// <summary>
        /// Anfangswert der Prozentanzeige. 
        /// </summary>
        private const int PROGRESS_0 = 0;
        #endregion

        #region Stereotype 'ReceiveActor'
        //----------------------------------------------------------------------
        public event StorageReceivedEventHandler OnStorageReceived;

        /// <summary>
        /// Worker thread created anew by each Execute call; RunReceive runs on it.
        /// </summary>
        Thread thread;
        #endregion

        #region Konstruktoren
        /// <summary>
        /// The order of Steps matters because RunReceive runs them front to back for each server.
        /// CreateAndExecuteCommands uses step.CountEE880 set by EE880ControlDesks, and
        /// ReceiveEE880Data starts from the step.Progress that CreateAndExecuteCommands leaves
        /// behind. SisMasterSendRecSteps are addressed by index 0, 1 and 2 in RunReceive, so
        /// reordering them changes which step runs at which point.
        /// </summary>
        public ISReceiveMsgs()
        {
            #region Schritte für das Empfangen eines einzelnen ControlDesk-IS
            Steps.Add(StartAndReadISInfo);
            Steps.Add(CheckPassword);
            Steps.Add(NVDirectoryRead);
            Steps.Add(EE880ControlDesks);
            Steps.Add(CreateAndExecuteCommands);
            Steps.Add(LicenseDirectoryRead);
            Steps.Add(ReceiveEE880Data);
            #endregion

            #region Schritte für das Receive der SIS Stammdaten
            SisMasterSendRecSteps.Add(GetCountOfSisMasterObjects);
            SisMasterSendRecSteps.Add(ReceiveSisMasterObjects);
            SisMasterSendRecSteps.Add(ReceiveSisMasterData);
            #endregion
        }
        #endregion

        #region IISSendRecAccess
        /// <summary>
        /// Returns as soon as the worker is started; results arrive only through events such as
        /// OnStorageReceived and the finish event. storageFile may be null, in which case
        /// RunReceive adopts the storage created for the first successfully received server.
        /// </summary>
        public void Execute(IList<IISPasswd> receiveISs, CCTStorage storageFile, bool ignoreDiffPasswords,
            IVersionInfo versionInfoCCT, string cctFilePath)
        {
            this.cctFilePath = cctFilePath;
            // Resetting the cancel event first keeps a cancel from an earlier run from stopping
            // this one.
            CancelEvent.Reset();
            // SIS events are subscribed before the thread starts so that object and directory
            // messages arriving during the run are handled. RunReceive unsubscribes again on its
            // normal and abort exits.
            RegisterOnEvents();

            // All inputs travel to the thread in one object because ParameterizedThreadStart
            // accepts a single object argument.
            ReceiveSendThreadData threadData = new ReceiveSendThreadData();
            threadData.IntercomServers = receiveISs;
            threadData.StorageFile = storageFile;
            threadData.IgnoreDiffPasswords = ignoreDiffPasswords;
            threadData.VersionCCT = versionInfoCCT;
            // ControlDesk Messagesender starten 
            thread = new Thread(new ParameterizedThreadStart(RunReceive)) { Name = "ISReceive Execute thread" };
            // IsBackground is not set, so this is a foreground thread and keeps the process alive
            // until RunReceive returns.
            thread.Start(threadData);
        }

        private void FireOnStorageReceived(CCTStorage storage)
        {
            // Nothing is raised when no handler is attached or the storage is null, for example
            // when there was no initial storage and no server delivered data.
            if (OnStorageReceived != null && storage != null)
            {
                OnStorageReceived(storage);
            }
        }

        /// <summary>
        /// Worker body. Phase one walks receiveISs and runs every step for each server; phase two
        /// handles the SIS masters found in phase one. An exception is only logged, so on that path
        /// neither OnStorageReceived nor the finish event is raised.
        /// </summary>
        private void RunReceive(object threadDataObj)
        {
            try
            {
                Logger.Info("ISReceive.RunReceive called.");
                ReceiveSendThreadData threadData = (ReceiveSendThreadData)threadDataObj;
                IList<IISPasswd> receiveISs = threadData.IntercomServers;
                CCTStorage fileStorage = threadData.StorageFile;
                // Collects data of this run, such as EE880 desks, separately from fileStorage,
                // which accumulates the result handed to OnStorageReceived.
                CCTStorage receiveStorage = new CCTStorage();

                // sortierte, gespeicherte Blocknummern mit der Versionsnummer beim letztes CCT.Speichern
                SortedDictionary<IBlockNr, IVersionInfo> blocks = new SortedDictionary<IBlockNr, IVersionInfo>();
                // One-based counter of handled servers used for the overall percentage. It is
                // increased exactly once per server, whether the server succeeds, is skipped or
                // has a locked STM.
                int countOfISs = 1;
                // Grows during phase one as SIS servers are found, so the percentage denominator
                // grows with it.
                int countOfSisMasterToReceive = 0;
                IList<IISPasswd> receiveSisMasters = new List<IISPasswd>();
                // Liste für alle IS, die nicht bearbeitet werden können (Lesefehler, STM-Lesesperre, etc.)
                IList<IISNr> faultyReceiveSisMasters = new List<IISNr>();
                // Unknown passwords remembered from a previous run are forgotten before the first
                // password check.
                PasswordCheck.ClearUnknownPasswords();
                // erstmal die ControlDesk IS empfangen
                foreach (IISPasswd iccISPasswd in receiveISs)
                {
                    // Overall percentage for this server. For example, the second of four servers
                    // with no SIS found yet gives 2*100/4 = 50. The value cannot exceed 100
                    // because countOfISs is at most the number of servers here, so the byte cast
                    // is safe.
                    byte countOfISsAsPercent = (byte)(countOfISs * 100 / (receiveISs.Count + countOfSisMasterToReceive));
                    // Clears the decision left by the previous server so it cannot carry over.
                    ClearFurtherExecution();
                    FurtherExecution further = FurtherExecution.Continue;
                    // A fresh step object is built per server, but blocks, fileStorage and
                    // receiveStorage are shared across servers. Block versions recorded for one
                    // server therefore influence the commands built for later servers.
                    IsSendRecStep step = new IsSendRecStep(iccISPasswd, receiveISs, blocks, fileStorage, receiveStorage,
                        threadData.IgnoreDiffPasswords, threadData.VersionCCT);
                    foreach (var item in Steps)
                    {
                        // Each step returns a progress byte for this server. The value is
                        // forwarded at the end of the iteration, and only once step.CPUObject is
                        // known.
                        byte progress = item(step);
                        if (Error != CommunicationError.OK)
                        {
                            // A warning is raised for every step that leaves Error set, before the
                            // decision is read.
                            FireOnISWarning(iccISPasswd.Number);
                        }
                        // Decides after every step whether to go on, retry, skip this server
                        // (Break) or stop the whole run (Abort).
                        further = GetFurtherExecution(iccISPasswd.Number, true);
                        // A retry repeats the same step exactly once. If the second decision is
                        // not Continue, it is handled below like any other decision.
                        if (further == FurtherExecution.Retry)
                        {
                            progress = item(step);
                            further = GetFurtherExecution(iccISPasswd.Number, true);
                            if (further == FurtherExecution.Continue)
                            {
                                FireOnISContinue(iccISPasswd.Number);
                                ClearFurtherExecution();
                            }
                        }
                        // Failed EE880 desks are reported after the step that found them and then
                        // cleared, so later steps start with an empty list.
                        if (step.FailedControlDesks.Count > 0)
                        {
                            FireOnFailedControlDesks(step.IntercomServer.Number, step.FailedControlDesks);
                            step.FailedControlDesks.Clear();
                            // A partial failure (HalfSuccessContinue) that reported desks does not
                            // skip the server; the Break is turned into Continue and the error is
                            // reset.
                            if (further == FurtherExecution.Break && step.SendRecError == ISSendRecError.HalfSuccessContinue)
                            {
                                further = FurtherExecution.Continue;
                                step.SendRecError = ISSendRecError.None;
                            }
                        }
                        // Break skips the remaining steps for this server; it is then recorded as
                        // faulty after the loop.
                        if (further == FurtherExecution.Break)
                        {
                            FireOnISFail(iccISPasswd.Number);
                            break;
                        }
                        // Abort ends the whole run. The storage received so far is still delivered
                        // unless the user cancelled, then the run finishes with false and the SIS
                        // events are unsubscribed.
                        if (further == FurtherExecution.Abort)
                        {
                            FireOnISFail(iccISPasswd.Number);
                            FireOnSendRecError(iccISPasswd.Number, step.SendRecError);
                            if (!HasBeenCanceled())
                            {
                                FireOnStorageReceived(fileStorage);
                            }
                            FireOnFinished(false);
                            UnregisterOnEvents();
                            return;
                        }
                        // A locked STM ends the steps for this server and marks it faulty, so
                        // phase two skips it. Because further is not Break, the server is still
                        // counted below but gets no PROGRESS_100.
                        if (step.SendRecError == ISSendRecError.SisMasterStmLocked)
                        {
                            if (!faultyReceiveSisMasters.Contains(iccISPasswd.Number))
                            {
                                faultyReceiveSisMasters.Add(iccISPasswd.Number);
                            }
                            FireOnSendRecError(iccISPasswd.Number, step.SendRecError);
                            break;
                        }
                        // While step.CPUObject is still null, no progress is reported and the
                        // server cannot be recognised as SIS.
                        if (step.CPUObject != null)
                        {
                            // A SIS server is queued for phase two at most once, even though this
                            // check runs after every step.
                            if (step.CPUObject.ISType == (byte)IntercomServerTypes.SIS && !receiveSisMasters.Contains(iccISPasswd))
                            {
                                // If the serial number cannot be converted, the exception is
                                // logged and ISSerialNo stays 0.
                                UInt32 iSSerialNo = 0;
                                try
                                {
                                    iSSerialNo = Convert.ToUInt32(step.CPUObject.SerialNr);
                                }
                                catch (Exception)
                                {
                                    Logger.Error("Error in ISReceive.RunReceive -> Convert serial no.: " + iSSerialNo +
                                                 " to integer value!");
                                }
                                iccISPasswd.ISSerialNo = iSSerialNo;
                                FireOnSetSisReceivingState(iccISPasswd.Number);
                                receiveSisMasters.Add(iccISPasswd);
                                // Raises the denominator of later percentages. For example, with
                                // three servers and one SIS found before the third, the third
                                // server gets 3*100/4 = 75.
                                countOfSisMasterToReceive++;
                            }
                            FireOnISProgress(iccISPasswd.Number, progress);
                        }
                    }
                    // A skipped server is added to the faulty list once, counted, and reported as
                    // failed with the percentage computed before its steps ran.
                    if (further == FurtherExecution.Break)
                    {
                        if (faultyReceiveSisMasters.IndexOf(iccISPasswd.Number) == -1)
                        {
                            faultyReceiveSisMasters.Add(iccISPasswd.Number);
                        }
                        countOfISs++;
                        FireOnISFail(iccISPasswd.Number);
                        FireOnSendRecError(iccISPasswd.Number, step.SendRecError);
                        FireOnISFinished(iccISPasswd.Number, countOfISsAsPercent);
                        continue;
                    }

                    // When Execute got no storage, the storage created in CreateAndExecuteCommands
                    // for this server becomes the shared result for all later servers.
                    if (fileStorage == null)
                    {
                        fileStorage = step.StorageFile;
                    }
                    countOfISs++;
                    // Der Fortschritt des IS Receive wird aktualisiert, nur wenn nach dem Empfang eine ISNr vorhanden ist
                    if (step.SendRecError != ISSendRecError.SisMasterStmLocked && step.CPUObject != null)
                    {
                        // der Fortschritt wird nur aufgerufen wenn es sich nicht um einen SIS-Master 
                        // handelt da das Update bei der Master-SIS-Empfang nachkommt!    
                        FireOnISProgress(iccISPasswd.Number, PROGRESS_100);
                        FireOnISFinished(iccISPasswd.Number, countOfISsAsPercent, false, true, step.CPUObject.SafeMode,
                            false, ManagedRestartConfigState.Unknown, false, 0);
                    }
                }
                // Empfangsversuch Receive der SIS Stammdaten

                dicSisMasterToReceiveData.Clear();
                // dicSisMasterToReceiveData was emptied just above so entries from an earlier run
                // are not received again. It is read right after SisMasterSendRecSteps[0] has run
                // for a server.
                Logger.Info("Receive SIS master data started.");
                // Without any SIS servers, the run ends here with success.
                if (receiveSisMasters.Count == 0)
                {
                    FireOnStorageReceived(fileStorage);
                    FireOnFinished(true);
                    UnregisterOnEvents();

                    return;
                }
                else
                {
                    // Entries are removed from receiveSisMasters inside this loop while i keeps
                    // counting, so there can be fewer passes than the list had entries at the
                    // start.
                    for (int i = 0; i < receiveSisMasters.Count; i++)
                    {
                        Logger.InfoFormat("Receive SIS master {0}/{1}.", i + 1, receiveSisMasters.Count);
                        IISPasswd receiveSis = null;
                        // When the entry at i is faulty, it is dropped and the first non-faulty
                        // remaining server is used instead. If none is left, the pass is skipped.
                        if (faultyReceiveSisMasters.IndexOf(receiveSisMasters[i].Number) > -1)
                        {
                            Logger.InfoFormat("Remove server {0}.", receiveSisMasters[i].Number);
                            receiveSisMasters.RemoveAt(i);
                            foreach (IISPasswd receiveServer in receiveSisMasters)
                            {
                                if (faultyReceiveSisMasters.IndexOf(receiveServer.Number) == -1)
                                {
                                    receiveSis = receiveServer;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            receiveSis = receiveSisMasters[i];
                        }
                        if (receiveSis == null)
                        {
                            Logger.Info("SIS server is in list of faulty servers.");
                            continue;
                        }

                        ClearFurtherExecution();
                        IsSendRecStep step = new IsSendRecStep(receiveSis, receiveISs, blocks, fileStorage,
                            receiveStorage, threadData.IgnoreDiffPasswords, threadData.VersionCCT);
                        // Step 0 runs once for the chosen server. A result of PROGRESS_100 reports
                        // the server OK and removes it from the list.
                        byte progress = SisMasterSendRecSteps[0](step);
                        Logger.InfoFormat("Fire on receive progress: {0}.", progress);
                        FireOnISProgress(receiveSis.Number, progress);
                        if (progress == PROGRESS_100)
                        {
                            FireOnISOk(receiveSis.Number);
                            if (receiveSisMasters.Contains(receiveSis))
                            {
                                Logger.InfoFormat("Remove sis server {0}", receiveSis.Number);
                                receiveSisMasters.Remove(receiveSis);
                            }
                        }
                        // Every remaining server with a different number is reported OK and
                        // removed. j is decremented with RemoveAt so the element moved into
                        // position j is not skipped.
                        for (int j = 0; j < receiveSisMasters.Count; j++)
                        {
                            IISPasswd receiveSisRemoveItem = receiveSisMasters[j];
                            if (receiveSisRemoveItem.Number.Number != step.IntercomServer.Number.Number)
                            {
                                FireOnISOk(receiveSisRemoveItem.Number);
                                Logger.InfoFormat("Remove server {0}.", receiveSisRemoveItem.Number);
                                receiveSisMasters.RemoveAt(j--);
                            }
                        }
                        Logger.InfoFormat("Get sis mater data for remaining sis instances ({0}).",
                            dicSisMasterToReceiveData.Count);
                        // The collections and counter shared with the SIS event handlers are reset
                        // before each batch of instances.
                        sisMasterObjects.Clear();
                        sisConnectionObjects.Clear();
                        countOfAlreadyReceivedSisMasterObjects = 0;
                        // One receive runs per entry in dicSisMasterToReceiveData; the key is the
                        // unsigned number also passed to the Add methods below.
                        foreach (var countOfObjectsToReceiveInISs in dicSisMasterToReceiveData)
                        {
                            Logger.InfoFormat("Get sis mater data for sis instance: {0}.", countOfObjectsToReceiveInISs.Key);
                            sisMasterObject = String.Empty;
                            // Overall percentage counting SIS instances on top of all servers. For
                            // example, countOfISs 5 with 4 servers and 2 instances gives 5*100/6 =
                            // 83.
                            byte currentProgress = (byte)(countOfISs * 100 /
                                                          (receiveISs.Count + dicSisMasterToReceiveData.Count));

                            ClearFurtherExecution();
                            // The instance is addressed only by its IsNo. sisMasterSerialNo and
                            // currentISNr are set before the receive so that state outside the
                            // step object refers to this instance.
                            ISAndPassword receiveCountOfObjectsInSisIS = new ISAndPassword(countOfObjectsToReceiveInISs.Value.IsNo);
                            sisMasterSerialNo = countOfObjectsToReceiveInISs.Value.SisSerialNumber;
                            currentISNr = countOfObjectsToReceiveInISs.Value.IsNo.Number;
                            IsSendRecStep sisStep = new IsSendRecStep(receiveCountOfObjectsInSisIS, receiveISs, blocks,
                                fileStorage, receiveStorage,threadData.IgnoreDiffPasswords, threadData.VersionCCT);
                            // Runs ReceiveSisMasterObjects. Its result is logged and later
                            // reported as this instance's progress.
                            byte receiveComplete = SisMasterSendRecSteps[1](sisStep);
                            Logger.InfoFormat("Progress: {0}.", receiveComplete);
                            // A Break decision fails only this instance, and the loop goes on with
                            // the next one.
                            if (GetFurtherExecution(receiveCountOfObjectsInSisIS.Number, true) == FurtherExecution.Break)
                            {
                                Logger.Info("break");
                                countOfISs++;
                                FireOnISFail(countOfObjectsToReceiveInISs.Value.IsNo);
                                FireOnSendRecError(countOfObjectsToReceiveInISs.Value.IsNo, sisStep.SendRecError);
                                FireOnISFinished(countOfObjectsToReceiveInISs.Value.IsNo, PROGRESS_100);
                                continue;
                            }
                            Logger.InfoFormat("Wait for sis master data object completion ({0}).", countOfObjectsToReceiveInISs.Value.SisSerialNumber);
                            // Blocks the worker for up to WaitTillSisMasterDirectoryIsComplete
                            // milliseconds. On timeout the instance is reported failed and nothing
                            // is added to fileStorage.
                            if (!masterObjectIsComplete.WaitOne(WaitTillSisMasterDirectoryIsComplete))
                            {
                                Logger.Error("Error in ISReceive.RunReceive -> No data for SIS Master '" +
                                             countOfObjectsToReceiveInISs.Value.SisSerialNumber + "' received!");
                                FireOnISFail(receiveCountOfObjectsInSisIS.Number);
                                continue;
                            }
                            Logger.Info("completed!");

                            // Same takeover as in phase one when no storage exists yet.
                            if (fileStorage == null)
                            {
                                fileStorage = sisStep.StorageFile;
                            }
                            // The collected object lines become a StorageSisMaster for this serial
                            // number and IS, and the list is cleared so the next instance starts
                            // empty.
                            if (sisMasterObjects != null && fileStorage != null && sisMasterObjects.Count > 0)
                            {
                                // SIS-Master hinzufügen
                                StorageSisMaster sisMaster = new StorageSisMaster(countOfObjectsToReceiveInISs.Value.SisSerialNumber,
                                    countOfObjectsToReceiveInISs.Value.IsNo);
                                AddSisObjectsToSisMaster(sisMaster, countOfObjectsToReceiveInISs);
                                Logger.InfoFormat("Add sis master {0}.", countOfObjectsToReceiveInISs.Value.SisSerialNumber);
                                fileStorage.SisMasters.Add(sisMaster);
                                sisMasterObjects.Clear();
                            }
                            // Connection lines are handled the same way and are also dumped to the
                            // protocol file before being stored.
                            if (sisConnectionObjects != null && fileStorage != null && sisConnectionObjects.Count > 0)
                            {
                                // SIS-Connection hinzufügen
                                StorageSisConnection sisCon = new StorageSisConnection(countOfObjectsToReceiveInISs.Value.SisSerialNumber,
                                   countOfObjectsToReceiveInISs.Value.IsNo);
                                AddSisObjectsToSisConnection(sisCon, countOfObjectsToReceiveInISs);
                                Logger.InfoFormat("Add SIS connection (SISCON) {0}.", countOfObjectsToReceiveInISs.Value.SisSerialNumber);
                                sisCon.DumpToProtocolFile();
                                fileStorage.SisConnections.Add(sisCon);
                                sisConnectionObjects.Clear();
                            }
                            // SIS-Receive für diese SIS-Master-Instanz ist abgeschlossen
                            masterObjectIsComplete.Reset();
                            Logger.InfoFormat("Set progress: {0}", receiveComplete);
                            FireOnISProgress(receiveCountOfObjectsInSisIS.Number, receiveComplete);
                            // Step 2 (ReceiveSisMasterData) runs only when the entry reports
                            // exactly 2 objects to receive. Its returned byte is ignored; the
                            // outcome is read through GetFurtherExecution.
                            if (countOfObjectsToReceiveInISs.Value.CountOfObjectsToReceive == 2)
                            {
                                //dann liegen Steuergeräte-Serialnummern vor, die zur Anzeigeaufbereitung gebraucht werden.
                                SisMasterSendRecSteps[2](sisStep);
                                Logger.InfoFormat("Progress: {0}.", receiveComplete);
                                if (GetFurtherExecution(receiveCountOfObjectsInSisIS.Number, true) == FurtherExecution.Break)
                                {
                                    Logger.Info("break");
                                    countOfISs++;
                                    FireOnISFail(countOfObjectsToReceiveInISs.Value.IsNo);
                                    FireOnSendRecError(countOfObjectsToReceiveInISs.Value.IsNo, sisStep.SendRecError);
                                    FireOnISFinished(countOfObjectsToReceiveInISs.Value.IsNo, PROGRESS_100);
                                    continue;
                                }
                            }

                            // Counts a completed instance once; the Break paths above do their own
                            // counting.
                            countOfISs++;
                            Logger.InfoFormat("Finish!", receiveComplete);
                            FireOnISProgress(receiveCountOfObjectsInSisIS.Number, PROGRESS_100);
                            FireOnISFinished(receiveCountOfObjectsInSisIS.Number, currentProgress);
                            FireOnISOk(receiveCountOfObjectsInSisIS.Number);
                        }
                        // Emptied so the next pass of the outer loop handles only the instances
                        // found by its own step 0.
                        dicSisMasterToReceiveData.Clear();
                        Logger.Info("Receive SIS master data finished.");
                    }
                }
                // Normal end of the run: the storage is delivered, the finish is reported as
                // success and the SIS events are unsubscribed.
                FireOnStorageReceived(fileStorage);
                FireOnFinished(true);
                UnregisterOnEvents();
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in method \"RunReceive\"!", ex);
            } 
        }

        /// <summary>
        /// Fügt die empfangenen SIS-Instanz Infos der StorageDatei eines SisMaster hinzu.
        /// </summary>
        /// <param name="sisMaster">Storage SIS-Master.</param>
        /// <param name="data">Received infos of SIS-Master instances.</param>
        private void AddSisObjectsToSisMaster(StorageSisMaster sisMaster, KeyValuePair<UInt32, ISisCountOfObjectsToReceive> data)
        {
            // Lines come from sisMasterObjects, not from data; data supplies only the IS number. A
            // null master or entry value is logged and nothing is added. A line shorter than
            // MINIMAL_LENGTH_OF_SIS_OBJECT stops processing of all remaining lines, while a line
            // with a type below 1 is skipped.
            try
            {
                if (sisMaster == null)
                {
                    Logger.Error("Method \"AddSisObjectsToSisMaster\": StorageSisMaster object is null!");
                    return;
                }
                if (data.Value == null)
                {
                    Logger.Error("Method \"AddSisObjectsToSisMaster\": Value of KeyValuePair<uint, ISisCountOfObjectsToReceive> is null!");
                    return;
                }
                foreach (string master in sisMasterObjects)
                {
                    string line = master;
                    //line: 2000010A10xxnnnn
                    if (line.Length < MINIMAL_LENGTH_OF_SIS_OBJECT)
                    {
                        Logger.Error("SIS object \"" + line + "\" is too short!");
                        return;
                    }
                    // The two hex characters at index 10, the xx of the sample line, give the
                    // type; for example "0A" gives 10. Invalid hex throws, is caught below, and
                    // also stops the remaining lines.
                    Int32 iSisType = Convert.ToInt32(line.Substring(10, 2), 16);
                    if (iSisType < 1)
                    {
                        Logger.Error("Corrupt SIS object received: " + line);
                        continue;
                    }
                    if (iSisType == 1)
                    {
                        // IS-Nummer muss noch ersetzt werden
                        line = line.Remove(10, 2);
                        // For type 1, those two characters are replaced with the IS number as two
                        // uppercase hex digits (IS 26 becomes "1A"), so the line length stays the
                        // same.
                        string isNr = data.Value.IsNo.Number.ToString("X2");
                        line = line.Insert(10, isNr);
                    }
                    sisMaster.AddLine(line);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in method \"AddSisObjectsToSisMaster\"!", ex);
            }
        }
        #endregion

        #region IO Events

        /// <summary>
        /// Guarded because MessageLayer.SisMsgs may not be set, in which case no SIS events are
        /// received.
        /// </summary>
        protected void RegisterOnEvents()
        {
            if (MessageLayer.SisMsgs != null)
            {
                MessageLayer.SisMsgs.OnSISMasterObjectReceived += new SisMasterObjectReceivedEventHandler(SisMsgs_OnSISMasterObjectReceived);
                MessageLayer.SisMsgs.OnSISMasterDirectoryReceived += new SisMasterDirectoryReceivedEventHandler(SisMsgs_OnSISMasterDirectoryReceived);
            }
        }

        protected void UnregisterOnEvents()
        {
            if (MessageLayer.SisMsgs != null)
            {
                // Removal works with new delegate instances because delegates compare equal when
                // their target and method match.
                MessageLayer.SisMsgs.OnSISMasterObjectReceived -= new SisMasterObjectReceivedEventHandler(SisMsgs_OnSISMasterObjectReceived);
                MessageLayer.SisMsgs.OnSISMasterDirectoryReceived -= new SisMasterDirectoryReceivedEventHandler(SisMsgs_OnSISMasterDirectoryReceived);
            }
        }

        /// <summary>
        /// Starts unsignalled and is set by the directory handler below.
        /// </summary>
        ManualResetEvent masterDirectoryIsComplete = new ManualResetEvent(false);
        void SisMsgs_OnSISMasterDirectoryReceived(object sender, SisMasterDirectoryReceivedEventArgs e)
        {
            masterDirectoryIsComplete.Set();
            Logger.Info("ISReceive.SisMsgs_OnSISMasterDirectoryReceived called.");
        }

        #endregion

        #region Schritte in RunReceive
        /// <summary>
        /// Fills step.StorageReceive with the EE880 desks found on this server and stores their
        /// count for this server in step.CountEE880, which later serves as progress units. Returns
        /// a fixed 20 on success.
        /// </summary>
        private byte EE880ControlDesks(IsSendRecStep step)
        {
            try
            {
                GetAllEE880(step.StorageIntercomServer, step.StorageReceive);
                step.CountEE880 = CountEE880Data(step.StorageReceive, step.IntercomServer.Number);
                return 20;
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in ISReceive.EE880ControlDesks.", ex);
                // A failure here marks the server as half successful rather than failed, so
                // RunReceive can keep going with it.
                step.SendRecError = ISSendRecError.HalfSuccessContinue;
            }
            return PROGRESS_0;
        }

        /// <summary>
        /// Shared failure marker that sets ConfigObjectError and progress 0.
        /// CreateAndExecuteCommands then returns that 0.
        /// </summary>
        private void SetSendRecError(IsSendRecStep step)
        {
            if (step == null)
            {
                return;
            }
            step.SendRecError = ISSendRecError.ConfigObjectError;
            step.Progress = PROGRESS_0;
        }

        /// <summary>
        /// Builds and runs SendRecCommands for this server, which call back into ExecuteCmdReceive
        /// and ExecuteCmdDelete. On success the received server and block are added to
        /// step.StorageFile and step.ReceivedBlocks is updated. Returns the progress reached,
        /// ending at 90 or 100, or 0 on failure.
        /// </summary>
        private  byte CreateAndExecuteCommands(IsSendRecStep step)
        {
            try
            {
                if (step == null)
                {
                    // With no step, repeating the last function is switched off.
                    HandleRepeatLastFunction = false;
                    Logger.Error("step is null in ISReceive.CreateAndExecuteCommands, returning 0 as progess.");
                    return PROGRESS_0;
                }
                if (step.StorageIntercomServer == null || step.IntercomServer == null)
                {
                    SetSendRecError(step);
                    Logger.Error("step.StorageIntercomServer or step.IntercomServer is null in ISReceive.CreateAndExecuteCommands, returning 0 as progess.");
                    return PROGRESS_0;
                }
                // Software version of the server, compared with the version under which its block
                // was last recorded.
                IVersionInfo ciVersion = new ISVersionInfo(step.CPUObject.SoftwareVersion, true);
                bool isReceivedBlock = false;
                // isReceivedBlock becomes true when this server's block is already recorded with a
                // version that compares greater than this server's version.
                foreach (KeyValuePair<IBlockNr, IVersionInfo> versionBlockObj in step.ReceivedBlocks)
                {
                    if (versionBlockObj.Key.CompareTo(step.StorageIntercomServer.BlockNr) == 0 && 
                        ciVersion.CompareTo(versionBlockObj.Value) < 0)
                    {
                        isReceivedBlock = true;
                        break;
                    }
                }
                // Neue Kommandos-Klasse erstellen
                var cmds = new SendRecCommands(this, step.StorageFile, step.StorageReceive, step.IntercomServer.Number, ciVersion,
                    isReceivedBlock, false);
                
                // Prozent auf 25, da die Passwortprüfung abgeschlossen ist.
                FireOnISProgress(step.IntercomServer.Number, PROGRESS_25);

                byte progressCalculation = PROGRESS_100;
                // For new server generations the commands end at 90 %, leaving the rest for EE880
                // loading so the progress does not jump.
                if (step.CPUObject != null && IsNewISGeneration((IntercomServerTypes) step.CPUObject.ISType))
                {
                    progressCalculation = PROGRESS_90; // Vermeidung von Fortschrittssprung beim EE880 Laden.
                }
                // Range and unit count for the command progress: it starts at 25, ends at
                // progressCalculation, and counts the commands plus the EE880 units.
                var cmdsExecuteProgress = new SendRecProgress(PROGRESS_25, progressCalculation, (uint)(cmds.Count + step.CountEE880));
                SendRecCmdExecuteResult executeResult = cmds.Execute(step.IntercomServer.Number, cmdsExecuteProgress);
               
                //Wir haben erfolgreich Daten empfangen!!!
                if (executeResult == SendRecCmdExecuteResult.OK)
                {
                    // A run without an initial storage gets a new CCTStorage here, which
                    // RunReceive then adopts.
                    if (step.StorageFile == null)
                    {
                        step.StorageFile = new CCTStorage();
                    }
                    // neuen empfangenen Daten  zu dem IS in der Storage-Datei hinzufügen
                    if (cmds.SendReceiveData.DestinationStorageBlock != null)
                    {
                        step.StorageFile.Blocks.Add(cmds.SendReceiveData.DestinationStorageBlock);
                    }

                    step.StorageFile.IntercomServers.Add(cmds.SendReceiveData.DestinationStorageIS);
                    bool isReceive = true;
                    if (step.ReceivedBlocks == null)
                    {
                        SetSendRecError(step);
                        Logger.Error("step.ReceivedBlocks is null in ISReceive.CreateAndExecuteCommands, returning 0 as progess.");
                        return PROGRESS_0;
                    }
                    // Each block number keeps only one version. An existing entry older than this
                    // server's version is replaced, while an equal or newer one is kept. New keys
                    // are stored as clones, separate from the server's BlockNr object.
                    if (step.ReceivedBlocks.TryGetValue(step.StorageIntercomServer.BlockNr, out IVersionInfo iCCVersion))
                    {
                        if (ciVersion.CompareTo(iCCVersion) > 0)
                        {
                            step.ReceivedBlocks.Remove(step.StorageIntercomServer.BlockNr);
                        }
                        else
                        {
                            isReceive = false;
                        }
                    }
                    if (isReceive)
                    {
                        step.ReceivedBlocks.Add((IBlockNr) step.StorageIntercomServer.BlockNr.Clone(), ciVersion);
                    }
                    // step.Progress carries the value reached into ReceiveEE880Data as its
                    // starting point.
                    step.Progress = cmdsExecuteProgress.Current;
                }
                else
                {
                    // Only a hard Error disables repeating the last function; every non-OK result
                    // marks the step failed.
                    if (executeResult == SendRecCmdExecuteResult.Error)
                    {
                        HandleRepeatLastFunction = false;
                    }
                    SetSendRecError(step);
                }
                // On failure SetSendRecError has set Progress to 0, so 0 is returned.
                return step.Progress;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in ISReceive.CreateAndExecuteCommands.", ex);
                // Exceptions set the error without resetting Progress, and the method then returns
                // 0.
                step.SendRecError = ISSendRecError.ConfigObjectError;
            }
            return 0;
        }

        /// <summary>
        /// Reads key config and config lines from every EE880 desk of this server and hands them to
        /// StorageFile. Desks that are offline, cancelled or do not answer end up in
        /// step.FailedControlDesks. Any failure gives HalfSuccessContinue and 0, which RunReceive
        /// turns into a report of the failed desks without skipping the server.
        /// </summary>
        private byte ReceiveEE880Data(IsSendRecStep step)
        {
            try
            {
                IList<StorageEE880ControlDesk> failedControlDesks = step.FailedControlDesks;
                FurtherExecution further = FurtherExecution.Continue;
                // Data are read only when desks were counted, the command phase reached some
                // progress and a storage exists; otherwise every desk of this server is marked
                // failed.
                if (step.CountEE880 > 0 && step.Progress > 0 && step.StorageFile != null)
                {
                    // The remaining percentage is split per data line. For example, Progress 90
                    // and 20 lines give 0.5 per line, so after 7 lines the value is (byte)(3.5 +
                    // 90) = 93.
                    double percent = (PROGRESS_100 - step.Progress) / (double)step.CountEE880;
                    int count = 0;
                    byte progress = PROGRESS_0;
                    // StorageReceive holds desks from every server of this run, which is why each
                    // desk is filtered by ISNr.
                    foreach (StorageEE880ControlDesk eeCD in step.StorageReceive.EE880ControlDesks)
                    {
                        if (eeCD.ISNr.CompareTo(step.IntercomServer.Number) == 0)
                        {
                            // Once a read was cancelled or stopped for one desk, all later desks
                            // of this server are marked failed without sending any request.
                            if (further != FurtherExecution.Continue)
                            {
                                if (!failedControlDesks.Contains(eeCD))
                                {
                                    Logger.WarnFormat("Reading data from controldesk {0} on intercom server {1} canceled by user",
                                        eeCD.CallNr.ToString(), eeCD.ISNr.ToString());
                                    failedControlDesks.Add(eeCD);
                                }
                                continue;
                            }
                            if (!eeCD.IsOnline)
                            {
                                if (!failedControlDesks.Contains(eeCD))
                                {
                                    Logger.WarnFormat("Failed to read data from offline controldesk {0} on intercom server {1}",
                                        eeCD.CallNr.ToString(), eeCD.ISNr.ToString());
                                    failedControlDesks.Add(eeCD);
                                }
                                continue;
                            }
                            string data = string.Empty;
                            bool isFailed = false;
                            // Line count before this desk, used to step past all its lines if it
                            // fails.
                            int localCountTemp = count;
                            byte currentProgress;
                            foreach (var item in eeCD.KeyConfigData)
                            {
                                // Each line is fetched separately and GetFurtherExecution is
                                // consulted after every fetch, so a user decision takes effect
                                // between lines.
                                data = MessageLayer.EE880Messages.GetKeyConfigData(eeCD.CallNr, (UInt16)item.Key);
                                further = GetFurtherExecution(step.IntercomServer.Number, true);
                                if (data == null || further != FurtherExecution.Continue)
                                {
                                    if (!failedControlDesks.Contains(eeCD))
                                    {
                                        Logger.WarnFormat("Failed to read key config data from controldesk {0} on intercom server {1} with FurtherExecution {2}",
                                            eeCD.CallNr.ToString(), eeCD.ISNr.ToString(), further);
                                        if (data == null)
                                        {
                                            Logger.Warn("Failed to read key config data from controldesk: data are null!");
                                        }
                                        failedControlDesks.Add(eeCD);
                                    }
                                    isFailed = true;
                                    break;
                                }
                                item.Value.Line = data;
                                count++;
                                // Progress events fire only when the byte value changes, avoiding
                                // repeated events for small increments.
                                currentProgress = (byte)(percent * count + step.Progress);
                                if (progress != currentProgress)
                                {
                                    FireOnISProgress(step.IntercomServer.Number, currentProgress);
                                    progress = currentProgress;
                                }
                            }
                            // Config data are read only if all key config lines succeeded.
                            if (!isFailed)
                            {
                                foreach (var item in eeCD.ConfigData)
                                {
                                    data = MessageLayer.EE880Messages.GetConfigData(eeCD.CallNr, (UInt16)item.Key);
                                    further = GetFurtherExecution(step.IntercomServer.Number, true);
                                    if (data == null || further != FurtherExecution.Continue)
                                    {
                                        if (!failedControlDesks.Contains(eeCD))
                                        {
                                            Logger.WarnFormat("Failed to read config data from controldesk {0} on intercom server {1} with FurtherExecution {2}",
                                                eeCD.CallNr.ToString(), eeCD.ISNr.ToString(), further);
                                            if (data == null)
                                            {
                                                Logger.Warn("Failed to read config data from controldesk: data are null!");
                                            }
                                            failedControlDesks.Add(eeCD);
                                        }
                                        isFailed = true;
                                        break;
                                    }
                                    item.Value.Line = data;
                                    count++;
                                    currentProgress = (byte)(percent * count + step.Progress);
                                    if (progress != currentProgress)
                                    {
                                        FireOnISProgress(step.IntercomServer.Number, currentProgress);
                                        progress = currentProgress;
                                    }
                                }
                            }
                            if (isFailed)
                            {
                                // A failed desk is counted as if all its lines had been read,
                                // keeping the progress of later desks consistent. For example,
                                // count 4 before a desk with 3 key config and 5 config lines gives
                                // 12.
                                count = localCountTemp + eeCD.KeyConfigData.Count + eeCD.ConfigData.Count;
                                progress = (byte)(percent * count + step.Progress);
                                FireOnISProgress(step.IntercomServer.Number, progress);
                            }
                            else if (failedControlDesks.Contains(eeCD))
                            {
                                // A desk that succeeds now but is still listed from an earlier
                                // attempt, such as the first run before a retry, is taken off the
                                // list again.
                                failedControlDesks.Remove(eeCD);
                            }
                        }
                    }
                }
                else
                {
                    if (step.StorageReceive.EE880ControlDesks.Count > 0)
                    {
                        foreach (StorageEE880ControlDesk ccEECD in step.StorageReceive.EE880ControlDesks)
                        {
                            if (!failedControlDesks.Contains(ccEECD) && ccEECD.ISNr.CompareTo(step.IntercomServer.Number) == 0)
                            {
                                failedControlDesks.Add(ccEECD);
                            }
                        }
                    }
                }
                // Hands all desks of StorageReceive, failed ones included, to StorageFile under
                // this server's number.
                step.StorageFile.EE880ControlDesks.Replace(step.IntercomServer.Number, step.StorageReceive.EE880ControlDesks);
                if (step.FailedControlDesks.Count > 0)
                {
                    step.SendRecError = ISSendRecError.HalfSuccessContinue;
                    return PROGRESS_0;
                }
                return PROGRESS_100;
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in ISReceive.ReceiveEE880Data.", ex);
                step.SendRecError = ISSendRecError.HalfSuccessContinue;
            }
            return PROGRESS_0;
        }

        /// <summary>
        /// Scans the server's data for the three receive-address tags, asks each address whether it
        /// belongs to an EE880 desk, and adds a StorageEE880ControlDesk to storageReceive for each
        /// one found.
        /// </summary>
        private void GetAllEE880(StorageIntercomServer storage, CCTStorage storageReceive)
        {
            foreach (var item in storage.Data)
            {
                byte tag = DataContainer.GetTagFromKey(item.Key);
                // Matching tags fall through to break and continue below; all other tags continue
                // with the next item.
                switch ((Drivers)tag)
                {
                    // Diese drei sind Quell-Adressen für Messages von den Controldesks
                    case Drivers.Bus1RecMSG:
                    case Drivers.Bus2RecMSG:
                    case Drivers.Bus1ACKRec:
                        break;
                    default:
                        continue;
                }

                IAddress address = DataContainer.GetAddressFromKey(item.Key);

                if (IsEE880(storage.Number, (Drivers)tag, address))
                {
                    StorageEE880ControlDesk EE880ControlDesk = GetEE880(storage.Number, address);
                    if (EE880ControlDesk != null)
                    {
                        storageReceive.EE880ControlDesks.Add(EE880ControlDesk);
                    }
                }
            }
        }

        private bool IsEE880(IISNr isNr, Drivers driver, IAddress address)
        {
            IDataReceived data = MessageLayer.EE880Messages.IsEE880(isNr, (byte)driver, address);
            // A desk is recognised only when the first reply message has the EE880ControlDesk code
            // at byte 6. A reply with another code returns false without setting Error.
            if (data != null && data.MessageCount() > 0)
            {
                byte[] resultMsg = (byte[])data.Messages[0];
                if (resultMsg[6] == (byte)EE880MsgNonACK.EE880ControlDesk)
                {
                    return true;
                }
            }
            else
            {
                // An empty reply copies the EE880 message group's error, which the next
                // GetFurtherExecution in RunReceive then sees.
                Error = MessageLayer.EE880Messages.Error;
            }
            return false;
        }

        /// <summary>
        /// Resolves the call number of the desk at this address. Without one, the error is copied
        /// and null is returned, so GetAllEE880 adds nothing.
        /// </summary>
        private StorageEE880ControlDesk GetEE880(IISNr isNr, IAddress address)
        {
            ICallNr callNr = MessageLayer.EE880Messages.GetInfo(isNr, address);

            IDataReceived flashDir = MessageLayer.EE880Messages.GetFlashDir(callNr);
            if (callNr != null)
            {
                bool isSpecFileExist = true;
                // A desk without a flash directory reply is still stored, but it is marked as
                // having no spec file and its data lines are not set from a flash directory
                // message.
                if (flashDir == null || flashDir.MessageCount() <= 0)
                {
                    isSpecFileExist = false;
                }
                StorageEE880ControlDesk storage = new StorageEE880ControlDesk(isNr, callNr, isSpecFileExist);
                if (isSpecFileExist)
                {
                    storage.ResetDataLines((byte[])flashDir.Messages[0]);
                }
                return storage;
            }
            else
            {
                Error = MessageLayer.EE880Messages.Error;
            }
            return null;
        }



        /// <summary>
        /// Ermittelt das weitere Vorgehen für den IS. Bei einem Fehler wird eine Warnung gemeldet,
        /// bei Fortsetzen oder Wiederholen wird die Fortsetzung gemeldet.
        /// </summary>
        /// <returns>
        /// Das weitere Vorgehen.
        /// </returns>
        public FurtherExecution GetFurtherExecution(IISNr isNr, bool cancelBreaksAll, bool clearError)
        {
            // Raises a warning for the server while Error is set and a continue event on Continue
            // or Retry. It then returns the base decision unchanged.
            if (Error != CommunicationError.OK)
            {
                FireOnISWarning(isNr);
            }
            FurtherExecution further = base.GetFurtherExecution(isNr, cancelBreaksAll, clearError);
            if (further == FurtherExecution.Continue || further == FurtherExecution.Retry)
            {
                FireOnISContinue(isNr);
            }
            return further;
        }
        #endregion


        /// <summary>
        /// Data events are not taken by this class; false is returned for every call.
        /// </summary>
        public bool DataReceiveEvent(IDataReceived dataReceived)
        {
            return false;
        }

        ///<summary>
        /// Liefert das Empfangsverhalten der EventMessages {DataReceiveEvent} der 
        /// Schnittstelle {IMessageLayerEvent}.
        ///</summary>
        public IThreadSafeReceiveConditions ReceiveConditions
        {
            get { return null; }
        }
        #region Nicht generierter Code

        /// <summary>
        /// Explicit setter through which the message layer is injected. ISMessages, EE880Messages,
        /// SisMsgs and Settings used here are all reached through it.
        /// </summary>
        IMessageLayerEx IMessageGroupInternals.MessageLayer
        {
            set { MessageLayer = value; }
        }

        public IMessage GetInterfaceDefinitionMessage(string methodName)
        {
            return null;
        }

        #endregion

        /// <summary>
        /// Explicit ISendRecExec members forward to the base class so SendRecCommands can report
        /// progress and clear decisions.
        /// </summary>
        void ISendRecExec.FireOnISProgress(IISNr isNr, byte value)
        {
            FireOnISProgress(isNr, value);
        }


        void ISendRecExec.ClearFurtherExecution()
        {
            base.ClearFurtherExecution();
        }


        public void Dispose()
        {
        }

        public bool ExecuteCmdSend(IISNr isNr, SendRecCommand cmd, SendRecData sendRecData, out IBlockNr blockNr)
        {
            // Every call throws.
            throw new Exception("The method 'ISReceive::ExecuteCmdSend' is not implemented.");
        }

        /// <summary>
        /// Reads one NV record from the server for cmd.Key and stores it as a data line in the
        /// destination server or block storage of sendRecData, creating that storage on first use.
        /// Returns false when the command source is neither IS nor Block, when no data arrive, or
        /// on an exception. blockNr is the source server's block number, or null if an exception
        /// occurs before it is read.
        /// </summary>
        public bool ExecuteCmdReceive(IISNr isNr, SendRecCommand cmd, SendRecData sendRecData, out IBlockNr blockNr)
        {
            blockNr = null;
            try
            {
                bool result = false;
                blockNr = sendRecData.SourceStorageIS.BlockNr;
                DataContainer storage = null;
                if (cmd.CmdSource == CommandSource.IS)
                {
                    if (sendRecData.DestinationStorageIS == null)
                    {
                        sendRecData.DestinationStorageIS = new StorageIntercomServer(isNr, blockNr);
                    }
                    storage = sendRecData.DestinationStorageIS;
                }
                else if (cmd.CmdSource == CommandSource.Block)
                {
                    if (sendRecData.DestinationStorageBlock == null)
                    {
                        sendRecData.DestinationStorageBlock = new StorageBlock(blockNr);
                    }
                    storage = sendRecData.DestinationStorageBlock;
                }
                if (storage != null)
                {
                    // The key encodes the address, the tag and whether the extended read is used.
                    IAddress address = DataContainer.GetAddressFromKey(cmd.Key);
                    byte tag = DataContainer.GetTagFromKey(cmd.Key);
                    bool isExDate = DataContainer.GetIsExDataFromKey(cmd.Key);
                    IDataReceived data = null;
                    if (!isExDate)
                    {
                        data = MessageLayer.ISMessages.NVRecordRead(isNr, tag, address);
                    }
                    else
                    {
                        data = MessageLayer.ISMessages.NVRecordReadEx(isNr, tag, address);
                    }
                    // Only a reply whose first message has content counts as received.
                    if (data != null && data.Messages.Count > 0 && data.Messages[0].Length > 0)
                    {
                        byte crOverhead = 0;    // Overhead for Cross Reference
                        byte hdrOffset = 0;     // Offset to real data / reassembled line
                        // For header types 42 to 45, every message carries two extra bytes before
                        // its data and the IS byte of the first message sits four bytes further
                        // in. Otherwise both offsets stay 0.
                        if (data.Messages[0].Header != null && data.Messages[0].Header.Length > 3)
                        {
                            switch (data.Messages[0].Header[3])
                            {
                                case 42:    // Cross Reference messages
                                case 43:
                                case 44:
                                case 45:
                                    crOverhead = 4;
                                    hdrOffset = 2;
                                    break;
                            }
                        }
                        // The IS byte checked here is at index 2, or 6 for cross reference
                        // messages; server 7, for example, writes 0x07 there.
                        if (cmd.CmdSource == CommandSource.IS && ((byte[])data.Messages[0])[2 + crOverhead] == 0x00)
                        {
                            // set correct IS-No. if first line contains zero - HA-21011
                            ((byte[])data.Messages[0])[2 + crOverhead] = isNr.Number;
                        }
                        // building real data line from received messages


                        StringBuilder receivedDataLine = new StringBuilder();
                        foreach (ICMessage receivedMessage in data.Messages)
                        {
                            byte[] msg = (byte[])receivedMessage;
                            // Drops hdrOffset leading bytes from every message before converting
                            // it, and joins the pieces into one line.
                            byte[] realDataMsg = new byte[msg.Length - hdrOffset];
                            Array.Copy(msg, hdrOffset, realDataMsg, 0, realDataMsg.Length);
                            receivedDataLine.Append(data.MessageToString(realDataMsg));
                        }
                        if (hdrOffset == 0)
                        {
                            // without real data header data storage description was added. This has to be added agrain.
                            receivedDataLine.Insert(0, String.Concat(Lanbevel.Utils.Functions.Conversions.ByteToHexString(tag), Lanbevel.Utils.Functions.Conversions.ByteToHexString(address.Number)));
                        }
                        StorageData storageData = null;
                        // An existing entry gets the new data with LenSum and Crc cleared to empty
                        // strings; a new key gets a new StorageData carrying the extended flag.
                        if (storage.Data.TryGetValue(cmd.Key, out storageData))
                        {
                            storageData.LenSum = "";
                            storageData.Crc = "";
                            storageData.Data = receivedDataLine.ToString();
                        }
                        else
                        {
                            storageData = new StorageData(receivedDataLine.ToString(), isExDate);
                            storage.Data.Add(cmd.Key, storageData);
                        }
                        result = true;
                        // After a reply that needed retries, the worker pauses for twice the
                        // command timeout per retry. For example, 2 retries with a timeout of 500
                        // give Thread.Sleep(2000).
                        if (data.Retries > 0)
                        {
                            Thread.Sleep(data.Retries * MessageLayer.Settings.CommandTimeout * 2);
                        }
                    }
                    else
                    {
                        // A missing reply is logged and the ISMessages error copied, which the
                        // caller sees through Error.
                        Logger.FatalFormat("Failed to receive data for ISNr = {0}, tag = {1}, address = {2}",
                            isNr.Number, tag, address.Number);
                        Error = MessageLayer.ISMessages.Error;
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in ISReceive.ExecuteCmdReceive.", ex);
            }
            return false;
        }

        /// <summary>
        /// Only commands with destination Storage do anything: the key is removed from the
        /// destination server or block data and true is returned. Other destinations return false.
        /// A missing destination storage throws, is logged and also gives false.
        /// </summary>
        public bool ExecuteCmdDelete(IISNr isNr, SendRecCommand cmd, SendRecData sendRecData, out IBlockNr blockNr)
        {
            blockNr = null;
            try
            {
                bool result = false;

                IAddress address = DataContainer.GetAddressFromKey(cmd.Key);
                byte tag = DataContainer.GetTagFromKey(cmd.Key);
                if (cmd.CmdDestination == CommandDestination.Storage)
                {
                    if (cmd.CmdSource == CommandSource.IS)
                    {
                        sendRecData.DestinationStorageIS.Data.Remove(cmd.Key);
                    }
                    else if (cmd.CmdSource == CommandSource.Block)
                    {
                        sendRecData.DestinationStorageBlock.Data.Remove(cmd.Key);
                    }
                    result = true;
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in ISReceive.ExecuteCmdDelete.", ex);
            }
            return false;
        }

        /// <summary>
        /// Lets commands set the shared error that GetFurtherExecution evaluates.
        /// </summary>
        public void SetError(CommunicationError error)
        {
            Error = error;
        }
        /// <summary>
        /// <remarks>
        /// Bei einem Fehler wird der Fortschritt mit dem Wert {PROGRESS_0 = 0} zurückgeliefert.
        /// Bitte weitere Infos in der allgemeinen Receive-Implementierung nachlesen. 
        /// </remarks>
        /// </summary>
        /// <param name="step"></param>
        /// <returns>Ergebnis des Empfangsvorgangs.</returns>
        protected byte ReceiveSisMasterData(IsSendRecStep step)
        {
            // Step 2 of the SIS master phase: requests through DataLogic the data of the first SIS
            // connection in StorageFile whose IS number matches this server. The last working SSH
            // connection is kept per SIS master serial number in dicLastWorkingSshConnection and
            // given to the next request for the same master. Returns 99 on OK or TryOtherMethod,
            // and also when no connection matches.
            Logger.Info("ISReceive.ReceiveSisMasterData called.");
            try
            {
                if (step != null && step.StorageFile?.SisConnections?.Count > 0)
                {
                    foreach (var sisCon in step.StorageFile.SisConnections)
                    {
                        // Only the first matching connection is handled, because both switch
                        // branches return.
                        if (sisCon.IsNr.Number == step.IntercomServer.Number.Number)
                        {
                            if (dataLogic == null)
                            {
                                dataLogic = new DataLogic(MessageLayer.SisMsgs, new System.Version(1, 0));
                            }
                            if (dicLastWorkingSshConnection.ContainsKey(sisCon.SisMasterSerialNr))
                            {
                                sisCon.LastWorkingSshConnection = dicLastWorkingSshConnection[sisCon.SisMasterSerialNr];
                            }
                            DataTransportResult result = dataLogic.Request(sisCon, cctFilePath);
                            // Stored after every request, whatever its result, so the next request
                            // for this master starts with the connection last reported.
                            if (!dicLastWorkingSshConnection.ContainsKey(sisCon.SisMasterSerialNr))
                            {
                                dicLastWorkingSshConnection.Add(sisCon.SisMasterSerialNr, dataLogic.GetLastWorkingSshConnection());
                            }
                            else
                            {
                                dicLastWorkingSshConnection[sisCon.SisMasterSerialNr] = dataLogic.GetLastWorkingSshConnection();
                            }
                            switch (result)
                            {
                                case DataTransportResult.OK:
                                case DataTransportResult.TryOtherMethod:
                                    return 99;
                                default:
                                    // Any other result reports SisMasterSocketCommFailed for this
                                    // server and returns 0.
                                    step.SendRecError = ISSendRecError.SisMasterSocketCommFailed;
                                    FireOnSendRecError(step.IntercomServer.Number, step.SendRecError);
                                    return PROGRESS_0;
                            }
                        }
                    }
                }
                return 99;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in ISSendRecMsgs.ReceiveSisMasterData (step).", ex);
                step.SendRecError = ISSendRecError.SisMasterSocketCommFailed;
            }
            return PROGRESS_0;
        }
    }
}
