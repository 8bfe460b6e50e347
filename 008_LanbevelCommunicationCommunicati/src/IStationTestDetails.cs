using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// Injection points for the station test; MessageLayer, Connect and SettingsCCT are expected to
  /// be set before Execute runs.
  /// </summary>
  public interface IStationTestDetails : IStationTest
  {
    #region properties
    /// <summary>
    /// Assignes a instance of a messagelayer.
    /// </summary>
    IMessageLayer MessageLayer { set; }
    /// <summary>
    /// Assigns the connect object to delegate access rights.
    /// </summary>
    IConnect Connect { get; set; }
    /// <summary>
    /// Assignes a instance of a settings. Using the serialization of a common data container.
    /// </summary>
    ISettingsCCT SettingsCCT { get; set; }
    #endregion
  }
}
