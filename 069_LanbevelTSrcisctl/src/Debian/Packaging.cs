/*
 * Manages Debian packages on the remote host through the shared SshConnection. It reads package
 * state from dpkg, compares versions with dpkg, installs uploaded .deb files with dpkg, and runs
 * apt-get through a local HTTP proxy that the remote side reaches by SSH remote port forwarding.
 * Uploads go to a temporary remote directory, and the lanbevel-sudo package is installed only for
 * the length of a privileged run and removed afterwards. A release upgrade runs apt-get update,
 * upgrade and dist-upgrade, rewrites sources.list, then runs all three again. It stops at the
 * first failure or cancellation.
 */
using Lanbevel.Support.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Lanbevel.TS.rcis_ctl.Debian
{
    /// <summary>
    /// Holds the three fields read from dpkg status output; Package starts as the requested name
    /// and is overwritten only if dpkg reports one.
    /// </summary>
    public class DebianPackage
    {
        public string Package { get; set; }
        public string Version { get; set; }
        public string Status { get; set; }

        public bool IsInstalled
        {
            // Status is the dpkg status text such as "install ok installed"; a null or empty
            // status, as left when dpkg reports nothing, counts as not installed.
            get { return !string.IsNullOrEmpty(Status) && Status.StartsWith("install ok"); }
        }

        public async Task<bool> CompareVersionAsync(string DpkgCompareOperator, string CompareVersion)
        {
            return await CompareVersionAsync(Version, DpkgCompareOperator, CompareVersion);
        }

        public static async Task<bool> CompareVersionAsync(string CompareVersion1, string DpkgCompareOperator, string CompareVersion2)
        {
            // The echo runs only when dpkg exits with zero, so true comes back only when the
            // output equals "true"; any other output, including empty, gives false. Each argument
            // is quoted so spaces or quotes in a version stay one shell word.
            var result = await SshConnection.Instance.RunCommandAsync($"dpkg --compare-versions {Packaging.ShellQuote(CompareVersion1)} {Packaging.ShellQuote(DpkgCompareOperator)} {Packaging.ShellQuote(CompareVersion2)} && echo true");
            return result.Equals("true");
        }
    }

    public static class Packaging
    {
        /// <summary>
        /// Name of the package file that sits next to the executing assembly and is uploaded by
        /// InstallLanbevelSudoAsync.
        /// </summary>
        private static readonly string sudoPackageFileName = "lanbevel-sudo_1.0.deb";

        internal static string ShellQuote(string value)
        {
            // Wraps the value in single quotes and turns each embedded quote into '\'' (close,
            // escaped quote, reopen), so the shell sees one literal word; e.g. it's becomes
            // 'it'\''s', and null becomes ''.
            return "'" + (value ?? string.Empty).Replace("'", "'\\''") + "'";
        }

        public static async Task InstallLanbevelSudoAsync()
        {
            // A root session skips the install, and RemoveLanbevelSudoAsync skips the removal for
            // the same reason, so callers can pair the two calls without checking Root themselves.
            if (SshConnection.Instance.Root) return;
            var remoteTemp = await TempDirectory.MakeRemoteAsync();
            var fileInfo = new FileInfo(Path.Combine(Path.GetDirectoryName(
                Assembly.GetExecutingAssembly().Location), sudoPackageFileName));
            // Upload progress messages are discarded by this empty callback.
            await SshConnection.Instance.UploadFileAsync(fileInfo, remoteTemp.FullName, s => { return; });
            await SshConnection.Instance.RunCommandAsync($"{LinuxHelper.Sudo}dpkg -i {remoteTemp.FullName}/{sudoPackageFileName}");
            await remoteTemp.RemoveAsync();
        }

        public static async Task RemoveLanbevelSudoAsync()
        {
            if (SshConnection.Instance.Root) return;
            await SshConnection.Instance.RunCommandAsync($"{LinuxHelper.Sudo}dpkg -r lanbevel-sudo");
        }

        public static async Task<DebianPackage> GetPackageInfoAsync(string packageName)
        {
            var package = new DebianPackage() { Package = packageName };
            // grep keeps only the Package, Status and Version lines, and each line is split at its
            // first colon; e.g. "Version: 1:2.3-1" gives label Version and content "1:2.3-1",
            // keeping the epoch colon in the value. Lines with no colon, or one at the start, are
            // skipped.
            var texts = Regex.Split(await SshConnection.Instance.RunCommandAsync($"dpkg -s {ShellQuote(packageName)} | grep '^Package\\|^Status\\|^Version'"), "\n");
            foreach (var text in texts)
            {
                int i = text.IndexOf(":");
                if (i > 0)
                {
                    var label = text.Substring(0, i);
                    var content = text.Substring(i + 1).Trim();
                    switch (label)
                    {
                        case "Package":
                            package.Package = content;
                            break;
                        case "Status":
                            package.Status = content;
                            break;
                        case "Version":
                            package.Version = content;
                            break;
                    }
                }
            }
            return package;
        }

        public static async Task InstallDebianPackagesViaDpkgAsync(List<FileInfo> debFiles, CancellationToken token,
                                                                   Action<string> progress)
        {
            // With no session it reports and returns instead of throwing.
            if (!SshConnection.Instance.isConnected)
            {
                progress("No connection");
                return;
            }

            var remoteTemp = await TempDirectory.MakeRemoteAsync();
            // Set only after the sudo package is in place, so the finally removes it only when it
            // was installed, while the temp directory is removed in every case.
            var sudoInstalled = false;
            try
            {
                await SshConnection.Instance.UploadFilesAsync(debFiles, remoteTemp.FullName, progress);

                await InstallLanbevelSudoAsync();
                sudoInstalled = true;

                // install debian packages via dpkg
                progress("Execute dpkg...");
                // -iR installs every .deb found recursively in the upload directory;
                // --force-confdef with --force-confold keep existing configuration files without
                // prompting, and DEBIAN_FRONTEND=noninteractive suppresses debconf questions.
                await SshConnection.Instance.RunCommandViaShellStreamAsync(
                    $"{LinuxHelper.Sudo}DEBIAN_FRONTEND=noninteractive " +
                    $"dpkg --force-confold --force-confdef -iR {remoteTemp.FullName}", token, progress);
            }
            finally
            {
                if (sudoInstalled) await RemoveLanbevelSudoAsync();
                await remoteTemp.RemoveAsync();
            }
            // Reached only when nothing threw inside the try.
            progress("Installation finished");
        }

        /// <summary>
        /// Remote forwarding from the most recent proxy start, shared by all callers;
        /// StartHttpProxyAndSshPortForwardingAsync replaces it and RunAptGetCommandViaProxyAsync
        /// stops it in its finally.
        /// </summary>
        private static Renci.SshNet.ForwardedPortRemote httpProxyForwardedPort;

        /// <summary>
        /// Returns null when not connected or when any step throws, and otherwise a comma-separated
        /// list of packages apt-get would install, which stays empty for update.
        /// DebianDistUpgradeAsync treats only null as failure. With CheckOnly the simulation runs,
        /// but no proxy starts and the real command is not executed.
        /// </summary>
        public static async Task<string> RunAptGetCommandViaProxyAsync(string AptGetCommand, CancellationToken token, bool CheckOnly, Action<string> progressCallback)
        {
            if (!SshConnection.Instance.isConnected)
            {
                progressCallback("No connection");
                return null;
            }

            // The outer finally stops the proxy and the forwarding after success and after the
            // catch below returns null alike.
            try // finally needed
            {
                try
                {
                    // Stays 0 when CheckOnly, in which case the proxy option built below is never
                    // used.
                    var proxyPort = 0;
                    if (!CheckOnly)
                    {
                        progressCallback("Starting HTTP proxy...");
                        // start proxy
                        proxyPort = await StartHttpProxyAndSshPortForwardingAsync();
                    }

                    var aptGetArguments = "--quiet --yes";
                    string aptGetOptions = $"-o Acquire::http::Proxy=\"http://127.0.0.1:{proxyPort}\" -o \"Dpkg::Options::=--force-confdef\" -o \"Dpkg::Options::=--force-confold\"";
                    // --fix-broken is added for every command except update.
                    if (!AptGetCommand.Equals("update"))
                    {
                        aptGetArguments += " --fix-broken";
                    }
                    var textToBeInstalled = string.Empty;
                    if (!AptGetCommand.Equals("update"))
                    {
                        progressCallback("Checking for packages to be installed...");
                        // The simulation runs without the proxy options; TrUe is appended only
                        // when apt-get exits with zero, so its absence marks a failed simulation.
                        var output = await SshConnection.Instance.RunCommandAsync($"{LinuxHelper.Sudo}apt-get {aptGetArguments} --simulate {AptGetCommand} 2>&1 && echo TrUe");
                        if (!string.IsNullOrEmpty(output))
                        {
                            if (output.EndsWith("TrUe"))
                            {
                                // A simulated line such as "Inst curl (7.52.1 Debian:9 [amd64])"
                                // gives group 2 up to the last " (" on that line, here curl;
                                // trailing commas and spaces are then trimmed, leaving e.g. "curl,
                                // wget".
                                foreach (Match m in Regex.Matches(output, @"(Inst )(.*)( \(.*)"))
                                {
                                    textToBeInstalled += $"{m.Groups[2]}, ";
                                }
                                textToBeInstalled = textToBeInstalled.TrimEnd(", ".ToCharArray());
                            }
                            else
                            {
                                // On failure, output from the first "E:" onward is reported as the
                                // apt-get error; output without "E:" is not reported.
                                var i = output.IndexOf("E:");
                                if (i >= 0)
                                {
                                    progressCallback($"apt-get error:\r\n{output.Substring(i)}");
                                }
                            }
                        }
                    }

                    if (CheckOnly)
                    {
                        progressCallback("Check complete");
                    }
                    else
                    {
                        var sudo = LinuxHelper.Sudo;
                        // When a sudo prefix is in use, -E is appended so that the exported
                        // DEBIAN_FRONTEND reaches apt-get.
                        if (!string.IsNullOrEmpty(sudo)) sudo = $"{sudo}-E ";
                        var aptGetHelpOutput = await SshConnection.Instance.RunCommandAsync($"{sudo}apt-get -h 2>&1");
                        // A trial apt-get -h through that prefix tests whether sudo refuses -E. If
                        // the answer contains "sudo: sorry", lanbevel-sudo is installed for this
                        // run and removed in the finally below, even when apt-get throws.
                        var sudoSetEnvAllowed = !aptGetHelpOutput.Contains("sudo: sorry");
                        if (!sudoSetEnvAllowed) await InstallLanbevelSudoAsync();

                        try
                        {
                            // execute apt-get command
                            progressCallback($"Executing apt-get {AptGetCommand}...");
                            await SshConnection.Instance.RunCommandViaShellStreamAsync($"export DEBIAN_FRONTEND=noninteractive; " +
                                $"{sudo}apt-get {aptGetArguments} {aptGetOptions} {AptGetCommand}", token, progressCallback);
                        }
                        finally
                        {
                            if (!sudoSetEnvAllowed) await RemoveLanbevelSudoAsync();
                        }

                        // The finished message is skipped after cancellation, but the package text
                        // is still returned.
                        if (!token.IsCancellationRequested) progressCallback($"apt-get {AptGetCommand} finished");
                    }
                    return textToBeInstalled;
                }
                catch (Exception e)
                {
                    progressCallback(e.Message);
                    Log.Exception(null, e);
                    return null;
                }
            }
            finally
            {
                // stop proxy
                await HttpProxy.StopLocalHttpProxyAsync();
                // stop port forwarding
                await SshConnection.Instance.StopPortForwardingAsync(httpProxyForwardedPort);
            }
        }

        /// <summary>
        /// Starts at 45054 and steps up one port at a time while the port is a local active TCP
        /// listener or is listening on the remote host; e.g. 45054 taken locally gives 45055. The
        /// same number then serves both the local proxy and the remote forwarded port.
        /// </summary>
        private static async Task<int> StartHttpProxyAndSshPortForwardingAsync(int startPort = 45054)
        {
            var listeners = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
            while (listeners.Any(item => { return item.Port == startPort; }) || await Process.IsPortActiveAsync(startPort))
            {
                startPort++;
            }
            // start proxy
            await HttpProxy.StartLocalHttpProxyAsync(startPort);
            // start port forwarding
            await SshConnection.Instance.StopPortForwardingAsync(httpProxyForwardedPort);
            // The previous forwarding is stopped just before this, so the field holds only the
            // newest one.
            httpProxyForwardedPort = await SshConnection.Instance.AddForwardedPortRemoteAsync((uint)startPort);
            return startPort;
        }

        public static async Task<bool> UpgradeWheezyToJessieAsync(CancellationToken token, Action<string> progressCallback)
        {
            return await DebianDistUpgradeAsync(Distribution.DebianVersion.Wheezy, Distribution.DebianVersion.Jessie,
                                                token, progressCallback);
        }

        public static async Task<bool> UpgradeJessieToStretchAsync(CancellationToken token, Action<string> progressCallback)
        {
            return await DebianDistUpgradeAsync(Distribution.DebianVersion.Jessie, Distribution.DebianVersion.Stretch,
                                                token, progressCallback);
        }

        /// <summary>
        /// Runs update, upgrade and dist-upgrade on the current release, rewrites sources.list,
        /// then runs the three again on the new release. Returns false when there is no connection,
        /// the starting release is wrong, an apt-get step returns null, or cancellation is seen
        /// after any step but the last.
        /// </summary>
        private static async Task<bool> DebianDistUpgradeAsync(Distribution.DebianVersion fromVersion, Distribution.DebianVersion toVersion,
            CancellationToken token, Action<string> progressCallback)
        {
            if (!SshConnection.Instance.isConnected)
            {
                progressCallback("No connection");
                return false;
            }

            var currentVersion = await Distribution.GetDistributionAsync(false);
            // Refuses to start unless the host already runs fromVersion.
            if (!currentVersion.IsDebian(fromVersion))
            {
                progressCallback("wrong version");
                return false;
            }

            // apt-get update
            if (await RunAptGetCommandViaProxyAsync("update", token, false, progressCallback) == null) return false;
            if (token.IsCancellationRequested)
            {
                progressCallback("Cancelled");
                return false;
            }

            // apt-get upgrade
            if (await RunAptGetCommandViaProxyAsync("upgrade", token, false, progressCallback) == null) return false;
            if (token.IsCancellationRequested)
            {
                progressCallback("Cancelled");
                return false;
            }

            // apt-get dist-upgrade
            if (await RunAptGetCommandViaProxyAsync("dist-upgrade", token, false, progressCallback) == null) return false;
            if (token.IsCancellationRequested)
            {
                progressCallback("Cancelled");
                return false;
            }

            // Replaces every occurrence of the lower-case release name; e.g. Jessie to Stretch
            // gives s/jessie/stretch/g. The sed result is not checked.
            await SshConnection.Instance.RunCommandAsync($"{LinuxHelper.Sudo}sed -i 's/{fromVersion.ToString().ToLowerInvariant()}/{toVersion.ToString().ToLowerInvariant()}/g' /etc/apt/sources.list");

            // apt-get update
            if (await RunAptGetCommandViaProxyAsync("update", token, false, progressCallback) == null) return false;
            if (token.IsCancellationRequested)
            {
                progressCallback("Cancelled");
                return false;
            }

            // apt-get upgrade
            if (await RunAptGetCommandViaProxyAsync("upgrade", token, false, progressCallback) == null) return false;
            if (token.IsCancellationRequested)
            {
                progressCallback("Cancelled");
                return false;
            }

            // apt-get dist-upgrade
            if (await RunAptGetCommandViaProxyAsync("dist-upgrade", token, false, progressCallback) == null) return false;

            // Once the final dist-upgrade has run, success is decided by the release reported after it.
            var newVersion = await Distribution.GetDistributionAsync(true);
            return newVersion.IsDebian(toVersion);
        }
    }
}
