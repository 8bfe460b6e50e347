/*
 * Lets XAML give an Image or an ImageBrush its picture from a Stream through two attached
 * properties. Whenever Stream changes, StreamChanged builds a BitmapImage from it, optionally
 * decoded at DecodePixelHeight, and assigns it as the target's source; a null stream clears the
 * source. DecodePixelHeight has no callback of its own, so it takes effect only if it is set
 * before Stream changes.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Lanbevel.Utils.Wpf
{
    public static class ImageStreamLoader
    {
        /// <summary>
        /// The default of 0 means the picture is decoded at its own height.
        /// </summary>
        public static readonly DependencyProperty DecodePixelHeightProperty = DependencyProperty.RegisterAttached("DecodePixelHeight", typeof (int), typeof (ImageStreamLoader), new UIPropertyMetadata(0));

        public static readonly DependencyProperty StreamProperty = DependencyProperty.RegisterAttached("Stream", typeof (Stream), typeof (ImageStreamLoader), new UIPropertyMetadata((Stream) null, StreamChanged));

        public static int GetDecodePixelHeight(DependencyObject obj)
        {
            return (int) obj.GetValue(DecodePixelHeightProperty);
        }

        public static Stream GetStream(DependencyObject obj)
        {
            return (Stream) obj.GetValue(StreamProperty);
        }

        public static void SetDecodePixelHeight(DependencyObject obj, int value)
        {
            obj.SetValue(DecodePixelHeightProperty, value);
        }

        public static void SetStream(DependencyObject obj, Stream value)
        {
            obj.SetValue(StreamProperty, value);
        }

        private static void StreamChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var image = sender as Image;

            // Read through the getter, which at this point holds the new value.
            var s = GetStream(sender);

            if (image != null)
            {
                if (s == null)
                {
                    image.Source = null;
                    return;
                }

                var bitmap = new BitmapImage();
                // StreamSource and DecodePixelHeight are only accepted between BeginInit and
                // EndInit.
                bitmap.BeginInit();
                bitmap.StreamSource = s;
                // Only a positive height is applied: 100 on a 400-pixel-tall picture decodes it
                // 100 pixels high with the width scaled to keep the aspect ratio, while 0 or less
                // keeps the full size.
                if (GetDecodePixelHeight(image) > 0)
                {
                    bitmap.DecodePixelHeight = GetDecodePixelHeight(image);
                }
                bitmap.EndInit();
                image.Source = bitmap;
            }
            else
            {
                // Senders that are neither an Image nor an ImageBrush are left untouched.
                var imageBrush = sender as ImageBrush;

                if (imageBrush != null)
                {
                    if (s == null)
                    {
                        imageBrush.ImageSource = null;
                        return;
                    }

                    var bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.StreamSource = s;
                    if (GetDecodePixelHeight(imageBrush) > 0)
                    {
                        bitmap.DecodePixelHeight = GetDecodePixelHeight(imageBrush);
                    }
                    bitmap.EndInit();
                    imageBrush.ImageSource = bitmap;
                }
            }
        }
    }
}
