namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     Describes the type of an Message
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        ///     The message is used to send only
        /// </summary>
        Send = 0,

        /// <summary>
        ///     The message is used to send and receive. Depends on ResponseMessage property in message definition
        /// </summary>
        Receive = 1,

        /// <summary>
        ///     The message is used when event data are received
        /// </summary>
        Event = 2,

        // Names the interface definition files and InterfaceDefinition/Message use.
        EventMessage = 3,

        RawMessage = 4
    }
}
