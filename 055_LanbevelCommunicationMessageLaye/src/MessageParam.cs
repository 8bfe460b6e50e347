/*
 * Holds one message parameter. Id, Type, Comment and Value come from XML attributes, while
 * RealValue is a runtime value that Message and MessageParams fill and clear. Clone copies every
 * field, and CompareTo tests two params for equality.
 */
using System;
using System.Xml.Serialization;
using log4net;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    public class MessageParam : IMessageParam, IComparable<IMessageParam>, ICloneable
    {
        #region Properties
        private string id = "";
        private string type = "";
        private string comment = "";
        private string value = "";
        #endregion

        public MessageParam()
        {
            realValue = null;
        }

        [XmlAttribute]
        public String Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        [XmlAttribute]
        public String Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        [XmlAttribute]
        public String Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
            }
        }

        [XmlAttribute]
        public String Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps this out of the file. Null means no value is set, which makes
        /// Message.GetCommand put width dots in place of the placeholder.
        /// </summary>
        private IMessageParamValue realValue;

        [XmlIgnore]
        public IMessageParamValue RealValue
        {
            get
            {
                return realValue;
            }
            set
            {
                realValue = value;
            }
        }

        #region System.ICloneable Members

        public Object Clone()
        {
            MessageParam retParam = new MessageParam();

            if (realValue != null)
            {
                // The value is cloned through ICloneable, so the copy does not share it with this
                // param.
                retParam.realValue = (IMessageParamValue)((System.ICloneable)realValue).Clone();
            }

            retParam.id = id;
            retParam.type = type;
            retParam.value = value;
            retParam.comment = comment;

            return retParam;
        }

        #endregion

        #region System.IComparable Members

        /// <summary>
        /// OR-ing the four string comparisons gives zero only when all four are equal, so the sign
        /// carries no order.
        /// </summary>
        public Int32 CompareTo(IMessageParam other)
        {
            Int32 retCompare = id.CompareTo(other.Id);
            retCompare |= type.CompareTo(other.Type);
            retCompare |= value.CompareTo(other.Value);
            retCompare |= comment.CompareTo(other.Comment);

            // A real value overrides that result. If both are set, the result is the real values'
            // comparison alone. If only this one is set, the result is -1, and if only the other
            // is set, it is 1. If both are null, the string result stands.
            if (realValue != null)
            {
                if (other.RealValue != null)
                {
                    retCompare = ((IComparable<IMessageParamValue>)realValue).CompareTo(other.RealValue);
                }
                else
                {
                    retCompare = -1;
                }
            }
            else if (other.RealValue != null)
            {
                retCompare = 1;
            }
            return retCompare;
        }

        #endregion
    }
}
