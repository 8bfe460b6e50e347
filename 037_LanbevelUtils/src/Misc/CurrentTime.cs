/*
 * A process-wide clock that raises a change notification for Time every 500 ms so listeners
 * re-read it; Time returns DateTime.Now on each get.
 */
using System;
using System.Threading;

namespace Lanbevel.Utils.Misc
{
    public class CurrentTime : NotifyPropertyBase, IDisposable
    {
        private static CurrentTime instance;

        private Timer timer;
        private bool isDisposed;

        private CurrentTime()
        {
            // A due time of 0 fires the first notification at once; the callbacks run on
            // thread-pool threads.
            timer = new Timer((state) => RaisePropertyChanged("Time"), null, 0,
                500/*msec*/);
        }

        public static CurrentTime Instance
        {
            // Created on first access; after Dispose clears the field, the next access builds a
            // new instance.
            get { return instance ?? (instance = new CurrentTime()); }
        }

        public DateTime Time
        {
            get { return DateTime.Now; }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    if (timer != null)
                    {
                        timer.Dispose();
                        timer = null;
                    }
                    // Clearing instance before calling Dispose on it keeps that nested call, which
                    // may be on this same object, from entering this branch again.
                    if (instance != null)
                    {
                        var current = instance;
                        instance = null;
                        current.Dispose();
                    }
                }
                isDisposed = true;
            }
        }
    }
}
