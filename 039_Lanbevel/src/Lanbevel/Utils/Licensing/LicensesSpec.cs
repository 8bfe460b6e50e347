/*
 * A list of license specs looked up by ProductId ignoring case, used to reject repeated ids and
 * resolve dependencies.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lanbevel.Utils.Licensing
{
    public class LicensesSpec : List<LicenseSpec>
    {
        /// <summary>
        /// Compares ids, not references, so specs with ids "A1" and "a1" count as the same.
        /// </summary>
        public bool Contains(LicenseSpec license)
        {
            // Can't just call Contains because of casting issues so 
            // implement your own Contains.
            if (this.SingleOrDefault(l => string.Compare(l.ProductId, license.ProductId, System.StringComparison.OrdinalIgnoreCase) == 0) == null)
                return false;

            return true;
        }

        public LicenseSpec FindById(string id)
        {
            // SingleOrDefault throws if two entries share an id.
            return this.SingleOrDefault(l => string.Compare(l.ProductId, id, System.StringComparison.OrdinalIgnoreCase) == 0);
        }
    }
}
