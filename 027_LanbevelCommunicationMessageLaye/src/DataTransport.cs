using System.IO;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Moves a file to or from a SIS master (SshDataTransport, LegacyDataTransport).
    /// </summary>
    public interface IDataTransport
    {
        DataTransportResult Request(IConnectionDetails connDetails, string command, string filePath);

        DataTransportResult Transmit(IConnectionDetails connDetails, string command, string filePath);
    }

    /// <summary>
    /// Server address, server id and login of one transfer (ConnectionDetails).
    /// </summary>
    public interface IConnectionDetails
    {
        Common.DataTypes.ConnectionDetailsServer GetConnectionDetailsServer();

        string GetUser();

        string GetPassword();

        byte GetServerID();
    }

    /// <summary>
    /// Result of a SIS master transfer. DataLogic, ISReceiveMsgs and IsSendMsgs name the results of
    /// TransportLogic under other names: the SSH transfer that worked (OkSsh) is their NoResult, OK
    /// and Success; a request done over the ICX messages after SSH failed (RequestOkLegacy) is their
    /// TimeOut and TryOtherMethod; a transmit done that way (TransmitOkLegacy) is their CheckSum and
    /// TransportSuccessCleanupFailure. LegacyDataTransport itself answers DT_SUCCESS (Ok).
    /// </summary>
    public enum DataTransportResult
    {
        OkSsh,
        NoResult = OkSsh,
        OK = OkSsh,
        Success = OkSsh,
        RequestOkLegacy,
        TimeOut = RequestOkLegacy,
        TryOtherMethod = RequestOkLegacy,
        TransmitOkLegacy,
        CheckSum = TransmitOkLegacy,
        TransportSuccessCleanupFailure = TransmitOkLegacy,
        Ok,
        DT_SUCCESS = Ok,
        DT_ERROR_CHECK_PWD,
        Error,
        CheckData,
        NullReference,
        InvalidConnection,
        TimeoutConnect,
        RequestInProgress,
        RequestFailed,
        RequestTimeout,
        TransmitInProgress,
        TransmitFailed,
        TransmitTimeout
    }

    /// <summary>
    /// What is moved. DataLogic names the kinds TransportLogic builds its commands for by the file
    /// they concern.
    /// </summary>
    public enum TransportType
    {
        TransportTypeConfiguration,
        MasterJSON = TransportTypeConfiguration,
        TransportTypeCertificatesList,
        FileList = TransportTypeCertificatesList,
        TransportTypeCertificates,
        Certificate = TransportTypeCertificates,
        TransportTypeDelete,
        DeleteFile = TransportTypeDelete
    }

    /// <summary>
    /// Commands of the SIS master's configuration service and the files of a SIS master beside the
    /// CCT file: &lt;folder&gt;\&lt;serial number&gt;\ holds the master data and the file list, its
    /// certificates sit in the certificates folder below.
    /// </summary>
    public static class DataTransportConstants
    {
        public const string CisCctFileWrite = "cis-cct file-write";
        public const string CisCctFileRead = "cis-cct file-read";
        public const string CisCctFileDelete = "cis-cct file-delete";
        public const string CisCctFileList = "cis-cct file-list " + SubsystemCertificates;
        public const string CisCctWriteConfig = "cis-cct write-config";
        public const string CisCctReadConfig = "cis-cct read-config";
        public const string SubsystemCertificates = "certificates";

        public const string MasterJSONFileName = "master_data.json";
        public const string FileListFileName = "file_list.json";
        public const string CctFileName = "CCTFile.cct";

        // The login of the SIS master's configuration service (version 1.0 of the transfer).
        public const string LanbevelCctUser = "cct";
        public const string LanbevelCctUserPassword = "";

        /// <summary>
        /// Received files go beside the CCT file; files to be sent are taken from the folder they
        /// were unpacked to (pathToCurrentTmpDir\nameOfCurrentTmpFolder).
        /// </summary>
        public static string GetDataTransportFilePath(string filePath, string nameOfCurrentTmpFolder, string pathToCurrentTmpDir, string sisMasterSerialNr, string fileName, TransportType type)
        {
            string folder = string.IsNullOrEmpty(pathToCurrentTmpDir) ? Path.GetDirectoryName(filePath) : pathToCurrentTmpDir + "\\" + nameOfCurrentTmpFolder;
            folder += "\\" + sisMasterSerialNr;
            if (type == TransportType.Certificate)
            {
                folder += "\\" + SubsystemCertificates;
            }
            return folder + "\\" + fileName;
        }

        public static string GetDataTransportCertificatesFilePath(string filePath, string sisMasterSerialNr)
        {
            return Path.GetDirectoryName(filePath) + "\\" + sisMasterSerialNr + "\\" + SubsystemCertificates;
        }
    }
}
