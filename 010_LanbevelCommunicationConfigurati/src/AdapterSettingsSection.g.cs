#pragma warning disable 1591

namespace Lanbevel.Communication.Configuration {
    using System.ComponentModel;
    using System.Configuration;
    using System.IO.Ports;
    using System.Linq;
    using System.Text;
    using Lanbevel.MultiLanguage;
    using Lanbevel.Utils;
    using Lanbevel.Utils.AppConfig;
    
    
    public class AdapterSettingsSection : Lanbevel.Utils.AppConfig.BaseConfigurationSection {
        
        public const string SectionName = "AdapterSettings";
        
        private const string DefaultReporterHost = "127.0.0.1";
        
        private const string EditPasswordPropertyName = "EditPassword";
        
        private const string IPAdressRegEx = "([1-9]\\d{0,2}|0)\\.([1-9]\\d{0,2}|0)\\.([1-9]\\d{0,2}|0)\\.([1-9]\\d{0,2}|0)";
        
        private const string ReporterHostPropertyName = "ReporterHost";
        
        private const string MsmqThresholdPropertyName = "MsmqThreshold";
        
        private const string MsmqNamePropertyName = "MsmqName";
        
        private const int DefaultMsmqThreshold = 5000;
        
        private const string DefaultMsmqName = "cwlog";
        
        private const int MinMsmqThreshold = 0;
        
        private const int MaxMsmqThreshold = 100000;
        
        private const string SerialConnectionsPropertyName = "SerialConnections";
        
        private const string TcpConnectionsPropertyName = "TcpConnections";
        
        [ConfigurationProperty(AdapterSettingsSection.EditPasswordPropertyName, IsRequired=true)]
        [TypeConverter(typeof(TripleDESEncryptionConverter))]
        public string EditPassword {
            get {
                return ((string)(this[AdapterSettingsSection.EditPasswordPropertyName]));
            }
            set {
                this[AdapterSettingsSection.EditPasswordPropertyName] = value;
            }
        }
        
        [ConfigurationProperty(AdapterSettingsSection.ReporterHostPropertyName, IsRequired=false, DefaultValue="127.0.0.1")]
        [RegexStringValidator("([1-9]\\d{0,2}|0)\\.([1-9]\\d{0,2}|0)\\.([1-9]\\d{0,2}|0)\\.([1-9]\\d{0,2}|0)")]
        public string ReporterHost {
            get {
                return ((string)(this[AdapterSettingsSection.ReporterHostPropertyName]));
            }
            set {
                this[AdapterSettingsSection.ReporterHostPropertyName] = value;
            }
        }
        
        [ConfigurationProperty(AdapterSettingsSection.MsmqThresholdPropertyName, IsRequired=false, DefaultValue=DefaultMsmqThreshold)]
        [IntegerValidator(MinValue=MinMsmqThreshold, MaxValue=MaxMsmqThreshold)]
        public int MsmqThreshold {
            get {
                return ((int)(this[AdapterSettingsSection.MsmqThresholdPropertyName]));
            }
            set {
                this[AdapterSettingsSection.MsmqThresholdPropertyName] = value;
            }
        }
        
        [ConfigurationProperty(AdapterSettingsSection.MsmqNamePropertyName, IsRequired=false, DefaultValue="cwlog")]
        public string MsmqName {
            get {
                return ((string)(this[AdapterSettingsSection.MsmqNamePropertyName]));
            }
            set {
                this[AdapterSettingsSection.MsmqNamePropertyName] = value;
            }
        }
        
        [ConfigurationProperty(AdapterSettingsSection.SerialConnectionsPropertyName, IsRequired=false, DefaultValue=null)]
        public SerialConnectionElementCollection SerialConnections {
            get {
                return ((SerialConnectionElementCollection)(this[AdapterSettingsSection.SerialConnectionsPropertyName]));
            }
        }
        
        [ConfigurationProperty(AdapterSettingsSection.TcpConnectionsPropertyName, IsRequired=false, DefaultValue=null)]
        public TcpConnectionElementCollection TcpConnections {
            get {
                return ((TcpConnectionElementCollection)(this[AdapterSettingsSection.TcpConnectionsPropertyName]));
            }
        }
        
        [ConfigurationProperty("internal_wdm", IsRequired=false, DefaultValue=false)]
        public bool InternalWatchdogMigrated {
            get {
                return ((bool)(this["internal_wdm"]));
            }
            set {
                this["internal_wdm"] = value;
            }
        }
        
        public override int GetHashCode() {
            var result = new StringBuilder("AdapterSettingsSection");
            foreach (var propertyItem in Properties.Cast<ConfigurationProperty>().OrderBy(x => x.Name)) {
                result.Append(propertyItem.Name).Append(this[propertyItem].GetHashCode());
            }
            return result.ToString().GetHashCode();
        }
    }
}

#pragma warning restore 1591
