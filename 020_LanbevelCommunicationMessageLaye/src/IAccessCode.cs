using Lanbevel.Common.DataTypes;
using System;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that represents data of one Access code. Typically used with a list to return/receive data.
    /// </summary>
    public interface IAccessCode
    {
        /// <summary>
        /// TCode is 16 bits wide; UId and Flags travel alongside it as one access code entry.
        /// </summary>
        ushort TCode { get; set; }
        ITagID UId { get; set; }
        byte Flags { get; set; }

        /// <summary>
        /// Returns true if this Access code is a 7 byte UID, false otherwise.
        /// </summary>
        bool SevenByteUIdSize { get; }

        /// <summary>
        /// This is read-only, so it is derived from other data rather than set directly.
        /// </summary>
        bool Offline { get; }
    }
}
