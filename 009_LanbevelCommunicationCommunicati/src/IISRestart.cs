/*
 * Declares the restart contract in two layers. IISRestartInternal is what a form such as
 * XtraFormISRestart calls to restart a list of Intercom Servers. IISRestartMsgs is the message
 * group it exposes: its Execute overloads run the restart, and its events report errors, software
 * versions and finished cards and stations. XtraFormISRestart calls DoRegisterEvents on the
 * message group, then registers its own handlers, then calls Restart.
 */
namespace Lanbevel.Communication.CommunicationCCT
{
    using Lanbevel.Communication.MessageLayer;
    using Lanbevel.Common;
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Communication.Common;
    using Lanbevel.Communication.Common.DataTypes;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public interface IISRestartInternal : IISRestartDetails, IISRestart
    {
        IISRestartMsgs ISRestartMsgs { get; }

        void Restart(IList<IISNr> restartISs, bool individualRestart);
        void Restart(IList<IISNr> restartISs, bool individualRestart, bool readISInfo);
        /// <summary>
        /// Full overload. XtraFormISRestart passes its graceful-restart checkbox as isManualRestart
        /// and its wait-time box as waitTime. It passes restartOnClosingForm as true from its
        /// closing path and false from its Restart button.
        /// </summary>
        void Restart(IList<IISNr> restartISs, bool individualRestart, bool readISInfo, ushort waitTime, RestartHost restartHost, bool isManualRestart, bool restartOnClosingForm = false);
        void SetDialogResultOfUserIneraction(UserInteractionDialogResult result);
    }


    public interface IISRestartMsgs : IAddInBaseISEvents, IAddInBase, IMessageGroup
    {
        event RestartErrorEventHandler OnRestartError;
        event RestartISSWVersionEventHandler OnISSWVersion;
        event RestartCardSWVersionEventHandler OnCardSWVersion;

        event RestartStationSWVersionEventHandler OnStationSWVersion;
        event RestartCardFinishedEventHandler OnCardFinished;
        event RestartStationFinishedEventHandler OnStationFinished;
        
        /// <summary>
        /// Execute overloads mirror the Restart overloads, adding delayAfterRestart and an
        /// IRestartGetVersions source in some of them.
        /// </summary>
        void Execute(IList<IISNr> restartISs, bool individualRestart);
        void Execute(IList<IISNr> restartISs, bool individualRestart, uint delayAfterRestart);
        void Execute(IList<IISNr> restartISs, bool individualRestart, bool readISInfo);
        void Execute(IList<IISNr> restartISs, bool individualRestart, uint delayAfterRestart, bool readISInfo);
        void Execute(IList<IISNr> restartISs, bool individualRestart, bool readISInfo, ushort waitTime, RestartHost restartHost, bool isManualRestart, IRestartGetVersions getVersions, bool restartOnClosingForm = false);
        void Execute(IList<IISNr> restartISs, bool individualRestart, IRestartGetVersions getVersions);
        void SetDialogResult(UserInteractionDialogResult result);
        /// <summary>
        /// XtraFormISRestart calls this before every restart it starts, whether from the button or
        /// from closing.
        /// </summary>
        void DoRegisterEvents();
    }
}
