using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Lanbevel.Common.Contracts;
using Lanbevel.Communication.Configuration;
using Lanbevel.Communication.Connection;
using Lanbevel.Communication.Contract;
using Lanbevel.ISQuery;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.Log;
using log4net;
using log4net.Util;
using ListDictionary = System.Collections.Generic.IDictionary<Lanbevel.Common.Contracts.IPServerDetail, System.Collections.Generic.IDictionary<Lanbevel.Communication.Contract.QueryProperties, string>>;

namespace Lanbevel.Communication
{
    /// <summary>
    /// One instance per client session. Reentrant releases the instance lock during outgoing calls,
    /// so callbacks to the client from inside a service call do not deadlock.
    /// </summary>
    [System.ServiceModel.ServiceBehavior(InstanceContextMode = System.ServiceModel.InstanceContextMode.PerSession, ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Reentrant, UseSynchronizationContext = false, IncludeExceptionDetailInFaults = true)]
    public class ConfigurationService : IComHubConfigV03
    {
        #region Fields
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ConfigurationService));
        private readonly System.ServiceModel.IContextChannel channel;
        private IComHubConfigCallbackV03 callbackChannel;
        #endregion

        #region Ctor

        public ConfigurationService()
        {
            // Must be constructed inside a WCF operation; OperationContext.Current is not checked
            // for null.
            this.channel = System.ServiceModel.OperationContext.Current.Channel;
            this.callbackChannel = System.ServiceModel.OperationContext.Current.GetCallbackChannel<IComHubConfigCallbackV03>();
            
            // The singletons hold references to this instance through these handlers.
            // Unsubscribing on Faulted or Closed stops events for a gone client and lets the
            // session be released. Both paths unsubscribe the same three handlers.
            this.channel.Faulted += delegate
            {
                ComHubSingleton.Instance.ConnectionStateChanged -= this.OnConnectionStateChanged;
                ComHubSingleton.Instance.ConnectionUsingChanged -= this.OnConnectionUsingChanged;
                ISQuerySingleton.Instance.QueryState -= this.OnQueryState;
                Logger.Warn("Configuration service channel faulted.");
            };

            this.channel.Closed += delegate
            {
                ComHubSingleton.Instance.ConnectionStateChanged -= this.OnConnectionStateChanged;
                ComHubSingleton.Instance.ConnectionUsingChanged -= this.OnConnectionUsingChanged;
                ISQuerySingleton.Instance.QueryState -= this.OnQueryState;
            };

            // Subscribed after the close handlers are attached, so a channel that closes later
            // always unsubscribes.
            ComHubSingleton.Instance.ConnectionStateChanged += this.OnConnectionStateChanged;
            ComHubSingleton.Instance.ConnectionUsingChanged += this.OnConnectionUsingChanged;
            ISQuerySingleton.Instance.QueryState += this.OnQueryState;
        }
        #endregion

        #region Methods & Commands
        /// <summary>
        /// Gets the client state.
        /// </summary>
        public System.ServiceModel.CommunicationState ClientState
        {
            get
            {
                // channel is assigned in the constructor; a null channel is reported as Faulted.
                if (this.channel == null)
                {
                    return System.ServiceModel.CommunicationState.Faulted;
                }
                return this.channel.State;
            }
        }
        /// <summary>
        /// Checks the Free IP Adressed.
        /// </summary>
        public bool CheckFreeIPAddress(NetDevice device, string address)
        {
            return ISQuerySingleton.Instance.CheckFreeIPAddress(device, address);
        }

        /// <summary>
        /// Check the Free IP Adressed.
        /// </summary>
        /// <param name="curNetDevice">The net device device</param>
        public void FindFreeIPAddress(NetDevice curNetDevice)
        {
            ISQuerySingleton.Instance.FindFreeIPAddress(curNetDevice);
        }

        /// <summary>
        /// Gets a list of available com ports.
        /// </summary>
        /// <returns>The list of available com ports.</returns>
        public List<string> GetAvailableComPorts()
        {
            // Port names as reported by the operating system, including ports currently in use.
            return System.IO.Ports.SerialPort.GetPortNames().ToList();
        }

        /// <summary>
        /// Gats the list of available ip adresses.
        /// </summary>
        public List<string> GetAvailableIPAddresses()
        {
            var ret = new List<string>();
            // Only interfaces that are Up, and only their IPv4 unicast addresses; a loopback
            // interface that is up is included.
            Array.ForEach(NetworkInterface.GetAllNetworkInterfaces(), ni =>
            {
                if (ni.OperationalStatus == OperationalStatus.Up)
                {
                    foreach (System.Net.NetworkInformation.UnicastIPAddressInformation iadd in ni.GetIPProperties().UnicastAddresses)
                    {
                        if (iadd.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            ret.Add(iadd.Address.ToString());
                        }
                    }
                }
            });
            return ret;
        }

        /// <summary>
        /// Gets the current configuration of the ComAdapter.
        /// </summary>
        /// <returns>The current configuration string.</returns>
        public string GetConfiguration()
        {
            // The settings string is compressed for transport. SetConfiguration expects the same
            // format and applies UnZip, so the two must stay paired.
            return AdapterSettings.ComAdapterSettingsString.Zip();
        }
        
        /// <summary>
        /// Gets the connection state of the connection.
        /// </summary>
        /// <param name="connectionName">Name of the connection.</param>
        /// <returns>The state of the connection.</returns>
        public ConnectionState GetConnectionState(string connectionName)
        {
            // Unknown connection names report Disconnected instead of throwing.
            if (ComHubSingleton.Instance.Connections.ContainsKey(connectionName))
            {
                return ComHubSingleton.Instance.Connections[connectionName].ConnectionState;
            }
            return ConnectionState.ConnectionDisconnected;
        }

		/// <summary>
		/// Gets a free com port.
		/// </summary>
	    public string GetFreeComPort()
	    {
		    return SerialElement.GetFreeComPort();
	    }

        /// <summary>
        /// Asks for net devices in the local subnet
        /// </summary>
        /// <returns>List of net devices</returns>
        public IList<NetDevice> GetNetworkDevices()
        {
            return ISQuerySingleton.Instance.GetNetworkDevices();
        }

        /// <summary>
        /// Determines whether the connection is used.
        /// </summary>
        /// <param name="connectionName">Name of the connection.</param>
        /// <returns>
        /// 	<c>true</c> if the connection is used; otherwise, <c>false</c>.
        /// </returns>
        public bool IsUsed(string connectionName)
        {
            // In use means the connection is known, initialized and has at least one registered
            // session.
            return ComHubSingleton.Instance.Connections.ContainsKey(connectionName) && ComHubSingleton.Instance.Connections[connectionName].IsInitialized && ComHubSingleton.Instance.Connections[connectionName].Sessions.Count > 0;
        }

        /// <summary>
        /// Logs to the reporter.
        /// </summary>
        /// <param name="message">The log message.</param>
        public void LogToReporter(ILogMessage message)
        {
            Log.Write(message);
        }

        /// <summary>
        /// Query Net Device for Server List 
        /// </summary>
        /// <param name="curNetDevice">The net device to get the server list.</param>
        public void QueryIntercomServers(NetDevice curNetDevice)
        {
            ISQuerySingleton.Instance.QueryIntercomServers(curNetDevice);
        }

        /// <summary>
        /// Sets the configuration of the ComAdapter.
        /// </summary>
        /// <param name="configuration">The new configuration.</param>
        public void SetConfiguration(string configuration)
        {
            AdapterSettings.ComAdapterSettingsString = configuration.UnZip();
        }

        /// <summary>
        /// Sets the tunnel IP address.
        /// </summary>
        /// <param name="device">The net device.</param>
        /// <param name="server">The server.</param>
        /// <param name="address">The address.</param>
        public bool SetTunnelIPAddress(NetDevice device, IPServerDetail server, string address)
        {
            return ISQuerySingleton.Instance.SetTunnelIPAddress(device, server, address);
        }

        /// <summary>
        /// Tests the connection.
        /// </summary>
        /// <param name="serializedConnection">The serialized connection.</param>
        /// <param name="type">The type of the connection.</param>
        public bool TestConnection(string serializedConnection, ConnectionType type)
        {
            // serializedConnection must be the XML of the element type matching type. Other types
            // return false without parsing.
            switch (type)
            {
                case ConnectionType.Serial:
                    return ComHubSingleton.TestConnection(Utils.AppConfig.BaseConfigurationElement.FromXml<SerialConnectionElement>(serializedConnection));
                case ConnectionType.Tcp:
                    return ComHubSingleton.TestConnection(Utils.AppConfig.BaseConfigurationElement.FromXml<TcpConnectionElement>(serializedConnection));
                default:
                    return false;
            }
        }

        /// <summary>
        /// Write Network Device Properties
        /// </summary>
        /// <param name="curNetDevice">The net device</param>
        /// <param name="propertyList">The list of properties to write to the net device properties.</param>
        public void WriteChangedProperties(NetDevice curNetDevice, ListDictionary propertyList)
        {
            ISQuerySingleton.Instance.WriteChangedProperties(curNetDevice, propertyList);
        }

        #endregion

        #region Event Handlers

        private void OnConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            // Exceptions are swallowed so that one dead client does not break the event for the
            // other subscribers of the singleton.
            try
            {
                if (this.callbackChannel != null && ((System.ServiceModel.IContextChannel)this.callbackChannel).State == System.ServiceModel.CommunicationState.Opened)
                {
                    this.callbackChannel.OnConnectionStateChanged(e.ConnectionName, e.State);
                }
            }
            catch
            {
                if (System.ServiceModel.OperationContext.Current != null)
                {
                    // within another service's call (a ComHub client's UseConnection) the current callback is not a config callback
                    this.callbackChannel = System.ServiceModel.OperationContext.Current.GetCallbackChannel<object>() as IComHubConfigCallbackV03;
                }

                Logger.DebugFormatExt("new callback cannel1: {0}", this.callbackChannel != null);
            }
        }

        private void OnConnectionUsingChanged(object sender, ConnectionUsingChangedEventArgs e)
        {
            // Same pattern as OnConnectionStateChanged: failures are swallowed and the callback is
            // re-fetched only on a WCF call thread.
            try
            {
                if (this.callbackChannel != null && ((System.ServiceModel.IContextChannel)this.callbackChannel).State == System.ServiceModel.CommunicationState.Opened)
                {
                    this.callbackChannel.OnConnectionUsingChanged(e.ConnectionName, e.InUse);
                }
            }
            catch
            {
                if (System.ServiceModel.OperationContext.Current != null)
                {
                    // within another service's call (a ComHub client's UseConnection) the current callback is not a config callback
                    this.callbackChannel = System.ServiceModel.OperationContext.Current.GetCallbackChannel<object>() as IComHubConfigCallbackV03;
                }

                Logger.DebugFormatExt("new callback cannel1: {0}", this.callbackChannel != null);
            }
        }

        private void OnQueryState(object sender, QueryStateEventArgs e)
        {
            // Failures are swallowed, as in the other handlers, so the query singleton's event
            // keeps reaching other subscribers.
            try
            {
                if (this.callbackChannel != null && ((System.ServiceModel.IContextChannel)this.callbackChannel).State == System.ServiceModel.CommunicationState.Opened)
                {
                    this.callbackChannel.OnQueryState(e.State, e.Value);
                }
            }
            catch
            {
                if (System.ServiceModel.OperationContext.Current != null)
                {
                    this.callbackChannel = System.ServiceModel.OperationContext.Current.GetCallbackChannel<IComHubConfigCallbackV03>();
                }

                Logger.DebugFormatExt("new callback cannel3: {0}", this.callbackChannel != null);
            }
        }
        #endregion
    }
}
