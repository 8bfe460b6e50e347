using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// Adds the injected dependencies and an Execute overload with allowRemove. The single-argument
  /// Execute leaves the removal behaviour to the implementation. When Execute returns false, the
  /// work runs asynchronously, so poll SisAssignmentResult until no step is in state 0x01 or 0x02.
  /// </summary>
  public interface ISisAssignmentDetails : ISisAssignment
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

    #region methods to execute
    /// <summary>
    /// Perform the assignment of stations data (SIS)
    /// </summary>
    /// <param name="fileName">The path and file name of the data file to be processed. Use JSON format.</param>
    /// <param name="allowRemove">If true all connections which are not further on in the datafile will be removed. false keeps the existing connections.</param>
    /// <returns>True if the action is performed synchronous. If it returns false the asynchronous way is choosen.</returns>
    bool Execute(string fileName, bool allowRemove);
    #endregion

  }
}
