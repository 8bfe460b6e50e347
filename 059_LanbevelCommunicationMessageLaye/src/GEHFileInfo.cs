/*
 * Pairs a skip setting with the Guid that keys its loaded GEH data in LoadedGEHFiles. Passing an
 * existing Guid lets both skip settings share one loaded result.
 */
using System;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Cct.Download;


namespace Lanbevel.Communication.MessageLayer
{
	internal class GEHFileInfo
	{
		private bool skipAllowed;
		private Guid guid;

		public GEHFileInfo(bool skipAllowed)
		{
			guid = System.Guid.NewGuid();
			this.skipAllowed = skipAllowed;
		}

		public GEHFileInfo(bool skipAllowed, Guid guid)
		{
			this.guid = guid;
			this.skipAllowed = skipAllowed;
		}

		public bool SkipAllowed
		{
			get
			{
				return skipAllowed;
			}
		}

		public Guid Guid
		{
			get
			{
				return guid;
			}
		}
	}
}
