/*
 * Item kinds None, Library, PlaylistRoot, Playlist and OrgaNode, numbered 0 to 4.
 */
using Lanbevel.Communication.PreAudioClient.Support;
using System.Windows.Forms;

namespace Lanbevel.Communication.PreAudioClient.Support
{
  public enum PreAudioType
  {
    None = 0,
    Library,
    PlaylistRoot,
    Playlist,
    OrgaNode
  }
}
