using System.Collections.Generic;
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
	/// A list of GEHFileInfo entries for one GEH file, at most one expected per skip setting, since
	/// Add in LoadedGEHFiles only adds an entry when no entry for that setting was found.
	/// </summary>
	internal class GEHFileInfos : List<GEHFileInfo>
	{
		/// <summary>
		/// Returns the first entry whose SkipAllowed equals the argument, or null when the list
		/// holds none; later entries with the same setting are never reached.
		/// </summary>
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
