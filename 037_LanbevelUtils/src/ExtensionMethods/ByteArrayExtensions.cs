/*
 * Decodes an encoded image from the byte array and redraws it stretched to exactly width by
 * height, so the aspect ratio is not kept. It then returns the result as PNG bytes, whatever the
 * input format was.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace Lanbevel.Utils.ExtensionMethods
{
	public static class ByteArrayExtensions
	{
		public static byte[] ScaleImage(this byte[] imageData, int width, int height)
		{
			using (var result = new Bitmap(width, height))
			{
			using (var mStream = new MemoryStream(imageData))
			using (var bmp = new Bitmap(mStream))
			{

				// Copies the source DPI so the scaled bitmap reports the same resolution as the
				// input.
				result.SetResolution(bmp.HorizontalResolution, bmp.VerticalResolution);
				using(var g = Graphics.FromImage(result))
				    {
                        g.CompositingQuality = CompositingQuality.HighQuality;
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.SmoothingMode = SmoothingMode.HighQuality;
                        g.DrawImage(bmp, 0, 0, result.Width, result.Height);
				    }
			}

            using (var stream = new MemoryStream()) {
                // The source streams are already disposed here, which is fine because the pixels
                // were drawn into result.
                result.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
			}
	    }
	}
}
