/*
 * Holds one IntercomServers table of IS numbers (byte) and states (int) whose rows are created as
 * IntercomServersRow, so that they can be read and written through typed properties.
 */
using System.Data;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Typed DataSet of the licence admin (its designer file holds only the row event delegates):
    /// the IntercomServers table XtraFormISRestart reads and writes.
    /// </summary>
    public partial class DataSetLicenseAdmin : DataSet
    {
        public DataSetLicenseAdmin()
        {
            this.IntercomServers = new IntercomServersDataTable();
            this.Tables.Add(this.IntercomServers);
        }

        public IntercomServersDataTable IntercomServers { get; }

        public class IntercomServersRow : DataRow
        {
            internal IntercomServersRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// The setters write straight to the columns. The getters unbox, so a DBNull value or a
            /// value of another type throws on read.
            /// </summary>
            public byte ISNr { get { return (byte)this["ISNr"]; } set { this["ISNr"] = value; } }

            public int State { get { return (int)this["State"]; } set { this["State"] = value; } }
        }

        public class IntercomServersDataTable : DataTable
        {
            public IntercomServersDataTable() : base("IntercomServers")
            {
                this.Columns.Add("ISNr", typeof(byte));
                this.Columns.Add("State", typeof(int));
            }

            /// <summary>
            /// GetRowType and NewRowFromBuilder make NewRow and Rows.Add produce IntercomServersRow
            /// instances.
            /// </summary>
            protected override System.Type GetRowType() { return typeof(IntercomServersRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new IntercomServersRow(builder); }
        }
    }
}
