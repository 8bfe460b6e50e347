/*
 * Declares the message-layer contracts for firmware download and audio data upload.
 * IISFirmwareDLMsgs and IISAudioDataUpload are message groups whose methods return little or
 * nothing and report targets, progress and failures through events typed by the delegates in
 * FirmwareDLTypes. ExecuteDownload takes an IFirmwareFiles list that carries the run options of
 * the whole download. Each IFirmwareFile holds an IFirmwareDLDatas list of targets, and each
 * target describes a card, station or sub-processor with its addresses, types, password and
 * optional SFTP settings.
 */
using System.Collections.Generic;
using System.IO;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of ISFirmwareDLMsgs that its callers use.
    /// </summary>
    public interface IISFirmwareDLMsgs : IAddInBaseISEvents, IAddInBase, IMessageGroup
    {
        /// <summary>
        /// Carries the IS number and one ISFirmwareDLError value, which includes NoError.
        /// </summary>
        event FirmwareDLErrorEventHandler OnFirmwareDLError;
        event ISDownloadDataEventHandler OnDownloadData;
        event ISPwdFailureEventHandler OnISFailPassword;
        event RequestPasswdEventHandler OnRequestPassword;
        event ISPasswordEventHandler OnISPassword;
        event ISSWVersionEventHandler OnISSWVersion;
        /// <summary>
        /// The card events identify the target by IS number, address and Cards type.
        /// </summary>
        event CardEventHandler OnCardFailure;
        event CardFinishedEventHandler OnCardFinished;
        event CardProgressEventHandler OnCardProgress;
        event CardSWVersionEventHandler OnCardSWVersion;
        event CardEventHandler OnCardContinue;
        event CardEventHandler OnCardWarning;
        /// <summary>
        /// The station events pass the station type as a raw byte plus subStation and
        /// extendedClient flags, not as StationTypes.
        /// </summary>
        event StationEventHandler OnStationFailure;
        event StationFinishedEventHandler OnStationFinished;
        event StationProgressEventHandler OnStationProgress;
        event StationSWVersionEventHandler OnStationSWVersion;
        event StationEventHandler OnStationContinue;
        event StationEventHandler OnStationWarning;
        /// <summary>
        /// The SIS events identify the target only by serial number string, except OnSisFailure,
        /// which passes the whole KindOfDLItem.
        /// </summary>
        event SisFailureEventHandler OnSisFailure;
        event SisEventHandler OnSisContinue;
        event SisEventHandler OnSisWarning;
        event SisEventHandler OnSisFinished;
        event SisProgressEventHandler OnSisProgress;
        event WorkingOnEventHandler OnWorkingOn;
        /// <summary>
        /// This OnSetState uses DownloadState, while IISAudioDataUpload has an event of the same
        /// name with UploadState and a different signature.
        /// </summary>
        event SetStateEventHandler OnSetState;
        event SetSisStateEventHandler OnSetSisState;
        /// <summary>
        /// The handler returns an AuthorizationError to the raiser; with several subscribers a
        /// multicast delegate returns only the last handler's value.
        /// </summary>
        event AuthorizationFailedEventHandler OnAuthorizationFailed;
        void GetDownloadData(IList<IISPasswd> getISs, bool dataWithNames, bool ignoreDiffPasswords);
        /// <summary>
        /// WaitTime, restart flags and TypeOfDownload travel on the list itself, so they hold for
        /// every file in the call.
        /// </summary>
        void ExecuteDownload(IFirmwareFiles firmwareFiles);
        bool RemoteUpdateGui(IISNr isNr);
    }

    /// <summary>
    /// Members of ISAudioDataUpload that its callers use.
    /// </summary>
    public interface IISAudioDataUpload : IAddInBaseISEvents, IAddInBase, IMessageGroup
    {
        /// <summary>
        /// OnAudioDataUploadError and OnAudioDataEraseError share one handler type, so both report
        /// ISAudioDataUploadError values with the card address.
        /// </summary>
        event AudioDataUploadErrorEventHandler OnAudioDataUploadError;
        event AudioDataUploadSetStateEventHandler OnSetState;
        event AudioDataUploadErrorEventHandler OnAudioDataEraseError;
        /// <summary>
        /// Hands over a list of IAudioDownloadResultData and a flag.
        /// </summary>
        event AudioDataEraseHandler OnEraseFinished;
    }

    /// <summary>
    /// Members of FirmwareFiles that its callers use.
    /// </summary>
    public interface IFirmwareFiles : IList<IFirmwareFile>
    {
        /// <summary>
        /// As a ushort this ranges from 0 to 65535.
        /// </summary>
        ushort WaitTime { get; set; }
        bool RestartGracefully { get; set; }
        bool ImmediateOfflineDownload { get; set; }
        bool ManualRestart { get; set; }
        /// <summary>
        /// SortByStationType, Normal and Firmware are one value, so a comparison with any of them
        /// matches the same setting.
        /// </summary>
        DownloadType TypeOfDownload { get; set; }
    }

    /// <summary>
    /// Members of FirmwareFile that its callers use.
    /// </summary>
    public interface IFirmwareFile
    {
        IFirmwareDLDatas Data { get; }
        GEHFile GEHFile { get; }
        /// <summary>
        /// IsISFile and IsSisFile are separate flags, so a caller checks each one.
        /// </summary>
        bool IsISFile { get; }
        ushort BlockNumber { get; }
        bool IsSisFile { get; }
    }

    /// <summary>
    /// Members of FirmwareDLData that its callers use.
    /// </summary>
    public interface IFirmwareDLData
    {
        IAddress Address { get; }
        Cards CardType { get; }
        IISPasswd ISPasswd { get; }
        StationTypes StationType { get; }
        SubStationTypes SubStationType { get; }
        /// <summary>
        /// Settable, unlike most members here, so the version found before the download can be
        /// stored on the target.
        /// </summary>
        IVersionInfo ISVersionOld { get; set; }
        IAddress ExtendedAddress { get; }
        byte DriverClass { get; }
        byte FirmwareClass { get; }
        /// <summary>
        /// Settable flag that callers set while working through a target list.
        /// </summary>
        bool Processed { get; set; }
        ExStationType ExStationType { get; set; }
        string SerialNr { get; }
        ushort CardBlockCount { get; }
        ISftpDownloadSettings SftpDownloadSettings { get; set; }
        bool IsCard();
        bool IsSubStation();
        bool IsSubProcessor();
        bool IsExtendedClient();
    }

    /// <summary>
    /// Holds the targets of one IFirmwareFile.
    /// </summary>
    public interface IFirmwareDLDatas : IList<IFirmwareDLData>
    {
    }

    /// <summary>
    /// Members of PreAudioULData that its callers use.
    /// </summary>
    public interface IPreAudioULData : IFirmwareDLData
    {
        /// <summary>
        /// Extends IFirmwareDLData, so a pre-audio target can be passed wherever a firmware target
        /// is expected.
        /// </summary>
        ushort BlockCount { get; }
        bool DoGetHeaderOnly { get; }
    }

    /// <summary>
    /// Because IList&lt;T&gt; is invariant, this list cannot be passed where an IFirmwareDLDatas is
    /// expected, even though its items can.
    /// </summary>
    public interface IPreAudioULDatas : IList<IPreAudioULData>
    {
    }

    /// <summary>
    /// Members of SftpDownloadSettings that its callers use.
    /// </summary>
    public interface ISftpDownloadSettings
    {
        /// <summary>
        /// Host, Port and both paths are read-only here, while the credentials and FileName can be
        /// replaced by callers.
        /// </summary>
        string Host { get; }
        int Port { get; }
        string UserName { get; set; }
        string Password { get; set; }
        string FileName { get; set; }
        string UploadPath { get; }
        string DownloadPath { get; }
    }

    public interface IUploadDataBlock
    {
        Stream BlockStream { get; }
    }

    public interface IUploadDataBlocks : IList<IUploadDataBlock>
    {
    }

    /// <summary>
    /// Members of UploadDataHeader that its callers use.
    /// </summary>
    public interface IUploadDataHeader
    {
    }

    /// <summary>
    /// Has no members here and serves only as a type.
    /// </summary>
    public interface IBlockInfo
    {
    }

    public interface ICardAudioInfo
    {
    }

    /// <summary>
    /// Members of AudioDataDownloadData that its callers use.
    /// </summary>
    public interface IAudioUploadResultData
    {
        /// <summary>
        /// Results are built up by adding blocks one at a time and headers as a whole list.
        /// </summary>
        void AddUploadDataBlock(IUploadDataBlock block);
        void AddUploadDataHeaderList(List<IUploadDataHeader> headerList);
        int Size { get; }
    }

    /// <summary>
    /// Has no members here and serves only as the item type of AudioDataEraseHandler's list.
    /// </summary>
    public interface IAudioDownloadResultData
    {
    }
}
