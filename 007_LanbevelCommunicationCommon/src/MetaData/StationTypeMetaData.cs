/*
 * Describes a station type by its ID, an integer extended type and a per-license-feature map of
 * FeatureMetaData, which starts empty; GetFeatureMetaData returns null for a feature not in the
 * map.
 */
using System.Collections.Generic;
using Lanbevel.Communication.Common.Defines;

namespace Lanbevel.Communication.Common.MetaData
{
    public class StationTypeMetaData
    {

        public StationTypeMetaData(
            StationTypeID stationType,
            int exstationType)
        {
            this.StationType = stationType;
            this.ExStationType = exstationType;
            this.LicenseFeatures = new Dictionary<LicenseFeatureID, FeatureMetaData>();
        }

        public StationTypeID StationType { get; set; }
        public int ExStationType { get; set; }

        public Dictionary<LicenseFeatureID, FeatureMetaData> LicenseFeatures { get; set; }

        /// <summary>
        /// The map is settable; if it is set to null, this lookup throws.
        /// </summary>
        public FeatureMetaData GetFeatureMetaData(LicenseFeatureID featureID)
        {
            if (LicenseFeatures.ContainsKey(featureID))
            {
                return LicenseFeatures[featureID];
            }

            return null;
        }

    }




}
