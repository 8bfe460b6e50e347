/*
 * Holds the source and destination storage of one intercom server and its block for a send or
 * receive. SendRecCommands fills it: for a send the source comes from the file storage and the
 * destination from the received one, and for a receive the other way round. Any part without a
 * match stays null.
 */
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;

namespace Lanbevel.Communication.MessageLayer
{
    public class SendRecData
    {
        public SendRecData()
        {

        }

        public StorageBlock SourceStorageBlock
        {
            get { return sourceBlock; }
            set { sourceBlock = value; }
        }

        public StorageIntercomServer SourceStorageIS
        {
            get { return sourceIS; }
            set { sourceIS = value; }
        }

        public StorageBlock DestinationStorageBlock
        {
            get { return destinationBlock; }
            set { destinationBlock = value; }
        }

        public StorageIntercomServer DestinationStorageIS
        {
            get { return destinationIS; }
            set { destinationIS = value; }
        }

        public bool IgnoreBlockData
        {
            get { return ignoreBlockData; }
            set { ignoreBlockData = value; }
        }

        private StorageBlock sourceBlock;
        private StorageIntercomServer sourceIS;
        private StorageBlock destinationBlock;
        private StorageIntercomServer destinationIS;
        private bool ignoreBlockData;
    }
}
