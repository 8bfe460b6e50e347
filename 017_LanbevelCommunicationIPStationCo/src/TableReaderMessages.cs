using Lanbevel.Communication.IPCommunication;
namespace Lanbevel.Communication.IPStationCommunication
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This class takes the TableReaderMessages.
    /// </summary>
    public class TableReaderMessages
    {
        /// <summary>
        /// Identifier of the reader-block.
        /// </summary>
        internal const byte READER = 0xA4;

        /// <summary>
        /// The dictionary including all possible tablereader messages.
        /// </summary>
        private Dictionary<TableReaderMessageType, TableReaderMessageHandler> tableReaderMessages;

        /// <summary>
        /// Handlers get the payload with the three-byte header already removed.
        /// </summary>
        private delegate void TableReaderMessageHandler(Station station, byte[] data);

        /// <summary>
        /// The first parts of split tags, kept per station that sent them.
        /// </summary>
        private Dictionary<Station, byte[]> tagReadParts = new Dictionary<Station, byte[]>();

        /// <summary>
        /// Constructor of TableReaderMessages.
        /// </summary>
        public TableReaderMessages()
        {
            this.InitTableReaderMessages();
        }

        /// <summary>
        /// Gets fired when a tag has been read.
        /// </summary>
        public event TagReadEventHandler OnTagRead;

        /// <summary>
        /// Processes the ReaderMessage.
        /// </summary>
        /// <param name="e"></param>
        public void ReaderMessageReceived(ReaderMessageEventArgs e)
        {
            // Frames must be longer than three bytes and start with 14 and READER, otherwise they
            // are ignored.
            if (!this.IsMessage(e.Data))
            {
                return;
            }

            // Handler exceptions, including those thrown by subscribers of OnTagRead, are
            // swallowed here.
            try
            {
                TableReaderMessageHandler tableReaderMessageHandler = null;

                if (this.tableReaderMessages.TryGetValue((TableReaderMessageType)e.Data[2], out tableReaderMessageHandler))
                {
                    tableReaderMessageHandler(e.Station, GetMessage(e.Data));
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Determines whether the data-parameter is a TableReaderMessage.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        internal bool IsMessage(byte[] data)
        {
            if (data == null || data.Length <= 3)
            {
                return false;
            }

            // The first byte must equal 14 and the second must be the reader block id.
            if (data[0] != 14 || data[1] != READER)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Returns the message-part of the READER-block.
        /// </summary>
        /// <param name="data">Complete data-array.</param>
        /// <returns></returns>
        internal byte[] GetMessage(byte[] data)
        {
            // Too-short or null input is returned as is rather than trimmed.
            if (data == null || data.Length < 3)
            {
                return data;
            }
            
            // remove the first 3 bytes containing length of message and reader-desintation
            byte[] retData = new byte[data.Length - 3];
            // For example, [14, 0xA4, 0x40, 0x12, 0xAB] gives [0x12, 0xAB].
            Array.Copy(data, 3, retData, 0, data.Length - 3);

            return retData;
        }

        /// <summary>
        /// Initialises the table reader messages.
        /// </summary>
        private void InitTableReaderMessages()
        {
            this.tableReaderMessages = new Dictionary<TableReaderMessageType, TableReaderMessageHandler>();
            this.tableReaderMessages.Add(TableReaderMessageType.TagRead, TagRead);
            this.tableReaderMessages.Add(TableReaderMessageType.TagRead1, TagReadPart1);
            this.tableReaderMessages.Add(TableReaderMessageType.TagRead2, TagReadPart2);
        }

        /// <summary>
        /// Handles the TagRead-message.
        /// </summary>
        /// <param name="station">Station, that sent the tag.</param>
        /// <param name="data">Tag-data.</param>
        private void TagRead(Station station, byte[] data)
        {
            FireTagReadEvent(station, new TagId(Transformer.ByteArray2String(data)));
        }

        /// <summary>
        /// Sets the first part of the tagId to read.
        /// </summary>
        /// <param name="station">Station, that sent the tag.</param>
        /// <param name="data">Tag-data.</param>
        private void TagReadPart1(Station station, byte[] data)
        {
            SetTagReadPart(station, data);
        }

        /// <summary>
        /// Static, so the lock is shared by every instance, while tagReadParts belongs to each
        /// instance.
        /// </summary>
        private static object lockTagReadPart = new object();

        /// <summary>
        /// Gets the first part and the second part and fires the tag read-event.
        /// </summary>
        /// <param name="station">Station, that sent the tag.</param>
        /// <param name="data">Tag-data.</param>
        private void TagReadPart2(Station station, byte[] data)
        {
            // The stored part is read and cleared in one step, so no part is used twice. If part 2
            // arrives without part 1, only part 2 becomes the tag.
            byte[] firstPart = GetAndClearTagReadPart(station);
            byte[] retData = null;

            if (firstPart != null)
            {
                retData = new byte[firstPart.Length + data.Length];

                firstPart.CopyTo(retData, 0);
                Array.Copy(data, 0, retData, firstPart.Length, data.Length);
            }
            else
            {
                retData = data;
            }

            FireTagReadEvent(station, new TagId(Transformer.ByteArray2String(retData)));
        }

        /// <summary>
        /// Sets the first part of the tagId.
        /// </summary>
        /// <param name="station">Station, that sent the tag.</param>
        /// <param name="data"></param>
        private void SetTagReadPart(Station station, byte[] data)
        {
            // A second part 1 of the same station before its part 2 replaces the first one.
            lock (lockTagReadPart)
                tagReadParts[station] = data;
        }
        
        /// <summary>
        /// returns the first part of the tagId.
        /// </summary>
        /// <returns></returns>
        private byte[] GetAndClearTagReadPart(Station station)
        {
            lock (lockTagReadPart)
            {
                byte[] retData;
                tagReadParts.TryGetValue(station, out retData);
                tagReadParts.Remove(station);
                return retData;
            }
        }

        /// <summary>
        /// Fires the external event.
        /// </summary>
        /// <param name="station">Station, that sent the tag.</param>
        /// <param name="tagId">Id of the tag that has been read.</param>
        private void FireTagReadEvent(Station station, TagId tagId)
        {
            if (OnTagRead != null)
            {
                // A new IPStation wraps the same Station on each event.
                OnTagRead(this, new TagEventArgs(new IPStation(station), tagId));
            }
        }
    }
}
