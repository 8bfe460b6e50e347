/*
 * Holds a license activation or deactivation code as a string of decimal digit pairs, read from a
 * byte entry and written back as text. FromBytes fills the code from the entry's payload, ToString
 * emits the entry type, the length and the code, and Clone and CompareTo let the code be copied
 * and matched against other license data entries.
 */
using System;
using System.Linq;
using System.Text;
using Lanbevel.Common.DataTypes;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.Common.DataTypes
{
    public class LicActivationCode : ILicActivationCode
    {
        #region Construction

        /// <summary>
        /// The flag only picks the entry type; both kinds start with a twenty-digit zero code and a
        /// length of 12.
        /// </summary>
        public LicActivationCode(bool activation)
        {
            if (activation)
            {
                this.licEntryType = LicenseEntryTypes.ActivationCode;
            }
            else
            {
                this.licEntryType = LicenseEntryTypes.DeactivationCode;
            }
            this.code = "00000000000000000000";
            this.dataLen = 12;
        }

        #endregion  // Construction

        #region Variables

        private LicenseEntryTypes licEntryType;
        private byte dataLen;
        private string code;

        #endregion  // Variables

        #region Properties

        public string Code
        {
            get
            {
                return this.code;
            }
            set
            {
                this.code = value;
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
            // Cleared before the length check, so a failed parse leaves Code empty rather than
            // keeping the old value.
            this.code = string.Empty;
            // The byte after the entry type holds the length; entries with a length below 12 are
            // rejected and false is returned.
            if (data[offset+1] >=  this.dataLen)
            {
                // Reads the ten bytes at offset+2 through offset+11, converts each with
                // Numbers.HexToDecimal and appends it as at least two decimal digits, so ten
                // values below 100 give a twenty-character code.
                for (byte i=0; i<10; i++)
                {
                    byte actNr = data[offset + 2 + i];
                    actNr = Numbers.HexToDecimal(actNr);
                    this.code += actNr.ToString("00");
                }
                bRet = true;
            }
            return bRet;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Conversions.ByteToHexString((byte)this.licEntryType));
            sb.Append(Conversions.ByteToHexString(this.dataLen));
            // Pads to twenty digits, so an empty code left by a failed parse is written as twenty
            // zeros.
            sb.Append(code.PadLeft(20, '0'));
            return sb.ToString();
        }

        public object Clone()
        {
            // Any entry type other than ActivationCode produces a DeactivationCode clone.
            LicActivationCode clone = new LicActivationCode(this.licEntryType == LicenseEntryTypes.ActivationCode);
            clone.Code = (string)this.code.Clone();
            return clone;
        }

        /// <summary>
        /// Returns 1 for a different class or entry type, otherwise the string comparison of the
        /// two codes; other must not be null.
        /// </summary>
        public int CompareTo(ILicenseDataBase other)
        {
            if (other.GetType() != this.GetType())
            {
                return 1;
            }
            if (this.licEntryType != ((ILicActivationCode)other).LicEntryType)
            {
                return 1;
            }

            return this.code.CompareTo(((ILicActivationCode)other).Code);
        }

        #endregion  // ILicenseDataBase members
    }
}
