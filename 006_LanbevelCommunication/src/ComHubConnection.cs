using System.Globalization;
using System;
using System.Text.RegularExpressions;

namespace Lanbevel.Communication
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using Lanbevel.Communication.Configuration;
    using Lanbevel.Communication.Connection;
    using Lanbevel.Communication.Contract;
    using Lanbevel.Communication.MessageHandling;
    using Lanbevel.Utils.Collections;
    using Lanbevel.Utils.Log;
    using Lanbevel.Utils.Messages;
    
    using log4net;
    using log4net.Util;

    /// <summary>
    /// The <see cref="ComHubConnection"/> is the interface between 
    /// ComADAPT and the connected system.
    /// </summary>
    public class ComHubConnection : IDisposable
    {
        /// <summary>
        /// Intercom server id used while no id is known.
        /// </summary>
        internal const string NoIntercomServerId = "00";

        /// <summary>
        /// Template for querying the intercom server address.
        /// </summary>
        internal const string QueryIntercomServerAddressTemplate = "00FF40";

        /// <summary>
        /// Message for querying the intercom server id.
        /// </summary>
        private const string QueryIntercomServerIdMessageTemplate = "00A8002000FF4020";

        /// <summary>
        /// A matcher for the relevant events for the ICX logging mechanism.
        /// </summary>
        private static readonly Regex LogRegex = new Regex("[1-9][0-9ABCDEF]", RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Logger for this class.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ComHubConnection));

        /// <summary>
        /// object for locking while initializing the connection.
        /// </summary>
        private static readonly object InitLock = new object();

        /// <summary>
        /// object for locking while registering/unregistering a session.
        /// </summary>
        private static readonly object RegisterLock = new object();

        /// <summary>
        /// value indicating whether this instance is used for a connection test.
        /// </summary>
        private readonly bool isTestConnection;

        /// <summary>
        /// any input to be sent is queued here an sent only if outputQueue is empty
        /// </summary>
        private readonly Queue<Message> delayedOutputQueue = new Queue<Message>();

        /// <summary>
        /// first handler in the chain.
        /// </summary>
        private MessageHandler anchor;

        /// <summary>
        /// background thread reading the output queue.
        /// </summary>
        private Thread ouputQueueProcessor;

        /// <summary>
        /// Output queue containing all messages to be sent.
        /// </summary>
        private PriorityQueue<MessagePriority, Message> priorityOutputQueue;

        /// <summary>
        /// value indicating whether to stop the <see cref="ouputQueueProcessor"/> thread.
        /// </summary>
        private bool stopQueueProcessor;

        /// <summary>
        /// The intercom server id.
        /// </summary>
        private string intercomServerId = NoIntercomServerId;

        /// <summary>
        /// value indicating whether the instance is disposed.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComHubConnection"/> class.
        /// With a serial connection.
        /// </summary>
        /// <param name="sce">The <see cref="SerialConnectionElement"/> specifying which serial connection to use.
        /// </param>
        /// <param name="test">value indicating whether a connection test is requested.</param>
        internal ComHubConnection(SerialConnectionElement sce, bool test)
        {
            // A test instance never auto-initializes here, so TestConnection must call Init itself
            // before using the connection.
            this.isTestConnection = test;
            this.Connection = new SerialConnection();

            this.Configuration = sce;
            // Auto-activated connections initialize at construction, which also starts the output
            // thread and an opening thread; other connections wait for the first RegisterSession
            // or TestConnection.
            if (this.Configuration.AutoActivate && !test)
            {
                this.Init("Construct serial");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComHubConnection"/> class.
        /// With TCP Connection.
        /// </summary>
        /// <param name="tce">The <see cref="TcpConnectionElement"/> specifying which connection to use.
        /// </param>
        /// <param name="test">value indicating whether a connection test is requested.</param>
        internal ComHubConnection(TcpConnectionElement tce, bool test)
        {
            this.isTestConnection = test;
            this.Connection = new TcpConnection();

            this.Configuration = tce;
            if (this.Configuration.AutoActivate && !test)
            {
                this.Init("Construct Tcp");
            }
        }

        /// <summary>
        /// Gets the Configuration for this connection.
        /// </summary>
        /// <value>
        /// The <see cref="ConnectionElement"/> containing the configuration
        /// data.
        /// </value>
        public ConnectionElement Configuration { get; private set; }

        /// <summary>
        /// Gets the connection.
        /// May be NULL.
        /// </summary>
        /// <value>The connection.</value>
        public IConnection Connection { get; private set; }

        /// <summary>
        /// Gets the name used in configuration for this connection.
        /// </summary>
        /// <value>
        /// The connection name.
        /// </value>
        public string ConnectionName
        {
            // Configuration is always set by both constructors, so the empty-string branch only
            // matters if that ever changes.
            get { return this.Configuration == null ? string.Empty : this.Configuration.Name; }
        }

        /// <summary>
        /// Gets the <see cref="Contract.ConnectionState"/>, ComADAPT is connected to.
        /// </summary>
        /// <value>
        /// The state a connection currently has.
        /// </value>
        public ConnectionState ConnectionState { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance has an exclusive client.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has exclusive client; otherwise, <c>false</c>.
        /// </value>
        public bool HasExclusiveClient { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the connection is initialized.
        /// </summary>
        /// <value>
        ///   <c>true</c> if initialized; otherwise, <c>false</c>.
        /// </value>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Gets the clients accessing this connection.
        /// </summary>
        /// <value>
        /// The clients.
        /// </value>
        public List<CommunicationService> Sessions { get; private set; }

        /// <summary>
        /// Gets or sets the intercom server id.
        /// </summary>
        /// <value>The intercom server id.</value>
        internal string IntercomServerId
        {
            get
            {
                return this.intercomServerId;
            }

            set
            {
                // Setting the same id again is ignored, so the debug log appears only on a real
                // change; a null value throws here.
                if (!value.Equals(this.intercomServerId))
                {
                    Logger.DebugFormatExt("<{0}>: IS id set to {1}", this.ConnectionName, value);
                    this.intercomServerId = value;
                }
            }
        }

        /// <summary>
        /// Closes the specified raise connection disposing event.
        /// </summary>
        /// <param name="raiseConnectionDisposingEvent">if set to <c>true</c> [raise connection disposing event].</param>
        public void Close(bool raiseConnectionDisposingEvent)
        {
            // Both flags are evaluated with the non-short-circuit &; a test connection never
            // reports the Disposed state to sessions or the hub.
            if (!this.isTestConnection & raiseConnectionDisposingEvent)
            {
                // Reported before Dispose, while Sessions is still populated and the handlers are
                // still attached, so clients see the Closed state.
                this.OnConnectionStateChanged(this, new StateEventArgs(State.Disposed));
            }

            this.Dispose(true);
        }

        /// <summary>
        /// Registers the session.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="exclusive">if set to <c>true</c> [exclusive].</param>
        /// <returns>the registered connection or NULL if already occupied</returns>
        internal ComHubConnection RegisterSession(CommunicationService session, bool exclusive)
        {
            // Init must run before the lock because Sessions is created by Init; without it,
            // Sessions would still be null at the count check below.
            this.Init(session.SessionId);
            lock (RegisterLock)
            {
                // An exclusive request is refused if anyone is already registered, even another
                // shared client.
                if (exclusive & this.Sessions.Count > 0)
                {
                    return null;
                }

                // A duplicate registration returns null, the same result as a refused exclusive
                // request, so callers cannot tell the two apart.
                if (this.Sessions.Contains(session))
                {
                    Logger.InfoFormatExt("session already exists: current session {0}!!!", session.SessionId);
                    return null;
                }

                Logger.Info("adding session.");
                this.Sessions.Add(session);
                // The last registration decides the flag, so a shared registration after an
                // exclusive one would clear it; the hub guards against that by checking
                // HasExclusiveClient first.
                this.HasExclusiveClient = exclusive;

                // Opening runs on its own thread so that registration, and the hub lock held by
                // the caller, are not blocked by a slow Open.
                if (!this.Connection.IsConnected)
                {
                    var t = new Thread(this.OpenConnectionThread);
                    t.Start();
                }

                return this;
            }
        }

        /// <summary>
        /// Sends the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        internal void Send(string message)
        {
            this.Send(MessageFactory.CreateMessage(message));
        }

        /// <summary>
        /// Sends the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        internal void Send(Message message)
        {
            try
            {
                // Only inbound ComADAPT message types may be written to the link; anything else is
                // logged and dropped.
                if (message.MsgType != MessageType.ShortIcx && message.MsgType != MessageType.Long)
                {
                    Logger.InfoFormatExt(
                        "Invalid message: message={0}, type={1}", message, message.MsgType);
                    return;
                }

                // Low-priority messages bypass the priority queue and are only sent when no
                // prioritized message was written in the previous round.
                if (message.Priority == MessagePriority.Low)
                {
                    // With DiscardIfDuplication set, an equal message already waiting is not
                    // queued twice; equality is whatever Message defines.
                    lock (this.delayedOutputQueue)
                    {
                        if (!message.DiscardIfDuplication || !this.delayedOutputQueue.Contains(message))
                        {
                            this.delayedOutputQueue.Enqueue(message);
                        }
                    }
                }
                else
                {
                    // If Init has not run, priorityOutputQueue is null; the resulting exception is
                    // logged by the catch below and the message is lost.
                    this.priorityOutputQueue.Enqueue(message.Priority, message);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Tests if connection could be opened.
        /// </summary>
        /// <returns>
        /// true if TCP connection could be opened
        /// </returns>
        internal bool TestConnection()
        {
            this.Init("TestConnection");
            // Connection must already be initialized with Configuration, which is why Init runs
            // first.
            return this.Connection.TestConnection();
        }

        /// <summary>
        /// Unregisters the session.
        /// </summary>
        /// <param name="session">The session.</param>
        internal void UnregisterSession(CommunicationService session)
        {
            lock (RegisterLock)
            {
                // Removing any session clears the exclusive flag, since only one session can exist
                // while the flag is set.
                if (this.Sessions.Contains(session))
                {
                    this.Sessions.Remove(session);
                    this.HasExclusiveClient = false;
                    Logger.Info("session removed.");
                }

                // Auto-activated connections stay open with no sessions; others close when the
                // last session leaves. Sessions must be non-null here, so this assumes Init has
                // already run.
                if (this.Sessions.Count == 0 && !this.Configuration.AutoActivate)
                {
                    Logger.InfoFormatExt("last session removed --> closing connection <{0}>", this.ConnectionName);
                    this.Connection.Close();
                }
            }
        }

        /// <summary>
        /// Gets the intercom server id and saves it.
        /// </summary>
        private void GetIntercomServerId()
        {
            // The query is sent only while the id is still the placeholder; a Closed state resets
            // it so that the next Open queries again.
            if (this.IntercomServerId.Equals(NoIntercomServerId))
            {
                Logger.Debug("Detect IS id.");
                this.Send(QueryIntercomServerIdMessageTemplate);
            }
        }

        /// <summary>
        /// Initializes the connection.
        /// </summary>
        /// <param name="sessionId">initialize call started from this session ID.</param>
        private void Init(string sessionId)
        {
            Logger.DebugFormatExt("Initializing connection for session {0}", sessionId);
            // InitLock is static, so initialization of all connections is serialized, not just
            // this one.
            lock (InitLock)
            {
                if (this.IsInitialized)
                {
                    Logger.DebugFormatExt("Connection already initialized for session {0}", sessionId);
                    return;
                }

                // The connection is initialized and the event handlers are attached once only; a
                // second Init would attach duplicate handlers, which is what the IsInitialized
                // check prevents.
                this.Connection.Initialize(this.Configuration);
                this.Connection.DataSent += this.OnConnectionDataSent;
                this.Connection.DataReceived += this.OnConnectionDataReceived;
                this.Connection.ConnectionStateChanged += this.OnConnectionStateChanged;

                this.Sessions = new List<CommunicationService>();

                // Chain order for incoming messages: log, watchdog, intercom server id, then
                // dispatch, which is the last link (its successor is null).
                MessageHandler dispatchMessageHandler = new DispatchMessageHandler(this, null);
                MessageHandler isHandler = new IntercomServerIdMessageHandler(this, dispatchMessageHandler);
                MessageHandler watchdogHandler = new WatchdogMessageHandler(this, isHandler);
                this.anchor = new LogMessageHandler(this, watchdogHandler);

                this.priorityOutputQueue = new PriorityQueue<MessagePriority, Message>();
                this.ouputQueueProcessor = new Thread(this.OutputQueueProcessor);
                this.ouputQueueProcessor.Name = string.Format(CultureInfo.CurrentCulture, "OutputQueueProcessor <{0}>", this.ConnectionName);
                // The output thread starts before any open attempt, so messages queued as soon as
                // the link reports Open (e.g. the id query) are drained.
                this.ouputQueueProcessor.Start();

                if (this.Configuration.AutoActivate)
                {
                    Logger.InfoFormatExt("<{0}> automatic activate", this.ConnectionName);

                    var t = new Thread(this.OpenConnectionThread);
                    t.Start();
                }

                Logger.DebugFormatExt("Initializing connection finished for session {0}", sessionId);
                // Set last, so a concurrent caller blocked on InitLock sees the fully built state
                // before it returns early.
                this.IsInitialized = true;
            }
        }

        /// <summary>
        /// Event handler for DataReceived-Event.
        /// Creates a Message with using information delivered by ConnectionEventArgs
        /// and Calls Handle() for Message.
        /// </summary>
        /// <param name="sender">sender of that Event</param>
        /// <param name="e">The <see cref="Lanbevel.Utils.Misc.DataEventArgs{String}"/> instance containing the event data.</param>
        private void OnConnectionDataReceived(object sender, Lanbevel.Utils.Misc.DataEventArgs<string> e)
        {
            // Only events raised by an IConnection are passed on; any other sender is ignored.
            if (!(sender is IConnection))
            {
                return;
            }

            var m = MessageFactory.CreateMessage(e.Data);
            this.anchor.HandleRequest(m);
        }

        /// <summary>
        /// Event handler for DataSent-Event.
        /// </summary>
        /// <param name="sender">sender of that Event.</param>
        /// <param name="e">Arguments of DataEvent.</param>
        private void OnConnectionDataSent(object sender, Lanbevel.Utils.Misc.DataEventArgs<string> e)
        {
            var m = MessageFactory.CreateMessage(e.Data);

            // Only sent messages whose task matches two hex characters with a nonzero first digit
            // (e.g. "1A" matches, "0A" does not) go to the ICX log queue and the TX debug log.
            if (LogRegex.IsMatch(m.Task))
            {
                ComHubSingleton.Instance.EnqueueLogMessage(new LogMessageRegex(DateTime.Now, LogHelper.Source, LogHelper.WorkStation, LogHelper.User, PriorityType.Debug, m.ToIcxString(), m.Task, m.Type, false));
                Logger.DebugFormatExt("TX <{0}>: |{1}|", this.ConnectionName, m);
            }
        }

        /// <summary>
        /// Handles the ConnectionStateChanged event of the connection.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="StateEventArgs"/> instance containing the event data.</param>
        private void OnConnectionStateChanged(object sender, StateEventArgs e)
        {
            switch (e.ConnectionState)
            {
                case State.Opening:
                    // Each link state maps to a public ConnectionState; note that Closed maps to
                    // Failed and Disposed maps to Closed.
                    this.ConnectionState = ConnectionState.Opening;
                    break;

                case State.Open:
                    LogHelper.Log(LogHelper.ComAdapterConnectionState, PriorityType.Debug, "en", "Connection status <{0}>: {1}", this.ConnectionName, "Connection UP");
                    this.ConnectionState = ConnectionState.Up;
                    // Called after the state is Up so that the query is queued while the link is
                    // open.
                    this.GetIntercomServerId();
                    break;

                case State.Closing:
                    this.ConnectionState = ConnectionState.Closing;
                    break;

                case State.Closed:
                    // The backing field is written directly, so the reset is not logged by the
                    // IntercomServerId setter.
                    this.intercomServerId = NoIntercomServerId;
                    LogHelper.Log(LogHelper.ComAdapterConnectionState, PriorityType.Debug, "en", "Connection status <{0}>: {1}", this.ConnectionName, "Connection DOWN");
                    this.ConnectionState = ConnectionState.Failed;
                    break;

                case State.Disposed:
                    this.ConnectionState = ConnectionState.Closed;
                    break;
            }

            // Sessions is null until Init, and a state change can arrive before then, e.g.
            // Disposed from Close on a connection that was never initialized.
            if (this.Sessions != null)
            {
                // A snapshot is iterated because sessions may register or unregister from other
                // threads while callbacks run.
                foreach (CommunicationService session in this.Sessions.ToArray())
                {
                    session.RaiseConnectionStateChanged(this.ConnectionState);
                }
            }

            ComHubSingleton.Instance.OnConnectionStateChanged(new ConnectionStateChangedEventArgs { ConnectionName = this.ConnectionName, State = this.ConnectionState });
        }

        /// <summary>
        /// Opens the connection thread.
        /// </summary>
        private void OpenConnectionThread()
        {
            try
            {
                // Failures are only logged; the state handlers report the outcome to sessions.
                this.Connection.Open();
            }
            catch (Exception ex)
            {
                Logger.Warn(string.Format("Connection <{0}> could not be opened!", this.ConnectionName), ex);
            }
        }

        /// <summary>
        /// Worker thread writing messages in <see cref="priorityOutputQueue"/> and <see cref="delayedOutputQueue"/> to the connection.
        /// </summary>
        private void OutputQueueProcessor()
        {
            // Set after a write from the priority queue and cleared after each wait, so one
            // delayed message can go out only in a round that followed no priority write.
            bool priorityQueueHasContent = false;

            while (!this.stopQueueProcessor)
            {
                try
                {
                    if (this.priorityOutputQueue.Count > 0)
                    {
                        Message m = this.priorityOutputQueue.Dequeue();

                        if (m != null)
                        {
                            this.Connection.Write(m.ToIcxString());
                            priorityQueueHasContent = true;
                            // Loops straight back without waiting, so queued priority messages are
                            // written back to back.
                            continue;
                        }
                    }
                    else if (!priorityQueueHasContent && this.delayedOutputQueue.Count > 0)
                    {
                        Message m;
                        lock (this.delayedOutputQueue)
                        {
                            m = this.delayedOutputQueue.Dequeue();
                        }

                        if (m != null)
                        {
                            this.Connection.Write(m.ToIcxString());
                        }
                    }

                    priorityQueueHasContent = false;
                    // The enqueue notifier wakes the thread early; otherwise it re-checks every
                    // QueueInterval, which also bounds how long a delayed message waits.
                    this.priorityOutputQueue.EnqueNotifier.WaitOne(this.Configuration.QueueInterval, false);
                }
                catch (ThreadAbortException)
                {
                    // An abort closes this connection and reports the Disposed state before the
                    // thread ends.
                    this.Close(true);
                    Logger.Info("Output Queue Processor thread was being aborted.");
                }
                catch (Exception ex)
                {
                    Logger.Error("Output Queue Processor thread.", ex);
                }
            }

            Logger.Info("Output Queue Processor thread stopped.");
        }

        /// <summary>
        /// Releases all resource used by this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    // Dispose managed resources.
                    if (this.Connection != null)
                    {
                        this.Connection.DataSent -= this.OnConnectionDataSent;
                        this.Connection.DataReceived -= this.OnConnectionDataReceived;
                        this.Connection.ConnectionStateChanged -= this.OnConnectionStateChanged;

                        this.Connection.Close();
                        this.Connection.Dispose();
                    }

                    this.Connection = null;
                    // The flag only stops the worker at its next loop check; it may still be
                    // waiting up to QueueInterval, or hit a null Connection and log an error.
                    this.stopQueueProcessor = true;

                    if (this.priorityOutputQueue != null)
                    {
                        this.priorityOutputQueue.Dispose();
                    }
                }

                // There are no unmanaged resources to release, but
                // if we add them, they need to be released here.
            }

            // Set even when disposing is false, so a later Dispose(true) does nothing.
            this.isDisposed = true;
        }
    }
}
