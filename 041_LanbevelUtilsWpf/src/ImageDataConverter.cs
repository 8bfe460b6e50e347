using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using log4net;

namespace Lanbevel.Utils.Wpf
{
  public static class ImageDataConverter
  {
    static readonly ILog Logger = LogManager.GetLogger(typeof(ImageDataConverter));

    /// <summary>
    /// Converts an Image as byte[] to an <c>System.Windows.Image</c>.
    /// </summary>
    /// <param name="sourceData">An image as byte[].</param>
    /// <param name="width">Specify the new width of the image</param>
    /// <param name="height">Specify the new height of the image</param>
    /// <param name="fill">If true, fill the given boundry, otherwise fit it</param>
    /// <param name="targetType">Defines the image format of the result</param>
    /// <param name="upscale">If the image is smaller than the specifed size, it is scaled up</param>
    /// <param name="preservePixelFormat">Decoding distorts the pixel format during conversion causing bad quality. Prevent that</param>
    /// <returns>byte[] containing the resized image</returns>
    public static byte[] Scale(byte[] sourceData, double width, double height, bool fill = false, ImageType targetType = ImageType.Png, bool upscale = true, bool preservePixelFormat = false)
    {
      if (sourceData == null)
        throw new ArgumentNullException("sourceData");

      try
      {
        // some distorted pixel format is generated during the decoding process
        // to avoid that strange scalin and bad quality we will use as source the
        // original image instead(preservePixelFormat = true).
        // Furthermore, if we want to fill the whole area, we don't need to preserve
        // the source pixel format, because the aspect ration cannot be preserved at
        // the same time.
        preservePixelFormat = preservePixelFormat || width <= 0 || height <= 0;

        var decoder = BitmapDecoder.Create(new MemoryStream(sourceData),
          preservePixelFormat
            ? BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreColorProfile
            : BitmapCreateOptions.IgnoreColorProfile,
          BitmapCacheOption.None);

        // if upscaling is false, we need to make sure that source images
        // that are smaller than the target are not scaled up
        if (!upscale)
        {
          // Only the first frame's size caps the target; other frames are not checked.
          if (width > decoder.Frames[0].PixelWidth)
            width = decoder.Frames[0].PixelWidth;

          if (height > decoder.Frames[0].PixelHeight)
            height = decoder.Frames[0].PixelHeight;
        }

        if (preservePixelFormat)
        {
          // Example: a 400x200 source with target 100x100 gives ratios 0.25 and 0.5, so the factor
          // is 0.25 and the target becomes 100x50.
          var widthRatio = width <= 0 ? 1 : width / decoder.Frames[0].PixelWidth;
          var heightRatio = height <= 0 ? 1 : height / decoder.Frames[0].PixelHeight;

          // choose the smaller zoom factor to avoid crop of image
          // and set the new width and height with this factor
          var factor = Math.Min(widthRatio, heightRatio);

          width = decoder.Frames[0].PixelWidth * factor;
          height = decoder.Frames[0].PixelHeight * factor;
        }

        using (var qualityStream = new MemoryStream())
        {
          var encoder = GetEncoder(targetType);

          // preserve all frames, they will be contained in the 
          // target image
          foreach (var currentFrame in decoder.Frames)
          {
            // Ratios are worked out per frame, so frames of different sizes all end up scaled to
            // the same target size.
            double xRatio = width / currentFrame.PixelWidth;
            double yRatio = height / currentFrame.PixelHeight;

            // if the fill flag is not specified and the caller wants to preserve the width to height ration then xRatio = yRatio where xRatio = width / currentFrame.PixelWidth
            // and yRatio = height / currentFrame.PixelHeight
            if (preservePixelFormat && !fill)
            {
              // Without fill, both axes use the smaller ratio so the image fits inside the box
              // instead of being stretched.
              xRatio = yRatio = Math.Min(xRatio, yRatio);
            }

            var scaledBitmap = new TransformedBitmap(
              currentFrame,
              new ScaleTransform(xRatio, yRatio));

            encoder.Frames.Add(BitmapFrame.Create(scaledBitmap));
          }

          encoder.Save(qualityStream);
          return qualityStream.ToArray();
        }
      }
      catch (Exception ex)
      {
        Logger.Error( ex );
        // Any decode or encode failure is logged and returns null, so callers must handle a null
        // result instead of an exception.
        return null;
      }
    }

    static BitmapEncoder GetEncoder(ImageType targetType)
    {
      switch (targetType)
      {
        case ImageType.Bmp:
          return new BmpBitmapEncoder();
        case ImageType.Gif:
          return new GifBitmapEncoder();
        case ImageType.Jpeg:
          return new JpegBitmapEncoder();
        // Any ImageType not listed here, Png included, is encoded as PNG.
        default:
          return new PngBitmapEncoder();
      }

    }
  }
}
