/*
 * Opens and closes the session with the online intercom servers. Connect runs its stages under one
 * lock: it waits for the ComAdapter's Connected notification through connectedEvent when not yet
 * connected, sends a port test message, invokes the method the interface definition maps to
 * Connect on another message group, and then asks the message layer to set up a WAN tunnel.
 * ConnectTo runs Connect first if needed and then addresses a single server. Failures are reported
 * through Error and ConnectionFailedDetail, and CancelConnectingByUser is checked before every
 * retry so another thread can stop a running Connect.
 */
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Utils.Functions;
using log4net;
using System;
using System.Reflection;
using System.Collections.Concurrent;
using System.Threading;

namespace Lanbevel.Communication.MessageLayer
{
    internal sealed class ConnectMsgs : MessagesBase, IConnectMsgs, IMessageGroup
    {
        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        /// <summary>
        /// Reset to None at the start of each Connect and set to OtherReasonCanceled on most
        /// failure paths; it is read through ConnectionFailedDetail.
        /// </summary>
        private ConnectionFailedDetail connFailedDetail = ConnectionFailedDetail.None;
        private static ConnectMsgs instance = null;
        /// <summary>
        /// Polled at the top of each retry iteration in Connect; when set, Connect returns false
        /// with OtherReasonCanceled. Connect never clears it.
        /// </summary>
        public bool CancelConnectingByUser { get; set; }

        #region Concurrency controls

        /// <summary>
        /// Connect and ConnectTo use separate locks. ConnectTo may call Connect, which then takes
        /// lockObjectConnect while lockObjectConnectTo is still held.
        /// </summary>
        private static object lockObjectConnect = new object();
        private static object lockObjectConnectTo = new object();

        #endregion Concurrency controls

        /// <summary>
        /// Create or get connection manager
        /// </summary>
        /// <param name="msgLayer">Message layer</param>
        /// <param name="protocol">Protocol layer</param>
        /// <returns>returns connection manager</returns>
        new public static ConnectMsgs Create(Communication.InterfaceFilesInterface.IMessageLayerInternals msgLayer, Communication.ProtocolLayer.IProtocolLayer protocol)
        {
            // The first successful construction is kept. A constructor exception is logged at Info
            // level and null is returned, and the next call tries again.
            if (instance == null)
            {
                try
                {
                    instance = new ConnectMsgs(msgLayer, protocol);
                }
                catch (Exception ex)
                {
                    Logger.Info("Can't initialize MessageGroup " + typeof(ConnectMsgs).Name, ex);
                }
            }
            return instance;
        }

        private ConnectMsgs(Communication.InterfaceFilesInterface.IMessageLayerInternals msgLayer, Communication.ProtocolLayer.IProtocolLayer protocol)
            : base(msgLayer, protocol)
        {
            InterfaceDefinition = msgLayer.GetInterfaceDefinition(this.GetType());
            msgLayer.CheckDependentMessageInterfaces(GetDependentMessageInterfaces());
            // The handler only signals connectedEvent, which Connect waits on.
            msgLayer.ConnectionStateChanged += msgLayer_ConnectionStateChanged;
            InterfaceDefinition.ObjectConverter = new ObjectConverter();
        }

        /// <summary>
        /// Auto-reset: a Connected notification stays signalled until one WaitOne consumes it, so a
        /// notification that arrives before Connect starts waiting is not lost. Disconnect clears
        /// any leftover signal.
        /// </summary>
        private System.Threading.AutoResetEvent connectedEvent = new System.Threading.AutoResetEvent(false);
        void msgLayer_ConnectionStateChanged(object sender, ComAdapter.Client.ConnectionStateChangedEventArgs e)
        {
            // Only the Connected state is acted on; other states leave the event as it is.
            if (e.State == Contract.ConnectionState.Connected)
            {
                connectedEvent.Set();
            }
        }

        /// <summary>
        /// Returns online IS
        /// </summary>
        public IOnlineIntercomServers OnlineISs { get; set; }

        /// <summary>
        /// Indicates if the the Configuration Manager is connected to a target Intercom Server.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // Reads the ComAdapter connection state on every access. ProtocolLayer has to
                // implement IComAdapterMain for this cast.
                if (((IComAdapterMain)ProtocolLayer).ConnectionState == Contract.ConnectionState.Connected)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Returns the reason why the connection was failed.
        /// </summary>
        public ConnectionFailedDetail ConnectionFailedDetail
        {
            get
            {
                return connFailedDetail;
            }

        }

        public Lanbevel.Common.Contracts.IPServerDetail TunneledServer { get; set; }

        /// <summary>
        /// connect to online intercom servers
        /// </summary>
        /// <returns>return messanges sending error</returns>
        public bool Connect()
        {            
            lock (lockObjectConnect)
            { 
            connFailedDetail = ConnectionFailedDetail.None;

            if (ProtocolLayer != null)
            {
                int retryCount = 0;
                
                    if (!IsConnected)
                    {
                    // The loop runs Retries + 1 times. With Retries = 2 it waits with retryCount
                    // 2, 1 and 0, each wait lasting up to DefaultCommandTimeout, and only a
                    // timeout at 0 returns false.
                    retryCount = (MsgLayer as IMessageLayerEx).Settings.Retries;
                    for (; retryCount >= 0; retryCount--)
                    {
                        if (CancelConnectingByUser)
                        {
                            Logger.Info("Method \"Connect\": Canceled connecting by user!");
                            connFailedDetail = ConnectionFailedDetail.OtherReasonCanceled;
                            return false;
                        }

                        bool connected = connectedEvent.WaitOne((MsgLayer as IMessageLayerEx).Settings.DefaultCommandTimeout);
                        if (!connected && retryCount == 0)
                        {
                            Logger.WarnFormat("Didn't receive connection state 'Connected' in {0} ms from ComAdapter.", ((MsgLayer as IMessageLayerEx).Settings.DefaultCommandTimeout * (MsgLayer as IMessageLayerEx).Settings.Retries));
                            connFailedDetail = ConnectionFailedDetail.OtherReasonCanceled;
                            return false;
                        }
                        if (connected)
                            break;
                        }
                    }

                    // Stays Failed unless the server query below succeeds, and the return value is
                    // derived from it.
                    ConnectionStateEnum connectionProbe = ConnectionStateEnum.Failed;

                retryCount = (MsgLayer as IMessageLayerEx).Settings.Retries;
                // In the port test stage, a successful send breaks out with retryCount still 0 or
                // above. Exhausting all attempts leaves it at -1, which skips the query stage.
                // Exceptions are logged and count as a failed attempt.
                for (; retryCount >= 0; retryCount--)
                    {
                        if (CancelConnectingByUser)
                        {
                            Logger.Info("Method \"Connect\": Canceled connecting by user!");
                            connFailedDetail = ConnectionFailedDetail.OtherReasonCanceled;
                            return false;
                        }

                        try
                        {
                            if (PortTestMessage() == false)
                                connFailedDetail = ConnectionFailedDetail.OtherReasonCanceled;
                            else
                                break;
                        }
                        catch (Exception ex1)
                        {
                            Logger.Error("Connect to target Intercom Server failed", ex1);
                        }
                    }

                    if (retryCount >= 0)
                    {

                    MethodInfo method = null;
                    object[] param = null;
                    Communication.InterfaceFilesInterface.IMessageGroupInternals msgGroup = null;
                    // The mapped method belongs to another message group, returned in msgGroup. It
                    // is invoked on that group, and that group's Error is read after failures.
                    if (InterfaceDefinition.GetMethodAndParams(MsgLayer, MethodBase.GetCurrentMethod().Name, this.GetType(), out method, out param, out msgGroup) == false)//Need message group to retrieve the error
                    {
                        Error = CommunicationError.ONLINE_INTERFACE_DEAD;
                        return false;
                    }
                  
                    retryCount = (MsgLayer as IMessageLayerEx).Settings.Retries;
                    for (; retryCount >= 0; retryCount--)
                    {
                        if (CancelConnectingByUser)
                        {
                            Logger.Info("Method \"Connect\": Canceled connecting by user!");
                            connFailedDetail = ConnectionFailedDetail.OtherReasonCanceled;
                            return false;
                        }

                        // When the mapped method is GetOnlineIntercomServers, its result becomes
                        // OnlineISs and a null result uses up one retry. Any other mapped method
                        // succeeds on a non-null result.
                        if (method.Name.CompareTo("GetOnlineIntercomServers") == 0)
                        {
                            OnlineISs  = method.Invoke(msgGroup, param) as IOnlineIntercomServers;
                            if (OnlineISs == null)
                                continue;

                            // Offline entries are removed in place, and i-- rechecks the same
                            // index after each removal. Example: online, offline, offline, online
                            // removes index 1 twice and leaves the two online entries.
                            for (int i = 0; i < OnlineISs.Count; i++)
                            {
                                if (!OnlineISs[i].IsOnline)
                                    OnlineISs.RemoveAt(i--);
                            }

                            connectionProbe = ConnectionStateEnum.Established;
                            CommunicationError error = msgGroup.Error;
                            break;
                        }
                        else
                        {
                            if (method.Invoke(msgGroup, param) != null)
                            {
                                connectionProbe = ConnectionStateEnum.Established;
                                CommunicationError error = msgGroup.Error;
                                break;//message recieved
                            }
                        }
                    }

                    // After every retry has failed, the other group's Error is logged and copied
                    // to this group's Error.
                    if (connectionProbe != ConnectionStateEnum.Established)
                        {
                            CommunicationError error = msgGroup.Error;
                        Logger.WarnFormat("Connect to Intercom Server failed reading online intercom servers because of {0}.", error);
                            Error = error;
                            connFailedDetail = ConnectionFailedDetail.OtherReasonCanceled;
                        }
                    }

                    // The tunnel is only set up after the query succeeded, because && stops at a
                    // failed probe. A tunnel failure turns the result back to false and copies the
                    // message layer's WANError.
                    if (connectionProbe == ConnectionStateEnum.Established && MsgLayer.SetupWANTunnel() == false)
                    {
                        connectionProbe = ConnectionStateEnum.Failed;
                        Error = MsgLayer.WANError;
                        connFailedDetail = ConnectionFailedDetail.OtherReasonCanceled;
                    }

                return connectionProbe == ConnectionStateEnum.Established ? true : false;
            }
            else
            {
                // Without a protocol layer, no connection step is attempted.
                Error = CommunicationError.INVALID_PROTOCOLLAYER;
                return false;
            }
        }
        }

        /// <summary>
        /// connect to a single intercom server
        /// </summary>
        /// <param name="isNr">IS number</param>
        /// <returns>return messanges sending error</returns>
        public bool ConnectTo(IISNr isNr)
        {
           
            lock (lockObjectConnectTo)
            { 
                    if (ProtocolLayer != null)
                    {
                        // Connect only runs when the adapter is not already connected, and its
                        // Error and failure detail are left as Connect set them.
                        if (!IsConnected)
                    if (!Connect())
                            return false;

                        MethodInfo method = null;
                        object[] param = null;
                        Communication.InterfaceFilesInterface.IMessageGroupInternals msgGroup = null;
                        if (InterfaceDefinition.GetMethodAndParams(MsgLayer, MethodBase.GetCurrentMethod().Name, this.GetType(), out method, out param, out msgGroup) == false)//Need message group to retrieve the error
                {
                    Error = CommunicationError.ONLINE_INTERFACE_DEAD;
                    return false;
                }
                        // The IS number goes into the first argument of the mapped method, which
                        // is invoked on the returned message group.
                        param[0] = isNr;
                IDataReceived received = (IDataReceived)method.Invoke(msgGroup, param);
                // Success requires a non-null result holding at least one message; otherwise the
                // group's Error is copied to this group.
                if (received != null && received.MessageCount() > 0)
                    return true;
                    else
                    {
                        Error = msgGroup.Error;
                        return false;
                    }
                    }
                    else
                    {
                        // A missing protocol layer returns false here without setting Error.
                        return false;
                    }
            }                
        }

        /// <summary>
        /// disconnect from online intercom servers
        /// </summary> 
        public void Disconnect()
        {
        // The WAN tunnel is only discarded while the adapter reports Connected. connectedEvent is
        // cleared in every case, so a later Connect that has to wait needs a fresh Connected
        // notification.
        if (IsConnected)
            MsgLayer.DiscardWANTunnel();

            connectedEvent.Reset();
        }

        /// <summary>
        /// Call the port test message
        /// </summary>
        /// <returns>message sending error</returns>
        private bool PortTestMessage()
        {
            // Called by Connect while its lock is held. A missing definition sets
            // ONLINE_INTERFACE_DEAD and returns false; otherwise the result of
            // ExecuteMessageNoAnswer is returned.
            Communication.InterfaceFilesInterface.IMessage message = null;
            message = InterfaceDefinition.GetSendMessage(MethodBase.GetCurrentMethod().Name);
            if (message == null)
            {
                Error = CommunicationError.ONLINE_INTERFACE_DEAD;
                return false;
            }

            return ExecuteMessageNoAnswer(message);
        }
    }
}
