using System.Collections.Generic;

namespace Lanbevel.Communication.Common.Cct
{
    public class TextLine : ITextLine
    {
        #region Members

        /// <summary>
        /// This prefix also matches "TEXT=BLOCK " lines, so the block line checker has to be tried
        /// first.
        /// </summary>
        private const string TextLINE = "TEXT=";

        #endregion

        #region ICCTLine implementation

        /// <summary>
        /// Get LineCode for text line
        /// </summary>
        public string LineCode
        {
            get
            {
                return TextLINE;
            }
        }

        /// <summary>
        /// Check a text line
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public bool CheckLine(string line)
        {
            // A null line throws here, since nothing checks for it.
            return line.StartsWith(LineCode);
        }

        /// <summary>
        /// pass trough
        /// </summary>
        /// <param name="line"></param>
        /// <param name="storage"></param>
        /// <returns></returns>
        public bool ProcessLine(string line, CCTStorage storage, IDictionary<string, string> sisVersions = null)
        {
            // Text lines are accepted without being stored.
            return true;
        }

        #endregion
    }
}
