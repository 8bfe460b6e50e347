using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lanbevel.Communication.Common.DataTypes;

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

        public IEnumerator<TRow> GetEnumerator() { return this.Rows.Cast<TRow>().GetEnumerator(); }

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
            this.Tables.AddRange(new DataTable[] { IntercomServers, ISLicDetails, ISCards, LicensePool, SyncInfo, TempISs, ISTreeData, AppConfig, ProductDefs, TempProdDefs });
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
            public IntercomServersDataTable() : base("IntercomServers", b => new IntercomServersRow(b), "ISNr", typeof(byte), "Name", typeof(string), "SerialNr", typeof(string), "Type", typeof(int), "State", typeof(byte), "OldState", typeof(byte), "StateText", typeof(string), "CentralFlags", typeof(byte), "LicenseAssignmentMode", typeof(int), "DeactivationsDone", typeof(bool), "CardsRevision", typeof(byte)) { }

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

            public void SetSerialNumber(Lanbevel.Common.DataTypes.IISNr isNr, string serialNumber) { GetISRow(isNr).SerialNr = serialNumber; }

            /// <summary>
            /// Adds a server row in the given state; its assignment mode comes from the central
            /// flags, name, serial number and type follow with SetInfo.
            /// </summary>
            public void Add(Lanbevel.Common.DataTypes.IISNr isNr, State state, string stateText, byte centralFlags, IVersionInfo version)
            {
                AddRow(isNr.Number, "", "", 0, (byte)state, (byte)state, stateText, centralFlags,
                    LicenseAssignmentModeConverter.FromByte(centralFlags), false, (byte)0);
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
            /// A server without a serial number gets one made before a licence is activated.
            /// </summary>
            public bool RequiresSerialNumber(Lanbevel.Common.DataTypes.IISNr isNr)
            {
                return !GetSerialNrForIS(isNr, out _, out _);
            }

            public IList<Lanbevel.Common.DataTypes.IISNr> GetIntercomServers(State state)
            {
                return this.Where(r => r.State == (byte)state).Select(r => (Lanbevel.Common.DataTypes.IISNr)new Lanbevel.Common.DataTypes.ISNr(r.ISNr)).ToList();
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
        }

        public partial class ISLicDetailsDataTable : TypedTable<ISLicDetailsRow>
        {
            public ISLicDetailsDataTable() : base("ISLicDetails", b => new ISLicDetailsRow(b), "Guid", typeof(Guid), "ISNr", typeof(byte), "Slot", typeof(byte), "LicenseIndex", typeof(byte), "ProductID", typeof(short), "ProductIDText", typeof(string), "LicenseID", typeof(short), "LicenseIDText", typeof(string), "LicenseCode", typeof(string), "SerialNr", typeof(string), "Checksum", typeof(short), "Address", typeof(byte), "AddressText", typeof(string), "Generation", typeof(byte), "ActiveState", typeof(int), "OldActiveState", typeof(int), "ActiveStateText", typeof(string), "Error", typeof(bool)) { }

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
                return true;
            }

            /// <summary>
            /// Moves the licence to address 0 of the slot; false when it is there already.
            /// </summary>
            public bool UpdateAddressFromSlot(ISLicDetailsRow row, byte slot)
            {
                if (!UpdateAddress(row, new ClientAddress(slot, 0)))
                    return false;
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

            public string GetValue(string key, string defaultValue = null)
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
    }
}
