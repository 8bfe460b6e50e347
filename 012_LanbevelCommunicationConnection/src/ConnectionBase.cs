/*
 * Runs a logical connection on top of an adapter and a protocol that subclasses create, and turns
 * the protocol's state reports into a small state machine driven by a one-shot idle timer and a
 * one-shot reconnection timer. Initialize must run before Open, Write or TestConnection, because
 * it builds the adapter and protocol and subscribes this class to their events. Every state report
 * goes through OnConnectionStateChanged, which drops illegal transitions, arms or stops the timers
 * and passes accepted states on to listeners, while data events are passed on as ASCII strings.
 * When a link drops outside a test or a deliberate disconnect, the state becomes Reconnecting and
 * the reconnection timer later calls Open again. TestConnection runs Open on a helper thread and
 * waits on a shared event that the state and data handlers signal, and it hides state events from
 * listeners and blocks reconnection while it runs.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Lanbevel.Communication.Configuration;
using Lanbevel.Utils.Misc;
using log4net;
using log4net.Util;

namespace Lanbevel.Communication.Connection
{
    /// <summary>
    /// Base class for creating connection instances.
    /// </summary>
    public abstract class ConnectionBase : IConnection, IDisposable
    {

        #region Constants

        /// <summary>
        /// Idle interval in milliseconds, used from InitializeConnection until Initialize replaces
        /// it with the value from GetIdleInterval.
        /// </summary>
        protected const int DefaultIdleInterval = 5000;
        /// <summary>
        /// Extra command that TestConnection writes over a V24Protocol once the link reports
        /// Connected.
        /// </summary>
        private const string AdditionalTestMessage = @"00A8002000FF4020";
        /// <summary>
        /// Used as a regular expression in OnDataReceived, so each '.' matches any single character
        /// and the match may sit anywhere in the received text.
        /// </summary>
        private const string AdditionalTestMessageResponse = @"..B8..2000FF40";
        /// <summary>
        /// Reconnection delays in milliseconds: the wait after a Faulted report, the short wait
        /// after a drop from Connected, and the starting value and upper limit of the doubling
        /// back-off.
        /// </summary>
        private const int FaultedReconnectionInterval = 60000;
        private const int MinReconnectionInterval = 100;
        private const int ReconnectionInterval = 10000;
        #endregion

        #region Variables

        private int idleInterval;
        private Timer idleTimer;

        private readonly object idleTimerLock = new object();
        private readonly object reconnectionTimerLock = new object();
        private readonly object sendLock = new object();
        private Timer reconnectionTimer;
        /// <summary>
        /// A new connection starts Disconnected, which is the only state from which Open proceeds.
        /// </summary>
        private State currentConnectionState = State.Disconnected;
        private int reconnectionInterval = ReconnectionInterval;
        /// <summary>
        /// Non-null only while TestConnection runs, so the state and data handlers also use it as
        /// the sign that a test is waiting for a result.
        /// </summary>
        private ManualResetEvent waitForTestResult;

        #endregion

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ConnectionBase));
        /// <summary>
        /// Static, so Open and Close calls on every ConnectionBase instance in the process run one
        /// at a time against each other.
        /// </summary>
        private static readonly object LockObject = new object();

        #region Events

        /// <summary>
        /// Occurs when the connection state of the logical connection has changed.
        /// </summary>
        public event EventHandler<StateEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Occurs when data has been received.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> DataReceived;

        /// <summary>
        /// Occurs when data has been sent.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> DataSent;

        #endregion

        #region Properties

        /// <summary>
        /// Gets connection state.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // Only Connected counts; Connecting, Reconnecting and WaitingForConnection all
                // give false.
                return this.currentConnectionState == State.Connected;
            }
        }

        public bool IsInitialized
        {
            get
            {
                // Delegates to the protocol, so it needs Initialize to have run and Dispose not to
                // have cleared Protocol yet.
                return Protocol.IsInitalized;
            }
        }

        public string Name { get; protected set; }
        
        #endregion

        #region PrivateProperties

        /// <summary>
        /// Set together with Protocol by InitializeConnection and set to null again by Dispose.
        /// </summary>
        protected IAdapter Adapter { get; private set; }

        protected IProtocol Protocol { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Close the connection.
        /// </summary>
        public virtual void Close()
        {
            lock (LockObject)
            {
                // Both timers are stopped first so that neither an idle send nor a reconnection
                // attempt can fire while the protocol disconnects.
                StopIdleTimer();

                StopReconnectionTimer();

                State previousState = currentConnectionState;

                if (this.Protocol != null)
                {
                    this.Protocol.Disconnect();
                }

                // Reconnecting to Disconnected is rejected by IsLegalStateChange, so the state is
                // first moved to Disconnecting; the Disconnected handler then sees Disconnecting,
                // skips scheduling a reconnection, settles on Disconnected and raises it to
                // listeners.
                if (previousState == State.Reconnecting)
                {
                    this.currentConnectionState = State.Disconnecting;
                    OnConnectionStateChanged(this, new StateEventArgs(Connection.State.Disconnected));
                }

            }
        }

        #endregion

        #region IDispose

        /// <summary>
        /// Gets a value indicating whether [is disposed].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is disposed]; otherwise, <c>false</c>.
        /// </value>
        protected bool IsDisposed { get; private set; }

        /// <summary>
        /// Implementation of dispose pattern.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed
        /// and unmanaged resources;
        /// <c>false</c> to release
        /// only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Logged on every call, including repeat calls after the instance is already disposed.
            Logger.DebugFormatExt("dispose({0}) [disposed={1}]", disposing, this.IsDisposed);
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    this.StopIdleTimer();
                    this.StopReconnectionTimer();
                    if (this.Protocol != null)
                    {
                        // Detached before Disconnect so that the state reports caused by
                        // disconnecting no longer reach OnConnectionStateChanged and cannot arm a
                        // reconnection timer.
                        this.Protocol.ConnectionStateChanged -= OnConnectionStateChanged;

                        this.Protocol.Disconnect();
                        this.Protocol.Dispose();
                    }

                    if (this.Adapter != null)
                    {
                        this.Adapter.Close();
                        this.Adapter.Dispose();
                    }

                    if (waitForTestResult != null)
                    {
                        this.waitForTestResult.Dispose();
                    }
                }

                // The references are cleared even when disposing is false, without closing the
                // objects.
                this.Protocol = null;
                this.Adapter = null;
                waitForTestResult = null;

                this.IsDisposed = true;
            }
        }

        #endregion

        #region Private Methods

        internal abstract IAdapter CreateAdapter();

        internal abstract IProtocol CreateProtocol(IAdapter adapter);

        /// <summary>
        /// Initialize the <see cref="IConnection"/>.
        /// </summary>
        /// <param name="configuration">
        /// Provides access to the configuration element. 
        /// </param>
        public void Initialize(ConnectionElement configuration)
        {
            // Must come first because it creates Adapter and Protocol; it also sets the default
            // idle interval, which the last line of this method replaces.
            InitializeConnection();

            this.Adapter.Initialize(configuration);
            this.Protocol.Initialize(configuration);
            this.Name = configuration.Name;

            // Read last so the configured idle interval replaces the default that
            // InitializeConnection set.
            idleInterval = GetIdleInterval(configuration);
        }

        internal abstract int GetIdleInterval(ConnectionElement configuration);

        /// <summary>
        /// Open the connection.
        /// </summary>
        public virtual void Open()
        {
            lock (LockObject)
            {
                // Stores the connection name in the log4net thread context so log lines written on
                // this thread can show which connection they belong to.
                ThreadContext.Properties["connection"] = Name;

                // Polls every 10 ms while still holding the static lock, so Open waits here until
                // a disconnect in progress has settled into another state.
                while (this.currentConnectionState == State.Disconnecting)
                {
                    Logger.Debug("Sleep in Disconnecting state");
                    Thread.Sleep(10);
                }

                // Open only starts from Disconnected; a second Open while Connecting, Connected or
                // Reconnecting simply returns.
                if (this.currentConnectionState != State.Disconnected)
                {
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("current state = {0} --> cancel Open()", this.currentConnectionState.AsLogString());
                    }

                    return;
                }

                try
                {
                    if (!this.IsConnected)
                    {
                        // The protocol reports its progress through ConnectionStateChanged, which
                        // moves this object from Disconnected to Connecting and on from there.
                        this.Protocol.Connect();
                    }

                }
                catch (InvalidOperationException exception)
                {
                    Logger.Error("Could not open connection.", exception);

                    OnConnectionStateChanged(this, new StateEventArgs(State.Faulted));
                }
                catch (ArgumentOutOfRangeException exception)
                {
                    Logger.Error("Could not open connection.", exception);

                    OnConnectionStateChanged(this, new StateEventArgs(State.Faulted));
                }
                catch (ArgumentException exception)
                {
                    Logger.Error("Could not open connection.", exception);

                    OnConnectionStateChanged(this, new StateEventArgs(State.Faulted));
                }
                catch (System.IO.IOException exception)
                {
                    Logger.Error("Could not open connection.", exception);

                    OnConnectionStateChanged(this, new StateEventArgs(State.Faulted));
                }

            }

        }

        /// <summary>
        /// While true, listeners get no state events and a Disconnected or Faulted report does not
        /// start a reconnection.
        /// </summary>
        private bool IsConnectionTest { get; set; }
        
        /// <summary>
        /// Test the connection (not the protocol) by sending the <i>Idle</i> request to the target device.
        /// </summary>
        /// <returns><c>true</c> if the device is connected, otherwise <c>false</c>.</returns>
        public bool TestConnection()
        {
            // This branch returns before the try block, so the connection is not closed
            // afterwards; a failed idle send reports Disconnected and starts the normal
            // reconnection path.
            if (IsConnected)
            {
                // we must send "Idle" even when connection is OK, to reinitialize communication channel
                OnIdleTimerElapsed(null);
                return this.IsConnected;
            }

            Thread threadOpen = null;

            try
            {
                // Set before Open runs on the helper thread, so that no state change reaches
                // listeners during the test.
                this.IsConnectionTest = true;

                // Open and wait
                bool result = false;
                waitForTestResult = new ManualResetEvent(false);

                threadOpen = new Thread(OpenTestConnectionThread);
                threadOpen.Start();
                // The handler signals this event on Connected as well as on Disconnected or
                // Faulted, so a signal within 3 s only means Open reached a result, and the state
                // is checked below; a timeout returns false.
                if (waitForTestResult.WaitOne(3000, false))
                {
                    // Over IPProtocol the result is the state alone, and the extra second only
                    // gives the device time to send more data; OnDataReceived may end the wait
                    // early when the response pattern arrives.
                    if (this.Protocol is IPProtocol)
                    {
                        // Idle was sent, wait for response
                        if (this.currentConnectionState == State.Connected)
                        {
                            // IP protocol connected, wait extra second for some additional data from the device
                            this.waitForTestResult.Reset();
                            this.waitForTestResult.WaitOne(1000, false);
                        }
                    }
                    else if (this.Protocol is V24Protocol)
                    {
                        // Idle was sent, wait for response
                        if (this.currentConnectionState == State.Connected)
                        {
                            // V.24 protocol connected, send another CMD and wait
                            this.waitForTestResult.Reset();
                            // Over V24Protocol the reply is required: OnDataReceived signals the
                            // event only when received text matches the response pattern, and
                            // without a match within 1 s the test fails.
                            this.Write(AdditionalTestMessage);
                            if (!this.waitForTestResult.WaitOne(1000,false))
                                return false;
                        }
                    }

                    // Any protocol other than these two is judged on the state alone.
                    return (this.currentConnectionState == State.Connected);
                }
                return result;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Disconnect all and cleanup
                try
                {
                    // The finally block always closes the test connection, ends the helper thread
                    // and clears the test flag, whatever the outcome.
                    this.Close();
                }
                catch
                {
                }

                if (threadOpen != null)
                {
                    threadOpen.Abort();
                }

                // Cleared after Close so that the state reports Close causes still find the handle
                // set while the test flag is on.
                if (this.waitForTestResult != null)
                {
                    this.waitForTestResult.Close();
                }
                this.waitForTestResult = null;

                this.IsConnectionTest = false;
            }
        }

        /// <summary>
        /// Write data to connection.
        /// </summary>
        /// <param name="data">The data.</param>
        public bool Write(string data)
        {
            // The lock keeps concurrent writers from interleaving their sends and their idle timer
            // updates.
            lock (this.sendLock)
            {
                // A null or empty message throws even when there is no protocol, because this
                // check comes before the Protocol check.
                if (string.IsNullOrEmpty(data))
                {
                    throw new ArgumentException(@"can not send empty message", "data");
                }

                if (this.Protocol == null)
                {
                    return false;
                }

                // Spaces are removed before encoding; for example "00 A8 00" is sent as the six
                // ASCII bytes of "00A800".
                var cleanData = data.Replace(" ", string.Empty);

                var result = this.Protocol.Send(Encoding.ASCII.GetBytes(cleanData));
                // A successful send pushes the one-shot idle timer back by a full idle interval,
                // so an idle message goes out only after that long without a successful write; a
                // failed send stops the timer.
                if (result)
                {
                    ResetIdleTimer();
                }
                else
                {
                    StopIdleTimer();
                }

                return result;
            }
        }
        #endregion

        #region Protected Methods


        /// <summary>
        /// Initializes the instance of <see cref="IAdapter"/> and <see cref="IProtocol"/>.
        /// </summary>
        protected void InitializeConnection()
        {
            this.idleInterval = DefaultIdleInterval;

            // The protocol is built on top of the adapter, so the adapter must exist first.
            this.Adapter = CreateAdapter();
            this.Protocol = CreateProtocol(this.Adapter);
            this.Protocol.DataSent += OnDataSent;
            this.Protocol.DataReceived += OnDataReceived;
            this.Protocol.ConnectionStateChanged += OnConnectionStateChanged;
        }

        /// <summary>
        /// Called when the connection state has changed.
        /// </summary>
        /// <param name="sender">
        /// The source event.
        /// </param>
        /// <param name="e">
        /// The <see cref="Lanbevel.Communication.Connection.StateEventArgs"/> instance containing the event data.
        /// </param>
        protected void OnConnectionStateChanged(object sender, StateEventArgs e)
        {
            // Rejected transitions return here without a state change, without touching the timers
            // and without an event.
            if (!IsLegalStateChange(e.ConnectionState))
            {
                return;
            }

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("<{0}> changing connection state: {1} --> {2}", this.Name, this.currentConnectionState.AsLogString(), e.ConnectionState.AsLogString());
            }

            switch (e.ConnectionState)
            {
                case State.Connecting:
                    this.currentConnectionState = e.ConnectionState;
                    RaiseConnectionStateChangedEvent(this.currentConnectionState);
                    break;

                // Arms the idle timer so that idle messages keep the link checked, and releases a
                // waiting TestConnection.
                case State.Connected:
                    this.StopReconnectionTimer();
                    this.ResetIdleTimer();

                    this.currentConnectionState = e.ConnectionState;
                    this.RaiseConnectionStateChangedEvent(this.currentConnectionState);

                    // Set result of connection test
                    if (waitForTestResult != null)
                    {
                        this.waitForTestResult.Set();
                    }

                    break;

                // Both timers stop so that no idle send or reconnection attempt interferes while
                // the link is torn down on purpose.
                case State.Disconnecting:
                    this.StopReconnectionTimer();
                    this.StopIdleTimer();

                    this.currentConnectionState = e.ConnectionState;
                    this.RaiseConnectionStateChangedEvent(this.currentConnectionState);
                    break;

                case State.Disconnected:
                case State.Faulted:
                    StopIdleTimer();

                    // The adapter is closed on every drop or fault, so the next Open works on a
                    // freshly closed adapter.
                    if (this.Adapter != null)
                    {
                        this.Adapter.Close();
                    }

                    // Set result of connection test
                    if (waitForTestResult != null)
                    {
                        this.waitForTestResult.Set();
                    }

                    // A drop during a deliberate disconnect or a connection test settles on
                    // Disconnected; any other drop switches to Reconnecting and arms the
                    // reconnection timer.
                    if (this.currentConnectionState != State.Disconnecting &&
                        !IsConnectionTest)
                    {
                        if (this.currentConnectionState != State.Reconnecting)
                        {
                            // Don't raise event when already reconnecting, as Connect might have set Reconnecting, causing
                            // the protocol to throw a non-connected exception, causing the connection to go to Faulted, causing a reconnection event. Strange.
                            this.RaiseConnectionStateChangedEvent(State.Disconnected);
                        }

                        // Example: a Faulted report waits 60000 ms; a drop straight from Connected
                        // waits 100 ms; a repeat drop doubles from 100 ms through 200, 400 and on
                        // to 6400, then 12800, which is capped at 10000; after a fault, 60000 is
                        // not doubled and is cut back to 10000.
                        if (e.ConnectionState == State.Faulted)
                            this.reconnectionInterval = FaultedReconnectionInterval;
                        else if (this.currentConnectionState == State.Connected)
                            this.reconnectionInterval = MinReconnectionInterval;
                        else
                        {
                            if (this.reconnectionInterval < ConnectionBase.ReconnectionInterval)
                            {
                                this.reconnectionInterval = this.reconnectionInterval * 2;
                            }

                            if (this.reconnectionInterval > ConnectionBase.ReconnectionInterval)
                            {
                                this.reconnectionInterval = ConnectionBase.ReconnectionInterval;
                            }
                        }

                        Logger.DebugFormatExt("<{0}> reconnection interval set to {1} [ms]", this.Name, this.reconnectionInterval);

                        this.currentConnectionState = State.Reconnecting;
                        this.ResetReconnectionTimer();
                    }
                    else
                    {
                        this.currentConnectionState = State.Disconnected;
                        this.RaiseConnectionStateChangedEvent(State.Disconnected);
                    }
                    break;

                // Stored without an event; while in this state the idle timer callback returns
                // without sending anything.
                case State.WaitingForConnection:
                    this.currentConnectionState = State.WaitingForConnection;
                    break;
            }

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("<{0}> leaving connection state: {1}", this.Name, this.currentConnectionState.AsLogString());
            }
        }

        private bool IsLegalStateChange(State newState)
        {
            var result = true;

            // A report of the current state is ignored, so repeated Connected or Disconnected
            // reports do nothing.
            if (currentConnectionState == newState)
            {
                // state has not changed --> ignore
                result = false;
            }

            // Once reconnecting, further Disconnected reports are dropped; a Faulted report still
            // passes through.
            if (result && currentConnectionState == State.Reconnecting && newState == State.Disconnected)
            {
                // do not fire event if reconnecting
                result = false;
            }

            if (result && currentConnectionState == State.Disconnected)
            {
                // Disposing passes this check but matches no case in the switch of
                // OnConnectionStateChanged, so it only produces the debug log lines.
                if (newState != State.Connecting && newState != State.Disposing)
                    // only Connecting and Disposing allowed
                    result = false;
            }

            if (!result && Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("<{0}> illegal state change: {1} --> {2}", this.Name, currentConnectionState.AsLogString(), newState);
            }

            return result;
        }

        /// <summary>
        /// Runs on a thread-pool thread when the one-shot idle timer fires; when the state is
        /// already Connected, the Connected report is dropped as a same-state change, so this
        /// method does not re-arm the timer itself.
        /// </summary>
        protected virtual void OnIdleTimerElapsed(object state)
        {
            if (this.currentConnectionState == State.WaitingForConnection)
            {
                return;
            }

            if (!SendIdle(Protocol))
            {
                // A failed idle send is handled like a lost link and goes through the Disconnected
                // path, which can start a reconnection.
                OnConnectionStateChanged(this, new StateEventArgs(State.Disconnected));
                return;
            }

            OnConnectionStateChanged(this, new StateEventArgs(State.Connected));
        }

        protected virtual void OnReconnectionTimerElapsed(object state)
        {
            try
            {
                // Forces Disconnected so that the guard in Open lets the attempt proceed; from
                // Reconnecting Open would return at once.
                this.currentConnectionState = State.Disconnected;
                this.Open();
            }
            catch (Exception ex)
            {
                Logger.Warn(string.Format("Connection <{0}>: reconnect exception!", this.Name), ex);
                // This report only takes effect if Open had already moved the state away from
                // Disconnected; otherwise it is dropped as a same-state change and no new timer is
                // armed.
                OnConnectionStateChanged(this, new StateEventArgs(State.Disconnected));
            }
        }

        protected void ResetIdleTimer()
        {
            lock (idleTimerLock)
            {
                if (this.idleTimer == null)
                {
                    // The timer is one-shot (Timeout.Infinite period), so each call schedules
                    // exactly one callback idleInterval ms from now, replacing any earlier
                    // schedule.
                    this.idleTimer = new Timer(OnIdleTimerElapsed, null, idleInterval, Timeout.Infinite);
                }
                else
                {
                    this.idleTimer.Change(idleInterval, Timeout.Infinite);
                }
            }

        }

        protected void ResetReconnectionTimer()
        {
            lock (reconnectionTimerLock)
            {
                if (this.reconnectionTimer == null)
                {
                    // The interval is read when the timer is armed, so it has to be computed
                    // before this call, as the Disconnected and Faulted path does.
                    this.reconnectionTimer = new Timer(OnReconnectionTimerElapsed, null, this.reconnectionInterval, Timeout.Infinite);
                }
                else
                {
                    this.reconnectionTimer.Change(this.reconnectionInterval, Timeout.Infinite);
                }
            }
        }

        protected void StopIdleTimer()
        {
            lock (this.idleTimerLock)
            {
                if (this.idleTimer != null)
                {
                    // Disposed and set to null so the next ResetIdleTimer builds a fresh timer.
                    this.idleTimer.Dispose();
                    this.idleTimer = null;
                }
            }

        }

        /// <summary>
        /// Returns false when the idle message could not be sent, which the idle timer callback
        /// turns into a Disconnected report.
        /// </summary>
        internal abstract bool SendIdle(IProtocol protocol);

        private void OnDataReceived(object sender, InternalDataEventArgs e)
        {
            // Set result of connection test
            string data = Encoding.ASCII.GetString(e.Data);
            // The pattern is checked only while TestConnection waits; the data reaches
            // DataReceived listeners in every case.
            if (waitForTestResult != null)
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(data, AdditionalTestMessageResponse))
                    this.waitForTestResult.Set();
            }
            RaiseReceivedEvent(e.Data);
        }

        private void OnDataSent(object sender, InternalDataEventArgs e)
        {
            this.RaiseSentEvent(e.Data);
        }

        /// <summary>
        /// Open runs on its own thread so TestConnection can limit its wait with a timeout;
        /// exceptions are logged here because an unhandled exception on a thread would end the
        /// process.
        /// </summary>
        private void OpenTestConnectionThread()
        {
            try
            {
                this.Open();
            }
            catch (Exception ex)
            {
                Logger.Warn(string.Format("Connection test failed: <{0}> could not be opened!", this.Name), ex);
            }
        }

        private void RaiseConnectionStateChangedEvent(State state)
        {
            // During a connection test the internal state still changes, but listeners are not
            // told.
            if (IsConnectionTest)
            {
                return;
            }

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("<{0}> raise connection state changed event: {1}", this.Name, state.AsLogString());
            }

            var handler = ConnectionStateChanged;
            if (handler != null)
            {
                handler(this, new StateEventArgs(state));
            }
        }

        private void RaiseReceivedEvent(byte[] data)
        {
            // Encoding.ASCII turns every byte above 0x7F into '?', so listeners get the 7-bit text
            // of the message.
            DataEventArgs<string> e = new DataEventArgs<string>(Encoding.ASCII.GetString(data));

            var handler = DataReceived;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void RaiseSentEvent(byte[] data)
        {
            DataEventArgs<string> e = new DataEventArgs<string>(Encoding.ASCII.GetString(data));

            var handler = DataSent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void StopReconnectionTimer()
        {
            lock (this.reconnectionTimerLock)
            {
                if (this.reconnectionTimer != null)
                {
                    // Disposed and set to null so the next ResetReconnectionTimer builds a fresh
                    // timer with the interval current at that time.
                    this.reconnectionTimer.Dispose();
                    this.reconnectionTimer = null;
                }
            }

        }

        #endregion

    }
}
