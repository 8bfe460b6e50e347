namespace Lanbevel.Communication.MessageLayer
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading;
    using log4net;
    using Lanbevel.Common.Defines;
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Communication.Common;
    using Lanbevel.Communication.Common.Cct;
    using Lanbevel.Communication.Common.DataTypes;

    /// <summary>Messagegroup for all send und receive messages for InterfaceSystems.</summary>
    public abstract class ISSendRecMsgs : AddInBaseISEvents, IISSendRecMsgs
    {
        // Log4Net Logger instance
        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        /// <summary>Event occurs if intercom server fails to check password.</summary>
        public event ISPwdFailureEventHandler OnISFailPassword;

        /// <summary>Event occurs if intercom password is required.</summary>
        public event RequestPasswdEventHandler OnRequestPassword;

        /// <summary>Event occurs if intercom password is correct.</summary>
        public event ISPasswordEventHandler OnISPassword;

        /// <summary>Event occurs if error occur while sending or receiving IS data.</summary>
        public event SendRecErrorEventHandler OnSendRecError;

        /// <summary>Event occurs if some control desks could not be received.</summary>
        public event FailedControlDesksEventHandler OnFailedControlDesks;

        /// <summary>
        /// A SIS version string needs at least this many characters before its first character is
        /// read as the major version.
        /// </summary>
        private const byte MinimumLengthOfSisVersion = 3;
        /// <summary>
        /// SIS major versions from this value on accept the CPU card version that otherwise yields
        /// CctOlderThenDevice.
        /// </summary>
        private const byte FirstMajorVersionOfSisWithMaximumCpuCardVersion = 8;

        /// <summary>Minimal length of a SIS object.</summary>
        protected const int MINIMAL_LENGTH_OF_SIS_OBJECT = 24;

        /// <summary>Time in milliseconds to wait until a SIS master object is complete.</summary>
        protected const int WaitTillSisMasterObjectIsComplete = 30000;

        /// <summary>Maximal length of SIS master data.</summary>
        protected const int MAX_LENGTH_SIS_MASTER_DATA = 230;

        private PasswordCheck pwdCheck;

        private IList<SendRecStepCallback> steps;

        /// <summary>Serial number of the SIS master currently received.</summary>
        protected uint sisMasterSerialNo;

        /// <summary>Number of the current IS.</summary>
        protected byte currentISNr;

        /// <summary>Count of SIS master objects already received.</summary>
        protected int countOfAlreadyReceivedSisMasterObjects;

        /// <summary>SIS master object currently received.</summary>
        protected string sisMasterObject;

        /// <summary>Count of SIS master objects to receive by SIS serial number.</summary>
        protected IDictionary<uint, ISisCountOfObjectsToReceive> dicSisMasterToReceiveData = new Dictionary<uint, ISisCountOfObjectsToReceive>();

        /// <summary>Received SIS master objects.</summary>
        protected List<string> sisMasterObjects = new List<string>();

        /// <summary>Received SIS connection objects.</summary>
        protected List<string> sisConnectionObjects = new List<string>();

        /// <summary>Signaled when all SIS master objects are received.</summary>
        protected ManualResetEvent masterObjectIsComplete = new ManualResetEvent(false);

        /// <summary>Last working SSH connection by server serial number.</summary>
        protected IDictionary<uint, ConnectionDetailsServer> dicLastWorkingSshConnection = new Dictionary<uint, ConnectionDetailsServer>();

        /// <summary>Serial numbers of servers that need a new communication.</summary>
        protected List<uint> ServersNewCommunicationNeeded = new List<uint>();

        /// <summary>Initializes a new instance of the class <see cref="ISSendRecMsgs"/>.</summary>
        protected ISSendRecMsgs()
        {
            // The password check's events are forwarded to this class's own events, so subscribers
            // here see all password results.
            this.pwdCheck = new PasswordCheck();
            this.pwdCheck.OnISFailPassword += this.pwdCheck_OnISFailPassword;
            this.pwdCheck.OnRequestPassword += this.pwdCheck_OnRequestPassword;
            this.pwdCheck.OnISPassword += this.pwdCheck_OnISPassword; 
            this.steps = new List<SendRecStepCallback>();
            this.sisMasterSendRecSteps = new List<SendRecStepCallback>();
        }

        /// <summary>Fires OnRequestPassword event.</summary>
        /// <param name="isNr">SerialNumber for event.</param>
        /// <param name="isRetry">TRUE = Port open failed, ask for retry with explicit port.</param>
		/// <returns>The given password, or null if no handler is attached.</returns>
        protected IPasswd FireRequestPasswordEvent(IISNr isNr, bool isRetry)
        {
            // Without a subscriber no password can be supplied, and callers get null.
            if (this.OnRequestPassword != null)
            {
                return this.OnRequestPassword.Invoke(isNr, isRetry);
            }

            return null;
        }

        /// <summary>Fires OnISFailPassword event.</summary>
        /// <param name="isNr">IS-Nr of location where error has occurred.</param>
        /// <param name="error">Error code for password check error.</param>
        protected void FireISFailPasswordEvent(IISNr isNr, PasswordError error)
        {
            if (this.OnISFailPassword != null)
            {
                this.OnISFailPassword(isNr, error);
            }
        }
            
        /// <summary>Fires OnISPassword event.</summary>
        /// <param name="intercomServer">Intercom server with password.</param>
        protected void FireOnISPassword(IISPasswd intercomServer)
        {
            if (this.OnISPassword != null)
            {
                this.OnISPassword(intercomServer);
            }
        }

        /// <summary>Fires OnFailedControlDesks event.</summary>
        /// <param name="isNr">IS number of location where EE880 control desks could not be received.</param>
        /// <param name="failedControlDesks">List of EE880 control desks that could not be received.</param>
        protected void FireOnFailedControlDesks(IISNr isNr, IList<StorageEE880ControlDesk> failedControlDesks)
        {
            if (this.OnFailedControlDesks != null)
            {
                // Call numbers are cloned so that handlers cannot change the stored control desks.
                IList<ICallNr> failedControlDesksCallNr = new List<ICallNr>();

                foreach(StorageEE880ControlDesk controlDesk in failedControlDesks)
                { 
                    failedControlDesksCallNr.Add((ICallNr)controlDesk.CallNr.Clone());
                }

                this.OnFailedControlDesks(isNr, failedControlDesksCallNr);
            }
        }

        /// <summary>Fires OnSendRecError event.</summary>
        /// <param name="sendRecError">Send or receive error occurred.</param>
        protected void FireOnSendRecError(ISSendRecError sendRecError)
        {
            this.FireOnSendRecError(null, sendRecError);
        }

        /// <summary>Fires OnSendRecError event.</summary>
        /// <param name="isNr">IS-Nr of location where error has occurred.</param>
        /// <param name="sendRecError">Send or receive error occurred.</param>
        protected void FireOnSendRecError(IISNr isNr, ISSendRecError sendRecError)
        {
            // Errors are not reported once the operation has been canceled.
            if (this.OnSendRecError != null && !this.Canceled)
            {
                this.OnSendRecError(isNr, sendRecError);
            }
        }

        /// <summary>Getter of the passwordCheck.</summary>
        protected PasswordCheck PasswordCheck
        {
            get { return this.pwdCheck; }
        }

        #region MessageLayer EventHandler

        /// <summary>Handler for passwordCheck.OnRequestPassword</summary>
        /// <param name="isNr">IS-Nr for event.</param>
        /// <param name="isRetry">TRUE = Port open failed, ask for retry with explicit port.</param>
        /// <returns>Password.</returns>
        private IPasswd pwdCheck_OnRequestPassword(IISNr isNr, bool isRetry)
        {
            return this.FireRequestPasswordEvent(isNr, isRetry);
        }

        /// <summary>Handler for passwordCheck.OnISFailPassword</summary>
        private void pwdCheck_OnISFailPassword(IISNr isNr, PasswordError error)
        {
            this.FireISFailPasswordEvent(isNr, error);
        }

        /// <summary>Handler for passwordCheck.OnISPassword</summary>
        private void pwdCheck_OnISPassword(IISPasswd intercomServer)
        {
            this.FireOnISPassword(intercomServer);
        }

        #endregion        

        /// <summary>Getter of the send/receive steps for IS.</summary>
        protected IList<SendRecStepCallback> Steps
        {
            get { return this.steps; }
        }

        private IList<SendRecStepCallback> sisMasterSendRecSteps;

        /// <summary>Getter of the send/receive steps for receiving SIS master data.</summary>
        protected IList<SendRecStepCallback> SisMasterSendRecSteps
        {
            get { return this.sisMasterSendRecSteps; }
        }

            #region SendRec steps

        /// <summary>Get the clear-mask for Config-State.</summary>
        /// <param name="step">IS-SendReceive-Step to perform.</param>
        /// <remarks>SISNo_max = 0.</remarks>
        /// <returns>Progress value for next step .</returns>
        protected byte GetConfigStateClearMask(IsSendRecStep step)
        {
            try
            {
                // Generations below 2.5.1 have no config state directory, so the message layer is
                // started directly.
                IVersionInfo firstGenerationWithDirectory = new ISVersionInfo(2, 5, 1);
                if (!ISVersion.IsGenerationMajorMinorSameOrHigher(step.CPUObject.SoftwareVersion, firstGenerationWithDirectory))
                {
                    this.FurtherExecution = FurtherExecution.StartMessageLayer;
                    // old generation => read line 11.
                    return 0;
                }

                // The clear mask decides the next phase: Accepted leads to receiving the
                // construction plan, CanRestart to starting the message layer, and any other value
                // than the listed ones to a restart.
                ManagedRestartConfigState clearmask = this.GetConfigStateClearMask(step.IntercomServer.Number);

                // An invalid request or an open message layer is treated as an error, but the
                // message layer is still started.
                if (clearmask == ManagedRestartConfigState.InvalidRequest
                    || clearmask == ManagedRestartConfigState.OpenMessageLayer)
                {
                    this.FurtherExecution = FurtherExecution.StartMessageLayer;
                    step.SendRecError = ISSendRecError.ConfigStateClearMaskInvalid;
                    return 0;
                } 
                else if (clearmask == ManagedRestartConfigState.Accepted)
                {
                    this.FurtherExecution = FurtherExecution.ReceiveConstructionPlan;
                }
                else if (clearmask == ManagedRestartConfigState.CanRestart)
                {
                    this.FurtherExecution = FurtherExecution.StartMessageLayer;
                }
                else
                {
                    this.FurtherExecution = FurtherExecution.RestartNeeded;
                }

                return 0;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in ISSendRecMsgs.GetConfigStateClearMask!", exception);
                step.SendRecError = ISSendRecError.ConfigStateClearMaskRequiredFailed;
            }

            return 0;
        }

        /// <summary>Clears config request in a ventilated system.</summary>
        /// <param name="step">IS-SendReceive-Step to perform.</param>
        /// <remarks>SISNo_max = 0.</remarks>
        /// <returns>Progress value for next step.</returns>
        protected byte ClearConfigStateMask(IsSendRecStep step)
        {
            try
            {
                // Older generations are skipped without error and return 0 instead of 3.
                IVersionInfo firstGenerationWithDirectory = new ISVersionInfo(2, 5, 1);
                if (!ISVersion.IsGenerationMajorMinorSameOrHigher(step.CPUObject.SoftwareVersion, firstGenerationWithDirectory))
                {
                    // old generation => don't clear config-state-mask
                    return 0;
                }

                if (!this.ClearConfigStateMask(step.IntercomServer.Number))
                {
                    step.SendRecError = ISSendRecError.ConfigStateClearMaskRequiredFailed;
                    return 0;
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in ISSendRecMsgs.ClearConfigStateMask!", exception);
                step.SendRecError = ISSendRecError.ConfigStateClearMaskRequiredFailed;
            }

            // On exceptions the error is set but 3 is still returned, so the caller must check
            // SendRecError.
            return 3;
        }

        /// <summary>
        /// Reads the SIS master objects.
        /// </summary>
        /// <param name="step">The step.</param>
        /// <remarks>SISNo_max = 0.</remarks>
        /// <returns>Progress value for next step .</returns>
        protected byte ReceiveSisMasterObjects(IsSendRecStep step)
        {
            Logger.Info("ISReceive.ReceiveSisMasterObjects called.");

            try
            {
                #region SIS master objects

                // start message for receiving sis master objects
                if (!this.MessageLayer.SisMsgs.StartReceiveSisMasterObjects(step.IntercomServer.Number))
                {
                    // error to show at the end
                    this.Error = this.MessageLayer.ISMessages.Error;

                    // max 10 Progress because reading SIS master objects is optional
                    this.FireOnISProgress(step.IntercomServer.Number, 10);
                    
                    Logger.Error("Receive Master objects for SIS '" + step.IntercomServer.Number + "' failed!");

                        // read NVDirectory and license directories only
                        return 0;
                }

                // 99 marks a successful start; the objects arrive later through
                // SisMsgs_OnSISMasterObjectReceived.
                return 99;

                #endregion
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in ISSendRecMsgs.ReceiveSisMasterObjects (step).", exception);
                step.SendRecError = ISSendRecError.ReceiveSisMasterDataFailed;
            }

            return 0;
        }

        /// <summary>
        /// Reads the respective SIS master objects (counts).
        /// </summary>
        /// <param name="step">The IS send receive step.</param>
        /// <remarks>SISNo_max = 0.</remarks>
        /// <returns>Progress value for next step .</returns>
        protected byte GetCountOfSisMasterObjects(IsSendRecStep step)
        {
            // These checks return 100 without setting an error, so the step ends silently.
            if (step == null)
            {
                Logger.Error("ISReceiveMsgs.GetCountOfSisMasterObjects: Object \"step\" is null!");
                return 100;
            }

            if (this.MessageLayer == null)
            {
                Logger.Error("ISReceiveMsgs.GetCountOfSisMasterObjects: Object \"MessageLayer\" is null!");
                return 100;
            }

            if (this.dicSisMasterToReceiveData == null)
            {
                Logger.Error("ISReceiveMsgs.GetCountOfSisMasterObjects: Object \"this.dicSisMasterToReceiveData\" is null!");
                return 100;
            }

            Logger.Info("ISReceiveMsgs.GetCountOfSisMasterObjects called.");

            try
            {
                // get count of respective sis master objects
                List<uint> receivedSisSerials = new List<uint>();
                foreach (IISPasswd intercomServer in step.IntercomServers)
                {
                    // use known serial numbers
                    if (receivedSisSerials.IndexOf(intercomServer.ISSerialNo) < 0)
                    {
                        receivedSisSerials.Add(intercomServer.ISSerialNo);

                        // is it a SIS?
                        ICPUObject cpu = this.MessageLayer.ISMessages.GetCPUObject(intercomServer.Number);
                        // Only SIS servers are asked for a count; a null CPU object skips the
                        // server.
                        if (cpu != null && cpu.ISType == (byte)IntercomServerTypes.SIS)
                        {
                            // read count for respectively SIS
                            ISisCountOfObjectsToReceive dataCount = this.MessageLayer.SisMsgs.CountOfSisMasterObjectsToReceive(intercomServer.Number);

                            if((dataCount == null))
                            {
                                // no data available for respectively SIS
                                Logger.Info("No response for request 'CountOfSisMasterObjectsToReceive' from IS '" + intercomServer.Number + "' received.");
                            }
                            else
                            {
                                // store this SIS, because it has to be removed from a construction plan server later
                                if (dataCount.CountOfObjectsToReceive == 2 && !this.ServersNewCommunicationNeeded.Contains(dataCount.SisSerialNumber))
                                {
                                    this.ServersNewCommunicationNeeded.Add(dataCount.SisSerialNumber);
                                }

                                Logger.InfoFormat("Received SIS master object count ({0}): {1}", dataCount.SisSerialNumber, dataCount.CountOfObjectsToReceive);

                                // add respectively SIS master object count if necessary
                                if (!this.dicSisMasterToReceiveData.ContainsKey(dataCount.SisSerialNumber))
                                {
                                    this.dicSisMasterToReceiveData.Add(dataCount.SisSerialNumber, dataCount);

                                    Logger.InfoFormat("SIS master receive count added.", dataCount.SisSerialNumber, dataCount);
                                }
                                else
                                {
                                    Logger.InfoFormat("SIS master receive count already added with {0}.", dataCount.SisSerialNumber, this.dicSisMasterToReceiveData[dataCount.SisSerialNumber].CountOfObjectsToReceive);
                                }
                            }
                        }
                    }
                }

                return 15;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in ISSendRecMsgs.GetCountOfSisMasterObjects.", exception);
                step.SendRecError = ISSendRecError.ReceiveSisMasterCountFailed;
            }

            return 100;
        }

        /// <summary>Event occurs if SIS master objects are received from the CPU of the connected SIS.</summary>
        protected void SisMsgs_OnSISMasterObjectReceived(object sender, SisMasterObjectReceivedEventArgs e)
        {
            Logger.Info("ISReceive.SisMsgs_OnSISMasterObjectReceived called.");

            IDataReceived masterObjectData = e.MasterObjectData;

            if (masterObjectData != null && masterObjectData.Messages.Count > 0 && masterObjectData.Messages[0].Length > 0)
            {
                // The first 18 characters of each message string are dropped and the rest is
                // appended, so a master object arriving in several parts is assembled here until
                // ObjectIsComplete is set.
                this.sisMasterObject += masterObjectData.MessageToString((byte[])masterObjectData.Messages[0]).Substring(18);

                if (e.ObjectIsComplete)
                {
                    // respect addressings for ET objects
                    if (this.sisMasterObject.StartsWith("40") || this.sisMasterObject.StartsWith("43") || this.sisMasterObject.StartsWith("44") || this.sisMasterObject.StartsWith("45") || this.sisMasterObject.StartsWith("46"))
                    {
                        string isNr = this.currentISNr.ToString("X2");

                        // For object types starting with 40, 43, 44, 45 or 46, the two characters
                        // at index 10 are replaced by the current IS number as two hex digits,
                        // e.g. IS 12 gives "0C".
                        this.sisMasterObject = this.sisMasterObject.Remove(10, 2);
                        this.sisMasterObject = this.sisMasterObject.Insert(10, isNr);
                    }

                    // store connection objects
                    if (this.sisMasterObject.StartsWith("40") || this.sisMasterObject.StartsWith("45") || this.sisMasterObject.StartsWith("46"))
                    {
                        this.sisConnectionObjects.Add(this.sisMasterObject);
                    }

                    // check for doublets (doublets possible with CCTS 7.04)
                    if (!this.sisMasterObjects.Contains(this.sisMasterObject))
                    {
                        this.countOfAlreadyReceivedSisMasterObjects++;
                        this.sisMasterObjects.Add(this.sisMasterObject);
                    }
                    else
                    {
                        Logger.Info("SIS master object already received. Skipped.");
                    }

                    // Reset so that the next object starts from an empty buffer instead of being
                    // appended to this one.
                    this.sisMasterObject = string.Empty;
                }

                // The completion check runs on every part, not only on complete objects, but the
                // counter changes only when an object is completed.
                if (this.dicSisMasterToReceiveData.ContainsKey(this.sisMasterSerialNo))
                {
                    ISisCountOfObjectsToReceive dataCount = this.dicSisMasterToReceiveData[this.sisMasterSerialNo];

                    Logger.InfoFormat("Received SIS master objects ({0}): {1} of {2}", this.sisMasterSerialNo, this.countOfAlreadyReceivedSisMasterObjects, dataCount.CountOfObjectsToReceive);

                    // check if all respective objects are received
                    if (dataCount.CountOfObjectsToReceive == this.countOfAlreadyReceivedSisMasterObjects)
                    {
                        // The counter is reset before signalling, so the next SIS starts counting
                        // from zero.
                        this.countOfAlreadyReceivedSisMasterObjects = 0;

                        // change from Wait in Run
                        this.masterObjectIsComplete.Set();
                    }
                }
                else
                {
                    // SIS serial is null only on first call
                    if (this.sisMasterSerialNo != 0)
                    {
                        Logger.ErrorFormat("Could not find SIS master object count for serial {0}.", this.sisMasterSerialNo);

                        StringBuilder sb = new StringBuilder();

                        foreach (uint serial in this.dicSisMasterToReceiveData.Keys)
                        {
                            sb.AppendFormat("{0} ", serial);
                        }

                        Logger.InfoFormat("SIS master object count available for: {0}.", sb.ToString());
                    }
                    //else: Ignore this error, it is necessary to get here and start to answer the SIS.
                }
            }
        }

        /// <summary>
        /// Fix count of connection objects (CCTSC 232/1).
        /// </summary>
        /// <param name="sisConnection">The SIS connection.</param>
        /// <param name="data">All respective data.</param>
        protected void AddSisObjectsToSisConnection(
            StorageSisConnection sisConnection, 
            KeyValuePair<UInt32, ISisCountOfObjectsToReceive> data)
        {
            try
            {
                if (sisConnection == null)
                {
                    Logger.Error("Method \"AddSisObjectsToSisConnection\": StorageSisConnection object is null!");
                    return;
                }

                if (data.Value == null)
                {
                    Logger.Error("Method \"AddSisObjectsToSisConnection\": Value of KeyValuePair<uint, ISisCountOfObjectsToReceive> is null!");
                    return;
                }

                int count = 0;

                foreach (string obj in this.sisConnectionObjects)
                {
                    string connObj = obj;
                    count++; // for correct logger output.

                    // prevent System.OutOfRangeException for following steps.
                    if (connObj.Length < MINIMAL_LENGTH_OF_SIS_OBJECT)
                    {
                        Logger.Error("SIS object \"" + connObj + "\" is too short!");
                        return;
                    }

                    // The object type is the two hex characters at index 10, e.g. "01" gives 1.
                    int objType = Convert.ToInt32(connObj.Substring(10, 2), 16);

                    if (objType < 1) // see CCTSC 232/1
                    {
                        Logger.Error("Corrupt SIS object received: " + connObj);
                        continue;
                    }

                    // For type 1 the two characters at index 10 are replaced by this SIS's IS
                    // number as two hex digits.
                    if (objType == 1) // see CCTSC 232/1
                    {
                        // remove SIS master no.
                        connObj = connObj.Remove(10, 2);

                        // get SIS number.
                        string isNo = data.Value.IsNo.Number.ToString("X2");

                        // add respectively IS number in object with type 1
                        connObj = connObj.Insert(10, isNo);
                    }

                    // add fixed object
                    sisConnection.AddLine(connObj);

                    Logger.InfoFormat("Method \"AddSisObjectsToSisConnection\": AddLine {0} of {1}: ({2}) ", count, this.sisConnectionObjects.Count, connObj);
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"AddSisObjectsToSisConnection\"!", exception);
            }

        }

        /// <summary>Starts the IS and reads version and info objects.</summary>
        /// <param name="step">IS-SendReceive-Step to perform.</param>
        /// <remarks>SISNo_max = 0.</remarks>
        /// <returns>Progress value for next step .</returns>
        protected byte StartAndReadISInfo(IsSendRecStep step)
        {
            try
            {
                if (step == null)
                {
                    return 0;
                }

                ICPUObject cpu;
                IComment comment;
                // false is passed as the last argument, so this overload's behavior for that flag
                // applies.
                if (!this.StartAndReadISInfo(step.IntercomServer.Number, out cpu, out comment, false))
                {
                    step.SendRecError = ISSendRecError.StartMessageLayerFailed;
                    return 0;
                }

                // Setting CPUObject also compares its version with the CCT version and may set
                // SendRecError.
                step.CPUObject = cpu;

                // SIS master version can only be read with the DTK itself
                if (step.CPUObject != null && step.CPUObject.ISType == (byte)IntercomServerTypes.SIS)
                {
                    IVersionInfo swVersionSis = ((ICardObject)cpu).SoftwareVersionSIS;

                    // A SIS version of 0.0 means the real version has to be read separately as the
                    // SISVER object.
                    if (swVersionSis != null && swVersionSis.Major == 0 && swVersionSis.Minor == 0 && ((ICardObject)cpu).VersionInfos.Count > 0)
                    {
                        uint serialNo = Convert.ToUInt32(step.CPUObject.SerialNr);
                   
                        string sisMsg = this.GetSISVERObject(step.IntercomServer.Number, serialNo);

                        ((ICardObject)cpu).VersionInfos[0].SISVersionString = sisMsg; 

                        // four eyes escape for known issue with version stated in line 9,2
                        if (step.SendRecError == ISSendRecError.CctOlderThenDevice)
                        {
                            // Only the first character is read as the major version, so a
                            // two-digit major such as 10 is read as 1.
                            if (((ICardObject)cpu).VersionInfos[0].SISVersionString.Length >= MinimumLengthOfSisVersion && Convert.ToByte(((ICardObject)cpu).VersionInfos[0].SISVersionString.Substring(0, 1)) >= FirstMajorVersionOfSisWithMaximumCpuCardVersion)
                            {
                                step.SendRecError = ISSendRecError.NoError;
                            }
                            else
                            {
                                step.SendRecError = ISSendRecError.IncompatibleGenerations;
                            }
                        }
                    }
                }

                // If cpu is null this throws, and the catch marks the start as failed.
                this.FireOnISInfo(step.IntercomServer.Number, cpu.ISBlocks[0], ((ICardObject)cpu).VersionInfos, comment);
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in ISSendRecMsgs.StartAndReadISInfo.", exception);
                step.SendRecError = ISSendRecError.StartMessageLayerFailed;
            }

            return 3;
        }

        /// <summary>Checks the IS-password.</summary>
        /// <param name="step">IS-SendReceive-Step to perform.</param>
        /// <remarks>SISNo_max = 0.</remarks>
        /// <returns>Progress value for next step .</returns>
        protected byte CheckPassword(IsSendRecStep step)
        {
            try
            {
                if (!this.pwdCheck.CheckPassword(step.CPUObject, step.IntercomServer, step.IntercomServers, step.IgnoreDiffPasswords))
                {
                    Logger.Error("Check password failed for intercomserver " + step.IntercomServer.Number);
                    step.SendRecError = ISSendRecError.CheckPasswordFailed;
                    // A failed password check asks the caller to repeat the password step.
                    this.FurtherExecution = FurtherExecution.CheckPasswordNeeded;
                    return 0;
                }
                else
                {
                    return 5;
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in ISSendRecMsgs.CheckPassword.", exception);
                step.SendRecError = ISSendRecError.CheckPasswordFailed;
            }

            return 0;
        }

        private Dictionary<NVDirectoryType, bool> GetDirectoryTypeList(IVersionInfo receivedVersion)
        {
            Dictionary<NVDirectoryType, bool> directoryTypeList = new Dictionary<NVDirectoryType, bool>();
            IVersionInfo beginGenerationFileMarksDirectory = new ISVersionInfo(2, 4, 0);
            // Up to 2.4.0 Dir0 is tried first, later SMART first; Low is always the last fallback.
            if (ISVersion.IsGenerationMajorMinorSameOrLower(receivedVersion, beginGenerationFileMarksDirectory))
            {
                directoryTypeList.Add(NVDirectoryType.SMART, false);
                directoryTypeList.Add(NVDirectoryType.Dir0, true);
                directoryTypeList.Add(NVDirectoryType.Low, false);
            }
            else
            {
                directoryTypeList.Add(NVDirectoryType.Dir0, false);
                directoryTypeList.Add(NVDirectoryType.SMART, true);
                directoryTypeList.Add(NVDirectoryType.Low, false);
            }

            return directoryTypeList;
        }

        private INVDirData GetNvDirData(IsSendRecStep step)
        {
            foreach (KeyValuePair<NVDirectoryType, bool> directoryType in this.GetDirectoryTypeList(step.CPUObject.SoftwareVersion))
            {
                // The first directory type that answers is used; the rest are not read.
                INVDirData nvDirDir0Data = this.MessageLayer.ISMessages.NVDirectoryRead(step.IntercomServer.Number, directoryType.Key, step.CPUObject.Password);
                if(nvDirDir0Data != null)
                {
                    return nvDirDir0Data;
                }

                // only reads from Dir0 should keep out of the '--question-loop'
                // bug in FXProxy: in ISVersion > 2.4.43 answers this IS with item 04 and 28, if 21 was asked
                if (directoryType.Value)
                {
                    this.Error = this.MessageLayer.ISMessages.Error;
                    this.FireOnISProgress(step.IntercomServer.Number, 10);
                }
            }

            return null;
        }

        /// <summary>Reads the NVDirectory for an intercomserver.</summary>
        /// <param name="step">IS-SendReceive-Step to perform.</param>
        /// <remarks>SISNo_max = 0.</remarks>
        /// <returns>Progress value for next step .</returns>
        protected byte NVDirectoryRead(IsSendRecStep step)
        {
            try
            {
                INVDirData nvDirDir0Data = GetNvDirData(step);

                // A null result from all directory types gives no storage object and so fails the
                // step.
                step.StorageIntercomServer = NVDirectory.ISData(nvDirDir0Data);
                
                if (step.StorageIntercomServer == null)
                {
                    step.SendRecError = ISSendRecError.NVDirectoryReadFailed;
                    this.Error = this.MessageLayer.ISMessages.Error;
                    this.FurtherExecution = FurtherExecution.CheckPasswordNeeded;
                    Logger.Error("Reading NVDirectory failed on intercomserver " + step.IntercomServer.Number);
                    return 0;
                }
                else
                {
                    // The block number is cloned so the stored server does not share the CPU
                    // object's instance.
                    step.StorageIntercomServer.BlockNr = (IBlockNr)step.CPUObject.ISBlocks[0].Clone();
                    step.StorageReceive.IntercomServers.Add(step.StorageIntercomServer);
                    step.StorageReceive.Blocks.Add(step.StorageIntercomServer.Block);
                    return 15;
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in ISSendRecMsgs.NVDirectoryRead.", exception);
                step.SendRecError = ISSendRecError.NVDirectoryReadFailed;
            }

            return 0;
        }

        /// <summary>Reads the LicenseDirectory for an intercomserver.</summary>
        /// <param name="step">IS-SendReceive-Step to perform.</param>
        /// <remarks>SISNo_max = 0.</remarks>
        /// <returns>Progress value for next step .</returns>
        protected byte LicenseDirectoryRead(IsSendRecStep step)
        {
            try
            {
                // Older IS types have no licences; the step passes on unchanged Progress.
                if (step.CPUObject != null && IsNewISGeneration((IntercomServerTypes)step.CPUObject.ISType))
                {
                    // read Licenses
                    ILicenseInfos licenses = this.MessageLayer.LicenseMsgs.GetLicenseListForAddress(
                        step.IntercomServer.Number, 
                        new Address(0));

                    if (licenses == null)
                    {
                        CommunicationError error = this.MessageLayer.ISMessages.Error;
                        // If the message layer reports no error, a generic licence error is still
                        // recorded.
                        this.Error = (error != CommunicationError.NoError) ? error : CommunicationError.GetLicenseInfoData;
                        step.SendRecError = ISSendRecError.LicenseDirectoryReadFailed;
                        return 0;
                    }
                    else
                    {
                        if (step.StorageFile != null)
                        {
                            StorageIntercomServer storageLocation = step.StorageFile.IntercomServers.GetIntercomServer(step.IntercomServer.Number);
                            if(storageLocation != null)
                            {
                                storageLocation.LicenseData.ImportLicenseInfos(licenses);
                            }
                        }

                        // Licences are imported only if the server exists in the storage file, but
                        // progress grows by 10 either way.
                        step.Progress += 10;
                    }
                }

                return step.Progress;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in ISSendRecMsgs.LicenseDirectoryRead.", exception);
                step.SendRecError = ISSendRecError.LicenseDirectoryReadFailed;
            }

            return 0;
        }

        /// <summary>Checks if the IS-type is a new generation.</summary>
        /// <returns>TRUE if step.CPUObject.ISType is greater or equal to NetRouter.</returns>
        protected bool IsNewISGeneration(IntercomServerTypes isType)
        {
            switch (isType)
            {
                case IntercomServerTypes.NetRouter:
                case IntercomServerTypes.SMS:
                case IntercomServerTypes.NBS:
                case IntercomServerTypes.ZUK:
                case IntercomServerTypes.LIS:
                case IntercomServerTypes.IDCS:
                case IntercomServerTypes.SIS:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Counts all EE880 objects for the spezified IS in an CCT file.</summary>
        /// <param name="storage">CCT file.</param>
        /// <param name="isNr">Number of IS to count.</param>
        /// <returns>Count of all EE880 objects for a spezified IS.</returns>
        protected uint CountEE880Data(CCTStorage storage, IISNr isNr)
        {
            uint count = 0;

            // ControlDesk objects
            foreach (StorageEE880ControlDesk controlDesk in storage.EE880ControlDesks)
            {
                // Only desks of the given IS count; each adds its config and key config entries.
                if (controlDesk.ISNr.CompareTo(isNr) == 0)
                {
                    count += (uint)controlDesk.ConfigData.Count;
                    count += (uint)controlDesk.KeyConfigData.Count;
                }
            }

            return count;
        }

        #endregion
    }
}
