/*
 * Converts one license data line between its text form and an ILicenseInfo. AddDataLine accepts
 * lines starting with "DATA=FE", decodes the hex bytes, and reads the address and IS number from
 * the header. It then walks type-length entries from byte 8 onward and appends each parsed entry
 * to licenseInfo.LicenseData. ToString builds the reverse form, and Clone and CompareTo delegate
 * to the held ILicenseInfo.
 */
using System;

using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.Handler;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.Common
{
	public class StorageLicenseData : ICloneable, IComparable<StorageLicenseData>
	{
		#region Construction

		public StorageLicenseData()
		{
			this.licenseInfo = new LicenseInfo();
		}

		/// <summary>
		/// The given license info is kept by reference, so later parsing changes the caller's
		/// object too.
		/// </summary>
		public StorageLicenseData(ILicenseInfo licenseInfo)
		{
			this.licenseInfo = licenseInfo;
		}

		#endregion

		#region public

		/// <summary>
		/// Gets the license data 
		/// </summary>
		public ILicenseInfo LicenseInfo
		{
			get { return this.licenseInfo; }
		}

		public LicenseMetaData MetaData
		{
			get
			{
				LicenseProductID productID = (LicenseProductID)this.LicenseInfo.LiveData.ProductID;
				return LicenseHandler.Instance.GetLicenseMetaData(productID);
			}
		}

		public ClientAddress Address
		{
			get
			{
				return new ClientAddress(this.LicenseInfo.Address.Number);
			}
		}
		
		/// <summary>
		/// Read requested license data
		/// </summary>
		/// <returns>True if line was valid, otherwise false.</returns>
		public bool AddDataLine(String line)
		{
			if (this.CheckLine(line))
			{
				line = line.Replace("/", String.Empty);
				line = line.Substring(DATA.Length);
				line = line.Replace(" ", String.Empty);
				byte[] lineBytes = Conversions.HexStringToBytes(line);

				// Fewer than 8 bytes cannot hold the header, so the method returns false before
				// indexing bytes 1 and 4.
				if (lineBytes.Length < 8)
				{
					return false;
				}

				// Values are written into the existing licenseInfo, so repeated calls overwrite
				// the address and IS number but append more entries.
				this.licenseInfo.Address.Number = lineBytes[1];
				this.licenseInfo.ISNr.Number = lineBytes[4];

				// Byte positionCounter holds the entry type and the next byte holds the length
				// used as the step; for example, an entry at 8 with length 6 is followed by one at
				// 14. Positions above 255 stop the loop because FromBytes takes the position as a
				// byte.
				for (int positionCounter = 8; positionCounter < lineBytes.Length - 1 && positionCounter <= byte.MaxValue; positionCounter += lineBytes[positionCounter + 1])
				{
					// A zero length would never advance the position, so the walk ends.
					if (lineBytes[positionCounter + 1] == 0)
						break;

					// An entry is parsed only if its declared length fits inside the buffer.
					if (lineBytes.Length >= (positionCounter + lineBytes[positionCounter + 1]) && lineBytes[positionCounter + 1] > 0)
					{
						LicenseEntryTypes id = (LicenseEntryTypes)lineBytes[positionCounter];

						// Unknown ids match no case and are skipped. When FromBytes fails,
						// continue moves on to the next entry, and the line still returns true.
						switch (id)
						{
							case LicenseEntryTypes.LicenseLiveData:
								LicLiveData liveData = new LicLiveData();
								if (!liveData.FromBytes(lineBytes, (byte)positionCounter))
									continue;
								this.licenseInfo.LicenseData.Add(liveData);
								break;
							case LicenseEntryTypes.ActivationCode:
								LicActivationCode activationCode = new LicActivationCode(true);
								if (!activationCode.FromBytes(lineBytes, (byte)positionCounter))
									continue;
								this.licenseInfo.LicenseData.Add(activationCode);
								break;
							case LicenseEntryTypes.DeactivationCode:
								LicActivationCode unlockCode = new LicActivationCode(false);
								if (!unlockCode.FromBytes(lineBytes, (byte)positionCounter))
									continue;
								this.licenseInfo.LicenseData.Add(unlockCode);
								break;
							case LicenseEntryTypes.SyncCommand:
								LicSyncCommand syncCommand = new LicSyncCommand();
								if (!syncCommand.FromBytes(lineBytes, (byte)positionCounter))
									continue;
								this.licenseInfo.LicenseData.Add(syncCommand);
								break;
							case LicenseEntryTypes.RuntimeKey:
								LicRuntimeKey runtimeKey = new LicRuntimeKey();
								if (!runtimeKey.FromBytes(lineBytes, (byte)positionCounter))
									continue;
								this.licenseInfo.LicenseData.Add(runtimeKey);
								break;
						}
					}
				}
				return true;
			}
			return false;
		}

		#endregion

		#region object Overrides

		public override string ToString()
		{
			// Create to string buffer
			System.Text.StringBuilder strBuff = new System.Text.StringBuilder();
			// strBuff holds hex text, so Length / 2 is its byte count. With a 10-byte body (20
			// characters), the length byte is 10 + 3 = 0x0D.
			strBuff.Append("10");
			strBuff.Append(this.licenseInfo.ISNr.ToString(true));
			strBuff.Append("000000");
			foreach (ILicenseDataBase licData in this.licenseInfo.LicenseData)
			{
				strBuff.Append(licData.ToString());
			}

			// Create data line
			System.Text.StringBuilder dataLine = new System.Text.StringBuilder();
			dataLine.Append(TAG);
			dataLine.Append(this.licenseInfo.Address.ToString(true));
			dataLine.Append(Conversions.ByteToHexString((byte)((strBuff.Length / 2) + 3)));
			dataLine.Append(strBuff);

			return DATA + Conversions.MakeGEDPackage(dataLine.ToString()) + "/";
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			return new StorageLicenseData((ILicenseInfo)this.licenseInfo.Clone());
		}

		#endregion

		#region IComparable<StorageLicenseData> Members

		public int CompareTo(StorageLicenseData other)
		{
			return this.LicenseInfo.CompareTo(other.LicenseInfo);
		}

		#endregion

		#region private

		private bool CheckLine(String line)
		{
			return line.StartsWith("DATA=FE");
		}

		#endregion private
		#region private members

		private const String DATA = "DATA=";
		private const String TAG = "FE";
		private ILicenseInfo licenseInfo;

		#endregion

	}
}
