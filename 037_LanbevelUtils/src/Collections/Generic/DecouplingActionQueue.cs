using System;
using System.Collections.Generic;
using System.Threading;
using log4net;

namespace Lanbevel.Utils.Collections.Generic
{
    /// <summary>
    /// Runs each enqueued item through the action on one background thread, in order, so the caller
    /// that enqueues never waits for the action.
    /// </summary>
    public class DecouplingActionQueue<T> : IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DecouplingActionQueue<T>));
        private readonly AutoResetEvent enqueueNotifier = new AutoResetEvent(false);
        private readonly Action<T> action;
        private readonly object lockObject = new object();
        private Queue<T> queue = new Queue<T>();
        private Thread queueProcessorThread;
        private volatile bool stopQueueProcessor;

        public DecouplingActionQueue(Action<T> action, string threadName)
        {
            this.action = action;
            queueProcessorThread = new Thread(QueueProcessor) { Name = threadName, IsBackground = true };
            queueProcessorThread.Start();
        }

        public void Enqueue(T item)
        {
            lock (lockObject)
            {
                queue.Enqueue(item);
            }
            enqueueNotifier.Set();
        }

        /// <summary>
        /// Removes the pending items; a batch already taken by the processor thread still runs.
        /// </summary>
        public void Clear()
        {
            lock (lockObject)
            {
                queue.Clear();
            }
        }

        private void QueueProcessor()
        {
            while (!stopQueueProcessor)
            {
                enqueueNotifier.WaitOne();
                T[] items;
                lock (lockObject)
                {
                    items = queue.ToArray();
                    queue = new Queue<T>();
                }

                foreach (var item in items)
                {
                    try
                    {
                        action(item);
                    }
                    catch (Exception e)
                    {
                        Logger.WarnFormat("Action '{0}' could not be executed. {1}", action.Method, e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Stops the processor thread after the batch it is running; pending items are dropped. It waits
        /// for that batch a second at most: an action may wait for the disposing thread (Invoke on a
        /// form that disposes the queue while closing).
        /// </summary>
        public void Dispose()
        {
            if (queueProcessorThread != null)
            {
                stopQueueProcessor = true;
                enqueueNotifier.Set();
                if (queueProcessorThread != Thread.CurrentThread)
                {
                    queueProcessorThread.Join(1000);
                }
                queueProcessorThread = null;
            }
        }
    }
}
