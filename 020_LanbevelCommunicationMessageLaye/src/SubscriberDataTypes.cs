using System;
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    // Data objects of SubscriberMsgs and AccessMsgs that the device answers are turned into.

    public interface ISubscriberData
    {
    }

    public interface IVolumeInfo
    {
        byte ActLevel { get; set; }
        byte MaxLevel { get; set; }
    }

    /// <summary>
    /// Actual and maximum volume: the last data byte of the answers to the two GetVolumeInfo requests.
    /// </summary>
    public class VolumeInfo : IVolumeInfo
    {
        public VolumeInfo(IDataReceived actVolume, IDataReceived maxVolume)
        {
            byte[] act = actVolume.Messages[0].Data;
            byte[] max = maxVolume.Messages[0].Data;
            ActLevel = act[act.Length - 1];
            MaxLevel = max[max.Length - 1];
        }

        public byte ActLevel { get; set; }
        public byte MaxLevel { get; set; }
    }

    /// <summary>
    /// One identity value of a station: the offset it is read from and written to, and its value.
    /// </summary>
    public class IdentityInfoValue
    {
        private byte value;

        public IdentityInfoValue(byte offset)
        {
            Offset = offset;
        }

        public byte Offset { get; private set; }

        public bool IsValid { get; private set; }

        public byte Value
        {
            get { return value; }
            set { this.value = value; IsValid = true; }
        }
    }

    public interface IIdentityInfo
    {
        IdentityInfoValue IDGainMicInt { get; }
    }

    public class IdentityInfo : IIdentityInfo
    {
        public IdentityInfo()
        {
            IDGainMicInt = new IdentityInfoValue(0x00);
        }

        public IdentityInfoValue IDGainMicInt { get; private set; }
    }

    /// <summary>
    /// Desk data as GetDesk reads it; SetDesk writes the same bytes back with the volumes as they
    /// are now. The desk record: length, desk tag, IS, address, call number (2 bytes), default
    /// driver tag, the volume bytes (one per volume index: 0 the master volume, then one per
    /// VolumeClass code), the extended volume bytes (same indices), the long text (ASCII, 00 ends it).
    /// </summary>
    public class DeskData : IDeskData
    {
        /// <summary>Number of volume indices: the master volume and the twelve volume classes.</summary>
        public const int VolumeCount = 13;

        private const int CallNrOffset = 4;
        private const int TagDriverDefaultOffset = 6;
        private const int VolumesOffset = 7;
        private const int VolumesExOffset = VolumesOffset + VolumeCount;
        private const int LongTextOffset = VolumesExOffset + VolumeCount;

        private byte[] bytes;

        public DeskData(byte[] bytes)
        {
            this.bytes = bytes;
            Volumes = new byte[0];
            VolumesEx = new byte[0];
            LongText = string.Empty;
            if (bytes.Length >= LongTextOffset)
            {
                CallNr = new CallNr(bytes[CallNrOffset], bytes[CallNrOffset + 1]);
                TagDriverDefault = bytes[TagDriverDefaultOffset];
                Volumes = new byte[VolumeCount];
                Array.Copy(bytes, VolumesOffset, Volumes, 0, VolumeCount);
                VolumesEx = new byte[VolumeCount];
                Array.Copy(bytes, VolumesExOffset, VolumesEx, 0, VolumeCount);
                int end = Array.IndexOf(bytes, (byte)0, LongTextOffset);
                LongText = System.Text.Encoding.ASCII.GetString(bytes, LongTextOffset, (end < 0 ? bytes.Length : end) - LongTextOffset);
            }
        }

        public byte[] Volumes { get; set; }

        public byte GetVolume(int index)
        {
            return Volumes[index];
        }

        public byte[] VolumesEx { get; set; }

        public byte GetVolumeEx(int index)
        {
            return VolumesEx[index];
        }

        public IVolumeInfo HeadsetVolume { get; set; }
        public ICallNr CallNr { get; set; }
        public byte TagDriverDefault { get; set; }
        public string LongText { get; set; }
        public ICallNr CallNrLong { get; set; }

        public byte[] ToBytes()
        {
            byte[] record = (byte[])bytes.Clone();
            if (record.Length >= LongTextOffset)
            {
                Array.Copy(Volumes, 0, record, VolumesOffset, Math.Min(Volumes.Length, VolumeCount));
                Array.Copy(VolumesEx, 0, record, VolumesExOffset, Math.Min(VolumesEx.Length, VolumeCount));
            }
            return record;
        }
    }

    /// <summary>
    /// Sequence of keys for SubscriberMsgs.KeySequence, sent as one word.
    /// </summary>
    public class SubscriberKeys
    {
        public ushort Sequence { get; set; }
    }

    /// <summary>
    /// An access subscriber of the GetAccessSubscribers answer (4 byte record: type, address, tag).
    /// </summary>
    public class SubscriberInfo
    {
        public SubscriberInfo(byte type, IAddress address, byte tag)
        {
            Type = type;
            Address = address;
            Tag = tag;
        }

        public byte Type { get; private set; }
        public IAddress Address { get; private set; }
        public byte Tag { get; private set; }
    }

    public interface ISubscriberInfos : IList<SubscriberInfo>
    {
    }

    public class SubscriberInfos : List<SubscriberInfo>, ISubscriberInfos
    {
    }

    public interface ISisCopyProtectionStateInfo
    {
        IISNr ISNr { get; }
        SisSetupState State { get; }
        TimeSpan MaxRetentionTime { get; }
    }

    /// <summary>
    /// State info of the SIS copy protection: the byte at index is the state, then the retention time.
    /// </summary>
    public class SisCopyProtectionStateInfo : ISisCopyProtectionStateInfo
    {
        public SisCopyProtectionStateInfo(IISNr isNr, byte[] bytes, int index)
        {
            ISNr = isNr;
            if (bytes.Length > index)
            {
                State = (SisSetupState)bytes[index];
                MaxRetentionTime = SisCountdownTime.BytesToTimeSpan(bytes, index + 1);
            }
        }

        public IISNr ISNr { get; private set; }
        public SisSetupState State { get; private set; }
        public TimeSpan MaxRetentionTime { get; private set; }
    }
}
