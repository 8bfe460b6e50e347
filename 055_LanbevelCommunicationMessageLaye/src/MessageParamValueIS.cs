/*
 * Wraps an IS number as a named message parameter, shown via its ToString(true), or as (..) when
 * absent. The three-argument constructor can treat number 0 as absent, so such a parameter reads
 * as unset instead of showing a zero.
 */
using System;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    public class MessageParamValueIS : IMessageParamValue, ICloneable, IComparable<IMessageParamValue>
    {
        string id = "";
        IISNr isNr = null;

        public MessageParamValueIS(string id, IISNr isNr)
        {
            this.id = id;
            this.isNr = isNr;
        }

        public MessageParamValueIS(string id, IISNr isNr, bool zeroAsNull)
        {
            this.id = id;
            // With zeroAsNull, an IS number whose Number is 0 is dropped so that Value gives (..);
            // other numbers and a null are stored as given.
            if (zeroAsNull)
            {
                if (isNr != null && isNr.Number == 0)
                {
                    this.isNr = null;
                }
                else
                {
                    this.isNr = isNr;
                }
            }
            else
            {
                this.isNr = isNr;
            }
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
                if (isNr != null)
                    return isNr.ToString(true);
                else
                    return "(..)";
            }
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Deep copy via ICloneable, so the number must implement it.
            return new MessageParamValueIS(id, (IISNr)((ICloneable)isNr).Clone());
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
