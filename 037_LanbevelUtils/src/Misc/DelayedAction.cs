using System;
using System.Threading;

namespace Lanbevel.Utils.Misc
{
    /// <summary>
    /// This class allows the queuing of a delayed execution of actions
    /// call the Reset method and provide a lambda expression.
    /// The action is then executed after timeout milliseconds. You can 
    /// restart the timeout by calling Reset() again.
    /// 
    /// Example: (prevent a search for completion while the user is still typing):
    /// 
    /// public class Demo
    /// {
    ///     readonly DelayedAction delayedSearch;
    /// 
    ///     bool search = true;
    /// 
    ///     public Demo()
    ///     {
    ///         delayedSearch = new DelayedAction(() => search = true,
    ///                                           5000);
    ///     }
    /// 
    ///     public void OnCharDetected(char c)
    ///     {
    ///         if (c == '\0')
    ///         {
    ///             delayedSearch.Reset();
    ///             return;
    ///         }
    /// 
    ///         if (!search)
    ///         {
    ///             delayedSearch.Reset();
    ///             return;
    ///         }
    /// 
    ///         search = false;
    ///        
    ///         SearchObject(what);
    /// 
    ///         delayedSearch.Reset();
    ///     }
    /// 
    ///     void SearchObject(object what) {...}
    /// }
    /// </summary>
    public class DelayedAction : IDisposable
    {
        readonly Timer timer;

        /// <summary>
        /// The timer is created without a due time and is only armed by the Reset below, so the
        /// action first runs timeout ms after construction.
        /// </summary>
        public DelayedAction(Action action, int timeout)
        {
            Action = action;
            Timeout = timeout;

            timer = new Timer(_ =>
                {
                    // Action is read on every tick, and a null action makes the tick do nothing.
                    var a = Action;
                    if (a != null)
                        a();
                });

            Reset();
        }

        ~DelayedAction()
        {
            Dispose(false);
        }

        public int Timeout { get; private set; }
        public Action Action { get; private set; }
        public bool IsDisposed { get; private set; }

        public void Reset()
        {
            lock (this)
            {
                if (timer != null && !IsDisposed)
                    try
                    {
                        // A period of -1 makes the timer fire once. Each Reset restarts the
                        // countdown, so the action runs timeout ms after the last call. Dispose
                        // does not take this lock, so the timer may already be disposed here.
                        timer.Change(Timeout, -1);
                    }
                    catch (ObjectDisposedException)
                    {
                    }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer path only sets the flag and leaves the timer object alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    try
                    {
                        timer.Dispose();
                    }
                    catch
                    {
                    }
                }

                IsDisposed = true;
            }
        }
    }
}
