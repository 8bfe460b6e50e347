namespace Lanbevel.Communication.MessageLayer
{
    // Enums that the message layer and its callers use but that are defined nowhere in the
    // parts; the members are the ones the code names.

    /// <summary>
    /// Error of the last call of a message group (read-once through Error).
    /// </summary>
    public enum CommunicationError
    {
        NoError = 0,
        None = NoError,
        OK = NoError,
        Success = NoError,
        NONE = NoError,
        Timeout,
        NoResponse,
        BadResponse,
        InvalidMessage,
        InvalidParameters,
        WrongArguments,
        InvalidDataLength,
        Lenght,
        ConversionError,
        InterfaceFileError,
        CanNotGetSendOrReceiveMessage,
        InternalError,
        GeneralError,
        UnknownError,
        Canceled,
        NothingFound,
        NoConnectionToTarget,
        NO_CONNECTION,
        NO_COMMUNICATION_POSSIBLE,
        ONLINE_INTERFACE_DEAD,
        INVALID_PROTOCOLLAYER,
        ProtocolReceiveError,
        IncorrectTransmission,
        DeviceOpenedByMoreThanOneProcess,
        ErrInconsistency,
        ErrNoLicense,
        GetLicenseInfoData,
        NoTunnel,
        WANNoTunnel,
        Access,
        Execute,
        Interface,
        System,
        SystemExists,
        SysEvents,
        noInterfaceDefinition
    }

    /// <summary>
    /// How the protocol layer reaches the ComHub: Direct = the external hub service, Tunneled =
    /// the hub hosted in this process. Local (what CommunicationCCT passes) is the in-process hub.
    /// </summary>
    public enum ComAdapterConnection
    {
        Direct,
        Tunneled,
        Local = Tunneled
    }

    /// <summary>
    /// Which received messages that no group claims are passed on as events.
    /// </summary>
    public enum UnknownMsgEvent
    {
        None = 0,
        FireNone = None,
        FireAll,
        FireKnowMessages,
        FireOnErrorOrTimeout
    }

    /// <summary>
    /// Logger names.
    /// </summary>
    internal static class Loggers
    {
        public const string Communication = "Communication";
    }

    /// <summary>
    /// Packet layout of device answers as ReceiveConditionChecks reads it.
    /// </summary>
    public enum PacketOffsets
    {
        Command = 3,
        Payload = 6
    }

    public enum ECommand : byte
    {
        NvDirRead = 0x1B,
        NvFlyBdl = 0x1D,
        NvRecordReadLong = 0x2B
    }

    public enum ENvDir : byte
    {
        NvDirEntrySize = 4
    }

    public enum ConnectionStateEnum
    {
        Failed,
        Established
    }

    public enum ConnectionFailedDetail
    {
        None,
        InOfflineDownload,
        OtherReasonCanceled
    }

    public enum ISLoudness : byte
    {
        Off = 0,
        On = 1
    }

    public enum NVDirectoryType
    {
        Generation1,
        Generation2,
        Extended,
        WithGeoAreaTypeAddressPreGen3,
        WithGeoAreaTypeAddress,
        Dir0,
        Low,
        SMART,
        // The names NVDirData gives the two geo address directory reads: their answers are the
        // download data (the card and station records), in the fixed and in the longer layout.
        Download41 = WithGeoAreaTypeAddressPreGen3,
        Download50 = WithGeoAreaTypeAddress
    }

    public enum OutputState : byte
    {
        Off = 0,
        On = 1,
        SlowBlinking = 2,
        Invalid = 0xFF
    }

    public enum ProgFlashTypes : byte
    {
        ProgFlashCard,
        ProgFlashCardWoRestart,
        ProgFlashStation,
        ProgFlashExtendedClient
    }

    public enum SisSetupState
    {
        Unknown = 0,
        ActivationWaiting,
        ActivationCompleted,
        DeactivationWaiting,
        DeactivationCompleted,
        WaitForRestart,
        Expiring1,
        Expiring2,
        Expiring3
    }

    public enum SisSubscriberState
    {
        Offline = 0
    }

    /// <summary>
    /// Key of a subscriber station; the value is the low nibble of the key byte on the wire.
    /// </summary>
    public enum SubscriberKey : byte
    {
        Key0 = 0, Key1, Key2, Key3, Key4, Key5, Key6, Key7, Key8, Key9, KeyT, KeyX
    }

    public enum CallType : byte
    {
        Invalid = 0xFF
    }

    public enum BrightnessVolume : byte { }

    public enum MemSize : byte { }

    public enum PreAudioBlockSize : byte { }

    public enum ReaderFlashingRate : byte { }

    public enum RemoteStationDialMode : byte { }

    /// <summary>
    /// Command byte of SubscriberMsgs.ProcessTestTone.
    /// </summary>
    public enum TestToneCommands : byte
    {
        Off = 0x00,
        On = 0x01
    }

    public enum TonePlaybackPriority : byte { }
}
