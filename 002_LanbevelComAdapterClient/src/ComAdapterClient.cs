namespace Lanbevel.ComAdapter.Client
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Configuration;
    using Lanbevel.Communication;
    using Lanbevel.Communication.Contract;
    using Lanbevel.Utils.AppConfig;
    using Lanbevel.Utils.Collections.Generic;
    using Lanbevel.Utils.Misc;
    using Lanbevel.Utils.Messages;
    using log4net;
    using log4net.Util;

    /// <summary>
    /// Proxy which allows sending data to connection and listening for received packets.
    /// </summary>
    public class ComAdapterClient : IDisposable
    {
        /// <summary>
        /// One logger is shared by every client instance in the process.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ComAdapterClient));

        /// <summary>
        /// The lock is static, so connection selection and reselection are serialized across all
        /// client instances, not only within one.
        /// </summary>
        private static readonly object ReconnectLock = new object();

        /// <summary>
        /// Set only from the proxy's communication state event. It reflects the last opened or
        /// not-opened transition and is not cleared by Dispose.
        /// </summary>
        private bool communicationEstablished;

        private bool connected = false;

        /// <summary>
        /// The exclusive flag used by the last successful UseConnection call. A request for the
        /// same name with a different flag releases and reconnects first.
        /// </summary>
        private bool exclusiveConnection;

        /// <summary>
        /// True when an internal address suffix was given. The client then starts and shuts down
        /// the in-process hub itself, and automatic reconnect stays off.
        /// </summary>
        private bool isInternal;

        private ComHubProxy proxy;

        /// <summary>
        /// Callback events are queued here and raised from the queue's processor rather than on the
        /// WCF callback thread. This lets subscriber code call back into the proxy without blocking
        /// the callback.
        /// </summary>
        private DecouplingActionQueue<List<string>> receivedConfigChangesQueue;

        private DecouplingActionQueue<DataReceived> receivedDataQueue;

        private DecouplingActionQueue<ConnectionState> receivedStateQueue;

        /// <summary>
        /// Initialize a new instance of the <see cref="ComAdapterClient"/> class. 
        /// </summary>
        /// <param name="internalAddressSuffix">Internal address suffix for inter-process communication used by the ComAdapter</param>
        /// <param name="config"><see cref="Configuration"/> instance to read and save the settings.</param>
        public ComAdapterClient(string internalAddressSuffix, Configuration config)
        {
            Init(internalAddressSuffix, config);
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="ComAdapterClient"/> class. 
        /// </summary>
        /// <param name="internalAddressSuffix">Internal address suffix for inter-process communication used by the ComAdapter</param>
        /// <param name="config"><see cref="Configuration"/> instance to read and save the settings.</param>
        /// <param name="defaultTcpRemoteEndpointPort">Default TCP remote port.</param>
        public ComAdapterClient(string internalAddressSuffix, Configuration config, int defaultTcpRemoteEndpointPort)
        {
            // This must be set before Init, because Init may start the singleton hub and creates
            // the proxy.
            ComHubSingleton.Instance.DefaultTcpRemoteEndpointPort = defaultTcpRemoteEndpointPort;
            Init(internalAddressSuffix, config);
        }

        /// <summary>
        /// Fires when communication was established.
        /// </summary>
        public event EventHandler<DataEventArgs<bool>> CommunicationStateChanged;

        /// <summary>
        /// Fires when Configuration was changed.
        /// </summary>
        public event EventHandler<DataEventArgs<List<string>>> ConfigurationChanged;

        /// <summary>
        /// Fires when connections state was changed.
        /// </summary>
        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Fires when message was received by listener from connection.
        /// </summary>
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Gets Client list of all available connections
        /// </summary>
        public List<string> Connections
        {
            get
            {
                // Returns null, not an empty list, when the hub is unavailable. It can also be
                // null when the remote call fails, because the proxy only logs the error.
                return IsComAdapterAvailable ? proxy.GetAvailableConnections() : null;
            }
        }

        /// <summary>
        /// Gets the client connection state.
        /// </summary>
        public ConnectionState ConnectionState
        {
            get
            {
                // Asks the server for the state, so every read is a remote call while the channel
                // is open.
                return IsComAdapterAvailable ? proxy.GetConnectionState() : ConnectionState.Disconnected;
            }
        }

        /// <summary>
        /// Gets the current connection corresponding to this client session.
        /// </summary>
        public string CurrentConnection
        {
            get
            {
                // Returns an empty string when the hub is unavailable, but null when the remote
                // call fails. Callers should test with IsNullOrEmpty.
                return IsComAdapterAvailable ? proxy.GetCurrentConnection() : string.Empty;
            }
        }

        /// <summary>
        /// Sets current connection filtering.
        /// </summary>
        public FilterPassingOrder FilterOrder
        {
            set
            {
                if (IsComAdapterAvailable)
                {
                    proxy.SetFilterOrder(value);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether ComAdapter is available.
        /// </summary>
        public bool IsComAdapterAvailable
        {
            // Only an Opened channel counts. Created, Opening and Faulted all report the hub as
            // unavailable.
            get { return proxy != null && proxy.State == System.ServiceModel.CommunicationState.Opened; }
        }

        /// <summary>
        /// Gets a value indicating whether communication has established.
        /// </summary>
        public bool IsCommunicationEstablished
        {
            get
            {
                return communicationEstablished;
            }
        }

        /// <summary>
        /// Creates filter item and adds it to filter list in client. 
        /// </summary>
        /// <param name="filter">Defines which messages will pass to listener</param>
        public void AddFilter(MessageFilterItem filter)
        {
            var filters = new List<MessageFilterItem> { filter };
            this.AddFilters(filters);
        }

        /// <summary>
        /// Creates filter item and adds it to filter list in client. 
        /// </summary>
        /// <param name="filters">Defined which messages will pass to listener</param>
        /// <returns>Number of filters</returns>
        public int AddFilters(List<MessageFilterItem> filters)
        {
            // -1 means the hub was unavailable or the call failed. Otherwise the value is the
            // filter count the server reports.
            return IsComAdapterAvailable ? proxy.AddFilters(filters) : -1;
        }

        /// <summary>
        /// Clears filter.
        /// </summary>
        public void ClearFilters()
        {
            if (IsComAdapterAvailable)
            {
                proxy.ClearFilters();
            }
        }

        /// <summary>
        /// Free resources.
        /// </summary>
        public void Dispose()
        {
            // Cleared first so that a Disposed state handled during teardown does not report a
            // live connection.
            this.connected = false;

            // The queues are disposed and nulled before the proxy is destroyed. Callbacks that
            // arrive during Disconnect then find null queues in the On* handlers and are dropped.
            if (receivedDataQueue != null)
            {
                this.receivedDataQueue.Dispose();
                this.receivedDataQueue = null;
            }

            if (receivedStateQueue != null)
            {
                this.receivedStateQueue.Dispose();
                this.receivedStateQueue = null;
            }

            if (receivedConfigChangesQueue != null)
            {
                this.receivedConfigChangesQueue.Dispose();
                this.receivedConfigChangesQueue = null;
            }

            // The proxy is torn down before the internal hub is shut down, so the disconnect still
            // reaches a running hub.
            this.DestroyProxy();
            if (isInternal)
            {
                ComHubSingleton.Instance.Shutdown();
            }
        }

        /// <summary>
        /// Get list of filters for current client
        /// </summary>
        /// <returns>List of filters</returns>
        public List<MessageFilterItem> GetFilters()
        {
            return IsComAdapterAvailable ? proxy.GetCurrentFilters() : null;
        }

        /// <summary>
        /// Releases the connection currently in use (if any).
        /// </summary>
        /// <returns>true if connected successfully; false otherwise</returns>
        public bool ReleaseConnection()
        {
            // A null connection goes through the release branch of UseConnection. That branch
            // disables automatic reconnect and reconnects the channel without selecting any
            // connection.
            return this.UseConnection(null, false);
        }

        /// <summary>
        /// Removes filter.
        /// </summary>
        /// <param name="filter">Defines which messages will pass to listener</param>
        public void RemoveFilter(MessageFilterItem filter)
        {
            var filters = new List<MessageFilterItem> { filter };
            this.RemoveFilters(filters);
        }

        /// <summary>
        /// Creates filter item and adds it to filter list in client. 
        /// </summary>
        /// <param name="filters">Defined which messages will pass to listener</param>
        /// <returns>Number of filters</returns>
        public int RemoveFilters(List<MessageFilterItem> filters)
        {
            // -1 means the hub was unavailable or the call failed, the same as in AddFilters.
            return IsComAdapterAvailable ? proxy.RemoveFilters(filters) : -1;
        }

        /// <summary>
        /// Sends message using current connection
        /// </summary>
        /// <param name="message">Message to be sent</param>
        public void Send(string message)
        {
            // Sending while the hub is unavailable is silently ignored. Failures on the remote
            // side are only logged.
            if (IsComAdapterAvailable)
            {
                proxy.SendString(message);
            }
        }

        /// <summary>
        /// Sends message using current connection
        /// </summary>
        /// <param name="message">Message to be sent</param>
        public void Send(Message message)
        {
            if (IsComAdapterAvailable)
            {
                proxy.SendMessage(message);
            }
        }

        /// <summary>
        /// Attempts to create a the named connection and optionally in exclusive.
        /// </summary>
        /// <param name="connection">The name of connection.</param>
        /// <param name="exclusive">true to attempt to open it exclusively, false to open shared.</param>
        /// <returns>true if connected successfully; false otherwise</returns>
        public bool UseConnection(string connection, bool exclusive)
        {
            // This shares its lock with the reselection that runs after a reconnect. The lock is
            // re-entrant, so that reselection may call back into this method.
            lock (ReconnectLock)
            {
                var connectionChanged = false;

                if (string.IsNullOrEmpty(connection))
                {
                    // A release must not be undone by automatic reselection after the reconnect.
                    // This uses the proxy without a null check, so calling it after Dispose
                    // throws.
                    this.proxy.AutoReconnectEnabled = false;
                    this.ReleaseAndReconnect();
                    connectionChanged = true;
                    // Returns the previous connected value, because the release path never updates
                    // it.
                    return this.connected;
                }

                var currentConnection = this.CurrentConnection;
                // Nothing to release when no connection is current. A different name or a changed
                // exclusive flag forces a release and reconnect first.
                if (!string.IsNullOrEmpty(currentConnection) &&
                    (!currentConnection.Equals(connection) || exclusive != this.exclusiveConnection))
                {
                    ComAdapterClientSettings.ConnectionSettings.ISConnectionName = connection;
                    ComAdapterClientSettings.ConnectionSettings.Exclusive = exclusive;
                    this.ReleaseAndReconnect();
                    connectionChanged = true;
                }

                // Re-enabled for external clients after a release may have disabled it. Internal
                // clients never reconnect automatically.
                this.proxy.AutoReconnectEnabled = !isInternal;

                // save connection info if filled
                if (!string.IsNullOrEmpty(connection))
                {
                    // Stored in memory so that reselection after a reconnect picks it up. The file
                    // is only written when the configuration is saved elsewhere.
                    ComAdapterClientSettings.ConnectionSettings.ISConnectionName = connection;
                    ComAdapterClientSettings.ConnectionSettings.Exclusive = exclusive;
                }

                // If the reconnect has not reopened the channel yet, nothing is selected here and
                // the old connected value is returned.
                if (IsComAdapterAvailable)
                {
                    // after a reconnect of an external client the connection is selected automatically
                    if (!connectionChanged || isInternal)
                    {
                        // External clients skip selection after a reconnect, because the
                        // communication state handler reselects from the saved settings.
                        this.exclusiveConnection = exclusive;
                        this.connected = exclusive
                                       ? proxy.UseConnectionExclusive(connection)
                                       : proxy.UseConnection(connection);
                    }
                }

                return this.connected;
            }
        }

        /// <summary>
        /// Try to re-establish the connection after reconnect.
        /// </summary>
        /// <returns>Connection state.</returns>
        private bool AutoSelectISConnectionAfterReconnect()
        {
            // The placeholder name means nothing was ever selected, so there is nothing to
            // restore.
            if (ComAdapterClientSettings.ConnectionSettings.ISConnectionName.Equals(ConnectionSettingsSection.NoISConnectionName, StringComparison.Ordinal))
            {
                Logger.Debug("No ISConnection selected");
                return false;
            }

            if (this.IsComAdapterAvailable)
            {
                // Matches case-insensitively. SingleOrDefault throws if two available names differ
                // only in case. A null list from a failed remote call is treated as empty.
                var connection = (proxy.GetAvailableConnections() ?? new List<string>()).SingleOrDefault(x => x.Equals(ComAdapterClientSettings.ConnectionSettings.ISConnectionName, StringComparison.CurrentCultureIgnoreCase));

                // get connections available now
                if (connection != null)
                {
                    // re-select this
                    return UseConnection(connection, ComAdapterClientSettings.ConnectionSettings.Exclusive);
                }

                Logger.DebugFormatExt("ISConnection '{0}' not found.",
                    ComAdapterClientSettings.ConnectionSettings.ISConnectionName);
            }

            return false;
        }

        /// <summary>
        /// Creates the callback, the proxy and the three decoupling queues. Internal clients
        /// connect at once; external clients rely on automatic reconnect to open the channel.
        /// </summary>
        private void CreateProxy()
        {
            //// Create callback tool and subscribe events
            var callback = new ComHubCallback();
            callback.DataReceived += this.OnDataReceived;
            callback.ConnectionStateChanged += this.OnConnectionStateChanged;
            callback.ConfigurationChanged += OnConfigurationChanged;

            // Create proxy - send callback tool and endpoint name
            proxy = new ComHubProxy(callback, "ComHub" + (isInternal ? ".Internal" : string.Empty));

            // Subscribe all proxy events
            proxy.CommunicationStateChanged += OnCommunicationStateChanged;

            //// Create received data queue
            this.receivedDataQueue = new DecouplingActionQueue<DataReceived>(this.RaiseDataReceived, "Received Data Queue Processor");
            // Each event kind has its own queue, so a slow handler for one kind does not delay the
            // others.
            this.receivedStateQueue = new DecouplingActionQueue<ConnectionState>(this.RaiseConnectionStateChanged, "Received State Queue Processor");
            this.receivedConfigChangesQueue = new DecouplingActionQueue<List<string>>(this.RaiseConfigurationChanged, "Received Configuration Changes Queue Processor");

            if (isInternal)
            {
                // Only internal clients open the channel here. The hub is started beforehand by
                // Init.
                proxy.Connect();
            }
            else
            {
                // Enable autoreconnect
                proxy.AutoReconnectEnabled = !isInternal;
            }
        }

        private void DestroyProxy()
        {
            if (proxy != null)
            {
                try
                {
                    // Unsubscribed first, so that the disconnect does not raise a state change and
                    // trigger reselection.
                    proxy.CommunicationStateChanged -= OnCommunicationStateChanged;
                    proxy.Disconnect();
                    proxy.Dispose();
                }
                finally
                {
                    // Set to null even if Disconnect or Dispose throws, so Dispose never reuses a
                    // broken proxy.
                    proxy = null;
                }
            }
        }

        /// <summary>
        /// The suffix must be applied to the singleton and to ServiceModelProperties before the
        /// settings are loaded. The default-configuration check reads the suffix to build the
        /// named-pipe address.
        /// </summary>
        private void Init(string internalAddressSuffix, Configuration config)
        {
            if (!string.IsNullOrEmpty(internalAddressSuffix))
            {
                // need internal endpoint
                isInternal = true;
                // Mono has no net.pipe: the in-process hub keeps its net.tcp default service endpoints.
                ////ComHubSingleton.Instance.InternalAddressSuffix = internalAddressSuffix;
                ServiceModelProperties.InternalAddressSuffix = internalAddressSuffix;
                ComHubSingleton.Instance.DisableIcxLoggingToReporter = true;
            }

            // Loading can insert default endpoints, which flags the configuration for both saving
            // and reloading.
            ComAdapterClientSettings.Configuration = config;
            if (ComAdapterClientSettings.NeedToBeSaved)
            {
                config.Save(ConfigurationSaveMode.Modified, forceSaveAll: true);
            }

            // After a save that inserted defaults, the settings are loaded again. This second pass
            // reads the connection section and can itself create it and need another save.
            if (ComAdapterClientSettings.RequiresReload)
            {
                ComAdapterClientSettings.Configuration = config;
            }

            if (ComAdapterClientSettings.NeedToBeSaved)
            {
                config.Save(ConfigurationSaveMode.Modified, forceSaveAll: true);
            }

            if (isInternal)
            {
                ComHubSingleton.Instance.Startup();
            }

            this.CreateProxy();
        }

        private void OnCommunicationStateChanged(object sender, DataEventArgs<bool> e)
        {
            Logger.DebugFormatExt("communication state {0}", e.Data);
            communicationEstablished = e.Data;
            // Reselection runs only for clients with automatic reconnect enabled and only when
            // communication is up. After an explicit release, automatic reconnect is off, so
            // nothing is reselected.
            if (communicationEstablished && proxy.AutoReconnectEnabled)
            {
                // WCF successfully reconnected after failure, check is it possible to autoreselect current selected connection
                var autoselect = AutoSelectISConnectionAfterReconnect();
                Logger.DebugFormatExt("autoselect={0}", autoselect);
            }

            // send event to client
            if (this.CommunicationStateChanged != null)
            {
                this.CommunicationStateChanged(this, e);
            }
        }

        /// <summary>
        /// Queue callbacks that arrive after Dispose find a null queue and are dropped.
        /// </summary>
        private void OnConfigurationChanged(object sender, DataEventArgs<List<string>> e)
        {
            if (this.receivedConfigChangesQueue != null)
            {
                this.receivedConfigChangesQueue.Enqueue(e.Data);
            }
        }

        private void OnConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            if (this.receivedStateQueue != null)
            {
                this.receivedStateQueue.Enqueue(e.State);
            }
        }

        private void OnDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (this.receivedDataQueue != null)
            {
                this.receivedDataQueue.Enqueue(e.Data);
            }
        }

        private void RaiseConfigurationChanged(List<string> data)
        {
            if (this.ConfigurationChanged != null)
            {
                this.ConfigurationChanged(this, new DataEventArgs<List<string>>(data));
            }
        }

        private void RaiseConnectionStateChanged(ConnectionState state)
        {
            //// Surface to client
            if (state == ConnectionState.Closed)
            {
                Logger.Debug("server connection disposed.");

                // connection was unexpectedly disposed, try to close connection and reconnect
                new Action(this.ReleaseAndReconnect).BeginInvoke(null, null);
            }

            // The event is raised for every state, including Disposed, after the reconnect has
            // been started.
            if (this.ConnectionStateChanged != null)
            {
                this.ConnectionStateChanged(this, new ConnectionStateChangedEventArgs(state));
            }
        }

        private void RaiseDataReceived(DataReceived data)
        {
            if (this.MessageReceived != null)
            {
                this.MessageReceived(this, new MessageReceivedEventArgs(data.Message));
            }
        }

        /// <summary>
        /// The Disconnecting and Disconnected notifications go through the state queue, so
        /// subscribers see them in order with the server-sent states.
        /// </summary>
        private void ReleaseAndReconnect()
        {
            this.OnConnectionStateChanged(this, new ConnectionStateChangedEventArgs(ConnectionState.Disconnecting));
            this.proxy.Disconnect();
            this.OnConnectionStateChanged(this, new ConnectionStateChangedEventArgs(ConnectionState.Disconnected));
            this.proxy.Connect();
        }
    }
}
