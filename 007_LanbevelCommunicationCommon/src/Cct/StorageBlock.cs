/*
 * Data container tagged with a block number; it orders and clones by number first, then by the
 * base container's data.
 */
using System;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.Common.Cct
{
    public class StorageBlock : DataContainer, ICloneable, IComparable<StorageBlock>
    {
        private IBlockNr blockNr;

        public StorageBlock(IBlockNr blockNr)
        {
            this.blockNr = blockNr;
        }

        private StorageBlock()
        {
            this.blockNr = new BlockNr();
        }

        public IBlockNr BlockNr
        {
            get { return this.blockNr; }
            internal set { this.blockNr = value; }
        }

        public override void Clear()
        {
            // A new BlockNr replaces the current one rather than changing it in place, so other
            // holders of the old number are untouched.
            this.blockNr = new BlockNr();

            base.Clear();
        }

        public override Object Clone()
        {
            StorageBlock result = new StorageBlock();

            // The block number is cloned rather than shared, and CloneData copies the data into
            // the new block.
            result.blockNr = (IBlockNr)this.blockNr.Clone();

            this.CloneData(result);

            return result;
        }

        #region IComparable<StorageBlock> Members

        public int CompareTo(StorageBlock other)
        {
            // Blocks with equal numbers are ordered by the base comparison; other must not be
            // null.
            int retVal = this.blockNr.CompareTo(other.blockNr);

            if (retVal == 0)
            {
                retVal = base.CompareTo(other);
            }

            return retVal;
        }

        #endregion
    }
}
