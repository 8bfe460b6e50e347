/*
 * Classifies the connected remote host by running checks in a fixed order and returning the first
 * match. Debian or Ubuntu comes first, refined to VirtuoSis when a package is installed, then
 * VoipServ, then Symphony, else generic Linux. Detection blocks on the async SSH calls.
 */
using Lanbevel.Support.Logging;
using Lanbevel.TS.rcis_ctl.Debian;
using Lanbevel.TS.rcis_ctl.VirtuoSis;

namespace Lanbevel.TS.rcis_ctl.Linux
{
    public enum LinuxPlatform
    {
        GenericLinux,
        VirtuoSis,
        Debian,
        VoipServ,
        Symphony
    }

    public static class Platform
    {
        public static LinuxPlatform Detect()
        {
            Log.Debug(SshConnection.Instance, "Try to detect Platform");
            // Blocks on .Result, so each remote query finishes before the next check runs.
            var distribution = Distribution.GetDistributionAsync(true).Result;
            if (distribution.Id.Equals("debian") || distribution.Id.Equals("ubuntu"))
            {
                Log.Debug(SshConnection.Instance, "Seems to be Debian or Ubuntu");
                var package = Version.GetLanbevelSisPackageInfoAsync().Result;
                // VirtuoSis needs the package installed at version 3.2 or later by dpkg's ge; e.g.
                // 3.1 falls through to plain Debian.
                if (package.IsInstalled && package.CompareVersionAsync("ge", "3.2").Result)
                {
                    Log.Debug(SshConnection.Instance, "Found VirtuoSIS installation");
                    return LinuxPlatform.VirtuoSis;
                }
                return LinuxPlatform.Debian;
            }
            // All four conditions must hold: ppc hardware plus three paths present.
            if (distribution.MachineHardwareName.Equals("ppc") &&
                SshConnection.Instance.FileExists("/media/storage") &&
                SshConnection.Instance.FileExists("/usr/bin/ipkg", true) &&
                SshConnection.Instance.FileExists("/home/ICXServer", true))
            {
                Log.Debug(SshConnection.Instance, "Seems to be VoipServ");
                // A missing dumb terminfo entry is created as a link to vt100; mkdir -p runs first
                // so the link's directory exists.
                if (!SshConnection.Instance.FileExists("/usr/share/terminfo/d/dumb"))
                {
                    SshConnection.Instance.RunCommand("mkdir -p /usr/share/terminfo/d/");
                    SshConnection.Instance.RunCommand("ln -s /usr/share/terminfo/v/vt100 /usr/share/terminfo/d/dumb");
                }
                return LinuxPlatform.VoipServ;
            }
            // The armv7l check alone is not enough; an iss directory under /home/lanbevel or /root
            // must also be present.
            if (distribution.MachineHardwareName.Equals("armv7l"))
            {
                if (SshConnection.Instance.FileExists("/home/lanbevel/iss") ||
                    SshConnection.Instance.FileExists("/root/iss"))
                {
                    Log.Debug(SshConnection.Instance, "Seems to be Symphony");
                    return LinuxPlatform.Symphony;
                }
            }
            Log.Debug(SshConnection.Instance, "Seems to be generic linux");
            return LinuxPlatform.GenericLinux;
        }
    }
}
