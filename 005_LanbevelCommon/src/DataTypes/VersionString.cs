namespace Lanbevel.Common.DataTypes
{
    /// <summary>
    /// Version text as in the SubVersionType examples: "V6.30", "V6.30S1", "V6.30F2", "V6.30d2".
    /// </summary>
    public static class VersionString
    {
        /// <summary>
        /// Version byte with the major version in the low 5 bits and the minor in the high 3 bits,
        /// plus a sub-version byte (0 = none).
        /// </summary>
        public static string Convert(byte version, byte subVersion)
        {
            SubVersion sub = SubVersion.CreateInstance(subVersion);
            return Convert((byte)(version & 31), (byte)(version >> 5), sub.Value, subVersion == 0 ? SubVersionType.Release : sub.Type);
        }

        public static string Convert(byte major, byte minor, int subVersion, SubVersionType subVersionType)
        {
            if (subVersionType == SubVersionType.BuildNumber)
            {
                // Stations with an extended version: minor is a full number, not 3 bits.
                return string.Format("V{0}.{1:00}.{2}", major, minor, subVersion);
            }

            string text = string.Format("V{0}.{1}0", major, minor);
            switch (subVersionType)
            {
                case SubVersionType.Special:
                    return text + "S" + subVersion;
                case SubVersionType.Feature:
                    return text + "F" + subVersion;
                case SubVersionType.Test:
                    return subVersion == 0 ? text : text + "d" + subVersion;
                case SubVersionType.Build:
                case SubVersionType.MetaBuild:
                case SubVersionType.Package:
                    return text + "." + subVersion;
                default:
                    return text;
            }
        }
    }
}
