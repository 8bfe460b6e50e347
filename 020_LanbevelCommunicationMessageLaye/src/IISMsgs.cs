/*
 * Requests, incoming-message handlers and events of one message group. Most requests take an IISNr
 * first and return either IDataReceived, bool or a typed result. A further five methods with the
 * same (IMessage, IDataReceived) signature carry the names of the five events at the end. Error
 * and GetDependentMessageInterfaces come from IMessageGroup.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.ProtocolLayer;
using Lanbevel.Utils.Functions;
using log4net;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of ISMsgs that its callers use.
    /// </summary>
    public interface IISMsgs : IMessageGroup
    {
        IOnlineIntercomServers GetOnlineIntercomServers();
        IOnlineSubscribers GetOnlineSubscribers(IISNr isNr);
        IRemoteStation GetRemoteStation(IISNr isNr, IAddress address);
        bool Initialize(IISNr isNr, IISNr newISNr);
        /// <summary>
        /// The second overload adds keepIPAddress; the first takes no such flag.
        /// </summary>
        bool Initialize(IISNr isNr, IISNr newISNr, bool keepIPAddress);
        bool Restart(IISNr isNr);
        /// <summary>
        /// Takes only the IISNr, while ManagedRestart below also takes a byte mode, a byte waitMask
        /// and a string waitTime.
        /// </summary>
        IDataReceived ManagedRestartGetState(IISNr isNr);
        IDataReceived ManagedRestart(IISNr isNr, byte mode, byte waitMask, string waitTime);
        IDataReceived ConfigProcessingState(IISNr isNr, ushort configStatusClearMask);
        ICPUObject GetCPUObject(IISNr isNr);
        IComment GetComment(IISNr isNr);
        IComment GetComment(IISNr isNr, IAddress address);
        /// <summary>
        /// Gives its two results through out parameters, which the language requires an
        /// implementation to assign even when it returns false.
        /// </summary>
        bool GetAddressForCallNr(ICallNr callNr, out IISNr isNr, out IAddress address);
        IDataReceived WriteCPUData(IISNr isNr, byte position, string dataToWrite);
        IDataReceived WriteComment(IISNr isNr, IComment comment);
        IInputAddresses GetInputAddresses(IISNr isNr);
        /// <summary>
        /// The overloads differ only by a ushort passwd, a pattern repeated for
        /// ShortNVDirectoryRead.
        /// </summary>
        IInputAddresses GetInputAddresses(IISNr isNr, ushort passwd);
        IStationInputDetails GetStationInputDetails(IISNr isNr, Common.DataTypes.IAddress inputAddress);
        IInputDetails GetInputDetails(IISNr isNr, Lanbevel.Communication.Common.DataTypes.IAddress inputAddress);
        bool SetLoudness(ISLoudness loudness);
        /// <summary>
        /// tagFrom and tagTo are bytes, as in GetSoftwareVersion and NVRamRead, so each spans 0 to
        /// 255.
        /// </summary>
        IDownloadDataCard GetCardFromSlot(IISNr isNr, byte slot, byte tagFrom, byte tagTo);
        IDownloadDataStation GetStationFromSlotPosition(IISNr isNr, byte slot, byte position);
        Common.DataTypes.IVersionInfos GetSoftwareVersion(IISNr isNr, IAddress address, byte tagFrom, byte tagTo, Common.DeviceTypes deviceTypes, bool extendedClient);
        /// <summary>
        /// MemoryRead and MemoryRead2 share one signature. The address is passed as raw bytes, and
        /// bytesToRead, being a byte, limits one read to 255 bytes.
        /// </summary>
        IDataReceived MemoryRead(IISNr isNr, byte[] address, byte bytesToRead);
        IDataReceived MemoryRead2(IISNr isNr, byte[] address, byte bytesToRead);
        /// <summary>
        /// Write data is passed as a string here and in the NV writes, not as a byte array.
        /// </summary>
        IDataReceived MemoryWrite(IISNr isNr, byte[] address, string dataToWrite);
        IDataReceived NVRecordWrite(IISNr isNr, string dataToWrite);
        IDataReceived NVRecordWrite(IISNr isNr, byte type, IAddress address, string dataToWrite);
        IDataReceived NVRecordRead(IISNr isNr, byte type, IAddress address);
        /// <summary>
        /// The extra exactReceiveMsgCheck flag is the only difference from the overload above;
        /// NVRecordReadEx follows the same pattern.
        /// </summary>
        IDataReceived NVRecordRead(IISNr isNr, byte type, IAddress address, bool exactReceiveMsgCheck);
        IDataReceived NVRecordReadEx(IISNr isNr, byte type, IAddress address);
        IDataReceived NVRecordReadEx(IISNr isNr, byte type, IAddress address, bool exactReceiveMsgCheck);
        IDataReceived NVRamWrite(IISNr isNr, IAddress address, byte type, byte position, string dataToWrite);
        IDataReceived NVRamWriteEx(IISNr isNr, IAddress address, byte type, byte position, string dataToWrite);
        IDataReceived NVRamRead(IISNr isNr, IAddress address, byte tagFrom, byte tagTo, byte position, byte bytesToRead);
        /// <summary>
        /// Adds an nvType byte to the six-argument NVRamRead.
        /// </summary>
        IDataReceived NVRamRead(IISNr isNr, IAddress address, byte tagFrom, byte tagTo, byte position, byte bytesToRead, byte nvType);
        INVDirData NVDirectoryReadDownload(IISNr isNr, ushort passwd, IVersionInfo isVersion);
        INVDirData NVDirectoryRead(IISNr isNr, NVDirectoryType type, ushort passwd);
        IDataReceived ShortNVDirectoryRead(IISNr isNr, byte type, byte[] address);
        IDataReceived ShortNVDirectoryRead(IISNr isNr, byte type, byte[] address, ushort passwd);
        /// <summary>
        /// Two ways to read online data: by call number, or by IISNr plus address, with the mode
        /// byte first in both.
        /// </summary>
        IDataReceived ReadOnlineDataCallNr(byte mode, ICallNr callNr);
        IDataReceived ReadOnlineDataAddress(byte mode, IISNr isNr, IAddress address);
        /// <summary>
        /// The timeout is a ushort, 0 to 65535; its unit is not given here.
        /// </summary>
        bool Alive(ICallNr inputCallNr, ushort timeout);
        bool WatchdogAnswer(ICallNr inputCallNr, byte groupNumber);
        bool SendIcxChallengeResponse(byte[] response);
        /// <summary>
        /// StartEvent, RestartingEvent, NoIcxLicense, IcxLicenseRepeatMsg and Watchdog each share
        /// their name with one of the events below.
        /// </summary>
        void StartEvent(IMessage msg, IDataReceived data);
        void RestartingEvent(IMessage msg, IDataReceived data);
        void NoIcxLicense(IMessage msg, IDataReceived data);
        void IcxLicenseRepeatMsg(IMessage msg, IDataReceived data);
        void Watchdog(IMessage msg, IDataReceived data);
        IMessage GetByName(string messageName);
        /// <summary>
        /// Three overloads take a message name, a message object, or nothing.
        /// </summary>
        void ResetMessageParams(string messageName);
        void ResetMessageParams(IMessage msg);
        void ResetMessageParams();
        event ISStartEventHandler OnStart;
        event ISRestartingEventHandler OnRestarting;
        event ISNoIcxLicenseEventHandler OnNoIcxLicense;
        event ISWatchdogEventHandler OnWatchdog;
        event ISIcxLicenseRepeatMsgEventHandler OnIcxLicenseRepeatMsg;
    }
}
