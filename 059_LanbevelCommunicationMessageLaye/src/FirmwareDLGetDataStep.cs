/*
 * Carries the state of one data-fetch step of a firmware download. The server, the server list and
 * the two option flags are fixed by the constructor. Progress, error, the CPU objects, directory
 * data, download data and card blocks are writable, so the code running the step can fill them in
 * as it proceeds.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Communication.Common.Cct.Download;

namespace Lanbevel.Communication.MessageLayer
{
	internal class FirmwareDLGetDataStep
	{
		private IISPasswd intercomServer;
		private IList<IISPasswd> intercomServers;
		private bool dataWithNames;
		private bool ignoreDiffPasswords;
		private byte progress;
		private ISFirmwareDLError firmwareDLError;
		private ICPUObject cpuObject;
		private ICPUObject connectedCpuObject;
		private StorageDownloadData storageDownloadData;

		public FirmwareDLGetDataStep(IISPasswd intercomServer, IList<IISPasswd> intercomServers, bool dataWithNames, bool ignoreDiffPasswords)
		{
			this.intercomServer = intercomServer;
			this.intercomServers = intercomServers;
			this.dataWithNames = dataWithNames;
			this.ignoreDiffPasswords = ignoreDiffPasswords;
			// A fresh step reports zero progress and NoError until the caller sets otherwise.
			this.progress = 0;
			this.firmwareDLError = ISFirmwareDLError.NoError;
		}

		public IISPasswd IntercomServer
		{
			get
			{
				return intercomServer;
			}
		}

		public IList<IISPasswd> IntercomServers
		{
			get
			{
				return intercomServers;
			}
		}

		public bool DataWithNames
		{
			get
			{
				return dataWithNames;
			}
		}

		public bool IgnoreDiffPasswords
		{
			get
			{
				return ignoreDiffPasswords;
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

		public ICPUObject CPUObject
		{
			get
			{
				return cpuObject;
			}
			set
			{
				cpuObject = value;
			}
		}

		public ICPUObject ConnectedCPUObject
		{
			get
			{
				return connectedCpuObject;
			}
			set
			{
				connectedCpuObject = value;
			}
		}

		public INVDirData NVDirData { get; set; }

		public StorageDownloadData DownloadData
		{
			get
			{
				return storageDownloadData;
			}
			set
			{
				this.storageDownloadData = value;
			}
		}

		public ISFirmwareDLError FirmwareDLError
		{
			get
			{
				return firmwareDLError;
			}
			// This is a plain setter: a later assignment overwrites an earlier error, including
			// setting it back to NoError.
			set
			{
				firmwareDLError = value;
			}
		}

		public IPreAudioCardBlocks PreAudioCardBlocks { get; set; }
	}
}
