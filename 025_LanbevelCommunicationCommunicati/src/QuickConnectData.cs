/*
 * Holds one quick-connect entry: its text, whether it is TCP and its endpoint. These can be set
 * together through the three-argument constructor or one by one afterwards.
 */
using System.Net;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class QuickConnectData : IQuickConnectData
    {
        public QuickConnectData()
        {
        }

        public QuickConnectData(string connectionText, bool isTcpConnection, IPEndPoint ipEndPoint)
        {
            IsTcpConnection = isTcpConnection;
            ConnectionText = connectionText;
            EndPoint = ipEndPoint;
        }

        public string ConnectionText { get; set; }

        public bool IsTcpConnection { get; set; }

        public IPEndPoint EndPoint { get; set; }

    }
}
