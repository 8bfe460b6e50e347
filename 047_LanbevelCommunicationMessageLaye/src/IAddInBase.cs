namespace Lanbevel.Communication.MessageLayer
{
    using Lanbevel.Common.DataTypes;
    using System;
    using System.Collections.Generic;
    using Lanbevel.Communication.Common.DataTypes;

    /// <summary>
    /// Event for handling communication errors
    /// </summary>
    public delegate CommunicationErrorResponse CommunicationErrorEventHandler(IISNr isNr);
    /// <summary>
    /// This takes the same parameters and returns the same result as
    /// CommunicationReconnectEventHandler, yet it is a separate type that OnCommunicationReConnect
    /// requires.
    /// </summary>
    public delegate CommunicationErrorResponse ISCommunicationReConnectEventHandler(IISNr isNr);
    /// <summary>
    /// Event for reconnecting after communication errors
    /// </summary>
    public delegate CommunicationErrorResponse CommunicationReconnectEventHandler(IISNr isNr);

    /// <summary>
    /// This enum defines the possible continue result for communication interruption.
    /// </summary>
    public enum CommunicationErrorResponse
    {
        /// <summary>
        /// Connected successful
        /// </summary>
        Connected = 0,

        /// <summary>
        /// User refused to reconnect after communication error.
        /// </summary>
        NoConnection,

        /// <summary>
        /// No connection to the target.
        /// </summary>
        NoConnectionToTarget,

        /// <summary>
        /// Not defined state
        /// </summary>
        Unknown = 0x63,

        // The answers AddInBase and AddInBaseISEvents give.
        BreakCurrent,

        BreakAll,

        InitConnection
    }

    /// <summary>
    /// Finished event
    /// </summary>
    public delegate void FinishedEventHandler(bool successful);

    /// <summary>
    /// Progress event
    /// </summary>
    public delegate void ProgressEventHandler(byte value);

    /// <summary>
    /// Interface for add-ins 
    /// </summary>
    public interface IAddInBase : IMessageGroup
    {
        /// <summary>
        /// Is fired when the add-in has finished.
        /// </summary>
        event FinishedEventHandler OnFinished;

        /// <summary>
        /// Is fired to report the add-in's progress.
        /// </summary>
        event ProgressEventHandler OnProgress;

        /// <summary>
        /// Is fired when the communication to any device is fail
        /// </summary>
        event CommunicationErrorEventHandler OnCommunicationError;

        /// <summary>
        /// Can be called from the parent to cancel the add-in's
        /// work.
        /// </summary>
        void Cancel();
    }

    /// <summary>
    /// Add-ins that report per-server intercom events implement this interface. Each event carries
    /// the IISNr of the server it concerns.
    /// </summary>
    public interface IAddInBaseISEvents : IAddInBase, IMessageGroup
    {
        // Intercom server mess
        event ISEventHandler OnISOk;
        event ISEventHandler OnSetSisReceivingState;
        
        //router message
        event ISEventHandler OnISFiltered;
        
        event ISEventHandler OnISExecute;

        /// <summary>
        /// The handler signature is declared below; restartNeeded only counts when
        /// restartNeededValidatedByManagedRestart is true.
        /// </summary>
        event ISFinishedEventHandler OnISFinished;

        event ISEventHandler OnISFail;

        event ISEventHandler OnISWarning;

        /// <summary>
        /// The byte value reports progress in the same form as OnISProgress.
        /// </summary>
        event ISProgressEventHandler OnISDataSended;

        event ISEventHandler OnISContinue;

        event ISInfoEventHandler OnISInfo;

        event ISProgressEventHandler OnISProgress;

        // managed restart
        
        event ISWaitForRestartEventHandler OnManagedRestartWaitForRestart;
        /// <summary>
        /// The ushort argument carries a numeric value for the restart timing, and its unit is not
        /// defined here.
        /// </summary>
        event ISWaitForRestartEventHandler OnManagedRestartRestartAfterCertainTime;
        event ISEventHandler OnManagedRestartWaitingForRestart;
        event ISEventHandler OnManagedRestartConfigHasNotChanged;
        event ISEventHandler OnManagedRestartConfigHasChanged;
        event ISEventHandler OnManagedRestartConfigChangedWithoutRestart;
        event ISEventHandler OnManagedRestartConfigChangedByClientRestart;
        event ISEventHandler OnManagedRestartRestartCanceled;
        event ISEventHandler OnManagedRestartRestarting;        
        event ISEventHandler OnManagedRestartWaitForRestartInfo;

        /// <summary>
        /// Raised with the list of intercom servers for which a restart dialog is to be shown.
        /// </summary>
        event IsListEventHandler OnStartRestartForm;
        /// <summary>
        /// Its signature matches CommunicationReconnectEventHandler, but the two delegate types
        /// cannot be assigned to each other.
        /// </summary>
        event ISCommunicationReConnectEventHandler OnCommunicationReConnect;
        event EventHandler OnDoRegisterEvents;
    }

    public interface IPasswordCheck
    {
        /// <summary>
        /// Indicator that the password is wrong
        /// </summary>
        event ISPwdFailureEventHandler OnISFailPassword;

        /// <summary>
        /// Indicator for the client to request the password
        /// </summary>
        event RequestPasswdEventHandler OnRequestPassword;

        /// <summary>
        /// Method to repeat a talk with the new password
        /// </summary>
        event ISPasswordEventHandler OnISPassword;
    }
    
    public interface IISPasswd
    {
        /// <summary>
        /// Identifies the intercom server that this password belongs to.
        /// </summary>
        IISNr Number { get; }

        IPasswd Password { get; set; }

        /// <summary>
        /// set the hardware serienumer of the intercomserver for identification later
        /// </summary>
        /// <remarks>value = 0 is a special value = as not set (initial value)</remarks>
        uint ISSerialNo { get; set; }
        
        /// <summary>
        /// Callers test this before using Password or ISSerialNo.
        /// </summary>
        bool IsEmpty();
    }
    
    public interface IPasswd
    {
        string Password { get; }

        /// <summary>
        /// The password in numeric form for protocol fields that take 16 bits.
        /// </summary>
        ushort PasswordAsUInt { get; }

        bool IsEmpty();
    }

    public delegate void ISEventHandler(IISNr isNr);
    public delegate void ISProgressEventHandler(IISNr isNr, byte value);
    public delegate void ISWaitForRestartEventHandler(IISNr isNr, ushort value);
    public delegate void ISPasswordEventHandler(IISPasswd intercomServer);

    /// <summary>
    /// Lanbevel Intercom server finished
    /// restartNeeded is only valid if restartNeededValidatedByManagedRestart is true
    /// </summary>
    public delegate void ISFinishedEventHandler(IISNr isNr,
                                                byte percentFinished,
                                                bool restartNeeded,
                                                bool progressValue,
                                                ushort safeMode,
                                                bool restartNeededValidatedByManagedRestart,
                                                ManagedRestartConfigState configState,
                                                bool isManualRestart, 
                                                byte connectedISType);

    /// <summary>
    /// Lanbevel Intercom server with infos
    /// </summary>
    public delegate void ISInfoEventHandler(IISNr isNr, IBlockNr blockNr, IList<IVersionInfo> versInfos, IComment comment); 
    
    /// <summary>
    /// Lanbevel Intercom server Password failed
    /// </summary>
    public delegate void ISPwdFailureEventHandler(IISNr isNr, PasswordError error);

    /// <summary>
    /// This enum defines the possible continue result if the password is wrong.
    /// </summary>
    public enum PasswordError
    {
        /// <summary>
        /// No password error.
        /// </summary>
        NoError = 0,

        /// <summary>
        /// The password is wrong.
        /// </summary>
        Wrong,

        /// <summary>
        /// The password input was canceled.
        /// </summary>
        InputCanceled,

        // The names PasswordCheck uses.
        NO_ERROR = NoError,

        DIFFERS = Wrong,

        REQUEST_FAILED,

        // The names the licence dialog (018) uses.
        NoPwSpecified,

        WrongPassword = Wrong,

        // The answer the cell sensing dialog (057) tells apart: no password data for the server.
        DataNotFound = NoPwSpecified + 1
    }

    /// <summary>
    /// Informe about a client need the password.
    /// </summary>
    /// <remarks>
    /// isRetry is true if this is not the first request in sequence
    /// </remarks>
    public delegate IPasswd RequestPasswdEventHandler(IISNr isNr, bool isRetry);

    /// <summary>
    /// delegate for a list of is
    /// </summary>
    public delegate void IsListEventHandler(IList<IISNr> listIs);

    /// <summary>
    /// State of managed restart
    /// </summary>
    /// <remarks>do not change the numeric values because it is an enum combined with logical or</remarks>
    public enum ManagedRestartConfigState
    {
        /// <summary>
        /// Zero holds no bit, so it can only be detected by comparing for equality, never by a
        /// bitwise test.
        /// </summary>
        ConfigHasNotChanged = 0x00,
        ConfigChangesNeedsRestart = 0x01,
        /// <summary>
        /// The flags occupy separate bits, so they can be combined with OR, for example 0x01 | 0x10
        /// = 0x11. The values are persisted in that combined form and must not be renumbered.
        /// </summary>
        ConfigChangedWithoutRestart = 0x10,
        ConfigChangedByClientRestart = 0x20,
        /// <summary>
        /// This value shares bits with the flag values below it, so a bitwise test for one of those
        /// flags also matches it.
        /// </summary>
        ConfigStateNotAvailable = 0x9999,
        /// <summary>
        /// Unknown has every low 16 bits set, so any flag test against it succeeds; compare it for
        /// equality before testing bits.
        /// </summary>
        Unknown = 0xffff,
        unknown = Unknown, // the name the firmware download (059) uses

        // The names AddInBaseISEvents uses: the restart bits of the state word and its own results.
        RestartNeeded = ConfigChangesNeedsRestart,
        NoRestartNeeded = ConfigChangedWithoutRestart,
        Init = 0x10000,
        ErrorProcessingComRestartMessage = 0x10001,

        // The names ISRestartMsgs uses for the bits of the state word; the last four are clear
        // mask answers of another version that ISSendRecMsgs still compares (never given here).
        ConfigDataEqual = ConfigHasNotChanged,
        ChangedNeedsRestart = ConfigChangesNeedsRestart,
        ChangedWithoutRestart = ConfigChangedWithoutRestart,
        ChangedByClientRestart = ConfigChangedByClientRestart,
        InvalidRequest = 0x10002,
        OpenMessageLayer,
        Accepted,
        CanRestart
    }
}
