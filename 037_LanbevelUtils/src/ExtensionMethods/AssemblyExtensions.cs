using System;
using System.Reflection;

namespace Lanbevel.Utils.ExtensionMethods
{
    /// <summary>
    /// Parts of the assembly version that GetVersion returns.
    /// </summary>
    public enum VersionType
    {
        /// <summary>Major.Minor.Build.Revision</summary>
        All,
        /// <summary>The file version, else All</summary>
        Full,
        /// <summary>Major.Minor</summary>
        Simple,
        /// <summary>Major.Minor.Build.Revision, the third part being the fix number</summary>
        MajorMinorFixBuild,
        Major,
        Minor,
        [Obsolete]
        BuildNumber,
        [Obsolete]
        Revision
    }

    public static class AssemblyExtensions
    {
        /// <summary>
        /// Reads a value of the assembly's attribute T; null when the assembly is null or has no
        /// such attribute.
        /// </summary>
        public static string GetAttributeValue<T>(this Assembly assembly, Func<T, string> value) where T : Attribute
        {
            T attribute = assembly == null ? null : (T)Attribute.GetCustomAttribute(assembly, typeof(T));
            return attribute == null ? null : value(attribute);
        }

        /// <summary>
        /// The assembly version as text in the given form; null for a null assembly.
        /// </summary>
        public static string GetVersion(this Assembly assembly, VersionType versionType)
        {
            if (assembly == null)
                return null;

            Version version = assembly.GetName().Version;
            switch (versionType)
            {
                case VersionType.Full:
                    return assembly.GetAttributeValue<AssemblyFileVersionAttribute>(x => x.Version) ?? version.ToString(4);
                case VersionType.Simple:
                    return version.ToString(2);
                case VersionType.Major:
                    return version.Major.ToString();
                case VersionType.Minor:
                    return version.Minor.ToString();
#pragma warning disable CS0618
                case VersionType.BuildNumber:
                    return version.Build.ToString();
                case VersionType.Revision:
                    return version.Revision.ToString();
#pragma warning restore CS0618
                default:
                    return version.ToString(4);
            }
        }
    }
}
