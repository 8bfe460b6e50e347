using System.Threading.Tasks;

namespace Lanbevel.TS.rcis_ctl.Debian
{
    /// <summary>
    /// Local user accounts of the remote host. Adding and deleting needs root or sudo.
    /// </summary>
    public static class User
    {
        public static async Task<bool> UserExistsAsync(string username)
        {
            return (await SshConnection.Instance.RunCommandAsync($"id -u {Packaging.ShellQuote(username)} > /dev/null 2>&1 && echo true")).Equals("true");
        }

        /// <summary>
        /// An administrator: a login account with a home directory, member of the sudo group.
        /// </summary>
        public static async Task UserAddAsync(string username, string password)
        {
            await SshConnection.Instance.RunCommandAsync($"{LinuxHelper.Sudo}useradd -m -s /bin/bash -G sudo {Packaging.ShellQuote(username)}");
            await SshConnection.Instance.RunCommandAsync($"echo {Packaging.ShellQuote(username + ":" + password)} | {LinuxHelper.Sudo}chpasswd");
        }

        /// <summary>
        /// Removes the account with its home directory.
        /// </summary>
        public static async Task UserDelAsync(string username)
        {
            await SshConnection.Instance.RunCommandAsync($"{LinuxHelper.Sudo}userdel -r {Packaging.ShellQuote(username)}");
        }
    }
}
