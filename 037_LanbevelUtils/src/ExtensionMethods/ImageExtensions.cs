/*
 * Encodes an Image into JPEG bytes held in memory. One overload saves with the default JPEG
 * settings. The other looks up the JPEG codec through GetEncoder, matched by the format's GUID,
 * and passes an explicit quality value to it.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Lanbevel.Utils.ExtensionMethods
{
    public static class ImageExtensions
    {
        private static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            return ImageCodecInfo.GetImageDecoders().FirstOrDefault(codec => codec.FormatID == format.Guid);
        }

        public static byte[] GetJpegData(this Image bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        public static byte[] GetJpegData(this Image bitmap, int quality)
        {
            var jpegEncoder = GetEncoder(ImageFormat.Jpeg);

            var qualityEncoder = Encoder.Quality;
            var parameters = new EncoderParameters(1);
            // The quality value is passed as a long; the GDI+ JPEG encoder reads it on a 0–100
            // scale.
            var parameter = new EncoderParameter(qualityEncoder, System.Convert.ToInt64(quality));
            parameters.Param[0] = parameter;

            using (var stream = new MemoryStream())
            { 
                // The quality is applied only through this overload, which takes a codec together
                // with its parameters.
                bitmap.Save(stream, jpegEncoder, parameters);
                return stream.ToArray();
            }
		}
	}
}
