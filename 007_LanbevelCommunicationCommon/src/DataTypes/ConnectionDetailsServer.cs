/*
 * Holds the host and port of a server connection; the constructor sets both, and they stay
 * writable afterwards.
 */
namespace Lanbevel.Communication.Common.DataTypes
{
    public class ConnectionDetailsServer
    {
        #region Constructor

        public ConnectionDetailsServer(string host, int port)
        {
            Host = host;
            Port = port;
        }

        #endregion

        #region Properties

        public string Host { get; set; }

        public int Port { get; set; }

        #endregion
    }
}
