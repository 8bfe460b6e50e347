/*
 * Integration tests run the command-line tool against a local SSH box, which a collection fixture
 * starts once through its stop and start scripts and stops after the last test. All tests share
 * that box and its folder as state. They write files under the folder to set up a case, run a
 * command, and read files back to check the effect. Commands run in one of two ways: in-process
 * through ProgramConsole.Run with Console.Out captured, or as the built executable inside a pseudo
 * terminal that waits for prompts and types answers. The box is not reset between tests, so each
 * test sets the state it depends on, and some restore what they change.
 */
using Ionic.Zip;
using Lanbevel.Support.NetworkUtils;
using Lanbevel.TS.rcis_ctl;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// Starts a fresh stand-in VirtuoSis box (stubs/VirtuoSis/start.sh, needs root) on its own
    /// port, user and folder, so it does not meet a box started by hand.
    /// </summary>
    public class VirtuoSisBox : IDisposable
    {
        /// <summary>
        /// The scripts receive these as environment variables, and the tests read the box's files
        /// under Dir through State.
        /// </summary>
        public const string User = "vsboxtest", Password = "vsboxtest-pw", Dir = "/tmp/virtuosis-box-test";
        public const int Port = 2122;

        /// <summary>
        /// Stopping first ends any box left from an earlier run, since stop.sh gets the same port
        /// and folder. Deleting Dir before start.sh makes the new box begin with empty state.
        /// </summary>
        public VirtuoSisBox()
        {
            Box("stop.sh");
            if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
            Box("start.sh");
        }

        /// <summary>
        /// xUnit calls this once, after the last test of the collection, because the box is a
        /// collection fixture.
        /// </summary>
        public void Dispose() => Box("stop.sh");

        private static void Box(string script)
        {
            // Walks up from the test output folder, one parent at a time, until a folder holds the
            // start script. The scripts are then run from that folder.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs/VirtuoSis/start.sh"))) dir = Path.GetDirectoryName(dir);
            RcisCtlTests.Sh($"VIRTUOSIS_PORT={Port} VIRTUOSIS_DIR={Dir} VIRTUOSIS_USER={User} VIRTUOSIS_PASSWORD={Password} bash {dir}/stubs/VirtuoSis/{script}");
        }
    }

    [CollectionDefinition("rcis_ctl", DisableParallelization = true)]
    public class RcisCtlCollection : ICollectionFixture<VirtuoSisBox> { }

    [Collection("rcis_ctl")]
    public class RcisCtlTests
    {
        private static readonly string Host = $"127.0.0.1:{VirtuoSisBox.Port}";

        /// <summary>
        /// The cis-cct test writes ~/vs/cis-cct.runs on the box and reads it back here, so the box
        /// user's ~/vs appears under Dir/home/vs.
        /// </summary>
        private static string State(string file) => Path.Combine(VirtuoSisBox.Dir, "home/vs", file);

        internal static string Sh(string command)
        {
            // The command is placed inside double quotes after -c, and only standard output is
            // redirected.
            var psi = new ProcessStartInfo("bash", $"-c \"{command}\"") { UseShellExecute = false, RedirectStandardOutput = true };
            using (var p = Process.Start(psi))
            {
                // start.sh installs the SSH server on a machine that lacks it
                var output = p.StandardOutput.ReadToEndAsync();
                // 300000 ms is the 300 s named in the assert message.
                bool ended = p.WaitForExit(300000);
                if (!ended) p.Kill();
                // After a kill, ended is false, so the assert fails and reports the command text.
                // The exit code is never checked.
                Assert.True(ended && output.Wait(10000), command + " did not end within 300 s");
                return output.Result;
            }
        }

        /// <summary>ProgramConsole with the box credentials, as "rcis_ctl -u -p ARGS".</summary>
        private static string Run(params string[] args)
        {
            // Console.Out is process-wide, so this capture relies on the tests of this collection
            // running one at a time.
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            // The fixed credentials and "-t 10" come before the caller's arguments.
            // Timeout_EndsSilentConnection passes its own "-t 1" after them and expects the 1 s
            // limit.
            try { ProgramConsole.Run(new[] { "-u", VirtuoSisBox.User, "-p", VirtuoSisBox.Password, "-t", "10" }.Concat(args).ToArray()); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        /// <summary>
        /// rcis_ctl.exe with the box credentials in a pseudo terminal, for the jobs that need a
        /// console (window width, keys) or an entry assembly (temp folders), which the test host
        /// lacks. Each pair of strings waits for the first in the output, then types the second.
        /// </summary>
        private static string RunInTerminal(string args, params string[] waitThenType)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "rcis_ctl.exe");
            // script -qfec runs the command in a pseudo terminal, flushes output as it comes, and
            // returns the child's exit code; /dev/null discards the typescript. stty fixes the
            // size at 120 columns by 40 rows. args is pasted in unquoted, so callers quote it
            // themselves, as in '{Host};{Host}'.
            var psi = new ProcessStartInfo("script", $"-qfec \"stty cols 120 rows 40; mono '{exe}' -u {VirtuoSisBox.User} -p {VirtuoSisBox.Password} {args}\" /dev/null")
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            var output = new StringBuilder();
            using (var p = Process.Start(psi))
            {
                // Reads one char at a time so that prompts without a newline, such as "$ ", show
                // up at once. The lock is needed because the loop below reads the same builder.
                var reader = Task.Run(() => { int c; while ((c = p.StandardOutput.Read()) >= 0) lock (output) output.Append((char)c); });
                for (int i = 0; i < waitThenType.Length; i += 2)
                {
                    // Polls up to 300 times at 100 ms, about 30 s. If the text never appears, the
                    // answer is typed anyway.
                    for (int t = 0; t < 300; t++) { lock (output) if (output.ToString().Contains(waitThenType[i])) break; Thread.Sleep(100); }
                    // For example, Shell_RunsTypedCommands waits for "$ " and then types "echo
                    // $((6*7)); exit\n".
                    p.StandardInput.Write(waitThenType[i + 1]);
                    p.StandardInput.Flush();
                }
                // The whole run is given 60 s; a process killed at that point fails the assert.
                bool ended = p.WaitForExit(60000);
                if (!ended) p.Kill();
                Assert.True(ended);
                // The reader may still be draining after the process ends; it gets up to 5 s to
                // finish.
                reader.Wait(5000);
            }
            return output.ToString();
        }

        /// <summary>
        /// Builds a Debian package that holds only a control file, then zips it with a manifest.xml
        /// naming the file, package and version. For example, MakeGex("7.6.0") returns
        /// &lt;temp&gt;/gex-lanbevel-sis-7.6.0/lanbevel-sis.gex, which holds
        /// lanbevel-sis_7.6.0_all.deb. Each name and version pair gets its own folder.
        /// </summary>
        private static string MakeGex(string version, string name = "lanbevel-sis")
        {
            // CreateDirectory returns the DEBIAN folder, and Parent.Parent is the gex-name-version
            // folder above pkg.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), $"gex-{name}-{version}", "pkg", "DEBIAN")).Parent.Parent.FullName;
            File.WriteAllText($"{dir}/pkg/DEBIAN/control", $"Package: {name}\nVersion: {version}\nArchitecture: all\nMaintainer: tests <tests@example.invalid>\nDescription: test package\n");
            string deb = $"{name}_{version}_all.deb";
            Sh($"dpkg-deb --build {dir}/pkg {dir}/{deb}");
            using (var zip = new ZipFile())
            {
                // The empty folder name puts the .deb at the zip root, which matches the bare file
                // name in the manifest.
                zip.AddFile($"{dir}/{deb}", "");
                zip.AddEntry("manifest.xml", $"<root><package><file>{deb}</file><name>{name}</name><version>{version}</version></package></root>");
                zip.Save($"{dir}/{name}.gex");
            }
            return $"{dir}/{name}.gex";
        }

        [Fact]
        public void Help_ListsCommandsAndOptions()
        {
            string output = RunInTerminal("-h");
            Assert.Contains("Usage: rcis-ctl [OPTIONS] HOST COMMAND ARGUMENTS", output);
            Assert.Contains("--skip-auto-backup", output);
        }

        [Fact]
        public void Update_WithoutFile_SaysWhatIsMissing()
        {
            Assert.Equal("LOCAL-PATH-TO-GEX-FILE missing", Run(Host, "update").Trim());
        }

        [Fact]
        public void Version_PrintsInstalledVersion()
        {
            // The expected value comes from the box's package record, so it follows whatever
            // version earlier tests installed.
            Assert.Equal(File.ReadAllText(State("packages/lanbevel-sis")).Trim(), Run(Host, "version").Trim());
        }

        [Fact]
        public void MasterState_IsReadFromBox()
        {
            // Starts the service first, because another test may have left it inactive.
            Run(Host, "start");
            Assert.Equal("master (2 instances)", Run(Host, "master-state").Trim());
        }

        /// <summary>The box login, in place of the SIS master's fixed one that ConnectionDetails gives.</summary>
        private class BoxLogin : Lanbevel.Communication.MessageLayer.IConnectionDetails
        {
            public Lanbevel.Communication.Common.DataTypes.ConnectionDetailsServer GetConnectionDetailsServer() => new Lanbevel.Communication.Common.DataTypes.ConnectionDetailsServer("127.0.0.1", VirtuoSisBox.Port);
            public string GetUser() => VirtuoSisBox.User;
            public string GetPassword() => VirtuoSisBox.Password;
            public byte GetServerID() => 0;
        }

        [Fact]
        public void SshRequest_RunsItsCommandOnce()
        {
            // cis-cct, the SIS master's configuration service, as a stand-in that counts its runs.
            File.WriteAllText(Path.Combine(VirtuoSisBox.Dir, "bin/cis-cct"), "#!/bin/bash\necho \"$*\" >> ~/vs/cis-cct.runs\necho '{}'\n");
            // Makes the script executable and clears the run log, so the count starts at zero.
            Sh($"chmod 755 {VirtuoSisBox.Dir}/bin/cis-cct; rm -f {State("cis-cct.runs")}");
            string file = Path.GetTempFileName();
            var result = new Lanbevel.Communication.MessageLayer.SshDataTransport().Request(new BoxLogin(), Lanbevel.Communication.MessageLayer.DataTransportConstants.CisCctReadConfig, file);
            Assert.Equal(Lanbevel.Communication.MessageLayer.DataTransportResult.OkSsh, result);
            // A single "read-config" line shows the command ran exactly once, with that argument.
            Assert.Equal(new[] { "read-config" }, File.ReadAllLines(State("cis-cct.runs")));
        }

        [Fact]
        public void NetworkConfig_ListsAddresses()
        {
            Assert.Contains("lo: 127.0.0.1/8", Run(Host, "network-config"));
        }

        [Fact]
        public void NetworkInterfaces_KeepWholePrefix()
        {
            // The tool's shared SshConnection must be open before NetworkInterface.UpdateAsync can
            // read from the box. Disconnect in finally keeps it from staying open for later tests.
            Assert.Equal("Connected", SshConnection.Instance.Connect(Host, VirtuoSisBox.User, VirtuoSisBox.Password, "10"));
            try
            {
                Lanbevel.TS.rcis_ctl.Linux.NetworkInterface.UpdateAsync().Wait();
                var lo = Lanbevel.TS.rcis_ctl.Linux.NetworkInterface.Interfaces.Single(x => x.Name == "lo");
                Assert.Equal(new[] { "127.0.0.1/8" }, lo.Ipv4Addresses);
                Assert.Equal(new[] { "::1/128" }, lo.Ipv6Addresses);
            }
            finally { SshConnection.Instance.Disconnect(); }
        }

        [Fact]
        public void ClearPendingMacs_RunsThroughSudo()
        {
            // Three lines go in, so the message must count 3, and the file must be left empty.
            File.WriteAllText(State("data/pending-macs"), "00:00:00:00:00:01\n00:00:00:00:00:02\n00:00:00:00:00:03\n");
            Assert.Equal("3 pending MAC address(es) cleared", Run(Host, "clear-pending-macs").Trim());
            Assert.Equal("", File.ReadAllText(State("data/pending-macs")));
        }

        [Fact]
        public void Status_ShowsServiceState()
        {
            // The box keeps its raw state in this file; "inactive" must be shown as "Inactive".
            File.WriteAllText(State("service"), "inactive\n");
            Assert.Equal("Inactive", Run(Host, "status").Trim());
        }

        [Fact]
        public void StartStopRestart_ChangeServiceState()
        {
            Run(Host, "stop");
            Assert.Equal("inactive", File.ReadAllText(State("service")).Trim());
            // The upper-case "START" checks that command names are matched regardless of case.
            Run(Host, "START");
            Assert.Equal("active", File.ReadAllText(State("service")).Trim());
            // Stopping first means restart must bring the service back from inactive.
            Run(Host, "stop");
            Run(Host, "restart");
            Assert.Equal("active", File.ReadAllText(State("service")).Trim());
        }

        [Fact]
        public void Update_InstallsGexAndCsappPackages()
        {
            // Runs in a terminal because update needs temp folders. The output must include dpkg's
            // "Setting up" line.
            string output = RunInTerminal($"{Host} update {MakeGex("7.6.0")}");
            Assert.Contains("Setting up lanbevel-sis (7.6.0)", output);
            Assert.Equal("7.6.0", File.ReadAllText(State("packages/lanbevel-sis")).Trim());

            string csapp = Path.Combine(Path.GetTempPath(), "rcis-test.csapp");
            // Removes any archive left from an earlier run.
            File.Delete(csapp);
            // The .csapp is a password-protected zip holding two .gex archives, one per package
            // name.
            using (var zip = new ZipFile { Password = "<zip-password>" })
            {
                zip.AddFile(MakeGex("7.7.0"), "");
                zip.AddFile(MakeGex("1.0.0", "lanbevel-app"), "");
                zip.Save(csapp);
            }
            // 7.7.0 is newer than the 7.6.0 just installed, so the older-version refusal does not
            // apply.
            RunInTerminal($"{Host} update {csapp}");
            Assert.Equal("7.7.0", File.ReadAllText(State("packages/lanbevel-sis")).Trim());
            Assert.Equal("1.0.0", File.ReadAllText(State("packages/lanbevel-app")).Trim());
        }

        [Fact]
        public void Backup_DownloadsZipOfBoxData()
        {
            string zipFile = Path.Combine(Path.GetTempPath(), "rcis-test-backup.zip");
            Run(Host, "start");
            Assert.Contains("Backup successful", Run(Host, "backup", zipFile));
            using (var zip = ZipFile.Read(zipFile))
            {
                // Both the flash file and the settings file must be in the archive.
                Assert.True(zip.ContainsEntry("1.flash") && zip.ContainsEntry("master.settings"));
                Assert.StartsWith("Backup created using rcis-ctl", zip.Comment);
            }
        }

        [Fact]
        public void Backup_FailedDownloadIsNoSuccess()
        {
            // Deleting the folder leaves the backup target without a parent folder, so the
            // download must fail. The output must then report failure and no success.
            string dir = Path.Combine(Path.GetTempPath(), "rcis-test-no-such-folder");
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Run(Host, "start");
            string output = Run(Host, "backup", Path.Combine(dir, "backup.zip"));
            Assert.Contains("Backup failed", output);
            Assert.DoesNotContain("Backup successful", output);
        }

        [Fact]
        public void Restore_ZipThenDirectoryWithOptions()
        {
            // Each file holds "restored " plus its name, so every check can see which source it
            // came from.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rcis-test-restore")).FullName;
            foreach (string name in new[] { "1.flash", "2.flash", "master.license", "master.license.cisshf" })
                File.WriteAllText(Path.Combine(dir, name), "restored " + name);
            string zipFile = dir + ".zip";
            File.Delete(zipFile);
            // AddDirectory puts the four files at the zip root.
            using (var zip = new ZipFile()) { zip.AddDirectory(dir); zip.Save(zipFile); }
            Run(Host, "start");
            // Counts the box's automatic backups; the count is 0 while the folder does not exist.
            int autoBackups() => Directory.Exists(State("auto-backups")) ? Directory.GetFiles(State("auto-backups")).Length : 0;
            int before = autoBackups();

            // Restoring from the zip without options must restore the flash file, keep the old
            // license, and create exactly one automatic backup.
            RunInTerminal($"{Host} restore {zipFile}");
            Assert.Equal("restored 1.flash", File.ReadAllText(State("data/1.flash")));
            Assert.NotEqual("restored master.license", File.ReadAllText(State("data/master.license")));
            Assert.Equal(before + 1, autoBackups());

            // Restoring from the folder with both options must restore the license and create no
            // further automatic backup.
            RunInTerminal($"--with-licenses --skip-auto-backup {Host} restore {dir}");
            Assert.Equal("restored master.license", File.ReadAllText(State("data/master.license")));
            Assert.Equal(before + 1, autoBackups());
        }

        [Fact]
        public void Shell_RunsTypedCommands()
        {
            // Waits for the remote prompt, then types a command whose output, 42, can only come
            // from the remote shell, followed by exit.
            string output = RunInTerminal($"{Host} shell",
                "$ ", "echo $((6*7)); exit\n");
            Assert.Contains("42", output);
            Assert.Contains("Disconnected...", output);
        }

        [Fact]
        public void SeveralHosts_EachGetsTheCommand()
        {
            // Single quotes keep the ';' inside one HOST argument, so two hosts are given.
            string output = RunInTerminal($"'{Host};{Host}' network-config");
            // Split length minus 1 counts the matches: two matches give three pieces.
            Assert.Equal(2, output.Split(new[] { $"{VirtuoSisBox.User}@{Host}" }, StringSplitOptions.None).Length - 1);
            Assert.Equal(2, output.Split(new[] { "lo: 127.0.0.1/8" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void WrongPassword_IsAskedAgain()
        {
            // The caller's "-p wrong" comes after the fixed password. The test waits for the
            // password prompt and types the right one, ending it with "\r" as Enter in the
            // terminal.
            string output = RunInTerminal($"-p wrong {Host} network-config",
                "'s password: ", VirtuoSisBox.Password + "\r");
            Assert.Contains("lo: 127.0.0.1/8", output);
        }

        [Fact]
        public void Timeout_EndsSilentConnection()
        {
            // Port 0 lets the system choose a free port. The listener never accepts or answers, so
            // the tool gets no SSH reply and must end on its own timeout.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var watch = Stopwatch.StartNew();
                Assert.Contains("within 1 s", Run("-t", "1", $"127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}", "version"));
                // A finish under 5 s shows the 1 s limit was used, not the 10 s that Run passes
                // first.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(5));
            }
            finally { listener.Stop(); }
        }

        [Fact]
        public void AddToPathAndRemoveFromPath_EditMachinePath()
        {
            // Runs without a host. The test expects the assembly's folder to be in the machine
            // Path, read from the registry, after AddToPath and gone after RemoveFromPath.
            string dir = Path.GetDirectoryName(typeof(ProgramConsole).Assembly.Location);
            string path() => (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Environment").GetValue("Path");
            Run("AddToPath");
            Assert.Contains(dir, path());
            Run("RemoveFromPath");
            Assert.DoesNotContain(dir, path());
        }

        [Theory]
        [InlineData("10.10.0.1:17000", "10.10.0.1", 17000)]
        [InlineData("10.10.0.1", "10.10.0.1", 22)]
        [InlineData("fe80::1", "fe80::1", 22)]
        public void HostPort_IsSplitAtTheOnlyColon(string host, string name, int port)
        {
            Assert.Equal((name, port), NetworkUtils.SplitHostPort(host, 22));
        }

        [Fact]
        public void PlatformDetection_NeedsVirtuoSis32()
        {
            // Saves the installed version, writes 3.1.9, expects the refusal, and restores the
            // saved version in finally so later tests see the real one.
            string version = File.ReadAllText(State("packages/lanbevel-sis"));
            File.WriteAllText(State("packages/lanbevel-sis"), "3.1.9\n");
            try { Assert.Equal("Could not detect VirtuoSIS 3.2 or higher", Run(Host, "version").Trim()); }
            finally { File.WriteAllText(State("packages/lanbevel-sis"), version); }
        }

        [Fact]
        public void Update_OlderVersionIsRefused()
        {
            string version = File.ReadAllText(State("packages/lanbevel-sis"));
            // Relies on the installed version being above 7.0.1. The package record must be
            // unchanged afterwards.
            Assert.Contains("is older than the installed one", RunInTerminal($"{Host} update {MakeGex("7.0.1")}"));
            Assert.Equal(version, File.ReadAllText(State("packages/lanbevel-sis")));
        }
    }
}
