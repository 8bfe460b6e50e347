/*
 * Opens the settings file in the common application data folder as the configuration the editor
 * works on, keeps it in a static field and hands out its service model section group. Loading runs
 * once in the static constructor and again after each Save, and each load makes sure the
 * ComHubConfig client endpoint exists.
 */
using System.Configuration;
using System.IO;
using System.ServiceModel.Configuration;
using Lanbevel.Utils.Misc;
using Lanbevel.Utils.ServiceModel;

namespace Lanbevel.Communication.Configuration.Editor
{
    public class ServiceModelSectionProvider : IServiceModelSectionProvider
    {
        private static System.Configuration.Configuration _appConfig;
        private const string DebugConfigFile = "debugEditor.config";

        private static string SettingsPath
        {
            get { return Path.Combine(ApplicationEnvironment.ApplicationCommonAppDataPath, "settings.ComADAPTMANAGER.xml"); }
        }

        static ServiceModelSectionProvider()
        {
            ReloadConfiguration();
        }

        public static void Save()
        {
            _appConfig.Save(ConfigurationSaveMode.Modified, true);
            // Reloading after the write produces fresh configuration objects and points
            // ServiceModelProperties.Source at them again.
            ReloadConfiguration();
        }

        private static void ReloadConfiguration()
        {
            _appConfig = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap
            {
                ExeConfigFilename = SettingsPath
            }, ConfigurationUserLevel.None);
            ServiceModelProperties.CheckDefaultConfiguration(_appConfig);
        }

        public ServiceModelSectionGroup ServiceModelSection
        {
            get { return ServiceModelSectionGroup.GetSectionGroup(_appConfig); }
        }
    }
}
