namespace Lanbevel.Communication.Connection
{
    using System;
    using System.IO.Ports;
    using System.Text;
    using Lanbevel.Communication.Configuration;
    using log4net;
    using log4net.Util;

    /// <summary>
    /// Performs concrete actions required for communicating with a serial port.
    /// </summary>
    /// <remarks>
    /// This adapter implements the communication with a serial port. It connects and
    /// manages sending and receiving messages over the open port.
    /// </remarks>
    internal class SerialAdapter : AbstractAdapter, IAdapter, IDisposable
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SerialAdapter));

        /// <summary>
        /// <see cref="SerialPort"/> used to communicate with the serial port.
        /// </summary>
        private SerialPort port;

        /// <summary>
        /// Configuration of the serial port connection
        /// </summary>
        private SerialConnectionElement settings;

        /// <summary>
        /// object used to synchronize the opening and closing of a port
        /// </summary>
        private readonly object portWriteLock = new object();

        /// <summary>
        /// object used to synchronize access to the port
        /// </summary>
        private readonly object processDataLock = new object();

        /// <summary>
        /// object to synchronize sending process
        /// </summary>
        private readonly object sendLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialAdapter"/> class.
        /// </summary>
        public SerialAdapter()
        {
            port = new SerialPort();
            port.ErrorReceived += new SerialErrorReceivedEventHandler(OnSerialErrorReceived);
            ReceiveValidationHandling = new ValidationHandling();
            SendValidationHandling = new ValidationHandling();
            ReceiveEventThread = new AdapterEventThread(this, Direction.Receive);
            SendEventThread = new AdapterEventThread(this, Direction.Send);
        }

        /// <summary>
        /// An event that occurs when the connection state changes due to
        /// an occurred error.
        /// </summary>
        /// <remarks>
        /// This event is used to report the transport states that occur
        /// because of an unforeseen error while communicating with the service.
        /// This event is raised directly by <see cref="SerialAdapter.OnSerialErrorReceived"/>
        /// event handler.
        /// </remarks>
        internal event EventHandler<StateEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Gets a value indicating whether adapter is initialized
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the adapter is opened.
        /// </summary>
        private bool IsOpen
        {
            get { return port != null && port.IsOpen; }
        }

        /// <summary>
        /// Closes the adapter.
        /// </summary>
        public void Close()
        {
            if (port != null)
            {
                // The data handler is detached before closing so that no receive callback runs
                // against a port that is being closed.
                port.DataReceived -= OnSerialDataReceived;
            }

            bool restart = false;

            // The receive handler takes the same lock, so closing waits for any receive processing
            // still in progress.
            lock (processDataLock)
            {
                try
                {
                    port?.Close();
                }
                catch (System.IO.IOException)
                {
                    // An IOException on close leaves the port unusable. It is disposed and
                    // replaced below, and the adapter reopens with the last settings.
                    port?.Dispose();

                    port = null;

                    restart = true;
                }

                // Pending send and receive state is discarded so that a later open starts from
                // empty buffers.
                SendEventThread?.Reset();
                ReceiveEventThread?.Reset();
            }

            // The port is rebuilt only when settings exist, because Initialize needs them to
            // configure the new port.
            if (restart && settings != null)
            {
                port = new SerialPort();
                port.ErrorReceived += new SerialErrorReceivedEventHandler(OnSerialErrorReceived);
                Initialize(settings);
                Open();
            }
        }

        /// <summary>
        /// Initialize the adapter with the services settings, to use serial communication.
        /// </summary>
        /// <param name="settings">Settings that are used to establish serial communication.</param>
        public void Initialize(ConnectionElement settings)
        {
            IsInitialized = false;

            SerialConnectionElement serialSettings = settings as SerialConnectionElement;

            if (serialSettings == null)
            {
                throw new ArgumentException("invalid connection settings");
            }

            // The open state is remembered so the port can be reopened once the new settings are
            // applied.
            bool wasOpen = IsOpen;

            if (IsOpen)
            { 
                // Close port, when it is opened already, because port settings should be set before opening...
                Close();
            }

            this.settings = serialSettings;
            port.PortName = this.settings.Serial.Port;
            port.BaudRate = this.settings.Serial.Speed;
            port.DataBits = this.settings.Serial.ByteSize;
            port.Encoding = Encoding.GetEncoding(this.settings.Serial.Encoding);
            port.Parity = this.settings.Serial.Parity;
            port.StopBits = this.settings.Serial.StopBits;
            port.WriteTimeout = this.settings.Timeout;

            // This is set only after every port property is assigned, so Open never runs on a
            // partly configured port.
            IsInitialized = true;

            if (wasOpen)
            {
                Open();
            }
        }

        /// <summary>
        /// Opens the port for communication with the serial service.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// If Adapter is already open
        /// </exception>
        public void Open()
        {
            if (IsOpen)
            {
                throw new InvalidOperationException("Port already open");
            }

            if (port != null)
            {
                // The handler is removed first so that repeated opens never attach it twice.
                port.DataReceived -= OnSerialDataReceived;
            }

            if (!IsInitialized)
            {
                throw new InvalidOperationException("Adapter not initialized");
            }

            try
            {
                port.Open();
                // The data handler is attached only after a successful open, so a failed open
                // leaves no handler subscribed.
                port.DataReceived += OnSerialDataReceived;
                // Mono never raises SerialPort.DataReceived: there a thread polls the port and hands
                // the received characters to the same handler until the port is closed.
                if (Type.GetType("Mono.Runtime") != null)
                {
                    var openedPort = port;
                    new System.Threading.Thread(() =>
                    {
                        try
                        {
                            while (openedPort.IsOpen)
                            {
                                if (openedPort.BytesToRead > 0)
                                    OnSerialDataReceived(openedPort, null);
                                else
                                    System.Threading.Thread.Sleep(5);
                            }
                        }
                        catch (InvalidOperationException)
                        {
                        }
                    }) { IsBackground = true }.Start();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to open port.", ex);
                throw;
            }
        }

        /// <summary>
        /// Set validation response. This has to be called when a Receive has
        /// been requested.
        /// </summary>
        /// <param name="valid">Whether message is valid or not</param>
        public void ValidationResponse(bool valid)
        {
            ReceiveValidationHandling.ValidationResponse(valid);
        }
        
        /// <summary>
        /// Tries to send a message to the peer.
        /// </summary>
        /// <param name="data">
        /// Buffer which contains the data to be sent.
        /// </param>
        /// <param name="timeout">
        /// Timeout for execution and retrieving validation.
        /// After this time has elapsed a timeout occurs and <see cref="ValidationResult.Timeout"/> is returned.
        /// </param>
        /// <returns>
        /// The result of the current operation.
        /// </returns>
        public ValidationResult Write(byte[] data, int timeout)
        {
            lock (sendLock)
            {
                if (!port.IsOpen || data == null)
                {
                    return ValidationResult.NotOk;
                }

                SendEventThread.AppendData(data);

                SendEventThread.Validate();

                // The counter starts at -1, so the loop makes one initial attempt plus
                // settings.Retries retries. For example, with Retries = 2 there are 3 writes.
                int retries = -1;

                ValidationResult validationResult = ValidationResult.NotOk;

                while (validationResult != ValidationResult.Ok && retries < settings.Retries)
                {
                    retries++;
                    try
                    {
                        WriteToPort(data);
                        // Validation is armed after the write. The answer arrives as an Ack or Nak
                        // through ProcessReceivedData.
                        SendValidationHandling.ValidationRequested(true);
                        validationResult = SendValidationHandling.GetValidationResult(timeout);
                    }
                    catch (InvalidOperationException ex)
                    {
                        Logger.Error(ex);
                        // Writing to a closed port aborts immediately without further retries.
                        return ValidationResult.NotOk;
                    }
                    catch (TimeoutException)
                    {
                        // A write timeout counts as a failed attempt, and the loop retries.
                        Logger.Error("TimeoutException");
                    }
                }

                Logger.DebugFormatExt("write validation result: {0}", validationResult);

                SendEventThread.SetValidationResult(validationResult);

                return validationResult;
            }
        }
        
        /// <summary>
        /// Disposes the specified adapter.
        /// </summary>
        /// <param name="disposing">If is set to true [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            Logger.DebugFormatExt("dispose({0}) [IsDisposed={1}]", disposing, this.IsDisposed);

            if (!IsDisposed)
            {
                if (disposing)
                {
                    // The port is closed before disposal so the data handler is detached and the
                    // event threads are reset.
                    Close();

                    if (port != null)
                    {
                        port.Dispose();
                        port = null;
                    }

                    DestroyEventThreads();
                }
            }

            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Process received data from the serial port
        /// </summary>
        /// <param name="data">data received from the serial port</param>
        protected override void ProcessReceivedData(byte[] data)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Serial data received: {0}", Encoding.Default.GetString(data));
            }

            for (int i = 0; i < data.Length; i++)
            {
                // Ack and Nak bytes answer the last message this adapter sent. They are never
                // added to the receive buffer.
                if (data[i] == settings.Protocol.Ack || data[i] == settings.Protocol.Nak)
                {
                    // received an Acknowledge.
                    SendValidationHandling.ValidationResponse(data[i] == settings.Protocol.Ack);
                }
                else if (data[i] == settings.Protocol.Stx)
                {
                    // Beginning of a message.
                    ReceiveEventThread.Clear();
                    // A start byte discards any partial frame, so a frame cut off before its end
                    // byte is dropped.
                    ReceiveEventThread.AppendData(new[] { data[i] });
                }
                else if (data[i] == settings.Protocol.Etx)
                {
                    // End of the message.
                    ReceiveEventThread.AppendData(new[] { data[i] });
                    // Validation of the received frame is requested, and the answer is awaited for
                    // at most 100 ms. If no answer arrives, the result is not Ok and a Nak is
                    // sent.
                    ReceiveEventThread.Validate();

                    ValidationResult valid = ReceiveValidationHandling.GetValidationResult(100);
                    byte[] buffer = new byte[1];

                    if (valid == ValidationResult.Ok)
                    {
                        buffer[0] = settings.Protocol.Ack;
                    }
                    else
                    {
                        buffer[0] = settings.Protocol.Nak;
                    }

                    // The peer receives the Ack or Nak before the message is passed on.
                    WriteToPort(buffer);
                    
                    //// Send over buffered message. 
                    ReceiveEventThread.SetValidationResult(valid);
                }
                else
                {
                    // Any intermediate message
                    ReceiveEventThread.AppendData(new[] { data[i] });
                }
            }
        }

        /// <summary>
        /// Handles an <see cref="ConnectionStateChanged"/>  event.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">
        /// The event data. If the state of the connection changed the event data is of type
        /// <see cref="StateEventArgs"/>.
        /// </param>
        private void OnConnectionStateChanged(object sender, StateEventArgs e)
        {
            // The delegate is copied first so that an unsubscribe on another thread between the
            // check and the call cannot cause a null invocation.
            EventHandler<StateEventArgs> handler = ConnectionStateChanged;

            if (handler != null)
            {
                handler(this, e);
            }
        }
        
        /// <summary>
        /// Called when data is received over serial port.
        /// Takes the received data and proceeds it.
        /// </summary>
        /// <param name="sender">object which fires the event.</param>
        /// <param name="e">
        /// The data according to the event. In this case <see cref="SerialDataReceivedEventArgs"/>.
        /// </param>
        private void OnSerialDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                lock (processDataLock)
                {
                    // The text read from the port is converted back to bytes with the port's
                    // encoding. The lock keeps this from overlapping with Close.
                    ProcessReceivedData(port.Encoding.GetBytes(port.ReadExisting()));
                }
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error(ex);
                // A read from a closed port is reported as a disconnection instead of being thrown
                // on the serial event thread.
                this.OnConnectionStateChanged(this, new StateEventArgs(State.Disconnected));
            }
        }

        /// <summary>
        /// Handler thats fired when a serial error occurs
        /// </summary>
        /// <param name="sender">Serial Port</param>
        /// <param name="e">The error event</param>
        private void OnSerialErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            Logger.WarnFormat("Error Received from serial port. ErrorType = {0}", e.EventType.ToString());
            this.OnConnectionStateChanged(this, new StateEventArgs(State.Disconnected));
        }

        /// <summary>
        /// Write a buffer to the serial port
        /// </summary>
        /// <param name="buffer">data to be written to the serial port</param>
        private void WriteToPort(byte[] buffer)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("writing data to port: {0}", Encoding.Default.GetString(buffer));
            }

            lock (portWriteLock)
            {
                // The lock serializes writes, because both retried sends and Ack/Nak answers from
                // the receive path write to the port.
                port.Write(buffer, 0, buffer.Length);
            }
        }
    }
}
