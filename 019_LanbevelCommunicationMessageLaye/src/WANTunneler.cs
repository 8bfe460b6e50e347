/*
 * Keeps a WAN tunnel open from a dedicated background thread. Once a region is set and the cycle
 * runs, the thread calls CreateTunnel each time its 10-second wait times out and on each start
 * signal. It also reconnects after a tunnel-closed event that comes more than one second after the
 * cycle started. State changes and reconnects take lockConnectedWANRegion, and a non-zero started
 * keeps the periodic reconnect going. Start blocks until the thread has made one attempt, and
 * Dispose ends the thread and clears the region.
 */
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using log4net;
using System;
using System.Net.Sockets;
using System.Threading;

namespace Lanbevel.Communication.MessageLayer
{
    ///  This class represents a thread to create and maintain the tunneling connection.
    internal class WANTunneler : IWANTunneler, IDisposable
    {
        #region Members

        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        private static object lockConnectedWANRegion = new object();
        /// <summary>
        /// Wait timeout of the thread in milliseconds, which is also the period of the keep-alive
        /// reconnects.
        /// </summary>
        private const int RECONNECT_INTERVAL = 10000;
        /// <summary>
        /// Within the first second after a start, a tunnel-closed event marks the tunnel down only
        /// if it comes more than this many milliseconds after the last reconnect.
        /// </summary>
        private const int TUNNEL_CLOSED_DELAY = 250;
        /// <summary>
        /// Milliseconds after a start beyond which a tunnel-closed event triggers a reconnect
        /// instead.
        /// </summary>
        private const int AUTO_RECONNECT_AFTER_START = 1000;
        private byte duration = 10; // in seconds -> message: (Duration: 10)

        private IWANMsgs wanMsgs;
        private IMessageLayerInternals msgLayer;

        private IWANRegion connectedWANRegion;
        private AutoResetEvent startedEvent;
        private bool connected = false;
        private bool disposed = false;
        /// <summary>
        /// True while ReconnectTunnel runs. CreateTunnel sets ConnectedWANRegion on this same
        /// thread while the lock is held, so the setter sees this flag and returns instead of
        /// restarting.
        /// </summary>
        private bool execReconnectTimer = false;
        private long lastReconnect;
        /// <summary>
        /// Start time in milliseconds of the current cycle; zero means stopped.
        /// </summary>
        private long started;

        private Thread thread;
        private AutoResetEvent closedReceived;
        private AutoResetEvent start;
        private ManualResetEvent terminateThread;

        #endregion Members

        #region Constructors

        public WANTunneler(IMessageLayerInternals msgLayer, IWANMsgs wanMsgs)
        {
            this.msgLayer = msgLayer;
            this.wanMsgs = wanMsgs;

            closedReceived = new AutoResetEvent(false);
            start = new AutoResetEvent(false);
            terminateThread = new ManualResetEvent(false);

            thread = new Thread(WanThread);
            thread.Priority = ThreadPriority.AboveNormal;
            thread.Name = "WAN thread";
            thread.Start();                        

            wanMsgs.OnTunnelClosed += wanMsgs_OnTunnelClosed;

            // startedEvent must exist before StartInternal below, because the thread's
            // ReconnectTunnel sets it.
            startedEvent = new AutoResetEvent(false);

            lastReconnect = TicksToMilliSeconds(DateTime.Now.Ticks);
            started = 0;
            connected = false;

            // With no region yet, the thread's ReconnectTunnel only sets startedEvent and returns.
            StartInternal();
        }

        #endregion Constructors

        #region Thread

        private void WanThread()
        {
            WaitHandle[] handles = {closedReceived, start,  terminateThread};

            while (true)
            {
                // WaitAny returns the index of the signalled handle. After 10000 ms it returns
                // WaitHandle.WaitTimeout instead, which matches no case and falls through to the
                // periodic reconnect.
                int ret = WaitHandle.WaitAny(handles, RECONNECT_INTERVAL, false);

                switch (ret)
                {
                    case 0:                                         //closedReceived
                        lock (lockConnectedWANRegion)
                        {
                            var actTicks = TicksToMilliSeconds(DateTime.Now.Ticks);

                            if (connectedWANRegion != null)
                            {
                                // Example: started at 5000 ms and a closed event at 6200 ms gives
                                // 6200 > 6000, so the tunnel is rebuilt at once. At 5500 ms it is
                                // instead marked down if more than 250 ms have passed since the
                                // last reconnect, and ignored otherwise.
                                if (actTicks > (started + AUTO_RECONNECT_AFTER_START))
                                {
                                    ReconnectTunnel();
                                }
                                else if (actTicks > (lastReconnect +TUNNEL_CLOSED_DELAY))
                                {
                                    connected = false;
                                    msgLayer.WANError = CommunicationError.NoTunnel;
                                    Logger.Warn("OnTunnelClosed received.");
                                }
                            }
                        }
                        continue;
                    case 1:                                         //start
                        ReconnectTunnel();
                        continue;
                    case 2:                                         //terminate
                        return;                    
                }
                
                // Reached only on timeout. Every 10 s while the cycle runs, the tunnel request is
                // sent again, which keeps the tunnel open.
                if (started != 0)
                {
                    ReconnectTunnel();
                }
            }
            
        }

        private void wanMsgs_OnTunnelClosed()
        {
            closedReceived.Set();
        }

        #endregion Thread

        #region Properties

        ///  WAN tunneling duration in seconds.
        public byte Duration
        {
            get
            {                
                return duration;
            }
            set
            {
                duration = value;
            }
        }

        public bool IsConnectedToWAN
        {
            get
            {
                // connected alone is not enough; a cleared region reports false.
                if (connected && (connectedWANRegion != null))
                {
                    return true;
                }

                return false;
            }
        }

        public IWANRegion ConnectedWANRegion
        {
            get
            {
                Logger.Debug("Ask for connected WAN Region.");
                if (connectedWANRegion != null)
                {
                    // Returns a clone, so callers cannot change the stored region.
                    return (IWANRegion)connectedWANRegion.Clone();
                }

                return null;
            }
            set
            {
                lock (lockConnectedWANRegion)
                {
                    
                    // Setting an equal region does nothing, so the running cycle is kept.
                    if ((connectedWANRegion != null) && (value != null) && (connectedWANRegion.CompareTo(value) == 0))
                    {
                        return;
                    }

                    if (execReconnectTimer)                     // exec reconnect while the timer new creating a tunnel...
                    {
                        return;
                    }

                    if (connectedWANRegion != null)             // the tunnel was only created, if connectedWANRegion != null
                    {
                        // Replacing or clearing a region first stops the cycle and marks the
                        // tunnel down.
                        StopInternal();
                        connectedWANRegion = null;
                        connected = false;
                    }

                    if (value != null)
                    {
                        connectedWANRegion = (IWANRegion)value.Clone();

                        // Duration in seconds times 1000 is compared with the 10000 ms interval.
                        // With 21, 21000 > 10000, so the tunnel counts as connected and the cycle
                        // starts. With 10 or less nothing starts, and only the region is stored.
                        if ((duration*AUTO_RECONNECT_AFTER_START) > RECONNECT_INTERVAL)
                        {
                            connected = true;       //without reconnect
                            StartInternal();
                        }
                    }                    
                }                
            }
        }

        #endregion Properties

        #region Methods

        public void Start()
        {
            lock (lockConnectedWANRegion)
            {
                // Reset before triggering, so the wait below returns only after the attempt this
                // call started.
                startedEvent.Reset();

                if (connectedWANRegion != null)
                {
                    StartInternal();
                }              
            }

            if (connectedWANRegion != null)
            {
                // Waits outside the lock, because ReconnectTunnel on the WAN thread needs the lock
                // before it can set startedEvent.
                startedEvent.WaitOne();
            }
        }

        public void Stop()
        {
            lock (lockConnectedWANRegion)
            {
                StopInternal();                
            }
        }

        private void StopInternal()
        {
            // A zero started makes the thread skip periodic reconnects on timeout; the thread
            // itself keeps running.
            if (started != 0)
            {
                started = 0;
            }
        }

        private void StartInternal()
        {
            StopInternal();
            // Restarts the cycle clock and wakes the thread, which reconnects at once.
            started = TicksToMilliSeconds(DateTime.Now.Ticks);            
            start.Set();
        }

        ///  Reconnect current IS tunnel.
        private void ReconnectTunnel()
        {
            lock (lockConnectedWANRegion)
            {
                execReconnectTimer = true;

                // The error is cleared before the attempt and set back to NoTunnel on failure or
                // exception.
                msgLayer.WANError = CommunicationError.NoError;

                if (connectedWANRegion == null)
                {
                    execReconnectTimer = false;
                    startedEvent.Set();
                    return;
                }

                // create a tunnel with the duration read from message parameter.
                try
                {
                    // Recorded before the request for the 250 ms check on tunnel-closed events.
                    lastReconnect = TicksToMilliSeconds(DateTime.Now.Ticks);

                    // CreateTunnel stores the region and duration back into this object, and the
                    // setter returns early here because execReconnectTimer is true.
                    connected = wanMsgs.CreateTunnel(connectedWANRegion);

                    if (connected == false)
                    {
                        msgLayer.WANError = CommunicationError.NoTunnel;
                        connected = false;
                        Logger.Warn("Tunneling should be active but can't create tunnel.");
                    }
                }
                catch (Exception e)
                {
                    connected = false;
                    msgLayer.WANError = CommunicationError.NoTunnel;
                    Logger.Error("Tunneling timer exception occured.", e);
                }
                execReconnectTimer = false;

                // Set on every path, success or failure, which releases a caller blocked in Start.
                startedEvent.Set();
            }
        }

        private long TicksToMilliSeconds(long ticks)
        {
            // A DateTime tick is 100 ns, so 10,000 ticks make a millisecond; for example,
            // 25,000,000 ticks give 2500 ms.
            return ticks / 10000;
        }

        #endregion Methods

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Wakes the thread so that it returns. Clearing the region next stops the
                    // cycle.
                    terminateThread.Set();
                    ConnectedWANRegion = null;
                    wanMsgs.OnTunnelClosed -= wanMsgs_OnTunnelClosed;
                }
            }

            this.disposed = true;
        }

        #endregion IDisposable
    }
}
