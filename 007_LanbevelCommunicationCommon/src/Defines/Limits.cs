namespace Lanbevel.Communication.Common.Defines
{
    /// <summary>
    /// Fixed sizes used when packing values into bytes.
    /// </summary>
    public static class Limits
    {
        public const int BitsPerNybble = 4;
    }
}
