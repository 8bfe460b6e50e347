using System.IO;
using Lanbevel.Communication.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Cct.Download;


namespace Lanbevel.Communication.MessageLayer
{
	/// <summary>
	/// Builds message lines for servers reached by offline download, joining consecutive data
	/// records into lines until a line is full.
	/// </summary>
	internal class DLWorkerISOffline : IDownloadWorker
	{
		/// <summary>
		/// Added to a relative first address modulo 256, for example relative 5 becomes (5 + 252)
		/// &amp; 0xff = 1.
		/// </summary>
		private const byte ADDRESS_BASE = 252;

		#region IDownloadWorker Members
		public DLWorkerISOffline() 
		{ 
		}

		public bool IsOfflineDownload
		{
			get
			{
				return true;
			}
		}

		public int GEHCalcChecksum	{get; set;}

		public ILoadedGEHData LoadGEHFile(KindOfDL kindOfDL, IISNr isNr, ISDownloadClass dlClassConnected)
		{
			LoadedOfflineGEHData loadedOfflineGEHData = new LoadedOfflineGEHData();
			LoadedGEHDataLine loadedGEHDataLine = null;
			byte firstAddress = 0;
			byte counter = 0;
			ushort prevRestOfAddress = 0;
			byte messageType = 0;

			GEHFile gehFile = kindOfDL.GEHFile;
			DeviceTypes workingOn = kindOfDL.WorkingOn;
			ISDownloadClass isDLClass = kindOfDL.DownloadClass;

			//    if down GEH-File then all device from 0100 .. 01FF accept GEH-File, but the offline download
			//    flag says, that devices are offline, so we reset the flag, because we have an iS, 
			//    not the device as transmitter;
			//    a iS is only transmitted 'config file version' if this flag is set from a device offline only !!!
			if((gehFile.RevisionType >> 8) == 0x20) {
				messageType = (byte)0x32;
			} else {
				messageType = (byte)0x30;
			}

			// Reads the first file line, so an empty file throws here.
			bool isRelativeAddress = gehFile.IsRelativeAddress(gehFile.Data[0]);

			foreach (string data in gehFile.Data)
			{
				PageType pageType = GEHFile.GetPageType(data);

				if (pageType == PageType.Data)
				{
					// Data records before the first page record have no line to join and are
					// dropped.
					if (loadedGEHDataLine != null)
					{
						ushort restOfAddress = GEHFile.GetRestOfAddress(data);

						if (!loadedGEHDataLine.IsRestOfAddressSet)
						{
							if ((loadedGEHDataLine.FirstAddress.Number == 0xff) &&
								((restOfAddress >> 12) == 0x02))
								// restOfAddress in 2000..2FFF
							{
								if (restOfAddress == 0x2000)
								{
									loadedGEHDataLine.RestOfAddress = restOfAddress;
								}
								else
								{
									// For first address 0xff, records at 0x2001..0x2FFF are moved
									// by 0xD000, for example 0x2010 becomes 0xF010; exactly 0x2000
									// stays.
									loadedGEHDataLine.RestOfAddress = (ushort)(restOfAddress + 0xD000);
								}
							}                            
							else
							{
								loadedGEHDataLine.RestOfAddress = restOfAddress;
							}
						}

						if (!loadedOfflineGEHData.FirstDataStringAfterMemoryPage)
						{
							// A record that does not follow the previous one by 0x10 starts a new
							// line at its own address; the unfinished line is stored first.
							if ((restOfAddress - 0x10) != prevRestOfAddress)
							{
								if (loadedGEHDataLine.Data.Length > 15)
								{
									AddDataLine(loadedOfflineGEHData, loadedGEHDataLine);
								}
								loadedGEHDataLine = new LoadedGEHDataLine(messageType, firstAddress);
								loadedGEHDataLine.RestOfAddress = restOfAddress;
							}
						}
						else
						{
							loadedOfflineGEHData.FirstDataStringAfterMemoryPage = false;
						}

						byte length = GEHFile.GetLength(data);
						loadedGEHDataLine.AddCounterValue(length);
						loadedGEHDataLine.AddDataValue(GEHFile.GetData(data), false);
						prevRestOfAddress = restOfAddress;

						if (loadedGEHDataLine.IsFull)
						{
							AddDataLine(loadedOfflineGEHData, loadedGEHDataLine);
							loadedGEHDataLine = CreateNewDataLine(gehFile, data,
								messageType, isRelativeAddress, ref firstAddress, false);
						}
					}
				}
				else
				{
					// Lines of 15 characters or less are dropped when a page record ends them.
					if ((loadedGEHDataLine != null) && (loadedGEHDataLine.Data.Length > 15))
					{
						AddDataLine(loadedOfflineGEHData, loadedGEHDataLine);
					}

					// Memory page 1 records start no new line, so data after them is dropped until
					// another page record.
					if (pageType != PageType.End)
					{
						//
						// Create new line for all 
						// PageTypes 8, 15 and 20
						//
						// As one line has be transmitted with one message, the first address of the
						// new line will be evaluated during createNewDataLine. 
						//
						loadedGEHDataLine = CreateNewDataLine(gehFile, data,
							messageType, isRelativeAddress, ref firstAddress, true);
					}
				}
			}

			return loadedOfflineGEHData;
		}

		private void AddDataLine(LoadedOfflineGEHData gehData, 
			LoadedGEHDataLine dataLine)
		{
			gehData.Add(dataLine);
			
			// The extra line is added once, after the first line that holds boot program data.
			if (!gehData.BootSectorCopied && dataLine.CheckBootProg())
			{
				// Nach Zeilen des BootProg muss eine zusaetzliche Zeile
				// gesendet werden, nach der das BootProg kopiert wird
				gehData.BootSectorCopied = true;
				gehData.Add(new LoadedGEHDataLine(true));
			}
		}

		private LoadedGEHDataLine CreateNewDataLine(GEHFile gehFile, string data, 
			byte messageType,bool relativeAddress, 
			ref byte firstAddress, bool calcNewFirstAddress)
		{
			if (calcNewFirstAddress)
			{
				firstAddress = GEHFile.GetFirstAddress(data);
				if (relativeAddress)
				{
					firstAddress += ADDRESS_BASE;
					firstAddress &= 0xff;
				}
			}

			return new LoadedGEHDataLine(messageType, firstAddress);
		}

		#endregion
	}
}
