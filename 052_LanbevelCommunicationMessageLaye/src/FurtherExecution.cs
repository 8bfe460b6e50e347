namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Tells a caller how to go on after a step.
    /// </summary>
    public enum FurtherExecution
    {
        GoOn,
        RepeatLastFunction,
        BreakCurrent,
        BreakAll,
        NoRestartNeeded,
        RestartNeeded,
        Continue = GoOn,
        ConfigHasNotChanged = RestartNeeded + 1,

        // The names MonitorFuncMsgs uses.
        furtherExecutionPossible = RepeatLastFunction,
        nextMethodCanBeExecuted = GoOn,
        nextISIsToHandle = BreakCurrent,

        // The names AudioConfigMsgs uses.
        Yes = GoOn,
        RetryIfPossible = RepeatLastFunction,
        No = BreakCurrent,
        AbortingIsNotPossible = BreakAll,

        // The names the send/receive, restart and password add-ins (027) use; a failed password
        // check stops the steps of that server (BreakAll); the last ones are only set by the
        // add-ins themselves.
        Retry = RepeatLastFunction,
        RepeatLast = RepeatLastFunction,
        DoAgain = RepeatLastFunction,
        RetryByUser = RepeatLastFunction,
        Break = BreakCurrent,
        Abort = BreakAll,
        Cancel = BreakAll,
        CheckPasswordNeeded = BreakAll,
        Stop = 100,
        Exit,
        CheckAfterCancel,
        Wait,
        StartMessageLayer,
        ReceiveConstructionPlan,

        // The names LicenseAdminMsgs (046) uses.
        NONE = GoOn,
        REPEAT = RepeatLastFunction,
        BREAK = BreakCurrent,
        ABORT = BreakAll,
    }
}
