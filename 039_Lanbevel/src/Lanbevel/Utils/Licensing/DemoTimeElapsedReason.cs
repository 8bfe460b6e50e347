namespace Lanbevel.Utils.Licensing
{
  /// <summary>
  /// This enumerator explains why demo time was elapsed
  /// </summary>
  public enum DemoTimeElapsedReason
  {
    /// <summary>
    /// None is 0, so it is the default value before any elapse reason is set.
    /// </summary>
    None,
    /// <summary>
    /// Time was run out because SystemTime has been changed during running time of current application
    /// </summary>
    SystemTimeChanged,
    /// <summary>
    /// Timer has been elapsed
    /// </summary>
    DemoTimerElapsed,
    /// <summary>
    /// Timer has been stopped
    /// </summary>
    DemoTimerStopped
  }
}
