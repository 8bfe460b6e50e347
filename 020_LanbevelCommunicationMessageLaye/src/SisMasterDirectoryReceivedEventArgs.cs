using System;
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Raised for a SIS master directory, together with the master serial number and the message
    /// format version.
    /// </summary>
    public class SisMasterDirectoryReceivedEventArgs : EventArgs
    {
        public SisMasterDirectoryReceivedEventArgs(ushort transactionId, uint serialNumerOfMaster, ushort versionOfMessageFormat, IDataReceived data, bool objectIsComplete)
        {
            this.TransactionId = transactionId;
            this.SerialNumerOfMaster = serialNumerOfMaster;
            this.VersionOfMessageFormat = versionOfMessageFormat;
            this.DirectoryData = data;
            this.ObjectIsComplete = objectIsComplete;
        }

        /// <summary>
        /// Transaction ID of the first SIS master upload message.
        /// </summary>
        public ushort TransactionId { get; private set; }

        /// <summary>
        /// Serial number of the SIS master upload message.
        /// </summary>
        public uint SerialNumerOfMaster { get; private set; }

        /// <summary>
        /// Version of the master upload message format of the IS.
        /// </summary>
        public ushort VersionOfMessageFormat { get; private set; }

        /// <summary>
        /// Data of the SIS master upload message.
        /// </summary>
        public IDataReceived DirectoryData { get; private set; }

        /// <summary>
        /// If the SIS master upload object is complete, all expected messages have been received.
        /// </summary>
        public bool ObjectIsComplete { get; private set; }
    }
}
