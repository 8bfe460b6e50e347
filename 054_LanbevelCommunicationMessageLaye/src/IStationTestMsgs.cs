namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of StationTestMsgs that its callers use.
    /// </summary>
    public interface IStationTestMsgs : IAddInBase
    {
        /// <summary>Asks the dialog to switch its state after a command.</summary>
        event STSwitchStateEventHandler OnSwitchState;

        /// <summary>Carries out a command; OnSwitchState and then OnFinished report the outcome.</summary>
        void ProcessCommand(IStationTestCommand command);
    }
}
