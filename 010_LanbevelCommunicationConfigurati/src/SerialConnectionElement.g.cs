#pragma warning disable 1591

namespace Lanbevel.Communication.Configuration {
    using System.Configuration;
    using Lanbevel.MultiLanguage;
    using Lanbevel.Utils;
    using Lanbevel.Utils.AppConfig;
    
    
    public class SerialConnectionElement : ConnectionElement {
        
        private const string ProtocolPropertyName = "Protocol";
        
        private const string SerialPropertyName = "Serial";
        
        public SerialConnectionElement(PropertyValidator<string> nameValidator) {
            this.NameValidator = nameValidator;
        }
        
        public SerialConnectionElement() {
        }
        
        [ConfigurationProperty(SerialConnectionElement.ProtocolPropertyName, IsRequired=false, DefaultValue=null)]
        public SerialProtocolElement Protocol {
            get {
                return ((SerialProtocolElement)(this[SerialConnectionElement.ProtocolPropertyName]));
            }
        }
        
        [ConfigurationProperty(SerialConnectionElement.SerialPropertyName, IsRequired=false, DefaultValue=null)]
        public SerialElement Serial {
            get {
                return ((SerialElement)(this[SerialConnectionElement.SerialPropertyName]));
            }
        }
    }
}

#pragma warning restore 1591
