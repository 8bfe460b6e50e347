using System.Collections.Generic;

using Lanbevel.Communication.Common.Cct.Download;


namespace Lanbevel.Communication.MessageLayer
{
	/// <summary>
	/// List of firmware files for one download job, plus the restart and download-mode options that
	/// apply to the whole job.
	/// </summary>
	public class FirmwareFiles : List<IFirmwareFile>, IFirmwareFiles
	{
		public FirmwareFiles()
		{
			this.ImmediateOfflineDownload = false;
			ManualRestart = false;

			// Without an explicit type, files are grouped by station type.
			this.TypeOfDownload = DownloadType.SortByStationType;
		}

		public FirmwareFiles(DownloadType typeOfDownload)
		{
			this.ImmediateOfflineDownload = false;
			ManualRestart = false;

			this.TypeOfDownload = typeOfDownload;
		}

		/// <summary>
		/// With ManualRestart set, only one file may be queued: an empty list accepts a file, a
		/// non-empty one does not.
		/// </summary>
		public bool MoreFilesAllowed()
		{
			return ((this.Count <= 0) || (!this.ManualRestart));
		}

		/// <summary>
		/// Wait time in seconds after download gracefull SisPrematureRestart
		/// </summary>
		public ushort WaitTime { get; set; }

		/// <summary>
		/// Gracefull SisPrematureRestart after download
		/// </summary>
		public bool RestartGracefully { get; set; }

		/// <summary>
		/// Restart and download immediate on all connected stations
		/// </summary>
		public bool ImmediateOfflineDownload { get; set; }

		/// <summary>
		/// Restart after every download (only valid for SIS)
		/// </summary>
		public bool ManualRestart { get; set; }

		/// <summary>
		/// type of download right now only important for virtuoSIS (cct communication)
		/// </summary>
		public DownloadType TypeOfDownload { get; set; }
	}
}
