using System;
using System.Collections.Generic;
using System.Threading;

namespace Lanbevel.Utils.Collections
{
    /// <summary>
    /// Thread-safe queue that hands out the values of the highest priority first, in the order
    /// they were enqueued; <see cref="EnqueNotifier"/> is set on every enqueue.
    /// </summary>
    public class PriorityQueue<TPriority, TValue> : IDisposable
    {
        private readonly SortedDictionary<TPriority, Queue<TValue>> queues;

        public PriorityQueue()
        {
            queues = new SortedDictionary<TPriority, Queue<TValue>>(Comparer<TPriority>.Create((a, b) => Descending ? Comparer<TPriority>.Default.Compare(b, a) : Comparer<TPriority>.Default.Compare(a, b)));
        }

        private readonly object lockObject = new object();

        public AutoResetEvent EnqueNotifier { get; } = new AutoResetEvent(false);

        /// <summary>
        /// Higher priorities dequeue first (the default); set before the first Enqueue.
        /// </summary>
        public bool Descending { get; set; } = true;

        public int Count
        {
            get
            {
                lock (lockObject)
                {
                    int count = 0;
                    foreach (var queue in queues.Values)
                        count += queue.Count;
                    return count;
                }
            }
        }

        public void Enqueue(TPriority priority, TValue value)
        {
            lock (lockObject)
            {
                if (!queues.TryGetValue(priority, out var queue))
                    queues.Add(priority, queue = new Queue<TValue>());
                queue.Enqueue(value);
            }
            EnqueNotifier.Set();
        }

        /// <summary>Returns the default value when the queue is empty.</summary>
        public TValue Dequeue()
        {
            lock (lockObject)
            {
                foreach (var queue in queues.Values)
                    if (queue.Count > 0)
                        return queue.Dequeue();
                return default(TValue);
            }
        }

        /// <summary>Waits until a value has been enqueued.</summary>
        public bool WaitOne()
        {
            return EnqueNotifier.WaitOne();
        }

        public void Dispose()
        {
            EnqueNotifier.Close();
        }
    }
}
