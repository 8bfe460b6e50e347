#pragma warning disable 1591

namespace Lanbevel.Communication.Configuration {
    using System;
    using System.Configuration;
    using System.Linq;
    using System.Text;
    using Lanbevel.MultiLanguage;
    using Lanbevel.Utils;
    using Lanbevel.Utils.AppConfig;
    
    
    /// <summary>
    ///  A Collection for elements for connections. Provides hashcode functions for that class. 
    /// </summary>
    public abstract class BaseCommunicationConfigurationElementCollection<TElement> : Lanbevel.Utils.AppConfig.GenericConfigurationElementCollection<TElement> where TElement : Lanbevel.Utils.AppConfig.BaseConfigurationElement {
        
        public override int GetHashCode() {
            var result = new StringBuilder(this.GetType().FullName);
            foreach (var configProperty in Properties.Cast<ConfigurationProperty>().OrderBy(x => x.Name)) {
                result.Append(configProperty.Name).Append(this[configProperty].GetHashCode());
            }
            result.Append("Count").Append(this.Count);
            foreach (var element in this.Cast<object>().OrderBy(x => x == null ? 0 : x.GetHashCode())) {
                result.Append(element.GetHashCode());
            }
            return result.ToString().GetHashCode();
        }
    }
}

#pragma warning restore 1591
