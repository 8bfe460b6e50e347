using System;
using log4net;

namespace Lanbevel.Common.Cct
{
    /// <summary>
    /// Holds all information about a Cct line.
    /// </summary>
    public class Line
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(Line));
        private LineType cctLineType;
        private byte[] data;
        private int cctLineNr;

        /// <summary>
        /// Initializes a new instance of the <see cref="Line"/> class.
        /// </summary>
        /// <param name="cctLineType">Type of the CCT line.</param>
        /// <param name="data">The data.</param>
        /// <param name="cctLineNr">The CCT line nr.</param>
        public Line(LineType cctLineType, byte[] data, int cctLineNr)
        {
            this.cctLineType = cctLineType;
            this.data = data;
            this.cctLineNr = cctLineNr;
        }

        #region Properties

        /// <summary>
        /// Gets the CCT line type.
        /// </summary>
        /// <value>
        /// The type of the CCT line.
        /// </value>
        public LineType LineType
        {
            get
            {
                return this.cctLineType;
            }

            private set
            {
                this.cctLineType = value;
            }
        }

        /// <summary>
        /// Gets the data of this line.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public byte[] Data
        {
            get
            {
                return this.data;
            }

            private set
            {
                this.data = value;
            }
        }

        /// <summary>
        /// Gets the tag.
        /// </summary>
        /// <value>
        /// The tag.
        /// </value>
        public TagType Tag
        {
            get
            {
                // An empty line has no tag and reports Unknown, so it matches no category.
                if (this.Data.Length < 1)
                {
                    return TagType.Unknown;
                }

                return (TagType)this.Data[0];
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is device.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is device; otherwise, <c>false</c>.
        /// </value>
        internal bool IsDevice
        {
            get
            {
                // Tag ranges are inclusive. Device 0x50–0x57 and 0x60–0x70, driver 0x20–0x3F, card
                // 0x01–0x1F, 0x58–0x5F and 0x71–0x7F. Device and card ranges do not overlap.
                return this.IsTagBetween(0x50, 0x57, true) || this.IsTagBetween(0x60, 0x70, true);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is driver.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is driver; otherwise, <c>false</c>.
        /// </value>
        internal bool IsDriver
        {
            get
            {
                return this.IsTagBetween(0x20, 0x3F, true);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is card.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is card; otherwise, <c>false</c>.
        /// </value>
        internal bool IsCard
        {
            get
            {
                return this.IsTagBetween(0x01, 0x1F, true) || this.IsTagBetween(0x58, 0x5F, true) || this.IsTagBetween(0x71, 0x7F, true);
            }
        }
        #endregion

        /// <summary>
        /// Gets the word at the specified data index.
        /// </summary>
        /// <param name="dataIdx">The data idx.</param>
        /// <param name="lsbfirst">If set to 1 byte 1 contains LSB otherwise MSB.</param>
        /// <returns> The word in the correct order depending on the lsbfirst parameter
        /// <c>-1</c> if an error occured
        /// </returns>
        internal int Word(int dataIdx, bool lsbfirst)
        {
            try
            {
                // An out-of-range index throws, which is logged, and the result is -1. This can't
                // be told apart from a valid word only because valid words are 0 to 0xFFFF.
                int firstByte = this.Data[dataIdx];
                int secondByte = this.Data[dataIdx + 1];
                if (lsbfirst)
                {
                    return firstByte | (secondByte << 8);
                }

                // With lsbfirst false the first byte is the high byte. For example, bytes 12 34
                // give 0x1234.
                return (firstByte << 8) | secondByte;
            }
            catch (Exception ex)
            {
                Log.Warn(ex.Message, ex);
            }

            return -1;
        }

        /// <summary>
        /// Gets the bytes.
        /// </summary>
        /// <param name="startIndex">The start index.</param>
        /// <param name="length">The length.</param>
        /// <returns>Byte array or an empty array if an error occured.</returns>
        internal byte[] GetBytes(int startIndex, int length)
        {
            try
            {
                // A start equal to the length passes this check and yields an empty array through
                // the truncation below.
                if (this.Data.Length < startIndex)
                {
                    return new byte[0];
                }

                if (startIndex + length > this.Data.Length)
                {
                    // Reads past the end are truncated. For example, start 18, length 14 on a
                    // 25-byte line returns 7 bytes.
                    length = this.Data.Length - startIndex;
                }

                var result = new byte[length];
                for (int i = 0; i < length; i++)
                {
                    result[i] = this.data[startIndex + i];
                }

                return result;
            }
            catch (Exception ex)
            {
                Log.Warn(ex.Message, ex);
            }

            return new byte[0];
        }

        /// <summary>
        /// Determines whether this instance is tag between the specified minimum byte.
        /// </summary>
        /// <param name="min">The minimum byte.</param>
        /// <param name="max">The maximum byte.</param>
        /// <param name="inclusive">If set to <c>true</c> min and max will be included; otherwise exclusive .</param>
        /// <returns>
        ///   <c>true</c> if this instance is tag between the specified values; otherwise, <c>false</c>.
        /// </returns>
        private bool IsTagBetween(byte min, byte max, bool inclusive)
        {
            if (inclusive)
            {
                return (byte)this.Tag >= min && (byte)this.Tag <= max;
            }

            return (byte)this.Tag > min && (byte)this.Tag < max;
        }
    }
}
