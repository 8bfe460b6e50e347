using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Lanbevel.Utils.Licensing
{
    public class LicenseSpec : ILicenseSpecification
    {
        /// <summary>
        /// Product id of the license.
        /// </summary>
        public string ProductId { get; private set; }

        /// <summary>
        /// Name of the license.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Descriptive information.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// If true, this license is countable eg. License limits the number of users.
        /// </summary>
        public bool IsCountable { get; private set; }

        /// <summary>
        /// When IsCountable is true, this indicates the number of "items" in this license.
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// If true, this license is a replacement (upgrade, etc).
        /// </summary>
        public bool AppendToModule { get; private set; }

        /// <summary>
        /// Specifies the version number of the license.
        /// </summary>
        public int UpgradeVersion
        {
            get
            {
                if (UpgradeInfo == null)
                {
                    return 0;
                }
                return UpgradeInfo.Version;
            }
        }

        /// <summary>
        /// Tells if this is an SDK license or not.
        /// </summary>
        public bool IsSdk { get; private set; }

        public int SdkFeatureIndex { get; private set; }

        /// <summary>
        /// If true, this license features are restricted in their use eg. System should perform additional checks to ensure that the features are not abused.
        /// </summary>
        public bool DemoMode { get; private set; }

        /// <summary>
        /// If we should go ahead and test all the licenses or stop at teh first one found
        /// </summary>
        public bool TestAll { get; private set; }

        /// <summary>
        /// When this license is enabled, the server IVR, Admin/Utilities, and monitoring app features should be locked and enabled (special case).
        /// </summary>
        public bool BackupServer { get; private set; }

        /// <summary>
        /// The Module this license applies to.
        /// </summary>
        public LicensedModule Module { get; private set; }
        /// <summary>
        /// This explicit interface member exposes only the module name, so Module must be non-null
        /// here.
        /// </summary>
        string ILicenseSpecification.Module { get { return Module.Module; } }

        /// <summary>
        /// If true, this license supplies it's own licensing capabilities otherwise it is a dependent license.
        /// </summary>
        public bool IsStandaloneLicense { get; private set; }

        /// <summary>
        /// Specifies the requirements for Dongle authentication (if dongles are to be used).
        /// </summary>
        public LicenseDongleInfo DongleInfo { get; private set; }

        /// <summary>
        /// Specifies the requirements for validating an upgrade (if upgrades are to be used).
        /// </summary>
        public LicenseUpgradeInfo UpgradeInfo { get; private set; }

        /// <summary>
        /// List of Features provided by this license.
        /// </summary>
        readonly LicenseDefFeatures features = new LicenseDefFeatures();
        public IEnumerable<LicenseDefFeature> Features { get { return features; } }
        /// <summary>
        /// Callers get a copy, so changing it never alters this license's features.
        /// </summary>
        public LicenseDefFeatures FeaturesClone { get { return (LicenseDefFeatures)features.Clone(); } }

        /// <summary>
        /// Licenses that this license depends on.
        /// </summary>
        readonly List<LicenseDependsOn> dependsOnLicenses = new List<LicenseDependsOn>();
        public IEnumerable<LicenseDependsOn> DependsOn { get { return dependsOnLicenses; } }

        /// <summary>
        /// Licenses that depend on this license.
        /// </summary>
        readonly List<LicenseSpec> dependentLicenses = new List<LicenseSpec>();
        public IEnumerable<LicenseSpec> DependentLicenses { get { return dependentLicenses; } }

        /// <summary>
        /// All the features for this license including dependent features.
        /// </summary>
        public IEnumerable<LicenseDefFeature> AllFeatures
        {
            get
            {
                // Works on a clone, so the merge never changes this license's own features. It
                // recurses through dependents of dependents, so dependency links must not form a
                // cycle or the recursion never ends.
                var allFeatures = (LicenseDefFeatures)features.Clone();

                foreach(var license in DependentLicenses)
                {
                    foreach(var feature in license.AllFeatures)
                    {
                        allFeatures.AddOrCombine(feature);
                    }
                }

                return allFeatures;
            }
        }

        /// <summary>
        /// Constructs a license.
        /// </summary>
        /// <param name="licMod"></param>
        /// <param name="licenseElement"></param>
        public LicenseSpec(LicensedModule licMod, XElement licenseElement)
        {
            // Attributes missing from the element fall back to empty strings, false or 0.
            Module = licMod;
            ProductId = LicenseDefinition.GetElementAttributeValue(licenseElement, "Id");
            Name = LicenseDefinition.GetElementAttributeValue(licenseElement, "Name");
            Description = LicenseDefinition.GetElementAttributeValue(licenseElement, "Description");
            // DemoMode must be read before the features, because each feature is built with it.
            DemoMode = StringToBoolConverter.Convert(LicenseDefinition.GetElementAttributeValue(licenseElement, "DemoMode"));
            TestAll = StringToBoolConverter.Convert(LicenseDefinition.GetElementAttributeValue(licenseElement, "TestAll"));
            BackupServer = StringToBoolConverter.Convert(LicenseDefinition.GetElementAttributeValue(licenseElement, "BackupServer"));
            IsCountable = StringToBoolConverter.Convert(LicenseDefinition.GetElementAttributeValue(licenseElement, "IsCountable"));
            Count = StringToIntConverter.Convert(LicenseDefinition.GetElementAttributeValue(licenseElement, "Count"));
            IsSdk = StringToBoolConverter.Convert(LicenseDefinition.GetElementAttributeValue(licenseElement, "IsSdk"));
            SdkFeatureIndex = StringToIntConverter.Convert(LicenseDefinition.GetElementAttributeValue(licenseElement, "SdkFeatureIndex"));
            AppendToModule = StringToBoolConverter.Convert(LicenseDefinition.GetElementAttributeValue(licenseElement, "AppendToModule"));
            var allFeatures = licenseElement.Element("Features");
            if(allFeatures != null)
            {
                foreach (var feature in allFeatures.Elements("Feature"))
               {
                   features.AddOrCombine(new LicenseDefFeature(feature, DemoMode));
               }
            }

            // The license is standalone unless at least one Dependency element follows. An empty
            // Dependencies element leaves it standalone.
            IsStandaloneLicense = true;

            var dependencies = licenseElement.Element("Dependencies");
            if(dependencies != null)
            {
                foreach (var dependency in dependencies.Elements("Dependency"))
                {
                    dependsOnLicenses.Add(new LicenseDependsOn(dependency));
                    IsStandaloneLicense = false;
                }
            }

            // DongleInfo and UpgradeInfo stay null when their elements are absent, and
            // UpgradeVersion then reports 0.
            var dongleInfo = licenseElement.Element("DongleInformation");
            if(dongleInfo != null)
            {
                DongleInfo = new LicenseDongleInfo(dongleInfo);
            }

            var upgradeInfo = licenseElement.Element("UpgradeInformation");
            if(upgradeInfo != null)
            {
                UpgradeInfo = new LicenseUpgradeInfo(upgradeInfo);
            }
        }

        /// <summary>
        /// DonglesMain licenses
        /// </summary>
        /// <param name="licMod"></param>
        /// <param name="productId"></param>
        internal LicenseSpec(LicensedModule licMod, string productId)
        {
            // Built for a bare product id: no features, dependencies, dongle or upgrade info, with
            // demo mode on and a count of 1.
            Module = licMod;
            ProductId = productId;
            Name = string.Empty;
            Description = string.Empty;
            DemoMode = true;
            BackupServer = false;
            IsCountable = false;
            Count = 1;
            IsSdk = false;
            SdkFeatureIndex = 0;
            IsStandaloneLicense = true;
            AppendToModule = false;
        }

        public bool ContainsFeatureByName(string featureName)
        {
            if(Features == null)
            {
                return false;
            }

            // Feature names match ignoring case. Two features with the same name would make
            // SingleOrDefault throw.
            if(Features.SingleOrDefault(f => string.Compare(f.Name, featureName, StringComparison.OrdinalIgnoreCase) == 0) == null)
            {
                return false;
            }

            return true;
        }

        public int GetFeatureValueByName(string featureName)
        {
            if (Features == null)
            {
                return 0;
            }

            var feature = Features.SingleOrDefault(f => string.Compare(f.Name, featureName, StringComparison.OrdinalIgnoreCase) == 0);

            // A missing feature also yields 0, so a 0 result cannot tell absence from a stored
            // zero.
            if(feature == null)
            {
                return 0;
            }

            return feature.Value;
        }

        /// <summary>
        /// Adds a license that depends on this license.
        /// </summary>
        /// <param name="license">The license to register</param>
        public void AddDependentLicense(LicenseSpec license)
        {
            // There is no duplicate check, so a license naming the same dependency twice is
            // registered twice.
            dependentLicenses.Add(license);
        }
    }
}
