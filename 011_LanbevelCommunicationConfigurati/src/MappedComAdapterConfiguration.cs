/*
 * Lets a client edit the adapter configuration of a communication hub. ReloadConfiguration fetches
 * the configuration XML through a ComHubConfigProxy, writes it to a temporary file and opens that
 * file as a mapped .NET Configuration, so connections and settings can be edited in memory. Save
 * writes the file back and sends its text to the hub. State changes from the proxy trigger a
 * reload or a reset, and the proxy's callback events are raised again as this object's own events.
 * Completed query results go into a decoupling queue that records the available servers, and they
 * also drive a device-by-device search for a server that has a tunnel. Import and export work on
 * the raw XML and merge connection entries, renaming duplicates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml;
using log4net;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Contract;
using Lanbevel.Communication.Proxy.ComHubConfig;
using Lanbevel.Utils.AppConfig;
using Lanbevel.Common.Contracts;
using Lanbevel.Utils.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace Lanbevel.Communication.Configuration.Editor
{
    public class MappedComAdapterConfiguration : IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(MappedComAdapterConfiguration));

        /// <summary>
        /// Address that marks a tunnel as closed: UpdateTunneledServer sends it when CloseIPTunnel
        /// is set, and SetTunnelIPAddress clears its cached tunneled server when given it.
        /// </summary>
        private const string IPNull = "0.0.0.0";
        private const string Semicolon = ";";

        /// <summary>
        /// Typed view of the AdapterSettings section of _config. ReloadConfiguration sets both, but
        /// ResetConfiguration clears only _config. After a reset, members that test _config treat
        /// the settings as gone, while members that test this field still see the last loaded
        /// section.
        /// </summary>
        private AdapterSettingsSection _adapterSettings;
        private ComHubConfigProxy _proxy;
        private System.Configuration.Configuration _config;

        private string _internalAddressSuffix;

        /// <summary>
        /// Temporary file created at construction that holds the hub's configuration text. The
        /// mapped configuration reads and saves it, ImportSettings rewrites it directly, and
        /// Dispose deletes it.
        /// </summary>
        private string _configFilePath = Path.GetTempFileName();

        private const string ComhubConfigServiceName = "Lanbevel.Communication.ConfigurationService";
        private const string ComhubServiceName = "Lanbevel.Communication.CommunicationService";
        private const string SerialConnectionPath = "/configuration/AdapterSettings/SerialConnections";
        private const string TcpConnectionPath = "/configuration/AdapterSettings/TcpConnections";

        /// <summary>
        /// Set by UpdateTunneledServer to the first available server that reports a tunnel. It is
        /// not cleared when a later result contains no tunnel.
        /// </summary>
        public IPServerDetail TunneledServer { get; set; }
        /// <summary>
        /// When true, the next completed server list closes the tunnel on TunneledServer.
        /// SetTunnelIPAddress resets it to false, so the request is used once.
        /// </summary>
        public bool CloseIPTunnel { get; set; }

        /// <summary>
        /// The callback handlers are attached before the proxy is built, so hub notifications reach
        /// this object. Subscribing to its own QueryState event last sends every query result that
        /// OnQueryState raises into configQueryQueue, which passes it on to HandleQueryState.
        /// </summary>
        public MappedComAdapterConfiguration(string internalAddressSuffix)
        {
            _internalAddressSuffix = internalAddressSuffix;

            var callback = new ComHubConfigCallback();
            callback.ConnectionStateChanged += _comHubConfigCallback_ConnectionStateChanged;
            callback.ConnectionUsingChanged += _comHubConfigCallback_ConnectionUsingChanged;
            callback.QueryState += _comHubConfigCallback_QueryState;
            // Any non-empty suffix selects the name ComHubConfig.Internal, and the suffix text
            // itself is not part of it: the suffixes "A" and "B" both give ComHubConfig.Internal,
            // and null or empty gives ComHubConfig.
            _proxy = new ComHubConfigProxy(callback, string.Format("ComHubConfig{0}",
                                                  !string.IsNullOrEmpty(_internalAddressSuffix) ? ".Internal" : ""));
            _proxy.CommunicationStateChanged += OnCommunicationStateChanged;

            CloseIPTunnel = false;
            configQueryQueue = new DecouplingActionQueue<Lanbevel.ISQuery.QueryStateEventArgs>(
               HandleQueryState, "Handling Query State");

            QueryState += MappedComAdapterConfiguration_QueryState;
        }

        /// <summary>
        /// Handler for this object's own QueryState event. It hands each query result to
        /// configQueryQueue instead of processing it inline, and does nothing if the queue is
        /// missing.
        /// </summary>
        void MappedComAdapterConfiguration_QueryState(object sender, Lanbevel.ISQuery.QueryStateEventArgs e)
        {
            if (configQueryQueue != null)
            {
                configQueryQueue.Enqueue(e);
            }
        }
        /// <summary>
        /// Called by configQueryQueue for each queued result. Results in any state other than
        /// Complete are dropped.
        /// </summary>
        private void HandleQueryState(Lanbevel.ISQuery.QueryStateEventArgs e)
        {
            if (e.State == Lanbevel.Communication.Contract.QueryStates.Complete)
            {
                OnNewData(e);
            }
        }

        /// <summary>
        /// Replaces availableServers with the result's value. The direct cast throws for a non-null
        /// value of another type. A null value leaves availableServers null and skips the tunnel
        /// update. Otherwise each server gets DefTranslation.IntercomServerText as its
        /// TypeTranslationCallback before the tunnel search runs.
        /// </summary>
        private void OnNewData(Lanbevel.ISQuery.QueryStateEventArgs e)
        {

            availableServers = (IPServerDetails)e.Value;

            if (availableServers == null)
            {
                return;
            }

            availableServers.Commit();

            availableServers.ForEach(server => server.TypeTranslationCallback = DefTranslation.IntercomServerText);

            UpdateTunneledServer();
        }

        /// <summary>
        /// Takes the first non-null server whose HasTunnel is true. If a close was requested, it
        /// sends IPNull for that server's tunnel device. This goes through SetTunnelIPAddress,
        /// which also resets CloseIPTunnel.
        /// </summary>
        private void UpdateTunneledServer()
        {
            if (availableServers == null)
            {
                return;
            }
            foreach (IPServerDetail isd in availableServers)
            {
                if (isd != null && isd.HasTunnel())
                {
                    TunneledServer = isd;
                    break;
                }
            }
            if (TunneledServer != null && CloseIPTunnel)
            {
                SetTunnelIPAddress(TunneledServer.TunnelNetDevice, TunneledServer, IPNull);
            }
        }

        /// <summary>
        /// A true flag reloads the configuration from the hub. A false flag drops _config. Both
        /// paths raise ConfigurationReloaded.
        /// </summary>
        private void OnCommunicationStateChanged(object sender, Lanbevel.Utils.Misc.DataEventArgs<bool> e)
        {
            if (e.Data)
            {
                ReloadConfiguration();
            }
            else
            {
                ResetConfiguration();
            }
        }


        /// <summary>
        /// Only sets reconnect options on the proxy, with an interval of 1000 in the proxy's own
        /// units. The reload follows later, when the proxy raises CommunicationStateChanged with
        /// true.
        /// </summary>
        public void Connect()
        {
            _proxy.ReconnectionInterval = 1000;
            _proxy.AutoReconnectEnabled = true;
        }

        /// <summary>
        /// Chooses the transport for base-address lookups: net.pipe when an internal suffix is set,
        /// net.tcp otherwise.
        /// </summary>
        private bool UseNamedPipe
        {
            get { return !string.IsNullOrEmpty(_internalAddressSuffix); }
        }

        public CommunicationState ComAdapterConfigState
        {
            get { return _proxy.State; }
        }

        /// <summary>
        /// Copies the working file, opens the copy as a separate Configuration and compares the
        /// hash code of its AdapterSettings section with that of the in-memory section. It returns
        /// false when nothing is loaded and when any step throws, including the copy or the delete
        /// in the finally block.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                try
                {
                    var tempFile = Path.GetTempFileName();

                    try
                    {
                        File.Copy(_configFilePath, tempFile, true);

                        // Checked after the copy, so the finally block still deletes the temporary
                        // file when nothing is loaded.
                        if (_config == null || _adapterSettings == null)
                            return false;

                        var mapFile = new ExeConfigurationFileMap { ExeConfigFilename = tempFile };
                        var configBackup = ConfigurationManager.OpenMappedExeConfiguration(mapFile, ConfigurationUserLevel.None);
                        // A copy without the section is compared as a new, empty section.
                        var adapterSettings = configBackup.GetSection("AdapterSettings") as AdapterSettingsSection ?? new AdapterSettingsSection();

                        return !adapterSettings.GetHashCode().Equals(_adapterSettings.GetHashCode());
                    }
                    finally
                    {
                        File.Delete(tempFile);
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads and writes the loaded section directly. With no configuration the getter returns
        /// null and the setter is ignored. A change persists only after Save.
        /// </summary>
        public string ReporterHost
        {
            get { return (_config != null) ? _adapterSettings.ReporterHost : null; }
            set { if (_config != null) _adapterSettings.ReporterHost = value; }
        }

        /// <summary>
        /// Returns null for a null element. Otherwise the factory gets a provider that reaches the
        /// hub through this object's proxy.
        /// </summary>
        public ConnectionEditor GetConnectionEditor(ConnectionElement elem)
        {
            return elem != null ? ConnectionEditorFactory.FromConfiguration(elem, new ComAdapterInformationProvider(this, _proxy)) : null;
        }

        internal string GetFreeComPort()
        {
            return _proxy.GetFreeComPort();
        }

        public List<string> GetConnectionNames()
        {
            var names = new List<string>();

            if (_adapterSettings == null) return names;

            foreach (var connection in _adapterSettings.SerialConnections)
            {
                var serial = connection as SerialConnectionElement;
                if (serial != null)
                {
                    names.Add(serial.Name);
                }
            }

            var tcpConnections = _adapterSettings.TcpConnections;
            if (tcpConnections == null)
                return names;

            foreach (var connect in tcpConnections)
            {
                var tcp = connect as TcpConnectionElement;
                if (tcp != null)
                {
                    names.Add(tcp.Name + ";" + tcp.Tcp.RemoteEndpoint.Host + ";" + tcp.Tcp.RemoteEndpoint.Port);
                }
            }
            return names;
        }

        /// <summary>
        /// Creates or updates a TCP entry and saves it. It returns false when nothing is loaded,
        /// when the collection cannot create an element, when Save finds the hub connection closed,
        /// or on any exception, which is logged.
        /// </summary>
        public bool AddNewTcpConnection(string connection, bool tmpConnection)
        {
            try
            {
                // execute
                if (_adapterSettings == null)
                {
                    return false;
                }

                // get connection
                string connectionName = string.Empty;
                string connectionNameIp = string.Empty;
                int connectionPort = 0;
                bool isConnectionNameIp = true;

                // A permanent connection comes as "name" or "name;host". If the name parses as an
                // IP address, it also becomes the host. Otherwise the name is kept, and the host
                // is the second part when there are exactly two parts, or empty otherwise.
                if (!tmpConnection)
                {
                    string[] connectionSpliterTest = connection.Split(';');
                    connectionName = connectionSpliterTest[0];
                    if (connectionSpliterTest.Length == 2)
                        connectionNameIp = connectionSpliterTest[1];

                    // check if connection name is hostname or IP
                    System.Net.IPAddress ipTest;
                    isConnectionNameIp = System.Net.IPAddress.TryParse(connectionName, out ipTest);
                    if (isConnectionNameIp)
                    {
                        connectionNameIp = connectionName;
                    }
                }
                else
                {
                    // A temporary connection comes as "ip:port". The port is parsed only when
                    // there are exactly two parts, and a non-numeric port makes Convert.ToInt32
                    // throw, which the catch turns into false. isConnectionNameIp stays true, so
                    // the name always comes from the address.
                    string[] connectionSpliterTest = connection.Split(':');
                    connectionNameIp = connectionSpliterTest[0];
                    if (connectionSpliterTest.Length == 2)
                        connectionPort = Convert.ToInt32(connectionSpliterTest[1]);

                }

                connection = connectionName;
                if (isConnectionNameIp)
                {
                    connection = "ICX_IP_" + connectionNameIp.Replace('.', '_');
                    if (tmpConnection)
                        connection = connection + "_TEMP";
                }


                TcpConnectionElement tcpConnection = null;

                // search for existing entry with same name
                foreach (var element in _adapterSettings.TcpConnections.Cast<TcpConnectionElement>().Where(element => element.Name == connection))
                {
                    // If several entries share the name, the loop leaves the last one selected.
                    tcpConnection = element;
                }


                if (tcpConnection == null)
                {
                    // add new entry if not exists 
                    tcpConnection =
                        _adapterSettings.TcpConnections.AddNew() as TcpConnectionElement;
                    if (tcpConnection == null)
                    {
                        return false;
                    }
                    tcpConnection.Name = connection;
                    // A new entry defaults to port 17000 unless a port was parsed. An existing
                    // entry keeps its port when none is given.
                    if (connectionPort == 0)
                    {
                        tcpConnection.Tcp.RemoteEndpoint.Port = 17000;
                    }
                }
                // set values
                tcpConnection.Tcp.RemoteEndpoint.Host = connectionNameIp;
                // A parsed port overwrites the port of new and existing entries alike.
                if (connectionPort > 0)
                {
                    tcpConnection.Tcp.RemoteEndpoint.Port = connectionPort;
                }

                // Any entry whose name contains _TEMP and has no parsed port is set to 17000,
                // including an existing one.
                if (connectionPort == 0 && connection.Contains("_TEMP"))
                {
                    tcpConnection.Tcp.RemoteEndpoint.Port = 17000;
                }
                // save
                return Save();
            }
            catch (Exception e)
            {
                Logger.Error("Exception in AddNewTcpConnection", e);
                return false;
            }
        }


        /// <summary>
        /// Exact, case-sensitive name match. Returns null when nothing is loaded or no entry
        /// matches. Every element is cast to TcpConnectionElement, so an element of another type
        /// throws.
        /// </summary>
        public TcpConnectionElement GetTcpConnectionElement(string connection)
        {
            var connectionInfo = _adapterSettings;
            if (connectionInfo == null)
                return null;

            return connectionInfo.TcpConnections.Cast<TcpConnectionElement>().FirstOrDefault(connectionElement => (string.Compare(connectionElement.Name, connection, StringComparison.Ordinal) == 0));
        }

        /// <summary>
        /// Same ordinal lookup as for TCP, applied to the serial entries.
        /// </summary>
        public SerialConnectionElement GetSerialConnectionElement(string connection)
        {
            if (_adapterSettings == null)
                return null;

            return _adapterSettings.SerialConnections.Cast<SerialConnectionElement>().FirstOrDefault(connectionElement => (string.Compare(connectionElement.Name, connection, StringComparison.Ordinal) == 0));
        }

        public void LogToReporter(Utils.Log.ILogMessage message)
        {
            _proxy.LogToReporter(message);
        }

        /// <summary>
        /// Save(Modified, true) forces the write even when nothing changed. The whole file text
        /// then goes to the hub. The result is true only when the hub connection is open; otherwise
        /// the edits stay in the local file and false is returned.
        /// </summary>
        public bool Save()
        {
            bool saved = false;
            if (_config != null)
            {
                _config.Save(ConfigurationSaveMode.Modified, true);
                if (_proxy.State == CommunicationState.Opened)
                {
                    _proxy.SetConfiguration(File.ReadAllText(_configFilePath));

                    // note that the com hub sends an event to reinit the host instance
                    // this may take some time, so wait a little bit before continue
                    try
                    {
                        System.Threading.Thread.Sleep(500);
                    }
                    catch
                    {
                    }
                    saved = true;
                }
            }
            return saved;
        }

        /// <summary>
        /// Export the current settings.
        /// </summary>
        /// <param name="path">File name to write.</param>
        public bool ExportSettings(string path)
        {
            // The exported text comes from the hub, not from the working file, so unsaved local
            // edits are not included. Loading the text into XmlDocument throws on malformed XML.
            if (_proxy != null)
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(_proxy.GetConfiguration());
                document.Save(path);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Import the settings.
        /// </summary>
        /// <param name="path">File name to read.</param>
        public bool ImportSettings(string path, ChooseNewConnectionSettingsAction.ActioResults result)
        {
            // Needs a loaded configuration and an open hub. The import file is read before the
            // state check, so a missing or malformed file throws to the caller. The working file
            // is then overwritten with the hub's current text, which discards unsaved local edits,
            // and _config is not reopened from the merged file here.
            if (_config != null)
            {
                XmlDocument docFrom = new XmlDocument();
                docFrom.Load(path);

                if (_proxy.State != CommunicationState.Opened)
                {
                    return false;
                }
                // 1. Get the current configuration
                File.WriteAllText(_configFilePath, _proxy.GetConfiguration());

                // 2. Load the current configuration to xml format
                XmlDocument docTo = new XmlDocument();
                docTo.Load(_configFilePath);


                // 3. Do according to imports.
                if (result == ChooseNewConnectionSettingsAction.ActioResults.Overwrite)
                {
                    // Overwrite empties both connection lists first, so the imported entries
                    // replace them. Otherwise the entries are merged, and duplicates are renamed.
                    RemoveCurrentConnectionSettings(docTo);
                }

                // If either path is missing or appears more than once in the import file, the
                // method returns false and nothing is saved or sent.
                if (!AppendNodesUnique("/configuration/AdapterSettings/SerialConnections", docFrom, docTo))
                {
                    return false;
                }
                if (!AppendNodesUnique("/configuration/AdapterSettings/TcpConnections", docFrom, docTo))
                {
                    return false;
                }

                // 4. Save the new current configuration settings.
                docTo.Save(_configFilePath);

                // Checked again after the merge. If the connection has closed by now, the result
                // is still true and the changes stay only in the working file.
                if (_proxy.State == CommunicationState.Opened)
                {
                    _proxy.SetConfiguration(File.ReadAllText(_configFilePath));

                    // note that the com hub sends an event to reinit the host instance
                    // this may take some time, so wait a little bit before continue
                    try
                    {
                        System.Threading.Thread.Sleep(500);
                    }
                    catch (Exception e)
                    {
                        Logger.Fatal("Exception in ReloadConfiguration", e);
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counts every add entry under both connection lists of the target document. This is the
        /// total checked against the cap during a merge.
        /// </summary>
        private int GetConnectionCount(XmlDocument xmlTo)
        {
            XmlNodeList xmlSerialToList = xmlTo.SelectNodes("/configuration/AdapterSettings/SerialConnections/add");
            XmlNodeList xmlTcpToList = xmlTo.SelectNodes("/configuration/AdapterSettings/TcpConnections/add");

            return (xmlSerialToList.Count + xmlTcpToList.Count);
        }

        /// <summary>
        /// Copies every add child under rootPath in xmlFrom into the node at rootPath in xmlTo. It
        /// fails when xmlFrom is null, when rootPath does not match exactly one node in xmlFrom, or
        /// when xmlTo lacks that node. Copying stops silently once serial and TCP entries together
        /// reach ConfigurationEditorControl.MaxConnections, and the result is still true.
        /// </summary>
        private bool AppendNodesUnique(string rootPath, XmlDocument xmlFrom, XmlDocument xmlTo)
        {
            if (xmlFrom == null)
            {
                return false;
            }

            XmlNodeList xmlFromList = xmlFrom.SelectNodes(rootPath);
            if (xmlFromList == null || xmlFromList.Count != 1)
            {
                return false;
            }

            XmlNode xmlFromConnections = xmlFromList.Item(0);
            if (xmlFromConnections == null)
            {
                return false;
            }

            string selectFormat = rootPath + "/add[@Name='{0}']";

            XmlNode xmlToConnections = xmlTo.SelectSingleNode(rootPath);
            if (xmlToConnections == null)
            {
                return false;
            }

            foreach (XmlNode xmlFromNode in xmlFromConnections.ChildNodes)
            {
                if (GetConnectionCount(xmlTo) >= ConfigurationEditorControl.MaxConnections)
                {
                    break;
                }
                if (xmlFromNode.Name == "add")
                {
                    // If an add entry has no Name attribute, the indexer returns null and reading
                    // Value throws.
                    string name = xmlFromNode.Attributes["Name"].Value;


                    // search for same node in the choosen one, if not null add new node to list of connections
                    XmlNode exists = xmlTo.SelectSingleNode(String.Format(selectFormat, name));
                    // Name clashes are resolved by adding a counter: if "Port" exists, the entry
                    // becomes "Port (2)", then "Port (3)" and so on until the name is free. The
                    // rename is made on the source node before import, so xmlFrom changes as well.
                    int counter = 2;
                    while (exists != null)
                    {
                        // node exists -> change name to "<Name> (n)" and search again!
                        string newName = name + " (" + counter + ")";
                        xmlFromNode.Attributes["Name"].Value = newName;
                        exists = xmlTo.SelectSingleNode(String.Format(selectFormat, newName));
                        counter++;
                    }

                    //now add new note:
                    XmlNode xmlNewNode = xmlTo.ImportNode(xmlFromNode, true);
                    xmlToConnections.AppendChild(xmlNewNode);
                }
            }
            return true;
        }

        /// <summary>
        /// Removes every add child from the serial and TCP connection nodes, keeping the parent
        /// nodes and any other children. Errors are logged and return false; ImportSettings ignores
        /// the result.
        /// </summary>
        private bool RemoveCurrentConnectionSettings(XmlDocument xmlDoc)
        {
            try
            {
                XmlNodeList xmlListSerial = xmlDoc.SelectNodes(SerialConnectionPath);
                XmlNodeList xmlListTcp = xmlDoc.SelectNodes(TcpConnectionPath);

                if (xmlListSerial != null)
                {
                    XmlNode connectionsSerial = xmlListSerial.Item(0);
                    if (connectionsSerial != null)
                    {
                        XmlNodeList addNodesSerial = connectionsSerial.ChildNodes;
                        for (int i = 0; i < addNodesSerial.Count; i++)
                        {
                            XmlNode add = addNodesSerial.Item(i);
                            if (add != null && add.Name == "add")
                            {
                                connectionsSerial.RemoveChild(add);
                                // ChildNodes is live, so removing an item shifts the following
                                // items down. Stepping i back makes the next pass look at the same
                                // index again.
                                i--;
                            }
                        }
                    }
                }

                if (xmlListTcp != null)
                {
                    XmlNode connectionsTcp = xmlListTcp.Item(0);
                    if (connectionsTcp != null)
                    {
                        XmlNodeList addNodesTcp = connectionsTcp.ChildNodes;
                        for (int i = 0; i < addNodesTcp.Count; i++)
                        {
                            XmlNode add = addNodesTcp.Item(i);
                            if (add != null && add.Name == "add")
                            {
                                connectionsTcp.RemoveChild(add);
                                // Same index step-back as for the serial list.
                                i--;
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ReloadConfiguration", e);
                return false;
            }
        }

        /// <summary>
        /// Does nothing, silently, when the old password does not match or nothing is loaded. The
        /// new value changes only the in-memory section and needs Save to persist.
        /// </summary>
        public void SetPassword(string oldPassword, string newPassword)
        {
            if (!ValidateEditPassword(oldPassword))
            {
                return;
            }
            _adapterSettings.EditPassword = newPassword;
        }

        /// <summary>
        /// Ordinal, case-sensitive comparison. Always false while no configuration is loaded.
        /// </summary>
        public bool ValidateEditPassword(string password)
        {
            return (_config != null) && string.Equals(_adapterSettings.EditPassword, password, StringComparison.Ordinal);
        }

        /// <summary>
        /// The three callback handlers raise the hub's events again through this object's events,
        /// with this object as the sender.
        /// </summary>
        private void _comHubConfigCallback_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            OnConnectionStateChanged(e);
        }

        private void _comHubConfigCallback_ConnectionUsingChanged(object sender, ConnectionUsingChangedEventArgs e)
        {
            OnConnectionUsingChanged(e);
        }

        private void _comHubConfigCallback_QueryState(object sender, Lanbevel.ISQuery.QueryStateEventArgs e)
        {
            OnQueryState(e);
        }

        /// <summary>
        /// Raises ConfigurationReloaded so listeners see that the configuration is gone.
        /// </summary>
        private void ResetConfiguration()
        {
            _config = null;
            OnConfigurationReloaded(EventArgs.Empty);
        }

        /// <summary>
        /// Acts only while the hub connection is open, but the finally block raises
        /// ConfigurationReloaded in every case, including the early return and failures. The tunnel
        /// search starts only on the first reload that gets this far, because its started flag is
        /// never reset. The hub's text is then written to the working file and reopened.
        /// </summary>
        public void ReloadConfiguration()
        {
            try
            {
                if (_proxy.State != CommunicationState.Opened)
                {
                    return;
                }
                StartQueryTunneledServer();
                File.WriteAllText(_configFilePath, _proxy.GetConfiguration());
                var map = new ExeConfigurationFileMap { ExeConfigFilename = _configFilePath };
                _config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
                _adapterSettings = _config.Sections["AdapterSettings"] as AdapterSettingsSection;
                // The as-cast also gives null for a missing section. In that case an empty section
                // is added, so later accessors always have one to edit.
                if (_adapterSettings != null)
                {
                    return;
                }
                _adapterSettings = new AdapterSettingsSection();
                _config.Sections.Add("AdapterSettings", _adapterSettings);
            }
            catch (Exception e)
            {
                Logger.Fatal("Exception in ReloadConfiguration", e);
            }
            finally
            {
                OnConfigurationReloaded(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Finds the service named ComhubServiceName plus the suffix that has an IComHubV03
        /// endpoint, then the base address whose scheme matches the transport. First throws when no
        /// service or address matches, and the lookup needs a loaded _config.
        /// </summary>
        public System.ServiceModel.Configuration.BaseAddressElement GetComhubHostBaseAddress()
        {
            string suffix = _internalAddressSuffix ?? "";
            string netProtocol = UseNamedPipe ? Uri.UriSchemeNetPipe : Uri.UriSchemeNetTcp;
            string contract = typeof (IComHubV03).FullName;

            return System.ServiceModel.Configuration.ServiceModelSectionGroup.GetSectionGroup(_config).Services.Services.Cast<System.ServiceModel.Configuration.ServiceElement>().First(x => x.Name == (ComhubServiceName + suffix) && x.Endpoints.Cast<System.ServiceModel.Configuration.ServiceEndpointElement>().Any(y => y.Contract == contract)).Host.BaseAddresses.Cast<System.ServiceModel.Configuration.BaseAddressElement>().First(y => new Uri(y.BaseAddress).Scheme.Equals(netProtocol, StringComparison.OrdinalIgnoreCase));
        }

        internal ConnectionState GetConnectionState(string connectionName)
        {
            return _proxy.GetConnectionState(connectionName);
        }

        /// <summary>
        /// Both getters return the live collections, so edits made through them change the loaded
        /// section. They return null while no configuration is loaded.
        /// </summary>
        internal IBindingList GetSerialConnections()
        {
            if (_config == null)
                return null;

            return _adapterSettings.SerialConnections;
        }

        internal IBindingList GetTcpConnections()
        {
            if (_config == null)
                return null;

            return _adapterSettings.TcpConnections;
        }

        /// <summary>
        /// TCP entries are searched before serial ones, so a TCP name wins over an equal serial
        /// name. Names are compared with CompareTo, which is culture-sensitive, unlike the ordinal
        /// lookups above.
        /// </summary>
        public ConnectionElement GetConnectionByName(string name)
        {
            foreach (TcpConnectionElement connectionElement in (TcpConnectionElementCollection)GetTcpConnections())
            {
                if (connectionElement.Name.CompareTo(name) == 0)
                {
                    return connectionElement;
                }
            }
            foreach (SerialConnectionElement connectionElement in (SerialConnectionElementCollection)GetSerialConnections())
            {
                if (connectionElement.Name.CompareTo(name) == 0)
                {
                    return connectionElement;
                }
            }
            return null;
        }

        internal bool IsUsed(string connectionName)
        {
            return _proxy.IsUsed(connectionName);
        }

        public void SetConfigEndpoint(string host, int port)
        {
            string suffix = _internalAddressSuffix ?? "";
            string netProtocol = UseNamedPipe ? Uri.UriSchemeNetPipe : Uri.UriSchemeNetTcp;
            string contract = typeof(IComHubConfigV03).FullName;

            var elem = System.ServiceModel.Configuration.ServiceModelSectionGroup.GetSectionGroup(_config).Services.Services.Cast<System.ServiceModel.Configuration.ServiceElement>().First(x => x.Name == (ComhubConfigServiceName + suffix) && x.Endpoints.Cast<System.ServiceModel.Configuration.ServiceEndpointElement>().Any(y => y.Contract == contract)).Host.BaseAddresses.Cast<System.ServiceModel.Configuration.BaseAddressElement>().First(y => new Uri(y.BaseAddress).Scheme.Equals(netProtocol, StringComparison.OrdinalIgnoreCase));
            var url = new Uri(elem.BaseAddress);
            elem.BaseAddress = new Uri(string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}://{1}:{2}{3}", url.Scheme, host, port, url.AbsolutePath)).ToString();
        }

        public IList<NetDevice> GetNetworkDevices()
        {
            return _proxy.GetNetworkDevices();
        }

        public bool CheckFreeIPAddress(NetDevice curNetDevice, string ipAddress)
        {
            return _proxy.CheckFreeIPAddress(curNetDevice, ipAddress);
        }

        /// <summary>
        /// Returns nothing directly. The tunnel search expects the results through OnQueryState.
        /// </summary>
        public void QueryIntercomServers(NetDevice curNetDevice)
        {
            _proxy.QueryIntercomServers(curNetDevice);
        }

        public void FindFreeIPAddress(NetDevice curNetDevice)
        {
            _proxy.FindFreeIPAddress(curNetDevice);
        }

        /// <summary>
        /// Resets CloseIPTunnel before calling the hub, so a pending close request is used up even
        /// if the call fails. A null device falls back to the device cached with the last tunneled
        /// server. On success the cache is cleared for IPNull and set to server otherwise. Failures
        /// and logged exceptions return false and leave the cache unchanged.
        /// </summary>
        public bool SetTunnelIPAddress(NetDevice curNetDevice, IPServerDetail server, string ipAddress)
        {
            try
            {
                CloseIPTunnel = false;
                if (curNetDevice == null && tunneledServerCache != null)
                {
                    curNetDevice = tunneledServerCache.TunnelNetDevice;
                }
 
                bool returnValue = _proxy.SetTunnelIPAddress(curNetDevice, server, ipAddress);

                if (!returnValue)
                {
                    return false;
                }
                tunneledServerCache = ipAddress == IPNull ? null : server;
                return returnValue;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in MappedComAdapterConfiguration.SetTunnelIPAddress!", e);
            }
            return false;
        }

        /// <summary>
        /// Starts a single search across all devices for a server with a tunnel. It resets the
        /// index, fetches the device list and queries the first device. OnQueryState moves to the
        /// next device after each completed result that has no tunnel. Later calls return at once.
        /// </summary>
        public void StartQueryTunneledServer()
        {
            try
            {
                if (queryTunneledServerStarted)
                {
                    return;
                }
                queryTunneledServerStarted = true;
                queryTunneledServerFinished = false;
                curNetworkDevice = 0;
                networkDevices = GetNetworkDevices();
                QueryTunneledServer();
            }
            catch (Exception e)
            {
                Logger.Error("Exception in MappedComAdapterConfiguration.StartQueryTunneledServer!", e);
            }
        }

        /// <summary>
        /// Returns the server cached by the tunnel search or by the last successful
        /// SetTunnelIPAddress. Null until one of them sets it.
        /// </summary>
        public IPServerDetail GetTunneledServer()
        {
            return tunneledServerCache;
        }

        public void WriteChangedProperties(NetDevice curNetDevice, IDictionary<IPServerDetail, IDictionary<QueryProperties, string>> propertyList)
        {
            _proxy.WriteChangedProperties(curNetDevice, propertyList);
        }

        public event EventHandler<EventArgs> ConfigurationReloaded;

        /// <summary>
        /// Copying the delegate to a local means an unsubscribe between the null check and the call
        /// cannot leave a null to invoke. The other raisers use the same pattern.
        /// </summary>
        protected virtual void OnConfigurationReloaded(EventArgs e)
        {
            var handler = ConfigurationReloaded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        protected virtual void OnConnectionStateChanged(ConnectionStateChangedEventArgs e)
        {
            var handler = ConnectionStateChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<ConnectionUsingChangedEventArgs> ConnectionUsingChanged;

        protected virtual void OnConnectionUsingChanged(ConnectionUsingChangedEventArgs e)
        {
            var handler = ConnectionUsingChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<Lanbevel.ISQuery.QueryStateEventArgs> QueryState;

        /// <summary>
        /// Raises QueryState first, which also queues the result for HandleQueryState, then
        /// advances the tunnel search while it is unfinished. On a Complete result, the first
        /// server with a tunnel is cached together with the device being queried, and the search
        /// ends. Otherwise the index moves on, and QueryTunneledServer either queries the next
        /// device or marks the search finished. Exceptions are logged, including a value that is
        /// not IPServerDetails.
        /// </summary>
        protected virtual void OnQueryState(Lanbevel.ISQuery.QueryStateEventArgs e)
        {
            try
            {
                var handler = QueryState;
                if (handler != null)
                {
                    handler(this, e);
                }

                if ((queryTunneledServerFinished == false) &&
                    (e.State == Lanbevel.Communication.Contract.QueryStates.Complete))
                {
                    foreach (var server in (e.Value as IPServerDetails))
                    {
                        if (server.HasTunnel())
                        {
                            tunneledServerCache = server;
                            tunneledServerCache.TunnelNetDevice = networkDevices[curNetworkDevice];
                            queryTunneledServerFinished = true;
                            return;
                        }
                    }
                    curNetworkDevice++;
                    // not on the callback's thread: under Mono a call made there waits for its reply on that same thread
                    System.Threading.ThreadPool.QueueUserWorkItem(state => QueryTunneledServer());
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in MappedComAdapaterConfiguration.OnQueryState!", exception);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Passes false, so Dispose(bool) returns at once and neither the proxy nor the temporary
        /// file is touched.
        /// </summary>
        ~MappedComAdapterConfiguration()
        {
            if (QueryState != null)
                QueryState -= MappedComAdapterConfiguration_QueryState;

            Dispose(false);
        }

        /// <summary>
        /// Works only on the disposing path with a live proxy. Errors are swallowed. A second call
        /// returns early because DestroyProxy sets _proxy to null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_proxy == null || !disposing)
                return;

            try
            {
                DestroyProxy();
                File.Delete(_configFilePath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Detaches the state handler before disposing the proxy. The finally block sets the field
        /// to null even if Dispose throws, so later calls to Dispose(bool) return early.
        /// </summary>
        private void DestroyProxy()
        {
            // proxy might be null if Client Configuration wasn't able to connect to server
            if (_proxy != null)
            {
                try
                {
                    _proxy.CommunicationStateChanged -= OnCommunicationStateChanged;
                    _proxy.Dispose();
                }
                finally
                {
                    _proxy = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Queries the device at curNetworkDevice, or marks the search finished once the index
        /// passes the end of the list. An empty list finishes at once.
        /// </summary>
        private void QueryTunneledServer()
        {
            try
            {
                if (networkDevices.Count > curNetworkDevice)
                {
                    QueryIntercomServers(networkDevices[curNetworkDevice]);
                }
                else
                {
                    queryTunneledServerFinished = true;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in MappedComAdapterConfiguration.QueryTunneledServer!", e);
            }
        }

        /// <summary>
        /// Tunnel-search state shared by StartQueryTunneledServer, QueryTunneledServer and
        /// OnQueryState. networkDevices and curNetworkDevice track the device being queried. The
        /// two flags limit the search to one run that stops at the first tunnel found.
        /// </summary>
        private IPServerDetail tunneledServerCache = null;
        private IList<NetDevice> networkDevices = null;
        private int curNetworkDevice = 0;
        private bool queryTunneledServerStarted = false;
        private bool queryTunneledServerFinished = false;
        private readonly DecouplingActionQueue<Lanbevel.ISQuery.QueryStateEventArgs> configQueryQueue = null;
        /// <summary>
        /// Last server list from a completed query, set by OnNewData and read by
        /// UpdateTunneledServer.
        /// </summary>
        private IPServerDetails availableServers = null;
        private static object lockHasChangesObject = new object();

        /// <summary>
        /// Gives connection editors access to the hub through the proxy passed in at creation.
        /// IsUsed, the port and address lists, IsAvailable and TestConnection check that the proxy
        /// is open and otherwise answer false or an empty list. GetConnectionState calls the proxy
        /// without that check.
        /// </summary>
        private class ComAdapterInformationProvider : IComAdapterInformationProvider
        {
            private ComHubConfigProxy _comHubConfigClient;
            private MappedComAdapterConfiguration _mappedComAdapterConfig;

            public ComAdapterInformationProvider(MappedComAdapterConfiguration mappedConfig, ComHubConfigProxy comHubConfigClient)
            {
                _mappedComAdapterConfig = mappedConfig;
                _comHubConfigClient = comHubConfigClient;
            }

            public bool IsUsed(string connectionName)
            {
                if (_comHubConfigClient == null || _comHubConfigClient.State != CommunicationState.Opened)
                    return false;

                return _comHubConfigClient.IsUsed(connectionName);
            }

            public IList<string> PossibleComPorts
            {
                get
                {
                    if (_comHubConfigClient == null || _comHubConfigClient.State != CommunicationState.Opened)
                        return new List<string>();

                    return _comHubConfigClient.GetAvailableComPorts();
                }
            }

            public IList<string> PossibleLocalHostNames
            {
                get
                {
                    if (_comHubConfigClient == null || _comHubConfigClient.State != CommunicationState.Opened)
                        return new List<string>();

                    return _comHubConfigClient.GetAvailableIPAddresses();
                }
            }

            public ConnectionState GetConnectionState(string connectionName)
            {
                return _comHubConfigClient.GetConnectionState(connectionName);
            }

            public bool IsAvailable
            {
                get { return _comHubConfigClient != null && _comHubConfigClient.State == CommunicationState.Opened; }
            }

            public MappedComAdapterConfiguration MappedComAdapterConfig
            {
                get { return _mappedComAdapterConfig; }
            }

            /// <summary>
            /// Short-circuits, so the proxy is asked only while it is available; otherwise the
            /// result is false.
            /// </summary>
            public bool TestConnection(string serializedConnection, ConnectionType type)
            {
                return IsAvailable && _comHubConfigClient.TestConnection(serializedConnection, type);
            }
        }
    }
}
