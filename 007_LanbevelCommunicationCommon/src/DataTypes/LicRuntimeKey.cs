/*
 * Holds a 32-bit runtime key as a license data entry. FromBytes reads the key from the entry's
 * payload, ToString writes entry type, length and key as hex text, and Clone and CompareTo copy it
 * and order it against other entries.
 */
using System;
using System.Linq;
using System.Text;
using Lanbevel.Common.DataTypes;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.Common.DataTypes
{
    public class LicRuntimeKey : ILicRuntimeKey
    {
        #region Construction

        /// <summary>
        /// The constructor replaces the initializer's length of 0 with 4.
        /// </summary>
        public LicRuntimeKey()
        {
            this.licEntryType = LicenseEntryTypes.RuntimeKey;
            this.dataLen = 4;
        }

        #endregion  // Construction

        #region Variables

        private LicenseEntryTypes licEntryType = LicenseEntryTypes.RuntimeKey;
        private byte dataLen = 0;

        #endregion  // Variables

        #region Properties

        public uint Key { get; set; }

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
            // Accepts any entry whose length byte is at least 4 and reads the key with
            // Numbers.ToDWord from offset+2; shorter entries leave Key unchanged and return false.
            if (data[offset+1] >= this.dataLen)
            {
                this.Key = Numbers.ToDWord(data, offset+2);
                bRet = true;
            }
            return bRet;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Conversions.ByteToHexString((byte)this.licEntryType));
            sb.Append(Conversions.ByteToHexString(this.dataLen));
            sb.Append(Conversions.UInt32ToHexString(this.Key));
            return sb.ToString();
        }

        /// <summary>
        /// Only the key is copied; entry type and length come from the constructor.
        /// </summary>
        public object Clone()
        {
            LicRuntimeKey clone = new LicRuntimeKey();
            clone.Key = this.Key;

            return clone;
        }

        /// <summary>
        /// Returns 1 for a different class or entry type, otherwise orders by unsigned key value,
        /// e.g. key 5 against key 9 gives a negative result.
        /// </summary>
        public int CompareTo(ILicenseDataBase other)
        {
            if (other.GetType() != this.GetType())
            {
                return 1;
            }
            if (this.licEntryType != ((ILicRuntimeKey)other).LicEntryType)
            {
                return 1;
            }

            return this.Key.CompareTo(((ILicRuntimeKey)other).Key);
        }

        #endregion  // ILicenseDataBase members
    }
}
