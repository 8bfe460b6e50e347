/*
 * Handles SIS connection lines, those beginning with SISCON=46, and rewrites the platform field of
 * stored connection data. ProcessLine looks up the SIS master by the number at offset 22 and
 * always stores the result as CurrentSisMaster. When none exists, it creates and adds one, then
 * registers the SIS number and stores the line. UpdateLine writes a StorageSisConnection's
 * platform as two hex digits into the StorageData text at offset 47, then strips the prefix,
 * spaces and slashes.
 */
namespace Lanbevel.Communication.Common.Cct
{
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Communication.Common.DataTypes;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Lanbevel.Communication.Common;
    using Lanbevel.Utils.Functions;

    internal class DataLineSisConnectionData : ICCTLine
    {
        #region Local fields and constants

        private static readonly ILog logger = LogManager.GetLogger(typeof(DataLineSisConnectionData));
        private readonly string datalineSisConnection = "SISCON=46";
        /// <summary>
        /// Shortest rendered text that UpdateLine will edit.
        /// </summary>
        private const int SisConnectionObjectMinLength = 70;

        #endregion

        #region Implementation of ICCTLine

        public string LineCode { get { return this.datalineSisConnection; } }

        #endregion

        #region Public static methods

        public static bool IsSisConnection(string line)
        {
            return new DataLineSisConnectionData().CheckLine(line);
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
                // The SIS number is two characters at offset 19, and the master number is nine
                // characters at offset 22 with spaces removed. For example, " 12 34567" gives
                // 1234567. A field that is not a valid uint throws into the catch.
                IISNr currentIntercomServerClientNr = new ISNr(line.Substring(19, 2));
                uint currentIntercomServerClientNumber =
                    Convert.ToUInt32(line.Substring(22, 9).Replace(" ", string.Empty));
                Address address = new Address(line.Substring(9, 2));

                Byte SP_config;
                Conversions.HexStringToByte(line.Substring(7, 2), out SP_config);

                // Assigned whatever the lookup returns. After the null check below, the current
                // master is always the one named by this line, even when it already existed.
                storage.SisMasters.CurrentSisMaster = storage.SisMasters.GetSisMaster(currentIntercomServerClientNumber);
                if (storage.SisMasters.CurrentSisMaster == null)
                {
                    storage.SisMasters.CurrentSisMaster =
                        new StorageSisMaster(currentIntercomServerClientNumber, currentIntercomServerClientNr);
                    storage.SisMasters.Add(storage.SisMasters.CurrentSisMaster);
                }

                // A failed registration of the SIS number is only logged; the line is still stored
                // if it ends with '/'.
                if (!storage.SisMasters.CurrentSisMaster.AddIntercomServer(currentIntercomServerClientNr))
                {
                    logger.Error("DataLineSisMasterData.ProcessLine: Couldn't add SIS No. " + currentIntercomServerClientNr.Number +
                        " to the list of SIS Master with the number \"" + currentIntercomServerClientNumber + "\"!");
                }

                // This check runs after the master is made current and the SIS number registered,
                // so those changes remain even when the line is rejected.
                if (!line.EndsWith("/"))
                {
                    logger.ErrorFormat("SIS Master object line doesn't end with '/'. Line: {0:s}", line);
                    return false;
                }
                else
                {
                    storage.SisMasters.CurrentSisMaster.AddLine(line, currentIntercomServerClientNumber);
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Error("EXCEPTION in DataLineSisMasterData.ProcessLine: " + ex);
            }
            return false;
        }


        internal bool UpdateLine(
            StorageData data,
            StorageSisConnection sisConnection)
        {
            try
            {
                Lanbevel.Communication.Common.Defines.SisPlatforms sisPlatform =
                    sisConnection.SisPlatform;
                // Convert.ToByte on the enum is a checked conversion. A platform value above 255
                // throws OverflowException, which the catch turns into false. A value of 3 formats
                // as "03".
                string sisPlatformString= string.Format(
                    "{0:X2}", Convert.ToByte(sisPlatform));

                // The text is rendered with the first seven characters of the literal, "SISMAS=".
                // The removal further down drops 9 - 2 = 7 characters, the same length.
                StringBuilder lineText = new StringBuilder(data.ToString(
                    "SISMAS=40".Substring(0, 7)));
                // Shorter text is left unchanged and false is returned.
                if (lineText.Length >= SisConnectionObjectMinLength)
                {
                    // Offset 47 counts the prefix, so this edit must come before the prefix is
                    // removed. Spaces and slashes go last because removing them shifts positions.
                    lineText.Remove(47, 2);
                    lineText.Insert(47, sisPlatformString);

                    lineText.Remove(0, ("SISMAS=40").Length - 2);
                    lineText.Replace(" ", string.Empty);
                    lineText.Replace("/", string.Empty);
                    data.Data = lineText.ToString();
                    return true;
                }
                return false;
            }
            catch(Exception ex)
            {
                logger.Error("EXCEPTION in DataLineSisMasterData.UpdateLine: " + ex);
            }
            return false;
        }

        #endregion
    }
}
