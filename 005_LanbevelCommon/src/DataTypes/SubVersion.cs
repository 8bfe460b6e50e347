namespace Lanbevel.Common.DataTypes
{
    /// <summary>
    /// A sub-version byte as sent by a device: the high nibble is the SubVersionType, the low
    /// nibble its number.
    /// </summary>
    public class SubVersion
    {
        public SubVersionType Type { get; private set; }

        public byte Value { get; private set; }

        public static SubVersion CreateInstance(byte subVersion)
        {
            return new SubVersion { Type = (SubVersionType)(subVersion >> 4), Value = (byte)(subVersion & 0x0F) };
        }
    }
}
