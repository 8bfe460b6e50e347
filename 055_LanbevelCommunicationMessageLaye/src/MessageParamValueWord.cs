/*
 * Holds a 16-bit unsigned value as a named message parameter, shown as hex text. Big-endian
 * display is the default. When the three-argument constructor turns it off, the value is passed
 * through Numbers.SwitchBytes before formatting. An id-only instance is unset and shows (....).
 */
using System;

using Lanbevel.Utils.Functions;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    public class MessageParamValueWord : IMessageParamValue, ICloneable, IComparable<IMessageParamValue>
    {
        string id = "";
        UInt16 value = 0;
        bool valueSet = false;
        /// <summary>
        /// The two-argument constructor keeps this true, while the factory passes false for WORD
        /// values.
        /// </summary>
        bool bigEndian = true;

        public MessageParamValueWord(string id, UInt16 value, bool bigEndian)
        {
            this.id = id;
            this.value = value;
            this.valueSet = true;
            this.bigEndian = bigEndian;
        }

        public MessageParamValueWord(string id, UInt16 value)
        {
            this.id = id;
            this.value = value;
            this.valueSet = true;
        }

        public MessageParamValueWord(string id)
        {
            this.id = id;
            this.value = 0;
        }

        #region IMessageParamValue Members

        public string Id
        {
            get { return id; }
        }

        public string Value
        {
            get
            {
                if (this.valueSet)
                {
                    if (bigEndian)
                        return Conversions.UIntToHexString(this.value);
                    else
                        return Conversions.UIntToHexString(Numbers.SwitchBytes(this.value));
                }
                return "(....)";
            }
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return new MessageParamValueWord(id, value, bigEndian);
        }

        #endregion

        #region IComparable<IMessageParamValue> Members

        public int CompareTo(IMessageParamValue other)
        {
            // Zero only when the id and the Value text both compare equal.
            return id.CompareTo(other.Id) | Value.CompareTo(other.Value);
        }

        #endregion
    }
}
