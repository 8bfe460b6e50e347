namespace Lanbevel.Communication.Common.DataTypes
{
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Communication.Common.Utils;
    using Lanbevel.Utils.Functions;

    /// <summary>
    /// Version info object for SIS software
    /// </summary>
    public static class Version
    {
        /// <summary>
        /// Gets the software version info object using the provided byte to set the info object version.
        /// </summary>
        /// <param name="softwareVersion">S/W version data of one byte to be converted.</param>
        /// <returns>A filled version info object or null</returns>
        public static VersionInfo GetSoftwareVersion(byte softwareVersion)
        {
            // A zero special version leaves the sub-version unset.
            return Version.GetSoftwareVersion(softwareVersion, 0);
        }

        /// <summary>
        /// Gets the software version info object using the provided bytes to set the info object version.
        /// </summary>
        /// <param name="softwareVersion">S/W version data of one byte to be converted.</param>
        /// <param name="specialVersion">S/W sub-version data of one byte to be converted.</param>
        /// <returns>A filled version info object or null</returns>
        public static VersionInfo GetSoftwareVersion(byte softwareVersion, byte specialVersion)
        {
            VersionInfo versInfo = new VersionInfo();

            Version.MajorMinorVersion(versInfo, softwareVersion);
            Version.SubVersion(versInfo, specialVersion);

            return versInfo;
        }

        /// <summary>
        /// Gets the software version info object from string.
        /// </summary>
        /// <param name="data">String containing version info data to be converted.</param>
        /// <returns>A filled version info object or null</returns>
        public static VersionInfo GetSoftwareVersion(string data)
        {
            return GetSoftwareVersion(data, false);
        }

        /// <summary>
        /// Gets the software version info object from string.
        /// </summary>
        /// <param name="data">String containing version info data to be converted.</param>
        /// <param name="switchBytes">Flags if the bytes in data have to switch.</param>
        /// <returns>A filled version info object or null</returns>
        public static VersionInfo GetSoftwareVersion(string data, bool switchBytes)
        {
            // With switchBytes the major/minor byte starts at index 2, so 4 characters are needed.
            if (data.Length < 2 || (switchBytes && data.Length < 4))
            {
                return null;
            }

            VersionInfo versInfo = new VersionInfo();

            byte value;
            int majorMinorIndex = 0;
            int subVersionIndex = 2;
            if (switchBytes)
            {
                majorMinorIndex = 2;
                subVersionIndex = 0;
            }

            // The HexStringToByte result is ignored, so a failed parse uses whatever value it
            // wrote out.
            Conversions.HexStringToByte(data.Substring(majorMinorIndex, 2), out value);
            Version.MajorMinorVersion(versInfo, value);

            // The sub-version is read only when the string is exactly 4 characters long.
            if (data.Length == 4)
            {
                Conversions.HexStringToByte(data.Substring(subVersionIndex, 2), out value);
                Version.SubVersion(versInfo, value);
            }

            return versInfo;
        }

        /// <summary>
        /// Gets the software version info object using the provided parameters to set the info object version.
        /// </summary>
        /// <param name="major">The major version of the software.</param>
        /// <param name="minor">The minor version of the software.</param>
        /// <param name="build">The build number of the software.</param>
        /// <returns>A filled version info object or null.</returns>
        public static VersionInfo GetSoftwareVersion(byte major, byte minor, int build)
        {
            return new VersionInfo
            {
                Major = major,
                Minor = minor,
                SubVersion = build,
                SubVersionType = SubVersionType.BuildNumber
            };
        }

        /// <summary>
        /// Gets the software version info object using the provided parameters to set the info object version.
        /// </summary>
        /// <param name="major">The major version of the software.</param>
        /// <param name="minor">The minor version of the software.</param>
        /// <param name="subVersionType">Type of sub-version of the software.</param>
        /// <param name="subVersion">Numeral sub-version of the software (underscore). (0 = _A, 1 = _B)</param>
        /// <returns>A filled version info object or null.</returns>
        public static VersionInfo GetSoftwareVersion(byte major, byte minor, SubVersionType subVersionType, int subVersion)
        {
            return new VersionInfo
            {
                Major = major,
                Minor = minor,
                SubVersion = subVersion,
                SubVersionType = subVersionType
            };
        }

        /// <summary>
        /// Gets the software version info object from two given version info objects.
        /// </summary>
        /// <param name="versInfoVersion">VersionInfo object containing the major and minor versions.</param>
        /// <param name="versInfoSubVersion">VersionInfo object containing the sub-version.</param>
        /// <returns>A filled version info object or null.</returns>
        public static VersionInfo GetSoftwareVersion(VersionInfo versInfoVersion, VersionInfo versInfoSubVersion)
        {
            return new VersionInfo
            {
                Major = versInfoVersion.Major,
                Minor = versInfoVersion.Minor,
                SubVersion = versInfoSubVersion.SubVersion,
                SubVersionType = versInfoSubVersion.SubVersionType
            };
        }

        /// <summary>
        /// Gets the software version from text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="subProcessor">if set to <c>true</c> [sub processor].</param>
        /// <returns>The version info object</returns>
        public static VersionInfo GetSoftwareVersionFromText(string text, bool subProcessor)
        {
            VersionInfo versInfo = new VersionInfo();
            if (!versInfo.FromString(text, subProcessor))
            {
                versInfo = null;
            }

            return versInfo;
        }

        /// <summary>
        /// Gets the software version info object from string with major and minor version.
        /// </summary>
        /// <param name="data">String to be converted.</param>
        /// <returns>A filled VersionInfo object, or null on failure.</returns>
        public static VersionInfo GetSoftwareVersionFromByteString(string data)
        {
            VersionInfo info = new VersionInfo();
            if (!Version.MajorMinorVersion(info, data))
            {
                return null;
            }

            return info;
        }

        /// <summary>
        /// Gets the software version info object from string with only sub-version.
        /// </summary>
        /// <param name="data">String to be converted.</param>
        /// <returns>A filled VersionInfo object, or null on failure.</returns>
        public static VersionInfo GetSoftwareSubVersionFromByteString(string data)
        {
            VersionInfo info = new VersionInfo();
            if (!Version.SubVersion(info, data))
            {
                return null;
            }

            return info;
        }

        /// <summary>
        /// Reads the first 4 hex characters as a 16-bit value: high byte is major, low byte is
        /// minor. For example "0304" gives 3.4.
        /// </summary>
        internal static bool MajorMinorVersion(VersionInfo versInfo, string data)
        {
            if (data.Length < 4)
            {
                return false;
            }

            ushort value;
            if (!Conversions.HexStringToUInt(data, out value))
            {
                return false;
            }

            versInfo.Major = value.GetHighByte();
            versInfo.Minor = value.GetLowByte();

            return true;
        }

        /// <summary>
        /// This is the reverse of Encrypt: the low 5 bits are major and the high 3 are minor. For
        /// example 67 gives 3.2.
        /// </summary>
        internal static void MajorMinorVersion(VersionInfo versInfo, byte version)
        {
            versInfo.Major = version.GetLowBits(5);
            versInfo.Minor = version.GetHighBits(3);
        }

        internal static bool SubVersion(VersionInfo versInfo, string data)
        {
            if (data.Length < 2)
            {
                return false;
            }

            byte value;
            if (!Conversions.HexStringToByte(data, out value))
            {
                return false;
            }

            Version.SubVersion(versInfo, value);
            return true;
        }

        /// <summary>
        /// 0 means no sub-version, so the object keeps its current SubVersion and SubVersionType.
        /// </summary>
        internal static void SubVersion(VersionInfo versInfo, int subVersion)
        {
            if (subVersion == 0)
            {
                return;
            }

            // The (byte) cast drops any bits above 8.
            Lanbevel.Common.DataTypes.SubVersion ver = Lanbevel.Common.DataTypes.SubVersion.CreateInstance((byte)subVersion);
            versInfo.SubVersionType = ver.Type;
            versInfo.SubVersion = ver.Value;
        }
    }
}
