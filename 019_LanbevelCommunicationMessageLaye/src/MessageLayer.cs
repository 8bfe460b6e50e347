/*
 * Sits between callers and the protocol layer. It builds the protocol layer from a ComAdapter
 * connection, creates a fixed list of message groups plus any add-in groups, and routes each
 * received data block to the first group that claims it before raising OnReceiveMsg or
 * OnReceiveUnknownMsg. Message groups call back into ProtocolMessage to wrap their commands with
 * the shared settings. WAN tunnel setup and teardown go through the WAN message group and are
 * guarded by the workingOnWAN flag and the setWanRegionState bits, which keep the stored region
 * from being cleared while a tunnel is being switched. The ICX challenge handlers answer a license
 * challenge and then allow at most one repeat message to be echoed. Dispose stops the tunnel,
 * saves the settings, and then disposes the groups and the protocol layer, in that order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Security.Cryptography;
using log4net;

using Lanbevel.Utils;
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Contracts;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.ProtocolLayer;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.ComAdapter.Client;
using Lanbevel.Communication.Contract;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    public class MessageLayer : Lanbevel.Communication.InterfaceFilesInterface.IMessageLayerInternals, IMessageLayerEx
    {
        /// <summary>
        /// Resolved in the constructor relative to the directory of the executing assembly.
        /// </summary>
        private const string PROTOCOL_INTERFACES_FILE = @"MessageDefinitions\MessageInterfaces.cci";

        private static readonly ILog Logger = LogManager.GetLogger("Communication");
        /// <summary>
        /// Static, so ProtocolMessage calls from every instance and every message group are
        /// serialized on this one lock.
        /// </summary>
        private static object lockObject = new Object();
        #region members

        /// <summary>
        /// Liefert, ob die ICX_Challenge aktiviert ist.
        /// </summary>
        private bool _icxChallengeEnabled = false;

        /// <summary>
        /// Guards _icxResponseAllowed so that the challenge handler and the repeat handler cannot
        /// interleave.
        /// </summary>
        private static object lockIcxChallengeResp = new Object();

        /// <summary>
        /// Indiziert, ob das Beantworten der ICX_Challenge möglich ist.
        /// </summary>
        private bool _icxResponseAllowed = false;

        /// <summary>
        /// Re-entrancy flag for ConnectToWAN and DisconnectWAN. While it is set, their public entry
        /// points return true without doing anything.
        /// </summary>
        private bool workingOnWAN;
        private MessageInterfacesFile messageInterfacesFile; 
        protected IProtocolLayer protocol;
        protected List<IMessageGroupInternals> msgGroups;
        protected MessageLayerAddIns addIns;
        private bool disposed;
        /// <summary>
        /// Read-and-clear value: the WANError getter resets it to NoError, so each error that is
        /// set is reported to a single reader.
        /// </summary>
        private CommunicationError wanError = CommunicationError.NoError;

        private MsgLayerSettings settings;
        private IISNr connectedISNumber;

        /// <summary>
        /// Stays null when WANMsgs.Create returned no group.
        /// </summary>
        private WANTunneler wanTunneler;

        /// <summary>
        /// Region the tunnel should use. The WANRegion setter ignores writes while
        /// setWanRegionState is not Allowed.
        /// </summary>
        private IWANRegion wanRegion;

        private SetWanRegionState setWanRegionState = SetWanRegionState.Allowed;
        /// <summary>
        /// The values are combined bitwise. SetupWANTunnel and DiscardWANTunnel OR in their bit and
        /// remove it with AND NOT, so the state returns to Allowed (0) once neither is running; for
        /// example 0 | 1 = 1 during setup and 1 &amp; ~1 = 0 afterwards.
        /// </summary>
        private enum SetWanRegionState
        {
            Allowed = 0,
            DisallwoedConnecting = 1,
            DisallowedDisconnecting = 2
        }

        #endregion

        #region IMessageLayer Members
        /// <summary>
        /// Liefert oder setzt, ob die ICX_Challenge aktiviert ist.
        /// </summary>
        public bool ICXChallengeEnabled 
        {
            get
            {
                return _icxChallengeEnabled;
            }

            set
            {
                _icxChallengeEnabled = value;
                // Without an IS message group the flag is still stored, but no handlers are
                // attached.
                if (ISMessages == null)
                {
                    return;
                }
                if (value)
                {
                    ISMessages.OnNoIcxLicense += new ISNoIcxLicenseEventHandler(ISMessages_OnNoIcxLicense);
                    ISMessages.OnIcxLicenseRepeatMsg += new ISIcxLicenseRepeatMsgEventHandler(ISMessages_OnIcxLicenseRepeatMsg);
                }
                else
                {
                    // Removing with a new delegate instance works because delegates compare equal
                    // by target and method.
                    ISMessages.OnNoIcxLicense -= new ISNoIcxLicenseEventHandler(ISMessages_OnNoIcxLicense);
                    ISMessages.OnIcxLicenseRepeatMsg -= new ISIcxLicenseRepeatMsgEventHandler(ISMessages_OnIcxLicenseRepeatMsg);
                }
            }
        }

        public event ReceiveMsgEventHandler OnReceiveMsg;
        public event ReceiveMsgEventHandler OnReceiveUnknownMsg;
        /// <summary>
        /// Fires the event when the connection has changed.
        /// </summary>
        public event EventHandler<Lanbevel.ComAdapter.Client.ConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Returns the configuration client object.
        /// </summary>
        public ComAdapterConfigClient ConfigClient
        {
            get
            {
                // Null before the protocol layer exists; otherwise the protocol layer's client is
                // returned.
                if (protocol == null)
                {
                    return null;
                }
                return protocol.ConfigClient;
            }
        }
        #endregion

        #region ctors/dtor
        public MessageLayer(ComAdapterConnection comAdapterConnection)
        {
            // Directory of this assembly. It is used for the message interface file and is passed
            // to the add-in loader.
            string appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            messageInterfacesFile = new MessageInterfacesFile(Path.Combine(appPath, PROTOCOL_INTERFACES_FILE));

            // Settings must be loaded before the protocol layer is built, because the protocol
            // layer receives FireUnknownMsgReceiveEvent at construction.
            settings = MsgLayerSettings.Load();
            settings.OnChanged += new SettingsChangedEventHandler(settings_OnChanged);

            protocol = new ProtocolLayer.ProtocolLayer(comAdapterConnection, settings.FireUnknownMsgReceiveEvent);
            // Incoming data and connection changes from the protocol layer are re-raised through
            // protocol_DataReceived and ConnectionStateChanged.
            protocol.DataReceived += new EventHandler<ProtocolLayer.ProtocolDataReceivedEventArgs>(protocol_DataReceived);
            protocol.ConnectionStateChanged += new EventHandler<Lanbevel.ComAdapter.Client.ConnectionStateChangedEventArgs>(protocol_ConnectionStateChanged);

            Precreate(appPath);
        }

        /// <summary>
        /// The order of this list is also the routing priority in protocol_DataReceived.
        /// UnknownMsgs is added last, so the specific groups get the first chance to claim data.
        /// Add-ins are loaded after every built-in group is registered, and GetMessageInterface
        /// searches them only after the built-in groups.
        /// </summary>
        private void Precreate(string assemblyPath)
        {
            msgGroups = new List<IMessageGroupInternals>();
            AddMessageGroup(ISMsgs.Create(this, protocol));
            AddMessageGroup(ConnectMsgs.Create(this, protocol));
            AddMessageGroup(DeviceMsgs.Create(this, protocol));
            AddMessageGroup(AccessMsgs.Create(this, protocol));
            AddMessageGroup(SubscriberMsgs.Create(this, protocol));
            AddMessageGroup(EE880Msgs.Create(this, protocol));
            AddMessageGroup(Lanbevel.Communication.MessageLayer.MonitorFunctionMsgs.Create(this, protocol));
            AddMessageGroup(Lanbevel.Communication.MessageLayer.ComwinMsgs.Create(this, protocol));
            AddMessageGroup(Lanbevel.Communication.MessageLayer.DownloadMsgs.Create(this, protocol));
            AddMessageGroup(Lanbevel.Communication.MessageLayer.LicenseMsgs.Create(this, protocol));
            AddMessageGroup(Lanbevel.Communication.MessageLayer.SisMsgs.Create(this, protocol));
            // AddMessageGroup returns its argument even when it is null. If WANMsgs.Create returns
            // nothing, the cast yields null and no tunneler is created.
            WANMsgs wan = (WANMsgs)AddMessageGroup(Lanbevel.Communication.MessageLayer.WANMsgs.Create(this, protocol));
            AddMessageGroup(new UnknownMsgs(this, protocol));

            if (wan != null)
            {
                wanTunneler = new WANTunneler(this, wan);
            }

            addIns = MessageLayerAddIns.Load(assemblyPath);
            addIns.LoadAddIns(this);
        }

        /// <summary>
        /// Skips null groups so that msgGroups holds only created groups. The argument is returned
        /// unchanged so the caller can keep a typed reference.
        /// </summary>
        private IMessageGroupInternals AddMessageGroup(IMessageGroupInternals messageGroup)
        {
            if ((messageGroup != null) && (msgGroups != null))
            {
                msgGroups.Add(messageGroup);
            }
            return messageGroup;
        }

        #region IDisposable Members

        /// <summary>
        /// Finalizer path: Dispose(false) touches no managed objects and only marks the instance as
        /// disposed.
        /// </summary>
        ~MessageLayer()
        {
            Dispose(false);
        }

        #endregion

        #endregion

        /// <summary>
        /// Wraps a message definition into a protocol message that carries the current settings.
        /// With no receive message, only the send command is set. Otherwise the expected reply
        /// command, the receive conditions and the reply's number of header bytes to strip are
        /// added as well. Every Execute method in MessagesBase goes through this.
        /// </summary>
        public IProtocolMessage ProtocolMessage(IMessage msg, IMessage msgReceive, IReceiveConditions receiveConditions)
        {
            lock (lockObject)
            {
                if (msgReceive == null)
                {
                    return new ProtocolLayer.ProtocolMessage(Settings, msg.GetCommand());
                }
                return new ProtocolLayer.ProtocolMessage(Settings, msg.GetCommand(), msgReceive.GetCommand(), receiveConditions, msgReceive.HeaderBytesToRemove);
            }
        }

        private void settings_OnChanged()
        {
            
        }

        /// <summary>
        /// Forwards the protocol layer's event with its original sender.
        /// </summary>
        private void protocol_ConnectionStateChanged(object sender, Lanbevel.ComAdapter.Client.ConnectionStateChangedEventArgs e)
        {
            if (ConnectionStateChanged != null)
            {
                ConnectionStateChanged(sender, e);
            }
        }

        /// <summary>
        /// Groups are asked in list order, and the first one that returns true ends the search and
        /// leads to OnReceiveMsg. If no group claims the block, OnReceiveUnknownMsg fires instead.
        /// A null or empty block raises neither event.
        /// </summary>
        private void protocol_DataReceived(object sender, ProtocolLayer.ProtocolDataReceivedEventArgs e)
        {
            IDataReceived data = e.Message;
            bool known = false;
            if (data != null && data.MessageCount() != 0)
            {
                foreach (IMessageGroupInternals msgGroup in msgGroups)
                {
                    known |= msgGroup.DataReceiveEvent(data);
                    if (known)
                    {
                        break;
                    }
                }
                if (known)
                {
                    if (OnReceiveMsg != null)
                    {
                        OnReceiveMsg(data);
                    }
                }
                else
                {
                    if (OnReceiveUnknownMsg != null)
                    {
                        OnReceiveUnknownMsg(data);
                    }
                }
            }
        }

        /// <summary>
        /// Sendet als Antwort das Verschlüsselte Datum
        /// </summary>
        private void ISMessages_OnNoIcxLicense(IISNr isNr, IDataReceived data)
        {
            // Computes the response from the first message's data, sends it to the IS and then
            // opens the window for one repeat message. If no message arrived, nothing is sent and
            // the window stays as it was.
            lock (lockIcxChallengeResp)
            {
                if ((data != null) && (data.Messages.Count > 0))
                {
                    // es folgt in Kürze eine weitere Anfrage
                    byte[] response = CalcIcxChallengeResponse(data.Messages[0].Data);
                    ISMessages.SendIcxChallengeResponse(response);
                    // Set only after sending, so only the next repeat message after a response is
                    // forwarded.
                    _icxResponseAllowed = true;
                }
            }
        }

        private void ISMessages_OnIcxLicenseRepeatMsg(IDataReceived data)
        {
            // Echoes the first repeated message back as a hex string only if a challenge response
            // was just sent. The flag is cleared in every case, so a second repeat is ignored
            // until another challenge arrives.
            lock (lockIcxChallengeResp)
            {
                if ((data != null) && (data.Messages.Count > 0) && _icxResponseAllowed)
                {
                    ProtocolLayer.Send(data.Messages[0].Data.BytesToHexString());
                }
                _icxResponseAllowed = false;
            }
        }

        /// <summary>
        /// Ermittelt die zum ISC 10-40 gehörende Prüfsumme zu der vom ISC übermittelten 16 Bytes.
        /// </summary>
        private byte[] CalcIcxChallengeResponse(byte[] data)
        {
            // Builds a 20-byte buffer from the first 16 challenge bytes followed by four zero
            // bytes and returns its 16-byte MD5 hash. Challenge bytes beyond 16 are ignored, and
            // Array.Copy throws if fewer than 16 are supplied.
            byte[] magicData = new byte[20];

            Array.Copy(data, 0, magicData, 0, 16);
            magicData[16] = 0x00;
            magicData[17] = 0x00;
            magicData[18] = 0x00;
            magicData[19] = 0x00;

            // calculate the checksum
            return MD5.Create().ComputeHash(magicData);
        }

        public bool SetupWANTunnel()
        {
            // With no region configured there is nothing to tunnel, and true is returned.
            // Otherwise the Connecting bit blocks WANRegion writes, so the DisconnectWAN call
            // inside ConnectToWAN cannot null the region. On failure, WANNoTunnel is stored and
            // fails the next message execution that checks it.
            if (wanRegion != null)
            {
                setWanRegionState |= SetWanRegionState.DisallwoedConnecting;
                bool connected = ConnectToWAN(wanRegion);
                if (connected)
                {
                    WANTunneler.Start();
                }
                else
                {
                    WANError = CommunicationError.WANNoTunnel;
                }
                setWanRegionState &= ~SetWanRegionState.DisallwoedConnecting;
                return connected;
            }
            else
            {
                return true;
            }
        }

        public bool DiscardWANTunnel()
        {
            // The Disconnecting bit makes the WANRegion = null inside DisconnectWAN a no-op, so
            // the region survives for a later SetupWANTunnel. The method returns true in every
            // case.
            if (wanRegion != null)
            {
                setWanRegionState |= SetWanRegionState.DisallowedDisconnecting;
                DisconnectWAN();
                WANTunneler.Stop();
                setWanRegionState &= ~SetWanRegionState.DisallowedDisconnecting;
            }
            return true;
        }

        public bool ConnectToWAN(IWANRegion wanRegion)
        {
            // If another WAN operation is already running, this returns true at once instead of
            // waiting.
            if (workingOnWAN)
            {
                return true;
            }
            workingOnWAN = true;

            IWANRegion connRegion = WANMsgs.ConnectedWANRegion;
            // An existing tunnel is closed first when none is reported as connected or when the
            // connected region differs (CompareTo is not 0). A null region only closes the tunnel
            // and returns true.
            if (wanRegion != null)
            {
                // sollten davon abweichen dann erst Verbindung abbauen
                if (connRegion == null)
                {
                    // DisconnectWAN(false) neither checks nor resets workingOnWAN, because this
                    // method owns the flag.
                    DisconnectWAN(false);
                }
                else if (wanRegion.CompareTo(connRegion) != 0)
                {
                    DisconnectWAN(false);
                }
            }
            else
            {
                DisconnectWAN(false);
                workingOnWAN = false;
                return true;
            }

            bool result;
            try
            {
                result = WANMsgs.CreateTunnel(wanRegion);
            }
            finally
            {
                // Reset in finally so that a throwing CreateTunnel does not leave every later WAN
                // call short-circuited.
                workingOnWAN = false;
            }
            return result;
        }

        public bool DisconnectWAN()
        {
            // Public entry point that honours and resets workingOnWAN.
            return DisconnectWAN(true);
        }

        private bool DisconnectWAN(bool checkWorkingState)
        {
            // With checkWorkingState true, a closed connection is opened just for the close
            // request and closed again in finally, and the tunnel is closed only if connecting
            // succeeded. With false, connection handling is skipped, CloseTunnel is sent
            // unconditionally and workingOnWAN is left to the caller. Exceptions are logged, and
            // true is returned in every case.
            if (workingOnWAN && checkWorkingState) 
            {
                return true;
            }
            workingOnWAN = true;

            bool wasConnected = ConnectMessages.IsConnected;

            try
            {
                if (!wasConnected && checkWorkingState)
                {
                    ConnectMessages.Connect();
                }

                if (ConnectMessages.IsConnected ||
                    (checkWorkingState == false))
                {
                    WANMsgs.CloseTunnel();
                }

                // Ignored while SetupWANTunnel or DiscardWANTunnel is running, because the setter
                // checks setWanRegionState.
                WANRegion = null;
            }
            catch (Exception e)
            {
                Logger.Fatal("Exception in ISWan.DisconnectWAN.", e);
            }
            finally
            {
                if (!wasConnected && checkWorkingState)
                {
                    ConnectMessages.Disconnect();
                }
            }

            if (checkWorkingState)
            {
                workingOnWAN = false;
            }

            return true;
        }

        public bool SetupIPTunnel()
        {
            // Returns false when no server is set; otherwise returns the protocol layer's result.
            if (TunneledServer == null)
            {
                return false;
            }
            return ProtocolLayer.SetupIPTunnel(TunneledServer);
        }

        public bool DiscardIPTunnel()
        {
            if (TunneledServer == null)
            {
                return false;
            }

            if (ProtocolLayer != null)
            {
                return ProtocolLayer.DiscardIPTunnel(TunneledServer);
            }
            return false;
        }

        /// <summary>
        /// Server used by SetupIPTunnel and DiscardIPTunnel; both return false while it is null.
        /// </summary>
        public IPServerDetail TunneledServer { get; set; }

        public IProtocolLayer ProtocolLayer
        {
            get { return protocol; }
        }

        public IMsgLayerSettings Settings
        {
            get { return settings; }
        }

        public IWANTunneler WANTunneler
        {
            get { return wanTunneler; }
        }

        public IWANRegion WANRegion
        {
            get
            {
                return wanRegion;
            }
            set
            {
                // Writes are dropped while either bit in setWanRegionState is set.
                if (setWanRegionState == SetWanRegionState.Allowed)
                {
                    wanRegion = value;
                }
            }
        }

        public CommunicationError WANError
        {
            // Reading returns the stored error and resets it. For example, after WANNoTunnel is
            // set, the first read gives WANNoTunnel and the second gives NoError.
            get
            {
                CommunicationError err = wanError;
                wanError = CommunicationError.NoError;
                return err;
            }
            set
            {
                wanError = value;
            }
        }

        public void CheckDependentMessageInterfaces(List<string> interfaceTypes)
        {
            // Each name must equal the full type name of a built-in group; add-in groups are not
            // searched. A null list passes, and the first missing name throws.
            if (interfaceTypes != null)
            {
                foreach (string typeName in interfaceTypes)
                {
                    bool foundIt = false;
                    foreach (IMessageGroupInternals group in msgGroups)
                    {
                        if (group.GetType().FullName.CompareTo(typeName) == 0)
                        {
                            foundIt = true;
                            break;
                        }
                    }
                    if (!foundIt)
                    {
                        throw new Exception("Required Interfacetype " + typeName + " not found.");
                    }
                }
            }
        }

        public IInterfaceDefinition GetInterfaceDefinition(Type type)
        {
            // Looks up the interface's entry in the message interface file and wraps it to obtain
            // its definition.
            return new InterfaceFile(messageInterfacesFile.GetInterface(type)).InterfaceDefinition;
        }

        public IMessage GetMessageDefinition(string interfaceName, string methodName, out IMessageGroupInternals msgGroup, out Type typeInterface)
        {
            // Resolves the type by name, then takes its interface named "I" plus the type's short
            // name (a type named AccessMsgs yields IAccessMsgs). It then finds the group
            // implementing that interface and asks it for the send message of methodName. If any
            // step finds nothing, null is returned and the out values of the steps not reached
            // stay null.
            IMessage msg = null;
            msgGroup = null;
            typeInterface = null;

            Type type = Type.GetType(interfaceName);
            if (type != null)
            {
                typeInterface = type.GetInterface("I" + type.Name);
                if (typeInterface != null)
                {
                    msgGroup = GetMessageInterface(typeInterface);
                    if (msgGroup != null)
                    {
                        msg = msgGroup.GetInterfaceDefinitionMessage(methodName);
                    }
                }
            }
            return msg;
        }

        public void ReloadMsgLayerSettings()
        {
            // Reloads from disk and updates the live object only when the values differ.
            // UpdateSettings copies only FireUnknownMsgReceiveEvent.
            MsgLayerSettings newSettings = MsgLayerSettings.Load();
            if (newSettings.CompareTo(settings) != 0)
            {
                settings.UpdateSettings(newSettings);
            }
        }

        public ConnectionState ConnectionState
        {
            get { return protocol.ConnectionState; }
        }

        public List<string> Connections
        {
            get { return protocol.Connections; }
        }

        public string CurrentConnection { get { return protocol.CurrentConnection; } }

        public bool IsConnectedToComAdapter
        {
            get { return protocol.IsConnectedToComAdapter; }
        }

        /// <summary>
        /// Set by MessagesBase.ExecMsgResult from the first byte of a reply.
        /// </summary>
        public IISNr ConnectedISNumber
        {
            get { return connectedISNumber; }
            set { connectedISNumber = value; }
        }

        public bool UseConnection(string connection)
        {
            return UseConnection(connection, false);
        }

        public bool UseConnection(string connection, bool exclusive)
        {
            // The protocol call is only wrapped in logging: a non-empty name is logged before the
            // call, and an empty name after it.
            if (connection != string.Empty)
                Logger.Debug(string.Format("start using connection {0} (setup IP tunnel)", connection));
            bool res = protocol.UseConnection(connection, exclusive);
            if (connection == string.Empty)
                Logger.Debug("end using connection (discard IP tunnel)");
            return res;
        }

        #region message group helper properties
        /// <summary>
        /// Each helper property searches all groups by reflection on every access. It returns null,
        /// after an error is logged, when no group implements the interface.
        /// </summary>
        public IAccessMsgs AccessMessages
        {
            get
            {
                return GetMessageGroup(typeof(IAccessMsgs)) as IAccessMsgs;
            }
        }

        public IConnectMsgs ConnectMessages
        {
            get
            {
                return GetMessageGroup(typeof(IConnectMsgs)) as IConnectMsgs;
            }
        }

        public IDeviceMsgs DeviceMessages
        {
            get
            {
                return GetMessageGroup(typeof(IDeviceMsgs)) as IDeviceMsgs;
            }
        }

        public IISMsgs ISMessages
        {
            get
            {
                return GetMessageGroup(typeof(IISMsgs)) as IISMsgs;
            }
        }

        public ISubscriberMsgs SubscriberMessages
        {
            get
            {
                return GetMessageGroup(typeof(ISubscriberMsgs)) as ISubscriberMsgs;
            }
        }

        public IEE880Msgs EE880Messages
        {
            get
            {
                return GetMessageGroup(typeof(IEE880Msgs)) as IEE880Msgs;
            }
        }
        
        public IMonitorFunctionMsgs MonitorFunctionMsgs
        {
            get
            {
                return GetMessageGroup(typeof(IMonitorFunctionMsgs)) as IMonitorFunctionMsgs;
            }
        }
        
        public IComwinMsgs ComwinMsgs
        {
            get
            {
                return GetMessageGroup(typeof(IComwinMsgs)) as IComwinMsgs;
            }
        }

        public IDownloadMsgs DownloadMsgs
        {
            get
            {
                return GetMessageGroup(typeof(IDownloadMsgs)) as IDownloadMsgs;
            }
        }

        public ILicenseMsgs LicenseMsgs
        {
            get
            {
                return GetMessageGroup(typeof(ILicenseMsgs)) as ILicenseMsgs;
            }
        }

        public IWANMsgs WANMsgs
        {
            get
            {
                return GetMessageGroup(typeof(IWANMsgs)) as IWANMsgs;
            }
        }

        public ISisMsgs SisMsgs
        {
            get
            {
                return GetMessageGroup(typeof(ISisMsgs)) as ISisMsgs;
            }
        }
        #endregion

        public IMessageGroup GetMessageGroup(Type t)
        {
            // Public wrapper that returns the group typed as IMessageGroup.
            return GetMessageInterface(t);
        }

        private IMessageGroupInternals GetMessageInterface(Type t)
        {
            // Returns the first group whose runtime type implements t, searching the built-in
            // groups in list order and then each add-in's groups.
            foreach (IMessageGroupInternals msgGroup in msgGroups)
            {
                foreach (Type i in (msgGroup as object).GetType().GetInterfaces())
                {
                    if (t == i)
                    {
                        return msgGroup;
                    }
                }
            }
            if (addIns != null)
            {
                foreach (MessageLayerAddIn msgLayerAddIn in addIns)
                {
                    foreach (IMessageGroupInternals msgGroup in msgLayerAddIn.MessageGroups)
                    {
                        foreach (Type i in (msgGroup as object).GetType().GetInterfaces())
                        {
                            if (t == i)
                            {
                                return msgGroup;
                            }
                        }
                    }
                }
            }
            // When no group matches, an error is logged and null is returned.
            Logger.ErrorFormat("MessageGroup for type {0} not found. Check fix message groups and defined MessageLayerAddIns in file 'Lanbevel.Communication.ProtocolAddIns.config'.", t.ToString());
            return null;
        }

        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue 
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the 
        // runtime from inside the finalizer and you should not reference 
        // other objects. Only unmanaged resources can be disposed.
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!disposed)
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources.
                if (disposing)
                {
                    // A running tunnel is stopped, and its close request is sent through the WAN
                    // group, before the groups and the protocol layer are disposed.
                    if (wanTunneler != null)
                    {
                        if (wanTunneler.IsConnectedToWAN)
                        {
                            wanTunneler.Stop();
                            WANMsgs.CloseTunnel();
                        }
                        wanTunneler.Dispose();
                    }

                    // Save deletes the settings file when the values equal the defaults.
                    MsgLayerSettings.Save(settings);

                    if (msgGroups != null)
                    {
                        foreach (IMessageGroupInternals msgGroup in msgGroups)
                        {
                            if (msgGroup != null)
                            {
                                msgGroup.Dispose();
                            }
                        }
                    }
                    // Disposed after the groups, which hold references to it.
                    if (protocol != null)
                    {
                        protocol.Dispose();
                    }
                }
            }
            // Set outside the disposing check, so a run from the finalizer also marks the instance
            // as disposed.
            disposed = true;
        }

    }
}
