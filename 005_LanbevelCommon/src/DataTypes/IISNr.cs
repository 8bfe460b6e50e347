/*
 * Contract for a one-byte number, cloneable and comparable, whose text form takes a hex flag.
 */
using System;

namespace Lanbevel.Common.DataTypes
{
    public interface IISNr : ICloneable, IComparable<IISNr>
    {
        byte Number { get; set; }

        string ToString(bool hexString);
    }
}
