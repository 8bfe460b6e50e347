#pragma warning disable 1591

namespace Lanbevel.Communication.Configuration {
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Configuration;
    using System.Xml.Linq;
    using Lanbevel.Communication.Contract;
    using Lanbevel.MultiLanguage;
    using Lanbevel.Utils;
    using Lanbevel.Utils.Misc;
    using Lanbevel.Utils.ServiceModel;
    
    
    public static class AdapterSettings {
        
        private const string DefaultComHubConfigHostAddress = "net.tcp://localhost:18002/Lanbevel/ComHubConfig";
        
        private const string DefaultComhubConfigHostName = "Lanbevel.Communication.ConfigurationService";
        
        private const string DefaultComHubHostAddress = "net.tcp://localhost:18000/Lanbevel/ComHub";
        
        private const string DefaultComhubHostName = "Lanbevel.Communication.CommunicationService";
        
        private const string NamedPipeComHubConfigHostAddress = "net.pipe://localhost/Lanbevel/ComHubConfig";
        
        private const string NamedPipeComHubHostAddress = "net.pipe://localhost/Lanbevel/ComHub";
        
        private const string DefaultManagementHostAddress = "net.tcp://localhost:18003/Lanbevel/ComAdapter/ServiceManager";
        
        private const string DefaultManagementHostName = "Lanbevel.Communication.ManagementService";
        
        private const string DefaultManagementContractName = "Lanbevel.ComAdapter.Management.Contract.IManagement";
        
        private const string UnableToSaveReloadAppConfig = "Unabled or reload to save application configuration";
        
        private const string ManagementBindingName = "ManagementBinding";
        
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AdapterSettings));
        
        private static readonly IList<ISettingsChangeListener> Listeners = new List<ISettingsChangeListener>();
        
        private static AdapterSettingsSection adapterSettings;
        
        private static System.Configuration.Configuration appConfig;
        
        /// <summary>
        ///  Parameter to allow testing via named pipes. If set to string.Empty nothing changes. If set to 
        ///  a string the actual commhub address is changed to "net.pipe://localhost/Lanbevel/ComHub_" + InternalSuffix
        ///  and the config hub address is set to "net.pipe://localhost/Lanbevel/ComHubConfig_" + InternalSuffix.
        ///  This needs to be set before performing a ComAdapterConfig.Init() or ComClient.Init(). 
        /// </summary>
        public static string InternalSuffix {
            get;
            set;
        }
        
        // This is the Port number in the initializet default AdapterSettings
        // this can be overwritten before Init but is only used if there are not already AdapterSettings existing
        public static int DefaultTcpRemoteEndpointPort {
            get;
            set;
        }
        
        public static string ComAdapterSettingsPath {
            get {
                return Path.Combine(ApplicationEnvironment.ApplicationCommonAppDataPath, "settings.ComADAPT_server.xml");
            }
        }
        
        public static string ComAdapterSettingsString {
            get {
                return File.ReadAllText(AdapterSettings.ComAdapterSettingsPath);
            }
            set {
                if (string.Equals(AdapterSettings.ComAdapterSettingsPath, value, StringComparison.Ordinal)) {
                    return;
                }
                File.WriteAllText(AdapterSettings.ComAdapterSettingsPath, value);
                AdapterSettings.ReloadConfiguration();
                foreach (ISettingsChangeListener listener in AdapterSettings.Listeners) {
                    listener.OnSettingsChanged();
                }
            }
        }
        
        public static string ReporterHost {
            get {
                return adapterSettings.ReporterHost;
            }
        }
        
        /// <summary>
        /// Returns only enabled serial connections
        /// </summary>
        public static IEnumerable<SerialConnectionElement> SerialConnections {
            get {
                return adapterSettings.SerialConnections.Cast<SerialConnectionElement>().Where(x => !x.Disabled);
            }
        }
        
        /// <summary>
        /// Returns only enabled tcp connections
        /// </summary>
        public static IEnumerable<TcpConnectionElement> TcpConnections {
            get {
                return adapterSettings.TcpConnections.Cast<TcpConnectionElement>().Where(x => !x.Disabled);
            }
        }
        
        public static AdapterSettingsSection Section {
            get {
                return adapterSettings;
            }
        }
        
        /// <summary>
        /// Initializes the static part of this class.
        /// If the AdapterSettings are empty, default AdapterSettings are set, containing one serial and one 
        /// tcp connection.
        /// To add more connections use the AdapterSettingsSection-Object.
        /// After adding the connections a Save() is needed.
        /// </summary>
        public static void Init(int defaultTcpRemoteEndpointPort) {
            AdapterSettings.DefaultTcpRemoteEndpointPort = defaultTcpRemoteEndpointPort;
            AdapterSettings.ReloadConfiguration();
        }
        
        /// <summary>
        /// register a listener to recive notifications if configurationstrings have changed
        /// </summary>
        public static void RegisterChangeListener(ISettingsChangeListener listener) {
            AdapterSettings.Listeners.Add(listener);
        }
        
        /// <summary>
        ///  saves the current AdapterSettings to disk. Notifies configured listeners.
        /// </summary>
        public static void Save() {
            try {
                appConfig.Save(ConfigurationSaveMode.Modified, true);
                AdapterSettings.ReloadConfiguration();
                foreach (ISettingsChangeListener listener in AdapterSettings.Listeners) {
                    listener.OnSettingsChanged();
                }
            }
            catch (Exception ex) {
                Logger.Error(UnableToSaveReloadAppConfig, ex);
            }
        }
        
        /// <summary>
        ///  Checks if the config has the correct default values. Updates if not.
        /// </summary>
        /// <returns>True if anything changed, false otherwise</returns>
        internal static bool CheckDefaultConfiguration(System.Configuration.Configuration config) {
            var changed = true;
            var result = false;
            var serviceModelSection = ServiceModelSectionGroup.GetSectionGroup(config);
            if (string.IsNullOrEmpty(InternalSuffix)) {
                try {
                    result |= Lanbevel.Utils.ServiceModel.SectionGroupUtils.AddOrUpgradeServiceEndpointConfiguration(serviceModelSection, typeof(IComHubV03).FullName, AdapterSettings.DefaultComHubHostAddress, AdapterSettings.DefaultComhubHostName);
                    result |= Lanbevel.Utils.ServiceModel.SectionGroupUtils.AddOrUpgradeServiceEndpointConfiguration(serviceModelSection, typeof(IComHubConfigV03).FullName, AdapterSettings.DefaultComHubConfigHostAddress, AdapterSettings.DefaultComhubConfigHostName);
                }
                catch (Exception ex) {
                    Logger.Error("E2101: CheckDefaultConfiguration failed during init tcp.comm.", ex);
                }
                result |= CheckManagementConfig(serviceModelSection);
            }
            else {
                try {
                    string tmpAddress = string.Format("{0}_{1}", NamedPipeComHubHostAddress, InternalSuffix);
                    result |= Lanbevel.Utils.ServiceModel.SectionGroupUtils.AddOrUpgradeServiceEndpointConfiguration(serviceModelSection, typeof(IComHubV03).FullName, tmpAddress, AdapterSettings.DefaultComhubHostName);
                    tmpAddress = string.Format("{0}_{1}", NamedPipeComHubConfigHostAddress, InternalSuffix);
                    result |= Lanbevel.Utils.ServiceModel.SectionGroupUtils.AddOrUpgradeServiceEndpointConfiguration(serviceModelSection, typeof(IComHubConfigV03).FullName, tmpAddress, AdapterSettings.DefaultComhubConfigHostName);
                }
                catch (Exception ex) {
                    Logger.Error("E2103: CheckDefaultConfiguration failed during init pipe.comm.", ex);
                }
            }
            try {
                string rsAdapterSettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Lanbevel", "RSAdapter", "Settings.xml");
                if (((adapterSettings.SerialConnections.Count == 0) && File.Exists(rsAdapterSettingsPath))) {
                    XDocument rsAdapterSettings = XDocument.Load(rsAdapterSettingsPath);
                    XElement rsAdapterConfig = rsAdapterSettings.Element("configuration").Element("RSAdapterConfig");
                    if (((rsAdapterConfig != null) && (rsAdapterConfig.Attribute("ComAdapterMigrationDone") == null))) {
                        rsAdapterConfig.Add(new XAttribute(XName.Get("ComAdapterMigrationDone"), DateTime.Now));
                        rsAdapterConfig = rsAdapterConfig.Element("Serial");
                        if ((rsAdapterConfig != null)) {
                            SerialConnectionElement rsSerialConnection = (adapterSettings.SerialConnections.AddNew() as SerialConnectionElement);
                            rsSerialConnection.Serial.ByteSize = int.Parse(rsAdapterConfig.Attribute(XName.Get("ByteSize")).Value, CultureInfo.InvariantCulture);
                            rsSerialConnection.Serial.Handshake = ((Handshake)(Enum.Parse(typeof(Handshake), rsAdapterConfig.Attribute(XName.Get("HandShake")).Value, true)));
                            rsSerialConnection.Serial.Parity = ((Parity)(Enum.Parse(typeof(Parity), rsAdapterConfig.Attribute(XName.Get("Parity")).Value, true)));
                            rsSerialConnection.Serial.Port = rsAdapterConfig.Attribute(XName.Get("Port")).Value;
                            rsSerialConnection.Serial.Speed = int.Parse(rsAdapterConfig.Attribute(XName.Get("Speed")).Value, CultureInfo.InvariantCulture);
                            rsSerialConnection.Serial.StopBits = ((StopBits)(Enum.Parse(typeof(StopBits), rsAdapterConfig.Attribute(XName.Get("StopBits")).Value, true)));
                            rsSerialConnection.Name = (rsSerialConnection.Name + "_migrated");
                        }
                        rsAdapterSettings.Save(rsAdapterSettingsPath);
                        result |= changed;
                    }
                }
                if ((adapterSettings.SerialConnections.Count == 0)) {
                    adapterSettings.SerialConnections.AddNew();
                }
                if ((adapterSettings.TcpConnections.Count == 0)) {
                    adapterSettings.TcpConnections.AddNew();
                }
            }
            catch (Exception ex) {
                Logger.Error("Failed to load old RS AdapterSettings.", ex);
            }
            return result;
        }
        
        /// <summary>
        /// Sets the remote endpoint port for the first tcp connection
        /// </summary>
        internal static void SetDefaultTcpRemoteEndpointPort(AdapterSettingsSection section, int port) {
            try {
                section.TcpConnections[0].Tcp.RemoteEndpoint.Port = port;
            }
            catch (Exception ex) {
                Logger.Error(string.Format("SetDefaultTcpEndpointPorts to {0} failed.", port), ex);
            }
        }
        
        private static void ReloadConfiguration() {
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
            fileMap.ExeConfigFilename = AdapterSettings.ComAdapterSettingsPath;
            AdapterSettings.appConfig = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            AdapterSettings.adapterSettings = (AdapterSettings.appConfig.Sections["AdapterSettings"] as AdapterSettingsSection);
            var saveConfig = false;
            var isNewConfig = false;
            if ((AdapterSettings.adapterSettings == null)) {
                AdapterSettings.adapterSettings = new AdapterSettingsSection();
                AdapterSettings.appConfig.Sections.Add("AdapterSettings", AdapterSettings.adapterSettings);
                AdapterSettings.adapterSettings.InternalWatchdogMigrated = true;
                isNewConfig = true;
            }
            else {	
                if (!((AdapterSettings.adapterSettings.InternalWatchdogMigrated ))) {
                    foreach (SerialConnectionElement serial in AdapterSettings.adapterSettings.SerialConnections) {
                        serial.RespondToWatchdogInput = "*";
                    }
                    foreach (TcpConnectionElement tcp in AdapterSettings.adapterSettings.TcpConnections) {
                        tcp.RespondToWatchdogInput = "*";
                    }
                    AdapterSettings.adapterSettings.InternalWatchdogMigrated = true;
                    saveConfig = true;
                }
            }
            if (AdapterSettings.CheckDefaultConfiguration(AdapterSettings.appConfig)) {
                if (isNewConfig) {
                    AdapterSettings.SetDefaultTcpRemoteEndpointPort(AdapterSettings.adapterSettings, AdapterSettings.DefaultTcpRemoteEndpointPort);
                }
                saveConfig = true;
            }
            if (saveConfig) {
                Save();
            }
        }
        
        /// <summary>
        /// Checks and fixes the ManagementBinding and ManagementService host section, returns true if values have changed.
        /// </summary>
        private static bool CheckManagementConfig(ServiceModelSectionGroup serviceModelSection) {
            var changed = true;
            var result = false;
            var netTcpBindingElement = Lanbevel.Utils.ServiceModel.SectionGroupUtils.FindNetTcpBinding(serviceModelSection, ManagementBindingName);
            if ((netTcpBindingElement == null)) {
                var binding = Lanbevel.Utils.ServiceModel.SectionGroupUtils.CreateNewNetTcpBinding(serviceModelSection, AdapterSettings.ManagementBindingName, SecurityMode.None, 0x80000, 0x10000000, 10, 0x10000000);
                if ((binding != null)) {
                    Lanbevel.Utils.ServiceModel.SectionGroupUtils.SetBindingReaderQuotas(binding, 32, 0x8000000, 0xC800000, 4096, 0x4000);
                }
                result |= changed;
            }
            try {
                var serviceElement = Lanbevel.Utils.ServiceModel.SectionGroupUtils.FindServiceElement(DefaultManagementContractName, new Uri(DefaultManagementHostAddress).Scheme, serviceModelSection);
                if ((serviceElement == null)) {
                    Lanbevel.Utils.ServiceModel.SectionGroupUtils.AddNetTcpService(serviceModelSection, DefaultManagementHostAddress, DefaultManagementContractName, DefaultManagementHostName, AdapterSettings.ManagementBindingName, SecurityMode.None);
                    result |= changed;
                }
            }
            catch (Exception ex) {
                Logger.Error("E2105: CheckDefaultConfiguration failed during init tcp.comm.", ex);
            }
            return result;
        }
    }
}

#pragma warning restore 1591
