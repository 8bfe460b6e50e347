using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Communication.CommunicationCCT;

namespace Lanbevel.Communication.FirmwareDownload
{
    /// <summary>
    /// Typed DataSet of the firmware download's master data (its designer file is missing), read
    /// from Lanbevel.Communication.FirmwareDownload.MasterData.xml beside the library: the card and
    /// station types with their names and whether firmware can be downloaded to them, and the
    /// generic download types with the card or station types a generic firmware file is for.
    /// </summary>
    public class DataSetMasterData : DataSet
    {
        private const string MasterDataFile = "Lanbevel.Communication.FirmwareDownload.MasterData.xml";

        public DataSetMasterData()
        {
            this.DataSetName = "DataSetMasterData";
            this.Tables.AddRange(new DataTable[] { Cards, Stations, GenericCards, GenericStations });
        }

        public CardsDataTable Cards { get; } = new CardsDataTable();
        public StationsDataTable Stations { get; } = new StationsDataTable();
        public GenericCardsDataTable GenericCards { get; } = new GenericCardsDataTable();
        public GenericStationsDataTable GenericStations { get; } = new GenericStationsDataTable();

        /// <summary>
        /// Reads the master data shipped beside the library.
        /// </summary>
        public void Load(ISettingsCCT settingsCCT)
        {
            this.ReadXml(Path.Combine(Path.GetDirectoryName(typeof(DataSetMasterData).Assembly.Location), MasterDataFile));
        }

        /// <summary>
        /// A card or station type of the master data.
        /// </summary>
        public abstract class DeviceTypeRow : DataRow, IMDDeviceRow
        {
            internal DeviceTypeRow(DataRowBuilder builder) : base(builder) { }

            public byte Type { get { return (byte)this["Type"]; } set { this["Type"] = value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
            public bool Downloadable { get { return (bool)this["Downloadable"]; } set { this["Downloadable"] = value; } }

            /// <summary>
            /// A downloadable type takes the file when the device is of this type; a file that is
            /// not generic must also be for this type itself.
            /// </summary>
            public bool CheckType(IDataRow dataRow, GEHFile file, bool genericType)
            {
                IDeviceDataRow device = dataRow as IDeviceDataRow;
                return this.Downloadable && device != null && device.Type == this.Type && (genericType || file.DownloadType == this.Type);
            }
        }

        public class CardsRow : DeviceTypeRow
        {
            internal CardsRow(DataRowBuilder builder) : base(builder) { }
        }

        public class CardsDataTable : TypedTable<CardsRow>
        {
            public CardsDataTable() : base("Cards", b => new CardsRow(b), "Type", typeof(byte), "Name", typeof(string), "Downloadable", typeof(bool)) { }

            public CardsRow FindByType(byte type)
            {
                return this.FirstOrDefault(row => row.Type == type);
            }

            /// <summary>
            /// The card types of a download type (only the downloadable ones if asked).
            /// </summary>
            public List<CardsRow> GetData(byte downloadType, bool onlyDownloadable)
            {
                return this.Where(row => row.Type == downloadType && (row.Downloadable || !onlyDownloadable)).ToList();
            }

            /// <summary>
            /// The downloadable card types a generic file is for.
            /// </summary>
            public List<CardsRow> GetCards(IList<GenericCardsRow> genericTypes, GEHFile file)
            {
                return this.Where(row => row.Downloadable && genericTypes.Any(generic => generic.CardType == row.Type)).ToList();
            }
        }

        public class StationsRow : DeviceTypeRow
        {
            internal StationsRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// The firmware of this type is for the station's sub processor.
            /// </summary>
            public bool SubProcessor { get { return (bool)this["SubProcessor"]; } set { this["SubProcessor"] = value; } }
        }

        public class StationsDataTable : TypedTable<StationsRow>
        {
            public StationsDataTable() : base("Stations", b => new StationsRow(b), "Type", typeof(byte), "Name", typeof(string), "Downloadable", typeof(bool), "SubProcessor", typeof(bool)) { }

            public StationsRow FindByType(byte type)
            {
                return this.FirstOrDefault(row => row.Type == type);
            }

            public StationsRow GetData(byte downloadType, bool onlyDownloadable)
            {
                return this.FirstOrDefault(row => row.Type == downloadType && (row.Downloadable || !onlyDownloadable));
            }

            /// <summary>
            /// The downloadable station types of a generic file.
            /// </summary>
            public List<StationsRow> GetStations(IList<StationTypes> stationTypes)
            {
                return this.Where(row => row.Downloadable && stationTypes.Contains((StationTypes)row.Type)).ToList();
            }
        }

        public class GenericCardsRow : DataRow
        {
            internal GenericCardsRow(DataRowBuilder builder) : base(builder) { }

            public byte GenericType { get { return (byte)this["GenericType"]; } }
            public byte CardType { get { return (byte)this["CardType"]; } }
        }

        public class GenericCardsDataTable : TypedTable<GenericCardsRow>
        {
            public GenericCardsDataTable() : base("GenericCards", b => new GenericCardsRow(b), "GenericType", typeof(byte), "CardType", typeof(byte)) { }

            public bool IsGenericType(byte downloadType)
            {
                return this.Any(row => row.GenericType == downloadType);
            }

            public IList<GenericCardsRow> GetTypes(byte downloadType)
            {
                return this.Where(row => row.GenericType == downloadType).ToList();
            }
        }

        public class GenericStationsRow : DataRow
        {
            internal GenericStationsRow(DataRowBuilder builder) : base(builder) { }

            public byte GenericType { get { return (byte)this["GenericType"]; } }
            public byte StationType { get { return (byte)this["StationType"]; } }
        }

        public class GenericStationsDataTable : TypedTable<GenericStationsRow>
        {
            public GenericStationsDataTable() : base("GenericStations", b => new GenericStationsRow(b), "GenericType", typeof(byte), "StationType", typeof(byte)) { }

            public bool IsGenericType(byte downloadType)
            {
                return this.Any(row => row.GenericType == downloadType);
            }

            public IList<StationTypes> GetTypes(byte downloadType)
            {
                return this.Where(row => row.GenericType == downloadType).Select(row => (StationTypes)row.StationType).ToList();
            }
        }
    }
}
