/*
 * Counts devices per device type and state, one TypeValues row for each type key. Each device is
 * remembered under a key built from its IS number, address, slot, type and detail type. When a
 * device is set again, its previous entry is subtracted before the new one is added, so a device
 * moving between states shifts its counts instead of adding to them twice. Rows are created at
 * zero the first time their type key occurs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Typed DataSet of ISOverviewControl (its designer file is missing): one TypeValues row per
    /// device type with the count of devices in each state. Every device (IS number, address,
    /// type) counts once, in the state it was last set to.
    /// </summary>
    public class DataSetISOverview : DataSet
    {
        /// <summary>
        /// These names are both column names and TypeValueState member names, because Count parses
        /// each one with Enum.Parse. The 8 of them, together with Sum, make up the nine zeros of a
        /// new row.
        /// </summary>
        private static readonly string[] StateColumns = { "Reached", "Selected", "Work", "Ok", "Failure", "Offline", "Prepared", "Warning" };

        /// <summary>
        /// Maps each device key to the detail last set for it, so that its contribution can be
        /// taken back.
        /// </summary>
        private readonly Dictionary<string, ITypeValueDetail> devices = new Dictionary<string, ITypeValueDetail>();

        public DataSetISOverview()
        {
            this.TypeValues = new DataTable("TypeValues");
            this.TypeValues.Columns.Add("TypeKey", typeof(string));
            this.TypeValues.Columns.Add("TypeText", typeof(string));
            this.TypeValues.Columns.Add("Sum", typeof(int));
            foreach (string column in StateColumns)
            {
                this.TypeValues.Columns.Add(column, typeof(int));
            }
            this.Tables.Add(this.TypeValues);
        }

        public DataTable TypeValues { get; }

        /// <summary>
        /// Hides DataSet.Clear, so it only runs through a DataSetISOverview reference. It empties
        /// the device map together with the rows, so a later Set never subtracts from a row that no
        /// longer exists.
        /// </summary>
        public new void Clear()
        {
            this.devices.Clear();
            base.Clear();
        }

        public void Set(ITypeValueDetail value)
        {
            // For example, IS 3, address 12, slot 0, type T and detail type D give the key
            // "3/12/0/T/D".
            string key = value.ISNr.Number + "/" + value.Address.Number + "/" + value.Address.Slot + "/" + value.Type + "/" + value.DetailType;
            ITypeValueDetail previous;
            // A device seen before is first counted with sign -1; moving it from Work to Ok
            // therefore lowers Work and raises Ok.
            if (this.devices.TryGetValue(key, out previous))
            {
                this.Count(previous, -1);
            }
            this.devices[key] = value;
            this.Count(value, 1);
        }

        /// <summary>
        /// Moves every device in stateFrom to stateTo.
        /// </summary>
        public void ChangeTypeValues(TypeValueState stateFrom, TypeValueState stateTo)
        {
            // The keys are copied with ToList because Set writes devices[key] inside the loop,
            // which would break an enumeration of the live key collection.
            foreach (string key in this.devices.Keys.ToList())
            {
                ITypeValueDetail value = this.devices[key];
                if (value.GetStateValue(stateFrom) != 0)
                {
                    // The copy keeps the device's identity, ExStationType and Multiplier, so the
                    // key stays the same and only the state counts move.
                    this.Set(new TypeValue(value.DeviceType, value.DetailType, value.ISNr, value.Address, stateTo, value.SubStation)
                    {
                        ExStationType = value.ExStationType,
                        Multiplier = value.Multiplier
                    });
                }
            }
        }

        private void Count(ITypeValueDetail value, int sign)
        {
            // The IS number and address are left out of the type key, so all devices of one type,
            // detail type and sub station share one row.
            string typeKey = value.Type + "/" + value.DetailType + "/" + value.SubStation;
            DataRow row = this.TypeValues.Rows.Cast<DataRow>().FirstOrDefault(r => (string)r["TypeKey"] == typeKey);
            if (row == null)
            {
                row = this.TypeValues.Rows.Add(typeKey, value.TypeText, 0, 0, 0, 0, 0, 0, 0, 0, 0);
            }
            // Sum moves by Multiplier, and each state column moves by the device's value for that
            // state; sign -1 takes a previous entry back.
            row["Sum"] = (int)row["Sum"] + sign * value.Multiplier;
            foreach (string column in StateColumns)
            {
                row[column] = (int)row[column] + sign * value.GetStateValue((TypeValueState)Enum.Parse(typeof(TypeValueState), column));
            }
        }
    }
}
