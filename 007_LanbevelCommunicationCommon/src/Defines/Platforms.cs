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
        Unknown = 255
    }
}
