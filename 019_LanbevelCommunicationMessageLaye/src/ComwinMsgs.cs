/*
 * Sends intercom output and equalization commands and turns received input notifications into .NET
 * events. Each public send method runs under a static lock. Most of them fetch a message
 * definition from InterfaceDefinition by their own method name, sometimes with suffixes added,
 * fill in named parameters and pass the message to the base class to execute. OutputOn, OutputOff,
 * OutputInvert and OutputToggle instead invoke a method that the interface definition maps to
 * their name. A missing definition sets Error to ONLINE_INTERFACE_DEAD. Incoming traffic arrives
 * through the message layer's OnReceiveMsg callback, which matches each raw message against event
 * definitions and reflectively invokes the mapped method with the arguments InputMessage and
 * InputMessageDeleted expect.
 */
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Utils.Functions;
using log4net;
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// There is one shared instance, built through Create; the constructor is private, so every
    /// caller goes through that factory.
    /// </summary>
    internal sealed class ComwinMsgs : MessagesBase, IComwinMsgs, IMessageGroup
    {
        private static readonly ILog Logger = LogManager.GetLogger("Communication");
        /// <summary>
        /// Holds the instance handed out by Create. It stays null while construction keeps failing,
        /// so each later Create call tries again.
        /// </summary>
        private static ComwinMsgs instance = null;

        /// <summary>
        /// Raised from InputMessage with the input and output call numbers and the call type
        /// decoded from the first received message, and only when at least five payload bytes
        /// remain after the header is removed.
        /// </summary>
        public event InputMessageEventHandler OnInputMessage;
        /// <summary>
        /// Raised from InputMessageDeleted with the same two call numbers; the call type is always
        /// reported as CallType.Invalid.
        /// </summary>
        public event InputMessageEventHandler OnInputMessageDeleted;

        #region Concurrency controls

        /// <summary>
        /// Mostly one static lock per operation, so calls of the same operation run one at a time.
        /// OutputOnTime shares lockObjectOutput with Output, and OutputInvert and OutputToggle
        /// share lockObjectOutputOff with OutputOff.
        /// </summary>
        private static object lockObjectSetCardEQ = new object();
        private static object lockObjectSetStationEQ8Band = new object();
        private static object lockObjectOutput = new object();
        private static object lockObjectOutputOn = new object();
        private static object lockObjectOutputOff = new object();
        private static object lockObjectOutputInvert = new object();
        private static object lockObjectOutputToggle = new object();
        private static object lockObjectGetOutputState = new object();

        #endregion Concurrency controls

        /// <summary>
        /// Create or get COMWIN message layer
        /// </summary>
        /// <param name="msgLayer">Message layer</param>
        /// <param name="protocol">Protocol layer</param>
        /// <returns>returns COMWIN message layer</returns>
        new public static ComwinMsgs Create(Communication.InterfaceFilesInterface.IMessageLayerInternals msgLayer, Communication.ProtocolLayer.IProtocolLayer protocol)
        {
            // The first successful call fixes the instance, and later calls ignore their arguments
            // and return it. If the constructor throws, the exception is logged at Info level and
            // null is returned.
            if (instance == null)
            {
                try
                {
                    instance = new ComwinMsgs(msgLayer, protocol);
                }
                catch (Exception ex)
                {
                    Logger.Info("Can't initialize MessageGroup " + typeof(ComwinMsgs).Name, ex);
                }
            }
            return instance;
        }

        private ComwinMsgs(Communication.InterfaceFilesInterface.IMessageLayerInternals msgLayer, Communication.ProtocolLayer.IProtocolLayer protocol)
            : base(msgLayer, protocol, true)
        {
            // InterfaceDefinition has to be loaded before its ObjectConverter can be assigned. The
            // receive callback is hooked up last, so if any earlier step throws, it is never
            // subscribed and Create returns null.
            InterfaceDefinition = msgLayer.GetInterfaceDefinition(this.GetType());
            msgLayer.CheckDependentMessageInterfaces(GetDependentMessageInterfaces());
            InterfaceDefinition.ObjectConverter = new ObjectConverter();
            //set callbacks
            MsgLayer.OnReceiveMsg += new ReceiveMsgEventHandler(msgLayer_OnReceiveMsg);
        }

        #region Callback functions

        /// <summary>
        /// Dispatches incoming data for this group, and EventState decides first. CheckedAndMy
        /// forwards the data to the base DataReceiveEvent and then still continues. CheckedNotMy
        /// stops here. Every state other than CheckedNotMy is reset to NotChecked before the
        /// messages are scanned.
        /// </summary>
        private void msgLayer_OnReceiveMsg(IDataReceived receive)
        {
            if (this.EventState == EventState.CheckedAndMy)
                DataReceiveEvent(receive);
            if (this.EventState == EventState.CheckedNotMy)
                return;
            else
                this.EventState = EventState.NotChecked;
            MethodInfo method = null;
            object[] param = null;
            // Each raw message in the batch is handled on its own. Messages with no matching event
            // definition, or with no mapped method, are skipped without setting an error.
            foreach (ICMessage msg in receive.Messages)
            {
                // The raw bytes are turned into the ID string used as the key for the
                // event-message lookup.
                string messageID = receive.MessageToString((byte[])msg);
                Communication.InterfaceFilesInterface.IMessage message = this.InterfaceDefinition.GetEventMessage(messageID);
                if (message != null)//search groupmessage for messageID
                {
                    method = null; param = null;
                    if (InterfaceDefinition.GetMethodAndParams(MsgLayer, message.Name, GetType(), out method, out param) == true)//get method info with messagename without MsgGroupPrefix
                    {
                        // The argument array from the lookup is replaced. The handler receives the
                        // matched message definition and receive.Clone(msg) instead of the whole
                        // batch, which is the two-argument shape of InputMessage and
                        // InputMessageDeleted; both read Messages[0] of it.
                        param = new object[2];
                        param[0] = message;
                        param[1] = receive.Clone(msg);
                        method.Invoke(this, param);
                    }
                }
            }
        }

        #endregion callback functions

        /// <summary>
        /// set equalization confuration for card
        /// </summary>
        /// <param name="callNr">Call number</param>
        /// <param name="eqSettings">Equalization settings</param>
        /// <returns>message send error</returns>
        public bool SetCardEQ(ICallNr callNr, IEQSettings eqSettings, bool legacyMode)
        {
            lock (lockObjectSetCardEQ)
            {
                Communication.InterfaceFilesInterface.IMessage message = null;
                // The message name is the method name plus suffixes. Legacy mode with a four-digit
                // call number gives SetCardEQ and legacy long gives SetCardEQLong. Non-legacy
                // gives SetCardEQ8Band or SetCardEQ8BandLong.
                string msgName = MethodBase.GetCurrentMethod().Name;
                if (!legacyMode)
                    msgName += "8Band";
                // Long call numbers are encoded with eight digits and short ones with four,
                // matching the Long or plain message variant chosen above.
                CallNrDigits callNrDigits = CallNrDigits.Four;
                if (callNr.MoreThan4Digits)
                {
                    msgName += "Long";
                    callNrDigits = CallNrDigits.Eight;
                }

                message = InterfaceDefinition.GetSendMessage(msgName);
                if (message == null)
                {
                    Error = CommunicationError.ONLINE_INTERFACE_DEAD;
                    return false;
                }

                // In legacy mode the whole array goes out in a single message without an OF
                // parameter; otherwise it is split into two messages below.
                byte[] eqBytes = eqSettings.ToBytes(legacyMode);
                if (legacyMode)
                {
                    message.SetParamValue(new MessageParamValueCallNr("CN", callNr, true, callNrDigits));
                    message.SetParamValue(new MessageParamValueByteArray("EQ", eqBytes));
                    return ExecuteMessageNoAnswer(message);
                }
                else
                {
                    // The non-legacy settings are sent in two halves. For a 20-byte array
                    // devEqBytesLen is 10: the first message carries bytes 0 to 9 with OF 0, and
                    // the second carries bytes 10 to 19 with OF 11.
                    int devEqBytesLen = eqBytes.Length / 2;

                    byte[] currentBytes = new byte[devEqBytesLen];
                    for (int i = 0; i < devEqBytesLen; i++)
                        currentBytes[i] = eqBytes[i];

                    message.SetParamValue(new MessageParamValueCallNr("CN", callNr, true, callNrDigits));
                    message.SetParamValue(new MessageParamValueByte("OF", 0x00));
                    message.SetParamValue(new MessageParamValueByteArray("EQ", currentBytes));
                    // The second half is only sent when the first succeeded. The same message
                    // object and buffer are reused, and every parameter is set again before the
                    // second send.
                    if (ExecuteMessageNoAnswer(message))
                    {
                        for (int i = 0; i < devEqBytesLen; i++)
                            currentBytes[i] = eqBytes[i + devEqBytesLen];

                        message.SetParamValue(new MessageParamValueCallNr("CN", callNr, true, callNrDigits));
                        message.SetParamValue(new MessageParamValueByte("OF", (byte)(devEqBytesLen + 1)));
                        message.SetParamValue(new MessageParamValueByteArray("EQ", currentBytes));
                        return ExecuteMessageNoAnswer(message);
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// set equalization configuration of an intercom servers for 8bands from TM54x5 upwards
        /// </summary>
        /// <param name="isNr">IS number</param>
        /// <param name="eqSettings">Equalization settings</param>
        /// <returns>message send error</returns>
        public bool SetStationEQ8Band(IISNr isNr, Common.DataTypes.IAddress address, IEQSettings eqSettings)
        {
            lock (lockObjectSetStationEQ8Band)
            {
                Communication.InterfaceFilesInterface.IMessage message = null;
                // The name is always SetStationEQ8Band; unlike SetCardEQ, there are no Long or
                // legacy variants.
                string msgName = MethodBase.GetCurrentMethod().Name;

                message = InterfaceDefinition.GetSendMessage(msgName);
                if (message == null)
                {
                    Error = CommunicationError.ONLINE_INTERFACE_DEAD;
                    return false;
                }

                // ToBytes is always called with legacyMode false here, and the result goes out in
                // two halves as in the non-legacy branch of SetCardEQ. The target is addressed by
                // IS number and address instead of a call number.
                byte[] eqBytes = eqSettings.ToBytes(false);
                int devEqBytesLen = eqBytes.Length / 2;

                byte[] currentBytes = new byte[devEqBytesLen];
                for (int i = 0; i < devEqBytesLen; i++)
                    currentBytes[i] = eqBytes[i];

                message.SetParamValue(new MessageParamValueIS("IS", isNr));
                message.SetParamValue(new MessageParamValueAddress("AD", address));
                message.SetParamValue(new MessageParamValueByte("OF", 0x00));
                message.SetParamValue(new MessageParamValueByteArray("EQ", currentBytes));
                // If the first half fails, false is returned without sending the second. OF for
                // the second half is devEqBytesLen + 1, for example 11 for a 20-byte array.
                if (ExecuteMessageNoAnswer(message))
                {
                    for (int i = 0; i < devEqBytesLen; i++)
                        currentBytes[i] = eqBytes[i + devEqBytesLen];

                    message.SetParamValue(new MessageParamValueIS("IS", isNr));
                    message.SetParamValue(new MessageParamValueAddress("AD", address));
                    message.SetParamValue(new MessageParamValueByte("OF", (byte)(devEqBytesLen + 1)));
                    message.SetParamValue(new MessageParamValueByteArray("EQ", currentBytes));
                    return ExecuteMessageNoAnswer(message);
                }
                return false;
            }
        }

        /// <summary>
        /// set the output controls Slow Blink, Fast Blink or OFF for one global output
        /// </summary>
        /// <param name="callNr">Call number</param>
        /// <param name="outputControl">output control</param>
        /// <returns>message sed error</returns>
        public bool Output(ICallNr callNr, ushort outputControl)
        {
            // Shares lockObjectOutput with OutputOnTime, so these two methods never run at the
            // same time.
            lock (lockObjectOutput)
            {
                Communication.InterfaceFilesInterface.IMessage message = null;
                message = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name);
                if (message == null)
                {
                    Error = CommunicationError.ONLINE_INTERFACE_DEAD;
                    return false;
                }

                // The call number is set without an explicit digit count, unlike in SetCardEQ,
                // which passes CallNrDigits.
                message.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                // The output control value is sent unchanged as a 16-bit word in OC.
                message.SetParamValue(new MessageParamValueWord("OC", outputControl));

                return ExecuteMessageNoAnswer(message);
            }
        }

        /// <summary>
        /// Switch the output ON
        /// </summary>
        /// <param name="callNr">Call number</param>
        /// <returns>message sed error</returns>
        public bool OutputOn(ICallNr callNr)
        {
            lock (lockObjectOutputOn)
            {
                MethodInfo method = null;
                object[] param = null;
                // No message is built here. The interface definition resolves the method and
                // argument array mapped to the name OutputOn, the call number goes into the first
                // argument, and the invoked method's result, cast to bool, is returned.
                if (InterfaceDefinition.GetMethodAndParams(MsgLayer, MethodBase.GetCurrentMethod().Name, this.GetType(), out method, out param) == false)//get method info with messagename without MsgGroupPrefix
                {
                    Error = CommunicationError.ONLINE_INTERFACE_DEAD;
                    return false;
                }
                param[0] = callNr;

                return (bool)method.Invoke(this, param);
            }
        }

        /// <summary>
        /// Switch the assigned output ON for a special period
        /// </summary>
        /// <param name="callNr">Call number</param>
        /// <param name="switchTime">switch time</param>
        /// <returns>message send error</returns>
        public bool OutputOnTime(ICallNr callNr, ushort switchTime)
        {
            lock (lockObjectOutput)
            {
                Communication.InterfaceFilesInterface.IMessage message = null;
                message = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name);
                if (message == null)
                {
                    Error = CommunicationError.ONLINE_INTERFACE_DEAD;
                    return false;
                }

                // The switch time is converted with DecimalToHex; switch times above 9999 are
                // sent as the converted value of 9999.
                ushort LE = Numbers.DecimalToHex(switchTime);
                // The comparison uses the raw switchTime, so 10000 and above already take the
                // clamped value, overwriting the conversion computed just before.
                if (switchTime >= 10000)
                    LE = Numbers.DecimalToHex(9999);

                message.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                message.SetParamValue(new MessageParamValueWord("ST", LE));

                return ExecuteMessageNoAnswer(message);
            }
        }

        /// <summary>
        /// Switch the output OFF
        /// </summary>
        /// <param name="callNr">Call number</param>
        /// <returns>message send error</returns>
        public bool OutputOff(ICallNr callNr)
        {
            lock (lockObjectOutputOff)
            {
                MethodInfo method = null;
                object[] param = null;
                // Same reflective dispatch as OutputOn, resolved under the name OutputOff; a
                // failed lookup sets ONLINE_INTERFACE_DEAD and returns false.
                if (InterfaceDefinition.GetMethodAndParams(MsgLayer, MethodBase.GetCurrentMethod().Name, this.GetType(), out method, out param) == false)//get method info with messagename without MsgGroupPrefix
                {
                    Error = CommunicationError.ONLINE_INTERFACE_DEAD;
                    return false;
                }
                param[0] = callNr;
                return (bool)method.Invoke(this, param);
            }
        }

        /// <summary>
        /// Inverts the state of the respective output
        /// </summary>
        /// <param name="callNr">Call number</param>
        /// <returns>message send error</returns>
        public bool OutputInvert(ICallNr callNr)
        {
            // Takes lockObjectOutputOff, so it waits for any running OutputOff or OutputToggle
            // call.
            lock (lockObjectOutputOff)
            {
                MethodInfo method = null;
                object[] param = null;
                // Dispatch is resolved under the name OutputInvert, with the call number as the
                // first argument.
                if (InterfaceDefinition.GetMethodAndParams(MsgLayer, MethodBase.GetCurrentMethod().Name, this.GetType(), out method, out param) == false)//get method info with messagename without MsgGroupPrefix
                {
                    Error = CommunicationError.ONLINE_INTERFACE_DEAD;
                    return false;
                }
                param[0] = callNr;
                return (bool)method.Invoke(this, param);
            }
        }

        /// <summary>
        /// Inverts the state of the respective output from OFF to ON or from ON to OFF
        /// </summary>
        /// <param name="callNr">Call number</param>
        /// <returns>message sed error</returns>
        public bool OutputToggle(ICallNr callNr)
        {
            // Also takes lockObjectOutputOff, so it is serialized with OutputOff and OutputInvert.
            lock (lockObjectOutputOff)
            {
                MethodInfo method = null;
                object[] param = null;
                // Dispatch is resolved under the name OutputToggle, with the call number as the
                // first argument.
                if (InterfaceDefinition.GetMethodAndParams(MsgLayer, MethodBase.GetCurrentMethod().Name, this.GetType(), out method, out param) == false)//get method info with messagename without MsgGroupPrefix
                {
                    Error = CommunicationError.ONLINE_INTERFACE_DEAD;
                    return false;
                }
                param[0] = callNr;
                return (bool)method.Invoke(this, param);
            }
        }

        /// <summary>
        /// Reads the current state of a global output
        /// </summary>
        /// <param name="callNr">Call number</param>
        /// <returns>output state</returns>
        public OutputState GetOutputState(ICallNr callNr)
        {
            lock (lockObjectGetOutputState)
            {
                Communication.InterfaceFilesInterface.IMessage sendMessage = null;
                Communication.InterfaceFilesInterface.IMessage receiveMessage = null;
                // Needs both a send definition and an expected-reply definition. If the lookup
                // fails, Invalid is returned with ONLINE_INTERFACE_DEAD set.
                if (InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage) == false)
                {
                    Error = CommunicationError.ONLINE_INTERFACE_DEAD;
                    return OutputState.Invalid;
                }

                sendMessage.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                // The receive template is also given the call number, so the expected reply is
                // described for this same call number.
                receiveMessage.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                // A null result or an empty batch both end as OutputState.Invalid.
                IDataReceived data = ExecuteMessageResult(sendMessage, receiveMessage);
                if (data != null)
                {
                    if (data.MessageCount() > 0)
                    {
                        // Only the first byte of the first reply message is read. 0x40 maps to
                        // Off, 0x41 to On and 0x43 to SlowBlinking; any other value, such as 0x42,
                        // gives Invalid.
                        byte[] message = ((byte[])data.Messages[0]);
                        if (message[0] == 0x40)
                            return OutputState.Off;
                        if (message[0] == 0x41)
                            return OutputState.On;
                        if (message[0] == 0x43)
                            return OutputState.SlowBlinking;
                        return OutputState.Invalid;
                    }
                }
                return OutputState.Invalid;
            }
        }

        /// <summary>
        /// Called when an input message is received
        /// </summary>
        /// <param name="msg">Message</param>
        /// <param name="data">Callnr number</param>
        public void InputMessage(Communication.InterfaceFilesInterface.IMessage msg, IDataReceived data)
        {
            // Nothing is decoded or modified when no handler is subscribed.
            if (OnInputMessage != null)
            {
                // Header bytes are removed from data in place, so the offsets below count from the
                // start of the payload. Only the first message of data is decoded.
                data.RemoveHeaderBytesFromMessages(msg.HeaderBytesToRemove);
                byte[] bytes = (byte[])data.Messages[0];
                // Payloads shorter than five bytes are dropped without raising the event.
                if (bytes.Length >= 5)
                {
                    // Bytes 0 and 1 hold the input call number and bytes 2 and 3 the output call
                    // number, each read as a word by ToWord.
                    ICallNr inputCallNr = new CallNr(bytes.ToWord(0));
                    ICallNr outputCallNr = new CallNr(bytes.ToWord(2));

                    // Example: 0x23 in byte 4 gives call type 3, and the upper four bits are
                    // discarded.
                    CallType callType = (CallType)(bytes[4] & 0x0F);//The lower 4 bits of this byte are used to describe the type of the call
                    OnInputMessage(this, new InputMessageEventArgs(inputCallNr, outputCallNr, callType));
                }
            }
        }

        /// <summary>
        /// Called when an input message is deleted
        /// </summary>
        /// <param name="msg">Message</param>
        /// <param name="data">Callnr number</param>
        public void InputMessageDeleted(Communication.InterfaceFilesInterface.IMessage msg, IDataReceived data)
        {
            // Decodes the same call-number layout as InputMessage and also requires at least five
            // bytes, but does not read byte 4; it reports CallType.Invalid instead.
            if (OnInputMessageDeleted != null)
            {
                data.RemoveHeaderBytesFromMessages(msg.HeaderBytesToRemove);
                byte[] bytes = (byte[])data.Messages[0];
                if (bytes.Length >= 5)
                {
                    ICallNr inputCallNr = new CallNr(bytes.ToWord(0));
                    ICallNr outputCallNr = new CallNr(bytes.ToWord(2));

                    OnInputMessageDeleted(this, new InputMessageEventArgs(inputCallNr, outputCallNr, CallType.Invalid));
                }
            }
        }
    }
}
