/*
 * A block number: a single byte that can be cloned and compared.
 */
namespace Lanbevel.Communication.Common.DataTypes
{
    using System;

    /// <summary>
    /// Block number
    /// </summary>
    public interface IBlockNr : ICloneable, IComparable<IBlockNr>
    {
        byte Number { set; get; }
    }
}
