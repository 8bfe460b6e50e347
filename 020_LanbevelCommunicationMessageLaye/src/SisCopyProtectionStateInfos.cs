/*
 * Holds the list of copy protection state infos for one settings object and adds up the retention
 * times of the three expiring states to give the total expiry time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanbevel.Communication.MessageLayer
{
    public class SisCopyProtectionStateInfos : List<ISisCopyProtectionStateInfo>, ISisCopyProtectionStateInfos
    {
        private SisCopyProtectionStateInfos()
        {
        }

        public SisCopyProtectionStateInfos(ISisCopyProtectionSettings copyProtectionSettings)
        {
            CopyProtectionSettings = copyProtectionSettings;
        }

        public ISisCopyProtectionSettings CopyProtectionSettings { get; private set; }

        public TimeSpan GetFullExpireTime()
        {
            // Each expiring state adds its MaxRetentionTime, and a state not in the list adds
            // zero, so an empty list gives a zero TimeSpan.
            return TimeSpan.FromMilliseconds(0) + GetExpiringTime(SisSetupState.Expiring1) + GetExpiringTime(SisSetupState.Expiring2) + GetExpiringTime(SisSetupState.Expiring3);
        }

        private TimeSpan GetExpiringTime(SisSetupState state)
        {
            // Only the first entry with a matching state counts, so later duplicates are ignored.
            ISisCopyProtectionStateInfo info = this.FirstOrDefault(stateInfo => stateInfo.State == state);

            if (info != null)
                return info.MaxRetentionTime;

            return TimeSpan.FromMilliseconds(0);
        }
    }
}
