/*
 * Declares the SIS master operations of a message group, each addressed to one intercom server by
 * an IISNr. Request methods return a typed answer interface, raw IDataReceived or a bool. Four
 * void members take a received IMessage and its IDataReceived instead of an IS number. The four
 * events pass their results in argument objects: for OnSftpDownload that is the server, progress,
 * download state and error code.
 */
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.ProtocolLayer;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.Defines;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Reflection;
using Lanbevel.Utils.Functions;
using log4net;
using System.Windows.Forms;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of SisMsgs that its callers use.
    /// </summary>
    public interface ISisMsgs : IMessageGroup
    {
        event EventHandler<SftpDownloadEventArgs> OnSftpDownload;
        event IsPossibleKeySubscriberEventHandler OnIsPossibleKeySubscriber;
        event SisMasterObjectReceivedEventHandler OnSISMasterObjectReceived;
        event SisMasterDirectoryReceivedEventHandler OnSISMasterDirectoryReceived;
        ISisErrorCode CreateInstance(IISNr isNr, IISNr isNrToAdd);
        ISisErrorCode RemoveInstance(IISNr isNr, IISNr isNrToRemove);
        ISisDeviceRuntimeKey DeviceCopyProtection(IISNr isNr, short numberRemainingAdresses, PhysicalAddress macAddress);
        /// <summary>
        /// In SIS master messages a countdown time is 4 bytes of seconds, high byte first, so 00 00
        /// 0E 10 gives 3600 seconds, one hour; SisCountdownTime returns TimeSpan.Zero when fewer
        /// than 4 bytes follow the index.
        /// </summary>
        ISisMasterState GetSisMasterState(IISNr isNr);
        ISisKeySubscribersState GetSisKeySubscribersState(IISNr isNr);
        bool GetIsPossibleSisKeySubscriber(string subscriberCallNr);
        ISisDeviceRuntimeKey GetSisRuntimeKey(IISNr isNr);
        ISisCopyProtectionSettings GetCopyProtectionSettings(IISNr isNr);
        /// <summary>
        /// SisCopyProtectionStateInfo reads the state byte at its index and the retention time
        /// right after it; when the data ends at or before the index, State stays Unknown and
        /// MaxRetentionTime stays zero.
        /// </summary>
        ISisCopyProtectionStateInfo GetCopyProtectionStateInfo(IISNr isNr, SisSetupState state);
        ISisCopyProtectionStateInfos GetCopyProtectionStateInfos(IISNr isNr);
        ISisPendingActivationData GetSisPendingActivationData(IISNr isNr);
        IDataReceived SendSisMaster(IISNr isNr, byte subType, string data);
        bool StartSftpDownload(IISNr isNr, string url, string user, string password);
        bool CountOfMasterDataToSend(IISNr isNr, ushort countOfObjects);
        bool SendMasterObject(IISNr isNr, ushort dataLength, string data);
        bool StartReceiveSisMasterObjects(IISNr isNr);
        ISisCountOfObjectsToReceive CountOfSisMasterObjectsToReceive(IISNr isNr);
        void SftpDownloadResponse(IMessage msg, IDataReceived data);
        void IsPossibleKeySubscriberResponse(IMessage msg, IDataReceived data);
        void SisMasterObjectReceived(IMessage msg, IDataReceived data);
        void SisDirectoryReceived(IMessage msg, IDataReceived data);
        IDataReceived SendSisMasterWaitLongerForResponse(IISNr isNr, byte subType, string data);
        bool GetSisDirectory(IISNr isNr, uint masterId);
        IDataReceived GetSpecificSisObject(IISNr isNr, uint masterId, DataLineTag tag, byte address, byte intercomServerNo);
        bool SendLegacyMasterRemoteDeleteCommand(IISNr isNr, string commandToExecute, string data);
        bool SendLegacyMasterRemoteCommand(IISNr isNr, string commandToExecute, string data);
        IDataReceived ReceiveLegacyMasterData(IISNr isNr, string commandToExecute);
    }
}
