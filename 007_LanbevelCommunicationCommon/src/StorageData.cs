using System;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.Common
{
	/// <summary>
	/// Datatype any data.
	/// </summary>
	public class StorageData : ICloneable, IComparable<StorageData>
	{
		/// <summary>
		/// Creates an instance of the StorageData class.
		/// </summary>
		public StorageData()
		{
			this.isExData = false;
			this.marked = false;
		}

		/// <summary>
		/// Creates an instance of the StorageData class with data.
		/// </summary>
		/// <param name="data">Data</param>
		public StorageData(String data, Boolean isExData)
		{
			this.data = data;
			this.isExData = isExData;
			this.marked = false; 
		}

		/// <summary>
		/// Creates an instance of the StorageData class with crc, length and sum.
		/// </summary>
		/// <param name="crc">Crc</param>
		/// <param name="lenSum">Length and sum</param>
		public StorageData(string crc, string lenSum, Boolean isExData)
		{
			this.crc = crc;
			this.lenSum = lenSum;
			this.marked = false; 
			this.isExData = isExData;
		}

		#region Public interface

		#region Public

		/// <summary>
		/// Gets or sets the Crc property.
		/// </summary>
		public String Crc
		{
			set { this.crc = value; }
			get { return this.crc; }
		}

		/// <summary>
		/// Gets or sets the LenSum property.
		/// </summary>
		public String LenSum
		{
			set { this.lenSum = value; }
			get { return this.lenSum; }
		}

		/// <summary>
		/// Gets or sets the Data property.
		/// </summary>
		public String Data
		{
			set { this.data = value; }
			get { return this.data; }
		}

		/// <summary>
		/// Gets or sets the Marked property.
		/// </summary>
		public Boolean Marked
		{
			set { this.marked = value; }
			get { return this.marked; }
		}

		/// <summary>
		/// Gets or sets the IsExData property.
		/// </summary>
		public Boolean IsExData
		{
			set { this.isExData = value; }
			get { return this.isExData; }
		}

		#endregion
		#endregion
		#region ToString

		public override string ToString()
		{
			if (this.data != null)
			{
				return Conversions.MakeGEDPackage(this.data);
			}
			else
			{
				return String.Empty;
			}
		}

		public string ToString(string dataLineCode)
		{
			string retVal = this.ToString();
			if ((!String.IsNullOrEmpty(retVal)) && (!retVal.StartsWith(dataLineCode)))
			{
				retVal = dataLineCode + retVal;
			}
			return retVal;
		}

		#endregion

		#region Public methods
		
		/// <summary>
		/// Calculate crc, length and sum and add to storage instance.
		/// </summary>
		/// <returns>If successful true</returns>
		public Boolean CalcInfoFromData()
		{
			return this.CalcInfoFromData(null);
		}

		/// <summary>
		/// Calculate crc, length and sum and add to storage instance.
		/// </summary>
		/// <param name="data">Data</param>
		/// <returns>If successful true</returns>
		public Boolean CalcInfoFromData(String data)
		{
			// Use parameter or exisiting data
			if (data == null || data == String.Empty)
			{
				data = this.data;
			}
			// No data? -> Exit
			if (data == String.Empty)
			{
				return false;
			}
			this.crc = Checksum.CalcCRC(data);
			this.lenSum = Checksum.CalcLenSum(data);
			return true;
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Deep copy clone method of the storage class.
		/// </summary>
		public object Clone()
		{
			StorageData clone = new StorageData();
			// All members are value types. A memeberwise clone will work fine.
			clone.crc = this.crc;
			clone.data = this.data;
			clone.lenSum = this.lenSum;
			clone.marked = this.marked;
			clone.isExData = this.isExData;
			return clone;
		}

		#endregion

		#region IComparable<StorageData> Members

		/// <summary>
		/// A missing checksum on one side counts as different, while data present on only one side
		/// counts as equal, so two entries with matching checksums and one-sided data compare as 0.
		/// </summary>
		public int CompareTo(StorageData other)
		{
			int retVal = 0;

			if (this.crc == null && other.crc == null)
				retVal = 0;
			else if (this.crc != null && other.crc != null)
				retVal = this.crc.CompareTo(other.crc);
			else
				retVal = 1;
			if (retVal != 0)
				return retVal;

			if (this.lenSum == null && other.lenSum == null)
				retVal = 0;
			else if (this.lenSum != null && other.lenSum != null)
				retVal = this.lenSum.CompareTo(other.lenSum);
			else
				retVal = 1;
			if (retVal != 0)
				return retVal;

			if (this.data == null && other.data == null)
				retVal = 0;
			else if (this.data != null && other.data != null)
				retVal = this.data.CompareTo(other.data);
			else
				retVal = 0;

			return retVal;
		}

		#endregion

		#region Private member

		private String crc;
		private String lenSum;
		private String data;
		private Boolean marked;
		private Boolean isExData;

		#endregion
	}
}
