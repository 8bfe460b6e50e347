/*
 * Moves data to and from an intercom server over the older master-data message path. Request
 * encodes the user, password and command as hex text, asks sisMsgs for the reply, and writes the
 * payloads of matching reply messages to a file. Transmit sends a command together with the hex of
 * a file's bytes, and uses the delete call when the command contains the delete constant. Both
 * methods build their strings with ConvertToASCIIData and report any failure as
 * DT_ERROR_CHECK_PWD.
 */
using System;
using System.IO;
using System.Text;
using Lanbevel.Common.DataTypes;
using log4net;

namespace Lanbevel.Communication.MessageLayer
{
    public class LegacyDataTransport : IDataTransport
    {
        private static ILog Logger = LogManager.GetLogger(typeof(LegacyDataTransport));
        private ISisMsgs sisMsgs;

        public LegacyDataTransport(ISisMsgs sisMsgs)
        {
            this.sisMsgs = sisMsgs;
        }

        public DataTransportResult Request(
            IConnectionDetails connDetails, string commandToExecute, string filePath)
        {
            // The file path is passed empty here, so the string holds only the encoded credentials
            // and command and never any file content.
            string data = ConvertToASCIIData(connDetails, commandToExecute, 
                string.Empty);

            IDataReceived dataReceived 
                = sisMsgs.ReceiveLegacyMasterData(new ISNr(connDetails.GetServerID()),
                data);

            // A null reply is the only failure Request reports, and the file is not opened in that
            // case.
            if(dataReceived == null)
            {
                return DataTransportResult.DT_ERROR_CHECK_PWD;
            }

            FileStream fileStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            // The file is emptied only when the reply carries messages, so a reply with none
            // leaves an existing file unchanged.
            if(fileStream.Length > 0 && dataReceived.Messages.Count > 0)
            {
                fileStream.SetLength(0);
            }

            BinaryWriter writer = new BinaryWriter(fileStream);
            foreach(ICMessage element in dataReceived.Messages )
            {
                //before we write anything to the file, we need to check first if the message matches with the file transfer of rule set pattern.
                if (element.Data[0] == 0x11 &&
                    element.Data[1] == 0x03)
                {
                    // The payload starts after the first four bytes of the message, so a 10-byte
                    // message yields 6 bytes of file data.
                    byte[] fileData = new byte[element.Length - 4];
                    Array.Copy(element.Data, 4, fileData, 0, fileData.Length);
                    writer.Write(fileData);
                }
            }
            writer.Flush();
            // Closing the writer also closes the underlying FileStream.
            writer.Close();
            return DataTransportResult.DT_SUCCESS;
        }

        public DataTransportResult Transmit(
            IConnectionDetails connDetails, string commandToExecute, string filePath)
        {
            if(commandToExecute.Contains(DataTransportConstants.CisCctFileDelete)) // delete command
            {
                // The command and the file content are encoded in separate calls. The call with an
                // empty path gives only the command part, and the call with an empty command gives
                // only the file bytes as hex.
                String data = ConvertToASCIIData(connDetails, commandToExecute, string.Empty);
                String strCert = ConvertToASCIIData(connDetails, string.Empty, filePath);
                if (sisMsgs.SendLegacyMasterRemoteDeleteCommand(
                    new ISNr(connDetails.GetServerID()),
                    data, strCert))
                {
                    return DataTransportResult.DT_SUCCESS;
                }
            }
            else if(sisMsgs.SendLegacyMasterRemoteCommand(
                new ISNr(connDetails.GetServerID()),
                ConvertToASCIIData(connDetails, commandToExecute, string.Empty),
                ConvertToASCIIData(connDetails, string.Empty, filePath)))
            {
                return DataTransportResult.DT_SUCCESS;
            }
            // Reached when either send call returns false. This includes a failed delete, which
            // does not fall through to the general send.
            return DataTransportResult.DT_ERROR_CHECK_PWD;
        }

        private string ConvertToASCIIData(IConnectionDetails connDetails,
            string commandToExecute, string filePath)
        {
            StringBuilder sb;
            try
            {
                // Handle the command
                sb = new StringBuilder();
                // With an empty command no credentials are written, and the result is only the
                // file hex or an empty string.
                if(commandToExecute != String.Empty)
                {
                    string user = connDetails.GetUser();
                    string pwd = connDetails.GetPassword();
                
                    string writeF = DataTransportConstants.CisCctFileWrite + " " + DataTransportConstants.SubsystemCertificates;
                    string readF = DataTransportConstants.CisCctFileRead + " " + DataTransportConstants.SubsystemCertificates;
                    string deleteF = DataTransportConstants.CisCctFileDelete + " " + DataTransportConstants.SubsystemCertificates;

                    // User
                    foreach(char c in user)
                    {
                        // Each character is written as its code in uppercase hex without padding,
                        // and 00 ends the field, so user "ab" gives 6162 followed by 00.
                        sb.Append(((int)c).ToString("X"));
                    }
                    sb.Append("00");

                    // Password
                    foreach(char c in pwd)
                    {
                        sb.Append(((int)c).ToString("X"));
                    }
                    sb.Append("00");

                    // Command
                    int indexWrite = commandToExecute.IndexOf(writeF);
                    if(indexWrite > -1)
                    {
                        // The found position is replaced by the prefix length, so the loop below
                        // compares each space's index with the prefix length rather than with
                        // where the prefix occurred.
                        indexWrite = writeF.Length;
                    }
                    int indexRead = commandToExecute.IndexOf(readF);
                    if(indexRead > -1)
                    {
                        indexRead = readF.Length;
                    }
                    int indexDelete = commandToExecute.IndexOf(deleteF);
                    if(indexDelete > -1)
                    {
                        indexDelete = deleteF.Length;
                    }
                    int index = 0;
                    foreach(char c in commandToExecute)
                    {
                        // Spaces at or before the prefix length become 00 separators, and later
                        // spaces are kept as 20, so arguments that contain spaces stay intact.
                        if(c == ' ')
                        {
                            if((indexWrite > -1 && index > indexWrite) ||
                                (indexRead > -1 && index > indexRead) ||
                                    (indexDelete > -1 && index > indexDelete))
                            {
                                sb.Append(((int)c).ToString("X"));
                            }
                            else
                            {
                                sb.Append("00");
                            }
                        }
                        else
                        {
                            sb.Append(((int)c).ToString("X"));
                        }
                        ++index;
                    }
                    sb.Append("00");

                    if(String.IsNullOrEmpty(filePath))
                    {
                        return sb.ToString();
                    }
                }

                // Also reached after a command was built when a path is given but the file does
                // not exist. The command is then dropped and an empty string is returned.
                if(String.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                {
                    return String.Empty;
                }

                // Get bytes of certificate file
                byte[] buffer = File.ReadAllBytes(filePath);

                StringBuilder fileHex = new StringBuilder();
                foreach(byte b in buffer)
                {
                    // File bytes are padded to two hex digits, so byte 0x0A gives 0A and every
                    // byte takes exactly two characters.
                    fileHex.Append(((int)b).ToString("X").PadLeft(2, '0'));
                }
                return sb.ToString() + fileHex.ToString();
            }
            catch(Exception ex)
            {
                // Any exception, such as a failed file read, is logged and results in an empty
                // string.
                Logger.Error("Exception in methode \"ConvertToASCIIData\": ", ex);
            }
            return String.Empty;
        }
    }
}
