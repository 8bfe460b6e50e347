/*
 * Declares the station operations of a message group, each aimed at an IS number plus station
 * address or at a call number. Get methods return data objects filled from the device answer, and
 * set and action methods return a bool. KeyEvent takes a received message, while OnKeyPressed and
 * OnKeyReleased pass a call number and a SubscriberKey.
 */
using System;
using System.Reflection;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.ProtocolLayer;
using Lanbevel.Communication.Transform;
using log4net;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of SubscriberMsgs that its callers use.
    /// </summary>
    public interface ISubscriberMsgs : IMessageGroup
    {
        event KeyEventHandler OnKeyPressed;
        event KeyEventHandler OnKeyReleased;
        void KeyEvent(IMessage msg, IDataReceived data);
        IDeskData GetDesk(IISNr isNr, IAddress address);
        IDeskData GetDesk(IISNr isNr, byte type, IAddress address);
        /// <summary>
        /// DeskData.ToBytes copies the stored record and replaces only the 13 volume bytes at
        /// offset 7 and the 13 extended volume bytes at offset 20. A record shorter than 33 bytes
        /// comes back unchanged, and changed CallNr, TagDriverDefault or LongText values are not in
        /// the returned bytes.
        /// </summary>
        bool SetDesk(IISNr isNr, IAddress address, IDeskData deskData);
        bool SetDesk(IISNr isNr, byte type, IAddress address, IDeskData deskData);
        IDriverData GetDriver(IISNr isNr, byte type, IAddress address);
        /// <summary>
        /// DSPParam needs 9 answer bytes; with fewer, IsEmpty is true and every value stays zero,
        /// and HasGooseneck is true only for a nonzero gooseneck gain.
        /// </summary>
        IDSPParam GetDSPParam(IISNr isNr, IAddress address);
        bool SetDSPParam(IISNr isNr, IAddress address, IDSPParam dspParam);
        bool SetDSPParamDevice(ICallNr callNr, IDSPParam dspParam);
        ISubscriberDetails GetDetailsCallNr(ICallNr callNr);
        ISubscriberDetails GetDetailsAddress(IISNr isNr, IAddress address);
        IClientInfo GetClientInfo(ICallNr callNr);
        IAudioInfo GetAudioInfo(ICallNr callNr);
        bool TonePlayback(ICallNr callNr, TonePlaybackPriority priority, byte level, ushort tone, byte duration);
        IIdentityInfo GetIdentityInfo(IISNr isNr, IAddress address);
        bool SetIdentityInfo(IISNr isNr, IAddress address, IIdentityInfo identityInfo);
        bool TurnOnSystemMessages(IISNr isNr, IAddress address, byte fromType, byte untilType);
        bool TurnOffSystemMessages(IISNr isNr);
        bool TurnOnOutputDialling(ICallNr callNr);
        bool TurnOffOutputDialling(ICallNr callNr);
        bool KeyPress(ICallNr callNr, SubscriberKey key);
        bool KeyRelease(ICallNr callNr, SubscriberKey key);
        bool KeySequence(ICallNr callNr, SubscriberKeys keys, bool preDialXX);
        bool FunctionKey(ICallNr callNr, FunctionKey key);
        bool ProcessConversation(ICallNr srcCallNr, ICallNr destCallNr);
        bool ProcessTestTone(IISNr isNr, IAddress address, TestToneCommands cmd);
        bool SwitchMicroOffAndOn(ICallNr callNr);
        IVolumeInfo GetVolumeInfo(ICallNr callNr, VolumeClass volumeClass);
        bool SetActVolume(ICallNr callNr, VolumeClass volumeClass, byte level);
        bool LineUp(IISNr isNr, IAddress address);
    }
}
