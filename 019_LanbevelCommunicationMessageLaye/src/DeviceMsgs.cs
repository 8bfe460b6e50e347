/*
 * Builds and sends device request messages over the protocol layer, through one shared instance
 * made by Create. Each public method looks up a send (and often a receive) message template under
 * its own method name, fills its named parameters, and runs it through helpers from MessagesBase.
 * When the template lookup fails, the method sets Error to WrongArguments and returns null or
 * false. Each public method has its own static lock, so one call to a method runs at a time while
 * different methods can run side by side. InstallHandset and DeinstallHandset resolve their target
 * method and arguments through the interface definition and call it by reflection.
 */
using System;
using System.Reflection;
using log4net;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.ProtocolLayer;

namespace Lanbevel.Communication.MessageLayer
{
    internal sealed class DeviceMsgs : MessagesBase, IDeviceMsgs
    {
        /// <summary>
        /// Logs to the "Communication" logger; here only a failed construction inside Create is
        /// written, at Info level.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        /// <summary>
        /// Single shared instance. It stays null if construction throws, so each later Create call
        /// tries to build it again.
        /// </summary>
        private static DeviceMsgs instance;

        private DeviceMsgs(IMessageLayerInternals msgLayer, IProtocolLayer protocol)
            : base(msgLayer, protocol)
        {

            // The interface definition for this concrete type supplies the message templates that
            // every public method looks up by its own method name.
            InterfaceDefinition = msgLayer.GetInterfaceDefinition(GetType());

            // Runs before the converter is set. If this check throws, construction stops and
            // Create logs the exception and returns null.
            msgLayer.CheckDependentMessageInterfaces(GetDependentMessageInterfaces());          

            InterfaceDefinition.ObjectConverter = new ObjectConverter();
          
        }

        /// <summary>
        /// Create deviceMessages
        /// </summary>
        /// <param name="msgLayer"></param>
        /// <param name="protocol"></param>
        /// <returns></returns>
        public static DeviceMsgs Create(IMessageLayerInternals msgLayer, IProtocolLayer protocol)
        {
            // Lazy creation: the first call builds the instance and later calls return it whatever
            // arguments they pass.
            if (instance == null)
            {
                try
                {
                    instance = new DeviceMsgs(msgLayer, protocol);
                }
                catch (Exception e)
                {
                    // The exception is logged and swallowed, so callers get null back rather than
                    // an exception and must check the result.
                    Logger.Info("Can't initialize MessageGroup " + typeof(DeviceMsgs).Name, e);
                }
            }

            return instance;
        }

       /// <summary>
        /// Read Cell Sensing
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="callNr"></param>
        /// <param name="adr"></param>
        /// <param name="connISNr"></param>
        /// <param name="icxAdr"></param>
        /// <returns></returns>
        public IDataReceived ReadCellSensing(IISNr isNr, ICallNr callNr, IAddress adr, IISNr connISNr, IAddress icxAdr)
        {
            // Lets only one ReadCellSensing call at a time fill and send the templates.
            lock (lockObjectReadCellSensing)
            {
                IMessage msg = null;
                IMessage msgReceive = null;

                string extension = "";

                // Call numbers longer than four digits use a separate template, stored under the
                // method name with "Long" appended, for example "ReadCellSensingLong".
                if (callNr.MoreThan4Digits)
                    extension = "Long";

                // The lookup key comes from reflection, so renaming this method changes which
                // template is found.
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name + extension, out msg, out msgReceive))
                {
                    Error = CommunicationError.WrongArguments;
                    return null;
                }

                // Random.Next returns a non-negative int and the cast keeps only its low byte, so
                // 300 (0x12C) becomes 44 (0x2C). A new Random is created on every call.
                var RN = (byte)(new Random().Next());

                msg.SetParamValue(new MessageParamValueIS("IS", isNr));

                // The 12-digit call number format goes with the "Long" template chosen above, so
                // both branches must stay in step.
                if (!callNr.MoreThan4Digits)
                    msg.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                else
                    msg.SetParamValue(new MessageParamValueCallNr("CN", callNr, true, CallNrDigits.CN12digits));

                msg.SetParamValue(new MessageParamValueAddress("AA", adr));
                msg.SetParamValue(new MessageParamValueIS("CS", connISNr));
                msg.SetParamValue(new MessageParamValueAddress("AV", icxAdr));
                msg.SetParamValue(new MessageParamValueByte("RN", RN));
                // The receive template gets the same IS number and RN byte as the request, so the
                // expected reply carries the values that were sent.
                msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgReceive.SetParamValue(new MessageParamValueByte("RN", RN));

                // Sends the message and returns the received data, or null as MessagesBase
                // decides.
                return ExecuteMessageResult(msg, msgReceive);
            }
        }


        /// <summary>
        /// Write Cell Sensing
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="callNr"></param>
        /// <param name="adr"></param>
        /// <param name="connISNr"></param>
        /// <param name="icxAdr"></param>
        /// <param name="calibMode"></param>
        /// <returns></returns>
        public IDataReceived WriteCellSensing(IISNr isNr, ICallNr callNr, IAddress adr, IISNr connISNr, IAddress icxAdr, byte calibMode)
        {
            lock (lockObjectWriteCellSensing)
            {
                IMessage msg = null;
                IMessage msgReceive = null;

                string extension = "";

                // Chooses the template the same way as ReadCellSensing: the "Long" suffix when the
                // call number has more than four digits.
                if (callNr.MoreThan4Digits)
                    extension = "Long";

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name + extension, out msg, out msgReceive))
                {
                    Error = CommunicationError.WrongArguments;
                    return null;
                }

                var RN = (byte)(new Random().Next());

                msg.SetParamValue(new MessageParamValueIS("IS", isNr));

                if (!callNr.MoreThan4Digits)
                    msg.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                else
                    msg.SetParamValue(new MessageParamValueCallNr("CN", callNr, true, CallNrDigits.CN12digits));

                msg.SetParamValue(new MessageParamValueAddress("AA", adr));
                msg.SetParamValue(new MessageParamValueIS("CS", connISNr));
                msg.SetParamValue(new MessageParamValueAddress("AV", icxAdr));
                msg.SetParamValue(new MessageParamValueByte("RN", RN));
                // CA is the only parameter this request adds to the ReadCellSensing layout, and it
                // carries the caller's calibration mode byte unchanged.
                msg.SetParamValue(new MessageParamValueByte("CA", calibMode));

                // As in ReadCellSensing, the reply template is given the same IS number and RN
                // byte that were sent.
                msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgReceive.SetParamValue(new MessageParamValueByte("RN", RN));

                return ExecuteMessageResult(msg, msgReceive);
            }
        }

        /// <summary>
        /// Transparent message.
        /// Send and recieve command.
        /// </summary>
        /// <param name="callNr"></param>
        /// <param name="type"></param>
        /// <param name="command"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public IDataReceived TransparentMessage(ICallNr callNr, byte type, byte command, string data)
        {
            lock (lockObjectTM)
            {
                IProtocolMessage returnValue = null;
                IDataReceived receivedData = null;
                IMessage msg = null;
                IMessage msgReceive = null;

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out msg, out msgReceive))
                {
                    Error = CommunicationError.WrongArguments;
                    return null;
                }

                // Fills CN, TT, CM and DATA on the request, and TT, CN and CM on the reply
                // template.
                SetTransparentMessageParams(msg, msgReceive, callNr, type, command, data);

                returnValue = ExecuteMessage(msg, msgReceive);
                // WaitOne with no timeout blocks the calling thread, while it holds this lock,
                // until the protocol layer signals that a reply arrived or the exchange ended.
                returnValue.ReceivedEvent.WaitOne();

                // If MessageOK is false, the helper sets Error to ProtocolReceiveError and this
                // method returns null.
                if (ExecTransparentMsgResult(returnValue))
                {
                    receivedData = returnValue.DataReceived;
                    // The received data has as many leading header bytes removed as the receive
                    // template states. If DataReceived is null, null is returned as is.
                    receivedData?.RemoveHeaderBytesFromMessages(msgReceive.HeaderBytesToRemove);
                }

                return receivedData;
            }
        }

        /// <summary>
        /// Transparent message.
        /// Send and recieve command.
        /// </summary>
        /// <param name="callNr"></param>
        /// <param name="command"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public IDataReceived TransparentCmdMessage(ICallNr callNr, byte command, string data)
        {
            lock (lockObjectTMCmd)
            {
                IMessage msg = null;
                IMessage msgReceive = null;

                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out msg, out msgReceive))
                {
                    Error = CommunicationError.WrongArguments;
                    return null;
                }

                // Unlike TransparentMessage, this always uses the 12-digit call number format, has
                // no TT type byte, and needs no "Long" template.
                msg.SetParamValue(new MessageParamValueCallNr("CN", callNr, true, CallNrDigits.CN12digits));
                msg.SetParamValue(new MessageParamValueByte("CM", command));
                msg.SetParamValue(new MessageParamValueString("DATA", data));

                // The reply template is expected to carry the same call number and command byte as
                // the request.
                msgReceive.SetParamValue(new MessageParamValueCallNr("CN", callNr, true, CallNrDigits.CN12digits));
                msgReceive.SetParamValue(new MessageParamValueByte("CM", command));

                return ExecuteMessageResult(msg, msgReceive);
            }
        }

        /// <summary>
        /// Transparent message without answer.
        /// Send command.
        /// </summary>
        /// <param name="callNr"></param>
        /// <param name="type"></param>
        /// <param name="command"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool TransparentMessageNoAnswer(ICallNr callNr, byte type, byte command, string data)
        {
            lock (lockObjectTMNoAns)
            {
                IProtocolMessage returnValue = null;
                IMessage msg = null;

                // Only a send template is needed, because no reply data is read back.
                msg = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name);

                if (msg == null)
                {
                    Error = CommunicationError.WrongArguments;
                    return false;
                }

                // A null receive message makes the helper set only the request parameters.
                SetTransparentMessageParams(msg, null, callNr, type, command, data);

                returnValue = ExecuteMessage(msg, null);
                // Even without an answer this waits for the protocol layer to signal completion,
                // so MessageOK reflects the send outcome.
                returnValue.ReceivedEvent.WaitOne();

                if (ExecTransparentMsgResult(returnValue))
                {
                    return returnValue.MessageOK;
                }

                return false;
            }
        }

        /// <summary>
        /// Handset installation or deinstallation.
        /// dinst=0 -> handset deinstall
        /// dinst=1 -> handset install/reinstall
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="address"></param>
        /// <param name="instDeinst"></param>
        /// <returns></returns>
        public bool Handset(IISNr isNr, IAddress address, byte instDeinst)
        {
            lock (lockObjectHandset)
            {
                IMessage msg = null;
                // The template is found under the name "Handset"; the ID byte picks install or
                // deinstall.
                msg = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name);

                if (msg == null)
                {
                    Error = CommunicationError.WrongArguments;
                    return false;
                }

                msg.SetParamValue(new MessageParamValueIS("IS", isNr));
                msg.SetParamValue(new MessageParamValueAddress("AA", address));
                msg.SetParamValue(new MessageParamValueByte("ID", instDeinst));

                // The result is the bool from ExecuteMessageNoAnswer; no reply data is read.
                return ExecuteMessageNoAnswer(msg);
            }
            
        }

        /// <summary>
        /// Wrapper method for Handset - Install Handset
        /// instDeinst - 0 = deinstall handset
        /// instDeinst - 1 = install/reinstall handset
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool InstallHandset(IISNr isNr, IAddress address)
        {
            lock (lockObjectInstHandset)
            {
                MethodInfo methodToCall = null;
                object[] paramValues = null;

                // The interface definition picks the method to call and prepares its argument
                // array under the name "InstallHandset". Slots other than the first two keep
                // whatever values that call put in them, such as the install/deinstall byte.
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, MethodBase.GetCurrentMethod().Name, GetType(), out methodToCall, out paramValues))
                {
                    Error = CommunicationError.WrongArguments;
                    return false;
                }

                paramValues[0] = isNr;
                paramValues[1] = address;

                // The invoked method may take its own lock, such as the Handset lock, while this
                // lock is still held. The return value is unboxed to bool, so the target must
                // return bool.
                return (bool)methodToCall.Invoke(this, paramValues);
            }
            
        }
        
        /// <summary>
        /// Wrapper method for Handset - Deinstall Handset
        /// instDeinst - 0 = deinstall handset
        /// instDeinst - 1 = install/reinstall handset
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool DeinstallHandset(IISNr isNr, IAddress address)
        {
            lock (lockObjectDeinstHandset)
            {
                MethodInfo methodToCall = null;
                object[] paramValues = null;

                // Works like InstallHandset, but the lookup uses the name "DeinstallHandset", so
                // the definition can supply a different method or preset arguments.
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, MethodBase.GetCurrentMethod().Name, GetType(), out methodToCall, out paramValues))
                {
                    Error = CommunicationError.WrongArguments;
                    return false;
                }

                paramValues[0] = isNr;
                paramValues[1] = address;

                return (bool)methodToCall.Invoke(this, paramValues);
            }
            
        }

        #region Private_Helpers
        /// <summary>
        /// Sets the parameters shared by TransparentMessage and TransparentMessageNoAnswer. The
        /// call number uses the default digit format, not the 12-digit one.
        /// </summary>
        private void SetTransparentMessageParams(IMessage msg, IMessage msgReceive, ICallNr callNr, byte type, byte command, string data)
        {
            lock (lockObjectMsgParams)
            {
                msg.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                msg.SetParamValue(new MessageParamValueByte("TT", type));
                msg.SetParamValue(new MessageParamValueByte("CM", command));
                msg.SetParamValue(new MessageParamValueString("DATA", data));

                // msgReceive is null on the no-answer path, where only the request is filled.
                if (msgReceive != null)
                {
                    msgReceive.SetParamValue(new MessageParamValueByte("TT", type));
                    msgReceive.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                    msgReceive.SetParamValue(new MessageParamValueByte("CM", command));
                }
            }
        }

        /// <summary>
        /// Turns a finished protocol exchange into a bool result and records ProtocolReceiveError
        /// in Error when MessageOK is false.
        /// </summary>
        private bool ExecTransparentMsgResult(IProtocolMessage protMessage)
        {
            lock (lockObjectTMExecRes)
            {
                if (protMessage.MessageOK == true)
                    return true;
                Error = CommunicationError.ProtocolReceiveError;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// The lock objects are static like the instance. There is one per public method plus two
        /// for the helpers, so different operations do not block each other.
        /// </summary>
        private static Object lockObjectTM = new Object();
        private static Object lockObjectTMCmd = new Object();
        private static Object lockObjectTMNoAns = new Object();

        private static Object lockObjectHandset = new Object();
        private static Object lockObjectInstHandset = new Object();
        private static Object lockObjectDeinstHandset = new Object();

        private static Object lockObjectMsgParams = new Object();
        private static Object lockObjectTMExecRes = new Object();

        private static Object lockObjectReadCellSensing = new Object();
        private static Object lockObjectWriteCellSensing = new Object();
        


    }


}
