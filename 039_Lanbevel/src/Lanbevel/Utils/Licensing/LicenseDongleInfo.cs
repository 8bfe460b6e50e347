/*
 * Reads a license's dongle requirements from the attributes of one element. LicenseSpec builds it
 * only when a DongleInformation element is present. Integer and flag attributes pass through the
 * shared converters, so a missing or unparsable value becomes 0 or false instead of throwing. A
 * missing UniqueInModule becomes an empty string.
 */
using System;
using System.Xml.Linq;

namespace Lanbevel.Utils.Licensing
{
    public class LicenseDongleInfo
    {
        /// <summary>
        /// Creation of the dongle info should only be done via a License instance.
        /// </summary>
        /// <param name="dongleInfoElement"></param>
        internal LicenseDongleInfo(XElement dongleInfoElement)
        {
            MaxValue = StringToIntConverter.Convert(LicenseDefinition.GetElementAttributeValue(dongleInfoElement, "MaxValue"));
            // Accepts "true" or "false" in any case, or an integer where any nonzero value means
            // true; "1" gives true.
            Sole = StringToBoolConverter.Convert(LicenseDefinition.GetElementAttributeValue(dongleInfoElement, "Sole"));
            UniqueInModule = LicenseDefinition.GetElementAttributeValue(dongleInfoElement, "UniqueInModule");
            DongleAddress = HexStringToByteConverter.Convert(LicenseDefinition.GetElementAttributeValue(dongleInfoElement, "DongleAddress"));
            int iNumOfBytes = StringToIntConverter.Convert(LicenseDefinition.GetElementAttributeValue(dongleInfoElement, "NumberOfBytes"));
            // Clamped to at least 1: an absent, zero or negative attribute converts to 0 or less,
            // so it becomes 1, while "4" stays 4.
            NumberOfBytes = (iNumOfBytes < 1) ? 1 : iNumOfBytes;
            Bitmask = HexStringToByteConverter.Convert(LicenseDefinition.GetElementAttributeValue(dongleInfoElement, "Bitmask"));
        }

        private LicenseDongleInfo()
        {
            ;
        }
        
        public int MaxValue
        {
            get;
            private set;
        }

        public bool Sole
        {
            get;
            private set;
        }

        public string UniqueInModule
        {
            get;
            private set;
        }

        public int DongleAddress
        {
            get;
            private set;
        }

        public int NumberOfBytes
        {
            get;
            private set;
        }
        #region Hardlock3
        public byte Bitmask
        {
            get;
            private set;
        }
        #endregion
    }
}
