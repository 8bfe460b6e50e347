using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Lanbevel.TS.rcis_ctl.Debian
{
    /// <summary>
    /// The remote host's release (ID, VERSION_ID, NAME and VERSION of /etc/os-release), machine
    /// hardware name (uname -m), kernel (uname -r), processors and VMware tools (the open-vm-tools
    /// package). Read once and kept until a refresh is asked for.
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
        public string Name { get; private set; } = string.Empty;
        public string Version { get; private set; } = string.Empty;
        public string KernelVersion { get; private set; } = string.Empty;

        /// <summary>
        /// The processors, such as "2 x Intel(R) Xeon(R) CPU E5-2620 v3 @ 2.40GHz".
        /// </summary>
        public string CpuInfo { get; private set; } = string.Empty;
        public bool IsVmwareToolsInstalled { get; private set; }
        public string VmwareToolsVersion { get; private set; } = string.Empty;

        public bool IsDebianWheezy
        {
            get { return IsDebian(DebianVersion.Wheezy); }
        }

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
                    else if (line.StartsWith("NAME="))
                        distribution.Name = line.Substring(5).Trim('"');
                    else if (line.StartsWith("VERSION="))
                        distribution.Version = line.Substring(8).Trim('"');
                }
                distribution.MachineHardwareName = await SshConnection.Instance.RunCommandAsync("uname -m");
                distribution.KernelVersion = await SshConnection.Instance.RunCommandAsync("uname -r");
                // One "model name : ..." line per processor.
                var models = Regex.Split(await SshConnection.Instance.RunCommandAsync("grep '^model name' /proc/cpuinfo"), "\n")
                    .Where(x => x.Contains(":")).Select(x => x.Substring(x.IndexOf(':') + 1).Trim()).ToList();
                if (models.Count > 0)
                    distribution.CpuInfo = $"{models.Count} x {models[0]}";
                var vmwareTools = await Packaging.GetPackageInfoAsync("open-vm-tools");
                distribution.IsVmwareToolsInstalled = vmwareTools.IsInstalled;
                distribution.VmwareToolsVersion = vmwareTools.Version ?? string.Empty;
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
