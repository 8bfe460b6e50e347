/*
 * Infos for one GEH file. GetFileInfo returns the first entry with the requested skip setting, or
 * null.
 */
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Cct.Download;


namespace Lanbevel.Communication.MessageLayer
{
	internal class GEHFileInfos : List<GEHFileInfo>
	{
		public GEHFileInfo GetFileInfo(bool skipAllowed)
		{
			foreach (GEHFileInfo gehFileInfo in this)
			{
				if (gehFileInfo.SkipAllowed == skipAllowed)
				{
					return gehFileInfo;
				}
			}

			return null;
		}
	}
}
