/*
 * Declares a callback delegate for data steps and an enumeration of item states.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;




namespace Lanbevel.Communication.MessageLayer
{
    internal delegate void FirmwareDLGetDataStepCallback(FirmwareDLGetDataStep step);
    /// <summary>
    /// Untouched is zero, the default of any unset ItemState.
    /// </summary>
    public enum ItemState { Untouched, PutToDownload, InChain, Online, Downloaded, DownloadChecked, ProgFlashed, Restarted, Finished, Validated, SftpFileUploaded, SftpDownloaded, Error }

}
