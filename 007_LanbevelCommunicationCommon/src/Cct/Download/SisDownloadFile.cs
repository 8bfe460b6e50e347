/*
 * Reads the firmware version from a SIS package, which GEHFile.Load uses for files whose extension
 * maps to the SIS type. The package is opened as a zip archive and its manifest entry is extracted
 * to a temporary folder. The manifest is then loaded as XML, and the version is taken from the
 * first package element whose name matches the target. Any exception, or any miss along the way,
 * yields a default SISVersionInfo instead of null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Utils.Misc;
using Path = System.IO.Path;
using File = System.IO.File;
using Directory = System.IO.Directory;
using ZipFile = System.IO.Compression.ZipFile;
using ZipArchive = System.IO.Compression.ZipArchive;
using ZipArchiveEntry = System.IO.Compression.ZipArchiveEntry;
using ZipFileExtensions = System.IO.Compression.ZipFileExtensions;
using System.Linq;

namespace Lanbevel.Communication.Common.Cct.Download
{
    /// <summary>Reads information from a SIS download package</summary>
    internal static class SisDownloadFile
    {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("SisDownloadFile");

        /// <summary>Retrieve version information from package</summary>
        /// <param name="fileName">filename</param>
        /// <returns>SisVersionInfo object containing versioninformation</returns>
        public static SISVersionInfo GetFileVersion(string fileName)
        {
            try
            {
                // Compared with FullName using ordinal ==, so only an entry with exactly this name
                // at the archive root matches, with the same casing.
                string manifestName = "manifest.xml";
                string packageElement = "package";
                string nameElement = "name";
                string targetName = "lanbevel-sis";
                string versionElement = "version";

                // manifest is in a dir that may exist already, so create a temporary dir
                string tempPath = Path.Combine(ApplicationEnvironment.LocalAppDataPath, "Temp", "Lanbevel");

                // open the .sis file
                using (ZipArchive sisPackage = ZipFile.OpenRead(fileName))
                {
                    // extract the manifest.xml
                    foreach (ZipArchiveEntry entry in sisPackage.Entries)
                    {
                        if (entry.FullName == manifestName)
                        {
                            Directory.CreateDirectory(tempPath);
                            string manifestFile = Path.Combine(tempPath, entry.FullName);
                            // Overwrite is true, so a manifest left in the shared temp folder by
                            // an earlier call is replaced instead of throwing.
                            ZipFileExtensions.ExtractToFile(entry, manifestFile, true);

                            // parse elements
                            IEnumerable<XElement> xPackages = XElement.Load(manifestFile).Elements(packageElement).Where(package => (string)package.Element((XName)nameElement) == targetName);
                            // Only direct children of the manifest root are searched; if none has
                            // this name, the loop goes on and the method falls back to the
                            // default.
                            if (xPackages.Count() > 0)
                            {
                                return new SISVersionInfo((string)xPackages.First().Element(versionElement));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in SisDownloadFile.GetFileVersion: ", ex);
            }
            // Reached when an exception was logged, no manifest entry exists, or no package
            // matched.
            return new SISVersionInfo();
        }
    }
}
