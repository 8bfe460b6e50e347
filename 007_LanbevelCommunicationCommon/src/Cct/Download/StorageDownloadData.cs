using System;
using System.Collections.Generic;
using Lanbevel.Common;
using Lanbevel.Utils;
using Lanbevel.Utils.Functions;
using Lanbevel.Common.DataTypes;
using log4net;

namespace Lanbevel.Communication.Common.Cct.Download
{
    /// <summary>Storage for card downloads</summary>
    public class StorageDownloadData : ICloneable
    {
        /// <summary>Cards for downloading. The same cards may be at different lines.</summary>
        private List<StorageCardData> cards;
        /// <summary>Stations for downloading. The same stations may be at different lines.</summary>
        private List<StorageStationData> stations;

        /// <summary>Empty card to download config</summary>
        public StorageDownloadData()
        {
            cards = new List<StorageCardData>();
            stations = new List<StorageStationData>();
        }

        /// <summary>Cards for downloading. The same card may be at different lines.</summary>
        public List<StorageCardData> Cards
        {
            get => cards;
        }

        /// <summary>Stations for downloading. The same station may be at different lines.</summary>
        public List<StorageStationData> Stations
        {
            get { return stations; }
        }

        #region ICloneable Members

        /// <summary>Creates a new object that is a copy of the current instance.</summary>
        /// <returns>A copy of this object.</returns>
        public object Clone()
        {
            StorageDownloadData clonedData = new StorageDownloadData();
            // Each card and station is cloned, so changing the copy never affects the lists of the
            // original.
            foreach (StorageCardData card in this.cards)
            {
                clonedData.Cards.Add((StorageCardData) card.Clone());
            }
            foreach (StorageStationData station in this.stations)
            {
                clonedData.Stations.Add((StorageStationData) station.Clone());
            }
            return clonedData;
        }

        #endregion
    }
}
