/*
 * Builds hex-text request frames for reading and clearing an intercom server's event log, runs the
 * read and clear exchanges, and handles status text, progress, tab icons and the save-all and
 * close-all commands of the main form. Each request builder formats the server byte and a command
 * code into a string and also stores a reply pattern on eventLogHandler, and each caller builds a
 * request just before sending it, so the stored pattern belongs to the latest request. The read
 * and clear loops send a request, block for up to two seconds on eventLogHandler.CommandReceived,
 * and then read ReceivedLogId, LogMessages or LogIdOfFirstItem from that shared handler. Legacy
 * systems tag requests with a random byte; other systems use the log event class byte, and their
 * clear and password requests add a digest over password hashes, a random 8-byte value and
 * EventLogCommon.EventLogSecret. Status and progress reach the event log form only through the
 * Fire... calls.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;

using Lanbevel.Utils;
using Lanbevel.ComLog.Properties;
using Lanbevel.ComLog.EventLog;
using Lanbevel.ComLog.Scripting;

using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Controls;
using DevExpress.XtraEditors;

using log4net;

namespace Lanbevel.ComLog {
    public partial class FormMain : DevExpress.XtraEditors.XtraForm {
        #region private methods
        /// <summary>
        /// Builds the status request from the server byte, the literal A800 and 24, the caller's
        /// random byte and the class byte; the command text is the same for legacy and other
        /// systems, and only the stored reply pattern differs. Returns String.Empty if formatting
        /// throws, which callers treat as "do not send".
        /// </summary>
        private string GetMessageToRequestMemoryStatus(byte curRand) {
            byte ownIntercomServer = eventLogHandler.IntercomServer;
            try {
                string commandToSent = String.Format("{0}A800{1}{2}{3}", ownIntercomServer.ToString("X2"), "24", curRand.ToString("X2"), ((byte)eventLogHandler.LogEventClass).ToString("X2"));
                if (eventLogHandler.IsLegacySystem) {
                    // Legacy replies are matched on the echoed code 24 plus the random byte, so a
                    // new random value per request keeps replies to earlier requests from
                    // matching.
                    eventLogHandler.ReceiveCommandPattern = String.Format("(..)B8(..){0}{1}*", "24", curRand.ToString("X2"));
                }
                else {
                    // Non-legacy replies are matched on code 28 plus the class byte instead of the
                    // random byte.
                    eventLogHandler.ReceiveCommandPattern = String.Format("(..)B8(..){0}{1}*", "28", ((byte)eventLogHandler.LogEventClass).ToString("X2"));
                }
                return commandToSent;
            } catch(Exception ex) {
                Logger.Error("Exception in method \"GetMessageDorRequestLogIdFrom\": " + ex);
            }
            return String.Empty;
        }
        /// <summary>
        /// Builds the request that asks for the log id at a time given in seconds; the time is
        /// written as eight hex digits. Example: server 0x05, rand 0x3C, 3600 seconds on a legacy
        /// system gives "05A800253C00000E1000".
        /// </summary>
        private string GetMessageToRequestLogIdFrom(uint timeInSeconds, byte curRand) {
            byte ownIntercomServer = eventLogHandler.IntercomServer;
            try {
                string commandToSent = String.Empty;
                if (eventLogHandler.IsLegacySystem) {
                    commandToSent = String.Format("{0}A800{1}{2}{3}00", ownIntercomServer.ToString("X2"), "25", curRand.ToString("X2"), timeInSeconds.ToString("X8"));
                    eventLogHandler.ReceiveCommandPattern = String.Format("(..)B8(..){0}{1}*", "25", curRand.ToString("X2"));
                } else {
                    // Non-legacy frames use code 29 and carry the class byte where legacy frames
                    // carry the random byte; the trailing 00 is the one field that differs from
                    // GetMessageToRequestLogIdUntil.
                    commandToSent = String.Format("{0}A800{1}{2}{3}00", ownIntercomServer.ToString("X2"), "29", ((byte)eventLogHandler.LogEventClass).ToString("X2"), timeInSeconds.ToString("X8"));
                    eventLogHandler.ReceiveCommandPattern = String.Format("(..)B8(..){0}{1}*", "29", ((byte)eventLogHandler.LogEventClass).ToString("X2"));
                }
                return commandToSent;
            } catch(Exception ex) {
                Logger.Error("Exception in method \"GetMessageDorRequestLogIdFrom\": " + ex);
            }
            return String.Empty;
        }
        /// <summary>
        /// Same frame layout as GetMessageToRequestLogIdFrom. For legacy systems the two methods
        /// produce identical text; for other systems only the last byte differs.
        /// </summary>
        private string GetMessageToRequestLogIdUntil(uint timeInSecondsUntil, byte curRand) {
            byte ownIntercomServer = eventLogHandler.IntercomServer;
            try {
                string commandToSent = String.Empty;
                if (eventLogHandler.IsLegacySystem) {
                    commandToSent = String.Format("{0}A800{1}{2}{3}00", ownIntercomServer.ToString("X2"), "25", curRand.ToString("X2"), timeInSecondsUntil.ToString("X8"));
                    eventLogHandler.ReceiveCommandPattern = String.Format("(..)B8(..){0}{1}*", "25", curRand.ToString("X2"));
                } else {
                    // FF in the last position, instead of the 00 sent by the "from" variant, is
                    // the only difference between the two non-legacy requests.
                    commandToSent = String.Format("{0}A800{1}{2}{3}FF", ownIntercomServer.ToString("X2"), "29", ((byte)eventLogHandler.LogEventClass).ToString("X2"), timeInSecondsUntil.ToString("X8"));
                    eventLogHandler.ReceiveCommandPattern = String.Format("(..)B8(..){0}{1}*", "29", ((byte)eventLogHandler.LogEventClass).ToString("X2"));
                }
                return commandToSent;
            } catch(Exception ex) {
                Logger.Error("Exception in method \"GetMessageDorRequestLogIdFrom\": " + ex);
            }
            return String.Empty;
        }
        /// <summary>
        /// Builds the clear request up to deleteUntilId. On legacy systems deleteUntilId and pwd
        /// are not used and a fixed id field is sent.
        /// </summary>
        private string GetMessageToRequestClearEventLog(uint deleteUntilId, byte curRand, string pwd) {
            try {
                byte ownIntercomServer = eventLogHandler.IntercomServer;
                string commandToSent = String.Empty;
                if (eventLogHandler.IsLegacySystem) {
                    commandToSent = String.Format("{0}A800{1}{2}FFFFFFFE", ownIntercomServer.ToString("X2"), "27", curRand.ToString("X2"));
                    eventLogHandler.ReceiveCommandPattern = String.Format("(..)B8(..){0}{1}*", "27", curRand.ToString("X2"));
                } else {
                    // A fresh random value is drawn on every call, so each repeated clear request
                    // in ClearEventLogWorkerThread carries a different random field and digest
                    // even though the id and password stay the same.
                    byte[] random64 = EventLogUtils.CreateRandom64();
                    int hashValueOfPwd = GetHashValue(pwd);
                    // The digest covers the password hash, the target id and the same random bytes
                    // that are sent in the clear, so the frame carries both the random field and
                    // its digest.
                    byte[] md5Hash = CalculateMD5HashForClearEventLog(random64, (uint)hashValueOfPwd, deleteUntilId);
                    // BitConverter.ToString gives "AA-BB-..."; removing the dashes leaves two
                    // uppercase hex digits per byte in array order.
                    string random64AsString = BitConverter.ToString(random64);
                    random64AsString = random64AsString.Replace("-", String.Empty);
                    string hashAsString = BitConverter.ToString(md5Hash);
                    hashAsString = hashAsString.Replace("-", String.Empty);
                    // Frame layout: server byte, A800, 2B, class byte, target id as eight hex
                    // digits, random field, digest.
                    commandToSent = String.Format("{0}A800{1}{2}{3}{4}{5}", ownIntercomServer.ToString("X2"), "2B", ((byte)eventLogHandler.LogEventClass).ToString("X2"), deleteUntilId.ToString("X8"), random64AsString, hashAsString);
                    // The reply pattern for this request is built with code 28 and the class byte,
                    // not the 2B that was sent.
                    eventLogHandler.ReceiveCommandPattern = String.Format("(..)B8(..){0}{1}*", "28", ((byte)eventLogHandler.LogEventClass).ToString("X2"));
                }
                return commandToSent;
            } catch(Exception ex) {
                Logger.Error("Exception in method \"GetMessageDorRequestLogIdFrom\": " + ex);
            }
            return String.Empty;
        }
        /// <summary>
        /// Builds the password change request. The digest is keyed by the old password hash and
        /// binds the new password hash in place of a log id. Only the non-legacy layout with the
        /// class byte exists here.
        /// </summary>
        private string GetMessageToSetNewPassword(string oldPassword, string newPassword) {
            try {
                byte ownIntercomServer = eventLogHandler.IntercomServer;
                byte[] random64 = EventLogUtils.CreateRandom64();
                int hashValueOfOldPwd = GetHashValue(oldPassword);
                int hashValueOfNewPwd = GetHashValue(newPassword);
                // The helper built for clearing is reused; the new password hash fills the 4-byte
                // request value slot of the digest input.
                byte[] md5Hash = CalculateMD5HashForClearEventLog(random64, (uint)hashValueOfOldPwd, (uint)hashValueOfNewPwd);
                byte[] wordValueOfHashValueOfNewPwd = BitConverter.GetBytes(hashValueOfNewPwd);
                // BitConverter gives host byte order; the reversal puts the most significant byte
                // first, so the hex text matches the big-endian order used inside the digest.
                // Example: 0x01020304 becomes "01020304".
                if (BitConverter.IsLittleEndian) {
                    Array.Reverse(wordValueOfHashValueOfNewPwd);
                }
                string wordValueOfHashValueOfNewPwdAsString = BitConverter.ToString(wordValueOfHashValueOfNewPwd);
                wordValueOfHashValueOfNewPwdAsString = wordValueOfHashValueOfNewPwdAsString.Replace("-", String.Empty);
                string random64AsString = BitConverter.ToString(random64);
                random64AsString = random64AsString.Replace("-", String.Empty);
                string hashAsString = BitConverter.ToString(md5Hash);
                hashAsString = hashAsString.Replace("-", String.Empty);
                string commandToSent = String.Format("{0}A800{1}{2}{3}{4}{5}", ownIntercomServer.ToString("X2"), "2C", ((byte)eventLogHandler.LogEventClass).ToString("X2"), wordValueOfHashValueOfNewPwdAsString, random64AsString, hashAsString);
                eventLogHandler.ReceiveCommandPattern = String.Format("(..)B8(..){0}{1}*", "2C", ((byte)eventLogHandler.LogEventClass).ToString("X2"));
                return commandToSent;
            } catch(Exception ex) {
                Logger.Error("Exception in method \"GetMessageDorRequestLogIdFrom\": " + ex);
            }
            return String.Empty;
        }
        /// <summary>
        /// Reads log messages from fromLogId up to untilLogId, stopping after
        /// numbersOfMessageToReceive messages in total. Returns false on cancellation, on an empty
        /// request or on an exception; it returns true on normal completion and also after a
        /// missing reply or a reply that does not advance the id.
        /// </summary>
        private bool ReadLogMessages(Random rand, uint numbersOfMessageToReceive, uint fromLogId, uint untilLogId) {
            byte ownIntercomServer = eventLogHandler.IntercomServer;
            try {
                do {
                    // Cancellation is checked once per request round, not per message, and both
                    // flags are reset so that the next action does not start cancelled.
                    if(ActiveDataForm.ProgressCancelled || CancelCurrentAction) {
                        if(eventLogHandler.IsLegacySystem) {
                            DisplayInfo("Reading Event log cancelled!");
                        } else {
                            DisplayInfo(eventLogHandler.LogEventClass == LogEventClasses.SystemClass ? "Reading System events cancelled!" : "Reading ICX events cancelled!");
                        }
                        CancelCurrentAction = false;
                        ActiveDataForm.ProgressCancelled = false;                        
                        return false;
                    }
                    // A new random byte per round gives each legacy request a distinct reply
                    // pattern.
                    byte curRand = (byte)rand.Next(256);
                    string commandToSent = ReadLogData(fromLogId, curRand);
                    if(commandToSent == String.Empty) {
                        return false;
                    }
                    // This guard also keeps the unsigned subtraction below from wrapping around.
                    // Example: from 10 and until 14 allow at most 5 messages this round.
                    if(fromLogId <= untilLogId) {
                        uint possibleNumberOfMsgToReceive = untilLogId - fromLogId + 1;
                        SendCommand(commandToSent, true);
                        if(eventLogHandler.CommandReceived.WaitOne(2000)) {
                            // The handler's ReceivedLogId must be past fromLogId for the read to
                            // advance. An equal or lower id ends the loop, so a reply without
                            // progress cannot cause an endless loop.
                            if(fromLogId < eventLogHandler.ReceivedLogId) {
                                if(fromLogId != eventLogHandler.ReceivedLogId) {
                                    fromLogId = eventLogHandler.ReceivedLogId;
                                } else {
                                    DisplayInfo("No log message found!", false, true);
                                    break;
                                }
                                // A null list and an empty list both set EndReadingEventLog; only
                                // the empty case leaves the loop at once, and the null case ends
                                // it at the while check.
                                if(eventLogHandler.LogMessages != null) {
                                    if(eventLogHandler.LogMessages.Count == 0) {
                                        eventLogHandler.EndReadingEventLog = true;
                                        break;
                                    }
                                    uint index = 0;
                                    foreach(LogMessage logMsg in eventLogHandler.LogMessages) {
                                        // Stops at whichever comes first: the total requested
                                        // across all rounds, or the number of ids left in the
                                        // range for this round.
                                        if(CurrentNumberOfReadData >= numbersOfMessageToReceive || index >= possibleNumberOfMsgToReceive) {
                                            return true;
                                        }
                                        index++;
                                        AddDataLog(logMsg);
                                        // Percentage of the total requested. Example: 100 messages
                                        // read of 400 requested gives 100 / 4.0 = 25.
                                        int progressValue = Convert.ToInt32(CurrentNumberOfReadData / (numbersOfMessageToReceive / 100.0));
                                        UpdateProgressbarInEventLogForm(progressValue);
                                    }
                                } else {
                                    eventLogHandler.EndReadingEventLog = true;
                                }
                            } else {
                                break;
                            }
                        } else {
                            DisplayInfo("No valid answer received!", true);
                            break;
                        }
                    } else {
                        break;
                    }
                } while(!eventLogHandler.EndReadingEventLog);
                return true;
            } catch(Exception ex) {
                Logger.Error("Exception in method \"ReadLogMessages\": " + ex);
            }
            return false;
        }
        /// <summary>
        /// Builds the read request starting at fromLogId: code 26 with the random byte on legacy
        /// systems, code 2A with the class byte otherwise, each followed by the id as eight hex
        /// digits.
        /// </summary>
        private string ReadLogData(uint fromLogId, byte curRand) {
            byte ownIntercomServer = eventLogHandler.IntercomServer;
            try {
                string commandToSent = String.Empty;
                if(eventLogHandler.IsLegacySystem) {
                    commandToSent = String.Format("{0}A800{1}{2}{3}", ownIntercomServer.ToString("X2"), "26", curRand.ToString("X2"), fromLogId.ToString("X8"));
                    eventLogHandler.ReceiveCommandPattern = String.Format("(..)B8(..){0}{1}*", "26", curRand.ToString("X2"));
                } else {
                    commandToSent = String.Format("{0}A800{1}{2}{3}", ownIntercomServer.ToString("X2"), "2A", ((byte)eventLogHandler.LogEventClass).ToString("X2"), fromLogId.ToString("X8"));
                    eventLogHandler.ReceiveCommandPattern = String.Format("(..)B8(..){0}{1}*", "2A", ((byte)eventLogHandler.LogEventClass).ToString("X2"));
                }
                return commandToSent;
            } catch(Exception ex) {
                Logger.Error("Exception in method \"ReadLogData\": " + ex);
            }
            return String.Empty;
        }
        /// <summary>
        /// Clears the log in rounds. It first asks for the log id that matches
        /// eventLogHandler.Until, then sends clear requests for that id until the first stored item
        /// is no longer below it. Progress moves in steps of 10 per reply. Any missing reply
        /// reports NoResponse through FireOnResponseNvRamObject.
        /// </summary>
        private void ClearEventLogWorkerThread() {
            uint logIdOfFirstLogMessageToReceive;
            try {
                UpdateProgressbarInEventLogForm(0);
                if(this.frmEventLog == null || this.eventLogHandler == null) {
                    Logger.Error("Methode \"ClearEventLogWorkerThread\": \"this.frmEventLog\" or \"this.eventLogHandler\" is null!");
                    UpdateProgressbarInEventLogForm(100);
                    return;
                }
                eventLogHandler.ReadingEventLog = true;
                if(eventLogHandler.IsLegacySystem) {
                    DisplayInfo("Clearing Event log...");
                } else {
                    DisplayInfo(eventLogHandler.LogEventClass == LogEventClasses.SystemClass ? "Clearing System events..." : "Clearing ICX events...");
                }
                this.frmEventLog.RefreshingStatusOfCertainLog = true;
                FireOnEventLogRefreshStatusOfCertainLog(eventLogHandler.LogEventClass);
                // Holds the first item's id from before any clearing. It is compared after
                // clearing to tell whether anything was removed.
                uint logIdOfLastLogMsg = eventLogHandler.LogIdOfFirstItem;
                byte ownIntercomServer = eventLogHandler.IntercomServer;
                // One random byte is used for every request in this run, unlike ReadLogMessages,
                // which draws a new one per round.
                byte curRand = (byte)new System.Random().Next(256);
                // first send the until log id to clear
                int clearProgressBarPos = 0;
                string commandToSent = String.Empty;
                uint logIdToDeleteUntil;
                // Clearing only happens when Until is set and later than the fixed cutoff date in
                // this check; otherwise nothing is sent.
                if(eventLogHandler.Until.HasValue && eventLogHandler.Until.Value > new DateTime(2000, 1, 1, 0, 0, 0)) {
                    uint timeInSecondsUntil = EventLogHandler.CalcTimeInSecondsFromDate(eventLogHandler.Until.Value);
                    commandToSent = GetMessageToRequestLogIdUntil(timeInSecondsUntil, curRand);
                    if(commandToSent == String.Empty) {
                        UpdateProgressbarInEventLogForm(100);
                        this.frmEventLog.RefreshingStatusOfCertainLog = false;
                        return;
                    }
                    SendCommand(commandToSent, this.hideErrInLog);
                    if(!eventLogHandler.CommandReceived.WaitOne(2000)) {
                        DisplayInfo("No answer from Intercom Server!", true);
                        eventLogHandler.NvRamObjectType = NvRamObjectTypes.NoResponse;
                        UpdateInternals();
                        FireOnResponseNvRamObject();
                        return;
                    }
                    // The id returned for the Until time becomes the clear boundary for every
                    // later request.
                    logIdToDeleteUntil = eventLogHandler.ReceivedLogId;
                } else {
                    DisplayInfo("Nothing to clear.");
                    UpdateInternals();
                    return;

                }
                // now clear the event log
                clearProgressBarPos = clearProgressBarPos + 10;
                UpdateProgressbarInEventLogForm(clearProgressBarPos);
                commandToSent = GetMessageToRequestClearEventLog(logIdToDeleteUntil, curRand, eventLogHandler.Password);
                if(commandToSent == String.Empty) {
                    UpdateInternals();
                    return;
                }
                SendCommand(commandToSent, this.hideErrInLog);
                if(!eventLogHandler.CommandReceived.WaitOne(2000)) {
                    DisplayInfo("No answer from Intercom Server!", true);
                    eventLogHandler.NvRamObjectType = NvRamObjectTypes.NoResponse;
                    UpdateInternals();
                    FireOnResponseNvRamObject();
                    return;
                }

                clearProgressBarPos = clearProgressBarPos + 10;
                UpdateProgressbarInEventLogForm(clearProgressBarPos);
                // The handler's LogIdOfFirstItem after the reply shows how far the clear got.
                logIdOfFirstLogMessageToReceive = eventLogHandler.LogIdOfFirstItem;
                // Repeats the clear only if the first id is still at or below the boundary, is
                // neither 0 nor UInt32.MaxValue, and has changed since before clearing. An
                // unchanged id skips the loop and leads to the password message below.
                if(logIdOfFirstLogMessageToReceive <= logIdToDeleteUntil && (logIdOfFirstLogMessageToReceive != 0 && logIdOfFirstLogMessageToReceive != UInt32.MaxValue) && logIdOfFirstLogMessageToReceive != logIdOfLastLogMsg) {
                    do {
                        // repeat the clear request until the requested log id is reached
                        if(ActiveDataForm.ProgressCancelled || CancelCurrentAction) {
                            if(eventLogHandler.IsLegacySystem) {
                                DisplayInfo("Clearing Event log cancelled!");
                            } else {
                                DisplayInfo(eventLogHandler.LogEventClass == LogEventClasses.SystemClass ? "Clearing System events cancelled!" : "Clearing ICX events cancelled!");
                            }
                            CancelCurrentAction = false;
                            ActiveDataForm.ProgressCancelled = false;
                            return;
                        }
                        // Each repeat rebuilds the request, so non-legacy frames get a new random
                        // field and digest each round.
                        commandToSent = GetMessageToRequestClearEventLog(logIdToDeleteUntil, curRand, eventLogHandler.Password);
                        if(commandToSent == String.Empty) {
                            UpdateInternals();
                            return;
                        }
                        SendCommand(commandToSent, this.hideErrInLog);
                        if(!eventLogHandler.CommandReceived.WaitOne(2000)) {
                            DisplayInfo("No answer from Intercom Server!", true);
                            eventLogHandler.NvRamObjectType = NvRamObjectTypes.NoResponse;
                            UpdateInternals();
                            FireOnResponseNvRamObject();
                            return;
                        }
                        clearProgressBarPos = clearProgressBarPos + 10;
                        UpdateProgressbarInEventLogForm(clearProgressBarPos);
                        logIdOfFirstLogMessageToReceive = eventLogHandler.LogIdOfFirstItem;
                    } while(logIdOfFirstLogMessageToReceive < logIdToDeleteUntil && (logIdOfFirstLogMessageToReceive != 0 && logIdOfFirstLogMessageToReceive != UInt32.MaxValue));
                }
                // ReadingEventLog is reset only on this path; the early returns above leave it as
                // it was.
                eventLogHandler.ReadingEventLog = false;
                FireOnEventLogRefreshStatusOfCertainLog(eventLogHandler.LogEventClass);
                if(!eventLogHandler.IsLegacySystem) {
                    DisplayInfo(eventLogHandler.LogEventClass == LogEventClasses.SystemClass ? "System events cleared." : "ICX events cleared.");
                } else {
                    DisplayInfo("Event Log cleared.");
                }
                // On non-legacy systems an unchanged first id is reported as a password failure,
                // because the digest depends on the password hash.
                if(logIdOfFirstLogMessageToReceive == logIdOfLastLogMsg && !eventLogHandler.IsLegacySystem) {
                    DisplayInfo("Wrong password!");
                }
                UpdateProgressbarInEventLogForm(100);
                this.frmEventLog.RefreshingStatusOfCertainLog = false;
            } catch(Exception ex) {
                Logger.Error("Exception in method \"ClearEventLogWorkerThread\": " + ex);
            }
        }
        /// <summary>
        /// Builds a 20-byte input and returns the result of EventLogUtils.CreateMD5Hash over it.
        /// Bytes 0–3 hold passwordHash, 4–7 requestValue, 8–15 the first eight bytes of random64,
        /// and 16–19 the secret; each integer is stored most significant byte first. A null
        /// random64 returns null.
        /// </summary>
        private byte[] CalculateMD5HashForClearEventLog(byte[] random64, uint passwordHash, uint requestValue) {
            try {
                if(random64 == null) {
                    return null;
                }
                byte[] data = new byte[0x14];
                byte[] passwordHashBytes = BitConverter.GetBytes(passwordHash);
                if(BitConverter.IsLittleEndian) {
                    // Reversal on little-endian hosts makes the layout the same on any host.
                    // Example: 0x01020304 is stored as 01 02 03 04.
                    Array.Reverse(passwordHashBytes);
                }
                Buffer.BlockCopy(passwordHashBytes, 0, data, 0, 4);
                byte[] requestValueBytes = BitConverter.GetBytes(requestValue);
                if(BitConverter.IsLittleEndian) {
                    Array.Reverse(requestValueBytes);
                }
                Buffer.BlockCopy(requestValueBytes, 0, data, 4, 4);
                Buffer.BlockCopy(random64, 0, data, 8, 8);
                // Only the first four bytes of the secret's converted form are copied into the
                // last slot.
                byte[] secretBytes = BitConverter.GetBytes(EventLogCommon.EventLogSecret);
                if(BitConverter.IsLittleEndian) {
                    Array.Reverse(secretBytes);
                }
                Buffer.BlockCopy(secretBytes, 0, data, 0x10, 4);
                return EventLogUtils.CreateMD5Hash(data);
            } catch(Exception exception) {
                Logger.Error("Exception in method \"CalculateMD5HashForClearEventLog\": " + exception);
            }
            return null;
        }

        /// <summary>
        /// Forwards the value to the event log form through the event; exceptions from handlers are
        /// logged and not passed on.
        /// </summary>
        private void UpdateProgressbarInEventLogForm(int value) {
            try {
                FireOnEventLogNewProgressbarValue(value);
            } catch(Exception ex) {
                Logger.Error("Exception in method \"UpdateProgressbarInEventLogForm\": " + ex);
            }
        }

        private void UpdateStatusTextInEventLogForm(string text) {
            try {
                FireOnEventLogNewStatusText(text);
            } catch(Exception ex) {
                Logger.Error("Exception in method \"UpdateStatusTextInEventLogForm\": " + ex);
            }
        }

        /// <summary>
        /// Shows text on the event log form, optionally writes it through WriteInfo as well, and
        /// logs it as an error or as info according to isError.
        /// </summary>
        private void DisplayInfo(string text, bool isError = false, bool writeInfo = false) {
            try {
                UpdateStatusTextInEventLogForm(text);
                if(writeInfo) {
                    WriteInfo(text);
                }
                if(isError) {
                    Logger.Error(text);
                } else {
                    Logger.Info(text);
                }
            } catch(Exception ex) {
                Logger.Error("Exception in method \"DisplayInfo\": " + ex);
            }
        }


        /// <summary>
        /// Puts the connected icon on the newly selected live tab and clears the icon on every
        /// other tab. The icon is what IsLiveLogPageAvailable and the close-all command use to
        /// recognise the live page. Event log pages, pages loaded from file and event logging tabs
        /// are left unchanged.
        /// </summary>
        private void OnTabbedMdiManagerSelectedPageChanged(object sender, EventArgs e) {
            try {
                XtraMdiChild activeDataForm = xtraTabbedMdiManager.SelectedPage.MdiChild as XtraMdiChild;
                if(activeDataForm == null || activeDataForm.IsLogEventPage || activeDataForm.DataFromFile) {
                    return;
                }
                DevExpress.XtraTabbedMdi.XtraMdiTabPage curPage = xtraTabbedMdiManager.SelectedPage;
                if(curPage == null) {
                    Logger.Error("Method \"OnTabbedMdiManagerSelectedPageChanged\": Current selected page is null!");
                    return;
                }
                if(IsEventLoggingTab()) {
                    return;
                }
                curPage.Image = new Bitmap(Lanbevel.ComLog.Properties.Resources.connected);
                foreach(DevExpress.XtraTabbedMdi.XtraMdiTabPage page in xtraTabbedMdiManager.Pages) {
                    if(page != curPage && page != null) {
                        page.Image = null;
                    }
                }
            } catch(Exception ex) {
                Logger.Error("Exception in method \"OnTabbedMdiManagerSelectedPageChanged\": " + ex);
            }
        }
        /// <summary>
        /// Reports whether any tab carries an image, that is, whether a page has been marked live
        /// by OnTabbedMdiManagerSelectedPageChanged. It returns false when no page is selected.
        /// </summary>
        private bool IsLiveLogPageAvailable() {
            try {
                bool isLiveLogPageAvailable = false;
                if(xtraTabbedMdiManager.SelectedPage == null) {
                    Logger.Error("Methode \"IsLiveLogPageAvailable\": Current selected page is null!");
                    return isLiveLogPageAvailable;
                }
                foreach(DevExpress.XtraTabbedMdi.XtraMdiTabPage page in xtraTabbedMdiManager.Pages) {
                    if(page.Image != null) {
                        isLiveLogPageAvailable = true;
                        break;
                    }
                }
                return isLiveLogPageAvailable;
            } catch(Exception ex) {
                Logger.Error("Exception in method \"IsLiveLogPageAvailable\": " + ex);
            }
            return false;
        }
        /// <summary>
        /// Recognises event logging tabs only by the form caption containing "System events" or
        /// "ICX events", so renaming those captions changes this result.
        /// </summary>
        private bool IsEventLoggingTab() {
            try {
                XtraMdiChild activeDataForm = xtraTabbedMdiManager.SelectedPage.MdiChild as XtraMdiChild;
                if(activeDataForm == null) {
                    return false;
                }
                return activeDataForm.Text.Contains("System events") || activeDataForm.Text.Contains("ICX events");
            } catch(Exception ex) {
                Logger.Error("Exception in method \"IsEventLoggingTab\": " + ex);
            }
            return false;
        }
        /// <summary>
        /// Reduces a password to 32 bits. It takes the ASCII bytes, computes MD5 and reads bytes 0,
        /// 1, 14 and 15 as an Int32 in host byte order. On any exception, such as a null input, it
        /// returns 0.
        /// </summary>
        private int GetHashValue(string valueToHash) {
            try {
                byte[] key = Encoding.ASCII.GetBytes(valueToHash);
                key = MD5.Create().ComputeHash(key);
                return BitConverter.ToInt32(new byte[] { key[0], key[1], key[14], key[15] }, 0);
            } catch(Exception ex) {
                Logger.Error("Exception in method \"GetHashValue\": " + ex);
            }
            return 0;
        }
        #endregion

        #region toolbar methods
        /// <summary>
        /// Prompts for a file name for each modified page in turn. A cancelled dialog leaves that
        /// page modified, and a failed save shows an error and moves on to the next page.
        /// </summary>
        private void OnSaveAllToolBarItemClick(object sender, ItemClickEventArgs e) {
            try {
                for(int i = 0; i < xtraTabbedMdiManager.Pages.Count; i++) {
                    DevExpress.XtraTabbedMdi.XtraMdiTabPage page = xtraTabbedMdiManager.Pages[i];
                    XtraMdiChild activeDataForm = xtraTabbedMdiManager.Pages[i].MdiChild as XtraMdiChild;
                    if(activeDataForm != null && page != null) {
                        if(activeDataForm.IsModified) {
                            string defaultText = page.Text;
                            // Removes the trailing " *" modified marker so that it does not end up
                            // in the suggested file name. Example: "COM3 *" becomes "COM3". Text
                            // of length 2 or less is kept as it is.
                            if((defaultText.Length > 2) && (defaultText.Substring(defaultText.Length - 2) == " *")) {
                                defaultText = defaultText.Substring(0, defaultText.Length - 2);
                            }
                            string fileName = Misc.GetSaveFileName("ComLOG log files (*.comlog)|*.comlog", defaultText);
                            if(!String.IsNullOrEmpty(fileName)) {
                                if(!activeDataForm.SaveData(fileName)) {
                                    XtraMessageBox.Show("The log could not be saved.", "Error saving log", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    continue;
                                }
                                // After a successful save, the tab and form captions take the file
                                // name without its extension, and the modified flag is cleared.
                                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                                page.Text = fileNameWithoutExtension;
                                activeDataForm.Text = fileNameWithoutExtension;
                                activeDataForm.IsModified = false;
                            }
                        }
                    }
                } 
            } catch(Exception ex) {
                Logger.Error("Exception in method \"OnSaveAllToolBarItemClick\": " + ex);
            }
        }

        private void OnSaveAllMenuItemClick(object sender, ItemClickEventArgs e) {
            OnSaveAllToolBarItemClick(sender, e);
        }

        /// <summary>
        /// Closes every tab whose page has no image, which leaves the live log page open.
        /// </summary>
        private void OnCloseAllToolBarItemClick(object sender, ItemClickEventArgs e) {
            for(int i = 0; i < xtraTabbedMdiManager.Pages.Count; i++) {
                DevExpress.XtraTabbedMdi.XtraMdiTabPage page = xtraTabbedMdiManager.Pages[i];
                if(page != null) {
                    XtraMdiChild activeDataForm = page.MdiChild as XtraMdiChild;
                    if(activeDataForm != null) {
                        if(page.Image == null) { // no live log page
                            activeDataForm.Close();
                            if(activeDataForm != null) {
                                if(activeDataForm.Text == String.Empty) {
                                    // The index steps back only when the closed form's Text is
                                    // empty, so the same index is checked again on the next pass.
                                    i--;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void OnCloseAllMenuItemClick(object sender, ItemClickEventArgs e) {
            OnCloseAllToolBarItemClick(sender, e);
        }

        #endregion
        /// <summary>
        /// Disposes the designer components only during explicit disposal, then lets the base form
        /// release its own resources.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if ( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
    }
}
