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
        Continue,
        ConfigHasNotChanged,

        // The names MonitorFuncMsgs uses.
        furtherExecutionPossible = RepeatLastFunction,
        nextMethodCanBeExecuted = GoOn,
        nextISIsToHandle = BreakCurrent,

        // The names AudioConfigMsgs uses.
        Yes = GoOn,
        RetryIfPossible = RepeatLastFunction,
        No = BreakCurrent,
        AbortingIsNotPossible = BreakAll,
    }
}
