/*
 * Keeps one process-wide AppSettings object and loads or saves it as XML. ReadSettings first tries
 * the shared application-data folder, then the program's startup folder. A location that throws
 * leaves Settings unchanged, so if both fail the field defaults in AppSettings remain.
 * WriteSettings stamps the executing assembly's version into ProgramVersion and writes only to the
 * shared folder, creating it if needed. ReadSettings swaps the object reference, so it should run
 * before other code takes hold of Settings.
 */
using Lanbevel.Utils.ExtensionMethods;
using log4net;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace IPStationConfig.IPStation
{
    /// <summary>
    /// Global Settings Class
    /// </summary>
    public class Global
    {

        //-------------------------------------------------------------------------------
        // Members

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// ReadSettings replaces this instance outright, so a reference cached before a read keeps
        /// pointing at the old object.
        /// </summary>
        public static AppSettings Settings = new AppSettings();

        private static string _ProductKey = "";
        public static string ProductKey
        {
            get => _ProductKey;
            set => _ProductKey = value;
        }

        //-------------------------------------------------------------------------------
        // methods


        // --------------------------------------------------------
        /// <summary>
        /// Read stored application settings.
        /// </summary>
        public static void ReadSettings()
        {
            string path = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Lanbevel", "IPStationConfig");
            // The leading backslash is needed because the name is joined to the folder by plain
            // string concatenation, not Path.Combine.
            string filename = "\\settings.xml";

            // read from application data
            try
            {
                log.Debug("ReadSettings() from " + path + filename);
                // Create an XmlSerializer for objects of type AppSettings
                XmlSerializer serializer = new XmlSerializer(typeof(AppSettings));
                using (StreamReader reader = new StreamReader(path + filename))
                {
                    Settings = serializer.Deserialize(reader) as AppSettings;
                }
                // Returning here skips the startup-folder fallback once the shared copy has
                // loaded.
                return;
            }
            catch
            {
                // Any failure, such as a missing file or malformed XML, falls through to the
                // second location.
                log.Info("Cannot load user settings! Trying local settings...");
            }

            // read from local application path.
            path = Application.StartupPath;
            // Failures at this location are swallowed silently, leaving Settings as it was.
            try
            {
                log.Debug("ReadSettings() from " + path + filename);
                // Create an XmlSerializer for objects of type AppSettings
                XmlSerializer serializer = new XmlSerializer(typeof(AppSettings));
                using (StreamReader reader = new StreamReader(path + filename))
                {
                    Settings = serializer.Deserialize(reader) as AppSettings;
                }
            }
            catch
            {
            }
        }

        // --------------------------------------------------------
        /// <summary>
        /// Write stored application settings.
        /// </summary>
        public static void WriteSettings()
        {
            // update some internals before saving
            Settings.ProgramVersion = System.Reflection.Assembly.GetExecutingAssembly().GetVersion(Lanbevel.Utils.ExtensionMethods.VersionType.MajorMinorFixBuild);
            // Uses the same folder and file name as ReadSettings, so a saved file is what the
            // first read attempt finds.
            string path = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Lanbevel", "IPStationConfig");
            string filename = "\\settings.xml";

            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                log.Debug("WriteSettings() to " + path + filename);
                // Construct an instance of the XmlSerializer with the type
                // of object that is being deserialized.
                XmlSerializer mySerializer = new XmlSerializer(typeof(AppSettings));
                using (StreamWriter writer = new StreamWriter(path + filename))
                {
                    mySerializer.Serialize(writer, Settings);
                }

            }
            catch (Exception ex)
            {
                // The error is shown to the user instead of being thrown, so the caller carries on
                // after a failed save.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Cannot save settings!");
            }

        }

    }
}
