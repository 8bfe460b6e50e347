/*
 * Sends and receives the WAN messages of the client/server protocol: asking the master for a
 * region or for all intercom servers, opening, closing and querying a tunnel, and raising
 * OnTunnelClosed. Each request finds its send and reply messages in the interface definition by
 * the calling method's own name, fills in parameters and waits for the reply through
 * ExecuteMessageResult. A failed lookup sets Error to InvalidParameters. A successful CreateTunnel
 * stores the region and duration in MsgLayer.WANTunneler, which keeps the tunnel open. Incoming
 * event messages are dispatched to methods of this class by reflection.
 */
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.ProtocolLayer;
using log4net;
using System;
using System.Reflection;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    ///  Implementation of the IWANMsgs interface.
    internal sealed class WANMsgs : MessagesBase, IWANMsgs, IMessageGroup
    {
        #region Members

        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        /// <summary>
        /// Single shared instance, set by Create.
        /// </summary>
        private static WANMsgs instance;
        /// <summary>
        /// There is one lock per request kind. Different requests can run at the same time, but two
        /// of the same kind cannot.
        /// </summary>
        private static object lockObjectGetWANRegion = new object();
        private static object lockObjectGetWANIntercomServers = new object();
        private static object lockObjectCreateTunnel = new object();
        private static object lockObjectCloseTunnel = new object();
        private static object lockObjectTunnelExists = new object();

        #endregion Members

        #region Constructors

        private WANMsgs(IMessageLayerInternals msgLayer, IProtocolLayer protocol)
            : base(msgLayer, protocol, true)
        {
            InterfaceDefinition = msgLayer.GetInterfaceDefinition(this.GetType());
            msgLayer.CheckDependentMessageInterfaces(GetDependentMessageInterfaces());

            InterfaceDefinition.ObjectConverter = new ObjectConverter();

            MsgLayer.OnReceiveMsg += MsgLayer_OnReceiveMsg;
        }

        ///  Initialize one instance of WANMsgs.
        ///  the IMessageLayer interface to the implementation.
        ///  supports the client / server communication protocol.
        ///  Instance of the implementation of WANMsgs.
        public static WANMsgs Create(IMessageLayerInternals msgLayer, IProtocolLayer protocol)
        {
            // If the constructor throws, the error is logged at Info level and null is returned.
            // Because instance stays null, a later call tries again.
            if (instance == null)
            {
                try
                {
                    instance = new WANMsgs(msgLayer, protocol);
                }
                catch (Exception ex)
                {
                    Logger.Info("Can't initialize MessageGroup " + typeof(WANMsgs).Name, ex);
                }
            }

            return instance;
        }

        #endregion Constructors

        #region EventHandler

        private void MsgLayer_OnReceiveMsg(IDataReceived receive)
        {
            // A packet that has not been checked goes through DataReceiveEvent first. A packet
            // then marked CheckedNotMy is ignored.
            if (EventState == EventState.NotChecked)
            {
                DataReceiveEvent(receive);
            }

            if (EventState == EventState.CheckedNotMy)
            {
                // The state goes back to NotChecked on both paths so that the next packet is
                // checked again.
                EventState = EventState.NotChecked;
                return;
            }

            EventState = EventState.NotChecked;

            MethodInfo methodInfo = null;
            Object[] parameters = null;

            foreach (ICMessage msg in receive.Messages)
            {
                string messageID = receive.MessageToString((byte[])msg);
                // Only messages the interface definition lists as event messages are dispatched.
                // All others are skipped.
                IMessage message = InterfaceDefinition.GetEventMessage(messageID);

                if (message != null)
                {
                    methodInfo = null;
                    parameters = null;
                    if (InterfaceDefinition.GetMethodAndParams(MsgLayer, message.Name, this.GetType(), out methodInfo, out parameters))
                    {
                        // The parameters from GetMethodAndParams are replaced by exactly two: the
                        // matched message and a clone holding only this message. The target method
                        // must therefore take (IMessage, IDataReceived), as TunnelClosedEvent
                        // does.
                        parameters = new object[2];
                        parameters[0] = message;
                        parameters[1] = receive.Clone(msg);
                        methodInfo.Invoke(this, parameters);
                    }
                }
            }
        }

        #endregion EventHandler

        #region Properties

        ///  Get tunnel for this connection if exists.
        public IWANRegion ConnectedWANRegion
        {
            get
            {
                // Returns whatever the tunneler holds, which is a clone of the region after a
                // successful CreateTunnel.
                return MsgLayer.WANTunneler.ConnectedWANRegion;
            }
        }

        #endregion Properties

        #region Methods

        ///  Request IS Nr. and password from master.
        ///  IS Nr. of IS in the WAN and password.
        ///  issued, if password for WAN-IS are different.
        ///  Issued, if downstream master has no knowledge about IS Nr.
        public IWANRegion GetWANRegion(IISNr isNr)
        {
            lock (lockObjectGetWANRegion)
            {
                IMessage sendMessage;
                IMessage receiveMessage;
                // The current method name is the key into the interface definition, so renaming
                // this method changes the lookup.
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.InvalidParameters;
                    return null;
                }

                sendMessage.SetParamValue(new MessageParamValueIS("WN", isNr));
                // The reply message gets the same WN number, with the extra true argument.
                receiveMessage.SetParamValue(new MessageParamValueIS("WN", isNr, true));

                IWANRegion result = null;
                IDataReceived receive = ExecuteMessageResult(sendMessage, receiveMessage);
                // Returns null when there is no reply or when the reply holds no message. This
                // method sets no Error on those paths.
                if (receive != null)
                {
                    if (receive.MessageCount() > 0)
                    {
                        result = new WANRegion(receive);
                    }
                }

                return result;
            }
        }

        ///  Request all IS Nr. and passwords from master.
        public IWANIntercomServers GetWANIntercomServers()
        {
            lock (lockObjectGetWANIntercomServers)
            {
                MethodInfo methodInfo = null;
                Object[] parameters = null;

                IMessageGroupInternals messageGroupInternals;
                // The work is done by a method that the interface definition resolves in another
                // message group, invoked by reflection on messageGroupInternals. Its IDataReceived
                // result is wrapped in WANIntercomServers.
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, MethodBase.GetCurrentMethod().Name, this.GetType(), out methodInfo, out parameters, out messageGroupInternals))
                {
                    Error = CommunicationError.InvalidParameters;
                    return null;
                }

                IDataReceived receive = (IDataReceived)methodInfo.Invoke(messageGroupInternals, parameters);

                IWANIntercomServers result = null;
                if (receive != null)
                {
                    result = new WANIntercomServers(receive);
                }

                return result;
            }
        }

        ///  Open and maintain 24/7 tunnel.
        /// the IS Nr. and PWD from GetWANRegion method.
        public bool CreateTunnel(IWANRegion wanRegion)
        {
            return CreateTunnel(wanRegion, 21);     //21sec = 10sec * 2,1
        }

        public bool CreateTunnel(IWANRegion wanRegion, byte duration)
        {
            lock (lockObjectCreateTunnel)
            {
                IMessage sendMessage;
                IMessage receiveMessage;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.InvalidParameters;
                    return false;
                }

                // Requests the tunnel for the region's IS number and password, with the WAN IS
                // number as WN and the duration in seconds as DU.
                sendMessage.SetParamValue(new MessageParamValueIS("IS", wanRegion.ISNr));
                sendMessage.SetParamValue(new MessageParamValueWord("PSWD", wanRegion.Password, false));
                sendMessage.SetParamValue(new MessageParamValueByte("DU", duration));
                sendMessage.SetParamValue(new MessageParamValueIS("WN", wanRegion.WanISNr));

                receiveMessage.SetParamValue(new MessageParamValueIS("WN", wanRegion.WanISNr, true));

                IDataReceived receive = ExecuteMessageResult(sendMessage, receiveMessage);
                if (receive != null)
                {
                    if (receive.MessageCount() > 0)
                    {
                        var bytes = ((byte[])(receive.Messages[0]));

                        // Success needs reply byte 0 to be 0xA1, byte 1 to be the region's IS
                        // number and byte 3 to be its WAN IS number; byte 2 is not checked. For
                        // example, IS number 5 and WAN IS number 2 accept A1 05 xx 02.
                        if ((bytes[0] == 0xA1) && (bytes[1] == wanRegion.ISNr.Number) && (bytes[3] == wanRegion.WanISNr.Number))
                        {
                            // Duration is set before the region because the tunneler's region
                            // setter reads it. With the default 21, 21 × 1000 = 21000 exceeds the
                            // 10000 ms reconnect interval, so the tunneler marks itself connected
                            // and starts its cycle.
                            MsgLayer.WANTunneler.Duration = duration;
                            MsgLayer.WANTunneler.ConnectedWANRegion = wanRegion;
                            return true;
                        }
                        else if (bytes[0] == 0xF1)
                        {
                            Error = CommunicationError.SystemExists;
                            return false;
                        }
                    }
                }

                Error = CommunicationError.NoTunnel;
                return false;
            }
        }

        ///  Close User Tunnel.
        ///  True, if Tunnel is closed.
        ///  False, the Tunnel is not open or another error event occurred.
        public bool CloseTunnel()
        {
            lock (lockObjectCloseTunnel)
            {
                IMessage sendMessage;
                IMessage receiveMessage;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.InvalidParameters;
                    return false;
                }

                // The tunneler's region is cleared before the close request is sent, so its
                // reconnect cycle stops even if no reply arrives.
                MsgLayer.WANTunneler.ConnectedWANRegion = null;

                IDataReceived receive = ExecuteMessageResult(sendMessage, receiveMessage);
                if (receive != null)
                {
                    // Any reply counts as closed; its content is not checked.
                    return true;
                }

                return false;
            }
        }

        ///  Query whether Tunnel is opened.
        ///  True, Tunnel is open.
        ///  False, the Tunnel is not open or another error event occurred.
        public bool TunnelExists()
        {
            lock (lockObjectTunnelExists)
            {
                IMessage sendMessage;
                IMessage receiveMessage;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodBase.GetCurrentMethod().Name, out sendMessage, out receiveMessage))
                {
                    Error = CommunicationError.InvalidParameters;
                    return false;
                }

                IDataReceived receive = ExecuteMessageResult(sendMessage, receiveMessage);
                if (receive != null)
                {
                    // Only the high nibble of the first reply byte is checked, and 0xB0 through
                    // 0xBF mean open. For example, 0xB3 & 0xF0 = 0xB0 gives true, while 0xA1 gives
                    // 0xA0 and false.
                    if ((receive.MessageCount() > 0) && ((((byte[])(receive.Messages[0]))[0] & 0xF0) == 0xB0))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        #endregion Methods

        #region Events

        public event TunnelClosedEventHandler OnTunnelClosed;

        /// <summary>
        /// Matches the (message, data) shape that MsgLayer_OnReceiveMsg invokes. Both arguments are
        /// ignored, and OnTunnelClosed is raised without arguments; WANTunneler subscribes to it.
        /// </summary>
        public void TunnelClosedEvent(IMessage msg, IDataReceived data)
        {
            if (OnTunnelClosed != null)
            {
                OnTunnelClosed();
            }
        }

        #endregion Events
    }
}
