/*
 * Reads messages from an MSMQ log queue and passes each one to distributors grouped by priority,
 * optionally translating log messages first. Start subscribes to ReceiveCompleted and begins an
 * asynchronous receive. Each completion is handled under the start/stop lock and then starts the
 * next receive, so messages are processed one at a time. LogMessage bodies go through
 * HandleLogMessage, and other bodies go to the custom receiver. Started and Stopped let the
 * attached distributors react, and Destroy stops the handler and destroys every distributor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Messaging;
using Lanbevel.Utils.Log.Configuration;
using Lanbevel.Utils.Log.Translation;
using System.Diagnostics;

namespace Lanbevel.Utils.Log.Distributor
{
    public class MsgDistributorHandler : IDisposable
    {
        /// <summary>
        /// Groups the distributors registered under one priority value, which run in the order they
        /// were added.
        /// </summary>
        private class PriorityItem
        {
            private List<IMsgDistributor> distributors = new List<IMsgDistributor>();

            public List<IMsgDistributor> Distributors
            {
                get
                {
                    return distributors;
                }
            }

            public int Priority { get; set; }
        }

        #region Private Constants and Data Fields

        private static readonly log4net.ILog Log4NetLogger = log4net.LogManager.GetLogger(typeof(MsgDistributorHandler));

        private MessageQueue logQueue;

        /// <summary>
        /// Created in Start and disposed in Stop; it counts completed receives.
        /// </summary>
        private PerformanceCounter perfCounterMsmqReading;

        /// <summary>
        /// Serializes Start, Stop, Destroy and message handling, so a stop cannot interleave with a
        /// message being distributed.
        /// </summary>
        private readonly object startstopLock = new object();

        private bool isDisposed;

        /// <summary>
        /// Keys are int priorities and values are PriorityItem groups. SortedList keeps the keys
        /// ascending, so lower priority values are distributed to first.
        /// </summary>
        private SortedList priorityList = new SortedList();

        #endregion

        #region Constructors and Other Lifecycle Methods

        public MsgDistributorHandler(MsgHandlerDefinition handlerDef, ICustomMessageReceiver customReceiver)
        {
            CustomReceiver = customReceiver;
            QueuePath = handlerDef.QueueName;
            InitQueue(QueuePath);

            Array.ForEach(
                handlerDef.DistributorReferences,
                distrRef =>
                {
                    // The SortedList indexer returns null for an absent key, so one group is
                    // created per distinct priority.
                    PriorityItem item = priorityList[distrRef.Priority] as PriorityItem;
                    if (item == null)
                    {
                        item = new PriorityItem();
                        item.Priority = distrRef.Priority;
                        priorityList.Add(distrRef.Priority, item);
                    }
                    IMsgDistributor msgDistributor = MsgDistributorFactory.Instance.GetDistributor(distrRef.DistributorName, distrRef.ErrorOnFail);
                    // Setting Handler subscribes the distributor to this handler's Started and
                    // Stopped events.
                    msgDistributor.Handler = this;
                    item.Distributors.Add(msgDistributor);
                });

            // Translation may stay null, in which case messages pass on untranslated.
            Translation = TranslationFactory.Instance.GetTranslation(handlerDef.TranslationName);
        }

        public MsgDistributorHandler(MessageQueue queue, ICustomMessageReceiver customReceiver)
            : this(queue, customReceiver, null)
        {
        }

        /// <summary>
        /// These constructors take the queue as it is and start with no distributors and no
        /// translation. QueuePath stays null, and QueuePath is the path used to rebuild the queue
        /// after a queue error.
        /// </summary>
        public MsgDistributorHandler(MessageQueue queue, ICustomMessageReceiver customReceiver, ILogMessageReceiver logReceiver)
        {
            CustomReceiver = customReceiver;
            LogReceiver = logReceiver;
            logQueue = queue;
        }

        #endregion

        #region Events

        public event EventHandler Started;

        public event EventHandler Stopped;

        #endregion

        #region Properties

        public bool IsRunning { get; private set; }

        public ITranslation Translation { get; set; }

        private ICustomMessageReceiver CustomReceiver { get; set; }

        private ILogMessageReceiver LogReceiver { get; set; }

        private String QueuePath { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Unlike the definition constructor, this does not set the distributor's Handler. The
        /// distributor therefore gets no Started or Stopped callbacks unless the caller sets one.
        /// </summary>
        public void AddMsgDistributor(int priority, IMsgDistributor distr)
        {
            PriorityItem item = priorityList[priority] as PriorityItem;
            if (item == null)
            {
                item = new PriorityItem();
                item.Priority = priority;
                priorityList.Add(priority, item);
            }
            item.Distributors.Add(distr);
        }

        public void Destroy()
        {
            // Unsubscribing before taking the lock means new completions are no longer handled
            // while Destroy waits for one that is running.
            logQueue.ReceiveCompleted -= new ReceiveCompletedEventHandler(LogQueue_ReceiveCompleted);
            lock (startstopLock)
            {
                Stop();
                // All distributors are collected and the groups cleared before any Destroy call,
                // so no distributor is destroyed while the lists are being enumerated.
                List<IMsgDistributor> destroyDistrList = new List<IMsgDistributor>();
                foreach (PriorityItem item in priorityList.Values)
                {
                    destroyDistrList.AddRange(item.Distributors);
                    item.Distributors.Clear();
                }
                priorityList.Clear();
                destroyDistrList.ForEach(distributor =>
                {
                    distributor.Destroy();
                });
            }
        }

        public virtual void OnStarted(EventArgs ea)
        {
            if (Started != null)
            {
                Started(this, ea);
            }
        }

        public void Start()
        {
            lock (startstopLock)
            {
                try
                {
                    // A second Start while the handler is running does nothing.
                    if (!IsRunning)
                    {
                        // The counter, the subscription and the first BeginReceive all happen
                        // before IsRunning is set. A failure in any of them is only logged and
                        // leaves IsRunning false.
                        perfCounterMsmqReading = PerformanceLogging.PerformanceCounterGroup.CreateCounter("Reporter MSMQ reading", "MessageDistributorHandler");
                        logQueue.ReceiveCompleted += new ReceiveCompletedEventHandler(LogQueue_ReceiveCompleted);
                        logQueue.BeginReceive();

                        IsRunning = true;
                        OnStarted(EventArgs.Empty);
                    }
                }
                catch (Exception ex)
                {
                    Log4NetLogger.WarnExt("Start failed", ex);
                    IsRunning = false;
                }
            }
        }

        public void Stop()
        {
            // Removing the subscription outside the lock means a completion already waiting on the
            // lock is still processed, but later completions are not.
            logQueue.ReceiveCompleted -= new ReceiveCompletedEventHandler(LogQueue_ReceiveCompleted);

            lock (startstopLock)
            {
                try
                {
                    if (IsRunning)
                    {
                        if (perfCounterMsmqReading != null)
                        {
                            perfCounterMsmqReading.Dispose();
                        }

                        // Raising Stopped calls HandlerStopped on each distributor attached
                        // through its Handler property.
                        IsRunning = false;
                        OnStopped(EventArgs.Empty);
                    }
                }
                catch (Exception ex)
                {
                    Log4NetLogger.WarnExt("Problem stopping distributor handler", ex);
                }
            }
        }

        protected void OnStopped(EventArgs ea)
        {
            if (Stopped != null)
            {
                Stopped(this, ea);
            }
        }

        private void HandleLogMessage(LogMessage logMessage)
        {
            // Without a translation, each message goes unchanged to the log receiver and then to
            // each distributor, lowest priority value first.
            if (Translation == null)
            {
                if (LogReceiver != null)
                {
                    LogReceiver.Receive(logMessage);
                }
                // distribute original messages
                foreach (PriorityItem prioItem in priorityList.Values)
                {
                    prioItem.Distributors.ForEach(msgDistributor =>
                    {
                        // Each distributor is guarded separately, so one that throws does not stop
                        // the rest; a false return from Distribute is ignored.
                        try
                        {
                            msgDistributor.Distribute(logMessage);
                        }
                        catch (Exception ex)
                        {
                            Log4NetLogger.WarnExt("Exception distributing message", ex);
                        }
                    });
                }
            }
            else
            {
                // Translated once per message, and the same result serves the log receiver and
                // every distributor.
                TranslationResult transResult = Translation.Translate(logMessage);

                if (LogReceiver != null)
                {
                    if (transResult.ObjectTranslated)
                    {
                        LogReceiver.Receive((LogMessage)transResult.ResultObject);
                    }
                    else
                    {
                        LogReceiver.Receive(logMessage);
                    }
                }

                // distribute translated messages
                foreach (PriorityItem prioItem in priorityList.Values)
                {
                    prioItem.Distributors.ForEach(msgDistributor =>
                    {
                        try
                        {
                            // If the message is not translated, the original is sent. If it is
                            // translated, the result is sent when not null, plus the original
                            // unless DeleteOrig is set. A null result with DeleteOrig set sends
                            // nothing.
                            if (transResult.ObjectTranslated)
                            {
                                if (transResult.ResultObject != null)
                                {
                                    msgDistributor.Distribute((LogMessage)transResult.ResultObject);
                                }
                                if (!transResult.DeleteOrig)
                                {
                                    msgDistributor.Distribute(logMessage);
                                }
                            }
                            else
                            {
                                msgDistributor.Distribute(logMessage);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log4NetLogger.WarnExt("Exception distributing message", ex);
                        }
                    });
                }
            }
        }

        private void InitQueue(string queueName)
        {
            // Logger.InitLogQueue builds the queue; this also runs to replace the queue after a
            // queue error.
            logQueue = Logger.InitLogQueue(queueName);
        }

        private void LogQueue_ReceiveCompleted(object sender, ReceiveCompletedEventArgs e)
        {
            lock (startstopLock)
            {
                Message receivedMessage = null;
                try
                {
                    // EndReceive completes the asynchronous receive, and receivedMessage is kept
                    // so that finally can dispose it.
                    receivedMessage = logQueue.EndReceive(e.AsyncResult);
                    if (perfCounterMsmqReading != null)
                    {
                        perfCounterMsmqReading.Increment();
                    }
                    // A null message returns early, but finally still starts the next receive.
                    if (e.Message == null)
                    {
                        return;
                    }

                    // A body that is not a LogMessage goes to CustomReceiver when one is set;
                    // otherwise it is dropped.
                    LogMessage logMessage = e.Message.Body as LogMessage;
                    if (logMessage == null)
                    {
                        if (CustomReceiver != null)
                        {
                            CustomReceiver.Receive(e.Message.Body);
                        }
                    }
                    else
                    {
                        HandleLogMessage(logMessage);
                    }
                }
                catch (MessageQueueException ex)
                {
                    if (Log4NetLogger.IsDebugEnabled)
                    {
                        Log4NetLogger.Debug(string.Format("D0601: {0}", ex.Message), ex);
                    }

                    // After a queue error the queue is closed, rebuilt from QueuePath and
                    // subscribed again, so finally calls BeginReceive on the new queue.
                    try
                    {
                        if (logQueue != null)
                        {
                            logQueue.Close();
                            logQueue.Dispose();
                        }
                        Log4NetLogger.Debug("D0604: Old message queue disposed");

                        InitQueue(QueuePath);
                        Log4NetLogger.Debug("D0605: Created new log message queue");

                        logQueue.ReceiveCompleted += new ReceiveCompletedEventHandler(LogQueue_ReceiveCompleted);
                        Log4NetLogger.Debug("D0606: New log message queue registered");
                    }
                    catch (Exception ex2)
                    {
                        if (Log4NetLogger.IsDebugEnabled)
                        {
                            Log4NetLogger.Debug(string.Format("D0603: {0}", ex2.Message), ex2);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any other error is logged as a warning, and receiving continues.
                    if (Log4NetLogger.IsWarnEnabled)
                    {
                        Log4NetLogger.Warn(string.Format("W0602: {0}", ex.Message), ex);
                    }
                }
                finally
                {
                    if (receivedMessage != null)
                    {
                        receivedMessage.Dispose();
                    }
                    // Starting the next receive here keeps the loop going after every outcome,
                    // including errors and early returns.
                    logQueue.BeginReceive();
                }
            }
        }
        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only marks the instance as disposed. The queue is not released here; Stop releases the
        /// counter and Destroy releases the distributors.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                isDisposed = true;
            }
        }

        #endregion
    }
}
