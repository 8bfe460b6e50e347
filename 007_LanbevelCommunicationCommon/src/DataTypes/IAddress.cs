namespace Lanbevel.Communication.Common.DataTypes
{
    using System;

    /// <summary>
    /// Format for an address (command packages or data container)
    /// </summary>
    public interface IAddress : ICloneable, IComparable<IAddress>
    {
        /// <summary>
        /// server number in system (identification number of a server)
        /// </summary>
        byte Number { get; set; }

        /// <summary>
        /// slot (card number in server, only required for card commands)
        /// </summary>
        byte Slot { get; set; }

        /// <summary>
        /// subsrciber number at the card (third octet of IP address)
        /// </summary>
        byte Subscriber { get; set; }

        /// <summary>
        /// Returns text representation of the address object
        /// </summary>
        /// <param name="hexString">whether to return dex or hex values</param>
        /// <returns></returns>
        string ToString(bool hexString);
    }
}
