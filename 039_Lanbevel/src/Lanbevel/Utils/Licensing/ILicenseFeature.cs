namespace Lanbevel.Utils.Licensing
{
  /// <summary>
  /// Interface that represents parameter that describes feature for checking in HardlockLicenseManager
  /// </summary>
  public interface ILicenseFeature
  {
    /// <summary>
    /// Name of feature.
    /// We do not recomend to use feature names that begin with "Hardlock" or "Luna" prfix to avoid any interferences with internlal features
    /// </summary>
    string Name { get; }
    /// <summary>
    /// Integer parameter that reperesent demo time in miliseconds
 /// Not used in production dongles
    /// </summary>
    int Value { get; }
    /// <summary>
    /// Reserved for future
    /// </summary>
    string ProductId { get; }
    /// <summary>
    /// Reserved for future
    /// </summary>
    bool IsDemoLicense { get; }
  }
}
