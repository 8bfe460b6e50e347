/*
 * Holds DSP settings for a station: AVC volume, levels, and microphone gains including the old
 * internal and external gains. ToBytes serializes them, and HasGooseneck is read-only.
 */
namespace Lanbevel.Communication.MessageLayer
{
    public interface IDSPParam
    {
        byte AVCVolume { get; set; }
        byte Levels { get; set; }
        byte MicGainInt { get; set; }
        byte MicGainExt { get; set; }
        byte MicGainGoose { get; set; }
        byte MicGainHeadset { get; set; }
        byte OldMicGainInt { get; set; }
        byte OldMicGainExt { get; set; }
        byte ExStationType { get; set; }
        bool HasGooseneck { get; }

        byte[] ToBytes();
    }
}
