/*
 * Builds ISVersionInfo objects from server type bytes, packed version bytes, text or two existing
 * version objects, and compares versions. Generation comes from the server type via
 * GenerationVersion, from the text or from the caller, while decoding major, minor and sub version
 * bytes is left to the Version helpers. Compare defers to the first object's CompareTo, so sub
 * versions may count there. The two IsGenerationMajorMinor checks look only at generation, major
 * and minor.
 */
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using System;

namespace Lanbevel.Communication.Common.DataTypes
{
    public static class ISVersion
    {
        #region Public Method

        #region GetISSoftwareVersion

        /// <summary>
        /// Generation comes from the server type and major and minor from the single version byte;
        /// the sub version keeps its default.
        /// </summary>
        public static ISVersionInfo GetISSoftwareVersion(byte serverType, byte version)
        {
            var vers = new ISVersionInfo();
            GenerationVersion(vers, serverType);
            Version.MajorMinorVersion(vers, version);
            return vers;
        }

        /// <summary>
        /// Works as above, with the sub version byte decoded by Version.SubVersion.
        /// </summary>
        public static ISVersionInfo GetISSoftwareVersion(byte serverType, byte version, byte subVersion)
        {
            var vers = new ISVersionInfo();
            GenerationVersion(vers, serverType);
            Version.MajorMinorVersion(vers, version);
            Version.SubVersion(vers, subVersion);
            return vers;
        }

        public static ISVersionInfo GetISSoftwareVersionFromOldText(byte serverType, string text, bool subProcessor)
        {
            var vers = new ISVersionInfo();
            GenerationVersion(vers, serverType);
            // Generation is set from the server type before FromString reads the text, with the
            // subProcessor flag passed through.
            vers.FromString(text, subProcessor);    
            return vers;
        }

        public static ISVersionInfo GetISSoftwareVersionFromText(string text)
        {
            // Expects exactly generation.major.minor, so "2.5.13" gives Generation 2, Major 5 and
            // Minor 13. Any other part count returns null, and a part that is not a number from 0
            // to 255 makes byte.Parse throw.
            var splitted = text.Split('.');
            if (splitted.Length != 3)
            {
                return null;
            }

            return new ISVersionInfo
            {
                Generation = byte.Parse(splitted[0]),
                Major = byte.Parse(splitted[1]),
                Minor = byte.Parse(splitted[2])
            };
        }

        public static ISVersionInfo GetISSoftwareVersionFromByteString(byte generation, string data)
        {
            var vers = new ISVersionInfo { Generation = generation };

            // Returns null when Version.MajorMinorVersion reports that data could not be read.
            if (!Version.MajorMinorVersion(vers, data))
            {
                return null;
            }    

            return vers;
        }

        /// <summary>
        /// Takes generation, major and minor from the first object and the sub version and its type
        /// from the second; returns null if either is missing.
        /// </summary>
        public static ISVersionInfo GetISSoftwareVersion(VersionInfo versInfoVersion, VersionInfo versInfoSubVersion)
        {
            if (versInfoVersion == null ||
                versInfoSubVersion == null)
            {
                return null;
            }

            return new ISVersionInfo
            {
                Generation = versInfoVersion.Generation,
                Major = versInfoVersion.Major,
                Minor = versInfoVersion.Minor,
                SubVersion = versInfoSubVersion.SubVersion,
                SubVersionType = versInfoSubVersion.SubVersionType
            };
        }
        #endregion GetISSoftwareVersion

        public static bool Compare(IVersionInfo firstVersionInfo, IVersionInfo secondVersionInfo, VersionCheckOption versionCheckOption)
        {
            // firstVersionInfo must not be null, and an option outside the five cases returns
            // false.
            switch (versionCheckOption)
            {
                case VersionCheckOption.Higher:
                    return firstVersionInfo.CompareTo(secondVersionInfo) > 0;
                case VersionCheckOption.SameOrHigher:
                    return firstVersionInfo.CompareTo(secondVersionInfo) >= 0;
                case VersionCheckOption.Same:
                    return firstVersionInfo.CompareTo(secondVersionInfo) == 0;
                case VersionCheckOption.SameOrLower:
                    return firstVersionInfo.CompareTo(secondVersionInfo) <= 0;
                case VersionCheckOption.Lower:
                    return firstVersionInfo.CompareTo(secondVersionInfo) < 0;
            }
            return false;
        }

        /// <summary>
        /// Compares generation, then major, then minor, ignoring the sub version. Equal triples
        /// return true, and 2.5.13 against 2.6.0 returns true at the major step.
        /// </summary>
        public static bool IsGenerationMajorMinorSameOrLower(IVersionInfo version, IVersionInfo otherVersion)
        {
            if (version.Generation < otherVersion.Generation)
            {
                return true;
            }
            if (version.Generation > otherVersion.Generation)
            {
                return false;
            }

            if (version.Major < otherVersion.Major)
            {
                return true;
            }
            if (version.Major > otherVersion.Major)
            {
                return false;
            }

            if (version.Minor < otherVersion.Minor)
            {
                return true;
            }
            if (version.Minor > otherVersion.Minor)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirrors the check above, and equal triples return true here as well.
        /// </summary>
        public static bool IsGenerationMajorMinorSameOrHigher(IVersionInfo version, IVersionInfo otherVersion)
        {
            if (version.Generation > otherVersion.Generation)
            {
                return true;
            }
            if (version.Generation < otherVersion.Generation)
            {
                return false;
            }

            if (version.Major > otherVersion.Major)
            {
                return true;
            }
            if (version.Major < otherVersion.Major)
            {
                return false;
            }
            
            if (version.Minor > otherVersion.Minor)
            {
                return true;
            }
            if (version.Minor < otherVersion.Minor)
            {
                return false;
            }

            return true;
        }

        #endregion Public Method

        #region Private Method

        public static void GenerationVersion(VersionInfo versInfo, byte serverType)
        {
            // The byte is cast without a range check, so a value outside the enum lands in the
            // else branch and gets generation 2.
            var serverTypeEnum = (Lanbevel.Common.Defines.IntercomServerTypes)serverType;

            if (serverTypeEnum == Lanbevel.Common.Defines.IntercomServerTypes.CareX ||
                serverTypeEnum == Lanbevel.Common.Defines.IntercomServerTypes.CarePortX ||
                serverTypeEnum == Lanbevel.Common.Defines.IntercomServerTypes.CannaIII ||
                serverTypeEnum == Lanbevel.Common.Defines.IntercomServerTypes.Canna)
            {
                // Only these four types count as generation 1.
                versInfo.Generation = 1;
            }
            else
            {
                versInfo.Generation = 2;
            }
        }

        #endregion Private Method
    }
}
