/*
 * File kinds: Unknown, Wav and Lanbevel, numbered 0 to 2.
 */
namespace Lanbevel.Communication.PreAudioClient.Support
{
  public enum PreAudioFileType
  {
    Unknown = 0,
    Wav,
    Lanbevel
  }
}
