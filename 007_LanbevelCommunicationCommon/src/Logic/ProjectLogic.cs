/*
 * Fills a CentralsLogic from the intercom servers stored in a CCT file, giving each server its
 * number, its version and a license pool built from its stored licenses. Feature use and license
 * checks are then forwarded to it. The constructor starts with an empty CentralsLogic that Init
 * fills.
 */
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;

namespace Lanbevel.Communication.Common.Logic
{
    public class ProjectLogic
    {
        #region Constructor

        public ProjectLogic()
        {
            CentralsLogic = new CentralsLogic();
        }

        #endregion

        #region Properties

        public CentralsLogic CentralsLogic { get; set; }

        #endregion

        #region Functions

        public void Init(CCTFile file)
        {
            // Servers are added to the current CentralsLogic without clearing it first.
            Init(file.Storage.IntercomServers);
        }

        public bool UseFeature(byte isNr, ClientAddress clientAddress, LicenseFeatureID featureID, int count, StationTypeID stationType, int extendedStationType)
        {
            return CentralsLogic.UseFeature(isNr, clientAddress, featureID, count, stationType, extendedStationType);
        }

        public FeatureLicensedResult IsFeatureLicensed(byte isNr, ClientAddress clientAddress, LicenseFeatureID featureID)
        {
            return CentralsLogic.IsFeatureLicensed(isNr, clientAddress, featureID);
        }

        #endregion

        #region private Methods

        private void Init(StorageIntercomServers servers)
        {
            foreach (var item in servers)
            {
                Init(item);
            }
        }

        private void Init(StorageIntercomServer server)
        {
            var isNr = server.Number.Number;
            var version = server.Version;
            var licensePool = CreateLicensePool(server.LicenseData);

            CentralsLogic.Add(isNr, version, licensePool);
        }

        private CentralLicensePool CreateLicensePool(StorageLicenses storageLicenses)
        {
            var result = new CentralLicensePool();

            foreach (var item in storageLicenses)
            {
                // Only licenses with a nonzero LiveData.Timeout enter the pool, keyed by their
                // address together with their metadata.
                if (item.LicenseInfo.LiveData.Timeout != 0)
                {
                    result.Add(item.Address, item.MetaData);
                }
            }

            return result;
        }

        #endregion
    }
}
