/*
 * Builds a download that chains several device items under one firmware file and marks itself as
 * not a single download. Items are appended through AddItem; the first item added decides the
 * device type worked on, and later items can replace the download class.
 */
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Common.Defines;

namespace Lanbevel.Communication.MessageLayer
{
    internal class ChainDL : KindOfDL
    {
        private ChainDL()
        { }

		public ChainDL(IFirmwareFile firmwareFile, ISDownloadClass dlClass, IDownloadWorker dlWorker)
			: base(firmwareFile, dlClass, dlWorker)
		{
			this.SingleDownload = false;
		}

        public ChainDL(IFirmwareFile firmwareFile, ISDownloadClass dlClass, IDownloadWorker dlWorker, ISDownloadClass downloadClassFile) : 
            base(firmwareFile, dlClass, dlWorker, downloadClassFile)
        {
			this.SingleDownload = false;
		}

        public void AddItem(KindOfDLItem item)
        {
            if (item != null)
            {
                if (Items.Count == 0)
                {
                    SetWorkingOn(item);
                }
                // A clone of the item's class replaces the current class when the current one
                // skips long sequences and the item's does not, so one item that needs long
                // sequences turns skipping off for the whole chain.
                if (DownloadClass.SkipLongSequences && !item.DLClassCurrent.SkipLongSequences)
                {
                    DownloadClass = (ISDownloadClass)item.DLClassCurrent.Clone();
                }
                Items.Add(item);
            }
		}
    }
}
