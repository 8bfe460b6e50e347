/*
 * Holds an intercom server number as one byte. Text given to the constructor is read as hex, but
 * the parameterless ToString writes decimal; only ToString(true) gives the hex form back.
 */
using System;
using System.Globalization;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Common.DataTypes
{
    /// <summary>
    /// Intercom server number held as a byte; its text form in files and messages is two hex
    /// digits.
    /// </summary>
    public class ISNr : IISNr
    {
        public ISNr()
        {
        }

        public ISNr(byte isNr)
        {
            this.isNr = isNr;
        }

        public ISNr(string isNr)
        {
            Conversions.HexStringToByte(isNr, out this.isNr);
        }

        public byte Number
        {
            get { return isNr; }
            set { isNr = value; }
        }

        public override string ToString()
        {
            // Decimal in the invariant culture, so 26 gives "26" on every locale.
            return isNr.ToString(CultureInfo.InvariantCulture);
        }

        public string ToString(bool hexString)
        {
            if (!hexString)
            {
                return ToString();
            }

            return Conversions.ByteToHexString(isNr);
        }

        public object Clone()
        {
            // Clone copies the byte into a new instance.
            return new ISNr { isNr = this.isNr };
        }

        public int CompareTo(IISNr other)
        {
            return Number.CompareTo(other.Number);
        }

        private byte isNr;
    }
}
