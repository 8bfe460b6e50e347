using Lanbevel.Common.DataTypes;
using System;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that represents data of one Comment. Typically used with a list to return/receive data.
    /// </summary>
    public interface IComment
    {
        /// <summary>
        /// Get the string these info struct is representing.
        /// </summary>
        string Comment { get; }
        /// <summary>
        /// Get or set the version of program this info struct is based on.
        /// </summary>
        string ApplicationVersion { get; set; }
        /// <summary>
        /// Get or set the date and time this comment was last changed.
        /// </summary>
        DateTime LastModified { get; set; }
        /// <summary>
        /// Returns the length.
        /// </summary>
        byte Length { get; }
        /// <summary>
        /// Returns byte representation of this structure. Does not contain currently saved comments.
        /// </summary>
        byte[] HeaderBytes { get; }
        /// <summary>
        /// Returns this info struct as a comment string (incl. ID, version and last modified date).
        /// </summary>
        string ToString(IISNr isNr);
    }
}
