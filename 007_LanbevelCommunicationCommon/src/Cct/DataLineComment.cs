using System;
using System.Text;
using Lanbevel.Utils.Functions;
using log4net;

namespace Lanbevel.Communication.Common.Cct
{
    internal class DataLineComment : ICCTLine
    {
        /// <summary>
        /// Logging instance.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(DataLineComment));

        /// <summary>
        /// Line code.
        /// </summary>
        private string datalineComment = DataLine.DataLINE + Conversions.ByteToHexString(0x4F) + "00";

        /// <summary>
        /// Gets the line code of this CCT line object.
        /// </summary>
        /// <value>The line code.</value>
        public string LineCode
        {
            get { return this.datalineComment; }
        }

        /// <summary>
        /// Checks, if this cct line object can process the line.
        /// </summary>
        /// <param name="line">The line to be checked.</param>
        /// <returns>True if this object can process this line, otherwise false.</returns>
        public bool CheckLine(string line)
        {
            return line.StartsWith(this.LineCode);
        }

        /// <summary>
        /// Processes a line read from import file e.g. CCT file.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="storage">The storage.</param>
        /// <returns>True if processing line successful.</returns>
        public bool ProcessLine(string line, CCTStorage storage, System.Collections.Generic.IDictionary<string, string> sisVersions = null)
        {
            try
            {
                // The text starts at position 25 of the raw line; a shorter line throws and the
                // line is reported as failed.
                StringBuilder sb = new StringBuilder(line.Substring(25));
                sb.Replace(" ", string.Empty);
                sb.Replace("/", string.Empty);

                int i = sb.ToString().IndexOf("00");
                if (i >= 0)
                {
                    // The hex text is cut at the first 00 that starts on a byte boundary. Example:
                    // in "4100" the cut is at 2; in "4101004" the hit at 3 moves to 4.
                    if ((i & 1) == 1)
                    {
                        i++;
                    }

                    sb.Remove(i, sb.Length - i);
                }

                // The comment goes to the current server; with none yet, the null reference is
                // caught and the line fails.
                storage.IntercomServers.CurrentIntercomServer.Comment = Conversions.HexStringToUnicode(sb.ToString());
                return true;
            }
            catch (Exception ex)
            {
                logger.Error("EXCEPTION in DataLineComment.ProcessLine: " + ex);
                return false;
            }
        }
    }
}
