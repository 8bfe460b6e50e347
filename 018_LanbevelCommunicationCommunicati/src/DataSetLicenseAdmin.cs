using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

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
            public byte ISNr { get { return (byte)this["ISNr"]; } set { this["ISNr"] = value; } }
            public int State { get { return (int)this["State"]; } set { this["State"] = value; } }
        }

        public partial class IntercomServersDataTable : TypedTable<IntercomServersRow>
        {
            public IntercomServersDataTable() : base("IntercomServers", b => new IntercomServersRow(b), "ISNr", typeof(byte), "State", typeof(int)) { }
        }

        public class ISLicDetailsRow : DataRow
        {
            internal ISLicDetailsRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class ISLicDetailsDataTable : TypedTable<ISLicDetailsRow>
        {
            public ISLicDetailsDataTable() : base("ISLicDetails", b => new ISLicDetailsRow(b)) { }
        }

        public class ISCardsRow : DataRow
        {
            internal ISCardsRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class ISCardsDataTable : TypedTable<ISCardsRow>
        {
            public ISCardsDataTable() : base("ISCards", b => new ISCardsRow(b)) { }
        }

        public class LicensePoolRow : DataRow
        {
            internal LicensePoolRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class LicensePoolDataTable : TypedTable<LicensePoolRow>
        {
            public LicensePoolDataTable() : base("LicensePool", b => new LicensePoolRow(b)) { }
        }

        public class SyncInfoRow : DataRow
        {
            internal SyncInfoRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class SyncInfoDataTable : TypedTable<SyncInfoRow>
        {
            public SyncInfoDataTable() : base("SyncInfo", b => new SyncInfoRow(b)) { }
        }

        public class TempISsRow : DataRow
        {
            internal TempISsRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class TempISsDataTable : TypedTable<TempISsRow>
        {
            public TempISsDataTable() : base("TempISs", b => new TempISsRow(b)) { }
        }

        public class ISTreeDataRow : DataRow
        {
            internal ISTreeDataRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class ISTreeDataDataTable : TypedTable<ISTreeDataRow>
        {
            public ISTreeDataDataTable() : base("ISTreeData", b => new ISTreeDataRow(b)) { }
        }

        public class AppConfigRow : DataRow
        {
            internal AppConfigRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class AppConfigDataTable : TypedTable<AppConfigRow>
        {
            public AppConfigDataTable() : base("AppConfig", b => new AppConfigRow(b)) { }
        }

        public class ProductDefsRow : DataRow
        {
            internal ProductDefsRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class ProductDefsDataTable : TypedTable<ProductDefsRow>
        {
            public ProductDefsDataTable() : base("ProductDefs", b => new ProductDefsRow(b)) { }
        }

        public class TempProdDefsRow : DataRow
        {
            internal TempProdDefsRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class TempProdDefsDataTable : TypedTable<TempProdDefsRow>
        {
            public TempProdDefsDataTable() : base("TempProdDefs", b => new TempProdDefsRow(b)) { }
        }
    }
}
