/*
 * Adapts a Tcp transport to the adapter contract, framing incoming bytes into messages and
 * tracking send outcomes. Initialize builds a Tcp object from TCP settings and subscribes to its
 * data and state events. Open connects and turns a definite result into a Connected or
 * Disconnected state event. Incoming chunks pass through ProcessReceivedData, which cuts them at
 * end markers and hands complete messages to the receive event thread. Write mirrors framed
 * outgoing data to the send event thread and resolves a ValidationResult through the send-side
 * ValidationHandling. Initialize must precede Open.
 */
namespace Lanbevel.Communication.Connection
{
    using System;
    using log4net;
    using log4net.Util;

    using Lanbevel.Communication.Configuration;
    using Lanbevel.Utils.Misc;

    internal class TcpAdapter : AbstractAdapter, IAdapter
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(TcpAdapter));

        private TcpConnectionElement settings;
        private Tcp tcp;

        /// <summary>
        /// Serializes ProcessReceivedData so that two chunks processed at once cannot interleave
        /// their bytes in the receive event thread's buffer.
        /// </summary>
        private readonly object processDataLock = new object();

        /// <summary>
        /// Each direction gets its own validation handler and event thread, so receive-side ACK/NAK
        /// signals from ValidationResponse never reach the send-side handler that Write waits on.
        /// </summary>
        public TcpAdapter()
        {
            this.ReceiveValidationHandling = new ValidationHandling();
            this.SendValidationHandling = new ValidationHandling();

            this.ReceiveEventThread = new AdapterEventThread(this, Direction.Receive);
            this.SendEventThread = new AdapterEventThread(this, Direction.Send);
        }

        /// <summary>
        /// Relays state changes reported by Tcp and those that Open derives from its connect
        /// result.
        /// </summary>
        internal event EventHandler<StateEventArgs> ConnectionStateChanged;

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// False before Initialize, because tcp is still null then.
        /// </summary>
        private bool IsOpen
        {
            get { return this.tcp != null && this.tcp.IsOpen; }
        }

        private TcpProtocolElement TcpProtocol
        {
            get { return this.settings.Protocol; }
        }

        /// <summary>
        /// Closes the transport only if it is open, but resets both event threads even when it was
        /// already closed.
        /// </summary>
        public void Close()
        {
            if (this.tcp != null && this.tcp.IsOpen)
            {
                this.tcp.Close();
            }

            this.ReceiveEventThread?.Reset();
            this.SendEventThread?.Reset();
        }

        public void Initialize(ConnectionElement settings)
        {
            // Cleared first so that a thrown ArgumentException leaves the adapter reported as
            // uninitialized.
            this.IsInitialized = false;

            var tcpSettings = settings as TcpConnectionElement;
            if (tcpSettings == null)
            {
                throw new ArgumentException("invalid connection settings");
            }

            // Captured before Close so that an adapter open under the old settings is reopened
            // under the new ones at the end.
            bool wasOpen = this.IsOpen;
            if (this.IsOpen)
            {
                this.Close();
            }

            this.settings = tcpSettings;
            this.tcp = new Tcp(this.settings);
            this.tcp.DataReceived += this.OnDataReceived;
            this.tcp.ConnectionStateChanged += this.OnConnectionStateChanged;

            this.IsInitialized = true;

            if (wasOpen)
            {
                this.Open();
            }
        }

        public void Open()
        {
            if (this.IsOpen)
            {
                throw new InvalidOperationException("Tcp adapter already open");
            }

            if (!this.IsInitialized)
            {
                throw new InvalidOperationException("Adapter not initialized");
            }

            try
            {
                // A null result means no definite outcome, and no state event is raised here in
                // that case.
                bool? connected = this.tcp.Open();
                if (connected.HasValue)
                {
                    if (connected.Value)
                    {
                        this.OnConnectionStateChanged(this, new StateEventArgs(State.Connected));
                    }
                    else
                    {
                        this.OnConnectionStateChanged(this, new StateEventArgs(State.Disconnected));
                    }
                }
            }
            catch (Exception e)
            {
                // Connection exceptions are logged and swallowed: Open returns normally after a
                // failed connect, and no state event is raised for that failure.
                Logger.Error("Failed to create connection.", e);
            }
        }

        /// <summary>
        /// An ACK or NAK from the layer above, fed only into the receive-side handler.
        /// </summary>
        public void ValidationResponse(bool valid)
        {
            this.ReceiveValidationHandling.ValidationResponse(valid);
        }

        public ValidationResult Write(byte[] data, int timeout)
        {
            // When the transport is closed, nothing is written or mirrored to the send thread.
            if (!this.tcp.IsOpen)
            {
                return ValidationResult.NotOk;
            }

            // Only data that starts with the protocol start byte is appended to the send event
            // thread and validated there. Other writes still go out but are not appended.
            if (data[0] == this.settings.Protocol.Stx)
            {
                this.SendEventThread.AppendData(data);
                this.SendEventThread.Validate();
            }
            ValidationResult result = ValidationResult.NotOk;
            // Example: a successful tcp.Write calls ValidationRequested(false), which signals
            // validation with no ACK/NAK expected, so GetValidationResult returns Ok at once. A
            // failed write leaves the result NotOk. The send thread receives the result either
            // way.
            if (this.tcp.Write(data, timeout))
            {
                this.SendValidationHandling.ValidationRequested(false);
                result = this.SendValidationHandling.GetValidationResult(timeout);
            }

            this.SendEventThread.SetValidationResult(result);
            return result;
        }

/////////////////////////////////////////////////////////////////////////
// Methods from AbstractAdapter                                        //
/////////////////////////////////////////////////////////////////////////

        protected override void Dispose(bool disposing)
        {
            // The body runs only once. The tcp object and the event threads are released only on
            // explicit disposal, while the tcp reference is dropped on both paths and the base
            // class is always called.
            Logger.DebugFormatExt("dispose({0}) [disposed={1}]", disposing, this.IsDisposed);
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    if (this.tcp != null)
                    {
                        this.tcp.Close();
                        this.tcp.Dispose();
                    }

                    this.DestroyEventThreads();
                }
                this.tcp = null;
            }
            base.Dispose(disposing);
        }

        protected override void ProcessReceivedData(byte[] data)
        {
            lock (this.processDataLock)
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("IP data received: {0}", System.Text.Encoding.Default.GetString(data));
                }
                // startIndex marks the first byte of this chunk that has not yet been handed on as
                // part of a message.
                int startIndex = 0;
                for (int i = 0; i < data.Length; i++)
                {
                    // Any of the three start bytes clears what the receive thread had buffered.
                    if (data[i] == this.settings.Protocol.Stx || data[i] == this.TcpProtocol.StxChallenge || data[i] == this.TcpProtocol.StxIdle)
                    {
                        this.ReceiveEventThread.Clear();
                    }
                    else if (data[i] == this.settings.Protocol.Etx)
                    {
                        // Copies from startIndex through the end marker inclusive. Example: for
                        // the chunk [A, ETX, B], the message [A, ETX] is built at i = 1,
                        // startIndex becomes 2, and B is kept as the remainder below.
                        byte[] message = new byte[i - startIndex + 1];
                        Buffer.BlockCopy(data, startIndex, message, 0, message.Length);
                        this.ReceiveEventThread.AppendData(message);
                        startIndex = i + 1;
                        this.ReceiveEventThread.Validate();
                        // Polls the receive handler with a zero timeout and does not consult the
                        // returned result. SetValidationResult then receives Ok.
                        this.ReceiveValidationHandling.GetValidationResult(0);
                        this.ReceiveEventThread.SetValidationResult(ValidationResult.Ok);
                    }
                }

                // Bytes after the last end marker belong to a message completed by a later chunk.
                if (startIndex < data.Length)
                {
                    byte[] remainder = new byte[data.Length - startIndex];
                    Buffer.BlockCopy(data, startIndex, remainder, 0, remainder.Length);
                    this.ReceiveEventThread.AppendData(remainder);
                }
            }
        }

        /// <summary>
        /// Re-raises the event with the adapter as sender, so subscribers see this adapter rather
        /// than the Tcp object.
        /// </summary>
        private void OnConnectionStateChanged(object sender, StateEventArgs e)
        {
            this.ConnectionStateChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Data events from Tcp feed the framing logic directly.
        /// </summary>
        private void OnDataReceived(object sender, InternalDataEventArgs e)
        {
            this.ProcessReceivedData(e.Data);
        }
    }
}
