using System.Collections.Generic;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Buffer for files built offline with no server; size, checksums and server number are fixed
    /// at 0 or null.
    /// </summary>
    internal class LoadedOfflineGEHData : List<LoadedGEHDataLine>, ILoadedGEHData
    {
        /// <summary>
        /// True, if the boot sector with Id28 commands has been copied to the main boot sector
        /// </summary>
        private bool bootSectorCopied;

        /// <summary>
        /// True, if the first data line after a new physical memory page has been analyzed.
        /// </summary>
        private bool firstDataStringAfterMemoryPage;

        public LoadedOfflineGEHData()
        {
            bootSectorCopied = false;
            // Starts true so that the first data line is treated as the start of a memory page.
            firstDataStringAfterMemoryPage = true;
        }

        /// <summary>
        /// Signals if the download file is offline created
        /// </summary>
        public bool Offline
        {
            get
            {
                return true;
            }
        }

        public IISNr ISNr
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Does not means anything, cannot be calculated during offile genaration
        /// </summary>
        public uint FileSize
        {
            get
            {
                return 0;
            }
        }

        public ushort RequestedChecksum
        {
            get
            {
                return 0;
            }
            // Writes are ignored, so the checksum always reads 0.
            internal set
            { }
        }

        public uint AudioPackageChecksum
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// True, if the boot sector with B8 commands has been copied to the main boot sector
        /// </summary>
        public bool BootSectorCopied
        {
            get
            {
                return bootSectorCopied;
            }
            set
            {
                bootSectorCopied = value;
            }
        }

        /// <summary>
        /// True, if the first data line after a new physical memory page has been analyzed.
        /// </summary>
        public bool FirstDataStringAfterMemoryPage
        {
            get
            {
                return firstDataStringAfterMemoryPage;
            }
            set
            {
                firstDataStringAfterMemoryPage = value;
            }
        }
    }
}
