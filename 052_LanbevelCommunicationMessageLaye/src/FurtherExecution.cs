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
    }
}
