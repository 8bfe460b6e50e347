/*
 * Wraps a call number as a named message parameter whose Value text depends on a chosen digit
 * width. Widths Two and Eight use the call number's eight-digit text, with Two cut to the
 * characters after the first two. Every other width, including the default Four, uses the ToString
 * form with the stored byte order. A call number whose own Digits is None shows as all F of that
 * width, and a missing one shows as a dotted placeholder of the same width. Clone keeps the id,
 * the byte order and the width.
 */
using System;
using Lanbevel.Common.DataTypes;
using Lanbevel.Utils.Functions;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    public class MessageParamValueCallNr : IMessageParamValue, ICloneable, IComparable<IMessageParamValue>
    {
        string id = "";
        ICallNr callNr = null;
        /// <summary>
        /// Display width, which stays Four unless a constructor takes it from the call number or
        /// from the caller.
        /// </summary>
        CallNrDigits digits = CallNrDigits.Four;
        bool bigEndian = false;

        public MessageParamValueCallNr(string id, ICallNr callNr)
            : this(id, callNr, false)
        {

        }

        /// <summary>
        /// Takes the width from the call number itself; with a null call number it stays Four.
        /// </summary>
        public MessageParamValueCallNr(string id, ICallNr callNr, bool bigEndian)
        {
            this.bigEndian = bigEndian;
            this.id = id;
            this.callNr = callNr;
            if (callNr != null)
            {
                this.digits = callNr.Digits;
            }
        }

        /// <summary>
        /// The width is given explicitly, independent of the call number, and Clone uses this
        /// constructor so the width carries over.
        /// </summary>
        public MessageParamValueCallNr(string id, ICallNr callNr, bool bigEndian, CallNrDigits digits)
        {
            this.bigEndian = bigEndian;
            this.id = id;
            this.callNr = callNr;
            this.digits = digits;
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
                switch (digits)
                {
                    case CallNrDigits.Two:
                        if (callNr != null && callNr.Digits != CallNrDigits.None)
                        {
                            // Substring(2) drops the first two characters of the eight-digit text.
                            return callNr.ToString8Digits().Substring(2);
                        }
                        else
                        {
                            if (callNr != null)
                                return "FFFFFF";
                        }
                        return "(......)";
                    case CallNrDigits.Eight:
                        if (callNr != null && callNr.Digits != CallNrDigits.None)
                        {
                            return callNr.ToString8Digits();
                        }
                        else
                        {
                            if (callNr != null)
                                return "FFFFFFFF";
                        }
                        return "(........)";
                    // Reached for Four and for any width other than Two and Eight.
                    default:
                        if (callNr != null && callNr.Digits != CallNrDigits.None)
                        {
                            // Only this branch uses bigEndian; the Two and Eight texts ignore it.
                            return callNr.ToString(true, true, false, false, bigEndian);
                        }
                        else
                        {
                            if (callNr != null)
                                return "FFFF";
                        }
                        return "(....)";
                }
            }
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Throws if callNr is not a CallNr, because of the unchecked casts; a null callNr stays null.
            return new MessageParamValueCallNr(id, callNr == null ? null : (CallNr)((ICloneable)callNr).Clone(), bigEndian, digits);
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
