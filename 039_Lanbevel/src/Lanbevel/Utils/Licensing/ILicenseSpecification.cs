namespace Lanbevel.Utils.Licensing
{
  /// <summary>
  /// This interface represents a specification of licensing module
  /// </summary>
  public interface ILicenseSpecification
  {
    /// <summary>
    /// Reserved for future
    /// </summary>
    string ProductId { get; }
    /// <summary>
    /// Name of licensing module.
    /// Name of any modules that begins with Hardlock will not be handles
    /// </summary>
    string Module { get; }
    /// <summary>
    /// Unique name of feature.
    /// We strictly do not recomend to use name that begins with either "Hardlock" or "Luna" prefix
    /// </summary>
    string Name { get; }
    /// <summary>
    /// Some short info about licensed product
    /// </summary>
    string Description { get; }
    /// <summary>
    /// Indicates whether feature is countable
    /// <code>
    /// Currently HardClan library supports counted licenses
    /// </code>
    /// </summary>
    bool IsCountable { get; }
    /// <summary>
    /// Count of licenses that is currently available.
    /// </summary>
    int Count { get; }
    /// <summary>
    /// If true it symbolises that feature can be added to any existing Modules
    /// If false Feature can be added only if corresponding module exists or feature is unlimited.
    /// For example. If dongle contains feature "BuildingModule" and "BuildingModuleOffice" BuildingModuleOffice can be added if it is specified as AppendToModule
    /// </summary>
    bool AppendToModule { get; }
    /// <summary>
    /// Version of enabled feature. If 0 the version is not supported.
    /// This might be important, for example if you sell dongles for module including upgrade services. In this case upgrade services will be enabled only during licensing its 
    /// corresponding upgrade version
    /// </summary>
    int UpgradeVersion { get; }
    /// <summary>
    /// Indicates whetver feature is SDK module or Application module
    /// </summary>
    bool IsSdk { get; }
    /// <summary>
    /// Experimental!
    /// 
    /// Index of SDK licensing module. We use this field to host manager that some SDK licensing modules might be used only within others.
    /// For example. Some component of system might e.g SDK7 component and some another SDK13 component
    /// If some feature has not been licensed for SDK7 or SDK13 it cannot be used. We use some internal licensing model e.g.
    /// Assume there are 3 SDK in system SDK12, SDK17 and SDK21. If feature was licensed with index 0 it will work for all 3 versions.
    /// If approvement index is 1 e.g SDK17 and SDK21 work, but SDK 12 does not work
    /// </summary>
    int SdkFeatureIndex { get; }
  }
}
