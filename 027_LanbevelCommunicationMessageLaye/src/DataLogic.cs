/*
 * Moves a device's configuration files to and from a server through one TransportLogic, which is
 * built from the given message object. Request fetches the master JSON, then the file list, then
 * each certificate that list names. Transmit fetches the file list, sends local certificate files
 * that differ by SHA-1, deletes server files that have no local counterpart, and then sends the
 * master JSON. Each stage runs only while the previous result is NoResult or TimeOut, or NoResult
 * or CheckSum in the sync. The parsed file list lives in the ManageJsonData singleton, so
 * DeserializeFromJsonToObjects must run before GetFileListData is read.
 */
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.Parsers.VirtuoSisJsonParser.VirtuoSisDataObjects;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Lanbevel.Communication.MessageLayer
{
    public class DataLogic
    {
        /// <summary>
        /// The protocol version passed to every TransportLogic call made by this instance.
        /// </summary>
        private readonly System.Version version;

        /// <summary>
        /// Created once in the constructor and used by every call of this instance;
        /// GetLastWorkingSshConnection reads from it.
        /// </summary>
        private readonly TransportLogic transportlogic;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(DataLogic));


        public DataLogic(ISisMsgs sisMsgs, System.Version version)
        {
            transportlogic = new TransportLogic(sisMsgs);
            this.version = version;
        }

        /// <summary>
        /// Downloads into filePath for the device's serial number. Returns the master JSON result
        /// unless that was NoResult or TimeOut, in which case it returns the file-list result.
        /// Returns Error on a null argument or on any exception.
        /// </summary>
        public DataTransportResult Request(StorageSisConnection storageSisConnection, string filePath)
        {
            if (transportlogic == null || storageSisConnection == null)
            {
                return DataTransportResult.Error;
            }

            // Declared before the try so the cleanup after the catch can delete a partly handled
            // file list. It stays empty until the file-list step, and DeleteFile ignores empty
            // paths.
            string fileListPath = string.Empty;

            try
            {
                DataTransportResult retVal = DataTransportResult.NoResult;
                // The serial number is padded to eight digits, e.g. 42 gives 00000042, and is used
                // to build the per-device paths.
                string sisMasterSerialNr = storageSisConnection.SisMasterSerialNr.ToString("D8");
                List<ConnectionDetailsServer> connectionDetailsServer = GetConnectionDetailsServerFromStorageSisConnection(storageSisConnection);
                // The first configured server ID, or 0 when the list is empty.
                byte serverId = storageSisConnection.ServerIds.FirstOrDefault();


                retVal = transportlogic.Request(connectionDetailsServer, serverId, DataTransportConstants.GetDataTransportFilePath(filePath, string.Empty, string.Empty, sisMasterSerialNr, DataTransportConstants.MasterJSONFileName, TransportType.MasterJSON), TransportType.MasterJSON, this.version, storageSisConnection.ForceIcxConnection, storageSisConnection.LastWorkingSshConnection);

                // Setting the flag on the caller's connection object means the following requests
                // in this call pass it on, and the caller keeps it.
                if (retVal == DataTransportResult.TimeOut)
                {
                    storageSisConnection.ForceIcxConnection = true;
                }

                if (retVal == DataTransportResult.NoResult || retVal == DataTransportResult.TimeOut)
                {
                    fileListPath = DataTransportConstants.GetDataTransportFilePath(filePath, string.Empty, string.Empty, sisMasterSerialNr, DataTransportConstants.FileListFileName, TransportType.FileList);
                    retVal = transportlogic.Request(connectionDetailsServer, serverId, fileListPath, TransportType.FileList, this.version, storageSisConnection.ForceIcxConnection, storageSisConnection.LastWorkingSshConnection);

                    if (retVal == DataTransportResult.NoResult || retVal == DataTransportResult.TimeOut)
                    {
                        // The certificate folder exists before any certificate is requested into
                        // it.
                        string savePathCertificates = DataTransportConstants.GetDataTransportCertificatesFilePath(filePath, sisMasterSerialNr);

                        if (!Directory.Exists(savePathCertificates))
                        {
                            Directory.CreateDirectory(savePathCertificates);
                        }

                        // When parsing fails, no certificates are requested. The result of each
                        // certificate request is ignored, so retVal stays the file-list result.
                        if (ManageJsonData.Instance.DeserializeFromJsonToObjects(fileListPath))
                        {
                            // A null certificate list is treated as empty.
                            foreach (FileListSubsystemData cert in ManageJsonData.Instance.GetFileListData()?.FileListSubsystem?.FileListSubsystemCertificates ?? Enumerable.Empty<FileListSubsystemData>())
                            {
                                transportlogic.Request(connectionDetailsServer, serverId, DataTransportConstants.GetDataTransportFilePath(filePath, string.Empty, string.Empty, sisMasterSerialNr, cert?.FileName, TransportType.Certificate), TransportType.Certificate, this.version, storageSisConnection.ForceIcxConnection, storageSisConnection.LastWorkingSshConnection);
                            }
                        }

                        // Reached only on the path where the file list was fetched and used; the
                        // list is not kept as a downloaded file.
                        DeleteFile(fileListPath);
                    }
                }

                return retVal;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"DataLogic.Request\": ", exception);
            }

            // Reached only after an exception.
            DeleteFile(fileListPath);

            return DataTransportResult.Error;
        }

        /// <summary>
        /// Uploads from filePath, or from the named temporary folder under pathToCurrentTmpDir, for
        /// the device. Returns NullReference on a null argument. There is no try here, so
        /// exceptions from the transport reach the caller. The downloaded file list is deleted on
        /// each branch below.
        /// </summary>
        public DataTransportResult Transmit(StorageSisConnection storageSisConnection, string filePath, string nameOfCurrentTmpFolderWithDataToBeSend, string pathToCurrentTmpDir)
        {
            DataTransportResult retVal = DataTransportResult.CheckData;

            if (transportlogic == null || storageSisConnection == null)
            {
                return DataTransportResult.NullReference;
            }

            string sisMasterSerialNr = storageSisConnection.SisMasterSerialNr.ToString("D8");

            Logger.Debug("Transmit data for SIS serial number: " + sisMasterSerialNr);

            List<ConnectionDetailsServer> connectionDetailsServer = GetConnectionDetailsServerFromStorageSisConnection(storageSisConnection);
            // Unlike Request, the server ID comes from the IS number, not from the ServerIds list.
            byte serverId = storageSisConnection.IsNr.Number;

            string fileListPath = DataTransportConstants.GetDataTransportFilePath(filePath, nameOfCurrentTmpFolderWithDataToBeSend, pathToCurrentTmpDir, sisMasterSerialNr, DataTransportConstants.FileListFileName, TransportType.FileList);
            // The server's current file list is fetched first so the sync step can compare local
            // files against it.
            retVal = transportlogic.Request(connectionDetailsServer, serverId, fileListPath, TransportType.FileList, this.version, storageSisConnection.ForceIcxConnection, storageSisConnection.LastWorkingSshConnection);

            Logger.Debug("Got file list from server");

            if (retVal == DataTransportResult.TimeOut)
            {
                storageSisConnection.ForceIcxConnection = true;
            }

            if (retVal == DataTransportResult.NoResult || retVal == DataTransportResult.TimeOut)
            {
                // Load file_list.json
                if (ManageJsonData.Instance.DeserializeFromJsonToObjects(fileListPath))
                {
                    Logger.Debug("cis-cct file write/delete called");
                    // Write or Delete files on server
                    retVal = TransportOrDeleteFilesOnServer(connectionDetailsServer, serverId, filePath, nameOfCurrentTmpFolderWithDataToBeSend, pathToCurrentTmpDir, sisMasterSerialNr, fileListPath, storageSisConnection.ForceIcxConnection, storageSisConnection.LastWorkingSshConnection);

                    // The master JSON is sent only when every sync step ended with NoResult or
                    // CheckSum; its result becomes the method's result.
                    if (retVal == DataTransportResult.NoResult || retVal == DataTransportResult.CheckSum)
                    {
                        DeleteFile(fileListPath);
                        Logger.Debug("cis-cct write-config called");
                        retVal = transportlogic.Transmit(connectionDetailsServer, serverId, DataTransportConstants.GetDataTransportFilePath(filePath, nameOfCurrentTmpFolderWithDataToBeSend, pathToCurrentTmpDir, sisMasterSerialNr, DataTransportConstants.MasterJSONFileName, TransportType.MasterJSON), TransportType.MasterJSON, this.version, storageSisConnection.ForceIcxConnection, storageSisConnection.LastWorkingSshConnection);
                    }
                    else
                    {
                        DeleteFile(fileListPath);
                    }
                }
                else
                {
                    DeleteFile(fileListPath);
                }
            }
            else
            {
                DeleteFile(fileListPath);
            }

            Logger.Debug("Transmit data finished for SIS serial number: " + sisMasterSerialNr);
            return retVal;
        }

        /// <summary>
        /// Passes through the transport's value; this class keeps no copy of it.
        /// </summary>
        public ConnectionDetailsServer GetLastWorkingSshConnection()
        {
            return transportlogic.GetLastWorkingSshConnection();
        }

        /// <summary>
        /// Skips null, empty and nonexistent paths, so callers can call it unconditionally.
        /// </summary>
        private void DeleteFile(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// Builds one endpoint per IP address of every network interface, all with the same SSH
        /// port. For example, two interfaces with two and one addresses give three entries, in
        /// interface order.
        /// </summary>
        private List<ConnectionDetailsServer> GetConnectionDetailsServerFromStorageSisConnection(StorageSisConnection storageSiSConnection)
        {
            List<ConnectionDetailsServer> connectionDetailsServer = new List<ConnectionDetailsServer>();

            int sshPort = storageSiSConnection.SshPort;

            foreach (StorageSisNetworkInterface networkInterface in storageSiSConnection.NetworkInterfaces)
            {
                foreach (StorageSisIpAddress ipAddress in networkInterface.IpAddresses)
                {
                    connectionDetailsServer.Add(new ConnectionDetailsServer(ipAddress.IpAddress.ToString(), sshPort));
                }
            }

            return connectionDetailsServer;
        }

        /// <summary>
        /// Makes two passes over the file list held by ManageJsonData. First, each local file is
        /// sent unless the server lists the same name with the same SHA-1. Then each server entry
        /// with no local file of that name is deleted on the server. It stops at the first result
        /// other than NoResult or CheckSum and returns it; an exception is logged and yields
        /// NullReference.
        /// </summary>
        private DataTransportResult TransportOrDeleteFilesOnServer(List<ConnectionDetailsServer> connectionDetailsServer, byte serverId, string filePath, string nameOfCurrentTmpFolderWithDataToBeSend, string pathToCurrentTmpDir, string sisMasterSerialNr, string fileListPath, bool forceIcxConnection, ConnectionDetailsServer lastWorkingSshConnection)
        {
            try
            {
                if (this.transportlogic == null)
                {
                    return DataTransportResult.NullReference;
                }

                DataTransportResult retVal = DataTransportResult.NoResult;
                FileListData fileListData = ManageJsonData.Instance.GetFileListData();

                // Local files are taken from the folder of the file list path, leaving out the
                // master JSON, file list and CCT file names.
                string[] currentCertFilesInFilePath = this.GetAllTransportableFilesInFilePath(fileListPath);
                List<string> transmittedFiles = new List<string>();

                foreach (string fileName in currentCertFilesInFilePath)
                {
                    bool transmittFile = true;

                    foreach (FileListSubsystemData cert in fileListData?.FileListSubsystem?.FileListSubsystemCertificates ?? Enumerable.Empty<FileListSubsystemData>())
                    {
                        // string.Equals here is ordinal and case-sensitive.
                        if (fileName.Equals(cert.FileName))
                        {
                            // The hash must match the stored string exactly, so the lowercase hex
                            // from GetSha1FromFile matters.
                            if (this.GetSha1FromFile(DataTransportConstants.GetDataTransportFilePath(filePath, nameOfCurrentTmpFolderWithDataToBeSend, pathToCurrentTmpDir, sisMasterSerialNr, fileName, TransportType.Certificate)).Equals(cert.FileHashSum))
                            {
                                transmittFile = false;
                            }

                            // Only the first server entry with this name is checked.
                            break;
                        }
                    }

                    // A skipped file leaves retVal as it was after the previous file.
                    if (transmittFile)
                    {
                        retVal = this.transportlogic.Transmit(connectionDetailsServer, serverId, DataTransportConstants.GetDataTransportFilePath(filePath, nameOfCurrentTmpFolderWithDataToBeSend, pathToCurrentTmpDir, sisMasterSerialNr, fileName, TransportType.Certificate), TransportType.Certificate, this.version, forceIcxConnection, lastWorkingSshConnection);
                    }

                    if (retVal != DataTransportResult.NoResult && retVal != DataTransportResult.CheckSum)
                    {
                        return retVal;
                    }

                    // Every local file is recorded, whether it was sent or skipped, so the delete
                    // pass keeps it on the server.
                    transmittedFiles.Add(fileName);
                }

                foreach (FileListSubsystemData cert in fileListData?.FileListSubsystem?.FileListSubsystemCertificates ?? Enumerable.Empty<FileListSubsystemData>())
                {
                    bool deleteFileDueToNotExistingInJson = true;

                    foreach (string fileName in transmittedFiles)
                    {
                        if (fileName.Equals(cert.FileName))
                        {
                            deleteFileDueToNotExistingInJson = false;
                        }
                    }

                    if (deleteFileDueToNotExistingInJson)
                    {
                        // For a deletion, the server's file name itself is passed as the path.
                        retVal = this.transportlogic.Transmit(connectionDetailsServer, serverId, cert.FileName, TransportType.DeleteFile, this.version, forceIcxConnection, lastWorkingSshConnection);
                    }

                    if (retVal != DataTransportResult.NoResult && retVal != DataTransportResult.CheckSum)
                    {
                        return retVal;
                    }
                }

                return retVal;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"TransportOrDeleteFilesOnServer\": ", exception);
            }

            // Reached only after an exception.
            return DataTransportResult.NullReference;
        }

        /// <summary>
        /// Get all transportable files
        /// </summary>
        /// <param name="filepath">The complete path to get all transportable files from</param>
        private string[] GetAllTransportableFilesInFilePath(string filepath)
        {
            // For a path like C:\a\b\list.json, the folder C:\a\b is scanned. A path without a
            // backslash gives -1 here, Substring throws, and the caller's catch turns that into
            // NullReference.
            int lastindexofslash = filepath.LastIndexOf('\\');

            // All subfolders are searched but only bare names are kept, so the same name in two
            // folders appears twice.
            string[] allFilesInDirectory = Directory.GetFiles(filepath.Substring(0, lastindexofslash), "*", SearchOption.AllDirectories).Select(f => Path.GetFileName(f)).ToArray();
            List<string> retlist = new List<string>();

            foreach (string file in allFilesInDirectory)
            {
                if (!file.Equals(DataTransportConstants.MasterJSONFileName) && !file.Equals(DataTransportConstants.FileListFileName) && !file.Equals(DataTransportConstants.CctFileName))
                {
                    retlist.Add(file);
                }
            }

            return retlist.ToArray();
        }

        /// <summary>
        /// Calculates the Sha1 (SHA-1) from a file on disk
        /// </summary>
        /// <param name="filePath">The absolut full path</param>
        /// <returns>Returns the SHA-1 as string</returns>
        private string GetSha1FromFile(string filePath)
        {
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open))
            using (BufferedStream bufferedStream = new BufferedStream(fileStream))
            using (SHA1Managed sha1Managed = new SHA1Managed())
            {
                byte[] hash = sha1Managed.ComputeHash(bufferedStream);
                StringBuilder formattedHash = new StringBuilder(2 * hash.Length);

                foreach (byte b in hash)
                {
                    // Each byte becomes two uppercase hex digits, e.g. 0x0A gives 0A; the 20 hash
                    // bytes give 40 characters.
                    formattedHash.AppendFormat("{0:X2}", b);
                }

                // Lowercased, so 0A ends up as 0a; the comparison against the file list hash is
                // case-sensitive.
                return formattedHash.ToString().ToLower();
            }
        }
    }
}
