#pragma warning disable 1591

namespace Lanbevel.Communication.Configuration {
    using System.Configuration;
    using Lanbevel.MultiLanguage;
    using Lanbevel.Utils;
    using Lanbevel.Utils.AppConfig;
    
    
    public class EndpointElement : BaseCommunicationConfigurationElement {
        
        public const string DefaultHost = "10.10.1.1";
        
        public const int DefaultPort = 18000;
        
        public const int MaxPort = 65535;
        
        public const int MinPort = 1;
        
        private const string HostPropertyName = "Host";
        
        private const string IPAdressRegEx = "([1-9]\\d{0,2}|0)\\.([1-9]\\d{0,2}|0)\\.([1-9]\\d{0,2}|0)\\.([1-9]\\d{0,2}|0)";
        
        private const string PortPropertyName = "Port";
        
        [ConfigurationProperty(EndpointElement.HostPropertyName, IsRequired=false, DefaultValue="10.10.1.1")]
        [RegexStringValidator("([1-9]\\d{0,2}|0)\\.([1-9]\\d{0,2}|0)\\.([1-9]\\d{0,2}|0)\\.([1-9]\\d{0,2}|0)")]
        public string Host {
            get {
                return ((string)(this[EndpointElement.HostPropertyName]));
            }
            set {
                this[EndpointElement.HostPropertyName] = value;
            }
        }
        
        [ConfigurationProperty(EndpointElement.PortPropertyName, IsRequired=false, DefaultValue=DefaultPort)]
        [IntegerValidator(MinValue=MinPort, MaxValue=MaxPort)]
        public int Port {
            get {
                return ((int)(this[EndpointElement.PortPropertyName]));
            }
            set {
                this[EndpointElement.PortPropertyName] = value;
            }
        }
    }
}

#pragma warning restore 1591
