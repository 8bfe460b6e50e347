using System;
using System.Collections.Generic;
using System.Reflection;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.ProtocolLayer;
using Lanbevel.Utils.Functions;
using log4net;
using IAddress = Lanbevel.Communication.Common.DataTypes.IAddress;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Implements all IS messages.
    /// </summary>
    internal sealed class ISMsgs : MessagesBase, IISMsgs
    {
        /// <summary>
        /// Object for logging.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        /// <summary>
        /// Instance of ISMsgs
        /// </summary>
        private static ISMsgs instance = null;

        /// <summary>
        /// NVRam type standard
        /// </summary>
        public const byte NV_STANDARD = 32; //0x20

        /// <summary>
        /// NVRam type extended
        /// </summary>
        public const byte NV_EXTENDED = 34; //0x22

        // Reply length of GetOnlineSubscribers: servers with internal messages answer shorter.
        private const byte INTERNAL_MSG_LENGTH = 0x20;
        private const byte LONG_MSG_LENGTH = 0x40;

        #region LockObjects

        /// <summary>
        /// Ensures that only one thread sends. Init object.
        /// </summary>
        private static object lockObjectInit = new object();

        /// <summary>
        /// Ensures that only one thread sends. Restart object.
        /// </summary>
        private static object lockObjectRestart = new object();

        /// <summary>
        /// Ensures that only one thread sends. GetOnlineIS object.
        /// </summary>
        private static object lockObjectGetOnlineISs = new object();

        /// <summary>
        /// Ensures that only one thread sends. GetOnlineStations object.
        /// </summary>
        private static object lockObjectGetOnlineSubscribers = new object();

        /// <summary>
        /// Ensures that only one thread sends. MemRead object.
        /// </summary>
        private static object lockObjectMemRead = new object();

        /// <summary>
        /// Ensures that only one thread sends. MemRead2 object.
        /// </summary>
        private static object lockObjectMemRead2 = new object();

        /// <summary>
        /// Ensures that only one thread sends. MemWrite object.
        /// </summary>
        private static object lockObjectMemWrite = new object();

        /// <summary>
        /// Ensures that only one thread sends. GetInputAddresses object.
        /// </summary>
        private static object lockObjectGetInputAddresses = new object();

        /// <summary>
        /// Ensures that only one thread sends. GetStationInputDetails object.
        /// </summary>
        private static object lockObjectGetStationInputDetails = new object();

        /// <summary>
        /// Ensures that only one thread sends. GetInputDetails object.
        /// </summary>
        private static object lockObjectGetInputDetails = new object();

        /// <summary>
        /// Ensures that only one thread sends. SetLoudness object.
        /// </summary>
        private static object lockObjectSetLoudness = new object();

        /// <summary>
        /// Ensures that only one thread sends. GetCardFromSlot object.
        /// </summary>
        private static object lockObjectCardFromSlot = new object();

        /// <summary>
        /// Ensures that only one thread sends. GetStationFromSlotPosition object.
        /// </summary>
        private static object lockObjectStationFromSlotPosition = new object();

        /// <summary>
        /// Ensures that only one thread sends. NVRecordWrite object.
        /// </summary>
        private static object lockObjectNVRecordWrite = new object();

        /// <summary>
        /// Ensures that only one thread sends. NVRecordRead object.
        /// </summary>
        private static object lockObjectNVRecordRead = new object();

        /// <summary>
        /// Ensures that only one thread sends. NVRamWrite object.
        /// </summary>
        private static object lockObjectNVRamWrite = new object();

        /// <summary>
        /// Ensures that only one thread sends. NVRamWriteEx object.
        /// </summary>
        private static object lockObjectNVRamWriteEx = new object();

        /// <summary>
        /// Ensures that only one thread sends. NVRamRead object.
        /// </summary>
        private static object lockObjectNVRamRead = new object();

        /// <summary>
        /// Ensures that only one thread sends. NVDirRead object.
        /// </summary>
        private static object lockObjectNVDirRead = new object();

        /// <summary>
        /// Ensures that only one thread sends. ShortNVDirRead object.
        /// </summary>
        private static object lockObjectShortNVDirRead = new object();

        /// <summary>
        /// Ensures that only one thread sends. GetSoftwareVersion object.
        /// </summary>
        private static object lockObjectSoftwareVersion = new object();

        /// <summary>
        /// Ensures that only one thread sends. ReadOnlineDataCallNr object.
        /// </summary>
        private static object lockObjectReadOnlineDataCallNr = new object();

        /// <summary>
        /// Ensures that only one thread sends. ReadOnlineData object.
        /// </summary>
        private static object lockObjectReadOnlineData = new object();

        /// <summary>
        /// Ensures that only one thread sends. GetCPUObject object.
        /// </summary>
        private static object lockObjectCPUObject = new object();

        /// <summary>
        /// Ensures that only one thread sends. GetComment object.
        /// </summary>
        private static object lockObjectComment = new object();

        /// <summary>
        /// Ensures that only one thread sends. GetAddressForCallNr object.
        /// </summary>
        private static object lockObjectGetAddressForCallNr = new object();

        /// <summary>
        /// Ensures that only one thread sends. WriteCpuData object.
        /// </summary>
        private static object lockObjectWriteCPUData = new object();

        /// <summary>
        /// Ensures that only one thread sends. WriteComment object.
        /// </summary>
        private static object lockObjectWriteComment = new object();

        /// <summary>
        /// Ensures that only one thread sends. GetRemoteStation object.
        /// </summary>
        private static object lockObjectGetRemoteStation = new object();

        /// <summary>
        /// Ensures that only one thread sends. Alive object.
        /// </summary>
        private static object lockObjectAlive = new object();

        /// <summary>
        /// Ensures that only one thread sends. WatchdogAnswer object.
        /// </summary>
        private static object lockObjectWatchdogAnswer = new object();

        /// <summary>
        /// Ensures that only one thread sends. SendIcxChallengeResponse object.
        /// </summary>
        private static object lockObjectSendIcxChallengeResponse = new object();

        /// <summary>
        /// Ensures that only one thread sends. ConfigProcessingState object.
        /// </summary>
        private static object lockObjectConfigProcessingState = new object();

        #endregion LockObjects

        /// <summary>
        /// Singleton-Constructor of ISMsgs.
        /// </summary>
        /// <param name="msgLayer">MessageLayer as Dependency Injection.</param>
        /// <param name="protocol">XML Protocol.</param>
        private ISMsgs(IMessageLayerInternals msgLayer, IProtocolLayer protocol)
            : base(msgLayer, protocol, true)
        {
            // The interface definition must be loaded before anything else, because the dependency
            // check and the converter assignment below both work on it.
            InterfaceDefinition = msgLayer.GetInterfaceDefinition(GetType());
            msgLayer.CheckDependentMessageInterfaces(GetDependentMessageInterfaces());
            InterfaceDefinition.ObjectConverter = new ObjectConverter();
            // Subscribing last means events only arrive once the interface definition and its
            // converter are in place.
            MsgLayer.OnReceiveMsg += msgLayer_OnReceiveMsg;
        }

        /// <summary>
        /// Creates ISMsgs or returns it if it is already created (Singleton).
        /// </summary>
        /// <param name="msgLayer">MessageLayer as Dependency Injection.</param>
        /// <param name="protocol">XML Protocol.</param>
        public static ISMsgs Create(IMessageLayerInternals msgLayer, IProtocolLayer protocol)
        {
            // Every caller shares this one instance. If construction throws, the error is only
            // logged and null is returned, so the next call tries to construct again.
            if (instance == null)
            {
                try
                {
                    instance = new ISMsgs(msgLayer, protocol);
                }
                catch (System.Exception ex)
                {
                    Logger.Info("Can't initialize MessageGroup " + typeof(ISMsgs).Name, ex);
                }
            }
            return instance;
        }

        /// <summary>
        /// Called after every received message.
        /// Checks if it is an event message and if, infokes method of corresponding event.
        /// </summary>
        /// <param name="receive">IDataReceived object.</param>
        private void msgLayer_OnReceiveMsg(IDataReceived receive)
        {
            // The base class decides once per received block whether it holds an event for this
            // group. CheckedNotMy stops the scan here.
            if (EventState == EventState.NotChecked)
            {
                DataReceiveEvent(receive);
            }
            if (EventState == EventState.CheckedNotMy)
            {
                EventState = EventState.NotChecked;
                return;
            }
            // The state is reset before the scan so the next received block is checked afresh.
            EventState = EventState.NotChecked;
            MethodInfo eventMethodInfo = null;
            object[] parameters = null;
         
            // One received block may hold several messages. Each one is matched on its own, and
            // each event handler gets a clone holding only that message's bytes.
            foreach (var bytes in receive.Messages)
            {
                string msg = receive.MessageToString(bytes);
                IMessage eventMessage = InterfaceDefinition.GetEventMessage(msg);
                if (eventMessage != null)
                {
                    eventMethodInfo = null;
                    parameters = null;
                    if (InterfaceDefinition.GetMethodAndParams(MsgLayer, eventMessage.Name, GetType(), out eventMethodInfo, out parameters))
                    {
                        // The parameters returned by the lookup are replaced: event methods always
                        // take (IMessage, IDataReceived).
                        parameters = new object[2];
                        parameters[0] = eventMessage;
                        parameters[1] = receive.Clone(bytes);
                        eventMethodInfo.Invoke(this, parameters);
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of all reachable IS.
        /// NVRamRead has to be done.
        /// </summary>
        /// <returns>List of reachable IS.</returns>
        public IOnlineIntercomServers GetOnlineIntercomServers()
        {
            lock (lockObjectGetOnlineISs)
            {
                MethodInfo methodInfo;
                object[] parameters;

                string methodName = MethodBase.GetCurrentMethod().Name;
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, methodName, GetType(), out methodInfo, out parameters))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                // This is set before sending so the handler records the number of the connected IS
                // from this answer.
                UpdateConnectedISNumber = true;
                IDataReceived receive = (IDataReceived)methodInfo.Invoke(this, parameters);
                IOnlineIntercomServers getOnlineISs = null;
                if (receive != null)
                {
                    getOnlineISs = new OnlineIntercomServers(receive);
                }
                return getOnlineISs;
            }
        }

        /// <summary>
        /// Gets a list of all reachable audio stations of one IS.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <returns>List of reachable audio station.</returns>
        public IOnlineSubscribers GetOnlineSubscribers(IISNr isNr)
        {
            lock (lockObjectGetOnlineSubscribers)
            {
                MethodInfo methodInfo;
                object[] parameters;
                string methodName = MethodBase.GetCurrentMethod().Name;
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, methodName, GetType(), out methodInfo, out parameters))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                // The server type decides the reply length, so a CPU object query goes out first.
                // It uses its own lock, so no deadlock arises here. If the query fails, no
                // subscriber request is sent.
                ICPUObject cpuObject = GetCPUObject(isNr);
                if (cpuObject == null)
                {
                    return null;
                }

                IntercomServerTypes type = (IntercomServerTypes)cpuObject.ISType;

                parameters[0] = isNr;
                // These server types answer with the internal message length. All other types use
                // the long length.
                if (type == IntercomServerTypes.Bendit || type == IntercomServerTypes.ISi100 || type == IntercomServerTypes.ExBox)
                {
                    parameters[2] = INTERNAL_MSG_LENGTH;
                }
                else
                {
                    parameters[2] = LONG_MSG_LENGTH;
                }

                IDataReceived receive = (IDataReceived)methodInfo.Invoke(this, parameters);

                IOnlineSubscribers getOnlineSubscribers = null;
                if (receive != null)
                {
                    getOnlineSubscribers = new OnlineSubscribers(receive, type);
                }
                return getOnlineSubscribers;
            }
        }

        /// <summary>
        /// Gets data of one remote ISS.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="address">AS address.</param>
        /// <returns>Remote station.</returns>
        public IRemoteStation GetRemoteStation(IISNr isNr, IAddress address)
        {
            lock (lockObjectGetRemoteStation)
            {
                MethodInfo methodInfo;
                object[] parameters;

                string methodName = MethodBase.GetCurrentMethod().Name;
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, methodName, GetType(), out methodInfo, out parameters))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                parameters[0] = isNr;
                parameters[1] = address;

                IDataReceived receive = (IDataReceived)methodInfo.Invoke(this, parameters);

                IRemoteStation remote = null;
                // An answer object with no messages counts as no station.
                if (receive != null && receive.MessageCount() > 0)
                {
                    remote = new RemoteStation(receive);
                }
                return remote;
            }
        }

        /// <summary>
        /// Changes the IS number.
        /// </summary>
        /// <param name="isNr">Old IS number.</param>
        /// <param name="newISNr">New IS number.</param>
        /// <returns>True on success, false else.</returns>
        public bool Initialize(IISNr isNr, IISNr newISNr)
        {
            return Initialize(isNr, newISNr, false);
        }

        /// <summary>
        /// Changes the IS number and optionally clears the IP Address.
        /// </summary>
        /// <param name="isNr">Old IS number.</param>
        /// <param name="newISNr">New IS number.</param>
        /// <param name="keepIPAddress">If true, the IP Address will be kept after Init.</param>
        /// <returns>True on success, false else.</returns>
        public bool Initialize(IISNr isNr, IISNr newISNr, bool keepIPAddress)
        {
            lock (lockObjectInit)
            {
                IMessage sendMessage = null;

                sendMessage = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name);
                if (sendMessage == null)
                {
                    Error = CommunicationError.InterfaceFileError;
                    return false;
                }

                sendMessage.SetParamValue(new MessageParamValueIS("IO", isNr));
                sendMessage.SetParamValue(new MessageParamValueIS("IN", newISNr));

                // An empty DATA value clears the IP address on Init. "FFFFFFFF" tells the server
                // to keep it.
                string inIPAddress = "";

                if (keepIPAddress)
                {
                    inIPAddress = "FFFFFFFF";
                }
                
                sendMessage.SetParamValue(new MessageParamValueString("DATA", inIPAddress));

                return ExecuteMessageNoAnswer(sendMessage);
            }
        }

        /// <summary>
        /// Sends restart message.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <returns>True if success, false else.</returns>
        public bool Restart(IISNr isNr)
        {
            // This shares its lock with ManagedRestart and ManagedRestartGetState, so only one
            // restart message of any kind is in flight at a time.
            lock (lockObjectRestart)
            {
                IMessage sendMessage = null;
                sendMessage = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name);
                if (sendMessage == null)
                {
                    Error = CommunicationError.InterfaceFileError;
                    return false;
                }

                sendMessage.SetParamValue(new MessageParamValueIS("IS", isNr));
                return ExecuteMessageNoAnswer(sendMessage);
            }
        }

        /// <summary>
        /// Sends managed restart message with Mode = 0 or 1. Gets the restart state.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <returns>IDataReceived object returned from receiver.</returns>
        public IDataReceived ManagedRestartGetState(IISNr isNr)
        {
            lock (lockObjectRestart)
            {
                IMessage sendMsg = null;
                IMessage recMsg = null;

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMsg, out recMsg))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));

                // The true flag marks the IS value as part of the match for the answer, so only
                // the reply from this server is accepted.
                recMsg.SetParamValue(new MessageParamValueIS("IS", isNr, true));

                return ExecuteMessageResult(sendMsg, recMsg);
            }
        }

        /// <summary>
        /// Sends managed restart message with Mode = 2.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="mode">Mode.</param>
        /// <param name="waitMask">WaitMask: If Bit set: wait also Rx3000 configuration state, else the EBX-5 state.</param>
        /// <param name="waitTime">Wait time in minutes. Range: 5 - 60.</param>
        /// <returns>IDataReceived object returned from receiver.</returns>
        public IDataReceived ManagedRestart(IISNr isNr, byte mode, byte waitMask, string waitTime)
        {
            lock (lockObjectRestart)
            {
                IMessage sendMsg = null;
                IMessage recMsg = null;

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMsg, out recMsg))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                // The mode is set on both the send and receive messages, so only an answer echoing
                // the same mode is matched.
                sendMsg.SetParamValue(new MessageParamValueByte("MM", mode));
                sendMsg.SetParamValue(new MessageParamValueByte("WM", waitMask));
                sendMsg.SetParamValue(new MessageParamValueString("WT", waitTime));

                recMsg.SetParamValue(new MessageParamValueIS("IS", isNr, true));
                recMsg.SetParamValue(new MessageParamValueByte("MM", mode));

                return ExecuteMessageResult(sendMsg, recMsg);
            }
        }

        /// <summary>
        /// Gets the configuration processing state.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="configStatusClearMask">If bit set, the appropriate ConfigDownloadStatus bit is cleared.</param>
        /// <returns>Datareceived object with configuration processing state message.</returns>
        public IDataReceived ConfigProcessingState(IISNr isNr, ushort configStatusClearMask)
        {
            lock (lockObjectConfigProcessingState)
            {
                IMessage sendMsg = null;
                IMessage recMsg = null;

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMsg, out recMsg))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMsg.SetParamValue(new MessageParamValueWord("CM", configStatusClearMask));

                recMsg.SetParamValue(new MessageParamValueIS("IS", isNr, true));

                return ExecuteMessageResult(sendMsg, recMsg);
            }
        }

        /// <summary>
        /// Gets the CPU Object.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <returns></returns>
        public ICPUObject GetCPUObject(IISNr isNr)
        {
            lock (lockObjectCPUObject)
            {
                MethodInfo methodInfo;
                object[] parameters;

                string methodName = MethodBase.GetCurrentMethod().Name;
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, methodName, GetType(), out methodInfo, out parameters))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                parameters[0] = isNr;

                IDataReceived receive = (IDataReceived)methodInfo.Invoke(this, parameters);

                ICPUObject cpuObject = null;
                if (receive != null)
                {
                    cpuObject = new CPUObject(receive);
                }
                return cpuObject;
            }
        }

        /// <summary>
        /// Gets the comment of an IS.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <returns></returns>
        public IComment GetComment(IISNr isNr)
        {
            // Address 0 stands for the IS itself rather than a station.
            return GetComment(isNr, new Address(0));
        }

        /// <summary>
        /// Gets the comment of an IS.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="address">AS address.</param>
        /// <returns></returns>
        public IComment GetComment(IISNr isNr, IAddress address)
        {
            lock (lockObjectComment)
            {
                MethodInfo methodInfo;
                object[] parameters;

                string methodName = MethodBase.GetCurrentMethod().Name;
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, methodName, GetType(), out methodInfo, out parameters))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                parameters[0] = isNr;
                parameters[2] = address;

                IDataReceived receive = (IDataReceived)methodInfo.Invoke(this, parameters);

                IComment comment = null;
                if (receive != null)
                {
                    comment = new Comment(receive);
                }
                return comment;
            }
        }

        /// <summary>
        /// Gets the address for a call number.
        /// </summary>
        /// <param name="callNr">CallNr.</param>
        /// <param name="isNr">IS number.</param>
        /// <param name="address">AS address.</param>
        /// <returns>true if successful, false else.</returns>
        public bool GetAddressForCallNr(ICallNr callNr, out IISNr isNr, out IAddress address)
        {
            lock (lockObjectGetAddressForCallNr)
            {
                MethodInfo methodInfo;
                object[] parameters;
                // The out values are null on every failure path.
                isNr = null;
                address = null;


                string methodName = MethodBase.GetCurrentMethod().Name;
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, methodName, GetType(), out methodInfo, out parameters))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return false;
                }

                parameters[1] = callNr;

                IDataReceived receive = (IDataReceived)methodInfo.Invoke(this, parameters);
                if (receive != null)
                {
                    byte[] bytes = (byte[])receive.Messages[0];
                    // The answer carries the IS number at byte 3 and the station address at byte
                    // 4, so at least 5 bytes are required. Shorter answers return false.
                    if (bytes.Length >= 5)
                    {
                        isNr = new ISNr(bytes[3]);
                        address = new Common.DataTypes.Address(bytes[4]);
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Writes CPU data.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="position">Position where to write the data.</param>
        /// <param name="dataToWrite">Data to write.</param>
        /// <returns></returns>
        public IDataReceived WriteCPUData(IISNr isNr, byte position, string dataToWrite)
        {
            lock (lockObjectWriteCPUData)
            {
                MethodInfo methodInfo;
                object[] parameters;

                string methodName = MethodBase.GetCurrentMethod().Name;
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, methodName, GetType(), out methodInfo, out parameters))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                parameters[0] = isNr;
                parameters[3] = position;
                parameters[4] = dataToWrite;

                return (IDataReceived)methodInfo.Invoke(this, parameters);
            }
        }

        /// <summary>
        /// Writes the comment of an IS.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="comment">Comment.</param>
        /// <returns></returns>
        public IDataReceived WriteComment(IISNr isNr, IComment comment)
        {
            lock (lockObjectWriteComment)
            {
                MethodInfo methodInfo;
                object[] parameters;

                string methodName = MethodBase.GetCurrentMethod().Name;
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, methodName, GetType(), out methodInfo, out parameters))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                parameters[0] = isNr;
                // The comment is serialised for this specific IS number, not for the number stored
                // in the comment.
                parameters[3] = comment.ToString(isNr);

                return (IDataReceived)methodInfo.Invoke(this, parameters);
            }
        }
        
        /// <summary>
        /// Gets all input addresses of a specified IS.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <returns>List of input addresses.</returns>
        public IInputAddresses GetInputAddresses(IISNr isNr)
        {
            return GetInputAddresses(isNr, 0);
        }

        /// <summary>
        /// Gets all input addresses of a specified IS.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="passwd">Password. Pass 0 if no password is required.</param>
        /// <returns>List of input addresses.</returns>
        public IInputAddresses GetInputAddresses(IISNr isNr, ushort passwd)
        {
            lock (lockObjectGetInputAddresses)
            {
                MethodInfo methodInfo;
                object[] parameters;
                string methodName = MethodBase.GetCurrentMethod().Name;
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, methodName, GetType(), out methodInfo, out parameters))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                parameters[0] = isNr;
                parameters[3] = passwd;

                // The first receive condition of the send message is cloned and registered under
                // the handler's name, so the handler can match the answer against it. Without a
                // condition, nothing is registered.
                IMessage sendMessage = InterfaceDefinition.GetSendMessage(methodName);

                if(sendMessage.ConditionsReceive.Count > 0)
                {
                    ReceiveConditions receiveConditions = new ReceiveConditions();
                    receiveConditions.Add((IReceiveCondition)(sendMessage.ConditionsReceive.GetCondition(0)).Clone());
                    ReceiveConditions.Add(methodInfo.Name, receiveConditions);
                }

                
                IDataReceived receive = (IDataReceived)methodInfo.Invoke(this, parameters);

                if (receive != null)
                {
                    if (receive.MessageCount() > 0)
                    {
                        return new InputAddresses(receive);
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the details of a specific ISS.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="inputAddress">AS address.</param>
        /// <returns>Station input details.</returns>
        public IStationInputDetails GetStationInputDetails(IISNr isNr, Common.DataTypes.IAddress inputAddress)
        {
            lock (lockObjectGetStationInputDetails)
            {
                MethodInfo methodInfo;
                object[] parameters;
                string methodName = MethodBase.GetCurrentMethod().Name;
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, methodName, GetType(), out methodInfo, out parameters))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }
                parameters[0] = isNr;
                parameters[2] = inputAddress;
                IDataReceived receive = (IDataReceived)methodInfo.Invoke(this, parameters);

                if (receive != null)
                {
                    // An answer whose first message is empty counts as no data and gives null.
                    if (receive.MessageCount() > 0 && receive.Messages[0].Length > 0)
                    {
                        return new StationInputDetails(receive);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the input details.
        /// </summary>
        /// <param name="isNr">Intercom server number.</param>
        /// <param name="inputAddress">Audio station number. For input devices use 0xFF.</param>
        /// <returns>Storage data.</returns>
        public IInputDetails GetInputDetails(IISNr isNr, Lanbevel.Communication.Common.DataTypes.IAddress inputAddress)
        {
            lock (lockObjectGetInputDetails)
            {
                MethodInfo methodInfo;
                object[] parameters;
                string methodName = MethodBase.GetCurrentMethod().Name;
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, methodName, GetType(), out methodInfo, out parameters))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }
                parameters[0] = isNr;
                parameters[2] = inputAddress;
                IDataReceived receive = (IDataReceived)methodInfo.Invoke(this, parameters);

                if (receive != null)
                {
                    if (receive.MessageCount() > 0 && receive.Messages[0].Length > 0)
                    {
                        return new InputDetails(receive);
                    }
                }
                return null;
            }
        }
        
        /// <summary>
        /// Sets the Loudness of an IS.
        /// </summary>
        /// <param name="loudness">Loudness to set.</param>
        /// <returns></returns>
        public bool SetLoudness(ISLoudness loudness)
        {
            lock (lockObjectSetLoudness)
            {
                IMessage sendMsg = null;
                sendMsg = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name);
                if (sendMsg == null)
                {
                    Error = CommunicationError.InterfaceFileError;
                    return false;
                }

                sendMsg.SetParamValue(new MessageParamValueByte("LN", (byte)loudness));

                return ExecuteMessageNoAnswer(sendMsg);
            }
        }

        /// <summary>
        /// Gets the card of the specific slot of one ISS.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="slot">Geo slot.</param>
        /// <param name="tagFrom">Tag from.</param>
        /// <param name="tagTo">Tag to.</param>
        /// <returns>Card.</returns>
        public IDownloadDataCard GetCardFromSlot(IISNr isNr, byte slot, byte tagFrom, byte tagTo)
        {
            lock (lockObjectCardFromSlot)
            {
                MethodInfo methodInfo;
                object[] parameters;

                string methodName = MethodBase.GetCurrentMethod().Name;
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, methodName, GetType(), out methodInfo, out parameters))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                // The slot goes into the upper nibble with a position of 0. Example: slot 5 gives
                // address 0x50. The byte cast drops slot bits above 15.
                IAddress address = new Address((byte)(slot << 4));
                parameters[0] = isNr;
                parameters[1] = address;
                parameters[2] = tagFrom;
                parameters[3] = tagTo;

                IDataReceived receive = (IDataReceived)methodInfo.Invoke(this, parameters);

                IDownloadDataCard card = null;
                if (receive != null)
                {
                    card = new DownloadDataCard(receive, isNr);
                }
                return card;
            }
        }

        /// <summary>
        /// Gets the specific station of one ISS.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="slot">Geo slot.</param>
        /// <param name="position">Station position.</param>
        /// <returns>Station Config and Station Type for a specific station.</returns>
        public IDownloadDataStation GetStationFromSlotPosition(IISNr isNr, byte slot, byte position)
        {
            lock (lockObjectStationFromSlotPosition)
            {
                MethodInfo methodInfo;
                object[] parameters;

                string methodName = MethodBase.GetCurrentMethod().Name;
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, methodName, GetType(), out methodInfo, out parameters))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                // Slot goes in the upper nibble and position in the lower. Example: slot 3,
                // position 2 gives 0x32. A position above 15 carries into the slot nibble.
                IAddress address = new Address((byte)((slot << 4) + position));
                parameters[0] = isNr;
                parameters[1] = address;

                IDataReceived receive = (IDataReceived)methodInfo.Invoke(this, parameters);

                if (receive == null)
                {
                    return null;
                }

                // The same handler is invoked a second time with the standard NV type and value 63
                // added, reusing isNr and the address. Both answers are needed; if the second
                // fails, the result is null.
                parameters[2] = NV_STANDARD;
                parameters[3] = (byte)63;
                IDataReceived nvReceive = (IDataReceived)methodInfo.Invoke(this, parameters);

                IDownloadDataStation dataStation = null;
                if (nvReceive != null)
                {
                    dataStation = new DownloadDataStation(receive, nvReceive, isNr, address);
                }
                return dataStation;
            }
        }

        /// <summary>
        /// Gets the software version of a station or card
        /// </summary>
        /// <param name="isNr">IS number of the station.</param>
        /// <param name="address">Address of the station or card.</param>
        /// <param name="tagFrom">Tag from.</param>
        /// <param name="tagTo">Tag to.</param>
        /// <param name="deviceTypes">Device type of the station/card.</param>
        /// <param name="extendedClient">Flag if message should be sent to IS or extended client.</param>
        /// <returns>All available version infos.</returns>
        public Common.DataTypes.IVersionInfos GetSoftwareVersion(IISNr isNr, IAddress address, byte tagFrom, byte tagTo, Common.DeviceTypes deviceTypes, bool extendedClient)
        {
            lock (lockObjectSoftwareVersion)
            {
                MethodInfo methodInfo;
                object[] parameters;

                string methodName = MethodBase.GetCurrentMethod().Name;
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, methodName, GetType(), out methodInfo, out parameters))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                parameters[0] = isNr;
                parameters[1] = address;
                parameters[2] = tagFrom;
                parameters[3] = tagTo;

                // The value at index 5 picks the query sent to the device. A master board gets a
                // different one from all other device types.
                if (deviceTypes == DeviceTypes.MasterBoard)
                {
                    // send GetGenerationT
                    parameters[5] = (byte)0x0C;
                }
                else
                {
                    parameters[5] = (byte)0x40;
                }

                // The NV type sends the query either to the extended client or to the IS.
                if (extendedClient)
                {
                    parameters[6] = NV_EXTENDED;
                }
                else
                {
                    parameters[6] = NV_STANDARD;
                }

                IDataReceived receive = (IDataReceived)methodInfo.Invoke(this, parameters);
                
                Common.DataTypes.VersionInfos versionInfos = null;
                if (receive != null && receive.MessageCount() > 0)
                {
                    versionInfos = new Common.DataTypes.VersionInfos();
                    byte[] b = (byte[])receive.Messages[0];

                    // The version bytes sit at fixed offsets that depend on the device type. For
                    // amplifiers, byte 2 equal to 0x3B means the answer also carries an IP box
                    // version at bytes 40 and 41.
                    if(deviceTypes == DeviceTypes.Amplifier)
                    {
                        versionInfos.VersionMainDevice = Common.DataTypes.Version.GetSoftwareVersion(b[11], b[15]);
                        versionInfos.VersionSubDevice = Common.DataTypes.Version.GetSoftwareVersion(b[13], b[39]);
                        if(b[2] == 0x3B)
                        {
                            versionInfos.VersionIPBox = Common.DataTypes.Version.GetSoftwareVersion(b[40], b[41]);
                        }
                    }
                    else
                    {
                        versionInfos.VersionMainDevice = Common.DataTypes.Version.GetSoftwareVersion(b[13], b[12]);
                        // The sub-device version is only read when byte 14 exists and is non-zero;
                        // otherwise it stays unset.
                        if(b.Length > 14 && b[14] != 0)
                            versionInfos.VersionSubDevice = Common.DataTypes.Version.GetSoftwareVersion(b[14]);
                    }
                }
                return versionInfos;
            }
        }

        /// <summary>
        /// Memory read.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="address">Memory address.</param>
        /// <param name="bytesToRead">Bytes to read.</param>
        /// <returns>Received message.</returns>
        public IDataReceived MemoryRead(IISNr isNr, byte[] address, byte bytesToRead)
        {
            lock (lockObjectMemRead)
            {
                IMessage sendMessage = null;
                IMessage receiveMessage = null;

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                sendMessage.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMessage.SetParamValue(new MessageParamValueByteArray("AA", address));
                sendMessage.SetParamValue(new MessageParamValueByte("NN", bytesToRead));

                receiveMessage.SetParamValue(new MessageParamValueIS("IS", isNr, true));
                receiveMessage.SetParamValue(new MessageParamValueByteArray("AA", address));

                return ExecuteMessageResult(sendMessage, receiveMessage);
            }
        }

        /// <summary>
        /// Memory read.
        /// This Methos is used by bendit for reading EXBOX memory.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="address">Memory address.</param>
        /// <param name="bytesToRead">Bytes to read.</param>
        /// <returns>Received message.</returns>
        public IDataReceived MemoryRead2(IISNr isNr, byte[] address, byte bytesToRead)
        {
            // This has its own lock, separate from MemoryRead, so both reads can run at the same
            // time.
            lock (lockObjectMemRead2)
            {
                IMessage sendMessage = null;
                IMessage receiveMessage = null;

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                sendMessage.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMessage.SetParamValue(new MessageParamValueByteArray("AA", address));
                sendMessage.SetParamValue(new MessageParamValueByte("NN", bytesToRead));

                receiveMessage.SetParamValue(new MessageParamValueIS("IS", isNr, true));
                receiveMessage.SetParamValue(new MessageParamValueByteArray("AA", address));

                return ExecuteMessageResult(sendMessage, receiveMessage);
            }
        }

        /// <summary>
        /// Memory write.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="address">Memory address.</param>
        /// <param name="dataToWrite">Data to write.</param>
        /// <returns>Received message.</returns>
        public IDataReceived MemoryWrite(IISNr isNr, byte[] address, string dataToWrite)
        {
            lock (lockObjectMemWrite)
            {
                IMessage sendMessage = null;
                IMessage receiveMessage = null;

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                sendMessage.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMessage.SetParamValue(new MessageParamValueByteArray("AA", address));
                sendMessage.SetParamValue(new MessageParamValueString("DATA", dataToWrite));

                receiveMessage.SetParamValue(new MessageParamValueIS("IS", isNr, true));
                receiveMessage.SetParamValue(new MessageParamValueByteArray("AA", address));

                return ExecuteMessageResult(sendMessage, receiveMessage);
            }
        }

        /// <summary>
        /// NVRecord write.
        /// </summary>
        /// <param name="isNr">IS number (0x01 | 0x0F | 0xAF).</param>
        /// <param name="dataToWrite">Data to write.</param>
        /// <returns>Received message object or null in error case.</returns>
        public IDataReceived NVRecordWrite(IISNr isNr, string dataToWrite)
        {
            // The short form sends no type or address prefix, so the data must already contain
            // them.
            return NVRecordWrite(isNr, 0, new Address(0), dataToWrite, false);
        }

        /// <summary>
        /// NVRecord write.
        /// </summary>
        /// <param name="isNr">IS number (0x01 | 0x0F | 0xAF).</param>
        /// <param name="type">Type.</param>
        /// <param name="address">Address of object. With address 0 all objects of the type are written.</param>
        /// <param name="dataToWrite">Data to write. HexString without type and address.</param>
        /// <returns>Received message object or null in error case.</returns>
        public IDataReceived NVRecordWrite(IISNr isNr, byte type, IAddress address, string dataToWrite)
        {
            return NVRecordWrite(isNr, type, address, dataToWrite, true);
        }

        #region private NVRecordWrite
        /// <summary>
        /// NVRecord write.
        /// </summary>
        /// <param name="isNr">IS number (0x01 | 0x0F | 0xAF).</param>
        /// <param name="type">Type.</param>
        /// <param name="address">Address of object. With address 0 all objects of the type are written.</param>
        /// <param name="dataToWrite">Data to write. HexString without type and address.</param>
        /// <param name="setTypeAndAddress">True, if the settingMessageTypes and the addresse should be set.</param>
        /// <returns>Received message object or null in error case.</returns>
        private IDataReceived NVRecordWrite(IISNr isNr, byte type, IAddress address, string dataToWrite, bool setTypeAndAddress)
        {
            lock (lockObjectNVRecordWrite)
            {
                IMessage sendMessage = null;
                IMessage receiveMessage = null;

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                #region Init Parameters

                // The random byte tags every part of one record transfer so the answer can be
                // matched to it. It is seeded from the clock ticks cut to int.
                DateTime now = DateTime.Now;
                Random rand = new Random((int)now.Ticks);
                byte randomNumber = (byte)(rand.Next());
                byte cmd = 0x38; //DISTRIBUTE_NV_RECORD_TA2
                string settingMessageTypes = "";
                string addressString = "";

                // Type and address are each one byte as two hex digits. They go in front of the
                // data only in the long path. A null address means 0, which addresses all objects
                // of the type.
                if (setTypeAndAddress)
                {
                    settingMessageTypes = Conversions.ByteToHexString(type);
                    if (address == null)
                    {
                        address = new Address(0);
                    }
                    addressString = Conversions.ByteToHexString(address.Number);
                }
#endregion

                int dataByteCount;

                #region Several messages needed

                // Lengths are counted in bytes, two hex characters each. A record of 254 bytes or
                // more is split into a first part, one or more next parts, and a final part whose
                // answer is awaited.
                if (dataToWrite.Length / 2 >= 254)
                {
                    // In this path, type and address travel inside the data. Example: 600 data
                    // bytes become 1204 hex characters with the prefix, so the count is 602,
                    // written as "025A".
                    dataToWrite = settingMessageTypes + addressString + dataToWrite;

                    dataByteCount = (dataToWrite.Length) / 2;
                    string dataString = dataByteCount.ToString("X4");

                    #region First message

                    // The first part carries the 4-digit total byte count plus the first 440 hex
                    // characters (220 bytes). Since at least 508 hex characters come in, there is
                    // always data left for the loop below.
                    dataString = dataString + dataToWrite.Substring(0, 440);

                    dataToWrite = dataToWrite.Substring(440);

                    cmd = 0x3C; //DISTRIBUTE_NV_RECORD_TA2_FIRST

                    sendMessage.SetParamValue(new MessageParamValueIS("IS", isNr));
                    sendMessage.SetParamValue(new MessageParamValueByte("CMD", cmd));
                    sendMessage.SetParamValue(new MessageParamValueByte("RND", randomNumber));
                    sendMessage.SetParamValue(new MessageParamValueString("TT", settingMessageTypes));
                    sendMessage.SetParamValue(new MessageParamValueString("AA", addressString));
                    sendMessage.SetParamValue(new MessageParamValueString("DATA", dataString));

                    if (!ExecuteMessageNoAnswer(sendMessage))
                    {
                        Logger.Error("NVRecord Write: sending first message failed.");
                        return null;
                    }

                    #endregion

                    #region Middle messages

                    while (dataToWrite.Length > 0)
                    {
                        // Each following part states the number of bytes still left, counted
                        // before this part is cut. Example: 764 hex characters left gives 382
                        // ("017E"), then 440 characters are sent and 324 remain.
                        dataByteCount = dataToWrite.Length / 2;
                        string dataPartToWrite = dataToWrite.Substring(0, (dataToWrite.Length < 440) ? dataToWrite.Length : 440);
                        dataString = dataByteCount.ToString("X4") + dataPartToWrite;

                        if (dataToWrite.Length > dataPartToWrite.Length)
                        {
                            dataToWrite = dataToWrite.Substring(dataPartToWrite.Length);
                        }
                        else
                        {
                            dataToWrite = "";
                        }
                        cmd = 0x3D; //DISTRIBUTE_NV_RECORD_TA2_NEXT

                        sendMessage.SetParamValue(new MessageParamValueIS("IS", isNr));
                        sendMessage.SetParamValue(new MessageParamValueByte("CMD", cmd));
                        sendMessage.SetParamValue(new MessageParamValueByte("RND", randomNumber));
                        sendMessage.SetParamValue(new MessageParamValueString("TT", settingMessageTypes));
                        sendMessage.SetParamValue(new MessageParamValueString("AA", addressString));
                        sendMessage.SetParamValue(new MessageParamValueString("DATA", dataString));

                        // Only non-final parts are sent inside the loop. The final part is left
                        // configured and sent after the loop, so its answer can be awaited.
                        if (dataToWrite.Length > 0)
                        {
                            if (!ExecuteMessageNoAnswer(sendMessage))
                            {
                                Logger.Error("NVRecord Write: sending first message failed.");
                                return null;
                            }
                        }
                        else
                        {
                            // read receive condition from last message to storage
                            receiveMessage.SetParamValue(new MessageParamValueIS("IS", isNr, true));
                            // The answer to a split record is expected with the command of the
                            // first part, 0x3C, not that of the final part.
                            receiveMessage.SetParamValue(new MessageParamValueByte("CMD", 0x3C));
                            receiveMessage.SetParamValue(new MessageParamValueByte("RND", randomNumber));
                            receiveMessage.SetParamValue(new MessageParamValueString("TT", settingMessageTypes));
                            receiveMessage.SetParamValue(new MessageParamValueString("AA", addressString));
                        }
                    }
                    #endregion

                    IDataReceived receive = ExecuteMessageResult(sendMessage, receiveMessage);
                    if (receive != null && setTypeAndAddress)
                    {
                        // When type and address were prefixed, the two bytes in front of the
                        // answer data are removed, so callers see only the record data.
                        receive.RemoveHeaderBytesFromMessages(2);
                    }

                    return receive;
                }
                #endregion

                #region Only one message needed

                // Records over 224 bytes and under 254 go out as two messages. The tail after 444
                // hex characters (222 bytes) is sent first as the second part, with a leading "E0"
                // and no type or address. The head then follows as the third part.
                if (dataToWrite.Length / 2 > 224)
                {
                    string secondMessageData = "E0" + dataToWrite.Substring(444);
                    dataToWrite = dataToWrite.Substring(0, 444);

                    cmd = 0x39; //DISTRIBUTE_NV_RECORD_TA2_SECOND

                    sendMessage.SetParamValue(new MessageParamValueIS("IS", isNr));
                    sendMessage.SetParamValue(new MessageParamValueByte("CMD", cmd));
                    sendMessage.SetParamValue(new MessageParamValueByte("RND", randomNumber));
                    sendMessage.SetParamValue(new MessageParamValueString("TT", ""));
                    sendMessage.SetParamValue(new MessageParamValueString("AA", ""));
                    sendMessage.SetParamValue(new MessageParamValueString("DATA", secondMessageData));

                    // The command for the final send is switched here, so the message after this
                    // block goes out as the third part rather than as a single record.
                    cmd = 0x3A; //DISTRIBUTE_NV_RECORD_TA2_THIRD

                    if (!ExecuteMessageNoAnswer(sendMessage))
                    {
                        Logger.Error("NVRecord Write: sending first message failed.");
                        return null;
                    }
                }

                // This sends either the single record (0x38) or the third part. The answer is
                // matched on IS, random byte, type and address, not on the command.
                sendMessage.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMessage.SetParamValue(new MessageParamValueByte("CMD", cmd));
                sendMessage.SetParamValue(new MessageParamValueByte("RND", randomNumber));
                sendMessage.SetParamValue(new MessageParamValueString("TT", settingMessageTypes));
                sendMessage.SetParamValue(new MessageParamValueString("AA", addressString));
                sendMessage.SetParamValue(new MessageParamValueString("DATA", dataToWrite));

                receiveMessage.SetParamValue(new MessageParamValueIS("IS", isNr, true));
                receiveMessage.SetParamValue(new MessageParamValueByte("RND", randomNumber));
                receiveMessage.SetParamValue(new MessageParamValueString("TT", settingMessageTypes));
                receiveMessage.SetParamValue(new MessageParamValueString("AA", addressString));

                IDataReceived receive2 = ExecuteMessageResult(sendMessage, receiveMessage);
                if (receive2 != null && setTypeAndAddress)
                {
                    receive2.RemoveHeaderBytesFromMessages(2);
                }
                return receive2;
                #endregion
            }
        }

        #endregion

        /// <summary>
        /// NVRecord read.
        /// </summary>
        /// <param name="isNr">IS number (0x01 | 0x0F | 0xAF).</param>
        /// <param name="type">Type.</param>
        /// <param name="address">Address.</param>
        /// <returns></returns>
        public IDataReceived NVRecordRead(IISNr isNr, byte type, IAddress address)
        {
            return NVRecordRead(isNr, type, address, true);
        }

        /// <summary>
        /// NVRecord read.
        /// </summary>
        /// <param name="isNr">IS number (0x01 | 0x0F | 0xAF).</param>
        /// <param name="type">Type.</param>
        /// <param name="address">Address.</param>
        /// <param name="exactReceiveMsgCheck">True, if the type and addresse of the device has to be checked. False, for group adresse.</param>
        /// <returns></returns>
        public IDataReceived NVRecordRead(IISNr isNr, byte type, IAddress address, bool exactReceiveMsgCheck)
        {
            lock (lockObjectNVRecordRead)
            {
                IMessage sendMessage = null;
                IMessage receiveMessage = null;

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                if (address == null)
                {
                    address = new Address(0);
                }

                sendMessage.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMessage.SetParamValue(new MessageParamValueByte("TT", type));
                sendMessage.SetParamValue(new MessageParamValueAddress("AA", address));

                receiveMessage.SetParamValue(new MessageParamValueIS("IS", isNr, true));


                // With an exact check, the answer must echo the type and address as hex text.
                // Empty strings accept any type and address, as needed for group addresses.
                if (exactReceiveMsgCheck)
                {
                    receiveMessage.SetParamValue(new MessageParamValueString("TT", Conversions.ByteToHexString(type)));
                    receiveMessage.SetParamValue(new MessageParamValueString("AA", Conversions.ByteToHexString(address.Number)));
                }
                else
                {
                    receiveMessage.SetParamValue(new MessageParamValueString("TT", ""));
                    receiveMessage.SetParamValue(new MessageParamValueString("AA", ""));
                }

                return ExecuteMessageReceiveCond(sendMessage, receiveMessage);
            }
        }

        /// <summary>
        /// NVRecord read.
        /// </summary>
        /// <param name="isNr">IS number (0x01 | 0x0F | 0xAF).</param>
        /// <param name="type">Type.</param>
        /// <param name="address">Address.</param>
        /// <returns></returns>
        public IDataReceived NVRecordReadEx(IISNr isNr, byte type, IAddress address)
        {
            return NVRecordReadEx(isNr, type, address, true);
        }
        /// <summary>
        /// NVRecord read.
        /// </summary>
        /// <param name="isNr">IS number (0x01 | 0x0F | 0xAF).</param>
        /// <param name="type">Type.</param>
        /// <param name="address">Address.</param>
        /// <param name="exactReceiveMsgCheck">True, if the type and addresse of the device has to be checked. False, for group adresse.</param>
        /// <returns></returns>
        public IDataReceived NVRecordReadEx(IISNr isNr, byte type, IAddress address, bool exactReceiveMsgCheck)
        {
            // This shares its lock with NVRecordRead, so the two variants never run at the same
            // time.
            lock (lockObjectNVRecordRead)
            {
                IMessage sendMessage = null;
                IMessage receiveMessage = null;

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                if (address == null)
                {
                    address = new Address(0);
                }

                sendMessage.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMessage.SetParamValue(new MessageParamValueByte("TT", type));
                sendMessage.SetParamValue(new MessageParamValueAddress("AA", address));

                receiveMessage.SetParamValue(new MessageParamValueIS("IS", isNr, true));


                if (exactReceiveMsgCheck)
                {
                    receiveMessage.SetParamValue(new MessageParamValueString("TT", Conversions.ByteToHexString(type)));
                    receiveMessage.SetParamValue(new MessageParamValueString("AA", Conversions.ByteToHexString(address.Number)));
                }
                else
                {
                    receiveMessage.SetParamValue(new MessageParamValueString("TT", ""));
                    receiveMessage.SetParamValue(new MessageParamValueString("AA", ""));
                }

                return ExecuteMessageReceiveCond(sendMessage, receiveMessage);
            }
        }

        /// <summary>
        /// NVRam write.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="address">Geo address.</param>
        /// <param name="type">Type.</param>
        /// <param name="position">Position.</param>
        /// <param name="dataToWrite">Data to write.</param>
        /// <returns>Received message object or null in error case.</returns>
        public IDataReceived NVRamWrite(IISNr isNr, IAddress address, byte type, byte position, string dataToWrite)
        {
            lock (lockObjectNVRamWrite)
            {
                IMessage sendMessage = null;
                IMessage receiveMessage = null;

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                if (address == null)
                {
                    address = new Address(0);
                }

                sendMessage.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMessage.SetParamValue(new MessageParamValueAddress("AA", address));
                sendMessage.SetParamValue(new MessageParamValueByte("TT", type));
                sendMessage.SetParamValue(new MessageParamValueByte("PO", position));
                sendMessage.SetParamValue(new MessageParamValueString("DATA", dataToWrite));

                receiveMessage.SetParamValue(new MessageParamValueIS("IS", isNr, true));
                receiveMessage.SetParamValue(new MessageParamValueAddress("AA", address));
                receiveMessage.SetParamValue(new MessageParamValueByte("TT", type));
                receiveMessage.SetParamValue(new MessageParamValueByte("PO", position));

                return ExecuteMessageResult(sendMessage, receiveMessage);
            }
        }

        /// <summary>
        /// NVRamWriteEx write.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="address">Geo address.</param>
        /// <param name="type">Type.</param>
        /// <param name="position">Position.</param>
        /// <param name="dataToWrite">Data to write.</param>
        /// <returns>Received message object or null in error case.</returns>
        public IDataReceived NVRamWriteEx(IISNr isNr, IAddress address, byte type, byte position, string dataToWrite)
        {
            lock (lockObjectNVRamWriteEx)
            {
                IMessage sendMessage = null;
                IMessage receiveMessage = null;

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                if (address == null)
                {
                    address = new Address(0);
                }

                sendMessage.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMessage.SetParamValue(new MessageParamValueAddress("AA", address));
                sendMessage.SetParamValue(new MessageParamValueByte("TT", type));
                sendMessage.SetParamValue(new MessageParamValueByte("PO", position));
                sendMessage.SetParamValue(new MessageParamValueString("DATA", dataToWrite));

                receiveMessage.SetParamValue(new MessageParamValueIS("IS", isNr, true));
                receiveMessage.SetParamValue(new MessageParamValueAddress("AA", address));
                receiveMessage.SetParamValue(new MessageParamValueByte("TT", type));
                receiveMessage.SetParamValue(new MessageParamValueByte("PO", position));

                return ExecuteMessageResult(sendMessage, receiveMessage);
            }
        }

        /// <summary>
        /// NVRam read.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="address">Geo address.</param>
        /// <param name="tagFrom">Tag from.</param>
        /// <param name="tagTo">Tag to.</param>
        /// <param name="position">Position.</param>
        /// <param name="bytesToRead">Bytes to read.</param>
        /// <returns>Received message object or null in error case.</returns>
        public IDataReceived NVRamRead(IISNr isNr, IAddress address, byte tagFrom, byte tagTo, byte position, byte bytesToRead)
        {
            // Without an NV type, the standard NV RAM type is used.
            return NVRamRead(isNr, address, tagFrom, tagTo, position, bytesToRead, NV_STANDARD);
        }

        /// <summary>
        /// NVRam read.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="address">Geo address.</param>
        /// <param name="tagFrom">Tag from.</param>
        /// <param name="tagTo">Tag to.</param>
        /// <param name="position">Position.</param>
        /// <param name="bytesToRead">Bytes to read.</param>
        /// <param name="nvType">SetNVType.</param>
        /// <returns>Received message object or null in error case.</returns>
        public IDataReceived NVRamRead(IISNr isNr, IAddress address, byte tagFrom, byte tagTo, byte position, byte bytesToRead, byte nvType)
        {
            lock (lockObjectNVRamRead)
            {
                IMessage sendMessage = null;
                IMessage receiveMessage = null;

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                if (address == null)
                {
                    address = new Address(0);
                }

                // The NV type is set on the answer too, so a standard read never matches an
                // extended answer, or the other way round.
                sendMessage.SetParamValue(new MessageParamValueByte("NV", nvType));
                sendMessage.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMessage.SetParamValue(new MessageParamValueAddress("AA", address));
                sendMessage.SetParamValue(new MessageParamValueByte("TF", tagFrom));
                sendMessage.SetParamValue(new MessageParamValueByte("TT", tagTo));
                sendMessage.SetParamValue(new MessageParamValueByte("PO", position));
                sendMessage.SetParamValue(new MessageParamValueByte("NN", bytesToRead));

                receiveMessage.SetParamValue(new MessageParamValueByte("NV", nvType));
                receiveMessage.SetParamValue(new MessageParamValueIS("IS", isNr, true));
                receiveMessage.SetParamValue(new MessageParamValueAddress("AA", address));

                return ExecuteMessageResult(sendMessage, receiveMessage);
            }
        }

        /// <summary>
        /// NVDirectory read. (Type derived from software version.).
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="passwd">Password. Pass 0 if no password is required.</param>
        /// <param name="isVersion">Version of IS. Used to determine which NVDirReadType has to be used. </param>
        /// <returns>NVDirData List with Geo addresses or null in error case.</returns>
        public INVDirData NVDirectoryReadDownload(IISNr isNr, ushort passwd, IVersionInfo isVersion)
        {
            INVDirData retVal;
            // For servers at version 2.4.1 or lower, the pre-generation-3 directory format is
            // tried first. Newer servers try the current format first. Either way, the other
            // format is the fallback when the first read gives null.
            Common.DataTypes.ISVersionInfo isPreGen3Version = new Common.DataTypes.ISVersionInfo(2, 4, 1); // At this version a lot of 4x messages were added.
            if (Common.DataTypes.ISVersion.IsGenerationMajorMinorSameOrLower(isVersion, isPreGen3Version))
            {
                retVal = NVDirectoryRead(isNr, NVDirectoryType.WithGeoAreaTypeAddressPreGen3, passwd);
                if (retVal == null)
                {
                    retVal = NVDirectoryRead(isNr, NVDirectoryType.WithGeoAreaTypeAddress, passwd);
                }
            }
            else
            {
                retVal = NVDirectoryRead(isNr, NVDirectoryType.WithGeoAreaTypeAddress, passwd);
                if (retVal == null)
                {
                    retVal = NVDirectoryRead(isNr, NVDirectoryType.WithGeoAreaTypeAddressPreGen3, passwd);
                }
            }
            return retVal;
        }

        /// <summary>
        /// NVDirectory read.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="type">Type.</param>
        /// <param name="passwd">Password. Pass 0 if no password is required.</param>
        /// <returns>NVDirData List with Geo addresses or null in error case.</returns>
        public INVDirData NVDirectoryRead(IISNr isNr, NVDirectoryType type, ushort passwd)
        {
            lock (lockObjectNVDirRead)
            {
                IMessage sendMessage = null;
                IMessage receiveMessage = null;
                int ueberFlyAndDisturbMask = 0;

                byte attributeType = 0x00;
                string downloadLength = "";
                string receiveAttributeType = "";
                string downloadSteps = "";

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                // The random byte is echoed by the server and checked on the answer, so a reply to
                // an earlier directory request is not taken for this one.
                Random rand = new Random();
                byte randomNumber = Convert.ToByte(rand.Next(256));

                switch (type)
                {
                    case NVDirectoryType.Generation1:
                    case NVDirectoryType.Low:
                        attributeType = MessageType.Short.GetMessageType();
                        receiveAttributeType = MessageType.NVDirectoryShortReadPositive.GetMessageTypeReceive();
                        break;
                    case NVDirectoryType.Generation2:
                    case NVDirectoryType.Dir0:
                        attributeType = MessageType.Long40.GetMessageType();
                        receiveAttributeType = MessageType.NVDirectoryLongReadPositive.GetMessageTypeReceive(MessageType.NVDirectoryExtendedReadPositive);
                        break;
                    case NVDirectoryType.Extended:
                    case NVDirectoryType.SMART:
                        attributeType = MessageType.Long41.GetMessageType();
                        receiveAttributeType = MessageType.NVDirectoryLongReadPositive40.GetMessageTypeReceive(MessageType.NVDirectoryExtendedReadPositive40);
                        break;
                    // Both geo-address variants send the same type and accept the same answer
                    // types. They differ only in the download length, "03" or "04".
                    case NVDirectoryType.WithGeoAreaTypeAddressPreGen3:
                        attributeType = 0x1C;
                        receiveAttributeType = "(1A|1B|1C|2A|2B|2C)";
                        downloadLength = "03";
                        downloadSteps = "10";
                        // -1 is passed through to the receive check as the mask for the geo
                        // directory reads. All other types pass 0.
                        ueberFlyAndDisturbMask = -1;
                        break;
                    case NVDirectoryType.WithGeoAreaTypeAddress:
                        attributeType = 0x1C;
                        receiveAttributeType = "(1A|1B|1C|2A|2B|2C)";
                        downloadLength = "04";
                        downloadSteps = "10";
                        ueberFlyAndDisturbMask = -1;
                        break;
                }

                sendMessage.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMessage.SetParamValue(new MessageParamValueByte("TT", attributeType));
                sendMessage.SetParamValue(new MessageParamValueByte("RN", randomNumber));
                sendMessage.SetParamValue(new MessageParamValueWord("PSWD", passwd, false));
                sendMessage.SetParamValue(new MessageParamValueString("DL", downloadLength));
                sendMessage.SetParamValue(new MessageParamValueString("DN", downloadSteps));

                receiveMessage.SetParamValue(new MessageParamValueIS("IS", isNr, true));
                receiveMessage.SetParamValue(new MessageParamValueString("TT", receiveAttributeType));
                receiveMessage.SetParamValue(new MessageParamValueByte("RN", randomNumber));

                IDataReceived receive = ExecuteMessageReceiveCond(sendMessage, receiveMessage, ueberFlyAndDisturbMask);

                NVDirData nvDirData = null;
                if (receive != null)
                {
                    nvDirData = new NVDirData(receive, type, isNr);
                    // An empty directory gives null, the same as a failed read. This is what makes
                    // NVDirectoryReadDownload try the other format.
                    if (nvDirData.IsEmpty())
                    {
                        return null;
                    }

                }
                return nvDirData;
            }
        }

        /// <summary>
        /// Read Geo Addresses.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="type">Type.</param>
        /// <param name="address">Address.</param>
        /// <returns>Received message object or null in error case.</returns>
        public IDataReceived ShortNVDirectoryRead(IISNr isNr, byte type, byte[] address)
        {
            return ShortNVDirectoryRead(isNr, type, address, 0);
        }

        /// <summary>
        /// Read Geo Addresses.
        /// </summary>
        /// <param name="isNr">IS number.</param>
        /// <param name="type">Type.</param>
        /// <param name="address">Address.</param>
        /// <param name="passwd">Password. Pass 0 if no password is required.</param>
        /// <returns>Received message object or null in error case.</returns>
        public IDataReceived ShortNVDirectoryRead(IISNr isNr, byte type, byte[] address, ushort passwd)
        {
            lock (lockObjectShortNVDirRead)
            {
                IMessage sendMessage = null;
                IMessage receiveMessage = null;

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                sendMessage.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMessage.SetParamValue(new MessageParamValueByte("TT", type));
                sendMessage.SetParamValue(new MessageParamValueByteArray("AA", address));
                sendMessage.SetParamValue(new MessageParamValueWord("PSWD", passwd, false));

                receiveMessage.SetParamValue(new MessageParamValueIS("IS", isNr, true));
                receiveMessage.SetParamValue(new MessageParamValueByte("TT", type));

                return ExecuteMessageResult(sendMessage, receiveMessage);
            }
        }

        /// <summary>
        /// Read online data.
        /// </summary>
        /// <param name="mode">Mode.</param>
        /// <param name="callNr">Call number. Digits: 2-digit = DestinationCallNr; 3-digit = GroupCallNr. (Old direct call and 1-digit = LocalCallNr is not supported).</param>
        /// <returns>Received message object or null in error case.</returns>
        public IDataReceived ReadOnlineDataCallNr(byte mode, ICallNr callNr)
        {
            lock (lockObjectReadOnlineDataCallNr)
            {
                IMessage sendMessage = null;
                IMessage receiveMessage = null;

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                // Default: 2 digits standard
                byte msgType = MessageType.ReadOnlineData.GetMessageType(); //96
                CallNrDigits sendDigits = CallNrDigits.Two;
                CallNrDigits receiveDigits = CallNrDigits.Two;

                // A two-digit number is sent in the extended message as three digits, but the
                // answer is still matched with two digits. A three-digit number uses three digits
                // both ways. Any other digit count keeps the standard message with two digits.
                switch (callNr.Digits)
                {
                    case CallNrDigits.Two:
                        msgType = MessageType.ReadOnlineDataExtended.GetMessageType(); //128
                        sendDigits = CallNrDigits.Three;
                        break;
                    case CallNrDigits.Three:
                        msgType = MessageType.ReadOnlineDataExtended.GetMessageType(); //128
                        sendDigits = CallNrDigits.Three;
                        receiveDigits = CallNrDigits.Three;
                        break;
                    default:    
                        break;
                }

                sendMessage.SetParamValue(new MessageParamValueByte("TT", msgType));
                sendMessage.SetParamValue(new MessageParamValueByte("MM", mode));
                sendMessage.SetParamValue(new MessageParamValueCallNr("CN", callNr, false, sendDigits));

                // Cleanup for exact tcp identification
                if(callNr.Digits == CallNrDigits.Automatic) {
                    callNr = null;
                }

                // The answer may come from any IS, so the IS number is not matched.
                receiveMessage.SetParamValue(new MessageParamValueIS("IS", null));
                receiveMessage.SetParamValue(new MessageParamValueByte("MM", mode));
                receiveMessage.SetParamValue(new MessageParamValueCallNr("CN", callNr, false, receiveDigits));

                return ExecuteMessageResult(sendMessage, receiveMessage);
            }
        }

        /// <summary>
        /// Read online data.
        /// </summary>
        /// <param name="mode">Mode.</param>
        /// <param name="isNr">IS number.</param>
        /// <param name="address">AS address.</param>
        /// <returns>Received message object or null in error case.</returns>
        public IDataReceived ReadOnlineDataAddress(byte mode, IISNr isNr, IAddress address)
        {
            lock (lockObjectReadOnlineData)
            {
                IMessage sendMessage = null;
                IMessage receiveMessage = null;

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.InterfaceFileError;
                    return null;
                }

                sendMessage.SetParamValue(new MessageParamValueByte("MM", mode));
                sendMessage.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMessage.SetParamValue(new MessageParamValueAddress("AA", address));


                receiveMessage.SetParamValue(new MessageParamValueIS("IS", isNr, true));
                receiveMessage.SetParamValue(new MessageParamValueByte("MM", mode));
                // The call number in the answer is not known in advance, so it is not matched.
                receiveMessage.SetParamValue(new MessageParamValueCallNr("CN", null));

                return ExecuteMessageResult(sendMessage, receiveMessage);
            }
        }

        /// <summary>
        /// Alive message with timeout.
        /// </summary>
        /// <param name="inputCallNr">Input call number of ISS who sends the message.</param>
        /// <param name="timeout">Alive timeout how long the input should be alive.</param>
        /// <returns>Send result.</returns>
        public bool Alive(ICallNr inputCallNr, ushort timeout)
        {
            lock (lockObjectAlive)
            {
                IMessage sendMessage = null;
                sendMessage = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name);
                if (sendMessage == null)
                {
                    Error = CommunicationError.InterfaceFileError;
                    return false;
                }

                sendMessage.SetParamValue(new MessageParamValueCallNr("CN", inputCallNr));
                sendMessage.SetParamValue(new MessageParamValueWord("TI", timeout));

                return ExecuteMessageNoAnswer(sendMessage);
            }
        }

        /// <summary>
        /// WatchdogAnswer message with timeout.
        /// </summary>
        /// <param name="inputCallNr">Input call number of ISS who has received the message.</param>
        /// <param name="groupNumber">Group number of the watchdog.</param>
        /// <returns>Send result.</returns>
        public bool WatchdogAnswer(ICallNr inputCallNr, byte groupNumber)
        {
            lock (lockObjectWatchdogAnswer)
            {
                IMessage sendMessage = null;
                sendMessage = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name);
                if (sendMessage == null)
                {
                    Error = CommunicationError.InterfaceFileError;
                    return false;
                }

                sendMessage.SetParamValue(new MessageParamValueCallNr("CN", inputCallNr, true));
                sendMessage.SetParamValue(new MessageParamValueByte("GG", groupNumber));

                return ExecuteMessageNoAnswer(sendMessage);
            }
        }

        /// <summary>
        /// SendIcxChallengeResponse message.
        /// </summary>
        /// <param name="response">Icx challenge response.</param>
        /// <returns>Send result.</returns>
        public bool SendIcxChallengeResponse(byte[] response)
        {
            lock (lockObjectSendIcxChallengeResponse)
            {
                IMessage sendMessage = null;
                sendMessage = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name);
                if (sendMessage == null)
                {
                    Error = CommunicationError.InterfaceFileError;
                    return false;
                }

                sendMessage.SetParamValue(new MessageParamValueByteArray("RS", response));

                return ExecuteMessageNoAnswer(sendMessage);
            }
        }


        /// <summary>
        /// Start event.
        /// </summary>
        /// <param name="data">Data received.</param>
        /// <param name="msg">Message interface received.</param>
        public void StartEvent(IMessage msg, IDataReceived data)
        {
            if (OnStart != null)
            {
                // Header bytes are stripped from the shared received data before the IS number is
                // read from byte 0. This only happens when a listener is attached.
                data.RemoveHeaderBytesFromMessages(msg.HeaderBytesToRemove);
                if (data.MessageCount() > 0)
                {
                    ISNr isNr = new ISNr(((byte[])data.Messages[0])[0]);

                    OnStart.Invoke(isNr);
                }
            }
        }

        /// <summary>
        /// Restarting event.
        /// </summary>
        /// <param name="data">Data received.</param>
        /// <param name="msg">Message interface received.</param>
        public void RestartingEvent(IMessage msg, IDataReceived data)
        {
            if (OnRestarting != null)
            {
                data.RemoveHeaderBytesFromMessages(msg.HeaderBytesToRemove);
                if (data.MessageCount() > 0)
                {
                    ISNr isNr = new ISNr(((byte[])data.Messages[0])[0]);

                    OnRestarting.Invoke(isNr);
                }
            }
        }

        /// <summary>
        /// NoIcxLicense event.
        /// </summary>
        /// <param name="data">Data received.</param>
        /// <param name="msg">Message interface received.</param>
        public void NoIcxLicense(IMessage msg, IDataReceived data)
        {
            if (OnNoIcxLicense != null)
            {
                data.RemoveHeaderBytesFromMessages(msg.HeaderBytesToRemove);
                if (data.MessageCount() > 0)
                {
                    // The IS number is read first. Then two more bytes are removed, so listeners
                    // get only the data after them.
                    ISNr isNr = new ISNr(((byte[])data.Messages[0])[0]);

                    data.RemoveHeaderBytesFromMessages(2);

                    OnNoIcxLicense.Invoke(isNr, data);
                }
            }
        }

        /// <summary>
        /// IcxLicenseRepeatMsg event.
        /// </summary>
        /// <param name="data">Data received.</param>
        /// <param name="msg">Message interface received.</param>
        public void IcxLicenseRepeatMsg(IMessage msg, IDataReceived data)
        {
            if (OnIcxLicenseRepeatMsg != null)
            {
                data.RemoveHeaderBytesFromMessages(msg.HeaderBytesToRemove);
                if (data.MessageCount() > 0)
                {
                    OnIcxLicenseRepeatMsg.Invoke(data);
                }
            }
        }

        /// <summary>
        /// Watchdog event.
        /// </summary>
        /// <param name="data">Data received.</param>
        /// <param name="msg">Message interface received.</param>
        public void Watchdog(IMessage msg, IDataReceived data)
        {
            if (OnWatchdog != null)
            {
                data.RemoveHeaderBytesFromMessages(msg.HeaderBytesToRemove);
                if (data.MessageCount() > 0)
                {
                    // Layout after the header: byte 0 is the IS number, bytes 1 and 2 are the call
                    // number word, and byte 4 is the group number. Byte 3 is not read.
                    byte[] bytes = data.Messages[0].Data;

                    ISNr isNr = new ISNr(bytes[0]);

                    ICallNr callNr = new CallNr(Lanbevel.Utils.Functions.Numbers.ToWord(bytes, 1));

                    byte groupNr = bytes[4];

                    // Each listener is called asynchronously through BeginInvoke with its own
                    // clones, so a slow handler does not block the receive path and handlers share
                    // no objects. EndInvoke is never called.
                    foreach (ISWatchdogEventHandler callMeBack in OnWatchdog.GetInvocationList())
                    {
                        callMeBack.BeginInvoke((IISNr)isNr.Clone(), (ICallNr)callNr.Clone(), groupNr, null, null);
                    }

                }
            }
        }

        #region IEvent
        /// <summary>
        /// Gets the message from the messageGroup with the Name specified in messageName.
        /// Returns null if no such message has been found.
        /// </summary>
        /// <param name="messageName">Name of message.</param>
        /// <returns>IMessage object or null if not found.</returns>
        public IMessage GetByName(string messageName)
        {
            return InterfaceDefinition.GetByName(messageName);
        }
        /// <summary>
        /// Resets the message with the Name specified in messageName.
        /// </summary>
        /// <param name="messageName">Name of message.</param>
        public void ResetMessageParams(string messageName)
        {
            InterfaceDefinition.ResetMessageParams(messageName);
        }

        /// <summary>
        /// Resets a message.
        /// </summary>
        /// <param name="msg">Message to reset.</param>
        public void ResetMessageParams(IMessage msg)
        {
            InterfaceDefinition.ResetMessageParams(msg);
        }

        /// <summary>
        /// Resets all messages.
        /// </summary>
        public void ResetMessageParams()
        {
            InterfaceDefinition.ResetMessageParams();
        }
#endregion

        #region Events

        /// <summary>
        /// Event definition.
        /// </summary>
        public event ISStartEventHandler OnStart;

        /// <summary>
        /// Event definition.
        /// </summary>
        public event ISRestartingEventHandler OnRestarting;

        /// <summary>
        /// Event definition.
        /// </summary>
        public event ISNoIcxLicenseEventHandler OnNoIcxLicense;

        /// <summary>
        /// Event definition.
        /// </summary>
        public event ISWatchdogEventHandler OnWatchdog;

        /// <summary>
        /// Event definition.
        /// </summary>
        public event ISIcxLicenseRepeatMsgEventHandler OnIcxLicenseRepeatMsg;

        #endregion Events

    }
}
