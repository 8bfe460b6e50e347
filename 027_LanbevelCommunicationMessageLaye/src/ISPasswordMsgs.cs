/*
 * Reads and changes the password of each IS on background threads and reports through events.
 * ExecGetData starts a thread that reads each IS in turn and raises password info or an error for
 * each one. ExecSetPassword starts a thread that runs a fixed chain of steps per IS: read, report,
 * get the new password, check the old one, compute, write. After every step the base class's
 * further-execution decision can repeat the step once, skip the IS, or cancel the whole run. A
 * dictionary shared across one run remembers the new password chosen per old password value, so
 * ISs with the same password are asked only once.
 */
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Utils.Functions;
using log4net;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Lanbevel.Communication.MessageLayer
{
    public class ISPasswordMsgs : AddInBaseISEvents, IISPasswordMsgs, IMessageGroupInternals
    {
        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        #region IISPasswordMsgs-Members
        public event PasswordErrorEventHandler OnPasswordError;

        public event ISPasswordInfoEventHandler OnPasswordInfo;

        public event RequestNewPasswdEventHandler OnRequestNewPassword;

        public event ISEventHandler OnISFailPassword;

        /// <summary>
        /// Clears CancelEvent before the thread starts and returns at once without waiting; the
        /// list reaches RunGetData as its object argument.
        /// </summary>
        public void ExecGetData(IList<IISNr> passwordISs)
        {
            CancelEvent.Reset();

            this.threadGetData = new Thread(this.RunGetData);
            this.threadGetData.Name = "ISPassword ExecGetData thread";
            this.threadGetData.Start(passwordISs);
        }

        /// <summary>
        /// RunSetPassword casts the argument back to List&lt;IISPasswd&gt;, so the list handed in
        /// must be of that type.
        /// </summary>
        public void ExecSetPassword(List<IISPasswd> passwordISs)
        {
            CancelEvent.Reset();

            this.threadSetPassword = new Thread(this.RunSetPassword);
            this.threadSetPassword.Name = "ISPassword ExecSetPassword thread";
            this.threadSetPassword.Start(passwordISs);
        }
        #endregion

        /// <summary>
        /// Unlike FireOnPasswordError, this event is raised even after a cancel.
        /// </summary>
        protected void FireOnFailPassword(IISNr isNr)
        {
            if (this.OnISFailPassword != null)
            {
                this.OnISFailPassword(isNr);
            }
        }

        /// <summary>
        /// Raises the error with no IS; used when the whole run is aborted.
        /// </summary>
        protected void FireOnPasswordError(ISPasswordError passwordError)
        {
            this.FireOnPasswordError(null, passwordError);
        }

        /// <summary>
        /// Copies the handler to a local before testing it, and raises nothing once Canceled is
        /// set.
        /// </summary>
        protected void FireOnPasswordError(IISNr isNr, ISPasswordError passwordError)
        {
            PasswordErrorEventHandler onPasswordError = this.OnPasswordError;

            if (onPasswordError != null && !this.Canceled)
            {
                onPasswordError(isNr, passwordError);
            }
        }

        protected void FireOnPasswordInfo(IISNr isNr, IBlockNr blockNr, ushort password, string comment)
        {
            if (this.OnPasswordInfo != null)
            {
                this.OnPasswordInfo(isNr, blockNr, password, comment);
            }
        }

        /// <summary>
        /// Returns null when no handler is attached, which GetPassword treats like a declined
        /// prompt.
        /// </summary>
        protected IPasswdOldNew FireOnRequestNewPassword(IList<IISNr> samePasswdISs)
        {
            IPasswdOldNew passwd = null;

            if (this.OnRequestNewPassword != null)
            {
                passwd = this.OnRequestNewPassword(samePasswdISs);
            }

            return passwd;
        }

        #region read and save password

        /// <summary>
        /// Thread body for ExecGetData. Progress is the share finished before this IS: with four
        /// ISs the finished events carry 0, 25, 50 and 75. An empty list raises OnFinished(true) at
        /// once, and the division never runs.
        /// </summary>
        private void RunGetData(object passwordISsObj)
        {
            ISPasswordStep step = null;
            IISNr isNr = null;

            try
            {
                IList<IISNr> passwordISs = (IList<IISNr>)passwordISsObj;
                int count = 0;

                foreach (IISNr curIS in passwordISs)
                {
                    byte percent = (byte)((count * 100) / passwordISs.Count);
                    // Resets the decision left by the previous IS before this one is read.
                    ClearFurtherExecution();

                    isNr = curIS;
                    step = new ISPasswordStep(curIS);

                    this.StartAndReadISInfo(step);
                    if (Error != CommunicationError.NoError)
                    {
                        FireOnISWarning(curIS);
                    }

                    FurtherExecution furtherExecution = GetFurtherExecution(curIS, true);

                    // CheckAfterCancel reads the IS once more and decides again; a Continue after
                    // this retry is reported through FireOnISContinue.
                    if (furtherExecution == FurtherExecution.CheckAfterCancel)
                    {
                        this.StartAndReadISInfo(step);
                        furtherExecution = GetFurtherExecution(curIS, true);

                        if (furtherExecution == FurtherExecution.Continue)
                        {
                            FireOnISContinue(curIS);
                        }
                    }

                    // Stop reports an error for this IS and carries on with the next one.
                    if (furtherExecution == FurtherExecution.Stop)
                    {
                        count++;
                        FireOnPasswordError(curIS, step.PasswordError);
                        FireOnISFinished(curIS, percent);
                    }
                    else if (furtherExecution == FurtherExecution.Cancel || furtherExecution == FurtherExecution.CheckAfterCancel)
                    {
                        // Cancel, or a CheckAfterCancel still pending after the retry, ends the
                        // whole run with OnFinished(false).
                        FireOnISFail(curIS);
                        FireOnPasswordError(step.PasswordError);
                        FireOnFinished(false);
                        return;
                    }
                    else
                    {
                        // Only the first block of the CPU object is reported.
                        FireOnPasswordInfo(isNr, step.CPUObject.ISBlocks[0], step.CPUObject.Password, step.Comment);
                        count++;
                        FireOnISFinished(curIS, percent);
                    }
                }

                FireOnFinished(true);
            }
            catch (Exception exception)
            {

                // Any exception ends the run. The error event is raised only when a step exists,
                // since only the step holds a PasswordError.
                Logger.Error("Exception in ISPassword.RunGetData.", exception);
                if (step != null)
                {
                    FireOnPasswordError(isNr, step.PasswordError);
                }
                FireOnFinished(false);
            }
        }

        /// <summary>
        /// Thread body for ExecSetPassword. Here progress includes the current IS: with four ISs
        /// the finished events carry 25, 50, 75 and 100.
        /// </summary>
        private void RunSetPassword(object passwordISsObj)
        {
            ISPasswordStep step = null;
            IISNr isNr = null;

            try
            {
                List<IISPasswd> passwordISs = (List<IISPasswd>)passwordISsObj;
                // Maps an old password value to the new password chosen for it, or to null when
                // the prompt was declined. It lives for the whole run so later ISs with the same
                // old password reuse the choice.
                Dictionary<ushort, IPasswd> passwordsChanged = new Dictionary<ushort, IPasswd>();
                IList<ISPasswordStepCallback> callbacks = new List<ISPasswordStepCallback>();
                // The order matters because each callback reads what earlier ones put in the step;
                // e.g. CheckPassword needs PasswordNew from GetPassword and the password read
                // first. The progress values returned are 10, 20, 40, 50, 70 and 100.
                callbacks.Add(StartAndReadISInfo);
                callbacks.Add(FirePasswordInfoEvent);
                callbacks.Add(GetPassword);
                callbacks.Add(CheckPassword);
                callbacks.Add(CalculateNewPassword);
                callbacks.Add(WritePassword);

                int count = 1;

                foreach (IISPasswd passwd in passwordISs)
                {
                    byte indexPercent = (byte)((count * 100) / passwordISs.Count);
                    isNr = passwd.Number;

                    ClearFurtherExecution();
                    step = new ISPasswordStep(isNr, passwordISs, passwordsChanged);

                    FurtherExecution furtherExecution = FurtherExecution.Continue;

                    // The decision is checked after every callback, so a step that sets
                    // FurtherExecution to Stop, as CheckPassword does, ends this IS's chain.
                    foreach (ISPasswordStepCallback callback in callbacks)
                    {
                        byte progress = callback(step);

                        if (Error != CommunicationError.NoError)
                        {
                            FireOnISWarning(isNr);
                        }

                        furtherExecution = GetFurtherExecution(isNr, true);

                        if (furtherExecution == FurtherExecution.CheckAfterCancel)
                        {
                            // After Cancel is pressed and a critical error occurs, you must wait
                            // until the last function was executed because maybe it has nothing to do now
                            // with the critical issue with success.
                            // read the IS again to ensure whether the last operation was OK or not
                            progress= callback(step);

                            furtherExecution = this.GetFurtherExecution(isNr, true);

                            if (furtherExecution == FurtherExecution.Continue)
                            {
                                this.FireOnISContinue(isNr);
                            }
                        }

                        // Leaves the chain; the Stop handling after the loop then reports the
                        // failure and moves on to the next IS.
                        if (furtherExecution == FurtherExecution.Stop)
                        {
                            this.FireOnFailPassword(step.ISNr);
                            break;
                        }
                        else if (furtherExecution == FurtherExecution.Cancel || furtherExecution == FurtherExecution.CheckAfterCancel)
                        {
                            this.FireOnFailPassword(step.ISNr);
                            this.FireOnPasswordError(step.PasswordError);
                            this.FireOnFinished(false);
                            return;
                        }

                        // Progress is reported only for steps that were neither stopped nor
                        // cancelled.
                        this.FireOnISProgress(isNr, progress);
                    }
                    if (furtherExecution == FurtherExecution.Stop)
                    {
                        count++;
                        this.FireOnFailPassword(step.ISNr);
                        this.FireOnPasswordError(step.ISNr, step.PasswordError);
                        this.FireOnISFinished(isNr, indexPercent, false, false, ManagedRestartConfigState.Unknown);
                    }
                    else
                    {
                        // At this point step.Password holds the newly computed value that was
                        // written, not the old one.
                        this.FireOnPasswordInfo(isNr, step.CPUObject.ISBlocks[0], step.Password, step.Comment);
                        count++;
                        this.FireOnISFinished(isNr, indexPercent);
                    }
                }

                this.FireOnFinished(true);
            }
            catch (Exception exception)
            {

                Logger.Error("Exception in ISPassword.RunSetPassword.", exception);
                if (step != null)
                {
                    this.FireOnPasswordError(isNr, step.PasswordError);
                }
                else
                {
                    // An exception before the first step was built, e.g. a failed cast of the
                    // argument, reports the generic Exception error.
                    this.FireOnPasswordError(isNr, ISPasswordError.Exception);
                }
                this.FireOnFinished(false);
            }
        }

        /// <summary>
        /// On success, stores the CPU data and the comment; a null comment leaves Comment as it
        /// was. On failure, sets ReadData and returns progress 0.
        /// </summary>
        private byte StartAndReadISInfo(ISPasswordStep step)
        {
            ICPUObject cpuObject;
            IComment comment;

            if (StartAndReadISInfo(step.ISNr, out cpuObject, out comment, false))
            {
                step.CPUObject = cpuObject;
                if (comment != null)
                {
                    step.Comment = comment.Comment;
                }
            }
            else
            {
                step.PasswordError = ISPasswordError.ReadData;
                return 0;
            }

            return 10;
        }

        /// <summary>
        /// Needs CPUObject from the read step and reports the password as read, before any change.
        /// </summary>
        private byte FirePasswordInfoEvent(ISPasswordStep step)
        {
            this.FireOnPasswordInfo(step.ISNr, step.CPUObject.ISBlocks[0], step.CPUObject.Password, step.Comment);
            return 20;
        }

        /// <summary>
        /// Reuses the stored choice when this old password was already seen in the run. Otherwise
        /// it asks once, offering the ISs from the list whose given password equals the value read.
        /// A declined prompt is stored as null, so other ISs with that password are not asked
        /// again.
        /// </summary>
        private byte GetPassword(ISPasswordStep step)
        {
            try
            {
                IPasswd passwordNew = null;
                IPasswd passwordOld = null;

                // TryGetValue also succeeds for a stored null, which leaves PasswordNew null so
                // CheckPassword stops this IS.
                if (!step.PasswordsChanged.TryGetValue(step.CPUObject.Password, out passwordNew))
                {

                    List<IISNr> currentIS = new List<IISNr>();

                    // take the IS with the same password (as the currently read IS) to
                    // determine whether we must offer the possibility to copy the new password
                    foreach (IISPasswd curPasswdIS in step.PasswordISs)
                    {
                        // ISs without a given password are left out of the offer.
                        if (curPasswdIS.Password != null && step.CPUObject.Password == curPasswdIS.Password.PasswordAsUInt)
                        {
                            currentIS.Add(curPasswdIS.Number);
                        }
                    }

                    IPasswdOldNew passwdOldNew = this.FireOnRequestNewPassword(currentIS);

                    if (passwdOldNew != null)
                    {
                        passwordNew = passwdOldNew.PasswordNew;
                        passwordOld = passwdOldNew.PasswordOld;
                    }
                    else
                    {
                        step.PasswordsChanged.Add(step.CPUObject.Password, null);
                    }

                }

                step.PasswordNew = passwordNew;
                // When a stored choice is reused, PasswordOld stays null, so CheckPassword skips
                // the old-password comparison.
                step.PasswordOld = passwordOld;
                return 40;
            }
            catch (Exception exception)
            {

                Logger.Error("Exception in ISPassword.GetPassword.", exception);
                step.PasswordError = ISPasswordError.ParseData;
            }

            return 0;
        }

        /// <summary>
        /// Stops the IS when no new password is set, or when a given old password does not match
        /// the value read. For example, a read value of 1234 passes with an old password that
        /// computes to 1234, while 1235 gives WrongPassword.
        /// </summary>
        private byte CheckPassword(ISPasswordStep step)
        {
            ushort oldPasswordCrc;

            try
            {
                oldPasswordCrc = 0;

                // a new password must always be provided by the GetNewPassword-Dialog
                if (step.PasswordNew == null)
                {
                    Logger.Info("Want to set empty password on intercomserver " + step.ISNr.Number);

                    step.PasswordError = ISPasswordError.EmptyPassword;
                    FurtherExecution = FurtherExecution.Stop;
                    return 0;
                }

               
                if(step.PasswordOld !=null)
                {
                    // A password object with only a numeric value holds the password as the object does.
                    oldPasswordCrc = step.PasswordOld.Password == null ? step.PasswordOld.PasswordAsUInt : PasswordCheck.CalculatePassword((step.PasswordOld).Password,true);

                    if (oldPasswordCrc != step.CPUObject.Password)
                    {
                        Logger.Info("Get wrong password to set new one on intercomserver " + step.ISNr.Number);

                        step.PasswordError = ISPasswordError.WrongPassword;
                        FurtherExecution = FurtherExecution.Stop;
                        return 0;

                    }
                }
               
                // Holds the old value, or 0 when no old password was given; CalculateNewPassword
                // then overwrites it.
                step.Password = oldPasswordCrc;
                return 50;
            }
            catch (Exception exception)
            {

                Logger.Error("Exception in ISPassword.CheckPassword.", exception);
                step.PasswordError = ISPasswordError.GetPassword;
            }

            return 0;
        }

        /// <summary>
        /// Computes the value to write from the new password text. It records the choice for this
        /// old password if none is stored yet, so later ISs reuse it.
        /// </summary>
        private byte CalculateNewPassword(ISPasswordStep step)
        {
            try
            {
                step.Password = PasswordCheck.CalculatePassword(step.PasswordNew.Password,true);

                IPasswd existingPasswdNew;

                if (!step.PasswordsChanged.TryGetValue(step.CPUObject.Password, out existingPasswdNew))
                {
                    // Prompt answers are stored only here, after a successful conversion;
                    // GetPassword stores only declines.
                    step.PasswordsChanged.Add(step.CPUObject.Password, step.PasswordNew);
                }

                return 70;
            }
            catch (Exception exception)
            {

                Logger.Error("Exception in ISPassword.CalculateNewPassword.", exception);
                step.PasswordError = ISPasswordError.Convert;
            }

            return 0;
        }

        private byte WritePassword(ISPasswordStep step)
        {
            try
            {
                // A null reply means the write failed. The message layer's error is copied into
                // Error, which the loop checks after the step to raise a warning.
                if (MessageLayer.ISMessages.WriteCPUData(step.ISNr, 0x20, Conversions.UIntToHexString(step.Password))==null)
                {
                    Error = MessageLayer.ISMessages.Error;
                    step.PasswordError = ISPasswordError.WritePassword;
                    return 0;
                }

                return 100;
            }
            catch (Exception exception)
            {

                Logger.Error("Exception in ISPassword.RunGetData.", exception);

                step.PasswordError = ISPasswordError.WritePassword;
            }

            return 0;
        }
        #endregion

        #region Lanbevel-methods
        /// <summary>
        /// This group handles no received data: it declines every message, and the receive
        /// conditions and interface message are null.
        /// </summary>
        public bool DataReceiveEvent(IDataReceived dataReceived)
        {
            return false;
        }

        public IThreadSafeReceiveConditions ReceiveConditions
        {
            get { return null; }
        }

        public IMessage GetInterfaceDefinitionMessage(string methodName)
        {
            return null;
        }

        /// <summary>
        /// Explicit interface setter through which the owner assigns the message layer that
        /// WritePassword uses.
        /// </summary>
        IMessageLayerEx IMessageGroupInternals.MessageLayer
        {
            set { this.MessageLayer = value; }
        }

        public void Dispose()
        {
        }
        #endregion
        #region fields
        /// <summary>
        /// Only the latest thread of each kind is kept; a new start replaces the reference without
        /// waiting for the previous thread.
        /// </summary>
        private Thread threadGetData;

        private Thread threadSetPassword;

        #endregion
    }
}
