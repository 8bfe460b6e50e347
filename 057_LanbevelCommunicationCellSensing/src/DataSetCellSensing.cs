/*
 * Holds the cell sensing data in two hand-built typed tables, one for intercom servers and one for
 * downloaded stations. Each table overrides its row type so that its rows enumerate as the typed
 * row class. Server rows are looked up by server number and updated in place with state, name and
 * version. Station rows are added from download data, matched again by server and call number when
 * a cell sensing answer arrives, and turned into request data by GetCellSensingData. The object
 * columns keep the address, call number and EF version objects next to their display text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CellSensing
{
	/// <summary>
	/// Typed DataSet of XtraFormCellSensing (its designer file is missing): one row per intercom
	/// server and one per downloaded station, columns as the grids bind them; the station rows also
	/// keep the address, call number, calibration state and EF version a cell sensing request needs.
	/// </summary>
	public class DataSetCellSensing : DataSet
	{
		/// <summary>
		/// Each table is created once and added to Tables, and the properties expose these same
		/// instances, so a grid bound by table name sees the rows the code adds.
		/// </summary>
		public DataSetCellSensing()
		{
			this.DataSetName = "DataSetCellSensing";
			this.IntercomServers = new IntercomServersDataTable();
			this.Stations = new StationsDataTable();
			this.Tables.Add(this.IntercomServers);
			this.Tables.Add(this.Stations);
		}

		public IntercomServersDataTable IntercomServers { get; }

		public StationsDataTable Stations { get; }

		public class IntercomServersRow : DataRow
		{
			internal IntercomServersRow(DataRowBuilder builder) : base(builder) { }

			/// <summary>
			/// The unboxing cast needs a byte in the column, which every Add supplies; a DBNull
			/// there would throw InvalidCastException.
			/// </summary>
			public byte ISNr { get { return (byte)this["ISNr"]; } }

			public byte State { get { return (byte)this["State"]; } }
		}

		public class IntercomServersDataTable : DataTable, IEnumerable<IntercomServersRow>
		{
			public IntercomServersDataTable() : base("IntercomServers")
			{
				this.Columns.Add("ISNr", typeof(byte));
				this.Columns.Add("Name", typeof(string));
				this.Columns.Add("Version", typeof(string));
				this.Columns.Add("State", typeof(byte));
				this.Columns.Add("StateText", typeof(string));
			}

			/// <summary>
			/// Both overrides are needed so that Rows.Add(values) builds IntercomServersRow;
			/// without them the Cast in GetEnumerator would throw.
			/// </summary>
			protected override Type GetRowType() { return typeof(IntercomServersRow); }

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new IntercomServersRow(builder); }

			public IEnumerator<IntercomServersRow> GetEnumerator() { return this.Rows.Cast<IntercomServersRow>().GetEnumerator(); }

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }

			/// <summary>
			/// This is a linear search that returns the first row with the server number, or null;
			/// a duplicate server row is never reached.
			/// </summary>
			private IntercomServersRow Find(IISNr isNr)
			{
				return this.FirstOrDefault(row => row.ISNr == isNr.Number);
			}

			/// <summary>
			/// The values follow the column order ISNr, Name, Version, State, StateText; Name and
			/// Version stay empty until SetInfo or SetVersion fills them. Duplicates are not
			/// checked.
			/// </summary>
			public void Add(ITextTranslation translation, IISNr isNr, State state)
			{
				this.Rows.Add(isNr.Number, string.Empty, string.Empty, (byte)state, translation.StateText(state));
			}

			public State GetState(IISNr isNr)
			{
				IntercomServersRow row = this.Find(isNr);
				// A server without a row counts as New.
				return row == null ? CommunicationCCT.State.New : (State)row.State;
			}

			public void SetState(IISNr isNr, State state, string stateText)
			{
				IntercomServersRow row = this.Find(isNr);
				if (row != null)
				{
					row["State"] = (byte)state;
					row["StateText"] = stateText;
				}
			}

			public void SetInfo(IISNr isNr, IBlockNr blockNr, IList<IVersionInfo> versInfos, string comment)
			{
				IntercomServersRow row = this.Find(isNr);
				if (row != null)
				{
					// Two version infos printing v1 and v2 give "v1 / v2"; a null list gives an
					// empty string. Name is overwritten with the comment.
					row["Version"] = versInfos == null ? string.Empty : string.Join(" / ", versInfos.Select(info => info.ToString()));
					row["Name"] = comment;
				}
			}

			/// <summary>
			/// Only the main device version is used, and it overwrites the joined text SetInfo
			/// wrote; a missing row or version leaves the row unchanged.
			/// </summary>
			public void SetVersion(IISNr isNr, IVersionInfos versions)
			{
				IntercomServersRow row = this.Find(isNr);
				if (row != null && versions != null && versions.VersionMainDevice != null)
				{
					row["Version"] = versions.VersionMainDevice.ToString();
				}
			}
		}

		public class StationsRow : DataRow
		{
			internal StationsRow(DataRowBuilder builder) : base(builder) { }

			public byte State { get { return (byte)this["State"]; } }

			public bool Calibration
			{
				get { return (bool)this["Calibration"]; }
				set { this["Calibration"] = value; }
			}

			public ICellSensingData GetCellSensingData()
			{
				// The Calibration flag becomes mode byte 1 or 0; the as cast yields a null
				// VersionEF when the column holds no IVersionInfo.
				return new CellSensingData(new ISNr((byte)this["ISNr"]), (IAddress)this["Address"], (ICallNr)this["CallNr"], (byte)(this.Calibration ? 1 : 0))
				{
					CalibrationState = (CalibrationStates)this["CalibrationState"],
					VersionEF = this["VersionEFInfo"] as IVersionInfo
				};
			}
		}

		public class StationsDataTable : DataTable, IEnumerable<StationsRow>
		{
			public StationsDataTable() : base("Stations")
			{
				this.Columns.Add("ISNr", typeof(byte));
				this.Columns.Add("Name", typeof(string));
				this.Columns.Add("State", typeof(byte));
				this.Columns.Add("StateText", typeof(string));
				this.Columns.Add("CallNrText", typeof(string));
				this.Columns.Add("TypeText", typeof(string));
				this.Columns.Add("Calibration", typeof(bool));
				this.Columns.Add("OnlineText", typeof(string));
				this.Columns.Add("Version", typeof(string));
				this.Columns.Add("VersionEF", typeof(string));
				this.Columns.Add("Address", typeof(object));
				this.Columns.Add("CallNr", typeof(object));
				this.Columns.Add("CalibrationState", typeof(CalibrationStates));
				this.Columns.Add("VersionEFInfo", typeof(object));
			}

			protected override Type GetRowType() { return typeof(StationsRow); }

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new StationsRow(builder); }

			public IEnumerator<StationsRow> GetEnumerator() { return this.Rows.Cast<StationsRow>().GetEnumerator(); }

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }

			/// <summary>
			/// A downloaded station starts reached, with no calibration state known yet (Invalid).
			/// </summary>
			public void Add(ITextTranslation translation, StorageStationData station)
			{
				// Call numbers with more than four digits are shown in their eight-digit form.
				string callNr = station.CallNr.MoreThan4Digits ? station.CallNr.ToString8Digits() : station.CallNr.ToString();
				// The values follow the column order: state Reached, Calibration false, empty
				// online and version texts, and an empty VersionInfo for VersionEFInfo.
				this.Rows.Add(station.ISNr.Number, string.Empty, (byte)CommunicationCCT.State.Reached, translation.StateText(CommunicationCCT.State.Reached),
					callNr, station.ExStationType?.Name, false, string.Empty, string.Empty, string.Empty,
					station.Address, station.CallNr, CalibrationStates.Invalid, new VersionInfo());
			}

			/// <summary>
			/// The station answering a query or a mode change is found by server and call number.
			/// </summary>
			public void UpdateStationCellSensing(ICellSensingData station, ITextTranslation translation)
			{
				// Matching compares call numbers by Number, not by reference; an answer with no
				// matching row is ignored.
				StationsRow row = this.FirstOrDefault(item => (byte)item["ISNr"] == station.IntercomServer.Number
					&& ((ICallNr)item["CallNr"]).Number == station.CallNr.Number);
				if (row != null)
				{
					// This mirrors GetCellSensingData: any mode other than 0 sets the flag.
					row.Calibration = station.CalibrationMode != 0;
					row["CalibrationState"] = station.CalibrationState;
					row["VersionEFInfo"] = station.VersionEF;
					// A null VersionEF clears both the object column and its text column.
					row["VersionEF"] = station.VersionEF?.ToString();
				}
			}

			public void RemoveStationsByISs(List<IISNr> isNrs)
			{
				// ToList takes a snapshot first, because removing from Rows while enumerating it
				// would throw InvalidOperationException.
				foreach (StationsRow row in this.ToList())
				{
					// Servers are matched by number, so different IISNr instances with the same
					// number count as the same server.
					if (isNrs.Any(isNr => isNr.Number == (byte)row["ISNr"]))
					{
						this.Rows.Remove(row);
					}
				}
			}
		}
	}
}
