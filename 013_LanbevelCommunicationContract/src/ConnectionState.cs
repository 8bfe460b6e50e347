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
       Disposing
   }
}
