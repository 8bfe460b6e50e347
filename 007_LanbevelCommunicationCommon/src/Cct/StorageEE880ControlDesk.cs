using System;
using System.Collections.Generic;
using System.Text;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.Common.Cct
{
	/// <summary>
	/// Class to store EE880 control desk data
	/// </summary>
	public class StorageEE880ControlDesk : ICloneable, IComparable<StorageEE880ControlDesk>
	{
		#region IComparable<StorageEE880ControlDesk> Members

		/// <summary>
		/// Equality check rather than an ordering: most differences return 1 regardless of
		/// direction, so only zero versus non-zero is meaningful to callers.
		/// </summary>
		public int CompareTo(StorageEE880ControlDesk other)
		{
			// Check ISnr
			int retVal = this.isNr.CompareTo(other.isNr);
			if (retVal != 0)
				return retVal;

			// Check CallNr
			retVal = this.callNr.CompareTo(other.callNr);
			if (retVal != 0)
				return retVal;

			// Check IsOnline
			if (this.isOnline != other.isOnline)
				return 1;

			// Check number of lines
			if ((this.configData.Count != other.configData.Count) || (this.keyConfigData.Count != other.keyConfigData.Count))
			{
				// Line counts may differ only by the flash directory line; when that line is
				// ignored, the filtered counts decide instead of the raw counts.
				if (this.IgnoreFlashConfigData)
				{
					// Check Key lines
					if (this.keyConfigData.Count != other.keyConfigData.Count)
						return 1;

					// Check lines ignore FlashDir
					bool otherIgnoreConfigData = other.IgnoreFlashConfigData;
					// The other instance's flag is switched on temporarily so both dictionaries
					// are filtered the same way, then restored so the caller's setting is left
					// unchanged.
					other.IgnoreFlashConfigData = true;
					IDictionary<int, EE880Data> thisConfigData = this.GetConfigData();
					IDictionary<int, EE880Data> otherConfigData = other.GetConfigData();
					other.IgnoreFlashConfigData = otherIgnoreConfigData;
					if (thisConfigData.Count != otherConfigData.Count)
						return 1;
				}
				else
				{
					return 1;
				}
			}

			// Check checksum
			if (this.IsChecksumCalculated && other.IsChecksumCalculated)
			{
				// With both checksums available, the line-by-line comparison is skipped entirely,
				// so two desks with equal checksums count as equal even if their line text
				// differs.
				if (this.checksum != other.checksum)
					return 1;
			}
			else
			{
				// Check lines
				foreach (KeyValuePair<Int32, EE880ConfigData> line in this.configData)
				{
					// Check FlashDir
					if (line.Value.IsFlashDir && this.IgnoreFlashConfigData)
						continue;
					// A line present here but absent in the other desk counts as a difference;
					// lines only present in the other desk are caught by the earlier count check.
					EE880ConfigData otherLine = null;
					if (!other.configData.TryGetValue(line.Key, out otherLine))
						return 1;
					if (line.Value.CompareTo(otherLine) != 0)
						return 1;
				}
				foreach (KeyValuePair<Int32, EE880KeyConfigData> line in this.keyConfigData)
				{
					EE880KeyConfigData otherLine = null;
					if (!other.keyConfigData.TryGetValue(line.Key, out otherLine))
						return 1;
					if (line.Value.CompareTo(otherLine) != 0)
						return 1;
				}
			}

			return 0;
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Deep copy: identifiers and every line are cloned, so editing the clone's lines does not
		/// affect this instance.
		/// </summary>
		public object Clone()
		{
			StorageEE880ControlDesk clone = new StorageEE880ControlDesk();

			clone.isNr = (IISNr)this.isNr.Clone();
			clone.callNr = (ICallNr)this.callNr.Clone();
			clone.isOnline = this.isOnline;
			clone.checksum = this.checksum;
			clone.ignoreFlashConfigData = this.ignoreFlashConfigData;
			clone.checksumCalculated = this.checksumCalculated;

			// Clone KeyConfigData
			foreach (KeyValuePair<Int32, EE880KeyConfigData> line in this.keyConfigData)
			{
				clone.keyConfigData.Add(line.Key, (EE880KeyConfigData)line.Value.Clone());
			}

			// Clone ConfigData
			foreach (KeyValuePair<Int32, EE880ConfigData> line in this.configData)
			{
				clone.configData.Add(line.Key, (EE880ConfigData)line.Value.Clone());
			}

			return clone;
		}

		#endregion

		#region Public

		/// <summary>
		/// Gets the ISNr property.
		/// </summary>
		public IISNr ISNr
		{
			get { return this.isNr; }
		}

		/// <summary>
		/// Gets the CallNr property.
		/// </summary>
		public ICallNr CallNr
		{
			get { return this.callNr; }
		}

		/// <summary>
		/// Sets PTS data for KeyEntrys
		/// </summary>
		public Dictionary<Int32, EE880KeyConfigData> KeyConfigData
		{
			get { return this.keyConfigData; }
			// The setter replaces the dictionary itself, so callers holding the old reference keep
			// the old lines.
			internal set { keyConfigData = value; }
		}

		/// <summary>
		/// Sets PTS data for SwitchEntrys
		/// </summary>
		public Dictionary<Int32, EE880ConfigData> ConfigData
		{
			get { return this.configData; }
			internal set { this.configData = value; }
		}

		/// <summary>
		/// Gets the checksum property.
		/// </summary>
		public UInt16 Checksum
		{
			get { return this.checksum; }
		}

		/// <summary>
		/// Gets information if the control desk was online or offline when data was read.
		/// </summary>
		public bool IsOnline
		{
			get { return isOnline; }
		}

		/// <summary>
		/// Flag to ignore first EE880 data line from flash (Directory)
		/// </summary>
		public bool IgnoreFlashConfigData
		{
			get { return ignoreFlashConfigData; }
			set { ignoreFlashConfigData = value; }
		}

		#endregion


		#region Protected

		protected bool IsChecksumCalculated
		{
			get { return checksumCalculated; }
		}
		#endregion
		#region Public interface

		public IDictionary<Int32, EE880Data> GetKeyConfigData()
		{
			IDictionary<Int32, EE880Data> outData = new Dictionary<Int32, EE880Data>();
			foreach (KeyValuePair<Int32, EE880KeyConfigData> line in this.KeyConfigData)
			{
				outData.Add(line.Key, line.Value);
			}
			return outData;
		}

		/// <summary>
		/// Returns lines as the base type. When the flash directory line is skipped, later keys
		/// shift down by one, e.g. keys 0,1,2 become 0,1 for the former lines 1 and 2.
		/// </summary>
		public IDictionary<Int32, EE880Data> GetConfigData()
		{
			IDictionary<Int32, EE880Data> outData = new Dictionary<Int32, EE880Data>();
			int idxOffset = 0;
			foreach (KeyValuePair<Int32, EE880ConfigData> line in this.ConfigData)
			{
				// Check FlashDir and ignore if necessary
				if ((line.Value.IsFlashDir) && (this.IgnoreFlashConfigData))
				{
					// Assumes the flash directory line has the lowest key, because lines met
					// before it keep their original keys.
					idxOffset = 1;
					continue;
				}
				outData.Add(line.Key - idxOffset, line.Value);
			}
			return outData;
		}

		/// <summary>
		/// Keys are assigned from the current count, so lines must be added in order and with no
		/// gaps; a line matching neither prefix is rejected with false.
		/// </summary>
		public bool AddDataLine(string line)
		{
			// EE880 control desk?
			if (EE880ConfigData.CheckLine(line))
			{
				// Data line with switch setting
				this.ConfigData.Add(this.ConfigData.Count, new EE880ConfigData(line));
			}
			else if (EE880KeyConfigData.CheckLine(line))
			{
				// Data line with Key setting
				this.KeyConfigData.Add(this.KeyConfigData.Count, new EE880KeyConfigData(line));
			}
			else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Replaces all lines with empty placeholders whose count comes from the reply bytes: key
		/// lines from the word at offset 3, config lines from offset 5, checksum from offset 7.
		/// </summary>
		public void ResetDataLines(byte[] data)
		{
			this.configData.Clear();
			this.keyConfigData.Clear();


			// Setup key config data lines
			UInt16 lineCount = Numbers.ToWord(data, 3);
			for (UInt16 i = 0; i < lineCount; i++)
			{
				this.keyConfigData.Add(i, new EE880KeyConfigData(this.CallNr, i));
			}

			// Setup config data lines
			lineCount = Numbers.ToWord(data, 5);
			for (UInt16 i = 0; i < lineCount; i++)
			{
				this.configData.Add(i, new EE880ConfigData(this.CallNr, i));
			}

			// Read Checkum
			this.checksum = Numbers.ToWord(data, 7);

			// The checksum read from the device counts as calculated, so later comparisons use it
			// instead of the line contents.
			this.checksumCalculated = true;
		}

		#endregion

		#region Internal

		/// <summary>
		/// Crypt and data positions carry across all lines, so key lines must be processed before
		/// config lines and each set in key order; reordering changes the result.
		/// </summary>
		internal void CalcChecksum()
		{
			UInt16 cryptPosition = 0;
			UInt16 dataPosition = 0;
			UInt32 calcChecksum = 0;

			foreach (KeyValuePair<Int32, EE880KeyConfigData> line in this.KeyConfigData)
			{
				// Key lines advance two bytes per step, config lines one byte per step.
				calcChecksum += line.Value.CalcChecksum(this.cryptTable, ref cryptPosition, ref dataPosition, true);
			}

			foreach (KeyValuePair<Int32, EE880ConfigData> line in this.ConfigData)
			{
				// Skip flash directory line and the config line to ignore
				if ((line.Value.IsFlashDir) || (line.Key == EE880ConfigData.ConfigToIgnore)) continue;
				calcChecksum += line.Value.CalcChecksum(this.cryptTable, ref cryptPosition, ref dataPosition, false);
			}

			// Fold carries into the lower 16 bits
			while ((calcChecksum >> 16) > 0)
			{
				// End-around carry: e.g. 0x1_2345 becomes 0x2345 + 0x1 = 0x2346, repeated until no
				// bits remain above 16.
				calcChecksum = (calcChecksum & 0xffff) + (calcChecksum >> 16);
			}

			// Set flags
			this.checksumCalculated = true;

			// The stored checksum is the one's complement of the folded sum.
			this.checksum = (UInt16)~calcChecksum;
		}

		#endregion

		#region Private

		/// <summary>
		/// Shared setup for all constructors; lines start empty and the checksum counts as not
		/// calculated until read or computed.
		/// </summary>
		private void PreCreate()
		{
			this.keyConfigData = new Dictionary<int, EE880KeyConfigData>();
			this.configData = new Dictionary<int, EE880ConfigData>();
			this.cryptTable = new UInt16[] { 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000 };
			this.ignoreFlashConfigData = false;
			this.checksumCalculated = false;
		}

		#endregion

		#region Private member

		private IISNr isNr;
		private ICallNr callNr;
		private UInt16 checksum;
		private Dictionary<Int32, EE880KeyConfigData> keyConfigData;
		private Dictionary<Int32, EE880ConfigData> configData;
		private UInt16[] cryptTable;
		private bool checksumCalculated;
		private bool ignoreFlashConfigData;
		private Boolean isOnline = true;

		#endregion

		#region Constructor

		public StorageEE880ControlDesk()
		{
			this.isNr = new ISNr();
			this.callNr = new CallNr();


			this.PreCreate();
		}

		public StorageEE880ControlDesk(IISNr isNr, ICallNr callNr)
		{
			this.isNr = isNr;
			this.callNr = callNr;

			this.PreCreate();
		}
		public StorageEE880ControlDesk(IISNr isNr, ICallNr callNr, bool isOnline)
		{
			this.isOnline = isOnline;
			this.isNr = isNr;
			this.callNr = callNr;

			this.PreCreate();
		}
		#endregion
	}


	/// <summary>
	/// Class to store data lines from a EE880 Control desk. Crypting algorithm for transmitting lines to the Control Desk.
	/// </summary>
	public abstract class EE880Data : ICloneable, IComparable<EE880Data>
	{
		#region IClonable Members

		/// <summary>
		/// Deep copy clone method of the storage class.
		/// </summary>
		public object Clone()
		{
			EE880Data clone = this.CreateInstance();
			clone.callNr = (ICallNr)this.callNr.Clone();
			clone.index = this.index;
			clone.line = this.line;
			clone.startsWith = this.startsWith;
			return clone;
		}

		#endregion

		#region IComparable<EE880Data> Members

		/// <summary>
		/// Index difference yields 1 regardless of direction, so this is usable only as an equality
		/// test.
		/// </summary>
		public int CompareTo(EE880Data other)
		{
			// Check CallNr
			int retVal = this.CallNr.CompareTo(other.CallNr);
			if (retVal != 0)
				return retVal;

			// Check Index
			if (this.Index != other.Index)
				return 1;

			// Check Line
			retVal = this.line.CompareTo(other.line);
			if (retVal != 0)
				return retVal;

			// Check StartsWith
			retVal = this.StartsWith.CompareTo(other.StartsWith);
			if (retVal != 0)
				return retVal;

			return 0;
		}

		#endregion

		#region Public

		/// <summary>
		/// Gets the CallNr property.
		/// </summary>
		public ICallNr CallNr
		{
			get { return this.callNr; }
		}

		/// <summary>
		/// Gets the Index property.
		/// </summary>
		public UInt16 Index
		{
			get { return this.index; }
		}

		/// <summary>
		/// Gets or sets the Line property.
		/// </summary>
		public string Line
		{
			get { return line; }
			set { line = value; }
		}

		/// <summary>
		/// Gets the StartsWith property.
		/// </summary>
		internal string StartsWith
		{
			get { return this.startsWith; }
		}

		#endregion

		#region Public interface

		/// <summary>
		/// Calculate Checksum
		/// </summary>
		/// <param name="cryptTable">cryptTable</param>
		/// <param name="cryptPosition">cryptPosition</param>
		/// <param name="dataPosition">datatPosition</param>
		/// <param name="wordStep">send word or byte</param>
		public UInt32 CalcChecksum(UInt16[] cryptTable, ref UInt16 cryptPosition, ref UInt16 dataPosition, bool wordStep)
		{
			// Calculate step for word / byte
			int step = 1;
			if (wordStep) step = 2;

			UInt32 checksum = 0;
			UInt16 word = 0;
			// Works on the compact form, without spaces, slash or the DATA= prefix, so it depends
			// on ToString(false) staying in that format.
			byte[] data = Conversions.HexStringToBytes(ToString(false));
			for (int i = 0; i < data.Length; i += step)
			{
				if (cryptPosition > 15)
				{
					cryptPosition = 0;
				}
				// In byte steps consecutive words overlap by one byte.
				word = Numbers.ToWord(data, i, true);
				word ^= cryptTable[cryptPosition];
				word ^= dataPosition;
				checksum += word;
				cryptPosition++;
				dataPosition++;
			}
			return checksum;
		}

		#endregion

		#region Constructors, Destructor

		/// <summary>
		/// Data line constructor. Try to fill instance with data from line.
		/// </summary>
		internal EE880Data(string line, string startsWith)
		{
			this.startsWith = startsWith;

			// Remove unused data
			line = line.Replace("/", string.Empty);
			line = line.Substring(startsWith.Length);
			line = line.Replace(" ", string.Empty);
			byte[] lineBytes = Conversions.HexStringToBytes(line);
			this.callNr = new CallNr(lineBytes[0], lineBytes[1]);
			this.index = Numbers.ToWord(lineBytes, 2);
			this.line = line.Substring(8);
		}

		internal EE880Data(ICallNr callNr, UInt16 index, string startsWith)
		{
			this.startsWith = startsWith;
			this.callNr = (ICallNr)callNr.Clone();
			this.index = index;
			this.line = string.Empty;
		}

		protected EE880Data()
		{
		}
		
		#endregion

		#region ToString

		public override string ToString()
		{
			return ToString(true);	
		}

		
		public string ToString(bool gedStyle)
		{
			StringBuilder sb;
			if (gedStyle)
			{
				sb = new StringBuilder(startsWith);
			}
			else
			{
				// Compact form drops only the DATA= prefix and leaves the rest of the prefix in
				// place.
				sb = new StringBuilder(startsWith.Replace(DATA, string.Empty));
			}

			if (gedStyle)
			{
				sb.Append(' ');
			}
			sb.Append(callNr.ToString(true, true, false, false, true));

			if (gedStyle)
			{
				sb.Append(' ');
			}
			sb.AppendFormat("{0:X4}", index);

			if (gedStyle)
			{
				sb.Append(' ');
			}
			sb.Append(Conversions.MakeGEDPackage(line));

			if (gedStyle)
			{
				sb.Append('/');
			}

			return sb.ToString();
		}
		
		#endregion

		#region Private member

		private string startsWith;
		private string line;
		private ICallNr callNr; //2 Byte
		private UInt16 index; //2 Byte
		private const string DATA = "DATA=";
		#endregion

		protected abstract EE880Data CreateInstance();
	}

	/// <summary>
	/// Class to store key config data lines from a EE880 Control desk. Crypting algorithm for transmitting lines to the Control Desk.
	/// </summary>
	public class EE880KeyConfigData : EE880Data, IComparable<EE880KeyConfigData>
	{
		private const string KEYCONFIGDATA = @"DATA=FF00 FF10 FF00 0000"; //Key config datatype

		#region Constructors, Destructor

		/// <summary>
		/// Default constructor
		/// </summary>
		internal EE880KeyConfigData()
		{
		}

		/// <summary>
		/// Key config data line constructor. Try to fill instance with data from line.
		/// </summary>
		internal EE880KeyConfigData(string line)
			: base(line, KEYCONFIGDATA)
		{
		}

		internal EE880KeyConfigData(ICallNr callNr, UInt16 index)
			: base(callNr, index, KEYCONFIGDATA)
		{
		}
		#endregion

		#region IComparable<EE880KeyConfigData> Members

		public int CompareTo(EE880KeyConfigData other)
		{
			return base.CompareTo(other);
		}

		#endregion

		#region Static methods

		internal static bool CheckLine(string line)
		{
			return line.StartsWith(KEYCONFIGDATA);
		}
		#endregion

		protected override EE880Data CreateInstance()
		{
			return new EE880KeyConfigData();
		}
	}


	/// <summary>
	/// Class to store config data lines from a EE880 Control desk. Crypting algorithm for transmitting lines to the Control Desk.
	/// </summary>
	public class EE880ConfigData : EE880Data, IComparable<EE880ConfigData>
	{
		private const int flashDir = 0x0000;
		/// <summary>
		/// Config line with this key is left out of the checksum as well as the flash directory
		/// line.
		/// </summary>
		public const int ConfigToIgnore = 0x0001;
		private const string CONFIGDATA = @"DATA=FF00 FF10 FF00 0001"; //Config settings datatype

		
		public EE880ConfigData(ICallNr callNr, UInt16 index)
			: base(callNr, index, CONFIGDATA)
		{
		}

		#region Constructors, Destructor

		/// <summary>
		/// Default constructor
		/// </summary>
		internal EE880ConfigData()
		{
		}

		/// <summary>
		/// Data line constructor. Try to fill instance with data from line.
		/// </summary>
		internal EE880ConfigData(string line)
			: base(line, CONFIGDATA)
		{
		}
		#endregion

		#region Public

		public bool IsFlashDir
		{
			get
			{
				// Index 0 is the flash directory line.
				if (this.Index == flashDir)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		#endregion

		#region IComparable<EE880ConfigData> Members

		public int CompareTo(EE880ConfigData other)
		{
			return base.CompareTo(other);
		}

		#endregion

		#region Static methods

		internal static bool CheckLine(string line)
		{
			return line.StartsWith(CONFIGDATA);
		}
		#endregion

		protected override EE880Data CreateInstance()
		{
			return new EE880ConfigData();
		}
	}
}
