/*
 * Counts per license feature, with Get reading 0 for features never stored.
 */
using Lanbevel.Communication.Common.Defines;
using System.Collections.Generic;

namespace Lanbevel.Communication.Common.Logic
{
    public class FeatureCounter : Dictionary<LicenseFeatureID, int>
    {
        #region Functions

        /// <summary>
        /// Replaces an existing count instead of throwing on a duplicate key, so the last value
        /// wins.
        /// </summary>
        public void Add(LicenseFeatureID featureID, int count)
        {
            if (ContainsKey(featureID))
            {
                this[featureID] = count;
            }
            else
            {
                base.Add(featureID, count);
            }
        }

        /// <summary>
        /// Adds to an existing count: Set(f, 2) then Set(f, 3) leaves 5, where Add would leave 3.
        /// </summary>
        public void Set(LicenseFeatureID featureID, int count)
        {
            if (ContainsKey(featureID))
            {
                this[featureID] += count;
            }
            else
            {
                base.Add(featureID, count);
            }
        }

        public int Get(LicenseFeatureID featureID)
        {
            if (!ContainsKey(featureID))
            {
                return 0;
            }

            return this[featureID];
        }
        #endregion
    }
}
