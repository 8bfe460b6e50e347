namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// AddIn-Interface für die Backoffice IS.
    /// </summary>
    public interface IISSendRecMsgs : IAddInBaseISEvents, IAddInBase, IMessageGroup, IPasswordCheck
    {
        /// <summary>
        /// OnFailedControlDesks lists the desks that missed image data for a station, separately
        /// from OnSendRecError.
        /// </summary>
        event SendRecErrorEventHandler OnSendRecError;
        event FailedControlDesksEventHandler OnFailedControlDesks;
    }
}
