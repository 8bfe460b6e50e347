using Lanbevel.TS.rcis_ctl.Debian;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Lanbevel.TS.rcis_ctl.VirtuoSis
{
    /// <summary>
    /// The installed lanbevel-sis package, and updates from .gex files: zip archives whose
    /// manifest.xml lists the Debian packages they carry.
    /// </summary>
    public static class Version
    {
        /// <summary>
        /// 7.0 is the first version on Debian Jessie (with cis-ctl backup and restore); 8.0 the
        /// first with cis-ctl configure and system-reset.
        /// </summary>
        public static readonly string Version70 = "7.0";
        public static readonly string Version80 = "8.0";

        public static async Task<DebianPackage> GetLanbevelSisPackageInfoAsync()
        {
            return await Packaging.GetPackageInfoAsync("lanbevel-sis");
        }

        public static async Task<bool> IsVirtuoSisGreaterEqualSevenAsync()
        {
            return await IsVirtuoSisGreaterEqualSevenAsync(await GetLanbevelSisPackageInfoAsync());
        }

        public static async Task<bool> IsVirtuoSisGreaterEqualSevenAsync(DebianPackage lanbevelSis)
        {
            return await lanbevelSis.CompareVersionAsync("ge", Version70);
        }

        public static async Task<bool> IsVirtuoSisConfigureCapableAsync(DebianPackage lanbevelSis)
        {
            return await lanbevelSis.CompareVersionAsync("ge", Version80);
        }

        public static async Task<bool> IsVirtuoSisSystemResetCapableAsync(DebianPackage lanbevelSis)
        {
            return await lanbevelSis.CompareVersionAsync("ge", Version80);
        }

        /// <summary>
        /// Installs every package of the gex file with dpkg. An older lanbevel-sis than the
        /// installed one is refused unless allowDowngrade is set. A .csapp file is unpacked first
        /// and each .gex file in it is installed so.
        /// </summary>
        public static async Task<bool> UpdateAsync(string gexFile, Action<string> progress, bool allowDowngrade)
        {
            if (gexFile.EndsWith(".csapp", StringComparison.OrdinalIgnoreCase))
            {
                var csappTemp = await TempDirectory.MakeLocalAsync();
                try
                {
                    if (!await ZipHelper.ExtractFilesFromZipAsync(gexFile, csappTemp.FullName, "<zip-password>", progress))
                        return false;
                    bool result = true;
                    foreach (var gex in new DirectoryInfo(csappTemp.FullName).GetFiles("*.gex", SearchOption.TopDirectoryOnly))
                        result &= await UpdateAsync(gex.FullName, progress, allowDowngrade);
                    return result;
                }
                finally
                {
                    await csappTemp.RemoveAsync();
                }
            }
            var packages = await GexFileHelper.ParseManifestAsync(gexFile);
            if (packages == null || packages.Count == 0)
            {
                progress("No packages found in gex file");
                return false;
            }
            var lanbevelSis = packages.FirstOrDefault(x => x.Name.Equals("lanbevel-sis"));
            if (lanbevelSis != null && !allowDowngrade &&
                await (await GetLanbevelSisPackageInfoAsync()).CompareVersionAsync("gt", lanbevelSis.Version))
            {
                progress($"Version {lanbevelSis.Version} is older than the installed one (see --allow-downgrade)");
                return false;
            }

            var localTemp = await TempDirectory.MakeLocalAsync();
            try
            {
                if (!await ZipHelper.ExtractFilesFromZipAsync(gexFile, localTemp.FullName, string.Empty, progress))
                    return false;
                await Packaging.InstallDebianPackagesViaDpkgAsync(
                    packages.Select(x => new FileInfo(Path.Combine(localTemp.FullName, x.File))).ToList(), CancellationToken.None, progress);
                return true;
            }
            finally
            {
                await localTemp.RemoveAsync();
            }
        }
    }
}
