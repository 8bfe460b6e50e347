/*
 * Converts a TCP connection configuration element into a new TcpConnection bound to an XPO
 * Session, and copies a TcpConnection's values back onto an existing element. Both methods map the
 * same fields in opposite directions. A round trip keeps a value only if both methods map its
 * field.
 */
using Lanbevel.ComAdapter.Management.Contract;
using Lanbevel.Communication.Configuration;
using DevExpress.Xpo;

namespace Lanbevel.Communication.ExtensionMethods
{
    public static class TcpConnectionElementExtensions
    {
        /// <summary>
        /// The new object is created in the given session but not saved here, so the caller decides
        /// when to commit it. The element's Protocol.Idle and Tcp.RemoteEndpoint sections are
        /// dereferenced, so they must not be null.
        /// </summary>
        public static TcpConnection GetTcpConnection(this TcpConnectionElement connectionElement, Session session)
        {
            var connection = new TcpConnection(session);
            connection.Name = connectionElement.Name;
            connection.AutoActivate = connectionElement.AutoActivate;
            connection.Disabled = connectionElement.Disabled;
            connection.QueueInterval = connectionElement.QueueInterval;
            // The names differ across the mapping: the element's Timeout becomes SendTimeout, and
            // RemoteEndpoint.Host becomes IpAddress with no parsing.
            connection.SendTimeout = connectionElement.Timeout;
            connection.IdleInterval = connectionElement.Protocol.Idle.Interval;
            connection.IdleResponseTimeout = connectionElement.Protocol.Idle.ResponseTimeout;
            connection.Port = connectionElement.Tcp.RemoteEndpoint.Port;
            connection.IpAddress = connectionElement.Tcp.RemoteEndpoint.Host;
            connection.Password = connectionElement.Protocol.Password;
            connection.Disabled = connectionElement.Disabled;
            connection.RespondToWatchdogInput = connectionElement.RespondToWatchdogInput;
            return connection;
        }

        /// <summary>
        /// Writes into the element's existing nested Protocol and Tcp sections instead of replacing
        /// them, so those sections must already exist.
        /// </summary>
        public static void Update(this TcpConnectionElement connectionElement, TcpConnection connection)
        {
            connectionElement.AutoActivate = connection.AutoActivate;
            connectionElement.Disabled = connection.Disabled;
            connectionElement.Name = connection.Name;
            connectionElement.QueueInterval = connection.QueueInterval;
            connectionElement.Timeout = connection.SendTimeout;
            connectionElement.Protocol.Idle.Interval = connection.IdleInterval;
            connectionElement.Protocol.Idle.ResponseTimeout = connection.IdleResponseTimeout;
            connectionElement.Tcp.RemoteEndpoint.Port = connection.Port;
            connectionElement.Tcp.RemoteEndpoint.Host = connection.IpAddress;
            connectionElement.Protocol.Password = connection.Password;
            connectionElement.Disabled = connection.Disabled;
            connectionElement.RespondToWatchdogInput = connection.RespondToWatchdogInput;
        }
    }
}
