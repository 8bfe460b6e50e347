/*
 * Chooses how a file transfer reaches a server: SSH first, then a legacy transport. Request and
 * Transmit first try the remembered working SSH endpoint when it is in the given list. Otherwise
 * they try each listed endpoint in order until one returns OkSsh, and that endpoint is remembered.
 * If none succeeds, the list is empty or an ICX connection is forced, the legacy transport runs,
 * and its Ok becomes RequestOkLegacy or TransmitOkLegacy. GetLastWorkingSshConnection exposes the
 * remembered endpoint, which callers can pass back into the next call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Lanbevel.Communication.Common.DataTypes;
using log4net;

namespace Lanbevel.Communication.MessageLayer
{
    public class TransportLogic
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        private SshDataTransport sshDataTransport;
        private LegacyDataTransport legacyDataTransport;
        private ConnectionDetailsServer lastWorkingSshConnection;

        public TransportLogic(ISisMsgs sisMsgs)
        {
            sshDataTransport = new SshDataTransport();
            legacyDataTransport = new LegacyDataTransport(sisMsgs);
        }

        /// <param name="connectionDetailsServer">List of IP addresses</param>
        public DataTransportResult Transmit(List<ConnectionDetailsServer> connectionDetailsServer, byte serverId, string filePath, TransportType type, System.Version version, bool forceIcxConnection, ConnectionDetailsServer lastWorkingSshConnection)
        {
            // Both transports are created in the constructor, so this guard only fails if a field
            // was cleared.
            if (sshDataTransport == null || legacyDataTransport == null)
                return DataTransportResult.TransmitFailed;

            try
            {
                DataTransportResult transferResult = DataTransportResult.Ok;
                // Built once for SSH and legacy alike; with forceIcxConnection false, the
                // certificate file name is wrapped in double quotes.
                string transmitCommand = GetTransmitCommandWithTransportType(type, filePath, forceIcxConnection);
                ConnectionDetails ssh = null;
                bool retryWithLegacy = false;

                if (!forceIcxConnection)
                {
                    // This reads the parameter, which shadows the field; the field is written only
                    // through this and is read back by GetLastWorkingSshConnection.
                    if (lastWorkingSshConnection != null)
                    {
                        // A remembered endpoint that is missing from the list is dropped, and
                        // every listed endpoint is tried instead.
                        if (connectionDetailsServer.Contains(lastWorkingSshConnection)) //< last working SSH connection must be used if available 
                        {
                            ssh = new ConnectionDetails(version, serverId, lastWorkingSshConnection);
                            transferResult = sshDataTransport.Transmit(ssh, transmitCommand, filePath);
                            if (transferResult != DataTransportResult.OkSsh)
                            {
                                logger.Debug($"Transmit via SSH failed, trying with legacy.");

                                retryWithLegacy = true;
                                this.lastWorkingSshConnection = null;
                            }
                        }
                        else
                        {
                            retryWithLegacy = true;
                            this.lastWorkingSshConnection = null;
                        }
                    }

                    // Runs when nothing was remembered, or the remembered endpoint failed or is
                    // unlisted; a failed one is tried again in list order, for example list A, B
                    // with B failing tries A and then B.
                    if (retryWithLegacy || lastWorkingSshConnection == null)
                    {
                        foreach (var c in connectionDetailsServer)
                        {
                            ssh = new ConnectionDetails(version, serverId, c);
                            try
                            {
                                logger.Debug($"\"TransportLogic.Transmit\" SSH command: {transmitCommand}, filePath: {filePath}");
                                transferResult = sshDataTransport.Transmit(ssh, transmitCommand, filePath);
                            }
                            catch (Exception e)
                            {
                                transferResult = DataTransportResult.TransmitFailed;
                                logger.Error("Exception in method \"TransportLogic.Transmit\" legacy transmit failed due to reason: ", e); //< should no longer happen for SSH
                            }

                            if (transferResult == DataTransportResult.OkSsh)
                            {
                                // Stores a new object with the same host and port rather than the
                                // list element.
                                this.lastWorkingSshConnection = new ConnectionDetailsServer(c.Host, c.Port);
                                break;
                            }
                        }
                    }
                }

                // Legacy path. With an empty list and no remembered endpoint the loop does nothing
                // and transferResult stays Ok, which is why Count == 0 is checked separately. With
                // forceIcxConnection the SSH branch is skipped, so this is the only transfer.
                if ((transferResult != DataTransportResult.OkSsh || connectionDetailsServer.Count == 0) || forceIcxConnection)
                {
                    // The legacy transport gets null server details when SSH was never attempted,
                    // otherwise the details of the last endpoint tried.
                    if (ssh == null)
                        ssh = new ConnectionDetails(version, serverId, null);
                    this.lastWorkingSshConnection = null;

                    // Quotes are stripped only for the legacy call; the SSH calls above received
                    // the path as given.
                    if (filePath.Contains("\""))
                        filePath = filePath.Replace("\"", string.Empty);

                    logger.Debug($"\"TransportLogic.Transmit\" Legacy command: {transmitCommand}, filePath: {filePath}");
                    transferResult = legacyDataTransport.Transmit(ssh, transmitCommand, filePath);
                    if (transferResult == DataTransportResult.Ok)
                        transferResult = DataTransportResult.TransmitOkLegacy;
                }

                return transferResult;
            }
            catch (Exception e)
            {
                logger.Error("Exception in method \"TransportLogic.Transmit\": ", e);
            }

            return DataTransportResult.TransmitFailed;
        }


        public DataTransportResult Request(List<ConnectionDetailsServer> connectionDetailsServer, byte serverId, string filePath, TransportType type, System.Version version, bool forceIcxConnection, ConnectionDetailsServer lastWorkingSshConnection)
        {
            if (sshDataTransport == null || legacyDataTransport == null)
                return DataTransportResult.RequestFailed;

            DataTransportResult transferResult = DataTransportResult.Ok;
            try
            {
                // Stripped up front here, unlike in Transmit, because the path names a local file
                // that both transports write.
                if (filePath.Contains("\""))
                    filePath = filePath.Replace("\"", string.Empty);

                FileInfo fi = new FileInfo(filePath);
                // Creates the target directory so the SSH completion callback or the legacy
                // transport can write the file; an existing directory is left as it is.
                fi.Directory.Create();

                ConnectionDetails ssh = null;
                // For certificates only the part after the last backslash goes to the server, for
                // example C:\certs\a.pem becomes a.pem; configuration and list requests ignore the
                // name.
                string requestCommand = GetRequestCommandWithTransportType(type, GetFileName(type, filePath), forceIcxConnection);
                bool retryWithLegacy = false;

                if (!forceIcxConnection)
                {
                    // Same selection as Transmit: the parameter decides the first attempt, and
                    // only the field is updated.
                    if (lastWorkingSshConnection != null)
                    {
                        if (connectionDetailsServer.Contains(lastWorkingSshConnection)) //< last working SSH connection must be used if available 
                        {
                            ssh = new ConnectionDetails(version, serverId, lastWorkingSshConnection);
                            transferResult = sshDataTransport.Request(ssh, requestCommand, filePath);

                            if (transferResult != DataTransportResult.OkSsh)
                            {
                                retryWithLegacy = true;
                                this.lastWorkingSshConnection = null;
                            }
                        }
                        else
                        {
                            retryWithLegacy = true;
                            this.lastWorkingSshConnection = null;
                        }
                    }

                    // Falls through to every listed endpoint in order, stopping at the first
                    // OkSsh.
                    if (retryWithLegacy || lastWorkingSshConnection == null)
                    {
                        foreach (var c in connectionDetailsServer)
                        {
                            ssh = new ConnectionDetails(version, serverId, c);
                            try
                            {
                                logger.Debug($"\"TransportLogic.Request\" SSH command: {requestCommand}, filePath: {filePath}");
                                transferResult = sshDataTransport.Request(ssh, requestCommand, filePath);
                            }
                            catch (Exception e)
                            {
                                // Any exception from one endpoint counts as a failure and the loop
                                // moves on to the next.
                                transferResult = DataTransportResult.RequestFailed;
                            }

                            if (transferResult == DataTransportResult.OkSsh)
                            {
                                this.lastWorkingSshConnection = new ConnectionDetailsServer(c.Host, c.Port);
                                break;
                            }
                        }
                    }
                }

                // Legacy fallback under the same conditions as Transmit; an empty list is caught
                // by Count == 0 because transferResult may still be Ok.
                if ((transferResult != DataTransportResult.OkSsh || connectionDetailsServer.Count == 0) || forceIcxConnection)
                {
                    if (ssh == null)
                        ssh = new ConnectionDetails(version, serverId, null);
                    this.lastWorkingSshConnection = null;

                    logger.Debug($"\"TransportLogic.Request\" Legacy command: {requestCommand}, filePath: {filePath}");
                    transferResult = legacyDataTransport.Request(ssh, requestCommand, filePath); //< This is blocking call
                    if (transferResult == DataTransportResult.Ok)
                        transferResult = DataTransportResult.RequestOkLegacy;
                }
                return transferResult;
            }
            catch (Exception e)
            {
                logger.Error("Exception in method \"TransportLogic.Request\": ", e);
            }

            return DataTransportResult.TransmitFailed;
        }

        /// <summary>
        /// Reflects the most recent Request or Transmit: null after a legacy fallback or a failed
        /// remembered endpoint, otherwise the endpoint that last gave OkSsh.
        /// </summary>
        public ConnectionDetailsServer GetLastWorkingSshConnection()
        {
            return lastWorkingSshConnection;
        }

        /// <summary>
        /// Builds the remote command: certificate write and delete use the subsystem constant and
        /// the file name after the last backslash, quoted unless ICX is forced. Configuration uses
        /// a fixed command without a name, and other types give an empty string.
        /// </summary>
        private string GetTransmitCommandWithTransportType(TransportType type, string fileName, bool forceIcxConnection)
        {
            string lcaPath = string.Empty;
            if (!forceIcxConnection)
                lcaPath = "\"";
            switch (type)
            {
                case TransportType.TransportTypeCertificates:
                    // LastIndexOf returns -1 when there is no backslash, so + 1 starts at 0 and
                    // keeps the whole name.
                    int startIndex = fileName.LastIndexOf('\\') + 1;
                    string substring = fileName.Substring(startIndex);
                    return (DataTransportConstants.CisCctFileWrite + " " + DataTransportConstants.SubsystemCertificates + " " + lcaPath + substring + lcaPath);
                
                case TransportType.TransportTypeDelete:
                    int delstartIndex = fileName.LastIndexOf('\\') + 1;
                    string delsubstring = fileName.Substring(delstartIndex);
                    return (DataTransportConstants.CisCctFileDelete + " " + DataTransportConstants.SubsystemCertificates + " " + lcaPath + delsubstring + lcaPath);
                
                case TransportType.TransportTypeConfiguration:
                    return DataTransportConstants.CisCctWriteConfig;
                
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Request counterpart: a quoted certificate file name with the read constant, or fixed
        /// commands for configuration and the certificate list, and an empty string otherwise.
        /// </summary>
        private string GetRequestCommandWithTransportType(TransportType type, string fileName, bool forceIcxConnection)
        {
            string lcaPath = string.Empty;
            if (!forceIcxConnection)
                lcaPath = "\"";
            switch (type)
            {
                case TransportType.TransportTypeCertificates:
                    return (DataTransportConstants.CisCctFileRead + " " + DataTransportConstants.SubsystemCertificates + " " + lcaPath + fileName + lcaPath);

                case TransportType.TransportTypeConfiguration:
                    return DataTransportConstants.CisCctReadConfig;

                case TransportType.TransportTypeCertificatesList:
                    return DataTransportConstants.CisCctFileList;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Strips the directory for certificate requests only; other types keep the full path, and
        /// on an exception the input is returned unchanged.
        /// </summary>
        private string GetFileName(TransportType type, string fileName)
        {
            try
            {
                if (type == TransportType.TransportTypeCertificates)
                {
                    int lastIndexOfBackSlash = fileName.LastIndexOf('\\');
                    return fileName.Substring(lastIndexOfBackSlash + 1);
                }
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Exception in TransportLogic.GetFileName: {0}", e);
                return fileName;
            }

            return fileName;
        }
    }
}
