/*
 * Works out which assigned-instance rows move when one row is selected, and whether removing every
 * instance is blocked. For a master, all of its instances move except one row that stays: the
 * first unchanged row, or else the first non-master. For a non-master, only the selected row
 * moves, and only when its master has more than one instance.
 */
using System.Collections.Generic;
using System.Linq;
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
	public class MoveAssignedInstancesData
	{
		public MoveAssignedInstancesData(DataSetSisAssignment.AssignedInstancesRow selectedInstance, DataSetSisAssignment.AssignedInstancesDataTable assignedInstancesTable)
		{
			if (selectedInstance.IsSisMaster)
			{
				var assignedInstances = assignedInstancesTable.GetInstancesForMaster(selectedInstance);

				var masterSisInstance = assignedInstances.FirstOrDefault(instanceRow => !instanceRow.HasChanges);

				if (masterSisInstance == null)
				{
					masterSisInstance = assignedInstances.FirstOrDefault(instance => !instance.IsSisMaster);
				}

				// Only 1 (normally Extension) has the Instance-Nr. of Master

				AssignedRows = assignedInstances.Where(instance => instance.Id != masterSisInstance.Id).ToList();

				NotPossibleToRemoveAllInstances = true;
			}
			else
			{
				var masterInstance = assignedInstancesTable.GetMasterForIS(selectedInstance, SisInstanceAction.ToRemove);

				AssignedRows = new List<DataSetSisAssignment.AssignedInstancesRow>();

				// When the master has one instance, the list stays empty, so Count returns 0 and
				// removal is marked as not possible.
				if (assignedInstancesTable.GetInstancesForMaster(masterInstance).Count > 1)
				{
					// Only one instance to move
					AssignedRows.Add(selectedInstance);
				}
				else
				{
					// Only one ("explicit") instance
					// Master must not be removed
					NotPossibleToRemoveAllInstances = true;
				}
			}
		}


		public int Count
		{
			get
			{
				if (AssignedRows == null)
				{
					return 0;
				}
				return AssignedRows.Count;
			}
		}


		public IList<DataSetSisAssignment.AssignedInstancesRow> AssignedRows
		{
			get;
			private set;
		}


		public bool NotPossibleToRemoveAllInstances
		{
			get;
			private set;
		}
	}
}
