using System;
using System.Collections.Generic;
using System.Threading;
using log4net;


using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;

using Lanbevel.Utils.Security;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Basisklasse fuer alle AddIns, kapselt die Fkt. fuer den Umgang mit Error
    /// </summary>
    public class AddInBase : IAddInBase, IMessageGroup
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AddInBase));

        private AutoResetEvent cancelEvent;
        private CommunicationError error;
        private FurtherExecution furtherExecution;
        private bool repeatLastFunction;
        private bool repeatLastFunctionBreaksCurrent;

        private bool canceled;

        // Ereignisformen
        public event FinishedEventHandler OnFinished;
        public event ProgressEventHandler OnProgress;
        public event CommunicationErrorEventHandler OnCommunicationError;
        public event CancelEventHandler OnCancel;

        protected AddInBase()
        {
            this.PreviousRepeatBreaksCurrent = false;
            this.RepeatLastFunctionBreaksCurrent = false;
            this.cancelEvent = new AutoResetEvent(false);
            this.ClearFurtherExecution();
            this.HandleRepeatLastFunction = true;
        }

        protected AutoResetEvent CancelEvent
        {
            get
            {
                return this.cancelEvent;
            }
        }

        protected FurtherExecution FurtherExecution
        {
            // FurtherExecution wird so in AddInBase uebertragen -> alles wird wie gewohnt ausgefuehrt
            set
            {
                this.furtherExecution = value;
            }
        }

        public IMessageLayerEx MessageLayer { protected get; set; }

        /// <summary>
        /// Wurde wird im Rahmen einer Funktion abgebrochen
        /// </summary>
        /// <remarks>
        /// Diese Eigenschaft dient als Kopie fuer die Eigenschaft <see cref="HasBeenCanceled()">HasBeenCanceled()</see>.
        /// So kann z.B. der Wert fuer den Aufbau-Vorgang (connect, login) gespeichert weden, um auch
        /// im nachfolgenden Bereich(disconnect) zu wissen ob ein Abbruch des aufbauenden Vorgangs stattgefunden hat.
        /// Ist immer dann interessant wenn das AddIn mehrere IS kapselt -> Abbruch bei IS 1 relevant fuer IS 2
        /// </remarks>
        protected internal bool Canceled
        {
            get
            {
                if (!this.canceled)
                    this.canceled = this.HasBeenCanceled();

                // Once a cancel is seen it is latched in the field, so later reads stay true even
                // after the auto-reset event has been consumed by another wait.
                return this.canceled;
            }
            set
            {
                this.canceled = value;
            }
        }

        /// <summary>
        /// Gibt an, ob bei NoConnectionToTarget die aktuelle Aktion abgebrochen statt wiederholt wird.
        /// </summary>
        protected bool RepeatLastFunctionBreaksCurrent
        {
            get
            {
                return this.repeatLastFunctionBreaksCurrent;
            }
            // Setting the value first saves the old one, so ResetRepeatBreaksCurrent can restore
            // it; only one level is kept, so nested set calls lose the outer value.
            private set
            {
                this.PreviousRepeatBreaksCurrent = this.repeatLastFunctionBreaksCurrent;
                this.repeatLastFunctionBreaksCurrent = value;
            }
        }

        private bool PreviousRepeatBreaksCurrent { get; set; }

        /// <summary>
        /// Set Werte für ExecutionRepeat
        /// </summary>
        /// <remarks>
        /// <para>
        /// Error: NoConnectionToTarget
        /// <br />
        /// <b>Achtung:</b> Nach dem man es gesetzt hat, muss es resettet werden (
        /// <see cref="ResetRepeatBreaksCurrent">ResetRepeatBreaksCurrent()</see>), damit
        /// es sich immer auf die direkt aufgerufene Funktion bezieht.
        /// </para>
        /// <para><example><code>RepeatBreaksCurrent(true)</code></example> Führt dazu, dass, wenn
        /// die aktuelle Funktion fehlschlaegt, diese abgebrochen statt wiederholt wird.</para>
        /// </remarks>
        /// <param name="value">den Wert setzen, ob man RepeatBreaksCurrent auf <b>true</b>
        /// oder <b>false</b> setzen will.</param>
        protected void RepeatBreaksCurrent(bool value)
        {
            this.RepeatLastFunctionBreaksCurrent = value;
        }

        /// <summary>
        /// RepeatBreaksCurrent-Wert auf den vorherigen Wert setzen
        /// </summary>
        protected void ResetRepeatBreaksCurrent()
        {
            // Restores the saved value and then clears the saved slot, so a second reset in a row
            // sets the flag to false.
            this.RepeatLastFunctionBreaksCurrent = this.PreviousRepeatBreaksCurrent;
            this.PreviousRepeatBreaksCurrent = false;
        }

        /// <summary>
        /// Will man, um jedem Preis, kann man HandleRepeatLastFunction auf false setzen um die NoConnectionToTarget zu behalten.
        /// </summary>
        protected bool HandleRepeatLastFunction { get; set; }

        public void Cancel()
        {
            // Cancel handlers run before the event is signalled, so a handler still sees
            // HasBeenCanceled as false unless the flag was set earlier.
            if (this.OnCancel != null)
            {
                this.OnCancel();
            }

            // The AutoResetEvent releases only one successful wait; Canceled latches the result so
            // that later checks still report the cancel.
            this.CancelEvent.Set();
        }

        protected CommunicationErrorResponse FireOnCommunicationError(IISNr isNr)
        {
            if (this.OnCommunicationError != null)
            {
                return this.OnCommunicationError(isNr);
            }

            // default -> alles abbrechen
            return CommunicationErrorResponse.BreakAll;
        }

        protected void FireOnProgress(byte value)
        {
            if (this.OnProgress != null)
            {
                this.OnProgress(value);
            }
        }

        protected void FireOnFinished(bool successful)
        {
            if (this.OnFinished != null)
            {
                this.OnFinished(successful);
            }
        }

        /// <summary>
        /// Das Verhalten der AddIns in Fehlersituationen hinsichtlich eines Retry oder nicht bestimmen
        /// </summary>
        /// <param name="isNr"></param>
        /// <returns></returns>
        public FurtherExecution GetFurtherExecution(IISNr isNr, bool cancelBreaksAll, bool clearError)
        {
            try
            {
                // An explicitly set FurtherExecution wins over cancel and error checks and is
                // reported only once, because it is reset to GoOn here.
                if (this.furtherExecution != FurtherExecution.GoOn)
                {
                    FurtherExecution return_value = this.furtherExecution;
                    this.furtherExecution = FurtherExecution.GoOn;
                    return return_value;
                }

                // Cancel is checked before the error, so a pending error is neither returned nor
                // cleared when the run has been cancelled.
                if (this.Canceled || this.HasBeenCanceled())
                {
                    this.Canceled = true;

                    if (cancelBreaksAll)
                        return FurtherExecution.BreakAll;
                    else
                        return FurtherExecution.BreakCurrent;
                }

                // The error is read before it may be cleared, so the switch still acts on the
                // value that was pending.
                CommunicationError savedError = this.Error;
                if (clearError)
                {
                    this.error = CommunicationError.None;
                }

                switch (savedError)
                {
                    case CommunicationError.NoConnectionToTarget:

                        // The handler is asked only on the first NoConnectionToTarget since
                        // ClearFurtherExecution; after that the flag makes repeat or break-current
                        // automatic.
                        if (!this.repeatLastFunction
                            && this.HandleRepeatLastFunction) // handle retry
                        {
                            // If the handler throws, the response stays BreakCurrent.
                            CommunicationErrorResponse response = CommunicationErrorResponse.BreakCurrent;
                            try
                            {
                                response = this.FireOnCommunicationError(isNr);
                            }
                            catch (Exception ex)
                            {
                                Logger.Error("Exception in AddInBase.GetFurtherExecution on firing OnCommunicationError to get response. NoConnectionToTarget will be used now!", ex);
                            }

                            // Set before the response is evaluated, so even a break response
                            // counts as the one allowed question.
                            this.repeatLastFunction = true;
                            if (response == CommunicationErrorResponse.BreakAll)
                            {
                                return FurtherExecution.BreakAll;
                            }
                            else if (response == CommunicationErrorResponse.BreakCurrent)
                            {
                                return FurtherExecution.BreakCurrent;
                            }

                            // Any response other than BreakAll or BreakCurrent, such as a
                            // reconnect request, leads to a repeat.
                            return FurtherExecution.RepeatLastFunction;
                        }

                        // reset standard
                        this.HandleRepeatLastFunction = true;
                        return this.RepeatLastFunctionBreaksCurrent ?
                            FurtherExecution.BreakCurrent : FurtherExecution.RepeatLastFunction;
                    case CommunicationError.Canceled:
                        return FurtherExecution.BreakAll;
                    case CommunicationError.Execute:
                        return FurtherExecution.BreakAll;
                    case CommunicationError.SysEvents:
                        return FurtherExecution.BreakCurrent;
                    case CommunicationError.None:
                        return FurtherExecution.GoOn;
                    default:
                        return FurtherExecution.GoOn;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in AddInBase.GetFurtherExecution.", ex);
            }

            // Reached only when an exception occurred; a failure in this decision stops the
            // current step but not the whole run.
            return FurtherExecution.BreakCurrent;
        }

        public void ClearFurtherExecution()
        {
            this.error = CommunicationError.None;
            this.furtherExecution = FurtherExecution.GoOn;
            this.repeatLastFunction = false;
            // Resets the latched cancel flag; the cancel event itself is not reset and may still
            // be signalled.
            this.Canceled = false;
        }

        protected FurtherExecution GetFurtherExecution(IISNr isNr, bool cancelBreaksAll)
        {
            return this.GetFurtherExecution(isNr, cancelBreaksAll, true);
        }

        // The form the firmware download (059) calls: there a cancel stops the whole run.
        protected FurtherExecution GetFurtherExecution(IISNr isNr)
        {
            return this.GetFurtherExecution(isNr, true);
        }

        protected bool HasBeenCanceled()
        {
            return this.HasBeenCanceled(null);
        }

        protected bool HasBeenCanceled(string logMessage)
        {
            // A zero timeout tests the event without blocking, but a successful test resets the
            // AutoResetEvent; the caller must latch the result, as Canceled does.
            if (this.CancelEvent.WaitOne(0, false))
            {
                if (logMessage != null)
                {
                    Logger.Info(logMessage);
                }

                return true;
            }

            // Falls back to the latched flag because the event may already have been consumed by
            // an earlier check.
            return this.canceled;
        }

        protected bool HasBeenCanceled(int millisecondsTimeout)
        {
            if (this.CancelEvent.WaitOne(millisecondsTimeout, false))
            {
                return true;
            }

            return this.canceled;
        }

        public List<string> GetDependentMessageInterfaces()
        {
            return null;
        }

        /// <summary>
        /// The communication error that occured in the last step, none if none occured.
        /// Only the first error is set until it is cleared.
        /// </summary>
        public CommunicationError Error
        {
            get
            {
                return this.error;
            }
            protected set
            {
                // The first error is kept: an error can be replaced only by clearing it to None,
                // and None can always be written.
                if (this.error == CommunicationError.None || value == CommunicationError.None)
                {
                    this.error = value;
                }
            }
        }
    }
}
