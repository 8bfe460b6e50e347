/*
 * Parses command-line options and positional arguments. It then either runs one remote command
 * against one or more hosts over the shared SSH connection, or, given a single argument, adds or
 * removes the executable's folder on the system path. Options set static fields before any host is
 * touched, so Connect and the command branch see the parsed username, password and timeout. Each
 * host is connected in turn through the SshConnection singleton, and a wrong password prompts on
 * the console and retries. Commands map either to a raw remote cis-ctl call or to the VirtuoSis
 * Service, Version and Backup helpers, whose async results are waited on synchronously.
 */
using Lanbevel.Support.Logging;
using Lanbevel.Support.NetworkUtils;
using Lanbevel.TS.rcis_ctl.Linux;
using Mono.Options;
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Lanbevel.TS.rcis_ctl
{
    class ProgramConsole
    {
        /// <summary>
        /// Defaults come from the SSH connection singleton; the -u and -p options overwrite them,
        /// and Connect can replace the password after a failed login.
        /// </summary>
        private static string username = SshConnection.Instance.VirtuoSisDefaultUsername;
        private static string password = SshConnection.Instance.VirtuoSisDefaultPassword;
        private static bool showHelp = false;
        private static bool pauseOnExit = false;
        private static bool updateAllowDowngrade = false;
        private static bool restoreWithLicense = false;
        private static bool restoreSkipAutoBackup = false;
        /// <summary>
        /// Kept as a string because it is passed unchanged to SshConnection.Connect; the -t option
        /// overwrites it.
        /// </summary>
        private static string sshTimeout = "5";

        /// <summary>
        /// Placeholders shown in the help text and in the "missing" messages when a command lacks
        /// its file argument.
        /// </summary>
        private const string helpStringGexFilePath = "LOCAL-PATH-TO-GEX-FILE";
        private const string helpStringRestoreFilePath = "LOCAL-PATH-TO-BACKUP-ZIPFILE-OR-FOLDER";
        private const string helpStringZipFilePath = "LOCAL-PATH-TO-ZIP-FILE";

        /// <summary>
        /// Runs the whole command line: parse, dispatch on how many positional arguments remain,
        /// then pause and disconnect. Only the host branch reaches the final pause and disconnect;
        /// help, path edits and unknown commands return early.
        /// </summary>
        public static void Run(string[] args)
        {
            Log.Info(null, "Starting...");
            // Options without '=' pass a non-null value only when present, so "v != null" turns
            // presence into true; options with '=' require a value.
            OptionSet optionSet = new OptionSet()
            {
                { "u|user=", "username", v => username = v },
                { "p|pass=", "password", v => password = v },
                { "t|timeout=", "timeout for ssh connection", v => sshTimeout = v },
                { "allow-downgrade", "allows downgrading VirtuoSIS (from v6.0 onwards)", v => updateAllowDowngrade = v != null },
                { "with-licenses", "restore with licenses", v => restoreWithLicense = v != null },
                { "skip-auto-backup", "skip auto backup before restore", v => restoreSkipAutoBackup = v != null },
                { "pause", "pause on exit", v => pauseOnExit = v != null },
                { "h|help", "show this message and exit", v => showHelp = v != null }
            };

            List<string> extra;
            try
            {
                // Parse returns the arguments it did not recognise as options, in order: HOST,
                // COMMAND, then an optional file path.
                extra = optionSet.Parse(args);
            }
            catch (OptionException)
            {
                ShowHelp(optionSet);
                return;
            }

            if (showHelp)
            {
                ShowHelp(optionSet);
                return;
            }

            // Two or more positional arguments mean HOST COMMAND [ARG]; exactly one is a local
            // path command; none shows help.
            if (extra.Count > 1)
            {
                List<string> hosts = new List<string>();
                if (extra[0].IndexOf(',') > 0)
                    hosts.AddRange(extra[0].Split(','));
                else
                    hosts.AddRange(extra[0].Split(';'));

                foreach (string host in hosts)
                {
                    // With several hosts, each host's output starts with a full-width rule and a
                    // right-aligned user@host header, so the results can be told apart.
                    if (hosts.Count > 1)
                    {
                        Console.WriteLine(string.Empty.PadLeft(Console.WindowWidth - 1, '_'));
                        Console.WriteLine((username + "@" + host).PadLeft(Console.WindowWidth - 1));
                    }
                    // A host that fails to connect or is not detected as VirtuoSis is skipped
                    // after Connect prints its reason.
                    if (Connect(host))
                    {
                        // Progress lines containing '%' overwrite the same console line using a
                        // carriage return. The flag makes the next ordinary message start on a
                        // fresh line instead of after the percentage.
                        bool lastStringContainedPercent = false;
                        Action<string> progress = s => {
                            if (s.Contains("%")) {
                                Console.Write("\r" + s);
                                lastStringContainedPercent = true;
                            }
                            else
                            {
                                if (lastStringContainedPercent)
                                {
                                    lastStringContainedPercent = false;
                                    Console.WriteLine();
                                }
                                Console.WriteLine(s);
                            }
                        };
                        // The command is matched case-insensitively, and the same command runs
                        // against every host in the list.
                        switch (extra[1].ToLower())
                        {
                            // These queries are forwarded to the remote cis-ctl under the lowered
                            // command name, and its output is printed.
                            case "master-state":
                            case "version":
                            case "network-config":
                                Console.WriteLine(SshConnection.Instance.RunCommand(
                                    string.Format("cis-ctl {0}", extra[1].ToLower())));
                                break;

                            // Same forwarding as above, but the remote command is prefixed with
                            // LinuxHelper.Sudo.
                            case "clear-pending-macs":
                                Console.WriteLine(SshConnection.Instance.RunCommand(
                                    string.Format("{0}cis-ctl {1}", LinuxHelper.Sudo, extra[1].ToLower())));
                                break;

                            // Uses the Service helper rather than cis-ctl and prints the
                            // title-cased state text that GetStatusAsync returns.
                            case "status":
                                Console.WriteLine(VirtuoSis.Service.VirtuoSis.GetStatusAsync().Result);
                                break;

                            // Enum.Parse with ignoreCase maps "start", "stop" or "restart" to
                            // Service.Command; the case labels guarantee that the parse succeeds.
                            case "start":
                            case "stop":
                            case "restart":
                                VirtuoSis.Service.VirtuoSis.ControlStatusAsync(
                                    (VirtuoSis.Service.Command)Enum.Parse(typeof(VirtuoSis.Service.Command), extra[1], true)).Wait();
                                break;

                            // Update, backup and restore all need a local path as the third
                            // positional argument. Without it, only a "missing" message is printed
                            // and the loop moves on to the next host.
                            case "update":
                                if (extra.Count > 2)
                                {
                                    VirtuoSis.Version.UpdateAsync(extra[2], progress, updateAllowDowngrade).Wait();
                                }
                                else
                                {
                                    Console.WriteLine(string.Format("{0} missing", helpStringGexFilePath));
                                }
                                break;

                            case "backup":
                                if (extra.Count > 2)
                                    VirtuoSis.Backup.BackupAsync(extra[2], progress).Wait();
                                else
                                    Console.WriteLine(string.Format("{0} missing", helpStringZipFilePath));
                                break;

                            case "restore":
                                if (extra.Count > 2)
                                    VirtuoSis.Backup.RestoreAsync(extra[2], progress, restoreWithLicense, restoreSkipAutoBackup).Wait();
                                else
                                    Console.WriteLine(string.Format("{0} missing", helpStringRestoreFilePath));
                                break;

                            // Interactive shell. The event is signalled either by Ctrl+C or by the
                            // remote side stopping the shell, and this thread waits on it.
                            case "shell":
                                var waitHandle = new ManualResetEvent(false);
                                Console.CancelKeyPress += (sender, eventArgs) => {
                                    // Cancel = true keeps the process running, so Ctrl+C ends the
                                    // session instead of the program.
                                    eventArgs.Cancel = true;
                                    waitHandle.Set();
                                };

                                // The raw standard streams are handed to the SSH shell, so the
                                // remote shell reads keystrokes from and writes output to the
                                // console directly.
                                Stream input = Console.OpenStandardInput();
                                Stream output = Console.OpenStandardOutput();

                                Shell shell = SshConnection.Instance.CreateShell(input, output, output);
                                shell.Stopped += (p, s) => {
                                    Console.WriteLine("\nDisconnected...");
                                    waitHandle.Set();
                                };

                                shell.Start();
                                // Blocks until either handler sets the event; Stop is then called
                                // even if the remote side has already ended the shell.
                                waitHandle.WaitOne();
                                shell.Stop();
                                break;

                            // An unknown command shows help and returns at once, skipping any
                            // remaining hosts and the final pause and disconnect.
                            default:
                                Console.WriteLine("Unknown COMMAND");
                                ShowHelp(optionSet);
                                return;
                        }
                    }
                }
                // Closing rule that matches the per-host headers.
                if (hosts.Count > 1)
                    Console.WriteLine(string.Empty.PadLeft(Console.WindowWidth - 1, '_'));
            }
            else if (extra.Count == 1)
            {
                // Location is the full path of the running assembly; cutting at the last separator
                // leaves its folder, e.g. C:\tools\rcis-ctl.exe becomes C:\tools.
                string directory = Assembly.GetExecutingAssembly().Location;
                directory = directory.Substring(0, directory.LastIndexOf(Path.DirectorySeparatorChar));

                // The path commands are compared exactly, so "addtopath" is not recognised and
                // falls through to help.
                if (extra[0].Equals("AddToPath"))
                {
                    RegistryHelper.AddToPath(directory, progress: p => {
                        Console.WriteLine(p);
                    });
                    return;
                }
                else if (extra[0].Equals("RemoveFromPath"))
                {
                    RegistryHelper.RemoveFromPath(directory, progress: p => {
                        Console.WriteLine(p);
                    });
                    return;
                }
                else
                {
                    ShowHelp(optionSet);
                    return;
                }
            }
            else
            {
                ShowHelp(optionSet);
                return;
            }
            // Reached only after the host loop. It pauses if --pause was given, then closes the
            // shared SSH connection.
            PauseOnExit();
            SshConnection.Instance.Disconnect();
        }

        /// <summary>
        /// Connects the singleton to one host and reports whether it can be used. The loop repeats
        /// only when the result is exactly "Wrong password", prompting for a new password each
        /// time. Any other result ends the loop, and only "Connected" on the VirtuoSis platform
        /// returns true.
        /// </summary>
        private static bool Connect(string host)
        {
            bool tryAgain = true;
            while (tryAgain)
            {
                string result = SshConnection.Instance.Connect(host, username, password, sshTimeout);
                tryAgain = result.Equals("Wrong password");
                if (tryAgain)
                {
                    // The new password replaces the static field, so later hosts in the same run
                    // try it first.
                    password = ReadPassword(username + "@" + host + "'s password");
                }
                else if (result.Equals("Connected"))
                {
                    if (SshConnection.Instance.Platform == LinuxPlatform.VirtuoSis)
                        return true;
                    else
                        Console.WriteLine("Could not detect VirtuoSIS 3.2 or higher");
                }
                else
                {
                    Console.WriteLine(result);
                }
            }
            return false;
        }

        /// <summary>
        /// With --pause, drains pending keystrokes so a key pressed earlier cannot skip the prompt,
        /// then waits for one key.
        /// </summary>
        private static void PauseOnExit()
        {
            if (pauseOnExit)
            {
                while (Console.KeyAvailable)
                    Console.ReadKey(true);
                Console.WriteLine();
                Console.WriteLine("Press any key to exit...");
                Console.ReadKey();
            }
        }

        /// <summary>
        /// Reads a password key by key without echo, printing '*' for each character. Backspace
        /// removes the last character and erases one star with "\b \b"; on an empty buffer it does
        /// nothing. Enter ends input and is not added. Pending keys are drained first, so
        /// typed-ahead input is not taken as the password.
        /// </summary>
        private static string ReadPassword(string queryText)
        {
            string pw = string.Empty;
            while (Console.KeyAvailable)
                Console.ReadKey(true);
            Console.Write(queryText + ": ");
            ConsoleKeyInfo key;
            do
            {
                key = Console.ReadKey(true);
                if (key.Key != ConsoleKey.Backspace && key.Key != ConsoleKey.Enter)
                {
                    pw += key.KeyChar.ToString();
                    Console.Write("*");
                }
                else if (pw.Length > 0 && key.Key != ConsoleKey.Enter)
                {
                    pw = pw.Remove(pw.Length - 1);
                    Console.Write("\b \b");
                }
            } while (key.Key != ConsoleKey.Enter);
            Console.WriteLine();

            return pw;
        }

        /// <summary>
        /// Prints usage, the product version from the assembly's file version info, the command
        /// list, Mono.Options' option descriptions and examples, then honours --pause.
        /// </summary>
        private static void ShowHelp(OptionSet p)
        {
            string versionString = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
            Console.WriteLine("Usage: rcis-ctl [OPTIONS] HOST COMMAND ARGUMENTS");
            // Right-aligns the version to one column less than the console width, so the line does
            // not fill the last column.
            Console.WriteLine(string.Format("Version {0}", versionString).PadLeft(Console.WindowWidth - 1));
            Console.WriteLine("Valid commands are:");

            Console.WriteLine(string.Format("  update {0}", helpStringGexFilePath));
            Console.WriteLine("  version");
            Console.WriteLine(string.Format("  backup {0} (existing file will be overwritten!)", helpStringZipFilePath));
            Console.WriteLine(string.Format("  restore {0} (existing VirtuoSIS configuration will be overwritten!)", helpStringRestoreFilePath));
            Console.WriteLine("  start/stop/restart/status (lanbevel-sis service)");
            Console.WriteLine("  master-state");
            Console.WriteLine("  network-config");
            Console.WriteLine("  clear-pending-macs");

            Console.WriteLine();
            Console.WriteLine("Options:");
            p.WriteOptionDescriptions(Console.Out);

            Console.WriteLine();
            Console.WriteLine("Examples:");
            Console.WriteLine("  rcis-ctl 10.10.0.1 version");
            Console.WriteLine("  rcis-ctl 10.10.0.1:17000 version");
            Console.WriteLine("  rcis-ctl 10.10.0.1 update SIS.gex");
            Console.WriteLine("  rcis-ctl 10.10.0.1;10.10.0.2 update SIS.gex");
            Console.WriteLine("  rcis-ctl 10.10.0.1 backup my-backup.zip");
            Console.WriteLine("  rcis-ctl 10.10.0.1 restore mybackupfolder");
            Console.WriteLine("  rcis-ctl 10.10.0.1 restore my-backup.zip");

            PauseOnExit();
        }
    }
}
