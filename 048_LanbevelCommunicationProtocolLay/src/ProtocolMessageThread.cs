/*
 * Tracks sent protocol messages until a reply completes them or their time runs out. Callers
 * register messages with AddMessage, and incoming data is matched with DataForMessage against each
 * pending message's ReceiveExpression. A background thread waits on an event array, and after each
 * wake-up it charges the elapsed time to the pending messages, resends expired ones that may
 * retry, and drops the rest. Both paths share messageList under one static lock. Every completed
 * or dropped message has SetReceivedEvent called, with MessageOK showing the outcome.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;

using log4net;

using Lanbevel.Communication.MessageLayer;
using Lanbevel.Utils.Messages;




namespace Lanbevel.Communication.ProtocolLayer
{
    internal class ProtocolMessageThread : IDisposable
    {
        static readonly ILog Logger = LogManager.GetLogger("CommunicLowLevel");

        /// <summary>
        /// Static, so one lock is shared by all instances even though each has its own list.
        /// </summary>
        static object lockMessageList = new object();

        ProtocolMessages messageList;
        System.Threading.Thread msgTimeoutThread;
        ProtocolEvents events;

        IProtocolLayer protocol = null;

        bool disposed = false;

        /// <summary>
        /// The longest the thread waits, in milliseconds, and the wait used when no message is
        /// pending.
        /// </summary>
        const int DEFAULT_TIMER = 10000;

        #region constructor & destructor

        /// <summary>
        /// The thread starts at once and runs until Dispose signals Terminate.
        /// </summary>
        internal ProtocolMessageThread(IProtocolLayer protocol)
        {
            messageList = new ProtocolMessages();

            events = new ProtocolEvents();

            this.protocol = protocol;

            msgTimeoutThread = new System.Threading.Thread(MsgTimeoutThread);
            msgTimeoutThread.Name = "CI protocol message timeout thread";
            msgTimeoutThread.Start();
        }        
        #endregion

        #region public methods

        public void AddMessage(IProtocolMessageInternal message)
        {
            lock (lockMessageList)
            {
                messageList.Add(message);
            }

            // Wakes the thread so that the new message's RemainingTime is included in the next
            // wait.
            events.GetEvent(EventType.SetNewWaitTime).Set();
        }

        /// <summary>
        /// Pending messages are tried in list order, and only the first whose expression matches
        /// the incoming text receives it.
        /// </summary>
        public bool DataForMessage(IMessage message)
        {
            bool retVal = false;
            lock (lockMessageList)
            {
                foreach (IProtocolMessageInternal protMsg in messageList)
                {
                    bool messageFound = false;

                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(protMsg.ReceiveExpression);
                    IProtocolDataReceived received = null;

                    string receivedText = message.ToIcxString();

                    if (regex.IsMatch(receivedText))
                    {
                        Logger.DebugFormat("Received message {0} matches {1}", receivedText, protMsg.ReceiveExpression);

                        // This clears an error, such as Timeout, left on the data by an earlier
                        // retry.
                        if (protMsg.DataReceived != null)
                        {
                            ((IProtocolDataReceived)protMsg.DataReceived).ProtocolError = ProtocolError.NoError;
                        }

                        received = new ProtocolDataReceived(message);
                        protMsg.AddReceivedData(received);

                        if (protMsg.NeedToSendStateMessage)
                        {
                            protocol.Send(protMsg.StateMessage);
                        }

                        messageFound = true;
                    }
                    else
                    {
                        // Logged for each pending message that does not match, so one incoming
                        // message can produce several warnings.
                        Logger.Warn("DataForMessage NoMatch: " + receivedText);
                    }

                    if (messageFound)
                    {
                        // remove message object only if it's finished
                        if (protMsg.IsFinished)
                        {
                            // A finished message leaves the list before its waiter is signalled,
                            // with MessageOK set to true.
                            messageList.Remove(protMsg);
                            protMsg.MessageOK = true;
                            protMsg.SetReceivedEvent();
                        }
                        else
                        {
                            // The message is not finished yet, so it stays pending and the thread
                            // is woken to recompute its wait.
                            protMsg.FireDataReceivedEvent(received);

                            events.GetEvent(EventType.SetNewWaitTime).Set();
                        }
                        // The loop stops here, so a single incoming message is never given to two
                        // pending messages.
                        break;
                    }
                }
            }

            return retVal;
        }

        #endregion

        #region private methods

        void MsgTimeoutThread()
        {
            bool stopCondition = false;
            int timeOutValue = DEFAULT_TIMER;

            while (!stopCondition)
            {
                DateTime timeWaitStart = DateTime.Now;

                // The timeout comes from the previous CalcNewWaitTime, or is 10000 ms on the first
                // pass.
                EventType eventType = (EventType)WaitHandle.WaitAny(events.EventArray, timeOutValue, false);

                if (eventType != EventType.Timeout)
                {
                    // The signalled handle is reset so the next WaitAny blocks again; Timeout is
                    // not an array index, so nothing is reset for it.
                    events.GetEvent(eventType).Reset();
                }

                switch (eventType)
                {
                    case EventType.SetNewWaitTime:
                        // Signalled early, so the time waited since the start of the wait is
                        // charged before the next wait is calculated.
                        timeOutValue = CalcNewWaitTime(timeWaitStart);
                        break;
                    case EventType.Terminate:
                        stopCondition = true;
                        break;
                    case EventType.Timeout:
                        // On a timeout the full wait is charged, so the message that set the
                        // shortest wait reaches zero or below.
                        timeOutValue = CalcNewWaitTime(timeWaitStart);
                        break;
                }
            }
        }

        /// <summary>
        /// Example: a wait of 3.2 s gives durationInMs 3200, and a started message with 5000 ms
        /// left drops to 1800. If that is the smallest remaining time, the next wait is 1800 ms,
        /// capped at 10000.
        /// </summary>
        int CalcNewWaitTime(DateTime startWaiting)
        {
            lock (lockMessageList)
            {
                DateTime timeCounter = DateTime.Now;
                TimeSpan duration = timeCounter.Subtract(startWaiting);
                // Only the Seconds and Milliseconds parts of the TimeSpan are used here.
                int durationInMs = (duration.Seconds * 1000) + duration.Milliseconds;

                // Dropped messages are collected and removed after the loop, so the list being
                // walked is not changed mid-walk.
                ProtocolMessages removedFromWaitingList = new ProtocolMessages();
                int newWaitTime = DEFAULT_TIMER;

                foreach (IProtocolMessageInternal protMsg in messageList)
                {
                    // correct RemainingTime
                    if (protMsg.MessageTimerStarted)
                    {
                        protMsg.RemainingTime -= durationInMs;
                    }


                    if (protMsg.RemainingTime <= 0)
                    {
                        if (!protMsg.AllowRetry())
                        {
                            removedFromWaitingList.Add(protMsg);
                        }
                        else
                        {
                            Retry(protMsg, ProtocolError.Timeout);

                            // This compares the RemainingTime after Retry has run.
                            if (protMsg.RemainingTime < newWaitTime)
                            {
                                newWaitTime = protMsg.RemainingTime;
                            }
                        }
                    }
                    else
                    {
                        if (protMsg.RemainingTime < newWaitTime)
                        {
                            newWaitTime = protMsg.RemainingTime;
                        }
                    }
                }

                foreach (IProtocolMessageInternal protMsg in removedFromWaitingList)
                {
                    // The waiter wakes with MessageOK false to show the message failed.
                    protMsg.MessageOK = false;
                    messageList.Remove(protMsg);
                    protMsg.SetReceivedEvent();
                }


                return newWaitTime;
            }
        }

        /// <summary>
        /// Called with lockMessageList held, so the 50 ms pause also holds back DataForMessage and
        /// AddMessage.
        /// </summary>
        private void Retry(IProtocolMessageInternal protMsg, ProtocolError protocolError)
        {
            if (protMsg.DataReceived != null)
            {
                ((IProtocolDataReceived)protMsg.DataReceived).ProtocolError = protocolError;
            }

            protMsg.Retry();

            System.Threading.Thread.Sleep(50);
            Logger.Info("Retry message: " + protMsg.Command);
            protocol.Send(protMsg.Command);
        }
        #endregion

        #region dispose methods

        /// <summary>
        /// Dispose only signals Terminate and does not wait for the thread to exit.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    events.GetEvent(EventType.Terminate).Set();
                }
            }

            // A second call does nothing, because Terminate is signalled only while disposed is
            // false.
            this.disposed = true;
        }
        #endregion

    }
}
