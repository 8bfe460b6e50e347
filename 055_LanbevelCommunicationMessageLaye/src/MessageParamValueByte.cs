/*
 * Holds a single byte as a named message parameter, shown as hex text once a value is given. The
 * id-only constructor leaves it unset, and Value then shows the placeholder (..) instead of 00, so
 * an unknown byte can be told apart from zero.
 */
using System;

using Lanbevel.Utils.Functions;
using Lanbevel.Communication.InterfaceFilesInterface;


namespace Lanbevel.Communication.MessageLayer
{
    public class MessageParamValueByte : IMessageParamValue, ICloneable, IComparable<IMessageParamValue>
    {
        string id = "";
        byte value = 0;
        /// <summary>
        /// Set only by the value constructor, which is how a real 0 is told apart from no value.
        /// </summary>
        bool valueSet = false;

        public MessageParamValueByte(string id, byte value)
        {
            this.id = id;
            this.value = value;
            this.valueSet = true;
        }

        public MessageParamValueByte(string id)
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
                    return Conversions.ByteToHexString(value);
                else
                    return "(..)";
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// A clone keeps the set state of this instance, so an unset byte clones
        /// to an unset byte.
        /// </summary>
        public object Clone()
        {
            if (this.valueSet)
                return new MessageParamValueByte(id, value);
            else
                return new MessageParamValueByte(id);
        }

        #endregion

        #region IComparable<IMessageParamValue> Members

        public int CompareTo(IMessageParamValue other)
        {
            // Zero only when both the id and the Value text compare equal, because the two results
            // are ORed bitwise.
            return id.CompareTo(other.Id) | Value.CompareTo(other.Value);
        }

        #endregion
    }
}
