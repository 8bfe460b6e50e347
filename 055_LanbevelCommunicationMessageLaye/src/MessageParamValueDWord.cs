/*
 * Holds a 32-bit unsigned value as a named message parameter, shown as hex text. The display byte
 * order defaults to big-endian. The three-argument constructor can choose the other order, in
 * which case the value is turned into bytes by Numbers.ToBytes before hex conversion. Without a
 * value, Value shows (....).
 */
using System;

using Lanbevel.Utils.Functions;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    public class MessageParamValueDWord : IMessageParamValue, ICloneable, IComparable<IMessageParamValue>
    {
        string id = "";
        uint value = 0;
        bool valueSet = false;
        /// <summary>
        /// Stays true for the two-argument constructor, so only the three-argument one can select
        /// the other order.
        /// </summary>
        bool bigEndian = true;

        public MessageParamValueDWord(string id, uint value, bool bigEndian)
        {
            this.id = id;
            this.value = value;
            this.valueSet = true;
            this.bigEndian = bigEndian;
        }

        public MessageParamValueDWord(string id, uint value)
        {
            this.id = id;
            this.value = value;
            this.valueSet = true;
        }

        public MessageParamValueDWord(string id)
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
                        return Conversions.UInt32ToHexString(this.value);
                    else
                        return Conversions.BytesToHexString(Numbers.ToBytes(value, true));
                }
                else
                    return "(....)";
            }
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return new MessageParamValueDWord(id, value, bigEndian);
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
