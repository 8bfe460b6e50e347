using System;
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Raised for SIS master upload data, with a flag telling whether all of the object's messages
    /// have arrived.
    /// </summary>
    public class SisMasterObjectReceivedEventArgs: EventArgs
    {
        public SisMasterObjectReceivedEventArgs(ushort transactionId, IDataReceived data, bool objectIsComplete)
        {
            this.TransactionId = transactionId;
            this.MasterObjectData = data;
            this.ObjectIsComplete = objectIsComplete;
        }

        /// <summary>
        /// Transaction ID of the first SIS master upload message.
        /// </summary>
        public ushort TransactionId { get; private set; }

        /// <summary>
        /// Data of the SIS master upload message.
        /// </summary>
        public IDataReceived MasterObjectData { get; private set; }

        /// <summary>
        /// If the SIS master upload object is complete, all expected messages have been received.
        /// </summary>
        public bool ObjectIsComplete { get; private set; }
    }
}
