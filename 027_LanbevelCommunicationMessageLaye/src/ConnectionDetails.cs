/*
 * Holds the connection data for one server: its ID, an endpoint object, and a user name and
 * password. The user name and password come from shared constants only when the given version is
 * exactly 1.0. The getters return the stored values unchanged.
 */
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public class ConnectionDetails : IConnectionDetails
    {
        public ConnectionDetails(System.Version version, byte serverId, ConnectionDetailsServer connectionDetailsServer)
        {
            // Only Major 1 with Minor 0 matches, so for versions such as 1.1 or 2.0 the user and
            // password stay null.
            if (version.Major == 1 && version.Minor == 0)
            {
                User = DataTransportConstants.LanbevelCctUser;
                Password = DataTransportConstants.LanbevelCctUserPassword;
            }

            ServerID = serverId;
            ConnectionDetailsServer = connectionDetailsServer;
        }

        private ConnectionDetailsServer ConnectionDetailsServer { get; set; }

        private string User { get; set; }

        private string Password { get; set; }

        private byte ServerID { get; set; }

        public ConnectionDetailsServer GetConnectionDetailsServer()
        {
            return ConnectionDetailsServer;
        }

        public string GetUser()
        {
            return User;
        }

        public string GetPassword()
        {
            return Password;
        }

        public byte GetServerID()
        {
            return ServerID;
        }
    }
}
