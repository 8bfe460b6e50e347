#pragma warning disable 1591

namespace Lanbevel.Communication.Configuration {
    using System.Configuration;
    using Lanbevel.MultiLanguage;
    using Lanbevel.Utils;
    using Lanbevel.Utils.AppConfig;
    
    
    public class ReservedBytesAfterStxElement : BaseCommunicationConfigurationElement {
        
        public const byte DefaultCount = 1;
        
        public const byte DefaultReservedByte = 0;
        
        private const string CountPropertyName = "Count";
        
        private const string ReservedBytePropertyName = "ReservedByte";
        
        [ConfigurationProperty(ReservedBytesAfterStxElement.CountPropertyName, IsRequired=false, DefaultValue=DefaultCount)]
        public byte Count {
            get {
                return ((byte)(this[ReservedBytesAfterStxElement.CountPropertyName]));
            }
            set {
                this[ReservedBytesAfterStxElement.CountPropertyName] = value;
            }
        }
        
        [ConfigurationProperty(ReservedBytesAfterStxElement.ReservedBytePropertyName, IsRequired=false, DefaultValue=DefaultReservedByte)]
        public byte ReservedByte {
            get {
                return ((byte)(this[ReservedBytesAfterStxElement.ReservedBytePropertyName]));
            }
            set {
                this[ReservedBytesAfterStxElement.ReservedBytePropertyName] = value;
            }
        }
    }
}

#pragma warning restore 1591
