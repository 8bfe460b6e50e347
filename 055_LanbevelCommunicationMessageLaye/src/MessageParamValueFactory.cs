/*
 * Builds a typed parameter value from a type name, an id and a hex value string. The type name is
 * split on square brackets, and its first part chooses the wrapper class. The value is first
 * parsed into bytes, and the chosen case reads from those bytes. Unknown types, malformed type
 * names and values that parse to no bytes yield null.
 */
using System;

using Lanbevel.Common.DataTypes;
using Lanbevel.Utils.Functions;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;


namespace Lanbevel.Communication.MessageLayer
{
    public class MessageParamValueFactory
    {
        /// <summary>
        /// Has only static members, so no instances are made.
        /// </summary>
        private MessageParamValueFactory() { }

        public static IMessageParamValue CreateParamValue(string type, string id, string value)
        {
            IMessageParamValue param = null;
            bool isArray = false;
            string[] seperator = new string[] { "[", "]" };

            if (type.Contains("["))
            {
                isArray = true;
            }
            // E.g. BYTE[4] gives {BYTE, 4} and WORD gives {WORD}; the array length part is only
            // checked for presence.
            string[] definitions = type.Split(seperator, StringSplitOptions.RemoveEmptyEntries);
            if ((definitions == null) || (definitions.Length == 0))
            {
                return null;
            }
            // A type like [4] splits to just {4}, so a type with no base name is rejected here.
            if (isArray && (definitions.Length < 2))
            {
                return null;
            }
            // convert no. in msgdef.xml of HexString to byte

            byte[] bytes = Conversions.HexStringToBytes(value);
            // This check runs before the switch, so it applies to STRING as well, even though that
            // case uses the raw text.
            if (bytes.Length == 0)
            {
                return null;
            }

            switch (definitions[0].ToUpper())
            {
                // type byte
                case "BYTE":
                    if (isArray)
                        param = new MessageParamValueByteArray(id, bytes);
                    else
                        param = new MessageParamValueByte(id, bytes[0]);
                    break;
                // type word
                case "WORD":
                    param = new MessageParamValueWord(id, ToUInt16(bytes), false);
                    break;
                // type dword
                case "DWORD":
                    param = new MessageParamValueByteArray(id, bytes);
                    break;
                // type IS-No
                case "INTERCOMSERVERNR":
                    param = new MessageParamValueIS(id, new ISNr(bytes[0]));
                    break;
                // type call-No
                case "CALLNR":
                    // More than two bytes are read as a 32-bit number for the longer call number
                    // form; up to two bytes are read as a 16-bit one.
                    if (bytes.Length > 2)
                    {
                        param = new MessageParamValueCallNr(id, new CallNr(ToUInt32(bytes)), false);
                    }
                    else
                    {
                        param = new MessageParamValueCallNr(id, new CallNr(ToUInt16(bytes)));
                    }
                    break;
                case "STRING":
                    param = new MessageParamValueString(id, value);
                    break;
                case "ADDRESS":
                    param = new MessageParamValueAddress(id, new Address(bytes[0]));
                    break;
            }
            // Stays null for a type name that matches none of the cases.
            return param;
        }

        private static UInt16 ToUInt16(byte[] bytes)
        {
            return Numbers.ToWord(bytes, 0, true);
        }

        private static uint ToUInt32(byte[] bytes)
        {
            return Numbers.ToDWord(bytes, 0, true, bytes.Length);
        }
    }
}
