using System;
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.Defines;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Represents a collection of <see cref="KindOfDL"/>s and their <see cref="KindOfDLItem"/>s.
    /// </summary>
    public abstract class KindOfDL : IComparable<KindOfDL>
    {
        /// <summary>
        /// How often do we want to try the download to a device, if there are items, not finished~
        /// </summary>
        private const int DOWNLOAD_RETRY = 3;

        private KindOfDLItems items;

        private GEHFile gehFile;
        private ISDownloadClass downloadClassFile;
        private IDownloadWorker dlWorker;

        private bool singleDL = false;

		private DeviceTypes workingOn;
		private ISDownloadClass dlClass;
		private ushort blockNumber;
        private DownloadType typeOfDownload;

        private int itemsDownloadRetry = DOWNLOAD_RETRY;

        protected KindOfDL()
        {
            items = new KindOfDLItems();
            ItemsToDownload = 0;
        }

        protected KindOfDL(IFirmwareFile firmwareFile, ISDownloadClass dlClass, IDownloadWorker dlWorker)
			: this(firmwareFile, dlClass, dlWorker, null)
        { }

        protected KindOfDL(IFirmwareFile firmwareFile, ISDownloadClass dlClass, IDownloadWorker dlWorker, ISDownloadClass downloadClassFile)
        {
            PreCreate(firmwareFile, dlClass, dlWorker);

			this.downloadClassFile = downloadClassFile;
        }

        /// <summary>
        /// The download class is cloned so later replacement or changes in a chain do not touch the
        /// caller's instance.
        /// </summary>
        private void PreCreate(IFirmwareFile firmwareFile, ISDownloadClass dlClass, IDownloadWorker dlWorker)
        {
            ItemsToDownload = 0;
			items = new KindOfDLItems();
            gehFile = firmwareFile.GEHFile;
            this.dlWorker = dlWorker;
            this.dlClass = (ISDownloadClass)dlClass.Clone();
            blockNumber = firmwareFile.BlockNumber;
			// A Sis file targets all devices and an IS file extended clients. Anything else starts
			// as Card and may be narrowed by SetWorkingOn.
			if (firmwareFile.IsSisFile)
			{
				workingOn = DeviceTypes.All;
			}
			else if (firmwareFile.IsISFile)
			{
				workingOn = DeviceTypes.Extended;
			}
			else
			{
				workingOn = DeviceTypes.Card;
			}
            typeOfDownload = DownloadType.Firmware;
        }

        /// <summary>
        /// Returns the number of <see cref="IISNr"/>s in the <see cref="KindOfDL"/>.
        /// </summary>
        public int IntercomServers
        {
            // Counts distinct server numbers only. For example, items on servers 3, 3 and 5 give
            // 2.
            get
            {
                List<byte> isNrNumbers = new List<byte>();

                foreach (var kindOfDLitem in items)
                {
                    IISNr isNr = kindOfDLitem.ISNr;

                    if (isNrNumbers.IndexOf(isNr.Number) < 0)
                    {
                        isNrNumbers.Add(isNr.Number);
                    }
                }
                return isNrNumbers.Count;
            }
        }

        /// <summary>
        /// Gets the <see cref="KindOfDLItems"/>.
        /// </summary>
        public KindOfDLItems Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// Gets the <see cref="IDownloadWorker"/>.
        /// </summary>
        public IDownloadWorker DLWorker
        {
            get
            {
                return dlWorker;
            }
        }

        /// <summary>
        /// Is the <see cref="KindOfDL"/> a singledownload.
        /// </summary>
        public bool SingleDownload
        {
            get
            {
                return singleDL;
            }
            protected set
            {
                singleDL = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="DeviceTypes"/> the <see cref="KindOfDL"/> is working on.
        /// </summary>
        public DeviceTypes WorkingOn
        {
            get
            {
                return workingOn;
            }
        }

		public ISDownloadClass DownloadClassFile
		{
			get
			{
				return downloadClassFile;
			}
		}

        /// <summary>
        /// Gets the <see cref="GEHFile"/>.
        /// </summary>
        public GEHFile GEHFile
        {
            get
            {
                return gehFile;
            }
            protected set
            {
                gehFile = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="ISDownloadClass"/>.
        /// </summary>
        public ISDownloadClass DownloadClass
        {
            get
            {
                return dlClass;
            }
            protected set
            {
                dlClass = value;
            }
        }

		/// <summary>
		/// Gets the BlockNumber.
		/// </summary>
		public ushort BlockNumber
		{
			get
			{
				return blockNumber;
			}
		}

        public DownloadType TypeOfDownload 
        { 
            get
            { 
                return typeOfDownload; 
            }
            set
            {
                typeOfDownload = value;
            }
        }

        public int ItemsToDownload { get; private set; }

        public bool IsRetryPossible()
        {
            if (itemsDownloadRetry > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Are all items in this class not finished downloading?
        /// </summary>
        /// <returns></returns>
        public bool AllItemsDownloaded(bool checkItemsToDownload)
        {
            int itemsNotDownloaded = 0;
            foreach (var item in Items)
            {
                if (!item.IsFinishedOrValidated())
                {
                    itemsNotDownloaded++;
                }
            }
            if (checkItemsToDownload == false)
            {
                if (itemsNotDownloaded > 0)
                {
                    return false;
                }
                return true;
            }

            // The baseline starts at 0, so the first call with unfinished items only records their
            // number and does not use up a retry.
            if (ItemsToDownload < itemsNotDownloaded)
            {
                ItemsToDownload = itemsNotDownloaded;
                if (ItemsToDownload > 0)
                {
                    return false;
                }
                return true;
            }
            else
            {
                if (itemsNotDownloaded > 0)
                {
                    if (ItemsToDownload == itemsNotDownloaded)
                    {
                        if (itemsDownloadRetry > 0)
                        {
                            itemsDownloadRetry--;
                            return false;
                        }
                        return true;
                    }
                    else
                    {
                        ItemsToDownload = itemsNotDownloaded;
                        itemsDownloadRetry = DOWNLOAD_RETRY;
                        return false;
                    }
                    
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Error and progress are cleared on every item, including finished ones, while only
        /// unfinished items go back to Untouched.
        /// </summary>
        public void ResetAllNotFinishedItemStates()
        {
            foreach (var item in Items)
            {
                if (!item.IsFinishedOrValidated())
                {
                    item.ItemState = ItemState.Untouched;
                }
                item.Error = false;
                item.Progress = 0;              
            }
        }

        /// <summary>
        /// Finished and validated items are never changed. Error is always applied, and any other
        /// state is applied only to items without an error flag.
        /// </summary>
        public void SetAllItemsState(ItemState itemState)
        {
            foreach (var item in Items)
            {
                if (!item.IsFinishedOrValidated())
                {
                    if (itemState != ItemState.Error)
                    {
                        if (item.Error == false)
                        {
                            item.ItemState = itemState;
                        }
                    }
                    else
                    {
                        item.ItemState = itemState;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true, if the item should be ProgFlashed before it is restarted
        /// </summary>
        public bool ProgFlashBeforeRestart(KindOfDLItem item)
        {
            // Only substations whose current class wants ProgFlash after the restart skip
            // ProgFlash before it.
            return !((this.WorkingOn == DeviceTypes.SubStation) && item.DLClassCurrent.ProgFlashAfterRestart);
        }

        /// <summary>
        /// Returns true if the item should be restarted immediately instead of restarting it on an own request later
        /// </summary>
        public bool RestartImmediately(KindOfDLItem item)
        {
            // Substation and all-device batches are restarted later by a separate request.
            return (this.WorkingOn != DeviceTypes.SubStation) && (this.WorkingOn != DeviceTypes.All) && (!item.DLClassCurrent.ProgFlashWithoutRestart);
        }

        /// <summary>
        /// Defines the workingOn property of the kind of DL
        /// </summary>
        protected void SetWorkingOn(KindOfDLItem item)
        {
            // Only narrows Card or SubStation batches; extended and all-device batches keep the
            // type taken from the file.
            if ((workingOn != DeviceTypes.Extended) && (WorkingOn != DeviceTypes.All))
            {
                if (item.IsCard())
                {
                    workingOn = DeviceTypes.Card;
                    return;
                }

                workingOn = DeviceTypes.SubStation;
            }
        }

        /// <summary>
        /// Compares to an other <see cref="KindOfDL"/>.
		/// 1.) first its items 
		/// 2.) blocknumber
        /// </summary>
        /// <param name="other"><see cref="KindOfDL"/> to compare with.</param>
        /// <returns><c>0</c> if equal, <c>negative</c> if this is less, <c>positive</c> if this is greater.</returns>
        public int CompareTo(KindOfDL other)
		{
            int result = items.CompareTo(other.items);
            if (result != 0)
            {
                return result;
			}
            return blockNumber.CompareTo(other.blockNumber);
        }
    }
}
