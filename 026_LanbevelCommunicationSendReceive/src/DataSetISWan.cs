using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
	/// <summary>
	/// Typed DataSet of XtraFormISWan (its designer file is missing): one row per reachable WAN
	/// region, columns as the grid binds them; each row also keeps the region itself and its state.
	/// </summary>
	public class DataSetISWan : DataSet
	{
		public DataSetISWan()
		{
			this.DataSetName = "DataSetISWan";
			this.ISWan = new ISWanDataTable();
			this.Tables.Add(this.ISWan);
		}

		public ISWanDataTable ISWan { get; }

		public class ISWanRow : DataRow
		{
			internal ISWanRow(DataRowBuilder builder) : base(builder) { }

			public int State { get { return (int)this["State"]; } }

			public byte WanISNr { get { return (byte)this["WanISNr"]; } }

			/// <summary>
			/// The region of the row with the password last reported for its WAN intercom server.
			/// </summary>
			public WANRegionRow GetRegion(ITextTranslation translation)
			{
				var region = (IWANRegion)((IWANRegion)this["Region"]).Clone();
				region.Password = translation.Password(region.WanISNr);
				return new WANRegionRow(region, (State)this.State);
			}
		}

		public class ISWanDataTable : DataTable, IEnumerable<ISWanRow>
		{
			public ISWanDataTable() : base("ISWan")
			{
				this.Columns.Add("State", typeof(int));
				this.Columns.Add("StateText", typeof(string));
				this.Columns.Add("RegionNr", typeof(byte));
				this.Columns.Add("Name", typeof(string));
				this.Columns.Add("WanISNr", typeof(byte));
				this.Columns.Add("NumberOfISs", typeof(byte));
				this.Columns.Add("Password", typeof(string));
				this.Columns.Add("Region", typeof(object));
			}

			protected override Type GetRowType() { return typeof(ISWanRow); }

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ISWanRow(builder); }

			public IEnumerator<ISWanRow> GetEnumerator() { return this.Rows.Cast<ISWanRow>().GetEnumerator(); }

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }

			/// <summary>A region found again replaces its row.</summary>
			public void AddWanRegion(IWANRegion region, ITextTranslation translation, bool connected)
			{
				ISWanRow old = this.FirstOrDefault(row => row.WanISNr == region.WanISNr.Number);
				if (old != null)
				{
					this.Rows.Remove(old);
				}
				State state = connected ? CommunicationCCT.State.Connected : CommunicationCCT.State.RegionAvailable;
				this.Rows.Add((int)state, translation.StateText(state), region.RegionNr, region.Name, region.WanISNr.Number,
					region.NumberOfISs, translation.PasswordText(region.WanISNr, region.Password), region.Clone());
			}

			public void SetState(IISNr isNr, State state, string stateText)
			{
				ISWanRow row = this.FirstOrDefault(r => r.WanISNr == isNr.Number);
				if (row != null)
				{
					row["State"] = (int)state;
					row["StateText"] = stateText;
				}
			}
		}
	}

	/// <summary>
	/// A WAN region of the dialog's table with its state.
	/// </summary>
	public class WANRegionRow
	{
		public WANRegionRow(IWANRegion region, State state)
		{
			this.Region = region;
			this.State = state;
		}

		public IWANRegion Region { get; private set; }

		public State State { get; private set; }

		public IISNr WanISNr { get { return this.Region.WanISNr; } }
	}
}
