using System;
using System.Collections.Generic;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that represents a list of Access Codes.
    /// </summary>
    public interface IISACOutputs : IList<IISACOutput>, IComparable<IISACOutputs>, ICloneable
    {
        /// <summary>
        /// Returns an access code based on the call number (item with the specified call number)
        /// </summary>
        IISACOutput Get(Lanbevel.Common.DataTypes.ICallNr callNr);
        /// <summary>
        /// Returns (and creates it if there is no existing) an access code based on the call number
        /// </summary>
        IISACOutput GetOrCreate(Lanbevel.Common.DataTypes.ICallNr callNr);

        /// <summary>
        /// This returns the encoded length of the whole list.
        /// </summary>
        int GetLength();

        /// <summary>
        /// This compares the lists item by item, optionally leaving out Button and RelayToggle.
        /// </summary>
        int CompareTo(IISACOutputs other, bool ignoreButtonRelayToggle);
    }
}
