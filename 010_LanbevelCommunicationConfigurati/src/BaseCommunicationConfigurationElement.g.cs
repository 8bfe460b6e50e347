#pragma warning disable 1591

namespace Lanbevel.Communication.Configuration {
    using System.Configuration;
    using System.Linq;
    using System.Text;
    using Lanbevel.MultiLanguage;
    using Lanbevel.Utils;
    using Lanbevel.Utils.AppConfig;
    
    
    public abstract class BaseCommunicationConfigurationElement : Lanbevel.Utils.AppConfig.BaseConfigurationElement {
        
        public override int GetHashCode() {
            var result = new StringBuilder(this.GetType().FullName);
            foreach (var propertyItem in Properties.Cast<ConfigurationProperty>().OrderBy(x => x.Name)) {
                result.Append(propertyItem.Name).Append(this[propertyItem] != null ? this[propertyItem].GetHashCode() : 0);
            }
            return result.ToString().GetHashCode();
        }
    }
}

#pragma warning restore 1591
