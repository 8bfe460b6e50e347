/*
 * Reads and writes one client's audio configuration by running ordered lists of step methods
 * against the message layer's subscriber and IS message groups. Each public getter builds a fresh
 * GetDataStep and lists the step callbacks it needs. It then clears the further-execution state
 * and hands both to ExecuteGetSteps, which runs the steps in order and asks GetFurtherExecution
 * after each one whether to go on, retry once or stop. Steps share the step object, so fields that
 * earlier steps fill (ClientInfo, DriverData) are read by later ones. The setters run the same
 * loop inline with SetDataStep callbacks that return success, and every step catches and logs its
 * own exceptions, reporting failure by copying a sub-layer's Error.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Common.Defines;
using Lanbevel.Common.DataTypes;
using log4net;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// MessageLayer, Error, ClearFurtherExecution, GetFurtherExecution and FireOnFinished are
    /// inherited from AddInBase. The message layer must be assigned through
    /// IMessageGroupInternals.MessageLayer before any Get or Set call, because every step and
    /// ExecuteGetSteps reach the device through it.
    /// </summary>
    public class AudioConfigMsgs : AddInBase, IAudioConfigMsgs, IMessageGroupInternals
    {
        private static readonly ILog Logger = LogManager.GetLogger (typeof (AudioConfigMsgs));

        /// <summary>
        /// Station types that get a default DSPParam in GetDSPParam when the client has none
        /// stored. The list is filled once in the constructor and afterwards only searched
        /// linearly.
        /// </summary>
        private List<StationTypes> dspStationTypes;

        #region Construction

        /// <summary>
        /// Registers 18 station types; their order has no effect because GetDSPParam only tests
        /// membership.
        /// </summary>
        public AudioConfigMsgs ()
        {
            // Station types that support DSP Parameter
            dspStationTypes = new List<StationTypes> ();
            dspStationTypes.Add (StationTypes.ISWSASStation);
            dspStationTypes.Add (StationTypes.DXTXB);
            dspStationTypes.Add (StationTypes.CASINTERFACE);
            dspStationTypes.Add (StationTypes.ISWSDIGITALSTATION);
            dspStationTypes.Add (StationTypes.ISWSCENTRALUNIT);
            dspStationTypes.Add (StationTypes.HMSISGATEWAYD1);
            dspStationTypes.Add (StationTypes.HMSISCONVERTER_D2);
            dspStationTypes.Add (StationTypes.ISGATEWAY);
            dspStationTypes.Add (StationTypes.DXNET);
            dspStationTypes.Add (StationTypes.STGATEWAY);
            dspStationTypes.Add (StationTypes.HMSISLIGHTSTATION_B);
            dspStationTypes.Add (StationTypes.HMSISLIGHTSTATION_L);
            dspStationTypes.Add (StationTypes.HMSISHEADSETSTATION);
            dspStationTypes.Add (StationTypes.BASICASSTATION_CT);
            dspStationTypes.Add (StationTypes.BASICASSTATION_CT1);
            dspStationTypes.Add (StationTypes.BASICASSTATION_CLM_K);
            dspStationTypes.Add (StationTypes.ISWSVXIPSTATION);
            dspStationTypes.Add (StationTypes.VXMGW_SMS);
        }

        #endregion

        #region IAudioConfigMsgs Members

        public IThreadSafeReceiveConditions ReceiveConditions
        {
            get { return null; }
        }

        /// <summary>
        /// Runs the full read. GetClientInfo comes first because the later address-based steps skip
        /// themselves, or report an error, without ClientInfo. GetDriverData comes before
        /// GetDSPParam because GetDSPParam reads DriverData.StationType. Null is returned only when
        /// the run is stopped, so individual fields may still be null on success.
        /// </summary>
        public IClientAudioData GetClientAudioData (ICallNr callNr)
        {
            var stepData = new GetDataStep (callNr);
            IList<GetDataStepCallback> dataSteps = new List<GetDataStepCallback> ();
            dataSteps.Add (GetClientInfo);
            dataSteps.Add (GetAudioInfo);
            dataSteps.Add (GetDeskData);
            dataSteps.Add (GetCPUObject);
            dataSteps.Add (GetDriverData);
            dataSteps.Add (GetDSPParam);
            dataSteps.Add (GetComment);
            dataSteps.Add (GetIdentityInfo);

            ClearFurtherExecution ();
            if (!ExecuteGetSteps (stepData, dataSteps)) {
                return null;
            }

            // Derives StationClass from the ClientInfo, DSPParam, DriverData and CPUObject filled
            // above; the other getters skip this, so their StationClass stays Unknown.
            stepData.ClientAudioData.UpdateStationClass ();
            return stepData.ClientAudioData;
        }

        /// <summary>
        /// Fetches no DSP parameters, CPU object, comment or identity, so those fields of the
        /// returned object stay null.
        /// </summary>
        public ILightClientData GetLightClientData (ICallNr callNr)
        {
            var stepData = new GetDataStep (callNr);
            IList<GetDataStepCallback> dataSteps = new List<GetDataStepCallback> ();
            dataSteps.Add (GetClientInfo);
            dataSteps.Add (GetAudioInfo);
            dataSteps.Add (GetDriverData);
            dataSteps.Add (GetDeskData);

            ClearFurtherExecution ();
            if (!ExecuteGetSteps (stepData, dataSteps)) {
                return null;
            }
            // As in GetAudioData: the step run succeeds even when GetClientInfo found no client,
            // and callers need ClientInfo and DriverData.
            if (stepData.ClientAudioData.ClientInfo == null) {
                return null;
            }

            return stepData.ClientAudioData;
        }

        /// <summary>
        /// Single-step read. ClientInfo stays null here, so ExecuteGetSteps falls back to
        /// MessageLayer.ConnectedISNumber when deciding whether to continue. Null comes back both
        /// when the run stops and when the sub-layer returned no audio info.
        /// </summary>
        public IAudioInfo GetAudioInfo (ICallNr callNr)
        {
            var stepData = new GetDataStep (callNr);
            IList<GetDataStepCallback> dataSteps = new List<GetDataStepCallback> ();
            dataSteps.Add (GetAudioInfo);

            ClearFurtherExecution ();
            if (!ExecuteGetSteps (stepData, dataSteps)) {
                return null;
            }

            return stepData.ClientAudioData.AudioInfo;
        }

        /// <summary>
        /// Like GetLightClientData but with identity info instead of driver data; a null ClientInfo
        /// means the client was not found.
        /// </summary>
        public IAudioData GetAudioData (ICallNr callNr)
        {
            var stepData = new GetDataStep (callNr);
            IList<GetDataStepCallback> dataSteps = new List<GetDataStepCallback> ();
            dataSteps.Add (GetClientInfo);
            dataSteps.Add (GetAudioInfo);
            dataSteps.Add (GetDeskData);
            dataSteps.Add (GetIdentityInfo);

            ClearFurtherExecution ();
            if (!ExecuteGetSteps (stepData, dataSteps)) {
                return null;
            }
            if (stepData.ClientAudioData.ClientInfo == null) {
                return null;
            }
            return stepData.ClientAudioData;
        }

        #region Set

        /// <summary>
        /// Writes desk data, then DSP parameters by address, then DSP parameters by call number.
        /// Nothing is sent and false is returned when ClientInfo is null.
        /// </summary>
        public bool SetClientAudioData (ICallNr callNr, IClientAudioData clientData)
        {
            bool allOk = false;

            if (clientData.ClientInfo != null) {
                // Clone the IS number as we cannot access it after the client client has changed its number.
                IISNr isNr = (IISNr)clientData.ClientInfo.ISNr.Clone ();

                var stepData = new SetDataStep (callNr, clientData);
                var dataSteps = new List<SetDataStepCallback> ();
                dataSteps.Add (SetDesk);
                dataSteps.Add (SetDSPParam);
                dataSteps.Add (SetDSPParamDevice);

                allOk = true;
                ClearFurtherExecution ();
                FurtherExecution callNextCallback = FurtherExecution.Yes;
                foreach (var setDataStep in dataSteps) {
                    // Example: SetDesk true, SetDSPParam false, SetDSPParamDevice true gives allOk
                    // false, yet all three are sent because a failed step alone does not end the
                    // loop.
                    allOk &= setDataStep (stepData);
                    callNextCallback = GetFurtherExecution (isNr, true);
                    if (callNextCallback == FurtherExecution.RetryIfPossible) {
                        // One retry per step; the decision after it is taken fresh from
                        // GetFurtherExecution.
                        setDataStep (stepData);
                        callNextCallback = GetFurtherExecution (isNr, true);
                    }
                    // Any other decision, Yes included, moves on to the next step.
                    if ((callNextCallback == FurtherExecution.No)
                        || (callNextCallback == FurtherExecution.AbortingIsNotPossible)) {
                        // Client has changed its number (typically due to changed IP address), 
                        // we finish immediately because further messages to the client would not reach
                        FireOnFinished (false);
                        return false;
                    }
                }
            }
            return allOk;
        }

        /// <summary>
        /// Writes only the identity info, using the same stop-and-retry loop as SetClientAudioData.
        /// Returns false when ClientInfo is null or the loop stops; otherwise returns the result of
        /// the first SetIdentityInfo attempt.
        /// </summary>
        public bool SetSpecialData (ICallNr callNr, IClientAudioData clientData)
        { // See also ClientEditVM.ProcessSpecialData! First add client, when IS address has changed reassign using identityInfo.
            bool allOk = false;

            if (clientData.ClientInfo != null) {
                // Clone the IS number as we cannot access it after the client client has changed its number.
                IISNr isNr = (IISNr)clientData.ClientInfo.ISNr.Clone ();

                var stepData = new SetDataStep (callNr, clientData);
                var dataSteps = new List<SetDataStepCallback> ();
                dataSteps.Add (SetIdentityInfo);

                allOk = true;
                ClearFurtherExecution ();
                FurtherExecution callNextCallback = FurtherExecution.Yes;
                foreach (var setDataStep in dataSteps) {
                    allOk &= setDataStep (stepData);
                    callNextCallback = GetFurtherExecution (isNr, true);
                    if (callNextCallback == FurtherExecution.RetryIfPossible) {
                        setDataStep (stepData);
                        callNextCallback = GetFurtherExecution (isNr, true);
                    }
                    if ((callNextCallback == FurtherExecution.No)
                        || (callNextCallback == FurtherExecution.AbortingIsNotPossible)) {
                        // Client has changed its number (typically due to changed IP address), 
                        // we finish immediately because further messages to the client would not reach
                        FireOnFinished (false);
                        return false;
                    }
                }
            }
            return allOk;
        }
        #endregion

        public bool DataReceiveEvent (IDataReceived dataReceived)
        {
            return false;
        }

        public IMessage GetInterfaceDefinitionMessage (string methodName)
        {
            return null;
        }

        #region IDisposable Members

        public void Dispose ()
        {
        }

        #endregion

        #endregion

        #region IMessageGroupInternals Members

        /// <summary>
        /// Write-only entry point for the message layer; every step reaches SubscriberMessages and
        /// ISMessages through the base MessageLayer set here.
        /// </summary>
        IMessageLayerEx IMessageGroupInternals.MessageLayer
        {
            set { base.MessageLayer = value; }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Execute the get steps.
        /// Note: depending ProcessingModes, then process may be aborted.
        /// </summary>
        /// <param name="stepData"></param>
        /// <param name="dataSteps"></param>
        /// <returns>
        /// True: all get steps executed and processing was not cancelled.
        /// False: the get actions where cancelled.
        /// </returns>
        private bool ExecuteGetSteps (GetDataStep stepData, IList<GetDataStepCallback> dataSteps)
        {
            IISNr isNr = null; // Use configured IS number, because it could have changed (e.g. by using a proxy)
            FurtherExecution callNextCallback = FurtherExecution.Yes;
            foreach (var getDataStep in dataSteps) {
                // Steps return nothing, so their failures show only in Error and in the fields
                // they leave null, never in whether the loop continues.
                getDataStep (stepData);
                // The number is fixed once, after the first step, and reused for every later
                // check. Example: in GetAudioInfo(callNr) the only step leaves ClientInfo null, so
                // the connected server's number is used. In GetClientAudioData the first step is
                // GetClientInfo, so a found client's own ISNr is used.
                if (isNr == null) {
                    if (stepData.ClientAudioData.ClientInfo != null) {
                        // Use configured IS number, because it could have changed (e.g. by using a proxy).
                        isNr = (IISNr)stepData.ClientAudioData.ClientInfo.ISNr.Clone ();
                    } else {
                        // The client number was not given, we use the connected server then
                        isNr = (IISNr)MessageLayer.ConnectedISNumber.Clone ();
                    }
                }
                callNextCallback = GetFurtherExecution (isNr, true);
                // If the decision after the retry is RetryIfPossible again, it is treated like Yes
                // and the loop moves on.
                if (callNextCallback == FurtherExecution.RetryIfPossible) {
                    getDataStep (stepData);
                    callNextCallback = GetFurtherExecution (isNr, true);
                }
                // Stopping raises FireOnFinished(false) and makes the public getter return null;
                // the remaining steps are not run.
                if ((callNextCallback == FurtherExecution.No)
                    || (callNextCallback == FurtherExecution.AbortingIsNotPossible)) {
                    FireOnFinished (false);
                    return false;
                }
            }
            return true;
        }

        // Special circumstance for get identity info:
        // Only support this for configured clients. Many components may not be
        // able to handle situations where the client no longer exists due to IP address failure.
        // Note: For new clients, getting info directly from the device is not supported.
        // This reflects the original concept in the SP Client.
        // Direct data access is performed here.
        private void GetIdentityInfo (GetDataStep step)
        {
            try {
                // Unlike the other steps that need a client, this one records the subscriber
                // layer's Error when ClientInfo is missing instead of returning silently.
                if (step.ClientAudioData.ClientInfo == null) {
                    Error = MessageLayer.SubscriberMessages.Error;
                    return;
                }

                IClientInfo clientInfo = step.ClientAudioData.ClientInfo;
                // To get good results here, we need this turned on internally.
                // As the client may not be existing anymore, we use the old address, because
                // then maybe we can find the client with its new address.
                // Here we assume that at the given IS Number there can be only one client with that IP address.
                // (YES: it may be a problem in the future when IPv6 is used).
                MessageLayer.SubscriberMessages.TurnOnSystemMessages (clientInfo.ISNr, clientInfo.Address, (byte)SystemMessages.BreakWatchdogIS, (byte)SystemMessages.BreakWatchdogIS);

                // Note: New message automatically contains a call to ForceNewWatchdog(), which is only succeeding, if client has not changed its number!
                step.ClientAudioData.IdentityInfo = MessageLayer.SubscriberMessages.GetIdentityInfo (clientInfo.ISNr, clientInfo.Address);
                // A null result copies the sub-layer error, and the system messages are still
                // switched off below.
                if (step.ClientAudioData.IdentityInfo == null) {
                    Error = MessageLayer.SubscriberMessages.Error;
                }

                // Paired with the TurnOnSystemMessages call above, but keyed by IS number alone.
                MessageLayer.SubscriberMessages.TurnOffSystemMessages (clientInfo.ISNr);
            } catch (Exception ex) {
                Logger.Error ("Exception in AudioConfig.GetIdentityInfo.", ex);
            }
        }
        #endregion

        #region General Get Members
        /// <summary>
        /// A null result here leaves every later step that needs ClientInfo to skip, so this step's
        /// Error is the main report of a client that was not found.
        /// </summary>
        private void GetClientInfo (GetDataStep step)
        {
            try {
                step.ClientAudioData.ClientInfo = MessageLayer.SubscriberMessages.GetClientInfo (step.CallNr);
                if (step.ClientAudioData.ClientInfo == null) {
                    Error = MessageLayer.SubscriberMessages.Error;
                }
            } catch (Exception ex) {
                Logger.Error ("Exception in AudioConfig.GetClientInfo.", ex);
            }
        }

        /// <summary>
        /// Needs only the call number, so it works without ClientInfo; GetAudioInfo(callNr) relies
        /// on this.
        /// </summary>
        private void GetAudioInfo (GetDataStep step)
        {
            try {
                step.ClientAudioData.AudioInfo = MessageLayer.SubscriberMessages.GetAudioInfo (step.CallNr);
                if (step.ClientAudioData.AudioInfo == null) {
                    Error = MessageLayer.SubscriberMessages.Error;
                }
            } catch (Exception ex) {
                Logger.Error ("Exception in AudioConfig.GetAudioInfo.", ex);
            }
        }

        /// <summary>
        /// Without ClientInfo it returns silently, leaving DeskData null and Error unchanged;
        /// otherwise the desk is addressed by ISNr, ClientTag and Address.
        /// </summary>
        private void GetDeskData (GetDataStep step)
        {
            try {
                if (step.ClientAudioData.ClientInfo == null) {
                    return;
                }

                IClientInfo clientInfo = step.ClientAudioData.ClientInfo;
                step.ClientAudioData.DeskData = MessageLayer.SubscriberMessages.GetDesk (clientInfo.ISNr, clientInfo.ClientTag, clientInfo.Address);
                if (step.ClientAudioData.DeskData == null) {
                    Error = MessageLayer.SubscriberMessages.Error;
                }
            } catch (Exception ex) {
                Logger.Error ("Exception in AudioConfig.GetDeskData.", ex);
            }
        }

        /// <summary>
        /// Writes into the existing DeskData, so GetDeskData must have filled it first; a null
        /// DeskData throws, and the exception is logged.
        /// </summary>
        private void GetHeadsetVolume (GetDataStep step)
        {
            try {
                if (step.ClientAudioData.ClientInfo == null) {
                    return;
                }
                IClientInfo clientInfo = step.ClientAudioData.ClientInfo;

                step.ClientAudioData.DeskData.HeadsetVolume = MessageLayer.SubscriberMessages
                    .GetVolumeInfo (step.CallNr, VolumeClass.Headset);
                if (step.ClientAudioData.DeskData.HeadsetVolume == null) {
                    Error = MessageLayer.SubscriberMessages.Error;
                }
            } catch (Exception ex) {
                Logger.Error ("Exception in AudioConfig.GetDeskData.", ex);
            }
        }

        /// <summary>
        /// Reads the CPU object of the client's IS from ISMessages, so any error is taken from that
        /// group; UpdateStationClass needs this object to pick an extended class.
        /// </summary>
        private void GetCPUObject (GetDataStep step)
        {
            try {
                if (step.ClientAudioData.ClientInfo == null) {
                    return;
                }

                IClientInfo clientInfo = step.ClientAudioData.ClientInfo;
                step.ClientAudioData.CPUObject = MessageLayer.ISMessages.GetCPUObject (clientInfo.ISNr);
                if (step.ClientAudioData.CPUObject == null) {
                    Error = MessageLayer.ISMessages.Error;
                }
            } catch (Exception ex) {
                Logger.Error ("Exception in AudioConfig.GetCPUObject.", ex);
            }
        }

        /// <summary>
        /// Must run before GetDSPParam, which reads DriverData.StationType both for the default
        /// decision and for ExStationType.
        /// </summary>
        private void GetDriverData (GetDataStep step)
        {
            try {
                if (step.ClientAudioData.ClientInfo == null) {
                    return;
                }

                IClientInfo clientInfo = step.ClientAudioData.ClientInfo;

                step.ClientAudioData.DriverData = MessageLayer.SubscriberMessages
                    .GetDriver (clientInfo.ISNr, clientInfo.DriverTag, clientInfo.Address);
                if (step.ClientAudioData.DriverData == null) {
                    Error = MessageLayer.SubscriberMessages.Error;
                }
            } catch (Exception ex) {
                Logger.Error ("Exception in AudioConfig.GetDriverData.", ex);
            }
        }

        private void GetDSPParam (GetDataStep step)
        {
            try {
                if (step.ClientAudioData.ClientInfo == null) {
                    return;
                }

                IClientInfo clientInfo = step.ClientAudioData.ClientInfo;

                step.ClientAudioData.DSPParam = MessageLayer.SubscriberMessages.GetDSPParam (clientInfo.ISNr, clientInfo.Address);
                if (step.ClientAudioData.DSPParam == null) {
                    var errorSaved = MessageLayer.SubscriberMessages.Error;
                    // NoError together with a null result means the client has no DSP parameters
                    // stored; a real error is copied to Error instead, and no default is made.
                    if (errorSaved == CommunicationError.NoError) {
                        // No DSP Param set in client, but it maybe would support it!
                        // Create a default one

                        // NOTE: FeatureDef does not find all stations supporting DSP Param!
                        bool addDefaultDSPParam = false;
                        // Example: a client with the CommonHeadset driver tag always gets a
                        // default. Otherwise a DXNET station type, found in dspStationTypes, gets
                        // one, while a type missing from the list keeps DSPParam null.
                        if (clientInfo.DriverTag == (byte)FixedDriverTags.CommonHeadset) {
                            addDefaultDSPParam = true;
                        } else {
                            StationTypes stationType = (StationTypes)step.ClientAudioData.DriverData.StationType;
                            foreach (var item in dspStationTypes) {
                                if (item == stationType) {
                                    addDefaultDSPParam = true;
                                    break;
                                }
                            }
                        }
                        if (addDefaultDSPParam) {
                            step.ClientAudioData.DSPParam = DSPParam.CreateDefaultDSPParam (clientInfo.ISNr);
                        }
                    } else {
                        Error = errorSaved;
                    }
                }
                // ExStationType is set on every path that reaches here, with 0 as the extra type
                // when there is still no DSPParam; DriverData must be present, or the exception is
                // only logged.
                byte exStationType = 0;
                if (step.ClientAudioData.DSPParam != null) {
                    exStationType = step.ClientAudioData.DSPParam.ExStationType;
                }
                step.ClientAudioData.ExStationType = ExStationTypes
                    .GetExStationType ((StationTypes)step.ClientAudioData.DriverData.StationType, exStationType);


            } catch (Exception ex) {
                Logger.Error ("Exception in AudioConfig.GetDSPParam.", ex);
            }
        }

        /// <summary>
        /// A found comment fills Comment. Otherwise Comment keeps its empty start, and
        /// ClientAudioData.GetComment falls back to the desk's long text.
        /// </summary>
        private void GetComment (GetDataStep step)
        {
            try {
                if (step.ClientAudioData.ClientInfo == null) {
                    return;
                }

                IClientInfo clientInfo = step.ClientAudioData.ClientInfo;

                IComment comment = MessageLayer.ISMessages.GetComment (clientInfo.ISNr, clientInfo.Address);
                if (comment != null) {
                    step.ClientAudioData.Comment = comment.Comment;
                } else {
                    Error = MessageLayer.ISMessages.Error;
                }
            } catch (Exception ex) {
                Logger.Error ("Exception in AudioConfig.GetComment.", ex);
            }
        }
        #endregion

        #region General Set Members
        /// <summary>
        /// Sends the caller's IdentityInfo to the client's IS number and address. Without
        /// ClientInfo nothing is sent, ok stays false, and the subscriber layer's current Error is
        /// copied.
        /// </summary>
        private bool SetIdentityInfo (SetDataStep stepData)
        {
            try {
                IClientInfo clientInfo = stepData.ClientAudioData.ClientInfo;
                bool ok = false;
                if (clientInfo != null) {
                    ok = MessageLayer.SubscriberMessages.SetIdentityInfo (clientInfo.ISNr, clientInfo.Address, stepData.ClientAudioData.IdentityInfo);
                }
                if (!ok) {
                    Error = MessageLayer.SubscriberMessages.Error;
                }
                return ok;
            } catch (Exception ex) {
                Logger.Error ("Exception in AudioConfig.SetIdentityInfo.", ex);
            }
            return false;
        }

        /// <summary>
        /// Relies on ClientInfo being set, which SetClientAudioData checks before running any step.
        /// </summary>
        private bool SetDesk (SetDataStep stepData)
        {
            try {
                IClientInfo clientInfo = stepData.ClientAudioData.ClientInfo;
                var ok = MessageLayer.SubscriberMessages.SetDesk (clientInfo.ISNr, clientInfo.ClientTag, clientInfo.Address, stepData.ClientAudioData.DeskData);
                if (!ok) {
                    Error = MessageLayer.SubscriberMessages.Error;
                }
                return ok;
            } catch (Exception ex) {
                Logger.Error ("Exception in AudioConfig.SetDesk.", ex);
            }
            return false;
        }

        /// <summary>
        /// Sets the headset's actual level by call number and needs DeskData.HeadsetVolume; without
        /// it the exception is logged and false is returned.
        /// </summary>
        private bool SetHeadsetVolume (SetDataStep stepData)
        {
            try {
                IClientInfo clientInfo = stepData.ClientAudioData.ClientInfo;

                bool ok = MessageLayer.SubscriberMessages.SetActVolume (stepData.CallNr, VolumeClass.Headset,
                    stepData.ClientAudioData.DeskData.HeadsetVolume.ActLevel);
                if (!ok) {
                    Error = MessageLayer.SubscriberMessages.Error;
                }
                return ok;
            } catch (Exception ex) {
                Logger.Error ("Exception in AudioConfig.SetHeadsetVolume.", ex);
            }
            return false;
        }

        private bool SetDSPParam (SetDataStep stepData)
        {
            try {
                // Only devices which have a DSP should receive that message
                StationClass steClass = stepData.ClientAudioData.StationClass;
                // The class is the one UpdateStationClass computed. So for data read by
                // GetClientAudioData, only a client with tag 0x60 and DSP parameters gets the
                // message. Any other class, such as Unknown, Analog or NormalAnalog, returns true
                // and sends nothing.
                if ((steClass != StationClass.Digital) && (steClass != StationClass.ExtendedDigital)
                    && (steClass != StationClass.IPDigital)) {
                    // No DSP available, do nothing. 
                    // Even when there would be a default DSPParam, this is not an error
                    return true;
                }

                IClientInfo clientInfo = stepData.ClientAudioData.ClientInfo;

                bool ok = MessageLayer.SubscriberMessages.SetDSPParam (clientInfo.ISNr, clientInfo.Address,
                    stepData.ClientAudioData.DSPParam);
                if (!ok) {
                    Error = MessageLayer.SubscriberMessages.Error;
                }
                return ok;
            } catch (Exception ex) {
                Logger.Error ("Exception in AudioConfig.SetDSPParam.", ex);
            }
            return false;
        }

        /// <summary>
        /// Same class filter as SetDSPParam, but the parameters go out addressed by call number
        /// instead of IS number and address; SetClientAudioData runs this one after SetDSPParam.
        /// </summary>
        private bool SetDSPParamDevice (SetDataStep stepData)
        {
            try {
                // Only devices which have a DSP should receive that message
                StationClass steClass = stepData.ClientAudioData.StationClass;
                if ((steClass != StationClass.Digital) && (steClass != StationClass.ExtendedDigital)
                    && (steClass != StationClass.IPDigital)) {
                    // No DSP available, do nothing. 
                    // Even when there would be a default DSPParam, this is not an error
                    return true;
                }

                IClientInfo clientInfo = stepData.ClientAudioData.ClientInfo;

                bool ok = MessageLayer.SubscriberMessages.SetDSPParamDevice (stepData.CallNr, stepData.ClientAudioData.DSPParam);
                if (!ok) {
                    Error = MessageLayer.SubscriberMessages.Error;
                }
                return ok;
            } catch (Exception ex) {
                Logger.Error ("Exception in AudioConfig.SetDSPParamDevice.", ex);
            }
            return false;
        }
        #endregion
    }
}
