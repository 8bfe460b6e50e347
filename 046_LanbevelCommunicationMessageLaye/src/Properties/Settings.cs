/*
 * Exposes two application-scoped web service addresses through one shared, thread-synchronized
 * settings instance; each property reads its value by name from the settings store, which takes
 * the configuration file entry when present and the DefaultSettingValue otherwise.
 */
using System.Configuration;

namespace Lanbevel.Communication.MessageLayer.Properties {
    /// <summary>
    /// The addresses of the licence-server web services; a host's configuration file
    /// (applicationSettings) points them elsewhere.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase {
        /// <summary>
        /// Synchronized wraps the single instance so that reads from several threads are
        /// serialized.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("http://licensing.example/LicenseService/Transaction.asmx")]
        public string Lanbevel_Communication_LicenseAdminAddIn_LicenseServer_Transaction_Transaction {
            // The indexer key must equal the property name exactly, or the lookup throws.
            get { return (string)this["Lanbevel_Communication_LicenseAdminAddIn_LicenseServer_Transaction_Transaction"]; }
        }

        [ApplicationScopedSetting]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("http://licensing.example/LicenseService/TransactionSecure.asmx")]
        public string Lanbevel_Communication_LicenseAdminAddIn_LicenseServer_TransactionSecure_TransactionSecure {
            get { return (string)this["Lanbevel_Communication_LicenseAdminAddIn_LicenseServer_TransactionSecure_TransactionSecure"]; }
        }
    }
}
