/*
 * Plain settable record pairing a license product ID with the maximum number of licenses one
 * client may hold.
 */
using Lanbevel.Communication.Common.Defines;
namespace Lanbevel.Communication.Common.MetaData
{
    public class FeatureMetaData
    {

        public FeatureMetaData(LicenseProductID productId, int maxLicensesPerClient)
        {
            this.LicenseProductId = productId;
            this.MaxLicensesPerClient = maxLicensesPerClient;
        }

        public LicenseProductID LicenseProductId { get; set; }

        public int MaxLicensesPerClient { get; set; }
    }

}
