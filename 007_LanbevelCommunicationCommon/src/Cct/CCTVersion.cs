using System.Text;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.Common.Cct
{
    /// <summary>
    /// Includes appropriate definitions of CCT version number.
    /// </summary>
    public static class CCTVersion
    {
        static CCTVersion()
        {
            // The application name is written into every version line and into the text from
            // ToString.
            application = "CCT800";
        }

        public static string Application
        {
            get
            {
                return application;
            }
        }

        /// <summary>
        /// Retruns the string representation of a version info object.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <returns>The name of application with its version.</returns>
        public static string ToString(IVersionInfo version)
        {
            if (version == null)
            {
                // Callers can concatenate the result without a null check.
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder(CCTVersion.Application);
            sb.Append(" ");
            sb.Append(version.ToString());

            return sb.ToString();
        }

        private static string application;
    }
}
