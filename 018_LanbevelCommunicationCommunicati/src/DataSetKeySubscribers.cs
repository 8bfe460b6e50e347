/*
 * Holds a three-table data set for choosing key subscribers: server rows (SIS masters with
 * negative keys and the servers under them), subscriber rows, and a link table that joins the two.
 * IntercomServers.Fill must run before Subscribers.Fill, because linking a subscriber to its
 * server looks up the server rows. Device answers then come in through the table's SetState,
 * SetSisMasterState, SetSisCopyProtectionStates and SetSisKeySubscribersState, which find rows by
 * server number or serial number and set the state, image and countdown. The check methods and
 * GetKeySubscriberData read the user's choices back out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Typed DataSet of the key-subscriber selection (its designer file is missing): only the
    /// tables and columns the dialog uses.
    /// </summary>
    public partial class DataSetKeySubscribers : DataSet
    {
        /// <summary>
        /// The property initializers below run before this body, so the three tables already exist
        /// here. Relations.Add with two columns also creates constraints by default: ISNr must be
        /// unique in IntercomServers and Id unique in Subscribers, and each link row must point at
        /// existing parent rows.
        /// </summary>
        public DataSetKeySubscribers()
        {
            // The tables must be in the data set before the relations between their columns can be
            // added.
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
            /// <summary>
            /// The link rows whose ISNr equals this row's key: the server's own links, or for a
            /// master the links added under the master key.
            /// </summary>
            public List<IntercomServers2SubscribersRow> GetIntercomServers2SubscribersRows() { return this.GetChildRows("IntercomServers_IntercomServers2Subscribers").Cast<IntercomServers2SubscribersRow>().ToList(); }
            public int ISNr { get { return (int)this["ISNr"]; } set { this["ISNr"] = value; } }
            public int ParentId { get { return (int)this["ParentId"]; } set { this["ParentId"] = value; } }
            public int ISSerialNr { get { return (int)this["ISSerialNr"]; } set { this["ISSerialNr"] = value; } }
            public int SerialNr { get { return (int)this["SerialNr"]; } set { this["SerialNr"] = value; } }
            public string Name { get { return (string)this["Name"]; } set { this["Name"] = value; } }
            public int State { get { return (int)this["State"]; } set { this["State"] = value; } }
            public int StateImageIndex { get { return (int)this["StateImageIndex"]; } set { this["StateImageIndex"] = value; } }
            /// <summary>
            /// Casting DBNull to string throws, so call IsAdditionalStateTextNull before reading
            /// this after SetState has cleared it.
            /// </summary>
            public string AdditionalStateText { get { return (string)this["AdditionalStateText"]; } set { this["AdditionalStateText"] = value; } }
            public string CountdownTime { get { return (string)this["CountdownTime"]; } set { this["CountdownTime"] = value; } }
            public int ISType { get { return (int)this["ISType"]; } set { this["ISType"] = value; } }

            /// <summary>
            /// A master row stands for an SIS system (the servers with one serial number); its key
            /// is negative, the servers under it have their numbers as keys.
            /// </summary>
            public bool IsSisMaster { get { return ISNr < 0; } }

            public IntercomServersRow GetSisMasterRow()
            {
                // A server's ParentId is its master's negative key, so this lookup finds the
                // master. It returns null if that master row is gone.
                return IsSisMaster ? this : ((IntercomServersDataTable)base.Table).FirstOrDefault(r => r.ISNr == ParentId);
            }

            public List<IntercomServersRow> GetIntercomServersRows()
            {
                // Rows whose ParentId is this key; masters are excluded because a master's
                // ParentId of 0 could match a server numbered 0.
                return ((IntercomServersDataTable)base.Table).Where(r => r.ParentId == ISNr && !r.IsSisMaster).ToList();
            }

            /// <summary>
            /// The first server of the master (the server itself for a server row) that answers:
            /// in a state other than offline or unknown; null when none does.
            /// </summary>
            public IntercomServersRow GetFirstOnlineIS()
            {
                // A master checks its servers in table order; a server checks only itself.
                return (IsSisMaster ? GetIntercomServersRows() : new List<IntercomServersRow> { this })
                    .FirstOrDefault(r => !r.IsInState(IntercomServerState.Offline, IntercomServerState.Unknown));
            }

            public bool IsInState(params IntercomServerState[] states)
            {
                // State holds the enum as an int, so it is cast back before the comparison.
                return states.Contains((IntercomServerState)State);
            }

            /// <summary>
            /// Sets the state with its image; the additional text of an earlier state is dropped.
            /// </summary>
            public void SetState(IntercomServerState state)
            {
                State = (int)state;
                // The image depends on the row kind as well as the state, so it is set again with
                // every state change.
                StateImageIndex = StateImage(state, IsSisMaster);
                // Written as DBNull through the indexer, because the typed setter only takes
                // strings.
                this["AdditionalStateText"] = DBNull.Value;
            }

            public void SetAdditionalStateText(string text)
            {
                AdditionalStateText = text;
            }

            /// <summary>
            /// The image of a state in the dialog's image list (server, network, key, restart and
            /// update images, in the designer's order).
            /// </summary>
            private static int StateImage(IntercomServerState state, bool isSisMaster)
            {
                // States not listed fall to the default. For example, Unknown gives 11 on a master
                // and 1 on a server, while Offline always gives 9.
                switch (state)
                {
                    case IntercomServerState.Online: return 0;
                    case IntercomServerState.SIS: return 2;
                    case IntercomServerState.SISSetup:
                    case IntercomServerState.SISSetupRuntimeKey:
                    case IntercomServerState.SISExpiring1:
                    case IntercomServerState.SISExpiring2:
                    case IntercomServerState.SISExpiring3: return 3;
                    case IntercomServerState.SISReactivation:
                    case IntercomServerState.SISReinstall: return 4;
                    case IntercomServerState.SISLive: return 8;
                    case IntercomServerState.Offline: return 9;
                    case IntercomServerState.SISExpired:
                    case IntercomServerState.Error: return 10;
                    case IntercomServerState.Restart: return 13;
                    case IntercomServerState.RestartWaiting: return 14;
                    case IntercomServerState.UpdateKeySubscribers: return 15;
                    case IntercomServerState.UpdateLicense: return 16;
                    default: return isSisMaster ? 11 : 1;
                }
            }
        }

        public class IntercomServersDataTable : TypedTable<IntercomServersRow>
        {
            /// <summary>
            /// The base class gets the row factory and then column name and type pairs, in the
            /// order that AddRow takes its values.
            /// </summary>
            public IntercomServersDataTable() : base("IntercomServers", b => new IntercomServersRow(b), "ISNr", typeof(int), "ParentId", typeof(int), "ISSerialNr", typeof(int), "SerialNr", typeof(int), "Name", typeof(string), "State", typeof(int), "StateImageIndex", typeof(int), "AdditionalStateText", typeof(string), "CountdownTime", typeof(string), "ISType", typeof(int)) { }

            /// <summary>
            /// The masters have no parent; this key belongs to no row.
            /// </summary>
            private const int NoParent = 0;

            /// <summary>
            /// A lazy query, so each use reads the current rows again.
            /// </summary>
            private IEnumerable<IntercomServersRow> SisMasters { get { return this.Where(r => r.IsSisMaster); } }

            /// <summary>
            /// Only server rows match, so a number never hits a master row.
            /// </summary>
            private IEnumerable<IntercomServersRow> Servers(IISNr isNr)
            {
                return this.Where(r => !r.IsSisMaster && r.ISNr == isNr.Number);
            }

            /// <summary>
            /// One master per SIS system (the serial number the subscribers were stored under) and
            /// under it the servers that stored them, all in their initial state.
            /// </summary>
            public void Fill(IKeySubscribers keySubscribers)
            {
                // Subscribers are read by index; null entries are left out.
                IList<IKeySubscriber> subscribers = Enumerable.Range(0, keySubscribers.Count).Select(keySubscribers.GetAt).Where(k => k != null).ToList();
                // One group per SIS system serial number; each group becomes one master.
                foreach (IGrouping<int, IKeySubscriber> system in subscribers.GroupBy(k => k.ISSerialNr))
                {
                    // An existing master is reused, so filling again adds no second master for the
                    // same serial.
                    IntercomServersRow master = GetSisMaster(system.Key);
                    if (master == null)
                    {
                        // Keys count down from -1. For example, with two masters already present
                        // the new key is -3.
                        int masterKey = -(SisMasters.Count() + 1);
                        // The values follow the column order. Name is the serial as eight digits,
                        // so 1234 shows as "00001234". The Unknown state and image 0 are
                        // placeholders that SetState replaces on the next line.
                        master = AddRow(masterKey, NoParent, system.Key, system.Key, system.Key.ToString("00000000"), (int)IntercomServerState.Unknown, 0, DBNull.Value, "", (int)IntercomServerTypes.SIS);
                        master.SetState(GetInitialState(master));
                    }
                    // One subscriber per server number is enough, since it only supplies the
                    // number and ISType.
                    foreach (IKeySubscriber subscriber in system.GroupBy(k => k.ISNr).Select(g => g.First()))
                    {
                        // ISNr is unique in this table, so a server number already present under
                        // any system is not added again.
                        if (!this.Any(r => r.ISNr == subscriber.ISNr))
                        {
                            // The server hangs under the master's key and is named by its number
                            // as three digits, e.g. 7 gives "007".
                            IntercomServersRow server = AddRow((int)subscriber.ISNr, master.ISNr, system.Key, system.Key, subscriber.ISNr.ToString("000"), (int)IntercomServerState.Unknown, 0, DBNull.Value, "", (int)subscriber.ISType);
                            server.SetState(GetInitialState(server));
                        }
                    }
                }
            }

            /// <summary>
            /// Masters start Unknown (image 11) and servers start Offline (image 9).
            /// </summary>
            private static IntercomServerState GetInitialState(IntercomServersRow row)
            {
                return row.IsSisMaster ? IntercomServerState.Unknown : IntercomServerState.Offline;
            }

            /// <summary>
            /// The state a server starts with in the dialog: offline until it answers.
            /// </summary>
            public IntercomServerState GetInitialState(IISNr isNr)
            {
                // A number with no server row gives Unknown rather than Offline.
                IntercomServersRow row = Servers(isNr).FirstOrDefault();
                return row != null ? GetInitialState(row) : IntercomServerState.Unknown;
            }

            public IntercomServerTypes GetIntercomServerType(IISNr isNr)
            {
                IntercomServersRow row = Servers(isNr).FirstOrDefault();
                // Invalid marks a server number with no row.
                return row != null ? (IntercomServerTypes)row.ISType : IntercomServerTypes.Invalid;
            }

            public void SetState(IISNr isNr, IntercomServerState state)
            {
                // Only server rows are changed; the master's state is set separately through
                // SetSisMasterState.
                foreach (IntercomServersRow row in Servers(isNr))
                {
                    row.SetState(state);
                }
            }

            /// <summary>
            /// The server's name from its comment.
            /// </summary>
            public void SetInfo(IISNr isNr, IVersionInfo versInfo, IComment comment)
            {
                foreach (IntercomServersRow row in Servers(isNr))
                {
                    // An empty or missing comment keeps the current name. For example, server 7
                    // with comment "Hall" becomes "007 Hall".
                    if (comment != null && !string.IsNullOrEmpty(comment.Comment))
                    {
                        row.Name = row.ISNr.ToString("000") + " " + comment.Comment;
                    }
                }
            }

            public IntercomServersRow GetSisMaster(int serialNumber)
            {
                // Matched on ISSerialNr, which Fill sets to the system's serial.
                return SisMasters.FirstOrDefault(r => r.ISSerialNr == serialNumber);
            }

            /// <summary>
            /// The master of the system the server belongs to.
            /// </summary>
            public IntercomServersRow GetSisMaster(IISNr isNr)
            {
                // Null when no server row has this number.
                IntercomServersRow server = Servers(isNr).FirstOrDefault();
                return server != null ? server.GetSisMasterRow() : null;
            }

            public IEnumerable<IntercomServersRow> GetSisMasterChilds(int serialNumber)
            {
                IntercomServersRow master = GetSisMaster(serialNumber);
                // An unknown serial gives an empty list instead of null.
                return master != null ? (IEnumerable<IntercomServersRow>)master.GetIntercomServersRows() : new List<IntercomServersRow>();
            }

            /// <summary>
            /// Per master its first server (that answers, with onlyOnline); null while no master is
            /// known.
            /// </summary>
            public IList<IISNr> GetFirstSisIntercomServers(bool onlyOnline)
            {
                // Null means no master exists at all. Masters that have no qualifying server give
                // an empty list instead.
                if (!SisMasters.Any())
                {
                    return null;
                }
                // Masters with no server (or with no answering server when onlyOnline is set) add
                // nothing. Keys are cast to byte, which holds because servers take their keys from
                // byte server numbers.
                return SisMasters.Select(master => onlyOnline ? master.GetFirstOnlineIS() : master.GetIntercomServersRows().FirstOrDefault())
                    .Where(r => r != null).Select(r => (IISNr)new ISNr((byte)r.ISNr)).ToList();
            }

            /// <summary>
            /// The SIS state a setup state of the copy protection shows as.
            /// </summary>
            private static IntercomServerState SisState(SisSetupState setupState)
            {
                // Setup states not listed here, and any future ones, show as SISSetup.
                switch (setupState)
                {
                    case SisSetupState.ActivationCompleted: return IntercomServerState.SISLive;
                    case SisSetupState.DeactivationWaiting:
                    case SisSetupState.DeactivationCompleted: return IntercomServerState.SISExpired;
                    case SisSetupState.WaitForRestart: return IntercomServerState.RestartWaiting;
                    case SisSetupState.Expiring1: return IntercomServerState.SISExpiring1;
                    case SisSetupState.Expiring2: return IntercomServerState.SISExpiring2;
                    case SisSetupState.Expiring3: return IntercomServerState.SISExpiring3;
                    default: return IntercomServerState.SISSetup;
                }
            }

            private static string CountdownText(TimeSpan time)
            {
                // Zero or negative times give an empty cell. Otherwise the TimeSpan's default text
                // is used, e.g. 1 day 2 hours shows as "1.02:00:00".
                return time > TimeSpan.Zero ? time.ToString() : "";
            }

            public void SetSisCopyProtectionStates(ISisCopyProtectionStateInfos copyProtectionStates)
            {
                if (copyProtectionStates == null)
                {
                    return;
                }
                // Entries that are null or have no server number are skipped.
                foreach (ISisCopyProtectionStateInfo info in copyProtectionStates.Where(i => i != null && i.ISNr != null))
                {
                    foreach (IntercomServersRow row in Servers(info.ISNr))
                    {
                        // SetState also clears any error text left from an earlier answer.
                        row.SetState(SisState(info.State));
                        row.CountdownTime = CountdownText(info.MaxRetentionTime);
                    }
                }
            }

            /// <summary>
            /// The master's state from its setup state; a master still in setup whose configuration
            /// file holds a runtime key shows that; an error answer shows as error with its code.
            /// </summary>
            public void SetSisMasterState(ISisMasterState sisMasterState, bool hasStorageRuntimeKey)
            {
                // The master is found through the server that answered, so an answer from a server
                // that is not listed changes nothing.
                IntercomServersRow master = GetSisMaster(sisMasterState.ISNr);
                if (master == null)
                {
                    return;
                }
                if (sisMasterState.IsError)
                {
                    // SetState runs first because it clears the additional text; the order makes
                    // the error code stay. For example, code 10 shows as "0A".
                    master.SetState(IntercomServerState.Error);
                    master.SetAdditionalStateText(sisMasterState.ErrorCode.ToString("X2"));
                    return;
                }
                IntercomServerState state = SisState(sisMasterState.SetupState);
                // Only the plain SISSetup state is replaced; every other state is kept as mapped.
                master.SetState(state == IntercomServerState.SISSetup && hasStorageRuntimeKey ? IntercomServerState.SISSetupRuntimeKey : state);
                master.CountdownTime = CountdownText(sisMasterState.CountdownTime);
            }

            /// <summary>
            /// The states of the key subscribers of the server's system, matched by MAC address.
            /// </summary>
            public void SetSisKeySubscribersState(ISisKeySubscribersState sisKeySubscribersState)
            {
                // A null answer, or one from an unknown server, leaves every row as it is.
                IntercomServersRow master = sisKeySubscribersState != null ? GetSisMaster(sisKeySubscribersState.ISNr) : null;
                if (master == null)
                {
                    return;
                }
                foreach (ISisKeySubscriberState state in sisKeySubscribersState.Where(k => k != null && k.MacAddress != null))
                {
                    // All subscribers of the system are searched, not only those of the answering
                    // server, and MACs match in any separator style.
                    foreach (SubscribersRow subscriber in ((DataSetKeySubscribers)this.DataSet).Subscribers.Where(r => r.ISSerialNr == master.ISSerialNr
                        && SubscribersDataTable.SameMacAddress(r.MacAddress, state.MacAddress.ToString())))
                    {
                        // The last matching answer wins if a MAC shows up more than once.
                        subscriber.State = (int)state.State;
                    }
                }
            }

            /// <summary>
            /// The masters with a key subscriber that is no intercom client: only a device with a MAC
            /// address can be bound to the copy protection (its MAC goes to the master).
            /// </summary>
            public IList<IntercomServersRow> CheckUseOnlyIntercomClientsAsKeySubscribers()
            {
                // The table must belong to a DataSetKeySubscribers, or this cast fails.
                SubscribersDataTable subscribers = ((DataSetKeySubscribers)this.DataSet).Subscribers;
                // Only a checked subscriber whose MAC reads as all zeros counts. An empty MAC does
                // not match, because SameMacAddress compares "" with "000000000000".
                return SisMasters.Where(master => subscribers.Any(r => r.ISSerialNr == master.ISSerialNr && r.KeySubscriber
                    && SubscribersDataTable.SameMacAddress(r.MacAddress, "000000000000"))).ToList();
            }

            /// <summary>
            /// The masters with fewer key subscribers than the minimum.
            /// </summary>
            public IList<IntercomServersRow> CheckMinKeySubscribers(int minKeySubscribers)
            {
                SubscribersDataTable subscribers = ((DataSetKeySubscribers)this.DataSet).Subscribers;
                // For example, with a minimum of 2 and one checked subscriber in a system, that
                // system's master is listed. A master with no subscriber rows has 0 and is listed
                // for any minimum above 0.
                return SisMasters.Where(master => subscribers.Count(r => r.ISSerialNr == master.ISSerialNr && r.KeySubscriber) < minKeySubscribers).ToList();
            }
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
            /// <summary>
            /// Set once at Fill to the same value as KeySubscriber, so GetKeySubscriberData can
            /// report what changed.
            /// </summary>
            public bool KeySubscriberOriginal { get { return (bool)this["KeySubscriberOriginal"]; } set { this["KeySubscriberOriginal"] = value; } }
            public string CallNrText { get { return (string)this["CallNrText"]; } set { this["CallNrText"] = value; } }
            public string TypeText { get { return (string)this["TypeText"]; } set { this["TypeText"] = value; } }
            public string MacAddress { get { return (string)this["MacAddress"]; } set { this["MacAddress"] = value; } }
            public int State { get { return (int)this["State"]; } set { this["State"] = value; } }
        }

        public class SubscribersDataTable : TypedTable<SubscribersRow>
        {
            public SubscribersDataTable() : base("Subscribers", b => new SubscribersRow(b), "Id", typeof(int), "ISSerialNr", typeof(int), "Address", typeof(string), "Name", typeof(string), "KeySubscriber", typeof(bool), "KeySubscriberOriginal", typeof(bool), "CallNrText", typeof(string), "TypeText", typeof(string), "MacAddress", typeof(string), "State", typeof(int)) { }

            /// <summary>
            /// The subscribers the rows show, by row Id.
            /// </summary>
            private readonly Dictionary<int, IKeySubscriber> keySubscribers = new Dictionary<int, IKeySubscriber>();

            /// <summary>
            /// Compares MAC addresses written with or without separators.
            /// </summary>
            internal static bool SameMacAddress(string first, string second)
            {
                // Null is treated as empty text, so two missing MACs count as equal.
                Func<string, string> plain = mac => (mac ?? "").Replace(":", "").Replace("-", "").ToUpperInvariant();
                return plain(first) == plain(second);
            }

            /// <summary>
            /// One row per subscriber, checked as it was a key subscriber, each assigned to its
            /// server and that server's master.
            /// </summary>
            public void Fill(IKeySubscribers subscribers)
            {
                // The table must belong to a DataSetKeySubscribers for the server lookup and the
                // links.
                DataSetKeySubscribers dataSet = (DataSetKeySubscribers)this.DataSet;
                for (int i = 0; i < subscribers.Count; i++)
                {
                    IKeySubscriber subscriber = subscribers.GetAt(i);
                    if (subscriber == null)
                    {
                        continue;
                    }
                    // Ids run from 1 up as one above the highest used so far; after Clear they
                    // start at 1 again.
                    int id = keySubscribers.Count == 0 ? 1 : keySubscribers.Keys.Max() + 1;
                    keySubscribers[id] = subscriber;
                    // Both key flags start from IsKey. A missing MAC is stored as empty text, and
                    // every row starts Offline.
                    AddRow(id, subscriber.ISSerialNr, new Address((byte)subscriber.Address).ToString(), subscriber.Name, subscriber.IsKey, subscriber.IsKey,
                        new CallNr(subscriber.CallNr).ToString(false), ((StationTypes)subscriber.StationType).ToString(),
                        subscriber.MacAddress != null ? subscriber.MacAddress.ToString() : "", (int)SisSubscriberState.Offline);
                    // Without server rows, from IntercomServers.Fill, the subscriber is added but
                    // not linked.
                    IntercomServersRow server = dataSet.IntercomServers.FirstOrDefault(r => !r.IsSisMaster && r.ISNr == subscriber.ISNr);
                    if (server != null)
                    {
                        // The subscriber row is already added, so the link's Id satisfies the
                        // foreign key to Subscribers.
                        dataSet.IntercomServers2Subscribers.AddAssignment(server.ISNr, id);
                        // A second link under the master's key lets the master's child rows cover
                        // every subscriber of its system.
                        dataSet.IntercomServers2Subscribers.AddAssignment(server.ParentId, id);
                    }
                }
            }

            /// <summary>
            /// The subscribers as the dialog leaves them: key subscriber as checked, and whether
            /// each was one before.
            /// </summary>
            public CCTKeySubscribers GetKeySubscriberData()
            {
                CCTKeySubscribers result = new CCTKeySubscribers();
                foreach (SubscribersRow row in this)
                {
                    IKeySubscriber subscriber;
                    // Rows with no stored subscriber are left out of the result.
                    if (keySubscribers.TryGetValue(row.Id, out subscriber))
                    {
                        // Everything except the two key flags comes from the stored subscriber, so
                        // edits to other columns are not passed on.
                        result.Add(new CCTKeySubscriber(subscriber.ISSerialNr, new ISNr((byte)subscriber.ISNr), (IntercomServerTypes)subscriber.ISType,
                            new Address((byte)subscriber.Address), new CallNr(subscriber.CallNr), subscriber.Name, (StationTypes)subscriber.StationType,
                            subscriber.StationExType, row.KeySubscriberOriginal, row.KeySubscriber, subscriber.MacAddress));
                    }
                }
                return result;
            }

            /// <summary>
            /// This hides the base Clear instead of overriding it. A call through a DataTable
            /// reference clears only the rows and keeps the dictionary.
            /// </summary>
            public new void Clear()
            {
                base.Clear();
                keySubscribers.Clear();
            }

            public event SubscribersRowChangeEventHandler SubscribersRowChanged;

            /// <summary>
            /// The base event is raised first, then the typed event with the same row and action.
            /// </summary>
            protected override void OnRowChanged(DataRowChangeEventArgs e)
            {
                base.OnRowChanged(e);
                SubscribersRowChanged?.Invoke(this, new SubscribersRowChangeEvent(e.Row, e.Action));
            }
        }

        public class IntercomServers2SubscribersRow : DataRow
        {
            internal IntercomServers2SubscribersRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// The subscriber this link points to, through the Id relation.
            /// </summary>
            public SubscribersRow SubscribersRow { get { return (SubscribersRow)this.GetParentRow("Subscribers_IntercomServers2Subscribers"); } }
            public int ISNr { get { return (int)this["ISNr"]; } set { this["ISNr"] = value; } }
            public int Id { get { return (int)this["Id"]; } set { this["Id"] = value; } }
        }

        public class IntercomServers2SubscribersDataTable : TypedTable<IntercomServers2SubscribersRow>
        {
            public IntercomServers2SubscribersDataTable() : base("IntercomServers2Subscribers", b => new IntercomServers2SubscribersRow(b), "ISNr", typeof(int), "Id", typeof(int)) { }

            /// <summary>
            /// The values go in column order: server or master key first, then subscriber Id.
            /// </summary>
            internal void AddAssignment(int isNr, int id)
            {
                AddRow(isNr, id);
            }
        }
    }
}
