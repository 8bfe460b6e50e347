/*
 * Recognises the two-line sequence that introduces an EE880 control desk and creates its storage
 * entry. The instance keeps state between calls. First a header line is matched and processed; it
 * carries one of three DATA= prefixes and the ByteToHexString form of 0x80 at offset 25.
 * Processing it stores the line's address and sets isbEE880. After that, CheckLine accepts only a
 * desk line with the same address. Processing that desk line creates a StorageEE880ControlDesk,
 * makes it current for DataLineControlDesk, and clears the flag. CheckLine and ProcessLine must
 * therefore be called in that order, on the same instance, for each line.
 */
namespace Lanbevel.Communication.Common.Cct
{
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Communication.Common.DataTypes;
    using Lanbevel.Utils.Functions;
    using log4net;
    using System;
    using System.Collections.Generic;

    internal class DataLineEE880 : ICCTLine
    {
        #region Local fields and constants

        private static readonly ILog logger = LogManager.GetLogger(typeof(DataLineEE880));
        private readonly string datalineEE700 =
            "DATA=" + Lanbevel.Utils.Functions.Conversions.ByteToHexString(49);
        private readonly string datalineEE900 =
            "DATA=" + Lanbevel.Utils.Functions.Conversions.ByteToHexString(59);
        private readonly string datalineBlack =
            "DATA=" + Lanbevel.Utils.Functions.Conversions.ByteToHexString(58);
        private readonly string issEE880 = Lanbevel.Utils.Functions.Conversions.ByteToHexString(0x80);
        private readonly string datalineDesk =
            "DATA=" + Lanbevel.Utils.Functions.Conversions.ByteToHexString(96);
        /// <summary>
        /// Address taken from the EE880 header line. The desk line that follows must carry an equal
        /// address to be accepted.
        /// </summary>
        private IAddress addressEE880 = new Address();
        /// <summary>
        /// True from the moment the header line is processed until its desk line is processed. It
        /// decides which of the two lines CheckLine and ProcessLine expect.
        /// </summary>
        private bool isbEE880 = false;

        #endregion

        #region Implementation of ICCTLine

        /// <summary>
        /// Empty code, because matching depends on state and on the offset check in CheckLine
        /// rather than on one fixed prefix.
        /// </summary>
        public string LineCode { get { return String.Empty; } }

        public bool CheckLine(string line)
        {
            // While waiting for a header, only a header passes. While waiting for a desk line,
            // only a desk line whose address equals the stored one passes, and everything else
            // returns false.
            if(!this.isbEE880)
            {
                return this.IsEE880Line(line);
            }
            else if(this.IsDeskLine(line))
            {
                //Console device is line in table 17-7.
                IISNr lineNr;
                IAddress consoleAddress;
                byte consoleBlock;
                DataLine.LineData(line, out lineNr, out consoleAddress, out consoleBlock);
                if(consoleAddress.CompareTo(this.addressEE880) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool ProcessLine(string line, CCTStorage storage, IDictionary<string, string> sisVersions = null)
        {
            try
            {
                // The branch is chosen by the flag alone, without looking at the line again. That
                // is why CheckLine must run first on the same line.
                if (!this.isbEE880)
                {
                    IISNr lineNr;
                    byte block;
                    DataLine.LineData(line, out lineNr, out this.addressEE880, out block);
                    this.isbEE880 = true;
                }
                else
                {
                    byte lData, hData; //lower Byte = 25; higher Byte = 27;

                    //set callnr to the absentee console if existing
                    IISNr lineNr;
                    IAddress address;
                    ICallNr controlDeskCallNr;
                    byte block;
                    DataLine.LineData(line, out lineNr, out address, out block);
                    // The flag is cleared before the hex fields are read. If the parsing below
                    // throws, the instance still returns to looking for a header line.
                    this.isbEE880 = false;

                    Conversions.HexStringToByte(line.Substring(25, 2), out lData);
                    Conversions.HexStringToByte(line.Substring(27, 2), out hData);

                    // The call number is split across two hex pairs, low byte at 25 and high byte
                    // at 27. For example, "34" then "12" gives 0x1234, which is 4660.
                    controlDeskCallNr = new CallNr((ushort)((hData << 8) + lData));

                    StorageEE880ControlDesk ee880 =
                        new StorageEE880ControlDesk(lineNr, controlDeskCallNr);
                    // Making the new desk current lets the control desk data lines that follow
                    // reach it without a lookup by call number.
                    storage.EE880ControlDesks.CurrentEE880ControlDesk = ee880;
                    storage.EE880ControlDesks.Add(ee880);
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error("EXCEPTION in DataLineEE880.ProcessLine: " + ex);
            }
            return false;
        }

        #endregion

        #region Private procedures

        private bool IsEE880Line(string line)
        {
            if(line.StartsWith(this.datalineEE700) ||
                line.StartsWith(this.datalineEE900) ||
                line.StartsWith(this.datalineBlack))
            {
                // The length test stops the Substring below from throwing on a short line that
                // carries one of the three prefixes.
                if(line.Length >= 25 + 2)
                {
                    if(line.Substring(25, 2).CompareTo(this.issEE880) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsDeskLine(string line)
        {
            return (this.isbEE880 && line.StartsWith(this.datalineDesk));
        }

        #endregion
    }
}
