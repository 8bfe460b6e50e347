using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that adds to IAccessCode the source Call Number.
    /// Needed as an argument for UIDReceivedEventHandler and UIDSentEventHandler.
    /// </summary>
    public interface IAccessCodeEventData : IAccessCode
    {
        /// <summary>
        /// This carries the call number the UID came from or was sent to, for the received and sent
        /// events.
        /// </summary>
        ICallNr CallNr { get; set; }
    }
}
