/*
 * Groups licenses under a module name taken from a license element's Module attribute.
 * LicenseDefinition keeps one instance per name, ignoring case, and attaches only standalone
 * licenses here.
 */
using System.Collections.Generic;
using System.Xml.Linq;


namespace Lanbevel.Utils.Licensing
{
    public class LicensedModule
    {
        private List<LicenseSpec> licenses = new List<LicenseSpec>();

        public LicensedModule(string module)
        {
            Module = module;
        }

        private LicensedModule()
        {
            ;
        }

        public string Module
        {
            get;
            private set;
        }

        public IEnumerable<LicenseSpec> Licenses
        {
            get { return licenses; }
        }

        /// <summary>
        /// Read the module from the license element.
        /// </summary>
        /// <param name="licenseElement">The license element.</param>
        /// <returns></returns>
        public static string GetModuleInfo(XElement licenseElement)
        {
            // An element without a Module attribute gives string.Empty, the same name AddProductId
            // uses.
            return LicenseDefinition.GetElementAttributeValue(licenseElement, "Module");
        }

        public void AddLicense(LicenseSpec license)
        {
            // Appends without checking for an existing entry; callers decide which licenses belong
            // here.
            licenses.Add(license);
        }
    }

    public class LicensedModules : List<LicensedModule>
    {
    }
}
