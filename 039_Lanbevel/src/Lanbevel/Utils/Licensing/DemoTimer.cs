/*
 * Counts down a demo period on a one-shot System.Timers.Timer that re-arms itself after each tick.
 * It reports the remaining time through Tick and the end of the period through DemoTimeElapsed,
 * together with a reason. Start configures the timer and attaches the tick handler, which compares
 * wall-clock time with the start time; a clock that moves backward ends the demo at once. Every
 * instance is registered in a static list, so PauseAll and ResumeAll can freeze all timers around
 * a deliberate clock change and shift their reference times by that change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Timers;
using Lanbevel.Utils.Misc;

namespace Lanbevel.Utils.Licensing {

    public class DemoTimer : Component {
        #region private members

        /// <summary>
        /// Every live instance: added in the constructor and removed in Dispose. It is also the
        /// lock object that guards both static lists.
        /// </summary>
        private static readonly ICollection<DemoTimer> Instances = new LinkedList<DemoTimer>();
        /// <summary>
        /// Filled by PauseAll and emptied by ResumeAll. It includes instances that Pause left
        /// untouched because they were not running.
        /// </summary>
        private static readonly ICollection<DemoTimer> PausedInstances = new LinkedList<DemoTimer>();

        private readonly Timer demoTimer = new Timer();
        private readonly object demoTimerSyncRoot = new object();
        private bool isDisposed;
        private bool demoTimeSet;
        /// <summary>
        /// One hour of demo time and a one-second tick apply unless the setters replace them.
        /// </summary>
        private TimeSpan demoTime = new TimeSpan(1, 0, 0);
        /// <summary>
        /// A later clock reading that is earlier than this value means the system clock was set
        /// back.
        /// </summary>
        private DateTime lastTickTime;
        private DateTime startTime;
        private DemoTimerState state;
        private TimeSpan tickInterval = new TimeSpan(0, 0, 1);
        private bool tickIntervalSet;
        private bool paused;

        #endregion

        public DemoTimer() {
            lock (Instances) {
                Instances.Add(this);
            }
            // With AutoReset off, each Start produces a single Elapsed. The handler restarts the
            // timer itself, so a tick never overlaps the previous one and an elapsed demo leaves
            // the timer stopped.
            demoTimer.AutoReset = false;
        }

        #region public properties

        public TimeSpan DemoTime {
            get { return demoTime; }
            set {
                if (value == TimeSpan.Zero) {
                    throw new ArgumentException("DemoTime must not be empty.", "DemoTime");
                }
                // Each setter checks only against a partner value that was explicitly set, so the
                // rule that the tick interval may not exceed the demo time holds only once both
                // have been assigned.
                if (tickIntervalSet && TickInterval > value) {
                    throw new ArgumentException("Demotime must be less than tickInterval", "DemoTime");
                }
                demoTime = value;
                demoTimeSet = true;
            }
        }

        public DemoTimerState State {
            get { return state; }
        }

        public TimeSpan TickInterval {
            get { return tickInterval; }
            set {
                if (value == TimeSpan.Zero) {
                    throw new ArgumentException("TickInterval must not be empty", "TickInterval");
                }
                if (demoTimeSet && value > DemoTime) {
                    throw new ArgumentException("TickInterval must be greater than demoTime", "TickInterval");
                }
                tickInterval = value;
                tickIntervalSet = true;
            }
        }

        #endregion

        #region events

        public event EventHandler<DataEventArgs<DemoTimeElapsedReason>> DemoTimeElapsed;
        public event EventHandler<DataEventArgs<TimeSpan>> Tick;

        #endregion

        /// <summary>
        /// Non-running timers are listed too, but their paused flag stays false, so ResumeAll's
        /// Resume skips them. A second PauseAll lists an instance twice; the second Resume finds
        /// paused already cleared and does nothing.
        /// </summary>
        public static void PauseAll() {
            lock (Instances) {
                foreach (DemoTimer demoTimer in Instances) {
                    demoTimer.Pause();
                    PausedInstances.Add(demoTimer);
                }
            }
        }

        public static void ResumeAll(TimeSpan acceptTimeDiff) {
            lock (Instances) {
                foreach (DemoTimer demoTimer in PausedInstances) {
                    demoTimer.Resume(acceptTimeDiff);
                }
                PausedInstances.Clear();
            }
        }

        public void Pause() {
            lock (demoTimerSyncRoot) {
                // Only a running timer can be paused; an elapsed or stopped timer keeps its state.
                if (State == DemoTimerState.Started) {
                    paused = true;
                    demoTimer.Stop();
                }
            }
        }

        public void Resume(TimeSpan acceptTimeDiff) {
            lock (demoTimerSyncRoot) {
                if (paused) {
                    // Worked example: a clock set back by 5 minutes arrives as −5 min. Moving
                    // startTime and lastTickTime back by the same amount keeps the elapsed demo
                    // time unchanged and stops the tick handler from seeing time run backward.
                    if (acceptTimeDiff != TimeSpan.Zero) {
                        startTime += acceptTimeDiff;
                        lastTickTime += acceptTimeDiff;
                    }
                    paused = false;
                    demoTimer.Start();
                }
            }
        }

        public void Start() {
            // A paused timer must be resumed instead; passing through here would reset its start
            // time and give it a fresh demo period.
            if (state == DemoTimerState.Started || paused) {
                return;
            }

            BeforeStart();

            paused = false;
            startTime = DateTime.Now;
            lastTickTime = startTime;
            state = DemoTimerState.Started;
            demoTimer.Start();
        }

        public void Stop() {
            demoTimer.Stop();
            // The event fires before State becomes Stopped, so handlers still see the previous
            // state.
            OnDemoTimeElapsed(new DataEventArgs<DemoTimeElapsedReason>(DemoTimeElapsedReason.DemoTimerStopped));
            state = DemoTimerState.Stopped;
        }

        #region helper methods

        protected virtual void OnDemoTimeElapsed(
            DataEventArgs<DemoTimeElapsedReason> e) {
            if (DemoTimeElapsed != null) {
                DemoTimeElapsed(this, e);
            }
        }

        protected virtual void OnTick(DataEventArgs<TimeSpan> e) {
            if (Tick != null) {
                Tick(this, e);
            }
        }

        protected override void Dispose(bool disposing) {
            if (!isDisposed) {
                if (disposing) {
                    if (demoTimer != null) {
                        demoTimer.Dispose();
                    }
                }

                // This runs whether or not disposing is true, so a finalized instance also leaves
                // both static lists.
                lock (Instances) {
                    Instances.Remove(this);
                    PausedInstances.Remove(this);
                }

                base.Dispose(disposing);
            }

            isDisposed = true;
        }

        #endregion

        #region inner functions

        private void BeforeStart() {
            if (TickInterval == TimeSpan.Zero || DemoTime == TimeSpan.Zero) {
                throw new InvalidOperationException("DemoTime or TickInterval not set.");
            }

            demoTimer.Enabled = true;
            demoTimer.Interval = TickInterval.TotalMilliseconds;
            // Subscribed on every call to BeforeStart, so each Start adds one more handler.
            demoTimer.Elapsed += delegate {
                lock (demoTimerSyncRoot) {
                    // A tick that was already queued when Pause ran is dropped here; Resume
                    // restarts the timer later.
                    if (paused) {
                        return;
                    }

                    demoTimer.Stop();

                    DateTime currentTime = DateTime.Now;

                    // If the clock is set back without ResumeAll's compensation, the demo ends
                    // instead of gaining time.
                    if (currentTime < lastTickTime) {
                        state = DemoTimerState.Elapsed;
                        OnDemoTimeElapsed(
                            new DataEventArgs<DemoTimeElapsedReason>(DemoTimeElapsedReason.SystemTimeChanged));
                        return;
                    }

                    lastTickTime = currentTime;

                    // Worked example: demo 1 h, started 10:00:00, tick at 10:59:59.5 gives 0.5 s
                    // left and raises Tick. The next tick at 11:00:00.5 gives −0.5 s and ends the
                    // demo.
                    var remainingTime = demoTime - (lastTickTime - startTime);

                    if (remainingTime.TotalMilliseconds > 0.0) {
                        OnTick(
                            new DataEventArgs<TimeSpan>(remainingTime));
                        demoTimer.Start();
                    }
                    else {
                        state = DemoTimerState.Elapsed;
                        OnDemoTimeElapsed(
                            new DataEventArgs<DemoTimeElapsedReason>(DemoTimeElapsedReason.
                                                                         DemoTimerElapsed));
                    }
                }
            };
        }

        #endregion
    }
}
