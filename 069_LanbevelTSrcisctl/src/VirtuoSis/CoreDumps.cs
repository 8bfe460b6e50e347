/*
 * Switches core dumps on or off on the remote host and collects existing dumps, using only shell
 * commands sent over the shared SSH connection. Enabling writes or uncomments a
 * kernel.core_pattern line in a sysctl drop-in file and reloads it. It then creates the dump
 * directory and patches the service run script with a size limit before restarting the service.
 * Disabling comments the line out, resets the pattern to plain "core" and restarts the service.
 * Collecting runs a script that zips the dumps remotely and then downloads the archive.
 */
using System;
using System.Threading.Tasks;

namespace Lanbevel.TS.rcis_ctl.VirtuoSis
{
    public static class CoreDumps
    {
        static string coreVariable = "kernel.core_pattern";
        static string corePattern = $"/var/tmp/cores/core-%e-%p-%t";
        /// <summary>
        /// The full line written to the sysctl file, also used as the grep pattern; %e, %p and %t
        /// are the kernel's executable name, PID and time specifiers.
        /// </summary>
        static string coreCombined = $"{coreVariable} = {corePattern}";
        static string coreSysctlFile = "/etc/sysctl.d/lanbevel-sis.conf";

        public static async Task CollectCoreDumpsAsync(string zipFile, Action<string> progress)
        {
            progress("Collecting core dumps...");

            // The script echoes its archive path before zipping, so the returned output is the
            // remote file to download.
            string remoteFile = await SshConnection.Instance.RunCommandAsync(Script.CollectCoreDumpsScript, 3600 * 1000);

            await SshConnection.Instance.DownloadFileAsync(remoteFile, zipFile, showProgress: true, progress: progress);
        }

        public static async Task EnableCoreDumpsAsync()
        {
            string line = await SshConnection.Instance.RunCommandAsync(
                $"cat {coreSysctlFile} | grep -e \"{coreCombined}\""
                , -1);

            // grep matches the line as a substring, so a commented copy is found too; a leading
            // '#' then marks it as disabled.
            if (String.IsNullOrEmpty(line))
            {
                await SshConnection.Instance.RunCommandAsync($"echo {coreCombined} >> {coreSysctlFile}", -1);
                await SshConnection.Instance.RunCommandAsync("sysctl --system", -1);
            }
            else if (line.StartsWith("#"))
            {
                await SshConnection.Instance.RunCommandAsync($"sed -i 's/#{coreVariable}/{coreVariable}/g' {coreSysctlFile}", -1);
                await SshConnection.Instance.RunCommandAsync("sysctl --system", -1);
            }

            // If the run script already takes its -c limit from CIS_COREDUMP_SIZE, only a restart
            // is done and directory setup is skipped.
            string runScript4RestoreSize = await SshConnection.Instance.RunCommandAsync($"cat /etc/sv/lanbevel-sis/run | grep -e \"-c \\${{CIS_COREDUMP_SIZE}}\"", -1);
            if (!String.IsNullOrEmpty(runScript4RestoreSize))
            {
                await Service.VirtuoSis.ControlStatusAsync(Service.Command.Restart);
                return;
            }

            string runScript = await SshConnection.Instance.RunCommandAsync($"cat /etc/sv/lanbevel-sis/run | grep -e \"-c 1073741824\"", -1);
            // Enable core dumps in general
            await SshConnection.Instance.RunCommandAsync("mkdir /var/tmp/cores/", -1);
            await SshConnection.Instance.RunCommandAsync("chown root:lanbevel-sis /var/tmp/cores/", -1);
            await SshConnection.Instance.RunCommandAsync("chmod a+wt /var/tmp/cores/ ; sync", -1);

            // The run script is patched only when the 1 GiB limit is not already there, so
            // repeated calls do not add a second -c option.
            if (String.IsNullOrEmpty(runScript))
            {
                // Set save size; 1073741824 bytes = 1024 * 1024 * 1024 = 1 GiB
                await SshConnection.Instance.RunCommandAsync($"sed -i 's/{"exec chpst -u"}/{"exec chpst -c 1073741824 -u"}/g' /etc/sv/lanbevel-sis/run", -1);
                await Service.VirtuoSis.ControlStatusAsync(Service.Command.Restart);
            }
        }

        public static async Task DisableCoreDumpsAsync()
        {
            string line = await SshConnection.Instance.RunCommandAsync(
                $"cat {coreSysctlFile} | grep -e \"{coreCombined}\""
                , -1);

            if (!String.IsNullOrEmpty(line))
            {
                if (!line.StartsWith("#"))
                    await SshConnection.Instance.RunCommandAsync($"sed -i 's/{coreVariable}/#{coreVariable}/g' {coreSysctlFile}", -1);
                await SshConnection.Instance.RunCommandAsync("sysctl --system", -1);
                // Commenting the line out and reloading does not reset the live value, so the
                // pattern is set back to "core" explicitly.
                await SshConnection.Instance.RunCommandAsync($"sysctl {coreVariable}=core", -1);
            }

            // The restart runs even when no core_pattern line was found.
            await Service.VirtuoSis.ControlStatusAsync(Service.Command.Restart);
        }
    }
}
