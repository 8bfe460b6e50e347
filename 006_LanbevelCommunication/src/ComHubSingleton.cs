namespace Lanbevel.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.ServiceModel;

    using Lanbevel.Communication.Configuration;
    using Lanbevel.Utils.Collections.Generic;
    using Lanbevel.Utils.Log;
    using Lanbevel.Utils.Misc;
    using Lanbevel.Utils.ServiceModel;

    using log4net;
    using log4net.Util;

    /// <summary>
    /// The ComHubSingleton provides basic functionality for interfacing with
    /// the connected system over a number of connections.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2213:Disposable fields should be disposed", Justification = "Reviewed.")]
    public sealed class ComHubSingleton : ISettingsChangeListener, IDisposable
    {
        /// <summary>
        /// Length of time for opening and closing communication.
        /// </summary>
        private readonly TimeSpan defaultWcfOperationsTimeout = new TimeSpan(0, 0, 0, 0, 50);

        /// <summary>
        /// Queue object for writing log messages independent of input (IC-near thread); 
        /// because it can cause an exception in calling thread.
        /// </summary>
        private readonly DecouplingActionQueue<LogMessageRegex> logQueue =
            new DecouplingActionQueue<LogMessageRegex>(Log.Write, "Log Queue Processor");

        /// <summary>
        /// The sessions.
        /// </summary>
        private readonly List<CommunicationService> sessions = new List<CommunicationService>();
    
        /// <summary>The comhub singleton</summary>
        private static ComHubSingleton comHub;

#if MESSAGE_FORWARDER // MSMQ forwarder of another version (037 Log/MessageForwarder.cs is left out); created by OnSettingsChanged
        /// <summary>The message forwarder</summary>
        private static MessageForwarder messageForwarder;
#endif

        /// <summary>The communication host</summary>
        private CustomServiceHost<ServiceModelSectionProvider> communicationHost;

        /// <summary>The configuration host</summary>
        private CustomServiceHost<ServiceModelSectionProvider> configurationHost;

        /// <summary>
        /// Logger for this class.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ComHubSingleton));

        /// <summary>
        /// Used to lock synchronously route operations.
        /// </summary>
        private static readonly object LockConnections = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="ComHubSingleton"/> class. 
        /// ComHubSingleton's protected constructor.
        /// </summary>
        private ComHubSingleton()
        {
            this.Connections = new Dictionary<string, ComHubConnection>();
            // Default remote port passed to AdapterSettings.Init on Startup unless changed first.
            this.DefaultTcpRemoteEndpointPort = 18000;

            SerialElement.UseIntelligentPortInitialization = true;

            try
            {
                // When the process has no managed entry assembly, the version info of this
                // assembly is logged instead.
                Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

                if (Logger.IsInfoEnabled)
                {
                    FileVersionInfo info = FileVersionInfo.GetVersionInfo(assembly.Location);
                    Logger.InfoFormat("\r\n---  FILEINFO ---\r\n{0}--- /FILEINFO ---", info);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in ComHubSingleton.ComHubSingleton at InitLog().", ex);
            }
        }

        /// <summary>
        /// This event is fired after a connection between ComADAPT and the ISServer
        /// changes into a new <see cref="ConnectionState"/>.
        /// </summary>
        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>
        /// This event is fired when the usage of a connection changes.
        /// </summary>
        public event EventHandler<ConnectionUsingChangedEventArgs> ConnectionUsingChanged;

        /// <summary>Gets the instance.</summary>
        /// <value>The instance.</value>
        public static ComHubSingleton Instance
        {
            get
            {
                // Lazy creation without locking; concurrent first calls could each construct an
                // instance.
                return comHub ?? (comHub = new ComHubSingleton());
            }
        }

        /// <summary>Gets or sets the default TCP remote endpoint port.</summary>
        /// <value>The default TCP remote endpoint port.</value>
        public int DefaultTcpRemoteEndpointPort { get; set; }

        /// <summary>Gets or sets a value indicating whether disable ICX logging to reporter.</summary>
        /// <value><c>true</c> if [disable ICX logging to reporter]; otherwise, <c>false</c>.</value>
        public bool DisableIcxLoggingToReporter { get; set; }

        /// <summary>
        /// Gets or sets the value for the internal address suffix.
        /// </summary>
        /// <value>The internal address suffix.</value>
        public string InternalAddressSuffix { get; set; }

        /// <summary>
        /// Gets the connections.
        /// </summary>
        /// <value>The connections.</value>
        internal Dictionary<string, ComHubConnection> Connections { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to use named pipe.
        /// </summary>
        /// <value><c>true</c> if [use named pipe]; otherwise, <c>false</c>.</value>
        private bool UseNamedPipe
        {
            get
            {
                // A non-empty internal address suffix switches the service hosts to named pipes
                // and becomes their address suffix.
                return !string.IsNullOrEmpty(this.InternalAddressSuffix);
            }
        }

        /// <summary>
        /// Raises the <see cref="ConnectionStateChanged"/> event.
        /// </summary>
        /// <param name="e">The <see cref="ConnectionStateChangedEventArgs"/> instance containing the event data.</param>
        public void OnConnectionStateChanged(ConnectionStateChangedEventArgs e)
        {
            this.ConnectionStateChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Called by a <see cref="ISettingsChangeListener"/> on settings changes.
        /// Logs the settings, creates or renews the message forwarder and updates connections.
        /// </summary>
        public void OnSettingsChanged()
        {
            Logger.InfoFormatExt("{0}{1}{0}{2}{3}", Environment.NewLine, "---  SETTINGS ---", AdapterSettings.ComAdapterSettingsString, "--- /SETTINGS ---");
            // The forwarder is created on the first call and renewed with the new reporter host
            // on each later one; the old one is disposed.
#if MESSAGE_FORWARDER
            if (messageForwarder != null)
            {
                messageForwarder.Dispose();
            }

            messageForwarder = new MessageForwarder(AdapterSettings.ReporterHost);
#endif

            this.UpdateConnections();
        }

        /// <summary>
        /// Called if the shut down of the application is to be started.
        /// </summary>
        public void Shutdown()
        {
            this.Dispose();
            LogHelper.Log(LogHelper.ComAdapterStopped, PriorityType.Debug, "en", "The application was stopped.");
        }
        
        /// <summary>
        /// Called if the specific application or the service is to be started.
        /// The Settings are initialized and a registration is undertaken.
        /// The connections are established and the <see cref="CommunicationService"/> is started.
        /// </summary>
        public void Startup()
        {
            // Mono: internal (ComAdapterClient) and external hub share the net.tcp addresses, so a running hub is reused
            if (this.configurationHost != null && this.configurationHost.State == CommunicationState.Opened) return;
            // The suffix and default port must be set before AdapterSettings.Init, which reads
            // them.
            AdapterSettings.InternalSuffix = this.InternalAddressSuffix;
            AdapterSettings.Init(this.DefaultTcpRemoteEndpointPort);
            // Registered as listener so that later settings changes rebuild the connections
            // through OnSettingsChanged.
            AdapterSettings.RegisterChangeListener(this);
        
            Logger.InfoFormat("initializing WCF service hosts ...: Named Pipe: {0}, Suffix: {1}", this.UseNamedPipe, this.InternalAddressSuffix);
            // ServiceHostSuffix is static and is read when a host is constructed, so it is set
            // before each host is built.
            CustomServiceHost<ServiceModelSectionProvider>.ServiceHostSuffix = this.UseNamedPipe ? this.InternalAddressSuffix : string.Empty;

            this.configurationHost = new CustomServiceHost<ServiceModelSectionProvider>(typeof(ConfigurationService));
            this.configurationHost.Description.Endpoints.ToList().ForEach(endpoint => Lanbevel.Communication.Contract.OperationKnownTypesBehavior.ApplyTo(endpoint.Contract));
            Logger.Info("starting configuration service host ...");
            this.configurationHost.Open();
    
            // The first call builds the connections and starts the communication host; the
            // configuration host is already open by then.
            this.OnSettingsChanged();

            Logger.Info("ComHub service hosts started.");
            LogHelper.Log(LogHelper.ComAdapterStarted, PriorityType.Debug, "en", "The application was started.");
        }

        /// <summary>
        /// Lists all connections.
        /// </summary>
        /// <returns>
        /// a list of all connection names
        /// </returns>
        internal static List<string> ListConnections()
        {
            return
                AdapterSettings.SerialConnections
                    .Cast<SerialConnectionElement>()
                    .Select(x => x.Name)
                    .Concat(AdapterSettings.TcpConnections.Cast<TcpConnectionElement>().Select(x => x.Name))
                    .ToList();
        }

        /// <summary>
        /// Tests a connection.
        /// </summary>
        /// <typeparam name="T">The type of the connection element.</typeparam>
        /// <param name="connectionElement">The connection element.</param>
        /// <returns>
        /// True, if test is successful.
        /// </returns>
        internal static bool TestConnection<T>(T connectionElement) where T : ConnectionElement
        {
            ComHubConnection test = null;
            try
            {
                // The element's runtime type is ignored; only T chooses the serial path, so any
                // other T, including ConnectionElement itself, goes to the TCP constructor.
                if (typeof(T) == typeof(SerialConnectionElement))
                {
                    test = new ComHubConnection(connectionElement as SerialConnectionElement, true);
                }
                else
                {
                    test = new ComHubConnection(connectionElement as TcpConnectionElement, true);
                }

                Logger.Debug("Start connection test.");
                bool result = test.TestConnection();
                Logger.DebugFormatExt("TestConnection result = {0}", result);
                return result;
            }
            catch
            {
                // Any failure, including construction, counts as a failed test.
                return false;
            }
            finally
            {
                // Test instances always get disposed; Close is not used, so no Disposed state is
                // reported.
                test?.Dispose();
            }
        }

        /// <summary>
        /// Enqueues a message for logging ICX communication
        /// </summary>
        /// <param name="logMessage">The message as <see cref="LogMessage"/></param>
        internal void EnqueueLogMessage(LogMessageRegex logMessage)
        {
            // Null messages are dropped, and all ICX logging stops while
            // DisableIcxLoggingToReporter is set.
            if (logMessage != null && !this.DisableIcxLoggingToReporter)
            {
                this.logQueue.Enqueue(logMessage);
            }
        }

        /// <summary>
        /// Registers the <see cref="CommunicationService"/> to use the connection specified.
        /// </summary>
        /// <param name="session">The <see cref="CommunicationService"/> instance to use the connection.</param>
        /// <param name="connectionName">Name of the connection.</param>
        /// <returns><see cref="ComHubConnection"/> or NULL, if a single connection is already occupied</returns>
        internal ComHubConnection RegisterSession(CommunicationService session, string connectionName)
        {
            return this.RegisterSession(session, connectionName, false);
        }

        /// <summary>
        /// Registers the <see cref="CommunicationService"/> to use the connection specified.
        /// </summary>
        /// <param name="session">The <see cref="CommunicationService"/> instance to use the connection.</param>
        /// <param name="connectionName">Name of the connection.</param>
        /// <param name="exclusive">if set to <c>true</c>, connection used is not shared with other clients.</param>
        /// <returns><see cref="ComHubConnection"/> or NULL, if a single connection is already occupied</returns>
        internal ComHubConnection RegisterSession(CommunicationService session, string connectionName, bool exclusive)
        {
            lock (LockConnections)
            {
                // A session is tracked by the hub when it names a connection and dropped from
                // tracking when the name is empty.
                if (!string.IsNullOrEmpty(connectionName) && !this.sessions.Contains(session))
                {
                    this.sessions.Add(session);
                }
                else if (string.IsNullOrEmpty(connectionName) && this.sessions.Contains(session))
                {
                    this.sessions.Remove(session);
                }

                // A null name makes ContainsKey throw ArgumentNullException; an unknown name
                // throws ArgumentOutOfRangeException, after the tracking step above has already
                // run.
                if (!this.Connections.ContainsKey(connectionName))
                {
                    throw new ArgumentOutOfRangeException("connectionName", string.Format(CultureInfo.CurrentCulture, "no connection <{0}> configured", connectionName));
                }

                // A connection with an exclusive client refuses every further session, shared or
                // exclusive.
                if (this.Connections[connectionName].HasExclusiveClient)
                {
                    return null;
                }

                // An uninitialized connection has null Sessions, so it counts as unused before
                // registration initializes it.
                bool wasUsed = this.Connections[connectionName].IsInitialized && this.Connections[connectionName].Sessions.Count > 0;
                var connection = this.Connections[connectionName].RegisterSession(session, exclusive);
                bool isUsed = this.Connections[connectionName].Sessions.Count > 0;

                if (wasUsed != isUsed)
                {
                    // connection is null when the connection refused the session, but then the
                    // count is unchanged and this line is not reached.
                    this.OnConnectionUsingChanged(new ConnectionUsingChangedEventArgs(connection.ConnectionName, isUsed));
                }

                return connection;
            }
        }

        /// <summary>
        /// Unregisters the session
        /// Releases the device on the sessions current connection.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="connectionName">Name of the connection.</param>
        internal void UnregisterSession(CommunicationService session, string connectionName)
        {
            lock (LockConnections)
            {
                if (this.sessions.Contains(session))
                {
                    this.sessions.Remove(session);
                }

                if (this.Connections.ContainsKey(connectionName))
                {
                    // Sessions is null on a connection that was never initialized, so this assumes
                    // the session had registered here before.
                    bool wasUsed = this.Connections[connectionName].Sessions.Count > 0;
                    this.Connections[connectionName].UnregisterSession(session);
                    bool isUsed = this.Connections[connectionName].Sessions.Count > 0;

                    if (wasUsed != isUsed)
                    {
                        this.OnConnectionUsingChanged(new ConnectionUsingChangedEventArgs(connectionName, isUsed));
                    }
                }
            }
        }

        /// <summary>
        /// Forwards method call to all clients to notify about 'Connection is used by <see cref="IConfigurationServiceCallback.ConnectionUsingChanged"/>' event.
        /// </summary>
        /// <param name="e">The <see cref="ConnectionUsingChangedEventArgs"/></param>
        private void OnConnectionUsingChanged(ConnectionUsingChangedEventArgs e)
        {
            this.ConnectionUsingChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Checks wether the deleted connection has been deleted by configuration.
        /// </summary>
        /// <param name="connection">The <see cref="ComHubConnection"/>.</param>
        /// <returns>true if the connection was removed by configuration; otherwise, false.</returns>
        private bool RaiseConnectionDisposingEvent(ComHubConnection connection)
        {
            // The config rebuild has already replaced Connections, so a name missing from it means
            // the connection was removed from the configuration.
            lock (LockConnections)
            {
                return !this.Connections.ContainsKey(connection.ConnectionName);
            }
        }

        /// <summary>
        /// Called if the application setting are changed.
        /// Compare the old connections with the new and create and/or close connections.
        /// </summary>
        private void UpdateConnections()
        {
            List<ComHubConnection> oldConnections = new List<ComHubConnection>();

            lock (LockConnections)
            {
                foreach (KeyValuePair<string, ComHubConnection> c in this.Connections)
                {
                    oldConnections.Add(c.Value);
                }

                // Connections are rebuilt from scratch: every connection becomes old and is closed
                // at the end, even one whose configuration is unchanged.
                this.Connections.Clear();

                foreach (SerialConnectionElement sc in AdapterSettings.SerialConnections)
                {
                    try
                    {
                        // A serial connection without a port is skipped and stays unknown to
                        // RegisterSession.
                        if (!string.IsNullOrEmpty(sc.Serial.Port))
                        {
                            Logger.InfoFormatExt("creating connection <{0}>", sc.Name);
                            ComHubConnection c = new ComHubConnection(sc, false);
                            // A duplicate name throws ArgumentException from Add; it is logged and
                            // the first connection with that name is kept, though the second
                            // instance was already constructed.
                            this.Connections.Add(sc.Name, c);
                        }
                        else
                        {
                            Logger.InfoFormatExt("could not create connection <{0}>, no port defined.", sc.Name);
                        }
                    }
                    catch (ArgumentException)
                    {
                        Logger.InfoFormatExt("could not create connection <{0}>", sc.Name);
                    }
                }

                foreach (TcpConnectionElement tconf in AdapterSettings.TcpConnections)
                {
                    try
                    {
                        Logger.InfoFormatExt("creating connection <{0}>", tconf.Name);
                        ComHubConnection c = new ComHubConnection(tconf, false);
                        this.Connections.Add(tconf.Name, c);
                    }
                    catch (ArgumentException)
                    {
                        Logger.InfoFormatExt("could not create connection <{0}>", tconf.Name);
                    }
                }
            }

            // The communication host starts only once, after connections exist, so clients cannot
            // register before the first rebuild.
            if (this.communicationHost == null)
            {
                Logger.Info("starting communication service host ...");
                CustomServiceHost<ServiceModelSectionProvider>.ServiceHostSuffix = this.UseNamedPipe ? this.InternalAddressSuffix : string.Empty;
                this.communicationHost = new CustomServiceHost<ServiceModelSectionProvider>(typeof(CommunicationService));
                this.communicationHost.Open();
            }

            if (Logger.IsDebugEnabled)
            {
                string strConnections = string.Empty;
                foreach (SerialConnectionElement sc in AdapterSettings.SerialConnections)
                {
                    strConnections += string.Format("S:<{0}({1})> ", sc.Name, sc.AutoActivate);
                }

                foreach (TcpConnectionElement tc in AdapterSettings.TcpConnections)
                {
                    strConnections += string.Format("T:<{0}({1})> ", tc.Name, tc.AutoActivate);
                }

                Logger.DebugFormatExt("Connections: {0}", strConnections);
            }

            // Each tracked session is moved from its old connection to the new one of the same
            // name, keeping its exclusive mode; a session found on no old connection is closed.
            this.sessions.ToList().ForEach(session =>
                {
                    bool containsSession = false;
                    oldConnections.ForEach(connection =>
                        {
                            if (connection != null && connection.Sessions != null)
                            {
                                bool contains = connection.Sessions.Contains(session);
                                containsSession |= contains;

                                if (contains)
                                {
                                    lock (LockConnections)
                                    {
                                        // Names are matched ordinally; when the connection was
                                        // removed from the configuration no match is found and the
                                        // session is not moved.
                                        var newConnection =
                                            this.Connections.SingleOrDefault(c => c.Key.CompareTo(connection.ConnectionName) == 0)
                                                .Value;

                                        if (newConnection != null)
                                        {
                                            bool wasExclusive = connection.HasExclusiveClient;
                                            // The session is removed from the old connection
                                            // before it re-registers, so the old connection can be
                                            // closed with no sessions left.
                                            connection.UnregisterSession(session);
                                            session.ReleaseCurrentConnection();

                                            if (wasExclusive)
                                            {
                                                session.UseConnectionExclusive(newConnection.ConnectionName);
                                            }
                                            else
                                            {
                                                session.UseConnection(newConnection.ConnectionName);
                                            }
                                        }
                                    }
                                }
                            }
                        });

                    if (!containsSession)
                    {
                        this.sessions.Remove(session);
                        session.Close(true);
                    }
                });

            // Only connections removed from the configuration report the Disposed state to their
            // remaining sessions; replaced ones close silently.
            oldConnections.ForEach(connection => connection.Close(this.RaiseConnectionDisposingEvent(connection)));
            oldConnections.Clear();
        }

        /// <summary>Releases unmanaged and - optionally - managed resources</summary>
        public void Dispose()
        {
            // Dispose logging helper
            this.logQueue.Dispose();

            // Connections are disposed directly, so no Disposed state is raised to sessions.
            lock (LockConnections)
            {
                foreach (ComHubConnection c in this.Connections.Values.ToArray())
                {
                    c.Dispose();
                }

                this.Connections.Clear();
            }

            // close communication host
            if (this.communicationHost != null
                && this.communicationHost.State != CommunicationState.Faulted)
            {
                // Close waits at most the 50 ms timeout; Abort then tears down whatever did not
                // close in time. A faulted host is skipped entirely.
                try
                {
                    this.communicationHost.Close(this.defaultWcfOperationsTimeout);
                }
                catch (TimeoutException ex)
                {
                    Logger.Debug("communication service host did not close in time.", ex);
                }

                this.communicationHost.Abort();
            }

            // close configuration host
            if (this.configurationHost != null
                && this.configurationHost.State != CommunicationState.Faulted)
            {
                try
                {
                    this.configurationHost.Close(this.defaultWcfOperationsTimeout);
                }
                catch (TimeoutException ex)
                {
                    Logger.Debug("configuration service host did not close in time.", ex);
                }

                this.configurationHost.Abort();
            }

#if MESSAGE_FORWARDER
            if (messageForwarder != null)
            {
                messageForwarder.Dispose();
                messageForwarder = null;
            }
#endif
        }
    }
}
