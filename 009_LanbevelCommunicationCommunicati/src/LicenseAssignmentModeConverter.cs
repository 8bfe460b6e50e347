/*
 * Maps the license assignment mode to bit 2 of a central flags byte and to a localized label. A
 * set bit means mode 1 (manual), and a clear bit means mode 0 (automatic).
 */
using Lanbevel.Communication.Common.Utils;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT {
    public class LicenseAssignmentModeConverter {
        public static int FromByte(byte centralFlags) {
            bool isBitSet = centralFlags.IsBitSet(2);
            return isBitSet ? 1 : 0;
        }
        
        public static byte ToByte(byte centralFlags, int licenseAssignmentMode) {
            // Any mode other than 1, including unknown values such as 2, clears the bit.
            bool setBit = licenseAssignmentMode == 1;
            return centralFlags.SetBit(2, setBit);
        }
        
        public static string ToString(int licenseAssignmentMode) {
            switch (licenseAssignmentMode) {
                case 0:
                    return MultiLang.Text("LicenseAssignment.Mode.Automatic");
                    
                case 1:
                    return MultiLang.Text("LicenseAssignment.Mode.Manual");

                default:
                    return "---";
            }
        }
    }
}
