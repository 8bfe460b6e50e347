namespace Lanbevel.Communication.Common.DataTypes
{
    using System;

    /// <summary>
    /// Structure for IS versions (two octets)
    /// </summary>
    public interface IVersionInfo : IComparable<IVersionInfo>, ICloneable
    {
        /// <summary>
        /// generation
        /// </summary>
        byte Generation { set; get; }

        /// <summary>
        /// major version
        /// </summary>
        byte Major { get; }

        /// <summary>
        /// sub version
        /// </summary>
        byte Minor { get; }

        /// <summary>
        /// Getter for an integer of the Sub version
        /// </summary>
        int SubVersion { get; }

        /// <summary>
        /// Getter for the sub type
        /// </summary>
        Lanbevel.Common.DataTypes.SubVersionType SubVersionType { get; }

        /// <summary>
        /// Getter and Setter for the STRING Software version
        /// </summary>
        string SISVersionString { set; get; }

        /// <summary>
        /// Checks for an empty version; IsSISVersionStringEmpty checks only the text form.
        /// </summary>
        bool IsEmpty();

        bool IsSISVersionStringEmpty();

        /// <summary>
        /// Returns the version packed into a single byte.
        /// </summary>
        byte Encrypt();
    }
}
