namespace Lanbevel.Utils.TimeSync {
    /// <summary>
    /// Interface that represent common ways to interact with different servers
    /// </summary>
    public interface ITimeServer
  {
    /// <summary>
    /// Reads tickpoint of time server
    /// </summary>
    /// <returns>Tickpoint of time server</returns>
    long GetServerTicks();
  }
}
