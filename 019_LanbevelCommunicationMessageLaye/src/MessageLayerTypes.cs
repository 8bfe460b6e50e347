using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    ///  Event for code enabling status message events.
    /// Works with CallNr parameter
    /// Works with AccessCodes
    /// Messages: A9, A4, ...
    /// Caller Nr.           
    /// Param1, result of the code enables action.
    /// All received paramters.
    /// Takeover queue for first do the event
    /// dispatcher, becouse the method is call from thread
    /// without unhandled exception.
    internal delegate void AccessCodesStateMessageEventHandler(CallNr callNr, IDataReceived dataRec);

    /// Work status in datareceived event.
    /// Not checked packet.
    /// Work for All Interfaces
    /// Sate before datareceived are not availible
    /// packet checked and is for this interface
    /// if the dataReceived-Event of this interface should
    /// invoked, SendLanbevel are wating until this interface
    /// clear eventstate
    /// packet check, but is not for this interface
    /// reset event state to zero, for this interface
    public enum EventState
    {
        /// <summary>
        /// Zero is the reset state; the receive handler goes back to it after each packet it
        /// processes.
        /// </summary>
        NotChecked = 0,
        CheckedAndMy = 1,
        /// <summary>
        /// The receive handler returns straight away for packets in this state.
        /// </summary>
        CheckedNotMy = 2
    }

    ///  Settings changed event.
    ///  This event is fired every time, when a settings property has changed.
    public delegate void SettingsChangedEventHandler();
}
