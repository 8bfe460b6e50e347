namespace Lanbevel.Communication.Contract 
{
   /// <summary>
   /// Order fixes the numeric values sent over the wire; append new members at the end.
   /// </summary>
   public enum ConnectionState 
    {
       Disconnected,
       Connecting,
       Connected,
       Disconnecting,
       Disposing,
       // states of a hub connection to the intercom server (ComHubConnection)
       Opening,
       Closing,
       Failed,
       Closed,
       ConnectionDisconnected,
       // state of the SFTP connection of the firmware download (059 SftpDownload)
       AuthenticationFailed,
       // the hub sets Up (ComHubConnection) where the message layer and the editors read Connected
       Up = Connected,
       // names used by the serial connection editor (011) for Up and Failed
       AtWork = Up,
       Fault = Failed,
       // names used by the SFTP download (059) for Connected and Failed
       Ok = Connected,
       Error = Failed
   }
}
