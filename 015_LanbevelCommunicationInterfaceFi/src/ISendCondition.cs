namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     The send condition of one send / send & receive condition
    /// </summary>
    public interface ISendCondition
    {
        /// <summary>
        ///     Gets or sets the retries.
        /// </summary>
        /// <value>
        ///     The retries.
        /// </value>
        int Retries { get; set; }

        /// <summary>
        ///     Gets or sets the timeout.
        /// </summary>
        /// <value>
        ///     The timeout.
        /// </value>
        int Timeout { get; set; }

        /// <summary>
        ///     Gets or sets the end message.
        /// </summary>
        /// <value>
        ///     The end message.
        /// </value>
        string EndMessage { get; set; }

        /// <summary>
        ///     Gets or sets the state MSG.
        /// </summary>
        /// <value>
        ///     The state MSG.
        /// </value>
        IStateMessage StateMsg { get; set; }
    }
}
