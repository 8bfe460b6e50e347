/*
 * Parses and rewrites the CPU card record of the CCT configuration text. That record is the line
 * beginning with DATA=, then the ByteToHexString form of 14, then 00. ProcessLine copies
 * fixed-offset fields from the line into the storage's current intercom server, so that server
 * must already be current when the line arrives. UpdateLine works the other way for two of those
 * fields. It writes the server's serial number and central flags back into the StorageData text at
 * the same offsets ProcessLine reads.
 */
namespace Lanbevel.Communication.Common.Cct
{
    using Lanbevel.Common.Defines;
    using Lanbevel.Utils.Functions;
    using log4net;
    using System;
    using System.Collections.Generic;
    using Lanbevel.Communication.Common.DataTypes;
    using System.Text;

    internal class DataLineCPUCard : ICCTLine
    {
        #region Local fields and constants

        private static readonly ILog logger = LogManager.GetLogger(typeof(DataLineCPUCard));
        /// <summary>
        /// Prefix used by both LineCode and CheckLine. It is matched with StartsWith, so the line
        /// must begin with exactly this text.
        /// </summary>
        private readonly string datalineCpuCard =
            "DATA=" + Lanbevel.Utils.Functions.Conversions.ByteToHexString(14) + "00";

        #endregion

        #region Implementation of ICCTLine

        public string LineCode { get { return this.datalineCpuCard; } }

        public bool CheckLine(string line)
        {
            return line.StartsWith(this.LineCode);
        }

        public bool ProcessLine(string line, CCTStorage storage, IDictionary<string, string> sisVersions = null)
        {
            try
            {
                // Every offset counts from the start of the whole line, including its DATA=
                // prefix. A Substring past the end throws and the catch returns false. Fields
                // assigned before the throw keep their new values.
                IBlockNr blockNr = new BlockNr(line.Substring(115, 2));
                StorageIntercomServer intercomServer = storage.IntercomServers.CurrentIntercomServer;
                intercomServer.BlockNr = blockNr;
                intercomServer.Password = line.Substring(85, 4);
                intercomServer.Version = Lanbevel.Communication.Common.DataTypes.Version.GetSoftwareVersion(line.Substring(30, 4), true);

                byte tmpCentralFlags = 0;
                // Central flags and server type are two hex characters each, at offsets 97 and 92.
                Conversions.HexStringToByte(line.Substring(97, 2), out tmpCentralFlags);
                intercomServer.CentralFlags = tmpCentralFlags;

                byte tmpIntercomServerType = 0;
                Conversions.HexStringToByte(line.Substring(92, 2), out tmpIntercomServerType);
                intercomServer.Type = (IntercomServerTypes)tmpIntercomServerType;
                ISVersion.GenerationVersion(intercomServer.Version, tmpIntercomServerType);

                // The serial number is 9 characters at offset 155 and is read only when the line
                // is longer than 164. Spaces are removed, so " 12 34567" becomes "1234567".
                if (line.Length > (155 + 9))
                {
                    intercomServer.SerialNr = line.Substring(155, 9).Replace(" ", String.Empty);
                }

                // The sum is 194. The last hex pair read below spans offsets 192 and 193, so a
                // shorter line, or a server that is not of type SIS, leaves SISVersion unset
                // instead of throwing. The four pairs sit at 185, 187, 190 and 192.
                const int LenContainsSISVersion = 185 + 2 + 2 + 2 + 2 + 1;
                if (line.Length >= LenContainsSISVersion && intercomServer.Type == IntercomServerTypes.SIS)
                {
                    byte[] sisVersionBytes = new byte[4];
                    sisVersionBytes[0] = Convert.ToByte(line.Substring(185, 2), 16);
                    sisVersionBytes[1] = Convert.ToByte(line.Substring(187, 2), 16);
                    sisVersionBytes[2] = Convert.ToByte(line.Substring(190, 2), 16);
                    sisVersionBytes[3] = Convert.ToByte(line.Substring(192, 2), 16);
                    intercomServer.SISVersion = SISVersion.GetSoftwareVersion(sisVersionBytes);
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error("EXCEPTION in DataLineCPUCard.ProcessLine: " + ex);
            }
            return false;
        }

        internal bool UpdateLine(StorageData data, StorageIntercomServer intercomServer)
        {
            StringBuilder lineText = new StringBuilder(data.ToString(
                "DATA="
            ));

            // The serial field at 155..163 must exist in the rendered text. Otherwise data is left
            // untouched and false is returned.
            if(lineText.Length > (155 + 9))
            {
                // The later offset is edited first, so a serial replacement whose length differs
                // from 9 cannot shift the flags field at 97.
                lineText.Remove(155, 9);
                lineText.Insert(155, Lanbevel.Utils.Functions.Conversions.MakeGEDPackage(intercomServer.SerialNr));

                lineText.Remove(97, 2);
                lineText.Insert(97, Lanbevel.Utils.Functions.Conversions.ByteToHexString(intercomServer.CentralFlags));
                // The prefix is removed only after the positional edits, because those offsets
                // include it, just as in ProcessLine. Spaces and slashes are stripped last because
                // removing them moves every later position.
                lineText.Remove(0, ("DATA=").Length);
                lineText.Replace(" ", String.Empty);
                lineText.Replace("/", String.Empty);
                data.Data = lineText.ToString();
                return true;
            }

            return false;
        }

        #endregion
    }
}
