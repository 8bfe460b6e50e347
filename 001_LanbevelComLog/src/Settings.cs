/*
 * Keeps two application-wide settings objects: Current, which is in effect, and Changed, which is
 * a working copy. Both are created on first access with empty sections. Copies between them, and
 * change detection, are done by XML-serialising the whole object, so only the serialisable public
 * state counts. Load replaces Current from an XML file, and Save writes Current to one, by default
 * settings.xml in the per-user application data folder.
 */
using log4net;
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Lanbevel.ComLog
{
    public class Settings
    {
        #region Variables

        private static readonly ILog Logger = LogManager.GetLogger(typeof(Settings));
        private static string settingsPath = Path.Combine(Lanbevel.Utils.Misc.ApplicationEnvironment.ApplicationAppDataPath, "settings.xml");

        public ColorRules ColorRules;
        public General General;
        public Interfaces Interfaces;

        #endregion Variables

        #region Properties

        /// <summary>
        /// Created lazily and filled with empty sections. CopyToChanged should run before editing
        /// so that this copy starts out equal to Current.
        /// </summary>
        public static Settings Changed
        {
            get
            {
                if (settingsInstanceChanged == null)
                {
                    settingsInstanceChanged = new Settings();
                    settingsInstanceChanged.Init();
                }
                return settingsInstanceChanged;
            }
            set
            {
                settingsInstanceChanged = value;
            }
        }

        public static Settings Current
        {
            get
            {
                if (settingsInstance == null)
                {
                    settingsInstance = new Settings();
                    settingsInstance.Init();
                }
                return settingsInstance;
            }
            set
            {
                settingsInstance = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The XML round trip gives a separate deep copy, so editing Changed leaves Current
        /// untouched until CopyToCurrent runs.
        /// </summary>
        public static void CopyToChanged()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                serializer.Serialize(stream, Current);

                stream.Position = 0;

                Changed = serializer.Deserialize(stream) as Settings;
                stream.Close();
            }
        }

        public static void CopyToCurrent()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                serializer.Serialize(stream, Changed);

                stream.Position = 0;

                Current = serializer.Deserialize(stream) as Settings;
                stream.Close();
            }
        }

        /// <summary>
        /// Compares the serialised bytes of both objects. Any difference in a serialised value,
        /// including order, counts as a change.
        /// </summary>
        public static bool HasChanged()
        {
            MemoryStream currentStream = new MemoryStream();
            MemoryStream changedStream = new MemoryStream();

            XmlSerializer serializer = new XmlSerializer(typeof(Settings));
            serializer.Serialize(currentStream, Current);
            serializer.Serialize(changedStream, Changed);

            var result = !currentStream.ToArray().SequenceEqual(changedStream.ToArray());

            currentStream.Close();
            changedStream.Close();

            return result;
        }

        public static void Load()
        {
            Load(settingsPath);
        }

        /// <summary>
        /// A null or empty name falls back to the default path. A missing file or a deserialisation
        /// error is only logged and leaves Current as it was. A loaded object is not passed through
        /// Init, so sections missing from the XML stay null.
        /// </summary>
        public static void Load(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                fileName = settingsPath;

            if (File.Exists(fileName))
            {
                Logger.Info("Loading settings from: " + fileName);

                try
                {
                    using (StreamReader stream = new StreamReader(fileName))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                        Current = serializer.Deserialize(stream) as Settings;
                        stream.Close();
                    }
                }
                catch (Exception e)
                {
                    Logger.Error("Error loading settings: " + e.Message);
                }
            }
            else
            {
                Logger.Error(string.Format("Cannot load settings. File '{0}' does not exist", fileName));
            }
        }

        public static void Save()
        {
            Save(settingsPath);
        }

        /// <summary>
        /// Writes only Current, so edits in Changed must be copied over first. File errors are not
        /// caught here and reach the caller.
        /// </summary>
        public static void Save(string fileName)
        {
            Logger.Info("Saving settings to: " + fileName);

            using (StreamWriter stream = new StreamWriter(fileName))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                serializer.Serialize(stream, Current);
                stream.Close();
            }
        }

        /// <summary>
        /// Gives a new instance non-null sections. Only the lazy getters call it.
        /// </summary>
        private void Init()
        {
            Interfaces = new Interfaces();
            General = new General();
            ColorRules = new ColorRules();
        }

        #endregion Methods

        private static Settings settingsInstance;
        private static Settings settingsInstanceChanged;
    }
}
