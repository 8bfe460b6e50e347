/*
 * Builds GEH data for GTEL_ASC files without parsing. Each text line becomes one data line,
 * unencrypted and without skip, numbered by a byte counter that wraps after 255, so the 257th line
 * gets 0 again. GEHCalcChecksum is never set.
 */
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Cct.Download;

namespace Lanbevel.Communication.MessageLayer
{
	internal class DLWorkerASC : IDownloadWorker
	{
		public DLWorkerASC() {}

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
			// GEH enthaelt "gemischte" GTEL- und ASCII-Zeilen
			// Fuer die ASCII-Zeilen sind die singleLine Daten nicht weiter noetig
			LoadedGEHData loadedGEHData = new LoadedGEHData(isNr);
			LoadedGEHDataLine loadedGEHDataLine = null;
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
