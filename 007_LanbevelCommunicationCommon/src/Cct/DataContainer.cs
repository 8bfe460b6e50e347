using System;
using System.Collections.Generic;
using System.Text;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;
using log4net;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.Common.Cct
{
    /// <summary>
    /// Holds configuration lines sorted by a key of 0xEETTAAGG layout: tag in bits 0 to 7, address
    /// in 8 to 15, server number in 16 to 23, and the extended flag or SIS master number from bit
    /// 24.
    /// </summary>
    public class DataContainer : ICloneable, IComparable<DataContainer>
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DataContainer));

        /// <summary>
        /// Contains the dictionary with information for each block.
        /// Key: 16 bit address | 8 bit CPU slot address | 8 bit Tag
        /// Value: Configuration line.
        /// </summary>
        private SortedDictionary<uint, StorageData> data;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataContainer" /> class.
        /// </summary>
        protected DataContainer()
        {
            this.data = new SortedDictionary<uint, StorageData>();
        }

        /// <summary>
        /// Gets internal storage data.
        /// </summary>
        public SortedDictionary<uint, StorageData> Data
        {
            get { return this.data; }
            internal set { this.data = value; }
        }

        /// <summary>
        /// Gets dictionary containing storage data, including entries, that were requested for real sending.
        /// </summary>
        public SortedDictionary<uint, StorageData> DataToSend
        {
            get
            {
                SortedDictionary<uint, StorageData> del = new SortedDictionary<uint, StorageData>();
                foreach (KeyValuePair<uint, StorageData> data in this.Data)
                {
                    // Unknown tags, SIS key lines and SIS CSA lines stay in the file but are never
                    // sent.
                    DataLineTag dataLineTag = DataLine.GetDataLineTag(data.Value.Data);
                    switch (dataLineTag)
                    {
                        case DataLineTag.Unknown:
                        case DataLineTag.SISKeyMac:
                        case DataLineTag.SISCSA:
                            break;
                        default:
                            del.Add(data.Key, data.Value);
                            break;
                    }
                }

                return del;
            }
        }

        /// <summary>
        /// Returns the intercom server number from a 16 bit key.
        /// </summary>
        /// <param name="key">16 bit key.</param>
        /// <returns>The intercom server number.</returns>
        public static IISNr GetISNrFromKey(uint key)
        {
            // Example: key 0x01030247 gives server number 3, address 2, tag 0x47 and the extended
            // flag set.
            return new ISNr((byte)((key >> 16) & 0xFF));
        }

        /// <summary>
        /// Returns the extended data flag from a 16 bit key. 
        /// </summary>
        /// <param name="key">16 bit key.</param>
        /// <returns>True if extended data, otherwise false.</returns>
        public static bool GetIsExDataFromKey(uint key)
        {
            return ((key >> 24) & 0x01) == 1;
        }

        /// <summary>
        /// Gets the tag from a 16 bit key.
        /// </summary>
        /// <param name="key">16 bit key.</param>
        /// <returns>The tag value.</returns>
        public static byte GetTagFromKey(uint key)
        {
            return (byte)(key & 0xFF);
        }

        /// <summary>
        /// Gets the CPU card address from a 16 bit key.
        /// </summary>
        /// <param name="key">16 bit key.</param>
        /// <returns>The CPU card client address.</returns>
        public static IAddress GetAddressFromKey(uint key)
        {
            return new Address((byte)((key >> 8) & 0xFF));
        }

        /// <summary>
        /// Adds the specified CCT line.
        /// </summary>
        /// <param name="line">Line data in CCT format.</param>
        /// <param name="isNr">Intercom sever number.</param>
        /// <param name="address">CPU card client address.</param>
        /// <param name="tag">Tag of CCT line.</param>
        /// <param name="isExData">True if extended fata, otherwise false.</param>
        public void AddLine(string line, IISNr isNr, IAddress address, byte tag, bool isExData)
        {
            StringBuilder lineText = new StringBuilder(line);
            lineText.Replace(" ", string.Empty);
            lineText.Replace("/", string.Empty);

            uint key = this.GetKey(isNr, address, tag, isExData);

            // A second line with the same key is ignored, so the first line read for a key wins.
            if (!this.data.ContainsKey(key))
            {
                this.data.Add(key, new StorageData(lineText.ToString(), isExData));
            }
        }

        /// <summary>
        /// Adds the specified CCT line.
        /// </summary>
        /// <param name="line">Line data in CCT format.</param>
        /// <param name="sisMasterNo">SisMaster number.</param>
        public void AddLine(string line, uint sisMasterNo)
        {
            try
            {
                uint key = 0;
                int subStrPos = 0;
                // Lines shorter than 21 characters make Substring throw; the exception is logged
                // and the line is dropped.
                string datalineSubstring = line.Substring(0, 7);
                if (datalineSubstring == "SISMAS=" ||
                    datalineSubstring == "SISTRU=" ||
                    datalineSubstring == "SISCLI=" ||
                    datalineSubstring == "SISKEY=" ||
                    datalineSubstring == "SISCSA=" ||
                    datalineSubstring == "SISVER=")
                {
                    subStrPos = 7;
                }

                StringBuilder lineText = new StringBuilder(line.Substring(subStrPos));
                lineText.Replace(" ", string.Empty);
                lineText.Replace("/", string.Empty);

                byte isNr;
                // Server number, address and tag are read at fixed positions of the raw line
                // including its SIS prefix, not of the stripped text.
                Conversions.HexStringToByte(line.Substring(19, 2), out isNr);

                byte address;
                Conversions.HexStringToByte(line.Substring(9, 2), out address);

                byte tag;
                Conversions.HexStringToByte(line.Substring(7, 2), out tag);

                // The SIS master number fills the top byte, so master numbers above 255 overflow
                // into lost bits and keys of different masters can collide.
                key = GetKey(isNr, address, tag, sisMasterNo);

                if (!this.data.ContainsKey(key))
                {
                    this.data.Add(key, new StorageData(lineText.ToString(), false));
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception in DataContainer.AddLine: ", ex);
            }
        }

        /// <summary>
        /// Adds the specified CCT line.
        /// </summary>
        /// <param name="line">Line data in CCT format.</param>
        public virtual void AddLine(string line)
        {
            uint key = 0;
            int subStrPos = 0;
            // Lines without a DATA= or VIRT= prefix keep all their characters, but the fields are
            // still read at the same offsets.
            if (line.Substring(0, 5) == "DATA=" || line.Substring(0, 5) == "VIRT=")
            {
                subStrPos = 5;
            }

            bool isExData = line.Substring(0, 5) == "VIRT=";
            StringBuilder lineText = new StringBuilder(line.Substring(subStrPos));
            lineText.Replace(" ", string.Empty);
            lineText.Replace("/", string.Empty);

            byte isNr;
            Conversions.HexStringToByte(lineText.ToString().Substring(10, 2), out isNr);

            byte address;
            Conversions.HexStringToByte(lineText.ToString().Substring(2, 2), out address);

            byte tag;
            Conversions.HexStringToByte(lineText.ToString().Substring(0, 2), out tag);

            key = this.GetKey(isNr, address, tag, isExData);

            if (!this.data.ContainsKey(key))
            {
                this.data.Add(key, new StorageData(lineText.ToString(), isExData));
            }
        }

        /// <summary>
        /// Adds the specified CCT line.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="crc">CRC of data.</param>
        /// <param name="lenSum">LenSum of data.</param>
        /// <param name="isExData">True if extended fata, otherwise false.</param>
        public void AddLine(uint key, string crc, string lenSum, bool isExData)
        {
            if (!this.data.ContainsKey(key))
            {
                this.data.Add(key, new StorageData(crc, lenSum, isExData));
            }
        }

        /// <summary>
        /// Adds the specified line.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="storageData">The storage data.</param>
        /// <returns>True if data has been added, otherwise false</returns>
        public bool AddLine(uint key, StorageData storageData, bool isExData)
        {
            bool result = false;
            if (!this.data.ContainsKey(key))
            {
                // A clone is stored so later changes to the caller's object do not alter this
                // container.
                this.data.Add(key, (StorageData)storageData.Clone());
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Clears all dictionaries.
        /// </summary>
        public virtual void Clear()
        {
            this.data.Clear();
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>The cloned instance.</returns>
        public virtual object Clone()
        {
            // Derived types must override Clone to keep their own type, since this creates a base
            // DataContainer.
            DataContainer clone = new DataContainer();
            this.CloneData(clone);

            return clone;
        }

        /// <summary>
        /// Compares the DataContainer objects. Optimized version, because it counts on that the DataContainer objects have exactly identical keys. 
        /// We just iterate over each key-value pair and compare the DataContainer-value.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        /// -1: if this DataContainer is smaller than the other DataContainer.
        /// 0: if the DataContainers are equal.
        /// 1: if this DataContainer is larger than the other DataContainer.
        /// </returns>
        public int CompareTo(DataContainer other)
        {
            // Different counts always give 1, regardless of which container is larger, so the
            // result only reliably tells equal from not equal.
            if (this.data.Count != other.data.Count)
            {
                return 1;
            }

            foreach (var data in this.data)
            {
                StorageData otherData;
                if (other.Data.TryGetValue(data.Key, out otherData))
                {
                    // The other side's value is compared against this one, so the sign is reversed
                    // from the usual CompareTo order.
                    var result = otherData.CompareTo(data.Value);
                    if (result == 0)
                        continue;
                    return result;
                }

                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Clones the data.
        /// </summary>
        /// <param name="container">The container.</param>
        protected void CloneData(DataContainer container)
        {
            container.data = new SortedDictionary<uint, StorageData>();
            foreach (var item in this.data)
            {
                container.data.Add(item.Key, (StorageData)item.Value.Clone());
            }
        }

        /// <summary>
        /// Gets the key defined by incercom server number, CPU card client address and tag.
        /// </summary>
        /// <param name="isNr">The ISNr.</param>
        /// <param name="address">The address.</param>
        /// <param name="tag">The tag.</param>
        /// <returns>
        /// 16 bit key.
        /// </returns>
        protected uint GetKey(IISNr isNr, IAddress address, byte tag, bool isExData)
        {
            return this.GetKey(isNr.Number, address.Number, tag, isExData);
        }

        /// <summary>
        /// Gets the key defined by intercom server number, CPU card client address and tag. 
        /// </summary>
        /// <param name="isNr">The ISNr.</param>
        /// <param name="address">The address.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="sisMasterNo">The sis master number.</param>
        /// <returns>The key.</returns>
        protected uint GetKey(byte isNr, byte address, byte tag, uint sisMasterNo)
        {
            return (uint)(tag + (address << 8) + (isNr << 16) + (sisMasterNo << 24));
        }

        /// <summary>
        /// Gets the key defined by incercom server number, CPU card client address and tag.
        /// </summary>
        /// <param name="isNr">Interocm server number.</param>
        /// <param name="address">CPU card client address.</param>
        /// <param name="tag">Tag.</param>
        /// <param name="sisMasterNr">The sis master number.</param>
        /// <returns>
        /// The key.
        /// </returns>
        protected uint GetKey(IISNr isNr, IAddress address, DataLineTag tag, uint sisMasterNr)
        {
            return this.GetKey(isNr.Number, address.Number, (byte)tag, sisMasterNr);
        }

        /// <summary>
        /// Gets the key defined by incercom server number, CPU card client address and tag.
        /// </summary>
        /// <param name="isNr">Interocm server number.</param>
        /// <param name="address">CPU card client address.</param>
        /// <param name="tag">Tag.</param>
        /// <param name="isExData">True if extended fata, otherwise false.</param>
        /// <returns>
        /// 16 bit key.
        /// </returns>
        protected uint GetKey(byte isNr, byte address, byte tag, bool isExData)
        {
            // Extended data sets bit 24; keys of normal and extended data with the same server,
            // address and tag therefore never collide.
            return (uint)(tag + (address << 8) + (isNr << 16) + ((isExData == true ? 1 : 0) << 24));
        }
    }
}
