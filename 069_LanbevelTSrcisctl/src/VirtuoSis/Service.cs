/*
 * Wraps remote system services as observable objects whose Status property raises change
 * notifications through ObservableObject.Set. Three fixed instances exist, built by a private
 * constructor. Status queries and start, stop or restart commands run over the shared SSH
 * connection. Debian Wheezy hosts use runit's sv; other hosts use systemctl for status and cis-ctl
 * for control. ControlStatusAsync refreshes Status after each command.
 */
using MyToolkit.Model;
using System;
using System.Threading.Tasks;

namespace Lanbevel.TS.rcis_ctl.VirtuoSis
{
    public class Service : ObservableObject
    {
        public enum Command { Start, Stop, Restart }
        /// <summary>
        /// IsInStateAsync compares these names, ignoring case, against the status text, so they
        /// must match the words the status query yields.
        /// </summary>
        public enum State { Active ,Inactive, Failed }

        private static readonly Service virtuoSis = new Service()
        { Name = "lanbevel-sis" };

        private static readonly Service virtuoSisWebmon = new Service()
        { Name = "lanbevel-sis-webmon" };

        private static readonly Service tftpd = new Service()
        { Name = "tftpd-hpa" };

        private string name;
        private string status;

        private Service() {}

        public static Service VirtuoSis
        {
            get { return virtuoSis; }
        }

        public static Service VirtuoSisWebmon{
            get { return virtuoSisWebmon; }
        }

        public static Service Tftpd
        {
            get { return tftpd; }
        }

        public string Name
        {
            get { return name; }
            set { Set(ref name, value); }
        }

        public string Status
        {
            get { return status; }
            set { Set(ref status, value); }
        }

        /// <summary>
        /// True when the title-cased status equals the state name ignoring case, e.g. "Active"
        /// matches State.Active; other text, such as "Unknown", matches none.
        /// </summary>
        public async Task<bool> IsInStateAsync(State state)
        {
            return (await GetStatusAsync()).Equals(state.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        public async Task<string> GetStatusAsync()
        {
            string output = string.Empty;
            // The distribution is queried on each call before choosing the command.
            if ((await Debian.Distribution.GetDistributionAsync()).IsDebian(Debian.Distribution.DebianVersion.Wheezy))
            {
                // sv output is mapped to systemd words: "run" becomes "active" and "down" becomes
                // "inactive", and everything from the first ':' is cut. "run: lanbevel-sis: (pid
                // 123) 45s" leaves "active".
                output = (await SshConnection.Instance.RunCommandAsync(
                    string.Format("{0}sv status {1}", LinuxHelper.Sudo, Name)))
                    .Replace("run", "active")
                    .Replace("down", "inactive");
                if (output.IndexOf(":") > 0)
                    output = output.Substring(0, output.IndexOf(":"));
            }
            else
            {
                output = await SshConnection.Instance.RunCommandAsync(
                    string.Format("systemctl is-active {0}", Name));
            }
            // Invariant title-casing turns "active" into "Active"; the result is stored in Status,
            // which notifies listeners, and is then returned.
            Status = System.Globalization.CultureInfo.InvariantCulture.TextInfo.ToTitleCase(output);
            return Status;
        }
        /// <summary>
        /// Lowers the command name for the remote tool, runs it, then calls GetStatusAsync so that
        /// Status reflects the new state.
        /// </summary>
        public async Task ControlStatusAsync(Command command)
        {
            string commandString = command.ToString().ToLower();
            if ((await Debian.Distribution.GetDistributionAsync()).IsDebian(Debian.Distribution.DebianVersion.Wheezy))
            {
                await SshConnection.Instance.RunCommandAsync(
                    string.Format("{0}sv {1} {2}", LinuxHelper.Sudo, commandString, Name));
            }
            else
            {
                await SshConnection.Instance.RunCommandAsync(
                    string.Format("cis-ctl {0} {1}", commandString, Name));
            }
            await GetStatusAsync();
        }
    }
}
