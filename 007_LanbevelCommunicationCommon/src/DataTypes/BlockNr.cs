/*
 * Wraps a block number byte that converts to and from its text form through the two
 * Numbers.GetBlockNr overloads, copies itself in Clone and sorts by the raw byte.
 */
using System;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.Common.DataTypes
{
    public class BlockNr : IBlockNr, ICloneable, IComparable<IBlockNr>
    {
        /// <summary>
        /// Leaves the number at 0.
        /// </summary>
        public BlockNr()
        {
        }

        public BlockNr(byte blockNr)
        {
            this.blockNr = blockNr;
        }

        public BlockNr(string blockNr)
        {
            // The text is turned into the byte by Numbers.GetBlockNr, and ToString runs the
            // reverse conversion.
            this.blockNr = Numbers.GetBlockNr(blockNr);
        }

        public byte Number
        {
            get
            {
                return blockNr;
            }
            set
            {
                blockNr = value;
            }
        }

        public override string ToString()
        {
            return Numbers.GetBlockNr(blockNr);
        }

        #region ICloneable Members

        public object Clone()
        {
            return new BlockNr { blockNr = this.blockNr };
        }

        #endregion

        #region IComparable<IBlockNr> Members

        public int CompareTo(IBlockNr other)
        {
            // Compares raw bytes; other must not be null.
            return Number.CompareTo(other.Number);
        }

        #endregion

        private byte blockNr;
    }
}
