using System.Collections.Generic;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Errors ISFirmwareDLMsgs reports with OnFirmwareDLError (the text of each is "ISFirmwareDLError." + name).
    /// </summary>
    public enum ISFirmwareDLError
    {
        NoError,
        UnknownError,
        GetInitialInformationError,
        GetCPUObjectError,
        CheckPasswordError,
        NVDirReadDataError,
        OldDataReadCardsError,
        ConvertDataError,
        CommentError,
        GetOnlineISError,
        ResetItemsError,
        PutToDownload,
        SetChainError,
        OnlineDLError,
        CheckDL,
        CheckDownloadStateError,
        ProgFlashError,
        RestartError,
        SftpConnectionFailed,
        SftpConnectionAuthFailed,
        SftpUploadFailed,
        SftpDLError,
        SftpFailed
    }

    /// <summary>
    /// State of the download of the items of a kind of download (OnSetState, OnSetSisState).
    /// </summary>
    public enum DownloadState
    {
        Idle,
        Pending,
        Progress,
        FinishedOK,
        Failure
    }

    /// <summary>
    /// What a set of firmware files downloads: firmware (FirmwareFiles' default, sorted by station
    /// type; ExecuteDownload calls it Normal) or an audio package (Audioblock).
    /// </summary>
    public enum DownloadType
    {
        SortByStationType,
        Normal = SortByStationType,
        Firmware = SortByStationType,
        AudioPackage,
        Audioblock = AudioPackage
    }

    /// <summary>
    /// Step of the pre-audio upload that ISAudioDataUpload reports with OnSetState.
    /// </summary>
    public enum UploadState
    {
        GetRamScriptVersion
    }

    public enum ISAudioDataUploadError
    {
        PartlyUploadedToOnlineIntercom,
        RestoreFailed
    }

    public delegate void FirmwareDLErrorEventHandler(IISNr isNr, ISFirmwareDLError firmwareDLError);
    public delegate void ISDownloadDataEventHandler(IISNr isNr, StorageDownloadData storage);
    public delegate void ISSWVersionEventHandler(IISNr isNr, IVersionInfos versions);
    public delegate void CardEventHandler(IISNr isNr, IAddress address, Cards cardType);
    public delegate void CardFinishedEventHandler(IISNr isNr, IAddress address, Cards cardType, bool restartNeeded);
    public delegate void CardProgressEventHandler(IISNr isNr, IAddress address, Cards cardType, byte value);
    public delegate void CardSWVersionEventHandler(IISNr isNr, IAddress address, Cards cardType, IVersionInfos versions);
    public delegate void StationEventHandler(IISNr isNr, IAddress address, byte stationType, bool subStation, bool extendedClient);
    public delegate void StationFinishedEventHandler(IISNr isNr, IAddress address, byte stationType, bool subStation, bool extendedClient, bool restartNeeded);
    public delegate void StationProgressEventHandler(IISNr isNr, IAddress address, byte stationType, bool subStation, bool extendedClient, byte value);
    public delegate void StationSWVersionEventHandler(IISNr isNr, IAddress address, byte stationType, bool subStation, bool extendedClient, IVersionInfos versions);
    public delegate void SisFailureEventHandler(KindOfDLItem item);
    public delegate void SisEventHandler(string serialNr);
    public delegate void SisProgressEventHandler(string serialNr, byte value);
    public delegate void WorkingOnEventHandler(DeviceTypes workingOn);
    public delegate void SetStateEventHandler(DownloadState dlState, DeviceTypes workingOn, IISNr isNr, IAddress address, byte type, bool subStation, bool extendedClient);
    public delegate void SetSisStateEventHandler(DownloadState dlState, string serialNr);
    public delegate AuthorizationError AuthorizationFailedEventHandler(ISftpSettings settings);
    public delegate void AudioDataUploadDataHandler(IList<IAudioUploadResultData> uploadResultDatas, bool upload);
    public delegate void AudioDataEraseHandler(IList<IAudioDownloadResultData> downloadResultDatas, bool erase);
    public delegate void AudioDataUploadErrorEventHandler(IISNr isNr, IAddress cardAddress, ISAudioDataUploadError uploadError);
    public delegate void AudioDataUploadSetStateEventHandler(UploadState state, IISNr isNr, IAddress cardAddress);
}

namespace Lanbevel.Communication.Common.Cct.Download
{
    /// <summary>
    /// Download state byte of a SIS master item (KindOfDLItem.DownloadState); the download form
    /// stops the whole run on StateFileLost.
    /// </summary>
    public static class SisDownloadState
    {
        public const byte StateFileLost = 0xFF;
    }
}
