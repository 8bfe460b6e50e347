/*
 * Gathers the license serial string, the generation and the runtime key needed for a reactivation.
 * Either argument may be null; the matching properties then keep their defaults of null or 0.
 */
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.Common.DataTypes;
namespace Lanbevel.Communication.CommunicationCCT
{
    public class SisReactivationData
    {
        public string LicenseSerialNr { get; private set; }

        public byte LicenseGeneration { get; private set; }

        public uint RuntimeKey { get; private set; }

        public SisReactivationData(ILicenseInfo licenseInfo, ISisDeviceRuntimeKey runtimeKey)
        {
            if (licenseInfo != null && licenseInfo.LiveData != null)
            {
                // The serial is built from four zero-padded parts joined by hyphens. For example,
                // product 5, type 12, serial 1234 and checksum 7 give "T005-012-000001234-007".
                this.LicenseSerialNr = "T" + licenseInfo.LiveData.ProductID.ToString("000") + "-" + licenseInfo.LiveData.LicenseType.ToString("000") + "-" + System.Convert.ToUInt32(licenseInfo.LiveData.SerialNumber).ToString("000000000") + "-" + licenseInfo.LiveData.LicChecksum.ToString("000");
                this.LicenseGeneration = licenseInfo.LiveData.Generation;
            }

            if (runtimeKey != null)
            {
                this.RuntimeKey = runtimeKey.Key;
            }
        }
    }
}
