#pragma warning disable 1591

namespace Lanbevel.Communication.Configuration {
    using System.Configuration;
    using Lanbevel.MultiLanguage;
    using Lanbevel.Utils;
    using Lanbevel.Utils.AppConfig;
    
    
    public class IdleElement : BaseCommunicationConfigurationElement {
        
        public const int DefaultInterval = 60000;
        
        public const int DefaultResponseTimeout = 3000;
        
        public const int MaxInterval = 300000;
        
        public const int MaxResponseTimeout = 60000;
        
        public const int MinInterval = 500;
        
        public const int MinResponseTimeout = 500;
        
        private const string IntervalPropertyName = "Interval";
        
        private const string ResponseTimeoutPropertyName = "ResponseTimeout";
        
        [ConfigurationProperty(IdleElement.IntervalPropertyName, IsRequired=false, DefaultValue=DefaultInterval)]
        [IntegerValidator(MinValue=MinInterval, MaxValue=MaxInterval)]
        public int Interval {
            get {
                return ((int)(this[IdleElement.IntervalPropertyName]));
            }
            set {
                this[IdleElement.IntervalPropertyName] = value;
            }
        }
        
        [ConfigurationProperty(IdleElement.ResponseTimeoutPropertyName, IsRequired=false, DefaultValue=DefaultResponseTimeout)]
        [IntegerValidator(MinValue=MinResponseTimeout, MaxValue=MaxResponseTimeout)]
        public int ResponseTimeout {
            get {
                return ((int)(this[IdleElement.ResponseTimeoutPropertyName]));
            }
            set {
                this[IdleElement.ResponseTimeoutPropertyName] = value;
            }
        }
    }
}

#pragma warning restore 1591
