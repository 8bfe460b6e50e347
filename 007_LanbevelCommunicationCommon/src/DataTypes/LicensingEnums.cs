namespace Lanbevel.Communication.Common.DataTypes
{
    /// <summary>
    /// Constants, that are relevant for license handling
    /// </summary>
    public enum LicenseConstants
    {
        /// <summary>
        /// first index of a virtual server
        /// </summary>
        FirstVirtualLicenseIndex = 223,

        /// <summary>
        /// last index of a live IS
        /// </summary>
        LastISLicenseIndex = 121
    }

    /// <summary>
    /// Type of license entry
    /// </summary>
    public enum LicenseEntryTypes
    {
        /// <summary>
        /// License live date (4/64 etc.)
        /// </summary>
        LicenseLiveData = 0,

        /// <summary>
        /// activation code
        /// </summary>
        ActivationCode = 1,

        /// <summary>
        /// deactivation code
        /// </summary>
        DeactivationCode = 2,

        /// <summary>
        /// Controls internal startup sequence of the LSRV
        /// </summary>
        SyncCommand = 3,

        /// <summary>
        /// Timeout for demo license
        /// </summary>
        RuntimeKey = 4,

        // The names LicenseAdminMsgs (046) uses.
        LIVELICENSE = LicenseLiveData,
        ACTIVATIONCODE = ActivationCode,
        DEACTIVATIONCODE = DeactivationCode,
        // The names the licence dialogs (018) use.
        Activation = ActivationCode, Deactivation = DeactivationCode, SYNCCOMMAND = SyncCommand, CRYPT = 5
    }

    /// <summary>
    /// types of sync commands
    /// </summary>
    public enum SyncCommandTypes
    {
        /// <summary>
        /// unknown command
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// a: Sending to Activation/Deactivation key generator LSRV
        /// (for deactivation of Activation/Deactivation server licensing)
        /// </summary>
        SendDeactKeyToLicSrv = 0,

        /// <summary>
        /// a: ask IS for license information / deactivation key
        /// (for deactivation of Activation/Deactivation server licensing)
        /// </summary>
        GetDeactKeyFromIS = 1,

        /// <summary>
        /// a: ask LSRV for license information / activation key
        /// (for initial license activation)
        /// or b: Attached destination address is licensed and activation key is queued
        /// (for attachment of the licensing of an external address to the address of a CNET synchronous loop)
        /// </summary>
        GetActKeyFromLicSrv = 2,

        /// <summary>
        /// a: sending licensing information / activation key to station / activation key
        /// b: sending data to intercom server / license data and activation key                        <-- deprecated, not used
        /// (for initial activation of Activation/Deactivation LSRV licensing)
        /// </summary>
        SendActKeyToIS = 3,

        /// <summary>
        /// move license to another address and set state as deactivated
        /// </summary>
        MoveLicToAddress = 4,

        /// <summary>
        /// Creation of serial number
        /// </summary>
        CreateSerialNumber = 5,

        /// <summary>
        /// move license to another IS
        /// </summary>
        MoveLicToIS = 6,

        /// <summary>
        /// Central flags
        /// </summary>
        SetCentralFlags = 7,

        // The names LicenseAdminMsgs (046) uses (worked out from what it does with each task).
        NONE = Unknown,
        LicenseDeactivate = GetDeactKeyFromIS,
        FinishDeactivate = SendDeactKeyToLicSrv,
        LicenseActivate = GetActKeyFromLicSrv,
        FinishActivate = SendActKeyToIS,
        ChangeAddress = MoveLicToAddress,
        RenewSerialNumber = CreateSerialNumber,
        LicenseMove = MoveLicToIS,
        NVAccess = SetCentralFlags,
        // The names the licence dialogs (018) use: the ones 046 carries out take its values.
        Activate = GetActKeyFromLicSrv, IsNewSerialNr = CreateSerialNumber, Move = MoveLicToIS, MoveNetAdr = MoveLicToAddress,
        ChangeLicenseAddress = MoveLicToAddress, GeneralRequest = GetDeactKeyFromIS,
        Attach = 8, AttachLicense, DetachLicense, EnterActivationCode, RemoveActivationCode, RemoveDeactCode, GetState,
        ChangeHotelNr, ChangeStandaloneLicenseState, UpdateLicense, UPDATE_LIC
    }

    /// <summary>
    /// types of problems at handling activation or deactivation codes
    /// </summary>
    public enum LicenseHandlingErrorTypes
    {
        /// <summary>
        /// The nonzero codes run from 209 upward; the Undefined entries fill the gaps so every
        /// value in the range has a name.
        /// </summary>
        NoError = 0,
        WrongCheckDigit = 209,
        WrongLicenseType = 210,
        CantCreateSerialNumber = 224,
        UndefinedE1 = 225,
        UndefinedE2 = 226,
        WrongLicenseIndex = 227,
        UndefinedE4 = 228,
        UndefinedE5 = 229,
        UndefinedE6 = 230,
        UndefinedE7 = 231,
        UndefinedE8 = 232,
        CannotDeactTempLic = 233,
        NoBaseLicense = 234,
        MessageTooShort = 235,
        BeyondLicenseCount = 236,
        UndefinedED = 237,
        UndefinedEE = 238,
        UndefinedEF = 239,

        // license denied, wrong order of activation/deactivation key data
        WrongActDeactOrder = 240,

        WrongProductID = 241,           // license denied, wrong product ID / random number (SD-GEKTW = HW ID) <-- deprecated, not used
        WrongHardwareID = 242,
        OutdatedLicense = 243,
        LicenseAllreadyActive = 244,
        OutdatedGeneration = 245,
        OutOfLicenceSpace = 246,
        UnknownProductID = 247,
        ISLicenseNotUsableForClient = 248,  // license major version for generation 2 ISs too low
        UndefinedF9 = 249,
        SISNoValidBaseLicense = 250,
        SISNoTempDemoAllowed = 251,
        WrongISTypeForLicense = 252,
        UndefinedFD = 253,
        UndefinedFE = 254,
        /// <summary>
        /// 255 is the highest value that fits in one byte.
        /// </summary>
        EndOfLicenseList = 255,

        // The names LicenseAdminMsgs (046) uses; the two site-licence codes are not known from
        // the code, so they take two of the unnamed values.
        SerialNumberReading = CantCreateSerialNumber,
        SyncSiteLicIntercomCode = UndefinedE1,
        SyncSiteLicSwCode = UndefinedE2,
        // The errors the licence dialogs (018) find themselves (no server sends them).
        LicenseNotForSlot = 300, NoValidSerialNumber, TempLicenseNotAllowed, UnknownSisLicenseError,
        SISLicenseNotDeactivateable, WrongHardwareIDBaseLicRequired
    }

    /// <summary>
    /// Basic license entry ids
    /// </summary>
    public enum LicenseIDs
    {
        /// <summary>
        /// Run license
        /// </summary>
        RunLicense = 1,

        /// <summary>
        /// Demo license
        /// </summary>
        DemoLicense = 2,

        /// <summary>
        /// Temp license
        /// </summary>
        TempLicense = 3,

        /// <summary>
        /// Base license
        /// </summary>
        BaseLicense = 4,
        // The names the licence dialogs (018) and LicenseKeyConstants (009) use.
        Standard = RunLicense, Full100 = RunLicense, Temp = TempLicense, Temp100 = TempLicense, SIS = 5, CctHotelLicense = 6
    }

    /// <summary>
    /// Possible run times for license demos
    /// </summary>
    public enum LicenseRuntimes
    {
        /// <summary>
        /// Values count days, except Run180Days, which is stored as 99 and not 180.
        /// </summary>
        RunAlways = 0,
        Run1Day = 1,
        Run3Days = 3,
        Run7Days = 7,
        Run14Days = 14,
        Run30Days = 30,
        Run60Days = 60,
        Run180Days = 99,
        // The runtime the licence dialogs (018) name for SIS licences with the full action table;
        // its number is not in the repository (any other than 0, see README).
        UnlimitedDesktop = 98
    }

    /// <summary>
    /// Options for add-on data of sync command
    /// </summary>
    public enum SyncAddOnAction
    {
        /// <summary>
        /// Tells whether the attached device is kept as it is or detached when the sync command
        /// runs.
        /// </summary>
        NoAction = 0,
        Detach = 1,

        // The names LicenseAdminMsgs (046) uses: ComeBackLater marks a deactivation that the
        // licence server is still to finish.
        NONE = NoAction,
        ComeBackLater = 2,
        // The name the licence dialogs (018) use.
        removeLicense = 3
    }
}
