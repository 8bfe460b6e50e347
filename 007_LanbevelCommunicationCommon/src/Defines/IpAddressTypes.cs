namespace Lanbevel.Communication.Common.Defines
{
    public enum IpAddressTypes
    {
        /// <summary>
        /// Unknown is 2, after the two real address types, and marks an address type that is not
        /// defined.
        /// </summary>
        IPv4 = 0x0,
        IPv6 = 0x1,
        Unknown = 0x2   // Marker for undefined address type
    }
}
