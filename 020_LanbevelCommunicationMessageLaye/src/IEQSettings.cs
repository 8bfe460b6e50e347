/*
 * Holds an eight-band equalizer for microphone and loudspeaker. Each band from 62 Hz to 8 kHz
 * takes one byte, and each side has a status byte.
 */
namespace Lanbevel.Communication.MessageLayer
{
    public interface IEQSettings
    {
        byte Mic62Hz { get; set; }

        byte Mic125Hz { get; set; }

        byte Mic250Hz { get; set; }

        byte Mic500Hz { get; set; }

        byte Mic1KHz { get; set; }

        byte Mic2KHz { get; set; }

        byte Mic4KHz { get; set; }

        byte Mic8KHz { get; set; }

        byte MicEquStatus { get; set; }

        byte LS62Hz { get; set; }

        byte LS125Hz { get; set; }

        byte LS250Hz { get; set; }

        byte LS500Hz { get; set; }

        byte LS1KHz { get; set; }

        byte LS2KHz { get; set; }

        byte LS4KHz { get; set; }

        byte LS8KHz { get; set; }

        byte LSEquStatus { get; set; }

        /// <summary>
        /// legacyMode selects the byte form for older plug-ins, the same flag SetCardEQ passes
        /// through.
        /// </summary>
        byte[] ToBytes(bool legacyMode);
    }
}
