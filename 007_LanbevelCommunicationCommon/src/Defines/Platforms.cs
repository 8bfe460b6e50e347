namespace Lanbevel.Communication.Common.Defines
{
    /// <summary>
    /// Values fit in one byte; Unsupported is the zero default.
    /// </summary>
    public enum Platforms
    {
        Unsupported = 0,
        VMWare = 1,
        HyperV = 2,
        LANBEVELS3 = 3,
        LANBEVELS6 = 4,
        CCTInternal = 254,
        Unknown = 255,

        // The intercom platforms LicenseAdminMsgs (046) reads from the last two digits of a new
        // serial number ("255" when there are none); the two series codes are not known from the code.
        NO_PLATFORM = Unknown,
        PLATFORM_SERIES5000 = 50,
        PLATFORM_SERIES7000 = 70
    }
}
