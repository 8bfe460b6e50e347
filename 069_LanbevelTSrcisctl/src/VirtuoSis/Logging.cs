using Lanbevel.TS.rcis_ctl.Debian;
using Lanbevel.Support.Logging;
using System;
using System.Threading.Tasks;

namespace Lanbevel.TS.rcis_ctl.VirtuoSis
{
    /// <summary>
    /// Sets svlogd rotation for the service logs. This needs root and only runs on Wheezy.
    /// </summary>
    public static class Logging
    {
        /// <summary>
        /// A log size of 1 MB with 10 log files removes the settings file.
        /// </summary>
        /// <param name="logSize">Maximum log size in MB</param>
        /// <param name="logNumber">Maximum number of log files</param>
        /// <param name="progress"></param>
        /// <returns></returns>
        public async static Task SetLogConfigurationAsync(double logSize, double logNumber, Action<string> progress)
        {
            if (!SshConnection.Instance.Root)
            {
                progress("This task requires root priviledges");
                return;
            }
            if (!(await Distribution.GetDistributionAsync()).IsDebian(Distribution.DebianVersion.Wheezy))
            {
                progress("This task works for Debian Wheezy only");
                return;
            }

            // These values are treated as the defaults, so the config file is removed.
            if (logSize == 1 && logNumber == 10)
            {
                await SshConnection.Instance.RunCommandAsync($"rm /var/log/lanbevel-sis/config", -1);
            }
            else
            {
                // Writes svlogd's s (size in bytes) and n (file count) lines. For example, 5 MB
                // and 20 files give s5000000 and n20.
                await SshConnection.Instance.RunCommandAsync($"echo -e \"s{logSize * 1000000}\\nn{logNumber}\" > /var/log/lanbevel-sis/config", -1);
            }
            // SIGHUP makes svlogd read its config again without a restart.
            await SshConnection.Instance.RunCommandAsync($"pkill -HUP svlogd", -1);
        }
    }
}
