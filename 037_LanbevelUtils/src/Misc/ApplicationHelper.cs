/*
 * Reads product, version and file details once, at first use, from a chosen assembly and exposes
 * them as read-only static properties. The assembly is the first loaded one marked with
 * AssemblyProductInfoAttribute, or the entry assembly if none is. Version strings come from
 * GetVersion and attribute values from GetAttributeValue, and the informational version then
 * decides IsPreRelease and BuildVersion. If CCTApplicationHelper has already been initialized, its
 * product name, display name and version replace the detected ones, so its Initialize must run
 * before anything touches this class.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Lanbevel.Utils.ExtensionMethods;

namespace Lanbevel.Utils.Misc
{
    public static class ApplicationHelper
    {
        #region Constructors and Destructors

        static ApplicationHelper()
        {
            // Only assemblies already loaded at this moment are searched; one carrying the
            // attribute that loads later is not seen.
            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetCustomAttribute<AssemblyProductInfoAttribute>() != null) ?? Assembly.GetEntryAssembly();
            // Without an assembly the file times keep DateTime's default value.
            if (assembly != null)
            {
                var fileInfo = new FileInfo(assembly.Location);
                LastWrite = fileInfo.LastWriteTime;
                CreationTime = fileInfo.CreationTime;
            }

            InformationalVersion = assembly.GetAttributeValue<AssemblyInformationalVersionAttribute>(x => x.InformationalVersion);
            Company = assembly.GetAttributeValue<AssemblyCompanyAttribute>(x => x.Company);
            Copyright = assembly.GetAttributeValue<AssemblyCopyrightAttribute>(x => x.Copyright);
            Trademark = assembly.GetAttributeValue<AssemblyTrademarkAttribute>(x => x.Trademark);
            Credits = assembly.GetAttributeValue<AssemblyCreditsAttribute>(x => x.Credits);
            // An empty credits string counts as no credits, the same as a missing one.
            HasCredits = !String.IsNullOrEmpty(Credits);

            Version = assembly.GetVersion(ExtensionMethods.VersionType.All);
            VersionFull = assembly.GetVersion(ExtensionMethods.VersionType.Full);
            MajorVersion = assembly.GetVersion(ExtensionMethods.VersionType.Major);
            MinorVersion = assembly.GetVersion(ExtensionMethods.VersionType.Minor);
            #pragma warning disable CS0618 // Type or member is obsolete
            BuildNumber = assembly.GetVersion(ExtensionMethods.VersionType.BuildNumber);
            Revision = assembly.GetVersion(ExtensionMethods.VersionType.Revision);
            #pragma warning restore CS0618 // Type or member is obsolete
            // Starts as the build number and is replaced only in the pre-release branch below.
            BuildVersion = BuildNumber;

            // Any non-blank informational version that differs from VersionFull marks a
            // pre-release; in that case IsReleaseVersion keeps its default of false.
            if (!string.IsNullOrWhiteSpace(InformationalVersion) && !VersionFull.Equals(InformationalVersion))
            {
                IsPreRelease = true;
                BuildVersion = InformationalVersion;
            }
            else
            {
                // A revision that is missing or not a whole number parses as 0 and so counts as a
                // release; e.g. revision 250 gives false, 100 gives true.
                int.TryParse(Revision, out var revision);
                IsReleaseVersion = revision <= 100;
            }

            if (CCTApplicationHelper.IsCCT)
            {
                IsCCT = true;
                ProductName = CCTApplicationHelper.ProductName;
                ProductDisplayName = CCTApplicationHelper.ProductDisplayName;
                // Only Version is replaced; VersionFull, MajorVersion and the other version parts
                // still come from the assembly.
                Version = CCTApplicationHelper.Version;
            }
            else
            {
                ProductName = DetectProductName(assembly);
                ProductDisplayName = DetectProductDisplayName(assembly);
            }
        }

        #endregion

        #region Public Properties

        public static string BuildNumber { get; }

        public static DateTime LastWrite { get; }

        public static DateTime CreationTime { get; }

        public static string Company { get; }

        public static string Copyright { get; }

        public static string MajorVersion { get; }

        public static string MinorVersion { get; }

        public static string Revision { get; }

        /// <summary>
        /// If <see cref="IsPreRelease"/> is <c>true</c> will return then <see cref="InformationalVersion"/>, otherwise
        /// will return <see cref="BuildNumber"/>
        /// </summary>
        public static string BuildVersion { get; }

        /// <summary>
        /// May be <c>null</c>.
        /// </summary>
        public static string InformationalVersion { get; }

        public static string Version { get; }

        public static string VersionFull { get; }

        public static string ProductName { get; }

        /// <summary>
        /// Retrieved through reflection, this can be set on by using the <seealso cref="AssemblyProductDisplayAttribute"/>.
        /// </summary>
        public static string ProductDisplayName { get; }

        public static string Trademark { get; }

        public static bool IsReleaseVersion { get; }

        public static string Credits { get; }

        public static bool HasCredits { get; }

        public static bool IsPreRelease { get; }

        public static bool IsCCT { get; }

        #endregion

        #region Other Methods

        /// <summary>
        /// Tries the product attribute, then the title attribute, then the app domain's friendly
        /// name with ".exe" removed, e.g. Tool.exe gives Tool; if all of these are empty the result
        /// is null or empty.
        /// </summary>
        private static string DetectProductName(Assembly assembly)
        {
            string result = null;

            if (assembly != null)
            {
                result = assembly.GetAttributeValue<AssemblyProductAttribute>(x => x.Product);

                if (string.IsNullOrEmpty(result))
                {
                    result = assembly.GetAttributeValue<AssemblyTitleAttribute>(x => x.Title);
                }
            }

            if (string.IsNullOrEmpty(result))
            {
                var appDomain = AppDomain.CurrentDomain.FriendlyName;
                if (!string.IsNullOrEmpty(appDomain))
                {
                    result = appDomain.Replace(".exe", String.Empty) ?? string.Empty;
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the display-name attribute unless it is null, empty or whitespace, and otherwise
        /// falls back to the same chain as the product name.
        /// </summary>
        private static string DetectProductDisplayName(Assembly assembly)
        {
            string result = null;

            if (assembly != null)
            {
                result = assembly.GetAttributeValue<AssemblyProductDisplayAttribute>(x => x.ProductDisplay);
            }

            if (string.IsNullOrWhiteSpace(result))
            {
                result = DetectProductName(assembly);
            }

            return result;
        }

        #endregion
    }
}
