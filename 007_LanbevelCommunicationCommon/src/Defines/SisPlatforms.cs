namespace Lanbevel.Communication.Common.Defines
{
    public enum SisPlatforms
    {
        /// <summary>
        /// Zero is Unsupported and 255 is Unknown, which keeps both at the ends of a byte-sized
        /// range.
        /// </summary>
        Unsupported = 0,
        VMWare = 1,
        HyperV = 2,
        LANBEVELS3 = 3,
        LANBEVELS6 = 4,
        CCTInternal = 254, // To be used temporarily (during testing, etc...)
        Unknown = 255,
        // The licence dialog (018) starts with this until the server reports its platform.
        NotSet = Unknown,
    }
}
