using System;
using System.Xml;

namespace Lanbevel.Communication.CommunicationCCT
{
	/// <summary>
	/// Class EqualizerSettings, holds equalizer settings.
	/// </summary>
	public class EqualizerSettings : IEqualizerSettings, IComparable<EqualizerSettings>, ICloneable
	{
		#region Static Fields
		private const string ID = @"id";
		private const string VALUE = @"value";
		private const string ITEM_62HZ = @"62hz";
		private const string ITEM_125HZ = @"125hz";
		private const string ITEM_250HZ = @"250hz";
		private const string ITEM_500HZ = @"500hz";
		private const string ITEM_1KHZ = @"1khz";
		private const string ITEM_2KHZ = @"2khz";
		private const string ITEM_4KHZ = @"4khz";
		private const string ITEM_8KHZ = @"8khz";
		private const string ITEM_EQUSTATUS = @"status";
		private static string ITEM = @"band";
		#endregion

		/// <summary>
		/// Eighteen slots in two halves of nine, microphone first (0 to 8) and then loudspeaker (9
		/// to 17). Each half starts with the status word, followed by the eight bands from 62 Hz
		/// upward. GetValue, SetValue and the range CompareTo depend on this layout and on the
		/// array length being even.
		/// </summary>
		private ushort[] values = new ushort[18];

		#region Public Methods
		/// <summary>
		/// Initializes a new instance of the <see cref="EqualizerSettings"/> class.
		/// </summary>
		public EqualizerSettings()
		{
			// A default instance is the Linear preset: every band is 0 and both status words are
			// 0, so the equalizer is off on both channels.
			Create(EqualSettingsPreset.Linear);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EqualizerSettings"/> class.
		/// </summary>
		/// <param name="settings">The settings.</param>
		internal EqualizerSettings(IEqualizerSettings settings)
		{
			Create(settings);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EqualizerSettings"/> class.
		/// </summary>
		/// <param name="preset">The preset.</param>
		public EqualizerSettings(EqualSettingsPreset preset)
		{
			Create(preset);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EqualizerSettings"/> class.
		/// </summary>
		public EqualizerSettings(byte mic62Hz, byte mic125Hz, byte mic250Hz, byte mic500Hz, byte mic1KHz, byte mic2KHz, byte mic4KHz, byte mic8KHz, byte micEquStatus,
								 byte ls62Hz, byte ls125Hz, byte ls250Hz, byte ls500Hz, byte ls1KHz, byte ls2KHz, byte ls4KHz, byte ls8KHz, byte lsEquStatus)
		{
			Create(mic62Hz, mic125Hz, mic250Hz, mic500Hz, mic1KHz, mic2KHz, mic4KHz, mic8KHz, micEquStatus,
				   ls62Hz, ls125Hz, ls250Hz, ls500Hz, ls1KHz, ls2KHz, ls4KHz, ls8KHz, lsEquStatus);
		}

		/// <summary>
		/// Creates the specified preset.
		/// </summary>
		/// <param name="preset">The preset.</param>
		private void Create(EqualSettingsPreset preset)
		{
			// An EqualSettingsPreset value with no case here leaves every slot at its array
			// default of 0, which is the same as Linear.
			switch (preset)
			{
				// Each Create call below passes the microphone half and then the loudspeaker half
				// in band order 62 Hz to 8 kHz. The status comes last in each half, even though
				// the array stores it first.
				case EqualSettingsPreset.Linear:
					// Convert.ToUInt16(false) gives 0 and Convert.ToUInt16(true) gives 1, so only
					// bit 0 (equalizer on) can be set by a preset. The type bits read by
					// GetEquType stay 0.
					Create(0, 0, 0, 0, 0, 0, 0, 0, Convert.ToUInt16(false), 0, 0, 0, 0, 0, 0, 0, 0, Convert.ToUInt16(false));
					break;

				case EqualSettingsPreset.HighBoost:
					// Both channels get identical values in every preset. The raised numbers sit
					// only on the top three bands, and the bottom four in the Low presets.
					Create(0, 0, 0, 0, 0, 6, 9, 9, Convert.ToUInt16(true), 0, 0, 0, 0, 0, 6, 9, 9, Convert.ToUInt16(true));
					break;

				case EqualSettingsPreset.HighCut:
					Create(0, 0, 0, 0, 0, 22, 25, 25, Convert.ToUInt16(true), 0, 0, 0, 0, 0, 22, 25, 25, Convert.ToUInt16(true));
					break;

				case EqualSettingsPreset.LowBoost:
					Create(9, 9, 9, 6, 0, 0, 0, 0, Convert.ToUInt16(true), 9, 9, 9, 6, 0, 0, 0, 0, Convert.ToUInt16(true));
					break;

				case EqualSettingsPreset.LowCut:
					Create(25, 25, 25, 22, 0, 0, 0, 0, Convert.ToUInt16(true), 25, 25, 25, 22, 0, 0, 0, 0, Convert.ToUInt16(true));
					break;
			}
		}

		/// <summary>
		/// Creates the specified settings.
		/// </summary>
		/// <param name="settings">The settings.</param>
		private void Create(IEqualizerSettings settings)
		{
			Create(settings.Mic62Hz, settings.Mic125Hz, settings.Mic250Hz, settings.Mic500Hz, settings.Mic1KHz, settings.Mic2KHz, settings.Mic4KHz, settings.Mic8KHz, settings.MicEquStatus,
				   settings.LS62Hz, settings.LS125Hz, settings.LS250Hz, settings.LS500Hz, settings.LS1KHz, settings.LS2KHz, settings.LS4KHz, settings.LS8KHz, settings.LSEquStatus);
		}

		/// <summary>
		/// Creates the specified mic62 Hz.
		/// </summary>
		/// <param name="mic62Hz">The mic62 Hz.</param>
		/// <param name="mic125Hz">The mic125 Hz.</param>
		/// <param name="mic250Hz">The mic250 Hz.</param>
		/// <param name="mic500Hz">The mic500 Hz.</param>
		/// <param name="mic1KHz">The mic1 K hz.</param>
		/// <param name="mic2KHz">The mic2 K hz.</param>
		/// <param name="mic4KHz">The mic4 K hz.</param>
		/// <param name="mic8KHz">The mic8 K hz.</param>
		/// <param name="micEquStatus">The mic equ status.</param>
		/// <param name="ls62Hz">The ls62 Hz.</param>
		/// <param name="ls125Hz">The ls125 Hz.</param>
		/// <param name="ls250Hz">The ls250 Hz.</param>
		/// <param name="ls500Hz">The ls500 Hz.</param>
		/// <param name="ls1KHz">The ls1 K hz.</param>
		/// <param name="ls2KHz">The ls2 K hz.</param>
		/// <param name="ls4KHz">The ls4 K hz.</param>
		/// <param name="ls8KHz">The ls8 K hz.</param>
		/// <param name="lsEquStatus">The ls equ status.</param>
		private void Create(int mic62Hz, int mic125Hz, int mic250Hz, int mic500Hz, int mic1KHz, int mic2KHz, int mic4KHz, int mic8KHz, ushort micEquStatus,
							int ls62Hz, int ls125Hz, int ls250Hz, int ls500Hz, int ls1KHz, int ls2KHz, int ls4KHz, int ls8KHz, ushort lsEquStatus)
		{
			Mic62Hz = (ushort)mic62Hz;
			Mic125Hz = (ushort)mic125Hz;
			Mic250Hz = (ushort)mic250Hz;
			Mic500Hz = (ushort)mic500Hz;
			Mic1KHz = (ushort)mic1KHz;
			Mic2KHz = (ushort)mic2KHz;
			Mic4KHz = (ushort)mic4KHz;
			Mic8KHz = (ushort)mic8KHz;
			MicEquStatus = micEquStatus;
			LS62Hz = (ushort)ls62Hz;
			LS125Hz = (ushort)ls125Hz;
			LS250Hz = (ushort)ls250Hz;
			LS500Hz = (ushort)ls500Hz;
			LS1KHz = (ushort)ls1KHz;
			LS2KHz = (ushort)ls2KHz;
			LS4KHz = (ushort)ls4KHz;
			LS8KHz = (ushort)ls8KHz;
			LSEquStatus = lsEquStatus;
		}
		#endregion

		#region IEqualizerSettings Members

		/// <summary>
		/// Equalizer status on microphone
		/// </summary>
		/// <value>The mic equ status.</value>
		public ushort MicEquStatus
		{
			// Bit 0 is the on/off flag (see IsEquOn and EquOn) and bits 1 and 2 hold the type (see
			// GetEquType). The word is not a band gain.
			get { return values[0]; }
			set { values[0] = value; }
		}

		/// <summary>
		/// Equalizer gain in 62 Hz on microphone
		/// </summary>
		/// <value>The mic62 Hz.</value>
		public ushort Mic62Hz
		{
			get { return values[1]; }
			set { values[1] = value; }
		}

		/// <summary>
		/// Equalizer gain in 125 Hz on microphone
		/// </summary>
		/// <value>The mic125 Hz.</value>
		public ushort Mic125Hz
		{
			get { return values[2]; }
			set { values[2] = value; }
		}

		/// <summary>
		/// Equalizer gain in 250 Hz on microphone
		/// </summary>
		/// <value>The mic250 Hz.</value>
		public ushort Mic250Hz
		{
			get { return values[3]; }
			set { values[3] = value; }
		}

		/// <summary>
		/// Equalizer gain in 500 Hz on microphone
		/// </summary>
		/// <value>The mic500 Hz.</value>
		public ushort Mic500Hz
		{
			get { return values[4]; }
			set { values[4] = value; }
		}

		/// <summary>
		/// Equalizer gain in 1 K Hz on microphone
		/// </summary>
		/// <value>The mic1 K hz.</value>
		public ushort Mic1KHz
		{
			get { return values[5]; }
			set { values[5] = value; }
		}

		/// <summary>
		/// Equalizer gain in 2 K Hz on microphone
		/// </summary>
		/// <value>The mic2 K hz.</value>
		public ushort Mic2KHz
		{
			get { return values[6]; }
			set { values[6] = value; }
		}

		/// <summary>
		/// Equalizer gain in 4 K Hz on microphone
		/// </summary>
		/// <value>The mic4 K hz.</value>
		public ushort Mic4KHz
		{
			get { return values[7]; }
			set { values[7] = value; }
		}

		/// <summary>
		/// Equalizer gain in 8 K Hz on microphone
		/// </summary>
		/// <value>The mic8 K hz.</value>
		public ushort Mic8KHz
		{
			get { return values[8]; }
			set { values[8] = value; }
		}

		/// <summary>
		/// Equalizer status on loudspeakers
		/// </summary>
		/// <value>The ls equ status.</value>
		public ushort LSEquStatus
		{
			// The loudspeaker status sits at index 9, directly after the eight microphone bands.
			// The index arithmetic in GetValue and CompareTo depends on this position.
			get { return values[9]; }
			set { values[9] = value; }
		}

		/// <summary>
		/// Equalizer gain in 62 Hz on loudspeakers
		/// </summary>
		/// <value>The ls62 Hz.</value>
		public ushort LS62Hz
		{
			get { return values[10]; }
			set { values[10] = value; }
		}

		/// <summary>
		/// Equalizer gain in 125 Hz on loudspeakers
		/// </summary>
		/// <value>The ls125 Hz.</value>
		public ushort LS125Hz
		{
			get { return values[11]; }
			set { values[11] = value; }
		}

		/// <summary>
		/// Equalizer gain in 250 Hz on loudspeakers
		/// </summary>
		/// <value>The ls250 Hz.</value>
		public ushort LS250Hz
		{
			get { return values[12]; }
			set { values[12] = value; }
		}

		/// <summary>
		/// Equalizer gain in 500 Hz on loudspeakers
		/// </summary>
		/// <value>The ls500 Hz.</value>
		public ushort LS500Hz
		{
			get { return values[13]; }
			set { values[13] = value; }
		}

		/// <summary>
		/// Equalizer gain in 1 K Hz on loudspeakers
		/// </summary>
		/// <value>The ls1 K hz.</value>
		public ushort LS1KHz
		{
			get { return values[14]; }
			set { values[14] = value; }
		}

		/// <summary>
		/// Equalizer gain in 2 K Hz on loudspeakers
		/// </summary>
		/// <value>The ls2 K hz.</value>
		public ushort LS2KHz
		{
			get { return values[15]; }
			set { values[15] = value; }
		}

		/// <summary>
		/// Equalizer gain in 4 K Hz on loudspeakers
		/// </summary>
		/// <value>The ls4 K hz.</value>
		public ushort LS4KHz
		{
			get { return values[16]; }
			set { values[16] = value; }
		}

		/// <summary>
		/// Equalizer gain in 8 K Hz on loudspeakers
		/// </summary>
		/// <value>The ls8 K hz.</value>
		public ushort LS8KHz
		{
			get { return values[17]; }
			set { values[17] = value; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="micValue">if set to <c>true</c> [mic value].</param>
		/// <returns>System.UInt16.</returns>
		public ushort GetValue(int index, bool micValue)
		{
			// The index is relative to one half: 0 is the status and 1 to 8 are the bands. For the
			// loudspeaker, 9 is added, so index 3 reads slot 12 (LS250Hz). An index outside 0 to 8
			// reaches the other half or throws IndexOutOfRangeException.
			if (!micValue)
			{
				index += values.Length / 2;
			}
			return values[index];
		}

		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="index">The index.</param>
		/// <param name="micValue">if set to <c>true</c> [mic value].</param>
		public void SetValue(ushort value, int index, bool micValue)
		{
			// Same mapping as GetValue. With micValue false, index 0 writes LSEquStatus at slot 9.
			if (!micValue)
			{
				index += values.Length / 2;
			}
			values[index] = value;
		}

		/// <summary>
		/// Determines whether [is equ on] [the specified mic value].
		/// </summary>
		/// <param name="micValue">if set to <c>true</c> [mic value].</param>
		/// <returns><c>true</c> if [is equ on] [the specified mic value]; otherwise, <c>false</c>.</returns>
		public bool IsEquOn(bool micValue)
		{
			if (micValue)
			{
				// Only bit 0 decides the state, so a status of 6 (type bits set, bit 0 clear)
				// counts as off.
				return Convert.ToBoolean(values[0] & 0x0001);
			}
			return Convert.ToBoolean(values[9] & 0x0001);
		}

		/// <summary>
		/// Gets the type of the equ.
		/// </summary>
		/// <param name="micValue">if set to <c>true</c> [mic value].</param>
		/// <returns>System.UInt16.</returns>
		public ushort GetEquType(bool micValue)
		{
			if (micValue)
			{
				// The mask keeps two bits after the shift, so the result is 0 to 3. For example, a
				// status of 5 (binary 101) gives type 2.
				return (ushort)((values[0] >> 1) & 0x0003);
			}
			return (ushort)((values[9] >> 1) & 0x0003);
		}

		/// <summary>
		/// Compares to.
		/// </summary>
		/// <param name="other">The other.</param>
		/// <returns>System.Int32.</returns>
		public int CompareTo(EqualizerSettings other)
		{
			// This only reports equal (0) or different (1), never a negative value, so it says
			// nothing about order. other must not be null.
			for (int index = 0; index < values.Length; index++)
			{
				if (values[index] != other.values[index])
					return 1;
			}
			return 0;
		}

		/// <summary>
		/// Compares to.
		/// </summary>
		/// <param name="other">The other.</param>
		/// <param name="compareMic">if set to <c>true</c> [compare mic].</param>
		/// <returns>System.Int32.</returns>
		public int CompareTo(EqualizerSettings other, bool compareMic)
		{
			// For the microphone the range is slots 0 to 8. For the loudspeaker, start is 9 and
			// end is 9 + 9 = 18, so slots 9 to 17 are compared. Both ranges include the status
			// word.
			int start = 0;
			int end = values.Length / 2;
			if (!compareMic)
			{
				start = 9;
				end += start;
			}
			for (int index = start; index < end; index++)
			{
				if (values[index] != other.values[index])
					return 1;
			}
			return 0;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>System.Object.</returns>
		public Object Clone()
		{
			// The copy constructor reads the eighteen values through the interface into a new
			// array, so the clone does not share storage with this instance.
			return new EqualizerSettings(this);
		}

		/// <summary>
		/// Checks if all fields is zero.
		/// </summary>
		/// <param name="micValue">if set to <c>true</c> [mic value].</param>
		/// <returns><c>true</c> if [values are null] [the specified mic value]; otherwise, <c>false</c>.</returns>
		public bool ValuesAreNull(bool micValue)
		{
			// Only the eight bands are checked. The status word is ignored, so an equalizer
			// switched on with all gains at 0 still returns true.
			if (micValue)
			{
				if (Mic62Hz == 0 && Mic125Hz == 0 && Mic250Hz == 0 && Mic500Hz == 0 && Mic1KHz == 0 && Mic2KHz == 0 && Mic4KHz == 0 && Mic8KHz == 0)
				{
					return true;
				}
				return false;
			}
			if (LS62Hz == 0 && LS125Hz == 0 && LS250Hz == 0 && LS500Hz == 0 && LS1KHz == 0 && LS2KHz == 0 && LS4KHz == 0 && LS8KHz == 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sets the equ on.
		/// </summary>
		/// <param name="value">if set to <c>true</c> [value].</param>
		/// <param name="micValue">if set to <c>true</c> [mic value].</param>
		public void EquOn(bool value, bool micValue)
		{
			if (micValue)
			{
				if (value)
				{
					// Only bit 0 changes. The type bits 1 and 2 and any higher bits are kept.
					// 0xFFFE clears bit 0 alone.
					MicEquStatus |= 0x0001;
				}
				else
				{
					MicEquStatus &= 0xFFFE;
				}
			}
			else
			{
				if (value)
				{
					LSEquStatus |= 0x0001;
				}
				else
				{
					LSEquStatus &= 0xFFFE;
				}
			}
		}

		/// <summary>
		/// Sets the values.
		/// </summary>
		/// <param name="settings">The settings.</param>
		public void SetValues(IEqualizerSettings settings)
		{
			Create(settings);
		}

		/// <summary>
		/// Sets the values.
		/// </summary>
		/// <param name="settings">The settings.</param>
		/// <param name="micValues">if set to <c>true</c> [mic values].</param>
		internal void SetValues(IEqualizerSettings settings, bool micValues)
		{
			if (micValues)
			{
				Mic62Hz = settings.Mic62Hz;
				Mic125Hz = settings.Mic125Hz;
				Mic250Hz = settings.Mic250Hz;
				Mic500Hz = settings.Mic500Hz;
				Mic1KHz = settings.Mic1KHz;
				Mic2KHz = settings.Mic2KHz;
				Mic4KHz = settings.Mic4KHz;
				Mic8KHz = settings.Mic8KHz;
				MicEquStatus = settings.MicEquStatus;
			}
			else
			{
				LS62Hz = settings.LS62Hz;
				LS125Hz = settings.LS125Hz;
				LS250Hz = settings.LS250Hz;
				LS500Hz = settings.LS500Hz;
				LS1KHz = settings.LS1KHz;
				LS2KHz = settings.LS2KHz;
				LS4KHz = settings.LS4KHz;
				LS8KHz = settings.LS8KHz;
				LSEquStatus = settings.LSEquStatus;
			}
		}

		/// <summary>
		/// Sets the mic values.
		/// </summary>
		/// <param name="node">The node.</param>
		internal void SetMicValues(XmlNode node)
		{
			// Each child must carry both an "id" and a "value" attribute, otherwise idAttr or
			// valAttr is null and the access throws. An unknown id is skipped, and a band missing
			// from the file keeps its previous value.
			foreach (XmlNode child in node)
			{
				XmlAttribute idAttr = child.Attributes[ID];
				XmlAttribute valAttr = child.Attributes[VALUE];
				switch (idAttr.Value)
				{
					case ITEM_62HZ:
						// Convert.ToByte accepts only 0 to 255 and throws FormatException or
						// OverflowException for other text. So the file is limited to a byte
						// range, although the stored fields are ushort.
						Mic62Hz = Convert.ToByte(valAttr.Value);
						break;

					case ITEM_125HZ:
						Mic125Hz = Convert.ToByte(valAttr.Value);
						break;

					case ITEM_250HZ:
						Mic250Hz = Convert.ToByte(valAttr.Value);
						break;

					case ITEM_500HZ:
						Mic500Hz = Convert.ToByte(valAttr.Value);
						break;

					case ITEM_1KHZ:
						Mic1KHz = Convert.ToByte(valAttr.Value);
						break;

					case ITEM_2KHZ:
						Mic2KHz = Convert.ToByte(valAttr.Value);
						break;

					case ITEM_4KHZ:
						Mic4KHz = Convert.ToByte(valAttr.Value);
						break;

					case ITEM_8KHZ:
						Mic8KHz = Convert.ToByte(valAttr.Value);
						break;

					case ITEM_EQUSTATUS:
						// The status is also read as a byte, so status bits above bit 7 cannot be
						// loaded from a file.
						MicEquStatus = Convert.ToByte(valAttr.Value);
						break;
				}
			}
		}

		/// <summary>
		/// Sets the ls values.
		/// </summary>
		/// <param name="node">The node.</param>
		internal void SetLSValues(XmlNode node)
		{
			// Same rules as SetMicValues: both attributes are required, unknown ids are ignored,
			// and missing bands are left unchanged.
			foreach (XmlNode child in node)
			{
				XmlAttribute idAttr = child.Attributes[ID];
				XmlAttribute valAttr = child.Attributes[VALUE];
				switch (idAttr.Value)
				{
					case ITEM_62HZ:
						LS62Hz = Convert.ToByte(valAttr.Value);
						break;

					case ITEM_125HZ:
						LS125Hz = Convert.ToByte(valAttr.Value);
						break;

					case ITEM_250HZ:
						LS250Hz = Convert.ToByte(valAttr.Value);
						break;

					case ITEM_500HZ:
						LS500Hz = Convert.ToByte(valAttr.Value);
						break;

					case ITEM_1KHZ:
						LS1KHz = Convert.ToByte(valAttr.Value);
						break;

					case ITEM_2KHZ:
						LS2KHz = Convert.ToByte(valAttr.Value);
						break;

					case ITEM_4KHZ:
						LS4KHz = Convert.ToByte(valAttr.Value);
						break;

					case ITEM_8KHZ:
						LS8KHz = Convert.ToByte(valAttr.Value);
						break;

					case ITEM_EQUSTATUS:
						LSEquStatus = Convert.ToByte(valAttr.Value);
						break;
				}
			}
		}

		/// <summary>
		/// Saves the mic values.
		/// </summary>
		/// <param name="elementMic">The element mic.</param>
		/// <param name="doc">The doc.</param>
		internal void SaveMicValues(XmlElement elementMic, XmlDocument doc)
		{
			// The order of these lines fixes the order of the elements in the file only. Loading
			// matches on id, not on position.
			elementMic.AppendChild(CreateItemElement(ITEM_62HZ, Mic62Hz, doc));
			elementMic.AppendChild(CreateItemElement(ITEM_125HZ, Mic125Hz, doc));
			elementMic.AppendChild(CreateItemElement(ITEM_250HZ, Mic250Hz, doc));
			elementMic.AppendChild(CreateItemElement(ITEM_500HZ, Mic500Hz, doc));
			elementMic.AppendChild(CreateItemElement(ITEM_1KHZ, Mic1KHz, doc));
			elementMic.AppendChild(CreateItemElement(ITEM_2KHZ, Mic2KHz, doc));
			elementMic.AppendChild(CreateItemElement(ITEM_4KHZ, Mic4KHz, doc));
			elementMic.AppendChild(CreateItemElement(ITEM_8KHZ, Mic8KHz, doc));
			elementMic.AppendChild(CreateItemElement(ITEM_EQUSTATUS, MicEquStatus, doc));
		}

		/// <summary>
		/// Saves the ls values.
		/// </summary>
		/// <param name="elementLS">The element ls.</param>
		/// <param name="doc">The doc.</param>
		internal void SaveLSValues(XmlElement elementLS, XmlDocument doc)
		{
			elementLS.AppendChild(CreateItemElement(ITEM_62HZ, LS62Hz, doc));
			elementLS.AppendChild(CreateItemElement(ITEM_125HZ, LS125Hz, doc));
			elementLS.AppendChild(CreateItemElement(ITEM_250HZ, LS250Hz, doc));
			elementLS.AppendChild(CreateItemElement(ITEM_500HZ, LS500Hz, doc));
			elementLS.AppendChild(CreateItemElement(ITEM_1KHZ, LS1KHz, doc));
			elementLS.AppendChild(CreateItemElement(ITEM_2KHZ, LS2KHz, doc));
			elementLS.AppendChild(CreateItemElement(ITEM_4KHZ, LS4KHz, doc));
			elementLS.AppendChild(CreateItemElement(ITEM_8KHZ, LS8KHz, doc));
			elementLS.AppendChild(CreateItemElement(ITEM_EQUSTATUS, LSEquStatus, doc));
		}

		/// <summary>
		/// Creates the item element.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="value">The value.</param>
		/// <param name="doc">The doc.</param>
		/// <returns>XmlElement.</returns>
		private XmlElement CreateItemElement(string item, ushort value, XmlDocument doc)
		{
			XmlElement element = doc.CreateElement(ITEM);
			XmlAttribute attrID = doc.CreateAttribute(ID);
			XmlAttribute attrValue = doc.CreateAttribute(VALUE);
			attrID.Value = item;
			// Written as a decimal number. A value above 255 is written as it stands but fails to
			// load again through Convert.ToByte.
			attrValue.Value = value.ToString();
			element.Attributes.Append(attrID);
			element.Attributes.Append(attrValue);

			return element;
		}

		/// <summary>
		/// Gets the eq settings.
		/// </summary>
		/// <returns>Lanbevel.Communication.MessageLayer.EQSettings.</returns>
		internal Lanbevel.Communication.MessageLayer.IEQSettings GetEQSettings()
		{
			// Each ushort is cut to its low 8 bits without a check. For example, 300 becomes 44.
			// The argument order is the microphone bands, then the microphone status, then the
			// same for the loudspeaker.
			return new Lanbevel.Communication.MessageLayer.EQSettings((byte)Mic62Hz, (byte)Mic125Hz, (byte)Mic250Hz, (byte)Mic500Hz, (byte)Mic1KHz, (byte)Mic2KHz, (byte)Mic4KHz, (byte)Mic8KHz, (byte)MicEquStatus,
					(byte)LS62Hz, (byte)LS125Hz, (byte)LS250Hz, (byte)LS500Hz, (byte)LS1KHz, (byte)LS2KHz, (byte)LS4KHz, (byte)LS8KHz, (byte)LSEquStatus);
		}

		#endregion
	}
}
