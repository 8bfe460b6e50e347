/*
 * Log entry that carries only a protocol id and a start time, and renders both as its message
 * text.
 */
using System;
using System.Xml.Serialization;

namespace Lanbevel.Utils.Log
{
    public class ProtocolMessage : ILogMessage
    {
        #region Properties
        public int ProtocolId { get; set; }
        public DateTime Start { get; set; }
        public string Message
        {
            // Read-only and computed on each read; protocol 7 gives "ProtocolMessage: 7, "
            // followed by Start in the current culture's format.
            get { return ToString(); }
        }
        #endregion
        #region Constructors
        public ProtocolMessage()
        {
        }

        public ProtocolMessage(int protocolId, DateTime start)
        {
            ProtocolId = protocolId;
            Start = start;
        }
        #endregion
        #region ILogMessage Member
        public bool AllowedToAddToMSMQ(int threshold)
        {
            // Ignores threshold and accepts every instance.
            return true;
        }
        #endregion
        public override string ToString()
        {
            return string.Format("ProtocolMessage: {0}, {1}", ProtocolId, Start);
        }
    }
}
