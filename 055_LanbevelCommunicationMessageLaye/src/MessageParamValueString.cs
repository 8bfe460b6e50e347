/*
 * Holds a text value as a named message parameter. A value given to the constructor is shown as
 * is, even when it is empty. The id-only constructor leaves it unset, and Value then returns .*
 * instead of an empty string. Clone keeps the set or unset state.
 */
using System;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    public class MessageParamValueString : IMessageParamValue, ICloneable, IComparable<IMessageParamValue>
    {
        string id = "";
        string value = "";
        bool valueSet = false;

        public MessageParamValueString(string id, string value)
        {
            this.id = id;
            this.value = value;
            this.valueSet = true;
        }

        public MessageParamValueString(string id)
        {
            this.id = id;
            this.value = "";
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
                if (valueSet)
                    return value;
                else
                    return ".*";
            }
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            MessageParamValueString mpvs = null;
            if (valueSet)
                mpvs = new MessageParamValueString(id, value);
            else
                mpvs = new MessageParamValueString(id);
            return mpvs;
        }

        #endregion

        #region IComparable<IMessageParamValue> Members

        public int CompareTo(IMessageParamValue other)
        {
            // Zero only when both the id and the Value text compare equal, because the results are
            // ORed bitwise.
            return id.CompareTo(other.Id) | Value.CompareTo(other.Value);
        }

        #endregion
    }
}
