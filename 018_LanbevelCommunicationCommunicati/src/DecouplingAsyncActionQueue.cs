using System;
using System.Collections.Generic;
using System.Threading;
using log4net;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Runs each enqueued item through the action on one background thread, one at a time. Each
    /// item after the first waits until SetFinished has been called, so every action must lead to
    /// exactly one SetFinished call or the next item blocks indefinitely.
    /// </summary>
    public class DecouplingAsyncActionQueue<T> : IDisposable
    {
        #region instance variables
        #region public
        #endregion
        #region private
        /// <summary>
        /// log4net Logger
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Utils.Collections.Generic.DecouplingActionQueue<T>));
        private AutoResetEvent _enqueueNotifier = new AutoResetEvent(false);
        private AutoResetEvent _finishedEvent = new AutoResetEvent(false);
        /// <summary>
        /// The Action to be executed.
        /// </summary>
        private readonly Action<T> _action;
        /// <summary>
        /// The lock object for the action queue.
        /// </summary>
        private readonly object _lockObject = new Object();
        private Queue<T> _queue;
        /// <summary>
        /// The processor queue thread.
        /// </summary>
        private Thread _queueProcessorThread;
        /// <summary>
        /// The stop queue processor.
        /// </summary>
        private bool _stopQueueProcessor = false;
        #endregion
        #endregion
        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DecouplingAsyncActionQueue{T}"/> class.
        /// </summary>
        /// <param name="action">The action.</param>
        public DecouplingAsyncActionQueue(Action<T> action)
            : this(action, "DecouplingAsyncActionQueue Processor")
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="DecouplingAsyncActionQueue{T}"/> class.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="threadName">Name of the thread.</param>
        public DecouplingAsyncActionQueue(Action<T> action, string threadName)
        {
            _action = action;
            _queue = new Queue<T>();
            _queueProcessorThread = new Thread(QueueProcessor);
            _queueProcessorThread.Name = threadName;
            _queueProcessorThread.Start();
        }
        #endregion
        #region properties
        /// <summary>
        /// Gets the name of the thread.
        /// </summary>
        public string ThreadName
        {
            get
            {
                if (_queueProcessorThread == null)
                {
                    return String.Empty;
                }
                return _queueProcessorThread.Name;
            }
        }
        #endregion
        #region methods
        /// <summary>
        /// Sets the finished.
        /// </summary>
        public void SetFinished()
        {
            _finishedEvent.Set();
            return;
        }
        /// <summary>
        /// Enqueues the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        public void Enqueue(T item)
        {
            lock (_lockObject)
            {
                _queue.Enqueue(item);
            }
            _enqueueNotifier.Set();
            return;
        }
        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            lock (_lockObject)
            {
                // Removes only pending items; a batch already taken by the processor thread still
                // runs.
                _queue.Clear();
            }
        }
        /// <summary>
        /// Queues the processor.
        /// </summary>
        private void QueueProcessor()
        {
            // Signals once at start so the first item does not block; after that the event is only
            // set by outside SetFinished calls.
            SetFinished();
            while (!_stopQueueProcessor)
            {
                try
                {
                    // An AutoResetEvent merges several Set calls into one wake-up, so the whole
                    // queue is drained on each wake-up rather than one item per signal.
                    _enqueueNotifier.WaitOne();
                    T[] items;
                    lock (_lockObject)
                    {
                        // Wake-ups with nothing queued (after Clear or from Dispose) go back to
                        // the loop test so the stop flag is checked.
                        if (_queue.Count <= 0) continue;
                        // Takes a snapshot and swaps in a new queue under the lock, so the actions
                        // run outside it and Enqueue is not blocked meanwhile.
                        items = _queue.ToArray();
                        _queue = new Queue<T>();
                    }
                    Array.ForEach(items, DoAction);
                }
                catch (ThreadAbortException tae)
                {
                    _stopQueueProcessor = true;
                }
                catch (Exception e)
                {
                    // Items already taken in that batch but not yet run are dropped, since they
                    // were removed from the queue before processing.
                    Logger.WarnFormat("Action '{0}' could not be executed. {1}", _action.Method.ToString(), e.Message);
                }
            }
        }
        /// <summary>
        /// Does the action.
        /// </summary>
        /// <param name="item">The item.</param>
        private void DoAction(T item)
        {
            // Reset directly after WaitOne means one SetFinished releases exactly one item.
            _finishedEvent.WaitOne();
            _finishedEvent.Reset();
            _action(item);
            Thread.Sleep(0);
        }
        #region IDisposable Members

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            // Schleife für die Queue-Verarbeitung "unterbrechen"
            if (_queueProcessorThread != null)
            {
                // The flag is set before the signal so the woken thread sees it and leaves the
                // loop. Join returns only after the current batch has finished.
                _stopQueueProcessor = true;
                _enqueueNotifier.Set();
                _queueProcessorThread.Join();
            }
            _queueProcessorThread = null;
            if (_enqueueNotifier != null) _enqueueNotifier.Close();
            _enqueueNotifier = null;
            _queue = null;
        }

        #endregion

        #endregion
    }
}
