namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     Interface of a thread safe receive conditions dictionary
    /// </summary>
    public interface IThreadSafeReceiveConditions
    {
        /// <summary>
        ///     Adds the specified method name into the dictionary.
        ///     If existing, no action is performed.
        /// </summary>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="receiveConditions">The receive conditions.</param>
        void Add(string methodName, IReceiveConditions receiveConditions);

        /// <summary>
        ///     Determines whether the specified method name is contained in the dictionary.
        /// </summary>
        /// <param name="methodName">Name of the method.</param>
        /// <returns>
        ///     true if contained in other false in not
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Sonar", "S2234",
            Justification = "Better readable this way")]
        bool Contains(string methodName);

        /// <summary>
        ///     Gets the and removes size specified method name from the dictionary.
        /// </summary>
        /// <param name="methodName">Name of the method.</param>
        /// <returns>
        ///     requested item's value. If not existing: NULL
        /// </returns>
        IReceiveConditions GetAndRemove(string methodName);
    }
}
