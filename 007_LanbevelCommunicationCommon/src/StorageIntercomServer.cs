using System;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.Cct;

namespace Lanbevel.Communication.Common
{
	/// <summary>
	/// Storage class for an intercom server.
	/// </summary>
	public class StorageIntercomServer : DataContainer, ICloneable, IComparable<StorageIntercomServer>
	{
		/// <summary>
		/// Create an instance of the StorageIntercomServer class.
		/// </summary>
		public StorageIntercomServer()
		{
			this.Type = IntercomServerTypes.StandardIs3000;
			this.Number = new ISNr();
			this.Block = new StorageBlock(new BlockNr());
			this.LicenseData = new StorageLicenses();
			this.SerialNr = string.Empty;
			this.CentralFlags = 0; //zero=old system types court, nsld(x) and sis300, sis320(e)
			this.SISVersion = new SISVersionInfo(0, 0, 0, 0);
			this.Version = new VersionInfo(0, 0);
		}

		/// <summary>
		/// Create an instance of the StorageIntercomServer class with isNr.
		/// </summary>
		/// <param name="isNr">isNr</param>
		public StorageIntercomServer(IISNr isNr)
		{
			this.Type = IntercomServerTypes.StandardIs3000;
			this.Number = isNr;
			this.Block = new StorageBlock(new BlockNr());
			this.LicenseData = new StorageLicenses();
			this.SerialNr = string.Empty;
			this.CentralFlags = 0; //zero=old system types court, nsld(x) and sis300, sis320(e)
			this.SISVersion = new SISVersionInfo(0, 0, 0, 0);
			this.Version = new VersionInfo(0, 0);
		}

		/// <summary>
		/// Create an instance of the StorageIntercomServer class with isNr and BlockNr.
		/// </summary>
		/// <param name="isNr">isNr</param>
		/// <param name="blockNr">blockNr</param>
		public StorageIntercomServer(IISNr isNr, IBlockNr blockNr)
		{
			this.Type = IntercomServerTypes.StandardIs3000;
			this.Number = isNr;
			this.Block = new StorageBlock(blockNr);
			this.LicenseData = new StorageLicenses();
			this.SerialNr = string.Empty;
			this.CentralFlags = 0; //zero=old system types court, nsld(x) and sis300, sis320(e)
			this.SISVersion = new SISVersionInfo(0, 0, 0, 0);
			this.Version = new VersionInfo(0, 0);
		}

		#region Public interface

		/// <summary>
		/// Gets the ISNr property.
		/// </summary>
		public IISNr Number { set; get; }

		/// <summary>
		/// Gets or sets the Type property.
		/// </summary>
		public IntercomServerTypes Type { set; get; }

		/// <summary>
		/// Gets or sets the Comment property.
		/// </summary>
		public string Comment { set; get; }

		/// <summary>
		/// Gets or sets the Version property.
		/// </summary>
		public VersionInfo Version { set; get; }

		/// <summary>
		/// Gets or sets the SIS-Version property.
		/// </summary>
		public SISVersionInfo SISVersion { set; get; }

		/// <summary>
		/// Gets or sets the Password property.
		/// </summary>
		public String Password { set; get; }

		/// <summary>
		/// Gets or sets the serial number property.
		/// </summary>
		public string SerialNr { set; get; }

		/// <summary>
		/// Gets or sets the Block property.
		/// </summary>
		public StorageBlock Block { set; get; }

		/// <summary>
		/// Gets or sets the license data property.
		/// </summary>
		public StorageLicenses LicenseData { set; get; }


		/// <summary>
		/// Central flags
		/// </summary>
		public byte CentralFlags { set; get; }


		/// <summary>
		/// Gets or sets the BlockNr property.
		/// </summary>
		public IBlockNr BlockNr
		{
			set { this.Block.BlockNr = value; }
			get { return this.Block.BlockNr; }
		}

		public bool UpdateCPUCardLine()
		{
			// The CPU card line is looked up under a fixed address 0 and type code 0x0e; false
			// when that entry is absent or null.
			UInt32 key = GetKey(this.Number, new Address(0), 0x0e, false);
			StorageData data = null;
			if (this.Data.TryGetValue(key, out data) && data != null)
			{
				DataLineCPUCard dataLine = new DataLineCPUCard();
				return dataLine.UpdateLine(data, this);
			}
			return false;
		}

		public override void Clear()
		{
			Type = IntercomServerTypes.StandardIs3000;
			this.Number = new ISNr();
			Comment = String.Empty;
			// Clear resets Version and SISVersion to zero versions, as the constructors do.
			this.Version = new VersionInfo(0, 0);
			this.SISVersion = new SISVersionInfo(0, 0, 0, 0);
			Password = String.Empty;
			this.SerialNr = String.Empty;
			this.CentralFlags = 0; //zero=old system types court, nsld(x) and sis300, sis320(e)
			this.Block.Clear();
			this.LicenseData.Clear();

			base.Clear();
		}


		#region licenses

		public void ClearLicenseData()
		{
			if (this.LicenseData == null)
			{
				return;
			}
			this.LicenseData.Clear();
		}
		
		public void ImportLicenseInfos(ILicenseInfos infos)
		{
			if (this.LicenseData == null)
			{
				return;
			}
			this.LicenseData.ImportLicenseInfos(infos);

		}

		#endregion
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Implements the ICloneable.Clone method.
		/// </summary>
		/// <returns>Deep copy clone.</returns>
		public override object Clone()
		{
			StorageIntercomServer clone = new StorageIntercomServer();
			// All memeber are value types or implement the ICloneable interface.
			// A deep clone can be created bei copying all members to the cloned
			// instance.
			clone.Type = this.Type;
			clone.Comment = this.Comment;
			clone.Number = (IISNr)this.Number.Clone();
			clone.Password = this.Password;
			clone.Version = (VersionInfo)this.Version.Clone();
			clone.SISVersion = (SISVersionInfo)this.SISVersion.Clone();
			clone.Block = (StorageBlock)this.Block.Clone();
			clone.SerialNr = this.SerialNr;
			clone.CentralFlags = this.CentralFlags;
			// License entries are copied through export and import into the clone's fresh
			// collection rather than by sharing the collection.
			clone.LicenseData.ImportLicenseInfos(this.LicenseData.ExportLicenseInfos());
			this.CloneData(clone);
			return clone;
		}

		#endregion

		#region IComparable<StorageIntercomServer> Members

		/// <summary>
		/// Returns 1 whenever exactly one side has a null text field, regardless of order.
		/// </summary>
		public int CompareTo(StorageIntercomServer other)
		{
			int retVal = this.Type.CompareTo(other.Type);
			if (retVal != 0)
				return retVal;

			retVal = this.Number.CompareTo(other.Number);
			if (retVal != 0)
				return retVal;

			if (this.Comment == null && other.Comment == null)
				retVal = 0;
			else if ((this.Comment != null && other.Comment == null) || (this.Comment == null && other.Comment != null))
				retVal = 1;
			else
				retVal = this.Comment.CompareTo(other.Comment);
			if (retVal != 0)
				return retVal;

			if (this.Password == null && other.Password == null)
				retVal = 0;
			else if ((this.Password != null && other.Password == null) || (this.Password == null && other.Password != null))
				retVal = 1;
			else
				retVal = this.Password.CompareTo(other.Password);
			if (retVal != 0)
				return retVal;

			if (this.Version == null && other.Version == null)
				retVal = 0;
			else if ((this.Version != null && other.Version == null) || (this.Version == null && other.Version != null))
				retVal = 1;
			else
				retVal = this.Version.CompareTo(other.Version);
			if (retVal != 0)
				return retVal;

			if (this.SISVersion == null && other.SISVersion == null)
				retVal = 0;
			else if ((this.SISVersion != null && other.SISVersion == null) || (this.SISVersion == null && other.SISVersion != null))
				retVal = 1;
			else
				retVal = this.SISVersion.CompareTo(other.SISVersion);
			if (retVal != 0)
				return retVal;

			if (this.SerialNr == null && other.SerialNr == null)
				retVal = 0;
			else if ((this.SerialNr != null && other.SerialNr == null) || (this.SerialNr == null && other.SerialNr != null))
				retVal = 1;
			else
				retVal = this.SerialNr.CompareTo(other.SerialNr);
			if (retVal != 0)
				return retVal;

			// Base data is compared only when the blocks are equal; central flags are compared
			// last.
			retVal = this.Block.CompareTo(other.Block);
			if (retVal == 0)
				retVal = base.CompareTo(other);
			if (retVal != 0)
				return retVal;

			retVal = this.CentralFlags.CompareTo(other.CentralFlags);
			return retVal;
		}

		#endregion
	}
}
