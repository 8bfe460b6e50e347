/*
 * Reads and writes a small XML settings file for user management, kept in a per-version folder
 * under local application data, and offers helpers for sort timestamps, copying a file between
 * versions and renaming permissions. CctVersion must be set before any path is built, because
 * GetUserManagementCfgFile takes its version folder from GetCurrentCctVersionString.
 * WriteUserManagementSettings creates the default file when it is missing and then edits one
 * element, while ReadUserManagementSettings never creates it. Every public method except
 * GetCurrentCctVersionString catches its own exceptions and logs them to the shared
 * "AccountManagement" logger, then returns a fallback value or just returns.
 */
using System;
using System.IO;
using System.Xml;
using Lanbevel.Communication.Common.DataTypes;
using log4net;

namespace Lanbevel.Communication.UserManagement
{
    public static class UserManagementUtils
    {
        private static readonly ILog Logger = LogManager.GetLogger("AccountManagement");

        /// <summary>
        /// Null until a caller assigns it, and every settings path built here depends on it.
        /// </summary>
        public static IVersionInfo CctVersion { get; set; }

        /// <summary>
        /// Maps a display order id, read as seconds, onto a date-time in January 2015 so account
        /// entries still sort by it. For example 90061 seconds is 1 day, 1 h, 1 min, 1 s and gives
        /// 2015-01-01 01:01:01, because day 1 stays day 1. Inputs of 31 days or more are
        /// out of range for January, and negative ones give invalid parts; both end up in the
        /// catch.
        /// </summary>
        public static DateTime BuildCreationTimeStamp(double displayOrderId)
        {
            try
            {
                // AccountData doesn't store an exact date-time.
                // Therefor we fake it by using the DisplayOrderId!

                var ts = TimeSpan.FromSeconds(displayOrderId);

                // TimeSpan splits the seconds into days, hours, minutes and seconds; a fractional
                // part is dropped, since only whole ts.Seconds reaches the DateTime.
                var day = ts.Days;
                if (day == 0)
                {
                    // A day of month must be at least 1, so inputs under one day are moved onto
                    // day 1.
                    day = 1;
                }

                return new DateTime(
                    2015,           // arbitrary date
                    1,              // January
                    day,            // day via TimeSpan from DisplayOrderId
                    ts.Hours,       // fraction of day less than one day in hours                    
                    ts.Minutes,     // fraction of day less than one day in minutes
                    ts.Seconds      // fraction of day less than one day in seconds
                    );
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in UserManagementUtils.BuildCreationTimeStamp.", ex);
                // default(DateTime) is DateTime.MinValue, so a failed conversion sorts before
                // every valid stamp.
                return default(DateTime);
            }
        }

        /// <summary>
        /// Builds the path
        /// LocalApplicationData\Lanbevel\CCT\&lt;major.minor&gt;\AccountManagementCfg.xml. It
        /// returns an empty string on failure.
        /// </summary>
        public static string GetUserManagementCfgFile()
        {
            try
            {
                // Path.Combine ignores an empty segment, so with CctVersion unset the file lands
                // directly in Lanbevel\CCT instead of a version subfolder.
                return Path.Combine(
                    Path.Combine(
                        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Lanbevel\CCT"),
                        GetCurrentCctVersionString()),
                    UserManagementCommon.AccountManagementCfgFile);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in UserManagementUtils.GetUserManagementCfgFile.", ex);
                return string.Empty;
            }
        }

        public static string GetCurrentCctVersionString()
        {
            // Returns "" instead of throwing when no version has been assigned.
            if (CctVersion == null)
            {
                return string.Empty;
            }

            return CctVersion.Major + "." + CctVersion.Minor;
        }

        public static void CreateAccountManagementCfgFile()
        {
            try
            {
                // If the path could not be built, cfgFile is empty and XmlWriter.Create throws
                // into the catch; a missing version folder also makes it throw, since nothing here
                // creates directories.
                var cfgFile = GetUserManagementCfgFile();

                var settings = new XmlWriterSettings { Indent = true };

                // XmlWriter.Create with a path overwrites an existing file, so calling this resets
                // every setting to the defaults below.
                using (var writer = XmlWriter.Create(cfgFile, settings))
                {
                    writer.WriteStartDocument();
                    writer.WriteComment("Configurations for the CCT User-Management.");
                    // These element names are the ones ReadUserManagementSettings and
                    // WriteUserManagementSettings look up by name.
                    writer.WriteStartElement("Settings");

                    writer.WriteStartElement("ActiveDirectory");
                    writer.WriteElementString("UseActiveDirectory", "0"); // false
                    writer.WriteElementString("SyncInterval", "0"); // 0 means that AD-Synchronization is disabled.
                    writer.WriteElementString("SyncStart", "00:00:00");
                    writer.WriteElementString("LastSync", "01.01.2015 00:00:00");
                    writer.WriteEndElement();

                    writer.WriteStartElement("Logon");
                    writer.WriteElementString("UseAutoLogon", "0"); // false
                    writer.WriteElementString("UseSingleSignOn", "0"); // false
                    writer.WriteElementString("Username", string.Empty);
                    writer.WriteElementString("Password", string.Empty);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                    writer.WriteEndDocument();

                    writer.Flush();
                    writer.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in UserManagementUtils.CreateAccountManagementCfgFile.", ex);
            }
        }

        public static string ReadUserManagementSettings(string element)
        {
            try
            {
                var settingsFile = GetUserManagementCfgFile();

                if (!File.Exists(settingsFile))
                {
                    Logger.Error("UserManagementUtils.ReadUserManagementSettings: File \"" + settingsFile + "\" doesn't exist!");
                    return string.Empty;
                }

                using (var reader = XmlReader.Create(settingsFile))
                {
                    // ReadToFollowing moves to the first element of that name in document order;
                    // if none exists the reader ends at EOF and the next call throws into the
                    // catch. With the default file, "UseAutoLogon" returns "0".
                    reader.ReadToFollowing(element);
                    return reader.ReadElementContentAsString();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in UserManagementUtils.ReadUserManagementSettings.", ex);
                // A missing file, an absent element and an empty one therefore all yield "", and
                // callers cannot tell them apart.
                return string.Empty;
            }
        }

        public static bool WriteUserManagementSettings(string element, string value)
        {
            try
            {
                var settingsFile = GetUserManagementCfgFile();

                if (!File.Exists(settingsFile))
                {
                    // A failed creation is only logged, so the Load below then throws and the
                    // method returns false.
                    CreateAccountManagementCfgFile();
                }

                var doc = new XmlDocument();
                doc.Load(settingsFile);

                var root = doc.DocumentElement;
                if (root == null)
                {
                    Logger.Error("UserManagementUtils.WriteUserManagementSettings: \"doc.DocumentElement\" is null!");
                    return false; // EXIT
                }

                // GetElementsByTagName searches the whole tree by name, and only the first match
                // is changed.
                var nodeList = doc.GetElementsByTagName(element);
                if (nodeList.Count == 0)
                {
                    Logger.Error("UserManagementUtils.WriteUserManagementSettings: \"" + element + "\" not found in XML file!");
                    return false; // EXIT
                }

                var node = nodeList.Item(0);
                if (node == null)
                {
                    Logger.Error("UserManagementUtils.WriteUserManagementSettings: \"XmlNode\" is null!");
                    return false; // EXIT
                }

                // For a leaf holding text, FirstChild is its text node and only that value is
                // replaced; an empty leaf such as the default Username has no child, so InnerText
                // adds the text.
                if (node.FirstChild != null)
                {
                    node.FirstChild.InnerText = value;
                }
                else
                {
                    node.InnerText = value;
                }

                doc.Save(settingsFile);
                // true comes back only after the document has been saved to the same path.
                return true; // OK
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in UserManagementUtils.WriteUserManagementSettings.", ex);
                return false; // ERROR
            }
        }

        public static void CopyAccountManagementXmlFile(string previousVersion, string currentVersion)
        {
            try
            {
                var previousUmFilePath = DataBaseWrapper.GetDataBaseFilePath(previousVersion);
                var currentUmFilePath = DataBaseWrapper.GetDataBaseFilePath(currentVersion);
                // File.Copy without the overwrite flag throws if the target already exists, so an
                // existing file for the current version is kept and the exception only logged.
                File.Copy(previousUmFilePath, currentUmFilePath);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in UserManagementUtils.CopyAccountManagementXmlFile.", ex);
            }
        }

        public static void ReplacePermission(Permission perm, string oldPermission, string newPermission)
        {
            try
            {
                // Plain string equality makes the match case-sensitive; on a match Name and
                // MultiLangKey both take the new value, keeping the two in step.
                if (perm.Name == oldPermission)
                {
                    perm.Name = newPermission;
                    perm.MultiLangKey = newPermission;
                }
            }
            catch (Exception ex)
            {
                // A null perm ends here as a logged NullReferenceException, at Fatal level unlike
                // the Error level used elsewhere.
                Logger.Fatal("Exception in UserManagementUtils.ReplacePermission.", ex);
            }
        }

    }
}
