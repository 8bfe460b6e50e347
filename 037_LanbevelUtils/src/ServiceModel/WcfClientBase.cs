/*
 * Keeps one WCF channel of type T connected to a remote service and reconnects it in the
 * background when auto-reconnect is on. Connect, channel Faulted/Closed events and enabling
 * AutoReconnectEnabled all funnel into StartReconnectionRunner, which starts a TaskRunner whose
 * Reconnect loop sleeps ReconnectionInterval and calls ConnectInternal until the channel is
 * Opened. The reconnecting flag, the stopReconnect event and reconnectionLock are shared between
 * that runner and callers. Subclasses supply the ChannelFactory through CreateFactory and observe
 * the connection via CommunicationStateChanged.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Lanbevel.Utils.Threading;
using log4net;
using log4net.Util;

namespace Lanbevel.Utils.ServiceModel
{

    public abstract class WcfClientBase<T> : IDisposable
    {

        private const int DefaultReconnectionInterval = 5000;

        private const int MinReconnectionInterval = 1000;

        private const int ThreadCloseTimeout = 5000; //ms

        /// <summary>
        /// Log4net singleton logging object for this class.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(WcfClientBase<T>));

        /// <summary>
        /// Static, so a single lock is shared by every instance of the same closed generic type
        /// WcfClientBase&lt;T&gt;.
        /// </summary>
        private static object reconnectionLock = new object();

        /// <summary>
        /// Timeout used when closing the channel and factory, so disposing or replacing a channel
        /// waits at most 50 ms per Close call.
        /// </summary>
        private readonly TimeSpan defaultWcfOperationsTimeout = TimeSpan.FromMilliseconds(50);

        /// <summary>
        /// This event is signaled when the reconnection <see cref="TaskRunner"/> should terminate.
        /// The interval between reconnection attempts is controlled by the <see cref="ReconnectionInterval"/> (in [ms]) property.
        /// </summary>
        private readonly ManualResetEvent stopReconnect = new ManualResetEvent(false);

        private bool autoReconnectEnabled;

        private T client;

        private ChannelFactory<T> factory;

        private bool isDisposed;

        /// <summary>
        /// Milliseconds; also sets the runner period and half of it becomes the channel Open
        /// timeout in ConnectInternal.
        /// </summary>
        private int reconnectionInterval = DefaultReconnectionInterval;

        /// <summary>
        /// Set under reconnectionLock when a runner is requested and cleared when Reconnect ends,
        /// so repeated Faulted/Closed events start no second loop.
        /// </summary>
        private bool reconnecting;

        private TaskRunner reconnectionRunner;

        private string remoteEndpointInfo = "Unknown";

        /// <summary>
        /// Default constructor. State is faulted.
        /// </summary>
        protected WcfClientBase()
        {
        }

        public bool AutoReconnectEnabled
        {
            get => autoReconnectEnabled;
            set
            {
                if (autoReconnectEnabled == value)
                {
                    return;
                }

                // The field must be set before StartReconnect, because StartReconnectionRunner
                // returns early while AutoReconnectEnabled is false.
                autoReconnectEnabled = value;

                if (autoReconnectEnabled)
                {
                    // Enabling while connected closes the open channel on purpose; the resulting
                    // Closed event and this call both request the runner, and the reconnecting
                    // flag keeps it to one.
                    StartReconnect();
                }
                else
                {
                    StopReconnectionRunner();
                }
            }
        }

        public int ReconnectionInterval
        {
            get => reconnectionInterval;
            set
            {
                // The equality check runs first, and the current value is never below the minimum,
                // so only a real change is validated: 999 throws, 1000 is accepted.
                if (reconnectionInterval == value)
                {
                    return;
                }

                if (value < MinReconnectionInterval)
                {
                    throw new ArgumentOutOfRangeException("value is less than allowed minimum");
                }

                reconnectionInterval = value;
            }
        }

        public CommunicationState State
        {
            get
            {
                // No channel yet, or a client that is not an IContextChannel, is reported as
                // Faulted rather than Created.
                if (ContextChannel == null)
                {
                    return CommunicationState.Faulted;
                }

                return ContextChannel.State;
            }
        }

        /// <summary>
        /// Null until ConnectInternal has created a channel, and whenever client does not implement
        /// IContextChannel.
        /// </summary>
        protected IContextChannel ContextChannel => client as IContextChannel;


        public bool Connect()
        {
            // Returns false both when the attempt fails and when it fails with auto-reconnect off,
            // in which case no retry is scheduled.
            return ConnectInternal();
        }

        /// <summary>
        /// Implementation of Dispose pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This event is raised when the connection gets closed, faults out or becomes opened again.
        /// </summary>
        protected event EventHandler<CommunicationStateChangedEventArgs> CommunicationStateChanged;

        internal virtual void OnCommunicationStateChanged(CommunicationStateChangedEventArgs e)
        {
            // Handlers are queued with BeginInvoke, so the thread raising the event, often a
            // channel event or the reconnect loop, does not wait for them.
            CommunicationStateChanged?.BeginInvoke(this, e, null, null);
        }

        /// <summary>
        /// Depending on whether the <paramref name="disposing"/> param is true cleans up both managed and unmanaged
        /// resources, or only unmanaged depending on whether this function was called directly (explicitly) or the
        /// GC finalizer.<seealso href="https://msdn.microsoft.com/en-us/library/b1yfkh5e.aspx"/>
        /// </summary>
        /// <param name="disposing">True when the function is called explicitly, false when the GC finalizer has
        /// decided to clean up this object.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                // Set first, so the Closed event of the channel closed below starts no new runner.
                isDisposed = true;
                StopReconnectionRunner();

                if (factory != null)
                {
                    try
                    {
                        // The using block disposes the factory after the close calls; if either
                        // Close throws, the catch aborts it instead.
                        using (factory)
                        {
                            if (ContextChannel != null && ContextChannel.State == CommunicationState.Opened)
                            {
                                ContextChannel.Close(defaultWcfOperationsTimeout);
                            }

                            factory.Close(defaultWcfOperationsTimeout);
                        }
                    }
                    catch (Exception)
                    {
                        factory.Abort();
                    }

                    factory = null;
                }

                // Disposed only after StopReconnectionRunner, which still needs to Set this event.
                stopReconnect?.Dispose();
            }
        }

        protected void StartReconnect()
        {
            try
            {
                // Closing an open channel raises Closed, whose handler also requests the runner;
                // errors are ignored because a new channel is created anyway.
                if (ContextChannel != null && ContextChannel.State == CommunicationState.Opened)
                {
                    ContextChannel.Close();
                }
            }
            catch (Exception)
            {
                // do nothing, we are going to reconnect anyway
            }

            StartReconnectionRunner();
        }

        protected abstract ChannelFactory<T> CreateFactory();

        //https://msdn.microsoft.com/en-us/library/0yw3tz5k.aspx
        [DebuggerStepThrough]
        private bool ConnectInternal()
        {
            try
            {
                // Already connected: no new channel is made and no state event is raised.
                if (ContextChannel != null && ContextChannel.State == CommunicationState.Opened)
                {
                    return true;
                }

                if (factory == null)
                {
                    factory = CreateFactory();
                }

                try
                {
                    // Handlers are removed before closing the old channel so its Closed event does
                    // not fire OnContextChannelClosed and restart the runner while a new channel
                    // is being built.
                    if (ContextChannel != null)
                    {
                        ContextChannel.Faulted -= OnContextChannelFaulted;
                        ContextChannel.Closed -= OnContextChannelClosed;
                        // If this Close throws, control goes to the outer catch, which aborts the
                        // old channel and schedules a retry.
                        ContextChannel.Close(defaultWcfOperationsTimeout);
                    }
                }
                finally
                {
                    Logger.Debug("existing context channel closed.");
                }

                client = factory.CreateChannel();

                ContextChannel.Faulted += OnContextChannelFaulted;
                ContextChannel.Closed += OnContextChannelClosed;
                remoteEndpointInfo = ContextChannel.RemoteAddress.Uri.AbsoluteUri;

                // Open is given half the interval, e.g. 5000 ms gives 2500 ms, so one attempt fits
                // inside the reconnect period.
                ContextChannel.Open(TimeSpan.FromMilliseconds(reconnectionInterval / 2));

                OnCommunicationStateChanged(new CommunicationStateChangedEventArgs(CommunicationState.Opened));
            }
            catch (Exception ex)
            {
                Logger.InfoFormatExt("Connection to {0} faulted. Retry in {1} [ms].", remoteEndpointInfo,
                    reconnectionInterval);
                Logger.Debug(ex.Message);
                // Aborting drops a half-opened or failed channel so the State check below sees it
                // as not Opened.
                ContextChannel?.Abort();
            }

            // Any failure path ends here and requests the runner, which does nothing while a
            // reconnect loop is already marked active or auto-reconnect is off.
            if (ContextChannel == null || ContextChannel.State != CommunicationState.Opened)
            {
                //kick off reconnect loop
                StartReconnectionRunner();
                return false;
            }

            return true;
        }

        private void OnContextChannelClosed(object sender, EventArgs e)
        {
            OnCommunicationStateChanged(new CommunicationStateChangedEventArgs(CommunicationState.Closed));
            StartReconnectionRunner();
        }

        private void OnContextChannelFaulted(object sender, EventArgs e)
        {
            OnCommunicationStateChanged(new CommunicationStateChangedEventArgs(CommunicationState.Faulted));
            StartReconnectionRunner();
        }

        private void Reconnect(TaskActionContext context)
        {
            try
            {
                // Runs until the channel opens; ConnectInternal's own call to
                // StartReconnectionRunner on failure is ignored because reconnecting is still
                // true.
                while (ContextChannel == null || ContextChannel.State != CommunicationState.Opened)
                {
                    if (stopReconnect.WaitOne(0))
                    {
                        break;
                    }

                    // The sleep is not interrupted by stopReconnect, so the stop is noticed by the
                    // second check once the sleep ends; this check prevents a new connection
                    // attempt after a stop.
                    Thread.Sleep(ReconnectionInterval);

                    if (stopReconnect.WaitOne(0))
                    {
                        break;
                    }

                    ConnectInternal();
                }
            }
            catch (TaskCanceledException tce)
            {
                Logger.DebugFormatExt("Reconnect failed: {0}", tce.Message);
            }
            catch (Exception e)
            {
                Logger.InfoFormatExt("Reconnect failed: {0}", e.Message);
            }
            finally
            {
                // Cleared on every exit, so a later fault or close can request reconnection again.
                reconnecting = false;
            }
        }

        private void StartReconnectionRunner()
        {
            lock (reconnectionLock)
            {
                if (isDisposed || !AutoReconnectEnabled)
                {
                    return;
                }

                if (reconnecting)
                {
                    return;
                }

                reconnecting = true;
                Logger.DebugFormatExt("Connection to {0} offline.", remoteEndpointInfo);
                // Reset clears a stop signalled earlier so the new loop does not exit immediately.
                stopReconnect.Reset();

                // A runner is created only when none exists; StopReconnectionRunner sets the field
                // to null so the next request builds a fresh one.
                if (reconnectionRunner == null)
                {
                    reconnectionRunner = new TaskRunner($"{GetType().Name} Reconnect", TimeSpan.FromMilliseconds(ReconnectionInterval), Reconnect);
                    reconnectionRunner.Start();
                }
            }
        }

        private void StopReconnectionRunner()
        {
            // Signalled before stopping so the Reconnect loop breaks at its next check instead of
            // attempting another connection.
            stopReconnect.Set();
            try
            {
                if (reconnectionRunner != null)
                {
                    if (reconnectionRunner.IsRunning)
                    {
                        // Waits up to ThreadCloseTimeout (5000 ms), which with the default
                        // interval matches one full sleep in the loop.
                        reconnectionRunner.Stop(TimeSpan.FromMilliseconds(ThreadCloseTimeout));
                    }

                    reconnectionRunner.Dispose();
                }

                reconnectionRunner = null;
            }
            catch (TaskCanceledException e)
            {
                Logger.DebugExt("StopReconnectionRunner", e);
            }
        }
    }
}
