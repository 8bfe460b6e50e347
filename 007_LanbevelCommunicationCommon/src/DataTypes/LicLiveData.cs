/*
 * Holds the live data record of one license: index, product ID, license type, address, generation,
 * serial number, checksum and timeout. FromBytes unpacks these from a fixed layout in a byte entry
 * and ToString writes them back as hex text in the same order, with the serial number passing
 * through decimal digit pairs both ways. LicenseKey joins product ID, license type, serial and
 * checksum into a readable key, which LicAdminSyncTasks and LicenseInfo use to match licenses.
 * Clone and CompareTo copy and test the record field by field.
 */
using System;
using System.Linq;
using System.Text;
using Lanbevel.Common.DataTypes;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.Common.DataTypes
{
    public class LicLiveData : ILicLiveData
    {
        #region Construction

        /// <summary>
        /// Starts with a nine-zero serial and a length of 18; the field initializers below run
        /// first and are then overwritten here.
        /// </summary>
        public LicLiveData()
        {
            this.licEntryType = LicenseEntryTypes.LicenseLiveData;
            this.serialNumber = "000000000";
            this.dataLen = 18;
        }

        #endregion  // Construction

        #region Variables

        private LicenseEntryTypes licEntryType = LicenseEntryTypes.LicenseLiveData;
        private byte dataLen = 0;
        private byte licenseIndex = 0;
        private short productID = 0;
        private short licenseType = 0;
        private byte address = 0;
        private byte generation = 0;
        private string serialNumber = string.Empty;
        private short licChecksum = 0;
        private ushort timeout = 0;

        #endregion  // Variables

        #region Properties

        public byte LicenseIndex
        {
            get
            {
                return this.licenseIndex;
            }
            set
            {
                this.licenseIndex = value;
            }
        }

        public short ProductID
        {
            get
            {
                return this.productID;
            }
            set
            {
                this.productID = value;
            }
        }

        public short LicenseType
        {
            get
            {
                return this.licenseType;
            }
            set
            {
                this.licenseType = value;
            }
        }

        public byte Address
        {
            get
            {
                return this.address;
            }
            set
            {
                this.address = value;
            }
        }

        public byte Generation
        {
            get
            {
                return this.generation;
            }
            set
            {
                this.generation = value;
            }
        }

        public string SerialNumber
        {
            get
            {
                return this.serialNumber;
            }
            set
            {
                this.serialNumber = value;
            }
        }

        public short LicChecksum
        {
            get
            {
                return this.licChecksum;
            }
            set
            {
                this.licChecksum = value;
            }
        }

        public ushort Timeout
        {
            get
            {
                return this.timeout;
            }
            set
            {
                this.timeout = value;
            }
        }

        /// <summary>
        /// Product ID, type and checksum are padded to at least three digits; e.g. ProductID 5,
        /// LicenseType 12, SerialNumber "000012345" and LicChecksum 7 give
        /// "T005-012-000012345-007".
        /// </summary>
        public string LicenseKey
        {
            get
            {
                return string.Format("T{0:D3}-{1:D3}-{2}-{3:D3}", this.ProductID, this.LicenseType, this.SerialNumber, this.LicChecksum);
            }
        }

        #endregion  // Properties

        #region ILicenseDataBase members

        public LicenseEntryTypes LicEntryType
        {
            get
            {
                return this.licEntryType;
            }
            set
            {
                this.licEntryType = value;
            }
        }

        public byte DataLen
        {
            get
            {
                return this.dataLen;
            }
        }

        public bool FromBytes(byte[] data, byte offset)
        {
            bool bRet = false;
            // Needs the length byte at offset+1 to be at least 18; otherwise nothing is read,
            // every field keeps its value and false is returned.
            if (data[offset+1] >= this.dataLen)
            {
                // Layout after type and length: index at +2, product ID at +3, license type at +5,
                // address at +7, generation at +8, serial at +9 to +13, checksum at +14 and
                // timeout at +16, with two-byte values read by Numbers.ToWord.
                this.licenseIndex = data[offset+2];
                this.productID = (short)Numbers.ToWord(data, offset+3);
                this.licenseType = (short)Numbers.ToWord(data, offset+5);
                this.address = data[offset+7];
                this.generation = data[offset+8];
                this.serialNumber = string.Empty;
                // Five bytes give ten digits, each byte converted by Numbers.HexToDecimal and
                // written as two decimal digits.
                for (byte i = 0; i < 5; i++)
                {
                    byte serNr = data[offset + 9 + i];
                    serNr = Numbers.HexToDecimal(serNr);
                    this.serialNumber += serNr.ToString("00");
                }
                // Drops the first of the ten digits to keep nine, e.g. pairs 00 01 23 45 67 give
                // "0001234567", stored as "001234567".
                this.serialNumber = this.serialNumber.Substring(1,9);
                this.licChecksum = (short)Numbers.ToWord(data, offset+14);
                this.timeout = Numbers.ToWord(data, offset+16);
                bRet = true;
            }
            return bRet;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Conversions.ByteToHexString((byte)this.licEntryType));
            sb.Append(Conversions.ByteToHexString(this.dataLen));
            sb.Append(Conversions.ByteToHexString(this.licenseIndex));
            // The signed product ID, type and checksum are cast to ushort, so a negative value is
            // written as its two's complement pattern, e.g. -1 as 65535.
            sb.Append(Conversions.UIntToHexString((ushort)this.productID));
            sb.Append(Conversions.UIntToHexString((ushort)this.licenseType));
            sb.Append(Conversions.ByteToHexString(this.address));
            sb.Append(Conversions.ByteToHexString(this.generation));
            // Restores ten digits by putting a 0 in front of the nine-digit serial, the reverse of
            // the Substring in FromBytes.
            sb.Append("0" + this.serialNumber.PadLeft(9, '0'));
            sb.Append(Conversions.UIntToHexString((ushort)this.licChecksum));
            sb.Append(Conversions.UIntToHexString(this.timeout));
            return sb.ToString();
        }

        /// <summary>
        /// Copies the payload fields; entry type and length come from the constructor.
        /// </summary>
        public object Clone()
        {
            LicLiveData clone = new LicLiveData();
            clone.LicenseIndex = this.licenseIndex;
            clone.ProductID = this.productID;
            clone.LicenseType = this.licenseType;
            clone.Address = this.address;
            clone.Generation = this.generation;
            clone.SerialNumber = (string)this.serialNumber.Clone();
            clone.LicChecksum = this.licChecksum;
            clone.Timeout = this.timeout;

            return clone;
        }

        /// <summary>
        /// Returns 0 only when class, entry type and every payload field match and 1 otherwise, so
        /// it tests equality rather than ordering; the serial is compared as a string.
        /// </summary>
        public int CompareTo(ILicenseDataBase other)
        {
            if (other.GetType() != this.GetType())
            {
                return 1;
            }
            if (this.licEntryType != ((ILicLiveData)other).LicEntryType)
            {
                return 1;
            }
            if (this.licenseIndex != ((ILicLiveData)other).LicenseIndex)
            {
                return 1;
            }
            if (this.productID != ((ILicLiveData)other).ProductID)
            {
                return 1;
            }
            if (this.licenseType != ((ILicLiveData)other).LicenseType)
            {
                return 1;
            }
            if (this.address != ((ILicLiveData)other).Address)
            {
                return 1;
            }
            if (this.Generation != ((ILicLiveData)other).Generation)
            {
                return 1;
            }
            if (this.serialNumber.CompareTo(((ILicLiveData)other).SerialNumber) != 0)
            {
                return 1;
            }
            if (this.licChecksum != ((ILicLiveData)other).LicChecksum)
            {
                return 1;
            }
            if (this.timeout != ((ILicLiveData)other).Timeout)
            {
                return 1;
            }

            return 0;
        }

        #endregion  // ILicenseDataBase members
    }
}
