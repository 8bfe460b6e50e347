/*
 * Connection kinds passed to TestConnection; None, value zero, is the default.
 */
namespace Lanbevel.Communication.Contract 
{
   public enum ConnectionType 
    {
       None,
       Tcp,
       Serial
   }
}
