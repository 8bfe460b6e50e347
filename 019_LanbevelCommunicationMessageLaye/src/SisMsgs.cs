/*
 * Sends requests to a SIS and its master and turns unsolicited SIS messages into .NET events. Each
 * request method looks up its send template, and sometimes an expected-reply template, in
 * InterfaceDefinition. It stamps the template with the IS number, a fresh random TRID and often a
 * subtype byte (ST) plus payload. It then runs it through the base-class
 * ExecuteMessageReceiveCond, which waits for a reply, or ExecuteMessageNoAnswer. Incoming traffic
 * enters msgLayer_OnReceiveMsg, which may show an error dialog and then dispatches each recognised
 * message by reflection to one of the public handler methods, which raise the events. One instance
 * exists per Create call sequence, and every request serialises on its own static lock object.
 */
namespace Lanbevel.Communication.MessageLayer
{
    using Lanbevel.Common;
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Communication.InterfaceFilesInterface;
    using Lanbevel.Communication.ProtocolLayer;
    using Common.Defines;
    using Communication.Common.Defines;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Net.NetworkInformation;
    using System.Reflection;
    using Utils.Functions;
    using log4net;
    using System.Windows.Forms;

    /// <summary>
    /// Singleton message group: the constructor is private and Create is the only way to obtain an
    /// instance. It is sealed and internal, so other assemblies reach it only through its
    /// interfaces.
    /// </summary>
    sealed internal class SisMsgs : MessagesBase, ISisMsgs, IMessageGroup
    {
        #region Nested Types

        /// <summary>
        /// Subtype byte written into the ST parameter of outgoing requests. For the synchronous
        /// requests, a reply is accepted only when its first data byte equals this value.
        /// </summary>
        enum SubType
        {
            CreateInstance = 1,
            RemoveInstance = 2,
            DeviceCopyProtection = 3,
            MasterState = 4,
            KeySubscribersState = 5,
            CopyProtectionSettings = 6,
            CopyProtectionStateInfo = 7,
            SftpDownload = 8,
            RuntimeKey = 9,
            /// <summary>
            /// The values jump from 9 to 14. Subtype 12 is used as a literal in
            /// CountOfSisMasterObjectsToReceive, and 16 comes from getSisObjectSubType.
            /// </summary>
            PendingActivationData = 14
        }

        #endregion //Nested Types

        #region Constants

        /// <summary>
        /// Subtype byte that GetSpecificSisObject sends as ST and also expects as the first byte of
        /// the reply.
        /// </summary>
        static private byte getSisObjectSubType = 16;
        /// <summary>
        /// Together with maxValueOfSisSerialNo, this is the inclusive range GetSisDirectory accepts
        /// for a master id: exactly the eight-digit numbers, matching the "D8" formatting used when
        /// the id is sent.
        /// </summary>
        static private uint minValueOfSisSerialNo = 10000000;
        static private uint maxValueOfSisSerialNo = 99999999;

        #endregion //Constants

        #region Attributes

        /// <summary>
        /// Set once by Create. It stays null if the constructor throws, in which case Create
        /// returns null and a later call tries again.
        /// </summary>
        static private SisMsgs instance;
        static private readonly ILog Logger = LogManager.GetLogger(Loggers.Communication);

        #region Lock-Objects
        /// <summary>
        /// Shared by the public SendSisMaster and by SendSisMasterWaitLongerForResponse, so the two
        /// generic paths never run at the same time. Monitor locks are reentrant, so methods
        /// already holding another lock can still call through here on the same thread.
        /// </summary>
        static private object lockObjectSendSisMaster = new object();
        static private object lockObjectCreateInstance = new object();
        static private object lockObjectRemoveInstance = new object();
        static private object lockObjectDeviceCopyProtection = new object();
        static private object lockObjectGetSisMasterState = new object();
        static private object lockObjectGetSisKeySubscribersState = new object();
        static private object lockObjectGetSisRuntimeKey = new object();
        static private object lockObjectGetCopyProtectionSettings = new object();
        static private object lockObjectGetCopyProtectionStateInfo = new object();
        static private object lockObjectGetCopyProtectionStateInfos = new object();
        static private object lockObjectStartSftpDownload = new object();
        static private object lockObjectGetIsPossibleSISKeySubscriber = new object();
        static private object lockObjectCountOfMasterDataToSend = new object();
        static private object lockObjectSendMasterObject = new object();
        static private object lockObjectStartReceiveSisMasterObjects = new object();
        static private object lockObjectCountOfSisMasterObjectsToReceive = new object();
        static private object lockObjectGetPendingActivationData = new object();
        static private object lockObjectGetSisDiretory = new object();
        static private object lockObjectGetSpecificSisObject = new object();
        /// <summary>
        /// Shared by SendLegacyMasterRemoteDeleteCommand and SendLegacyMasterRemoteCommand, because
        /// both fill the same "SendLegacyMasterRemoteCommand" template.
        /// </summary>
        static private object lockObjectSendLegacyMasterData = new object();
        static private object lockObjectReceiveLegacyMasterData = new object();
        #endregion

        /// <summary>
        /// Raised by SftpDownloadResponse, which is reached only through the reflection dispatch in
        /// msgLayer_OnReceiveMsg.
        /// </summary>
        public event EventHandler<SftpDownloadEventArgs> OnSftpDownload;
        /// <summary>
        /// Raised by IsPossibleKeySubscriberResponse, and only for the status bytes that method
        /// accepts.
        /// </summary>
        public event IsPossibleKeySubscriberEventHandler OnIsPossibleKeySubscriber;
        /// <summary>
        /// Raised by SisMasterObjectReceived, with the transaction id and a flag derived from bytes
        /// 7 and 8 of the message.
        /// </summary>
        public event SisMasterObjectReceivedEventHandler OnSISMasterObjectReceived;
        /// <summary>
        /// Raised by SisDirectoryReceived once a directory message of at least 18 bytes has been
        /// parsed.
        /// </summary>
        public event SisMasterDirectoryReceivedEventHandler OnSISMasterDirectoryReceived;

        /// <summary>
        /// Two hex characters holding the subtype of the last error shown in a dialog. A further
        /// error with the same subtype shows no new dialog until an error with another subtype
        /// appears. Because it starts empty, the first error is always shown.
        /// </summary>
        private string lastMessageSubType = "";
        #endregion //Attributes

        #region Construction

        /// <summary>
        /// Order matters: InterfaceDefinition must exist before its converter is set, and both must
        /// be ready before the receive handler is subscribed. Any exception thrown here is caught
        /// and logged by Create.
        /// </summary>
        private SisMsgs(IMessageLayerInternals msgLayer, IProtocolLayer protocol): base(msgLayer, protocol, true)
        {
            //Werte initialisieren
            InterfaceDefinition = msgLayer.GetInterfaceDefinition(this.GetType());
            msgLayer.CheckDependentMessageInterfaces(GetDependentMessageInterfaces());

            //Convertierung der empfangenen String-Werte in andere Datenformate 
            InterfaceDefinition.ObjectConverter = new ObjectConverter();

            // Subscribing last guarantees that msgLayer_OnReceiveMsg never runs against a
            // half-initialised InterfaceDefinition.
            MsgLayer.OnReceiveMsg += this.msgLayer_OnReceiveMsg;
        }

        /// <summary>
        /// Lazy singleton factory. After the first successful construction, the arguments of later
        /// calls are ignored and the existing instance is returned.
        /// </summary>
        static public SisMsgs Create(IMessageLayerInternals msgLayer, IProtocolLayer protocol)
        {
            if (instance == null)
            {
                try
                {
                    instance = new SisMsgs(msgLayer, protocol);
                }
                catch (Exception e)
                {
                    // The failure is logged at Info level and swallowed, so callers must handle a
                    // null return.
                    Logger.Info("Can't initialize MessageGroup " + typeof(SisMsgs).Name, e);
                }
            }
            return instance;
        }

        #endregion //Construction

        #region Methods
        /// <summary>
        /// Called for every received packet. DataReceiveEvent from the base class is run first
        /// while EventState is NotChecked. If the state then reads CheckedNotMy, the packet belongs
        /// to another message group and is ignored. In every path the state is reset to NotChecked,
        /// so the next packet is checked afresh.
        /// </summary>
        private void msgLayer_OnReceiveMsg(IDataReceived receive)
        {
            try
            {
                if (EventState == EventState.NotChecked)
                {
                    //create messages
                    DataReceiveEvent(receive);

                }
                if (EventState == EventState.CheckedNotMy)
                {
                    EventState = EventState.NotChecked;
                    return;
                }
                EventState = EventState.NotChecked;
                MethodInfo method = null;
                object[] param = null;

                // Each message is rendered as a hex string. Character offsets 6, 12 and 14 below
                // are the fourth, seventh and eighth two-character byte pairs of that string.
                foreach (ICMessage msg in receive.Messages)
                {
                    string messageAsHex = receive.MessageToString(msg);
                    IMessage checkMessage = InterfaceDefinition.GetEventMessage(messageAsHex);
                    
                    // Only messages whose fourth hex pair is "4F" are examined for an error code.
                    // The seventh pair is treated as the subtype and the eighth as the code.
                    if (messageAsHex.Substring(6, 2).CompareTo("4F") == 0)
                    {
                        // The pair is parsed as hex, so "1A" gives 26. A code of 0 means no error
                        // is reported.
                        int errorCode = int.Parse(messageAsHex.Substring(14, 2), NumberStyles.AllowHexSpecifier);
                        // A dialog appears only for a non-zero code whose subtype differs from
                        // lastMessageSubType and is not 03, 06, 0A or 0B. For example, two errors
                        // with subtype "07" in a row show one dialog; a following "08" shows
                        // another, and "07" after that shows again.
                        if ((errorCode > 0)
                            && ((messageAsHex.Substring(12, 2).CompareTo(lastMessageSubType) != 0) // Wenn neue Nachricht !=
                            && (messageAsHex.Substring(12, 2).CompareTo("03") != 0) // Device copy protection message excluded (because message with length 37 can contain any STT info).
                            && (messageAsHex.Substring(12, 2).CompareTo("06") != 0)      //Ausnahmemessages für die Fehlermeldung
                            && (messageAsHex.Substring(12, 2).CompareTo("0A") != 0)
                            && (messageAsHex.Substring(12, 2).CompareTo("0B") != 0)
                            ))
                        {
                            lastMessageSubType = messageAsHex.Substring(12, 2);
                            Logger.Error("There was an error during communication with the SIS! Errorcode: " + errorCode.ToString());
                            // MessageBox.Show is modal, so the thread delivering received messages
                            // stays blocked here until the user closes the dialog.
                            MessageBox.Show("There was an error during communication with the SIS!\n Errorcode: " + errorCode.ToString(), "CCT 800", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    // Error checking and dispatch are independent: a message that triggered a
                    // dialog is still dispatched if the interface definition knows it.
                    if (checkMessage != null)
                    {
                        method = null;
                        param = null;
                        // GetMethodAndParams resolves the handler on this type by message name.
                        // Its parameter array is then replaced with the (IMessage, IDataReceived)
                        // pair that every public handler below takes, built from this single
                        // message.
                        if (InterfaceDefinition.GetMethodAndParams(MsgLayer, checkMessage.Name,this.GetType(), out method, out param))
                        {
                            param = new object[] { checkMessage, receive.Clone(msg) };
                            // An exception inside the handler arrives wrapped in a
                            // TargetInvocationException. The catch below handles it, and the
                            // remaining messages of this packet are then not processed.
                            method.Invoke(this, param);
                        }
                    }   
                }
            }
            catch (Exception e)
            {
                //Errorhandling durchführen...
                Debug.Write(e.Message);
                // Logged at Info level and swallowed, so a failing packet never reaches the
                // message layer that raised the event.
                Logger.Info("Exception in methode \"msgLayer_OnReceiveMsg\": " + e);
            }
        }
        #region Communication with SIS

        /// <summary>
        /// Instanz der SIS wird dem Netzwerk hinzugefügt
        /// </summary>
        /// <param name="isNr"></param>
        /// <returns></returns>
        public ISisErrorCode CreateInstance(IISNr isNr, IISNr isNrToAdd)
        {
            // Uses the long-wait path with the IS number to add, formatted by ToString(true), as
            // payload. The error code is read from the reply starting after the echoed subtype
            // byte.
            lock (lockObjectCreateInstance)
            {
                IDataReceived receive = SendSisMasterWaitLongerForResponse(isNr, (byte)SubType.CreateInstance, isNrToAdd.ToString(true));
                if ((receive != null) && (receive.MessageCount() > 0) && (receive.Messages[0].Data[0] == (byte)SubType.CreateInstance))
                {
                    return new SisErrorCode(receive.Messages[0].Data, 1);
                }              
                // Returned when there is no reply, no template, or the subtype does not match, so
                // callers always receive an error code object and never null.
                return new SisErrorCode(0x01);     //0x01 => General error
            }
        }

        /// <summary>
        /// Instanz der SIS wird aus dem Netzwerk entfernt
        /// </summary>
        /// <param name="isNr"></param>
        /// <returns></returns>
        public ISisErrorCode RemoveInstance(IISNr isNr, IISNr isNrToRemove)
        {
            // Same flow as CreateInstance, but with the RemoveInstance subtype and the IS number
            // to remove as payload.
            lock (lockObjectRemoveInstance)
            {
                IDataReceived receive = SendSisMasterWaitLongerForResponse(isNr, (byte)SubType.RemoveInstance, isNrToRemove.ToString(true));
                if ((receive != null) && (receive.MessageCount() > 0) && (receive.Messages[0].Data[0] == (byte)SubType.RemoveInstance))
                {
                    return new SisErrorCode(receive.Messages[0].Data, 1);
                }
                return new SisErrorCode(0x01);     //0x01 => General error
            }
        }

        /// <summary>
        /// Gerät bei dem die Kopierschutzprozedur ausgeführt werden soll zur SIS hinzufügen (use SendSisMasterWaitLongerForResponse because Respone message can need longer!)
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="numberRemainingAdresses"></param>
        /// <param name="macAddress"></param>
        /// <returns></returns>
        public ISisDeviceRuntimeKey DeviceCopyProtection(IISNr isNr, short numberRemainingAdresses, PhysicalAddress macAddress)
        {
            // The payload is the remaining-address count followed by the MAC address, both as hex.
            // The reply is parsed into a runtime key starting at offset 1, and null is returned
            // when no matching reply arrives.
            lock (lockObjectDeviceCopyProtection)
            {
                ISisDeviceRuntimeKey runtimeKey = null;
                // The short is cast to ushort before formatting, so a negative count such as -1 is
                // sent as 65535.
                string data = Lanbevel.Utils.Functions.Conversions.UIntToHexString((ushort)numberRemainingAdresses) + SisMacAddress.ToHexString(macAddress);

                // Like CreateInstance and RemoveInstance, this uses the longer response wait.
                IDataReceived receive = SendSisMasterWaitLongerForResponse(isNr, (byte)SubType.DeviceCopyProtection, data);
                if ((receive != null) && (receive.MessageCount() > 0) && (receive.Messages[0].Data[0] == (byte)SubType.DeviceCopyProtection))
                {
                    runtimeKey = new SisDeviceRuntimeKey(receive.Messages[0].Data, 1);
                }
                
                return runtimeKey;
            }
        }

        /// <summary>
        /// Zustand der Master-SIS ermitteln
        /// </summary>
        /// <param name="isNr"></param>
        /// <returns></returns>
        public ISisMasterState GetSisMasterState(IISNr isNr)
        {
            // Goes through the private SendSisMaster overload with an empty DATA parameter. A null
            // result covers both a missing template (Error set) and a missing or mismatched reply.
            lock (lockObjectGetSisMasterState)
            {
                IDataReceived receive = SendSisMaster(isNr, SubType.MasterState);
                if ((receive != null) && (receive.MessageCount() > 0))
                {
                    ISisMasterState state = new SisMasterState(isNr, receive.Messages[0].Data, 1);
                    return state;
                }
                return null;
            }
        }

        /// <summary>
        /// Builds the request itself rather than using SendSisMaster because the reply may span
        /// several messages. Every message whose first byte is the KeySubscribersState subtype
        /// becomes one subscriber entry. With no reply the result is null; if replies arrive but
        /// none match, the result is an empty collection.
        /// </summary>
        public ISisKeySubscribersState GetSisKeySubscribersState(IISNr isNr)
        {
            lock (lockObjectGetSisKeySubscribersState)
            {
                IMessage msg;
                IMessage msgReceive;
                // MethodBase.GetCurrentMethod().Name makes the method's own name the lookup key in
                // the interface definition, so renaming this method breaks the lookup. The same
                // pattern is used throughout the file.
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out msg, out msgReceive))
                {
                    Error = CommunicationError.CanNotGetSendOrReceiveMessage;
                    return null;
                }
                // A new random transaction id is drawn per request. The receive template gets the
                // same IS, TRID and ST as the request before execution.
                ushort trid = GetNextRandomNumber();
                msg.SetParamValue(new MessageParamValueIS("IS", isNr));
                msg.SetParamValue(new MessageParamValueWord("TRID", trid));
                msg.SetParamValue(new MessageParamValueByte("ST", (byte)SubType.KeySubscribersState));

                if (msgReceive != null)
                {
                    msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                    msgReceive.SetParamValue(new MessageParamValueWord("TRID", trid));
                    msgReceive.SetParamValue(new MessageParamValueByte("ST", (byte)SubType.KeySubscribersState));
                }

                IDataReceived receive = ExecuteMessageReceiveCond(msg, msgReceive);
                SisKeySubscribersState keySubscribers = null;
                if ((receive != null) && (receive.MessageCount() > 0))
                {
                    keySubscribers = new SisKeySubscribersState(isNr);
                    receive.Messages.ForEach(delegate(ICMessage message)
                    {
                        if (message.Data[0] == (byte)SubType.KeySubscribersState)
                        {
                            keySubscribers.Add(new SisKeySubscriberState(message.Data, 1));
                        }
                    });
                }
                return keySubscribers;
            }
        }

        /// <summary>
        /// Prüfen ob von dem SisKeySubscriber eine Verbindung aufgebaut werden kann
        /// Return-Value: Wenn true, ist eine Verbindung möglich - Wird false zurückgegeben ist eine Verbindung nicht möglich
        /// </summary>
        /// <param name="subscriberCallNr"></param>
        /// <returns></returns>
        public bool GetIsPossibleSisKeySubscriber(string subscriberCallNr)
        {
            // Sends the call number left-padded with 'F' to eight characters, so "1234" becomes
            // "FFFF1234"; longer numbers are sent unchanged. The return value only reports whether
            // sending succeeded, and no answer is read here. A null call number throws at PadLeft.
            lock (lockObjectGetIsPossibleSISKeySubscriber)
            {
                string nameOfMethod = MethodInfo.GetCurrentMethod().Name;
                IMessage msg = InterfaceDefinition.GetSendMessage(nameOfMethod);
                string call_Nr = subscriberCallNr.PadLeft(8, 'F');

                if (msg == null)
                {
                    // Unlike the other methods, a missing template here returns false without
                    // setting Error.
                    return false;
                }

                msg.SetParamValue(new MessageParamValueString("RR", call_Nr));

                return ExecuteMessageNoAnswer(msg);
            }
        }
        /// <summary>
        /// Baseband Runtime-Key pro Gerät abfragen
        /// </summary>
        /// <param name="isNr"></param>
        /// <returns></returns>
        public ISisDeviceRuntimeKey GetSisRuntimeKey(IISNr isNr)
        {
            // Same flow as GetSisMasterState. The extra true argument is passed only on this path;
            // DeviceCopyProtection builds its key without it.
            lock (lockObjectGetSisRuntimeKey)
            {
                IDataReceived receive = SendSisMaster(isNr, SubType.RuntimeKey);
                if ((receive != null) && (receive.MessageCount() > 0))
                {
                    return new SisDeviceRuntimeKey(receive.Messages[0].Data, 1, true);
                }
                return null;
            }
        }

        /// <summary>
        /// Einstellungen der Kopierschutzprozedur abfragen
        /// </summary>
        /// <param name="isNr"></param>
        /// <returns></returns>
        public ISisCopyProtectionSettings GetCopyProtectionSettings(IISNr isNr)
        {
            // Returns the settings parsed from offset 1 of the first reply message, or null.
            // GetCopyProtectionStateInfos depends on NumberOfStates from this result.
            lock (lockObjectGetCopyProtectionSettings)
            {
                IDataReceived receive = SendSisMaster(isNr, SubType.CopyProtectionSettings);
                if ((receive != null) && (receive.MessageCount() > 0))
                {
                    return new SisCopyProtectionSettings(isNr, receive.Messages[0].Data, 1);
                }
                return null;
            }         
        }

        /// <summary>
        /// Information and result to a Status Copyprotection
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public ISisCopyProtectionStateInfo GetCopyProtectionStateInfo(IISNr isNr, SisSetupState state)
        {
            // The state's numeric value is sent as a single hex-formatted byte of payload, so one
            // request fetches the info for exactly one state.
            lock (lockObjectGetCopyProtectionStateInfo)
            {
                IDataReceived receive = SendSisMaster(isNr, SubType.CopyProtectionStateInfo, Lanbevel.Utils.Functions.Conversions.ByteToHexString((byte)state));
                if ((receive != null) && (receive.MessageCount() > 0))
                {
                    return new SisCopyProtectionStateInfo(isNr, receive.Messages[0].Data, 1);
                }
                return null;
            }
        }
        
        /// <summary>
        /// All information and result to all Status Copyprotection need SubModule GetCopyProtectionSettings and GetCopyProtectionStateInfo.
        /// </summary>
        /// <param name="isNr"></param>
        /// <returns></returns>
        public ISisCopyProtectionStateInfos GetCopyProtectionStateInfos(IISNr isNr)
        {
            // Takes lockObjectGetCopyProtectionStateInfo and then calls
            // GetCopyProtectionStateInfo, which locks the same object again; this works because
            // Monitor locks are reentrant. It fetches the settings and then states 0 to
            // NumberOfStates-1, so three states cost four requests in total. Any failure returns
            // null and discards what was already collected. Zero states yields an empty collection
            // that still holds the settings.
            lock (lockObjectGetCopyProtectionStateInfo)
            {
                ISisCopyProtectionSettings settings = GetCopyProtectionSettings(isNr);
                if (settings == null)
                {
                    return null;
                }

                ISisCopyProtectionStateInfos stateInfos = new SisCopyProtectionStateInfos(settings);
                for (byte numberOfState = 0; numberOfState < settings.NumberOfStates; numberOfState++)
                {
                    ISisCopyProtectionStateInfo stateInfo = GetCopyProtectionStateInfo(isNr, (SisSetupState)numberOfState);
                    if (stateInfo == null)
                    {
                        return null;
                    }
                    stateInfos.Add(stateInfo);
                }
                return stateInfos;
            }
        }

        /// <summary>
        /// Runs two round trips. The first, a generic SendSisMaster request, continues only when
        /// the byte after the echoed subtype is 0. The second uses this method's own template with
        /// the same subtype, and all of its reply messages are sorted into pending MAC records or
        /// runtime keys. Every failure returns null.
        /// </summary>
        public ISisPendingActivationData GetSisPendingActivationData(IISNr isNr)
        {
            lock (lockObjectGetPendingActivationData)
            {
                IDataReceived receive = SendSisMaster(isNr, SubType.PendingActivationData);
                if ((receive != null) && (receive.MessageCount() > 0) && (receive.Messages[0].Data[1] == 0))
                {
                    IMessage msg;
                    IMessage msgReceive;
                    if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out msg, out msgReceive))
                    {
                        Error = CommunicationError.CanNotGetSendOrReceiveMessage;
                        return null;
                    }
                    ushort trid = GetNextRandomNumber();
                    msg.SetParamValue(new MessageParamValueIS("IS", isNr));
                    msg.SetParamValue(new MessageParamValueWord("TRID", trid));
                    msg.SetParamValue(new MessageParamValueByte("ST", (byte)SubType.PendingActivationData));

                    if (msgReceive != null)
                    {
                        msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                        msgReceive.SetParamValue(new MessageParamValueWord("TRID", trid));
                        msgReceive.SetParamValue(new MessageParamValueByte("ST", (byte)SubType.PendingActivationData));
                    }

                    IDataReceived res = ExecuteMessageReceiveCond(msg, msgReceive);
                    if ((res != null) && (res.MessageCount() > 0))
                    {
                        ISisPendingActivationData pendingActivationData = new SisPendingActivationData(isNr);
                        res.Messages.ForEach(delegate(ICMessage message)
                         {
                             // Bytes 2 and 3 are combined as Data[2]*100 + Data[3]; for example 0
                             // and 5 give 5, and 1 and 0 give 100. Any positive result files the
                             // message as a pending MAC record, and zero files it as a runtime
                             // key. Messages in this second reply are not filtered by subtype.
                             if ((message.Data[2] * 100 + message.Data[3]) > 0)
                             {
                                 //third and fourth byte of data => number of remaining entries, if > 0 => data contains pending mac address records
                                 pendingActivationData.AddPendingMacAddress(message.Data);
                             }
                             else
                             {
                                 pendingActivationData.AddRuntimeKey(message.Data);
                             }
                         });
                        return pendingActivationData;
                    }
                }
                return null;
            }
        }
        #endregion
        #region Master-Master Functions

        /// <summary>
        /// Sende ein Master-File 
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="subType"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public IDataReceived SendSisMaster(IISNr isNr, byte subType, string data)
        {
            // Public entry point using the template named "SendSisMaster". The numeric subtype and
            // payload go straight to the core overload, which returns the reply only if it echoes
            // the subtype.
            lock (lockObjectSendSisMaster)
            {
                IMessage msg, msgReceive;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out msg, out msgReceive))
                {
                    Error = CommunicationError.CanNotGetSendOrReceiveMessage;
                    return null;
                }
                return SendSisMaster(msg, msgReceive, isNr, subType, data);
            }
        }

        /// <summary>
        ///  Es wird ein Download eines Update-Paketes von einem sftp-Server in der SIS gestarten.
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="url"></param>
        /// <param name="user"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool StartSftpDownload(IISNr isNr, string url, string user, string password)
        {
            // The URL, user and password are each converted to a hex string before sending. Only
            // the send result is returned, and no reply is read here.
            lock (lockObjectStartSftpDownload)
            {
                IMessage msg = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name); ;
                if (msg == null)
                {
                    Error = CommunicationError.CanNotGetSendOrReceiveMessage;
                    return false;
                }
                ushort trid = GetNextRandomNumber();
                msg.SetParamValue(new MessageParamValueIS("IS", isNr));
                msg.SetParamValue(new MessageParamValueWord("TRID", trid));
                msg.SetParamValue(new MessageParamValueByte("ST", (byte)SubType.SftpDownload));
                msg.SetParamValue(new MessageParamValueString("URL", Lanbevel.Utils.Functions.Conversions.UnicodeToHexString(url)));
                msg.SetParamValue(new MessageParamValueString("USER", Lanbevel.Utils.Functions.Conversions.UnicodeToHexString(user)));
                msg.SetParamValue(new MessageParamValueString("PWD", Lanbevel.Utils.Functions.Conversions.UnicodeToHexString(password)));

                return ExecuteMessageNoAnswer(msg);
            }
        }

        /// <summary>
        /// This message shall be used to inform a SIS Master about the number of objects which are stored on this master for a specified SIS. 
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="countOfObjects"></param>
        /// <returns></returns>
        public bool CountOfMasterDataToSend(IISNr isNr, ushort countOfObjects)
        {
            // Sends IS, TRID and a 16-bit COUNT, with no ST. Only the send result is returned.
            lock (lockObjectCountOfMasterDataToSend)
            {
                IMessage msg = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name); 
                if (msg == null)
                {
                    Error = CommunicationError.CanNotGetSendOrReceiveMessage;
                    return false;
                }
                ushort trid = GetNextRandomNumber();
                msg.SetParamValue(new MessageParamValueIS("IS", isNr));
                msg.SetParamValue(new MessageParamValueWord("TRID", trid));
                msg.SetParamValue(new MessageParamValueWord("COUNT", countOfObjects));

                return ExecuteMessageNoAnswer(msg);
            }
        }

        /// <summary>
        /// This message shall be used to send the stored SIS Master data object, which data are requested from a SIS. 
        /// It is possible to send more then one message. The function returns just when all data are sent.
        /// For indication of the end of transmission the message type bit “DataMore” in the protocol header is set to value 0.
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="dataLength"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SendMasterObject(IISNr isNr, ushort dataLength, string data)
        {
            // LENGTH is the caller's count as upper-case hex padded to four digits, so 300 becomes
            // "012C". It is not checked against data. Each call sends exactly one message with the
            // given data.
            lock (lockObjectSendMasterObject)
            {
                IMessage msg = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name); 
                if (msg == null)
                {                    
                    Error = CommunicationError.CanNotGetSendOrReceiveMessage;
                    return false;
                }
                ushort trid = GetNextRandomNumber();
                string length = dataLength.ToString("X").PadLeft(4, '0');
                msg.SetParamValue(new MessageParamValueIS("IS", isNr));
                msg.SetParamValue(new MessageParamValueWord("TRID", trid));
                msg.SetParamValue(new MessageParamValueString("LENGTH", length));
                msg.SetParamValue(new MessageParamValueString("DATA", data));
                return ExecuteMessageNoAnswer(msg);
            }
        }

        /// <summary>
        /// This message shall be sent by a SIS to indicate to a SIS Master, that all stored data objects can be requested from the SIS master. 
        /// The receipt of this message can be confirmed by the singal confirmation.
        /// </summary>
        /// <param name="isNr"></param>
        /// <returns></returns>
        public bool StartReceiveSisMasterObjects(IISNr isNr)
        {
            // Carries only IS and TRID, with no subtype or payload. Only the send result is
            // returned.
            lock (lockObjectStartReceiveSisMasterObjects)
            {
                IMessage msg = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name); 
                 if (msg == null)
                {
                    Error = CommunicationError.CanNotGetSendOrReceiveMessage;
                    return false;
                }
                ushort trid = GetNextRandomNumber();
                msg.SetParamValue(new MessageParamValueIS("IS", isNr));
                msg.SetParamValue(new MessageParamValueWord("TRID", trid));

                return ExecuteMessageNoAnswer(msg);
            }
        }

        /// <summary>
        /// This function requests the number of new stored data objects from SIS Master. The function returns when all data are received.
        /// </summary>
        /// <param name="isNr"></param>
        /// <returns></returns>
        public ISisCountOfObjectsToReceive CountOfSisMasterObjectsToReceive(IISNr isNr)
        {
             // The request has no ST, but the expected reply is stamped with the literal subtype
             // 12, and the first reply byte must also be 12. Any other reply yields null.
             lock (lockObjectCountOfSisMasterObjectsToReceive)
             {
                IMessage msg, msgReceive;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out msg, out msgReceive))
                {
                    Error = CommunicationError.CanNotGetSendOrReceiveMessage;
                    return null;
                }
                ushort trid = GetNextRandomNumber();

                msg.SetParamValue(new MessageParamValueIS("IS", isNr));
                msg.SetParamValue(new MessageParamValueWord("TRID", trid));

                if (msgReceive != null)
                {
                    msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                    msgReceive.SetParamValue(new MessageParamValueWord("TRID", trid));
                    msgReceive.SetParamValue(new MessageParamValueByte("ST", (byte)12));
                }
                
                IDataReceived receive = ExecuteMessageReceiveCond(msg, msgReceive);
                SisCountOfObjectsToReceive countOfObjectsToReceive = null;
                if ((receive != null) && (receive.MessageCount() > 0))
                {
                    byte[] data = receive.Messages[0].Data;
                    if (data[0] == 12)
                    {
                        // Bytes 3 to 6 are each written as two hex digits and the string is parsed
                        // as decimal by Convert.ToUInt32. For example, 0x12 0x34 0x56 0x78 gives
                        // "12345678", which becomes 12345678. A byte containing hex digits A to F
                        // makes the parse throw FormatException, which is not caught here.
                        string subscribers = data[3].ToString("X").PadLeft(2, '0') +
                                                                    data[4].ToString("X").PadLeft(2, '0') +
                                                                    data[5].ToString("X").PadLeft(2, '0') +
                                                                    data[6].ToString("X").PadLeft(2, '0');
                        // The array {data[2], data[1]} makes BitConverter read data[1] as the high
                        // byte on a little-endian machine; for example, 0x01 and 0x2C give 300.
                        countOfObjectsToReceive = new SisCountOfObjectsToReceive(BitConverter.ToUInt16(new byte[] { data[2], data[1] }, 0), Convert.ToUInt32(subscribers), isNr);
                    }
                }
                return countOfObjectsToReceive;
             }
        }
        #endregion

        #region Event functions

        /// <summary>
        /// DataCount event function of SFTP Download
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="data"></param>
        public void SftpDownloadResponse(IMessage msg, IDataReceived data)
        {
            // Nothing is parsed unless someone subscribes. The header bytes named by the message
            // template are stripped from data in place, and only the first message is read: byte 0
            // as IS number, byte 6 as download state, and bytes 5 and 7 as extra values.
            if (OnSftpDownload != null)
            {
                data.RemoveHeaderBytesFromMessages(msg.HeaderBytesToRemove);
                if (data.MessageCount() > 0)
                {
                    byte[] casted = data.Messages[0].Data;
                    OnSftpDownload(this, new SftpDownloadEventArgs(new ISNr(casted[0]), casted[5], (SisDownloadState)(casted[6]), casted[7]));
                }
            }
        }

        /// <summary>
        /// Event function of the PossibleKeySubscriberResponse-Message
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="data"></param>
        public void IsPossibleKeySubscriberResponse(IMessage msg, IDataReceived data)
        {
            // The first four data bytes form the call number, after the header is stripped. The
            // event fires only when byte 4 is one of the five listed values, and any other value
            // is dropped silently.
            if (OnIsPossibleKeySubscriber != null)
            {
                data.RemoveHeaderBytesFromMessages(msg.HeaderBytesToRemove);
                if (data.MessageCount() > 0)
                {
                    byte[] casted = data.Messages[0].Data;
                    CallNr cNr = new CallNr(Numbers.ToDWord(casted, 0, 4));
                    if ((casted[4] == 0x03) ||
                        (casted[4] == 0x13) ||
                        (casted[4] == 0x33) ||
                        (casted[4] == 0x21) ||
                        (casted[4] == 0x23))
                    {
                        OnIsPossibleKeySubscriber(this, new IsPossibleKeySubscriberEventArgs(cNr.Number));
                    }
                }
            }
        }

        /// <summary>
        /// Function which triggers an event when a MasterObject was received.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="data"></param>
        public void SisMasterObjectReceived(IMessage msg, IDataReceived data)
        {
            // Reads the raw message without removing header bytes. The transaction id is
            // big-endian in bytes 4 and 5, so 0x00 and 0x2A give 42. The event fires only for a
            // non-zero TRID with byte 6 equal to 0x0B.
            try
            {
                if (this.OnSISMasterObjectReceived == null || data == null || data.MessageCount() == 0)
                {
                    return;
                }
                byte[] receivedBytes = data.Messages[0].Data;

                ushort TRID = BitConverter.ToUInt16(new byte[] { receivedBytes[5], receivedBytes[4] }, 0);
                // Bytes 7 and 8 are read big-endian, and a value of at most 230 sets the flag;
                // 0x00E6 (230) gives true and 231 gives false.
                bool more = BitConverter.ToUInt16(new byte[] { receivedBytes[8], receivedBytes[7] }, 0) <= 230;

                if (TRID > 0 && receivedBytes[6] == 0x0B)
                {
                    this.OnSISMasterObjectReceived(this, new SisMasterObjectReceivedEventArgs(TRID, data, more));
                }
            }
            catch (Exception e)
            {
                //Errorhandling durchführen...
                Debug.Write(e.Message);
                // Covers too-short messages too: an IndexOutOfRangeException from the byte reads
                // above ends up here and is logged as an error.
                Logger.Error("Exception in methode \"SisMasterObjectReceived\": " + e);
            }
        }

        /// <summary>
        /// Function which triggers an event when the SIS Master directory was received.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="data"></param>
        public void SisDirectoryReceived(IMessage msg, IDataReceived data)
        {
            // An absent subscriber or an empty message list is logged as an error and ignored.
            // Exceptions thrown in this method are not caught here and reach the catch in
            // msgLayer_OnReceiveMsg.
            if (this.OnSISMasterDirectoryReceived == null || data.MessageCount() <= 0)
            {
                Logger.Error("Method \"SisMsgs.SisDirectoryReceived\": An object is null!");
                return;
            }

            byte[] receivedBytes = data.Messages[0].Data;

            // The highest index read below is 17, so at least 18 bytes are required.
            if (receivedBytes.Length < 18)
            {
                Logger.Error("Method \"SisMsgs.SisDirectoryReceived\": The request is too short!");
                return;
            }

            ushort TRID = BitConverter.ToUInt16(new byte[] { receivedBytes[5], receivedBytes[4] }, 0);
            ushort more = BitConverter.ToUInt16(new byte[] { receivedBytes[8], receivedBytes[7] }, 0);
            // BitConverter.ToUInt32 reads only the first four bytes of this eight-byte array, so
            // the id is bytes 9 to 12, little-endian. For example, 0x40 0x42 0x0F 0x00 gives
            // 1000000.
            uint master_id = BitConverter.ToUInt32(new byte[] { receivedBytes[9], receivedBytes[10], receivedBytes[11], receivedBytes[12], receivedBytes[13], receivedBytes[14], receivedBytes[15], receivedBytes[16] }, 0);
            ushort number_of_entries = receivedBytes[17];
            // Same threshold as in SisMasterObjectReceived: a value of at most 230 in bytes 7 and
            // 8 sets the flag.
            bool moreBool = more <= 230;

            // The event fires only for a non-zero TRID with byte 6 equal to 0x0F.
            if (TRID > 0 && (receivedBytes[6] == 0x0F))
            {
                this.OnSISMasterDirectoryReceived(this, new SisMasterDirectoryReceivedEventArgs(TRID, master_id, number_of_entries, data, moreBool));
            }
        }
		#endregion
        #region Master-Master Functions
        /// <summary>
        /// Verwendung von SendSisMaster bei dem eine längeren Antwortzeit vorgesehen ist.
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="subType"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public IDataReceived SendSisMasterWaitLongerForResponse(IISNr isNr, byte subType, string data)
        {
            // Identical to the public SendSisMaster except for the template key, which is this
            // method's name. Any difference in waiting comes from the template stored under that
            // name, since no timeout is set here. It takes the same lock as SendSisMaster.
            lock (lockObjectSendSisMaster)
            {
                IMessage msg, msgReceive;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out msg, out msgReceive))
                {
                    Error = CommunicationError.CanNotGetSendOrReceiveMessage;
                    return null;
                }
                return SendSisMaster(msg, msgReceive, isNr, subType, data);
            }
        }

        /// <summary>
        /// Sende ein Master-File 
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="subType"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private IDataReceived SendSisMaster(IISNr isNr, SubType subType)
        {
            // Convenience overload for requests without payload: DATA is sent as an empty string.
            return SendSisMaster(isNr, subType, string.Empty);
        }
        private IDataReceived SendSisMaster(IISNr isNr, SubType subType, string data)
        {
            return SendSisMaster(isNr, (byte)subType, data);
        }
        /// <summary>
        /// Core request path, used without a lock of its own; its public callers hold
        /// lockObjectSendSisMaster. It sets IS, TRID, ST and DATA, stamps the receive template with
        /// the same IS, TRID and ST, and keeps the reply only if its first message is non-empty and
        /// starts with the subtype. A mismatch returns null without setting Error.
        /// </summary>
        private IDataReceived SendSisMaster(IMessage msg, IMessage msgReceive, IISNr isNr, byte subType, string data)
        {
            ushort trid = GetNextRandomNumber();
            msg.SetParamValue(new MessageParamValueIS("IS", isNr));
            msg.SetParamValue(new MessageParamValueWord("TRID", trid));
            msg.SetParamValue(new MessageParamValueByte("ST", subType));
            msg.SetParamValue(new MessageParamValueString("DATA", data));

            if (msgReceive != null)
            {
                msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgReceive.SetParamValue(new MessageParamValueWord("TRID", trid));
                msgReceive.SetParamValue(new MessageParamValueByte("ST", subType));
            }

            IDataReceived receive = ExecuteMessageReceiveCond(msg, msgReceive);
            if ((receive != null) && (receive.MessageCount() > 0) && (receive.Messages[0].Length > 0) && (receive.Messages[0].Data[0] == subType))
            {
                return receive;
            }
            return null;
        }

        /// <summary>
        /// Messagefunction to get SIS-Directory from master
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="masterId"></param>
        /// <returns></returns>
        public bool GetSisDirectory(IISNr isNr, uint masterId)
        {
            // Checks the template first and then the master id range, so 9999999 is rejected with
            // InvalidMessage. Ids in range are sent zero-padded to eight digits. Only the send
            // result is returned, and exceptions are logged and turned into false.
            try
            {
                lock (lockObjectGetSisDiretory)
                {
                    IMessage msg = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name);
                    if (msg == null)
                    {
                        Error = CommunicationError.CanNotGetSendOrReceiveMessage;
                        return false;
                    }
                    if (masterId < minValueOfSisSerialNo || masterId > maxValueOfSisSerialNo)
                    {
                        Error = CommunicationError.InvalidMessage;
                        return false;
                    }
                    ushort trid = GetNextRandomNumber();
                    string serial_number = masterId.ToString("D8");
                    msg.SetParamValue(new MessageParamValueIS("IS", isNr));
                    msg.SetParamValue(new MessageParamValueWord("TRID", trid));
                    msg.SetParamValue(new MessageParamValueString("SS", serial_number));
                    return ExecuteMessageNoAnswer(msg);
                }
            }
            catch (Exception e)
            {
                //Errorhandling durchführen...
                Debug.Write(e.Message);
                Logger.Error("Exception in methode \"GetSisDirectory\": " + e);
            }
            return false;
        }

        /// <summary>
        /// Sends a new GetSpecificObject message.
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="masterId"></param>
        /// <param name="tag"></param>
        /// <param name="address"></param>
        /// <param name="intercomServerNo"></param>
        /// <returns></returns>
        public IDataReceived GetSpecificSisObject(IISNr isNr, uint masterId, DataLineTag tag, byte address, byte intercomServerNo)
        {
            // Sends subtype 16 with the master id, tag byte, address and server number, and
            // returns the raw reply only if it starts with subtype 16. The master id is not
            // range-checked here; "D8" pads to at least eight digits but longer ids keep all their
            // digits. Exceptions are logged and yield null.
            try
            {
                lock (lockObjectGetSpecificSisObject)
                {
                    IMessage msg, msgReceive;
                    byte subtype = getSisObjectSubType;
                    if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out msg, out msgReceive))
                    {
                        Error = CommunicationError.CanNotGetSendOrReceiveMessage;
                        return null;
                    }

                    ushort trid = GetNextRandomNumber();
                    string serial_number = masterId.ToString("D8");
                    msg.SetParamValue(new MessageParamValueIS("IS", isNr));
                    msg.SetParamValue(new MessageParamValueWord("TRID", trid));
                    msg.SetParamValue(new MessageParamValueString("SS", serial_number));
                    msg.SetParamValue(new MessageParamValueByte("TT", (byte)(tag)));
                    msg.SetParamValue(new MessageParamValueByte("ST", subtype));
                    msg.SetParamValue(new MessageParamValueByte("AD", address));
                    msg.SetParamValue(new MessageParamValueByte("ZZ", intercomServerNo));

                    if (msgReceive != null)
                    {
                        msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                        msgReceive.SetParamValue(new MessageParamValueWord("TRID", trid));
                        msgReceive.SetParamValue(new MessageParamValueByte("ST", subtype));
                    }

                    IDataReceived receive = ExecuteMessageReceiveCond(msg, msgReceive);
                    if ((receive != null) && (receive.MessageCount() > 0) && (receive.Messages[0].Length > 0) && (receive.Messages[0].Data[0] == subtype))
                    {
                        return receive;
                    }

                    return null;
                }
            }
            catch (Exception e)
            {
                //Errorhandling durchführen...
                Debug.Write(e.Message);
                Logger.Error("Exception in methode \"GetSpecificSisObject\": " + e);
            }
            return null;
        }

        /// <summary>
        /// This function sends the DeleteFile-Message
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="commandToExecute"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SendLegacyMasterRemoteDeleteCommand(IISNr isNr, string commandToExecute, string data)
        {
            // Uses the "SendLegacyMasterRemoteCommand" template and sends only the command, with
            // sequence number "0000"; no data segments or end message follow. Success means the
            // last byte of the first reply message is 0.
            lock (lockObjectSendLegacyMasterData)
            {
                IMessage msgRC, msgRCReceive;
                if (!InterfaceDefinition.GetSendAndReceiveMessage("SendLegacyMasterRemoteCommand", out msgRC, out msgRCReceive))
                {
                    Error = CommunicationError.CanNotGetSendOrReceiveMessage;
                    return false;
                }
                if (msgRC == null)
                {
                    return false;
                }

                ushort trid = GetNextRandomNumber();
                int seqNr = 0;
                // Sequence numbers are upper-case hex padded to four digits, so 0 is "0000" and 10
                // is "000A".
                string sq_nr = seqNr.ToString("X").PadLeft(4, '0');
                msgRC.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgRC.SetParamValue(new MessageParamValueWord("TRID", trid));
                msgRC.SetParamValue(new MessageParamValueString("SEQUENCENR", sq_nr));
                msgRC.SetParamValue(new MessageParamValueString("DATA", commandToExecute));
                if (msgRCReceive != null)
                {
                    msgRCReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                    msgRCReceive.SetParamValue(new MessageParamValueWord("TRID", trid));
                }

                IDataReceived res = ExecuteMessageReceiveCond(msgRC, msgRCReceive);
                if (res == null)
                {
                    return false;
                }

                byte[] bytes = res.Messages[0].Data;
                if (bytes[(bytes.Length - 1)] > 0)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// This function sends the FileSend and FileData messages to SIS
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="commandToExecute"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SendLegacyMasterRemoteCommand(IISNr isNr, string commandToExecute, string data)
        {
            // Runs three phases under one TRID: the command with sequence 0, the data in chunks of
            // at most 228 characters with sequences 1 to n, then an end message with sequence n+1.
            // For example, 500 characters give chunks of 228, 228 and 44 with sequences 1, 2 and
            // 3, and the end message gets "0004". Any null reply or non-zero last status byte
            // returns false at once, and no end message is sent in that case.
            lock (lockObjectSendLegacyMasterData)
            {
                IMessage msgRC, msgRCReceive;
                if (!InterfaceDefinition.GetSendAndReceiveMessage("SendLegacyMasterRemoteCommand", out msgRC, out msgRCReceive))
                {
                    Error = CommunicationError.CanNotGetSendOrReceiveMessage;
                    return false;
                }
                if (msgRC == null)
                {
                    return false;
                }

                ushort trid = GetNextRandomNumber();
                int seqNr = 0;
                string sq_nr = seqNr.ToString("X").PadLeft(4, '0');
                msgRC.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgRC.SetParamValue(new MessageParamValueWord("TRID", trid));
                msgRC.SetParamValue(new MessageParamValueString("SEQUENCENR", sq_nr));
                msgRC.SetParamValue(new MessageParamValueString("DATA", commandToExecute));
                if (msgRCReceive != null)
                {
                    msgRCReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                    msgRCReceive.SetParamValue(new MessageParamValueWord("TRID", trid));
                }

                IDataReceived res = ExecuteMessageReceiveCond(msgRC, msgRCReceive);
                if (res == null)
                {
                    return false;
                }

                // The command is rejected when the final byte of the reply is non-zero.
                byte[] bytes = res.Messages[0].Data;
                if (bytes[(bytes.Length - 1)] > 0)
                {
                    return false;
                }
                seqNr++;

                // This template object is reused for every segment; only SEQUENCENR and DATA are
                // overwritten in each pass.
                IMessage msgRd, msgRdReceive;
                if (!InterfaceDefinition.GetSendAndReceiveMessage("SendLegacyMasterData", out msgRd, out msgRdReceive))
                {
                    Error = CommunicationError.CanNotGetSendOrReceiveMessage;
                    return false;
                }
                if (msgRd == null)
                {
                    return false;
                }
                msgRd.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgRd.SetParamValue(new MessageParamValueWord("TRID", trid));

                // Building the list enumerates ChunksUpto immediately, so null data throws here.
                // Empty data gives no segments, and the end message then carries sequence "0001".
                List<string> segmentedData = new List<string>(ChunksUpto(data, 228));
                foreach (string dataSegment in segmentedData)
                {
                    sq_nr = seqNr.ToString("X").PadLeft(4, '0');
                    msgRd.SetParamValue(new MessageParamValueString("SEQUENCENR", sq_nr));
                    msgRd.SetParamValue(new MessageParamValueString("DATA", dataSegment));

                    if (msgRdReceive != null)
                    {
                        msgRdReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                        msgRdReceive.SetParamValue(new MessageParamValueWord("TRID", trid));
                    }

                    IDataReceived resSendData = ExecuteMessageReceiveCond(msgRd, msgRdReceive);
                    if (resSendData == null)
                    {
                        return false;
                    }

                    bytes = resSendData.Messages[0].Data;
                    if (bytes[(bytes.Length - 1)] > 0)
                    {
                        return false;
                    }
                    seqNr++;
                }

                IMessage msgEnd, msgEndReceive;
                if (!InterfaceDefinition.GetSendAndReceiveMessage("EndSendLegacyMasterData", out msgEnd, out msgEndReceive))
                {
                    Error = CommunicationError.CanNotGetSendOrReceiveMessage;
                    return false;
                }
                if (msgEnd == null)
                {
                    return false;
                }
                // seqNr is now one past the last data segment, giving the end message the next
                // number in the sequence.
                sq_nr = seqNr.ToString("X").PadLeft(4, '0');
                msgEnd.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgEnd.SetParamValue(new MessageParamValueWord("TRID", trid));
                msgEnd.SetParamValue(new MessageParamValueString("SEQUENCENR", sq_nr));

                if (msgEndReceive != null)
                {
                    msgEndReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                    msgEndReceive.SetParamValue(new MessageParamValueWord("TRID", trid));
                }

                IDataReceived resSendEnd = ExecuteMessageReceiveCond(msgEnd, msgEndReceive);
                if (resSendEnd == null)
                {
                    return false;
                }
                // Here the status is read from the last reply message, not the first. An empty
                // message list counts as failure, while a zero-length last message counts as
                // success.
                if (resSendEnd.Messages != null && resSendEnd.Messages.Count > 0)
                {
                    bytes = resSendEnd.Messages[resSendEnd.Messages.Count - 1].Data;
                    if (bytes.Length != 0 && bytes[(bytes.Length - 1)] > 0)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// This Fct. sends the FileSend message to SIS to start file reception on SIS-Master.
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="commandToExecute"></param>
        /// <returns></returns>
        public IDataReceived ReceiveLegacyMasterData(IISNr isNr, string commandToExecute)
        {
            // Sends the receive command with sequence "0000" under the
            // "ReceiveLegacyMasterRemoteCommand" template. It returns the raw reply when the first
            // message is non-empty, without inspecting any status byte, and null otherwise.
            lock (lockObjectReceiveLegacyMasterData)
            {
                IMessage msgRC, msgRCReceive;
                if (!InterfaceDefinition.GetSendAndReceiveMessage("ReceiveLegacyMasterRemoteCommand", out msgRC, out msgRCReceive))
                {
                    Error = CommunicationError.CanNotGetSendOrReceiveMessage;
                    return null;
                }
                if (msgRC == null)
                {
                    return null;
                }

               
                ushort trid = GetNextRandomNumber();
                string sq_nr = "0000";
                msgRC.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgRC.SetParamValue(new MessageParamValueWord("TRID", trid));
                msgRC.SetParamValue(new MessageParamValueString("SEQUENCENR", sq_nr));
                msgRC.SetParamValue(new MessageParamValueString("DATA", commandToExecute));
                if (msgRCReceive != null)
                {
                    msgRCReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                    msgRCReceive.SetParamValue(new MessageParamValueWord("TRID", trid));
                }

                IDataReceived res = ExecuteMessageReceiveCond(msgRC, msgRCReceive) ;
                if ((res != null) && (res.MessageCount() > 0) && (res.Messages[0].Length > 0))
                {
                    return res;
                }
                return null;
            }
        }
        #endregion
        /// <summary>
        /// Lazily splits a string into consecutive pieces of at most maxChunkSize characters;
        /// "ABCDEFG" with 3 gives "ABC", "DEF" and "G". An empty string yields nothing.
        /// maxChunkSize must be positive, because 0 never advances the loop.
        /// </summary>
        private IEnumerable<string> ChunksUpto(string str, int maxChunkSize)
        {
            for (int i = 0; i < str.Length; i += maxChunkSize)
                yield return str.Substring(i, Math.Min(maxChunkSize, str.Length - i));
        }
        #endregion //Methods
    }
}
