/*
 * Keeps an in-memory management model of all configured connections, serves it through a WCF host,
 * and writes edits made to it back to the adapter settings. Startup creates one persistent object
 * per serial and TCP element in an in-memory XPO session, pairs each element with its object by
 * name, subscribes to the hub's state and usage events, and opens the host. Hub events update the
 * objects and raise PropertyChanged. SaveConfiguration reconciles the settings section with the
 * model by updating, removing and adding elements. Loading and saving share one static lock.
 * Dispose closes the host, unsubscribes and clears the instance.
 */
namespace Lanbevel.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using Lanbevel.Communication.Configuration;
    using Lanbevel.Communication.ExtensionMethods;
    using Lanbevel.ComAdapter.Management.Contract;
    using Lanbevel.Utils.AppConfig;
    using Lanbevel.Utils.ServiceModel;

    using DevExpress.Xpo;
    using DevExpress.Xpo.DB;

    using log4net;

    using SerialConnection = Lanbevel.ComAdapter.Management.Contract.SerialConnection;
    using ServerManagement = Lanbevel.ComAdapter.Management.Contract.ServerManagement;
    using TcpConnection = Lanbevel.ComAdapter.Management.Contract.TcpConnection;

    /// <summary>
    /// The management singleton.
    /// </summary>
    public sealed class ManagementSingleton : ISettingsChangeListener, IDisposable
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ManagementSingleton));

        /// <summary>
        /// The lock object.
        /// </summary>
        private static readonly object LockObj = new object();

        /// <summary>
        /// The instance
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2213:Disposable fields should be disposed", Justification = "Reviewed.")]
        private static ManagementSingleton management;

        /// <summary>
        /// The connection configuration mapping.
        /// </summary>
        private Dictionary<ConnectionElement, ConnectionBase> connectionConfigurationMapping;

        /// <summary>
        /// The basic host to send the data.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2213:Disposable fields should be disposed", Justification = "Reviewed. Service host is closed.")]
        private CustomServiceHost<ServiceModelSectionProvider> managementHost;

        /// <summary>
        /// The default wcf operations timeout.
        /// </summary>
        private readonly TimeSpan defaultWcfOperationsTimeout = TimeSpan.FromMilliseconds(50);

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagementSingleton"/> class.
        /// </summary>
        private ManagementSingleton()
        {
            // The store exists only in process memory, so each instance rebuilds its model from
            // the adapter settings in Startup. Nothing outlives the process except what
            // SaveConfiguration writes to the settings.
            this.DataStore = new InMemoryDataStore();
            var simpleDataLayer = new SimpleDataLayer(this.DataStore);
            this.ManagementXpoSession = new Session(simpleDataLayer);
            // ServerManagement is the root object whose Connections collection holds every
            // connection object. It shares the session, so connections added to it are saved to
            // the same store.
            this.ServerManagement = new ServerManagement(this.ManagementXpoSession);
        }

        /// <summary>
        /// The collection changed event.
        /// </summary>
        public event EventHandler<CollectionChangedEventArgs> CollectionChanged;

        /// <summary>
        /// The property changed event.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs> PropertyChanged;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static ManagementSingleton Instance
        {
            // Created lazily on first access. After Dispose clears the field, the next access
            // builds a new instance with an empty data store.
            get
            {
                if (management == null)
                {
                    management = new ManagementSingleton();
                }

                return management;
            }
        }

        /// <summary>
        /// Gets the in memory data store.
        /// </summary>
        /// <value>
        /// The in memory data store.
        /// </value>
        public IDataStore DataStore { get; private set; }

        /// <summary>
        /// Gets the management XPO session.
        /// </summary>
        /// <value>
        /// The management XPO session.
        /// </value>
        public Session ManagementXpoSession { get; private set; }

        /// <summary>
        /// Gets the server management singleton object.
        /// </summary>
        /// <value>
        /// The server management.
        /// </value>
        public ServerManagement ServerManagement { get; private set; }

        /// <summary>
        /// Called when [settings changed].
        /// </summary>
        public void OnSettingsChanged()
        {
            // Invoked through the listener registered in Startup. Rebuilds the element-to-object
            // pairs from the current section, so SaveConfiguration works against the elements now
            // in the settings.
            this.connectionConfigurationMapping = this.GetConnectionMapping();
        }

        /// <summary>
        /// The save configuration.
        /// </summary>
        public void SaveConfiguration()
        {
            try
            {
                // The same lock guards LoadServerManagementObject and UpdateConnection, so a save
                // never interleaves with a load or a state refresh.
                lock (LockObj)
                {
                    if (this.ServerManagement != null)
                    {
                        // Refetches ServerManagement from the in-memory store, and the second
                        // argument also reloads its aggregated members, so the comparisons below
                        // see the stored connection list.
                        this.ManagementXpoSession.Reload(this.ServerManagement, true);

                        // First pass: copies each paired object's current values into its element,
                        // through the type dispatch on ConnectionElement.
                        foreach (var mapping in this.connectionConfigurationMapping)
                        {
                            // Save new configured connections
                            mapping.Key.Update(mapping.Value);
                        }

                        // Remove persistent connections
                        foreach (var connDel in this.connectionConfigurationMapping.Where(m => !this.ServerManagement.Connections.Contains(m.Value)))
                        {
                            // Pairs whose object is no longer in ServerManagement.Connections were
                            // removed through the model, so their elements are dropped from the
                            // matching list. Example: serial elements A and B are paired, and B's
                            // object is removed; B's element goes and A's stays.
                            if (connDel.Value is TcpConnection)
                            {
                                AdapterSettings.Section.TcpConnections.Remove(connDel.Key);
                            }

                            if (connDel.Value is SerialConnection)
                            {
                                AdapterSettings.Section.SerialConnections.Remove(connDel.Key);
                            }
                        }

                        // Add new persistent connections
                        foreach (var connAdd in this.ServerManagement.Connections.Except(this.connectionConfigurationMapping.Values))
                        {
                            // Objects that are not among the paired values were added through the
                            // model. Each gets a new element in the matching list. Because connAdd
                            // is typed ConnectionBase, the ConnectionElement dispatcher fills the
                            // element.
                            if (connAdd is TcpConnection)
                            {
                                (AdapterSettings.Section.TcpConnections.AddNew() as TcpConnectionElement).Update(connAdd);
                            }

                            if (connAdd is SerialConnection)
                            {
                                (AdapterSettings.Section.SerialConnections.AddNew() as SerialConnectionElement).Update(connAdd);
                            }
                        }
                    }

                    // Runs inside the lock even when ServerManagement is null, so every successful
                    // call writes the settings.
                    AdapterSettings.Save();
                }
            }
            catch (Exception ex)
            {
                // Logs the failure, then rethrows with the original stack so the caller still
                // receives the exception.
                Logger.Error("SaveConfiguration() failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Shutdowns this instance.
        /// </summary>
        public void Shutdown()
        {
            this.Dispose();
        }

        /// <summary>
        /// Starts up this instance.
        /// </summary>
        public void Startup()
        {
            Logger.Info("starting management host ...");

            // The model is loaded before the host opens, so clients never see a list that has not
            // been filled yet.
            this.LoadServerManagementObject();

            ComHubSingleton.Instance.ConnectionStateChanged += this.OnConnectionStateChanged;
            ComHubSingleton.Instance.ConnectionUsingChanged += this.OnConnectionUsingChanged;

            // The host is given the ManagementService type and creates service instances itself.
            // Its WCF configuration comes from ServiceModelSectionProvider, which reads the
            // adapter settings file.
            this.managementHost = new CustomServiceHost<ServiceModelSectionProvider>(typeof(ManagementService));

            this.managementHost.Open();

            // Registered last, so a settings change can rebuild the pairing only after the model
            // exists.
            AdapterSettings.RegisterChangeListener(this);
        }

        /// <summary>
        /// Gets the connection mapping.
        /// </summary>
        /// <returns>
        /// The connection mapping.
        /// </returns>
        private Dictionary<ConnectionElement, ConnectionBase> GetConnectionMapping()
        {
            this.connectionConfigurationMapping = new Dictionary<ConnectionElement, ConnectionBase>();

            foreach (SerialConnectionElement serialElem in AdapterSettings.Section.SerialConnections)
            {
                // Pairs by element Name. An element with no object of that name is skipped.
                // SingleOrDefault throws if two objects share the name, and Dictionary.Add throws
                // if an element appears twice.
                var conn = this.ServerManagement.Connections.SingleOrDefault(c => c.Name.Equals(serialElem.Name));

                if (conn != null)
                {
                    this.connectionConfigurationMapping.Add(serialElem, conn);
                }
            }

            foreach (TcpConnectionElement tcpElem in AdapterSettings.Section.TcpConnections)
            {
                var conn = this.ServerManagement.Connections.SingleOrDefault(c => c.Name.Equals(tcpElem.Name));

                if (conn != null)
                {
                    this.connectionConfigurationMapping.Add(tcpElem, conn);
                }
            }

            return this.connectionConfigurationMapping;
        }

        /// <summary>
        /// Loads the server management object.
        /// </summary>
        private void LoadServerManagementObject()
        {
            lock (LockObj)
            {
                // Load adapter connection configuration
                foreach (SerialConnectionElement conn in AdapterSettings.Section.SerialConnections)
                {
                    // Each element becomes a new object in the management session. It takes its
                    // live state from the hub and is saved before it joins the collection.
                    var connection = conn.GetSerialConnection(this.ManagementXpoSession);
                    this.UpdateConnection(connection);
                    connection.Save();
                    this.ServerManagement.Connections.Add(connection);
                }

                foreach (TcpConnectionElement conn in AdapterSettings.Section.TcpConnections)
                {
                    var connection = conn.GetTcpConnection(this.ManagementXpoSession);
                    this.UpdateConnection(connection);
                    connection.Save();
                    this.ServerManagement.Connections.Add(connection);
                }

                // Saving the root persists the collection links. The pairing is built only after
                // all objects exist, and then listeners are told that Connections changed.
                this.ServerManagement.Save();
                this.connectionConfigurationMapping = this.GetConnectionMapping();
                this.RaiseCollectionChanged(this.ServerManagement, "Connections");
            }
        }

        /// <summary>
        /// Called when [connection state changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ConnectionStateChangedEventArgs" /> instance containing the event data.</param>
        private void OnConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            // The hub reports by connection name. A name with no management object is ignored.
            var connection = this.ServerManagement.Connections.SingleOrDefault(c => c.Name == e.ConnectionName);

            if (connection != null)
            {
                // Converts to the management enum, which throws for an unmapped state, then stores
                // the value and announces it under the property name "State".
                connection.State = e.State.GetManagementConnectionState();
                this.RaisePropertyChanged(connection, "State", connection.State);
            }
        }

        /// <summary>
        /// Called when [connection using changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ConnectionUsingChangedEventArgs" /> instance containing the event data.</param>
        private void OnConnectionUsingChanged(object sender, ConnectionUsingChangedEventArgs e)
        {
            var connection = this.ServerManagement.Connections.SingleOrDefault(c => c.Name == e.ConnectionName);

            if (connection != null)
            {
                // Stores the hub's in-use flag and announces it under "IsUsed", in the same way as
                // state changes.
                connection.IsUsed = e.InUse;
                this.RaisePropertyChanged(connection, "IsUsed", connection.IsUsed);
            }
        }

        /// <summary>
        /// Raises the collection changed event.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="propertyName">Name of the property.</param>
        private void RaiseCollectionChanged(XPObject obj, string propertyName)
        {
            // Raised only when there are subscribers. The args carry the object's
            // assembly-qualified type name and Oid rather than the object itself, for example
            // ServerManagement's type, its Oid and "Connections".
            if (this.CollectionChanged != null)
            {
                var args = new CollectionChangedEventArgs(obj.GetType().AssemblyQualifiedName, obj.Oid, propertyName);

                this.CollectionChanged(this, args);
            }
        }

        /// <summary>
        /// Raises the property changed event.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="newValue">The new value.</param>
        private void RaisePropertyChanged(XPObject obj, string propertyName, object newValue)
        {
            if (this.PropertyChanged != null)
            {
                // PropertyChangedEventArgs copies the type name, Oid, property name and value into
                // a contract PropertyInfo, which is what listeners receive.
                var args = new PropertyChangedEventArgs(obj.GetType().AssemblyQualifiedName, obj.Oid, propertyName, newValue);

                this.PropertyChanged(this, args);
            }
        }

        /// <summary>
        /// Updates the connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        private void UpdateConnection(ConnectionBase connection)
        {
            lock (LockObj)
            {
                if (connection != null)
                {
                    // A connection that the hub does not know keeps its current State and IsUsed
                    // but is still saved.
                    if (ComHubSingleton.Instance.Connections.ContainsKey(connection.Name))
                    {
                        var comHubConnection = ComHubSingleton.Instance.Connections[connection.Name];

                        connection.State = comHubConnection.ConnectionState.GetManagementConnectionState();
                        // Counts as used only when the hub connection is initialized and has at
                        // least one session. For example, an initialized connection with zero
                        // sessions reports false.
                        connection.IsUsed = comHubConnection.IsInitialized && comHubConnection.Sessions.Count > 0;
                    }

                    connection.Save();
                }
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            if (this.managementHost != null)
            {
                try
                {
                    // Close waits at most 50 ms. A timeout is logged as a warning and not
                    // rethrown, while any other exception propagates.
                    this.managementHost.Close(this.defaultWcfOperationsTimeout);
                }
                catch (TimeoutException ex)
                {
                    Logger.Warn("management host did not close in time", ex);
                }

                // Abort follows Close in every case that reaches it, so the host is ended even
                // when Close timed out.
                this.managementHost.Abort();
            }

            ComHubSingleton.Instance.ConnectionStateChanged -= this.OnConnectionStateChanged;
            ComHubSingleton.Instance.ConnectionUsingChanged -= this.OnConnectionUsingChanged;

            // Clearing the static field lets the next Instance access build a new model.
            management = null;
        }
    }
}
