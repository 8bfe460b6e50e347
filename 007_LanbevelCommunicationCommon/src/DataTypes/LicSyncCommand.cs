/*
 * Holds one sync command entry: the command type plus optional from and to addresses and an add-on
 * action. FromBytes accepts short entries carrying only the command as well as full ones, while
 * ToString always writes all six fields, using 00 for a missing address. LicenseInfo gathers these
 * entries through its SyncCmds list, and Clone and CompareTo copy and match them.
 */
using System;
using System.Linq;
using System.Text;
using Lanbevel.Common.DataTypes;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.Common.DataTypes
{
    public class LicSyncCommand : ILicSyncCommand
    {
        #region Construction

        /// <summary>
        /// Entry type SyncCommand, length 6, no add-on action; the addresses stay null until
        /// FromBytes or the setters fill them.
        /// </summary>
        public LicSyncCommand()
        {
            this.addOnAction = SyncAddOnAction.NoAction;
            this.licEntryType = LicenseEntryTypes.SyncCommand;
            this.dataLen = 6;
        }

        #endregion  // Construction

        #region Variables

        private LicenseEntryTypes licEntryType = LicenseEntryTypes.SyncCommand;
        private byte dataLen = 0;
        private SyncCommandTypes commandType = 0;
        private IAddress fromAddress = null;
        private IAddress toAddress = null;
        private SyncAddOnAction addOnAction = 0;

        #endregion  // Variables

        #region Properties

        public SyncCommandTypes CommandType
        {
            get
            {
                return this.commandType;
            }
            set
            {
                this.commandType = value;
            }
        }

        public IAddress FromAddress
        {
            get
            {
                return this.fromAddress;
            }
            set
            {
                this.fromAddress = value;
            }
        }

        public IAddress ToAddress
        {
            get
            {
                return this.toAddress;
            }
            set
            {
                this.toAddress = value;
            }
        }

        public SyncAddOnAction AddOnAction
        {
            get
            {
                return this.addOnAction;
            }
            set
            {
                this.addOnAction = value;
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
            // Here the length byte decides how much is read instead of being checked against
            // DataLen.
            byte len = data[offset + 1];
            // A length of 3 or more carries the command type; 2 or less reads nothing and returns
            // false.
            if (len > 2)
            {
                this.commandType = (SyncCommandTypes)data[offset + 2];
                bRet = true;
            }
            // Only a length of 5 or more reads the addresses at +3 and +4 and the add-on action at
            // +5; with a length of 3 or 4 these keep their earlier values, null and NoAction on a
            // new instance, and the result is still true.
            if (len > 4)
            {
                this.fromAddress = new Address(data[offset + 3]);
                this.toAddress = new Address(data[offset + 4]);
                this.addOnAction = (SyncAddOnAction)data[offset + 5];
            }
            return bRet;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Conversions.ByteToHexString((byte)this.licEntryType));
            // Writes the fixed DataLen of 6, not the length FromBytes read, so a short entry is
            // written back in full form.
            sb.Append(Conversions.ByteToHexString(this.dataLen));
            sb.Append(Conversions.ByteToHexString((byte)this.commandType));
            if (this.fromAddress != null)
            {
                sb.Append(Conversions.ByteToHexString(this.fromAddress.Number));
            }
            else
            {
                sb.Append("00");
            }
            if (this.toAddress != null)
            {
                sb.Append(Conversions.ByteToHexString(this.toAddress.Number));
            }
            else
            {
                sb.Append("00");
            }
            sb.Append(Conversions.ByteToHexString((byte)this.addOnAction));
            return sb.ToString();
        }

        /// <summary>
        /// Addresses are deep-copied only when present; entry type and length come from the
        /// constructor.
        /// </summary>
        public object Clone()
        {
            // AddOnAction is copied together with the command and the addresses.
            ILicSyncCommand clone = new LicSyncCommand();
            clone.CommandType = this.commandType;
            ((LicSyncCommand)clone).AddOnAction = this.addOnAction;
            if (this.fromAddress != null)
            {
                clone.FromAddress = (IAddress)this.fromAddress.Clone();
            }
            if (this.toAddress != null)
            {
                clone.ToAddress = (IAddress)this.toAddress.Clone();
            }

            return clone;
        }

        /// <summary>
        /// Returns 1 for a different class, entry type or command. An address is compared only when
        /// this instance has one, through IAddress.CompareTo against the other's address, so a null
        /// address here matches anything; the add-on action plays no part.
        /// </summary>
        public int CompareTo(ILicenseDataBase other)
        {
            if (other.GetType() != this.GetType())
            {
                return 1;
            }
            if (this.licEntryType != ((ILicSyncCommand)other).LicEntryType)
            {
                return 1;
            }
            if (this.commandType != ((ILicSyncCommand)other).CommandType)
            {
                return 1;
            }
            int ret = 0;
            if (this.fromAddress != null)
            {
                ret = this.fromAddress.CompareTo(((ILicSyncCommand)other).FromAddress);
                if (ret != 0)
                {
                    return ret;
                }
            }
            if (this.toAddress != null)
            {
                ret = this.toAddress.CompareTo(((ILicSyncCommand)other).ToAddress);
                if (ret != 0)
                {
                    return ret;
                }
            }
            return 0;
        }

        #endregion  // ILicenseDataBase members
    }
}
