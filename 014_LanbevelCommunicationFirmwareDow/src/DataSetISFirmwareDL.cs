/*
 * Holds the firmware download dialog's rows in four tables built on TypedTable, with a shared
 * block of common columns followed by table-specific ones. A firmware file is applied through each
 * table's PrepareForDownload, which filters its rows by type, hardware and state, passes the
 * remaining ones through UpdateVersion and hands the selected rows to FirmwareData.
 * CreateDownloadData turns a row into the FirmwareDLData for its download. The state, progress and
 * version setters find their row by IS number, and for devices also by address and flags;
 * ResetVersion later drops the applied versions again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.FirmwareDownload
{
    /// <summary>
    /// Typed DataSet of the firmware download dialog (its designer file is missing): one table per
    /// tab (intercom servers, cards, stations, SIS masters) with the columns the grids show and the
    /// row data a download needs. Rows hold their state as a State value, their versions as text
    /// (major.minor, the form the version parsers read back) and, while a firmware file is applied
    /// to them, the file's version in VersionNew with the value to go back to in VersionNewTemp.
    /// </summary>
    public class DataSetISFirmwareDL : DataSet
    {
        public DataSetISFirmwareDL()
        {
            // The tables already exist here because property initializers run before the
            // constructor body.
            this.DataSetName = "DataSetISFirmwareDL";
            this.Tables.AddRange(new DataTable[] { IntercomServers, Cards, Stations, SisMasters });
        }

        public IntercomServersDataTable IntercomServers { get; } = new IntercomServersDataTable();
        public CardsDataTable Cards { get; } = new CardsDataTable();
        public StationsDataTable Stations { get; } = new StationsDataTable();
        public SisMastersDataTable SisMasters { get; } = new SisMastersDataTable();

        private IEnumerable<FirmwareRow> AllRows
        {
            // The first table is cast to FirmwareRow so that the other typed tables can be
            // concatenated. The order is servers, cards, stations and then SIS masters.
            get { return IntercomServers.Cast<FirmwareRow>().Concat(Cards).Concat(Stations).Concat(SisMasters); }
        }

        /// <summary>
        /// The servers that have the server itself, a card or a station in the given state.
        /// </summary>
        public IList<IISNr> GetIntercomServers(State state)
        {
            // This also covers SIS master rows. Distinct on the byte IS number lists each server
            // once: server 2 Selected together with a Selected card of server 2 gives the single
            // entry 2.
            return AllRows.Where(row => row.State == state).Select(row => row.ISNr).Distinct().Select(nr => (IISNr)new ISNr(nr)).ToList();
        }

        /// <summary>
        /// The cards and stations in the given state (of one server, or of all with null), whose
        /// versions are read after a restart.
        /// </summary>
        public IRestartGetVersions CreateGetVersions(IISNr isNr, State state)
        {
            var getVersions = new RestartGetVersions();
            // Cards are cast to DeviceRow so that stations can be concatenated behind them.
            foreach (DeviceRow row in Cards.Cast<DeviceRow>().Concat(Stations))
            {
                // A null isNr takes the matching rows of every server.
                if (row.State == state && (isNr == null || isNr.Number == row.ISNr))
                {
                    getVersions.Add(new RestartGetVersion(new ISNr(row.ISNr), new Address(row.Address), row.IsCard ? DeviceTypes.Cards : DeviceTypes.Stations,
                        row.Type, row.SubDevice, row.ExtendedClient));
                }
            }
            return getVersions;
        }

        public void ResetProgressValues()
        {
            foreach (FirmwareRow row in AllRows)
            {
                // Only the progress is reset; states and versions stay as they are.
                row.Progress = 0;
            }
        }

        /// <summary>
        /// The new versions applied to the given servers, their cards and stations are dropped.
        /// </summary>
        public void ResetVersion(IList<IISNr> isNrs)
        {
            // SIS masters are not included here; their ResetVersion clears them.
            foreach (FirmwareRow row in IntercomServers.Cast<FirmwareRow>().Concat(Cards).Concat(Stations))
            {
                if (isNrs.Any(isNr => isNr.Number == row.ISNr))
                {
                    row.VersionNew = string.Empty;
                    row.VersionNewTemp = string.Empty;
                }
            }
        }

        /// <summary>
        /// Applies the file of the firmware data to a row: with checkVersion the row's version
        /// must pass the version selection against the file's version (a version not read or not
        /// readable passes only the selection of all). A row the file is applied
        /// to is selected, shows the file's version as VersionNew and keeps the version to go back
        /// to in VersionNewTemp; with compareLastSelection a row already showing the file's version
        /// (applied by the last selection) is left as it is. Returns whether the file applies.
        /// </summary>
        internal static bool UpdateVersion(IDataRow row, FirmwareData firmwareData, bool checkVersion, DownloadVersionSelect versionSelect, bool compareLastSelection)
        {
            GEHFile file = firmwareData.GEHFileData.GEHFile;
            bool sisFile = file.FileType == DownloadFileType.SIS;
            IVersionInfo newVersion = sisFile ? (IVersionInfo)file.NewSoftwareVersionSIS : file.NewSoftwareVersion;
            // A SIS version keeps its own ToString text, while other versions use VersionText,
            // which is the form stored in VersionNew and compared below.
            string newVersionText = sisFile ? (newVersion == null ? string.Empty : newVersion.ToString()) : VersionText(newVersion);

            // A file without a version skips the check, so every row that reaches this point is
            // applied.
            if (checkVersion && newVersion != null)
            {
                // An empty Version gives null. Otherwise the parser follows the file and row kind:
                // SIS display text, intercom server text together with the server type, or the
                // generic text with the file's sub processor flag.
                IVersionInfo version = row.Version.Length == 0 ? null
                    : sisFile ? SISVersion.GetSoftwareVersionFromDisplayString(row.Version)
                    : row is IntercomServersRow ? ISVersion.GetISSoftwareVersionFromOldText(((IntercomServersRow)row).Type, row.Version, false)
                    : Lanbevel.Communication.Common.DataTypes.Version.GetSoftwareVersionFromText(row.Version, firmwareData.SubProcessor);
                // A version that is missing or cannot be parsed passes only with All. For example,
                // with any other selection and an empty Version, the row is rejected and left
                // unchanged.
                if (version == null ? versionSelect != DownloadVersionSelect.All : !VersionInfo.Compare(version, newVersion, versionSelect))
                {
                    return false;
                }
            }

            // A row already selected with this same text is left alone and still counts as
            // applied, so it keeps its VersionNewTemp.
            if (compareLastSelection && row.VersionNew == newVersionText && (State)row.State == State.Selected)
            {
                return true;
            }
            // VersionNewTemp is set only on the first application. For example, with Version
            // "1.2", a file "1.5" gives Temp "1.2" and New "1.5"; a later file "1.6" keeps Temp
            // "1.2" and sets New "1.6".
            if (row.VersionNewTemp.Length == 0)
            {
                row.VersionNewTemp = row.VersionNew.Length > 0 ? row.VersionNew : row.Version;
            }
            row.VersionNew = newVersionText;
            // row is an IDataRow, whose State is a byte, hence the cast.
            row.State = (byte)State.Selected;
            row.StateText = firmwareData.Translator.StateText(State.Selected);
            return true;
        }

        /// <summary>
        /// major.minor, with a special, feature, test or build number as a word and the number
        /// after it, or a build number as third part: the forms VersionInfo.FromString reads back.
        /// </summary>
        internal static string VersionText(IVersionInfo version)
        {
            if (version == null)
            {
                return string.Empty;
            }
            // For example, Major 2 and Minor 10 give "2.10"; with SubVersion 3 of type Feature
            // this becomes "2.10 Feat 3", and of type BuildNumber "2.10.3". A SubVersion of 0
            // gives "2.10" whatever its type.
            string text = version.Major + "." + version.Minor;
            if (version.SubVersion == 0)
            {
                return text;
            }
            switch (version.SubVersionType)
            {
                case SubVersionType.Special: return text + " Spcl " + version.SubVersion;
                case SubVersionType.Feature: return text + " Feat " + version.SubVersion;
                case SubVersionType.Test: return text + " Test " + version.SubVersion;
                case SubVersionType.Build: return text + " Build " + version.SubVersion;
                case SubVersionType.BuildNumber: return text + "." + version.SubVersion;
                // An unknown sub version type drops the sub version.
                default: return text;
            }
        }

        /// <summary>
        /// The main version, and the sub device's after the delimiter when there is one.
        /// </summary>
        internal static string VersionText(IVersionInfo version, IVersionInfo subVersion)
        {
            string text = VersionText(version);
            // A null or empty sub version adds nothing, not even the delimiter.
            if (subVersion != null && !subVersion.IsEmpty())
            {
                text += VersionInfo.SubDeviceDelimiter + VersionText(subVersion);
            }
            return text;
        }

        /// <summary>
        /// Columns and members every row of the dialog has.
        /// </summary>
        public abstract class FirmwareRow : DataRow, IDataRow
        {
            /// <summary>
            /// Every getter unboxes the value of a column from RowColumns, so these columns must
            /// never hold DBNull; Values fills them all.
            /// </summary>
            internal FirmwareRow(DataRowBuilder builder) : base(builder) { }

            public byte ISNr { get { return (byte)this["ISNr"]; } set { this["ISNr"] = value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
            public string Version { get { return (string)this["Version"]; } set { this["Version"] = value; } }
            public string VersionNew { get { return (string)this["VersionNew"]; } set { this["VersionNew"] = value; } }
            public string VersionNewTemp { get { return (string)this["VersionNewTemp"]; } set { this["VersionNewTemp"] = value; } }
            /// <summary>
            /// Both properties read and write the same byte column: this one as State, the
            /// interface one as a raw byte.
            /// </summary>
            public State State { get { return (State)(byte)this["State"]; } set { this["State"] = (byte)value; } }
            byte IDataRow.State { get { return (byte)this["State"]; } set { this["State"] = value; } }
            public string StateText { get { return (string)this["StateText"]; } set { this["StateText"] = value; } }
            public int Progress { get { return (int)this["Progress"]; } set { this["Progress"] = value; } }
            public bool SubProcessor { get { return (bool)this["SubProcessor"]; } set { this["SubProcessor"] = value; } }
            public byte Revision { get { return (byte)this["Revision"]; } set { this["Revision"] = value; } }

            /// <summary>
            /// Rows in NoRight, NotSupported or Excluded can never be selected; DeviceRow also
            /// requires Downloadable.
            /// </summary>
            public virtual bool AllowedToAddToSelection
            {
                get { return State != State.NoRight && State != State.NotSupported && State != State.Excluded; }
            }

            public abstract FirmwareDLData CreateDownloadData();

            public virtual int CompareTo(IDataRow other)
            {
                // Two rows of the same class are ordered by IS number, for example IS 3 against IS
                // 5 gives a negative value; null or a row of another class gives -1.
                return other != null && other.GetType() == GetType() ? ISNr.CompareTo(other.ISNr) : -1;
            }

            /// <summary>
            /// Setting both together keeps the text in step with the state.
            /// </summary>
            internal void SetState(State state, string stateText)
            {
                State = state;
                StateText = stateText;
            }
        }

        /// <summary>
        /// The common columns, in the order of FirmwareRow, for TypedTable.
        /// </summary>
        private static readonly object[] RowColumns =
        {
            "ISNr", typeof(byte), "Name", typeof(string), "Version", typeof(string), "VersionNew", typeof(string), "VersionNewTemp", typeof(string),
            "State", typeof(byte), "StateText", typeof(string), "Progress", typeof(int), "SubProcessor", typeof(bool), "Revision", typeof(byte)
        };

        /// <summary>
        /// The array alternates column names and types; table-specific pairs follow the common
        /// ones, so a table's values must follow the same order.
        /// </summary>
        private static object[] Columns(params object[] more)
        {
            return RowColumns.Concat(more).ToArray();
        }

        private static object[] Values(ITextTranslation translation, byte isNr, string name, string version, State state, params object[] more)
        {
            // The values follow RowColumns: ISNr, Name, Version, empty VersionNew and
            // VersionNewTemp, State as byte, its translated text, Progress 0, SubProcessor false
            // and Revision 0. Null name or version become empty texts so that the string getters
            // never meet DBNull.
            return new object[] { isNr, name ?? string.Empty, version ?? string.Empty, string.Empty, string.Empty, (byte)state, translation.StateText(state), 0, false, (byte)0 }
                .Concat(more).ToArray();
        }

        #region Intercom servers

        public class IntercomServersRow : FirmwareRow
        {
            internal IntercomServersRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// The server type (IntercomServerTypes).
            /// </summary>
            public byte Type { get { return (byte)this["Type"]; } set { this["Type"] = value; } }

            /// <summary>
            /// The server's own firmware: its CPU card, with the current version as the old one.
            /// </summary>
            public override FirmwareDLData CreateDownloadData()
            {
                // A server downloads as its CPU card at address 0, with the old version parsed
                // from the row's text using the server's type.
                return new FirmwareDLData(new ISAndPassword(new ISNr(ISNr)), Lanbevel.Common.Defines.Cards.CPUCard, new Address(0),
                    ISVersion.GetISSoftwareVersionFromOldText(Type, Version, false));
            }
        }

        public class IntercomServersDataTable : TypedTable<IntercomServersRow>
        {
            /// <summary>
            /// Type is appended after the common columns, which is why Add passes it last.
            /// </summary>
            public IntercomServersDataTable() : base("IntercomServers", b => new IntercomServersRow(b), Columns("Type", typeof(byte))) { }

            public void Add(ITextTranslation translation, IISNr isNr, State state, IntercomServerTypes type)
            {
                // This row starts with an empty name and version.
                AddRow(Values(translation, isNr.Number, string.Empty, string.Empty, state, (byte)type));
            }

            public void Add(ITextTranslation translation, IISNr isNr, State state, string comment, IVersionInfo version, IntercomServerTypes type)
            {
                AddRow(Values(translation, isNr.Number, comment, VersionText(version), state, (byte)type));
            }

            public IntercomServersRow FindByISNr(byte isNr)
            {
                return this.FirstOrDefault(row => row.ISNr == isNr);
            }

            public IntercomServersRow GetISRow(IISNr isNr)
            {
                return FindByISNr(isNr.Number);
            }

            public State GetState(IISNr isNr)
            {
                IntercomServersRow row = GetISRow(isNr);
                // An unknown server gives State.Unknown.
                return row == null ? State.Unknown : row.State;
            }

            public IVersionInfo GetVersionFromIS(byte isNr)
            {
                IntercomServersRow row = FindByISNr(isNr);
                // Null when the server has no row.
                return row == null ? null : ISVersion.GetISSoftwareVersionFromOldText(row.Type, row.Version, false);
            }

            public void SetState(IISNr isNr, State state, string stateText)
            {
                // With no row nothing happens.
                GetISRow(isNr)?.SetState(state, stateText);
            }

            public void SetISProgress(IISNr isNr, byte value)
            {
                IntercomServersRow row = GetISRow(isNr);
                if (row != null)
                {
                    row.Progress = value;
                }
            }

            public void SetInfo(IISNr isNr, IBlockNr blockNr, IList<IVersionInfo> versInfos, string comment)
            {
                IntercomServersRow row = GetISRow(isNr);
                if (row != null)
                {
                    // A null comment clears the name; only the first version info is shown.
                    row.Name = comment ?? string.Empty;
                    if (versInfos != null && versInfos.Count > 0)
                    {
                        row.Version = VersionText(versInfos[0]);
                    }
                }
            }

            public void SetVersion(IISNr isNr, IVersionInfos versions)
            {
                IntercomServersRow row = GetISRow(isNr);
                // Without a main device version the shown version stays as it is.
                if (row != null && versions != null && versions.VersionMainDevice != null)
                {
                    row.Version = VersionText(versions.VersionMainDevice);
                }
            }

            public void SetVersionNew(IISNr isNr, IVersionInfo version)
            {
                IntercomServersRow row = GetISRow(isNr);
                if (row != null)
                {
                    // A null version clears VersionNew.
                    row.VersionNew = VersionText(version);
                }
            }

            /// <summary>
            /// The CPU card of the download data is the server itself: its type and version.
            /// </summary>
            public void Update(ITextTranslation translation, StorageCardData card)
            {
                IntercomServersRow row = GetISRow(card.ISNr);
                if (row == null)
                {
                    // Add does not return the row, so it is looked up again after being added as
                    // LoadedAndOnline.
                    Add(translation, card.ISNr, State.LoadedAndOnline, card.IsType);
                    row = GetISRow(card.ISNr);
                }
                row.Type = (byte)card.IsType;
                row.Version = VersionText(card.MajorSVOld);
                // Only the low nibble of CardGeneration is kept: 0x23 gives revision 3.
                row.Revision = (byte)(card.CardGeneration & 0x0F);
                // The name already shown is kept when the card has none.
                if (!string.IsNullOrEmpty(card.Name))
                {
                    row.Name = card.Name;
                }
            }

            /// <summary>
            /// Applies a server file to the servers that are online and take the file's type (the
            /// master data's CPU card types): a GE150 takes only a GE150 file.
            /// </summary>
            internal void PrepareForDownload(List<DataSetMasterData.CardsRow> cards, FirmwareData firmwareData, DownloadVersionSelect versionSelect, bool compareLastSelection, Dictionary<byte, ICPUObject> cpuObjects)
            {
                GEHFile file = firmwareData.GEHFileData.GEHFile;
                // If no downloadable master card type matches the file's download type, no server
                // row is touched.
                if (!cards.Any(card => card.Type == file.DownloadType && card.Downloadable))
                {
                    return;
                }
                foreach (IntercomServersRow row in this)
                {
                    ICPUObject cpuObject = null;
                    // Rows that are Loaded or not allowed are skipped, as is a GE150 CPU when the
                    // file is not a GE150 file. A null map, or a server missing from it, skips
                    // only the GE150 test.
                    if (row.State == State.Loaded || !row.AllowedToAddToSelection ||
                        (cpuObjects != null && cpuObjects.TryGetValue(row.ISNr, out cpuObject) && cpuObject != null && cpuObject.IsGE150Card && !file.GehFileHeaderData.IsGE150GEHFile))
                    {
                        continue;
                    }
                    if (UpdateVersion(row, firmwareData, true, versionSelect, compareLastSelection))
                    {
                        firmwareData.AddSelectedRow((IDataRow)row);
                    }
                }
            }
        }

        #endregion

        #region Cards and stations

        /// <summary>
        /// A card or a station.
        /// </summary>
        public abstract class DeviceRow : FirmwareRow, IDeviceDataRow
        {
            internal DeviceRow(DataRowBuilder builder) : base(builder) { }

            public byte Type { get { return (byte)this["Type"]; } set { this["Type"] = value; } }
            public string TypeText { get { return (string)this["TypeText"]; } set { this["TypeText"] = value; } }
            public byte Address { get { return (byte)this["Address"]; } set { this["Address"] = value; } }
            public bool Downloadable { get { return (bool)this["Downloadable"]; } set { this["Downloadable"] = value; } }
            public byte Online { get { return (byte)this["Online"]; } set { this["Online"] = value; } }
            public string OnlineText { get { return (string)this["OnlineText"]; } set { this["OnlineText"] = value; } }
            public bool SubDevice { get { return (bool)this["SubDevice"]; } set { this["SubDevice"] = value; } }
            public byte CardISGeneration { get { return (byte)this["CardISGeneration"]; } set { this["CardISGeneration"] = value; } }
            public byte ExStationType { get { return (byte)this["ExStationType"]; } set { this["ExStationType"] = value; } }
            public byte ExDLClass { get { return (byte)this["ExDLClass"]; } set { this["ExDLClass"] = value; } }
            public bool ExtendedClient { get { return (bool)this["ExtendedClient"]; } set { this["ExtendedClient"] = value; } }
            public byte ExtendedAddress { get { return (byte)this["ExtendedAddress"]; } set { this["ExtendedAddress"] = value; } }
            public byte DriverClass { get { return (byte)this["DriverClass"]; } set { this["DriverClass"] = value; } }
            public abstract bool IsCard { get; }

            public override bool AllowedToAddToSelection
            {
                // Downloadable comes from the master data when the row is added.
                get { return Downloadable && base.AllowedToAddToSelection; }
            }

            /// <summary>
            /// The same device: server, address, sub device and extended client.
            /// </summary>
            public override int CompareTo(IDataRow other)
            {
                // A card is never equal to a station. Otherwise the order goes by IS, then
                // address, sub device and extended client: station IS 1 address 4 against IS 1
                // address 7 gives a negative value.
                DeviceRow device = other as DeviceRow;
                if (device == null || device.IsCard != IsCard)
                {
                    return -1;
                }
                int result = ISNr.CompareTo(device.ISNr);
                if (result == 0) result = Address.CompareTo(device.Address);
                if (result == 0) result = SubDevice.CompareTo(device.SubDevice);
                if (result == 0) result = ExtendedClient.CompareTo(device.ExtendedClient);
                return result;
            }

            public int CompareTo(IDeviceDataRow other)
            {
                return CompareTo((IDataRow)other);
            }

            internal bool Is(IISNr isNr, IAddress address)
            {
                // Only the IS number and address are matched, which is enough to tell cards apart;
                // stations match their flags as well.
                return ISNr == isNr.Number && Address == address.Number;
            }
        }

        /// <summary>
        /// This order must match DeviceValues. AddressText has no typed property and only holds the
        /// address's text for the grid.
        /// </summary>
        private static readonly object[] DeviceColumns =
        {
            "Type", typeof(byte), "TypeText", typeof(string), "Address", typeof(byte), "AddressText", typeof(string), "Downloadable", typeof(bool),
            "Online", typeof(byte), "OnlineText", typeof(string), "SubDevice", typeof(bool), "CardISGeneration", typeof(byte), "ExStationType", typeof(byte),
            "ExDLClass", typeof(byte), "ExtendedClient", typeof(bool), "ExtendedAddress", typeof(byte), "DriverClass", typeof(byte)
        };

        private static object[] DeviceValues(ITextTranslation translation, StorageCommonDLData device, byte type, string typeText, bool downloadable,
            bool subDevice, byte cardISGeneration, byte exStationType, byte exDLClass, bool extendedClient, byte extendedAddress, byte driverClass)
        {
            // Online is stored as a byte and shown through the translator's tristate text.
            return new object[] { type, typeText ?? string.Empty, device.Address.Number, device.Address.ToString(), downloadable, (byte)device.Online,
                translation.TristateText(device.Online), subDevice, cardISGeneration, exStationType, exDLClass, extendedClient, extendedAddress, driverClass };
        }

        public class CardsRow : DeviceRow
        {
            internal CardsRow(DataRowBuilder builder) : base(builder) { }

            public bool IsGE150Card { get { return (bool)this["IsGE150Card"]; } set { this["IsGE150Card"] = value; } }

            public override bool IsCard
            {
                get { return true; }
            }

            /// <summary>
            /// The card's firmware; the server's version is added by the dialog.
            /// </summary>
            public override FirmwareDLData CreateDownloadData()
            {
                // The server's version is left null here.
                return new FirmwareDLData(new ISAndPassword(new ISNr(ISNr)), (Lanbevel.Common.Defines.Cards)Type, new Address(Address), null);
            }
        }

        public class CardsDataTable : TypedTable<CardsRow>
        {
            /// <summary>
            /// ISType and IsGE150Card follow the device columns, in the order in which Add appends
            /// them.
            /// </summary>
            public CardsDataTable() : base("Cards", b => new CardsRow(b), Columns(DeviceColumns.Concat(new object[] { "ISType", typeof(byte), "IsGE150Card", typeof(bool) }).ToArray())) { }

            private CardsRow Find(IISNr isNr, IAddress address)
            {
                return this.FirstOrDefault(row => row.Is(isNr, address));
            }

            /// <summary>
            /// A card of the download data, named and marked downloadable by the master data.
            /// </summary>
            public void Add(ITextTranslation translation, StorageCardData card, DataSetMasterData.CardsDataTable masterCards, IntercomServerTypes isType)
            {
                // An unknown tag is shown as two hex digits, for example tag 26 gives "1A", and is
                // not downloadable.
                DataSetMasterData.CardsRow type = masterCards.FindByType(card.Tag);
                // Cards start in NA with SubDevice false; the station-only values are 0.
                AddRow(Values(translation, card.ISNr.Number, card.Name, VersionText(card.MajorSVOld, card.SubSVOld), State.NA,
                    DeviceValues(translation, card, card.Tag, type == null ? card.Tag.ToString("X2") : type.Name, type != null && type.Downloadable,
                        false, card.CardGeneration, 0, 0, false, 0, 0).Concat(new object[] { (byte)isType, card.IsGE150Card }).ToArray()))
                    .Revision = (byte)(card.CardGeneration & 0x0F);
            }

            public State GetState(IISNr isNr, IAddress address)
            {
                CardsRow row = Find(isNr, address);
                // An unknown card gives State.Unknown.
                return row == null ? State.Unknown : row.State;
            }

            public void SetState(IISNr isNr, IAddress address, State state, string stateText)
            {
                Find(isNr, address)?.SetState(state, stateText);
            }

            public void SetCardProgress(IISNr isNr, IAddress address, byte value)
            {
                CardsRow row = Find(isNr, address);
                if (row != null)
                {
                    row.Progress = value;
                }
            }

            public void SetVersion(IISNr isNr, IAddress address, IVersionInfos versions)
            {
                CardsRow row = Find(isNr, address);
                if (row != null && versions != null && versions.VersionMainDevice != null)
                {
                    row.Version = VersionText(versions.VersionMainDevice, versions.VersionSubDevice);
                }
            }

            public void RemoveCardsByISs(List<IISNr> isNrs)
            {
                // The matches are copied with ToList before any row is removed, so the loop does
                // not enumerate the table while it changes.
                foreach (CardsRow row in this.Where(row => isNrs.Any(isNr => isNr.Number == row.ISNr)).ToList())
                {
                    this.Rows.Remove(row);
                }
            }

            /// <summary>
            /// Applies a card file to the downloadable cards of the master data's types that pass
            /// the version selection: a GE150 card takes only a GE150 file, a GE150 CPU file only
            /// the cards of its hardware generation.
            /// </summary>
            internal void PrepareForDownload(List<DataSetMasterData.CardsRow> cards, FirmwareData firmwareData, DownloadVersionSelect versionSelect, bool compareLastSelection)
            {
                GEHFile file = firmwareData.GEHFileData.GEHFile;
                foreach (CardsRow row in this)
                {
                    // A card is skipped when it is not allowed, when no master type accepts it for
                    // this file, when it is a GE150 card and the file is not a GE150 file, or when
                    // a GE150 CPU file has another hardware generation: revision 2 against
                    // generation 3 is skipped.
                    if (!row.AllowedToAddToSelection || !cards.Any(card => card.CheckType(row, file, firmwareData.GenericFile)) ||
                        (row.IsGE150Card && !file.GehFileHeaderData.IsGE150GEHFile) ||
                        (file.DownloadType == (byte)DownloadTypes.GE150CPU && row.Revision != file.HardwareGeneration))
                    {
                        continue;
                    }
                    if (UpdateVersion(row, firmwareData, true, versionSelect, compareLastSelection))
                    {
                        firmwareData.AddSelectedRow((IDeviceDataRow)row);
                    }
                }
            }
        }

        public class StationsRow : DeviceRow
        {
            internal StationsRow(DataRowBuilder builder) : base(builder) { }

            public override bool IsCard
            {
                get { return false; }
            }

            /// <summary>
            /// The station's firmware (a sub station's, an extended client's through its address
            /// and driver class).
            /// </summary>
            public override FirmwareDLData CreateDownloadData()
            {
                // The order of the checks matters: a row flagged both as sub device and as
                // extended client takes the sub device path.
                var isPasswd = new ISAndPassword(new ISNr(ISNr));
                if (SubDevice)
                {
                    return new FirmwareDLData(isPasswd, (Lanbevel.Communication.Common.Defines.SubStationTypes)Type, new Address(Address), null);
                }
                if (ExtendedClient)
                {
                    return new FirmwareDLData(isPasswd, (StationTypes)Type, new Address(Address), null, new Address(ExtendedAddress), DriverClass);
                }
                return new FirmwareDLData(isPasswd, (StationTypes)Type, new Address(Address), null, ExStationTypes.GetExStationType((StationTypes)Type, ExStationType));
            }
        }

        public class StationsDataTable : TypedTable<StationsRow>
        {
            /// <summary>
            /// CallNrText and SubStation follow the device columns, as Add appends them.
            /// </summary>
            public StationsDataTable() : base("Stations", b => new StationsRow(b), Columns(DeviceColumns.Concat(new object[] { "CallNrText", typeof(string), "SubStation", typeof(bool) }).ToArray())) { }

            private StationsRow Find(IISNr isNr, IAddress address, bool subStation, bool extendedClient)
            {
                // Several rows can share one address, so the sub station and extended client flags
                // must match as well.
                return this.FirstOrDefault(row => row.Is(isNr, address) && row.SubDevice == subStation && row.ExtendedClient == extendedClient);
            }

            /// <summary>
            /// A station of the download data, named and marked downloadable by the master data.
            /// </summary>
            public void Add(ITextTranslation translation, StorageStationData station, DataSetMasterData.StationsDataTable masterStations)
            {
                DataSetMasterData.StationsRow type = masterStations.FindByType(station.StationType);
                ExStationType exType = station.ExStationType;
                // TypeText prefers the extended station type's name, then the master data name,
                // then the type as two hex digits. CallNrText is empty without a call number, and
                // SubStation is true for any nonzero sub station type.
                AddRow(Values(translation, station.ISNr.Number, station.Name, VersionText(station.MajorSVOld, station.SubSVOld), State.NA,
                    DeviceValues(translation, station, station.StationType, exType != null ? exType.Name : type == null ? station.StationType.ToString("X2") : type.Name,
                        type != null && type.Downloadable, false, 0, exType == null ? (byte)0 : exType.ExType, exType == null ? (byte)0 : exType.DLClass,
                        station.ExtendedClient, station.ExtendedAddress == null ? (byte)0 : station.ExtendedAddress.Number, station.DriverClass)
                    .Concat(new object[] { station.CallNr == null ? string.Empty : station.CallNr.ToString(), station.SubStationType != 0 }).ToArray()));
            }

            public State GetState(IISNr isNr, IAddress address, byte stationType, bool subStation, bool extendedClient)
            {
                StationsRow row = Find(isNr, address, subStation, extendedClient);
                return row == null ? State.Unknown : row.State;
            }

            public StationsRow SetState(IISNr isNr, IAddress address, byte stationType, bool subStation, bool extendedClient, State state, string stateText)
            {
                StationsRow row = Find(isNr, address, subStation, extendedClient);
                row?.SetState(state, stateText);
                // The row, or null when none matches, is returned so that the caller can work on
                // it further.
                return row;
            }

            public void SetStationProgress(IISNr isNr, IAddress address, byte stationType, bool subStation, bool extendedClient, byte value)
            {
                StationsRow row = Find(isNr, address, subStation, extendedClient);
                if (row != null)
                {
                    row.Progress = value;
                }
            }

            public void SetVersion(IISNr isNr, IAddress address, byte stationType, bool subStation, bool extendedClient, IVersionInfos versions)
            {
                StationsRow row = Find(isNr, address, subStation, extendedClient);
                if (row != null && versions != null && versions.VersionMainDevice != null)
                {
                    row.Version = VersionText(versions.VersionMainDevice, versions.VersionSubDevice);
                }
            }

            public void RemoveStationsByISs(List<IISNr> isNrs)
            {
                // ToList takes the matches first, so that rows can be removed while the loop runs.
                foreach (StationsRow row in this.Where(row => isNrs.Any(isNr => isNr.Number == row.ISNr)).ToList())
                {
                    this.Rows.Remove(row);
                }
            }

            /// <summary>
            /// Applies a station file to the downloadable stations of the master data's types that
            /// pass the version selection.
            /// </summary>
            internal void PrepareForDownload(List<DataSetMasterData.StationsRow> stations, FirmwareData firmwareData, DownloadVersionSelect versionSelect, bool compareLastSelection)
            {
                GEHFile file = firmwareData.GEHFileData.GEHFile;
                foreach (StationsRow row in this)
                {
                    // The && short-circuits, so UpdateVersion only changes rows that are allowed
                    // and accepted by a master station type.
                    if (row.AllowedToAddToSelection && stations.Any(station => station.CheckType(row, file, firmwareData.GenericFile)) &&
                        UpdateVersion(row, firmwareData, true, versionSelect, compareLastSelection))
                    {
                        firmwareData.AddSelectedRow((IDeviceDataRow)row);
                    }
                }
            }
        }

        #endregion

        #region SIS masters

        public class SisMastersRow : FirmwareRow
        {
            internal SisMastersRow(DataRowBuilder builder) : base(builder) { }

            public string SerialNr { get { return (string)this["SerialNr"]; } set { this["SerialNr"] = value; } }

            /// <summary>
            /// The SIS software of the master; none without a serial number.
            /// </summary>
            public override FirmwareDLData CreateDownloadData()
            {
                // Without a serial number there is no download data, so callers get null.
                if (string.IsNullOrEmpty(SerialNr))
                {
                    return null;
                }
                return new FirmwareDLData(new ISAndPassword(new ISNr(ISNr)), Lanbevel.Common.Defines.Cards.CPUCard, new Address(0),
                    SISVersion.GetSoftwareVersionFromDisplayString(Version), SerialNr, null);
            }
        }

        public class SisMastersDataTable : TypedTable<SisMastersRow>
        {
            public SisMastersDataTable() : base("SisMasters", b => new SisMastersRow(b), Columns("SerialNr", typeof(string))) { }

            private SisMastersRow Find(IISNr isNr)
            {
                return this.FirstOrDefault(row => row.ISNr == isNr.Number);
            }

            private IEnumerable<SisMastersRow> FindBySerialNr(string serialNr)
            {
                // One serial number may match rows of several servers; SetState and SetProgress
                // update all of them.
                return this.Where(row => row.SerialNr == serialNr);
            }

            public void Add(ITextTranslation translation, IISNr isNr, State state, string serialNr, IVersionInfo version)
            {
                bool wasAdded;
                Add(translation, isNr, state, serialNr, version, out wasAdded);
            }

            /// <summary>
            /// A master is added once per server.
            /// </summary>
            public void Add(ITextTranslation translation, IISNr isNr, State state, string serialNr, IVersionInfo version, out bool wasAdded)
            {
                // A server that already has a row is left unchanged, with wasAdded false.
                wasAdded = Find(isNr) == null;
                if (wasAdded)
                {
                    // The serial number is used both as the name and as the SerialNr column, which
                    // holds an empty text when it is null.
                    AddRow(Values(translation, isNr.Number, serialNr, version == null ? string.Empty : version.ToString(), state, serialNr ?? string.Empty));
                }
            }

            /// <summary>
            /// The CPU card of a SIS server is its master: serial number and SIS version.
            /// </summary>
            public void Update(ITextTranslation translation, StorageCardData card)
            {
                StorageSisCardData sisCard = card as StorageSisCardData;
                if (sisCard == null)
                {
                    return;
                }
                // Add creates the row only when it is missing, so the Find that follows always
                // finds one and updates its serial number and name.
                Add(translation, card.ISNr, State.LoadedAndOnline, sisCard.SerialNr, null);
                SisMastersRow row = Find(card.ISNr);
                row.SerialNr = sisCard.SerialNr ?? string.Empty;
                row.Name = row.SerialNr;
                if (sisCard.SisSoftwareVersion != null)
                {
                    // The SIS version text is preferred and ToString is used only when it is
                    // empty.
                    row.Version = string.IsNullOrEmpty(sisCard.SisSoftwareVersion.SISVersionString) ? sisCard.SisSoftwareVersion.ToString() : sisCard.SisSoftwareVersion.SISVersionString;
                }
            }

            public void SetState(string serialNr, State state, string stateText)
            {
                foreach (SisMastersRow row in FindBySerialNr(serialNr))
                {
                    row.SetState(state, stateText);
                }
            }

            public void SetState(IISNr isNr, State state, string stateText)
            {
                Find(isNr)?.SetState(state, stateText);
            }

            public void SetProgress(string serialNr, byte value)
            {
                foreach (SisMastersRow row in FindBySerialNr(serialNr))
                {
                    row.Progress = value;
                }
            }

            /// <summary>
            /// Masters whose download failed start again without state and progress.
            /// </summary>
            public void ResetSISFailureRows(ITextTranslation translation)
            {
                // Both Failure and Failed return to NA with progress 0.
                foreach (SisMastersRow row in this.Where(row => row.State == State.Failure || row.State == State.Failed))
                {
                    row.SetState(State.NA, translation.StateText(State.NA));
                    row.Progress = 0;
                }
            }

            public void ResetVersion(List<IISNr> isNrs)
            {
                // Clears the same applied versions as the DataSet's ResetVersion does for the
                // other tables.
                foreach (SisMastersRow row in this.Where(row => isNrs.Any(isNr => isNr.Number == row.ISNr)))
                {
                    row.VersionNew = string.Empty;
                    row.VersionNewTemp = string.Empty;
                }
            }

            /// <summary>
            /// Applies a SIS file to the masters that pass the version selection.
            /// </summary>
            internal void PrepareForDownload(FirmwareData firmwareData, DownloadVersionSelect versionSelect, bool compareLastSelection)
            {
                foreach (SisMastersRow row in this)
                {
                    // SIS masters have no type check; only the state rule and the version
                    // selection decide.
                    if (row.AllowedToAddToSelection && UpdateVersion(row, firmwareData, true, versionSelect, compareLastSelection))
                    {
                        firmwareData.AddSelectedRow((IDataRow)row);
                    }
                }
            }
        }

        #endregion
    }
}
