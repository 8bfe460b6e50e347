namespace Lanbevel.Communication.Common.DataTypes
{
    #region Enums

    /// <summary>
    /// States of a license
    /// </summary>
    public enum ActiveStates
    {
        Live = 0,
        Attached = 1,
        PendingActivation = 2,
        ActivatedSrv = 3,
        PendingDeactivation = 4,
        DeactivatedIS = 5,
        Deactivated = 6,
        PendingMove = 7,
        AlreadyInUseByAnotherServer = 8,
        // The states the licence dialogs (018) show (kept in their licence rows only); Active and
        // IsStandalone are flags added to a state.
        Valid = 9, NotActivated, ActivationCodeRequired, ActivationPending, DeactivationPending, Activated, Locked,
        SystemLicWaitForAct, SISLicenseReplaced, TempAttached, TempDetached, Inactive, NotActive, Updating, SyncActivation,
        NoDeactivationCode, LicenseOK, License_Not_Available, Deactivated_by_other_LicSys, wrongSystem, UndefinedState, Unknown,
        Active = 0x40, IsStandalone = 0x80
    }

    /// <summary>
    /// Version selection for a download
    /// </summary>
    public enum DownloadVersionSelect
    {
        /// <summary>
        /// -1 marks a selection that has not been made yet; the valid selections start at 0.
        /// </summary>
        Unknown = -1,
        Higher = 0,
        SameOrHigher = 1,
        All = 2
    }

    /// <summary>
    /// Starts at 1, so the default value 0 of this enum is not a defined generation.
    /// </summary>
    public enum ISGeneration
    {
        Generation1 = 1,
        Generation2 = 2
    }

    /// <summary>
    /// Values for additional information for a firmware download
    /// </summary>
    public enum VersionCheckOption
    {
        /// <summary>
        /// address firmware version is greater than selected version
        /// </summary>
        Higher = 0,

        /// <summary>
        /// address firmware version is greater than or equal to selected version
        /// </summary>
        SameOrHigher = 1,

        /// <summary>
        /// address firmware version is same than selected version
        /// </summary>
        Same = 2,

        /// <summary>
        /// address firmware version is smaller than or equal to selected version
        /// </summary>
        SameOrLower = 3,

        /// <summary>
        /// address firmware version is smaller than selected version
        /// </summary>
        Lower = 4,

        // The names the firmware download (059) uses for "this version or later".
        GreaterEqual = SameOrHigher,
        SoftwareOnly = SameOrHigher
    }

    #endregion Enums
}
