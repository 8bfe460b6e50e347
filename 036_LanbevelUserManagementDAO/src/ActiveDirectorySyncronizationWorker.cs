/*
 * Schedules a recurring Active Directory group synchronization. Setup stores callbacks that supply
 * the session, the interval, the daily start time and the on/off switch. Start computes the delay
 * to the next slot, waits on a cancellable Task.Delay, then starts a TaskRunner that repeats the
 * sync every interval. Each sync loads persisted groups and users from the session, reads the
 * directory groups, updates only the already-imported ones, commits when something changed and
 * then reports a UTC timestamp. Stop and Dispose cancel the pending delay and stop the runner.
 */
namespace Lanbevel.UserManagement.DAO
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Lanbevel.UserManagement.Contract;
    using Lanbevel.Utils.ExtensionMethods;
    using Lanbevel.Utils.Threading;

    using DevExpress.Xpo;

    using log4net;

    public class ActiveDirectorySyncronizationWorker : IDisposable
    {
        /// <summary>
        /// Supplies the sync service whose InvokeSynchronized wraps each run, and the DataUtils
        /// that read and reconcile directory groups.
        /// </summary>
        public interface IServiceDependencies
        {
            IUserManagementXpoSyncService SyncService { get; }

            DataUtils Utils { get; }
        }

        private readonly IServiceDependencies services;

        private readonly ILog logger;

        /// <summary>
        /// Held while the starter is replaced, so that two concurrent starts do not interleave
        /// stopping the old tasks with creating new ones.
        /// </summary>
        private readonly object activeDirectorySyncRunnerLock = new object();

        private Action<DateTime> lastSynchronizationTimeStampCallback;

        private TaskRunner activeDirectorySyncRunner;

        /// <summary>
        /// Continuation of the initial delay: it creates and starts the runner, or sets the runner
        /// to null when the delay was cancelled or faulted.
        /// </summary>
        private Task<TaskRunner> activeDirectorySyncRunnerStarter;

        /// <summary>
        /// Cancels the initial delay; it is replaced on each start and cleared by StopSyncTasks.
        /// </summary>
        private CancellationTokenSource activeDirectorySyncRunnerStarterCanceller;

        private bool isDisposed;

        public ActiveDirectorySyncronizationWorker(IServiceDependencies services, ILog logger)
        {
            this.services = services;
            this.logger = logger;
        }

        /// <summary>
        /// True only while a sync body is running; it is reset in a finally block so that a failed
        /// run does not leave it set.
        /// </summary>
        public bool IsSyncronizationInProgress { get; private set; }

        private Func<UnitOfWork> SessionCallback { get; set; }

        private Func<ActiveDirectorySyncInterval> SyncIntervalCallback { get; set; }

        private Func<TimeSpan> SyncTimeStartCallback { get; set; }

        private Func<bool> UseActiveDirectoryCallback { get; set; }

        /// <summary>
        /// Only stores the callbacks and evaluates none of them, so Start must come after Setup or
        /// it would invoke null delegates.
        /// </summary>
        public void Setup(
            Func<UnitOfWork> sessionCallback,
            Func<ActiveDirectorySyncInterval> syncIntervalCallback,
            Func<TimeSpan> syncTimeStartCallback,
            Func<bool> useActiveDirectoryCallback,
            Action<DateTime> lastSynchronizationTimeStampCallback)
        {
            this.SessionCallback = sessionCallback;
            this.SyncIntervalCallback = syncIntervalCallback;
            this.SyncTimeStartCallback = syncTimeStartCallback;
            this.UseActiveDirectoryCallback = useActiveDirectoryCallback;

            this.lastSynchronizationTimeStampCallback = lastSynchronizationTimeStampCallback;
        }

        public void Start()
        {
            this.InitializeActiveDirectoryWatcher();
        }

        public void Stop()
        {
            this.StopSyncTasks();
        }

        /// <summary>
        /// Finds the first slot after now by starting from today's start time and stepping forward
        /// by the interval. Example: at 14:30, with a start of 02:00 and an interval of 6 hours,
        /// the slots 02:00, 08:00 and 14:00 are passed over and 20:00 is chosen, which gives a
        /// delay of 5:30.
        /// </summary>
        private TimeSpan GetDelayToNextInterval()
        {
            // Disabled means no schedule. InitializeActiveDirectoryWatcher checks this first and never
            // schedules a delay in that case.
            if (this.SyncIntervalCallback() == ActiveDirectorySyncInterval.Disabled)
            {
                return TimeSpan.MinValue;
            }

            DateTime now = DateTime.Now;
            DateTime nextRunTime = now.Date + this.SyncTimeStartCallback();

            // Uses <= so that a start time equal to now moves on to the next slot rather than
            // giving a zero delay.
            while (nextRunTime <= now)
            {
                nextRunTime += this.GetSyncInterval();
            }

            return nextRunTime - now;
        }

        private TimeSpan GetSyncInterval()
        {
            // The enum's numeric value is taken as a whole number of hours.
            return new TimeSpan((int)this.SyncIntervalCallback(), 0, 0);
        }

        private void InitializeActiveDirectoryWatcher()
        {
            // Exceptions from the sync are caught and logged inside the action, so they do not
            // escape into the TaskRunner.
            var syncronizationAction = new Action<TaskActionContext>(
                (ctx) =>
                    {
                        try
                        {
                            this.services.SyncService.InvokeSynchronized(
                                () =>
                                    {
                                        try
                                        {
                                            this.IsSyncronizationInProgress = true;
                                            var session = this.SessionCallback();
                                            var dbGroups = new XPCollection<XpoGroup>(session);
                                            var adGroups = this.services.Utils.GetActiveDirectoryGroups();

                                            // Marks which directory groups already exist in the
                                            // database, so the following call touches only groups
                                            // imported earlier; directory groups not yet imported
                                            // are not added here.
                                            this.services.Utils.SetIsAlreadImported(adGroups, dbGroups);
                                            var hasDataChanges = this.services.Utils.ChangeActiveDirectoryGroups(
                                                adGroups.Where(g => g.IsAllreadyImported),
                                                dbGroups,
                                                new XPCollection<XpoUser>(session));

                                            // Commits only when ChangeActiveDirectoryGroups
                                            // reports changes; otherwise the unit of work is left
                                            // uncommitted.
                                            if (hasDataChanges)
                                            {
                                                session.CommitChanges();
                                            }

                                            // Runs after the commit, so a timestamp is reported
                                            // only when reading and committing succeeded.
                                            this.lastSynchronizationTimeStampCallback.Do(c => c(DateTime.UtcNow));
                                        }
                                        finally
                                        {
                                            this.IsSyncronizationInProgress = false;
                                        }
                                    });
                        }
                        catch (Exception e)
                        {
                            LogManager.GetLogger(typeof(ActiveDirectorySyncronizationWorker)).Error(
                                "ActiveDirectory Synchronize failed!",
                                e);
                        }
                    });

            lock (this.activeDirectorySyncRunnerLock)
            {
                // Stops any earlier delay and runner first, so a restart does not leave the
                // previous schedule active.
                this.StopSyncTasks();
                // When the directory is unused or the interval is Disabled, no starter is created and
                // no sync is scheduled.
                this.activeDirectorySyncRunnerStarter = this.UseActiveDirectoryCallback()
                                                        && this.SyncIntervalCallback() != ActiveDirectorySyncInterval.Disabled
                                                            ? Task.Delay(
                                                                this.GetDelayToNextInterval(),
                                                                (this.activeDirectorySyncRunnerStarterCanceller =
                                                                 new CancellationTokenSource()).Token).ContinueWith(
                                                                taskStarter =>
                                                                    (this.activeDirectorySyncRunner =
                                                                     taskStarter.IsCanceled || taskStarter.IsFaulted
                                                                         ? null
                                                                         : new TaskRunner(
                                                                             "ActiveDirectorySync",
                                                                             this.GetSyncInterval(),
                                                                             syncronizationAction)).Do(
                                                                         runner => { runner.Start(); }))
                                                            : null;
            }
        }

        private void StopSyncTasks()
        {
            // Cancels the delay before stopping the runner, so a pending continuation sees a
            // cancelled task and creates no runner; nulling each field makes repeated calls do
            // nothing.
            this.activeDirectorySyncRunnerStarterCanceller.Do(
                taskStartCanceller =>
                    {
                        taskStartCanceller.Cancel();
                        taskStartCanceller.Dispose();
                        this.activeDirectorySyncRunnerStarterCanceller = null;
                    });

            this.activeDirectorySyncRunner.Do(
                synchronizationRunner =>
                    {
                        synchronizationRunner.Stop();
                        synchronizationRunner.Dispose();
                        this.activeDirectorySyncRunner = null;
                    });
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Frees the runner, the starter and the canceller once; unlike StopSyncTasks, it does not
        /// cancel the delay or stop the runner before disposing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    if (this.activeDirectorySyncRunner != null)
                    {
                        this.activeDirectorySyncRunner.Dispose();
                        this.activeDirectorySyncRunner = null;
                    }

                    if (this.activeDirectorySyncRunnerStarter != null)
                    {
                        // Task.Dispose throws for a task that has not completed, so a pending
                        // starter is only dropped, not disposed.
                        if (this.activeDirectorySyncRunnerStarter.IsCompleted)
                        {
                            this.activeDirectorySyncRunnerStarter.Dispose();
                        }

                        this.activeDirectorySyncRunnerStarter = null;
                    }

                    if (this.activeDirectorySyncRunnerStarterCanceller != null)
                    {
                        this.activeDirectorySyncRunnerStarterCanceller.Dispose();
                        this.activeDirectorySyncRunnerStarterCanceller = null;
                    }
                }

                this.isDisposed = true;
            }
        }
    }
}
