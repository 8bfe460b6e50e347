/*
 * Wraps an address as a named message parameter whose text form is used for display and
 * comparison, with a missing address shown as the placeholder (..). Clone copies the address
 * through ICloneable, and CompareTo compares the id and the text together.
 */
using System;

using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    public class MessageParamValueAddress : IMessageParamValue, ICloneable, IComparable<IMessageParamValue>
    {
        string id = "";
        IAddress address = null;

        public MessageParamValueAddress(string id, IAddress address)
        {
            this.id = id;
            this.address = address;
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
                if (address != null)
                    return address.ToString(true);
                else
                    return "(..)";
            }
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            MessageParamValueAddress mpva;
            if (address != null)
                mpva = new MessageParamValueAddress(id, (IAddress)((ICloneable)address).Clone());
            else
                mpva = new MessageParamValueAddress(id, null);
            return mpva;
        }

        #endregion

        #region IComparable<IMessageParamValue> Members

        public int CompareTo(IMessageParamValue other)
        {
            // The two results are ORed bitwise, so this is zero only when both the id and the
            // Value text compare equal.
            return id.CompareTo(other.Id) | Value.CompareTo(other.Value);
        }

        #endregion
    }
}
