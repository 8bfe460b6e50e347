/*
 * Assembles one line of GEH download data: a message type, a first address, a rest of address that
 * can be set once, appended data text and a byte counter. A line counts as full at 128 bytes. Only
 * the constructor that takes allowSkip sets the skip flag; later additions or CheckToSkip can
 * clear it, and Merge adds another line's count only when both lines may be skipped.
 */
using System.Text;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public class LoadedGEHDataLine
    {
        /// <summary>
        /// The byte count at which IsFull becomes true.
        /// </summary>
        private const int LINE_FULL = 128;
        private byte messageType;

        private IAddress firstAddress;
        private ushort restOfAddress;
        private StringBuilder data;
        private uint counter = 0;
        private bool allowSkip;
        private bool checkNewBootProg = false;
        private bool restOfAddressSet;

        /// <summary>
        /// The parameterless constructors leave messageType, firstAddress and allowSkip at their
        /// defaults, so FirstAddress is null on such lines.
        /// </summary>
        public LoadedGEHDataLine()
        {
            data = new StringBuilder();
            counter = 0;
        }

        public LoadedGEHDataLine(bool checkNewBootProg)
		{
            this.checkNewBootProg = checkNewBootProg;
            data = new StringBuilder();
            counter = 0;
		}

        public LoadedGEHDataLine(byte messageType, byte firstAddress)
        {
            PreCreate(messageType, firstAddress);
        }

        public LoadedGEHDataLine(byte messageType, byte firstAddress, bool allowSkip)
        {
            PreCreate(messageType, firstAddress);
            this.allowSkip = allowSkip;
        }

        private void PreCreate(byte messageType, byte firstAddress)
        {
            this.messageType = messageType;
            this.firstAddress = new Address(firstAddress);
            restOfAddressSet = false;
            counter = 0;
            checkNewBootProg = false;
            data = new StringBuilder();
        }

        public uint Counter
        {
            get
            {
                return counter;
            }
        }

        public byte MessageType
        {
            get
            {
                return messageType;
            }
        }

        public IAddress FirstAddress
        {
            get
            {
                return firstAddress;
            }
        }

        public ushort RestOfAddress
        {
            get
            {
                return restOfAddress;
            }
            // The value can be written only once: the first assignment is kept and later ones are
            // silently ignored.
            set
            {
                if (!IsRestOfAddressSet)
                {
                    restOfAddress = value;
                    restOfAddressSet = true;
                }
            }
        }

        public string Data
        {
            get
            {
                return data.ToString();
            }
        }

        public bool IsRestOfAddressSet
        {
            get
            {
                return restOfAddressSet;
            }
        }

        /// <summary>
        /// Is the LoadedGEHDataLine full with data?
        /// 128 Byte is the full length
        /// </summary>
        public bool IsFull
        {
            get
            {
                if (counter >= LINE_FULL)
                {
                    return true;
                }
                return false;
            }
        }

        public bool CheckNewBootProg
        {
            get
            {
                return checkNewBootProg;
            }
        }

        public bool Skip
        {
            get
            {
                return allowSkip;
            }
        }

		/// <summary>
		/// The skip flag is combined with AND, so one addition with allowSkip false clears it for
		/// good.
		/// </summary>
		public void AddDataValue(string data, bool allowSkip)
		{
			this.data.Append(data);
			this.allowSkip &= allowSkip;
		}

		public void AddCounterValue(ushort value)
        {
			counter += value;
		}

        /// <summary>
        /// Only the counter is combined; the other line's data text is not appended. It returns
        /// false and changes nothing unless both lines allow skipping.
        /// </summary>
        public bool Merge(LoadedGEHDataLine dataLine)
		{
			if(Skip && dataLine.Skip)
			{
				counter += dataLine.Counter;
                return true;
			}
            return false;
		}

        /// <summary>
        /// Modifies the data line, to skip if the length of the data line is less then 128 Byte
        /// </summary>
        public void CheckToSkip()
        {
            // Uses <=, so a line of exactly 128 bytes also loses its skip flag. Only lines above
            // 128 keep it, for example after Merge has summed 128 + 64 = 192.
            if(Skip && (Counter <= LINE_FULL))
            {
                allowSkip = false;
            }
        }

        /// <summary>
        /// Checks if this data line is a byte id28 bootprog copy command
        /// </summary>
        /// <returns></returns>
        public bool CheckBootProg()
        {
            // Both the first address 255 and the rest of address 65408 must match.
            if ((FirstAddress.Number == 255) 
                && (RestOfAddress == 65408))
            {
                return true;
            }
            return false;
        }
    }
}
