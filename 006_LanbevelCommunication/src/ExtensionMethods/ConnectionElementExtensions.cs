/*
 * Routes a management connection object to the matching element update by the connection's runtime
 * type. SaveConfiguration reaches this method when it passes an object typed only as
 * ConnectionBase.
 */
namespace Lanbevel.Communication.ExtensionMethods
{
    using Lanbevel.Communication.Configuration;
    using Lanbevel.ComAdapter.Management.Contract;

    /// <summary>
    /// The ConnectionElementExtensions.
    /// </summary>
    public static class ConnectionElementExtensions
    {
        /// <summary>
        /// Updates the specified connection element.
        /// </summary>
        /// <param name="connectionElement">The connection element.</param>
        /// <param name="connection">The connection.</param>
        public static void Update(this ConnectionElement connectionElement, ConnectionBase connection)
        {
            // Type tests pick the update to run. A connection that is neither TCP nor serial
            // leaves the element unchanged. The element is cast to the same kind as the
            // connection.
            if (connection is TcpConnection)
            {
                (connectionElement as TcpConnectionElement).Update(connection as TcpConnection);
            }

            if (connection is SerialConnection)
            {
                (connectionElement as SerialConnectionElement).Update(connection as SerialConnection);
            }
        }
    }
}
