/*
 * Decodes license type numbers, classifies product and license IDs, and builds the text forms of
 * serial numbers and license keys. A license type holds the license ID in its hundreds and the
 * runtime in its last two digits. IsRunLicense uses that split to recognise standard licenses, and
 * the SIS base checks combine it with product ID ranges. The formatting helpers pad numeric parts
 * to three digits and join them with hyphens, and the numeric overloads of GetFullLicenseString
 * all end in the string one.
 */
using System;

using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;

namespace Lanbevel.Communication.CommunicationCCT {
    public class LicenseKeyConstants {
        public static LicenseIDs GetLicenseId(short licenseType) {
            // Integer division keeps the hundreds, so type 105 gives license ID 1. C# truncates
            // toward zero, so -105 gives -1.
            return (LicenseIDs)(licenseType / 100);
        }

        public static LicenseRuntimes GetLicenseRuntime(short licenseType) {
            // The remainder keeps the last two digits, so type 105 gives runtime 5.
            return (LicenseRuntimes)(licenseType % 100);
        }

        private const int SisBaseFirstLicenseProductId = 13;
        private const int SisBaseLastLicenseProductId = 20;
        private const int SisBaseLightFirstLicenseProductId = 383;
        private const int SisBaseLightLastLicenseProductId = 386;
        private const int BaseAndUpgradeLastLicenseProductId = 98;
        private const int SisUgradeLightBaseLicenseProductId = 380;
        /// <summary>
        /// True for standard licenses whose product ID lies in 13 to 20 or 383 to 386, both ends
        /// included. The second range is the one IsSisLightBaseRunLicense checks on its own.
        /// </summary>
        public static bool IsSisBaseRunLicense(Int32 productId, Int32 licenseId) {
            return LicenseKeyConstants.IsRunLicense(licenseId) &&
                ((productId >= SisBaseFirstLicenseProductId && productId <= SisBaseLastLicenseProductId)
               || (productId >= SisBaseLightFirstLicenseProductId && productId <= SisBaseLightLastLicenseProductId));
        }

        public static bool IsSisUpgradeLightBaseRunLicense(Int32 productId, Int32 licenseId) {
            return LicenseKeyConstants.IsRunLicense(licenseId) && productId == SisUgradeLightBaseLicenseProductId;
        }

        public static bool IsSisLightBaseRunLicense(Int32 productId, Int32 licenseId) {          
            return LicenseKeyConstants.IsRunLicense(licenseId) && productId >= SisBaseLightFirstLicenseProductId && productId <= SisBaseLightLastLicenseProductId;
        }

        public static bool IsBaseOrUpgradeLicense(Int32 productId) {
            // There is no lower bound, so zero and negative product IDs also count as base or
            // upgrade.
            return productId <= BaseAndUpgradeLastLicenseProductId;
        }

        public static bool IsSubscriberCardLicense(Int32 productId) {
            // Any value not listed, including numbers with no enum member, falls to the default
            // and returns false.
            switch ((LicenseProductID)productId) {
                case LicenseProductID.SubscriberCardSimple: //227
                case LicenseProductID.SubscriberCardSimpleExtern: //228
                case LicenseProductID.SubscriberCardSimpleBase: //229
                case LicenseProductID.SubscriberCardWithNumpad: //231
                case LicenseProductID.SubscriberCardHandset: //232
                case LicenseProductID.SubscriberCardHandsetNumpad: //233
                case LicenseProductID.SubscriberCardEntrance: //234
                case LicenseProductID.SubscriberCardHandsetEntrance: //235
                case LicenseProductID.SubscriberCardHandsetNumpadEntrance: //236
                case LicenseProductID.SubscriberCardHandsetEntranceSecure: //249
                case LicenseProductID.SubscriberCardHandsetNumpadEntranceSecure: //250
                case LicenseProductID.SubscriberCardElectricSecure: //251
                case LicenseProductID.SubscriberCardWithNumpadElectricSecure: //252
                case LicenseProductID.SubscriberCardHandsetElectricSecure: //253
                case LicenseProductID.SubscriberCardHandsetNumpadElectricSecure: //254
                case LicenseProductID.SubscriberCardEntranceElectricSecure: //255
                case LicenseProductID.SubscriberCardHandsetNumpadEntranceElectricSecure: //260
                case LicenseProductID.SubscriberCardWithNumpadGSM: //266
                case LicenseProductID.SubscriberCardElectricGSM: //269
                case LicenseProductID.SubscriberCardWithNumpadElectricGSM: //270
                case LicenseProductID.SubscriberCardHandsetNumpadElectricGSM: //272
                case LicenseProductID.SubscriberCardHandsetNumpadEntranceElectricSecureGSM: //275
                    return true;

                default:
                    return false;
            }
        }

        public static bool IsRunLicense(Int32 licenseId) {
            // The Int32 is narrowed to Int16 before the split, so only values within the Int16
            // range split as shown in GetLicenseId.
            return LicenseKeyConstants.GetLicenseId((Int16)licenseId) == LicenseIDs.Standard;
        }

        public const string EmptyProductId = "000";
        public const string EmptyLicenseId = "000";
        public const string EmptySerialNumber8 = "00000000";
        public const string EmptySerialNumber9 = "000000000";

        public static bool IsEmptySerialNumber(string serialNr) {
            // Matches only the exact eight-zero or nine-zero strings. string.CompareTo(null)
            // returns a positive number, so null does not count as empty.
            return 0 == LicenseKeyConstants.EmptySerialNumber8.CompareTo(serialNr) ||
                   0 == LicenseKeyConstants.EmptySerialNumber9.CompareTo(serialNr);
        }

        public const string SerialNumberChecksum0 = "000";
        public const string SerialNumberChecksum1 = "001";

        public static string SerialNumberAndChecksum(String serialNr, int checksum) {
            // Pads to at least three digits, so serial "12345678" with checksum 7 becomes
            // "12345678-007". A checksum of 1234 keeps all four digits.
            return LicenseKeyConstants.SerialNumberAndChecksum(serialNr, checksum.ToString("000"));
        }

        public static string SerialNumberAndChecksum(String serialNr, String checksum) {
            return String.Format("{0}-{1}", serialNr, checksum);
        }

        public static string ISTypeSerialNumberAndChecksum(IntercomServerTypes isType, String serialNr, String checksum) {
            // The server type is written as two uppercase hex digits, so type value 10 with the
            // serial above gives "0A-12345678-007".
            return String.Format("{0:X2}-{1}", (int)isType, LicenseKeyConstants.SerialNumberAndChecksum(serialNr, checksum));
        }
        
        public static String GetFullLicenseString(String productId, String licenseId, String serialNr, String checksum) {
            return String.Format("T{0}-{1}-{2}-{3}", productId, licenseId, serialNr, checksum);
        }

        public static String GetFullLicenseString(Int32 productId, Int32 licenseId, String serialNr, Int32 checksum) {
            // Once the checksum is text, this call resolves to the (Int32, Int32, String, String)
            // overload below.
            return GetFullLicenseString(productId, licenseId, serialNr, checksum.ToString("000"));
        }

        public static String GetFullLicenseString(Int32 productId, Int32 licenseId, String serialNr, String checksum) {
            // Example: product 13, license 105, serial "12345678" and checksum "007" give
            // "T013-105-12345678-007".
            return GetFullLicenseString(productId.ToString("000"), licenseId.ToString("000"), serialNr, checksum);
        }
    }
}
