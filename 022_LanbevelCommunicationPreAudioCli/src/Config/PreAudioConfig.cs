using System.IO;

namespace Lanbevel.Communication.PreAudioClient.Config
{
    using System;
    using System.Xml.Serialization;

    using log4net;

    /// <summary>
    /// Config File class
    /// </summary>
    public class PreAudioConfig
    {
        /// <summary>
        /// Persisted with XmlSerializer, so the type needs a public parameterless constructor and
        /// public read/write properties.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        /// <summary>
        /// XmlSerializer also calls this constructor, so Init defaults stay in place for any
        /// element the file lacks.
        /// </summary>
        public PreAudioConfig()
        {
            Init();
        }


        /// <summary>
        /// the library root path
        /// </summary>
        public string LibRootPath { get; set; }

        /// <summary>
        /// the audio client path
        /// </summary>
        public string AudioClientPath { get; set; }

        /// <summary>
        /// The directory name of files
        /// </summary>
        public string FilesDirName { get; set; }

        /// <summary>
        /// Do file override
        /// </summary>
        public bool DoFileOverride { get; set; }

        /// <summary>
        /// The directory name of packages
        /// </summary>
        public string PackageDirName { get; set; }

        /// <summary>
        /// The directory name of layouts
        /// </summary>
        public string LayoutDirName { get; set; }

        /// <summary>
        /// Should wav files be exported in addition to g.722 files?
        /// </summary>
        public bool DoExportAdditionalWaveFiles { get; set; }

        /// <summary>
        /// Directory where the last export took place (only to save the selection in the export dialog)
        /// </summary>
        public string LastExportPath { get; set; }

        /// <summary>
        /// Save the configuration to a file
        /// </summary>
        /// <returns>true: saving is successful</returns>
        public bool Save()
        {
            return SaveInternal();
        }

        /// <summary>
        /// Load the configuration from a file
        /// </summary>
        /// <returns>The PreAudioConfig from the file</returns>
        public static PreAudioConfig GetConfigFromFile()
        {
            return GetConfigFromFileInternal();
        }

        private static string ConfigFileName = "PreAudioConfig.xml";

        /// <summary>
        /// The file sits in CommonApplicationData\Lanbevel\PreAudioLib, the same folder as the
        /// default LibRootPath. Static members are not serialized.
        /// </summary>
        public static string ConfigFile
        {
            get 
            { 
                return System.IO.Path.Combine(
                        System.IO.Path.Combine(
                                System.IO.Path.Combine(
                                        System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData)
                                       , "Lanbevel")
                               , "PreAudioLib")
                       , ConfigFileName); 
            }
        }

        /// <summary>
        /// Returns false on any failure, such as a missing folder or denied access; this method
        /// does not create the folder.
        /// </summary>
        private bool SaveInternal()
        {
            StreamWriter streamWriter = null;
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(PreAudioConfig));
                streamWriter = new StreamWriter(PreAudioConfig.ConfigFile);
                ser.Serialize(streamWriter, this);
                streamWriter.Close();
                return true;
            }
            catch (Exception)
            {
                if (streamWriter != null)
                    streamWriter.Close();
                return false;
            }
        }

        /// <summary>
        /// Never returns null. A missing, unreadable or malformed file yields a new instance with
        /// Init defaults.
        /// </summary>
        private static PreAudioConfig GetConfigFromFileInternal()
        {
            StreamReader streamReader = null;
            try
            {
                if (File.Exists(PreAudioConfig.ConfigFile))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(PreAudioConfig));
                    streamReader = new StreamReader(PreAudioConfig.ConfigFile);
                    PreAudioConfig cfg = (PreAudioConfig)ser.Deserialize(streamReader);
                    streamReader.Close();
                    if (cfg != null) return cfg;
                }
            }
            catch (Exception)
            {
                if (streamReader != null)
                    streamReader.Close();
            }
            return new PreAudioConfig();
        }

        /// <summary>
        /// Initialization
        /// </summary>
        private void Init()
        {
            // LibRootPath is shared by all users under CommonApplicationData. AudioClientPath is
            // per user under LocalApplicationData.
            LibRootPath = string.Format("{0}\\Lanbevel\\PreAudioLib", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));

            AudioClientPath = string.Format("{0}\\Lanbevel\\PreAudioLib", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            Logger.Debug("PreAudioClient :: _libRootPath = " + LibRootPath);

            // These are bare folder names, not full paths.
            FilesDirName = "files";
            PackageDirName = "packages";
            LayoutDirName = "Layout";
        }
    }
}
