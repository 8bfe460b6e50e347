/*
 * Runs a blocking restart of a set of intercom servers and maps the result onto download items.
 * Execute subscribes to the restart messages' events, starts the restart, waits on an
 * AutoResetEvent until OnFinished or a cancel signals it, and then unsubscribes. Per-IS events in
 * between mark items as restarted, forward progress or flag errors through IRestartHandling. The
 * ISs, items and download are held in fields read by the handlers, so the handlers always see the
 * data of the most recent Execute.
 */
using System;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.Cct;

namespace Lanbevel.Communication.MessageLayer
{
    internal class Restart
    {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("Communication");

        private IISRestartMsgs restartMsgs;

        private IRestartHandling restartHandling; 

        /// <summary>
        /// Is created unsignalled; a Set from OnFinished or from cancel releases the WaitOne in
        /// Execute.
        /// </summary>
        private System.Threading.AutoResetEvent waitTillRestarted;

        private RestartISs restartISs;
        private KindOfDLItems restartItems;

        private KindOfDL kindOfDL;

        public Restart(IISRestartMsgs restartMsgs, IRestartHandling restartHandling)
        {
            this.restartHandling = restartHandling;
            this.restartMsgs = restartMsgs;
			waitTillRestarted = new System.Threading.AutoResetEvent(false);
        }

		public void Execute(KindOfDL kindOfDL, RestartISs restartISs, KindOfDLItems restartItems, ushort waitTime, bool restartGracefully, RestartHost restartHost, bool individualRestart)
        {
            try
            {
                // Handlers are attached before restartMsgs.Execute starts, so no event raised
                // during the run is missed.
                RegisterOnRestartEvents();

                this.restartISs = restartISs;
                this.restartItems = restartItems;
                this.kindOfDL = kindOfDL;

                // Reset drops any signal left over from an earlier run, so WaitOne blocks for this
                // run.
                waitTillRestarted.Reset();
                restartMsgs.Execute(restartISs.GetIntercomServers(), individualRestart, false, waitTime, restartHost, restartGracefully, null, false);
                // Has no timeout: this call returns only after OnFinished or a cancel sets the
                // event.
                waitTillRestarted.WaitOne();

                UnregisterOnRestartEvents();
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown.
                Logger.Error("Exception in methode \"Execute\"!", e);
            }
        }

        private void RegisterOnRestartEvents()
        {
            if (restartMsgs == null)
            {
                return;
            }

            restartMsgs.OnFinished += new FinishedEventHandler(restartMsgs_OnFinished);
            restartMsgs.OnISFail += new ISEventHandler(restartMsgs_OnISFail);
            restartMsgs.OnISProgress += new ISProgressEventHandler(restartMsgs_OnISProgress);
            restartMsgs.OnISFinished += new ISFinishedEventHandler(restartMsgs_OnISFinished);
            restartMsgs.OnCommunicationError += new CommunicationErrorEventHandler(restartMsgs_OnCommunicationError);

            if (restartHandling != null)
            {
                restartHandling.OnCancel += new CancelEventHandler(restartHandling_OnCancel);
            }
        }

        private void UnregisterOnRestartEvents()
        {
            if (restartMsgs == null)
            {
                return;
            }

            // Removing a newly created delegate works because delegate equality compares target
            // and method, so it matches the delegate added in RegisterOnRestartEvents.
            restartMsgs.OnFinished -= new FinishedEventHandler(restartMsgs_OnFinished);
            restartMsgs.OnISFail -= new ISEventHandler(restartMsgs_OnISFail);
            restartMsgs.OnISProgress -= new ISProgressEventHandler(restartMsgs_OnISProgress);
            restartMsgs.OnISFinished -= new ISFinishedEventHandler(restartMsgs_OnISFinished);
            restartMsgs.OnCommunicationError -= new CommunicationErrorEventHandler(restartMsgs_OnCommunicationError);

            if (restartHandling != null)
            {
                restartHandling.OnCancel -= new CancelEventHandler(restartHandling_OnCancel);
            }
        }

        private CommunicationErrorResponse restartMsgs_OnCommunicationError(IISNr isNr)
        {
			// Passes the restart handling's response back to the restart messages unchanged.
			return restartHandling.FireOnCommunicationError(isNr);
        }

        private void restartMsgs_OnISFinished(IISNr isNr, byte percentISFinished, bool restartNeeded, bool progressValue, ushort safeMode, bool restartNeededValidatedByManagedRestart, ManagedRestartConfigState configState, bool isManualRestart, byte connectedISType)
        {
            try
            {
                RestartIS restartedIS = restartISs.GetIS(isNr);
                if (restartedIS != null)
                {
                    restartedIS.Restarted = true;
                }

                foreach(var item in restartItems.GetItemsForIS(isNr))
                {
                    item.ItemState = ItemState.Restarted;
                    // Adds ProgressRestart, which is 10 by default, to the item's progress; byte
                    // arithmetic wraps above 255.
                    item.Progress += item.ProgressRestart;
                    restartHandling.FireOnProgress(kindOfDL, item, item.Progress);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in methode \"restartMsgs_OnISFinished\"!", e);
            }
        }

        private void restartMsgs_OnISProgress(IISNr isNr, byte value)
        {
            foreach (var item in restartItems.GetItemsForIS(isNr))
            {
                // Restart Progress should not be more than 10%
                byte progress = 0;
                // For Card, SubStation or a missing download, the raw restart percentage is
                // reported. Otherwise it is scaled into the item's restart share on top of its
                // current progress: with Progress 40, ProgressRestart 10 and value 50, the result
                // is 40 + 10*50/100 = 45.
                if ((kindOfDL == null) ||
                    (kindOfDL.WorkingOn == DeviceTypes.Card) ||
                    (kindOfDL.WorkingOn == DeviceTypes.SubStation))
                {
                    progress = value;
                }
                else
                {
                    progress = (byte)(item.Progress + ((item.ProgressRestart * value) / 100));
                }
                restartHandling.FireOnProgress(kindOfDL, item, progress);
            }
        }

        private void restartMsgs_OnISFail(IISNr isNr)
        {
            foreach (var item in restartItems.GetItemsForIS(isNr))
            {
                item.Error = true;
                restartHandling.FireOnFailure(kindOfDL, item);
            }
        }

        /// <summary>
        /// The success flag is ignored; any finish releases Execute.
        /// </summary>
        private void restartMsgs_OnFinished(bool successful)
        {
            waitTillRestarted.Set();
        }

        private void restartHandling_OnCancel()
        {
            // Items that have not reached Restarted get an error and a failure notice before the
            // restart messages are cancelled and Execute is released.
            foreach (var item in restartItems)
            {
                if (item.ItemState != ItemState.Restarted)
                {
                    item.Error = true;
                    restartHandling.FireOnFailure(kindOfDL, item);
                }
            }
            restartMsgs.Cancel();
            waitTillRestarted.Set();
        }
    }
}
