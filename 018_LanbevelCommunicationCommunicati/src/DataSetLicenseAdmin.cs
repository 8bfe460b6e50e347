using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.FeatureDefinitions;
using Lanbevel.Communication.Common.Handler;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Plain typed table: the rows are of type TRow and the table enumerates them.
    /// </summary>
    public class TypedTable<TRow> : DataTable, IEnumerable<TRow> where TRow : DataRow
    {
        private readonly Func<DataRowBuilder, TRow> createRow;

        public TypedTable(string name, Func<DataRowBuilder, TRow> createRow, params object[] columns) : base(name)
        {
            this.createRow = createRow;
            for (int i = 0; i < columns.Length; i += 2)
                this.Columns.Add((string)columns[i], (Type)columns[i + 1]);
        }

        public int Count { get { return this.Rows.Count; } }

        public TRow this[int index] { get { return (TRow)this.Rows[index]; } }

        protected override Type GetRowType() { return typeof(TRow); }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return createRow(builder); }

        /// <summary>
        /// The rows of the table; rows deleted after they were accepted are left out (their values
        /// can no longer be read).
        /// </summary>
        public IEnumerator<TRow> GetEnumerator() { return this.Rows.Cast<TRow>().Where(r => r.RowState != DataRowState.Deleted).GetEnumerator(); }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

        protected TRow AddRow(params object[] values) { return (TRow)this.Rows.Add(values); }
    }

    /// <summary>
    /// Typed DataSet of the licence admin (its designer file is missing): only the tables and
    /// columns the licence dialogs use.
    /// </summary>
    public partial class DataSetLicenseAdmin : DataSet
    {
        public DataSetLicenseAdmin()
        {
            this.Tables.AddRange(new DataTable[] { IntercomServers, ISLicDetails, ISCards, LicensePool, SyncInfo, TempISs, ISTreeData, AppConfig, ProductDefs, TempProdDefs, ProductFlags });
            this.Relations.Add("IntercomServers_ISCards", IntercomServers.Columns["ISNr"], ISCards.Columns["ISNr"]);
            this.Relations.Add("ISCards_ISLicDetails", new[] { ISCards.Columns["ISNr"], ISCards.Columns["Slot"] }, new[] { ISLicDetails.Columns["ISNr"], ISLicDetails.Columns["Slot"] });
        }

        /// <summary>
        /// The server's licences of the given scope, in licence index order.
        /// </summary>
        public IEnumerable<ISLicDetailsRow> FindByLicDataSorted(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.Defines.LicenseScope scope)
        {
            return ISLicDetails.Where(r => r.ISNr == isNr.Number && Lanbevel.Communication.Common.Handler.LicenseHandler.Instance.HasLicenseScope((Lanbevel.Communication.Common.Defines.LicenseProductID)r.ProductID, scope))
                .OrderBy(r => r.LicenseIndex).ToList();
        }

        public IntercomServersDataTable IntercomServers { get; } = new IntercomServersDataTable();
        public ISLicDetailsDataTable ISLicDetails { get; } = new ISLicDetailsDataTable();
        public ISCardsDataTable ISCards { get; } = new ISCardsDataTable();
        public LicensePoolDataTable LicensePool { get; } = new LicensePoolDataTable();
        public SyncInfoDataTable SyncInfo { get; } = new SyncInfoDataTable();
        public TempISsDataTable TempISs { get; } = new TempISsDataTable();
        public ISTreeDataDataTable ISTreeData { get; } = new ISTreeDataDataTable();
        public AppConfigDataTable AppConfig { get; } = new AppConfigDataTable();
        public ProductDefsDataTable ProductDefs { get; } = new ProductDefsDataTable();
        public TempProdDefsDataTable TempProdDefs { get; } = new TempProdDefsDataTable();
        public ProductFlagsDataTable ProductFlags { get; } = new ProductFlagsDataTable();

        public class IntercomServersRow : DataRow
        {
            internal IntercomServersRow(DataRowBuilder builder) : base(builder) { }
            public ISCardsRow[] GetISCardsRows() { return this.GetChildRows("IntercomServers_ISCards").Cast<ISCardsRow>().ToArray(); }
            public byte ISNr { get { return (byte)this["ISNr"]; } set { this["ISNr"] = value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
            public string SerialNr { get { return (string)this["SerialNr"]; } set { this["SerialNr"] = value; } }
            public int Type { get { return (int)this["Type"]; } set { this["Type"] = value; } }
            public byte State { get { return (byte)this["State"]; } set { this["State"] = value; } }
            public byte OldState { get { return (byte)this["OldState"]; } set { this["OldState"] = value; } }
            public string StateText { get { return (string)this["StateText"]; } set { this["StateText"] = value; } }
            public byte CentralFlags { get { return (byte)this["CentralFlags"]; } set { this["CentralFlags"] = value; } }
            public int LicenseAssignmentMode { get { return (int)this["LicenseAssignmentMode"]; } set { this["LicenseAssignmentMode"] = value; } }
            public bool DeactivationsDone { get { return (bool)this["DeactivationsDone"]; } set { this["DeactivationsDone"] = value; } }
            public byte CardsRevision { get { return (byte)this["CardsRevision"]; } set { this["CardsRevision"] = value; } }
        }

        public partial class IntercomServersDataTable : TypedTable<IntercomServersRow>
        {
            public IntercomServersDataTable() : base("IntercomServers", b => new IntercomServersRow(b), "ISNr", typeof(byte), "Name", typeof(string), "SerialNr", typeof(string), "Type", typeof(int), "State", typeof(byte), "OldState", typeof(byte), "StateText", typeof(string), "CentralFlags", typeof(byte), "LicenseAssignmentMode", typeof(int), "DeactivationsDone", typeof(bool), "CardsRevision", typeof(byte), "SerialText", typeof(string), "TypeAndSerialText", typeof(string))
            {
                // the server list shows the state text under this name
                this.Columns.Add("StatusText", typeof(string), "StateText");
            }

            /// <summary>
            /// The serial number with its checksum ("00000000-001" while unknown), also with the
            /// server type in front, as the server list shows them.
            /// </summary>
            private static void SetSerialTexts(IntercomServersRow row)
            {
                int serialNr;
                int.TryParse(row.SerialNr, out serialNr);
                string serial = serialNr.ToString("00000000");
                string checksum = Lanbevel.Communication.MessageLayer.LicenseAdminHelper.CalcChecksumForSerial(serialNr).ToString("000");
                row["SerialText"] = LicenseKeyConstants.SerialNumberAndChecksum(serial, checksum);
                row["TypeAndSerialText"] = LicenseKeyConstants.ISTypeSerialNumberAndChecksum((IntercomServerTypes)row.Type, serial, checksum);
            }

            public IntercomServersRow GetISRow(Lanbevel.Common.DataTypes.IISNr isNr)
            {
                return this.FirstOrDefault(r => r.ISNr == isNr.Number);
            }

            public State GetState(Lanbevel.Common.DataTypes.IISNr isNr) { return (State)GetISRow(isNr).State; }

            public State GetOldState(Lanbevel.Common.DataTypes.IISNr isNr) { return (State)GetISRow(isNr).OldState; }

            public void SetState(Lanbevel.Common.DataTypes.IISNr isNr, State state, string stateText)
            {
                IntercomServersRow row = GetISRow(isNr);
                row.OldState = row.State;
                row.State = (byte)state;
                row.StateText = stateText;
            }

            public Lanbevel.Common.Defines.IntercomServerTypes GetISType(Lanbevel.Common.DataTypes.IISNr isNr) { return (Lanbevel.Common.Defines.IntercomServerTypes)GetISRow(isNr).Type; }

            public byte GetISCardRevision(Lanbevel.Common.DataTypes.IISNr isNr) { return GetISRow(isNr).CardsRevision; }

            public void SetSerialNumber(Lanbevel.Common.DataTypes.IISNr isNr, string serialNumber)
            {
                IntercomServersRow row = GetISRow(isNr);
                row.SerialNr = serialNumber;
                SetSerialTexts(row);
            }

            /// <summary>
            /// Adds a server row in the given state; its assignment mode comes from the central
            /// flags, name, serial number and type follow with SetInfo.
            /// </summary>
            public void Add(Lanbevel.Common.DataTypes.IISNr isNr, State state, string stateText, byte centralFlags, IVersionInfo version)
            {
                SetSerialTexts(AddRow(isNr.Number, "", "", 0, (byte)state, (byte)state, stateText, centralFlags,
                    LicenseAssignmentModeConverter.FromByte(centralFlags), false, (byte)0, null, null));
            }

            public void SetInfo(Lanbevel.Common.DataTypes.IISNr isNr, string name, string serialNr, byte centralFlags, Lanbevel.Common.Defines.IntercomServerTypes type, byte cardsRevision, IVersionInfo version)
            {
                IntercomServersRow row = GetISRow(isNr);
                row.Name = name;
                row.SerialNr = serialNr;
                row.CentralFlags = centralFlags;
                row.LicenseAssignmentMode = LicenseAssignmentModeConverter.FromByte(centralFlags);
                row.Type = (int)type;
                row.CardsRevision = cardsRevision;
                SetSerialTexts(row);
            }

            /// <summary>
            /// The server's serial number and its checksum; false when the server is unknown or
            /// has no numeric serial number yet.
            /// </summary>
            public bool GetSerialNrForIS(Lanbevel.Common.DataTypes.IISNr isNr, out int serialNr, out int checksum)
            {
                IntercomServersRow row = GetISRow(isNr);
                checksum = 0;
                if (row == null || !int.TryParse(row.SerialNr, out serialNr))
                {
                    serialNr = 0;
                    return false;
                }
                checksum = Lanbevel.Communication.MessageLayer.LicenseAdminHelper.CalcChecksumForSerial(serialNr);
                return true;
            }

            /// <summary>
            /// A server without a serial number (none or 0, shown as "00000000-001") gets one made
            /// before a licence is activated.
            /// </summary>
            public bool RequiresSerialNumber(Lanbevel.Common.DataTypes.IISNr isNr)
            {
                int serialNr;
                return !GetSerialNrForIS(isNr, out serialNr, out _) || serialNr == 0;
            }

            public IList<Lanbevel.Common.DataTypes.IISNr> GetIntercomServers(State state)
            {
                return this.Where(r => r.State == (byte)state).Select(r => (Lanbevel.Common.DataTypes.IISNr)new Lanbevel.Common.DataTypes.ISNr(r.ISNr)).ToList();
            }

            private DataSetLicenseAdmin Licenses { get { return (DataSetLicenseAdmin)this.DataSet; } }

            /// <summary>
            /// The SIS base run licence on the server (LicenseKeyConstants: products 13-20 and
            /// 383-386, licence type 1xx), or null.
            /// </summary>
            private ISLicDetailsRow GetBaseLicense(Lanbevel.Common.DataTypes.IISNr isNr)
            {
                return Licenses.ISLicDetails.FirstOrDefault(r => r.ISNr == isNr.Number && LicenseKeyConstants.IsSisBaseRunLicense(r.ProductID, r.LicenseID));
            }

            /// <summary>
            /// Licences for an SIS server, taken as one selection: the server or the selection holds
            /// an SIS base run licence, and every licence of the selection carries that base
            /// licence's serial number and checksum (the hardware the SIS is bound to).
            /// </summary>
            public bool AllowedToAddLicenses(Lanbevel.Common.DataTypes.IISNr isNr, byte slot, IList<LicensePoolRow> rows)
            {
                string serialNr;
                short checksum;
                ISLicDetailsRow baseLicense = GetBaseLicense(isNr);
                LicensePoolRow poolBaseLicense = rows.FirstOrDefault(r => LicenseKeyConstants.IsSisBaseRunLicense(r.ProductID, r.LicenseID));
                if (baseLicense != null)
                {
                    serialNr = baseLicense.SerialNr;
                    checksum = baseLicense.Checksum;
                }
                else if (poolBaseLicense != null)
                {
                    serialNr = poolBaseLicense.SerialNr;
                    checksum = poolBaseLicense.Checksum;
                }
                else
                {
                    return false;
                }
                return rows.All(r => r.SerialNr == serialNr && r.Checksum == checksum);
            }

            /// <summary>
            /// One licence for an SIS server: a base run licence when the server has none yet,
            /// otherwise a licence with the serial number and checksum of the server's base licence.
            /// </summary>
            public bool AllowedToAddLicense(Lanbevel.Common.DataTypes.IISNr isNr, byte slot, LicensePoolRow row)
            {
                ISLicDetailsRow baseLicense = GetBaseLicense(isNr);
                if (baseLicense == null)
                {
                    return LicenseKeyConstants.IsSisBaseRunLicense(row.ProductID, row.LicenseID);
                }
                return row.SerialNr == baseLicense.SerialNr && row.Checksum == baseLicense.Checksum;
            }

            /// <summary>
            /// The card rule (LicenseMetaData CardCategories, CardHandler): a licence made for card
            /// categories fits only a card of one of them in that slot; a licence without card
            /// categories (or an unknown product) is bound to no card and fits every slot.
            /// </summary>
            public bool IsLicenseForCardType(Lanbevel.Common.DataTypes.IISNr isNr, byte slot, short productID)
            {
                LicenseMetaData metaData = LicenseHandler.Instance.GetLicenseMetaData((LicenseProductID)productID);
                if (metaData == null || metaData.CardCategories.Count == 0)
                {
                    return true;
                }
                ISCardsRow card = Licenses.ISCards.GetCard(isNr.Number, slot);
                return card != null && metaData.HasCategory(CardHandler.Instance.GetCategory((CardType)card.CardType));
            }

            /// <summary>
            /// The server type rule: LicenseHandler.IsLicenseAllowedForType (LicenseMetaDataContainer,
            /// ExtendedIntercom for a card revision above 0), which the callers pass in; a server
            /// not in the list takes no licence.
            /// </summary>
            public bool IsLicenseForISType(Lanbevel.Common.DataTypes.IISNr isNr, byte slot, string productIDText, bool isLicAllowedForType)
            {
                return GetISRow(isNr) != null && isLicAllowedForType;
            }

            /// <summary>
            /// The SIS rules (SisLicenseCheckError, LicenseHandlingErrorTypes 250/251,
            /// LicenseKeyConstants): on an SIS server no temporary or demo licence, a licence only
            /// once the server has a serial number, base and upgrade licences on the server itself
            /// (slot 0) and subscriber card licences on a card (slot 1-15). Other servers: no error.
            /// </summary>
            public SisLicenseCheckError IsValidSisLicense(Lanbevel.Common.DataTypes.IISNr isNr, byte slot, short productID, short licenseID)
            {
                IntercomServersRow row = GetISRow(isNr);
                if (row == null || (IntercomServerTypes)row.Type != IntercomServerTypes.SIS)
                {
                    return SisLicenseCheckError.NoError;
                }
                LicenseIDs licenseKind = LicenseKeyConstants.GetLicenseId(licenseID);
                if (licenseKind == LicenseIDs.TempLicense || licenseKind == LicenseIDs.DemoLicense)
                {
                    return SisLicenseCheckError.TempLicenseNotAllowed;
                }
                if (RequiresSerialNumber(isNr))
                {
                    return SisLicenseCheckError.NoValidSerialNumber;
                }
                bool serverLicense = LicenseKeyConstants.IsSisBaseRunLicense(productID, licenseID) || LicenseKeyConstants.IsSisUpgradeLightBaseRunLicense(productID, licenseID)
                    || LicenseKeyConstants.IsBaseOrUpgradeLicense(productID);
                if ((serverLicense && slot != 0) || (LicenseKeyConstants.IsSubscriberCardLicense(productID) && slot == 0))
                {
                    return SisLicenseCheckError.LicenseNotForSlot;
                }
                return SisLicenseCheckError.NoError;
            }

            /// <summary>
            /// Shows the SIS master's setup state (and the copy protection state of the servers
            /// the infos name) as the servers' state text, with the time left when it runs out.
            /// </summary>
            public void SetSisMasterState(Lanbevel.Common.DataTypes.IISNr isNr, ISisMasterState sisMasterState, ISisCopyProtectionStateInfos sisCopyProtectionStateInfos)
            {
                SetSisStateText(isNr, sisMasterState.SetupState, sisMasterState.CountdownTime);
                if (sisCopyProtectionStateInfos != null)
                {
                    foreach (ISisCopyProtectionStateInfo info in sisCopyProtectionStateInfos)
                    {
                        if (info != null && info.ISNr != null && info.ISNr.Number != isNr.Number)
                        {
                            SetSisStateText(info.ISNr, info.State, info.MaxRetentionTime);
                        }
                    }
                }
            }

            private void SetSisStateText(Lanbevel.Common.DataTypes.IISNr isNr, SisSetupState setupState, TimeSpan timeLeft)
            {
                IntercomServersRow row = GetISRow(isNr);
                if (row != null)
                {
                    row.StateText = MultiLang.Text("SisSetupState." + setupState) + (timeLeft > TimeSpan.Zero ? " (" + timeLeft + ")" : "");
                }
            }
        }

        public class ISLicDetailsRow : DataRow
        {
            internal ISLicDetailsRow(DataRowBuilder builder) : base(builder) { }
            public ISCardsRow ISCardsRowParent { get { return (ISCardsRow)this.GetParentRow("ISCards_ISLicDetails"); } }
            public Guid Guid { get { return (Guid)this["Guid"]; } set { this["Guid"] = value; } }
            public byte ISNr { get { return (byte)this["ISNr"]; } set { this["ISNr"] = value; } }
            public byte Slot { get { return (byte)this["Slot"]; } set { this["Slot"] = value; } }
            public byte LicenseIndex { get { return (byte)this["LicenseIndex"]; } set { this["LicenseIndex"] = value; } }
            public short ProductID { get { return (short)this["ProductID"]; } set { this["ProductID"] = value; } }
            public string ProductIDText { get { return (string)this["ProductIDText"]; } set { this["ProductIDText"] = value; } }
            public short LicenseID { get { return (short)this["LicenseID"]; } set { this["LicenseID"] = value; } }
            public string LicenseIDText { get { return (string)this["LicenseIDText"]; } set { this["LicenseIDText"] = value; } }
            public string LicenseCode { get { return (string)this["LicenseCode"]; } set { this["LicenseCode"] = value; } }
            public string SerialNr { get { return (string)this["SerialNr"]; } set { this["SerialNr"] = value; } }
            public short Checksum { get { return (short)this["Checksum"]; } set { this["Checksum"] = value; } }
            public byte Address { get { return (byte)this["Address"]; } set { this["Address"] = value; } }
            public string AddressText { get { return (string)this["AddressText"]; } set { this["AddressText"] = value; } }
            public byte Generation { get { return (byte)this["Generation"]; } set { this["Generation"] = value; } }
            public int ActiveState { get { return (int)this["ActiveState"]; } set { this["ActiveState"] = value; } }
            public int OldActiveState { get { return (int)this["OldActiveState"]; } set { this["OldActiveState"] = value; } }
            public string ActiveStateText { get { return (string)this["ActiveStateText"]; } set { this["ActiveStateText"] = value; } }
            public bool Error { get { return (bool)this["Error"]; } set { this["Error"] = value; } }
            /// <summary>
            /// True for a licence as the server (or the configuration file) holds it, false for one
            /// the dialog placed and has not synchronised yet.
            /// </summary>
            public bool Live { get { return (bool)this["Live"]; } set { this["Live"] = value; } }
        }

        public partial class ISLicDetailsDataTable : TypedTable<ISLicDetailsRow>
        {
            public ISLicDetailsDataTable() : base("ISLicDetails", b => new ISLicDetailsRow(b), "Guid", typeof(Guid), "ISNr", typeof(byte), "Slot", typeof(byte), "LicenseIndex", typeof(byte), "ProductID", typeof(short), "ProductIDText", typeof(string), "LicenseID", typeof(short), "LicenseIDText", typeof(string), "LicenseCode", typeof(string), "SerialNr", typeof(string), "Checksum", typeof(short), "Address", typeof(byte), "AddressText", typeof(string), "Generation", typeof(byte), "ActiveState", typeof(int), "OldActiveState", typeof(int), "ActiveStateText", typeof(string), "Error", typeof(bool), "Live", typeof(bool)) { }

            /// <summary>
            /// The dialog's licence infos of the rows (handed in with the rows), so that an address
            /// given to a row goes with the licence info its sync task sends.
            /// </summary>
            private IDictionary<Guid, ILicenseInfo> licenseInfos = new Dictionary<Guid, ILicenseInfo>();

            private DataSetLicenseAdmin Licenses { get { return (DataSetLicenseAdmin)this.DataSet; } }

            private void KeepLicenseInfos(IDictionary<Guid, ILicenseInfo> rowLicenseInfos)
            {
                if (rowLicenseInfos != null)
                {
                    licenseInfos = rowLicenseInfos;
                }
            }

            /// <summary>
            /// The licence type text: licence ID (hundreds) and runtime (last two digits).
            /// </summary>
            private static string LicenseIDText(ITextTranslation textTranslation, short licenseID)
            {
                return textTranslation.LicenseIDText(LicenseKeyConstants.GetLicenseId(licenseID)) + " " + textTranslation.RuntimeText(LicenseKeyConstants.GetLicenseRuntime(licenseID));
            }

            /// <summary>
            /// The state of a licence from what the server reports: running (timeout above 0),
            /// deactivated (its deactivation code waits for the licence server), with an activation
            /// code still to be sent, or not activated.
            /// </summary>
            private static ActiveStates GetLiveState(ILicenseInfo info)
            {
                if (info.LiveData.Timeout > 0)
                {
                    return ActiveStates.Valid;
                }
                if (info.DeactCode != null)
                {
                    return ActiveStates.Deactivated;
                }
                if (info.ActCode != null)
                {
                    return ActiveStates.SyncActivation;
                }
                return ActiveStates.NotActivated;
            }

            /// <summary>
            /// The first licence index (0 to LicenseConstants.LastISLicenseIndex) no licence of the
            /// server holds; false when all are taken.
            /// </summary>
            private bool GetFreeLicenseIndex(byte isNr, out byte licenseIndex)
            {
                HashSet<byte> used = new HashSet<byte>(this.Where(r => r.ISNr == isNr).Select(r => r.LicenseIndex));
                for (int index = 0; index <= (int)LicenseConstants.LastISLicenseIndex; index++)
                {
                    if (!used.Contains((byte)index))
                    {
                        licenseIndex = (byte)index;
                        return true;
                    }
                }
                licenseIndex = 0;
                return false;
            }

            /// <summary>
            /// The address a licence placed on a slot takes, by its scope (LicenseMetaData): central
            /// licences the central address, client licences the first client address of the slot
            /// no licence of the server holds (null when the slot's 8 are taken), all others the
            /// slot's first address.
            /// </summary>
            private ClientAddress GetAddressForNewLicense(byte isNr, byte slot, short productID)
            {
                LicenseMetaData metaData = LicenseHandler.Instance.GetLicenseMetaData((LicenseProductID)productID);
                LicenseScope scope = metaData != null ? metaData.Scope : LicenseScope.Undefined;
                if (scope == LicenseScope.Central)
                {
                    return new ClientAddress((byte)ClientAddress.LogicalClientAddresses.Central);
                }
                if (scope != LicenseScope.Client)
                {
                    return new ClientAddress(slot, 0);
                }
                HashSet<byte> used = new HashSet<byte>(this.Where(r => r.ISNr == isNr).Select(r => r.Address));
                for (byte slotIndex = 0; slotIndex < 8; slotIndex++)
                {
                    ClientAddress address = new ClientAddress(slot, slotIndex);
                    if (!used.Contains(address.ServerIndex))
                    {
                        return address;
                    }
                }
                return null;
            }

            private ISLicDetailsRow AddLicense(ITextTranslation textTranslation, byte isNr, byte slot, byte licenseIndex, ILicLiveData liveData, string licenseCode, ClientAddress address, ActiveStates state, bool live)
            {
                Licenses.ISCards.AddCardForSlot(isNr, slot);
                return AddRow(Guid.NewGuid(), isNr, slot, licenseIndex, liveData.ProductID, textTranslation.ProductText(liveData.ProductID),
                    liveData.LicenseType, LicenseIDText(textTranslation, liveData.LicenseType), licenseCode, liveData.SerialNumber, liveData.LicChecksum,
                    address.ServerIndex, address.AddressText, liveData.Generation, (int)state, (int)state, textTranslation.ActiveStateText(state), false, live);
            }

            /// <summary>
            /// Adds a licence the server reports (or the configuration file holds) at its address,
            /// with the sync tasks the file keeps for it.
            /// </summary>
            public void Update(ITextTranslation textTranslation, ILicenseInfo info, IDictionary<Guid, ILicenseInfo> rowLicenseInfos, ILicAdminSyncTasks syncTasks)
            {
                ILicLiveData liveData = info.LiveData;
                if (liveData == null)
                {
                    return;
                }
                KeepLicenseInfos(rowLicenseInfos);
                ClientAddress address = new ClientAddress(info.Address.Number);
                ISLicDetailsRow row = AddLicense(textTranslation, info.ISNr.Number, address.Slot, liveData.LicenseIndex, liveData,
                    LicenseKeyConstants.GetFullLicenseString(liveData.ProductID, liveData.LicenseType, liveData.SerialNumber, liveData.LicChecksum), address, GetLiveState(info), true);
                rowLicenseInfos[row.Guid] = info;

                int serialNr;
                int checksum;
                Licenses.IntercomServers.GetSerialNrForIS(info.ISNr, out serialNr, out checksum);
                foreach (ILicSyncCommand command in info.SyncCmds)
                {
                    ILicAdminSyncTask task = syncTasks.CreateNewTask(info.ISNr, liveData.LicenseIndex, command.CommandType, info, serialNr, checksum);
                    task.FromAddress = command.FromAddress;
                    task.ToAddress = command.ToAddress;
                    task.AddOnAction = command.AddOnAction;
                }
            }

            /// <summary>
            /// Removes the server's licences as read before (with their infos and sync tasks),
            /// before the new ones are added; licences placed and not yet synchronised stay.
            /// </summary>
            public void RemoveLiveEntriesForIS(Lanbevel.Common.DataTypes.IISNr isNr, IDictionary<Guid, ILicenseInfo> rowLicenseInfos, ILicAdminSyncTasks syncTasks)
            {
                KeepLicenseInfos(rowLicenseInfos);
                foreach (ISLicDetailsRow row in this.Where(r => r.ISNr == isNr.Number && r.Live).ToList())
                {
                    syncTasks.RemoveTasksForISLic(isNr, row.LicenseIndex);
                    rowLicenseInfos.Remove(row.Guid);
                    row.Delete();
                }
            }

            /// <summary>
            /// A pool licence placed on a slot: the first free licence index of the server and the
            /// address its scope takes there; not activated (activation pending while the server
            /// still needs a serial number). Null when the server has no free index or no free
            /// address in the slot.
            /// </summary>
            public ISLicDetailsRow CreateNewLicEntry(ITextTranslation textTranslation, Lanbevel.Common.DataTypes.IISNr isNr, byte slot, LicensePoolRow licPool, IDictionary<Guid, ILicenseInfo> rowLicenseInfos)
            {
                KeepLicenseInfos(rowLicenseInfos);
                byte licenseIndex;
                ClientAddress address = GetAddressForNewLicense(isNr.Number, slot, licPool.ProductID);
                if (!GetFreeLicenseIndex(isNr.Number, out licenseIndex) || address == null)
                {
                    return null;
                }
                ILicenseInfo info = new LicenseInfo(new Lanbevel.Common.DataTypes.ISNr(isNr.Number), new Address(address.ServerIndex));
                info.LicenseData.Add(PoolLiveData(licPool, licenseIndex, address));
                ActiveStates state = Licenses.IntercomServers.RequiresSerialNumber(isNr) ? ActiveStates.ActivationPending : ActiveStates.NotActivated;
                ISLicDetailsRow row = AddLicense(textTranslation, isNr.Number, slot, licenseIndex, info.LiveData, licPool.LicenseCode, address, state, false);
                rowLicenseInfos[row.Guid] = info;
                return row;
            }

            private static ILicLiveData PoolLiveData(LicensePoolRow licPool, byte licenseIndex, ClientAddress address)
            {
                byte generation;
                byte.TryParse(licPool.Generation, out generation);
                return new LicLiveData
                {
                    LicenseIndex = licenseIndex, Address = address.ServerIndex, ProductID = licPool.ProductID, LicenseType = licPool.LicenseID,
                    Generation = generation, SerialNumber = licPool.SerialNr, LicChecksum = licPool.Checksum
                };
            }

            /// <summary>
            /// A licence of another system placed on a server: a new entry there, as a pool licence
            /// (to be activated for that server).
            /// </summary>
            public ISLicDetailsRow MoveLicenseToOtherIS(ITextTranslation textTranslation, ISLicDetailsRow detailRow, LicensePoolRow tempLicense, Lanbevel.Common.DataTypes.IISNr isNr, byte slot, IDictionary<Guid, ILicenseInfo> rowLicenseInfos)
            {
                return MoveLicenseToOtherIS(textTranslation, detailRow, tempLicense, isNr, slot, rowLicenseInfos, ActiveStates.NotActivated, false);
            }

            /// <summary>
            /// The entry a licence moved to a server takes: the server's first free licence index and
            /// the address its scope takes in the slot, in the given state. Within one system the
            /// licence moves as it is: its info names the server that holds it, its index there, the
            /// target server and the new address (what the move sends). Null when the server has no
            /// free index or no free address in the slot.
            /// </summary>
            public ISLicDetailsRow MoveLicenseToOtherIS(ITextTranslation textTranslation, ISLicDetailsRow detailRow, LicensePoolRow tempLicense, Lanbevel.Common.DataTypes.IISNr isNr, byte slot, IDictionary<Guid, ILicenseInfo> rowLicenseInfos, ActiveStates targetActiveState, bool sameSystem)
            {
                KeepLicenseInfos(rowLicenseInfos);
                byte licenseIndex;
                ClientAddress address = GetAddressForNewLicense(isNr.Number, slot, tempLicense.ProductID);
                if (!GetFreeLicenseIndex(isNr.Number, out licenseIndex) || address == null)
                {
                    return null;
                }
                ILicenseInfo sourceInfo;
                ILicenseInfo info;
                if (sameSystem && rowLicenseInfos.TryGetValue(detailRow.Guid, out sourceInfo) && sourceInfo.LiveData != null)
                {
                    info = (ILicenseInfo)sourceInfo.Clone();
                    info.RemoveDataOfType(LicenseEntryTypes.SyncCommand);
                    info.MoveLicenseToISNr = new Lanbevel.Common.DataTypes.ISNr(isNr.Number);
                    info.Address = new Address(address.ServerIndex);
                }
                else
                {
                    info = new LicenseInfo(new Lanbevel.Common.DataTypes.ISNr(isNr.Number), new Address(address.ServerIndex));
                    info.LicenseData.Add(PoolLiveData(tempLicense, licenseIndex, address));
                }
                ISLicDetailsRow row = AddLicense(textTranslation, isNr.Number, slot, licenseIndex, info.LiveData, tempLicense.LicenseCode, address, targetActiveState, false);
                row.LicenseIndex = licenseIndex;
                rowLicenseInfos[row.Guid] = info;
                return row;
            }

            /// <summary>
            /// Takes the address typed into the row ("SS / II": slot 0-15, index 1-8); true when it
            /// is another address than before. A text that is no such address is put back.
            /// </summary>
            public bool UpdateAddressFromText(ITextTranslation textTranslation, ISLicDetailsRow row, IDictionary<Guid, ILicenseInfo> rowLicenseInfos)
            {
                KeepLicenseInfos(rowLicenseInfos);
                ClientAddress address = ParseAddressText(row.AddressText);
                if (address == null)
                {
                    row.AddressText = new ClientAddress(row.Address).AddressText;
                    return false;
                }
                if (!UpdateAddress(row, address))
                {
                    row.AddressText = address.AddressText;
                    return false;
                }
                Licenses.ISCards.AddCardForSlot(row.ISNr, address.Slot);
                row.Slot = address.Slot;
                return true;
            }

            private static ClientAddress ParseAddressText(string text)
            {
                string[] parts = (text ?? "").Split('/');
                byte slot;
                byte index;
                if (parts.Length != 2 || !byte.TryParse(parts[0].Trim(), out slot) || !byte.TryParse(parts[1].Trim(), out index)
                    || slot > 15 || index < 1 || index > 8)
                {
                    return null;
                }
                return new ClientAddress(slot, (byte)(index - 1));
            }

            /// <summary>
            /// Gives the row back the address it had before a cancelled address change: the one the
            /// change started from, or the one the server holds.
            /// </summary>
            public void RevertAddress(ITextTranslation textTranslation, ISLicDetailsRow row, IDictionary<Guid, ILicenseInfo> rowLicenseInfos, IAddress fromAddress)
            {
                KeepLicenseInfos(rowLicenseInfos);
                ILicenseInfo info;
                byte serverIndex;
                if (fromAddress != null)
                {
                    serverIndex = fromAddress.Number;
                }
                else if (rowLicenseInfos.TryGetValue(row.Guid, out info) && info.LiveData != null)
                {
                    serverIndex = info.LiveData.Address;
                }
                else
                {
                    return;
                }
                ClientAddress address = new ClientAddress(serverIndex);
                UpdateAddress(row, address);
                Licenses.ISCards.AddCardForSlot(row.ISNr, address.Slot);
                row.Slot = address.Slot;
            }

            /// <summary>
            /// Takes what a finished sync task left in the licence's info into its row: index,
            /// address, generation, serial number and state; the licence is then as the server holds
            /// it. A licence moved within the system is then on the target server.
            /// </summary>
            public void UpdateData(ITextTranslation textTranslation, Lanbevel.Common.DataTypes.IISNr isNr, byte licenseIndex, IDictionary<Guid, ILicenseInfo> rowLicenseInfos)
            {
                KeepLicenseInfos(rowLicenseInfos);
                ILicenseInfo info = null;
                ISLicDetailsRow row = this.FirstOrDefault(r => r.ISNr == isNr.Number && r.LicenseIndex == licenseIndex
                    && rowLicenseInfos.TryGetValue(r.Guid, out info) && info.ISNr.Number == isNr.Number);
                if (row == null)
                {
                    row = this.FirstOrDefault(r => rowLicenseInfos.TryGetValue(r.Guid, out info) && info.ISNr.Number == isNr.Number
                        && info.LiveData != null && info.LiveData.LicenseIndex == licenseIndex);
                }
                if (row == null || info.LiveData == null)
                {
                    return;
                }
                if (info.MoveLicenseToISNr.Number != 0 && info.MoveLicenseToISNr.Number != info.ISNr.Number)
                {
                    info.ISNr = new Lanbevel.Common.DataTypes.ISNr(info.MoveLicenseToISNr.Number);
                    info.MoveLicenseToISNr = new Lanbevel.Common.DataTypes.ISNr();
                    info.LiveData.LicenseIndex = row.LicenseIndex;
                }
                ILicLiveData liveData = info.LiveData;
                ClientAddress address = new ClientAddress(info.Address.Number);
                Licenses.ISCards.AddCardForSlot(row.ISNr, address.Slot);
                row.LicenseIndex = liveData.LicenseIndex;
                row.Slot = address.Slot;
                row.Address = address.ServerIndex;
                row.AddressText = address.AddressText;
                row.Generation = liveData.Generation;
                row.SerialNr = liveData.SerialNumber;
                row.Checksum = liveData.LicChecksum;
                row.LicenseCode = LicenseKeyConstants.GetFullLicenseString(liveData.ProductID, liveData.LicenseType, liveData.SerialNumber, liveData.LicChecksum);
                ActiveStates state = GetLiveState(info);
                SetActiveState(textTranslation, row, state);
                row.OldActiveState = (int)state;
                row.Live = true;
            }

            /// <summary>
            /// Writes the licences of the new-generation servers of the configuration file (by the type
            /// its CPU card line gives, as the file's licences are read back) into it,
            /// each with its pending sync tasks (the ones a licence entry can hold: not the moves to
            /// another server, not the central flags), and the serial numbers the servers got.
            /// Returns the number of tasks stored.
            /// </summary>
            public int UpdateStorage(CCTStorage storage, IDictionary<Guid, ILicenseInfo> rowLicenseInfos, ILicAdminSyncTasks syncTasks, SisPlatforms sisPlatform)
            {
                int storedTasks = 0;
                foreach (StorageIntercomServer storageIS in storage.IntercomServers)
                {
                    IntercomServersRow serverRow = Licenses.IntercomServers.GetISRow(storageIS.Number);
                    if (serverRow == null || !IntercomServerSupports.IsNewIntercomServer(storageIS.Type))
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(serverRow.SerialNr))
                    {
                        storageIS.SerialNr = serverRow.SerialNr;
                    }
                    ILicenseInfos infos = new LicenseInfos();
                    foreach (ISLicDetailsRow row in this.Where(r => r.ISNr == storageIS.Number.Number).OrderBy(r => r.LicenseIndex))
                    {
                        ILicenseInfo info;
                        if (!rowLicenseInfos.TryGetValue(row.Guid, out info))
                        {
                            continue;
                        }
                        info.RemoveDataOfType(LicenseEntryTypes.SyncCommand);
                        foreach (ILicAdminSyncTask task in syncTasks.GetTasksForISLic(new Lanbevel.Common.DataTypes.ISNr(row.ISNr), row.LicenseIndex))
                        {
                            if (task.LicenseInfo == null || task.SyncCommand == SyncCommandTypes.MoveLicToIS)
                            {
                                continue;
                            }
                            ILicSyncCommand command = new LicSyncCommand();
                            command.CommandType = task.SyncCommand;
                            command.FromAddress = task.FromAddress != null ? (IAddress)task.FromAddress.Clone() : null;
                            command.ToAddress = task.ToAddress != null ? (IAddress)task.ToAddress.Clone() : null;
                            command.AddOnAction = task.AddOnAction;
                            info.LicenseData.Add(command);
                            storedTasks++;
                        }
                        infos.Add(info);
                    }
                    storageIS.ImportLicenseInfos(infos);
                }
                return storedTasks;
            }

            /// <summary>
            /// Sets the licence's state and its text; the state it had is kept as OldActiveState.
            /// </summary>
            public void SetActiveState(ITextTranslation textTranslation, ISLicDetailsRow row, ActiveStates activeState)
            {
                row.OldActiveState = row.ActiveState;
                row.ActiveState = (int)activeState;
                row.ActiveStateText = textTranslation.ActiveStateText(activeState);
            }

            /// <summary>
            /// Gives the licence the client address; false when it already has it.
            /// </summary>
            public bool UpdateAddress(ISLicDetailsRow row, ClientAddress clientAddress)
            {
                if (row.Address == clientAddress.ServerIndex)
                    return false;
                row.Address = clientAddress.ServerIndex;
                row.AddressText = clientAddress.AddressText;
                ILicenseInfo info;
                if (licenseInfos.TryGetValue(row.Guid, out info))
                {
                    info.Address = new Address(clientAddress.ServerIndex);
                }
                return true;
            }

            /// <summary>
            /// Moves the licence to the slot, at the address its scope takes there; false when that
            /// is the address it has already or the slot has no free address.
            /// </summary>
            public bool UpdateAddressFromSlot(ISLicDetailsRow row, byte slot)
            {
                ClientAddress address = GetAddressForNewLicense(row.ISNr, slot, row.ProductID);
                if (address == null || !UpdateAddress(row, address))
                    return false;
                Licenses.ISCards.AddCardForSlot(row.ISNr, slot);
                row.Slot = slot;
                return true;
            }

            public ISLicDetailsRow GetLicDetailRow(Lanbevel.Common.DataTypes.IISNr isNr, byte licenseIndex)
            {
                return this.FirstOrDefault(r => r.ISNr == isNr.Number && r.LicenseIndex == licenseIndex);
            }

            public ISLicDetailsRow FindByLicData(Lanbevel.Common.DataTypes.IISNr isNr, short productID, short licenseID, string licenseCode)
            {
                return this.FirstOrDefault(r => r.ISNr == isNr.Number && r.ProductID == productID && r.LicenseID == licenseID && r.LicenseCode == licenseCode);
            }

            public void SetErrorFlag(Lanbevel.Common.DataTypes.IISNr isNr, byte licenseIndex) { GetLicDetailRow(isNr, licenseIndex).Error = true; }

            public void ClearAllErrorFlags()
            {
                foreach (ISLicDetailsRow row in this)
                    row.Error = false;
            }
        }

        public class ISCardsRow : DataRow
        {
            internal ISCardsRow(DataRowBuilder builder) : base(builder) { }
            public IntercomServersRow IntercomServersRow { get { return (IntercomServersRow)this.GetParentRow("IntercomServers_ISCards"); } }
            public ISLicDetailsRow[] GetISLicDetailsRows() { return this.GetChildRows("ISCards_ISLicDetails").Cast<ISLicDetailsRow>().ToArray(); }
            public byte ISNr { get { return (byte)this["ISNr"]; } set { this["ISNr"] = value; } }
            public byte Slot { get { return (byte)this["Slot"]; } set { this["Slot"] = value; } }
            public string SlotText { get { return (string)this["SlotText"]; } set { this["SlotText"] = value; } }
            public int CardType { get { return (int)this["CardType"]; } set { this["CardType"] = value; } }
            public int ISType { get { return (int)this["ISType"]; } set { this["ISType"] = value; } }
        }

        public partial class ISCardsDataTable : TypedTable<ISCardsRow>
        {
            public ISCardsDataTable() : base("ISCards", b => new ISCardsRow(b), "ISNr", typeof(byte), "Slot", typeof(byte), "SlotText", typeof(string), "CardType", typeof(int), "ISType", typeof(int)) { }

            public ISCardsRow GetCard(byte isNr, byte slot)
            {
                return this.FirstOrDefault(r => r.ISNr == isNr && r.Slot == slot);
            }

            private static string SlotText(byte slot, int cardType, IntercomServerTypes isType)
            {
                return slot.ToString("00") + " " + (cardType == 0 ? "-" : DefTranslation.CardText((Cards)cardType, isType));
            }

            /// <summary>
            /// Takes the server's cards (slot from the card's address, type from its tag) into the
            /// table; cards read before stay with the licences placed on them.
            /// </summary>
            public void Update(ITextTranslation textTranslation, IDownloadDataCards cards)
            {
                if (cards == null)
                {
                    return;
                }
                foreach (IDownloadDataCard card in cards.Where(c => c != null))
                {
                    byte isNr = card.ISNr.Number;
                    byte slot = (byte)(card.Address.Number >> 4);
                    IntercomServersRow server = ((DataSetLicenseAdmin)this.DataSet).IntercomServers.GetISRow(card.ISNr);
                    int isType = server != null ? server.Type : card.IntercomServerType;
                    ISCardsRow row = GetCard(isNr, slot);
                    if (row == null)
                    {
                        AddRow(isNr, slot, SlotText(slot, card.Tag, (IntercomServerTypes)isType), (int)card.Tag, isType);
                    }
                    else
                    {
                        row.CardType = card.Tag;
                        row.ISType = isType;
                        row.SlotText = SlotText(slot, card.Tag, (IntercomServerTypes)isType);
                    }
                }
            }

            /// <summary>
            /// A row for a slot that holds licences but no card read (so that its licences show).
            /// </summary>
            public void AddCardForSlot(byte isNr, byte slot)
            {
                if (GetCard(isNr, slot) == null)
                {
                    IntercomServersRow server = ((DataSetLicenseAdmin)this.DataSet).IntercomServers.GetISRow(new Lanbevel.Common.DataTypes.ISNr(isNr));
                    int isType = server != null ? server.Type : 0;
                    AddRow(isNr, slot, SlotText(slot, 0, (IntercomServerTypes)isType), 0, isType);
                }
            }
        }

        public class LicensePoolRow : DataRow
        {
            internal LicensePoolRow(DataRowBuilder builder) : base(builder) { }
            public short ProductID { get { return (short)this["ProductID"]; } set { this["ProductID"] = value; } }
            public string ProductIDText { get { return (string)this["ProductIDText"]; } set { this["ProductIDText"] = value; } }
            public short LicenseID { get { return (short)this["LicenseID"]; } set { this["LicenseID"] = value; } }
            public string LicenseIDText { get { return (string)this["LicenseIDText"]; } set { this["LicenseIDText"] = value; } }
            public string LicenseCode { get { return (string)this["LicenseCode"]; } set { this["LicenseCode"] = value; } }
            public short Index { get { return (short)this["Index"]; } set { this["Index"] = value; } }
            public string Generation { get { return (string)this["Generation"]; } set { this["Generation"] = value; } }
            public string SerialNr { get { return (string)this["SerialNr"]; } set { this["SerialNr"] = value; } }
            public short Checksum { get { return (short)this["Checksum"]; } set { this["Checksum"] = value; } }
        }

        public partial class LicensePoolDataTable : TypedTable<LicensePoolRow>
        {
            public LicensePoolDataTable() : base("LicensePool", b => new LicensePoolRow(b), "ProductID", typeof(short), "ProductIDText", typeof(string), "LicenseID", typeof(short), "LicenseIDText", typeof(string), "LicenseCode", typeof(string), "Index", typeof(short), "Generation", typeof(string), "SerialNr", typeof(string), "Checksum", typeof(short)) { }

            /// <summary>
            /// Writes the pool to a file; false when it cannot be written.
            /// </summary>
            public bool Serialize(string fileName)
            {
                try
                {
                    this.WriteXml(fileName, XmlWriteMode.IgnoreSchema);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            /// <summary>
            /// Adds the entries of a pool file; false when the file cannot be read as a pool.
            /// </summary>
            public bool Deserialize(string fileName)
            {
                try
                {
                    this.ReadXml(fileName);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            /// <summary>
            /// Splits a licence code of the form "Tppp-lll-serial-checksum" (see
            /// LicenseKeyConstants.GetFullLicenseString) into product and licence ID; the key is the
            /// code itself. False when the code does not have that form.
            /// </summary>
            public static bool CreateDataFromCode(string licCode, out short productID, out short licenseID, out string licKey, out short index)
            {
                string[] parts = licCode.Trim().TrimStart('T').Split('-');
                licKey = licCode.Trim();
                index = 0;
                licenseID = 0;
                productID = 0;
                return parts.Length == 4 && short.TryParse(parts[0], out productID) && short.TryParse(parts[1], out licenseID) && short.TryParse(parts[3], out _);
            }

            /// <summary>
            /// Adds a licence code (as CreateDataFromCode accepts it) to the pool, with the serial
            /// number and checksum it holds; the texts come from the licence dialog.
            /// </summary>
            public void Add(ITextTranslation textTranslation, short productID, short licenseID, string licKey, short index)
            {
                string[] parts = licKey.Split('-');
                AddRow(productID, textTranslation.ProductText(productID), licenseID,
                    textTranslation.LicenseIDText((LicenseIDs)(licenseID / 100)) + " " + textTranslation.RuntimeText((LicenseRuntimes)(licenseID % 100)),
                    licKey, index, "-", parts[2], short.Parse(parts[3]));
            }

            /// <summary>
            /// A new (not yet added) pool entry holding the licence of a server row.
            /// </summary>
            public LicensePoolRow NewTempLicenseFromDetail(ISLicDetailsRow detailRow)
            {
                LicensePoolRow row = (LicensePoolRow)this.NewRow();
                row.ProductID = detailRow.ProductID;
                row.ProductIDText = detailRow.ProductIDText;
                row.LicenseID = detailRow.LicenseID;
                row.LicenseIDText = detailRow.LicenseIDText;
                row.LicenseCode = detailRow.LicenseCode;
                row.Index = detailRow.LicenseIndex;
                row.Generation = detailRow.Generation.ToString();
                row.SerialNr = detailRow.SerialNr;
                row.Checksum = detailRow.Checksum;
                return row;
            }

            public bool HasChanges() { return this.GetChanges() != null; }

            public int GetDeletedRowCount() { return this.Rows.Cast<DataRow>().Count(r => r.RowState == DataRowState.Deleted); }

            public LicensePoolRow GetLicPoolRow(short productID, short licenseID, string serialNr, short checksum)
            {
                return this.FirstOrDefault(r => r.RowState != DataRowState.Deleted && r.ProductID == productID && r.LicenseID == licenseID && r.SerialNr == serialNr && r.Checksum == checksum);
            }

            public void AddLicensePoolRow(LicensePoolRow row) { this.Rows.Add(row); }

            /// <summary>
            /// Adds the temporary licences asked for (count per product): licence type temporary
            /// (300), no serial number yet (the server gives it on activation), numbered per product.
            /// </summary>
            public bool AddTempLicFromProdID(ITextTranslation textTranslation, TempProdDefsDataTable tempProdDefs)
            {
                try
                {
                    short licenseID = (short)((int)LicenseIDs.Temp100 * 100);
                    foreach (TempProdDefsRow product in tempProdDefs.Where(r => r.Count > 0))
                    {
                        short index = (short)this.Count(r => r.ProductID == product.ProductID && r.LicenseID == licenseID);
                        for (int i = 0; i < product.Count; i++)
                        {
                            AddRow(product.ProductID, product.ProductIDText, licenseID,
                                textTranslation.LicenseIDText(LicenseIDs.Temp100) + " " + textTranslation.RuntimeText(LicenseRuntimes.RunAlways),
                                LicenseKeyConstants.GetFullLicenseString(product.ProductID, licenseID, LicenseKeyConstants.EmptySerialNumber9, 0),
                                ++index, "-", LicenseKeyConstants.EmptySerialNumber9, (short)0);
                        }
                    }
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public class SyncInfoRow : DataRow
        {
            internal SyncInfoRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class SyncInfoDataTable : TypedTable<SyncInfoRow>
        {
            public SyncInfoDataTable() : base("SyncInfo", b => new SyncInfoRow(b), "ISNr", typeof(byte), "Index", typeof(byte), "Command", typeof(string), "CurAddress", typeof(string), "FromAddress", typeof(string), "ToAddress", typeof(string), "ProdID", typeof(short), "ActCode", typeof(string), "DeactCode", typeof(string), "SyncCmds", typeof(string), "HandlingError", typeof(string)) { }

            /// <summary>
            /// Shows the given sync tasks: one row per task, replacing the rows shown before.
            /// </summary>
            public void AddTasks(ILicAdminSyncTasks syncTasks)
            {
                this.Clear();
                foreach (ILicAdminSyncTask task in syncTasks)
                {
                    ILicenseInfo info = task.LicenseInfo;
                    AddRow(task.ISNr.Number, task.LicenseIndex, task.SyncCommand.ToString(),
                        info?.Address?.ToString(), task.FromAddress?.ToString(), task.ToAddress?.ToString(),
                        info?.LiveData != null ? (object)info.LiveData.ProductID : DBNull.Value,
                        info?.ActCode?.Code, info?.DeactCode?.Code,
                        info != null ? string.Join(", ", info.SyncCmds.Select(c => c.CommandType.ToString())) : null,
                        task.HandlingError.ToString());
                }
            }
        }

        public class TempISsRow : DataRow
        {
            internal TempISsRow(DataRowBuilder builder) : base(builder) { }
            public byte ISNr { get { return (byte)this["ISNr"]; } set { this["ISNr"] = value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
            public bool DeactivationsDone { get { return (bool)this["DeactivationsDone"]; } set { this["DeactivationsDone"] = value; } }
        }

        public partial class TempISsDataTable : TypedTable<TempISsRow>
        {
            public TempISsDataTable() : base("TempISs", b => new TempISsRow(b), "ISNr", typeof(byte), "Name", typeof(string), "DeactivationsDone", typeof(bool)) { }

            public void AddTempISsRow(byte isNr, string name, bool deactivationsDone) { AddRow(isNr, name, deactivationsDone); }
        }

        public class ISTreeDataRow : DataRow
        {
            internal ISTreeDataRow(DataRowBuilder builder) : base(builder) { }
            public bool IsISNrNull() { return this.IsNull("ISNr"); }
            public bool IsSlotNull() { return this.IsNull("Slot"); }
            public int ID { get { return (int)this["ID"]; } set { this["ID"] = value; } }
            public int ParentID { get { return (int)this["ParentID"]; } set { this["ParentID"] = value; } }
            public byte ISNr { get { return (byte)this["ISNr"]; } set { this["ISNr"] = value; } }
            public byte Slot { get { return (byte)this["Slot"]; } set { this["Slot"] = value; } }
            public int ISType { get { return (int)this["ISType"]; } set { this["ISType"] = value; } }
            public string SerialNr { get { return (string)this["SerialNr"]; } set { this["SerialNr"] = value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
        }

        public partial class ISTreeDataDataTable : TypedTable<ISTreeDataRow>
        {
            public ISTreeDataDataTable() : base("ISTreeData", b => new ISTreeDataRow(b), "ID", typeof(int), "ParentID", typeof(int), "ISNr", typeof(byte), "Slot", typeof(byte), "ISType", typeof(int), "SerialNr", typeof(string), "Name", typeof(string)) { }

            /// <summary>
            /// The ID of the server's own entry (the one without a slot); -1 when it has none.
            /// </summary>
            public int FindISEntry(Lanbevel.Common.DataTypes.IISNr isNr)
            {
                ISTreeDataRow row = this.FirstOrDefault(r => !r.IsISNrNull() && r.ISNr == isNr.Number && r.IsSlotNull());
                return row != null ? row.ID : -1;
            }

            /// <summary>
            /// Brings the tree up to date: the network, its servers (number and name) and their
            /// cards. An entry that stays keeps its ID (and so its node), new ones get new IDs.
            /// </summary>
            public void UpdateEntries(ITextTranslation textTranslation)
            {
                DataSetLicenseAdmin licenses = (DataSetLicenseAdmin)this.DataSet;
                List<ISTreeDataRow> wanted = new List<ISTreeDataRow>();
                int nextID = this.Any() ? this.Max(r => r.ID) + 1 : 0;
                Func<object, object, int, int, string, string, ISTreeDataRow> entry = (isNr, slot, parentID, isType, serialNr, name) =>
                {
                    ISTreeDataRow row = this.FirstOrDefault(r => Equals(r["ISNr"], isNr) && Equals(r["Slot"], slot));
                    if (row == null)
                    {
                        row = AddRow(nextID++, parentID, isNr, slot, isType, serialNr, name);
                    }
                    row.ParentID = parentID;
                    row.ISType = isType;
                    row.SerialNr = serialNr;
                    row.Name = name;
                    wanted.Add(row);
                    return row;
                };
                ISTreeDataRow network = entry(DBNull.Value, DBNull.Value, -1, 0, "", textTranslation.TranslateKey("XtraFormLicenseAdmin.grpNetwork.Text"));
                foreach (IntercomServersRow server in licenses.IntercomServers.OrderBy(r => r.ISNr))
                {
                    ISTreeDataRow serverEntry = entry(server.ISNr, DBNull.Value, network.ID, server.Type, server.SerialNr, server.ISNr.ToString("000") + " " + server.Name);
                    foreach (ISCardsRow card in licenses.ISCards.Where(r => r.ISNr == server.ISNr).OrderBy(r => r.Slot))
                    {
                        entry(server.ISNr, card.Slot, serverEntry.ID, server.Type, server.SerialNr, card.SlotText);
                    }
                }
                foreach (ISTreeDataRow row in this.Except(wanted).ToList())
                {
                    row.Delete();
                }
            }
        }

        public class AppConfigRow : DataRow
        {
            internal AppConfigRow(DataRowBuilder builder) : base(builder) { }
            public string Key { get { return (string)this["Key"]; } set { this["Key"] = value; } }
            public string Value { get { return (string)this["Value"]; } set { this["Value"] = value; } }
        }

        public partial class AppConfigDataTable : TypedTable<AppConfigRow>
        {
            public AppConfigDataTable() : base("AppConfig", b => new AppConfigRow(b), "Key", typeof(string), "Value", typeof(string)) { }

            /// <summary>
            /// The value of the key; the default ("" unless given) when it has none.
            /// </summary>
            public string GetValue(string key, string defaultValue = "")
            {
                AppConfigRow row = this.FirstOrDefault(r => r.Key == key);
                return row != null ? row.Value : defaultValue;
            }

            public void SetValue(string key, string value)
            {
                AppConfigRow row = this.FirstOrDefault(r => r.Key == key);
                if (row == null)
                    AddRow(key, value);
                else
                    row.Value = value;
            }
        }

        public class ProductDefsRow : DataRow
        {
            internal ProductDefsRow(DataRowBuilder builder) : base(builder) { }
            public short ProductID { get { return (short)this["ProductID"]; } set { this["ProductID"] = value; } }
            public string ProductIDText { get { return (string)this["ProductIDText"]; } set { this["ProductIDText"] = value; } }
            public string Flags { get { return (string)this["Flags"]; } set { this["Flags"] = value; } }
        }

        public partial class ProductDefsDataTable : TypedTable<ProductDefsRow>
        {
            public ProductDefsDataTable() : base("ProductDefs", b => new ProductDefsRow(b), "ProductID", typeof(short), "ProductIDText", typeof(string), "Flags", typeof(string)) { }

            /// <summary>
            /// Fills the table with the known product IDs, named after them, until the server
            /// sends its product definitions.
            /// </summary>
            public void PreInitProducts()
            {
                foreach (short productID in Enum.GetValues(typeof(Lanbevel.Communication.Common.Defines.LicenseProductID)).Cast<int>().Distinct())
                    AddProductDefsRow(productID, ((Lanbevel.Communication.Common.Defines.LicenseProductID)productID).ToString(), "");
            }

            public void AddProductDefsRow(short productID, string productIDText, string flags) { AddRow(productID, productIDText, flags); }

            public string GetProductIDText(short productID)
            {
                ProductDefsRow row = this.FirstOrDefault(r => r.ProductID == productID);
                return row != null ? row.ProductIDText : productID.ToString();
            }
        }

        public class TempProdDefsRow : DataRow
        {
            internal TempProdDefsRow(DataRowBuilder builder) : base(builder) { }
            public short ProductID { get { return (short)this["ProductID"]; } set { this["ProductID"] = value; } }
            public string ProductIDText { get { return (string)this["ProductIDText"]; } set { this["ProductIDText"] = value; } }
            public int Count { get { return (int)this["Count"]; } set { this["Count"] = value; } }
        }

        public partial class TempProdDefsDataTable : TypedTable<TempProdDefsRow>
        {
            public TempProdDefsDataTable() : base("TempProdDefs", b => new TempProdDefsRow(b), "ProductID", typeof(short), "ProductIDText", typeof(string), "Count", typeof(int)) { }

            public void AddTempProdDefsRow(short productID, string productIDText, int count) { AddRow(productID, productIDText, count); }

            public int GetSelectedProdCount() { return this.Sum(r => r.Count); }
        }

        public class ProductFlagsRow : DataRow
        {
            internal ProductFlagsRow(DataRowBuilder builder) : base(builder) { }
            public short ProductID { get { return (short)this["ProductID"]; } set { this["ProductID"] = value; } }
            public string Flags { get { return (string)this["Flags"]; } set { this["Flags"] = value; } }
        }

        /// <summary>
        /// The flags of the licence products (the table the designer's row events name).
        /// </summary>
        public partial class ProductFlagsDataTable : TypedTable<ProductFlagsRow>
        {
            public ProductFlagsDataTable() : base("ProductFlags", b => new ProductFlagsRow(b), "ProductID", typeof(short), "Flags", typeof(string)) { }
        }

        // The row events the designer's delegates carry: the row and what happened to it.
        public class ISLicDetailsRowChangeEvent : RowChangeEvent<ISLicDetailsRow> { public ISLicDetailsRowChangeEvent(ISLicDetailsRow row, DataRowAction action) : base(row, action) { } }
        public class ISCardsRowChangeEvent : RowChangeEvent<ISCardsRow> { public ISCardsRowChangeEvent(ISCardsRow row, DataRowAction action) : base(row, action) { } }
        public class LicensePoolRowChangeEvent : RowChangeEvent<LicensePoolRow> { public LicensePoolRowChangeEvent(LicensePoolRow row, DataRowAction action) : base(row, action) { } }
        public class SyncInfoRowChangeEvent : RowChangeEvent<SyncInfoRow> { public SyncInfoRowChangeEvent(SyncInfoRow row, DataRowAction action) : base(row, action) { } }
        public class TempISsRowChangeEvent : RowChangeEvent<TempISsRow> { public TempISsRowChangeEvent(TempISsRow row, DataRowAction action) : base(row, action) { } }
        public class IntercomServersRowChangeEvent : RowChangeEvent<IntercomServersRow> { public IntercomServersRowChangeEvent(IntercomServersRow row, DataRowAction action) : base(row, action) { } }
        public class ISTreeDataRowChangeEvent : RowChangeEvent<ISTreeDataRow> { public ISTreeDataRowChangeEvent(ISTreeDataRow row, DataRowAction action) : base(row, action) { } }
        public class AppConfigRowChangeEvent : RowChangeEvent<AppConfigRow> { public AppConfigRowChangeEvent(AppConfigRow row, DataRowAction action) : base(row, action) { } }
        public class ProductDefsRowChangeEvent : RowChangeEvent<ProductDefsRow> { public ProductDefsRowChangeEvent(ProductDefsRow row, DataRowAction action) : base(row, action) { } }
        public class TempProdDefsRowChangeEvent : RowChangeEvent<TempProdDefsRow> { public TempProdDefsRowChangeEvent(TempProdDefsRow row, DataRowAction action) : base(row, action) { } }

        public partial class ProductFlagsRowChangeEvent
        {
            private readonly ProductFlagsRow eventRow;
            private readonly DataRowAction eventAction;

            public ProductFlagsRowChangeEvent(ProductFlagsRow row, DataRowAction action)
            {
                this.eventRow = row;
                this.eventAction = action;
            }

            public ProductFlagsRow Row { get { return this.eventRow; } }
        }

        public class RowChangeEvent<TRow> : EventArgs where TRow : DataRow
        {
            public RowChangeEvent(TRow row, DataRowAction action)
            {
                Row = row;
                Action = action;
            }

            public TRow Row { get; private set; }

            public DataRowAction Action { get; private set; }
        }
    }
}
