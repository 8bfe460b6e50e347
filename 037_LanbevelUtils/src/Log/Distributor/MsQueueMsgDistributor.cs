/*
 * Sends log messages into an MSMQ queue as recoverable messages. The queue comes either from the
 * definition's "targetQueue" property, which defaults to Logger.LogQueuePath, or is passed in
 * directly. The class keeps its own disposed flag and disposes the queue before the base class
 * releases its handler.
 */
using System;
using System.Reflection;
using System.Messaging;
using Lanbevel.Utils.Log.Configuration;
using log4net;

namespace Lanbevel.Utils.Log.Distributor
{
    public class MsQueueMsgDistributor: AbstractMsgDistributor, IMsgDistributor, IDisposable
    {
        #region Data Fields

        private MessageQueue queue;

        private bool isDisposed;

        #endregion

        #region Constructors and Other Lifecycle Methods

        public MsQueueMsgDistributor(MsgDistributorDefinition distrDef)
            : base(distrDef)
        {
            string targetQueue = (string)DistributorDefinition.GetProperty("targetQueue",Logger.LogQueuePath);
            InitQueue(targetQueue);
        }

        public MsQueueMsgDistributor(string distributorName, MessageQueue targetQueue)
            : base(new MsgDistributorDefinition(distributorName, typeof(MsQueueMsgDistributor).AssemblyQualifiedName))
        {
            queue = targetQueue;
            DistributorDefinition.Properties.Add("targetQueue",queue.Path);
        }

        #endregion

        #region Methods

        public bool Distribute(LogMessage logMsg)
        {
            // When the queue is not writable, the method returns false without sending.
            if (!queue.CanWrite)
            {
                return false;
            }

            Message queueMsg = new Message(logMsg);
            // MSMQ stores recoverable messages on disk, so they survive a restart of the queue
            // service.
            queueMsg.Recoverable = true;
            queue.Send(queueMsg);
            return true;
        }

        private void InitQueue(string queueName)
        {
            queue = new MessageQueue(queueName);
            // A queue without a label gets its path as label. The XML formatter lets readers
            // deserialize LogMessage bodies.
            if (queue.Label.Length == 0)
            {
                queue.Label = queueName;
            }
            queue.Formatter = new XmlMessageFormatter(new Type[] { typeof(LogMessage) });
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    if (queue != null)
                    {
                        queue.Dispose();
                        queue = null;
                    }
                }
                isDisposed = true;
                base.Dispose(true);
            }
        }

        #endregion
    }
}
