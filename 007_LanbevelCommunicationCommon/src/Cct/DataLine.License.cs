/*
 * Attaches licence records to intercom servers, one record per accepted line, so repeated lines
 * give repeated entries. A licence line begins with DATA= and the ByteToHexString form of 254.
 * DataLine.LineData splits it into server number, address and block. The server with that number
 * is looked up, and a new StorageLicenseData filled from the line is appended to its LicenseData
 * list.
 */
namespace Lanbevel.Communication.Common.Cct
{
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Utils.Functions;
    using log4net;
    using System;
    using System.Collections.Generic;

    internal class DataLineLicense : ICCTLine
    {
        #region Local fields and constants

        private static readonly ILog logger = LogManager.GetLogger(typeof(DataLineLicense));
        private readonly string datalineLicense =
            "DATA=" + Lanbevel.Utils.Functions.Conversions.ByteToHexString(254);

        #endregion

        #region Implementation of interface ICCTLine

        public string LineCode { get { return this.datalineLicense; } }

        #endregion

        #region Public static methods

        /// <summary>
        /// Creates a temporary instance only to run the prefix test.
        /// </summary>
        public static bool IsLicense(string line)
        {
            DataLineLicense temp = new DataLineLicense();
            return temp.CheckLine(line);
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
                IISNr currentIntercomServerNr;
                Lanbevel.Communication.Common.DataTypes.IAddress currentIntercomServerAddress;
                byte currentIntercomServerBlock;

                DataLine.LineData(line, out currentIntercomServerNr,
                                out currentIntercomServerAddress, out currentIntercomServerBlock);

                // The lookup uses the server number from the line. When no such server exists, the
                // line is rejected; no server is created.
                StorageIntercomServer intercomServer = storage.IntercomServers.GetIntercomServer(currentIntercomServerNr);
                if(intercomServer == null)
                {
                    logger.ErrorFormat("No intercom server object available to store license data. Line {0:s}", line);
                    return false;
                }
                else
                {
                    // A line without a trailing '/' is refused before any licence object is built.
                    if(!line.EndsWith("/"))
                    {
                        logger.ErrorFormat("Control desk line doesn't end with '/'. Line: {0:s}", line);
                        return false;
                    }

                    StorageLicenseData licenseData = new StorageLicenseData();
                    // The record is kept only if AddDataLine accepts the line. Otherwise control
                    // falls through to the final return false.
                    if(licenseData.AddDataLine(line))
                    {
                        intercomServer.LicenseData.Add(licenseData);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("EXCEPTION in DataLineLicense.ProcessLine: " + ex);
            }
            return false;
        }

        #endregion
    }
}
