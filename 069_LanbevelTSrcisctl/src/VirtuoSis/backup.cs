/*
 * Creates and restores VirtuoSIS backup archives on a remote host reached through the shared SSH
 * connection. On version 7 or later BackupAsync calls cis-ctl backup; otherwise it runs
 * Script.BackupScript and adds an installed-apps list to the downloaded zip. RestoreAsync
 * validates or builds a local zip and may rewrite master.settings inside a copy. It then uploads
 * the archive and either calls cis-ctl restore or stops the service and unpacks the files itself.
 * Both methods first make sure zip tools exist, and the legacy restore calls BackupAsync in auto
 * mode before overwriting anything.
 */
using Lanbevel.Support.Logging;
using Lanbevel.TS.rcis_ctl.Debian;
using Ionic.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.IO;
using System.Reflection;

namespace Lanbevel.TS.rcis_ctl.VirtuoSis
{
    public static class Backup
    {
        /// <summary>
        /// Returns false when the service is not active on the cis-ctl path, when cis-ctl reports
        /// failure, or when a requested download fails; with an empty zipFile nothing is
        /// downloaded.
        /// </summary>
        public static async Task<bool> BackupAsync(string zipFile, Action<string> progress, bool AutoBackup = false, bool ForceV1Backup = false)
        {
            if (!String.IsNullOrEmpty(zipFile) && !zipFile.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
                progress("Warning: local file extension is not .zip");

            if (!String.IsNullOrEmpty(zipFile))
                progress("Creating backup...");
            else
                progress("Creating backup in home directory...");

            await CheckForMissingZipPackagesAsync();

            string remoteFile = "/tmp/rcis-ctl-backup.zip";
            string appsList = String.Empty;

            if(await Version.IsVirtuoSisGreaterEqualSevenAsync() && !ForceV1Backup)
            {
                if (!await Service.VirtuoSis.IsInStateAsync(Service.State.Active))
                {
                    progress("VirtuoSIS service needs to be running in order to create a backup");
                    return false;
                }

                // stderr is merged into the output and the marker is echoed only when cis-ctl
                // exits with status zero, so a missing marker means failure and the output holds
                // its messages.
                string output = await SshConnection.Instance.RunCommandAsync($"cis-ctl backup -f {remoteFile} 2>&1 && echo TrUe", 3600 * 1000);
                if (!output.Contains("TrUe"))
                {
                    progress($"Backup failed: {output}");
                    return false;
                }
            }
            else
            {
                // The script echoes its archive path before doing any work, so the returned output
                // serves as the remote file name.
                remoteFile = await SshConnection.Instance.RunCommandAsync(Script.BackupScript, 3600 * 1000);

                var csapps = await CsApp.GetCsApps();
                if (csapps.Count > 0)
                {
                    var csappsJsonArr = new JArray();
                    foreach (var csapp in csapps)
                    {
                        var csappJson = new JObject(new JProperty("name", csapp.Name), new JProperty("version", csapp.Version), new JProperty("package", csapp.PackageName));
                        csappsJsonArr.Add(csappJson);
                    }
                    // The wrapper object is built around the compact array; one app gives
                    // {"apps":[{"name":...,"version":...,"package":...}]}. With no apps, appsList
                    // stays empty and no apps.json is added.
                    appsList = $"{{\"apps\":{csappsJsonArr.ToString(Newtonsoft.Json.Formatting.None)}}}";
                }
            }

            bool downloaded = true;
            // With an empty zipFile, downloaded stays true, so only a real download can fail the
            // backup here.
            if (!String.IsNullOrEmpty(zipFile))
            {
                // The app list and comment are added only after a successful download. A failed
                // download is reported and the backup fails.
                downloaded = await SshConnection.Instance.DownloadFileAsync(remoteFile, zipFile, showProgress: false, progress: progress);
                if (downloaded)
                {
                    if (!String.IsNullOrEmpty(appsList))
                        await ZipHelper.AddTextFileToZipAsync(zipFile, "apps/apps.json", appsList, false);
                    await ZipHelper.AddCommentToZipAsync(zipFile, $"Backup created using rcis-ctl {FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion}");
                }
            }
            // Auto mode keeps the archive on the remote host instead of leaving it in /tmp.
            if (AutoBackup)
            {
                string homeDir = await SshConnection.Instance.RunCommandAsync("echo $HOME", -1);
                await SshConnection.Instance.RunCommandAsync($"mkdir -p {homeDir}/rcis-ctl-backups/", -1);
                await SshConnection.Instance.RunCommandAsync($"mv {remoteFile} {homeDir}/rcis-ctl-backups/backup_{LinuxHelper.CreateTimeStampIso8601()}.zip", -1);
                // ls -r lists names in reverse order and tail -n +21 prints from the 21st name on,
                // so the first 20 are kept and the rest are deleted; with 23 backups, three names
                // are removed.
                string allZips = await SshConnection.Instance.RunCommandAsync($"ls -r -1 {homeDir}/rcis-ctl-backups | tail -n +21", -1);
                foreach (var zip in Regex.Split(allZips, "\n"))
                    await SshConnection.Instance.RunCommandAsync($"rm {homeDir}/rcis-ctl-backups/{zip}", -1);
            }
            else
            {
                // Outside auto mode the archive stays in /tmp and is made writable for all users.
                await SshConnection.Instance.RunCommandAsync($"chmod a+w {remoteFile}", -1);
            }

            // A failed download is reported only after the remote archive has been moved or made
            // writable.
            if (!downloaded)
            {
                progress("Backup failed: download of the backup file failed");
                return false;
            }
            progress("Backup successful");

            return true;
        }

        /// <summary>
        /// Accepts either a .zip file or a directory of backup files; returns false on any failed
        /// check, failed upload, failed cis-ctl run or exception.
        /// </summary>
        public static async Task<bool> RestoreAsync(string directoryOrZipFile, Action<string> progress, bool RestoreWithLicenseFiles = false, bool SkipAutoBackup = false)
        {
            progress("Preparing restore...");

            var localTemp = await TempDirectory.MakeLocalAsync();
            var remoteTemp = await TempDirectory.MakeRemoteAsync();
            var sudoInstalled = false;

            try
            {
                await CheckForMissingZipPackagesAsync();

                // A path without .zip counts as a directory; it needs at least two .flash files or
                // at least two files whose names start with master, and it is zipped into the
                // local temp directory.
                if (!directoryOrZipFile.EndsWith(".zip", StringComparison.CurrentCultureIgnoreCase))
                {
                    var dirInfo = new DirectoryInfo(directoryOrZipFile);
                    if (dirInfo.GetFiles("*.flash").Length < 2 && dirInfo.GetFiles("master*").Length < 2)
                    {
                        progress("Directory does not contain valid backup files");
                        return false;
                    }
                    progress("Zipping directory...");
                    directoryOrZipFile = Path.Combine(localTemp.FullName, "rcis-ctl-backup.zip");
                    await ZipHelper.AddDirectoryToZipAsync(directoryOrZipFile, dirInfo.FullName);
                }

                // Also catches a .zip path that does not exist.
                if (!File.Exists(directoryOrZipFile))
                {
                    progress("File not found");
                    return false;
                }

                if (!await ZipHelper.IsZipFileAsync(directoryOrZipFile, progress)) return false;

                // An archive that cannot be opened without a password but opens with the alternate
                // one is extracted into the local temp directory and repacked from those files.
                if (!ZipFile.CheckZipPassword(directoryOrZipFile, String.Empty) && ZipFile.CheckZipPassword(directoryOrZipFile, "password"))
                {
                    // Weird case, but it might happen
                    string directoryOrZipFileMod = Path.Combine(localTemp.FullName, "rcis-ctl-backup-pwd-mod.zip");
                    await ZipHelper.ExtractFilesFromZipAsync(directoryOrZipFile, localTemp.FullName, "password", temp => { });
                    await ZipHelper.AddDirectoryToZipAsync(directoryOrZipFileMod, localTemp.FullName);
                    directoryOrZipFile = directoryOrZipFileMod;
                }

                var lanbevelsis = await Version.GetLanbevelSisPackageInfoAsync();

                // Stays at 1 when master.settings cannot be read; it only lengthens the wait after
                // a cis-ctl restore.
                int instanceCount = 1;
                try
                {
                    // master.settings inside the backup is protected with the "lanbevel" password.
                    // If parsing fails, the error is logged, instanceCount stays at 1 and the
                    // restore continues.
                    string settingsStr = await ZipHelper.ReadTextFileFromZipAsync(directoryOrZipFile, "master.settings", "lanbevel");
                    JObject mastersettings = JObject.Parse(settingsStr);
                    instanceCount = mastersettings["instances"].Count();

                    // Remove tagged slots for VirtuoSIS installations older than 6.0
                    if (await lanbevelsis.CompareVersionAsync("lt", "6.0"))
                    {
                        // Slots are collected first and removed after the loops, because removing
                        // tokens while enumerating the same container breaks the enumeration.
                        var tagsToRem = new List<JToken>();
                        foreach (var instance in mastersettings["instances"])
                        {
                            // Each instance is read through its first child token, whose slots
                            // array is scanned for string tags.
                            foreach (var slot in instance.First["slots"])
                            {
                                if (slot["tag"].Type == JTokenType.String)
                                    tagsToRem.Add(slot);
                            }
                        }
                        if (tagsToRem.Count > 0)
                        {
                            foreach (var tag in tagsToRem)
                                tag.Remove();

                            string directoryOrZipFileMod = Path.Combine(localTemp.FullName, "rcis-ctl-backup-mod.zip");
                            // The edit goes into a copy in the local temp directory, so the
                            // caller's zip file is left unchanged.
                            File.Copy(directoryOrZipFile, directoryOrZipFileMod);
                            await ZipHelper.AddTextFileToZipAsync(directoryOrZipFileMod, "master.settings",
                                JsonConvert.SerializeObject(mastersettings), true);
                            directoryOrZipFile = directoryOrZipFileMod;
                        }
                    }
                }
                catch (Exception ex) { Log.Exception(null, ex); }

                // Checks the final archive, which may be the rebuilt or the modified copy.
                using (ZipFile zip = ZipFile.Read(directoryOrZipFile))
                {
                    zip.Password = "lanbevel";
                    // Applies the same rule as the directory check: at least two .flash entries or
                    // at least two entries starting with master.
                    if (zip.Entries.Count(x => x.FileName.EndsWith(".flash")) < 2 && zip.Entries.Count(x => x.FileName.StartsWith("master")) < 2)
                    {
                        progress("zip does not contain valid backup files");
                        return false;
                    }

                    if (await Version.IsVirtuoSisGreaterEqualSevenAsync())
                    {
                        if (!await Service.VirtuoSis.IsInStateAsync(Service.State.Active))
                        {
                            progress("VirtuoSIS service needs to be running in order to restore a backup");
                            return false;
                        }

                        // An upload failure returns false; the finally block still removes the
                        // temp directories.
                        if (!await SshConnection.Instance.UploadFileAsync(
                            new FileInfo(directoryOrZipFile), remoteTemp.FullName, progress))
                            return false;

                        progress("Restoring backup...");
                        string command = "restore";
                        // With both flags set, the command becomes "restore --with-licenses
                        // --skip-auto-backup".
                        command += RestoreWithLicenseFiles ? " --with-licenses" : String.Empty;
                        command += SkipAutoBackup ? " --skip-auto-backup" : String.Empty;
                        string output = await SshConnection.Instance.RunCommandAsync(
                            $"cis-ctl {command} \"{remoteTemp.FullName}/{EscapeForDoubleQuotes(Path.GetFileName(directoryOrZipFile))}\" 2>&1 && echo TrUe"
                            , 3600 * 1000);
                        if (!output.Contains("TrUe"))
                        {
                            progress($"Restore failed: {output}");
                            return false;
                        }
                        // Waits 5 s plus 3 s per instance; with three instances that is 5000 + 3 *
                        // 3000 = 14000 ms.
                        await Task.Delay(5000 + instanceCount * 3000);

                        // Reports the cis-ctl output up to the line that holds the success marker.
                        progress(output.Substring(0, output.IndexOf("\nTrUe")));
                    }
                    else
                    {
                        // Legacy path: unless skipped, the current state is first saved in the
                        // remote home directory through BackupAsync in auto mode, without any
                        // download.
                        if (!SkipAutoBackup &&
                            !await BackupAsync(String.Empty, progress, AutoBackup: true))
                        {
                            progress("Backup before restored failed");
                            return false;
                        }

                        if (!await SshConnection.Instance.UploadFileAsync(
                            new FileInfo(directoryOrZipFile), remoteTemp.FullName, progress))
                            return false;

                        progress("Stopping VirtuoSIS...");
                        await Service.VirtuoSis.ControlStatusAsync(Service.Command.Stop);
                        // Stop is sent once, then up to five more times while a cis-master process
                        // is still found.
                        int MaxRetries = 5;
                        bool isRunning = await Debian.Process.IsRunningAsync("cis-master");
                        while (isRunning && MaxRetries > 0)
                        {
                            progress($"VirtuoSIS still running; try stopping again...");
                            await Service.VirtuoSis.ControlStatusAsync(Service.Command.Stop);
                            isRunning = await Debian.Process.IsRunningAsync("cis-master");
                            MaxRetries--;
                        }
                        if (isRunning)
                        {
                            progress($"VirtuoSIS still running; Restore failed");
                            return false;
                        }

                        // The lanbevel sudo setup is installed here and removed below, or in the
                        // finally block when an exception comes in between.
                        await Packaging.InstallLanbevelSudoAsync();
                        // Set right after the install so the finally block removes the sudo setup
                        // if a later step throws.
                        sudoInstalled = true;

                        // remove existing, ignore errors
                        await SshConnection.Instance.RunCommandAsync($"{LinuxHelper.Sudo}rm {CsApp.VirtuoSisAppDirectory}/config/* ; sync", -1);
                        // Old databases and app configs are deleted so no stale files remain
                        // beside the restored ones; the ';' lets sync run even when rm finds
                        // nothing.
                        await SshConnection.Instance.RunCommandAsync($"{LinuxHelper.Sudo}rm /var/lib/lanbevel-sis/*.flash ; sync", -1);

                        progress("Restoring backup...");
                        // The unzip options are: -q for quiet output, -j to drop stored folder
                        // paths so entries land directly in the -d directory, -o to overwrite
                        // without asking, and -P for the archive password.
                        var unzip = $"{LinuxHelper.Sudo}unzip -q -j -o -P lanbevel \"{remoteTemp.FullName}/{EscapeForDoubleQuotes(Path.GetFileName(directoryOrZipFile))}\"";
                        // extract dbs
                        await SshConnection.Instance.RunCommandAsync($"{unzip} \"*.flash\" -d /var/lib/lanbevel-sis", 3600 * 1000);
                        if (RestoreWithLicenseFiles)
                        {
                            await SshConnection.Instance.RunCommandAsync($"{unzip} \"*master*\" -d /var/lib/lanbevel-sis", 3600 * 1000);
                        }
                        else
                        {
                            // The rm above leaves master files in place, so excluding
                            // master.license* keeps the host's current license files.
                            await SshConnection.Instance.RunCommandAsync($"{unzip} \"*master*\" -x \"*master.license*\" -d /var/lib/lanbevel-sis", 3600 * 1000);
                        }
                        // Restored files are handed to the service user, since sudo unzip creates
                        // them with other ownership.
                        await SshConnection.Instance.RunCommandAsync($"{LinuxHelper.Sudo}chown lanbevel-sis: /var/lib/lanbevel-sis/* ; sync", -1);

                        // extract csapp configs
                        if (zip.Entries.Count(x => !x.IsDirectory && x.FileName.StartsWith("apps/config/")) > 0)
                        {
                            progress("Restoring csapps configuration...");
                            await SshConnection.Instance.RunCommandAsync($"{LinuxHelper.Sudo}mkdir -p {CsApp.VirtuoSisAppDirectory}", -1);
                            await SshConnection.Instance.RunCommandAsync($"{LinuxHelper.Sudo}mkdir -p {CsApp.VirtuoSisAppDirectory}/config", -1);
                            await SshConnection.Instance.RunCommandAsync($"{LinuxHelper.Sudo}chown lanbevel: {CsApp.VirtuoSisAppDirectory}/config", -1);
                            // Config is made writable by its owner and group, not by others.
                            await SshConnection.Instance.RunCommandAsync($"{LinuxHelper.Sudo}chmod 775 {CsApp.VirtuoSisAppDirectory}/config", -1);
                            // Because of -j, files from nested folders under apps/config are
                            // flattened into the single target directory.
                            await SshConnection.Instance.RunCommandAsync($"{unzip} \"*apps/config/*\" -d /usr/lib/i386-linux-gnu/lanbevel-sis/apps/config", 3600 * 1000);
                            await SshConnection.Instance.RunCommandAsync($"{LinuxHelper.Sudo}chown lanbevel: {CsApp.VirtuoSisAppDirectory}/config/* ; sync", -1);
                        }

                        await Packaging.RemoveLanbevelSudoAsync();
                        // Cleared after the removal so the finally block does not remove the sudo
                        // setup a second time.
                        sudoInstalled = false;

                        progress("Starting VirtuoSIS again...");
                        await Service.VirtuoSis.ControlStatusAsync(Service.Command.Start);
                        progress("Restore successful");
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception ends the restore with false after being reported and logged.
                progress($"Restore failed: {ex.Message}");
                Log.Exception(null, ex);
                return false;
            }
            finally
            {
                // Runs on every exit from the try block, including the early returns, and removes
                // both temp directories.
                if (sudoInstalled) await Packaging.RemoveLanbevelSudoAsync();
                await localTemp.RemoveAsync();
                await remoteTemp.RemoveAsync();
            }
        }

        /// <summary>
        /// Backslash-escapes ", \, $ and `, the characters that keep a special meaning inside shell
        /// double quotes; for example a$b.zip becomes a\$b.zip.
        /// </summary>
        private static string EscapeForDoubleQuotes(string value)
        {
            return Regex.Replace(value, "([\"\\\\$`])", "\\$1");
        }

        /// <summary>
        /// Only on Debian Wheezy, zip and unzip are each installed separately from .deb files
        /// stored next to the running assembly when the package is missing.
        /// </summary>
        private static async Task CheckForMissingZipPackagesAsync()
        {
            if ((await Distribution.GetDistributionAsync()).IsDebian(Distribution.DebianVersion.Wheezy))
            {
                if (!(await Packaging.GetPackageInfoAsync("zip")).IsInstalled)
                    await Packaging.InstallDebianPackagesViaDpkgAsync(
                        new List<FileInfo>() { new FileInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "zip_3.0-6_i386.deb")) }, default, s => { });
                if (!(await Packaging.GetPackageInfoAsync("unzip")).IsInstalled)
                    await Packaging.InstallDebianPackagesViaDpkgAsync(
                        new List<FileInfo>() { new FileInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "unzip_6.0-8+deb7u6_i386.deb")) }, default, s => { });
            }
        }
    }
}
