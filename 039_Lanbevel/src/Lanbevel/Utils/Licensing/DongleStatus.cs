namespace Lanbevel.Utils.Licensing
{
  /// <summary>
  /// Enumerated type that represent different states of dongle
  /// </summary>
  public enum DongleStatus
  {
    /// <summary>
    /// Dongle state is not known
    /// </summary>
    Unknown,
    /// <summary>
    /// Dongle found and seems to be accessible
    /// </summary>
    Present,
    /// <summary>
    /// Dongle not found
    /// </summary>
    Absent,
    /// <summary>
    /// Dongle has been found and removed from system. This is not always possible to discover
    /// </summary>
    Removed
  }
}
