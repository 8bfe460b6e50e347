/*
 * Declares delegates, a numbered class enumeration and interfaces linking download logic to a
 * worker that loads file data and to restart handling. Loaded data is a list of lines that also
 * carries checksums, size and an offline flag.
 */
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    internal delegate void FirmwareDownloadStepCallback(FirmwareDownloadStep step);
    internal delegate void WorkingFunctionCallback
        (
        KindOfDL kindOfDL, 
        PFInfo pfInfo, 
        RestartISs restartISs, 
        IISNr connectedISNr, 
        bool manualRestart, 
        int maxIntercomItems
        );

    /// <summary>
    /// Values are explicit, so casts to int give these numbers rather than declaration order.
    /// </summary>
    internal enum DLClass
    {
        Class70 = 927,
        Class57 = 159,
        Class55 = 15,
        Class54 = 99,
        Class50 = 97,
        Class4x = 96
    }

    public interface IDownloadWorker
    {
        bool IsOfflineDownload { get; }

        int GEHCalcChecksum { get; }

        ILoadedGEHData LoadGEHFile(KindOfDL kindOfDL, IISNr isNr, ISDownloadClass dlClassConnected);
    }

    public interface ILoadedGEHData : IList<LoadedGEHDataLine>
    {
        bool Offline { get; }

        IISNr ISNr { get; }

        ushort RequestedChecksum { get; }

        uint FileSize { get; }

        uint AudioPackageChecksum { get; }
    }

    internal interface IRestartHandling
    {
        event CancelEventHandler OnCancel;

        void FireOnFailure(KindOfDL kindOfDL, KindOfDLItem item);

        void FireOnProgress(KindOfDL kindOfDL, KindOfDLItem item, byte value);

        /// <summary>
        /// Unlike the void Fire members, this returns a response to the caller.
        /// </summary>
        CommunicationErrorResponse FireOnCommunicationError(IISNr isNr);
    }
}
