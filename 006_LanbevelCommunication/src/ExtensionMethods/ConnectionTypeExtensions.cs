namespace Lanbevel.Communication.ExtensionMethods
{
    using System;

    using Lanbevel.Communication.Contract;

    using ConnectionType = Lanbevel.ComAdapter.Management.Contract.ConnectionType;

    /// <summary>
    /// The connection type extensions.
    /// </summary>
    public static class ConnectionTypeExtensions
    {
        /// <summary>
        /// Gets the management connection type.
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
        public static ConnectionType GetManagementConnectionType(this Lanbevel.Communication.Contract.ConnectionType source)
        {
            // Every connection type, including Udp, must have a matching value in the management
            // enum. Any other value throws.
            switch (source)
            {
                case Lanbevel.Communication.Contract.ConnectionType.Serial:
                    return ConnectionType.Serial;
                case Lanbevel.Communication.Contract.ConnectionType.Udp:
                    return ConnectionType.Udp;
                case Lanbevel.Communication.Contract.ConnectionType.Tcp:
                    return ConnectionType.Tcp;
                default:
                    throw new NotImplementedException("ConnectionType not implemented.");
            }
        }
    }
}
