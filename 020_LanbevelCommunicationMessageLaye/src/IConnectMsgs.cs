using Lanbevel.Common.Contracts;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that defines all messages concerning connection stuff like connect, disconnect, etc.
    /// </summary>
	public interface IConnectMsgs : IMessageGroup
    {
        /// <summary>
        /// Connect takes no target, while ConnectTo names a specific IS; ConnectionFailedDetail
        /// gives the reason when either returns false.
        /// </summary>
        bool Connect();

        bool ConnectTo(IISNr isNr);

        void Disconnect();

        bool IsConnected { get; }

        ConnectionFailedDetail ConnectionFailedDetail { get; }

        IPServerDetail TunneledServer { get; set; }

        IOnlineIntercomServers OnlineISs { get; set; }

        /// <summary>
        /// This flag lets the user cancel a connection attempt that is still running.
        /// </summary>
        bool CancelConnectingByUser { get; set; }
    }
}
