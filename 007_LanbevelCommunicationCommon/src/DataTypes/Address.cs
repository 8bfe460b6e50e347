/*
 * Packs a slot and a subscriber number into one byte: Subscriber lives in the low four bits (mask
 * 0xf) and Slot in the bits above them, shifted by Limits.BitsPerNybble. The byte can be set whole
 * through Number, parsed from hex text, or built from its two parts. That same byte is what
 * ToString prints, Clone copies and CompareTo orders by.
 */
using System;
using System.Globalization;
using Lanbevel.Communication.Common.Defines;
using System.ComponentModel;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.Common.DataTypes
{
    public class Address : IAddress, ICloneable, IComparable<IAddress>
    {
        #region Construction

        public Address()
        {
            Reset();
        }

        public Address(byte address)
        {
            this.address = address;
        }

        public Address(byte slot, byte subscriber)
        {
            Slot = slot;
            Subscriber = subscriber;
        }

        public Address(string address)
        {
            // The text is read as hex by Conversions.HexStringToByte straight into the field.
            Conversions.HexStringToByte(address, out this.address);
        }

        #endregion

        #region Properties

        public byte Number
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
            }
        }

        [DefaultValue(0)]
        public byte Slot
        {
            get
            {
                return (byte)(address >> Limits.BitsPerNybble);
            }
            set
            {
                // Only the low nibble is kept before the new slot bits are ORed in, so the
                // subscriber survives a slot change.
                var left = (byte)(value << Limits.BitsPerNybble);
                address = (byte)(address & 0xf);
                address = (byte)(address | left);
            }
        }

        [DefaultValue(0)]
        public byte Subscriber
        {
            get
            {
                return (byte)(address & 0xf);
            }
            set
            {
                // The value is cut to four bits and the old high nibble is kept; address 0x35 with
                // Subscriber = 0x1A gives 0x30 | 0x0A = 0x3A.
                var left = (byte)(value & 0xf);
                address = (byte)(address & 0xf0);
                address = (byte)(address | left);
            }
        }

        #endregion Properties

        #region 'ToString'

        public override string ToString()
        {
            // Prints decimal in the invariant culture, so 0x3A prints as 58.
            return address.ToString(CultureInfo.InvariantCulture);
        }

        public string ToString(bool hexString)
        {
            if (!hexString)  
            {
                return ToString();
            }

            return Conversions.ByteToHexString(address);
        }
        #endregion 'ToString'

            #region ICloneable Members
        public object Clone()
        {
            return new Address { address = this.address };
        }

        #endregion

        #region IComparable<IAddress> Members

        public int CompareTo(IAddress other)
        {
            // Orders by the whole packed byte; other must not be null.
            return Number.CompareTo(other.Number);
        }

        #endregion

        #region 'reset'

        public void Reset()
        {
            this.address = 0;
            Slot = 0;
            Subscriber = 0;
        }

        #endregion 'reset'        

        #region private Variables

        [DefaultValue(0)]
        private byte address;

        #endregion
    }
}
