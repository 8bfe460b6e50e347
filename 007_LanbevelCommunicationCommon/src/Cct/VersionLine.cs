using System;
using System.Collections.Generic;
using log4net;

namespace Lanbevel.Communication.Common.Cct
{
    /// <summary>
    /// Implementation of IVersionLine
    /// </summary>
    public class VersionLine : IVersionLine
    {
        /// <summary>
        /// Cover all private constants and members
        /// </summary>
        #region Members

        private const string VersionLINE = "VERS=";
        private string version;
        private static readonly ILog logger = LogManager.GetLogger(typeof(VersionLine));
        #endregion


        /// <summary>
        /// Cover all code for ICCTLine implementation of this class
        /// </summary>
        #region ICCTLine implementation

        /// <summary>
        /// Get LineCode for version line
        /// </summary>
        public string LineCode
        {
            get
            {
                return VersionLINE;
            }
        }


        /// <summary>
        /// Get Version
        /// </summary>
        internal string Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }
        /// <summary>
        /// Check an versoin line
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public bool CheckLine(string line)
        {
            return line.StartsWith(LineCode);
        }

        /// <summary>
        /// Process a version line. Get CCT version.
        /// If this this CCT version could not stored, it returns false. Continue with next cct.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="storage"></param>
        /// <returns>True if line is processed</returns>
        public bool ProcessLine(string line, CCTStorage storage, IDictionary<string, string> sisVersions)
        {
            try
            {
                // Lines without the prefix are rejected and leave the last version unchanged.
                if (!CheckLine(line)) return false;
                // Everything after "VERS=" is the version, for example "VERS=1.2" gives "1.2".
                version = line.Substring(VersionLINE.Length);
                return true;
            }
            catch (Exception exception)
            {
                logger.Error("EXCEPTION in VersionLine.ProcessLine: " + exception);
                return false;
            }
        }

        /// <summary>
        /// Writes a version line
        /// </summary>
        /// <returns></returns>
        public string WriteLine()
        {
            // When no version was read, this writes just "VERS=".
            return VersionLINE + version;
        }

        /// <summary>
        /// Verify mepty line
        /// </summary>
        /// <returns>False</returns>
        public bool IsEmpty()
        {
            // Null and the empty string both count as empty.
            if(version == null || version.Length <= 0)
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
