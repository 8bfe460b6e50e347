/*
 * Per-run state handed to a scheduled action: a long-lived canceller for the action itself, the
 * interval to wait next, and a canceller replaced for each wait. Cancel flags the context, cancels
 * the action token and cuts short the current wait, while SkipInterval only marks the wait as
 * skipped. ResetIntervalCanceller may be called only after the previous interval canceller is
 * disposed.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Lanbevel.Utils.Threading
{
    public sealed class TaskActionContext : IDisposable
    {
        private readonly TaskCanceller actionCanceller;
        private TaskCanceller intervalCanceller;

        internal TaskActionContext(TimeSpan interval )
        {
            actionCanceller = new TaskCanceller();
            Interval = interval;
        }

        public TimeSpan Interval { get; private set; }
        /// <summary>
        /// False before the first ResetIntervalCanceller call, since no interval canceller exists
        /// yet.
        /// </summary>
        public bool IsSkipIntervalRequested
        {
            get { return intervalCanceller != null && intervalCanceller.IsSkipRequested; }
        }

        public bool IsCancellationRequested { get; private set; }

        internal CancellationToken ActionCancellationToken
        {
            get { return actionCanceller.Token; }
        }

        public void Dispose()
        {
            actionCanceller.Dispose();
            if (intervalCanceller != null)
            {
                intervalCanceller.Dispose();
            }
        }

        public void SkipInterval()
        {
            if (intervalCanceller != null && !intervalCanceller.IsDisposed)
            {
                intervalCanceller.Skip();
            }
        }

        public void SetInterval(TimeSpan interval)
        {
            if (interval < TimeSpan.Zero) throw new ArgumentOutOfRangeException("interval", "Negative time spans are not allowed.");
            Interval = interval;
        }

        public void Cancel()
        {
            if (!actionCanceller.IsDisposed)
            {
                IsCancellationRequested = true;
                actionCanceller.Cancel();
                SkipCurrentInterval();
            }
        }

        internal void SkipCurrentInterval()
        {
            if (intervalCanceller != null && !intervalCanceller.IsDisposed)
            {
                // While a debugger is attached, waits of 15 seconds or less are not cut short; for
                // example a 10 s interval runs to completion under the debugger.
                if (!Debugger.IsAttached || Interval.TotalSeconds > 15)
                {
                    intervalCanceller.Cancel();
                }
            }
        }

        internal TaskCanceller ResetIntervalCanceller()
        {
            var isSkipRequested = false;

            if (intervalCanceller != null)
            {
                if (!intervalCanceller.IsDisposed)
                {
                    throw new InvalidOperationException("intervalCanceller must be disposed!");
                }
                // A skip requested after the previous wait's token was handed out carries over
                // into the new canceller, so it is not lost.
                isSkipRequested = intervalCanceller.WasSkipRequestedAfterToken();
            }
            intervalCanceller = new TaskCanceller(isSkipRequested);
            return intervalCanceller;
        }
    }
}
