/*
 * Wraps a SISVersionInfoInternal value so it can be used through the general version interfaces.
 * Init copies Major, Minor and SubVersion from the wrapped value, fixes Generation at 2 and
 * SubVersionType at Package, and clears SISVersionString. Comparison with another SIS version is
 * delegated to the wrapped value, after empty versions have been ordered first. Comparison with a
 * non-SIS version uses only generation, major and minor. Most methods catch exceptions, log them
 * and return a fallback value.
 */
namespace Lanbevel.Communication.Common.DataTypes
{
    using System;

    using Lanbevel.Common.DataTypes;

    using log4net;

    public class SISVersionInfo : ISISVersionInfo, IComparable<ISISVersionInfo>, IVersionInfo, IComparable<IVersionInfo>, ICloneable
    {
        private static readonly ILog Logger = LogManager.GetLogger("SISVersionInfo");

        /// <summary>
        /// All-zero parts, so IsEmpty is true and ToString gives an empty string.
        /// </summary>
        public SISVersionInfo()
        {
            this.Init(new SISVersionInfoInternal(0, 0, 0, 0));
        }

        public SISVersionInfo(byte major, byte minor, byte revision, byte package)
        {
            this.Init(new SISVersionInfoInternal(major, minor, revision, package));
        }

        public SISVersionInfo(string version)
        {
            this.Init(new SISVersionInfoInternal(version));
        }

        public SISVersionInfoInternal VersionInfoInternal { get; internal set; }

        public string SISVersionString { get; set; }

        public byte Generation { get; set; }

        public byte Major { get; internal set; }

        public byte Minor { get; internal set; }

        public int SubVersion { get; internal set; }

        public SubVersionType SubVersionType { get; internal set; }

        /// <summary>
        /// Public, so calling it again replaces the wrapped value and resets SISVersionString and
        /// Generation as well.
        /// </summary>
        public void Init(SISVersionInfoInternal versionInfoInternal)
        {
            try
            {
                this.VersionInfoInternal = versionInfoInternal;
                this.SISVersionString = string.Empty;
                // Generation 2 puts SIS versions above plain VersionInfo objects, which default to
                // 1, in the generation step of CompareTo(IVersionInfo).
                this.Generation = 2;
                this.Major = this.VersionInfoInternal.Major;
                this.Minor = this.VersionInfoInternal.Minor;
                this.SubVersion = this.VersionInfoInternal.SubVersion;
                this.SubVersionType = SubVersionType.Package;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in SISVersionInfo.Init: ", ex);
            }
        }

        /// <summary>
        /// Only Major and Minor are checked. SubVersion does not count, unlike in
        /// VersionInfo.IsEmpty.
        /// </summary>
        public bool IsEmpty()
        {
            try
            {
                return (this.Major == 0) && (this.Minor == 0);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in SISVersionInfo.IsEmpty: ", ex);
            }

            return true;
        }

        public bool IsSISVersionStringEmpty()
        {
            try
            {
                return this.SISVersionString.Length == 0;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in SISVersionInfo.IsSISVersionStringEmpty: ", ex);
            }

            return true;
        }

        /// <summary>
        /// Packs the low 5 bits of Major and the low 3 bits of Minor, shifted into the top 3 bits,
        /// into one byte. For example, Major 3 and Minor 2 give 3 + 64 = 67. Values above 31 or 7
        /// lose their high bits.
        /// </summary>
        public byte Encrypt()
        {
            try
            {
                return (byte)((this.Major & 31) + ((this.Minor & 7) << 5));
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in SISVersionInfo.Encrypt: ", ex);
            }

            return 0;
        }

        /// <summary>
        /// An empty version counts as greater than a non-empty one, so it sorts last in ascending
        /// order. Two empty or two non-empty versions are left to the wrapped value's CompareTo.
        /// </summary>
        public virtual int CompareTo(ISISVersionInfo other)
        {
            try
            {
                if (this.IsEmpty() && !other.IsEmpty())
                {
                    return 1;
                }

                if (!this.IsEmpty() && other.IsEmpty())
                {
                    return -1;
                }

                return this.VersionInfoInternal.CompareTo(other.VersionInfoInternal);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in SISVersionInfo.CompareTo: ", ex);
            }

            // A failure, such as a null other, is logged and reported as equal.
            return 0;
        }

        public override string ToString()
        {
            try
            {
                // Empty versions print as an empty string instead of the wrapped value's text.
                if (!this.IsEmpty())
                {
                    return this.VersionInfoInternal.ToString();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in SISVersionInfo.ToString: ", ex);
            }

            return string.Empty;
        }

        #region IComparable Members

        /// <summary>
        /// SIS instances go to the SIS overload. Anything else is ordered by generation, then
        /// major, then minor.
        /// </summary>
        public virtual int CompareTo(IVersionInfo other)
        {
            try
            {
                if (other is ISISVersionInfo)
                {
                    return this.CompareTo((ISISVersionInfo)other);
                }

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
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in SISVersionInfo.CompareTo: ", ex);
            }

            // Equal generation, major and minor give 0, because sub-version and type are never
            // compared on this path.
            return 0;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Only VersionInfoInternal is cloned. Major, Minor and SubVersion are taken from the
        /// cloned internal value through Init.
        /// </summary>
        public object Clone()
        {
            try
            {
                var clonedVersionInfo = new SISVersionInfo();

                // Because Init runs on the clone, SISVersionString is reset to empty and
                // Generation to 2 rather than copied from this instance.
                clonedVersionInfo.Init((SISVersionInfoInternal)this.VersionInfoInternal.Clone());
                return clonedVersionInfo;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in SISVersionInfo.Clone: ", ex);
            }

            return null;
        }

        #endregion
    }
}
