using System;
using System.Collections.Generic;
using Lanbevel.Communication.Common.DataTypes;
using log4net;

namespace Lanbevel.Communication.Common.Cct
{
    /// <summary>
    /// Implementation of ITextBlockLine
    /// </summary>
    internal class TextBlockLine : ITextBlockLine
    {
        #region Members

        private static readonly ILog logger = LogManager.GetLogger(typeof(TextBlockLine));

        private const string TextblockLINE = "TEXT=BLOCK ";
        /// <summary>
        /// "TEXT=BLOCK " has 11 characters, so 13 leaves room for the two-character block number
        /// read at index 11.
        /// </summary>
        private const int MinLength = 13;
        #endregion

        #region ICCTLine implementation

        /// <summary>
        /// get LinceCode
        /// </summary>
        public string LineCode
        {
            get
            {
                return TextblockLINE;
            }
        }

        /// <summary>
        /// Check line
        /// </summary>
        /// <param name="line"></param>
        /// <returns> True if is correct</returns>
        public bool CheckLine(string line)
        {
            // A line shorter than 13 characters is rejected, because ProcessLine takes two
            // characters at index 11.
            return line.Length >= MinLength && line.StartsWith(LineCode);
        }

        /// <summary>
        /// Process a line
        /// </summary>
        /// <param name="line"></param>
        /// <param name="storage"></param>
        /// <returns>True if line is processed</returns>
        public bool ProcessLine(string line, CCTStorage storage, IDictionary<string, string> sisVersions = null)
        {
            try
            {
                // Characters 11 and 12 form the block number; anything after them is ignored.
                var blockNr = new BlockNr(line.Substring(11, 2));
                StorageBlock storageBlock = new StorageBlock(blockNr);
                // Each block line adds a new block and makes it current, so the lines that follow
                // belong to it.
                storage.Blocks.Add(storageBlock);
                storage.Blocks.CurrentBlock = storageBlock;
                return true;
            }
            catch (Exception exception)
            {
                logger.Error("EXCEPTION in TextBlockLine.ProcessLine: " + exception);
                return false;
            }
        }

        /// <summary>
        /// Write a line
        /// </summary>
        /// <param name="storageBlock"></param>
        /// <returns></returns>
        public string WriteLine(StorageBlock storageBlock)
        {
            // Writes back the form that ProcessLine reads, assuming the BlockNr text is two
            // characters.
            return TextblockLINE + storageBlock.BlockNr;
        }


        #endregion
    }
}
