/*
 * Caches loaded GEH data in two steps: each GEHFile maps to its GEHFileInfos, one per skip
 * setting, and each info's Guid maps to the ILoadedGEHData. NeedToLoad and GetGEHData look up by
 * GEH file and skip setting.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Cct.Download;


namespace Lanbevel.Communication.MessageLayer
{
	internal class LoadedGEHFiles
	{
		Dictionary<GEHFile, GEHFileInfos> gehFiles;

		// Type of the loaded GEH date <-> LoadedGEHData (i.e. Online or Offline)
		// Key: Guid <-> Value: LoadedGEHData
		Dictionary<Guid, ILoadedGEHData> loadedGEHDatas;
		
		public LoadedGEHFiles()
		{
			gehFiles = new Dictionary<GEHFile, GEHFileInfos>();
			loadedGEHDatas = new Dictionary<Guid, ILoadedGEHData>();
		}

		/// <summary>
		///  already loaded?
		/// </summary>
		/// <returns>false yes, true no</returns>
		public bool NeedToLoad(KindOfDL kindOfDL, bool skipAllowed)
		{
			if (GetFileInfo(kindOfDL, skipAllowed) == null)
			{
				return true;
			}
			return false;
		}

		public ILoadedGEHData GetGEHData(KindOfDL kindOfDL, bool skipAllowed)
		{
			ILoadedGEHData loadedGEHData;
			GEHFileInfo gehFileInfo = GetFileInfo(kindOfDL, skipAllowed);

			if (gehFileInfo == null)
			{
				return null;
			}

			if (loadedGEHDatas.TryGetValue(gehFileInfo.Guid, out loadedGEHData))
			{
				return loadedGEHData;
			}

			return null;
		}

		public void Add(KindOfDL kindOfDL, bool skipAllowed, ILoadedGEHData loadedGEHData)
		{
			// If data for the opposite skip setting exists and has the same line count, the new
			// info reuses its Guid and the passed data is not stored. Otherwise the data gets a
			// fresh Guid.
			ILoadedGEHData loadedGEHData2 = GetGEHData(kindOfDL, !skipAllowed);
			GEHFileInfo gehFileInfo = null;
			GEHFileInfos gehFileInfos = GetFileInfos(kindOfDL);

			// vorher den Wert aus loadedGEHDatas holen
			if ((loadedGEHData2 == null) ||
				(!SameLoadedData(loadedGEHData, loadedGEHData2)))
			{
				// The first load of this GEH file creates its info list.
				if (gehFileInfos == null)
				{
					gehFileInfos = new GEHFileInfos();
					gehFiles.Add(kindOfDL.GEHFile, gehFileInfos);
				}

				gehFileInfo = new GEHFileInfo(skipAllowed);
				gehFileInfos.Add(gehFileInfo);
				loadedGEHDatas.Add(gehFileInfo.Guid, loadedGEHData);
			}
			else
			{
				// gehFileInfos exists here, because the other setting's data was found through it.
				GEHFileInfo gehFileInfo2 = GetFileInfo(kindOfDL, !skipAllowed);
				gehFileInfo = new GEHFileInfo(skipAllowed, gehFileInfo2.Guid);
				gehFileInfos.Add(gehFileInfo);
			}
		}

		private bool SameLoadedData(ILoadedGEHData loadedGEHData1, ILoadedGEHData loadedGEHData2)
		{
			// Loads count as equal when their Count matches, for example 120 lines with and
			// without skipping.
			if (loadedGEHData1.Count == loadedGEHData2.Count)
			{
				return true;
			}
			return false;
		}

		private GEHFileInfos GetFileInfos(KindOfDL kindOfDL)
		{
			GEHFileInfos gehFileInfos;
			if (gehFiles.TryGetValue(kindOfDL.GEHFile, out gehFileInfos))
			{
				return gehFileInfos;
			}

			return null;
		}

		private GEHFileInfo GetFileInfo(KindOfDL kindOfDL, bool skipAllowed)
		{
			GEHFileInfos gehFileInfos = GetFileInfos(kindOfDL);

			if (gehFileInfos != null)
			{
				return gehFileInfos.GetFileInfo(skipAllowed);
			}

			return null;
		}
	}
}
