/*
 * Holds the shared Configuration for the client. Assigning it loads the connection settings
 * section, asks ServiceModelProperties to insert default endpoints, and sets flags that tell the
 * caller whether to save and assign again. When defaults are inserted, the setter returns early
 * with both flags set, so the caller must save and then assign the same configuration again to
 * finish setup.
 */
namespace Lanbevel.ComAdapter.Client
{
    using System.Configuration;
    using System.ServiceModel.Configuration;

    /// <summary>
    /// Handles the configuration changes persistence
    /// </summary>
    public static class ComAdapterClientSettings
    {
        private static Configuration appConfig;

        /// <summary>
        /// Gets or sets the configuration to use for reading / saving configuration changes done by the user.
        /// </summary>
        public static Configuration Configuration
        {
            get
            {
                return appConfig;
            }

            internal set
            {
                // Both flags are cleared first so that each assignment reports only its own
                // changes.
                RequiresReload = false;
                NeedToBeSaved = false;

                appConfig = value;

                // Read before the default check, so this is set even on the early return. It is
                // null when the section is absent.
                ConnectionSettings = (ConnectionSettingsSection)appConfig.Sections[ConnectionSettingsSection.SectionName];

                // Check if default configuration needs to be inserted
                if (ServiceModelProperties.CheckDefaultConfiguration(appConfig))
                {
                    NeedToBeSaved = true;
                    RequiresReload = true;
                    // Returning here skips both ServiceModelProperties and the default section
                    // until the next assignment.
                    return;
                }

                ServiceModelProperties = new ServiceModelProperties(appConfig);

                if (ConnectionSettings == null)
                {
                    // saving default configuration
                    ConnectionSettings = new ConnectionSettingsSection();
                    appConfig.Sections.Add(ConnectionSettingsSection.SectionName, ConnectionSettings);
                    // ForceSave writes the new section even though it holds only default values.
                    ConnectionSettings.SectionInformation.ForceSave = true;
                    NeedToBeSaved = true;
                }
            }
        }

        /// <summary>Gets the service model section</summary>
        public static ServiceModelSectionGroup ServiceModelSection
        {
            get
            {
                return ServiceModelSectionGroup.GetSectionGroup(appConfig);
            }
        }

        public static bool NeedToBeSaved { get; set; }

        public static bool RequiresReload { get; set; }

        internal static ConnectionSettingsSection ConnectionSettings { get; private set; }

        private static ServiceModelProperties ServiceModelProperties { get; set; }
    }
}
