/*
 * Keeps one row per intercom server for a grid. Every getter and setter finds its row by a linear
 * scan on the IS number. A setter does nothing when no row matches, and a getter falls back to
 * State.New or false. SetState copies the current state into LastState before it writes the new
 * one, so each row holds its current and its previous state.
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
   /// Typed DataSet of the intercom server grid of XtraFormISBase (its designer file is missing):
   /// one row per intercom server, columns as the grid binds them.
   /// </summary>
   public class DataSetISBase : DataSet
   {
      public DataSetISBase()
      {
         // The table must be registered in Tables so that it belongs to the DataSet that the grid
         // binds.
         this.ISBase = new ISBaseDataTable();
         this.Tables.Add(this.ISBase);
      }

      public ISBaseDataTable ISBase { get; }

      /// <summary>
      /// The getters unbox, so the column values must be stored as byte and int; a DBNull value or
      /// a value of another type throws InvalidCastException.
      /// </summary>
      public class ISBaseRow : DataRow
      {
         internal ISBaseRow(DataRowBuilder builder) : base(builder) { }

         public byte ISNr { get { return (byte)this["ISNr"]; } }

         public int State { get { return (int)this["State"]; } }
      }

      /// <summary>
      /// IEnumerable&lt;ISBaseRow&gt; lets LINQ, such as FirstOrDefault in Find, run over the typed
      /// rows directly.
      /// </summary>
      public class ISBaseDataTable : DataTable, IEnumerable<ISBaseRow>
      {
         public ISBaseDataTable() : base("ISBase")
         {
            // The order of the columns matters: AddISRow passes its values by position in exactly
            // this order.
            this.Columns.Add("Progress", typeof(byte));
            this.Columns.Add("State", typeof(int));
            this.Columns.Add("LastState", typeof(int));
            this.Columns.Add("StateText", typeof(string));
            this.Columns.Add("BlockNr", typeof(byte));
            this.Columns.Add("ISNr", typeof(byte));
            this.Columns.Add("ISType", typeof(IntercomServerTypes));
            this.Columns.Add("Name", typeof(string));
            this.Columns.Add("VersionPassword", typeof(string));
            this.Columns.Add("Modified", typeof(bool));
            this.Columns.Add("RestartNeeded", typeof(bool));
         }

         /// <summary>
         /// GetRowType and NewRowFromBuilder make the table create ISBaseRow instances, which the
         /// Cast in GetEnumerator depends on.
         /// </summary>
         protected override Type GetRowType() { return typeof(ISBaseRow); }

         protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ISBaseRow(builder); }

         public IEnumerator<ISBaseRow> GetEnumerator() { return this.Rows.Cast<ISBaseRow>().GetEnumerator(); }

         System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }

         private ISBaseRow Find(IISNr isNr)
         {
            // The scan takes the first match. If two rows share an IS number, only the first one
            // is ever read or changed.
            return this.FirstOrDefault(row => row.ISNr == isNr.Number);
         }

         public void AddISRow(IISNr isNr, IBlockNr blockNr, string name, State state, string stateText, string version, IntercomServerTypes type)
         {
            // The state is written to both State and LastState, so GetLastState returns the
            // current state until the first SetState. A null block number is stored as DBNull;
            // Progress starts at 0, and Modified and RestartNeeded start false.
            this.Rows.Add((byte)0, (int)state, (int)state, stateText, blockNr == null ? (object)DBNull.Value : blockNr.Number,
               isNr.Number, type, name, version, false, false);
         }

         public State GetState(IISNr isNr)
         {
            ISBaseRow row = this.Find(isNr);
            return row == null ? State.New : (State)row.State;
         }

         public State GetLastState(IISNr isNr)
         {
            ISBaseRow row = this.Find(isNr);
            // LastState has no typed property, so it is read by column name and cast from int to
            // State.
            return row == null ? State.New : (State)(int)row["LastState"];
         }

         public void SetState(IISNr isNr, State state, string stateText)
         {
            ISBaseRow row = this.Find(isNr);
            if (row != null)
            {
               // The old state has to be copied before it is overwritten. For example, a row in
               // state A that gets SetState(B) ends with LastState A and State B.
               row["LastState"] = row.State;
               row["State"] = (int)state;
               row["StateText"] = stateText;
            }
         }

         private void Set(IISNr isNr, string column, object value)
         {
            ISBaseRow row = this.Find(isNr);
            if (row != null)
            {
               row[column] = value;
            }
         }

         public void SetISProgress(IISNr isNr, byte value) { this.Set(isNr, "Progress", value); }

         public void SetRestartNeeded(IISNr isNr, bool needed) { this.Set(isNr, "RestartNeeded", needed); }

         public bool GetRestartNeeded(IISNr isNr)
         {
            ISBaseRow row = this.Find(isNr);
            // The && short-circuits, so an unknown server reports false without touching a row.
            return row != null && (bool)row["RestartNeeded"];
         }

         public void SetISType(IISNr isNr, IntercomServerTypes type) { this.Set(isNr, "ISType", type); }

         public void SetInfo(IISNr isNr, IBlockNr blockNr, IList<IVersionInfo> versInfos, IComment comment)
         {
            // The version infos are joined with " / ": two infos that print as "1.2" and "3.4"
            // give "1.2 / 3.4". A null list gives an empty text, and a null comment passes null,
            // which leaves Name as it is.
            this.SetInfo(isNr, blockNr, versInfos == null ? string.Empty : string.Join(" / ", versInfos.Select(info => info.ToString())),
               comment == null ? null : comment.Comment);
         }

         public void SetInfo(IISNr isNr, IBlockNr blockNr, string text, string comment)
         {
            // BlockNr and Name are only overwritten when a value is given, while VersionPassword
            // is always replaced, even by an empty text.
            if (blockNr != null)
            {
               this.Set(isNr, "BlockNr", blockNr.Number);
            }
            this.Set(isNr, "VersionPassword", text);
            if (comment != null)
            {
               this.Set(isNr, "Name", comment);
            }
         }
      }
   }
}
