using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Xml.Serialization;
using log4net;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
	/// <summary>
	/// Holds the message definitions of an interface file.
	/// It is possible to get directly messages from this class.
	/// </summary>
    public class InterfaceDefinition : List<Message>, IInterfaceDefinition, IEventMessages
	{
        /// <summary>
        /// Holds every message of one interface file, whether send, receive or event; lookups scan
        /// the list in order, so the first entry with a matching name or pattern wins.
        /// </summary>
        private static readonly ILog Logger = log4net.LogManager.GetLogger("Communication");
        /// <summary>
        /// These locks are static, so they serialise lookups across all InterfaceDefinition
        /// instances, not only within one file.
        /// </summary>
        private static Object lockObject = new Object();
        private static Object lockObjectMsgs = new Object();
        private static Object lockObjectMethodParams = new Object();

        private MessageInterface messageInterface;

        public InterfaceDefinition()
        {
            messageInterface = null;
        }

        internal MessageInterface MessageInterface
        {
            set
            {
                messageInterface = value;
            }
        }

        public String InterfaceName
        {
            get
            {
                // Throws if MessageInterface was never assigned; InterfaceFile assigns it after
                // deserialising.
                return messageInterface.InterfaceName;
            }
        }

        public IObjectConverter ObjectConverter
        {
            set
            {
                // Only messages already in the list get the converter; messages added afterwards
                // keep whatever converter they had.
                foreach(IMessage msg in this)
                {
                    msg.MessageParameters.ObjectConverter = value;
                }
            }
        }

        /// <summary>
        /// Returns each non-empty UsedInterface once, in first-seen order; an empty list means this
        /// file depends on no other interface.
        /// </summary>
        public List<string> GetRequiredMessageInterfaces()
        {
            List<string> requiredInterfaces = new List<string>();
            foreach (IMessage msg in this)
            {
                if (!string.IsNullOrEmpty(msg.UsedInterface) && !requiredInterfaces.Contains(msg.UsedInterface))
                {
                    requiredInterfaces.Add(msg.UsedInterface);
                }
            }

            return requiredInterfaces;
        }

		/// <summary>
		/// This method returns the message with the given name.
		/// </summary> 
		/// <param name="methodName">Method name from C# proxy/stub. </param>
		/// <returns>IMessage</returns>
        public IMessage GetSendMessage(String methodName)
		{
            lock (lockObjectMsgs)
            {
                foreach (IMessage msg in this)
                {
                    // Ordinal-style exact match is not used here; CompareTo is culture-sensitive,
                    // and a null Name on an entry throws.
                    if (msg.Name.CompareTo(methodName) == 0)
                    {
                        return msg;
                    }
                }
                Logger.WarnFormat("Send message for {0} not found!", methodName);
                return null;
            }
		}

		/// <summary>
		/// This method returns a message only that means designed for spontaneous receiving.
		/// </summary> 
		/// <param name="msgAsString">Assumend command.</param>
		/// <returns>IMessage</returns>
		public IMessage GetEventMessage(String msgAsString)
		{
            lock (lockObjectMsgs)
            {

                // The first event message whose command pattern matches wins, so more general
                // patterns should come later in the file.
                foreach (IMessage msg in this)
                {
                    if (msg.Type == InterfaceFilesInterface.MessageType.EventMessage)
                    {
                        // GetCommand prefixes non-raw expressions with \A, so the pattern must
                        // match at the start of the string but may be followed by anything.
                        Regex re = new Regex(msg.GetCommand());
                        if (re.IsMatch(msgAsString))
                        {
                            return msg;
                        }
                    }
                }
                return null;
            }
		}

		/// <summary>
		/// This method returns both, send and receive messages.
		/// </summary> 
		/// <param name="methodName">Method name from C# proxy/stub. </param>
		/// <param name="msgSend">Send message.</param>
		/// <param name="msgReceive">Receive message.</param>
		/// <returns>boolean</returns>
		public bool GetSendAndReceiveMessage(String methodName, out IMessage msgSend, out IMessage msgReceive)
		{
            // The receive message is found through the same name lookup, using the send message's
            // ReceiveMsg as the name.
            lock (lockObject)
            {
                msgReceive = null;
                msgSend = GetSendMessage(methodName);
                if (msgSend == null)
                {
                    Logger.WarnFormat("Send message for {0} not found!", methodName);
                    return false;
                }

                msgReceive = GetSendMessage(msgSend.ReceiveMsg);
                if (msgReceive == null)
                {
                    // Both outputs are null on failure, so callers never receive a send message
                    // without its reply.
                    msgSend = null;
                    Logger.WarnFormat("Receive message for {0} not found!", methodName);
                    return false;
                }
                return true;
            }
		}

        /// <summary>
        /// This method returns the method to invoke and the affiliated params.
        /// </summary>
        /// <param name="msgLayer"></param>
        /// <param name="methodName">Method name from C# proxy/stub. </param>
        /// <param name="currentType">Current type from proxy/stub</param>
        /// <param name="methodToInvoke">Method to invoke in proxy.cs</param>
        /// <param name="methodParams">Invokable method params.</param>
        /// <returns>boolean</returns>
        public Boolean GetMethodAndParams(IMessageLayerInternals msgLayer, 
            String methodName, 
            Type currentType, 
            out MethodInfo methodToInvoke, 
            out object[] methodParams)
        {
            IMessageGroupInternals usedMsgGroup = null;
            return GetMethodAndParams(msgLayer, methodName, currentType, out methodToInvoke, out methodParams, out usedMsgGroup);
        }

		/// <summary>
		/// This method returns the method to invoke and the affiliated params.
		/// </summary> 
		/// <param name="methodName">Method name from C# proxy/stub. </param>
        /// <param name="currentType">Current type from proxy/stub</param>
		/// <param name="methodToInvoke">Method to invoke in proxy.cs</param>
		/// <param name="methodParams">Invokable method params.</param>
        /// <param name="usedMsgGroup"></param>
		/// <returns>boolean</returns>
        public Boolean GetMethodAndParams(IMessageLayerInternals msgLayer, 
            String methodName, 
            Type currentType, 
            out MethodInfo methodToInvoke, 
            out object[] methodParams,
            out IMessageGroupInternals usedMsgGroup)
		{
            // For a message that delegates to another interface, the method is searched on the
            // type returned for that interface, by the delegated message's name.
            lock (lockObjectMethodParams)
            {
                methodToInvoke = null;
                methodParams = null;
                usedMsgGroup = null;

                MethodInfo[] methodsInfo = currentType.GetMethods();
                IMessage msg = GetSendMessage(methodName);
                if (msg == null)
                {
                    Logger.WarnFormat("Method and Params no send message found for {0}.", methodName);
                    return false;
                }
                // The method is also required to have as many parameters as this message declares.
                if (msg.UsedInterface != null && msg.UsedInterface.Length > 0)
                {
                    Type tempType = null;
                    IMessage msgUsedInterface = msgLayer.GetMessageDefinition(msg.UsedInterface, msg.UsedMessage, out usedMsgGroup, out tempType);
                    if (msgUsedInterface == null)
                    {
                        Logger.WarnFormat("Method and Params no interface found for {0}.", methodName);
                        return false;
                    }
                    methodsInfo = tempType.GetMethods();
                    methodToInvoke = msg.GetMethodToInvoke(msgUsedInterface.Name, methodsInfo);
                    if (methodToInvoke == null)
                    {
                        Logger.WarnFormat("Method and Params no method to invoke found for {0}.", methodName);
                        return false;
                    }
                }
                else
                {
                    // can't check param count for event messages
                    bool checkParamCount = true;
                    // Event methods are matched by name only because their argument count is not
                    // tied to the declared parameters.
                    if (msg.Type == InterfaceFilesInterface.MessageType.EventMessage)
                    {
                        checkParamCount = false;
                    }
                    methodToInvoke = msg.GetMethodToInvoke(msg.UsedMessage, methodsInfo, checkParamCount);
                    if (methodToInvoke == null)
                    {
                        Logger.WarnFormat("Method and Params no method to invoke found for {0}.", methodName);
                        return false;
                    }
                }

                // Event messages leave methodParams null, so callers must not index it for events.
                if (msg.Type != InterfaceFilesInterface.MessageType.EventMessage)
                {
                    // Every parameter is converted through ObjectConverter, which must have been
                    // set beforehand or this throws.
                    methodParams = (object[])msg.MessageParameters.GetMethodParameters();
                }

                return true;
            }
		}

		/// <summary>
		/// This method returns an event message by name.
		/// </summary> 
		/// <param name="messageName">Message name defined in xml interface file </param>
		/// <returns>IMessage</returns>
		public IMessage GetByName(String messageName)
		{
            lock (lockObjectMsgs)
            {
                foreach (IMessage msg in this)
                {
                    // Only event messages are returned; a send or receive message with the same
                    // name gives null.
                    if (msg.Type == InterfaceFilesInterface.MessageType.EventMessage &&
                        msg.Name.CompareTo(messageName) == 0)
                    {
                        return msg;
                    }
                }
                return null;
            }
		}

		/// <summary>
		/// Resets all param values of the event message with the given name.
		/// </summary> 
		/// <param name="messageName" >Message name defined in xml interface file </param>
		public void ResetMessageParams(String messageName)
		{
            // The lookup takes its own lock, so between it and the reset another thread may change
            // the message's values.
            IMessage msg = GetByName(messageName);
            lock (lockObjectMsgs)
            {
                if (msg != null)
                {
                    msg.MessageParameters.Reset();
                }
            }
		}

		/// <summary>
		/// Resets all param values of the given message.
		/// </summary> 
		public void ResetMessageParams(IMessage msg)
		{
            lock (lockObjectMsgs)
            {
                if (msg != null)
                {
                    msg.MessageParameters.Reset();
                }
            }
		}

        /// <summary>
        /// Resets all param values of all event messages of current interface.
        /// </summary>
        public void ResetMessageParams()
        {
            // Only event messages are cleared; values cached on send and receive messages stay.
            lock (lockObjectMsgs)
            {
                foreach (IMessage msg in this)
                {
                    if (msg.Type == InterfaceFilesInterface.MessageType.EventMessage)
                    {
                        msg.MessageParameters.Reset();
                    }
                }
            }
        }
	}
}
