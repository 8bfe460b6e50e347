using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Lanbevel.TS.rcis_ctl.VirtuoSis
{
    /// <summary>
    /// App metadata parsed from *.manifest files in the platform's apps directory on the remote
    /// host.
    /// </summary>
    public class CsApp
    {
        public static readonly string VirtuoSisAppDirectory = "/usr/lib/i386-linux-gnu/lanbevel-sis/apps";
        public static readonly string VoipServAppDirectory = "/media/storage/apps";

        public string Name { get; set; }
        public string PackageName { get; set; }
        public string ExecName { get; set; }
        public string Version { get; set; }
        public List<string> LogFilePath { get; set; }
        public string ConfigFilePath { get; set; }

        public static async Task<List<CsApp>> GetCsApps()
        {
            List<CsApp> tmp = new List<CsApp>();
            string appDirectory = VirtuoSisAppDirectory;
            if (SshConnection.Instance.Platform == Linux.LinuxPlatform.VoipServ)
                appDirectory = VoipServAppDirectory;
            if (await SshConnection.Instance.FileExistsAsync(appDirectory, false))
            {
                string manifests = await SshConnection.Instance.RunCommandAsync(
                    string.Format("ls -1 {0} | grep .manifest", appDirectory));
                if (!string.IsNullOrEmpty(manifests))
                {
                    // Each output line is treated as one file name. A trailing newline would give
                    // an empty name that is still read.
                    foreach (string m in Regex.Split(manifests, "\n"))
                    {
                        string manifest = await SshConnection.Instance.GetContentOfFileAsync(
                            string.Format("{0}/{1}", appDirectory, m));
                        tmp.Add(Parse(manifest));
                    }
                }
            }
            return tmp;
        }

        /// <summary>
        /// Reads "key;value" lines. The value is everything after the first semicolon. Lines
        /// without a semicolon, or that start with one, are skipped. Unknown keys are ignored, and
        /// logfilepath may repeat.
        /// </summary>
        private static CsApp Parse(string Manifest)
        {
            CsApp retval = new CsApp();
            retval.LogFilePath = new List<string>();
            foreach (string l in Regex.Split(Manifest, "\n"))
            {
                int p = l.IndexOf(";");
                if (p > 0)
                {
                    string k = l.Substring(0, p);
                    string v = l.Substring(p + 1);
                    switch (k)
                    {
                        case "name":
                            retval.Name = v;
                            break;
                        case "packagename":
                            retval.PackageName = v;
                            break;
                        case "execname":
                            retval.ExecName = v;
                            break;
                        case "version":
                            retval.Version = v;
                            break;
                        case "logfilepath":
                            retval.LogFilePath.Add(v);
                            break;
                        case "configfilepath":
                            retval.ConfigFilePath = v;
                            break;
                    }
                }
            }
            return retval;
        }
    }
}
