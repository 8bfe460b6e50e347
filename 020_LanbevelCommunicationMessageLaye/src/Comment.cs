/*
 * Holds a comment text, an application version and a last-modified time. These are read from a
 * reply whose first message starts with a length byte and five header bytes, and ToString writes
 * them back as hex text. Values are separated by 0x00 bytes in both directions. ToString also pads
 * sections with 0x20 and prepends a length byte.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Transform;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    public class Comment : IComment
    {
        private const int HEADERBYTES = 5;
        private String comment;
		private String appVersion;
        private DateTime lastModified;
        private byte length;
        private byte[] headerBytes;

        #region IComment Members
        public Comment(String comment, String appVersion, DateTime lastModified, byte length, byte[] headerBytes)
        {
            this.comment = comment;
			this.appVersion = appVersion;
            this.lastModified = lastModified;
            this.length = length;
            this.headerBytes = headerBytes;
        }

        public Comment(IDataReceived data)
        {
            this.comment = "";
			this.appVersion = "";
            this.lastModified = DateTime.MinValue;

            if (data.MessageCount() > 0)
            {
                byte[] b = (byte[])data.Messages[0];

                // Only a message longer than the five header bytes sets Length and HeaderBytes.
                // Otherwise they stay default, and ToString later builds a header itself.
                if (b.Length > HEADERBYTES)
                {
                    this.length = b[0];
                    this.headerBytes = new byte[HEADERBYTES];
                    Array.Copy(b, 1, this.headerBytes, 0, HEADERBYTES);
                }
            }

            // Strips the length byte and the five header bytes from every message. Messages of six
            // bytes or fewer are dropped, which can leave nothing to parse.
            data.RemoveHeaderBytesFromMessages(6);

            if (data.MessageCount() > 0)
            {
                byte[] bytes = (byte[])data.Messages[0];

                HandleBytes(bytes);
            }
        }

        /// <summary>
        /// Values missing from the bytes keep their defaults here, which for the two texts is null
        /// rather than empty; no header is stored.
        /// </summary>
        public Comment(byte[] bytes)
        {
            HandleBytes(bytes);
        }

        /// <summary>
        /// Each value ends at a 0x00 byte, and bytes after the last 0x00 are dropped. For example,
        /// 41 00 42 00 43 gives [41] and [42] and discards 43. A buffer with no 0x00 is taken whole
        /// as the comment. Segments after the third are ignored.
        /// </summary>
        protected void HandleBytes(byte[] bytes)
        {
            List<byte[]> lstValues = new List<byte[]>();
            int startIdx = 0;
            // split the response in 3 parts by tokenising it with 0x00
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] == 0x00)
                {
                    byte[] b = new byte[i - startIdx];
                    Array.Copy(bytes, startIdx, b, 0, i - startIdx);
                    lstValues.Add(b);
                    startIdx = i + 1;
                }
            }

            if (lstValues.Count == 0)
            {
                lstValues.Add(bytes);
            }
            // now handle the values one by one
            for (int i = 0; i < lstValues.Count; i++)
            {
                byte[] b = lstValues[i];
                switch (i)
                {
                    case 0: // comment
                        {
                            String s = Conversions.BytesToHexString(b);
                            this.comment = Conversions.HexStringToUnicode(s).Trim();
                            break;
                        }
                    case 1: // app version
                        {
                            String s = Conversions.BytesToHexString(b);
                            this.appVersion = Conversions.HexStringToUnicode(s).Trim();
                            break;
                        }
                    case 2: // last modified
                        {
                            if (b.Length >= 7)
                            {
                                Numbers.HexToDecimal(b);
                                // The year comes from two bytes, the century and then the year
                                // within it. DateTime throws ArgumentOutOfRangeException when the
                                // bytes form an invalid date or time.
                                int y = b[2] * 100 + b[3];
                                this.lastModified = new DateTime(y, b[1], b[0], b[4], b[5], b[6]);
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Builds the reply as hex text, two characters per byte. Without a received header, a
        /// default one with 0x10 first and the IS number second is created and kept in the field.
        /// </summary>
        public String ToString(IISNr isNr)
        {
            if (this.headerBytes == null)
            {
                this.headerBytes = new byte[] { 0x10, 0x00, 0x00, 0x00, 0x00 };
                this.headerBytes[1] = isNr.Number;
            }
            StringBuilder str = new StringBuilder(MsgTransformer.ByteArray2String(this.headerBytes));
            // This placeholder takes the position the length byte gets at the end, so each % 4
            // check below sees final offsets and pads sections to an even byte count.
            str.Insert(0, "00");
            str.Append(Conversions.UnicodeToHexString(this.comment));
            if ((str.Length % 4) != 0)
            {
                str.Append("20");
            }
            str.Append("00");
            str.Append(Conversions.UnicodeToHexString(this.appVersion));
            if ((str.Length % 4) != 0)
            {
                str.Append("20");
            }
            str.Append("00");
            // last modified
            str.Append(this.lastModified.Day.ToString("D2"));
            str.Append(this.lastModified.Month.ToString("D2"));
            str.Append(string.Format("{0:D2}", this.lastModified.Year / 100));
            str.Append(string.Format("{0:D2}", this.lastModified.Year % 100));
            str.Append(this.lastModified.Hour.ToString("D2"));
            str.Append(this.lastModified.Minute.ToString("D2"));
            str.Append(this.lastModified.Second.ToString("D2"));
            // last one start with 0x00
            str.Append("00");
            if ((str.Length % 4) != 0)
            {
                str.Append("20");
            }
            // remove first byte, it is a 0x00 to improve handling
            str.Remove(0, 2);
            // length
            str.Insert(0, string.Format("{0:X2}", (str.Length / 2) + 3));
            return str.ToString();
        }

        public string ApplicationVersion
        {
            get { return this.appVersion; }
            set { this.appVersion = value;}
        }

        string IComment.Comment
        {
            get { return this.comment; }
        }

        public DateTime LastModified
        {
            get { return this.lastModified; }
            set { this.lastModified = value; }
        }

        public byte Length
        {
            get { return this.length; }
        }

        public byte[] HeaderBytes
        {
            get { return this.headerBytes; }
        }
        #endregion
    }
}
