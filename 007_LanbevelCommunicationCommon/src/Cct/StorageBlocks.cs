/*
 * List of storage blocks that keeps at most one entry per block number by merging on Add.
 */
using System;
using System.Collections.Generic;

namespace Lanbevel.Communication.Common.Cct
{
    public class StorageBlocks : List<StorageBlock>
    {
        private StorageBlock currentBlock;

        public StorageBlock CurrentBlock
        {
            get { return this.currentBlock; }
            set { this.currentBlock = value; }
        }

        public void Add(StorageBlock block)
        {
            foreach (StorageBlock block2 in this)
            {
                // An identical block is dropped. One with the same number replaces the Data of the
                // existing entry, so the stored object stays and the new one is not kept.
                if (block2.CompareTo(block) == 0)
                {
                    return;
                }

                if (block2.BlockNr.CompareTo(block.BlockNr) == 0)
                {
                    block2.Data = block.Data;
                    return;
                }
            }

            base.Add(block);
        }
    }
}
