using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Lanbevel.Support.Logging;
using Lanbevel.Support.Metro.Styles;
using MyToolkit.Model;

namespace Lanbevel.TS.rcis_ctl
{
    /// <summary>
    /// The GUI's settings, an XML file in the program's folder of the user's application data (the
    /// folder of its temp directories). User names and passwords are kept encrypted with
    /// SecretPassPhrase.
    /// </summary>
    public static class Settings
    {
        public static readonly string SettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Lanbevel", "TS", Assembly.GetEntryAssembly().GetName().Name);
        public static readonly string SettingsFile = "settings.xml";

        /// <summary>
        /// This build's own phrase: credentials saved by another build do not decrypt.
        /// </summary>
        public static readonly string SecretPassPhrase = "rcis_ctl settings";

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(SettingsData));

        public static SettingsData Data { get; private set; } = new SettingsData();

        /// <summary>
        /// Reads the file; without one, or with one that cannot be read, the settings stay as they
        /// are. With writeBack the settings are then written, which makes the file (and its
        /// folder, which the main window watches) on the first start. The watcher reads without
        /// it, as writing would wake the watcher again.
        /// </summary>
        public static void Read(bool writeBack = true)
        {
            try
            {
                string file = Path.Combine(SettingsPath, SettingsFile);
                if (File.Exists(file))
                {
                    using (FileStream stream = File.OpenRead(file))
                    {
                        Data = (SettingsData)serializer.Deserialize(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Exception(null, ex);
            }
            if (writeBack)
            {
                Write();
            }
        }

        public static void Write()
        {
            try
            {
                Directory.CreateDirectory(SettingsPath);
                using (FileStream stream = File.Create(Path.Combine(SettingsPath, SettingsFile)))
                {
                    serializer.Serialize(stream, Data);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(null, ex);
            }
        }
    }

    /// <summary>
    /// What the settings file holds, bound to the login and the settings flyout.
    /// </summary>
    public class SettingsData : ObservableObject
    {
        string host = string.Empty;
        string username = StringCipherV2.Encrypt(SshConnection.Instance.VirtuoSisDefaultUsername, Settings.SecretPassPhrase);
        string password = string.Empty;
        bool rememberCredentials = true;
        string timeout = "5";
        string puttyExe = string.Empty;
        string winScpExe = string.Empty;
        string fileZillaExe = string.Empty;
        string ipv6ScanInterface = string.Empty;
        int ipv6ScanTimeout = 2000;
        int traceMaxFileSizeMB = 100;
        int monitorInterval = 30;
        string accent = Styles.defaultAccent;
        string theme = Styles.defaultTheme;

        public string Host
        {
            get { return host; }
            set { Set(ref host, value); }
        }

        /// <summary>
        /// The user name in plain text; Username holds it encrypted and is what the file keeps.
        /// </summary>
        [XmlIgnore]
        public string UsernameCrypt
        {
            get { return StringCipherV2.Decrypt(username, Settings.SecretPassPhrase); }
            set { Set(ref username, StringCipherV2.Encrypt(value, Settings.SecretPassPhrase)); }
        }

        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        [XmlIgnore]
        public string PasswordCrypt
        {
            get { return StringCipherV2.Decrypt(password, Settings.SecretPassPhrase); }
            set { Set(ref password, StringCipherV2.Encrypt(value, Settings.SecretPassPhrase)); }
        }

        /// <summary>
        /// Written to the file only while RememberCredentials is set.
        /// </summary>
        public string Password
        {
            get { return RememberCredentials ? password : string.Empty; }
            set { password = value; }
        }

        public bool RememberCredentials
        {
            get { return rememberCredentials; }
            set { Set(ref rememberCredentials, value); }
        }

        public ObservableCollection<SavedSession> SavedSessions { get; set; } = new ObservableCollection<SavedSession>();

        /// <summary>
        /// The main window's WINDOWPLACEMENT as XML.
        /// </summary>
        public string MainWindowPlacement { get; set; }

        /// <summary>
        /// Seconds to wait for the SSH login.
        /// </summary>
        public string Timeout
        {
            get { return timeout; }
            set { Set(ref timeout, value); }
        }

        public string PuttyExe
        {
            get { return puttyExe; }
            set { Set(ref puttyExe, value); }
        }

        public string WinScpExe
        {
            get { return winScpExe; }
            set { Set(ref winScpExe, value); }
        }

        public string FileZillaExe
        {
            get { return fileZillaExe; }
            set { Set(ref fileZillaExe, value); }
        }

        /// <summary>
        /// The friendly name of the one interface the IPv6 scan uses; empty scans all.
        /// </summary>
        public string Ipv6ScanInterface
        {
            get { return ipv6ScanInterface; }
            set { Set(ref ipv6ScanInterface, value); }
        }

        /// <summary>
        /// Milliseconds the IPv6 scan listens for answers on each interface.
        /// </summary>
        public int Ipv6ScanTimeout
        {
            get { return ipv6ScanTimeout; }
            set { Set(ref ipv6ScanTimeout, value); }
        }

        public int TraceMaxFileSizeMB
        {
            get { return traceMaxFileSizeMB; }
            set { Set(ref traceMaxFileSizeMB, value); }
        }

        /// <summary>
        /// Seconds between two looks at the VirtuoSIS monitor.
        /// </summary>
        public int MonitorInterval
        {
            get { return monitorInterval; }
            set { Set(ref monitorInterval, value); }
        }

        public string Accent
        {
            get { return accent; }
            set { Set(ref accent, value); }
        }

        public string Theme
        {
            get { return theme; }
            set { Set(ref theme, value); }
        }
    }
}
