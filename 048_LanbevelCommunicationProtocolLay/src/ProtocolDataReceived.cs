using System;
using System.Collections.Generic;
using System.Linq;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Utils.Messages;
using Lanbevel.Utils.Functions;
using log4net;

namespace Lanbevel.Communication.ProtocolLayer
{
    /// <summary>
    /// Class wich holds all data received from ComAdapter.
    /// </summary>
    public class ProtocolDataReceived : DataReceived, IProtocolDataReceived
    {
        private static readonly ILog Logger = LogManager.GetLogger("CommunicLowLevel");

        /// <summary>
        /// The Error Code
        /// </summary>
        private ProtocolError protocolError;

        internal ProtocolDataReceived()
        {
        }

        /// <summary>
        /// Constructor. Create a ProtocolDataReveived object for a given IMessage object.
        /// </summary>
        /// <param name="message">An interface to IMessage</param>
        internal ProtocolDataReceived(IMessage message)
        {
            //Generate a Message object.
            ICMessage lMessage = new ICMessage();

            //Set Data of the message. It consists of the bytes from the hex string of 
            //the given message.
            lMessage.Data = Conversions.HexStringToBytes(message.ToIcxString());

            //Add message to the list of messages.
            AddDataReceived(lMessage);
        }

        /// <summary>
        /// Get or set the Error Code.
        /// </summary>
        public ProtocolError ProtocolError
        {
            get { return protocolError; }
            set { protocolError = value; }
        }

        public void Clear()
        {
            // Setting the list to null drops all collected messages; AddDataReceived recreates the
            // list on the next add, so a cleared object can be refilled after a retry.
            this.Messages = null;
        }

        /// <summary>
        /// Add a Message to the list of messages.
        /// </summary>
        /// <param name="message">The message to add.</param>
        private void AddDataReceived(ICMessage message)
        {
            if (this.Messages == null)
            {
                this.Messages = new List<ICMessage>();
            }

            this.Messages.Add(message);
        }

        /// <summary>
        /// Add another ProtoceDataReceived object to this one.
        /// </summary>
        /// <param name="data">The given ProtocolDataReceived object.</param>
        public void AddDataReceived(IProtocolDataReceived data)
        {
            if (this.Messages == null)
            {
                this.Messages = new List<ICMessage>();
            }

            // Every message of the given object is appended in its own order; the given object's
            // list is shared, not copied.
            foreach (ICMessage lMsg in data.Messages)
            {
                this.Messages.Add(lMsg);
            }
        }

        /// <summary>
        /// Inserts the given messages as one block starting at index, keeping their order. When
        /// there is no list yet or index is at or past the end, the messages are appended instead.
        /// </summary>
        public void AddDataReceivedAt(IProtocolDataReceived data, int index)
        {
            if (Messages != null && index < Messages.Count)
            {
                int i = index;
                foreach (ICMessage msg in data.Messages)
                {
                    Messages.Insert(i, msg);
                    i++;
                }
            }
            else
            {
                AddDataReceived(data);
            }
        }

        /// <summary>
        /// Removes the header of length "bytes" from a message.
        /// </summary>
        /// <param name="message">Message from which the header is written.</param>
        /// <param name="bytes">Number of bytes to write.</param>
        /// <returns>The message without a header.</returns>
        public ICMessage RemoveHeaderBytesFromMessage(ICMessage message, UInt32 bytes)
        {
            return base.RemoveHeaderBytesFromMessage(message, bytes);
        }

        /// <summary>
        /// The copy keeps the protocol error and is filled by the base class from the one given
        /// message.
        /// </summary>
        public override IDataReceived Clone(ICMessage message)
        {
            ProtocolDataReceived data = new ProtocolDataReceived();
            data.protocolError = protocolError;
            this.CloneMessage(data, message);
            return data;
        }

        public override object Clone()
        {
            ProtocolDataReceived clone = new ProtocolDataReceived();
            clone.protocolError = this.protocolError;
            this.CloneMessages(clone);
            return clone;
        }

        /// <summary>
        /// The flag is passed to the base class, which changes the message order of the copy when
        /// it is set.
        /// </summary>
        public IProtocolDataReceived Clone(bool changeMessageOrder)
        {
            ProtocolDataReceived clone = new ProtocolDataReceived();
            clone.protocolError = this.protocolError;
            this.CloneMessages(clone, changeMessageOrder);
            return clone;
        }

        #region IProtocolDataReceived Members

        /// <summary>
        /// Write-only through the interface so the protocol message can record how many retries it
        /// needed.
        /// </summary>
        int IProtocolDataReceived.Retries
        {
            set { base.Retries = value; }
        }

        #endregion
    }
}
