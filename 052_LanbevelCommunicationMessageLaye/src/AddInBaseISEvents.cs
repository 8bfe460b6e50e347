/*
 * Extends AddInBase with intercom-server events and with helpers that query a server through
 * MessageLayer: the CPU object and comment, the config processing state, the SIS version string
 * and software versions. Subclasses raise each event through a protected or public Fire method,
 * and subscribers run synchronously on the calling thread. When the message layer reports a
 * failure, the helpers copy its error into the inherited Error, which keeps the first error until
 * it is cleared, and some helpers then ask GetFurtherExecution whether to retry once. The file
 * also defines ISAndPassword, Passwd and ISVersionCheck, which pair a server number with an
 * optional password, hold a text or numeric password, and compare a CPU object's version against a
 * required one.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Utils.Security;
using log4net;


using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.Utils;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Basisklasse fuer alle AddIns
    /// </summary>
    public class AddInBaseISEvents : AddInBase, IAddInBaseISEvents
    {
        /// <summary>
        /// This logger belongs to this type. The private logger in AddInBase is not visible here,
        /// so log entries from these helpers carry this class name.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AddInBaseISEvents));


        /// <summary>
        /// GetSISVERObject strips this prefix from the version string it reads. The field is static
        /// and not readonly, so all instances share it.
        /// </summary>
        static string lanbevelSisPackage = "lanbevel-sis=";

        #region Events

        /// <summary>
        /// Each event is invoked only when it has a subscriber. The Fire wrappers for the
        /// restart-after-time, data-sent and finished events catch and log handler exceptions. The
        /// other wrappers let a handler's exception propagate to the caller.
        /// </summary>
        public event ISEventHandler OnISOk;
        public event ISEventHandler OnSetSisReceivingState;
        public event ISEventHandler OnISFiltered;
        public event ISEventHandler OnISExecute;

        public event ISFinishedEventHandler OnISFinished;
        public event ISProgressEventHandler OnISDataSended;
        public event ISEventHandler OnISFail;
        public event ISEventHandler OnISContinue; // Event, wenn IS nach Command wie Reset wieder hochfaehrt
        public event ISEventHandler OnISWarning;
        public event ISInfoEventHandler OnISInfo;
        public event ISProgressEventHandler OnISProgress;
        public event ISWaitForRestartEventHandler OnManagedRestartWaitForRestart;
        public event ISWaitForRestartEventHandler OnManagedRestartRestartAfterCertainTime;
        public event ISEventHandler OnManagedRestartWaitingForRestart;
        public event ISEventHandler OnManagedRestartConfigHasNotChanged;
        public event ISEventHandler OnManagedRestartConfigHasChanged;
        public event ISEventHandler OnManagedRestartConfigChangedWithoutRestart;
        public event ISEventHandler OnManagedRestartConfigChangedByClientRestart;
        public event ISEventHandler OnManagedRestartRestartCanceled;
        public event ISEventHandler OnManagedRestartRestarting;
        public event IsListEventHandler OnStartRestartForm;
        public event ISCommunicationReConnectEventHandler OnCommunicationReConnect;
        public event EventHandler OnDoRegisterEvents;
        public event ISEventHandler OnManagedRestartWaitForRestartInfo;

        /// <summary>
        /// Weiterleiten des Aufrufs vom Handler -> den eigentlichen Handler nicht exposen
        /// </summary>
        /// <param name="isNr"></param>
        protected void FireOnManagedRestartRestartCanceled(IISNr isNr)
        {
            // There is no try/catch here, so an exception thrown by a subscriber reaches the code
            // that fired the event.
            if (this.OnManagedRestartRestartCanceled != null)
            {
                this.OnManagedRestartRestartCanceled(isNr);
            }
        }

        /// <summary>
        /// Weiterleiten des Aufrufs vom Handler -> den eigentlichen Handler nicht exposen
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="counter"></param>
        protected void FireOnManagedRestartRestartAfterCertainTime(IISNr isNr, ushort counter)
        {
            // A failing handler is logged and swallowed, so the restart sequence that fires this
            // event continues.
            try
            {
                if (this.OnManagedRestartRestartAfterCertainTime != null)
                {
                    this.OnManagedRestartRestartAfterCertainTime(isNr, counter);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in method \"FireOnManagedRestartRestartAfterCertainTime\"!", ex);
            }
        }

        /// <summary>
        /// Weiterleiten des Aufrufs vom Handler -> den eigentlichen Handler nicht exposen
        /// </summary>
        public void FireOnDoRegisterEvents()
        {
            // This wrapper is public, unlike most others, so outside code can trigger it. It
            // passes this instance as the sender and a fresh EventArgs.
            if (this.OnDoRegisterEvents != null)
            {
                this.OnDoRegisterEvents(this, new EventArgs());
            }
        }

        /// <summary>
        /// Weiterleiten des Aufrufs vom Handler -> den eigentlichen Handler nicht exposen
        /// </summary>
        /// <param name="isNr"></param>
        protected void FireOnManagedRestartWaitForRestart(IISNr isNr, ushort counter)
        {
            if (this.OnManagedRestartWaitForRestart != null)
            {
                this.OnManagedRestartWaitForRestart(isNr, counter);
            }
        }

        /// <summary>
        /// Weiterleiten des Aufrufs vom Handler -> den eigentlichen Handler nicht exposen
        /// </summary>
        /// <param name="isNr"></param>
        protected void FireOnManagedRestartWaitingForResart(IISNr isNr)
        {
            // This method raises OnManagedRestartWaitingForRestart.
            if (this.OnManagedRestartWaitingForRestart != null)
            {
                this.OnManagedRestartWaitingForRestart(isNr);
            }
        }

        /// <summary>
        /// Weiterleiten des Aufrufs vom Handler -> den eigentlichen Handler nicht exposen
        /// </summary>
        /// <param name="isNr"></param>
        protected void FireOnManagedRestartWaitForRestartInfo(IISNr isNr)
        {
            if (this.OnManagedRestartWaitForRestartInfo != null)
            {
                this.OnManagedRestartWaitForRestartInfo(isNr);
            }
        }

        /// <summary>
        /// Weiterleiten des Aufrufs vom Handler -> den eigentlichen Handler nicht exposen
        /// </summary>
        /// <param name="isNr"></param>
        protected void FireOnManagedRestartConfigHasNotChanged(IISNr isNr)
        {
            if (this.OnManagedRestartConfigHasNotChanged != null)
            {
                this.OnManagedRestartConfigHasNotChanged(isNr);
            }
        }

        /// <summary>
        /// Weiterleiten des Aufrufs vom Handler -> den eigentlichen Handler nicht exposen
        /// </summary>
        /// <param name="isNr"></param>
        protected void FireOnManagedRestartConfigHasChanged(IISNr isNr)
        {
            if (this.OnManagedRestartConfigHasChanged != null)
            {
                this.OnManagedRestartConfigHasChanged(isNr);
            }
        }

        /// <summary>
        /// Weiterleiten des Aufrufs vom Handler -> den eigentlichen Handler nicht exposen
        /// </summary>
        /// <param name="isNr"></param>
        protected void FireOnManagedRestartConfigChangedWithoutRestart(IISNr isNr)
        {
            if (this.OnManagedRestartConfigChangedWithoutRestart != null)
            {
                this.OnManagedRestartConfigChangedWithoutRestart(isNr);
            }
        }

        /// <summary>
        /// Weiterleiten des Aufrufs vom Handler -> den eigentlichen Handler nicht exposen
        /// </summary>
        /// <param name="isNr"></param>
        protected void FireOnManagedRestartConfigChangedByClientRestart(IISNr isNr)
        {
            if (this.OnManagedRestartConfigChangedByClientRestart != null)
            {
                this.OnManagedRestartConfigChangedByClientRestart(isNr);
            }
        }

        /// <summary>
        /// Weiterleiten des Aufrufs vom Handler -> den eigentlichen Handler nicht exposen
        /// </summary>
        /// <param name="isNr"></param>
        protected void FireOnManagedRestartRestarting(IISNr isNr)
        {
            if (this.OnManagedRestartRestarting != null)
            {
                this.OnManagedRestartRestarting(isNr);
            }
        }

        /// <summary>
        /// The whole list is passed to the subscriber, and the subscriber receives that same IList
        /// instance.
        /// </summary>
        protected void FireOnStartRestartingForm(IList<IISNr> allIsToRestartInRestartForm)
        {
            if (this.OnStartRestartForm != null)
            {
                this.OnStartRestartForm(allIsToRestartInRestartForm);
            }
        }

        /// <summary>
        /// The subscriber's response is returned to the caller. StartAndReadISInfo calls this
        /// method but ignores the result.
        /// </summary>
        protected CommunicationErrorResponse FireOnISConnectionReconnect(IISNr isNr)
        {
            if (this.OnCommunicationReConnect != null)
            {
                return this.OnCommunicationReConnect(isNr);
            }

            // SISDemoMode
            return CommunicationErrorResponse.InitConnection;
        }

        /// <summary>
        /// Weiterleiten des Aufrufs vom Handler -> den eigentlichen Handler nicht exposen
        /// </summary>
        /// <param name="isNr"></param>
        protected void FireOnISOk(IISNr isNr)
        {
            if (this.OnISOk != null)
            {
                this.OnISOk(isNr);
            }
        }

        /// <summary>
        /// This method has no braces but behaves like the other wrappers: it invokes the event only
        /// when it has a subscriber.
        /// </summary>
        protected void FireOnSetSisReceivingState(IISNr isNr)
        {
            if (this.OnSetSisReceivingState != null)
                this.OnSetSisReceivingState(isNr);
        }

        protected void FireOnISFiltered(IISNr isNr)
        {
            if (this.OnISFiltered != null)
            {
                this.OnISFiltered(isNr);
            }
        }

        /// <summary>
        /// Weiterleiten des Aufrufs vom Handler -> den eigentlichen Handler nicht exposen
        /// </summary>
        /// <param name="isNr"></param>
        protected void FireOnISExecute(IISNr isNr)
        {
            if (this.OnISExecute != null)
            {
                this.OnISExecute(isNr);
            }
        }

        /// <summary>
        /// This is public, unlike the other IS wrappers, so code outside the class hierarchy can
        /// report progress for a server.
        /// </summary>
        public void FireOnISProgress(IISNr isNr, byte value)
        {
            if (this.OnISProgress != null)
            {
                this.OnISProgress(isNr, value);
            }
        }

        /// <summary>
        /// Weiterleiten des Aufrufs vom Handler -> den eigentlichen Handler nicht exposen
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="blockNr"></param>
        /// <param name="versInfos"></param>
        protected void FireOnISInfo(IISNr isNr, IBlockNr blockNr, IList<IVersionInfo> versInfos, IComment comment)
        {
            if (this.OnISInfo != null)
            {
                this.OnISInfo(isNr, blockNr, versInfos, comment);
            }
        }

        /// <summary>
        /// Weiterleiten des Aufrufs vom Handler -> den eigentlichen Handler nicht exposen
        /// </summary>
        /// <param name="isNr"></param>
        protected void FireOnISContinue(IISNr isNr)
        {
            if (this.OnISContinue != null)
            {
                this.OnISContinue(isNr);
            }
        }

        /// <summary>
        /// Weiterleiten des Aufrufs vom Handler -> den eigentlichen Handler nicht exposen
        /// </summary>
        /// <param name="isNr"></param>
        protected void FireOnISWarning(IISNr isNr)
        {
            if (this.OnISWarning != null)
            {
                this.OnISWarning(isNr);
            }
        }

        /// <summary>
        /// Exceptions from subscribers are logged and swallowed, so reporting send progress cannot
        /// abort the transfer that reports it.
        /// </summary>
        protected void FireOnISDataSended(IISNr isNr, byte percentISFinished)
        {
            try
            {
                if (this.OnISDataSended != null)
                {
                    this.OnISDataSended(isNr, percentISFinished);
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in method \"FireOnISDataSended\"!", ex);
            }
        }

        /// <summary>
        /// This is the shortest overload. It reports 0 percent, no restart, no progress value,
        /// config state Init and no manual restart.
        /// </summary>
        protected void FireOnISFinished(IISNr isNr)
        {
            try
            {
                // Every FireOnISFinished overload passes down to the nine-parameter form, and each
                // level has its own try/catch. In practice only the innermost one can catch a
                // handler exception, because the outer ones see no throw.
                this.FireOnISFinished(isNr, 0, false, false, false, ManagedRestartConfigState.Init, false);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in method \"FireOnISFinished 1\"!", ex);
            }
        }

        protected void FireOnISFinished(IISNr isNr, byte percentISFinished, bool isManualRestart)
        {
            try
            {
                // This overload is the same as the first one, but it passes the caller's
                // percentage and the manual-restart flag through.
                this.FireOnISFinished(isNr, percentISFinished, false, false, false, ManagedRestartConfigState.Init, isManualRestart);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in methode \"FireOnISFinished 2\"!", ex);
            }
        }

        protected void FireOnISFinished(IISNr isNr, byte percentISFinished)
        {
            try
            {
                // This two-argument form marks both restartNeeded and progressValue as true. This
                // differs from the single-argument form, which leaves both false.
                this.FireOnISFinished(isNr, percentISFinished, true, true, false, ManagedRestartConfigState.Init, false);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in methode \"FireOnISFinished 3\"!", ex);
            }
        }

        protected void FireOnISFinished(IISNr isNr, byte percentISFinished, bool restartNeeded, bool restartNeededValidatedByManagedRestart, ManagedRestartConfigState configState)
        {
            try
            {
                // This overload has no progressValue parameter and passes false for it. The
                // caller's validation flag and config state are forwarded.
                this.FireOnISFinished(isNr, percentISFinished, restartNeeded, false, restartNeededValidatedByManagedRestart, configState, false);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in methode \"FireOnISFinished 4\"!", ex);
            }
        }

        protected void FireOnISFinished(IISNr isNr, byte percentISFinished, bool restartNeeded, bool progressValue, bool restartNeededValidatedByManagedRestart, ManagedRestartConfigState configState, bool isManualRestart)
        {
            try
            {
                // This overload supplies safeMode 1. It then relies on the final overload's
                // defaults, which set connectedISType to 0.
                this.FireOnISFinished(isNr, percentISFinished, restartNeeded, progressValue, 1, restartNeededValidatedByManagedRestart, configState, isManualRestart);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in methode \"FireOnISFinished 5\"!", ex);
            }
        }

        protected void FireOnISFinished(IISNr isNr, byte percentISFinished, bool restartNeeded, bool progressValue, ushort safeMode, bool restartNeededValidatedByManagedRestart,
            ManagedRestartConfigState configState, bool isManualRestart = false, byte connectedISType = 0)
        {
            try
            {
                // This is the only overload that touches the event. Parameters not given by the
                // caller default to isManualRestart false and connectedISType 0.
                if (this.OnISFinished != null)
                {
                    this.OnISFinished(isNr, percentISFinished, restartNeeded, progressValue, safeMode, restartNeededValidatedByManagedRestart, configState, isManualRestart, connectedISType);
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in methode \"FireOnISFinished 6\"!", ex);
            }
        }

        /// <summary>
        /// Weiterleiten des Aufrufs vom Handler -> den eigentlichen Handler nicht exposen
        /// </summary>
        /// <param name="isNr"></param>
        protected void FireOnISFail(IISNr isNr)
        {
            if (this.OnISFail != null)
            {
                this.OnISFail(isNr);
            }
        }

        /// <summary>
        /// Erweiterung des bisherigen Timeouts fuer IS-Events:
        /// Hat  man einen Abbruch erkannt -> Fehlerereignis feuern
        /// </summary>
        /// <param name="millisecondsTimeout"></param>
        /// <param name="isNrFailed">falls ein Fehlerereignis gefeuert werden soll ohne das es der Abbruch war(isErrorEvent=true) wird es hier gefeuert</param>
        /// <returns></returns>
        protected bool HasBeenCanceled(int millisecondsTimeout, IISNr isNrFailed)
        {
            // The wait may block for up to millisecondsTimeout on the cancel event. A successful
            // wait consumes the auto-reset signal.
            if (this.HasBeenCanceled(millisecondsTimeout))
            {
                // OnISFail is fired only on this path, when the wait itself detects the cancel,
                // and only when a server number was given.
                if (isNrFailed != null)
                {
                    this.FireOnISFail(isNrFailed);
                }

                return true;
            }

            // If the timed check finds nothing, the Canceled property polls the event once more
            // without waiting and caches a positive result. No fail event is fired on this path.
            return this.Canceled;
        }

        /// <summary>
        /// configState alle Statusmeldungen auslesen und zurueckschicken, Maske wird geloescht
        /// </summary>
        /// <param name="isNr"></param>
        /// <returns></returns>
        protected ManagedRestartConfigState GetConfigStateClearMask(IISNr isNr)
        {
            try
            {
                // The second argument is 0 here. ClearConfigStateMask makes the same call with
                // 0xFFFF.
                IDataReceived receivedData = this.MessageLayer.ISMessages.ConfigProcessingState(isNr, 0);

                // When the reply is null or empty, the message layer's error is copied into Error,
                // which only takes effect if no error is stored yet. The method then returns
                // ErrorProcessingComRestartMessage instead of a state.
                if (receivedData == null || receivedData.MessageCount() == 0)
                {
                    Logger.Error("IsSend.GetConfigStateClearMask: receivedData is null or no response was reveived!");
                    this.Error = this.MessageLayer.ISMessages.Error;
                    return ManagedRestartConfigState.ErrorProcessingComRestartMessage;
                }

                Logger.Debug("ConfigStateClearMask data received");
                // Only the first message of the reply is examined, and it is cast to a byte array.
                byte[] data = (byte[])receivedData.Messages[0];

                //Over all length of message negative Byte (Error) - oder nicht
                if (data.Length < 6)
                {
                    // Replies shorter than 6 bytes are rejected, even though only the first two
                    // bytes are read after this point.
                    return ManagedRestartConfigState.ErrorProcessingComRestartMessage;
                }

                // The bytes are swapped before conversion, so on a little-endian host the first
                // received byte becomes the high byte. For example, data[0]=0x01 and data[1]=0x02
                // give 0x0102.
                ushort state = BitConverter.ToUInt16(new byte[] { data[1], data[0] }, 0);

                // Keine Aenderung in der Konfiguration
                if (state == 0)
                {
                    Logger.Debug("Config has not changed in IS: " + isNr);
                    return ManagedRestartConfigState.ConfigHasNotChanged;
                }

                // Aenderungen innerhalb der Konfiguration die nur ueber ein Restart uebernommen werden koennen
                if ((state & (ushort)ManagedRestartConfigState.RestartNeeded) == (ushort)ManagedRestartConfigState.RestartNeeded)
                {
                    // This check comes before the NoRestartNeeded check, so a state that has both
                    // flag bits set is reported as RestartNeeded.
                    Logger.Debug("Configuration change is only possible through restart of IS: " + isNr);
                    return ManagedRestartConfigState.RestartNeeded;
                }

                // Aenderungen innerhalb der Konfiguration die ohne ein Restart uebernommen werden koennen
                if ((state & (ushort)ManagedRestartConfigState.NoRestartNeeded) == (ushort)ManagedRestartConfigState.NoRestartNeeded)
                {
                    // This is reached only when the RestartNeeded bits are not all set. Any other
                    // bits in the state are ignored here.
                    Logger.Debug("Configuration changed without restart of IS: " + isNr);
                    return ManagedRestartConfigState.NoRestartNeeded;
                }

                // Client selber wird neugestartet, dann geht Verbindung verloren und Test muss wiederholt werden
                if (state == (ushort)ManagedRestartConfigState.ConfigChangedByClientRestart)
                {
                    // This is an exact equality test, not a mask test. It matches only when
                    // neither flag above was set and the state holds no other bits.
                    Logger.Debug("Configuration changed by restart of client in IS: " + isNr);
                    return ManagedRestartConfigState.ConfigChangedByClientRestart;
                }
                else
                {
                    Logger.Debug("UNKNOWN config state: 0x" + state + " received from IS: " + isNr);
                    // Any other nonzero state ends as Init, which is the same result the exception
                    // path gives.
                    return ManagedRestartConfigState.Init;
                }
            }
            catch (System.Exception ex)
            {
                // A missing MessageLayer or ISMessages also ends here, because neither is
                // null-checked before use. The result is then Init.
                Logger.Error("Exception in AddInBaseISEvents.GetConfigStateClearMask!", ex);
            }

            return ManagedRestartConfigState.Init;
        }

        /// <summary>
        /// configState auslesen und zurueckschicken, Maske wird geloescht
        /// </summary>
        /// <param name="isNr"></param>
        /// <returns></returns>
        protected bool ClearConfigStateMask(IISNr isNr)
        {
            try
            {
                // Only a null reply counts as failure here. Unlike GetConfigStateClearMask, an
                // empty reply counts as success.
                if (this.MessageLayer.ISMessages.ConfigProcessingState(isNr, 0xFFFF) == null)
                {
                    Logger.Error("AddInBaseISEvents.ClearConfigStateMask: receivedData is null!");
                    this.Error = this.MessageLayer.ISMessages.Error;
                    return false;
                }

                return true;
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in AddInBaseISEvents.ClearConfigStateMask!", ex);
            }

            return false;
        }

        protected bool StartAndReadISInfo(IISNr isNr)
        {
            ICPUObject cpuObject = null;
            // Both short overloads discard the out values and call down to the full form with
            // fireInfoEvent set to true.
            return this.StartAndReadISInfo(isNr, out cpuObject);
        }

        protected bool StartAndReadISInfo(IISNr isNr, out ICPUObject cpuObject)
        {
            IComment comment;
            return StartAndReadISInfo(isNr, out cpuObject, out comment);
        }

        protected IDataReceived GetSpecificSisObject(IISNr isNr, uint masterId, DataLineTag tag, byte address, byte intercomServerNo)
        {
            // A missing layer gives null without touching Error, so callers cannot tell it apart
            // from a failed query by Error alone.
            if (this.MessageLayer == null || this.MessageLayer.SisMsgs == null)
            {
                return null;
            }

            try
            {
                // Any exception from the SIS message call is logged and turned into null. Error is
                // not set in that case.
                return this.MessageLayer.SisMsgs.GetSpecificSisObject(isNr, masterId, tag, address, intercomServerNo);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in AddInBaseISEvents.GetSpecificSisObject!", ex);
            }

            return null;
        }

        protected string GetSISVERObject(IISNr isNr, uint masterId)
        {
            // The empty string is the result whenever the layer is missing, the reply is null or
            // too short, or parsing throws.
            string sisVer = string.Empty;
            if (this.MessageLayer == null || this.MessageLayer.SisMsgs == null)
            {
                return sisVer;
            }
            try
            {
                // This is the same query as GetSpecificSisObject, fixed to the SISVersion tag,
                // address 0 and server number 1.
                var sisResult = this.MessageLayer.SisMsgs.GetSpecificSisObject(isNr, masterId, DataLineTag.SISVersion, 0, 1);
                if (sisResult != null)
                {
                    // The packet structure is defined bei Link-SIS package
                    // The package starts with the 6 byte master id and ends with the two byte \r\n
                    var packageBytes = (byte[])sisResult.Messages[0];
                    var specificObjectString = sisResult.MessageToString(packageBytes);
                    // Replies shorter than 28 characters are skipped and leave sisVer empty.
                    if (specificObjectString != null && specificObjectString.Length >= 28)
                    {
                        // Together with the next statement, this trims 8 characters. For example,
                        // a 40-character reply becomes 34 and then 32, and reading starts at
                        // character 26 of the trimmed text.
                        specificObjectString = specificObjectString.Substring(6);
                        specificObjectString = specificObjectString.Substring(
                            0, specificObjectString.Length - 2);

                        int startCharOffset = 26;
                        // The offset is passed by ref, so ReadString may advance it. Its final
                        // value is not used afterwards.
                        sisVer = LineReader.ReadString(specificObjectString, ref startCharOffset);

                        // The null check matters because ReadString's result may be null. For
                        // example, "lanbevel-sis=abc" becomes "abc", and text without the prefix
                        // is returned unchanged.
                        if (sisVer != null && sisVer.StartsWith(lanbevelSisPackage))
                        {
                            sisVer = sisVer.Substring(lanbevelSisPackage.Length);
                        }
                    }
                }
                return sisVer;
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in method \"AddInBaseISEvents.GetSISVERObject\"!", ex);
            }
            return sisVer;
        }

        protected bool StartAndReadISInfo(IISNr isNr, out ICPUObject cpuObject, out IComment comment)
        {
            return this.StartAndReadISInfo(isNr, out cpuObject, out comment, true);
        }

        /// <summary>
        /// Die <see cref="ICPUObject"/>/'ISBlock' abfragen und parsen.
        /// </summary>
        /// <param name="fireInfoEvent">Soll das InfoEvent gefeuert werden?</param>
        /// <returns></returns>
        protected bool StartAndReadISInfo(IISNr isNr, out ICPUObject cpuObject, out IComment comment, bool fireInfoEvent)
        {
            // The out values are cleared first, so every failure path, including the exception
            // path, leaves them null.
            cpuObject = null;
            comment = null;

            if (this.MessageLayer == null || this.MessageLayer.ISMessages == null)
            {
                return false;
            }

            try
            {
                // OnISExecute fires before any request is sent, so listeners see the start even
                // when the read then fails.
                this.FireOnISExecute(isNr);

                cpuObject = this.MessageLayer.ISMessages.GetCPUObject(isNr);
                if (cpuObject == null)
                {
                    // The reconnect response is ignored. The call only gives a subscriber the
                    // chance to reconnect before the single second GetCPUObject attempt.
                    this.FireOnISConnectionReconnect(isNr);
                    cpuObject = this.MessageLayer.ISMessages.GetCPUObject(isNr);
                    if (cpuObject == null)
                    {
                        this.Error = this.MessageLayer.ISMessages.Error;
                    }
                }

                // Error keeps its first value until it is cleared. An error left over from an
                // earlier step therefore also skips the comment read and makes this method fail.
                if (this.Error == CommunicationError.None)
                {
                    comment = this.MessageLayer.ISMessages.GetComment(isNr);
                    if (comment == null)
                    {
                        // Error wird von MessageLayer geholt
                        this.Error = this.MessageLayer.ISMessages.Error;
                    }
                }

                if (this.Error != CommunicationError.None)
                {
                    // OnISFail is fired once for any failure in this method, and it fires before
                    // the failure is logged.
                    this.FireOnISFail(isNr);
                    // The X2 format writes the server number as at least two uppercase hexadecimal
                    // digits.
                    Logger.ErrorFormat("Read intercom server info failed for intercom server {0:X2}.", isNr.Number);
                    return false;
                }

                // This requires cpuObject to hold at least one IS block. Otherwise the index
                // exception is logged and the method returns false without firing OnISFail.
                if (fireInfoEvent && cpuObject != null)
                    this.FireOnISInfo(isNr, cpuObject.ISBlocks[0], cpuObject.VersionInfos, comment);

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in AddInBaseISEvents.StartAndReadISInfo.", ex);
                return false;
            }
        }

        /// <summary>
        /// Holt softwareversion des Client - behandelt Error und FurtherExecution
        /// tagFrom und tagTo sind bei extended Clients immer 0x20 bis 0x3F sonst von info abhaengig
        /// </summary>
        /// <param name="isNr"></param>
        /// <returns></returns>
        protected IVersionInfos GetSoftwareVersion(IISNr isNr, IAddress address, IISNr connectedISNr, DeviceTypes deviceType, byte tag, bool extendedClient)
        {
            byte tagFrom;
            byte tagTo;
            // 0x20 tag needed here because of extended client
            if (deviceType == DeviceTypes.ExtendedClient)
            {
                // Extended clients always use the fixed range 0x20 to 0x3F, whatever tag the
                // caller passed.
                tagFrom = 0x20;
                tagTo = 0x3F;
            }
            else
            {
                tagFrom = tag;
                tagTo = tag;
            }
            // Because tagFrom and tagTo are bytes, this call resolves to the private overload,
            // which stores the message layer's error when it gets null.
            IVersionInfos info = this.GetSoftwareVersion(isNr, address, tagFrom, tagTo, deviceType, extendedClient);

            if (info == null)
            {
                // This is the two-argument form with cancelBreaksAll set to true, and it clears
                // the stored error. On the first NoConnectionToTarget, the OnCommunicationError
                // subscriber decides the outcome: any answer other than BreakAll or BreakCurrent
                // leads to one repeat. That second result is returned unchanged, even if it is
                // null.
                if (this.GetFurtherExecution(connectedISNr, true) == FurtherExecution.RepeatLastFunction)
                    return this.GetSoftwareVersion(isNr, address, tagFrom, tagTo, deviceType, extendedClient);
            }

            return info;
        }

        /// <summary>
        /// Holt softwareversion des Client - behandelt Error und FurtherExecution
        /// </summary>
        /// <param name="isNr"></param>
        /// <returns></returns>
        IVersionInfos GetSoftwareVersion(IISNr isNr, IAddress address, byte tagFrom, byte tagTo, DeviceTypes deviceType, bool extendedClient)
        {
            // This calls the message layer with no null check on MessageLayer. Unlike the helpers
            // above, it has no try/catch.
            IVersionInfos info = this.MessageLayer.ISMessages.GetSoftwareVersion(isNr, address, tagFrom, tagTo, deviceType, extendedClient);
            if (info == null)
                this.Error = this.MessageLayer.ISMessages.Error;

            return info;
        }
        #endregion Events
    }

    /// <summary>
    /// Kombination aus IS-Nr und optionalem Passwd
    /// Passwd nur bei CP-SX-U5-Box verfuegbar
    /// </summary>
    public class ISAndPassword : IISPasswd
    {
        /// <summary>
        /// The number is fixed at construction, while the password can be replaced later through
        /// the property.
        /// </summary>
        readonly IISNr isNr;

        IPasswd passwd;

        public ISAndPassword(IISNr isNr)
        {
            this.isNr = isNr;
            // The password is null after this constructor, so IsEmpty reports true until a
            // password is set.
            this.passwd = null;
        }

        public ISAndPassword(IISNr isNr, IPasswd passwd)
        {
            this.isNr = isNr;
            this.passwd = passwd;
        }

        /// <summary>
        /// Current Index within ISCollection/configuration.
        /// </summary>
        public UInt32 ISSerialNo { get; set; }

        /// <summary>
        /// Nr der IS
        /// </summary>
        public IISNr Number
        {
            get { return this.isNr; }
        }

        /// <summary>
        /// Passwd der IS
        /// </summary>
        public IPasswd Password
        {
            get
            {
                return this.passwd;
            }
            set
            {
                this.passwd = value;
            }
        }

        /// <summary>
        /// This returns true both when no password object exists and when the object itself reports
        /// empty.
        /// </summary>
        public bool IsEmpty()
        {
            if (this.passwd == null)
                return true;

            return this.passwd.IsEmpty();
        }
    }


    /// <summary>
    /// Kapseln des Wanregionpasswords
    /// </summary>
    public class Passwd : IPasswd
    {
        /// <summary>
        /// Each constructor sets only one of these two fields. A text password leaves the numeric
        /// value at 0, and a numeric password leaves the text null.
        /// </summary>
        private string passwd;
        private ushort passwdUInt;

        public Passwd(string passwd)
        {
            this.passwd = passwd;
        }

        public Passwd(ushort passwd)
        {
            this.passwdUInt = passwd;
        }

        /// <summary>
        /// A nonzero numeric value always counts as present. Otherwise only a null or empty text
        /// makes the password empty, so new Passwd((ushort)0) and new Passwd("") are both empty.
        /// </summary>
        public bool IsEmpty()
        {
            if (this.passwdUInt != 0)
                return false;

            return string.IsNullOrEmpty(this.passwd);
        }

        public string Password
        {
            get
            {
                return this.passwd;
            }
        }

        public ushort PasswordAsUInt
        {
            get
            {
                return this.passwdUInt;
            }
        }
    }


    // abfrage ob IS in benötigter Version vorhanden. z.B. für Bank notausloesender Kanal
    public static class ISVersionCheck
    {
        public static bool Check(ICPUObject cpuObject, byte generation, byte major, byte minor, VersionCheckOption versionCheckOption)
        {
            // Nur bei nicht null die Versionsabfrage machen sonst wird hier false returned und wird diesbezüglich nicht geprüft
            if (cpuObject == null || cpuObject.SoftwareVersion == null)
                return false;

            // The required version is built from the three parts. The comparison is then delegated
            // to ISVersion.Compare, whose behavior depends on versionCheckOption.
            var requiredVersion = new ISVersionInfo(generation, major, minor);

            return ISVersion.Compare(cpuObject.SoftwareVersion, requiredVersion, versionCheckOption);
        }
    }
}
