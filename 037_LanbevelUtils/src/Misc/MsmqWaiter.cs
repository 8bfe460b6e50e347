/*
 * Polls in the background, about once a second, for a running process named mqsvc and records
 * whether it was found. WaitForMsmq starts the worker, and callers read IsMsmqServicePresent after
 * completion. The completion handler logs whether the run was cancelled, failed or finished.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using log4net;
using log4net.Util;

namespace Lanbevel.Utils.Misc {
    public class MsmqWaiter : BackgroundWorker {
        private static readonly ILog Log = LogManager.GetLogger(typeof(MsmqWaiter));
        private bool msmqServicePresent;
        /// <summary>
        /// A value of -1 means wait without limit. The public constructor accepts only zero or
        /// more, and zero means a single check.
        /// </summary>
        private readonly int timeout = -1;
        
        public MsmqWaiter() {
            WorkerSupportsCancellation = true;
        }

        public MsmqWaiter(int timeout) : this() {
            if(timeout < 0) {
                throw new ArgumentOutOfRangeException("timeout", "timout must not be negative");
            }
            
            this.timeout = timeout;
        }

        public bool IsMsmqServicePresent {
            get { return msmqServicePresent; }
        }

        public void WaitForMsmq() {
            RunWorkerAsync();
        }

        protected override void OnDoWork(DoWorkEventArgs e) {
            base.OnDoWork(e);

            Log.Info("checking for MSMQ service.");

            // Remaining wait in milliseconds. With a timeout of -1 it stays -1 and never reaches
            // zero, so the loop ends only on cancel or when the process appears.
            int switchTimeout = timeout;
            while(true) {
                if (CancellationPending) {
                    e.Cancel = true;
                    break;
                }

                if (Process.GetProcessesByName("mqsvc").Length > 0) {
                    msmqServicePresent = true;
                    break;
                }

                if (switchTimeout == 0) {
                    break;
                }

                var sleepTime = 1000;
                // The final sleep is cut down to whatever remains. A timeout of 2500 sleeps 1000,
                // 1000, then 500, which brings the budget to zero, so the next check is the last
                // one.
                if (timeout > 0) {
                    if (switchTimeout < 1000) {
                        sleepTime = switchTimeout;
                    }
                    switchTimeout -= sleepTime;
                }
                
                Thread.Sleep(sleepTime);
            } 
        }

        protected override void OnRunWorkerCompleted(RunWorkerCompletedEventArgs e) {
            base.OnRunWorkerCompleted(e);

            if(e.Cancelled) {
                Log.Info("MsmqWaiter canceled");
                return;
            }

            if(e.Error != null) {
                Log.InfoFormat("Uncaught error in MsmqWaiter. {0}", e.Error.Message);
                return;
            }

            Log.InfoFormat("MsmqWaiter completed. Result: {0}", IsMsmqServicePresent);
        }
    }
}
