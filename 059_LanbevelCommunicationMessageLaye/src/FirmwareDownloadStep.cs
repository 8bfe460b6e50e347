/*
 * Holds the state of one planned download (a KindOfDL) while it runs. It keeps the plan data it
 * belongs to, the connected and working server numbers, and options copied from the firmware files
 * at construction. Callers update its progress, error and online-server values, and
 * UseItemProgress pushes the step's progress into each item.
 */
using System;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Cct.Download;


namespace Lanbevel.Communication.MessageLayer
{
	internal class FirmwareDownloadStep
	{
		private KindOfDL kindOfDL;
		private IISNr connectedISNr;
		private IISNr workingISNr;
		private DLExecuteData executeData;
		private IOnlineIntercomServers onlineISs;
		private bool immediateOfflineDL;
		private bool manualRestart;

		private byte progress;
		private bool commonFireOnProgressEventValue;
		private ISFirmwareDLError firmwareDLError;
		private KindOfDL lastKindOfDL;

		public FirmwareDownloadStep(KindOfDL kindOfDL, 
			DLExecuteData executeData, IISNr connectedISNr,
			IFirmwareFiles firmwareFiles, KindOfDL lastKindOfDL,
			ushort waitTime, bool restartGracefully)
		{
			this.kindOfDL = kindOfDL;
			this.connectedISNr = connectedISNr;
			// Holds the Clone() result rather than the passed object, here and in the setter.
			this.workingISNr = (IISNr)this.connectedISNr.Clone();
			this.executeData = executeData;
			// Copied once, so later changes to firmwareFiles are not seen by this step.
			this.immediateOfflineDL = firmwareFiles.ImmediateOfflineDownload;
			this.manualRestart = firmwareFiles.ManualRestart;
			this.progress = 0;
			// No online-server list exists until a caller sets OnlineISs.
			this.onlineISs = null;
			// Progress events fire by default.
			this.commonFireOnProgressEventValue = true;
			firmwareDLError = ISFirmwareDLError.NoError;
			this.lastKindOfDL = lastKindOfDL;

			this.WaitTime = waitTime;
			this.RestartGracefully = restartGracefully;
		}

		public KindOfDL KindOfDL
		{
			get
			{
				return kindOfDL;
			}
		}

		public IISNr ConnectedISNr
		{
			get
			{
				return connectedISNr;
			}
		}

		public IISNr WorkingISNr
		{
			get
			{
				return workingISNr;
			}
			set
			{
				workingISNr = (IISNr)value.Clone();
			}
		}

		public DLExecuteData ExecuteData
		{
			get
			{
				return executeData;
			}
		}

		public bool ImmediateOfflineDL
		{
			get
			{
				return immediateOfflineDL;
			}
		}

		public bool ManualRestart
		{
			get
			{
				return manualRestart;
			}
		}

		public byte Progress
		{
			get
			{
				return progress;
			}
			set
			{
				progress = value;
			}
		}

		public bool CommonFireOnProgressEventValue
		{
			get
			{
				return commonFireOnProgressEventValue;
			}
			set
			{
				commonFireOnProgressEventValue = value;
			}
		}

		public IOnlineIntercomServers OnlineISs
		{
			get
			{
				return onlineISs;
			}
			set
			{
				onlineISs = value;
			}
		}

		public ISFirmwareDLError FirmwareDLError
		{
			get
			{
				return firmwareDLError;
			}
			set
			{
				firmwareDLError = value;
			}
		}

		public void UseItemProgress()
		{
			// Overwrites every item's progress with the step's value; for example, 40 goes to all
			// items of a chain.
			foreach (KindOfDLItem kindOfDLItem in kindOfDL.Items)
			{
				kindOfDLItem.Progress = Progress;
			}
		}

		public KindOfDL LastKindOfDL
		{
			get
			{
				return lastKindOfDL;
			}
		}

		/// <summary>
		/// Fixed at construction and read-only from outside.
		/// </summary>
		public ushort WaitTime
        {
            get;
			private set;
		}

		public bool RestartGracefully
		{
            get;
			private set;
		}
	}
}
