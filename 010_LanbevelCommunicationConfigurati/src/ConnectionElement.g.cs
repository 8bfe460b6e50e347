#pragma warning disable 1591

namespace Lanbevel.Communication.Configuration {
    using System.Configuration;
    using Lanbevel.MultiLanguage;
    using Lanbevel.Utils;
    using Lanbevel.Utils.AppConfig;
    
    
    public abstract class ConnectionElement : BaseCommunicationConfigurationElement {
        
        public const bool DefaultAutoActivate = false;
        
        public const bool DefaultDisabled = false;
        
        public const int DefaultQueueInterval = 200;
        
        public const int DefaultRetries = 2;
        
        public const int DefaultTimeout = 1000;
        
        public const string DefaultWatchdogInput = "";
        
        public const int MaxIdleInterval = 300000;
        
        public const int MaxIdleResponse = 60000;
        
        public const int MaxQueueInterval = 2000;
        
        public const int MaxRetries = 10;
        
        public const int MaxTimeout = 10000;
        
        public const int MinIdleInterval = 1000;
        
        public const int MinIdleResponse = 500;
        
        public const int MinQueueInterval = 0;
        
        public const int MinRetries = 0;
        
        public const int MinTimeout = 1;
        
        private const string AutoActivatePropertyName = "AutoActivate";
        
        private const string DisabledPropertyName = "Disabled";
        
        private const string NamePropertyName = "Name";
        
        private const string QueueIntervalPropertyName = "QueueInterval";
        
        private const string RetriesPropertyName = "Retries";
        
        private const string TimeoutPropertyName = "Timeout";
        
        private const string WatchdogInputName = "WatchdogInput";
        
        protected PropertyValidator<string> NameValidator {
            get;
            set;
        }
        
        [ConfigurationProperty(ConnectionElement.AutoActivatePropertyName, IsRequired=false, DefaultValue=false)]
        public bool AutoActivate {
            get {
                return ((bool)(this[ConnectionElement.AutoActivatePropertyName]));
            }
            set {
                this[ConnectionElement.AutoActivatePropertyName] = value;
            }
        }
        
        [ConfigurationProperty(ConnectionElement.DisabledPropertyName, IsRequired=true, DefaultValue=false)]
        public bool Disabled {
            get {
                return ((bool)(this[ConnectionElement.DisabledPropertyName]));
            }
            set {
                this[ConnectionElement.DisabledPropertyName] = value;
            }
        }
        
        [ConfigurationProperty(ConnectionElement.NamePropertyName, IsKey=true)]
        public string Name {
            get {
                return ((string)(this[ConnectionElement.NamePropertyName]));
            }
            set {
                if ((this.Name != value)) {
                    if ((this.NameValidator != null)) {
                        PropertyValidationResult validationResult;
                        if ((validationResult = this.NameValidator.Validate(value)).IsValid == false) {
                            switch (validationResult.Reason) {
                                case ValidationFailReason.AlreadyAdded:
                                    throw new ConfigurationErrorsException(MultiLang.Text("ConnectionElement.NameAllReadyAdded", value));
                                case ValidationFailReason.EmptyStrings:
                                    throw new ConfigurationErrorsException(MultiLang.Text("ConnectionElement.EmptyNameNotAllowed", value));
                                default:
                                    throw new ConfigurationErrorsException();
                            }
                        }
                    }
                    this[ConnectionElement.NamePropertyName] = value;
                    RaisePropertyChanged(ConnectionElement.NamePropertyName);
                }
            }
        }
        
        [ConfigurationProperty(ConnectionElement.QueueIntervalPropertyName, IsRequired=false, DefaultValue=DefaultQueueInterval)]
        [IntegerValidator(MinValue=MinQueueInterval, MaxValue=MaxQueueInterval)]
        public int QueueInterval {
            get {
                return ((int)(this[ConnectionElement.QueueIntervalPropertyName]));
            }
            set {
                this[ConnectionElement.QueueIntervalPropertyName] = value;
            }
        }
        
        [ConfigurationProperty(ConnectionElement.WatchdogInputName, IsRequired=false, DefaultValue="")]
        public string RespondToWatchdogInput {
            get {
                return ((string)(this[ConnectionElement.WatchdogInputName]));
            }
            set {
                this[ConnectionElement.WatchdogInputName] = value;
            }
        }
        
        [ConfigurationProperty(ConnectionElement.RetriesPropertyName, IsRequired=false, DefaultValue=DefaultRetries)]
        [IntegerValidator(MinValue=MinRetries, MaxValue=MaxRetries)]
        public int Retries {
            get {
                return ((int)(this[ConnectionElement.RetriesPropertyName]));
            }
            set {
                this[ConnectionElement.RetriesPropertyName] = value;
            }
        }
        
        [ConfigurationProperty(ConnectionElement.TimeoutPropertyName, IsRequired=false, DefaultValue=DefaultTimeout)]
        [IntegerValidator(MinValue=MinTimeout, MaxValue=MaxTimeout)]
        public int Timeout {
            get {
                return ((int)(this[ConnectionElement.TimeoutPropertyName]));
            }
            set {
                this[ConnectionElement.TimeoutPropertyName] = value;
            }
        }
    }
}

#pragma warning restore 1591
