namespace Lanbevel.Utils.Licensing
{
  /// <summary>
  /// This enumeration represents DemoTimer status
  /// </summary>
  public enum DemoTimerState
  {
    /// <summary>
    /// No timer is currently started
    /// </summary>
    None,
    /// <summary>
    /// Demo timer started
    /// </summary>
    Started,
    /// <summary>
    /// Demo timer disposed. For example if time has been elapsed
    /// </summary>
    Elapsed,
    /// <summary>
    /// Stopped has the value 3. New states go after it so the stored or passed numeric values stay
    /// the same.
    /// </summary>
    Stopped,
  }
}
