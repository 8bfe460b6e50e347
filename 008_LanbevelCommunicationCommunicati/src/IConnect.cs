/*
 * Declares the connection contract that each command details interface here holds: Connect
 * variants, a silent connect, Reconnect to an ISNr, and Disconnect.
 */
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.CommunicationCCT
{
  public interface IConnect
  {
    bool Connect();

    bool Connect( bool doShowWaitingForm );

    bool Connect( out bool inOfflineDownload );

    bool SilentConnect();

    ReconnectResponse Reconnect(IISNr isNr);

    void Disconnect();
  }
}
