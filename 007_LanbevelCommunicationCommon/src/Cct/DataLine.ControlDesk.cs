/*
 * Handles control desk configuration lines and passes each one to the matching EE880 control desk
 * in storage. These lines begin with DATA=, the ByteToHexString form of 255, then 00. The desk is
 * identified by the call number at offset 25. The desk that DataLineEE880 last made current is
 * reused when its call number matches; otherwise the desk is looked up by that number.
 */
namespace Lanbevel.Communication.Common.Cct
{
    using log4net;
    using System;
    using System.Collections.Generic;

    internal class DataLineControlDesk : ICCTLine
    {
        #region Local constants and fields

        private static readonly ILog logger = LogManager.GetLogger(typeof(DataLineControlDesk));
        private readonly string datalineControlDeskConfig =
            "DATA=" + Lanbevel.Utils.Functions.Conversions.ByteToHexString(255) + "00";

        #endregion

        #region Implementation of interface ICCTLine

        public string LineCode { get { return this.datalineControlDeskConfig; } }

        #endregion

        #region Public static methods

        /// <summary>
        /// Builds a throwaway instance only to run the prefix test, so callers need no instance of
        /// their own.
        /// </summary>
        public static bool IsControlDesk(string line)
        {
            return new DataLineControlDesk().CheckLine(line);
        }

        #endregion

        #region Public methods

        public bool CheckLine(string line)
        {
            return line.StartsWith(this.LineCode);
        }

        public bool ProcessLine(string line, CCTStorage storage, IDictionary<string, string> sisVersions = null)
        {
            try
            {
                StorageEE880ControlDesk controlDesk = storage.EE880ControlDesks.CurrentEE880ControlDesk;

                // Four characters at offset 25 hold the call number of the desk this line belongs
                // to.
                Lanbevel.Common.DataTypes.ICallNr currentControlDeskCallNr = new Lanbevel.Common.DataTypes.CallNr(line.Substring(25, 4));

                // Null is tested first, so CallNr is never read from a missing current desk. A
                // current desk with a different number is replaced by a lookup, which can itself
                // return null.
                if ((controlDesk == null) || (controlDesk.CallNr.CompareTo(currentControlDeskCallNr) != 0))
                {
                    controlDesk = storage.EE880ControlDesks.GetEE880ControlDesk(currentControlDeskCallNr);
                }

                if (controlDesk == null)
                {
                    logger.ErrorFormat("No control desk object available to store control desk data. Line {0:s}", line);
                    return false;
                }
                else
                {
                    // Only lines ending in '/' are passed on. The result of AddDataLine becomes
                    // this method's return value.
                    if(!line.EndsWith("/"))
                    {
                        logger.ErrorFormat("Control desk line doesn't end with '/'. Line: {0:s}", line);
                        return false;
                    }
                    return controlDesk.AddDataLine(line);
                }
            }
            catch (Exception ex)
            {
                logger.Error("EXCEPTION in DataLineControlDesk.ProcessLine: " + ex);
            }
            return false;
        }

        #endregion
    }
}
