using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.ProtocolLayer;
using Lanbevel.Utils.Functions;
using log4net;
using System.Reflection;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Definitions of messages to send a command to a terminal.
    /// </summary>
    /// <remarks> File:  EE880Msgs.cs<para />
    /// Date:        11.12.2014 12:40
    /// <para /></remarks>
    internal sealed class EE880Msgs : MessagesBase, IEE880Msgs
    {
        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        private static EE880Msgs instance;

        /// <summary>
        /// Each operation has its own lock, so different operations may run concurrently against
        /// the module. Only repeated calls of the same operation are serialized.
        /// </summary>
        private static object lockObjectIsEE880 = new object();
        private static object lockObjectGetInfo = new object();
        private static object lockObjectConfig = new object();
        private static object lockObjectClearConfig = new object();
        private static object lockObjectGetFlashDir = new object();
        private static object lockObjectResetFlashDir = new object();
        private static object lockObjectSetFlashDir = new object();
        private static object lockObjectGetConfigData = new object();
        private static object lockObjectGetKeyConfigData = new object();
        private static object lockObjectWriteConfigData = new object();
        private static object lockObjectWriteKeyConfigData = new object();
        private static object lockObjectDownloadCounter = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="msgLayer">The message layer internals.</param>
        /// <param name="protocol">The protocol.</param>
        private EE880Msgs(IMessageLayerInternals msgLayer, IProtocolLayer protocol)
            : base(msgLayer, protocol)
        {
            // Must be called in order to initialize the interface definition related to this message group
            InterfaceDefinition = msgLayer.GetInterfaceDefinition(GetType());
            // This runs before the converter is assigned, so a failing dependency check throws out
            // of the constructor and ends up in the catch block in Create.
            msgLayer.CheckDependentMessageInterfaces(GetDependentMessageInterfaces());

            // The converter is attached to the interface definition fetched just above. It
            // therefore depends on that lookup having returned a non-null definition.
            InterfaceDefinition.ObjectConverter = new ObjectConverter();
        }

        /// <summary>
        /// Creates an instance of the message group if is not already done.
        /// </summary>
        /// <returns></returns>
        public static EE880Msgs Create(IMessageLayerInternals msgLayer, IProtocolLayer protocol)
        {
            // The null check and the assignment are not guarded by a lock, so concurrent first
            // calls may each construct an instance. If construction throws, the failure is only
            // logged and null is returned, and a later call retries.
            if (instance == null)
            {
                try
                {
                    instance = new EE880Msgs(msgLayer, protocol);
                }
                catch (System.Exception e)
                {
                    // The exception is logged at Info level and swallowed. Callers must check the
                    // returned instance for null.
                    Logger.Info("Can't initialize MessageGroup " + typeof(EE880Msgs).Name, e);
                }
            }

            return instance;
        }

        /// <summary>
        /// Explores whether a remote door module is connected (Function Number 2.01)
        /// </summary>
        /// <param name="isNr">Terminal installation number</param>
        /// <param name="tag"></param>
        /// <param name="address">IP-Adresse</param>
        /// <returns>
        /// Data Received
        /// </returns>
        public IDataReceived IsEE880(IISNr isNr, byte tag, IAddress address)
        {
            lock (lockObjectIsEE880)
            {
                MethodInfo methodInfo;
                object[] parameters;
                IMessageGroupInternals messageGroup;
                // The interface definition is looked up by the current method name. Renaming this
                // method breaks the lookup and produces noInterfaceDefinition.
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, MethodBase.GetCurrentMethod().Name, GetType(), out methodInfo, out parameters, out messageGroup))
                {
                    Error = CommunicationError.noInterfaceDefinition;
                    return null;
                }
                // Setting the input parameters
                parameters[0] = isNr;
                // The positions in the parameter array must match the parameter order of the
                // reflected method.
                parameters[1] = tag;
                parameters[2] = address;

                // Execute method
                IDataReceived value = (IDataReceived)methodInfo.Invoke(messageGroup, parameters);
                // A null reply copies the error from the group that actually executed the call,
                // not from this instance.
                if (value == null)
                    Error = messageGroup.Error;

                return value;
            }
        }

        /// <summary>
        /// Gets information about the module (Function Number 5.0)
        /// </summary>
        /// <param name="isNr">Terminal installation number</param>
        /// <param name="address">IP-Adresse</param>
        /// <returns>
        /// The call number for the specified terminal
        /// </returns>
        public ICallNr GetInfo(IISNr isNr, IAddress address)
        {
            lock (lockObjectGetInfo)
            {
                MethodInfo methodInfo;
                object[] parameters;
                IMessageGroupInternals messageGroup;
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, MethodBase.GetCurrentMethod().Name, GetType(), out methodInfo, out parameters, out messageGroup))
                {
                    Error = CommunicationError.noInterfaceDefinition;
                    return null;
                }

                // Setting the input parameters
                parameters[0] = isNr;
                // Index 1 is left unset because GetInfo has no tag argument. The reflected method
                // receives whatever default the parameter array holds there.
                parameters[2] = address;
                
                // Execute method
                IDataReceived returnValue = (IDataReceived)methodInfo.Invoke(messageGroup, parameters);
                ICallNr result = null;
                if (returnValue != null && returnValue.MessageCount() > 0)
                {
                    // The call number is read as a word starting at byte 6 of the first reply
                    // message. The true flag selects the byte order used by Numbers.ToWord.
                    result = new CallNr(Numbers.ToWord((byte[])returnValue.Messages[0], 6, true));
                }
                else
                    Error = messageGroup.Error;

                return result;
            }
        }

        /// <summary>
        /// Configures the specified call nr (Function Number 5.1)
        /// </summary>
        /// <param name="callNr">The call nr.</param>
        /// <param name="todo">The todo.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public bool Config(ICallNr callNr, byte todo, ushort data)
        {
            lock (lockObjectConfig)
            {
                IMessage sendMessage;
                // The message is looked up by method name, so the method name must match the send
                // message defined in the interface definition.
                sendMessage = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name);

                if (sendMessage == null)
                {
                    Error = CommunicationError.noInterfaceDefinition;
                    return false;
                }

                // The call number must be set on the message before it is executed. Parameters are
                // matched by their names: CN, TD and DATA.
                sendMessage.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                sendMessage.SetParamValue(new MessageParamValueByte("TD", todo));
                sendMessage.SetParamValue(new MessageParamValueWord("DATA", data));

                return base.ExecuteMessageNoAnswer(sendMessage);
            }
        }

        /// <summary>
        /// Clear config on th module (Function Number 5.3)
        /// </summary>
        /// <param name="callNr">Terminal call nr.</param>
        /// <returns>
        /// Success (true / false)
        /// </returns>
        public bool ClearConfig(ICallNr callNr)
        {
            lock (lockObjectClearConfig)
            {
                MethodInfo methodInfo;
                object[] parameters;
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, MethodBase.GetCurrentMethod().Name, GetType(), out methodInfo, out parameters))
                {
                    Error = CommunicationError.noInterfaceDefinition;
                    return false;
                }
                // Setting the input parameters
                parameters[0] = callNr;
                // Execute method
                return (bool)methodInfo.Invoke(this, parameters);
            }
        }

        /// <summary>
        /// Downloads the flash dir from the current module (Function Number 5.4)
        /// </summary>
        /// <param name="callNr">Terminal call nr.</param>
        /// <returns>
        /// Date received
        /// </returns>
        public IDataReceived GetFlashDir(ICallNr callNr)
        {
            lock (lockObjectGetFlashDir)
            {
                IMessage sendMessage;
                IMessage receiveMessage;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.noInterfaceDefinition;
                    return null;
                }

                sendMessage.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                // The receive message carries the same call number, presumably so that only the
                // reply from the addressed module is matched.
                receiveMessage.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));

                return base.ExecuteMessageResult(sendMessage, receiveMessage);
            }
        }

        /// <summary>
        /// Resets the flash dir on the current module (Function Number 5.5)
        /// </summary>
        /// <param name="callNr">Terminal call nr.</param>
        /// <returns>
        /// Success (true / false)
        /// </returns>
        public bool ResetFlashDir(ICallNr callNr)
        {
            lock (lockObjectResetFlashDir)
            {
                MethodInfo methodInfo;
                object[] parameters;
                IMessageGroupInternals messageGroup;
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, MethodBase.GetCurrentMethod().Name, GetType(), out methodInfo, out parameters, out messageGroup))
                {
                    Error = CommunicationError.noInterfaceDefinition;
                    return false;
                }
                // Setting the input parameters
                parameters[0] = callNr;
                // Execute method
                return (bool)methodInfo.Invoke(this, parameters);
            }
        }

        /// <summary>
        /// Sets the flash dir on the specified module (Function Number 5.6)
        /// </summary>
        /// <param name="callNr">Terminal call nr.</param>
        /// <param name="keyConfigCount">The key config count.</param>
        /// <param name="configCount">The config count.</param>
        /// <param name="checksum">The checksum.</param>
        /// <returns>
        /// Success (true / false)
        /// </returns>
        public bool SetFlashDir(ICallNr callNr, ushort keyConfigCount, ushort configCount, ushort checksum)
        {
            lock (lockObjectSetFlashDir)
            {
                IMessage sendMessage;
                sendMessage = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name);

                if (sendMessage == null)
                {
                    Error = CommunicationError.noInterfaceDefinition;
                    return false;
                }

                sendMessage.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                sendMessage.SetParamValue(new MessageParamValueWord("KCC", keyConfigCount));
                sendMessage.SetParamValue(new MessageParamValueWord("CC", configCount));
                // The key config count, config count and checksum are sent as separate words in
                // one message. The module receives no reply check beyond plain execution.
                sendMessage.SetParamValue(new MessageParamValueWord("CS", checksum));

                return base.ExecuteMessageNoAnswer(sendMessage);
            }
        }

        /// <summary>
        /// Gets the configuration data of a key-file from the module (Function Number 5.7)
        /// </summary>
        /// <param name="callNr">Terminal call nr.</param>
        /// <param name="key">The key.</param>
        /// <returns>
        /// Config data
        /// </returns>
        public string GetConfigData(ICallNr callNr, ushort key)
        {
            lock (lockObjectGetConfigData)
            {
                IMessage sendMessage;
                IMessage receiveMessage;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.noInterfaceDefinition;
                    return null;
                }

                sendMessage.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                sendMessage.SetParamValue(new MessageParamValueWord("KEY", key));

                receiveMessage.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));

                IDataReceived receiveData = base.ExecuteMessageResult(sendMessage, receiveMessage);
                // An empty or missing reply returns null without setting Error.
                if (receiveData != null && receiveData.MessageCount() > 0)
                {
                    byte[] configMessage = (byte[])receiveData.Messages[0];
                    // Replies shorter than four bytes cannot hold a length word plus data and are
                    // reported as null. Error is not set on this path.
                    if (configMessage.Length >= 4)
                    {
                        ushort dataLen = 0;
                        // The first two bytes of the reply hold the data length; they are stripped
                        // before the text is built, so the string starts at byte 2.
                        dataLen = Numbers.ToWord(configMessage, 0);
                        // A zero length means the module holds no data for this key, so bytes 3 to
                        // 8 are blanked so that the leftover reply content does not surface as
                        // text. The bound on the message length keeps short replies from
                        // overrunning.
                        if (dataLen == 0)
                        {
                            for (int i = 3; i <= 8 && i < configMessage.Length; i++)
                            {
                                configMessage[i] = 0;
                            }
                        }

                        // The length guard above ensures at least two bytes remain here. For
                        // example, a 10-byte reply yields an 8-byte buffer copied from offset 2.
                        byte[] configData = new byte[configMessage.Length - 2];
                        System.Array.Copy(configMessage, 2, configData, 0, configMessage.Length - 2);

                        return receiveData.MessageToString(configData);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the configuration data of a key-file from the module (Function Number 5.7)
        /// </summary>
        /// <param name="callNr">Terminal call nr.</param>
        /// <param name="key">The key.</param>
        /// <returns>
        /// Config data
        /// </returns>
        public string GetKeyConfigData(ICallNr callNr, ushort key)
        {
            lock (lockObjectGetKeyConfigData)
            {
                IMessage sendMessage;
                IMessage receiveMessage;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name,
                                                   out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.noInterfaceDefinition;
                    return null;
                }

                sendMessage.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                sendMessage.SetParamValue(new MessageParamValueWord("KEY", key));

                receiveMessage.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));

                IDataReceived receiveData = base.ExecuteMessageResult(sendMessage, receiveMessage);
                if (receiveData != null && receiveData.MessageCount() > 0)
                {
                    byte[] configMessage = (byte[])receiveData.Messages[0];
                    // Unlike GetConfigData, a zero length prefix is not treated specially here.
                    // The two prefix bytes are dropped and the rest is converted as is.
                    if (configMessage.Length >= 4)
                    {
                        byte[] configData = new byte[configMessage.Length - 2];
                        System.Array.Copy(configMessage, 2, configData, 0, configMessage.Length - 2);

                        return receiveData.MessageToString(configData);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Writes the configuration data to the key-specfic config (Function Number 5.8)
        /// </summary>
        /// <param name="callNr">Terminal call nr.</param>
        /// <param name="key">The key (0-7,8,9).</param>
        /// <param name="data">The data.</param>
        /// <returns>Success (true / false)</returns>
        public bool WriteConfigData(ICallNr callNr, ushort key, string data)
        {
            lock (lockObjectWriteConfigData)
            {
                IMessage sendMessage;
                sendMessage = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name);

                if (sendMessage == null)
                {
                    Error = CommunicationError.noInterfaceDefinition;
                    return false;
                }

                sendMessage.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                sendMessage.SetParamValue(new MessageParamValueWord("KEY", key));
                // The string is sent unchanged. Any length limit is enforced by the message
                // definition.
                sendMessage.SetParamValue(new MessageParamValueString("DATA", data));

                return base.ExecuteMessageNoAnswer(sendMessage);
            }
        }

        /// <summary>
        /// Writes the configuration data to the key-config (wildcard) (Function Number 5.9)
        /// </summary>
        /// <param name="callNr">Terminal call nr.</param>
        /// <param name="key">The key (0-7,8,9).</param>
        /// <param name="data">The data.</param>
        /// <returns>Success (true / false)</returns>
        public bool WriteKeyConfigData(ICallNr callNr, ushort key, string data)
        {
            lock (lockObjectWriteKeyConfigData)
            {
                IMessage sendMessage;
                sendMessage = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name);

                if (sendMessage == null)
                {
                    Error = CommunicationError.noInterfaceDefinition;
                    return false;
                }
                sendMessage.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                sendMessage.SetParamValue(new MessageParamValueWord("KEY", key));
                // This differs from WriteConfigData only in the looked-up message, which is the
                // wildcard key-config variant.
                sendMessage.SetParamValue(new MessageParamValueString("DATA", data));

                return base.ExecuteMessageNoAnswer(sendMessage);
            }
        }

        /// <summary>
        /// Downloads the counter of open key-configs (Function Number 5.A)
        /// </summary>
        /// <param name="callNr">Terminal call nr.</param>
        /// <returns>
        /// Counter of open key-configs
        /// </returns>
        public ushort DownloadCounter(ICallNr callNr)
        {
            lock (lockObjectDownloadCounter)
            {
                IMessage sendMessage;
                IMessage receiveMessage;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name,
                                                   out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.noInterfaceDefinition;
                    return 0;
                }

                sendMessage.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
                receiveMessage.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));

                // ExecuteMessageReceiveCond is used here rather than ExecuteMessageResult. The
                // other download methods use the latter.
                IDataReceived receiveData = base.ExecuteMessageReceiveCond(sendMessage, receiveMessage);
                if (receiveData != null && receiveData.MessageCount() > 0)
                {
                    byte[] counter = (byte[])receiveData.Messages[0];

                    if (counter.Length >= 2)
                    {
                        // The counter is the first word of the reply. Zero is also returned for
                        // missing, empty or short replies, so a zero result cannot be told apart
                        // from a failure.
                        return Numbers.ToWord(counter, 0);
                    }
                    else
                    {
                        return 0;
                    }
                }

                return 0;
            }
        }
    }
}
