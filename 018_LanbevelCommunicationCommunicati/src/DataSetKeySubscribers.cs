using System.Data;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Typed DataSet of the key-subscriber selection (its designer file is missing): only the
    /// tables and columns the dialog uses.
    /// </summary>
    public partial class DataSetKeySubscribers : DataSet
    {
        public DataSetKeySubscribers()
        {
            this.Tables.AddRange(new DataTable[] { IntercomServers, Subscribers, IntercomServers2Subscribers });
        }

        public IntercomServersDataTable IntercomServers { get; } = new IntercomServersDataTable();
        public SubscribersDataTable Subscribers { get; } = new SubscribersDataTable();
        public IntercomServers2SubscribersDataTable IntercomServers2Subscribers { get; } = new IntercomServers2SubscribersDataTable();

        public class IntercomServersRow : DataRow
        {
            internal IntercomServersRow(DataRowBuilder builder) : base(builder) { }
        }

        public class IntercomServersDataTable : TypedTable<IntercomServersRow>
        {
            public IntercomServersDataTable() : base("IntercomServers", b => new IntercomServersRow(b)) { }
        }

        public delegate void SubscribersRowChangeEventHandler(object sender, SubscribersRowChangeEvent e);

        public class SubscribersRowChangeEvent : DataRowChangeEventArgs
        {
            public SubscribersRowChangeEvent(DataRow row, DataRowAction action) : base(row, action) { }
        }

        public class SubscribersRow : DataRow
        {
            internal SubscribersRow(DataRowBuilder builder) : base(builder) { }
        }

        public class SubscribersDataTable : TypedTable<SubscribersRow>
        {
            public SubscribersDataTable() : base("Subscribers", b => new SubscribersRow(b)) { }

            public event SubscribersRowChangeEventHandler SubscribersRowChanged;

            protected override void OnRowChanged(DataRowChangeEventArgs e)
            {
                base.OnRowChanged(e);
                SubscribersRowChanged?.Invoke(this, new SubscribersRowChangeEvent(e.Row, e.Action));
            }
        }

        public class IntercomServers2SubscribersRow : DataRow
        {
            internal IntercomServers2SubscribersRow(DataRowBuilder builder) : base(builder) { }
        }

        public class IntercomServers2SubscribersDataTable : TypedTable<IntercomServers2SubscribersRow>
        {
            public IntercomServers2SubscribersDataTable() : base("IntercomServers2Subscribers", b => new IntercomServers2SubscribersRow(b)) { }
        }
    }
}
