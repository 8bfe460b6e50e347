using System;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Card and station inventory parsed from a multi-message download.
    /// </summary>
    public class DownloadData : IDownloadData
    {
        #region Contructors and destructor.

        private DownloadData()
        {
            this.oldDownload = false;
        }

        public DownloadData(bool oldDownload, IDownloadDataCards cards, IDownloadDataStations stations)
        {
            this.oldDownload = oldDownload;
            this.cards = cards;
            this.stations = stations;
        }

        public DownloadData(IDataReceived data, IISNr isNr)
        {
            Exception exc;

            exc = null;

            this.oldDownload = false;
            this.cards = new DownloadDataCards();
            this.stations = new DownloadDataStations();

            // Each message is parsed on its own; a failure is logged and parsing goes on with the
            // next message.
            foreach (byte[] msg in data.Messages)
            {
                try
                {
                    // Status code not zero, therefore the data is from an old download.
                    if (msg[2] != 0)
                    {
                        // A non-zero status in any message marks the whole download as old and
                        // stops parsing, keeping the entries already added.
                        this.oldDownload = true;
                        return;
                    }

                    byte step;
                    byte msgStart;
                    byte[] msgPart;

                    // 42, 43 and 44 messages include the length of the required bytes to process in message header, others are standard.
                    if ((msg[0] == 0x1a) || (msg[0] == 0x2a))
                    {
                        // Instead of using a library to extract out the fields of a message, due to the differing nature of some message formats we have just done it manually
                        // by understanding the format. But the properties of the length and start position are obtained in two ways because some message sub-Device types include
                        // the length of the required bytes to process in the header too. So check the message type byte and see if we ended up reading the relevent length/start byte information
                        // as expected.
                        if (msg[0] == 0x2a)
                        {
                            // Example: step 7 with msgStart 1 puts the records at 4, 11, 18, ...
                            step = msg[3]; // Length of the certain number of bytes to process in this message, which will be used as a sub-array.
                            msgStart = 1; // We don't start our parsing of this message at the standard start position because the length of bytes is at index 3.
                        }
                        else
                        {
                            // Fixed layout: 5-byte card records starting at index 3.
                            step = 5;
                            msgStart = 0;
                        }

                        // A zero length holds no card entries.
                        if (step == 0)
                        {
                            continue;
                        }

                        // Create the sub-array.
                        msgPart = new Byte[step];

                        int messageIndex;
                        messageIndex = 3 + msgStart; // start at position of where to start our sub-device reading.

                        // Loop the whole message looking for cards. Slots holding 15 (no card) are skipped.
                        while (messageIndex < msg.Length)
                        {
                            if (msg[messageIndex] != NOCARD)
                            {
                                // A trailing record shorter than step throws here; the loop checks
                                // only the start index.
                                Array.Copy(msg, messageIndex, msgPart, 0, step);

                                // The record ordinal goes in the high nibble, e.g. the third
                                // record (ordinal 2) gives timeslot 0x20.
                                byte timeslot = (byte)(((messageIndex - (3 + msgStart)) / step) << 4);
                                cards.Add(new DownloadDataCard(msgPart, isNr, timeslot));
                            }

                            messageIndex += step;
                        }
                    }
                    else // Station messages.
                    {
                        // Instead of using a library to extract out the fields of a message, due to the differing nature of some message formats we have just done it manually
                        // by understanding the format. But the properties of the length and start position are obtained in two ways because some message sub-Device types include
                        // the length of the required bytes to process in the header too. So check the message type and see if we ended up reading the relevent length/start byte information
                        // as expected.
                        if ((msg[0] == 0x2b) || (msg[0] == 0x2c))
                        {
                            step = msg[3]; // length of the certain number of bytes to process in this message, which will be used as a sub-array.
                            msgStart = 1; // We don't start our parsing of this message at the standard start position because the length of bytes is at index 3.
                        }
                        else
                        {
                            // Fixed layout: 11-byte station records starting at index 3.
                            step = 11;
                            msgStart = 0;
                        }

                        // A zero length holds no station entries.
                        if (step == 0)
                        {
                            continue;
                        }

                        // Create the sub-array.
                        msgPart = new Byte[step];

                        int messageIndex;
                        messageIndex = 3 + msgStart; // start at position of where to start our sub-device reading.

                        // Loop the whole message looking for stations. The exit condition is an unconfigured station.
                        while (messageIndex < msg.Length)
                        {
                            // The first zero address ends this message's station list; later
                            // records are not read.
                            if (msg[messageIndex] == 0x00) // 0 (0x00) = Unconfigured Station / Empty Space (unitilized memory) therefore exit.
                            {
                                break; // Exit from the while loop.
                            }

                            Array.Copy(msg, messageIndex, msgPart, 0, step);
                            // Type 0x2c marks the station as an extended client.
                            stations.Add(new DownloadDataStation(msgPart, isNr, msg[0] == 0x2c));

                            messageIndex += step;
                        }
                    }
                }
                catch (Exception e)
                {
                    if (exc == null)
                    {
                        exc = e;
                    }
                    Logger.Error("DownloadData constructor exception.", e);
                }
            }

            // If there was an exception then rethrow it.
            if (exc != null)
            {
                // Only the first exception is rethrown, after all messages have been tried; later
                // ones are logged only.
                throw exc;
            }
        }

        #endregion

        #region IDownloadData implementation.

        public bool IsOldDownload
        {
            get
            {
                return this.oldDownload;
            }
        }

        public IDownloadDataCards Cards
        {
            get
            {
                return this.cards;
            }
        }

        public IDownloadDataStations Stations
        {
            get
            {
                return this.stations;
            }
        }

        #endregion

        #region Privates.

        /// <summary>
        /// The generic logger for the Communication subsystem.
        /// </summary>
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("Communication"); 

        #endregion

        #region Fields.

        private bool oldDownload;
        private IDownloadDataCards cards;
        private IDownloadDataStations stations;

        #endregion

        #region Константы

        /// <summary>
        /// This number (15) is used in the payload of the (Lanbevel) IS data to designate a timeslot which 
        /// has no card installed. For slot configuration it is not permitted.
        /// </summary>
        private const byte NOCARD = 15;

        #endregion
    }
}
