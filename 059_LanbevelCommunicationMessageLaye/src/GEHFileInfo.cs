using System;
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
	/// Pairs a skip setting with the Guid that keys the loaded data in LoadedGEHFiles; two entries
	/// may share a Guid when both settings load to the same data.
	/// </summary>
	internal class GEHFileInfo
	{
		private bool skipAllowed;
		private Guid guid;

		/// <summary>
		/// Gives a fresh Guid, so the entry gets its own slot for loaded data.
		/// </summary>
		public GEHFileInfo(bool skipAllowed)
		{
			guid = System.Guid.NewGuid();
			this.skipAllowed = skipAllowed;
		}

		/// <summary>
		/// Reuses an existing Guid so this entry points at data already loaded under the other skip
		/// setting.
		/// </summary>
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
