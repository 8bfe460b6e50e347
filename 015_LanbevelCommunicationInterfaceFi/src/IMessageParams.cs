namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     All params of a messagem, which are not filled with an real object value yet.
    /// </summary>
    public interface IMessageParams
    {
        /// <summary>
        ///     Sets the object converter, which will be used for the message.
        /// </summary>
        IObjectConverter ObjectConverter { set; }

        /// <summary>
        ///     Gets the method parameters.
        /// </summary>
        /// <returns>All parameters of the message in the right order</returns>
        object[] GetMethodParameters();

        /// <summary>
        ///     Gets the message parameter by the parameter name.
        /// </summary>
        /// <param name="id">The ids</param>
        /// <returns>The found parameter, NULL if not existing</returns>
        IMessageParam GetMessageParam(string id);

        /// <summary>
        ///     Resets this instance.
        /// </summary>
        void Reset();
    }
}
