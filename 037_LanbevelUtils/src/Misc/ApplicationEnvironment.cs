/*
 * Works out, once per process, the folders under the machine-wide, local and roaming
 * application-data locations where this application keeps its files, and creates them on request.
 * The static constructor fills the base paths from the OS, then derives the application paths
 * through BuildPath, which appends the Lanbevel folder and the product name from ApplicationHelper
 * with invalid characters removed. In IsCCT mode all three application paths collapse into one
 * local, version-specific folder. The Get methods, unlike the properties, make sure the folder
 * exists before returning it.
 */
using System;
using System.IO;
using System.Linq;
using Lanbevel.Utils.ExtensionMethods;

namespace Lanbevel.Utils.Misc
{
    public static class ApplicationEnvironment
    {
        #region Instance Fields

        private const string LanbevelDirectory = "Lanbevel";
        /// <summary>
        /// Union of invalid file-name and path characters; the LINQ query is deferred, so it is
        /// evaluated again each time BuildPath intersects it.
        /// </summary>
        private static readonly System.Collections.Generic.IEnumerable<char> InvalidPathChars;

        #endregion

        #region Constructors and Destructors

        static ApplicationEnvironment()
        {
            // Must be set before BuildPaths runs, because BuildPath reads it.
            InvalidPathChars = Path.GetInvalidFileNameChars().Union(Path.GetInvalidPathChars());
            BuildPaths();
        }

        #endregion

        #region Public Properties

        public static string CommonAppDataPath { get; private set; }

        public static string LocalAppDataPath { get; private set; }

        public static string AppDataPath { get; private set; }

        public static string ApplicationCommonAppDataPath { get; private set; }

        public static string ApplicationLocalAppDataPath { get; private set; }

        public static string ApplicationAppDataPath { get; private set; }

        /// <summary>
        /// Like the other two Get methods, returns the same string as the matching property but
        /// first creates the folder and any missing parent folders.
        /// </summary>
        public static string GetApplicationCommonAppDataPath()
        {
            return EnsureDirectory(ApplicationCommonAppDataPath);
        }

        public static string GetApplicationLocalAppDataPath()
        {
            return EnsureDirectory(ApplicationLocalAppDataPath);
        }

        public static string GetApplicationAppDataPath()
        {
            return EnsureDirectory(ApplicationAppDataPath);
        }

        #endregion

        #region Other Methods

        private static string EnsureDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        private static void BuildPaths()
        {
            CommonAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            LocalAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            AppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            if (ApplicationHelper.IsCCT)
            {
                ApplicationLocalAppDataPath = Path.Combine(BuildPath(LocalAppDataPath), ApplicationHelper.Version);
                ApplicationCommonAppDataPath = ApplicationLocalAppDataPath;
                ApplicationAppDataPath = ApplicationLocalAppDataPath;
            }
            else
            {
                ApplicationCommonAppDataPath = BuildPath(CommonAppDataPath);
                ApplicationLocalAppDataPath = BuildPath(LocalAppDataPath);
                ApplicationAppDataPath = BuildPath(AppDataPath);
            }
        }

        private static string BuildPath(string path)
        {
            // E.g. base C:\ProgramData and product name My?App give C:\ProgramData\Lanbevel\MyApp.
            path = Path.Combine(path, LanbevelDirectory);
            var appName = ApplicationHelper.ProductName;
            // Each invalid character found is stripped; a name made only of invalid characters
            // leaves the path ending at the Lanbevel folder.
            appName.Intersect(InvalidPathChars).ForEach(c =>
            {
                appName = appName.Replace(c.ToString(), string.Empty);
            });

            path = Path.Combine(path, appName);

            return path;
        }

        #endregion
    }
}
