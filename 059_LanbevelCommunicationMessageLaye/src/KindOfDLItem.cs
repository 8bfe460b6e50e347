using System;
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
    /// Represents a single device item of a <see cref="KindOfDL"/>.
    /// </summary>
    public class KindOfDLItem : IComparable<KindOfDLItem>
    {
        private IVersionInfo oldISVersion;

        // local access for performance reasons
        private bool isExtendedClient;
        private bool isCard;
        
        private bool isSubStation;
        private bool isSubProcessor;

        /// <summary>
        /// Progress and its step weights are in percent; the restart and ProgFlash steps default to
        /// 10 and 15.
        /// </summary>
        private byte progress = 0;
        
        private byte progressInternalDLState = 0;

        private byte progressWaitForDeviceDL = 0;
        private byte downloadState = 0;
        /// <summary>
        /// Added to Progress when the server reports a restart and used as the full restart share
        /// in intermediate progress.
        /// </summary>
        private byte progressRestart = 10;

        private byte progressProgFlash = 15;

        private ushort cardBlockCount = 0;

        private KindOfDLItem()
        { }

        /// <summary>
        /// Creates a <see cref="KindOfDLItem"/>.
        /// </summary>
        /// <param name="data">Underlying data of the <see cref="KindOfDLItem"/>.</param>
        public KindOfDLItem(IFirmwareDLData data, ISDownloadClass dlClassCurrent)
        {
            PreCreate(data, dlClassCurrent, null);
        }

        /// <summary>
        /// Creates a <see cref="KindOfDLItem"/>.
        /// </summary>
        /// <param name="data">Underlying data of the <see cref="KindOfDLItem"/>.</param>
        public KindOfDLItem(IFirmwareDLData data, ISDownloadClass dlClassCurrent, ISDownloadClass dlClassNew)
        {
            PreCreate(data, dlClassCurrent, dlClassNew);
        }

        private void PreCreate(IFirmwareDLData data, ISDownloadClass dlClassCurrent, ISDownloadClass dlClassNew)
        {
            // Fields are copied once here; later changes to data are not seen, except that data is
            // marked as processed.
            Address = data.Address;
            CardType = data.CardType;
            ISNr = data.ISPasswd.Number;
            Password = data.ISPasswd.Password;
            oldISVersion = data.ISVersionOld;
            StationType = data.StationType;
            SubStationType = data.SubStationType;
            // LocalAccess for Performance reasons
            isCard = data.IsCard();
            isSubStation = data.IsSubStation();
            isSubProcessor = data.IsSubProcessor();
            // \LocalAccess for Performance reasons
            ExStationType = data.ExStationType;
            // LocalAccess for Performance reasons
            isExtendedClient = data.IsExtendedClient();
            // \LocalAccess for Performance reasons
            ExtendedAddress = data.ExtendedAddress;
            DriverClass = data.DriverClass;
            FirmwareClass = data.FirmwareClass;
            DLClassCurrent = dlClassCurrent;
            DLClassNew = dlClassNew;
            SerialNr = data.SerialNr;
            SftpDownloadSettings = data.SftpDownloadSettings;
            // Marks the source as taken so the caller can tell which data has already been put
            // into an item.
            data.Processed = true;
            Error = false;
            RequiresRestart = false;
            Restarted = false;
            ItemState = ItemState.Untouched;
            Progress = 0;
            cardBlockCount = data.CardBlockCount;
        }

        public ItemState ItemState
        {
            get;
            set;
        }

        public bool Error
        {
            get;
            set;
        }

        /// <summary>
        /// Defines if a item requires a restart of the device during download.
        /// If not true, a physical restart may be got by the end of the download of its class.
        /// </summary>
        public bool RequiresRestart
        {
            get;
            set;
        }

        /// <summary>
        /// Marks, if the item has been restarted physically
        /// </summary>
        public bool Restarted
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the current progress of this part of the download.
        /// </summary>
        public byte Progress
        {
            get
            {
                return progress;
            }
            // Each assignment first saves the old value in LastProgress, so setting the same value
            // twice loses the earlier one.
            set
            {
                LastProgress = progress;
                progress = value;
            }
        }

        /// <summary>
        /// Get the last progress of this part/class of download.
        /// </summary>
        public byte LastProgress
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the ISNr the item is assigned to.
        /// </summary>
        public IISNr ISNr
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="Cct.Address"/> of the item.
        /// </summary>
        public IAddress Address
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="Cards">Type of Card</see>.
        /// </summary>
        public Cards CardType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="StationTypes">Type of Station.</see>
        /// </summary>
        public StationTypes StationType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="SubStationTypes">Type of Station uf Substation.</see>
        /// </summary>
        public SubStationTypes SubStationType
        {
            get;
            private set;
        }

        public ExStationType ExStationType
        {
            get;
            private set;
        }

        public byte FirmwareClass
        {
            get;
            private set;
        }

        public IPasswd Password
        {
            get;
            private set;
        }

        public IVersionInfo ISVersionCurrent
        {
            get;
            private set;
        }

        public ISDownloadClass DLClassCurrent
        {
            get;
            private set;
        }

        /// <summary>
        /// Use with caution now, is only used to remember, which DLClass is loaded actually
        /// </summary>
        public ISDownloadClass DLClassNew
        {
            get;
            private set;
        }

        public IAddress ExtendedAddress
        {
            get;
            private set;
        }

        public byte DriverClass
        {
            get;
            private set;
        }

        public string SerialNr
        {
            get;
            private set;
        }

        public ISftpDownloadSettings SftpDownloadSettings 
        { 
            get;
            private set; 
        }

        /// <summary>
        /// Is this client an extended client?
        /// </summary>
        /// <returns></returns>
        public bool IsExtendedClient()
        {
            return isExtendedClient;
        }

        public bool IsCard()
        {
            return isCard;
        }

        public bool IsSubStation()
        {
            return isSubStation;
        }

        public bool IsSubProcessor()
        {
            return isSubProcessor;
        }

        /// <summary>
        /// Is the <see cref="KindOfDLItem"/> finished?
        /// </summary>
        /// <returns></returns>
        public bool IsFinishedOrValidated()
        {
            // Both Finished and Validated count as done for retries and state resets.
            if ((ItemState == ItemState.Finished) ||
                (ItemState == ItemState.Validated))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true, if the item needs an active restart of the device.
        /// Means: After ProgFlash nee dto restart the device, not only the wrfl command.
        /// </summary>
        /// <returns></returns>
        public bool NeedsRestart()
        {
            // False again once Restarted is set, so a restart is asked for at most once per item.
            if (RequiresRestart && (Restarted == false))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public byte ProgressRestart
        {
            get
            {
                return progressRestart;
            }
            set
            {
                progressRestart = value;
            }
        }

        public byte ProgressProgFlash
        {
            get
            {
                return progressProgFlash;
            }
            set
            {
                progressProgFlash = value;
            }
        }

        public byte ProgressInternalDLState
        {
            get
            {
                return progressInternalDLState;
            }
            set
            {
                progressInternalDLState = value;
            }
        }

        public byte DownloadState
		{
            get
            {
                return downloadState;
            }
            set
            {
                downloadState = value;
            }
        }

        public byte ProgressWaitForDeviceDL
        {
            get
            {
                return progressWaitForDeviceDL;
            }
            set
            {
                progressWaitForDeviceDL = value;
            }
        }

        public ushort CardBlockCount
        {
            get
            {
                return cardBlockCount;
            }
        }

        #region IComparable Member

        /// <summary>
        /// When this item has a serial number, only serial numbers are compared, even if the other
        /// item has none. Without one, ordering is by intercom server and then by address.
        /// </summary>
        public int CompareTo(KindOfDLItem other)
        {
			if (!string.IsNullOrEmpty(SerialNr))
			{
				return SerialNr.CompareTo(other.SerialNr);
			}

			int result = ISNr.CompareTo(other.ISNr);

            if (result != 0)
            {
                return result;
            }

            return Address.CompareTo(other.Address);
        }

        #endregion
    }
}
