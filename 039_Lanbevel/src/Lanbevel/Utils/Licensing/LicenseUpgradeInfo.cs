/*
 * Holds the upgrade version of a license; LicenseSpec.UpgradeVersion reports it, or 0 when there
 * is no upgrade element.
 */
using System;
using System.Xml.Linq;

namespace Lanbevel.Utils.Licensing
{
    public class LicenseUpgradeInfo
    {
        internal LicenseUpgradeInfo(XElement upgradeInfoElement)
        {
            // A missing or non-integer Version becomes 0; "-1" stays -1.
            Version = StringToIntConverter.Convert(LicenseDefinition.GetElementAttributeValue(upgradeInfoElement, "Version"));
        }

        private LicenseUpgradeInfo()
        {
            ;
        }

        /// <summary>
        /// Anticipates that this is zero or greater.
        /// </summary>
        public int Version
        {
            get;
            private set;
        }
    }
}
