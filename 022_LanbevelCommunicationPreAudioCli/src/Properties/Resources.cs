using System.Drawing;

namespace Lanbevel.Communication.PreAudioClient.Properties
{
    /// <summary>
    /// The player buttons' images; the art is not in the repository, so each is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap PlayHS => new Bitmap(16, 16);

        internal static Bitmap StopHS => new Bitmap(16, 16);
    }
}
