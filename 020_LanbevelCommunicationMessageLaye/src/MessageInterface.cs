/*
 * Declares a callback signature for received user messages and two int-backed enums of explicit
 * volume codes.
 */
namespace Lanbevel.Communication.MessageLayer
{
    public delegate void UserMessageReceivedEventHandler(UserMessage message, IDataReceived dataReceived);
    /// <summary>
    /// Members start at 1, so default(VolumeMode), which is 0, matches no named member; VolumeClass
    /// does the same.
    /// </summary>
    public enum VolumeMode : int
    {
        Max = 0x01,
        Min = 0x02,
        Fix = 0x03,
    }
    /// <summary>
    /// Enumeration containing different volume classes.
    /// </summary>
    public enum VolumeClass : int
    {
        Tones = 0x01,
        Gong = 0x02,
        Music = 0x03,
        AllCall = 0x04,
        Duplex = 0x05,
        Simplex = 0x06,
        FullDuplex = 0x07,
        Handset = 0x08,
        Buzzer = 0x09,
        Feedback_6T = 0x0A,
        Conference = 0x0B,
        Headset = 0x0C,
  }
}
