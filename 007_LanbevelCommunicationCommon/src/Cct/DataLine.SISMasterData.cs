/*
 * Handles SIS master lines, those beginning with SISMAS=40, and writes a master's platform back
 * into its stored text. ProcessLine looks up the master by the number at offset 22 and always
 * stores the result as CurrentSisMaster. When no master exists, it creates and adds one, then
 * registers the SIS number and stores the line. The other SIS handlers can then work with that
 * master. UpdateLine renders the StorageData text, puts the platform as two hex digits at offset
 * 47, and removes the prefix, spaces and slashes.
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

    internal class DataLineSisMasterData : ICCTLine
    {
        #region Local fields and constants

        private static readonly ILog logger = LogManager.GetLogger(typeof(DataLineSisMasterData));
        private readonly string datalineSisMaster = "SISMAS=40";
        /// <summary>
        /// Shortest rendered text that UpdateLine will edit.
        /// </summary>
        private const int SisMasterObjectMinLength = 70;

        #endregion

        #region Implementation of ICCTLine

        public string LineCode { get { return this.datalineSisMaster; } }

        #endregion

        #region Public static methods

        public static bool IsSisMaster(string line)
        {
            return new DataLineSisMasterData().CheckLine(line);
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
                // 1234567. Invalid or oversized numbers throw into the catch.
                IISNr currentIntercomServerClientNr = new ISNr(line.Substring(19, 2));
                uint currentIntercomServerClientNumber =
                    Convert.ToUInt32(line.Substring(22, 9).Replace(" ", string.Empty));
                Address address = new Address(line.Substring(9, 2));

                Byte SP_config;
                Conversions.HexStringToByte(line.Substring(7, 2), out SP_config);

                // Set from the lookup on every call. After the null check, the current master is
                // the one named by this line, whether it is new or already existed.
                storage.SisMasters.CurrentSisMaster = storage.SisMasters.GetSisMaster(currentIntercomServerClientNumber);
                if(storage.SisMasters.CurrentSisMaster == null)
                {
                    storage.SisMasters.CurrentSisMaster =
                        new StorageSisMaster(currentIntercomServerClientNumber, currentIntercomServerClientNr);
                    storage.SisMasters.Add(storage.SisMasters.CurrentSisMaster);
                }
                
                // If the SIS number cannot be registered, the failure is logged and the line is
                // still handled.
                if(!storage.SisMasters.CurrentSisMaster.AddIntercomServer(currentIntercomServerClientNr))
                {
                    logger.Error("DataLineSisMasterData.ProcessLine: Couldn't add SIS No. " + currentIntercomServerClientNr.Number +
                        " to the list of SIS Master with the number \"" + currentIntercomServerClientNumber + "\"!");
                }

                // The master is already current and the SIS number already registered when this
                // check runs, so those changes stay even when the line is rejected.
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
            StorageSisMaster intercomServer)
        {
            try
            {
                Lanbevel.Communication.Common.Defines.SisPlatforms sisPlatform =
                    intercomServer.Platform;
                // The enum is cast to Int32 and then to Byte. In the default unchecked context,
                // only the low byte is kept, so 0x1FF would format as "FF" and 3 as "03".
                string sisPlatformString = string.Format(
                    "{0:X2}", (Byte)(Int32)(sisPlatform));
                
                // "SISMAS=" is the first seven characters of the line code. The later removal of 9
                // - 2 = 7 characters strips exactly that prefix.
                StringBuilder lineText = new StringBuilder(data.ToString(
                    this.datalineSisMaster.Substring(0, 7)));
                // Text shorter than 70 is left unchanged and false is returned.
                if(lineText.Length >= SisMasterObjectMinLength)
                {
                    // The offset includes the prefix, so this edit must come before the prefix is
                    // removed. Spaces and slashes are removed last because that moves positions.
                    lineText.Remove(47, 2);
                    lineText.Insert(47, sisPlatformString);

                    lineText.Remove(0, (this.datalineSisMaster).Length - 2);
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
