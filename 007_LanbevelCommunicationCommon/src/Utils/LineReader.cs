using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using log4net;

namespace Lanbevel.Communication.Common.Utils
{
    /// <summary>
    /// Reads hex text at a character offset: each byte takes two characters. Every read catches its
    /// own errors, logs them and returns a default value (0, false, '\0', empty text or
    /// IPAddress.None).
    /// </summary>
    public static class LineReader
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("LineReader");

        /// <summary>
        /// Reads the next byte in the given line string and increses the offset.
        /// </summary>
        /// <param name="data">Data Line to read</param>
        /// <param name="offset">Actual byte offset</param>
        /// <returns></returns>
        public static byte ReadByte(string data, ref int offset)
        {
            try
            {
                // Only the start is checked; an offset on the last character still throws in
                // Substring and returns 0. When the offset is out of range it is not advanced.
                if (offset >= 0 && offset < data.Length)
                {
                    string readByte = data.Substring(offset, 2);
                    offset += 2;

                    return (System.Convert.ToByte(readByte, 16));
                }
                else
                {
                    Logger.Warn("Method LineReader.ReadByte: offset < 0 || offset >= data.Length! -> Value of offset: " + offset);
                }
             
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in LineReader.ReadByte!", ex);
            }

            return 0;
        }

        /// <summary>
        /// Reads the next word in the given line string and increses the offset.
        /// </summary>
        /// <param name="data">Data Line to read</param>
        /// <param name="offset">Actual byte offset</param>
        /// <returns></returns>
        public static ushort ReadWord(string data, ref int offset)
        {
            try
            {
                // Little-endian: the text "3412" yields 0x1234. The offset moves only after both
                // substrings succeed.
                string readWord = data.Substring(offset + 2, 2) + data.Substring(offset, 2);
                offset += 4;

                return Convert.ToUInt16(readWord, 16);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in LineReader.ReadWord!", ex);
            }

            return 0;
        }

        /// <summary>
        /// Reads the next dword in the given line string and increses the offset.
        /// </summary>
        /// <param name="data">Data Line to read</param>
        /// <param name="offset">Actual byte offset</param>
        /// <returns></returns>
        public static uint ReadUInt32(string data, ref int offset)
        {
            try
            {
                // Little-endian over four bytes: "78563412" yields 0x12345678.
                string readDWord = data.Substring(offset + 6, 2) + data.Substring(offset + 4, 2) + data.Substring(offset + 2, 2) + data.Substring(offset, 2);
                offset += 8;

                return Convert.ToUInt32(readDWord, 16);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in LineReader.ReadUInt32!", ex);
            }

            return 0;
        }

        /// <summary>
        /// Reads the next boolean in the given line string and increses the offset.
        /// </summary>
        /// <param name="data">Data Line to read</param>
        /// <param name="offset">Actual byte offset</param>
        /// <returns></returns>
        public static bool ReadBool(string data, ref int offset)
        {
            try
            {
                return (System.Convert.ToBoolean(ReadByte(data, ref offset)));
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in LineReader.ReadBool!", ex);
            }

            return false;
        }

        /// <summary>
        /// Reads the next char in the given line string and increses the offset.
        /// </summary>
        /// <param name="data">Data Line to read</param>
        /// <param name="offset">Actual byte offset</param>
        /// <returns></returns>
        public static char ReadChar(string data, ref int offset)
        {
            try
            {
                return (System.Convert.ToChar(ReadByte(data, ref offset)));
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in LineReader.ReadChar!", ex);
            }

            return '\0';
        }

        /// <summary>
        /// Reads the next string in the given line string and increses the offset.
        /// </summary>
        /// <param name="data">Data Line to read</param>
        /// <param name="offset">Actual byte offset</param>
        /// <returns></returns>
        public static string ReadString(string data, ref int offset)
        {
            try
            {
                StringBuilder result = new StringBuilder();
                for (char c = ReadChar(data, ref offset); '\0' != c; c = ReadChar(data, ref offset))
                {
                    result.Append(c);
                }
                return result.ToString();
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in LineReader.ReadString!", ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the given line string as IPAddress and increses the offset.
        /// </summary>
        /// <param name="data">Data Line to read</param>
        /// <param name="ip6">IPv6?</param>
        /// <param name="offset">Actual byte offset</param>
        /// <returns></returns>
        public static System.Net.IPAddress ReadIPAddress(string data, bool ip6, ref int offset)
        {
            try
            {
                List<byte> addr = new List<byte>();
                int max = ip6 ? 16 : 4;
                for (int i = 0; i < max; ++i)
                {
                    addr.Add(ReadByte(data, ref offset));
                }
                return (new System.Net.IPAddress(addr.ToArray()));
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in LineReader.ReadIPAddress!", ex);
            }

            return IPAddress.None;
        }

        /// <summary>
        /// Reads serial number from data line
        /// </summary>
        /// <param name="data">Data Line to read</param>
        /// <param name="offset">Actual byte offset</param>
        /// <returns></returns>
        public static UInt32 ReadSerialNumber(string data, ref int offset)
        {
            try
            {
                // Unlike the other reads, these 8 characters are parsed as decimal, not hex.
                const int SERIAL_NUMBER_LENGTH = 8;

                string readSerialNumberString = data.Substring(offset, SERIAL_NUMBER_LENGTH);
                offset += SERIAL_NUMBER_LENGTH;
                
                // is 8 characters long and is decimal
                return Convert.ToUInt32(readSerialNumberString, 10);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in LineReader.ReadSerialNumber!", ex);
            }

            return 0;
        }
    }
}
