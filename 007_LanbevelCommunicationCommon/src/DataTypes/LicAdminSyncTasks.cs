/*
 * Keeps a list of pending license sync tasks, each keyed by an IS number, a license index and a
 * sync command, and lets callers create, find, filter and remove them. The CreateNewTask overloads
 * reuse a matching task instead of adding a duplicate, finding it through
 * HasSyncCommandForSettingCentralFlags or GetTaskForSyncCommand, and the second overload then
 * fills it through SetLicenseInfo. Matching by IS, index and command relies on
 * LicAdminSyncTask.CompareTo. The filter methods return new collections holding the same task
 * objects, so changing a returned task changes the one in this list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.Common.DataTypes
{
    public class LicAdminSyncTasks : List<ILicAdminSyncTask>, ILicAdminSyncTasks
    {
        #region Construction

        public LicAdminSyncTasks() { }

        #endregion  // Construction

        #region Public methods

        /// <summary>
        /// Keeps at most one SetCentralFlags task per IS through this path: an existing one just
        /// has its flags overwritten, otherwise a task with license index 0 is added.
        /// </summary>
        public ILicAdminSyncTask CreateNewTask(IISNr isNr, byte centralFlags)
        {
            ILicAdminSyncTask newTask = HasSyncCommandForSettingCentralFlags(isNr);
            if (newTask == null)
            {
                newTask = new LicAdminSyncTask(isNr, 0, SyncCommandTypes.SetCentralFlags);
                this.Add(newTask);
            }
            newTask.CentralFlags = centralFlags;

            return newTask;
        }

        /// <summary>
        /// Looks up a task for the same IS, index and command, where MoveLicToIS and
        /// MoveLicToAddress stand in for each other, and adds a new one if none exists. License
        /// info, IS serial number and checksum are then written to whichever task is returned.
        /// </summary>
        public ILicAdminSyncTask CreateNewTask(IISNr isNr, byte licenseIndex, SyncCommandTypes syncCommand, ILicenseInfo licInfo, int isSerialNr, int isChecksum)
        {
            ILicAdminSyncTask newTask = GetTaskForSyncCommand(isNr, licenseIndex, syncCommand);
            if (newTask == null)
            {
                newTask = new LicAdminSyncTask(isNr, licenseIndex, syncCommand);
                this.Add(newTask);
            }
            else if (syncCommand == SyncCommandTypes.MoveLicToIS)
            {
                // set new target IS
                newTask.ISNr = isNr;
            }
            SetLicenseInfo(newTask, licInfo, syncCommand, isNr);
            newTask.ISSerialNr = isSerialNr;
            newTask.ISChecksum = isChecksum;

            return newTask;
        }

        public void RemoveTasksForISLic(IISNr isNr, byte licenseIndex)
        {
            // Each matching task is removed whatever its command, since only the IS and the
            // license index are tested.
            for (int i = 0; i < this.Count; i++)
            {
                ILicAdminSyncTask syncTask = this[i];
                if ((syncTask.ISNr.CompareTo(isNr) == 0) && (syncTask.LicenseIndex == licenseIndex))
                {
                    this.Remove(syncTask);
                    i--;    // next item has been moved to this index
                }
            }
        }

        /// <summary>
        /// An exact match on IS, index and command wins; only when none exists does a move request
        /// fall back to the other move command, so a MoveLicToIS request can return a
        /// MoveLicToAddress task and the reverse.
        /// </summary>
        public ILicAdminSyncTask GetTaskForSyncCommand(IISNr isNr, byte licenseIndex, SyncCommandTypes syncCommand)
        {
            ILicAdminSyncTask syncTask = HasSyncCommandForISLic(isNr, licenseIndex, syncCommand);
            if (syncTask == null)
            {
                // special case move lic to IS: if task for address was generated already,
                // use it to generate activation keys anyway
                if (syncCommand == SyncCommandTypes.MoveLicToIS)
                {
                    syncTask = HasSyncCommandForISLic(isNr, licenseIndex, SyncCommandTypes.MoveLicToAddress);
                }
                else if (syncCommand == SyncCommandTypes.MoveLicToAddress)
                {
                    syncTask = HasSyncCommandForISLic(isNr, licenseIndex, SyncCommandTypes.MoveLicToIS);
                }
            }
            return syncTask;
        }

        /// <summary>
        /// Returns the first SetCentralFlags task for the IS, or null.
        /// </summary>
        public ILicAdminSyncTask HasSyncCommandForSettingCentralFlags(IISNr isNr)
        {
            ILicAdminSyncTask syncTask = null;
            foreach (ILicAdminSyncTask thisTask in this)
            {
                if ((thisTask.ISNr.CompareTo(isNr) == 0) && (thisTask.SyncCommand == SyncCommandTypes.SetCentralFlags))
                {
                    syncTask = thisTask;
                    break;
                }
            }
            return syncTask;
        }
        /// <summary>
        /// Matches by the license key of the task's license info instead of IS and index; tasks
        /// without license info are skipped, and the first match or null is returned.
        /// </summary>
        public ILicAdminSyncTask HasSyncCommandForISLic(string licenseKey, SyncCommandTypes syncCommand)
        {
            ILicAdminSyncTask syncTask = null;
            foreach (ILicAdminSyncTask thisTask in this)
            {
                if ((thisTask.LicenseInfo != null) && (thisTask.LicenseInfo.LicenseKey == licenseKey)
                    && (thisTask.SyncCommand == syncCommand))
                {
                    syncTask = thisTask;
                    break;
                }
            }
            return syncTask;
        }

        public ILicAdminSyncTask HasSyncCommandForISLic(IISNr isNr, byte licenseIndex, SyncCommandTypes syncCommand)
        {
            ILicAdminSyncTask syncTask = null;
            // A throwaway task carries the search key, because LicAdminSyncTask.CompareTo returns
            // 0 only when IS, license index and command all match.
            ILicAdminSyncTask comparisonTask = new LicAdminSyncTask(isNr, licenseIndex, syncCommand);
            foreach (ILicAdminSyncTask thisTask in this)
            {
                if (thisTask.CompareTo(comparisonTask) == 0)
                {
                    syncTask = thisTask;
                    break;
                }
            }
            return syncTask;
        }

        /// <summary>
        /// srcTask must have license info; without live data the answer is false at once.
        /// </summary>
        public bool HasDeactTaskForThisLic(ILicAdminSyncTask srcTask)
        {
            if (srcTask.LicenseInfo.LiveData == null)
            {
                return false;
            }

            bool hasTask = false;
            foreach (ILicAdminSyncTask thisTask in this)
            {
                // CompareTo != 0 leaves out srcTask itself and any task with the same IS, index
                // and command; a hit must be a GetDeactKeyFromIS task whose live data has the same
                // product ID, license type, serial number and checksum.
                if ((thisTask.LicenseInfo != null) && (thisTask.LicenseInfo.LiveData != null) && (thisTask.CompareTo(srcTask) != 0) &&
                    (thisTask.LicenseInfo.LiveData.ProductID == srcTask.LicenseInfo.LiveData.ProductID) && 
                    (thisTask.LicenseInfo.LiveData.LicenseType == srcTask.LicenseInfo.LiveData.LicenseType) &&
                    (thisTask.LicenseInfo.LiveData.SerialNumber == srcTask.LicenseInfo.LiveData.SerialNumber) &&
                    (thisTask.LicenseInfo.LiveData.LicChecksum == srcTask.LicenseInfo.LiveData.LicChecksum) &&
                    (thisTask.SyncCommand == SyncCommandTypes.GetDeactKeyFromIS))
                {
                    hasTask = true;
                    break;
                }
            }
            return hasTask;
        }

        public ILicAdminSyncTasks GetTasksForISLic(IISNr isNr, byte licenseIndex)
        {
            ILicAdminSyncTasks licTasks = new LicAdminSyncTasks();
            foreach (ILicAdminSyncTask thisTask in this)
            {
                if ((thisTask.ISNr.CompareTo(isNr) == 0) && (thisTask.LicenseIndex == licenseIndex))
                {
                    licTasks.Add(thisTask);
                }
            }
            return licTasks;
        }

        public ILicAdminSyncTasks GetTasksForSyncCommand(SyncCommandTypes syncCommand)
        {
            ILicAdminSyncTasks syncTasks = new LicAdminSyncTasks();
            foreach (ILicAdminSyncTask thisTask in this)
            {
                if (thisTask.SyncCommand == syncCommand)
                {
                    syncTasks.Add(thisTask);
                }
            }
            return syncTasks;
        }

        public ILicAdminSyncTasks SortByLicenseIndex()
        {
            ILicAdminSyncTasks syncTasks = new LicAdminSyncTasks();

            // Sorts by LiveData.LicenseIndex, not the task's own LicenseIndex, so every task needs
            // license info with live data here. Highest index comes first and OrderByDescending is
            // stable, so equal indexes keep their list order, e.g. indexes 1, 3, 1 become 3, 1, 1.
            IOrderedEnumerable<ILicAdminSyncTask> sortedList = this.OrderByDescending(item => item.LicenseInfo.LiveData.LicenseIndex);
            foreach (ILicAdminSyncTask thisTask in sortedList)
            {
                syncTasks.Add(thisTask);
            }

            return syncTasks;
        }

        /// <summary>
        /// Builds the distinct IS numbers in order of first appearance, testing equality with
        /// CompareTo, and adds a clone of each rather than the task's own instance; e.g. tasks for
        /// IS A, B, A give A, B.
        /// </summary>
        public IList<IISNr> GetAffectedISs()
        {
            IList<IISNr> isList = new List<IISNr>();
            foreach (ILicAdminSyncTask syncTask in this)
            {
                bool isInList = false;
                foreach (IISNr isNr in isList)
                {
                    if (isNr.CompareTo(syncTask.ISNr) == 0)
                    {
                        isInList = true;
                        break;
                    }
                }
                if (!isInList)
                {
                    isList.Add((IISNr)syncTask.ISNr.Clone());
                }
            }
            return isList;
        }

        public ILicAdminSyncTasks GetTasksForIS(IISNr isNr)
        {
            ILicAdminSyncTasks syncTasks = new LicAdminSyncTasks();
            foreach (ILicAdminSyncTask thisTask in this)
            {
                if (thisTask.ISNr.CompareTo(isNr) == 0)
                {
                    syncTasks.Add(thisTask);
                }
            }

            return syncTasks;
        }

        #endregion  // Public methods

        #region Private methods

        /// <summary>
        /// Called by CreateNewTask after the lookup. When a MoveLicToIS request meets a task that
        /// already has license info, a MoveLicToIS task only takes the new target IS and address,
        /// and a GetActKeyFromLicSrv task takes the IS number and addresses while keeping the rest
        /// of its info; every other case, including a MoveLicToAddress task found for a MoveLicToIS
        /// request, gets licInfo assigned as a whole.
        /// </summary>
        private void SetLicenseInfo(ILicAdminSyncTask task, ILicenseInfo licInfo, SyncCommandTypes syncCommand, IISNr isNr)
        {
            if ((syncCommand == SyncCommandTypes.MoveLicToIS) && (task.LicenseInfo != null))
            {
                if (task.SyncCommand == SyncCommandTypes.MoveLicToIS)
                {
                    task.LicenseInfo.MoveLicenseToISNr = licInfo.MoveLicenseToISNr;
                    task.LicenseInfo.Address = licInfo.Address;
                    return;
                }
                // special case: even if license was moved to IS, activation key needs to be generated
                // for address
                if (task.SyncCommand == SyncCommandTypes.GetActKeyFromLicSrv)
                {
                    task.LicenseInfo.ISNr = isNr;
                    task.LicenseInfo.Address = licInfo.Address;
                    // Both licInfo and the task's own license info must carry live data at this
                    // point.
                    task.LicenseInfo.LiveData.Address = licInfo.LiveData.Address;
                    return;
                }
            }
            task.LicenseInfo = licInfo;
        }

        #endregion  // Private methods
    }

    /// <summary>
    /// One sync step for a license on an IS; list lookups identify it by IS, license index and
    /// command, and the other properties are payload.
    /// </summary>
    public class LicAdminSyncTask : ILicAdminSyncTask
    {
        #region Construction

        /// <summary>
        /// Default command SendDeactKeyToLicSrv with an empty IS number; the addresses stay null
        /// and IS serial number and checksum 0.
        /// </summary>
        public LicAdminSyncTask()
        {
            this.SyncCommand = SyncCommandTypes.SendDeactKeyToLicSrv;
            this.ISNr = new ISNr();
            this.LicenseIndex = 0;
            this.LicenseInfo = null;
            this.HandlingError = LicenseHandlingErrorTypes.NoError;
            this.AddOnAction = SyncAddOnAction.NoAction;
            this.CentralFlags = 0;
        }

        /// <summary>
        /// Stores isNr as given without cloning it; the addresses stay null and IS serial number
        /// and checksum 0.
        /// </summary>
        public LicAdminSyncTask(IISNr isNr, byte licenseIndex, SyncCommandTypes syncCommand)
        {
            this.ISNr = isNr;
            this.LicenseIndex = licenseIndex;
            this.SyncCommand = syncCommand;
            this.LicenseInfo = null;
            this.HandlingError = LicenseHandlingErrorTypes.NoError;
            this.AddOnAction = SyncAddOnAction.NoAction;
            this.CentralFlags = 0;
        }

        #endregion  // Construction

        #region Properties

        public SyncCommandTypes SyncCommand { get; set; }

        public IISNr ISNr { get; set; }

        public int ISSerialNr { get; set; }

        public int ISChecksum { get; set; }

        public byte LicenseIndex { get; set; }

        public ILicenseInfo LicenseInfo { get; set; }

        public LicenseHandlingErrorTypes HandlingError { get; set; }

        public IAddress FromAddress { get; set; }

        public IAddress ToAddress { get; set; }

        public SyncAddOnAction AddOnAction { get; set; }

        public byte CentralFlags { get; set; }

        #endregion  // Properties

        #region Public methods

        /// <summary>
        /// Deep-copies the IS number, the license info and the addresses through their Clone
        /// methods where present; index, command and central flags are copied by value.
        /// </summary>
        public object Clone()
        {
            LicAdminSyncTask newTask = new LicAdminSyncTask();
            newTask.ISNr = (IISNr)this.ISNr.Clone();
            newTask.LicenseIndex = this.LicenseIndex;
            newTask.SyncCommand = this.SyncCommand;
            if (this.LicenseInfo != null)
            {
                newTask.LicenseInfo = (ILicenseInfo)this.LicenseInfo.Clone();
            }
            if (this.FromAddress != null)
            {
                newTask.FromAddress = (IAddress)this.FromAddress.Clone();
            }
            if (this.ToAddress != null)
            {
                newTask.ToAddress = (IAddress)this.ToAddress.Clone();
            }
            newTask.CentralFlags = this.CentralFlags;
            return newTask;
        }

        /// <summary>
        /// Orders by IS number first but returns 1 for any difference in license index or command,
        /// so beyond the IS it only tests equality: comparing a with b and b with a can both give
        /// 1.
        /// </summary>
        public int CompareTo(ILicAdminSyncTask other)
        {
            int ret = this.ISNr.CompareTo(other.ISNr);
            if (ret != 0)
            {
                return ret;
            }

            if (this.LicenseIndex != other.LicenseIndex)
            {
                return 1;   // != 0 , no matter if smaller or bigger
            }
            if (this.SyncCommand != other.SyncCommand)
            {
                return 1;   // != 0 , no matter if smaller or bigger
            }

            return 0;
        }

        #endregion  // Public methods
    }
}
