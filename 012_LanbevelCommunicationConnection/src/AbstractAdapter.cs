using System;
using System.Collections.Generic;
using log4net;
using System.Threading;

namespace Lanbevel.Communication.Connection
{
    /// <summary>
    /// Base class for creating adapter instances.
    /// </summary>
    internal abstract class AbstractAdapter : IAdapterWorker, IDisposable
    {
        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(AbstractAdapter));

        #region Events

        private readonly object lockObject = new object();

        private ManualResetEvent enqueueNotifier = new ManualResetEvent(true);

        private Thread dataQueueProcessorThread = null;
        private bool stopQueueProcessor = false;
        private Queue<byte[]> receivedDataQueue = new Queue<byte[]>();
        private Queue<byte[]> sentDataQueue = new Queue<byte[]>();
        #endregion

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractAdapter"/> class.
        /// </summary>
        protected AbstractAdapter()
        {
            dataQueueProcessorThread = new Thread(DataQueueProcessor);
            dataQueueProcessorThread.Name = "Data Queue Processor";
            dataQueueProcessorThread.Start();
        }


        #region Events

        /// <summary>
        /// Occurs when data has been received.
        /// </summary>
        public event EventHandler<InternalDataEventArgs> DataReceived;

        /// <summary>
        /// Occurs when data has been sent.
        /// </summary>
        public event EventHandler<InternalDataEventArgs> DataSent;

        /// <summary>
        /// Occurs when data needs to be validated.
        /// </summary>
        public event EventHandler<InternalDataEventArgs> DataValidation;

        #endregion

        /// <summary>
        /// Raise the <see cref="DataReceived"/> event.
        /// </summary>
        /// <param name="data">The transmitted data.</param>
        public void RaiseReceivedEvent(byte[] data)
        {
            lock (lockObject)
            {
                receivedDataQueue.Enqueue(data);
                enqueueNotifier.Set();
            }
        }

        /// <summary>
        /// Raise the <see cref="DataSent"/> event.
        /// </summary>
        /// <param name="data">The transmitted data.</param>
        public void RaiseSentEvent(byte[] data)
        {
            lock (lockObject)
            {
                sentDataQueue.Enqueue(data);
                enqueueNotifier.Set();
            }
        }

        /// <summary>
        /// Raise the <see cref="DataValidation"/> event.
        /// </summary>
        /// <param name="data">The data to be validated.</param>
        public void RaiseValidationEvent(byte[] data)
        {
            EventHandler<InternalDataEventArgs> handler = DataValidation;
            if (handler != null)
            {
                ReceiveValidationHandling.ValidationRequested(true);
                handler(this, new InternalDataEventArgs(data));
            }
            else
            {
                ReceiveValidationHandling.ValidationRequested(false);
            }
        }

        #region Protected Methods

        protected AdapterEventThread ReceiveEventThread { get; set; }

        protected ValidationHandling ReceiveValidationHandling { get; set; }

        /// <summary>
        /// Gets or sets the thread used for processing sent event data.
        /// </summary>
        protected AdapterEventThread SendEventThread { get; set; }

        protected ValidationHandling SendValidationHandling { get; set; }

        /// <summary>
        /// Processes the received data.
        /// </summary>
        /// <param name="data">The received data.</param>
        protected abstract void ProcessReceivedData(byte[] data);

        protected void DestroyEventThreads()
        {
            if (ReceiveEventThread != null)
            {
                ReceiveEventThread.Dispose();
            }
            if (SendEventThread != null)
            {
                SendEventThread.Dispose();
            }
            ReceiveEventThread = null;
            SendEventThread = null;
        }


        #endregion


        private void DataQueueProcessor()
        {
            while (!stopQueueProcessor)
            {
                try
                {
                    byte[] received = null;
                    byte[] sent = null;
                    lock (lockObject)
                    {
                        // Only the queues are used under the lock; the handlers run after it is
                        // released, so the enqueuing threads never wait for a handler.
                        if (receivedDataQueue.Count > 0)
                        {
                            received = receivedDataQueue.Dequeue();
                        }
                        else if (sentDataQueue.Count > 0)
                        {
                            sent = sentDataQueue.Dequeue();
                        }
                        else
                        {
                            enqueueNotifier.Reset();
                        }
                    }

                    if (received != null)
                    {
                        InternalRaiseReceivedEvent(received);
                        continue;
                    }

                    if (sent != null)
                    {
                        InternalRaiseSentEvent(sent);
                        continue;
                    }

                    enqueueNotifier.WaitOne();
                }
                catch (ThreadAbortException)
                {
                    stopQueueProcessor = true;
                    Logger.Info(@"Data Queue Processor thread was being aborted.");
                }
                catch (Exception ex)
                {
                    Logger.Error(@"Data Queue Processor thread.", ex);
                }
            }

            Logger.Info(@"Data Queue Processor thread stopped.");
        }

        private void InternalRaiseReceivedEvent(byte[] data)
        {
            var handler = DataReceived;
            if (handler != null)
            {
                handler(this, new InternalDataEventArgs(data));
            }
        }

        private void InternalRaiseSentEvent(byte[] data)
        {
            var handler = DataSent;
            if (handler != null)
            {
                handler(this, new InternalDataEventArgs(data));
            }
        }

        // Dispose

        protected bool IsDisposed { get; private set; }

        /// <summary>
        /// Implementation of dispose pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {

                if (disposing)
                {
                    if (dataQueueProcessorThread != null)
                    {
                        stopQueueProcessor = true;
                        this.enqueueNotifier.Set();   
                    }
                    dataQueueProcessorThread = null;
                    this.enqueueNotifier.Dispose();
                    this.enqueueNotifier = null;
                }


                IsDisposed = true;
            }
        }

    }
}
