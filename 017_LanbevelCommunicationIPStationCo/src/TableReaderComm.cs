using System.Reflection;
namespace Lanbevel.Communication.IPStationCommunication
{
    using System;
    using System.Threading;
    using Lanbevel.Communication.IPCommunication;
    using static Lanbevel.Communication.IPCommunication.IPPackets;
    using log4net;

    /// <summary>
    /// Communication for TableReader.
    /// </summary>
    public class TableReaderComm : IPStationComm, ITableReaderComm
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The led command.
        /// </summary>
        private const byte LED = 0x41;

        /// <summary>
        /// The reader mode command.
        /// </summary>
        private const byte READERMODE = 0x43;

        /// <summary>
        /// Milliseconds until the LED gets toggled again.
        /// </summary>
        private const int LEDTOGGLETAGREAD = 500;

        /// <summary>
        /// Instance of the TableReader-messages.
        /// </summary>
        private TableReaderMessages readerMessages = new TableReaderMessages();

        /// <summary>
        /// Event wiring is done in RegisterOnEvents, not here.
        /// </summary>
        public TableReaderComm()
        {
        }

        /// <summary>
        /// Gets fired when a tag has been read.
        /// </summary>
        public event TagReadEventHandler OnTagRead;

        /// <summary>
        /// Sets the LED and the Speaker.
        /// Led parameter:
        /// LED index   R   G   B
        /// ---------   -   -   -
        /// LED 0       0   0   1
        /// LED 1       0   1   0
        /// LED 2       1   0   0
        /// LED 3       1   0   1
        /// LED 4       1   1   1
        /// </summary>
        /// <param name="station">Station, that should set the LED.</param>
        /// <param name="led">LED and color to set.</param>
        /// <returns>True, when command was ack.</returns>
        public bool SetLED(IPStation station, ReaderLED led)
        {
            // Frame layout: reader block id, command byte, then the LED value. Nothing waits for
            // an answer, so the return is always true, ack or not.
            this.WritePacket(station, new byte[]
            {
                TableReaderMessages.READER,
                LED,
                (byte)led
            }, false);

            return true;
        }

        /// <summary>
        /// Sets the reader mode.
        /// </summary>
        /// <param name="station">Station, that should set the reader mode.</param>
        /// <param name="readerMode">Mode to set on the reader.</param>
        /// <returns></returns>
        public bool SetReaderMode(IPStation station, ReaderMode readerMode)
        {
            // Same three-byte frame as SetLED; fire and forget, so true does not mean the reader
            // applied the mode.
            this.WritePacket(station, new byte[]
            {
                TableReaderMessages.READER,
                READERMODE,
                (byte)readerMode
            }, false);

            return true;
        }

        /// <summary>
        /// Gets the configured ReaderMode from the TableReader.
        /// </summary>
        /// <param name="station">Station, that should be queried for it's ReaderMode.</param>
        /// <returns></returns>
        public ReaderMode GetReaderMode(IPStation station)
        {
            // send with waitForResponse=true
            byte[] response = this.WritePacket(station, new byte[]
            {
                TableReaderMessages.READER,
                READERMODE,
                (byte)0x00 // 0 indicates reading of readerMode
            }, true);

            // Accepts only a reader frame whose command byte is READERMODE; a null reply (no
            // answer) also falls through to Unknown.
            if (IsMessage(response, READERMODE))
            {
                response = GetMessage(response);

                // the data-array should include 1 byte: the readerMode
                if (response.Length != 0)
                {
                    // Only the first data byte is used; values outside the enum are cast through
                    // unchecked.
                    return (ReaderMode)response[0];
                }

                return ReaderMode.Unknown;
            }

            return ReaderMode.Unknown;
        }

        /// <summary>
        /// Sets the Volume and Brightness.
        /// </summary>
        /// <param name="station">Station, that should get set the volume and the brightness.</param>
        /// <param name="volume">Volume to set.</param>
        /// <param name="brightness">Brightness to set.</param>
        /// <returns></returns>
        public bool SetVolumeBrightness(IPStation station, ReaderVolume volume, ReaderBrightness brightness)
        {
            // Ten-byte frame: block id, sub-command, then eight data bytes, all zero at first.
            byte[] cmd = new byte[10];
            byte[] reserved = new byte[8];

            // reset
            cmd[0] = TableReaderMessages.READER;
            // Sub-command 0 with all-zero data is sent first as a reset, and then the same buffer
            // is sent again with the settings.
            cmd[1] = 0;
            Array.Copy(reserved, 0, cmd, 2, reserved.Length);
            this.WritePacket(station, cmd, false);

            // set volume
            cmd[1] = 8;
            // Brightness goes in the high nibble and volume in the low nibble, for example
            // Percent50 brightness (7) with Percent75 volume (0xD) gives 0x7D.
            cmd[6] = (byte)((((byte)brightness) << 4) + ((byte)volume & 0x0F));

            this.WritePacket(station, cmd, false);

            return true;
        }

        /// <summary>
        /// Registers the event-handlers.
        /// </summary>
        protected override void RegisterOnEvents()
        {
            base.RegisterOnEvents();
            // Raw reader frames go to readerMessages, which parses them and raises its own
            // OnTagRead, relayed below.
            this.IPLib.ReaderMessage += new EventHandler<Lanbevel.Communication.IPCommunication.ReaderMessageEventArgs>(this.IPLib_ReaderMessage);
            this.readerMessages.OnTagRead += this.ReaderMessages_OnTagRead;
        }

        /// <summary>
        /// Unregisters the event-handlers.
        /// </summary>
        protected override void UnregisterOnEvents()
        {
            base.UnregisterOnEvents();
            // A new delegate over the same target and method compares equal, so this removal
            // works.
            this.IPLib.ReaderMessage -= new EventHandler<Lanbevel.Communication.IPCommunication.ReaderMessageEventArgs>(this.IPLib_ReaderMessage);
            this.readerMessages.OnTagRead -= this.ReaderMessages_OnTagRead;
        }

        /// <summary>
        /// Handles the ReaderMessage.
        /// </summary>
        private void IPLib_ReaderMessage(object sender, Lanbevel.Communication.IPCommunication.ReaderMessageEventArgs e)
        {
            this.readerMessages.ReaderMessageReceived(e);
        }

        /// <summary>
        /// Writes the package.
        /// </summary>
        /// <param name="station">Destination station.</param>
        /// <param name="data">The data to write.</param>
        /// <param name="waitForResponse">True, if function should wait for response.</param>
        /// <returns>Returns byte-array with response data.</returns>
        private byte[] WritePacket(IPStation station, byte[] data, bool waitForResponse)
        {
            // send command
            byte[] retData = this.IPLib.WritePacket(station.Station, MessageType.Reader, InfoType.Reader, data, waitForResponse);
            
            // get data
            if (retData != null)
            {
                // Only non-null replies are unwrapped; with waitForResponse false, or on no
                // answer, callers get null.
                retData = IPLib.GetReaderMessageData(retData);
            }

            return retData;
        }

        private bool IsMessage(byte[] data, byte type)
        {
            if (!this.readerMessages.IsMessage(data))
            {
                return false;
            }

            // Safe to index, because IsMessage above rejects data of four bytes or fewer.
            if (data[2] != type)
            {
                return false;
            }

            return true;
        }

        private byte[] GetMessage(byte[] data)
        {
            return readerMessages.GetMessage(data);
        }

        private void ReaderMessages_OnTagRead(object sender, TagEventArgs e)
        {
            // fire external event
            if (OnTagRead != null)
            {
                try
                {
                    // The LED blink starts before user handlers run, so it also shows when a
                    // handler throws; handler exceptions are only logged.
                    this.StartLEDToggleThread(e.Station.Station);
                    OnTagRead(this, e);
                }
                catch (Exception ex)
                {
                    Logger.Error("Exception in TableReaderComm.OnTagRead.", ex);
                }
            }
        }

        /// <summary>
        /// Starts a thread that will toggle the LED-color.
        /// </summary>
        /// <param name="station">Station to toggle the LED on.</param>
        private void StartLEDToggleThread(Lanbevel.Communication.IPCommunication.Station station)
        {
            // One new thread for each tag read; quick reads on one station can overlap, and the
            // last SetLED wins.
            var thread = new Thread(this.LEDToggleThread);
            thread.Name = string.Concat("LED toggle thread for station ", station.IPAddress);
            thread.Start(station);
        }

        /// <summary>
        /// This thread will toggle the LED-color on the station.
        /// </summary>
        /// <param name="coreStation">Station to toggle the LED on.</param>
        private void LEDToggleThread(object coreStation)
        {
            IPStation station = new IPStation((Lanbevel.Communication.IPCommunication.Station)coreStation);
            SetLED(station, ReaderLED.Green);
            // Green is shown for LEDTOGGLETAGREAD ms (500), then the reader goes back to blue.
            Thread.Sleep(LEDTOGGLETAGREAD);
            SetLED(station, ReaderLED.Blue);
        }
    }
}
