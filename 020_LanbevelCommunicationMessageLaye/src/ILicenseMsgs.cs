/*
 * Licence requests of one message group: activate, deactivate, list, read, move and readdress
 * licences, and build a serial number from ILicLiveData. Single results come back as ILicenseInfo
 * and lists as ILicenseInfos.
 */
using System;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Utils;
using log4net;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of LicenseMsgs that its callers use.
    /// </summary>
    public interface ILicenseMsgs : IMessageGroup
    {
        /// <summary>
        /// Activation targets either an address or a call number, and each takes an Int16 product
        /// ID and an activation code string.
        /// </summary>
        ILicenseInfo ActivateLicenseForAddress(IISNr isNr, IAddress address, Int16 prodID, string activationCode);
        ILicenseInfo ActivateLicenseForCallNr(IISNr isNr, ICallNr callNr, Int16 prodID, string activationCode);
        /// <summary>
        /// After activation, a licence is picked by a byte index, so one IISNr can address at most
        /// 256 of them.
        /// </summary>
        ILicenseInfo DeactivateLicense(IISNr isNr, byte index);
        ILicenseInfos GetLicenseListForAddress(IISNr isNr, IAddress address);
        /// <summary>
        /// The prodID overloads add an Int16 product ID to the plain list requests.
        /// </summary>
        ILicenseInfos GetLicenseListForAddress(IISNr isNr, IAddress address, Int16 prodID);
        ILicenseInfos GetLicenseListForCallNr(IISNr isNr, ICallNr callNr);
        ILicenseInfos GetLicenseListForCallNr(IISNr isNr, ICallNr callNr, Int16 prodID);
        ILicenseInfo GetLicenseInfoForIndex(IISNr isNr, byte index);
        ILicenseInfo MoveLicense(IISNr isNr, byte index, IISNr isNrToMoveLicense, IAddress address);
        ILicenseInfo ChangeLicenseAddress(IISNr isNr, byte index, IAddress address);
        string CreateSerialNumber(IISNr isNr, ILicLiveData licenseData);
    }
}
