/*
 * Adds a generation to VersionInfo and orders versions by it first. Objects are built empty,
 * copied from another IVersionInfo with or without its sub version, or made from explicit parts.
 * The explicit constructors and a copy from a non-null source clear SISVersionString.
 */
namespace Lanbevel.Communication.Common.DataTypes
{
    public class ISVersionInfo : VersionInfo
    {
        #region 'Constructor'

        public ISVersionInfo()
            : base()
        {
        }

        /// <summary>
        /// Pre Create
        /// </summary>
        /// <param name="vers"></param>
        /// <param name="useMajorMinorOnly"></param>
        public ISVersionInfo(IVersionInfo vers, bool useMajorMinorOnly)
        {
            // With useMajorMinorOnly set, the sub version and its type keep their defaults while
            // the generation is still copied.
            PreCreate(vers, useMajorMinorOnly);
        }

        /// <summary>
        /// Pre Create
        /// </summary>
        /// <param name="vers"></param>
        public ISVersionInfo(IVersionInfo vers)
        {
            // Copies the sub version and its type too.
            PreCreate(vers, false);
        }

        /// <summary>
        /// Create
        /// </summary>
        /// <param name="generation"></param>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        public ISVersionInfo(byte generation, byte major, byte minor)
            : base(major, minor)
        {
            // The base constructor sets major and minor; only the generation and the string are
            // added here.
            this.SISVersionString = string.Empty;
            this.Generation = generation;
        }

        /// <summary>
        /// Create
        /// </summary>
        /// <param name="generation"></param>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        /// <param name="subVersion"></param>
        /// <param name="subVersionType"></param>
        public ISVersionInfo(byte generation, byte major, byte minor, int subVersion, Lanbevel.Common.DataTypes.SubVersionType subVersionType)
            : base(major, minor, subVersion, subVersionType)
        {
            this.SISVersionString = string.Empty;
            this.Generation = generation;
        }

        #endregion 'Constructor'

        #region CompareTo

        /// <summary>
        /// Compares generation, major, minor and then sub version, but sub versions are compared
        /// only when both SubVersionType values match. So 2.5.13 sub 4 and 2.5.13 sub 9 of
        /// different types compare as 0. other must not be null.
        /// </summary>
        public override int CompareTo(IVersionInfo other)
        {
            if (Generation > other.Generation)
            {
                return 1;
            }
            if (Generation < other.Generation)
            {
                return -1;
            }

            if (Major > other.Major)
            {
                return 1;
            }
            if (Major < other.Major)
            {
                return -1;
            }

            if (Minor > other.Minor)
            {
                return 1;
            }
            if (Minor < other.Minor)
            {
                return -1;
            }

            if (SubVersionType == other.SubVersionType)
            {
                if (SubVersion > other.SubVersion)
                {
                    return 1;
                }
                if (SubVersion < other.SubVersion)
                {
                    return -1;
                }
            }

            return 0;
        }

        #endregion CompareTo

        #region Private Functions

        private void PreCreate(IVersionInfo vers, bool useMajorMinorOnly)
        {
            // A null source leaves the object as the base constructor made it, with
            // SISVersionString untouched.
            if (vers != null)
            {
                SISVersionString = string.Empty;
                Generation = vers.Generation;
                Major = vers.Major;
                Minor = vers.Minor;
                if (!useMajorMinorOnly)
                {
                    SubVersion = vers.SubVersion;
                    SubVersionType = vers.SubVersionType;
                }
            }
        }

        #endregion Private Functions
    }
}
