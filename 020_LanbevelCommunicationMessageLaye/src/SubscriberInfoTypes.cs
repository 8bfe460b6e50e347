using System;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    // Data objects SubscriberMsgs fills from the device answers (GetDriver, GetDSPParam,
    // GetClientInfo, GetAudioInfo).

    public class DriverData : IDriverData
    {
        public byte StationType { get; set; }
    }

    /// <summary>
    /// DSP parameters in answer order: AVC volume, levels, mic gains internal/external/gooseneck/
    /// headset, old mic gains internal/external, ex-station type.
    /// </summary>
    public class DSPParam : IDSPParam
    {
        private const int Length = 9;

        public DSPParam(byte[] bytes)
        {
            IsEmpty = bytes.Length < Length;
            if (!IsEmpty)
            {
                AVCVolume = bytes[0];
                Levels = bytes[1];
                MicGainInt = bytes[2];
                MicGainExt = bytes[3];
                MicGainGoose = bytes[4];
                MicGainHeadset = bytes[5];
                OldMicGainInt = bytes[6];
                OldMicGainExt = bytes[7];
                ExStationType = bytes[8];
            }
        }

        /// <summary>
        /// Parameters for a station that has none yet (headsets and the DSP station types): all zero.
        /// </summary>
        public static DSPParam CreateDefaultDSPParam(IISNr isNr)
        {
            return new DSPParam(new byte[Length]);
        }

        public bool IsEmpty { get; private set; }
        public byte AVCVolume { get; set; }
        public byte Levels { get; set; }
        public byte MicGainInt { get; set; }
        public byte MicGainExt { get; set; }
        public byte MicGainGoose { get; set; }
        public byte MicGainHeadset { get; set; }
        public byte OldMicGainInt { get; set; }
        public byte OldMicGainExt { get; set; }
        public byte ExStationType { get; set; }

        public bool HasGooseneck
        {
            get { return MicGainGoose != 0; }
        }

        public byte[] ToBytes()
        {
            return new byte[] { AVCVolume, Levels, MicGainInt, MicGainExt, MicGainGoose, MicGainHeadset, OldMicGainInt, OldMicGainExt, ExStationType };
        }
    }

    public class ClientInfo : IClientInfo
    {
        public IISNr ISNr { get; set; }
        public IAddress Address { get; set; }
        public byte ClientTag { get; set; }
        public byte DriverTag { get; set; }
        public byte CardType { get; set; }
        public byte CardFeature { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// Audio info: the level byte holds the current level (low nibble) and the mic level (high
    /// nibble); the conversation byte holds the conversation level in its low nibble.
    /// </summary>
    public class AudioInfo : IAudioInfo
    {
        public byte Level
        {
            set
            {
                CurrentLevel = (byte)(value & 0x0F);
                MicLevel = (byte)(value >> 4);
            }
        }

        public byte CurrentLevel { get; private set; }
        public byte MicLevel { get; private set; }

        public byte ActConvInfo
        {
            set { ActConvLevel = (byte)(value & 0x0F); }
        }

        public byte ActConvLevel { get; private set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
