/*
 * Holds the message-layer settings (retry count, timeouts and when unknown-message events fire)
 * and persists them as XML in the application's local data folder, wrapped in
 * MsgLayerSettingsRoot. Load returns defaults when no file exists, and Save deletes the file when
 * the values equal the defaults. An instance created while the file exists watches it; a change
 * reloads the file, compares it and copies changed values before raising OnChanged.
 */
using System;
using System.Xml.Serialization;
using System.IO;

using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.Contract;
using Lanbevel.Utils.Misc;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Wrapper that gives the serialized XML a root element around the settings.
    /// </summary>
    public class MsgLayerSettingsRoot
    {
        private MsgLayerSettings child;

        public MsgLayerSettingsRoot() { }

        public MsgLayerSettings MsgLayerSettings
        {
            get { return child; }
            set { child = value; }
        }
    }
    public class MsgLayerSettings : IMsgLayerSettings, IComparable<IMsgLayerSettings>
    {
        private const string FILENAME = "MsgLayerSettings.xml";

        private UnknownMsgEvent unknownMsgRecEvent;

        private FileSystemWatcher fsw;

        public event SettingsChangedEventHandler OnChanged;

        #region ctor/dtor
        /// <summary>
        /// XmlSerializer also calls this constructor. A deserialized instance therefore starts from
        /// the defaults and may already watch the file before its properties are overwritten.
        /// </summary>
        public MsgLayerSettings()
        {
            Default();

            WatchOnFile();
        }
        #endregion

        #region IMsgLayerSettings Members

        public int Retries { get; set; }

        public int CommandTimeout { get; set; }

        public int DefaultCommandTimeout { get; set; }

        public UnknownMsgEvent FireUnknownMsgReceiveEvent
        {
            get
            {
                return unknownMsgRecEvent;
            }
            set
            {
                unknownMsgRecEvent = value;
            }
        }
        #endregion 

        #region FileSystemEventhandler
        private void fsw_Changed(object sender, FileSystemEventArgs e)
        {
            MsgLayerSettings newSettings;
            try
            {
                newSettings = Load();
            }
            catch (Exception)
            {
                // The file is still being written; the end of the write raises the event again.
                return;
            }
            // The loaded copy is only compared, so it does not watch the file as well.
            if (newSettings.fsw != null)
            {
                newSettings.fsw.Dispose();
            }
            // OnChanged fires on any compared difference, although UpdateSettings copies only
            // FireUnknownMsgReceiveEvent.
            if (newSettings.CompareTo(this) != 0)
            {
                UpdateSettings(newSettings);
                if (OnChanged != null)
                {
                    OnChanged();
                }
            }
        }
        #endregion 

        #region load and save
        public static MsgLayerSettings Load()
        {
            // Deserialization errors propagate to the caller. The WatchOnFile call on the loaded
            // instance has no effect if its constructor already created a watcher.
            string filename = Path.Combine(GetDirectory(), FILENAME);
            if (File.Exists(filename))
            {
                XmlSerializer reader = new XmlSerializer(typeof(MsgLayerSettingsRoot));
                StreamReader file = new StreamReader(filename);
                MsgLayerSettingsRoot Root = (MsgLayerSettingsRoot)reader.Deserialize(file);
                file.Close();
                Root.MsgLayerSettings.WatchOnFile();
                return Root.MsgLayerSettings;
            }
            else
            {
                return new MsgLayerSettings();
            }
        }

        public static void Save(MsgLayerSettings settings)
        {
            string filename = Path.Combine(GetDirectory(), FILENAME);

            // A fresh default instance is the baseline for deciding whether a file is needed at
            // all.
            MsgLayerSettings defSettings = new MsgLayerSettings();
            if ((settings == null) || (defSettings.CompareTo(settings) == 0))
            {
                // dann wird keine Datei benötigt
                // eine eventuell existierende Datei löschen
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }
            }
            else
            {
                if (File.Exists(filename) == false)
                {
                    File.Create(filename).Close();
                }
                MsgLayerSettingsRoot Root = new MsgLayerSettingsRoot();
                Root.MsgLayerSettings = settings;
                StreamWriter file = new StreamWriter(filename);
                XmlSerializer writer = new XmlSerializer(typeof(MsgLayerSettingsRoot));
                writer.Serialize(file, Root);
                file.Close();
            }
        }

        private static string GetDirectory()
        {
            return ApplicationEnvironment.ApplicationLocalAppDataPath;
        }
        #endregion 

        #region misc methods
        internal void UpdateSettings(IMsgLayerSettings settings)
        {
            FireUnknownMsgReceiveEvent = settings.FireUnknownMsgReceiveEvent;
        }

        /// <summary>
        /// Starts at most one watcher per instance, and only if the file already exists, so
        /// settings created without a file are never watched.
        /// </summary>
        private void WatchOnFile()
        {
            if (fsw == null)
            {
                if (File.Exists(Path.Combine(GetDirectory(), FILENAME)))
                {
                    fsw = new FileSystemWatcher(GetDirectory(), FILENAME);
                    fsw.Changed += new FileSystemEventHandler(fsw_Changed);
                    fsw.EnableRaisingEvents = true;
                }
            }
        }

        private void Default()
        {
            // These values are also the baseline Save compares against.
            Retries = 3;
            CommandTimeout = 500;
            DefaultCommandTimeout = 500;
            unknownMsgRecEvent = UnknownMsgEvent.FireOnErrorOrTimeout;
        }
        #endregion

        public int CompareTo(IMsgLayerSettings other)
        {
            // Returns 1 for any difference in the four values and 0 when all of them match. No
            // ordering is defined, so only a comparison with 0 is meaningful.
            if (Retries != other.Retries)
            {
                return 1;
            }
            if (CommandTimeout != other.CommandTimeout)
            {
                return 1;
            }
            if (DefaultCommandTimeout != other.DefaultCommandTimeout)
            {
                return 1;
            }
            if (FireUnknownMsgReceiveEvent != other.FireUnknownMsgReceiveEvent)
            {
                return 1;
            }
            return 0;
        }
    }
}
