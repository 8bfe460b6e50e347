/*
 * Converts a GEH file's records into lines for online download. Records are read until the first
 * page type other than Data, DataEncrypted or Unknown. Unknown records set the address for a new
 * line, and data records fill the current line until it is full. Plain Data records are encrypted
 * with their address unless the download is a non-chain audio package, while DataEncrypted records
 * pass through unchanged. A running 16-bit sum over the plain data is checked against the GEH
 * checksum.
 */
using System;
using System.Text;
using Lanbevel.Utils;
using Lanbevel.Communication.Common;
using Functions = Lanbevel.Utils.Functions;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Cct.Download;


namespace Lanbevel.Communication.MessageLayer
{
	internal class DLWorkerOnline : IDownloadWorker
	{
		public DLWorkerOnline() 
		{ 
		}

		#region IDownloadWorker Members

		public bool IsOfflineDownload
		{
			get
			{
				return false;
			}
		}

		public int GEHCalcChecksum	{get; set;}

		public ILoadedGEHData LoadGEHFile(KindOfDL kindOfDL, IISNr isNr, ISDownloadClass dlClassConnected)
		{
			LoadedGEHData loadedGEHData = new LoadedGEHData(isNr);
			LoadedGEHDataLine loadedGEHDataLine = null;
			LoadedGEHDataLine prevLoadedGEHDataLine = null;
			byte firstAddress = 0;
			ushort checksum = 0;
			ushort gehChecksum = 0;

			GEHFile gehFile = kindOfDL.GEHFile;
			DeviceTypes workingOn = kindOfDL.WorkingOn;
			ISDownloadClass isDLClass = kindOfDL.DownloadClass;
			DownloadType typeOfDownload = kindOfDL.TypeOfDownload;

			foreach (string data in gehFile.Data)
			{
				PageType pageType = GEHFile.GetPageType(data);

				// Late Start (memory page 1) is PageType.DataEncrypted
				if ((pageType == PageType.Data) || (pageType == PageType.DataEncrypted))
				{
					// Data records that come before the first Unknown record have no line to go
					// into and are ignored.
					if (loadedGEHDataLine != null)
					{
						ushort restOfAddress = GEHFile.GetRestOfAddress(data);

						if (!loadedGEHDataLine.IsRestOfAddressSet)
						{
							loadedGEHDataLine.RestOfAddress = restOfAddress;
						}

						string decryptData;
						string recordData = GEHFile.GetData(data);
						byte length = GEHFile.GetLength(data);						
						bool skip = false;

						// For chain audio packages, the first 8 hex digits of the record at page
						// address 0 and offset 0 are read as the package checksum; for example,
						// 0012ABCD is stored as 0x0012ABCD.
						if ((typeOfDownload == DownloadType.AudioPackage) &&
							(restOfAddress == 0x0000) && (firstAddress == 0x00) &&
							(length > 8))
						{
							//Strg+Z und 0 + 1 Byte Laenge abziehen
							//Ein Chain-Dl (AP). Siehe 04035580SCb
							//Bei einem Single-DL (mico 2) erfolgt die Pruefung woanders
							uint audioPackageChecksum = 0;
							Functions.Conversions.HexStringToUInt32(
								recordData.Substring(0, 8), out audioPackageChecksum);
							loadedGEHData.AudioPackageChecksum = audioPackageChecksum;
						}

						loadedGEHDataLine.AddCounterValue(length);

						if (pageType == PageType.Data)
						{
							// The skip flag requires both classes to allow skipping and the record
							// to be all F.
							if ((isDLClass.SkipLongSequences) &&
								(dlClassConnected.SkipLongSequences) &&
								(CouldBeSkipped(recordData)))
							{
								skip = true;
							}

							if ((typeOfDownload == DownloadType.AudioPackage) &&
								(!isDLClass.IsAudioChainDownload))
							{
								// Kein Chain-AP-DL-> NICHT verschluesseln
								loadedGEHDataLine.AddDataValue(recordData, skip);
							}
							else
							{
								loadedGEHDataLine.AddDataValue(GEHFile.Encrypt(recordData,
									restOfAddress),	skip);
							}
							
							decryptData = recordData;
						}
						else 
						{
							// DataEncrypted records are already encrypted; they are decrypted only for
							// skip check and checksum, then sent as they are.
							decryptData = GEHFile.Decrypt(recordData, restOfAddress);

							if ((isDLClass.SkipLongSequences) &&
								(dlClassConnected.SkipLongSequences) &&
								(CouldBeSkipped(decryptData)))
							{
								skip = true;
							}

							loadedGEHDataLine.AddDataValue(recordData, skip);
						}

						// The checksum row's value is read from plain data, and every record, that
						// row included, is also added to the running sum.
						if (loadedGEHData.IsChecksumRow)
						{							
							gehChecksum = GEHFile.GetChecksum(decryptData);
						}

						checksum += CalcChecksum(decryptData);
						loadedGEHData.AddDataCounterValue(length);

						if (loadedGEHDataLine.IsFull)
						{
							// Consecutive full skippable lines form a run: the first is stored and
							// later ones are merged into it. CheckToSkip closes the run at the
							// next non-skippable full line, at a page change or at the end.
							if (loadedGEHDataLine.Skip)
							{
								if (prevLoadedGEHDataLine == null)
								{
									prevLoadedGEHDataLine = loadedGEHDataLine;
									loadedGEHData.Add(loadedGEHDataLine);
								}
								else
								{
									prevLoadedGEHDataLine.Merge(loadedGEHDataLine);
								}
							}
							else
							{
								if (prevLoadedGEHDataLine != null)
								{
									prevLoadedGEHDataLine.CheckToSkip();
									prevLoadedGEHDataLine = null;
								}
								loadedGEHData.Add(loadedGEHDataLine);
							}
							// Follow-on lines keep the page's first address and carry the
							// connected class's skip setting.
							loadedGEHDataLine = new LoadedGEHDataLine(
								(byte)(MessageType.DAT), firstAddress,
								dlClassConnected.SkipLongSequences);
						}
					}
				}
				else if (pageType == PageType.Unknown)
				{
					if (prevLoadedGEHDataLine != null)
					{
						prevLoadedGEHDataLine.CheckToSkip();
						prevLoadedGEHDataLine = null;
					}
					firstAddress = GEHFile.GetFirstAddress(data);

					// The first line opened for an intercom server uses the DATBOOT message type.
					// Later lines use DAT, and a previous line of 18 characters or fewer is not
					// stored.
					if ((loadedGEHDataLine == null) &&
						(workingOn == DeviceTypes.IntercomServer))
					{
						loadedGEHDataLine = new LoadedGEHDataLine(
							(byte)(MessageType.DATBOOT), firstAddress);
					}
					else
					{
						if ((loadedGEHDataLine != null) && (loadedGEHDataLine.Data.Length > 18))
						{
							loadedGEHData.Add(loadedGEHDataLine);
						}

						loadedGEHDataLine = new LoadedGEHDataLine(
							(byte)(MessageType.DAT), firstAddress);
					}
				}
				else
				{
					if (prevLoadedGEHDataLine != null)
					{
						prevLoadedGEHDataLine.CheckToSkip();
						prevLoadedGEHDataLine = null;
					}

					if ((loadedGEHDataLine != null) && (loadedGEHDataLine.Data.Length > 18))
					{
						loadedGEHData.Add(loadedGEHDataLine);
					}

					// Any other page type ends reading; the open line is stored if it is longer
					// than 18 characters.
					break;
				}
			}

			if (prevLoadedGEHDataLine != null)
			{
				prevLoadedGEHDataLine.CheckToSkip();
			}

			// When both sums are nonzero, the computed sum is kept in GEHCalcChecksum and null is
			// returned, which DLExecuteData logs as a load error.
			if ((gehChecksum != 0) && (checksum != 0))
			{
				GEHCalcChecksum = checksum;
				return null;
			}

			// At least one sum is zero here. With gehChecksum 0 and checksum 0x0010, the requested
			// value wraps to 0xFFF0.
			loadedGEHData.RequestedChecksum = (ushort)(gehChecksum - checksum);

			return loadedGEHData;
		}

		/// <summary>
		/// True only for a non-empty line made entirely of uppercase F: FFFF is true, while FFFE,
		/// ffff and an empty line are false.
		/// </summary>
		private bool CouldBeSkipped(string line)
		{
			StringBuilder lineBuilder = new StringBuilder(line);

			if (lineBuilder.Length <= 0)
			{
				return false;
			}

			for (int i = 0; i<lineBuilder.Length; i++)
			{
				if (lineBuilder[i] != 'F')
				{
					return false;
				}
			}

			// Entire dataLine is 'F'			
			return true;
		}

		/// <summary>
		/// Adds the 4-hex-digit words after SwitchBytes, wrapping modulo 65536, so 0xFFFF plus
		/// 0x0002 gives 0x0001. The line length must be a multiple of 4 for Substring to succeed.
		/// </summary>
		private ushort CalcChecksum(string checksumLine)
		{
			ushort checksum = 0;
			for (int i = 0; i < checksumLine.Length; i+=4)
			{
				ushort word = 0;
				Functions.Conversions.HexStringToUInt(checksumLine.Substring(i, 4), out word);
				checksum += Functions.Numbers.SwitchBytes(word);
			}
			return checksum;
		}

		#endregion
	}
}
