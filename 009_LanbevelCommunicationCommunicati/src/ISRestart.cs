/*
 * Drives restarts of intercom servers by forwarding to the restart message group that the
 * inherited MessageLayer resolves by interface type. The Restart overloads and
 * SetDialogResultOfUserIneraction log exceptions as fatal rather than throwing them. Execute opens
 * the connection, shows a modal restart form that receives this object, and disconnects once the
 * form closes or anything fails.
 */
using System;
using System.Collections.Generic;

using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CommunicationCCT {
    public class ISRestart : ISBase, IISRestartInternal, IISRestartDetails, IISRestart {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("Communication");

        private IISRestartInternal isRestartInternal;

        public IISRestartMsgs ISRestartMsgs {
            get {
                // Looked up again on every access, and the cast throws InvalidCastException if the
                // group returned is of another type.
                return (IISRestartMsgs)this.MessageLayer.GetMessageGroup(typeof(IISRestartMsgs));
            }
        }

        public void Restart(IList<IISNr> restartISs, bool individualRestart) {
            // This is the shortest overload, and it passes true for readISInfo.
            this.Restart(restartISs, individualRestart, true);
        }

        public void Restart(IList<IISNr> restartISs, bool individualRestart, bool readISInfo) {
            try {
                this.ISRestartMsgs.Execute(restartISs, individualRestart, readISInfo);
            }
            catch (Exception ex) {
                Logger.Fatal("Exception in ISRestart.Restart! -> 1", ex);
            }
        }

        public void Restart(IList<IISNr> restartISs, bool individualRestart, bool readISInfo, UInt16 waitTime, RestartHost restartHost, bool gracefullyRestart, bool restartOnClosingForm = false) {
            try {
                this.ISRestartMsgs.Execute(restartISs, individualRestart, readISInfo, waitTime, restartHost, gracefullyRestart, null, restartOnClosingForm);
            }
            catch (Exception ex) {
                Logger.Fatal("Exception in ISRestart.Restart! -> 2", ex);
            }
        }

        public void SetDialogResultOfUserIneraction(UserInteractionDialogResult result) {
            try {
                this.ISRestartMsgs.SetDialogResult(result);
            }
            catch (Exception ex) {
                Logger.Fatal("Exception in ISRestart.SetDialogResultOfUserIneraction!", ex);
            }
        }

        public IISRestartDetails ISRestartDetails {
            set {
                // The cast throws InvalidCastException when the value does not also implement
                // IISRestartInternal.
                this.isRestartInternal = (IISRestartInternal)value;
            }
        }

        public void Execute() {
            try {
                // The form is shown only when Connect reports success, and ShowDialog blocks until
                // the form closes.
                if (this.Connect.Connect()) {
                    XtraFormISRestart formISRestart = new XtraFormISRestart(this);
                    formISRestart.ShowDialog();
                }
            }
            catch (Exception ex) {
                Logger.Fatal("Exception in ISRestart.Execute.", ex);
            }
            finally {
                // Runs whether or not the connection succeeded or the dialog threw, so Disconnect
                // is called on every path through Execute.
                this.Connect.Disconnect();
            }
        }
    }
}
