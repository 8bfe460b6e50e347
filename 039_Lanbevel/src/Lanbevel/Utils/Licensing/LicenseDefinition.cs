using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using log4net;
using Lanbevel.Utils.Security.Cryptography;

namespace Lanbevel.Utils.Licensing
{
    /// <summary>
    /// Contains the Licensing definitions.
    /// </summary>
    /// <remarks>
    /// This class provides services around the loading, verification, and management of the 
    /// Licensing definition/parameters. 
    /// </remarks>
    public class LicenseDefinition
    {
        /// <summary>
        /// Name of the clients feature.
        /// </summary>
        public const string ClientsFeatureName = "Clients";

        /// <summary>
        /// Name of the plans feature.
        /// </summary>
        public const string PlansFeatureName = "Plans";

        /// <summary>
        /// Name of the icons feature.
        /// </summary>
        public const string IconsFeatureName = "Icons";

        /// <summary>
        /// Product id of the test-all license.
        /// </summary>
        public const string TestAllLicenseId = "099";

        /// <summary>
        /// Path of the embedded license definition resource.
        /// </summary>
        private const string LicensePath = "Licensing.LicenseDefinition.xml";

        /// <summary>
        /// ILog for this static class instance.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(LicenseDefinition));

        /// <summary>
        /// Container for the various licensed modules.
        /// </summary>
        readonly LicensedModules licensedModules = new LicensedModules();

        /// <summary>
        /// Container for the specific product licenses.
        /// </summary>
        readonly LicensesSpec licenses = new LicensesSpec();

        /// <summary>
        /// List of the configured modules for this license set.
        /// </summary>
        public IEnumerable<LicensedModule> LicensedModules { get { return licensedModules; } }

        /// <summary>
        /// Add a new licensed module.
        /// </summary>
        /// <param name="module">The module to add.</param>
        /// <returns>The added module.</returns>
        internal LicensedModule AddModule(string module)
        {
            // Module names match ignoring case, so "Core" and "core" share one module. An existing
            // module is returned, never replaced.
            var licMod = GetModule(module);
            if (licMod == null)
            {
                licMod = new LicensedModule(module);
                licensedModules.Add(licMod);
            }
            return licMod;
        }

        /// <summary>
        /// Determines if the specified module exists in the list of modules.
        /// </summary>
        /// <param name="module">The module to locate.</param>
        /// <returns>true if the module is present, false otherwise.</returns>
        internal bool ContainsModule(string module)
        {
            return GetModule(module) != null;
        }

        /// <summary>
        /// Gets the specified module.
        /// </summary>
        /// <param name="module">The module to get</param>
        /// <returns>A <see cref="LicensedModule"/> or null if not found.</returns>
        internal LicensedModule GetModule(string module)
        {
            // AddModule keeps names unique ignoring case, so at most one module matches here. A
            // second match would make SingleOrDefault throw.
            return licensedModules.SingleOrDefault(m => string.Compare(m.Module, module, StringComparison.OrdinalIgnoreCase) == 0);
        }

        /// <summary>
        /// Gets the <see cref="LicenseSpec"/>.
        /// </summary>
        public IEnumerable<LicenseSpec> Licenses
        {
            get
            {
                return licenses;
            }
        }

        /// <summary>
        /// Adds a new license specification.
        /// </summary>
        /// <param name="license">The <see cref="LicenseSpec"/> to add.</param>
        /// <returns>true if added, false if not</returns>
        public bool AddLicense(LicenseSpec license)
        {
            // Duplicates are judged by product id ignoring case, not by reference. A different
            // instance whose id is already present is rejected and false is returned.
            if (!licenses.Contains(license))
            {
                licenses.Add(license);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines if the specified <see cref="LicenseSpec"/> is present.
        /// </summary>
        /// <param name="license">The license to locate.</param>
        /// <returns>true if the license is present, false otherwise.</returns>
        public bool ContainsLicense(LicenseSpec license)
        {
            return licenses.Contains(license);
        }

        /// <summary>
        /// Gets a list of all the product id licenses
        /// </summary>
        /// <returns></returns>
        public List<string> GetProductIds()
        {
            return licenses.Select(l => l.ProductId).ToList();
        }

        /// <summary>
        /// Gets a list of all the product id licenses
        /// </summary>
        /// <returns></returns>
        public List<string> GetProductIds(List<string> modules)
        {
            // A null or empty module list yields no ids, not all of them.
            if(modules == null || modules.Count == 0)
            {
                return new List<string>();
            }
            // Module names compare case-sensitively here, unlike in GetModule.
            return licenses.Where(l => modules.Any(m => m == l.Module.Module)).Select(l => l.ProductId).ToList();
        }

        /// <summary>
        /// Gets a license by it's productId.
        /// </summary>
        /// <param name="productId">The productId to find</param>
        /// <returns>The license, or null if not found.</returns>
        public LicenseSpec FindLicenseByProductId(string productId)
        {
            // This is an exact, case-sensitive match, unlike ContainsProductId, so "abc" is not
            // found when "ABC" is stored. The first match wins.
            return licenses.FirstOrDefault(l => l.ProductId == productId);
        }

        /// <summary>
        /// Update license dependencies.
        /// </summary>
        private void UpdateLicenseDependencies()
        {
            // Links each dependency back to the license it names, so that license's AllFeatures
            // includes its dependents' features. This must run after every license is loaded,
            // since a License element can depend on one defined later in the file.
            var licensesWithDependencies = licenses.Where(l => l.DependsOn.Count() > 0);
            foreach (var licenseWithDependency in licensesWithDependencies)
            {
                foreach (var dependency in licenseWithDependency.DependsOn)
                {
                    var dependentLicense = licenses.FindById(dependency.LicenseId);
                    // Ids that name no loaded license are skipped without error.
                    if (dependentLicense != null)
                    {
                        dependentLicense.AddDependentLicense(licenseWithDependency);
                    }
                }
            }
        }

        /// <summary>
        /// Return true if the given product identified by "productId" is present in the list of licenses.
        /// </summary>
        /// <param name="productId">The ProductId to locate.</param>
        /// <returns>true if the specified productId is present, false otherwise.</returns>
        public bool ContainsProductId(string productId)
        {
            // Ignores case, so it agrees with the duplicate rule in AddLicense.
            return licenses.Count(l => string.Compare(l.ProductId, productId, StringComparison.OrdinalIgnoreCase) == 0) > 0;
        }

        /// <summary>
        /// Adds a product id to the list of licenses.
        /// </summary>
        /// <param name="productId">The id to add.</param>
        public void AddProductId(string productId)
        {
            // An id already present, in any letter case, is left untouched.
            if(ContainsProductId(productId))
            {
                return;
            }
            // Bare product ids all share the module with an empty name. License elements without a
            // Module attribute also go to that module.
            var mod = AddModule(string.Empty);
            var license = new LicenseSpec(mod, productId);
            // The product-id constructor always sets IsStandaloneLicense, so this branch is always
            // taken.
            if (license.IsStandaloneLicense)
            {
                mod.AddLicense(license);
            }

            AddLicense(license);
        }

        /// <summary>
        /// Gets a <see cref="Stream"/> containing the embedded license definition file.
        /// </summary>
        private static Stream LicenseFile
        {
            get
            {
                var assembly = Assembly.GetExecutingAssembly();
                // Resource names are prefixed with the assembly name. For an assembly named
                // Lanbevel.Utils this gives "Lanbevel.Utils.Licensing.LicenseDefinition.xml".
                var fileName = string.Format("{0}.{1}", assembly.GetName().Name, LicensePath);
                return FileEncryption.Decrypt(assembly.GetManifestResourceStream(fileName));
            }
        }


        #region Load Methods

        /// <summary>
        /// Load LicenseDefintion from a file.
        /// </summary>
        /// <param name="fileName">The filename to load.</param>
        /// <returns>The loaded definition.</returns>
        public static LicenseDefinition Load(string fileName)
        {
            // The file is opened outside the catch in LoadLicenses, so a missing or locked file
            // throws to the caller instead of yielding an empty definition. The file stays open
            // until loading has finished reading it.
            using (var stream = new FileStream(fileName, FileMode.Open))
            {
                return LoadLicenses(FileEncryption.Decrypt(stream));
            }
        }

        /// <summary>
        /// Load LicenseDefintion from a stream.
        /// </summary>
        /// <param name="input">The stream containing the encrypted licenses.</param>
        /// <returns>The loaded definition.</returns>
        public static LicenseDefinition Load(Stream input)
        {
            return LoadLicenses(FileEncryption.Decrypt(input));
        }

        /// <summary>
        /// Load LicenseDefintion from the embedded license definition file.
        /// </summary>
        /// <returns>The loaded license.</returns>
        public static LicenseDefinition Load()
        {
            return LoadLicenses(LicenseFile);
        }

        /// <summary>
        /// Save LicenseDefintion to a file.
        /// </summary>
        /// <param name="definition">The definition to save.</param>
        /// <returns>true if successful</returns>
        public static bool Save(LicenseDefinition definition)
        {
            return false;
        }

        /// <summary>
        /// Gets the specified element's attribute value.
        /// </summary>
        /// <param name="element">The element containing the attribute.</param>
        /// <param name="attributeName">The name of the attribute.</param>
        /// <returns>the value of the specifed attribute or string.empty if not found.</returns>
        internal static string GetElementAttributeValue(XElement element, string attributeName)
        {
            // Attribute names match case-sensitively. An absent attribute gives an empty string,
            // which the converters read as 0 or false. The element must not be null.
            XAttribute attr = element.Attribute(attributeName);
            if (attr == null)
            {
                return string.Empty;
            }
            return attr.Value;
        }

        /// <summary>
        /// Reads a decrypted XML stream shaped as Licenses/License. Any exception is logged and
        /// swallowed, and whatever was loaded before it is returned, so callers never see a load
        /// failure and may get an empty definition. A root element other than Licenses yields no
        /// licenses and no error.
        /// </summary>
        private static LicenseDefinition LoadLicenses(Stream input)
        {
            var retLicense = new LicenseDefinition();
            try
            {
                var licenseElements = (from e in XDocument.Load(input).Elements("Licenses").Elements("License")
                                       select e);
                foreach (var licenseElement in licenseElements)
                {
                    // Get the module, create it if it isn't already present
                    var licMod = retLicense.AddModule(LicensedModule.GetModuleInfo(licenseElement));

                    var license = new LicenseSpec(licMod, licenseElement);

                    // If it's a stand-alone license we want to store it as the main license otherwise
                    // it will be stored as a dependency of that main license which will be found after
                    // all the licenses are loaded in UpdateLicenseDependencies
                    if (license.IsStandaloneLicense)
                    {
                        licMod.AddLicense(license);
                    }

                    // Dependent licenses are also registered here, so UpdateLicenseDependencies
                    // can find them by id.
                    retLicense.AddLicense(license);
                }
                
                // This step is skipped if an exception interrupts the loop, which leaves
                // dependents unlinked.
                retLicense.UpdateLicenseDependencies();
            }
            catch (Exception ex)
            {
                Logger.Error("Exception loading license definition file.", ex);
            }

            return retLicense;
        }
        #endregion
    }
}
