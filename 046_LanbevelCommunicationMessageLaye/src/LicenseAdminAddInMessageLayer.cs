/*
 * Three small holder classes bundle values for other code. The first two take all their values in
 * the constructor and expose them through get-only properties, so they cannot be changed after
 * construction. The third keeps the sync tasks fixed but lets callers update its progress, step,
 * result code and error.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.Common.Utils;
using log4net;
using Lanbevel.Communication.Common;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Keeps the sync tasks, the direction and a communication-availability flag together as one
    /// immutable object.
    /// </summary>
    class DoSyncThreadData
    {
        ILicAdminSyncTasks tasks;
        SyncDirections syncDirection;
        bool bISCommAvailable;

        public DoSyncThreadData(ILicAdminSyncTasks tasks, SyncDirections syncDirection, bool bISCommAvailable)
        {
            this.tasks = tasks;
            this.syncDirection = syncDirection;
            this.bISCommAvailable = bISCommAvailable;
        }

        public ILicAdminSyncTasks Tasks
        {
            get { return tasks; }
        }

        public SyncDirections SyncDirection
        {
            get { return syncDirection; }
        }

        public bool ISCommAvailable
        {
            get { return bISCommAvailable; }
        }
    }

    class GetLicenseDataThreadData
    {
        CCTStorage storage;
        bool ignoreDiffPasswords;
        /// <summary>
        /// The list is stored by reference, so later changes the caller makes to it show through
        /// this property.
        /// </summary>
        IList<IISPasswd> intercomServers;

        public GetLicenseDataThreadData(IList<IISPasswd> intercomServers, CCTStorage storage, bool ignoreDiffPasswords)
        {
            this.intercomServers = intercomServers;
            this.storage = storage;
            this.ignoreDiffPasswords = ignoreDiffPasswords;
        }
   
        public CCTStorage Storage
        {
            get { return storage; }
        }

        public bool IgnoreDiffPasswords
        {
            get { return ignoreDiffPasswords; }
        }

        public IList<IISPasswd> IntercomServers
        {
            get { return intercomServers; }
        }
    }

    /// <summary>
    /// Mutable record for one sync step; only the tasks reference is fixed at construction.
    /// </summary>
    class LicenseAdminDoSyncStep
    {
        ILicAdminSyncTasks syncTasks;
        float progress;
        float progressStep;
        LicenseAdminError licenseAdminError;
        string resultCode;

        /// <summary>
        /// Progress starts at 0 and the error at NONE. ProgressStep also reads 0 by default, and
        /// ResultCode stays null until a caller sets it.
        /// </summary>
        public LicenseAdminDoSyncStep(ILicAdminSyncTasks syncTasks)
        {
            this.syncTasks = syncTasks;
            this.progress = 0;
            this.licenseAdminError = LicenseAdminError.NONE;
        }

        public ILicAdminSyncTasks SyncTasks
        {
            get { return syncTasks; }
        }

        public float Progress
        {
            get { return progress; }
            // Any float is accepted; nothing here checks a range or relates it to ProgressStep.
            set { progress = value; }
        }

        public float ProgressStep
        {
            get { return progressStep; }
            set { progressStep = value; }
        }

        public string ResultCode
        {
            get { return resultCode; }
            set { resultCode = value; }
        }

        public LicenseAdminError LicenseAdminError
        {
            get { return licenseAdminError; }
            set { licenseAdminError = value; }
        }
    }
}
