using System;
using System.Reflection;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.ProtocolLayer;
using Lanbevel.Communication.Transform;
using log4net;

namespace Lanbevel.Communication.MessageLayer
{
    internal sealed class SubscriberMsgs : MessagesBase, ISubscriberMsgs
    {
        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        private static SubscriberMsgs instance;

        /// <summary>
        /// Each operation has its own lock object. Calls to the same operation run one at a time,
        /// but different operations are not serialized against each other.
        /// </summary>
        private static object lockObjectGetDesk = new object();
        private static object lockObjectSetDesk = new object();
        private static object lockObjectGetDriver = new object();

        private static object lockObjectGetDetails = new object();

        private static object lockObjectGetDSPParam = new object();
        private static object lockObjectSetDSPParam = new object();
        private static object lockObjectSetDSPParamDevice = new object();

        private static object lockObjectGetDetailsCallNr = new object();
        private static object lockObjectGetDetailsAddress = new object();
        private static object lockObjectGetClientInfo = new object();
        private static object lockObjectGetAudioInfo = new object();
        private static object lockObjectTonePlayback = new object();

        private static object lockObjectGetIdentityInfo = new object();
        private static object lockObjectSetIdentityInfo = new object();

        private static object lockObjectTurnOnSystemMessages = new object();
        private static object lockObjectTurnOffSystemMessages = new object();
        private static object lockObjectTurnOnOutputDialling = new object();
        private static object lockObjectTurnOffOutputDialling = new object();

        private static object lockObjectKeyPress = new object();
        private static object lockObjectKeyRelease = new object();
        private static object lockObjectKeySequence = new object();
        private static object lockObjectFunctionKey = new object();
        private static object lockObjectProcessConversation = new object();

        private static object lockObjectProcessTestTone = new object();
        private static object lockObjectSwitchMicroOffAndOn = new object();

        private static object lockObjectGetVolumeInfo = new object();
        private static object lockObjectSetActVolume = new object();

        private static object lockObjectLineUp = new object();
        #endregion

        #region Events

        /// <summary>
        /// Occurs when a key is pressed on a subscriber.
        /// </summary>
        public event KeyEventHandler OnKeyPressed;

        /// <summary>
        /// Occurs when a key is released on a subscriber.
        /// </summary>
        public event KeyEventHandler OnKeyReleased;

        #endregion // events

        #region Constructors

        /// <summary>
        /// Private so that instances only come from Create. The base constructor receives the
        /// message layer and protocol layer.
        /// </summary>
        private SubscriberMsgs(IMessageLayerInternals msgLayer, IProtocolLayer protocol)
            : base(msgLayer, protocol, true)
        {
            // The interface definition has to be looked up first, because the dependency check,
            // the converter assignment and every later message lookup use it.
            InterfaceDefinition = msgLayer.GetInterfaceDefinition(GetType());
			
			msgLayer.CheckDependentMessageInterfaces(GetDependentMessageInterfaces());
            InterfaceDefinition.ObjectConverter = new ObjectConverter();

            // The receive handler is subscribed last, so incoming data is only dispatched once the
            // interface definition and its converter are in place.
            MsgLayer.OnReceiveMsg += new ReceiveMsgEventHandler(MsgLayer_OnReceiveMsg);
        }

        #endregion // Constructors
		
		#region Create singleton instance

        public static SubscriberMsgs Create(IMessageLayerInternals msgLayer,
            IProtocolLayer protocol)
        {
            // no thread lock needed here, because MessageLayer
			// initializes the message groups in a single thread.
            if (instance == null)
            {
                // If construction throws, the exception is only logged and instance stays null.
                // Create then returns null, and the next call tries to construct again.
                try
                {
                    instance = new SubscriberMsgs(msgLayer, protocol);
                }
                catch (System.Exception ex)
                {
                    Logger.Info(
                        "Can't initialize MessageGroup " + typeof(SubscriberMsgs).Name, ex);
                }
            }
            return instance;
        }
		
		#endregion // Create singleton instance

        #region OnReceive

        /// <summary> 
        /// Behandelt eingegangen Messages 
        /// </summary> 
        /// <param name="receive">Received Data</param>
        private void MsgLayer_OnReceiveMsg(IDataReceived receive)
        {
            // In the Undefined state, DataReceiveEvent decides whether this data belongs to this
            // message group before anything is dispatched.
            if (EventState == EventState.NotChecked)
            {
                DataReceiveEvent(receive);
            }
            // Data already marked as belonging to another group is ignored completely.
            if (EventState == EventState.CheckedNotMy)
            {
                EventState = EventState.NotChecked;
                return;
            }
            // The state is reset to NotChecked before the messages are dispatched.
            EventState = EventState.NotChecked;
            MethodInfo method = null;
            object[] methodParameters = null;

            foreach (ICMessage message in receive.Messages)
            {
                // Each raw message is converted to its string form, because event messages are
                // looked up by that string.
                string stringMessage = receive.MessageToString((byte[])message);
                IMessage msg = InterfaceDefinition.GetEventMessage(stringMessage);

                // if MemberName is null then the message wasn't found.
                if (null != msg)
                {
                    method = null;
                    methodParameters = null;
                    // The handler is found by the event message's name. A method on this class
                    // whose name matches the interface definition's message name is invoked
                    // through reflection, so renaming a handler such as KeyEvent breaks the
                    // dispatch without any compile error.
                    if (InterfaceDefinition.GetMethodAndParams(MsgLayer,
                        msg.Name, GetType(), out method, out methodParameters))
                    {
                        // construct the params-array with defined and wrong receive parameters
                        methodParameters = new object[2];
                        // The parameter array from the definition is replaced by exactly two
                        // arguments, so every event handler must have the signature (IMessage,
                        // IDataReceived).
                        methodParameters[0] = msg;
                        // Only the current message is cloned into the data passed on. Handlers can
                        // therefore read Messages[0] as their own message.
                        methodParameters[1] = receive.Clone(message);

                        // invoke the member-function (event)
                        method.Invoke(this, methodParameters);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the key event of a subscriber and raises the key events.
        /// </summary>
        /// <param name="msg">the received message</param>
        /// <param name="data">the received data</param>
        public void KeyEvent(IMessage msg, IDataReceived data)
        {
            // Data with no messages is ignored, and no event is raised.
            if (data.MessageCount() > 0)
            {
                // Header bytes are stripped first, so that index 0 of the payload is the high byte
                // of the call number.
                data.RemoveHeaderBytesFromMessages(msg.HeaderBytesToRemove);
                byte[] keyEventBytes = (byte[])data.Messages[0];
                // The event needs at least 4 bytes: call number high, call number low, key state
                // and key. Shorter payloads are dropped silently.
                if (4 <= keyEventBytes.Length)
                {
                    // The call number is built from the first two payload bytes.
                    CallNr callNr = new CallNr(keyEventBytes[0], keyEventBytes[1]);
                    byte keyState = keyEventBytes[2];
                    // Only the low nibble carries the key. For example, a key byte of 0x93 yields
                    // key 3.
                    SubscriberKey key = (SubscriberKey)(keyEventBytes[3] & 0x0f);

                    // A state byte of 0 means pressed. Any other value is treated as released.
                    if (0 == keyState)
                    {
                        if (null != OnKeyPressed)
                        {
                            OnKeyPressed(callNr, key);
                            return;
                        }
                    }
                    else if (null != OnKeyReleased)
                    {
                        OnKeyReleased(callNr, key);
                    }
                }
            }
        }

        #endregion // On Receive

        #region ISubscriberMsgs implementation

        public IDeskData GetDesk(
            IISNr isNr, IAddress address)
        {
            // The overload without a type sends the default type 0x60.
            return GetDesk(isNr, 0x60, address);
        }
        public IDeskData GetDesk(
            IISNr isNr, byte type, IAddress address)
        {
            // The MethodInfo.GetCurrentMethod().Name lookup below returns "GetDesk" for both
            // overloads. The interface definition therefore resolves them to the same message, and
            // renaming the method breaks the lookup.
            lock (lockObjectGetDesk)
            {
                DeskData data = null;

                MethodInfo method = null;
                object[] methodParameters = null;
                IMessageGroupInternals msgGroup = null;
                // get the member-function, the params-array
                // and the belonging message group
                if (false == InterfaceDefinition.GetMethodAndParams(
                    MsgLayer, MethodInfo.GetCurrentMethod().Name,
                    GetType(), out method, out methodParameters, out msgGroup))
                {
                    Error = CommunicationError.InternalError;
                    return null;
                }
                // Parameter slots are positional as laid out by the interface definition: 0 is the
                // ISNr, 1 the type and 2 the address.
                methodParameters[0] = isNr;
                methodParameters[1] = type;
                methodParameters[2] = address;

                // invoke the member-function
                IDataReceived receivedDatas =
                    (IDataReceived)method.Invoke(msgGroup, methodParameters);

                // NOTE
                // we need to transform the IDataReceived into a real IDeskData
                // allowed that the receiveData is not null but it's only
                // possible to access messages.
                // that's how we transform the receiveData into the IDeskData.
                //
                if ((null != receivedDatas) && (null != receivedDatas.Messages))
                {
                    // Only the first received message is used to build the desk data.
                    if (receivedDatas.MessageCount() > 0)
                    {
                        byte[] deskHWInfoBytes = (byte[])receivedDatas.Messages[0];
                        if (null != deskHWInfoBytes)
                        {
                            data = new DeskData(deskHWInfoBytes);
                        }
                    }
                }
                else
                {
                    // set the right error
                    Error = msgGroup.Error;
                }

                return data;
            }
        }

        public bool SetDesk(
            IISNr isNr, IAddress address,
            IDeskData deskData)
        {
            // The overload without a type sends the default type 0x60.
            return SetDesk(isNr, 0x60, address, deskData);
        }
        public bool SetDesk(
            IISNr isNr, byte type, IAddress address,
            IDeskData deskData)
        {
            lock (lockObjectSetDesk)
            {
                MethodInfo method = null;
                object[] methodParameters = null;
                IMessageGroupInternals msgGroup = null;
                // get the member-function, the params-array
                // and the belonging message group
                if (false == InterfaceDefinition.GetMethodAndParams(
                    MsgLayer, MethodInfo.GetCurrentMethod().Name,
                    GetType(), out method, out methodParameters, out msgGroup))
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }
                methodParameters[0] = isNr;
                methodParameters[1] = type;
                methodParameters[2] = address;

                // deskData must also implement IClientData, or this cast throws. Its bytes are
                // sent as a string built by Transformer.ByteArray2String.
                methodParameters[3] = Transformer.ByteArray2String(((IClientData)deskData).ToBytes());

                // invoke the member-function
                if (null != method.Invoke(msgGroup, methodParameters))
                {
                    return true;
                }

                // set the right error
                Error = msgGroup.Error;

                return false;
            }
        }

        public IDriverData GetDriver(
                IISNr isNr, byte type, IAddress address)
        {
            // This overload requires an explicit type and has no default.
            lock (lockObjectGetDriver)
            {
                DriverData data = null;

                MethodInfo method = null;
                object[] methodParameters = null;
                IMessageGroupInternals msgGroup = null;
                // get the member-function, the params-array
                // and the belonging message group
                if (false == InterfaceDefinition.GetMethodAndParams(
                    MsgLayer, MethodInfo.GetCurrentMethod().Name,
                    GetType(), out method, out methodParameters, out msgGroup))
                {
                    Error = CommunicationError.InternalError;
                    return null;
                }
                methodParameters[0] = isNr;
                methodParameters[1] = type;
                methodParameters[2] = address;

                // invoke the member-function
                IDataReceived receivedDatas =
                    (IDataReceived)method.Invoke(msgGroup, methodParameters);

                // NOTE
                // we need to transform the IDataReceived into a real IDriverData
                // allowed that the receiveData is not null but it's only
                // possible to access messages.
                // that's how we transform the receiveData into the IDriverData.
                //
                if ((null != receivedDatas) && (null != receivedDatas.Messages))
                {
                    if (receivedDatas.MessageCount() > 0)
                    {
                        byte[] driverHWInfoBytes = (byte[])receivedDatas.Messages[0];
                        // The station type is the byte at index 6, so at least 7 bytes are needed.
                        // A shorter reply returns null without setting Error.
                        if (driverHWInfoBytes.Length > 6)
                        {
                            data = new DriverData();
                            data.StationType = driverHWInfoBytes[6];
                        }
                    }
                }
                else
                {
                    // set the right error
                    Error = msgGroup.Error;
                }

                return data;
            }
        }

        public IDSPParam GetDSPParam(
                IISNr isNr, IAddress address)
        {
            lock (lockObjectGetDSPParam)
            {
                MethodInfo method = null;
                object[] methodParameters = null;
                IMessageGroupInternals msgGroup = null;

                // get the member-function, the params-array
                // and the belonging message group
                if (false == InterfaceDefinition.GetMethodAndParams(
                    MsgLayer, MethodInfo.GetCurrentMethod().Name,
                    GetType(), out method, out methodParameters, out msgGroup))
                {
                    Error = CommunicationError.InternalError;
                    return null;
                }
                // Only slots 0 and 2 are filled. Slot 1 keeps whatever the parameter array from
                // the definition already held.
                methodParameters[0] = isNr;
                methodParameters[2] = address;

                DSPParam data = null;

                // invoke the member-function
                IDataReceived receivedDatas =
                    (IDataReceived)method.Invoke(msgGroup, methodParameters);

                // NOTE
                // we need to transform the IDataReceived into a real IDSPParam
                // allowed that the receiveData is not null but it's only
                // possible to access messages.
                // that's how we transform the receiveData into the IDSPParam.
                //
                if ((null != receivedDatas) && (null != receivedDatas.Messages))
                {
                    if (receivedDatas.MessageCount() > 0)
                    {
                        byte[] msgDspParamBytes = (byte[])receivedDatas.Messages[0];
                        if (null != msgDspParamBytes)
                        {
                            data = new DSPParam(msgDspParamBytes);

                            // CSB-423: return null when Message is empty
                            if (data.IsEmpty)
                            {
                                data = null;
                            }
                        }
                    }
                }
                else
                {
                    // set the right error
                    Error = msgGroup.Error;
                }

                return data;
            }
        }

        public bool SetDSPParam(
            IISNr isNr, IAddress address,
            IDSPParam dspParam)
        {
            lock (lockObjectSetDSPParam)
            {
                MethodInfo method = null;
                object[] methodParameters = null;
                IMessageGroupInternals msgGroup = null;
                // get the member-function, the params-array
                // and the belonging message group
                if (false == InterfaceDefinition.GetMethodAndParams(
                    MsgLayer, MethodInfo.GetCurrentMethod().Name,
                    GetType(), out method, out methodParameters, out msgGroup))
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }
                // As in GetDSPParam, slot 1 is left as provided by the definition and slot 3
                // carries the payload.
                methodParameters[0] = isNr;
                methodParameters[2] = address;

                // convert to byte array first
                byte[] bytes = dspParam.ToBytes();
                // Parameters that cannot be turned into bytes are reported as an internal error
                // before anything is sent.
                if (null == bytes)
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }
                // convert to IMessage (string)
                methodParameters[3] = Transformer.ByteArray2String(bytes);

                // invoke the member-function
                if (null != method.Invoke(msgGroup, methodParameters))
                {
                    return true;
                }

                // set the right error
                Error = msgGroup.Error;

                return false;
            }
        }

        public bool SetDSPParamDevice(
            ICallNr callNr,
            IDSPParam dspParam)
        {
            lock (lockObjectSetDSPParamDevice)
            {
                IMessage msg = null;
                string methodName = MethodInfo.GetCurrentMethod().Name;
                
                // A call number with more than four digits selects the message variant whose name
                // ends in "Long" and encodes the number with ten digits. The name suffix and the
                // digit count must always change together.
                CallNrDigits callNrDigits = CallNrDigits.FourDigits;
                if (callNr.MoreThan4Digits)
                {
                    methodName += "Long";
                    callNrDigits = CallNrDigits.TenDigits;
                }
                msg = InterfaceDefinition.GetSendMessage(methodName);

                if (null == msg)
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }

                // Each DSP field is written to its own one-byte parameter of the device message.
                // No reply is awaited.
                msg.SetParamValue(new MessageParamValueCallNr("CN", callNr, true, callNrDigits));
                msg.SetParamValue(new MessageParamValueByte("VO", dspParam.AVCVolume));
                msg.SetParamValue(new MessageParamValueByte("LE", dspParam.Levels));
                msg.SetParamValue(new MessageParamValueByte("MI", dspParam.MicGainInt));
                msg.SetParamValue(new MessageParamValueByte("ME", dspParam.MicGainExt));
                msg.SetParamValue(new MessageParamValueByte("MG", dspParam.MicGainGoose));

                return ExecuteMessageNoAnswer(msg);
            }
        }

        public ISubscriberDetails GetDetailsCallNr(ICallNr callNr)
        {
            lock (lockObjectGetDetailsCallNr)
            {
                MethodInfo method = null;
                object[] methodParameters = null;
                IMessageGroupInternals msgGroup = null;
                // get the member-function, the params-array
                // and the belonging message group
                if (false == InterfaceDefinition.GetMethodAndParams(
                    MsgLayer, MethodInfo.GetCurrentMethod().Name,
                    GetType(), out method, out methodParameters, out msgGroup))
                {
                    Error = CommunicationError.InternalError;
                    return null;
                }
                // Only slot 1 takes the call number. The remaining slots come from the definition.
                methodParameters[1] = callNr;

                // GetDetails does the invoke and the parsing under its own lock.
                return GetDetails(method, msgGroup, methodParameters);
            }
        }

        public ISubscriberDetails GetDetailsAddress(IISNr isNr, IAddress address)
        {
            lock (lockObjectGetDetailsAddress)
            {
                MethodInfo method = null;
                object[] methodParameters = null;
                IMessageGroupInternals msgGroup = null;
                // get the member-function, the params-array
                // and the belonging message group
                if (false == InterfaceDefinition.GetMethodAndParams(
                    MsgLayer, MethodInfo.GetCurrentMethod().Name,
                    GetType(), out method, out methodParameters, out msgGroup))
                {
                    Error = CommunicationError.InternalError;
                    return null;
                }
                // For the address variant, slot 1 takes the ISNr and slot 2 the address.
                methodParameters[1] = isNr;
                methodParameters[2] = address;

                return GetDetails(method, msgGroup, methodParameters);
            }
        }

        public IClientInfo GetClientInfo(ICallNr callNr)
        {
            lock (lockObjectGetClientInfo)
            {
                MethodInfo method = null;
                object[] methodParameters = null;
                IMessageGroupInternals msgGroup = null;
                // get the member-function, the params-array
                // and the belonging message group
                if (false == InterfaceDefinition.GetMethodAndParams(
                    MsgLayer, MethodInfo.GetCurrentMethod().Name,
                    GetType(), out method, out methodParameters, out msgGroup))
                {
                    Error = CommunicationError.InternalError;
                    return null;
                }
                methodParameters[1] = callNr;

                ClientInfo clientInfo = null;

                // invoke the member-function
                IDataReceived receivedDatas =
                    (IDataReceived)method.Invoke(msgGroup, methodParameters);

                // NOTE
                // we need to transform the IDataReceived into a real IClientCardInfo
                // allowed that the receiveData is not null but it's only
                // possible to access messages.
                // that's how we transform the receiveData into the IClientCardInfo.
                //
                if ((null != receivedDatas) && (null != receivedDatas.Messages))
                {
                    if (receivedDatas.MessageCount() > 0)
                    {
                        byte[] msgClientInfoBytes = (byte[])receivedDatas.Messages[0];
                        // At least 11 bytes are required. In the DS2 layout every field moves one
                        // byte further, so for example the feature byte is read at index 11.
                        if ((11 <= msgClientInfoBytes.Length) &&
                            ((0x80 != msgClientInfoBytes[0]) || (12 <= msgClientInfoBytes.Length)))
                        {
                            // NOTE: MESSAGE GetClientInfo.OUT
                            // This message may return DS1 message or DS2 message.
                            // This is marked by the key "UD" in the message.
                            // In the first case the array has an offset.

                            // check for the DS2 Extension
                            byte UD = 0;
                            // A first byte of 0x80 marks the DS2 layout, which prepends an
                            // operation code and shifts all fields by one. For example, the ISNr
                            // is read at index 6 instead of 5.
                            if (0x80 == msgClientInfoBytes[0])
                            {
                                UD = 1;
                            }

                            clientInfo = new ClientInfo();

                            // byte 0 is the operation code (only present if DS2)
                            // byte 1 is the session no.
                            // byte 2 is the call no. (HighWord)
                            // byte 3 is the call no. (LowWord)
                            // byte 4 is the session type
                            // byte 5 is the ISNr
                            clientInfo.ISNr = new ISNr(msgClientInfoBytes[5 + UD]);
                            // byte 6 is the IP Address
                            clientInfo.Address = new Address(msgClientInfoBytes[6 + UD]);
                            // byte 7 is the TAG
                            clientInfo.ClientTag = msgClientInfoBytes[7 + UD];
                            // byte 8 is the SubStation TAG
                            clientInfo.DriverTag = msgClientInfoBytes[8 + UD];
                            // byte 9 is the CARD TYPE
                            clientInfo.CardType = msgClientInfoBytes[9 + UD];
                            // byte 10 is the Feature Extension
                            clientInfo.CardFeature = msgClientInfoBytes[10 + UD];
                        }
                    }
                }
                else
                {
                    // set the right error
                    Error = msgGroup.Error;
                }
                return clientInfo;
            }
        }

        public IAudioInfo GetAudioInfo(ICallNr callNr)
        {
            lock (lockObjectGetAudioInfo)
            {
                MethodInfo method = null;
                object[] methodParameters = null;
                IMessageGroupInternals msgGroup = null;
                // get the member-function, the params-array
                // and the belonging message group
                if (false == InterfaceDefinition.GetMethodAndParams(
                    MsgLayer, MethodInfo.GetCurrentMethod().Name,
                    GetType(), out method, out methodParameters, out msgGroup))
                {
                    Error = CommunicationError.InternalError;
                    return null;
                }
                methodParameters[1] = callNr;

                IAudioInfo audioInfo = null;

                // invoke the member-function
                IDataReceived receivedDatas =
                    (IDataReceived)method.Invoke(msgGroup, methodParameters);

                // NOTE
                // we need to transform the IDataReceived into a real IAudioInfo
                // allowed that the receiveData is not null but it's only
                // possible to access messages.
                // that's how we transform the receiveData into the IAudioInfo.
                //
                if ((null != receivedDatas) && (null != receivedDatas.Messages))
                {
                    if (receivedDatas.MessageCount() > 0)
                    {
                        // NOTE: MESSAGE GetAudioInfo.OUT
                        // This message may return DS1 message or DS2 message.
                        // This is marked by the key "UD" in the message.
                        // In the first case the array has an offset.

                        // check for the DS2 Extension
                        byte UD = 0x00;

                        byte[] msgAudioInfoBytes = (byte[])receivedDatas.Messages[0];

                        // This reads index 0 before any length check, so the first received
                        // message must not be empty.
                        if (0x80 == msgAudioInfoBytes[0])
                        {
                            UD = 0x01;
                        }
                        // The level sits at index 13 plus the offset, so the DS1 layout needs 14
                        // bytes and the DS2 layout needs 15. A shorter reply sets ConversionError
                        // and returns null.
                        if (14 + UD <= msgAudioInfoBytes.Length)
                        {
                            audioInfo = new AudioInfo();

                            // byte 0 is the operation code (only present if DS2)
                            // byte 1 is the session no.
                            // ....

                            audioInfo.Level = msgAudioInfoBytes[13 + UD];
                            // The conversation info is read at index 8 plus the DS2 offset.
                            audioInfo.ActConvInfo = msgAudioInfoBytes[8 + UD];
                        }
                        else
                        {
                            Error = CommunicationError.ConversionError;
                        }
                    }
                }
                else
                {
                    // set the right error
                    Error = msgGroup.Error;
                }

                return audioInfo;
            }
        }

        public bool TonePlayback(
            ICallNr callNr, TonePlaybackPriority priority,
            byte level, ushort tone, byte duration)
        {
            lock (lockObjectTonePlayback)
            {
                IMessage msg = null;

                // the user-methodname is equal to the message-methodname
                msg = InterfaceDefinition.GetSendMessage(
                        MethodInfo.GetCurrentMethod().Name);

                if (null == msg)
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }

                // level in the high nibble, 0x09 in the low nibble
                byte levelIndex = (byte)((((byte)level) & 0x0f) << 4);
                levelIndex += 0x09;

                // set the fix params by the user
                msg.SetParamValue(
                    new MessageParamValueCallNr("CN", callNr, true));
                msg.SetParamValue(
                    new MessageParamValueByte("PRI", (byte)priority));
                msg.SetParamValue(
                    new MessageParamValueByte("LE", levelIndex));

                // set the variable params by the user
                msg.SetParamValue(
                    new MessageParamValueWord("TO", tone));
                msg.SetParamValue(
                    new MessageParamValueByte("DU", duration));

                return ExecuteMessageNoAnswer(msg);
            }
        }

        public IIdentityInfo GetIdentityInfo(IISNr isNr, IAddress address)
        {
            lock (lockObjectGetIdentityInfo)
            {
                // The identity info is created first because its IDGainMicInt.Offset is needed to
                // address the request. The same object is also returned.
                IIdentityInfo idInfo = new IdentityInfo();

                // the user-methodname is equal to the message-methodname
                // get the send and the receive-message by the send-methodname
                IMessage msgSend = null;
                IMessage msgRecv = null;

                if (false == InterfaceDefinition.GetSendAndReceiveMessage(
                    MethodInfo.GetCurrentMethod().Name, out msgSend, out msgRecv))
                {
                    Error = CommunicationError.InternalError;
                    return null;
                }
                // set the fix params by the user
                msgSend.SetParamValue(new MessageParamValueAddress("AA", address));
                // The request reads one byte (LE = 1) at the gain offset.
                msgSend.SetParamValue(new MessageParamValueByte("OF", idInfo.IDGainMicInt.Offset));
                msgSend.SetParamValue(new MessageParamValueByte("LE", (byte)1));

                // set the fix params by the user
                msgRecv.SetParamValue(new MessageParamValueAddress("AA", address));
                // The receive message is given the same address and offset, so only the matching
                // reply is accepted.
                msgRecv.SetParamValue(new MessageParamValueByte("OF", idInfo.IDGainMicInt.Offset));

                // Execute
                IDataReceived receivedDatas =
                    ExecuteMessageResult(msgSend, msgRecv);

                // NOTE
                // we need to transform the IDataReceived into a real IIdentityInfo
                // allowed that the receiveData is not null but it's only
                // possible to access messages.
                // that's how we transform the receiveData into the IIdentityInfo.
                //
                if ((null != receivedDatas) && (null != receivedDatas.Messages))
                {
                    if (receivedDatas.MessageCount() > 0)
                    {
                        byte[] msgIDInfoBytes = (byte[])receivedDatas.Messages[0];
                        // Only the first byte of the reply is used, as the gain value. An empty
                        // reply leaves the default value in place.
                        if (0 < msgIDInfoBytes.Length)
                        {
                            idInfo.IDGainMicInt.Value = msgIDInfoBytes[0];
                        }
                    }
                }
                else
                {
                    // A missing reply sets ConversionError, but the default-filled identity info
                    // is still returned, not null.
                    Error = CommunicationError.ConversionError;
                }

                return idInfo;
            }
        }

        public bool SetIdentityInfo(
            IISNr isNr, IAddress address, IIdentityInfo identityInfo)
        {
            lock (lockObjectSetIdentityInfo)
            {
                bool ret = false;
                // the user-methodname is equal to the message-methodname
                IMessage msg =
                    InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name);

                if (null == msg)
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }

                // An invalid gain sends nothing and returns false. When the gain is valid, true is
                // returned regardless of the send result.
                if (identityInfo.IDGainMicInt.IsValid)
                {
                    // build the hex-string value
                    string value = identityInfo.IDGainMicInt.Value.ToString("X2");

                    // set the fix params by the user
                    msg.SetParamValue(new MessageParamValueAddress("AA", address));
                    msg.SetParamValue(new MessageParamValueByte("OF", identityInfo.IDGainMicInt.Offset));
                    msg.SetParamValue(new MessageParamValueString("DATA", value));

                    // execute the message without answer
                    ExecuteMessageNoAnswer(msg);
                    ret = true;
                }
                return ret;
            }
        }


        public bool TurnOnSystemMessages(
            IISNr isNr, IAddress address,
            byte fromType, byte untilType)
        {
            lock (lockObjectTurnOnSystemMessages)
            {
                // the user-methodname is equal to the message-methodname
                IMessage msg =
                    InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name);

                if (null == msg)
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }

                // set the fix params by the user
                msg.SetParamValue(new MessageParamValueAddress("AA", address));
                // FR and TI carry the first and last system message types of the range to enable.
                msg.SetParamValue(new MessageParamValueByte("FR", fromType));
                msg.SetParamValue(new MessageParamValueByte("TI", untilType));

                return ExecuteMessageNoAnswer(msg);
            }
        }

        public bool TurnOffSystemMessages(IISNr isNr)
        {
            lock (lockObjectTurnOffSystemMessages)
            {
                // the user-methodname is equal to the message-methodname
                IMessage msg =
                    InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name);

                if (null == msg)
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }

                // This message takes no parameters, so the isNr argument is not sent.
                return ExecuteMessageNoAnswer(msg);
            }
        }

        public bool TurnOnOutputDialling(ICallNr callNr)
        {
            lock (lockObjectTurnOnOutputDialling)
            {
                // the user-methodname is equal to the message-methodname
                IMessage msg =
                    InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name);

                if (null == msg)
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }

                // set the fix params by the user
                msg.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));

                return ExecuteMessageNoAnswer(msg);
            }
        }

        public bool TurnOffOutputDialling(ICallNr callNr)
        {
            lock (lockObjectTurnOffOutputDialling)
            {
                // the user-methodname is equal to the message-methodname
                IMessage msg =
                    InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name);

                if (null == msg)
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }

                // set the fix params by the user
                msg.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));

                return ExecuteMessageNoAnswer(msg);
            }
        }

        public bool KeyPress(ICallNr callNr, SubscriberKey key)
        {
            lock (lockObjectKeyPress)
            {
                string methodNameSuffix = "";
                // The "Long" variant and the ten-digit encoding are chosen from the same
                // condition, so the message name and the parameter layout stay in step.
                if (callNr.MoreThan4Digits)
                {
                    methodNameSuffix = "Long";
                }
                IMessage msg =
                    InterfaceDefinition.GetSendMessage(
                        MethodInfo.GetCurrentMethod().Name + methodNameSuffix);
                if (null == msg)
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }

                msg.SetParamValue(new MessageParamValueCallNr(
                    "CN", callNr, true, callNr.MoreThan4Digits ? CallNrDigits.TenDigits: CallNrDigits.FourDigits));
                msg.SetParamValue(new MessageParamValueByte("KEY", (byte)key));

                return ExecuteMessageNoAnswer(msg);
            }
        }

        public bool KeyRelease(ICallNr callNr, SubscriberKey key)
        {
            lock (lockObjectKeyRelease)
            {
                string methodNameSuffix = "";
                if (callNr.MoreThan4Digits)
                {
                    methodNameSuffix = "Long";
                }
                IMessage msg =
                    InterfaceDefinition.GetSendMessage(
                        MethodInfo.GetCurrentMethod().Name + methodNameSuffix);
                if (null == msg)
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }

                msg.SetParamValue(new MessageParamValueCallNr(
                    "CN", callNr, true, callNr.MoreThan4Digits ? CallNrDigits.TenDigits : CallNrDigits.FourDigits));
                // A release sends the key with the high bit set. For example, key 3 is sent as
                // 0x83, while KeyPress sends plain 0x03.
                msg.SetParamValue(new MessageParamValueByte("KEY", (byte)(0x80 + (byte)key)));

                return ExecuteMessageNoAnswer(msg);
            }
        }

        public bool KeySequence(ICallNr callNr, SubscriberKeys keys, bool preDialXX)
        {
            lock (lockObjectKeySequence)
            {
                IMessage msg =
                    InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name);
                if (null == msg)
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }

                // KeySequence has no "Long" variant, and the call number uses the default
                // encoding.
                msg.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                msg.SetParamValue(new MessageParamValueWord("KS", keys.Sequence));
                // The high bit is always set and bit 0 is the negated flag. preDialXX true sends
                // 0x80, and false sends 0x81.
                msg.SetParamValue(new MessageParamValueByte("NX", (byte)(0x80 + Convert.ToByte(!preDialXX))));

                return ExecuteMessageNoAnswer(msg);
            }
        }

        public bool FunctionKey(ICallNr callNr, FunctionKey key)
        {
            lock (lockObjectFunctionKey)
            {
                string methodNameSuffix = "";
                if (callNr.MoreThan4Digits)
                {
                    methodNameSuffix = "Long";
                }
                IMessage msg =
                    InterfaceDefinition.GetSendMessage(
                    MethodInfo.GetCurrentMethod().Name + methodNameSuffix);
                if (null == msg)
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }

                msg.SetParamValue(new MessageParamValueCallNr(
                    "CN", callNr, true, callNr.MoreThan4Digits ? CallNrDigits.TenDigits : CallNrDigits.FourDigits));
                // Function keys are offset by 0xE0. For example, function key 2 is sent as 0xE2.
                msg.SetParamValue(new MessageParamValueByte("FK", (byte)(0xE0 + (byte)key)));

                return ExecuteMessageNoAnswer(msg);
            }
        }

        public bool ProcessConversation(ICallNr srcCallNr, ICallNr destCallNr)
        {
            lock (lockObjectProcessConversation)
            {
                string methodNameSuffix = "";
                // If either call number is long, the "Long" message is used and both numbers are
                // encoded with ten digits.
                if (srcCallNr.MoreThan4Digits || destCallNr.MoreThan4Digits)
                {
                    methodNameSuffix = "Long";
                }
                IMessage msg = InterfaceDefinition.GetSendMessage(
                    MethodInfo.GetCurrentMethod().Name + methodNameSuffix);
                if (null == msg)
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }

                // The digit count is derived from the suffix, so both numbers share the encoding
                // of the chosen message.
                msg.SetParamValue(new MessageParamValueCallNr("CN1", srcCallNr, true, (methodNameSuffix == "" ? CallNrDigits.FourDigits : CallNrDigits.TenDigits)));
                msg.SetParamValue(new MessageParamValueCallNr("CN2", destCallNr, true, (methodNameSuffix == "" ? CallNrDigits.FourDigits : CallNrDigits.TenDigits)));

                return ExecuteMessageNoAnswer(msg);
            }
        }

        public bool ProcessTestTone(
            IISNr isNr, IAddress address,
            TestToneCommands cmd)
        {
            lock (lockObjectProcessTestTone)
            {
                IMessage msg =
                    InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name);
                if (null == msg)
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }

                // The test tone is addressed by ISNr and address rather than by call number.
                msg.SetParamValue(new MessageParamValueIS("IS", isNr));
                msg.SetParamValue(new MessageParamValueAddress("AA", address));
                msg.SetParamValue(new MessageParamValueByte("CC", (byte)cmd));

                return ExecuteMessageNoAnswer(msg);
            }
        }

        /// <summary>
        /// Switches the microphone off and on.
        /// </summary>
        /// <param name="callNr">CallNr</param>
        /// <returns></returns>
        public bool SwitchMicroOffAndOn(ICallNr callNr)
        {
            lock (lockObjectSwitchMicroOffAndOn)
            {
                string methodNameSuffix = "";
                if (callNr.MoreThan4Digits)
                {
                    methodNameSuffix = "Long";
                }
                IMessage msg =
                    InterfaceDefinition.GetSendMessage(
                    MethodInfo.GetCurrentMethod().Name + methodNameSuffix);
                if (null == msg)
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }

                // The digit count follows the suffix, keeping the encoding consistent with the
                // selected message.
                msg.SetParamValue(new MessageParamValueCallNr("CN", callNr, true,
                    (methodNameSuffix == "" ? CallNrDigits.FourDigits : CallNrDigits.TenDigits)));

                return ExecuteMessageNoAnswer(msg);
            }
        }

        public IVolumeInfo GetVolumeInfo(ICallNr callNr, VolumeClass volumeClass)
        {
            lock (lockObjectGetVolumeInfo)
            {
                string methodNameSuffix = "";
                if (callNr.MoreThan4Digits)
                {
                    methodNameSuffix = "Long";
                }
                VolumeInfo volumeInfoNow = null;

                IMessage msgSend = null;
                IMessage msgRecv = null;

                // Send and receive messages are looked up together under the suffixed name, so the
                // "Long" variant needs both messages defined.
                if (false == InterfaceDefinition.GetSendAndReceiveMessage(
                    MethodInfo.GetCurrentMethod().Name + methodNameSuffix,
                    out msgSend, out msgRecv))
                {
                    Error = CommunicationError.InternalError;
                    return null;
                }

                // set the param values by the user
                msgSend.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                // MM selects which value is queried: 0x00 for the actual volume, then 0x01 for the
                // maximum. The same send and receive messages are reused for both requests.
                msgSend.SetParamValue(new MessageParamValueByte("MM", 0x00));
                msgSend.SetParamValue(new MessageParamValueByte("VC", Convert.ToByte(volumeClass)));

                // The receive message is given the call number and volume class so that it matches
                // the reply for this subscriber and class.
                msgRecv.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                msgRecv.SetParamValue(new MessageParamValueByte("VC", Convert.ToByte(volumeClass)));

                // act volume
                IDataReceived receivedDatasActAndMaxVolumes = ExecuteMessageResult(msgSend, msgRecv);
                
                // max volume
                msgSend.SetParamValue(new MessageParamValueByte("MM", 0x01));
                
                // The second request is sent only after MM has been changed to 0x01. Reordering
                // these steps would query the actual volume twice.
                IDataReceived receivedDatasActAndMaxVolumes2 = ExecuteMessageResult(msgSend, msgRecv);

                // NOTE
                // we need to transform the IDataReceived into a real VolumeInfo
                // allowed that the receiveData is not null but it's only
                // possible to access messages.
                // that's how we transform the receiveData into the VolumeInfo.
                //
                if ((null != receivedDatasActAndMaxVolumes) &&
                    (null != receivedDatasActAndMaxVolumes.Messages) &&
                    (0 < receivedDatasActAndMaxVolumes.MessageCount())
                    &&
                    (null != receivedDatasActAndMaxVolumes2) &&
                    (null != receivedDatasActAndMaxVolumes2.Messages) &&
                    (0 < receivedDatasActAndMaxVolumes2.MessageCount())
                    )
                {
                    volumeInfoNow = new VolumeInfo(receivedDatasActAndMaxVolumes, receivedDatasActAndMaxVolumes2);
                }
                else
                {
                    // set the right error
                    Error = CommunicationError.ConversionError;
                }

                return volumeInfoNow;
            }
        }

        /// <summary>
        /// Sets the volume of a subscriber.
        /// </summary>
        /// <param name="callNr">CallNr</param>
        /// <param name="volumeClass">VolumeClass</param>
        /// <param name="level">Volume value [0..7].</param>
        /// <returns></returns>
        public bool SetActVolume(ICallNr callNr, VolumeClass volumeClass, byte level)
        {
            lock (lockObjectSetActVolume)
            {
                string methodNameSuffix = "";
                if (callNr.MoreThan4Digits)
                {
                    methodNameSuffix = "Long";
                }
                IMessage msg =
                    InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name + methodNameSuffix);

                if (null == msg)
                {
                    Error = CommunicationError.InternalError;
                    return false;
                }

                // set the fix params by the user
                msg.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                // The level is sent as a single hex digit string. For example, 7 becomes "7" and
                // 12 becomes "C".
                msg.SetParamValue(new MessageParamValueString("VL", string.Format("{0:X1}", level)));
                msg.SetParamValue(new MessageParamValueByte("VC", (byte)volumeClass));

                // execute the message without answer
                ExecuteMessageNoAnswer(msg);

                return true;
            }
        }


        /// <summary>
        /// Lines up the addressed subscriber.
        /// </summary>
        /// <param name="isNr">ISNr</param>
        /// <param name="address">Address</param>
        /// <returns></returns>
        public bool LineUp(IISNr isNr, IAddress address)
        {
            lock(lockObjectLineUp)
            {
            IMessage msg =
                InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name);
            if (null == msg)
            {
                Error = CommunicationError.InternalError;
                return false;
            }

            // Line-up is addressed by ISNr and address, and no reply is awaited.
            msg.SetParamValue(new MessageParamValueIS("IS", isNr));
            msg.SetParamValue(new MessageParamValueAddress("AA", address));

            return ExecuteMessageNoAnswer(msg);
            }
        }

        #endregion // ISubscriberMsgs implementation

        #region Private methods

        /// <summary>
        /// Invokes the message GetDetails and returns the received datas.
        /// </summary>
        /// <param name="methodToInvoke">the member-function
        /// which includes msgGroup</param>
        /// <param name="msgGroup">the message group</param>
        /// <param name="methodParameters">the parameters of the member-function</param>
        /// <returns></returns>
        private SubscriberDetails GetDetails(MethodInfo methodToInvoke,
            IMessageGroup msgGroup, object[] methodParameters)
        {
            // This lock is shared by GetDetailsCallNr and GetDetailsAddress, so their requests are
            // serialized with each other as well.
            lock (lockObjectGetDetails)
            {
                SubscriberDetails details = null;

                // invoke the member-function
                IDataReceived receivedDatas =
                    (IDataReceived)methodToInvoke.Invoke(msgGroup, methodParameters);

                // NOTE
                // we need to transform the IDataReceived into a real SubscriberDetails
                // allowed that the receiveData is not null but it's only
                // possible to access messages.
                // that's how we transform the receiveData into the SubscriberDetails.
                //
                if ((null != receivedDatas) && (null != receivedDatas.Messages))
                {
                    if (receivedDatas.MessageCount() > 0)
                    {
                        byte[] msgDetailsBytes = (byte[])receivedDatas.Messages[0];

                        // At least 8 bytes are required for the basic fields. The 32-bit layout
                        // reads the station type at index 8.
                        if ((8 <= msgDetailsBytes.Length) &&
                            ((0x60 == msgDetailsBytes[0]) || (9 <= msgDetailsBytes.Length)))
                        {
                            details = new SubscriberDetails();

                            // NOTE: MESSAGE GetDetails.OUT
                            // This message may return DS1 message or DS2 message.
                            // This is marked by the key "UD" in the message.
                            // In the first case the CallNr is 24bit long.
                            byte UD = msgDetailsBytes[0];

                            // CallNr length determined by the key UD
                            byte CallNrOffset = 0;
                            // With 0x60, bytes 2 to 4 form the number. For example, 0x01 0x02 0x03
                            // gives 0x010203 = 66051.
                            if (UD == 0x60)
                            {
                                details.CallNr = new CallNr((((uint)msgDetailsBytes[2]) << 16)
                                    + (((uint)msgDetailsBytes[3]) << 8)
                                    + (uint)msgDetailsBytes[4]);
                            }
                            else
                            {
                                // The 32-bit number uses bytes 2 to 5, so every following field
                                // moves one byte further.
                                CallNrOffset = 1;
                                details.CallNr = new CallNr((((uint)msgDetailsBytes[2]) << 24)
                                    + (((uint)msgDetailsBytes[3]) << 16)
                                    + (((uint)msgDetailsBytes[4]) << 8)
                                    + (uint)msgDetailsBytes[5]);
                            }

                            // ISNr is the next 8 bit
                            details.ISNr = new ISNr(msgDetailsBytes[5 + CallNrOffset]);
                            // Address is the next 8 bit
                            details.Address = new Address(msgDetailsBytes[6 + CallNrOffset]);
                            // StationType is the next 8 bit
                            details.StationType = msgDetailsBytes[7 + CallNrOffset];

                            // The version and online-state fields are optional. They are read only
                            // when at least 13 bytes (14 in the 32-bit layout) are present,
                            // and otherwise keep their defaults.
                            if (13 + CallNrOffset <= msgDetailsBytes.Length)
                            {
                                // byte 8 is the SWVersion(main version)
                                details.StationSWVersion = msgDetailsBytes[8 + CallNrOffset];
                                // byte 9 is the SWVersion(build version)
                                details.StationSWVersionBuild = msgDetailsBytes[9 + CallNrOffset];
                                // byte 10 is the subscriber type
                                details.SubStationType = msgDetailsBytes[10 + CallNrOffset];
                                // byte 11 is the subscriber software version
                                details.SubStationSWVersion = msgDetailsBytes[11 + CallNrOffset];
                                // byte 12: Online State Bits
                                details.OnlineStateBits = msgDetailsBytes[12 + CallNrOffset];
                            }
                        }
                    }
                }
                else
                {
                    // set the right error
                    Error = msgGroup.Error;
                }
                return details;
            }
        }
        #endregion // Private methods
    }

}
