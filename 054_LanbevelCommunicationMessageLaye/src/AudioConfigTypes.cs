namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// The data GetLightClientData reads: the audio data and the driver data, without DSP data.
    /// </summary>
    public interface ILightClientData : IAudioData
    {
        IDriverData DriverData { get; }
    }

    /// <summary>
    /// Class of a station as ClientAudioData.UpdateStationClass works it out.
    /// </summary>
    public enum StationClass
    {
        Unknown,
        Analog,
        NormalAnalog,
        Digital,
        ExtendedDigital,
        IPDigital,
        EE
    }

    /// <summary>
    /// System messages a subscriber can be asked to send (SubscriberMsgs.TurnOnSystemMessages).
    /// </summary>
    public enum SystemMessages : byte
    {
        BreakWatchdogIS = 0x01
    }

    /// <summary>
    /// Driver tags with a fixed meaning.
    /// </summary>
    public enum FixedDriverTags : byte
    {
        CommonHeadset = 0x60
    }
}
