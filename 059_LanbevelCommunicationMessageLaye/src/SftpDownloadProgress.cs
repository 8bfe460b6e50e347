/*
 * Tracks SFTP downloads for several stations and turns their state events into progress, failure
 * and finished notifications. Items are keyed by station number, so only one item per number is
 * active and the others wait until ActivateWaitItems moves them in. Each download state owns a
 * share of the start-to-end progress range. DoStateUpdate adds up completed shares and sets an
 * event once no active item is unfinished, which WaitTillFinished blocks on.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lanbevel.Communication.MessageLayer
{
	internal class SftpDownloadProgress
	{
		private Dictionary<byte, SftpDownloadProgressItem> workItems = new Dictionary<byte, SftpDownloadProgressItem>();
		private List<SftpDownloadProgressItem> waitItems = new List<SftpDownloadProgressItem>();
		private Dictionary<SisDownloadState, byte> downloadStateProgressBreakup = new Dictionary<SisDownloadState, byte>();

		public SftpDownloadProgress(ISFirmwareDLMsgs isFirmwareDL, KindOfDL kindOfDL, byte startProgress, byte endProgress)
		{
			ISFirmwareDL = isFirmwareDL;
			KindOfDL = kindOfDL;
			StartProgress = startProgress;
			EndProgress = endProgress;
			Finished = new System.Threading.AutoResetEvent(false);
			downloadStateProgressBreakup.Add(SisDownloadState.NotStarted, 0);
			// Shares are 15, 25 and 60 percent of the range, e.g. start 10 and end 90 give 12, 20
			// and 48; the last state maps to a fixed 100 instead.
			downloadStateProgressBreakup.Add(SisDownloadState.Preparation, GetProgressBreakup(endProgress - startProgress, 15));
			downloadStateProgressBreakup.Add(SisDownloadState.Transfer, GetProgressBreakup(endProgress - startProgress, 25));
			downloadStateProgressBreakup.Add(SisDownloadState.FinalizeDownload, GetProgressBreakup(endProgress - startProgress, 60));
			downloadStateProgressBreakup.Add(SisDownloadState.FinalizeDownloaded, 100);
		}

		private ISFirmwareDLMsgs ISFirmwareDL { get; set; }
		private KindOfDL KindOfDL { get; set; }
		private byte StartProgress { get; set; }
		private byte EndProgress { get; set; }
		private System.Threading.AutoResetEvent Finished { get; set; }

		public bool HasWaitItems
		{
			get
			{
				return waitItems.Count > 0;
			}
		}

		public List<KindOfDLItem> WorkItems
		{
			get
			{
				return workItems.Select(item => item.Value.Item).ToList<KindOfDLItem>();
			}
		}

		public bool AddItem(KindOfDLItem item)
		{
			// A second item for an already active number goes to the wait list, and the method
			// returns false.
			if (!workItems.ContainsKey(item.ISNr.Number))
			{
				workItems.Add(item.ISNr.Number, new SftpDownloadProgressItem(item, StartProgress));
				return true;
			}
			waitItems.Add(new SftpDownloadProgressItem(item, StartProgress));
			return false;
		}

		public void RemoveItem(KindOfDLItem item)
		{
			// The active entry is dropped only if it holds this same item, so removing a waiting
			// duplicate leaves the active one running; only the first matching wait entry is
			// removed.
			if (workItems.ContainsKey(item.ISNr.Number) && workItems[item.ISNr.Number].Item.Equals(item))
			{
				workItems.Remove(item.ISNr.Number);
			}
			waitItems.Remove(waitItems.FirstOrDefault(downloadProgressItem => downloadProgressItem.Item.Equals(item)));
		}

		public void ActivateWaitItems()
		{
			// Iterates a copy so wait entries can be removed during the loop; of several waiting
			// items with one number, only the first is moved in.
			waitItems.ToList().ForEach(item =>
			{
				if (!workItems.ContainsKey(item.Item.ISNr.Number))
				{
					workItems.Add(item.Item.ISNr.Number, item);
					waitItems.Remove(item);
				}
			});
		}

		public void DoStateUpdate(SftpDownloadEventArgs sftpEventArgs)
		{
			SftpDownloadProgressItem item = null;
			if (workItems.TryGetValue(sftpEventArgs.ISNr.Number, out item))
			{
				if (item != null)
				{
					// Any non-zero error code ends the item as failed.
					if (sftpEventArgs.ErrorCode != 0)
					{
						// On error, the error and failure events fire and no progress is reported.
						item.Error = true;
						item.Finished = true;
						if (sftpEventArgs.DownloadState == SisDownloadState.StateFileLost)
						{
							item.Item.DownloadState = Common.Cct.Download.SisDownloadState.StateFileLost;
						}
						ISFirmwareDL.FireOnFirmwareDLError(sftpEventArgs.ISNr, ISFirmwareDLError.SftpFailed);
						ISFirmwareDL.FireOnFailure(KindOfDL, item.Item);
						CheckAllFinished();
						return;
					}
					else
					{
						SisDownloadState eventArgsState = sftpEventArgs.DownloadState;
						if (eventArgsState == SisDownloadState.StateFileLost)
						{
							// A lost state file without an error code counts as a finished
							// download.
							item.Finished = true;
							ISFirmwareDL.FireOnFinished(KindOfDL, item.Item);
						}
						else
						{
							if (item.OldDownloadState != sftpEventArgs.DownloadState)
							{
								// On a state change, the full share of the state just left is
								// added. For example, in a 10 to 90 range, leaving Preparation
								// takes 10 to 22; halfway through Transfer the report is then 22 +
								// 20 * 50 / 100 = 32.
								item.Progress += GetProgressBreakupValue(item.OldDownloadState);
								item.OldDownloadState = sftpEventArgs.DownloadState;
							}
							ISFirmwareDL.FireOnProgress(KindOfDL, item.Item, (byte)(item.Progress + GetProgressValue(sftpEventArgs)));
						}
					}
				}
			}
			// Events for unknown station numbers change nothing but still run the finished check.
			CheckAllFinished();
		}

		public void WaitTillFinished()
		{
			Finished.WaitOne();
		}

		private byte GetProgressValue(SftpDownloadEventArgs sftpEventArgs)
		{
			return (byte)(GetProgressBreakupValue(sftpEventArgs.DownloadState) * sftpEventArgs.Progress / 100);
		}

		private byte GetProgressBreakupValue(SisDownloadState state)
		{
			byte result = 0;
			downloadStateProgressBreakup.TryGetValue(state, out result);
			return result;
		}

		private byte GetProgressBreakup(int value, int percent)
		{
			return (byte)(value * percent / 100);
		}

		private void CheckAllFinished()
		{
			int leftItems = workItems.Count(pair => !pair.Value.Finished);
			// This also holds with no active items; the auto-reset event releases one waiter and
			// then resets.
			if (leftItems <= 0)
			{
				Finished.Set(); //Relase the WaitOne in List
			}
		}
	}
}
