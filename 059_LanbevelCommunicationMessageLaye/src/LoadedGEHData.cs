/*
 * Holds the online loaded GEH data for one IS: a list of data lines plus running totals. FileSize
 * is a byte counter that only AddDataCounterValue advances, and the two checksums are set from
 * inside the assembly. Offline is always false, which tells it apart from LoadedOfflineGEHData.
 */
using System.Collections.Generic;

using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    internal class LoadedGEHData : List<LoadedGEHDataLine>, ILoadedGEHData
    {
        private IISNr isNr;

        private uint dataCounter;

        private ushort requestedChecksum;
        private uint audioPackageChecksum;

        public LoadedGEHData(IISNr isNr)
        {
            this.isNr = isNr;
            dataCounter = 0;
            requestedChecksum = 0;
        }

        public bool Offline
        {
            get
            {
                return false;
            }
        }

        public IISNr ISNr
        {
            get
            {
                return isNr;
            }
        }

        /// <summary>
        /// Returns the current file size
        /// </summary>
        public uint FileSize
        {
            get
            {
                return dataCounter;
            }
        }

        public ushort RequestedChecksum
        {
            get
            {
                return requestedChecksum;
            }
            internal set
            {
                requestedChecksum = value;
            }
        }

        public uint AudioPackageChecksum
        {
            get
            {
                return audioPackageChecksum;
            }
            internal set
            {
                audioPackageChecksum = value;
            }
        }

        /// <summary>
        /// Is true only while exactly 192 has been counted, so callers must check right after the
        /// addition that reaches it.
        /// </summary>
        public bool IsChecksumRow
        {
            get
            {
                if (dataCounter == 192)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Sums into a uint. For example, adding 128 and then 64 gives 192, which makes
        /// IsChecksumRow true.
        /// </summary>
        public void AddDataCounterValue(byte value)
        {
            dataCounter += value;
        }
    }
}
