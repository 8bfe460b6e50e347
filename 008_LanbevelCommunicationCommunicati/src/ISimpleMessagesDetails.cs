using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// Adds the injection points that the scripting interface hides; MessageLayer and Connect must be
  /// set before any message is sent.
  /// </summary>
  public interface ISimpleMessagesDetails : ISimpleMessages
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
    #endregion
  }
}
