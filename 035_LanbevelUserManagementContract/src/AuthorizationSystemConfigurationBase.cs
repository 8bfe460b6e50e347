/*
 * Abstract configuration element for directory synchronization: subclasses supply the sync
 * interval, the start time of day and the use-directory flag. The base class computes the wait
 * until the next sync slot. The constants hold bounds and defaults as time strings, plus property
 * names for subclasses.
 */
using System;
using Lanbevel.Utils.AppConfig;

namespace Lanbevel.UserManagement.Contract
{
    public abstract class AuthorizationSystemConfigurationBase : BaseConfigurationElement
    {
        #region Constants

        public const string MaximumSyncInterval = "24:00:00";

        public const string MaximumSyncStart = "24:00:00";

        public const string MinimumSyncInterval = "00:10:00";

        public const string MinimumSyncStart = "00:00:00";

        protected const string DefaultSyncInterval = "24:00:00";

        protected const string DefaultSyncStart = "00:00:00";

        protected const string SyncIntervalPropertyName = "SyncInterval";

        protected const string SyncTimeStartPropertyName = "SyncTimeStart";

        protected const string UseActiveDirectoryPropertyName = "UseActiveDirectory";

        #endregion Constants

        #region Properties

        public abstract TimeSpan SyncInterval
        {
            get;
            set;
        }

        public abstract TimeSpan SyncTimeStart
        {
            get;
            set;
        }

        public abstract bool UseActiveDirectory
        {
            get;
            set;
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Starts at today's midnight plus SyncTimeStart and adds SyncInterval until the slot is
        /// after now. For example, start 02:00, interval 06:00 and now 09:30 give 02:00, 08:00,
        /// 14:00, so 04:30 is returned. The result is always positive, and SyncInterval must be
        /// positive for the loop to end.
        /// </summary>
        public TimeSpan GetDelayToNextInterval()
        {
            DateTime now = DateTime.Now;
            DateTime resultNextInterval = now.Date + SyncTimeStart;

            while (resultNextInterval <= now)
            {
                resultNextInterval = resultNextInterval + SyncInterval;
            }

            return resultNextInterval - now;
        }

        #endregion Methods
    }
}
