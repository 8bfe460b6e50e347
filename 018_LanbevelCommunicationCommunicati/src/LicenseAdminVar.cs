/*
 * Declares the enumerations used by the licence-administration code: the phases of a dialog, a bit
 * set of licence actions that may be offered, and the states an intercom server can report. The
 * server states carry multi-language keys, so each state can be turned into display text.
 */
using System;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Plain enum with default values, counting from 0 for Normal up to 3 for Restarting.
    /// </summary>
    enum DialogStates
    {
        Normal,
        GetData,
        Synchronising,
        Restarting
    }

    /// <summary>
    /// Each member is a distinct power of two, so members combine with bitwise OR; for example,
    /// Activate | Detach is 1 | 4 = 5. NoAction is 0 and sets no bit, so test for it by equality
    /// rather than with a mask.
    /// </summary>
    [Flags]
    enum AllowedActions
    {
        NoAction = 0,
        Activate = 1,
        Deactivate = 2,
        Detach = 4,
        EnterActivationCode = 8,
        CancelOperation = 16,
        RemoveActivationCode = 32,
        Move = 64,
        ShowDeactivationCode = 128,
    }

    /// <summary>
    /// The different states of an intercom server.
    /// </summary>
    public enum IntercomServerState
    {
        /// <summary>
        /// Each state carries a MultilangKeyAttribute naming the translation key for its display
        /// text. Unknown is -1, below the 0 to 16 range the other named states use.
        /// </summary>
        [MultilangKeyAttribute("IntercomServerState.Unknown")]
        Unknown = -1,
        [MultilangKeyAttribute("IntercomServerState.Online")]
        Online = 0,
        [MultilangKeyAttribute("IntercomServerState.Offline")]
        Offline = 1,
        [MultilangKeyAttribute("IntercomServerState.SIS")]
        SIS = 2,
        [MultilangKeyAttribute("IntercomServerState.SISSetup")]
        SISSetup = 3,
        [MultilangKeyAttribute("IntercomServerState.SISLive")]
        SISLive = 4,
        [MultilangKeyAttribute("IntercomServerState.SISExpiring1")]
        SISExpiring1 = 5,
        [MultilangKeyAttribute("IntercomServerState.SISExpiring2")]
        SISExpiring2 = 6,
        [MultilangKeyAttribute("IntercomServerState.SISExpiring3")]
        SISExpiring3 = 7,
        [MultilangKeyAttribute("IntercomServerState.SISExpired")]
        SISExpired = 8,
        [MultilangKeyAttribute("IntercomServerState.SISReinstall")]
        SISReinstall = 9,
        [MultilangKeyAttribute("IntercomServerState.Error")]
        Error = 10,
        [MultilangKeyAttribute("IntercomServerState.Restart")]
        Restart = 11,
        [MultilangKeyAttribute("IntercomServerState.RestartWaiting")]
        RestartWaiting = 12,
        [MultilangKeyAttribute("IntercomServerState.UpdateKeySubscribers")]
        UpdateKeySubscribers = 13,
        [MultilangKeyAttribute("IntercomServerState.UpdateLicense")]
        UpdateLicense = 14,
        [MultilangKeyAttribute("IntercomServerState.SISReactivation")]
        SISReactivation = 15,
        [MultilangKeyAttribute("IntercomServerState.SISSetupRuntimeKey")]
        SISSetupRuntimeKey = 16,
        // The licence row state XtraFormISRestart takes as licences replaced (6).
        StatusBothLicensesDeactivated = 6,
    }
}
