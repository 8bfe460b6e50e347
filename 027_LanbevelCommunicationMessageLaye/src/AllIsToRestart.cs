using System.Collections.Generic;
using System.Threading;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Common.DataTypes;

// ReSharper disable once CheckNamespace
namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Restart state of each IS in one batch; the polling loop asks the whole list whether anything
    /// is still waiting.
    /// </summary>
    public class AllIsToRestart : List<IsToRestart>
    {
        internal const int WaitForNextLoop = 1000; // in ms

        public void ResetVerificationResults()
        {
            foreach (var isToRestart in this)
                if (isToRestart.VerificationResult != VerificationResult.Unknown && isToRestart.VerificationResult != VerificationResult.WaitForOvertime)
                    isToRestart.VerificationResult = VerificationResult.Unknown;  // reset result
        }

        /// <summary>
        /// Sleeps 1000 ms only when another pass is needed, so the last pass returns without delay;
        /// the caller loops while this returns true.
        /// </summary>
        public bool LoopAndWaitStep()
        {
            var doLoopAgain = LoopStep();
            if (doLoopAgain)
                Thread.Sleep(WaitForNextLoop);
            return doLoopAgain;
        }

        public bool LoopStep()
        {
            foreach (var isToRestart in this)
            {
                // Stops at the first IS still waiting; an empty list returns false, so the caller
                // never sleeps.
                if (isToRestart.DoLoop())
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Per-IS restart state; verification time limits are 30 s for the long wait and 120 s for
    /// overtime.
    /// </summary>
    public class IsToRestart
    {
        // ReSharper disable once InconsistentNaming
        private const int MAX_WAIT_VERIFICATION = 30; // in s
        private const int MAX_WAIT_VERIFICATION_LONG = 120; // in s

        public IsToRestart(IISNr isNr, uint delayAfterRestart, bool readISInfo, double progressStep, IRestartGetVersions getVersions, ushort waitTime, bool onlyCheckState)
        {
            ISNr = isNr;
            DelayAfterRestart = delayAfterRestart;
            ReadISInfo = readISInfo;         // read info again after restart
            // An empty version list is stored as null, so consumers only test for null to skip the
            // version comparison.
            Versions = getVersions != null && getVersions.Count > 0 ? getVersions : null;   // copy versions, or make them obsolete, if no versions
            WaitTime = waitTime;
            ProgressStep = progressStep;
            VerifyNr = 0;          // counter for verify attempts, if restarted
            Restarted = false;     // is this IS successfully restarted?
            Failure = false;       // are there any problems during restart?
            Waited = false;        // wait release time, if not waited already?
            RestartError = ISRestartError.None; 
            VerificationResult = VerificationResult.Unknown;
            ManagedRestartResult = ManagedRestartResult.Unknown;
            ManagedRestartConfigState = ManagedRestartConfigState.Unknown;
            OnlyCheckState = onlyCheckState;

            CurrentWaitTime = 0; 
            RestartStepFinished = false;

            VersionInfo = null;
            LegacyRestart = false;
        }
        
        public IISNr ISNr { get; private set; }
        public uint DelayAfterRestart { get; private set; } // in ms
        public byte VerifyNr { get; set; }          // counter for verify attempts, if restarted
        public bool Restarted { get; set; }    // is this IS successfully restarted?
        public bool Failure { get; set; }      // are there any problems during restart?
        public bool Waited { get; set; }       // wait release time, if not waited already?
        public bool ReadISInfo { get; private set; }        // read info again after restart (device version, ...
        public ushort WaitTime { get; set; }
        public ISRestartError RestartError { get; set; }
        public double ProgressStep { get; private set; }
        public IRestartGetVersions Versions { get; private set; }    // may be null, no comparison
        public System.DateTime StartVerificationTime { get; set; }
        public VerificationResult VerificationResult { get; set; }
        public ManagedRestartResult ManagedRestartResult { get; set; }
        public ManagedRestartConfigState ManagedRestartConfigState { get; set; }
        public bool OnlyCheckState { get; private set; }   // only check state

        /// <summary>
        /// Kept separate from WaitTime, which is the configured value passed to the constructor.
        /// </summary>
        public ushort CurrentWaitTime { get; set; }   // current waiting time
        public bool RestartStepFinished { get; set; } // managed restart step successfully finished

        public Lanbevel.Communication.Common.DataTypes.IVersionInfo VersionInfo { get; set; }   // may be null, no comparison

        public bool LegacyRestart { get; set; }  // managed restart, but no gui process handling anymore

        public void ClearVersions()
        {
            Versions = null;
        }

        public void UpdateVerificationWaitingTime()
        {
            // Unknown means verification has not started for this IS, so StartVerificationTime is
            // not meaningful and the result is left as it is.
            if (VerificationResult == VerificationResult.Unknown)
                return;

            // Uses local time, so StartVerificationTime must be set from DateTime.Now as well, or
            // the measured duration is off.
            var duration = System.DateTime.Now.Subtract(StartVerificationTime);
            var durationInSecs = duration.Ticks / System.TimeSpan.TicksPerSecond;
            // Whole seconds, truncated: a wait of 29.9 s still counts as 29 and stays in
            // WaitForVerification; the 120 s check comes first so it wins over the 30 s one.
            if (durationInSecs >= MAX_WAIT_VERIFICATION_LONG)   // 120s
                VerificationResult = VerificationResult.WaitForOvertime;
            else if (durationInSecs >= MAX_WAIT_VERIFICATION)   // 30s
                VerificationResult = VerificationResult.WaitForVerificationLong;
            else
                VerificationResult = VerificationResult.WaitForVerification;
        }

        /// <summary>
        /// Same pacing as the list version, but for a single IS.
        /// </summary>
        public bool LoopAndWaitStep()
        {
            var doLoopAgain = DoLoop();
            if (doLoopAgain)
                Thread.Sleep(AllIsToRestart.WaitForNextLoop);
            return doLoopAgain;
        }

        public bool DoLoop()
        {
            // Only the waiting states keep the loop going; Unknown, WaitForOvertime and any final
            // result end the wait for this IS.
            return (VerificationResult == VerificationResult.WaitForVerification || VerificationResult == VerificationResult.WaitForVerificationLong ||
                    ManagedRestartResult == ManagedRestartResult.WaitForRestart || ManagedRestartResult == ManagedRestartResult.WaitForRestartLong);
        }
    }

    internal class RestartThreadData
    {
        public RestartThreadData(IList<IISNr> restartISs, bool individual, uint delayAfterRestart, bool readISInfo, IRestartGetVersions getVersions,
            ushort waitTime = 0, RestartHost restartHost = RestartHost.Unknown, bool gracefullyRestart = false)
        {
            RestartISs = restartISs;
            Individual = individual;
            DelayAfterRestart = delayAfterRestart;
            ReadISInfo = readISInfo;         // read info again after restart
            // The reference is kept as passed, including an empty list; unlike IsToRestart it is
            // not turned into null.
            Versions = getVersions;              // copy versions
            WaitTime = waitTime;
            // Always true from this constructor; the setter is the only way to turn managed
            // restart off.
            ManagedRestart = true;
            RestartHost = restartHost;
            IsGracefullyRestart = gracefullyRestart;
        }

        public IList<IISNr> RestartISs { get; private set; }
        public bool Individual { get; private set; }  // individual restart with delay, otherwise shoot together
        public uint DelayAfterRestart { get; private set; }  // in ms
        public bool ReadISInfo { get; private set; } // read info again after restart
        public IRestartGetVersions Versions { get; private set; } // relanbeveled versions or null, if no comparison
        public ushort WaitTime { get; private set; } // wait time before reset, used by PCU, LCB

        // new restart handling
        public bool ManagedRestart { get; set; }
        public RestartHost RestartHost { get; private set; } // restart character station or Computer Core Unit
        public bool IsGracefullyRestart { get; private set; }  // transmit SIGTERM instead of SIGKILL, character station only
    }
}
