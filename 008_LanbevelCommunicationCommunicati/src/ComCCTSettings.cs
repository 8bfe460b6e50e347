using Lanbevel.Communication.MessageLayer;
using Lanbevel.Utils.Misc;
using log4net;
using System;
using System.IO;
using System.Xml.Serialization;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Class to define Settings to use by the Communication CCT interface
    /// </summary>
    public class ComCCTSettings
    {
        private const string FILENAME = "ComCCTSettings.config";
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(ComCCTSettings));

        #region Properties

        /// <summary>
        /// Name of the connection
        /// </summary>
        public string Connection { get; set; }

        /// <summary>
        /// Sets the exclusive mode
        /// </summary>
        public bool Exclusive { get; set; }

        /// <summary>
        /// Sets sftp settings
        /// </summary>
        public SftpSettings SftpSettings { get; set; }

        /// <summary>
        /// Gets or sets the current network interface which is connected to the device
        /// </summary>
        public string CurrentNetworkInterface { get; set; }

        #endregion Properties

        #region Static Methods

        /// <summary>
        /// Loads the ComCCT settings from the serialized file
        /// </summary>
        /// <returns>Returns the current ComCCT Settings</returns>
        public static ComCCTSettings Load()
        {
            // The file lives in the per-user local application data folder, so each Windows user
            // keeps separate settings.
            string file = Path.Combine(GetDirectory(), FILENAME);
            FileInfo fileInfo = new FileInfo(file);

            // A missing or zero-length file yields defaults without touching the serializer, which
            // would throw on an empty stream.
            if (!fileInfo.Exists || fileInfo.Length <= 0)
            {
                return GetDefaultConfig();
            }

            ComCCTSettings settings = null;

            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ComCCTSettings));
                // If Deserialize throws, Close below is skipped and the reader stays open until it
                // is finalized.
                StreamReader reader = new StreamReader(file);

                settings = (ComCCTSettings)xmlSerializer.Deserialize(reader);

                reader.Close();
            }
            catch (Exception ex)
            {
                // Any read or parse failure falls back to defaults, so Load always returns a
                // usable object and never throws for a bad file.
                Logger.Fatal("ComCCTSettings configuration file could not be loaded. Using default configuration instead.", ex);
                settings = GetDefaultConfig();
            }

            // specific settings are initialized to their default values if not existing yet.
            if (settings.SftpSettings == null)
            {
                // Files written before SftpSettings existed deserialize with it null; filling it
                // here lets callers use it without a null check.
                settings.SftpSettings = new SftpSettings();
            }

            return (settings);
        }

        /// <summary>
        /// Saves the ComCCTSettings to a serialized file
        /// </summary>
        /// <param name="settings">Settings to be stored into the serialized file</param>
        public static void Save(ComCCTSettings settings, bool destructorCall)
        {
            // Non-short-circuit & evaluates both sides, so a null Connection throws here even when
            // destructorCall is false.
            if (settings.Connection.Contains("_TEMP") & destructorCall)
            {
                /* delete the _TEMP settings it could cause problems to keep these temporary settings
                 * during power cycle */
                settings.Connection = String.Empty;
                // Only a "_TEMP" connection saved from a destructor call is cleared, so a
                // temporary connection is not restored on the next Load.
                settings.Exclusive = false;
                // reset the CurrentNetworkInterface
                settings.CurrentNetworkInterface = String.Empty;
            }

            // Gets the serialized file
            string file = Path.Combine(GetDirectory(), FILENAME);
            if (!File.Exists(file))
            {
                // Create returns an open stream; it is closed at once so the StreamWriter below
                // can open the same file.
                File.Create(file).Close();
            }

            try
            {
                // Writes the XML file
                StreamWriter writer = new StreamWriter(file);

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ComCCTSettings));

                // The StreamWriter truncates the file, so a failure during Serialize can leave it
                // empty or partial; Load then falls back to defaults.
                xmlSerializer.Serialize(writer, settings);

                writer.Close();
            }
            catch (Exception ex)
            {
                // Save failures are only logged; the caller gets no signal that the settings were
                // not persisted.
                Logger.Fatal("ComCCTSettings.Save(): Configuration file could not be saved.", ex);
            }
        }

        /// <summary>
        /// Defines the default configuration
        /// </summary>
        /// <returns>Gets a ComCCTSettings with the default configuration</returns>
        private static ComCCTSettings GetDefaultConfig()
        {
            ComCCTSettings defaultSettings = new ComCCTSettings();

            defaultSettings.DefaultSettings();

            return defaultSettings;
        }

        /// <summary>
        /// Gets the application local app data path
        /// </summary>
        private static string GetDirectory()
        {
            return (ApplicationEnvironment.ApplicationLocalAppDataPath);
        }

        /// <summary>
        /// Assigns the default values to the different parameters of the class
        /// </summary>
        private void DefaultSettings()
        {
            // "ICX_IP_1" is the connection name selected on first start or after a failed load.
            Connection = "ICX_IP_1";
            Exclusive = false;
            SftpSettings = new SftpSettings();
            CurrentNetworkInterface = String.Empty;
        }

        #endregion Static Methods
    }
}
