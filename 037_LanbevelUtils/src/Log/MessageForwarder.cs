/*
 * Wires the local log queue from Logger.InitLogQueue into a MsgDistributorHandler as its source,
 * and registers distributors for a queue on the named server and a local reporting queue. The
 * static constructor resolves both queue names from app settings, falling back to defaults when a
 * setting is missing or empty. The instance constructor opens the three queues before building the
 * handler, then starts it only when asked to and when the server name is not local. Start and Stop
 * pass through to the handler, and Dispose releases the queues and then the handler, once.
 */
using System;
using System.Messaging;
using System.Reflection;
using Lanbevel.Utils.Log.Distributor;
using Lanbevel.Utils.Misc;
using Lanbevel.Utils.Security.MessageQueue;
using Log_4Net = log4net;
using System.Configuration;

namespace Lanbevel.Utils.Log
{
    public class MessageForwarder : IDisposable
    {
        private static readonly Log_4Net.ILog Log4NetLogger;
        private static readonly string TargetQueueName;
        private readonly string comwinServer;
        private MessageQueue reportingQueue;
        private MessageQueue serverQueue;
        private MessageQueue sourceQueue;
        private MsgDistributorHandler distrHandler;
        private bool isDisposed;

        /// <summary>
        /// Path of the local reporting queue, set once in the static constructor and readable by
        /// other code.
        /// </summary>
        public static string ReporterListenQueue { get; private set; }
        protected MessageForwarder()
        {
        }

        public MessageForwarder(String comwinServer)
            : this(comwinServer, true)
        {
        }

        /// <summary>
        /// The source queue must exist before the handler is built, because the handler is created
        /// over it.
        /// </summary>
        public MessageForwarder(String comwinServer, bool autoStart)
        {
            this.comwinServer = comwinServer;
            InitSourceQueue();
            InitServerQueue();
            InitReportingQueue();

            distrHandler = new MsgDistributorHandler(sourceQueue, null);
            if (serverQueue != null)
            {
                MsQueueMsgDistributor serverDistr = new MsQueueMsgDistributor("ServerDistributor", serverQueue);
                distrHandler.AddMsgDistributor(1, serverDistr);
            }

            if (reportingQueue != null)
            {
                // MaximumQueueSize is measured in kilobytes, so this caps the reporting queue at
                // 100 KB.
                reportingQueue.MaximumQueueSize = 100;
                MsQueueMsgDistributor reportingDistr = new MsQueueMsgDistributor("reportingDistributor", reportingQueue);
                distrHandler.AddMsgDistributor(1, reportingDistr);
            }

            // When comwinServer resolves to this machine, the forwarder stays idle unless Start is
            // called explicitly.
            if (autoStart && CheckDoStart())
            {
                Start();
            }
        }

        /// <summary>
        /// Returns true when comwinServer does not name the local host.
        /// </summary>
        public static bool IsClientReporter(String comwinServer)
        {
            return !HostnameCheck.IsLocal(comwinServer);
        }


        public void Start()
        {
            if (distrHandler != null)
            {
                distrHandler.Start();
            }
        }

        public void Stop()
        {
            if (distrHandler != null)
            {
                distrHandler.Stop();
            }
        }

        private bool CheckDoStart()
        {
            return IsClientReporter(comwinServer);
        }

        /// <summary>
        /// A missing queue is created and granted full access for everyone and anonymous users. If
        /// creation fails, the error is logged and reportingQueue stays null, so no reporting
        /// distributor is registered.
        /// </summary>
        private void InitReportingQueue()
        {
            reportingQueue = null;
            String queueName = ReporterListenQueue;
            if (!MessageQueue.Exists(queueName))
            {
                try
                {
                    reportingQueue = MessageQueue.Create(queueName);
                    Lanbevel.Utils.Security.MessageQueue.Security.QGrantEveryoneFull(reportingQueue);
                    Lanbevel.Utils.Security.MessageQueue.Security.QGrantAnonymousFull(reportingQueue);
                }
                catch (Exception ex)
                {
                    Log4NetLogger.Error("Could not initialize reporting message queue", ex);
                }

            }
            else
            {
                reportingQueue = new MessageQueue(queueName);
            }
            if (reportingQueue != null)
            {
                // Gives an unlabelled queue its own path as its label.
                if (reportingQueue.Label.Length == 0)
                    reportingQueue.Label = queueName;

                // Message bodies on this queue are read and written as LogMessage XML.
                reportingQueue.Formatter = new XmlMessageFormatter(new Type[] { typeof(LogMessage) });
            }

        }

        private void InitServerQueue()
        {
            // The queue path is built from comwinServer and TargetQueueName, for example
            // TargetQueueName's default private$\cwlog on that server.
            serverQueue = new MessageQueue(MSMQHelper.BuildFormatString(comwinServer, TargetQueueName));
        }

        private void InitSourceQueue()
        {
            sourceQueue = Logger.InitLogQueue();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The isDisposed flag makes repeated calls do nothing. Managed queues and the handler are
        /// released only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    if (reportingQueue != null)
                    {
                        reportingQueue.Dispose();
                        reportingQueue = null;
                    }

                    if (serverQueue != null)
                    {
                        serverQueue.Dispose();
                        serverQueue = null;
                    }

                    if (sourceQueue != null)
                    {
                        sourceQueue.Dispose();
                        sourceQueue = null;
                    }

                    if (distrHandler != null)
                    {
                        distrHandler.Dispose();
                        distrHandler = null;
                    }

                }
                isDisposed = true;
            }
        }

        /// <summary>
        /// Runs before any use of the class, so both queue names are set before any constructor
        /// reads them.
        /// </summary>
        static MessageForwarder()
        {
            Log4NetLogger = Log_4Net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            TargetQueueName = ConfigurationManager.AppSettings["serverQueue"];
            if (String.IsNullOrEmpty(TargetQueueName))
            {
                TargetQueueName = @"private$\cwlog";
            }
            ReporterListenQueue = ConfigurationManager.AppSettings["clientReportQueue"];
            if (String.IsNullOrEmpty(ReporterListenQueue))
            {
                // The leading dot puts the default reporting queue on the local machine.
                ReporterListenQueue = @".\Private$\CWReporting";
            }
        }
    }
}
