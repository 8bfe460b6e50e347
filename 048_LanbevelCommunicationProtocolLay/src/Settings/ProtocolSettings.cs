using Lanbevel.ComAdapter.Client;
using Lanbevel.Utils.Misc;
using log4net;
using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace Lanbevel.Communication.ProtocolLayer.Settings
{
    /// <summary>
    /// Return false to make the settings file be deleted and recreated.
    /// </summary>
    public delegate bool ProtocolSettingsLoadCheckHandler();

    public static class ProtocolSettings
    {
        private static System.Configuration.Configuration _appConfig;
        private static readonly ILog _log = LogManager.GetLogger("CommunicLowLevel");

        /// <summary>
        /// Static, so the delete-and-reload migration runs at most once per process once it
        /// succeeds.
        /// </summary>
        private static bool configUpdated = false;
        public static event ProtocolSettingsLoadCheckHandler OnLoadWorks;

        public static System.Configuration.Configuration AppConfig { get { return _appConfig; } }

        static ProtocolSettings()
        {
        }

        /// <summary>
        /// Initialize settings
        /// </summary>
        public static void Init()
        {
            ReloadConfiguration(true);
        }

        /// <summary>
        /// Save client settings.
        /// </summary>
        public static void Save()
        {
            // Reloads after saving so AppConfig reflects the file as written.
            _appConfig.Save(ConfigurationSaveMode.Modified, true);
            ReloadConfiguration(false);
        }


        /// <summary>
        /// Get path for server settings.
        /// </summary>
        /// <returns></returns>
        private static string GetServerSettingsPath()
        {
            string serverSettingsFileName = "WCFClientSettings.xml";

            string userConfigDirectory = ApplicationEnvironment.ApplicationLocalAppDataPath;

            string serverSettingsFilePath = Path.Combine(userConfigDirectory, serverSettingsFileName);
            return serverSettingsFilePath;
        }

        /// <summary>
        /// Reload application configuration.
        /// </summary>
        /// <param name="checkMigration">Determines whether configuration files should be updated.</param>
        private static void ReloadConfiguration(bool checkMigration)
        {
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
            fileMap.ExeConfigFilename = GetServerSettingsPath();
            // Opens the per-user WCFClientSettings.xml as the configuration file instead of the
            // executable's config.
            _appConfig = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

            // Version numbers (Major.Minor) have changed or application upgrade or installation!
            // See: http://msdn.microsoft.com/en-us/library/system.configuration.configuration.hasfile.aspx
            if (ComAdapterClientSettings.NeedToBeSaved)
            {
                _appConfig.Save(ConfigurationSaveMode.Modified, true);
            }

            // Version 1.0 auf 1.1 update
            if (ComAdapterClientSettings.RequiresReload)
            {
                // This nested reload runs without the migration check; the outer call still does
                // the check afterwards. Cleared first so the nested reload does not reload again.
                ComAdapterClientSettings.RequiresReload = false;
                ReloadConfiguration(false);
            }

            // Version 1.0 auf 1.1 update
            if (checkMigration && !configUpdated)
            {
                // No handler means the loaded file is accepted as it is.
                if (OnLoadWorks != null && !OnLoadWorks())
                {
                    // Cleared first so the recursive reload does not reload again because of the
                    // flag.
                    ComAdapterClientSettings.RequiresReload = false;

                    try
                    {
                        if (File.Exists(fileMap.ExeConfigFilename))
                        {
                            File.Delete(fileMap.ExeConfigFilename);
                        }

                        configUpdated = true;
                        checkMigration = false;
                    }
                    catch (Exception ex)
                    {
                        _log.Error("Exception in ReloadConfiguration deleting old appConfig.", ex);
                        // Waits a random 100–2000 ms before trying again, which lets a file held
                        // by another process be released; a delete that keeps failing recurses
                        // with the check still on.
                        Thread.Sleep(new Random((int)DateTime.Now.Ticks).Next(100, 2000));
                    }

                    ReloadConfiguration(checkMigration);
                }
            }
        }

        /// <summary>
        /// Returns a log string that can be used in exception messages.
        /// </summary>
        /// <returns>Log string</returns>
        internal static string GetLogString()
        {
            // Reads the whole file; throws if it does not exist.
            return "FilePath: " + _appConfig.FilePath + Environment.NewLine + "Content: " + Environment.NewLine + File.ReadAllText(_appConfig.FilePath);
        }
    }
}
