/*
 * Lists app packages installed on the remote host by reading their manifest files over the shared
 * SSH connection. GetCsApps picks the app folder from the connection's detected platform and lists
 * the files matching the grep pattern. It then reads each file and turns it into a CsApp with
 * Parse. A manifest is text with one "key;value" pair per line.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Lanbevel.TS.rcis_ctl.VirtuoSis
{
    public class CsApp
    {
        /// <summary>
        /// Remote app folder for VirtuoSIS hosts; VoipServ hosts use the second folder.
        /// </summary>
        public static readonly string VirtuoSisAppDirectory = "/usr/lib/i386-linux-gnu/lanbevel-sis/apps";
        public static readonly string VoipServAppDirectory = "/media/storage/apps";

        public string Name { get; set; }
        public string PackageName { get; set; }
        public string ExecName { get; set; }
        public string Version { get; set; }
        public List<string> LogFilePath { get; set; }
        public string ConfigFilePath { get; set; }

        /// <summary>
        /// Returns an empty list when the folder is missing or the listing is empty. Otherwise it
        /// returns one CsApp per line of the listing, in listing order, read one file at a time.
        /// </summary>
        public static async Task<List<CsApp>> GetCsApps()
        {
            List<CsApp> apps = new List<CsApp>();
            string appDirectory = VirtuoSisAppDirectory;
            if (SshConnection.Instance.Platform == Linux.LinuxPlatform.VoipServ)
                appDirectory = VoipServAppDirectory;
            if (await SshConnection.Instance.FileExistsAsync(appDirectory, false))
            {
                string manifests = await SshConnection.Instance.RunCommandAsync(
                    string.Format("ls -1 {0} | grep .manifest", appDirectory));
                if (!string.IsNullOrEmpty(manifests))
                {
                    // Each line of the "ls -1" output is one file name, joined to the folder with
                    // '/' to form the path that is read.
                    foreach (string manifestFile in Regex.Split(manifests, "\n"))
                    {
                        string manifest = await SshConnection.Instance.GetContentOfFileAsync(
                            string.Format("{0}/{1}", appDirectory, manifestFile));
                        apps.Add(Parse(manifest));
                    }
                }
            }
            return apps;
        }

        /// <summary>
        /// Fills a CsApp from lines split at the first ';', so a value may itself contain ';'.
        /// Lines with no ';' or starting with one are ignored, as are unknown keys, and keys are
        /// case-sensitive. Repeated keys overwrite, except logfilepath, which collects every value
        /// in order. Example: "version;1.2;beta" sets Version to "1.2;beta".
        /// </summary>
        private static CsApp Parse(string manifest)
        {
            CsApp app = new CsApp();
            app.LogFilePath = new List<string>();
            foreach (string line in Regex.Split(manifest, "\n"))
            {
                int separatorIndex = line.IndexOf(";");
                if (separatorIndex > 0)
                {
                    string key = line.Substring(0, separatorIndex);
                    string value = line.Substring(separatorIndex + 1);
                    switch (key)
                    {
                        case "name":
                            app.Name = value;
                            break;
                        case "packagename":
                            app.PackageName = value;
                            break;
                        case "execname":
                            app.ExecName = value;
                            break;
                        case "version":
                            app.Version = value;
                            break;
                        case "logfilepath":
                            app.LogFilePath.Add(value);
                            break;
                        case "configfilepath":
                            app.ConfigFilePath = value;
                            break;
                    }
                }
            }
            return app;
        }
    }
}
