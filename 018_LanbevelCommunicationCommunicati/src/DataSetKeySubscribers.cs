using System.Collections.Generic;
using System.Data;
using System.Linq;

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
            this.Relations.Add("IntercomServers_IntercomServers2Subscribers", IntercomServers.Columns["ISNr"], IntercomServers2Subscribers.Columns["ISNr"]);
            this.Relations.Add("Subscribers_IntercomServers2Subscribers", Subscribers.Columns["Id"], IntercomServers2Subscribers.Columns["Id"]);
        }

        public IntercomServersDataTable IntercomServers { get; } = new IntercomServersDataTable();
        public SubscribersDataTable Subscribers { get; } = new SubscribersDataTable();
        public IntercomServers2SubscribersDataTable IntercomServers2Subscribers { get; } = new IntercomServers2SubscribersDataTable();

        public class IntercomServersRow : DataRow
        {
            internal IntercomServersRow(DataRowBuilder builder) : base(builder) { }
            public bool IsAdditionalStateTextNull() { return this.IsNull("AdditionalStateText"); }
            public List<IntercomServers2SubscribersRow> GetIntercomServers2SubscribersRows() { return this.GetChildRows("IntercomServers_IntercomServers2Subscribers").Cast<IntercomServers2SubscribersRow>().ToList(); }
            public int ISNr { get { return (int)this["ISNr"]; } set { this["ISNr"] = value; } }
            public int ParentId { get { return (int)this["ParentId"]; } set { this["ParentId"] = value; } }
            public int ISSerialNr { get { return (int)this["ISSerialNr"]; } set { this["ISSerialNr"] = value; } }
            public int SerialNr { get { return (int)this["SerialNr"]; } set { this["SerialNr"] = value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
            public int State { get { return (int)this["State"]; } set { this["State"] = value; } }
            public int StateImageIndex { get { return (int)this["StateImageIndex"]; } set { this["StateImageIndex"] = value; } }
            public string AdditionalStateText { get { return (string)this["AdditionalStateText"]; } set { this["AdditionalStateText"] = value; } }
            public string CountdownTime { get { return (string)this["CountdownTime"]; } set { this["CountdownTime"] = value; } }
        }

        public class IntercomServersDataTable : TypedTable<IntercomServersRow>
        {
            public IntercomServersDataTable() : base("IntercomServers", b => new IntercomServersRow(b), "ISNr", typeof(int), "ParentId", typeof(int), "ISSerialNr", typeof(int), "SerialNr", typeof(int), "Name", typeof(string), "State", typeof(int), "StateImageIndex", typeof(int), "AdditionalStateText", typeof(string), "CountdownTime", typeof(string)) { }
        }

        public delegate void SubscribersRowChangeEventHandler(object sender, SubscribersRowChangeEvent e);

        public class SubscribersRowChangeEvent : DataRowChangeEventArgs
        {
            public SubscribersRowChangeEvent(DataRow row, DataRowAction action) : base(row, action) { }
        }

        public class SubscribersRow : DataRow
        {
            internal SubscribersRow(DataRowBuilder builder) : base(builder) { }
            public int Id { get { return (int)this["Id"]; } set { this["Id"] = value; } }
            public int ISSerialNr { get { return (int)this["ISSerialNr"]; } set { this["ISSerialNr"] = value; } }
            public string Address { get { return (string)this["Address"]; } set { this["Address"] = value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
            public bool KeySubscriber { get { return (bool)this["KeySubscriber"]; } set { this["KeySubscriber"] = value; } }
            public bool KeySubscriberOriginal { get { return (bool)this["KeySubscriberOriginal"]; } set { this["KeySubscriberOriginal"] = value; } }
            public string CallNrText { get { return (string)this["CallNrText"]; } set { this["CallNrText"] = value; } }
            public string TypeText { get { return (string)this["TypeText"]; } set { this["TypeText"] = value; } }
            public string MacAddress { get { return (string)this["MacAddress"]; } set { this["MacAddress"] = value; } }
            public int State { get { return (int)this["State"]; } set { this["State"] = value; } }
        }

        public class SubscribersDataTable : TypedTable<SubscribersRow>
        {
            public SubscribersDataTable() : base("Subscribers", b => new SubscribersRow(b), "Id", typeof(int), "ISSerialNr", typeof(int), "Address", typeof(string), "Name", typeof(string), "KeySubscriber", typeof(bool), "KeySubscriberOriginal", typeof(bool), "CallNrText", typeof(string), "TypeText", typeof(string), "MacAddress", typeof(string), "State", typeof(int)) { }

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
            public SubscribersRow SubscribersRow { get { return (SubscribersRow)this.GetParentRow("Subscribers_IntercomServers2Subscribers"); } }
            public int ISNr { get { return (int)this["ISNr"]; } set { this["ISNr"] = value; } }
            public int Id { get { return (int)this["Id"]; } set { this["Id"] = value; } }
        }

        public class IntercomServers2SubscribersDataTable : TypedTable<IntercomServers2SubscribersRow>
        {
            public IntercomServers2SubscribersDataTable() : base("IntercomServers2Subscribers", b => new IntercomServers2SubscribersRow(b), "ISNr", typeof(int), "Id", typeof(int)) { }
        }
    }
}
