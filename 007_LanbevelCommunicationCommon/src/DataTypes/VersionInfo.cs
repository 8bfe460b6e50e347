/*
 * Holds a generation 1 software version made of major, minor, a sub-version number and its type,
 * and defines how versions are ordered and parsed. FromString selects the main or sub-processor
 * part of a " / "-joined string. It then sends that part either to the test-version parser or to
 * the general parser, which reads dotted numbers and optional keyword and number words. CompareTo
 * orders versions by generation, then major, then minor, and then by a set of sub-version type
 * rules. Compare uses CompareTo to decide whether a new version qualifies under a download option.
 */
namespace Lanbevel.Communication.Common.DataTypes
{
    using System;

    using Lanbevel.Common.DataTypes;

    using log4net;

    /// <summary>
    /// An object that holds complete version information of a source code version.
    /// </summary>
    public class VersionInfo : IVersionInfo, IComparable<IVersionInfo>, ICloneable
    {
        /// <summary>
        /// Delimiter string used to split the full version string into its parts
        /// </summary>
        public const string SubDeviceDelimiter = " / ";

        private static readonly ILog Logger = LogManager.GetLogger("VersionInfo");

        /// <summary>
        /// Initializes a new instance of the <see cref="VersionInfo"/> class.
        /// </summary>
        public VersionInfo()
        {
            // SubVersion and SubVersionType keep their default values here.
            this.SISVersionString = string.Empty;
            // Generation 1 orders below SISVersionInfo, which uses 2, in the first step of
            // CompareTo.
            this.Generation = 1;
        }

        public VersionInfo(byte major, byte minor)
        {
            this.SISVersionString = string.Empty;
            this.Generation = 1;
            this.Major = major;
            this.Minor = minor;
        }

        public VersionInfo(byte major, byte minor, int subVersion, SubVersionType subVersionType)
        {
            this.SISVersionString = string.Empty;
            this.Generation = 1;
            this.Major = major;
            this.Minor = minor;
            this.SubVersion = subVersion;
            this.SubVersionType = subVersionType;
        }

        public string SISVersionString { get; set; }

        public byte Generation { get; set; }

        public byte Major { get; set; }

        public byte Minor { get; set; }

        /// <summary>
        /// Gets or sets the sub version.
        /// </summary>
        public int SubVersion { get; set; }

        /// <summary>
        /// Gets or sets the type of the sub version.
        /// </summary>
        public SubVersionType SubVersionType { get; set; }

        /// <summary>
        /// Compares the specified version information.
        /// </summary>
        /// <param name="oldVersion">The old version.</param>
        /// <param name="newVersion">The new version.</param>
        /// <param name="compareOption">The compare option.</param>
        /// <returns>True if new version is newer or equal to the old version according to the compare option; false otherwise.</returns>
        public static bool Compare(IVersionInfo oldVersion, IVersionInfo newVersion, DownloadVersionSelect compareOption)
        {
            // Higher requires a strictly greater new version, SameOrHigher also accepts equal, and
            // All accepts any version. Any other option value gives false.
            switch (compareOption)
            {
                case DownloadVersionSelect.Higher:
                    return (newVersion.CompareTo(oldVersion) > 0);
                case DownloadVersionSelect.SameOrHigher:
                    return (newVersion.CompareTo(oldVersion) >= 0);
                case DownloadVersionSelect.All:
                    return true;
                default:
                    return false;
            }
        }

        #region ICloneable Members

        /// <summary>
        /// The object initializer runs the parameterless constructor, so SISVersionString is empty
        /// in the clone instead of copied.
        /// </summary>
        public object Clone()
        {
            return new VersionInfo
            {
                Generation = this.Generation,
                Major = this.Major,
                Minor = this.Minor,
                SubVersion = this.SubVersion,
                SubVersionType = this.SubVersionType
            };
        }

        #endregion

        /// <summary>
        /// Unlike SISVersionInfo, a nonzero SubVersion alone makes the version non-empty.
        /// SubVersionType is ignored.
        /// </summary>
        public bool IsEmpty()
        {
            if ((this.Major == 0) && (this.Minor == 0) && (this.SubVersion == 0))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A null SISVersionString throws inside the try and is reported as empty.
        /// </summary>
        public bool IsSISVersionStringEmpty()
        {
            try
            {
                return this.SISVersionString.Length == 0;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in VersionInfo.IsSISVersionStringEmpty: ", ex);
            }

            return true;
        }

        /// <summary>
        /// The same bit layout as SISVersionInfo.Encrypt: low 5 bits of Major plus the low 3 bits
        /// of Minor in the top bits. For example, 3 and 2 give 67.
        /// </summary>
        public byte Encrypt()
        {
            return (byte)((this.Major & 31) + ((this.Minor & 7) << 5));
        }

        /// <summary>
        /// Convert version to string
        /// </summary>
        /// <returns>S/W version and sub-version as string</returns>
        public override string ToString()
        {
            return VersionString.Convert(this.Major, this.Minor, this.SubVersion, this.SubVersionType);
        }

        /// <summary>
        /// Compares the current instance with another object of the same type.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared.</returns>
        public virtual int CompareTo(IVersionInfo other)
        {
            // Generation, then Major, then Minor decide first. Sub-version rules apply only when
            // all three are equal.
            if (this.Generation > other.Generation)
            {
                return 1;
            }

            if (this.Generation < other.Generation)
            {
                return -1;
            }

            if (this.Major > other.Major)
            {
                return 1;
            }

            if (this.Major < other.Major)
            {
                return -1;
            }

            if (this.Minor > other.Minor)
            {
                return 1;
            }

            if (this.Minor < other.Minor)
            {
                return -1;
            }

            // With the same type, the larger SubVersion is newer, and equal numbers give 0.
            if (this.SubVersionType == other.SubVersionType)
            {
                if (this.SubVersion > other.SubVersion)
                {
                    return 1;
                }

                if (this.SubVersion < other.SubVersion)
                {
                    return -1;
                }
            }
            else
            {
                // None against MetaBuild counts as equal. The reverse order, MetaBuild against
                // None, returns 1 in the next branch, so the two directions do not mirror each
                // other.
                if ((this.SubVersionType == SubVersionType.None) && (other.SubVersionType == SubVersionType.MetaBuild))
                {
                    return 0;
                }

                // MetaBuild is newer than Build or None. Against any other type it wins only with
                // a strictly larger number and otherwise returns -1, even when the numbers are
                // equal.
                if (this.SubVersionType == SubVersionType.MetaBuild)
                {
                    if ((other.SubVersionType == SubVersionType.Build) || (other.SubVersionType == SubVersionType.None))
                    {
                        return 1;
                    }

                    if ((this.SubVersion - other.SubVersion) <= 0)
                    {
                        return -1;
                    }

                    return 1;
                }

                // For other type pairs the number is ignored. The type whose enum value is smaller
                // counts as newer.
                if ((int)this.SubVersionType >= (int)other.SubVersionType)
                {
                    return -1;
                }

                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Creates a version from string.
        /// </summary>
        /// <param name="version">SIS version string in given format.</param>
        /// <param name="subProcessor">if set to <c>true</c> [sub processor].</param>
        /// <returns>True on success, false on failure.</returns>
        internal bool FromString(string version, bool subProcessor)
        {
            // Rejects the input without changing any property.
            if (string.IsNullOrEmpty(version))
            {
                Logger.Error("Version string is empty!");
                return false;
            }

            try
            {
                // For example, "2.5 B / 1.3 C" with subProcessor true reads "1.3 C". Without a " /
                // " part, or with subProcessor false, the first part is read.
                var parts = version.Split(new[] { SubDeviceDelimiter }, StringSplitOptions.RemoveEmptyEntries);
                version = parts.Length > 1 && subProcessor ? parts[1] : parts[0];
                // The test parser is used only when the text has "test" or "Test" together with a
                // '~' or '+'. Everything else goes to the general parser.
                return this.IsSisTestVersion(version) ? this.SetSisTestVersionInfo(version) : this.SetVersionInfo(version);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in VersionInfo::FromString", ex);
            }

            return false;
        }

        private bool IsSisTestVersion(string version)
        {
            try
            {
                return ((version.IndexOf("test", StringComparison.Ordinal) > -1) || (version.IndexOf("Test", StringComparison.Ordinal) > -1)) && (version.IndexOfAny(new[] { '~', '+' }) > -1);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in VersionInfo::IsSisTestVersion", ex);
            }

            return false;
        }

        private bool SetSisTestVersionInfo(string version)
        {
            try
            {
                // Major is taken from before the first '.'. A missing '.', or one at index 0, is
                // rejected.
                var firstPeriodPos = version.IndexOf('.', 0);
                if (firstPeriodPos < 1)
                {
                    Logger.Error("Major\\Minor part of the version string \"" + version + "\" is incorrect!");
                    return false;
                }

                this.Major = Convert.ToByte(version.Substring(0, firstPeriodPos));

                // Try first '~' delimiter; then ' ' delimiter is tried for backwards compatibility
                var firstSpacePos = version.IndexOf('~', firstPeriodPos + 1);
                if (firstSpacePos == -1)
                {
                    firstSpacePos = version.IndexOf(' ', firstPeriodPos + 1);
                }

                // For example, "4.10~test3" gives Major 4 and Minor 10. SubVersionType is left
                // unchanged here.
                if (firstSpacePos < 3)
                {
                    Logger.Error("Major\\Minor part of the version string \"" + version + "\" is incorrect!");
                    return false;
                }

                this.Minor = Convert.ToByte(version.Substring(firstPeriodPos + 1, firstSpacePos - (firstPeriodPos + 1)));
                // Any earlier sub-version number is cleared, because test versions carry no usable
                // sub-version.
                this.SubVersion = 0;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in VersionInfo::SetSisTestVersionInfo", ex);
            }

            return false;
        }

        private bool SetVersionInfo(string version)
        {
            try
            {
                // Splitting on spaces with empty entries removed turns "2.5  Build 12" into "2.5",
                // "Build" and "12".
                var parts = version.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                // A single word must contain a '.' to hold the major and minor numbers.
                if (parts.Length == 0 || string.IsNullOrEmpty(parts[0]) || ((parts.Length == 1 && parts[0].IndexOf('.') == -1) || (parts.Length > 1 && string.IsNullOrEmpty(parts[1]))))
                {
                    Logger.Error("Version string \"" + version + "\" is incorrect!");
                    return false;
                }

                var index = 0;
                // When the first word has no '.', the version is read from the second word. For
                // example, "SW 2.5 B" takes "2.5" from index 1.
                if (parts[0].IndexOf('.') == -1)
                {
                    if (parts.Length >= 1 && parts[1].IndexOf('.') == -1)
                    {
                        Logger.Error("Major\\Minor part of the version string \"" + version + "\" is incorrect!");
                        return false;
                    }

                    index = 1;
                }

                // The dotted word gives major, minor and an optional third number. A word like
                // "2." has no minor part and ends in the catch.
                var verparts = parts[index].Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                this.Major = Convert.ToByte(verparts[0]);
                // Major and Minor are written before later steps can fail, so a failing call
                // leaves them changed.
                this.Minor = Convert.ToByte(verparts[1]);

                // When exactly one word follows the version (a letter or "?"), there is no number
                // after it and the sub version comes from that word alone.
                if (parts.Length >= index + 2)
                {
                    // Any word after the version makes the type MetaBuild unless that word is a
                    // known keyword. The number comes from the word after it, or 0 if there is
                    // none. For example, "2.5 Build 12" gives Build and 12.
                    this.SubVersionType = SubVersionType.MetaBuild;
                    this.SubVersion = parts.Length > index + 2 ? Convert.ToInt32(parts[index + 2]) : 0;
                    if (string.Compare(parts[index + 1], "Build", StringComparison.Ordinal) == 0)
                    {
                        this.SubVersionType = SubVersionType.Build;
                    }
                    else if (string.Compare(parts[index + 1], "Spcl", StringComparison.Ordinal) == 0)
                    {
                        this.SubVersionType = SubVersionType.Special;
                    }
                    else if (string.Compare(parts[index + 1], "Test", StringComparison.Ordinal) == 0)
                    {
                        this.SubVersionType = SubVersionType.Test;
                    }
                    else if (string.Compare(parts[index + 1], "Feat", StringComparison.Ordinal) == 0)
                    {
                        this.SubVersionType = SubVersionType.Feature;
                    }
                    else if (parts[index + 1].Length == 1 && parts[index + 1][0] >= 'A' && parts[index + 1][0] <= 'Z')
                    {
                        // A single capital letter replaces any number read from the word after it.
                        // For example, "2.5 B" and "2.5 B 7" both give SubVersion 2 ('B' − 'A' +
                        // 1), with type MetaBuild.
                        this.SubVersion = parts[index + 1][0] - 'A' + 1;
                    }
                    else if (string.Compare(parts[index + 1], "?", StringComparison.Ordinal) != 0)
                    {
                        // For example, the word "70" gives 70 − 65 − 1 = 4. A word that is not
                        // numeric, or is larger than 255, throws and the method returns false.
                        this.SubVersion = Convert.ToByte(parts[index + 1]) - 'A' - 1;
                    }
                    else
                    {
                        // "?" means no sub-version. The type still stays MetaBuild.
                        this.SubVersion = 0;
                    }
                }
                else if (verparts.Length > 2)
                {
                    // This path is used only when no word follows the version. For example,
                    // "2.5.31" gives BuildNumber 31. Plain "2.5" leaves SubVersion and its type
                    // unchanged.
                    this.SubVersionType = SubVersionType.BuildNumber;
                    this.SubVersion = Convert.ToInt32(verparts[2]);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Overflowing or non-numeric parts, and missing parts, are logged here and lead to
                // false.
                Logger.Error("Exception in VersionInfo::SetVersionInfo", ex);
            }

            return false;
        }
    }
}
