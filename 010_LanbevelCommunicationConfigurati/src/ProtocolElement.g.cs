#pragma warning disable 1591

namespace Lanbevel.Communication.Configuration {
    using System.Configuration;
    using Lanbevel.MultiLanguage;
    using Lanbevel.Utils;
    using Lanbevel.Utils.AppConfig;
    
    
    public abstract class ProtocolElement : BaseCommunicationConfigurationElement {
        
        public const byte DefaultAck = 6;
        
        public const byte DefaultEtx = 3;
        
        public const byte DefaultNak = 21;
        
        public const byte DefaultStx = 2;
        
        private const string AckPropertyName = "Ack";
        
        private const string EtxPropertyName = "Etx";
        
        private const string NakPropertyName = "Nak";
        
        private const string StxPropertyName = "Stx";
        
        [ConfigurationProperty(ProtocolElement.AckPropertyName, IsRequired=false, DefaultValue=DefaultAck)]
        public byte Ack {
            get {
                return ((byte)(this[ProtocolElement.AckPropertyName]));
            }
            set {
                this[ProtocolElement.AckPropertyName] = value;
            }
        }
        
        [ConfigurationProperty(ProtocolElement.EtxPropertyName, IsRequired=false, DefaultValue=DefaultEtx)]
        public byte Etx {
            get {
                return ((byte)(this[ProtocolElement.EtxPropertyName]));
            }
            set {
                this[ProtocolElement.EtxPropertyName] = value;
            }
        }
        
        [ConfigurationProperty(ProtocolElement.NakPropertyName, IsRequired=false, DefaultValue=DefaultNak)]
        public byte Nak {
            get {
                return ((byte)(this[ProtocolElement.NakPropertyName]));
            }
            set {
                this[ProtocolElement.NakPropertyName] = value;
            }
        }
        
        [ConfigurationProperty(ProtocolElement.StxPropertyName, IsRequired=false, DefaultValue=DefaultStx)]
        public byte Stx {
            get {
                return ((byte)(this[ProtocolElement.StxPropertyName]));
            }
            set {
                this[ProtocolElement.StxPropertyName] = value;
            }
        }
    }
}

#pragma warning restore 1591
