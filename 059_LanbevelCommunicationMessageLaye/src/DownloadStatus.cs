using System;
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;




namespace Lanbevel.Communication.MessageLayer
{
    internal delegate void FirmwareDLGetDataStepCallback(FirmwareDLGetDataStep step);
    /// <summary>
    /// The order follows the download steps from untouched to validated.
    /// </summary>
    public enum ItemState { Untouched, PutToDownload, InChain, Online, Downloaded, DownloadChecked, ProgFlashed, Restarted, Finished, Validated, SftpFileUploaded, SftpDownloaded }

    /// <summary>
    /// ISs in the Chain have to be unique.
    /// Adding same IS or multiple time has no effect
    /// </summary>
    internal class UniqueISNrList : List<IISNr>
    {
        /// <summary>
        /// Adds the IISNr, if it is not already in the list
        /// </summary>
        /// <param name="isNr"></param>
        public void Add(IISNr isNr)
        {
            // Equality is decided by CompareTo returning zero, so two distinct IISNr instances for
            // the same device count as duplicates and only the first is kept.
            if (!Contains(isNr))
                base.Add(isNr);
        }

        /// <summary>
        /// This is a linear scan, so building the list with Add costs quadratic time in the number
        /// of devices.
        /// </summary>
        public bool Contains(IISNr isNr)
        {
            foreach (IISNr pisnr in this)
            {
                if (pisnr.CompareTo(isNr) == 0)
                    return true;
            }

            return false;
        }
    }
}
