using System;

using Microsoft.Win32;

namespace Lanbevel.Utils.Misc {
    /// <summary>
    /// This class is used to get the location and version of office
    /// 
    /// Ported from C++ code 
    /// http://support.microsoft.com/kb/237232
    /// </summary>   
    public static class OfficeCheck {
        /// <summary>
        /// If adding more offices be sure to change
        /// "GetProgID" and "GetOfficeVersion"
        /// </summary>
        public enum OfficeApplication {
            /// <summary>
            /// Names must match the Office ProgID prefix, because GetProgID uses the enum name
            /// directly, as in "Word.Application".
            /// </summary>
            Word,
            Excel,
            Outlook,
            Access,
            PowerPoint,
            FrontPage
        }

        public enum OfficeVersion {
            /// <summary>
            /// CheckError means the registry entries are missing or unreadable. Unknown means a
            /// version number was found but isn't mapped.
            /// </summary>
            CheckError,
            Unknown,
            Office95,
            Office97,
            Office2000,
            OfficeXP,
            Office2003,
            Office2007,
            Office2010,
        }

        /// <summary>
        /// Gets the installed office version of the specified application from its
        /// registered CurVer entry.
        /// </summary>
        /// <param name="appToCheck">The office application to check.</param>
        /// <returns>The office version, or CheckError if it cannot be determined.</returns>
        public static OfficeVersion GetApplicationVersion(OfficeApplication appToCheck) {
            string progID = GetProgID(appToCheck);

            // Opened read-only. A missing ProgID means the application isn't registered.
            RegistryKey progIdKey = Registry.ClassesRoot.OpenSubKey(progID, RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);

            if (progIdKey == null) {
                return OfficeVersion.CheckError;
            }

            RegistryKey curVerKey = progIdKey.OpenSubKey("CurVer", RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);

            if (curVerKey == null) {
                progIdKey.Close();
                return OfficeVersion.CheckError;
            }

            string curVerKeyValue = (string)curVerKey.GetValue(string.Empty);

            curVerKey.Close();
            progIdKey.Close();

            if (string.IsNullOrEmpty(curVerKeyValue)) {
                return OfficeVersion.CheckError;
            }

            // CurVer names a versioned ProgID such as "Word.Application.12", and the text after
            // the last dot is the version. With no dot at all, the whole value is used.
            int versionStart = curVerKeyValue.LastIndexOf('.');

            // There should be two '.' in the string, we assume it is at least correctly formed
            if (curVerKeyValue.Length > (versionStart + 1)) {
                string versionString = curVerKeyValue.Substring(versionStart + 1);

                return GetOfficeVersion(versionString);

            }

            return OfficeVersion.CheckError;
        }

        /// <summary>
        /// Get programmatic indentifier
        /// </summary>
        public static string GetProgID(OfficeApplication officeApp) {
            return string.Format(@"{0}.Application", officeApp.ToString());
        }

        /// <summary>
        /// Get office version using version string
        /// </summary>
        public static OfficeVersion GetOfficeVersion(string versionString) {
            // Version 13 doesn't appear here and, like newer numbers, falls to Unknown.
            switch (versionString) {
                case "7": {
                    return OfficeVersion.Office95;
                }
                case "8": {
                    return OfficeVersion.Office97;
                }
                case "9": {
                    return OfficeVersion.Office2000;
                }
                case "10": {
                    return OfficeVersion.OfficeXP;
                }
                case "11": {
                    return OfficeVersion.Office2003;
                }
                case "12":
                    return OfficeVersion.Office2007;
                case "14":
                    return OfficeVersion.Office2010;
                default: {
                    return OfficeVersion.Unknown;
                }
            }
        }		
    }
}
