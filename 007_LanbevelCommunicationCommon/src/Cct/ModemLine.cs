/*
 * Reads and writes the single project line that starts with MODEM=, keeping the text after the
 * prefix as the modem number; CheckLine decides whether a line belongs here, ProcessLine stores it
 * and WriteLine rebuilds it.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;

namespace Lanbevel.Communication.Common.Cct
{
    public class ModemLine : IModemLine, ICCTLine
    {
        private const string ModemLINE = "MODEM=";
        private string modemNumber;

        #region ICCTLine implementation

        public string LineCode
        {
            get { return ModemLINE; }
        }

        #endregion

        internal string ModemNumber
        {
            get { return this.modemNumber; }
            set { this.modemNumber = value; }
        }

        #region ICCTLine implementation

        public bool ProcessLine(string line, CCTStorage storage, IDictionary<string, string> sisVersions = null)
        {
            // Takes everything after the prefix without checking it, so CheckLine should accept
            // the line first; for example MODEM=0123 stores 0123.
            this.modemNumber = line.Substring(this.LineCode.Length, line.Length - this.LineCode.Length);

            return true;
        }

        public bool CheckLine(string line)
        {
            return line.StartsWith(this.LineCode);
        }

        #endregion

        #region IModemLine implementation

        /// <summary>
        /// Writes the prefix followed by the stored number.
        /// </summary>
        public string WriteLine()
        {
            return ModemLINE + this.modemNumber;
        }

        public bool IsEmpty()
        {
            // A line of just MODEM= stores an empty string, which also counts as empty.
            return (this.modemNumber == null || this.modemNumber.Length <= 0);
        }

        #endregion
    }

}
