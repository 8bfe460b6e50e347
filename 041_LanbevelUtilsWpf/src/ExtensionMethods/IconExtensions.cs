/*
 * Converts a GDI+ icon into a WPF ImageSource by saving it into a memory stream and decoding that
 * stream.
 */
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Lanbevel.Utils.Wpf.ExtensionMethods
{
    public static class IconExtensions
    {
        public static ImageSource ToImageSource(this System.Drawing.Icon icon)
        {
            using (var stream = new MemoryStream())
            {
                icon.Save(stream);
                stream.Seek(0, SeekOrigin.Begin);
                // OnLoad reads all the data now, so the frame stays usable after the stream is
                // disposed.
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }
    }
}
