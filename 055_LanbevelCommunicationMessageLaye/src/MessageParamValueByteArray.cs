/*
 * Holds a byte sequence as a named message parameter. When given bytes, Value shows their text via
 * Transformer.ByteArray2String. When given only a length, it is unset and shows one .. pair per
 * expected byte inside parentheses. Clone keeps whichever of the two forms this instance has.
 */
using System;
using System.Text;

using Lanbevel.Utils.Functions;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.Transform;

namespace Lanbevel.Communication.MessageLayer
{
    public class MessageParamValueByteArray : IMessageParamValue, ICloneable, IComparable<IMessageParamValue>
    {
        string id = "";
        byte[] value = null;
        /// <summary>
        /// Used only for the unset placeholder; the byte constructor leaves it at 0.
        /// </summary>
        int length = 0;
        bool valueSet = false;

        public MessageParamValueByteArray(string id, byte[] value)
        {
            this.id = id;
            this.value = value;
            this.valueSet = true;
        }

        public MessageParamValueByteArray(string id, int length)
        {
            this.id = id;
            this.length = length;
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
                    return Transformer.ByteArray2String(value);
                StringBuilder sb = new StringBuilder("(");
                // E.g. length 3 gives (......) and length 0 gives ().
                for (int i = 0; i < length; i++)
                    sb.Append("..");
                sb.Append(")");
                return sb.ToString();
            }
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            MessageParamValueByteArray pba = null;
            if (valueSet)
                pba = new MessageParamValueByteArray(id, value);
            else
                pba = new MessageParamValueByteArray(id, length);
            return pba;
        }

        #endregion

        #region IComparable<IMessageParamValue> Members

        public int CompareTo(IMessageParamValue other)
        {
            return id.CompareTo(other.Id) | Value.CompareTo(other.Value);
        }

        #endregion
    }
}
