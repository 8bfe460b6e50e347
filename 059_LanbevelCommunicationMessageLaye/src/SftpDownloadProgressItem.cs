/*
 * Per-station progress record: the download item, finished and error flags, accumulated progress
 * and the last state seen, which starts as NotStarted.
 */
namespace Lanbevel.Communication.MessageLayer
{
	internal class SftpDownloadProgressItem
	{
		public SftpDownloadProgressItem(KindOfDLItem item, byte progress)
		{
			Item = item;
			OldDownloadState = SisDownloadState.NotStarted;
			Progress = progress;
		}

		public KindOfDLItem Item { get; private set; }
		public bool Finished { get; set; }
		public bool Error { get; set; }
		public byte Progress { get; set; }
		public SisDownloadState OldDownloadState { get; set; }
	}

}
