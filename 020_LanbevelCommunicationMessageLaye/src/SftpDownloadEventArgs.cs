using System;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// State of the SFTP download of an intercom server (byte 6 of the SisMsgs SFTP download event).
    /// </summary>
    public enum SisDownloadState : byte
    {
        NotStarted = 0,
        Preparation,
        Transfer,
        FinalizeDownload,
        FinalizeDownloaded,
        StateFileLost
    }

    /// <summary>
    /// Arguments of SisMsgs.OnSftpDownload: server, progress (byte 5), state (byte 6), error code (byte 7).
    /// </summary>
    public class SftpDownloadEventArgs : EventArgs
    {
        public SftpDownloadEventArgs(IISNr isNr, byte progress, SisDownloadState downloadState, byte errorCode)
        {
            ISNr = isNr;
            Progress = progress;
            DownloadState = downloadState;
            ErrorCode = errorCode;
        }

        public IISNr ISNr { get; private set; }
        public byte Progress { get; private set; }
        public SisDownloadState DownloadState { get; private set; }
        public byte ErrorCode { get; private set; }
    }
}
