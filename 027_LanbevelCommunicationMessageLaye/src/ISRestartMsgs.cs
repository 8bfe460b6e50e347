/*
 * Restarts a list of ISs on a background thread by running an ordered list of step delegates
 * against a per-IS IsToRestart object: read IS info, write a random verification number, restart
 * (plain or managed), check the restart state, wait, read the number back and finally read device
 * versions. In individual mode every step runs for one IS before the next IS starts. In parallel
 * mode each step sweeps across all ISs before the next step. In both modes the connected IS goes
 * last. Each step returns a progress percentage and signals what happens next through the shared
 * FurtherExecution and Error members and the IsToRestart fields, which the loops turn into
 * progress, warning, fail and finished events. SetRestartCallbackList rewrites the step list at
 * the start of every run and reads IsGraceFullyRestart, so that property and CurrentRestartHost
 * must be set before it runs and before the steps read them.
 */
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using log4net;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

namespace Lanbevel.Communication.MessageLayer
{
	/// <summary>
	/// One instance keeps its step list and AllIsToRestartInRestartForm across runs, so each run
	/// depends on SetRestartCallbackList and on the clearing done in RestartParallel to reset them.
	/// </summary>
	public class ISRestartMsgs : AddInBaseISEvents, IISRestartMsgs, IMessageGroupInternals, IDisposable
	{
		private static readonly ILog Logger = LogManager.GetLogger("Communication");

		private Thread thread;
		/// <summary>
		/// Each delegate gets the per-IS state and returns a progress percentage, usually 0 when it
		/// fails. The list holds 7 entries, or 8 when GetConfigStateClearMask has been inserted at
		/// index 0.
		/// </summary>
		private IList<ISRestartStepCallback> restartSteps;
		private const uint RestartDelay = 5000; //in ms, delay from restart was executed to checking if IS has been restarted.

		/// <summary>
		/// Holds the last value passed to SetDialogResult.
		/// </summary>
		private UserInteractionDialogResult dialogResult;
		/// <summary>
		/// Progress in percent for one step. GetProgressStepValue scales it to 20 * 5 / 6 ≈ 16.67
		/// when versions are read, so the last step reaches 100 either way (5 × 20 or 6 × 16.67).
		/// </summary>
		private const byte ProgressStep = 20;

		/// <summary>
		/// Error events are not raised once Canceled is true. The other events fire whenever a
		/// handler is attached.
		/// </summary>
		public event RestartErrorEventHandler OnRestartError;
		public event RestartISSWVersionEventHandler OnISSWVersion;
		public event RestartCardSWVersionEventHandler OnCardSWVersion;
		public event RestartStationSWVersionEventHandler OnStationSWVersion;
		public event RestartCardFinishedEventHandler OnCardFinished;
		public event RestartStationFinishedEventHandler OnStationFinished;

		private const int FullProgressStepPercentage = 10;
		/// <summary>
		/// Added by SetTotalProgressbar after it halves the percentage, so the total bar moves
		/// within 50..100.
		/// </summary>
		private const byte TotalProgressOffset = 50;

		public ISRestartMsgs()
		{
			// Default order. Index 2 is the slot that SetRestartCallbackList swaps between Restart
			// and MangagedRestart.
			restartSteps = new List<ISRestartStepCallback>();
			restartSteps.Add(StartAndReadISInfo);
			restartSteps.Add(SetVerificationNumber);
			restartSteps.Add(Restart);
			restartSteps.Add(CheckStateOfIntercomServer);
			restartSteps.Add(WaitTillRestarted);
			restartSteps.Add(CheckVerificationNumber);
			restartSteps.Add(GetVersions);

			AllIsToRestartInRestartForm = new List<IISNr>();
		}

		/// <summary>
		/// Filled by the parallel path with ISs whose config needs a restart that was not done
		/// because the run was not graceful. It is reported through FireOnStartRestartingForm at
		/// the end of the run.
		/// </summary>
		public IList<IISNr> AllIsToRestartInRestartForm { get; private set; }

		/// <summary>
		/// The overloads without a RestartHost all end in the private Execute, which runs with
		/// RestartHost.None, no managed restart, no graceful flag and a wait time of 0.
		/// </summary>
		public void Execute(IList<IISNr> restartISs, bool individualRestart)
		{
			Execute(restartISs, individualRestart, 0, true);
		}

		public void Execute(IList<IISNr> restartISs, bool individualRestart, bool readISInfo)
		{
			Execute(restartISs, individualRestart, 0, readISInfo);
		}

		public void Execute(IList<IISNr> restartISs, bool individualRestart, uint delayAfterRestart)
		{
			Execute(restartISs, individualRestart, delayAfterRestart, true);
		}

		public void Execute(IList<IISNr> restartISs, bool individualRestart, uint delayAfterRestart, bool readISInfo)
		{
			Execute(restartISs, individualRestart, delayAfterRestart, readISInfo, null);
		}

		/// <summary>
		/// Passing a version request turns off reading IS info and uses no extra delay after the
		/// restart.
		/// </summary>
		public void Execute(IList<IISNr> restartISs, bool individualRestart, IRestartGetVersions getVersions)
		{
			Execute(restartISs, individualRestart, 0, false, getVersions);
		}

		/// <summary>
		/// Only this overload can select a managed restart. ManagedRestart is false only for a
		/// non-graceful ManagedRestartClient host and true for every other host, None included.
		/// delayAfterRestart is always 0 here. Exceptions while starting the thread are logged and
		/// not rethrown; the restart itself runs on the new thread and reports only through events.
		/// </summary>
		public void Execute(IList<IISNr> restartISs, bool individualRestart, bool readISInfo, ushort waitTime, RestartHost restartHost, bool gracefullyRestart, IRestartGetVersions getVersions, bool restartOnClosingForm = false)
		{
			try
			{
				// Used by ICommunication to signal any worker threads that the operation has been canceled.
				CancelEvent.Reset();
				RestartOnClosingForm = restartOnClosingForm;

				RestartThreadData restartThreadData = new RestartThreadData(restartISs, individualRestart, 0, readISInfo, getVersions, waitTime, restartHost, gracefullyRestart);
				thread = new Thread(RunExecute) { Name = "ISRestart Execute thread" };

				// Example: host ManagedRestartClient with gracefullyRestart false gives
				// ManagedRestart false, while the same host with gracefullyRestart true gives
				// true.
				if (restartHost == RestartHost.ManagedRestartClient && !gracefullyRestart)
				{
					restartThreadData.ManagedRestart = false;
				}
				else
				{
					restartThreadData.ManagedRestart = true;
				}					
				thread.Start(restartThreadData);
			}
			catch (Exception exc)
			{
                Logger.Error("Exception in methode \"Execute\"!", exc);
			}
		}

		private void Execute(IList<IISNr> restartISs, bool individualRestart, uint delayAfterRestart, bool readISInfo, IRestartGetVersions getVersions)
		{
			// Cleared before the worker starts, as in the public overload, so the new run begins
			// without a pending cancellation signal.
			CancelEvent.Reset();
			RestartThreadData restartThreadData = new RestartThreadData(restartISs, individualRestart, delayAfterRestart, readISInfo, getVersions, 0, RestartHost.None, false);
			restartThreadData.ManagedRestart = false;
			thread = new Thread(RunExecute) { Name = "ISRestart Execute thread" };
			thread.Start(restartThreadData);
		}

		public void SetDialogResult(UserInteractionDialogResult result)
		{
			dialogResult = result;
		}

		public void DoRegisterEvents()
		{
            // There are no external events (like dialog buttons)
            // therefore no need to register any event. 
			FireOnDoRegisterEvents();
		}

		private void FireOnRestartError(ISRestartError restartError)
		{
			FireOnRestartError(null, restartError);
		}

		/// <summary>
		/// Nothing is raised once Canceled is true, and that includes the InternalError reports.
		/// </summary>
		private void FireOnRestartError(IISNr isNr, ISRestartError restartError)
		{
			if (OnRestartError != null && !Canceled)
				OnRestartError(isNr, restartError);
		}

		/// <summary>
		/// Routes a version result by device type. CARD casts Tag to Cards, STATION passes Tag as
		/// the station type byte, and any other device type is dropped.
		/// </summary>
		private void FireOnSWVersion(IRestartGetVersion getVersion, IVersionInfos versions)
		{
			switch (getVersion.DeviceType)
			{
				case DeviceTypes.IS:
					FireOnISSWVersion(getVersion.ISNr, versions);
					break;
				case DeviceTypes.CARD:
					FireOnCardSWVersion(getVersion.ISNr, getVersion.Address, (Cards)getVersion.Tag, versions);
					break;
				case DeviceTypes.STATION:
					FireOnStationSWVersion(getVersion.ISNr, getVersion.Address, getVersion.Tag, getVersion.IsSubStation, getVersion.IsExtendedClient, versions);
					break;
			}
		}

		private void FireOnISSWVersion(IISNr isNr, IVersionInfos versions)
		{
			if (OnISSWVersion != null)
				OnISSWVersion(isNr, versions);
		}

		private void FireOnCardSWVersion(IISNr isNr, IAddress address, Cards cardType, IVersionInfos versions)
		{
			if (OnCardSWVersion != null)
				OnCardSWVersion(isNr, address, cardType, versions);
		}

		private void FireOnStationSWVersion(IISNr isNr, IAddress address, byte stationType, bool subStation, bool extendedClient, IVersionInfos versions)
		{
			if (OnStationSWVersion != null)
				OnStationSWVersion(isNr, address, stationType, subStation, extendedClient, versions);
		}

		/// <summary>
		/// Only cards and stations get a finished event here; an IS entry and other types raise
		/// nothing.
		/// </summary>
		private void FireOnFinished(IRestartGetVersion getVersion)
		{
			switch (getVersion.DeviceType)
			{
				case DeviceTypes.CARD:
					FireOnCardFinished(getVersion.ISNr, getVersion.Address, (Cards)getVersion.Tag);
					break;
				case DeviceTypes.STATION:
					FireOnStationFinished(getVersion.ISNr, getVersion.Address, getVersion.Tag, getVersion.IsSubStation, getVersion.IsExtendedClient);
					break;
			}
		}

		private void FireOnCardFinished(IISNr isNr, IAddress address, Cards cardType)
		{
			if (OnCardFinished != null)
				OnCardFinished(isNr, address, cardType);
		}

		private void FireOnStationFinished(IISNr isNr, IAddress address, byte stationType, bool subStation, bool extendedClient)
		{
			if (OnStationFinished != null)
				OnStationFinished(isNr, address, stationType, subStation, extendedClient);
		}

		private void RunExecute(object threadDataObj)
		{
			bool Success = false;
			RestartThreadData restartTreadData = (RestartThreadData)threadDataObj;
			// The result of either mode goes to the inherited FireOnFinished(bool), which is a
			// different overload from FireOnFinished(IRestartGetVersion) in this class.
			Success = restartTreadData.Individual ? RestartIndividual(restartTreadData) : RestartParallel(restartTreadData);
			
			FireOnFinished(Success);
		}

		/// <summary>
		/// Restart intercom server individually, this means restart one is, if it is finished start with the next is and so on.
		/// </summary>
		/// <param name="threadData"></param>
		/// <returns></returns>
		private bool RestartIndividual(RestartThreadData threadData)
		{
			// Runs the whole step list for one IS before moving to the next one. Returns false
			// when SetRestartCallbackList fails or when any IS reports BreakAll; in that case the
			// remaining ISs are not started. An exception also returns false and additionally
			// raises InternalError.
			try
			{
				IList<IISNr> restartISs = threadData.RestartISs;
				// Starts at 1, so percentFix for the n-th of N ISs is n * 100 / N. With 4 ISs the
				// first gets 25 and the last 100.
				int countRestarted = 1;
				double progressStep = GetProgressStepValue(threadData);
				IISNr connectedIS = null;
				int index = -1;

				//Sort restart IS list that the current connected IS will be restarted as last:
				for (int i = 0; i < restartISs.Count; i++)
				{
					IISNr isNr = restartISs[i];

					if (isNr.CompareTo(MessageLayer.ConnectedISNumber) == 0)
					{
						connectedIS = isNr;
						index = i;
					}
				}
				if ((connectedIS != null) && (index > -1))
				{
					IISNr isNr = restartISs[index];
					restartISs.Add(isNr);
					restartISs.RemoveAt(index);
				}


				// Must be set before SetRestartCallbackList, which reads IsGraceFullyRestart, and
				// before the steps, which read both properties.
				IsGraceFullyRestart = threadData.IsGracefullyRestart;
				CurrentRestartHost = threadData.RestartHost;
				ClearFurtherExecution();


				if (!SetRestartCallbackList(threadData.ManagedRestart, threadData.RestartHost))
				{
					return false;
				}

				foreach (IISNr isToRestart in restartISs) //When more than one IS is given, restart them individually.
				{
					ClearFurtherExecution();
					byte percentFix = (byte)(countRestarted * 100 / restartISs.Count);

					IsToRestart isRestart = new IsToRestart(isToRestart, threadData.DelayAfterRestart, threadData.ReadISInfo, progressStep, threadData.Versions, threadData.WaitTime

					, false);
					FurtherExecution FurtherExecution = FurtherExecution.Continue;
					bool progressStepFinish = false;
					bool bContinue = true;
					foreach (ISRestartStepCallback currentRestartStep in restartSteps)
					{
						// Repeats the current step for this IS while isRestart.LoopAndWaitStep()
						// returns true and no break has been decided.
						do
						{
							byte progress = currentRestartStep(isRestart);
							// A step that leaves Error set does not stop the run; it only raises a
							// warning for this IS.
							if (Error != CommunicationError.OK)
							{
								FireOnISWarning(isToRestart);
							}

							FurtherExecution = GetFurtherExecution(isToRestart, true);
							// RepeatLast gets exactly one more call of the same step. If that call
							// yields RepeatLast again, it is handled by the else branch below like
							// Continue.
							if (FurtherExecution == FurtherExecution.RepeatLast)
							{
								progress = currentRestartStep(isRestart);
								FurtherExecution = GetFurtherExecution(isToRestart, true);
								if (FurtherExecution == FurtherExecution.Continue)
								{
									FireOnISContinue(isToRestart);
								}
							}
							// BreakCurrent with a known config state (equal, changed without
							// restart, changed by client restart) counts as success at 100 and
							// ends this IS's steps. With any other state it sets
							// progressStepFinish, which is reported as a failure after the step
							// loop.
							if (FurtherExecution == FurtherExecution.BreakCurrent)
							{
								switch (isRestart.ManagedRestartConfigState)
								{
									case ManagedRestartConfigState.ConfigDataEqual:
										{
											FireOnManagedRestartConfigHasNotChanged(isRestart.ISNr);
											FireOnISFinished(isToRestart, 100, false, true, isRestart.ManagedRestartConfigState);
										}
										break;
									case ManagedRestartConfigState.ChangedWithoutRestart:
										{
											FireOnManagedRestartConfigChangedWithoutRestart(isRestart.ISNr);
											FireOnISFinished(isToRestart, 100, false, true, isRestart.ManagedRestartConfigState);
										}
										break;
									case ManagedRestartConfigState.ChangedByClientRestart:
										{
											FireOnManagedRestartConfigChangedByClientRestart(isRestart.ISNr);
											FireOnISFinished(isToRestart, 100, false, true, isRestart.ManagedRestartConfigState);
										}
										break;									
									default:
										progressStepFinish = true;
										break;
								}
								bContinue = false;
							}
							else if (FurtherExecution == FurtherExecution.BreakAll)
							{
								FireOnISFail(isToRestart);
								FireOnRestartError(isToRestart, isRestart.RestartError);

								FireOnISFinished(isToRestart, 100);
								return false;
							}
							else
							{
								// While waiting for a managed restart, the countdown is reported
								// instead of progress. Managed-client hosts get the
								// restart-after-time event and all other hosts get the
								// wait-for-restart event.
								if (isRestart.ManagedRestartResult == ManagedRestartResult.WaitForRestart)
								{
									if ((threadData.RestartHost == RestartHost.ManagedRestartClient) || (threadData.RestartHost == RestartHost.ManagedRestartClientAndIntercomServer))
									{
										FireOnManagedRestartRestartAfterCertainTime(isToRestart, isRestart.CurrentWaitTime);
									}
									else
									{
										FireOnManagedRestartWaitForRestart(isToRestart, isRestart.CurrentWaitTime);
									}
								}
								else
								{
									FireOnISProgress(isToRestart, progress);
								}
								
							}
						} while (isRestart.LoopAndWaitStep() && !progressStepFinish && bContinue);

						if (progressStepFinish || !bContinue)
						{
							break;
						}
					}

					// Failure path: countRestarted advances, but the total progress bar is not
					// moved for this IS.
					if ((FurtherExecution == FurtherExecution.BreakCurrent) && progressStepFinish)
					{
						countRestarted++;
						FireOnISFail(isToRestart);
						FireOnRestartError(isToRestart, isRestart.RestartError);
						FireOnISFinished(isToRestart, percentFix);
					}
					else
					{
						// A config that needs a restart, or an unknown state under a
						// managed-client host, is still reported as finished with
						// ChangedNeedsRestart.
						if (isRestart.ManagedRestartConfigState == ManagedRestartConfigState.ChangedNeedsRestart
							|| (((threadData.RestartHost == RestartHost.ManagedRestartClient) || (threadData.RestartHost == RestartHost.ManagedRestartClientAndIntercomServer)) && 
							isRestart.ManagedRestartConfigState == ManagedRestartConfigState.Unknown))
						{
							FireOnISFinished(isToRestart, percentFix, false, true, ManagedRestartConfigState.ChangedNeedsRestart);
						}
						// Post-increment means the bar uses the count that includes this IS. For
						// the 2nd of 4: 2 / 0.04 = 50, halved to 25, plus 50 gives 75.
						SetTotalProgressbar((byte)countRestarted++, (byte)restartISs.Count, TotalProgressOffset);
					}
				}
				return true;
			}
			catch (Exception exc)
			{
                Logger.Error("Exception in ISRestart.RestartIndividual.", exc);
			}
			FireOnRestartError(ISRestartError.InternalError);
			return false;
		}


        #region Parallel

        /// <summary>
        /// Runs passes of the parallel step loop until every IS has been counted or a pass makes no
        /// progress. An IS counts when it is Restarted or has Failure set. Failures are then
        /// cleared so the next pass tries them again.
        /// </summary>
        private bool RestartParallel(RestartThreadData threadData)
        {
            try
            {
                IList<IISNr> restartISs = threadData.RestartISs;

                // The connected IS is left out of the loop and appended once at the end, so it is
                // restarted after all others. Duplicate entries for it collapse into one.
                AllIsToRestart allIsToRestart = new AllIsToRestart();
                double progressStep = GetProgressStepValue(threadData);
                IISNr connectedIS = null;

                //Sort restart IS list that the current connected IS will be restarted as last:
                foreach (IISNr isNr in restartISs)
                {
                    if (isNr.CompareTo(MessageLayer.ConnectedISNumber) == 0)
                    {
                        connectedIS = isNr;
                    }
                    else
                    {
                        allIsToRestart.Add(new IsToRestart(isNr, threadData.DelayAfterRestart, threadData.ReadISInfo, progressStep, threadData.Versions, threadData.WaitTime

                        , false));
                    }
                }
                if (connectedIS != null)
                {
                    allIsToRestart.Add(new IsToRestart(connectedIS, threadData.DelayAfterRestart, threadData.ReadISInfo, progressStep, threadData.Versions, threadData.WaitTime

                    , false));
                }

                int lastCountIsRestarted = -1;
                int countRestarted = 0;
                // Example with 3 ISs: pass one ends with one restarted and one failed, so
                // countRestarted is 2 > 0 and a second pass runs with lastCountIsRestarted = 2. If
                // that pass again counts only 2, the loop stops. An empty list never enters the
                // loop, which keeps PercentFixParallel from dividing by zero.
                while (lastCountIsRestarted < countRestarted && countRestarted < allIsToRestart.Count)
                {
                    lastCountIsRestarted = countRestarted;

                    // Verification results from the previous pass are cleared before the ISs are
                    // checked again.
                    allIsToRestart.ResetVerificationResults();

                    if (!RestartParallel(allIsToRestart, lastCountIsRestarted, progressStep, threadData.ManagedRestart, threadData.RestartHost, threadData.IsGracefullyRestart))
                    {
                        return false;
                    }

                    countRestarted = 0;
                    foreach (IsToRestart currIs in allIsToRestart)
                    {
                        // The second half reduces to Failure, so a failed IS counts as progress in
                        // this pass.
                        if (currIs.Restarted || (!currIs.Restarted && currIs.Failure))
                        {
                            countRestarted++;
                        }

                        if (currIs.Failure)
                        {
                            currIs.Failure = false;
                            currIs.Waited = false;
                            FireOnISProgress(currIs.ISNr, 0);
                        }
                    }
                }

                // ISs held back from a non-graceful managed restart are handed over in one event
                // after all passes. The list is then emptied for the next run.
                if (AllIsToRestartInRestartForm.Count > 0)
                {
                    FireOnStartRestartingForm(AllIsToRestartInRestartForm);
                }
                AllIsToRestartInRestartForm.Clear();

                return true;
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in ISRestart.RestartParallel.", exc);
            }
            FireOnRestartError(ISRestartError.InternalError);
            return false;
        }

        /// <summary>
        /// Shared with the step delegates. They only receive IsToRestart, so they read these
        /// properties to choose between a plain and a managed restart.
        /// </summary>
        private RestartHost CurrentRestartHost { get; set; }
        private bool IsGraceFullyRestart { get; set; }
        private bool RestartOnClosingForm { get; set; }


        /// <summary>
        /// Restart all IS given by list "restartISs". They are restarted parallel. This means all will be started at first, then verify all, then get versions from all.
        /// </summary>
        /// <param name="allIsToRestart"></param>
        /// <param name="countRestarted"></param>
        /// <param name="progressStep"></param>
        /// <returns></returns>
        private bool RestartParallel(AllIsToRestart allIsToRestart, int countRestarted, double progressStep, bool managedRestart, RestartHost restartHost, bool gracefullyRestart)
        {
            // Runs each step across all ISs before the next step. countRestarted is the count from
            // the previous pass and only offsets the progress figures; on the first pass (0) it
            // also clears the restart-form list. Returns false on BreakAll, on cancellation while
            // polling, when the step list cannot be set up, or on an exception.
            try
            {
                // Clear old data
                if (countRestarted == 0)
                {
                    AllIsToRestartInRestartForm.Clear();
                }

                CurrentRestartHost = restartHost;
                IsGraceFullyRestart = gracefullyRestart;

                // Example with 4 ISs, step 20 and countRestarted 2: percentFix = 2 * 100 / 4 = 50
                // and percentStep = (4 - 2) * 20 / 4 = 10. percentFix grows by percentStep after
                // each step and is the value BreakCurrentExecution reports.
                byte percentFix = PercentFixParallel(allIsToRestart.Count, countRestarted);
                byte percentStep = PercentStepParallel(allIsToRestart.Count, countRestarted, progressStep);
                // Carries one IS's Waited flag to the next IS in the sweep. Once WaitTillRestarted
                // has waited for one IS, the following ones skip the delay.
                bool waited = false;

                ClearFurtherExecution();

                if (!SetRestartCallbackList(managedRestart, restartHost))
                {
                    return false;
                }

                int currentProgressStep = 1;
                foreach (ISRestartStepCallback currentRestartStep in restartSteps)
                {
                    do
                    {
                        for (int i = 0; i < allIsToRestart.Count; i++)
                        {
                            IsToRestart isToRestart = allIsToRestart[i];

                            // ISs that are done, failed, canceled, or whose config needs no
                            // restart are skipped in every sweep.
                            if (ToContinueWithNextStep(isToRestart))
                            {
                                FireOnISContinue(isToRestart.ISNr);
                                isToRestart.Waited = waited;

                                byte progress = currentRestartStep(isToRestart);
                                // 200 is what CheckStateOfIntercomServer returns when an IS in
                                // WaitForRestart gives no answer. The IS is polled again. After
                                // the last index, a RestartDelay cancellation check runs and the
                                // sweep restarts at index 0 (i = -1 plus the loop increment).
                                if (progress == 200)
								{
									if (i + 1 == allIsToRestart.Count)
									{
										if (HasBeenCanceled((int)RestartDelay, isToRestart.ISNr))
										{
											isToRestart.RestartError = ISRestartError.RestartCanceled;
											BreakAllExecution(allIsToRestart);
											return false;
										}
										i = -1;
									}
                                    continue;
                                }

								FurtherExecution furtherExecution = GetFurtherExecution(isToRestart.ISNr, true);

								// A config that needs a restart, or an unknown one under a managed
								// client-and-IS host, is not restarted without the graceful flag.
								// The IS is marked Canceled, which excludes it from later steps,
								// and is queued for the restart form.
								if ((isToRestart.ManagedRestartConfigState == ManagedRestartConfigState.ChangedNeedsRestart) ||
									(isToRestart.ManagedRestartConfigState == ManagedRestartConfigState.Unknown && (restartHost == RestartHost.ManagedRestartClientAndIntercomServer)))
								{
									if (!gracefullyRestart)
									{
										isToRestart.ManagedRestartResult = ManagedRestartResult.Canceled;
										if (restartHost == RestartHost.ManagedRestartClientAndIntercomServer)
										{
											FireOnManagedRestartWaitingForResart(isToRestart.ISNr);
										}
										else
										{
											FireOnManagedRestartConfigHasChanged(isToRestart.ISNr);
										}
										
										AllIsToRestartInRestartForm.Add(isToRestart.ISNr);
										continue;
									}
									
								}

								// Wait skips progress reporting for this IS but passes its Waited
								// flag on to the next one.
								if (furtherExecution == FurtherExecution.Wait)
								{
									waited = isToRestart.Waited;
									continue;
								}

								if (furtherExecution == FurtherExecution.RepeatLast)
								{
									progress = RepeatLastExecution(currentRestartStep, isToRestart);
								}

								// For ConfigDataEqual, BreakCurrentExecution asks to skip the rest
								// of this IS's handling. The other states fall through to the
								// checks and progress reporting below.
								if (furtherExecution == FurtherExecution.BreakCurrent)
								{
									bool continuNext;
									BreakCurrentExecution(isToRestart, percentFix, restartHost, out waited, out continuNext);
									if (continuNext)
									{
										continue;
									}
								}

								if (furtherExecution == FurtherExecution.BreakAll)
								{
									BreakAllExecution(allIsToRestart);
									return false;
								}

								
								waited = isToRestart.Waited;

								// Progress is not shown while the IS is counting down to a managed
								// restart.
								if (isToRestart.ManagedRestartResult != ManagedRestartResult.WaitForRestart && isToRestart.ManagedRestartResult != ManagedRestartResult.WaitForRestartLong)
								{
									FireOnISProgress(isToRestart.ISNr, UpdateCurrentProgessValue(progress, isToRestart));
								}
								
								// The raw progress decides when an IS is finished;
								// UpdateCurrentProgessValue only changes the displayed value.
								if (progress >= 100)
								{
									FireOnISFinished(isToRestart.ISNr, 100, gracefullyRestart);
								}

								// While a WaitForRestart countdown runs, the remaining time is
								// reported and the sweep wraps to the first IS after the last one,
								// so waiting ISs keep being polled while this condition holds.
								if (allIsToRestart.LoopStep() && (isToRestart.ManagedRestartResult == ManagedRestartResult.WaitForRestart))
								{
									if ((restartHost == RestartHost.ManagedRestartClient) || (restartHost == RestartHost.ManagedRestartClientAndIntercomServer))
									{
										FireOnManagedRestartRestartAfterCertainTime(isToRestart.ISNr, isToRestart.CurrentWaitTime);
									}
									else
									{
										FireOnManagedRestartWaitForRestart(isToRestart.ISNr, isToRestart.CurrentWaitTime);
									}

									if (i + 1 == allIsToRestart.Count)
									{
										i = -1;
									}
								}

							}
						}
					} while (allIsToRestart.LoopAndWaitStep()); //Is every IS ready for verification? If not, continue loop and wait at some seconds.


                    // percentFix moves on by percentStep after every step, whether or not any IS
                    // ran that step.
                    percentFix += percentStep;

					// The total bar maps finished steps onto 50..100. Step 3 of 8: 3 / 0.08 = 37.5
					// → 37, halved to 18.5 → 18, plus 50 gives 68. The bar stays still for a
					// non-graceful IntercomServer host.
					if ((restartHost != RestartHost.IntercomServer) || gracefullyRestart)
					{
						SetTotalProgressbar((byte)currentProgressStep, (byte)restartSteps.Count, TotalProgressOffset);
					}

                    currentProgressStep++;
                }
                return true;
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in ISRestart.RestartParallel (RestartSteps).", exc);
            }
            FireOnRestartError(ISRestartError.InternalError);
            return false;
        }

		/// <summary>
		/// Calls the step once more and clears the pending decision before returning. The repeated
		/// call's progress replaces the first value.
		/// </summary>
		private byte RepeatLastExecution(ISRestartStepCallback currentRestartStep, IsToRestart isToRestart)
		{
			byte progress = currentRestartStep(isToRestart);

			if (GetFurtherExecution(isToRestart.ISNr, true) == FurtherExecution.Continue)
			{
				FireOnISContinue(isToRestart.ISNr);
			}

			ClearFurtherExecution();

			return progress;
		}

		/// <summary>
		/// Every IS not yet Restarted, including ones never reached, gets a fail, an error and a
		/// finished event at 100. The overall bar then jumps to 100.
		/// </summary>
		private void BreakAllExecution(AllIsToRestart allIsToRestart)
		{
			foreach (IsToRestart isWithoutVerification in allIsToRestart)
			{
				if (!isWithoutVerification.Restarted)
				{
					FireOnISFail(isWithoutVerification.ISNr);
					FireOnRestartError(isWithoutVerification.ISNr, isWithoutVerification.RestartError);
					FireOnISFinished(isWithoutVerification.ISNr, 100);
				}
			}
			FireOnProgress(100);
		}

		/// <summary>
		/// Both outputs default to false. Only ConfigDataEqual asks the caller to skip this IS and
		/// passes on its Waited flag; the other two known states raise their event and let the
		/// caller go on. For any other state, a Failed managed result returns without a finished
		/// event. Otherwise the IS finishes at the running percentFix, with managed-restart flags
		/// for a ManagedRestartClient host.
		/// </summary>
		private void BreakCurrentExecution(IsToRestart isToRestart, byte percentFix, RestartHost restartHost, out bool waited, out bool continueNextStep)
		{
			continueNextStep = false;
			waited = false;
			try
			{
				switch (isToRestart.ManagedRestartConfigState)
				{
					case ManagedRestartConfigState.ConfigDataEqual:
						FireOnManagedRestartConfigHasNotChanged(isToRestart.ISNr);
						waited = isToRestart.Waited;
						continueNextStep = true;
						break;
					case ManagedRestartConfigState.ChangedWithoutRestart:
						FireOnManagedRestartConfigChangedWithoutRestart(isToRestart.ISNr);
						break;
					case ManagedRestartConfigState.ChangedByClientRestart:
						FireOnManagedRestartConfigChangedByClientRestart(isToRestart.ISNr);
						break;
					default:
						if (isToRestart.ManagedRestartResult == ManagedRestartResult.Failed)
						{
							return;
						}
						if (restartHost == RestartHost.ManagedRestartClient)
						{
							FireOnISFinished(isToRestart.ISNr, percentFix, true, true, ManagedRestartConfigState.Unknown);
						}
						else
						{
							FireOnISFinished(isToRestart.ISNr, percentFix);
						}
						break;
				}
			}
			catch (Exception exc)
			{
                Logger.Error("Exception in ISRestart.BreakCurrentExecution.", exc);
			}
		}

		/// <summary>
		/// Shows 100 for ISs whose config needs no restart, whatever the step returned. The
		/// caller's own progress variable is not changed by this.
		/// </summary>
		private byte UpdateCurrentProgessValue(byte progress, IsToRestart isToRestart)
		{
			byte returnProgress = progress;
			if (
				(isToRestart.ManagedRestartConfigState == ManagedRestartConfigState.ConfigDataEqual) ||
				(isToRestart.ManagedRestartConfigState == ManagedRestartConfigState.ChangedWithoutRestart) ||
				(isToRestart.ManagedRestartConfigState == ManagedRestartConfigState.ChangedByClientRestart)
				)
			{
				returnProgress = 100;
			}

			return returnProgress;
		}

		/// <summary>
		/// An IS is stepped only while its config state is ChangedNeedsRestart or Unknown, it is
		/// neither failed nor canceled, and it is not already restarted with no version list left.
		/// </summary>
		private bool ToContinueWithNextStep(IsToRestart isToRestart)
		{
			return !(
					(isToRestart.Restarted && isToRestart.Versions == null) ||
					isToRestart.Failure || 
					(isToRestart.ManagedRestartResult == ManagedRestartResult.Canceled) ||
					(isToRestart.ManagedRestartConfigState != ManagedRestartConfigState.ChangedNeedsRestart && 
					 isToRestart.ManagedRestartConfigState != ManagedRestartConfigState.Unknown)
					);
		}

		/// <summary>
		/// Rewrites restartSteps in place so the restart slot (index 2, or 3 when
		/// GetConfigStateClearMask sits at 0) holds the right delegate. A count of 8 means an
		/// earlier run inserted the config-state step. Returns false only when a list edit throws.
		/// </summary>
		private bool SetRestartCallbackList(bool managedRestart, RestartHost restartHost)
		{
			try
			{
				if (managedRestart)
				{
					// Managed client hosts drop the config-state step if it is present and use
					// MangagedRestart, which gives 7 steps.
					if ((restartHost == RestartHost.ManagedRestartClient) || (restartHost == RestartHost.ManagedRestartClientAndIntercomServer))
					{
						//ManagedRestart:
						if (restartSteps.Count >= 8)
						{
							restartSteps.RemoveAt(0);
						}
						restartSteps.RemoveAt(2);
						restartSteps.Insert(2, MangagedRestart);
						return true;
					}
				}

  				// A plain, non-graceful restart goes back to the 7 default steps with Restart in
  				// slot 2.
  				if(!managedRestart && !IsGraceFullyRestart)
				{
					//Restart:
					if (restartSteps.Count >= 8)
					{
						restartSteps.RemoveAt(0);
					}
					restartSteps.RemoveAt(2);
					restartSteps.Insert(2, Restart);
					return true;
				}

				// Other managed hosts, such as IntercomServer or None, get GetConfigStateClearMask
				// first, which shifts the restart slot to 3. When 8 steps are already in place,
				// nothing changes.
				if (managedRestart && restartSteps.Count < 8 && restartHost != RestartHost.ManagedRestartClient)
				{
					restartSteps.Insert(0, GetConfigStateClearMask);
					restartSteps.RemoveAt(3);
					restartSteps.Insert(3, MangagedRestart);
					return true;
				}

				// A graceful non-managed restart normalises 8 or 7 steps to the default seven with
				// Restart in slot 2.
				if (!managedRestart && restartSteps.Count >= 8)
				{
					restartSteps.RemoveAt(0);
					restartSteps.RemoveAt(2);
					restartSteps.Insert(2, Restart);
				}
				else if (!managedRestart && restartSteps.Count == 7)
				{
					restartSteps.RemoveAt(2);
					restartSteps.Insert(2, Restart);
				}

				return true;
			}
			catch (Exception exc)
			{
                Logger.Error("Exception in ISRestart.SetRestartCallbackList (RestartSteps).", exc);
			}
			return false;
		}

		#endregion


		/// <summary>
		/// Opens communication with the IS and stores its software version for the version checks
		/// in MangagedRestart and CheckStateOfIntercomServer. An SIS-type CPU reports
		/// SoftwareVersionSIS instead of SoftwareVersion, and a null cpu leaves VersionInfo
		/// unchanged.
		/// </summary>
		byte StartAndReadISInfo(IsToRestart isToRestart)
		{
			try
			{
				ICPUObject cpu;
				IComment comment;

                // Do not react on userinteraction (like a button Click), this is only an internal helper function!
                if (!StartAndReadISInfo(isToRestart.ISNr, out cpu, out comment, false))
                {
                    isToRestart.RestartError = ISRestartError.ISCommunicationNotStarted;
                    return 0;
                }

                if (cpu != null)
                {
                    isToRestart.VersionInfo = cpu.ISType == (byte)IntercomServerTypes.SIS ? cpu.SoftwareVersionSIS : cpu.SoftwareVersion;
                }

				// One step done: 20, or 16 after the byte cast when versions are read.
				return (byte) isToRestart.ProgressStep;
			}
			catch (Exception exc)
			{
                Logger.Error("Exception in ISRestart.StartAndReadISInfo (RestartSteps).", exc);
			}
			return 0;
		}

		/// <summary>
		/// Writes a random verification number that CheckVerificationNumber later reads back.
		/// Returns two steps (40, or 33 with versions) on success, and 0 with
		/// SetVerificationNrFailed otherwise.
		/// </summary>
		byte SetVerificationNumber(IsToRestart isToRestart)
		{
			byte verificationNr = 0;
			if (!SetVerificationNr(isToRestart.ISNr, out verificationNr))
			{
				Logger.Error("Failed to set verification Nr to intercomserver " + isToRestart.ISNr);
				isToRestart.RestartError = ISRestartError.SetVerificationNrFailed;
				return 0;
			}
			isToRestart.VerifyNr = verificationNr;
			return (byte)(isToRestart.ProgressStep * 2); //Done 2 steps
		}

		/// <summary>
		/// LegacyRestart makes CheckStateOfIntercomServer accept the IS as restarting without
		/// polling it. On failure the ISMessages error is copied into Error, which
		/// RestartIndividual turns into a warning.
		/// </summary>
		byte Restart(IsToRestart isToRestart)
		{
			if (!MessageLayer.ISMessages.Restart(isToRestart.ISNr))
			{
				Logger.Error("Failed to restart intercomserver " + isToRestart.ISNr);
				isToRestart.RestartError = ISRestartError.RestartFailed;
				Error = MessageLayer.ISMessages.Error;
				return 0;
			}
			isToRestart.LegacyRestart = true;
			return (byte)(isToRestart.ProgressStep * 3);
		}

		/// <summary>
		/// Sends the managed restart message only when the IS version is at least 2.5.1. An unknown
		/// version under a ManagedRestartClient host, or a version below 2.5.1, falls back to
		/// Restart when graceful or with a managed client host; otherwise the IS is only marked
		/// ChangedNeedsRestart and the step returns 100.
		/// </summary>
		byte MangagedRestart(IsToRestart isToRestart)
		{
			try
			{
				if (isToRestart.VersionInfo == null && CurrentRestartHost == RestartHost.ManagedRestartClient)
				{        
                    if (IsGraceFullyRestart || CurrentRestartHost == RestartHost.ManagedRestartClient)
					{
						return Restart(isToRestart);
					}
					else
					{
						isToRestart.ManagedRestartConfigState = ManagedRestartConfigState.ChangedNeedsRestart;
						return 100;
					}
				}
				else if (!ISVersion.IsGenerationMajorMinorSameOrHigher(isToRestart.VersionInfo, new ISVersionInfo(2, 5, 1)))
				{
                    if (IsGraceFullyRestart || CurrentRestartHost == RestartHost.ManagedRestartClient)
					{
						return Restart(isToRestart);
					}
					else
					{
						isToRestart.ManagedRestartConfigState = ManagedRestartConfigState.ChangedNeedsRestart;
						return 100;
					}
				}
				
				try
				{
					// WaitTime is sent as four digits, e.g. 30 becomes "0030".
					IDataReceived receivedData = MessageLayer.ISMessages.ManagedRestart(isToRestart.ISNr, 3, 127, isToRestart.WaitTime.ToString("D4"));

					// Only logged: the step continues whatever the communication error is.
					CommunicationError error = MessageLayer.ISMessages.Error;
					if ((error != CommunicationError.OK) && (error != CommunicationError.DeviceOpenedByMoreThanOneProcess))
					{
						Logger.WarnFormat("The following communication error occurred: {0}", error);
					}

					// No answer is not treated as an error here; the step returns a fixed 60,
					// which equals ProgressStep * 3 when no versions are read.
					if (receivedData == null || receivedData.MessageCount() == 0)
					{
						return 60;
					}

					byte[] message = (byte[])receivedData.Messages[0];

					// A short answer raises a communication error but still reports the step as
					// done.
					if (message.Length < 5)
					{
						Logger.Error("ISRestart.MangagedRestart: Object is too short!");
						Error = CommunicationError.InvalidDataLength;
						FireOnCommunicationError(isToRestart.ISNr);
						return (byte)(isToRestart.ProgressStep * 3);
					}

					string waitTime = receivedData.MessageToString(message);

					byte verificationMode = message[0]; //Bit 7 is set if verification mode (105) is used.
					byte broadcastWithoutWaiting = message[2];
					// Parses the last four characters of the string form. Non-digits make Parse
					// throw; the inner catch logs it and the step returns 0.
					ushort timeToRestart = ushort.Parse(waitTime.Substring(waitTime.Length - 4)); //In ms

					// A zero in byte 0 or byte 2 means no countdown is kept for this IS.
					if (verificationMode == 0 || broadcastWithoutWaiting == 0)
					{
						isToRestart.CurrentWaitTime = 0;
					}
					else
					{
						isToRestart.CurrentWaitTime = timeToRestart;
					}

					return (byte)(isToRestart.ProgressStep * 3);
				}
				catch (Exception exc)
				{
					Logger.Error("Exception in ISRestart.MangagedRestart.", exc);
				}
				
			}
			catch (Exception exc)
			{
                Logger.Error("Exception in ISRestart.MangagedRestart (RestartSteps).", exc);
			}
			return 0;
		}

		/// <summary>
		/// Reads the IS config processing state and records it as ManagedRestartConfigState. The
		/// three states that need no restart also set BreakCurrent, so the IS leaves the step loop.
		/// A missing or short answer leaves the state as it was and returns one step.
		/// </summary>
		byte GetConfigStateClearMask(IsToRestart isToRestart)
		{
			try
			{
				Thread.Sleep(500); //Sometimes the verification read or Config State read or Config State Clear Mask write message is corrupt, if this message directly follows after verification read message.
				IDataReceived receivedData = MessageLayer.ISMessages.ConfigProcessingState(isToRestart.ISNr, 0);
				if (receivedData == null || receivedData.MessageCount() == 0)
				{
					Logger.Error("ISRestart.GetConfigStateClearMask: receivedData is null or no response was reveived!");
					Error = MessageLayer.ISMessages.Error;
					return (byte)isToRestart.ProgressStep;
				}

				Logger.Debug("ConfigStateClearMask data received");
				
				byte[] message = (byte[])receivedData.Messages[0];
				
				if (message.Length < 6)
					return (byte)isToRestart.ProgressStep;

				// The bytes are swapped before BitConverter, so on a little-endian host message[0]
				// is the high byte: 0x00, 0x10 gives 0x0010.
				var configState = BitConverter.ToUInt16(new byte[] { message[1], message[0] }, 0);

				// Checked in this order, so bit 0x01 wins: 0x0011 is ChangedNeedsRestart, while
				// 0x0030 becomes ChangedWithoutRestart because only an exact 0x0020 means
				// ChangedByClientRestart.
				if (configState == 0) // no change
				{
					Logger.Debug("Config has not changed in IS: " + isToRestart.ISNr);
					isToRestart.ManagedRestartConfigState = ManagedRestartConfigState.ConfigDataEqual;

					FurtherExecution = FurtherExecution.BreakCurrent;
				}
				else if ((configState & 0x01) == 0x01) // ChangedNeedsRestart
				{
					Logger.Debug("Configuration change is only possible through restart of IS: " + isToRestart.ISNr);
					isToRestart.ManagedRestartConfigState = ManagedRestartConfigState.ChangedNeedsRestart;
				}
				else if ((configState & 0x10) == 0x10) // ChangedWithoutRestart
				{
					Logger.Debug("Configuration changed without restart of IS: " + isToRestart.ISNr);
					isToRestart.ManagedRestartConfigState = ManagedRestartConfigState.ChangedWithoutRestart;

					FurtherExecution = FurtherExecution.BreakCurrent;
				}
				else if (configState == 0x20) // ChangedByClientRestart
				{
					Logger.Debug("Configuration changed by restart of client in IS: " + isToRestart.ISNr);
					isToRestart.ManagedRestartConfigState = ManagedRestartConfigState.ChangedByClientRestart;

					FurtherExecution = FurtherExecution.BreakCurrent;
				}
				else
				{
					Logger.Debug("UNKNOWN config state: 0x" + configState + " received from IS: " + isToRestart.ISNr);
					isToRestart.ManagedRestartConfigState = ManagedRestartConfigState.Unknown;
				}

				// ProgressStep + 1, e.g. 21, or 17 after the cast when versions are read.
				return (byte)(isToRestart.ProgressStep + 1);
			}
			catch (Exception exc)
			{
                Logger.Error("Exception in ISRestart.GetConfigStateClearMask!", exc);
			}
			return 0;
		}		

		/// <summary>
		/// Decides whether the restart of this IS has happened, must wait, or needs the user. Plain
		/// restarts and ISs with an old or, under a managed client host, unknown version are
		/// accepted at once. ISs whose config needs no restart get Wait. All others have their
		/// managed restart state polled. The parallel loop treats a 200 result as a request to poll
		/// again.
		/// </summary>
		byte CheckStateOfIntercomServer(IsToRestart isToRestart)
		{
			try
			{
				// Once any IS has been queued for the restart form, every IS reaching this step
				// returns 100.
				if (AllIsToRestartInRestartForm.Count > 0)
				{
					return 100;
				}

				if (isToRestart.LegacyRestart)
				{
					Logger.DebugFormat("Restart was executed for IS: {0}", isToRestart.ISNr);
					FireOnManagedRestartRestarting(isToRestart.ISNr);
					isToRestart.RestartStepFinished = true;
					isToRestart.ManagedRestartResult = ManagedRestartResult.Ok;
					return (byte)(isToRestart.ProgressStep * 3);
				}

				if (isToRestart.VersionInfo == null && CurrentRestartHost == RestartHost.ManagedRestartClient)
				{
					Logger.DebugFormat("Restart was executed for IS: {0}", isToRestart.ISNr);
					FireOnManagedRestartRestarting(isToRestart.ISNr);
					isToRestart.RestartStepFinished = true;
					isToRestart.ManagedRestartResult = ManagedRestartResult.Ok;
					return (byte)(isToRestart.ProgressStep * 3);
				}
				
				if (!ISVersion.IsGenerationMajorMinorSameOrHigher(isToRestart.VersionInfo, new ISVersionInfo(2, 5, 1)))
				{
					Logger.DebugFormat("Restart was executed for IS: {0}", isToRestart.ISNr);
					FireOnManagedRestartRestarting(isToRestart.ISNr);
					isToRestart.RestartStepFinished = true;
					isToRestart.ManagedRestartResult = ManagedRestartResult.Ok;
					return (byte)(isToRestart.ProgressStep * 3);
				}

				// If the IS only has a config change the success will happen here
				// Also it is possible to get into this state when the client is acting as the host
				if ((isToRestart.ManagedRestartConfigState == ManagedRestartConfigState.ChangedWithoutRestart) || (isToRestart.ManagedRestartConfigState == ManagedRestartConfigState.ConfigDataEqual))
				{
					isToRestart.Waited = true;

					FurtherExecution = FurtherExecution.Wait;
					return (byte)isToRestart.ProgressStep;
				}

				// Already decided, or restart canceled by the user: nothing is polled and the step
				// returns 60.
				if (isToRestart.RestartStepFinished || isToRestart.ManagedRestartResult == ManagedRestartResult.Canceled)
				{
					//Restart exectued or user has canceled the restart and continue with current configuration
					return 60;
				}

				try
				{
					IDataReceived receivedData = MessageLayer.ISMessages.ManagedRestartGetState(isToRestart.ISNr);

					CommunicationError error = MessageLayer.ISMessages.Error;
					if ((error != CommunicationError.OK) && (error != CommunicationError.DeviceOpenedByMoreThanOneProcess))
					{
						Logger.WarnFormat("The following communication error occurred: {0}", error);
					}

					// With WaitForRestart set, no answer returns 200, so the parallel loop polls
					// again after its cancellation check.
					if (receivedData == null || receivedData.MessageCount() == 0)
					{ 
						if (isToRestart.ManagedRestartResult == ManagedRestartResult.WaitForRestart)
						{
							FireOnManagedRestartWaitForRestartInfo(isToRestart.ISNr);
							return 200;
						}
					}

					if (receivedData == null || receivedData.MessageCount() == 0)
					{
						return 60;
					}

					Logger.Debug("ManagedRestart data received");

					byte[] message = (byte[])receivedData.Messages[0];

					if (message.Length < 5)
					{
						Logger.Error("ISRestart.MangagedRestart: Object is too short!");
						Error = CommunicationError.InvalidDataLength;
						return 60;
					}

					string waitTime = receivedData.MessageToString(message);

					byte verificationMode = message[0]; //Bit 7 is set if verification mode (105) is used.
					byte restartMode = message[2];
					ushort timeToRestart = ushort.Parse(waitTime.Substring(waitTime.Length - 4)); //In ms					

					// The reported countdown replaces the current one only while it is still
					// running, so a wait time of zero stays zero and ends in the restarted branch
					// below, unless the server asks for user interaction.
					if (isToRestart.CurrentWaitTime > 0)
					{
						isToRestart.CurrentWaitTime = timeToRestart;
					}

					// Example: restartMode 1, verificationMode 1 and a countdown of 0 stop for
					// user interaction. verificationMode 0 or restartMode 0 always count as
					// restarted. Otherwise a running countdown keeps WaitForRestart.
					if ((restartMode != 0) && (isToRestart.CurrentWaitTime == 0) && (verificationMode == 1))
					{
						Logger.DebugFormat("Restart was interrupted because user input is needed. IS: {0}", isToRestart.ISNr);
						isToRestart.ManagedRestartResult = ManagedRestartResult.WaitForUserInteraction;

						return (byte)(isToRestart.ProgressStep * 3);
					}
					else if ((verificationMode == 0) || (restartMode == 0) || (isToRestart.CurrentWaitTime == 0))
					{
						Logger.DebugFormat("Restart was executed for IS: {0}", isToRestart.ISNr);
						FireOnManagedRestartRestarting(isToRestart.ISNr);
						isToRestart.RestartStepFinished = true;
						isToRestart.ManagedRestartResult = ManagedRestartResult.Ok;
						isToRestart.CurrentWaitTime = 0;

						return (byte)(isToRestart.ProgressStep * 3);
					}
					else
					{
						Logger.DebugFormat("Waiting for restart because an extra condition is not fulfilled. IS: {0}", isToRestart.ISNr);
						isToRestart.ManagedRestartResult = ManagedRestartResult.WaitForRestart;

						return (byte)(isToRestart.ProgressStep * 3);
					}
				}
				catch (Exception exc)
				{
					Logger.Error("Exception in ISRestart.MangagedRestart.", exc);
				}

			}
			catch (Exception exc)
			{
                Logger.Error("Exception in ISRestart.MangagedRestart (RestartSteps).", exc);
			}
			return 0;
		}

		/// <summary>
		/// Waits once before the verification reads begin. An IS already marked Waited, by an
		/// earlier IS in the parallel sweep or by CheckStateOfIntercomServer, only restarts its
		/// verification clock. Otherwise HasBeenCanceled gets RestartDelay plus DelayAfterRestart,
		/// e.g. 5000 + 3000 = 8000 ms, and a cancellation ends all ISs.
		/// </summary>
		byte WaitTillRestarted(IsToRestart isToRestart)
		{
			try
			{
				//Delay between CheckStateOfIntercomserver and checking verification number.
				if (isToRestart.Waited)
				{
					// StartVerificationTime is set in both paths, so verification timing starts
					// when this step ends.
					isToRestart.StartVerificationTime = DateTime.Now;
					return (byte)(isToRestart.ProgressStep * 4);
				}
				
				if (HasBeenCanceled((int)RestartDelay + (int)isToRestart.DelayAfterRestart, isToRestart.ISNr))
				{
					isToRestart.RestartError = ISRestartError.RestartCanceled;
					FurtherExecution = FurtherExecution.BreakAll;
					return 0;
				}
				

				isToRestart.Waited = true;
				isToRestart.StartVerificationTime = DateTime.Now;

				return (byte)(isToRestart.ProgressStep * 4);
			}
			catch (Exception exc)
			{
                Logger.Error("Exception in \"WaitTillRestarted\"!", exc);
			}
			return 0;
		}

/// <summary>
/// Check if the IS has been restarted.
/// </summary>
/// <param name="isToRestart"></param>
/// <returns></returns>
byte CheckVerificationNumber(IsToRestart isToRestart)
		{
			// Returns five steps once the number read back matches, and 0 with a break decision
			// when the read fails. Otherwise it returns 4.5 steps (90, or 75 with versions) so the
			// step stays pending and is repeated. A cancellation breaks all ISs and any other
			// failure only this one. WaitForOvertime marks the IS Failed and sets Failure, which
			// the parallel outer loop counts and then retries.
			try
			{
				bool canceled = false;
				if (isToRestart.Restarted)
				{
					return (byte)(isToRestart.ProgressStep * 5);
				}
				

				if (!CheckVerificationNr(isToRestart, out canceled))
				{
					Logger.Error("Verification Nr not correct on intercomserver " + isToRestart.ISNr);
					isToRestart.RestartError = ISRestartError.CheckVerificationNrFailed;
					if (canceled)
					{
						Logger.Info("Restart canceled.");
						
						FurtherExecution = FurtherExecution.BreakAll;
					}
					else
					{
						FurtherExecution = FurtherExecution.BreakCurrent;
					}
					return 0;
				}

				if (isToRestart.VerificationResult == VerificationResult.Ok)
				{
                    isToRestart.Restarted = true;
					return (byte)(isToRestart.ProgressStep * 5);
				}
				else if (isToRestart.VerificationResult == VerificationResult.WaitForVerificationLong)
				{
					FireOnISWarning(isToRestart.ISNr);
				}
				else if (isToRestart.VerificationResult == VerificationResult.WaitForOvertime)
				{
					FireOnISFail(isToRestart.ISNr);
					isToRestart.ManagedRestartResult = ManagedRestartResult.Failed;
					isToRestart.Failure = true;
					FurtherExecution = FurtherExecution.BreakCurrent;
				}

				return (byte)(isToRestart.ProgressStep * 4.5);
			}
			catch (Exception exc)
			{
                Logger.Error("Exception in ISRestart.CheckVerificationNumber.", exc);
			}
			return 0;
		}

		/// <summary>
		/// Only restarted ISs query versions. Each requested device is read; when a version comes
		/// back it is reported and marked finished, and devices without an answer get no event. The
		/// list is cleared afterwards, and six steps land on 100 because ProgressStep was scaled to
		/// 5/6. Without a version list the step returns five steps, which is also 100.
		/// </summary>
		byte GetVersions(IsToRestart isToRestart)
		{
			if (!isToRestart.Restarted)
			{
				return 0;
			}

			if (isToRestart.Versions == null || isToRestart.Versions.Count <= 0)
			{
				return (byte)(isToRestart.ProgressStep * 5);//Done 5 steps, last progress step here!
			}

			foreach (IRestartGetVersion getVersion in isToRestart.Versions)
			{
				IVersionInfos version = GetSoftwareVersion(getVersion.ISNr, getVersion.Address, MessageLayer.ConnectedISNumber, getVersion.DeviceType, getVersion.Tag, false);
				if (version != null)
				{
					FireOnSWVersion(getVersion, version);
					FireOnFinished(getVersion);
				}
			}
			isToRestart.ClearVersions();
			return (byte)(isToRestart.ProgressStep * 6);//Done 6 steps, last progress step here!
		}

		/// <summary>
		/// Makes two MemoryWrite calls. The first goes to address "FF00" with block size bytes 00
		/// 01 00. The second uses a start address that carries the random number, e.g. 0x3C becomes
		/// "3C00", with the last size byte set to 6. Random.Next(255) yields 0..254. A null reply
		/// from either write copies ISMessages.Error and returns false.
		/// </summary>
		private bool SetVerificationNr(IISNr isNr, out byte verificationNr)
		{
			verificationNr = 0;
			try
			{
				byte[] blockSize = new byte[] { 0x00, 0x01, 0x00 };
				if (MessageLayer.ISMessages.MemoryWrite(isNr, blockSize, "FF00") == null)
				{
					Error = MessageLayer.ISMessages.Error;
					return false;
				}

				Random rnd = new Random();
				verificationNr = (byte) (rnd.Next(255));
				
				string startAddress = string.Format("{0:X2}00", verificationNr);
				blockSize[2] = 0x06;
				if (MessageLayer.ISMessages.MemoryWrite(isNr, blockSize, startAddress) == null)
				{
					Error = MessageLayer.ISMessages.Error;
					return false;
				}

				return true;
			}
			catch (Exception exc)
			{
                Logger.Error("Exception in ISRestart.SetVerificationNr.", exc);
			}
			return false;			
		}

		/// <summary>
		/// Returns false with canceled set when the run was canceled, and false with Failed for a
		/// wrong answer. True covers both a confirmed number (VerificationResult Ok) and a missing
		/// or too short answer; in the latter case only the waiting time is updated and the caller
		/// keeps polling.
		/// </summary>
		private bool CheckVerificationNr(IsToRestart isToRestart, out bool canceled)
		{
			Logger.DebugFormat("CheckVerificationNr started Nr=0x{0:X2} on intercom server {1}", isToRestart.VerifyNr, isToRestart.ISNr.Number);
			canceled = false;
			try
			{
				byte[] blockSize = new byte[] { 0x00, 0x01, 0x00 };

				if (HasBeenCanceled())
				{
					canceled = true;
					return false;
				}

				IDataReceived receivedData = MessageLayer.ISMessages.MemoryRead(isToRestart.ISNr, blockSize, 0x08);
				if (receivedData != null && receivedData.MessageCount() > 0)
				{
					Logger.Debug("CheckVerificationNr data received");

					byte[] message = (byte[])receivedData.Messages[0];
					
					if (message.Length >= 8)
					{
						const byte ReadAfterWriteAnswer = 0xB2;

						// Byte 0 must be 0x00 or 0xB2; any other value fails at once.
						if (message[0] != 0x00 && message[0] != ReadAfterWriteAnswer)
						{
							Logger.Error("CheckVerificationNr is wrong, first byte in message is not 0x00 and not 0xB2.");
							isToRestart.VerificationResult = VerificationResult.Failed;
							return false;
						}
						
						// 0xB2 is the ReadAfterWrite answer flag. If received firmware notice, that we have written the verification nr but can't read it because the firmware was not started.
						if (message[0] == 0x00 && message[6] != isToRestart.VerifyNr && message[6] != 0x00)
						{
							Logger.Error("CheckVerificationNr is wrong, verificationNr doesn't match or is 0. Received VerificationNr=0x" + message[6].ToString("X2"));
							isToRestart.VerificationResult = VerificationResult.Failed;
							return false;
						}

						// A 0xB2 answer is accepted without comparing byte 6. A 0x00 answer passes
						// when byte 6 equals VerifyNr or is 0.
						Logger.Debug("CheckVerificationNr is OK");
						isToRestart.VerificationResult = VerificationResult.Ok;
						return true;
					}
				}
				isToRestart.UpdateVerificationWaitingTime(); //Just update the waiting time after verification failed.
				return true;
			}
			catch (Exception exc)
			{
                Logger.Error("Exception in ISRestart.CheckVerificationNr.", exc);
			}
			return false;
		}

		/// <summary>
		/// Share of ISs already counted, e.g. 1 of 3 gives 33. restartListCount is never 0 here
		/// because the outer loop does not run for an empty list.
		/// </summary>
		private byte PercentFixParallel(int restartListCount, int countRestarted)
		{
			return (byte)((countRestarted) * 100 / restartListCount);
		}

		/// <summary>
		/// Shrinks the per-step increment in proportion to the ISs still open, e.g. 3 ISs, 1
		/// counted, step 20: 2 * 20 / 3 = 13.3 → 13.
		/// </summary>
		private byte PercentStepParallel(int restartListCount, int countRestarted, double progressStep)
		{
			return (byte)(((restartListCount - countRestarted) * progressStep) / restartListCount);
		}

		private byte FullProgressStepPercent(int percentStep, int count, int countRestarting)
		{
			// Integer division truncated to byte; a countRestarting of 0 throws
			// DivideByZeroException.
			return (byte)((percentStep * count) / countRestarting);
		}

		/// <summary>
		/// ProgressStep for each progress step. With or wo versions?
		/// </summary>
		/// <param name="threadData"></param>
		/// <returns></returns>
		private double GetProgressStepValue(RestartThreadData threadData)
		{
			// The result is a double. Callers truncate it with byte casts, e.g. 16.67 * 2 = 33.
			double progressStep = ProgressStep;
			if (threadData.Versions != null && threadData.Versions.Count > 0)
			{
				progressStep = progressStep * 5 / 6;
			}
			return progressStep;
		}

		private void SetTotalProgressbar(int countISs, int numberOfServerToSend, byte offset = 0)
		{
            try
            {
				byte Percentile; 
				// Turns countISs of numberOfServerToSend into a percentage, truncates it, halves
				// it and later adds offset: 7 of 7 gives 100 / 2 + 50 = 100. Exceptions are
				// logged, so a progress failure does not stop the restart.
				Percentile = (byte)((byte)(countISs / (numberOfServerToSend / 100.0)) / 2.0);

                FireOnProgress((byte)(Percentile + offset));
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in ISRestart.SetTotalProgressbar.", exc);
            }
		}

		
		//For registering
		public bool DataReceiveEvent(IDataReceived dataReceived)
		{
			// Every received message is answered with false; restart replies come back directly
			// from the ISMessages calls made by the steps.
			return false;
		}
		/// <summary>
		/// No receive conditions and no interface definition messages are provided by this group.
		/// </summary>
		public IThreadSafeReceiveConditions ReceiveConditions { get { return null; } }
		public IMessage GetInterfaceDefinitionMessage(string methodName)
		{
			return null;
		}
		/// <summary>
		/// Nothing is released, and the worker thread is not stopped or joined here.
		/// </summary>
		public void Dispose()
		{
		}


        
		#region IMessageGroupInternals Members

		/// <summary>
		/// The steps and RestartIndividual read MessageLayer (ISMessages, ConnectedISNumber), so it
		/// must be assigned before Execute starts a thread.
		/// </summary>
		IMessageLayerEx IMessageGroupInternals.MessageLayer
		{
			set
			{
				MessageLayer = value;
			}
		}

		#endregion
	}
}
