/*
 * Locates an executable by trying four sources in turn and returning the first path that exists:
 * the remembered lastPath, folders under both Program Files directories whose names match
 * programDir, each PATH entry, and the DisplayIcon value of the named uninstall registry key. A
 * failure in any source is logged and the search moves on to the next one, so the caller gets an
 * empty string rather than an exception when nothing is found. A recursive wildcard file search
 * helper sits alongside it.
 */
using Lanbevel.Support.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace Lanbevel.TS.rcis_ctl
{
    public static class ThirdParty
    {
        public static string FindTool(string exeName, string lastPath, string programDir, string regKey)
        {
            if (File.Exists(lastPath))
            {
                return lastPath;
            }
            else
            {
                // Look in default installation directories
                try
                {
                    var programDirs = new List<DirectoryInfo>();

                    try
                    {
                        // programDir acts here as a wildcard pattern for GetDirectories and below
                        // as a regular expression, so it must work as both. If the x86 lookup
                        // throws, the second line is skipped as well.
                        programDirs.AddRange(new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86)).GetDirectories(programDir).ToList());
                        programDirs.AddRange(new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)).GetDirectories(programDir).ToList());
                    }
                    catch (Exception e)
                    {
                        Log.Exception(null, e);
                    }

                    foreach (var programFolder in programDirs)
                    {
                        try
                        {
                            // Regex.IsMatch accepts a match anywhere in the name, so the pattern
                            // "Tool" also accepts the folder name "Tool Suite".
                            if (Regex.IsMatch(programFolder.Name, programDir))
                            {
                                string testPath = System.IO.Path.Combine(programFolder.FullName, exeName);
                                if (File.Exists(testPath))
                                {
                                    return testPath;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Log.Error(null, string.Format("Error in path '{0}'", programFolder.FullName));
                            Log.Exception(null, e);
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Exception(null, e);
                }

                // Check the PATH
                foreach (string rawPath in (Environment.GetEnvironmentVariable("PATH")).Split((char)';'))
                {
                    try
                    {
                        // Quotes are stripped from entries such as "\"C:\\My Tools\"". An entry
                        // with characters that Path.Combine rejects throws, is logged and is
                        // skipped.
                        string testPath = System.IO.Path.Combine(rawPath.Trim(new char[] { (char)'"' }), exeName);
                        if (File.Exists(testPath))
                        {
                            return testPath;
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(null, string.Format("Error in path '{0}'", rawPath));
                        Log.Exception(null, e);
                    }
                }

                // Check the Registry
                try
                {
                    // Registry.GetValue returns null when the key is absent and the "" default
                    // when the value is absent, and both fail the empty check. A value that is not
                    // a string throws on the cast and is logged.
                    string testPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows\CurrentVersion\Uninstall\" + regKey, @"DisplayIcon", "");
                    if (!string.IsNullOrEmpty(testPath) && File.Exists(testPath))
                    {
                        return testPath;
                    }
                }
                catch (Exception e)
                {
                    Log.Exception(null, e);
                }
            }

            // Reached when lastPath does not exist and no other source yields an existing file.
            return string.Empty;
        }

        /// <summary>
        /// Gets files from directory by wildcard recursively.
        /// </summary>
        /// <param name="directory">Where to look for 'search' pattern files.</param>
        /// <param name="search">Search filter in wildcard.</param>
        /// <returns></returns>
        private static List<FileInfo> getFilesFromDirectory(string directory, string search)
        {
            // Collects files only from subdirectories, at every depth; files directly in directory
            // itself are not searched. A subdirectory that cannot be read is logged and skipped
            // along with everything beneath it.
            List<FileInfo> files = new List<FileInfo>();

            foreach (string subdirectory in Directory.GetDirectories(directory))
            {
                try
                {
                    DirectoryInfo actualDirectory = new DirectoryInfo(subdirectory);
                    files.AddRange(actualDirectory.GetFiles(search));
                    files.AddRange(getFilesFromDirectory(subdirectory, search));
                }
                catch (Exception e)
                {
                    Log.Error(null, string.Format("Error in path '{0}'", subdirectory));
                    Log.Exception(null, e);
                }
            }

            return files;
        }
    }
}
