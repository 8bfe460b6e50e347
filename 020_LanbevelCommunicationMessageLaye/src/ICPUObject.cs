using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using System.Collections.Generic;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that represents a CPU card of an intercom server (IS).
    /// </summary>
    public interface ICPUObject : ICardObject
    {
        /// <summary>
        /// Returns the password for remote access to the IS.
        /// </summary>
        ushort Password { get; }
        /// <summary>
        /// Returns the size of the extended data memory. Valid: 0x00,0x01,0x02,0x04
        /// </summary>
        byte NVRamSize { get; }
        /// <summary>
        /// Returns the type of the IS.
        /// </summary>
        byte ISType { get; }
        /// <summary>
        /// Returns the central board address.
        /// </summary>
        byte SystemAddress { get; }
        /// <summary>
        /// Returns central board flags.
        /// </summary>
        byte CentralFlags { get; }
        /// <summary>
        /// Returns the IS prefix.
        /// </summary>
        ushort ISPrefix { get; }
        /// <summary>
        /// Returns the V24 SA101 call number.
        /// </summary>
        ICallNr V24SA101CallNr { get; }
        /// <summary>
        /// Returns the maximum amount of sub clients.
        /// </summary>
        byte ClientInfoMax { get; }
        /// <summary>
        /// Returns some features.
        /// </summary>
        byte ISFeature { get; }
        /// <summary>
        /// Returns true, if this central board is a GE-150.
        /// </summary>
        bool IsGE150Card { get; }
        /// <summary>
        /// Returns block numbers with special meanings.
        /// </summary>
        IList<IBlockNr> ISBlocks { get; }
        /// <summary>
        /// Returns a serial number of the central board.
        /// </summary>
        string SerialNr { get; }
        /// <summary>
        /// Region number inf the IS number.
        /// </summary>
        byte RegionNr { get; }
        /// <summary>
        /// Specialis safe mode.
        /// </summary>
        ushort SafeMode { get; }
    }
}
