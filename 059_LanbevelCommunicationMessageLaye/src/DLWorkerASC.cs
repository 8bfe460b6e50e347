using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Enum;
using Lanbevel.Common.Events;
using Lanbevel.Common.Exceptions;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Communication.Common.Cct.Device;
using Lanbevel.Communication.Common.DataTypes.Chain;
using Lanbevel.Communication.CCT.UI;
using Lanbevel.Communication.CCT.UI.Dialoge;
using Lanbevel.Communication.CCT.UI.Dialoge.Interface;
using Lanbevel.Communication.ICP.Download;
using Lanbevel.Communication.ICP.Download.Firmware;
using Lanbevel.Communication.ICP.Download.Firmware.CCT_Download;
using Lanbevel.Communication.MessageInterface.Cct.Download.Firmware;
using Lanbevel.Communication.MessageLayer.Cct.Download.Firmware;
using Lanbevel.Communication.MessageLayer.Cct.Parameter;
using Lanbevel.Communication.MessageLayer.Cct.DeviceInfo;
using Lanbevel.Communication.MessageLayer.Cct.Network;
using Lanbevel.Communication.MessageLayer.Cct.Service;
using Lanbevel.Communication.MessageLayer.Cct.Device;
using Lanbevel.Communication.MessageLayer.IcpEventSystem.HardwareComponent;
using Lanbevel.Communication.MessageLayer.IcpEventSystem.Devices;
using Lanbevel.Communication.MessageLayer.IcpEventSystem.DeviceState;
using Lanbevel.Communication.MessageLayerAddIn;
using Lanbevel.Communication.MessageLayerAddIn.Cct.Download.Firmware.OnlineOffline;
using Lanbevel.Communication.MessageLayerAddIn.Cct.Download.Firmware.CCT_Download;
using Lanbevel.Communication.InterfaceFiles.Devices;
using Lanbevel.Communication.InterfaceFiles.Configuration;
using Lanbevel.Communication.InterfaceFiles.DataTypes;
using Lanbevel.Communication.ProtocolAddInCCTBase;

namespace Lanbevel.Communication.MessageLayer
{
	/// <summary>
	/// Worker for GEH files with mixed GTEL and ASCII lines; every file line becomes one message
	/// line, unencrypted and never skipped.
	/// </summary>
	internal class DLWorkerASC : IDownloadWorker
	{
		public DLWorkerASC() {}

		#region IDownloadWorker Members

		/// <summary>
		/// Reported as online, even though the device is reached through the older protocol.
		/// </summary>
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
			// GEH enthaelt "gemischte" GTEL- und ASCII-Zeilen
			// Fuer die ASCII-Zeilen sind die singleLine Daten nicht weiter noetig
			LoadedGEHData loadedGEHData = new LoadedGEHData(isNr);
			LoadedGEHDataLine loadedGEHDataLine = null;
			// A byte, so the counter wraps to 0 after 255 lines.
			byte counter = 0;

			foreach (string singleLine in kindOfDL.GEHFile.Data)
			{
				loadedGEHDataLine = new LoadedGEHDataLine();
				loadedGEHDataLine.AddDataValue(singleLine, false);
				loadedGEHDataLine.AddCounterValue(counter);
				loadedGEHData.Add(loadedGEHDataLine);
				counter++;
			}

			return loadedGEHData;
		}

		#endregion
	}
}
