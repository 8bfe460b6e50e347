/*
 * Manages one TCP connection, either as a client that connects to the configured remote endpoint
 * or as a server that listens on the local endpoint and accepts one peer. Open picks the role from
 * the settings; once a socket exists, a writer wraps its stream and a dedicated receiver thread
 * loops over an IoIPReader, raising DataReceived for each chunk it reports. Write sends through
 * that writer under the same lock that guards creating and closing the client. Connection changes
 * surface through ConnectionStateChanged, and Close sets the exit flag, closes the socket, then
 * stops the listener and receiver threads.
 */
using Lanbevel.Communication.Configuration;
using log4net;
using log4net.Util;
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Lanbevel.Communication.Connection
{
    /// <summary>
    /// Class Tcp.
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:Disposable fields should be disposed", Justification = "Reviewed.")]
    internal class Tcp : IDisposable
    {
        #region Fields

        /// <summary>
        /// Milliseconds Open lets a client-mode connect attempt run before CreateChannel gives up.
        /// </summary>
        private const int CreateChannelTimeout = 3500;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Tcp));
        private bool disposed;
        /// <summary>
        /// Stop flag for the receiver loop: StartReceiverThread clears it and Close sets it, and
        /// the loop checks it once per read.
        /// </summary>
        private bool exit;
        private Thread listenerThread;
        private IPEndPoint localEndPoint;
        /// <summary>
        /// Created on the receiver thread for the current client's stream and closed by
        /// CloseTcpClient.
        /// </summary>
        private IoIPReader reader;
        /// <summary>
        /// Signalled by the receiver thread as soon as it runs; StartReceiverThread waits on it
        /// briefly.
        /// </summary>
        private AutoResetEvent reading;
        private Thread receiverThread;
        private IPEndPoint remoteEndPoint;
        /// <summary>
        /// Guards the client and writer across Open, Write, CreateChannel, CloseTcpClient,
        /// OnAddressChanged and Dispose; C# locks are reentrant, so CreateChannel and Dispose can
        /// call CloseTcpClient while already holding it.
        /// </summary>
        private readonly object lockObject = new object();
        private TcpConnectionElement settings;
        private TcpClient tcpClient;
        /// <summary>
        /// Set by the receiver thread in its finally block; StopReceiverThread waits on it to learn
        /// the thread has ended.
        /// </summary>
        private ManualResetEvent workerThreadStop;
        /// <summary>
        /// Wraps the stream of whichever client CreateChannel or ListenThread produced.
        /// </summary>
        private IoIPWriter writer;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Tcp"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        internal Tcp(TcpConnectionElement settings)
        {
            this.settings = settings;
            this.reading = new AutoResetEvent(false);
            this.workerThreadStop = new ManualResetEvent(false);

            // Endpoints are resolved once here; GetEndPoint yields null for a host it cannot
            // match, and Open then refuses to start because the remote endpoint is checked in both
            // roles.
            this.remoteEndPoint = this.GetEndPoint(this.settings.Tcp.RemoteEndpoint.Host, this.settings.Tcp.RemoteEndpoint.Port);
            this.localEndPoint = this.GetEndPoint(this.settings.Tcp.LocalEndpoint.Host, this.settings.Tcp.LocalEndpoint.Port);
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Occurs when [connnection state changed].
        /// </summary>
        internal event EventHandler<StateEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Occurs when [data received].
        /// </summary>
        internal event EventHandler<InternalDataEventArgs> DataReceived;

        #endregion Events

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance is open.
        /// </summary>
        /// <value><c>true</c> if this instance is open; otherwise, <c>false</c>.</value>
        internal bool IsOpen
        {
            get
            {
                // TcpClient.Connected reflects the socket state as of its last I/O, so this can
                // still be true briefly after the peer has gone.
                return this.tcpClient != null && this.tcpClient.Connected;
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly", Justification = "Reviewed.")]
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes a TCP connection.
        /// </summary>
        internal void Close()
        {
            // The flag is set first so the receiver loop will not start another read, and closing
            // the client makes a pending read fail, which the receiver thread catches before
            // running its cleanup.
            this.exit = true;
            this.CloseTcpClient();
            this.StopListenThread();
            this.StopReceiverThread();
        }

        /// <summary>
        /// Opens a TCP connection.
        /// </summary>
        /// <returns>
        /// Whether opening successfull
        /// </returns>
        internal bool? Open()
        {
            // Returns null in server mode because the peer is accepted later on the listener
            // thread, true when a client connect succeeded and the receiver is running, and false
            // when settings or the remote endpoint are missing or the connect failed.
            lock (this.lockObject)
            {
                if (this.settings != null && this.remoteEndPoint != null)
                {
                    if (this.settings.Tcp.IsServer)
                    {
                        this.StartListenThread();
                        this.OnConnectionStateChanged(new StateEventArgs(State.WaitingForConnection));
                        return null;
                    }

                    if (!this.CreateChannel(CreateChannelTimeout))
                    {
                        return false;
                    }

                    // The receiver is started only after CreateChannel has set the client, since
                    // ReceiverThread reads from its stream.
                    this.StartReceiverThread();
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Writes the specified command.
        /// </summary>
        /// <param name="cmd">The cmd.</param>
        /// <returns>True on success; otherwise false</returns>
        internal bool Write(byte[] cmd, int sendTimeout)
        {
            lock (this.lockObject)
            {
                try
                {
                    if (this.tcpClient == null)
                    {
                        return false;
                    }

                    if (!this.tcpClient.Connected)
                    {
                        return false;
                    }

                    // The timeout is applied on each call so the caller's value bounds this
                    // blocking write; TcpClient treats 0 as no timeout.
                    this.tcpClient.SendTimeout = sendTimeout;
                    this.writer.Write(cmd);

                    return true;
                }
                catch (Exception ex)
                {
                    // Any writer or socket exception is logged and reported to the caller as
                    // false.
                    Logger.Error("Exception in Tcp.Write", ex);
                }

                return false;
            }
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            Logger.DebugFormat("dispose({0}) [disposed={1}]", disposing, this.disposed);
            // The whole teardown runs under the lock, so a concurrent Write or Open waits until it
            // finishes.
            lock (this.lockObject)
            {
                if (!this.disposed)
                {
                    if (disposing)
                    {
                        this.CloseTcpClient();
                        if (this.reading != null)
                        {
                            this.reading.Dispose();
                        }

                        if (this.workerThreadStop != null)
                        {
                            this.workerThreadStop.Dispose();
                        }

                        this.StopListenThread();
                        this.StopReceiverThread();
                    }

                    // Clearing the events lets a receiver thread still in its finally block see a
                    // null workerThreadStop and skip signalling it.
                    this.reading = null;
                    this.workerThreadStop = null;
                    this.disposed = true;
                }
            }
        }

        /// <summary>
        /// Called when [connection state changed].
        /// </summary>
        /// <param name="e">The <see cref="StateEventArgs"/> instance containing the event data.</param>
        protected virtual void OnConnectionStateChanged(StateEventArgs e)
        {
            // Copying the delegate first means an unsubscribe between the check and the call
            // cannot cause a null invocation.
            EventHandler<StateEventArgs> handler = this.ConnectionStateChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when [data received].
        /// </summary>
        /// <param name="e">The <see cref="InternalDataEventArgs"/> instance containing the event data.</param>
        protected virtual void OnDataReceived(InternalDataEventArgs e)
        {
            // Called from the receiver thread, so subscribers run on that thread and block the
            // next read until they return.
            EventHandler<InternalDataEventArgs> handler = this.DataReceived;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Tests for ip adress to be local host
        /// </summary>
        /// <param name="address">IP adress to test.</param>
        /// <param name="adapterProperties">Get the properties of the adapters for  of the address being tested</param>
        /// <returns>true if the address is local</returns>
        private static bool IsMe(IPAddress address, IPInterfaceProperties adapterProperties)
        {
            // Matches the address against each unicast address bound to this one interface.
            UnicastIPAddressInformationCollection uniCast = adapterProperties.UnicastAddresses;
            if (uniCast != null)
            {
                foreach (UnicastIPAddressInformation uni in uniCast)
                {
                    if (uni.Address.Equals(address))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Closes the TCP client.
        /// </summary>
        private void CloseTcpClient()
        {
            lock (this.lockObject)
            {
                // Unsubscribing first stops address-change callbacks for a client that is being
                // torn down; ListenThread subscribes again after its next accept.
                NetworkChange.NetworkAddressChanged -= OnAddressChanged;
                try
                {
                    if (this.tcpClient != null)
                    {
                        if (this.writer != null)
                        {
                            // Flushing before closing pushes any buffered bytes out while the
                            // stream is still open.
                            this.writer.Flush();
                            this.writer.Close();
                        }

                        if (this.reader != null)
                        {
                            this.reader.Close();
                        }

                        Logger.Debug("closing TCP Client");
                        if (this.tcpClient.Connected)
                        {
                            // GetStream throws when the client is not connected, hence the check
                            // before closing the stream.
                            this.tcpClient.GetStream().Close();
                        }

                        this.tcpClient.Close();
                        this.tcpClient = null;
                    }
                }
                catch (Exception ex)
                {
                    // Close is best effort: an exception is only logged, and if it occurs before
                    // the field is cleared the old client stays referenced.
                    Logger.Error("Exception in TCP CloseTcpClient. Perhaps closed by OS.", ex);
                }
            }
        }

        /// <summary>
        /// Gets the end point.
        /// </summary>
        /// <param name="ip">The ip.</param>
        /// <param name="port">The port.</param>
        /// <returns>The endpoint</returns>
        private IPEndPoint GetEndPoint(string ip, int port)
        {
            if (this.settings.Tcp.RemoteEndpoint.Host.Equals(IPAddress.Loopback.ToString()))
            {
                return new IPEndPoint(IPAddress.Loopback, port);
            }

            foreach (var addr in Dns.GetHostAddresses(ip))
            {
                // we do not listen on IPv6 sockets
                if (addr.AddressFamily == AddressFamily.InterNetwork && addr.ToString().Equals(ip))
                {
                    return new IPEndPoint(addr, port);
                }
            }

            return null;
        }

        /// <summary>
        /// Waits for connections as long as TCPworker is true.
        /// </summary>
        private void ListenThread()
        {
            TcpListener tcpListener = null;

            try
            {
                Logger.Debug("TCP Listener starting.");
                // Any earlier client is closed before waiting for a new one.
                this.CloseTcpClient();

                tcpListener = new TcpListener(this.localEndPoint);
                tcpListener.Start();

                Logger.Debug("TCP Listener started.");

                // Blocks until one peer connects; only that peer is accepted, since the listener
                // is stopped in finally, and StopListenThread aborts the thread if it is still
                // blocked here, which is caught silently.
                this.tcpClient = tcpListener.AcceptTcpClient();
                this.writer = new IoIPWriter(this.tcpClient.GetStream());
                // Removing before adding keeps the handler from being subscribed twice across
                // repeated accepts.
                NetworkChange.NetworkAddressChanged -= OnAddressChanged;
                NetworkChange.NetworkAddressChanged += OnAddressChanged;

                Logger.Debug("TCP Listener accepted TCP client");

                // The receive loop starts from the listener thread, which then ends.
                this.StartReceiverThread();
            }
            catch (ThreadAbortException)
            {
            }
            catch (IOException ex)
            {
                Logger.Error("IOException in NetworkLayerTCP ListenThread", ex);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in NetworkLayerTCP ListenThread", ex);
            }
            finally
            {
                if (tcpListener != null) 
                {
                    tcpListener.Stop();
                }
                // Clearing the reference keeps StopListenThread from aborting a thread that has
                // already finished.
                this.listenerThread = null;
            }
        }

        /// <summary>
        /// Called when [address changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnAddressChanged(object sender, EventArgs e)
        {
            // The local address is read under the lock, but the interface scan runs outside it.
            IPAddress localAddress = null;
            lock (this.lockObject)
            {
                if (this.IsOpen && this.tcpClient.Client != null)
                {
                    localAddress = ((IPEndPoint)this.tcpClient.Client.LocalEndPoint).Address;
                }
            }

            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                IPInterfaceProperties ipProperties = networkInterface.GetIPProperties();

                if (localAddress != null && IsMe(localAddress, ipProperties))
                {
                    if (Logger.IsInfoEnabled)
                    {
                        Logger.InfoFormat("{0}: Address change, Status {1}",
                        localAddress.ToString(), networkInterface.OperationalStatus);
                    }

                    // Only the interface that owns the connection's local address counts, and only
                    // a status other than Up raises Disconnected; the client itself is left open.
                    if (networkInterface.OperationalStatus != OperationalStatus.Up)
                    {
                        this.OnConnectionStateChanged(new StateEventArgs(State.Disconnected));
                    }
                }
            }
        }

        /// <summary>
        /// Waits for data transfer
        /// </summary>
        private void ReceiverThread()
        {
            // The reader is created on this thread from the client current at start, together with
            // the settings.
            this.reader = new IoIPReader(this.tcpClient.GetStream(), settings);

            try
            {
                // Wakes StartReceiverThread, which would otherwise wait out its full 100 ms.
                this.reading.Set();
                while (!this.exit)
                {
                    reader.Read();
                    // Each pass performs one read and raises DataReceived only when the reader
                    // reports data.
                    if (reader.HasData)
                    {
                        this.OnDataReceived(new InternalDataEventArgs(reader.GetData()));
                    }
                }
            }
            catch (ThreadAbortException ex)
            {
                Logger.WarnFormatExt("Aborting TCP ReceiverThread: {0}", ex.Message);
            }
            catch (IOException ex)
            {
                Logger.WarnFormatExt("IOException in TCP ReceiverThread: {0}", ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in TCP ReceiverThread", ex);
            }
            finally
            {
                // Reached however the loop ends, whether from Close, an I/O error or an abort, so
                // every run closes the client and raises Disconnected, including after a normal
                // Close.
                this.CloseTcpClient();
                this.OnConnectionStateChanged(new StateEventArgs(State.Disconnected));

                if (this.workerThreadStop != null)
                {
                    // Tells StopReceiverThread that this thread has finished its cleanup.
                    this.workerThreadStop.Set();
                }
            }
        }

        /// <summary>
        /// Starts the listen thread.
        /// </summary>
        private void StartListenThread()
        {
            // Aborting any previous listener first keeps at most one listener thread.
            this.StopListenThread();

            this.listenerThread = new Thread(this.ListenThread);
            this.listenerThread.Name = "NetworkLayerTCP listen thread";
            this.listenerThread.Start();
        }

        /// <summary>
        /// Starts the receiver thread.
        /// </summary>
        private void StartReceiverThread()
        {
            // Both are reset before the thread starts so a signal or stop flag left from a
            // previous run cannot leak into this one.
            this.reading.Reset();
            this.exit = false;
            this.receiverThread = new Thread(this.ReceiverThread);
            this.receiverThread.Name = "NetworklayerTCP receive thread";
            this.receiverThread.Start();

            // Waits at most 100 ms and continues either way, so the caller may return before the
            // loop has begun.
            this.reading.WaitOne(100, false);
        }

        /// <summary>
        /// Stops the listen thread.
        /// </summary>
        private void StopListenThread()
        {
            if (this.listenerThread != null)
            {
                this.listenerThread.Abort();
                this.listenerThread = null;
            }
        }

        /// <summary>
        /// Stops the receiver thread.
        /// </summary>
        private void StopReceiverThread()
        {
            if (this.receiverThread != null)
            {
                try
                {
                    // The thread is aborted only after it has signalled completion within 1 s;
                    // otherwise it is left running and only the reference is dropped, and
                    // exceptions here are ignored.
                    if (this.workerThreadStop.WaitOne(1000, false))
                    {
                        this.receiverThread.Abort();
                    }
                }
                catch
                {
                }

                this.receiverThread = null;
            }
        }

        /// <summary>
        /// Creates the TCP channel.
        /// </summary>
        /// <returns>true on success; otherwise false</returns>
        [System.Diagnostics.DebuggerStepThrough]
        private bool CreateChannel(int timeout)
        {
            lock (this.lockObject)
            {
                // Each attempt builds a new client and replaces the field, so the connect always
                // starts from a fresh socket.
                this.tcpClient = new TcpClient();
                // DontLinger makes a later close return at once instead of waiting for unsent
                // data.
                this.tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, true);
                this.tcpClient.Client.DontFragment = false;

                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("TCP client connecting to {0}", this.remoteEndPoint.ToString());
                }

                // Starting the connect asynchronously and waiting on its handle caps the connect
                // time, for example at the 3500 ms Open passes.
                IAsyncResult connectionResult = this.tcpClient.BeginConnect(this.remoteEndPoint.Address, this.remoteEndPoint.Port, null, null);

                if (connectionResult.AsyncWaitHandle.WaitOne(timeout, false))
                {
                    try
                    {
                        // EndConnect rethrows a failed connect, such as a refused one, which the
                        // catch below turns into false.
                        this.tcpClient.EndConnect(connectionResult);
                        this.writer = new IoIPWriter(this.tcpClient.GetStream());

                        if (Logger.IsDebugEnabled)
                        {
                            Logger.DebugFormat("TCP client connected: {0} --> {1}",
                            this.tcpClient.Client.LocalEndPoint.ToString(), this.remoteEndPoint.ToString());
                        }

                        return true;
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorFormat("Exception during CreateChannel: {0}", ex.Message);
                        return false;
                    }
                }
                else
                {
                    // On timeout the client is closed, which abandons the pending connect. That connect
                    // still sets its wait handle when it ends, so the handle is not closed here.
                    this.CloseTcpClient();
                    Logger.WarnFormat("connection timeout ({0} ms) reached.", timeout);
                    return false;
                }
            }
        }

        #endregion Private Methods
    }
}
