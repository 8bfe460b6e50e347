/*
 * Turns a message parameter's type name and hex text into a plain .NET value: a byte or byte
 * array, UInt16, uint, ISNr, CallNr or string. The type name is split on square brackets as in the
 * factory, with an optional array length after the base name. An empty value text yields a default
 * of the matching type, such as zero, an empty string or a zero-filled array of the declared
 * length. A type name with no base part, or of an unknown kind, yields null. The converter keeps
 * no state, so Clone just makes a new one.
 */
using System;
using Lanbevel.Common.DataTypes;
using Lanbevel.Utils.Functions;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    public class ObjectConverter : IObjectConverter, ICloneable
    {
        public ObjectConverter()
        { }

        public object ConvertToObject(IMessageParam messageParam)
        {
            object value = null;
            bool isArray = false;
            // Used only for a BYTE array with empty value text, where it sets the size of the
            // zero-filled array.
            int arrayLength = 0;
            string[] seperator = new string[] {"[", "]"};

            if (messageParam.Type.Contains("["))
            {
                isArray = true;
            }
            string[] definitions = messageParam.Type.Split(seperator, StringSplitOptions.RemoveEmptyEntries);
            if ((definitions == null) || (definitions.Length == 0))
            {
                return null;
            }
            if(isArray && (definitions.Length < 2))
            {
                return null;
            }
            if (isArray)
            {
                // E.g. BYTE[8] gives 8; Convert.ToInt32 throws FormatException when the text
                // between the brackets is not a number.
                arrayLength = Convert.ToInt32( definitions[1]);
            }
            switch (definitions[0].ToUpper())
            {
                // type byte
                case "BYTE":
                    if (isArray)
                    {
                        if (messageParam.Value.Length > 0)
                            value = Conversions.HexStringToBytes(messageParam.Value);
                        else
                            value = new byte[arrayLength];
                    }
                    else
                    {
                        if (messageParam.Value.Length > 0)
                        {
                            byte byteValue = 0;
                            Conversions.HexStringToByte(messageParam.Value, out byteValue);
                            value = byteValue;
                        }
                        else
                            value = (byte)0;
                    }
                    break;
                // type word
                case "WORD":
                    if (messageParam.Value.Length > 0)
                    {
                        UInt16 uint16Value = 0;
                        Conversions.HexStringToUInt(messageParam.Value, out uint16Value);
                        value = uint16Value;
                    }
                    else
                        value = (UInt16)0;
                    break;
                // type dword
                case "DWORD":
                    if (messageParam.Value.Length > 0)
                    {
                        uint uint32Value = 0;
                        Conversions.HexStringToUInt32(messageParam.Value, out uint32Value);
                        value = uint32Value;
                    }
                    else
                        value = (uint)0;
                    break;
                // type IS-No
                case "INTERCOMSERVERNR":
                    if (messageParam.Value.Length > 0)
                    {
                        byte byteValue = 0;
                        Conversions.HexStringToByte(messageParam.Value, out byteValue);
                        value = new ISNr(byteValue);
                    }
                    else
                        value = new ISNr();
                    break;
                // type call-No
                case "CALLNR":
                    if (messageParam.Value.Length > 0)
                    {
                        uint uint32Value = 0;
                        Conversions.HexStringToUInt32(messageParam.Value, out uint32Value);
                        // Read as 32 bits, so values of more than two bytes give the longer call
                        // number, as in the factory.
                        value = new CallNr(uint32Value);
                    }
                    else
                        value = new CallNr();
                    break;
                case "STRING":
                    if (messageParam.Value.Length > 0)
                    {
                        value = messageParam.Value;
                    }
                    else
                        value = "";
                    break;
                // ADDRESS, which the factory accepts, has no case here and so also returns null.
                default:
                    return null;
            }
            return value;
        }




        #region ICloneable Members

        public object Clone()
        {
            return new ObjectConverter();
        }

        #endregion
    }
}
