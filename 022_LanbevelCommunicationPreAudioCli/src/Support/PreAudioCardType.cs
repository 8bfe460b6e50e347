/*
 * Card types with values 0, 2 and 8, each carrying a MultilangKey attribute that names its text
 * entry.
 */
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.PreAudioClient.Support
{
  public enum PreAudioCardType
  {
    [MultilangKey("Lanbevel_Communication_CommunicationCCT_Support_None")]
    None = 0,
    [MultilangKey("Lanbevel_Communication_CommunicationCCT_Support_MB_2")]
    MB_2 = 2,
    [MultilangKey("Lanbevel_Communication_CommunicationCCT_Support_MB_8")]
    MB_8 = 8,
  }
}
