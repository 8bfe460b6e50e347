using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
	/// <summary>
	/// Typed DataSet of XtraFormSisToMasterAssignment (its designer file is missing):
	/// FreeInstances - the SIS intercom servers of the project that run on no master yet (serial
	/// number null, shown as "00000000"); AssignedInstances - the tree of the SIS masters (one per
	/// serial number of the online SIS instances, its number the lowest instance number) with their
	/// instances; InstancesToDelete - the instances the user took from a master. New assignments
	/// stay added rows and removed instances deleted rows (DataRowState) until the master
	/// confirmed them.
	/// </summary>
	public class DataSetSisAssignment : DataSet
	{
		/// <summary>Serial number of an instance that runs on no master.</summary>
		internal const string FreeSerialNr = "00000000";

		// images of the dialog's image collection
		internal const int ImageMaster = 2;
		internal const int ImageFree = 3;
		internal const int ImageAdd = 4;
		internal const int ImageDelete = 5;
		internal const int ImageInstance = 6;
		internal const int ImageError = 7;

		public DataSetSisAssignment()
		{
			this.DataSetName = "DataSetSisAssignment";
			this.FreeInstances = new FreeInstancesDataTable();
			this.AssignedInstances = new AssignedInstancesDataTable();
			this.InstancesToDelete = new InstancesToDeleteDataTable();
			this.Tables.Add(this.FreeInstances);
			this.Tables.Add(this.AssignedInstances);
			this.Tables.Add(this.InstancesToDelete);
		}

		public FreeInstancesDataTable FreeInstances { get; }

		public AssignedInstancesDataTable AssignedInstances { get; }

		public InstancesToDeleteDataTable InstancesToDelete { get; }

		private static string ISName(StorageIntercomServer storageIS)
		{
			return string.IsNullOrEmpty(storageIS.Comment) ? string.Format("SIS {0}", storageIS.Number.Number) : storageIS.Comment;
		}

		private static StorageIntercomServer Find(StorageIntercomServers storageISs, byte isNr)
		{
			return storageISs.FirstOrDefault(storageIS => storageIS.Number.Number == isNr);
		}

		#region FreeInstances

		public class FreeInstancesRow : DataRow
		{
			internal FreeInstancesRow(DataRowBuilder builder) : base(builder) { }

			public byte ISNr { get { return (byte)this["ISNr"]; } }

			public string SerialNr { get { return (string)this["SerialNr"]; } }

			public string ISName { get { return (string)this["ISName"]; } }
		}

		public class FreeInstancesDataTable : DataTable, IEnumerable<FreeInstancesRow>
		{
			public FreeInstancesDataTable() : base("FreeInstances")
			{
				this.Columns.Add("ImageIndex", typeof(int));
				this.Columns.Add("ISNr", typeof(byte));
				this.Columns.Add("SerialNr", typeof(string));
				this.Columns.Add("ISName", typeof(string));
			}

			protected override Type GetRowType() { return typeof(FreeInstancesRow); }

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new FreeInstancesRow(builder); }

			public IEnumerator<FreeInstancesRow> GetEnumerator() { return this.Rows.Cast<FreeInstancesRow>().GetEnumerator(); }

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }

			/// <summary>The SIS servers of the project without a serial number that are not online.</summary>
			internal void Fill(Dictionary<IISNr, SisOnlineData> onlineInstances, StorageIntercomServers storageISs)
			{
				this.Clear();
				if (storageISs != null)
				{
					foreach (StorageIntercomServer storageIS in storageISs.OrderBy(storageIS => storageIS.Number.Number))
					{
						if (storageIS.Type == IntercomServerTypes.Sis && SisDataCheck.IsSerialNrNull(storageIS.SerialNr)
							&& !onlineInstances.Keys.Any(isNr => isNr.Number == storageIS.Number.Number))
						{
							this.Rows.Add(ImageFree, storageIS.Number.Number, FreeSerialNr, ISName(storageIS));
						}
					}
				}
				this.AcceptChanges();
			}

			/// <summary>Takes the rows out of the table; null when there are none.</summary>
			internal SisAssignmentDatas RemoveSelectedAssignments(IList<FreeInstancesRow> rows)
			{
				if (rows == null || rows.Count == 0)
				{
					return null;
				}
				var datas = new SisAssignmentDatas();
				foreach (FreeInstancesRow row in rows)
				{
					datas.Add(new SisAssignmentData(new ISNr(row.ISNr), row.ISName, IntercomServerTypes.Sis, row.SerialNr));
					this.Rows.Remove(row);
				}
				return datas;
			}

			/// <summary>The instances still free run on no master in the project (serial number in their CPU card line).</summary>
			internal void UpdateStorage(StorageIntercomServers storageISs)
			{
				foreach (FreeInstancesRow row in this)
				{
					StorageIntercomServer storageIS = Find(storageISs, row.ISNr);
					if (storageIS != null)
					{
						storageIS.SerialNr = row.SerialNr;
						storageIS.UpdateCPUCardLine();
					}
				}
			}
		}

		#endregion

		#region AssignedInstances

		public class AssignedInstancesRow : DataRow
		{
			internal AssignedInstancesRow(DataRowBuilder builder) : base(builder) { }

			private DataRowVersion Version
			{
				get { return this.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Default; }
			}

			public int Id { get { return (int)this["Id", this.Version]; } }

			public object ParentId { get { return this["ParentId", this.Version]; } }

			public byte ISNr { get { return (byte)this["ISNr", this.Version]; } }

			public string ISName { get { return (string)this["ISName", this.Version]; } }

			public string SerialNr
			{
				get { return (string)this["SerialNr", this.Version]; }
				set { this["SerialNr"] = value; }
			}

			public bool IsSisMaster { get { return (bool)this["IsSisMaster", this.Version]; } }

			public bool Failed { get { return (bool)this["Failed", this.Version]; } }

			/// <summary>Assigned or removed in this dialog and not yet confirmed by the master.</summary>
			public bool HasChanges { get { return this.RowState != DataRowState.Unchanged; } }
		}

		public class AssignedInstancesDataTable : DataTable, IEnumerable<AssignedInstancesRow>
		{
			private UniqueIdHandler ids = new UniqueIdHandler(1);

			public AssignedInstancesDataTable() : base("AssignedInstances")
			{
				this.Columns.Add("Id", typeof(int));
				this.Columns.Add("ParentId", typeof(int));
				this.Columns.Add("ImageIndex", typeof(int));
				this.Columns.Add("ISName", typeof(string));
				this.Columns.Add("ISNr", typeof(byte));
				this.Columns.Add("SerialNr", typeof(string));
				this.Columns.Add("IsSisMaster", typeof(bool));
				this.Columns.Add("Failed", typeof(bool));
			}

			protected override Type GetRowType() { return typeof(AssignedInstancesRow); }

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new AssignedInstancesRow(builder); }

			/// <summary>The rows shown (deleted rows are left out).</summary>
			public IEnumerator<AssignedInstancesRow> GetEnumerator()
			{
				return this.Rows.Cast<AssignedInstancesRow>().Where(row => row.RowState != DataRowState.Deleted).GetEnumerator();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }

			private IEnumerable<AssignedInstancesRow> AllRows { get { return this.Rows.Cast<AssignedInstancesRow>(); } }

			public bool HasChanges { get { return this.AllRows.Any(row => row.HasChanges); } }

			private AssignedInstancesRow AddRow(object parentId, int image, string name, byte isNr, string serialNr, bool isSisMaster)
			{
				return (AssignedInstancesRow)this.Rows.Add(this.ids.NextId, parentId, image, name, isNr, serialNr, isSisMaster, false);
			}

			/// <summary>
			/// One master per serial number of the online SIS instances, with the online instances
			/// and the project's SIS servers of that serial number below it.
			/// </summary>
			internal void Fill(Dictionary<IISNr, SisOnlineData> onlineInstances, StorageIntercomServers storageISs)
			{
				this.Clear();
				var instances = new SortedDictionary<byte, Tuple<string, string>>();
				foreach (SisOnlineData online in onlineInstances.Values)
				{
					if (!SisDataCheck.IsSerialNrNull(online.SerialNr))
					{
						instances[online.ISNr.Number] = Tuple.Create(online.SerialNr, online.ISName);
					}
				}
				var serialNrs = new HashSet<string>(instances.Values.Select(instance => instance.Item1));
				if (storageISs != null)
				{
					foreach (StorageIntercomServer storageIS in storageISs)
					{
						if (storageIS.Type == IntercomServerTypes.Sis && serialNrs.Contains(storageIS.SerialNr) && !instances.ContainsKey(storageIS.Number.Number))
						{
							instances[storageIS.Number.Number] = Tuple.Create(storageIS.SerialNr, ISName(storageIS));
						}
					}
				}
				foreach (var master in instances.GroupBy(instance => instance.Value.Item1))
				{
					AssignedInstancesRow masterRow = this.AddRow(DBNull.Value, ImageMaster, "SIS Master " + master.Key, master.First().Key, master.Key, true);
					foreach (var instance in master)
					{
						this.AddRow(masterRow.Id, ImageInstance, instance.Value.Item2, instance.Key, master.Key, false);
					}
				}
				this.AcceptChanges();
			}

			/// <summary>The free instances go below the master; they keep the free serial number until the master created them.</summary>
			internal void AddAssignments(AssignedInstancesRow masterRow, SisAssignmentDatas instances)
			{
				foreach (SisAssignmentData instance in instances)
				{
					this.AddRow(masterRow.Id, ImageAdd, instance.ISName, instance.ISNr.Number, instance.SerialNr, false);
				}
			}

			/// <summary>
			/// Takes the instances from their master: rows not yet sent are dropped, the others stay
			/// deleted rows until the master removed them. Null when there are none.
			/// </summary>
			internal SisAssignmentDatas RemoveSelectedAssignments(IList<AssignedInstancesRow> rows)
			{
				if (rows == null || rows.Count == 0)
				{
					return null;
				}
				var datas = new SisAssignmentDatas();
				foreach (AssignedInstancesRow row in rows)
				{
					datas.Add(new SisAssignmentData(new ISNr(row.ISNr), row.ISName, IntercomServerTypes.Sis, row.SerialNr, SisInstanceAction.ToRemove));
					row.Delete();
				}
				return datas;
			}

			public IList<AssignedInstancesRow> GetInstancesForMaster(AssignedInstancesRow masterRow)
			{
				return this.Where(row => !row.IsSisMaster && row.ParentId is int && (int)row.ParentId == masterRow.Id).ToList();
			}

			public AssignedInstancesRow GetMasterForIS(AssignedInstancesRow row, SisInstanceAction action)
			{
				if (row == null)
				{
					return null;
				}
				if (row.IsSisMaster)
				{
					return row;
				}
				return this.FirstOrDefault(master => master.IsSisMaster && row.ParentId is int && master.Id == (int)row.ParentId);
			}

			/// <summary>The master of an instance; for a removal the instance is a deleted row.</summary>
			public AssignedInstancesRow GetMasterForIS(IISNr isNr, SisInstanceAction action)
			{
				bool removed = action == SisInstanceAction.ToRemove;
				AssignedInstancesRow row = this.AllRows.FirstOrDefault(r => !r.IsSisMaster && r.ISNr == isNr.Number && (r.RowState == DataRowState.Deleted) == removed)
					?? this.AllRows.FirstOrDefault(r => !r.IsSisMaster && r.ISNr == isNr.Number);
				return this.GetMasterForIS(row, action);
			}

			/// <summary>The new assignments.</summary>
			internal SisAssignmentDatas GetDataToSend()
			{
				var datas = new SisAssignmentDatas();
				foreach (AssignedInstancesRow row in this.AllRows.Where(r => r.RowState == DataRowState.Added))
				{
					datas.Add(new SisAssignmentData(new ISNr(row.ISNr), row.ISName, IntercomServerTypes.Sis, row.SerialNr, SisInstanceAction.ToAdd));
				}
				return datas;
			}

			/// <summary>The master confirmed: a created instance takes the master's serial number, a removed one leaves.</summary>
			internal void SetState(IISNr isNr, SisInstanceAction action)
			{
				if (action == SisInstanceAction.Added)
				{
					AssignedInstancesRow row = this.AllRows.FirstOrDefault(r => r.RowState == DataRowState.Added && r.ISNr == isNr.Number);
					if (row != null)
					{
						row.SerialNr = this.GetMasterForIS(row, action).SerialNr;
						row["ImageIndex"] = ImageInstance;
						row["Failed"] = false;
						row.AcceptChanges();
					}
				}
				else if (action == SisInstanceAction.Removed)
				{
					this.AllRows.FirstOrDefault(r => r.RowState == DataRowState.Deleted && r.ISNr == isNr.Number)?.AcceptChanges();
				}
			}

			/// <summary>The master refused: the row stays as it is, marked as failed.</summary>
			internal void SetFailed(IISNr isNr)
			{
				AssignedInstancesRow row = this.FirstOrDefault(r => !r.IsSisMaster && r.ISNr == isNr.Number);
				if (row != null)
				{
					row["ImageIndex"] = ImageError;
					row["Failed"] = true;
				}
			}

			/// <summary>The project's SIS servers take the serial number of the master they were created on (in their CPU card line).</summary>
			internal void UpdateStorage(StorageIntercomServers storageISs)
			{
				foreach (AssignedInstancesRow row in this.Where(r => !r.IsSisMaster && !r.HasChanges))
				{
					StorageIntercomServer storageIS = Find(storageISs, row.ISNr);
					if (storageIS != null)
					{
						storageIS.SerialNr = row.SerialNr;
						storageIS.UpdateCPUCardLine();
					}
				}
			}
		}

		#endregion

		#region InstancesToDelete

		public class InstancesToDeleteRow : DataRow
		{
			internal InstancesToDeleteRow(DataRowBuilder builder) : base(builder) { }

			public byte ISNr { get { return (byte)this["ISNr"]; } }

			public string ISName { get { return (string)this["ISName"]; } }

			public string SerialNr { get { return (string)this["SerialNr"]; } }

			public bool Failed { get { return (bool)this["Failed"]; } }
		}

		public class InstancesToDeleteDataTable : DataTable, IEnumerable<InstancesToDeleteRow>
		{
			public InstancesToDeleteDataTable() : base("InstancesToDelete")
			{
				this.Columns.Add("ImageIndex", typeof(int));
				this.Columns.Add("ISNr", typeof(byte));
				this.Columns.Add("SerialNr", typeof(string));
				this.Columns.Add("ISName", typeof(string));
				this.Columns.Add("Failed", typeof(bool));
			}

			protected override Type GetRowType() { return typeof(InstancesToDeleteRow); }

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new InstancesToDeleteRow(builder); }

			public IEnumerator<InstancesToDeleteRow> GetEnumerator() { return this.Rows.Cast<InstancesToDeleteRow>().GetEnumerator(); }

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }

			public int Count { get { return this.Rows.Count; } }

			public bool HasChanges { get { return this.Rows.Count > 0; } }

			internal void AddAssignments(SisAssignmentDatas instances)
			{
				foreach (SisAssignmentData instance in instances)
				{
					this.Rows.Add(ImageDelete, instance.ISNr.Number, instance.SerialNr, instance.ISName, false);
				}
			}

			internal SisAssignmentDatas GetDataToSend()
			{
				var datas = new SisAssignmentDatas();
				foreach (InstancesToDeleteRow row in this)
				{
					datas.Add(new SisAssignmentData(new ISNr(row.ISNr), row.ISName, IntercomServerTypes.Sis, row.SerialNr, SisInstanceAction.ToRemove));
				}
				return datas;
			}

			/// <summary>The master removed the instance: its row goes; false when the instance is not in the table.</summary>
			internal bool SetState(IISNr isNr, SisInstanceAction action)
			{
				InstancesToDeleteRow row = this.FirstOrDefault(r => r.ISNr == isNr.Number);
				if (row == null)
				{
					return false;
				}
				if (action == SisInstanceAction.Removed)
				{
					this.Rows.Remove(row);
				}
				return true;
			}

			/// <summary>False when the instance is not in the table.</summary>
			internal bool SetFailed(IISNr isNr)
			{
				InstancesToDeleteRow row = this.FirstOrDefault(r => r.ISNr == isNr.Number);
				if (row == null)
				{
					return false;
				}
				row["ImageIndex"] = ImageError;
				row["Failed"] = true;
				return true;
			}
		}

		#endregion
	}
}
