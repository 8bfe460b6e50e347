/*
 * Holds one license dependency: the LicenseId read from a dependency element, or an empty id when
 * that attribute is missing.
 */
using System.Xml.Linq;

namespace Lanbevel.Utils.Licensing
{
    public class LicenseDependsOn
    {
        public LicenseDependsOn(XElement dependencyElement)
        {
            LicenseId = LicenseDefinition.GetElementAttributeValue(dependencyElement, "LicenseId");
        }

        private LicenseDependsOn()
        {
            ;
        }

        public string LicenseId
        {
            get;
            private set;
        }
    }
}
