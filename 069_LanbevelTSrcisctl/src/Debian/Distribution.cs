using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Lanbevel.TS.rcis_ctl.Debian
{
    /// <summary>
    /// The remote host's release (ID and VERSION_ID of /etc/os-release) and machine hardware name
    /// (uname -m). Read once and kept until a refresh is asked for.
    /// </summary>
    public class Distribution
    {
        /// <summary>
        /// The values are Debian's release numbers (VERSION_ID).
        /// </summary>
        public enum DebianVersion { Wheezy = 7, Jessie = 8, Stretch = 9 }

        private static Distribution current;

        public string Id { get; private set; } = string.Empty;
        public string VersionId { get; private set; } = string.Empty;
        public string MachineHardwareName { get; private set; } = string.Empty;

        public static async Task<Distribution> GetDistributionAsync(bool refresh = false)
        {
            if (current == null || refresh)
            {
                var distribution = new Distribution();
                foreach (var line in Regex.Split(await SshConnection.Instance.RunCommandAsync("cat /etc/os-release"), "\n"))
                {
                    if (line.StartsWith("ID="))
                        distribution.Id = line.Substring(3).Trim('"');
                    else if (line.StartsWith("VERSION_ID="))
                        distribution.VersionId = line.Substring(11).Trim('"');
                }
                distribution.MachineHardwareName = await SshConnection.Instance.RunCommandAsync("uname -m");
                current = distribution;
            }
            return current;
        }

        public bool IsDebian(DebianVersion version)
        {
            return Id.Equals("debian") && VersionId.Equals(((int)version).ToString());
        }
    }
}
