/*
 * Builds the default version and modem lines for a CCT file. CCTFile.Save writes these defaults
 * whenever its own version or modem line is empty and the default is not.
 */
using System;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.Common.Cct
{
    /// <summary>
    /// Configures initial lines in CCT file (optional lines with 00 address).
    /// </summary>
    public class CCTLinesConfig
    {
        /// <summary>
        /// Version line object.
        /// </summary>
        private VersionLine versionLine;
        private ModemLine modemLine;

        public CCTLinesConfig(IVersionInfo version)
        {
            this.versionLine = new VersionLine();
            if (version != null)
            {
                this.versionLine.Version = string.Format("00.{0:D2}.{1:D2}.{2:D1} {3:S}", version.Generation, version.Major, version.Minor, CCTVersion.Application);
            }
            else
            {
                this.versionLine.Version = string.Format("00.{0:D2}.{1:D2}.{2:D1} {3:S}", 1, 1, 1, CCTVersion.Application);
            }

            this.modemLine = new ModemLine();
        }

        public IVersionLine VersionLine
        {
            get
            {
                return this.versionLine;
            }
        }

        public IModemLine ModemLine
        {
            get
            {
                return this.modemLine;
            }
        }
    }
}
