/*
 * Stores equalizer settings for a microphone and a loudspeaker, each a status byte and eight band
 * values, and converts them to and from two wire layouts. The 18-byte layout holds every value as
 * is. The 6-byte legacy layout keeps only the 250 Hz to 4 kHz bands, as 4-bit values translated by
 * ToOld and ToNew, plus each status in a low nibble. FromBytes picks the layout from the buffer
 * length, and ToBytes picks it from its flag.
 */
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
	public class EQSettings : IEQSettings
	{
		/// <summary>
		/// Band values use the scale of the 18-byte layout; ToOld maps them to the legacy 4-bit
		/// scale.
		/// </summary>
		private byte mic62Hz;

		private byte mic125Hz;

		private byte mic250Hz;

		private byte mic500Hz;

		private byte mic1KHz;

		private byte mic2KHz;

		private byte mic4KHz;

		private byte mic8KHz;

		private byte micEquStatus;

		private byte ls62Hz;

		private byte ls125Hz;

		private byte ls250Hz;

		private byte ls500Hz;

		private byte ls1KHz;

		private byte ls2KHz;

		private byte ls4KHz;

		private byte ls8KHz;

		private byte lsEquStatus;

		public byte LS62Hz
		{
			get
			{
				return this.ls62Hz;
			}
			set
			{
				this.ls62Hz = value;
			}
		}

		public byte LS125Hz
		{
			get
			{
				return this.ls125Hz;
			}
			set
			{
				this.ls125Hz = value;
			}
		}

		public byte LS1KHz
		{
			get
			{
				return this.ls1KHz;
			}
			set
			{
				this.ls1KHz = value;
			}
		}

		public byte LS250Hz
		{
			get
			{
				return this.ls250Hz;
			}
			set
			{
				this.ls250Hz = value;
			}
		}

		public byte LS2KHz
		{
			get
			{
				return this.ls2KHz;
			}
			set
			{
				this.ls2KHz = value;
			}
		}

		public byte LS4KHz
		{
			get
			{
				return this.ls4KHz;
			}
			set
			{
				this.ls4KHz = value;
			}
		}

		public byte LS8KHz
		{
			get
			{
				return this.ls8KHz;
			}
			set
			{
				this.ls8KHz = value;
			}
		}

		public byte LS500Hz
		{
			get
			{
				return this.ls500Hz;
			}
			set
			{
				this.ls500Hz = value;
			}
		}

		public byte LSEquStatus
		{
			get
			{
				return this.lsEquStatus;
			}
			set
			{
				this.lsEquStatus = value;
			}
		}

		public byte Mic62Hz
		{
			get
			{
				return this.mic62Hz;
			}
			set
			{
				this.mic62Hz = value;
			}
		}

		public byte Mic125Hz
		{
			get
			{
				return this.mic125Hz;
			}
			set
			{
				this.mic125Hz = value;
			}
		}

		public byte Mic1KHz
		{
			get
			{
				return this.mic1KHz;
			}
			set
			{
				this.mic1KHz = value;
			}
		}

		public byte Mic250Hz
		{
			get
			{
				return this.mic250Hz;
			}
			set
			{
				this.mic250Hz = value;
			}
		}

		public byte Mic2KHz
		{
			get
			{
				return this.mic2KHz;
			}
			set
			{
				this.mic2KHz = value;
			}
		}

		public byte Mic4KHz
		{
			get
			{
				return this.mic4KHz;
			}
			set
			{
				this.mic4KHz = value;
			}
		}

		public byte Mic8KHz
		{
			get
			{
				return this.mic8KHz;
			}
			set
			{
				this.mic8KHz = value;
			}
		}

		public byte Mic500Hz
		{
			get
			{
				return this.mic500Hz;
			}
			set
			{
				this.mic500Hz = value;
			}
		}

		public byte MicEquStatus
		{
			get
			{
				return this.micEquStatus;
			}
			set
			{
				this.micEquStatus = value;
			}
		}

		public EQSettings()
		{
		}

		public EQSettings(byte mic62Hz, byte mic125Hz, byte mic250Hz, byte mic500Hz, byte mic1KHz, byte mic2KHz, byte mic4KHz, byte mic8KHz, byte micEquStatus, byte ls62Hz, byte ls125Hz, byte ls250Hz, byte ls500Hz, byte ls1KHz, byte ls2KHz, byte ls4KHz, byte ls8KHz, byte lsEquStatus)
		{
			this.Create(mic62Hz, mic125Hz, mic250Hz, mic500Hz, mic1KHz, mic2KHz, mic4KHz, mic8KHz, micEquStatus, ls62Hz, ls125Hz, ls250Hz, ls500Hz, ls1KHz, ls2KHz, ls4KHz, ls8KHz, lsEquStatus);
		}

		/// <summary>
		/// Each int keeps only its low 8 bits when stored.
		/// </summary>
		private void Create(int mic62Hz, int mic125Hz, int mic250Hz, int mic500Hz, int mic1KHz, int mic2KHz, int mic4KHz, int mic8KHz, byte micEquStatus, int ls62Hz, int ls125Hz, int ls250Hz, int ls500Hz, int ls1KHz, int ls2KHz, int ls4KHz, int ls8KHz, byte lsEquStatus)
		{
			this.mic62Hz = (byte)mic62Hz;
			this.mic125Hz = (byte)mic125Hz;
			this.mic250Hz = (byte)mic250Hz;
			this.mic500Hz = (byte)mic500Hz;
			this.mic1KHz = (byte)mic1KHz;
			this.mic2KHz = (byte)mic2KHz;
			this.mic4KHz = (byte)mic4KHz;
			this.mic8KHz = (byte)mic8KHz;
			this.micEquStatus = micEquStatus;
			this.ls62Hz = (byte)ls62Hz;
			this.ls125Hz = (byte)ls125Hz;
			this.ls250Hz = (byte)ls250Hz;
			this.ls500Hz = (byte)ls500Hz;
			this.ls1KHz = (byte)ls1KHz;
			this.ls2KHz = (byte)ls2KHz;
			this.ls4KHz = (byte)ls4KHz;
			this.ls8KHz = (byte)ls8KHz;
			this.lsEquStatus = lsEquStatus;
		}

		/// <summary>
		/// Maps a band value to the legacy scale, mostly three values to one. Values 12 to 15 stay
		/// the same, 9-11 give 11, 6-8 give 10 and 3-5 give 9. Values 17-19 give 1, up to 26-28
		/// giving 4, and 29 to 31 give 5 to 7. Every other value, including 16, 0 to 2 and anything
		/// above 31, gives 8, so each result fits in four bits.
		/// </summary>
		public static byte ToOld(byte newValue)
		{
			byte result;
			switch (newValue)
			{
			case 12:
			case 13:
			case 14:
			case 15:
				result = newValue;
				return result;
			case 9:
			case 10:
			case 11:
				result = 11;
				return result;
			case 6:
			case 7:
			case 8:
				result = 10;
				return result;
			case 3:
			case 4:
			case 5:
				result = 9;
				return result;
			case 16:
				result = 8;
				return result;
			case 17:
			case 18:
			case 19:
				result = 1;
				return result;
			case 20:
			case 21:
			case 22:
				result = 2;
				return result;
			case 23:
			case 24:
			case 25:
				result = 3;
				return result;
			case 26:
			case 27:
			case 28:
				result = 4;
				return result;
			case 29:
				result = 5;
				return result;
			case 30:
				result = 6;
				return result;
			case 31:
				result = 7;
				return result;
			}
			result = 8;
			return result;
		}

		/// <summary>
		/// Reverses ToOld by picking one member of each group. Legacy values 1 to 15 come back
		/// unchanged through ToOld(ToNew(x)), while 0 comes back as 8. Going the other way, band
		/// value 20 maps to 2 and returns as 22.
		/// </summary>
		public static byte ToNew(byte oldValue)
		{
			byte result;
			switch (oldValue)
			{
			case 12:
			case 13:
			case 14:
			case 15:
				result = oldValue;
				break;
			case 11:
				result = 9;
				break;
			case 10:
				result = 6;
				break;
			case 9:
				result = 3;
				break;
			case 8:
				result = 0;
				break;
			case 7:
				result = 31;
				break;
			case 6:
				result = 30;
				break;
			case 5:
				result = 29;
				break;
			case 4:
				result = 28;
				break;
			case 3:
				result = 25;
				break;
			case 2:
				result = 22;
				break;
			case 1:
				result = 19;
				break;
			case 0:
				result = 0;
				break;
			default:
				result = 0;
				break;
			}
			return result;
		}

		/// <summary>
		/// Legacy example: mic250Hz 12 and mic500Hz 20 give nibbles 12 and 2, so the first byte is
		/// 0xC2. The third and sixth bytes carry only bit 0 of each status in their low nibble.
		/// </summary>
		public byte[] ToBytes(bool legacyMode)
		{
			byte[] result;
			if (!legacyMode)
			{
				result = new byte[]
				{
					this.micEquStatus,
					this.mic62Hz,
					this.mic125Hz,
					this.mic250Hz,
					this.mic500Hz,
					this.mic1KHz,
					this.mic2KHz,
					this.mic4KHz,
					this.mic8KHz,
					this.lsEquStatus,
					this.ls62Hz,
					this.ls125Hz,
					this.ls250Hz,
					this.ls500Hz,
					this.ls1KHz,
					this.ls2KHz,
					this.ls4KHz,
					this.ls8KHz
				};
			}
			else
			{
				result = new byte[]
				{
					(byte)(((int)EQSettings.ToOld(this.mic250Hz) << 4) + EQSettings.ToOld(this.mic500Hz)),
					(byte)(((int)EQSettings.ToOld(this.mic1KHz) << 4) + EQSettings.ToOld(this.mic2KHz)),
					(byte)(((int)EQSettings.ToOld(this.mic4KHz) << 4) + (int)(this.micEquStatus & 1)),
					(byte)(((int)EQSettings.ToOld(this.ls250Hz) << 4) + EQSettings.ToOld(this.ls500Hz)),
					(byte)(((int)EQSettings.ToOld(this.ls1KHz) << 4) + EQSettings.ToOld(this.ls2KHz)),
					(byte)(((int)EQSettings.ToOld(this.ls4KHz) << 4) + (int)(this.lsEquStatus & 1))
				};
			}
			return result;
		}

		public bool FromBytes(byte[] bytes)
		{
			bool result;
			// The byte order matches ToBytes without legacy mode: mic status, mic bands 62 Hz to 8
			// kHz, then the same for the loudspeaker.
			if (bytes.Length == 18)
			{
				this.micEquStatus = bytes[0];
				this.mic62Hz = bytes[1];
				this.mic125Hz = bytes[2];
				this.mic250Hz = bytes[3];
				this.mic500Hz = bytes[4];
				this.mic1KHz = bytes[5];
				this.mic2KHz = bytes[6];
				this.mic4KHz = bytes[7];
				this.mic8KHz = bytes[8];
				this.lsEquStatus = bytes[9];
				this.ls62Hz = bytes[10];
				this.ls125Hz = bytes[11];
				this.ls250Hz = bytes[12];
				this.ls500Hz = bytes[13];
				this.ls1KHz = bytes[14];
				this.ls2KHz = bytes[15];
				this.ls4KHz = bytes[16];
				this.ls8KHz = bytes[17];
				result = true;
			}
			else if (bytes.Length == 6)
			{
				// The legacy layout has no 62 Hz, 125 Hz or 8 kHz values, so those bands become 0,
				// and the others pass through ToNew. Each status takes its whole low nibble, while
				// ToBytes writes back only bit 0.
				this.mic62Hz = 0;
				this.mic125Hz = 0;
				this.mic250Hz = EQSettings.ToNew((byte)(bytes[0] >> 4 & 15));
				this.mic500Hz = EQSettings.ToNew((byte)(bytes[0] & 15));
				this.mic1KHz = EQSettings.ToNew((byte)(bytes[1] >> 4 & 15));
				this.mic2KHz = EQSettings.ToNew((byte)(bytes[1] & 15));
				this.mic4KHz = EQSettings.ToNew((byte)(bytes[2] >> 4 & 15));
				this.mic8KHz = 0;
                this.micEquStatus = (byte)(bytes[2] & 15);
				this.ls62Hz = 0;
				this.ls125Hz = 0;
				this.ls250Hz = EQSettings.ToNew((byte)(bytes[3] >> 4 & 15));
				this.ls500Hz = EQSettings.ToNew((byte)(bytes[3] & 15));
				this.ls1KHz = EQSettings.ToNew((byte)(bytes[4] >> 4 & 15));
				this.ls2KHz = EQSettings.ToNew((byte)(bytes[4] & 15));
				this.ls4KHz = EQSettings.ToNew((byte)(bytes[5] >> 4 & 15));
				this.ls8KHz = 0;
                this.lsEquStatus = (byte)(bytes[5] & 15);
				result = true;
			}
			else
			{
				// Any length other than 18 or 6 leaves every field unchanged.
				result = false;
			}
			return result;
		}
	}
}
