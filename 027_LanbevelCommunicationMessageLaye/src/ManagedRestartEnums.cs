namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Mask that defines which activities should be waited for.
    /// </summary>
    internal enum ManagedRestartWaitMask
    {
        /// <summary>
        /// Only wait for inactive state.
        /// </summary>
        WaitMaskInactive = 0,
        /// <summary>
        /// Mask that represents UserAddInCallInfos.CallState == CallActive
        /// </summary>
        CallActive = 1,
        /// <summary>
        /// Mask that represents UserAddInCallInfos.CallState == CallRequestActiveFromOther 
        /// </summary>
        CallRequestActive = 16, 
        /// <summary>
        /// Mask that represents UserAddInCallInfos.CallState == CallRequestActiveFromMe 
        /// </summary>
        ActiveCallRequestWithBuzzer = 32,
        /// <summary>
        /// All 
        /// </summary>
        AllActivityStates = 127
    }

    /// <summary>
    /// Decides how an active call affects a managed restart.
    /// </summary>
    internal enum ManagedRestartModes
    {
        /// <summary>
        /// Restart normally. Execute restart only when there is not an active call
        /// </summary>
        Normal = 0,
        /// <summary>
        /// Just check the active state but do not execute a restart
        /// </summary>
        OnlyCheckActiveState = 1,
        /// <summary>
        /// Ignore active state and do not restart
        /// </summary>
        DoNotRestartOnActiveState = 2,
        /// <summary>
        /// Ignore  active state on timeout and restart as normal
        /// </summary>
        AfterTimeoutRestartDespiteActiveState = 3,
    }

    public enum ManagedRestartResult
    {
        Unknown = -1,
        Ok = 0,
        Failed,
        WaitForRestart,
        WaitForRestartLong,

        /// <summary>
        /// Timeout while waiting for call activity to stop
        /// </summary>
        WaitForOvertime,
        WaitForUserInteraction,
        Canceled
    }
}
