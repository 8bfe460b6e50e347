/*
 * Probes the remote host through the shared SshConnection, judging whether a named process runs by
 * pidof output and whether a TCP or UDP port listens by netstat output.
 */
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Lanbevel.TS.rcis_ctl.Debian
{
    public static class Process
    {
        public static async Task<bool> IsRunningAsync(string processName)
        {
            var result = await SshConnection.Instance.RunCommandAsync($"pidof {Packaging.ShellQuote(processName)}");
            return !string.IsNullOrEmpty(result);
        }

        public static async Task<bool> IsPortActiveAsync(int portNumber)
        {
            var result = await SshConnection.Instance.RunCommandAsync($"netstat -l -n -tu | grep :{portNumber}");
            // The trailing space stops a longer port from matching by prefix, e.g. :4505 inside
            // :45054.
            return !string.IsNullOrEmpty(result) && result.Contains($":{portNumber} ");
        }
    }
}
