namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     Interface for all messages / message callback events
    /// </summary>
    public interface IEventMessages
    {
        /// <summary>
        ///     Resets the message params.
        /// </summary>
        void ResetMessageParams();

        /// <summary>
        ///     Resets the message params.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        void ResetMessageParams(IMessage msg);

        /// <summary>
        ///     Resets the message params.
        /// </summary>
        /// <param name="messageName">Name of the message.</param>
        void ResetMessageParams(string messageName);

        /// <summary>
        ///     Gets the selected message.
        /// </summary>
        /// <param name="messageName">Name of the message.</param>
        /// <returns>Selected message</returns>
        IMessage GetByName(string messageName);
    }
}
