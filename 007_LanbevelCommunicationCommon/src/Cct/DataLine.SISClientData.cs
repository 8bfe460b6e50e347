/*
 * Routes SIS client lines, those beginning with SISCLI=42, into the SIS master named by the line.
 * The master number at offset 22 is looked up. When it is missing, a new master is created, made
 * current, added, and read back to confirm it. The SIS number at offset 19 is then registered with
 * that master, and the whole line is handed to AddLine. CurrentSisMaster changes only when a
 * master is newly created here.
 */
namespace Lanbevel.Communication.Common.Cct
{
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Communication.Common.DataTypes;
    using log4net;
    using System;
    using System.Collections.Generic;
    using Lanbevel.Communication.Common;

    internal class DataLineSisClientData : ICCTLine
    {
        #region Local fields and constants

        private static readonly ILog logger = LogManager.GetLogger(typeof(DataLineSisClientData));
        private readonly string datalineSisClient = "SISCLI=42";

        #endregion

        #region Implementation of ICCTLine

        public string LineCode { get { return this.datalineSisClient; } }

        #endregion

        #region Public static methods

        public static bool IsSisMaster(string line)
        {
            return new DataLineSisClientData().CheckLine(line);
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
                // The SIS number is two characters at offset 19. The master number is nine
                // characters at offset 22 with spaces removed, so " 12 34567" yields 1234567.
                // Empty or non-numeric text, or a value too large for uint, throws and the catch
                // returns false.
                IISNr currentIntercomServerClientNr = new ISNr(line.Substring(19, 2));
                uint currentIntercomServerClientNumber =
                    Convert.ToUInt32(line.Substring(22, 9).Replace(" ", string.Empty));

                StorageSisMaster intercomServerClient =
                    storage.SisMasters.GetSisMaster(currentIntercomServerClientNumber);
                if(intercomServerClient == null)
                {
                    storage.SisMasters.CurrentSisMaster =
                        new StorageSisMaster(currentIntercomServerClientNumber, currentIntercomServerClientNr);
                    storage.SisMasters.Add(storage.SisMasters.CurrentSisMaster);
                    // Fetching the master again checks that Add registered it under this number. A
                    // null result rejects the line.
                    intercomServerClient =
                        storage.SisMasters.GetSisMaster(currentIntercomServerClientNumber);
                    if (intercomServerClient == null)
                    {
                        logger.ErrorFormat("No SIS Master object available to store SIS Client data. Line {0:s}", line);
                        return false;
                    }
                }

                // If the SIS number cannot be added, the failure is logged and the line is still
                // processed.
                if(!intercomServerClient.AddIntercomServer(currentIntercomServerClientNr))
                {
                    logger.Error("DataLineSisClientData.ProcessLine: Couldn't add SIS No. " + currentIntercomServerClientNr.Number +
                        " to the list of SIS Master with the number \"" + currentIntercomServerClientNumber + "\"!");
                }

                // The master and SIS number are already registered by the time the '/' check runs.
                // A line rejected here can therefore still leave a new master behind.
                if (!line.EndsWith("/"))
                {
                    logger.ErrorFormat("SIS Client object line doesn't end with '/'. Line: {0:s}", line);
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
                logger.Error("EXCEPTION in DataLineSisClientData.ProcessLine: " + ex);
            }
            return false;
        }

        #endregion
    }
}
