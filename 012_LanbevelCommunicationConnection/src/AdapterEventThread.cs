/*
 * Collects incoming or outgoing bytes for one adapter and hands them to the adapter on a dedicated
 * worker thread. AppendData adds bytes to a buffer capped in size. Validate closes a gate so that
 * appends and clears wait, then signals the worker, which passes the buffer to the adapter's
 * validation event when the direction is Receive. SetValidationResult either has the worker take
 * and clear the buffer and raise the received or sent event, or drops the buffer; both paths
 * reopen the gate. Dispose stops the worker and waits for it to finish.
 */
using System;
using System.Globalization;
using System.Threading;
using log4net;

namespace Lanbevel.Communication.Connection
{
    /// <summary>
    ///     AdapterEventThread
    /// </summary>
    public class AdapterEventThread : IDisposable
    {
        /// <summary>
        /// Upper limit on buffered bytes. When it is reached, the oldest bytes are dropped, so the
        /// buffer never grows past this length.
        /// </summary>
        private const int ReceiveBufferSize = 32768;
        private static readonly ILog Logger = LogManager.GetLogger(typeof (AdapterEventThread));
        private readonly object lockObject = new object();
        /// <summary>
        /// Gate for changes to the buffer. It starts open; while Validate has it closed, AppendData
        /// and Clear block until a validation result or Reset reopens it.
        /// </summary>
        private readonly ManualResetEvent suspendDataManipulation = new ManualResetEvent(true);
        private IAdapterWorker adapter;
        private byte[] buffer;
        private Direction direction;
        private AdapterEvents events;
        private bool isDisposed;
        private Thread thread;


        /// <summary>
        ///     CTOR
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <param name="direction">Is the direction Send or Receive</param>
        public AdapterEventThread(IAdapterWorker adapter, Direction direction)
        {
            this.adapter = adapter;
            buffer = new byte[0];
            events = new AdapterEvents();
            this.direction = direction;
            // The worker starts here, so the adapter, direction and events must all be assigned
            // before this point.
            thread = new Thread(WorkerThread);
            thread.Name = string.Format(CultureInfo.CurrentCulture, "{0}|{1}", this.adapter.GetType().Name, this.direction.AsLogString());
            thread.Start();
        }


        /// <summary>
        ///     Appends the data.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public void AppendData(byte[] msg)
        {
            bool gateClosed;
            // Blocks while a validation is pending, so the buffer handed to validation does not
            // change underneath it.
            suspendDataManipulation.WaitOne();
            lock (lockObject)
            {
                // The gate may have closed between the wait and taking the lock; then wait again.
                gateClosed = !suspendDataManipulation.WaitOne(0);
                if (!gateClosed && msg != null)
                {
                    byte[] keptData;
                    if (msg.Length >= ReceiveBufferSize)
                    {
                        Logger.Fatal("Receive buffer too small, removing first incoming data!");
                        keptData = new byte[0];
                    }
                    else if (buffer.Length + msg.Length >= ReceiveBufferSize)
                    {
                        Logger.Fatal("Receive buffer too small, removing first incoming data!");

                        // Keeps only the newest bytes of the old buffer so that old plus new
                        // totals exactly ReceiveBufferSize. For example, a 30000-byte buffer and a
                        // 5000-byte message keep the last 27768 old bytes, and the result is 32768
                        // bytes.
                        keptData = new byte[ReceiveBufferSize - msg.Length];
                        Buffer.BlockCopy(buffer, buffer.Length - (ReceiveBufferSize - msg.Length), keptData, 0,
                            ReceiveBufferSize - msg.Length);
                    }
                    else
                    {
                        keptData = (byte[]) buffer.Clone();
                    }

                    var minLength = Math.Min(ReceiveBufferSize, msg.Length);
                    buffer = new byte[keptData.Length + minLength];
                    Buffer.BlockCopy(keptData, 0, buffer, 0, keptData.Length);
                    // For a message longer than the cap, the source offset skips its leading
                    // bytes, so only its last ReceiveBufferSize bytes are stored.
                    Buffer.BlockCopy(msg, Math.Max(0, msg.Length - ReceiveBufferSize), buffer, keptData.Length,
                        minLength);
                }
            }
            if (gateClosed)
            {
                // The retry runs outside the lock so that the wait on the gate does not hold
                // lockObject, which the worker needs in order to reopen the gate.
                AppendData(msg);
            }
        }


        /// <summary>
        ///     Clears this instance.
        /// </summary>
        public void Clear()
        {
            suspendDataManipulation.WaitOne();
            ClearInternal();
        }


        /// <summary>
        ///     Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        ///     Resets this instance.
        /// </summary>
        public void Reset()
        {
            // Opens the gate first so that Clear cannot block on a pending validation.
            suspendDataManipulation.Set();
            Clear();
        }


        /// <summary>
        ///     Sets the validation result.
        /// </summary>
        /// <param name="validationResult">The result of the validation of the buffered data.</param>
        public void SetValidationResult(ValidationResult validationResult)
        {
            // On success the worker copies, clears and delivers the buffer and reopens the gate.
            // On any other result, the data is discarded and the gate is reopened here.
            if (validationResult == ValidationResult.Successful)
            {
                events.GetEvent(AdapterEventType.Data).Set();
            }
            else
            {
                ClearInternal();
                suspendDataManipulation.Set();
            }
        }


        /// <summary>
        ///     Validates this instance
        /// </summary>
        public void Validate()
        {
            // The gate is closed before the worker is signalled, so no append can slip in between.
            suspendDataManipulation.Reset();
            events.GetEvent(AdapterEventType.Validation).Set();
        }


        /// <summary>
        ///     Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    events.GetEvent(AdapterEventType.Terminate).Set();
                    // Joining from the worker thread itself would deadlock, for example when
                    // Dispose is called from inside an event handler.
                    if (Thread.CurrentThread != thread)
                    {
                        thread.Join();
                    }
                    // Releases any thread still blocked on the gate before the handle is disposed.
                    suspendDataManipulation.Set();
                    suspendDataManipulation.Dispose();
                }
            }
            isDisposed = true;
        }

        private void ClearInternal()
        {
            lock (lockObject)
            {
                buffer = new byte[0];
            }
        }

        private void WorkerThread()
        {
            var terminate = false;
            while (!terminate)
            {
                // The returned index is cast directly, so the order of GetEventArray has to match
                // the AdapterEventType values.
                var waitHandleIndex = (AdapterEventType) WaitHandle.WaitAny(events.GetEventArray());
                // Resets the event so that the same signal is not handled again on the next pass
                // of the loop.
                events.GetEvent(waitHandleIndex).Reset();
                switch (waitHandleIndex)
                {
                    case AdapterEventType.Data:
                        var data = new byte[0];
                        lock (lockObject)
                        {
                            // The copy, clear and gate reopen happen under one lock. The adapter
                            // event is raised afterwards, outside the lock, so handlers can call
                            // AppendData without deadlocking.
                            data = (byte[]) buffer.Clone();
                            ClearInternal();
                            suspendDataManipulation.Set();
                        }
                        if (data.Length != 0)
                        {
                            switch (direction)
                            {
                                case Direction.Receive:
                                    adapter.RaiseReceivedEvent(data);
                                    break;
                                case Direction.Send:
                                    adapter.RaiseSentEvent(data);
                                    break;
                            }
                        }
                        break;
                    case AdapterEventType.Validation:
                        if (direction == Direction.Receive)
                        {
                            lock (lockObject)
                            {
                                // The live buffer is passed while the lock is held, so no
                                // concurrent clear can replace it during the callback.
                                adapter.RaiseValidationEvent(buffer);
                            }
                        }
                        break;
                    case AdapterEventType.Terminate:
                        // Ends the loop so the thread exits, which lets Join in Dispose return.
                        terminate = true;
                        break;
                }
            }
        }
    }
}
