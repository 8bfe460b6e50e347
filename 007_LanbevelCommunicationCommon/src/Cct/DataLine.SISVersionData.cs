/*
 * Routes SIS version lines, those beginning with SISVER=45, into the SIS master named by the line.
 * The master number at offset 22 is looked up. When it is absent, a new master is created, made
 * current, added, and fetched back as a check. The SIS number at offset 19 is then registered with
 * that master, and the line is stored through AddLine. An existing master is used without being
 * made current.
 */
namespace Lanbevel.Communication.Common.Cct
{
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Communication.Common.DataTypes;
    using log4net;
    using System;
    using System.Collections.Generic;

    internal class DataLineSisVersionData : ICCTLine
    {
        #region Local fields and constants

        private static readonly ILog logger = LogManager.GetLogger(typeof(DataLineSisVersionData));
        private readonly string datalineSisVersion = "SISVER=45";

        #endregion

        #region Implementation of ICCTLine

        public string LineCode { get { return this.datalineSisVersion; } }

        #endregion

        #region Public static methods

        public static bool IsSisMaster(string line)
        {
            return new DataLineSisVersionData().CheckLine(line);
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
                // Two characters at offset 19 hold the SIS number, and nine at offset 22 hold the
                // master number. Spaces are dropped first, so " 12 34567" becomes 1234567. A value
                // that is not a valid uint throws into the catch.
                IISNr currentIntercomServerClientNr = new ISNr(line.Substring(19, 2));
                uint currentIntercomServerClientNumber =
                    Convert.ToUInt32(line.Substring(22, 9).Replace(" ", string.Empty));

                StorageSisMaster intercomServerClient =
                    storage.SisMasters.GetSisMaster(currentIntercomServerClientNumber);
                if (intercomServerClient == null)
                {
                    storage.SisMasters.CurrentSisMaster =
                        new StorageSisMaster(currentIntercomServerClientNumber, currentIntercomServerClientNr);
                    storage.SisMasters.Add(storage.SisMasters.CurrentSisMaster);
                    // The master is fetched again to confirm Add stored it under this number. If
                    // it is still null, the line is rejected.
                    intercomServerClient =
                        storage.SisMasters.GetSisMaster(currentIntercomServerClientNumber);
                    if (intercomServerClient == null)
                    {
                        logger.ErrorFormat("No SIS Master object available to store SIS version data. Line {0:s}", line);
                        return false;
                    }
                }

                // Failure to register the SIS number is only logged, and processing continues.
                if (!intercomServerClient.AddIntercomServer(currentIntercomServerClientNr))
                {
                    logger.Error("DataLineSisVersionData.ProcessLine: Couldn't add SIS No. " + currentIntercomServerClientNr.Number +
                        " to the list of SIS Master with the number \"" + currentIntercomServerClientNumber + "\"!");
                }

                // The '/' check follows registration, so a line rejected here can still leave a
                // new master and SIS number in storage.
                if (!line.EndsWith("/"))
                {
                    logger.ErrorFormat("SIS version object line doesn't end with '/'. Line: {0:s}", line);
                    return false;
                }
                else
                {
                    intercomServerClient.AddLine(line, currentIntercomServerClientNumber);
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception in DataLineSisVersionData.ProcessLine: " + ex);
            }
            return false;
        }

        #endregion
    }
}
