/*
 * Converts a connection state from the communication layer into the management contract's state,
 * so hub-reported states can be stored on management connection objects and announced to
 * listeners.
 */
namespace Lanbevel.Communication.ExtensionMethods
{
    using System;

    using Contract = Lanbevel.Communication.Contract;
    using Management = Lanbevel.ComAdapter.Management.Contract;

    /// <summary>
    /// The connection state extensions.
    /// </summary>
    public static class ConnectionStateExtensions
    {
        /// <summary>
        /// Gets the management connection state.
        /// </summary>
        /// <param name="source">
        /// The source.
        /// </param>
        /// <exception cref="NotImplementedException">
        /// The exception.
        /// </exception>
        /// <returns>
        /// The Management.
        /// </returns>
        public static Management.ConnectionState GetManagementConnectionState(this Contract.ConnectionState source)
        {
            // Each of the five known states maps to the member with the same name. The mapping
            // goes by name, not by numeric value.
            switch (source)
            {
                case Contract.ConnectionState.Initialized:
                    return Management.ConnectionState.Initialized;
                case Contract.ConnectionState.Connected:
                    return Management.ConnectionState.Connected;
                case Contract.ConnectionState.Disconnected:
                    return Management.ConnectionState.Disconnected;
                case Contract.ConnectionState.Closing:
                    return Management.ConnectionState.Closing;
                case Contract.ConnectionState.Disposed:
                    return Management.ConnectionState.Disposed;
                default:
                    // Any value outside the five cases, for example an integer cast to the enum,
                    // throws instead of being mapped.
                    throw new NotImplementedException("ConnectionState not implemented.");
            }
        }
    }
}
