using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Lanbevel.Utils.Wpf
{
  /// <summary>
  /// This class represents an image control wherein clicking on a part of the image which is
  /// not transparent, registers a click on the image.
  /// </summary>
  public class OpaqueClickableImage : System.Windows.Controls.Image
  {
    public Int32 TransparencyThreshold { get; set; }
    protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
    {
      // A negative threshold turns off the pixel test, so the whole bounds are clickable.
      if (TransparencyThreshold >= 0)
      {
        // The cast throws if Source is not a BitmapSource.
        BitmapSource bitmap = (BitmapSource)Source;

        // The hit point is mapped proportionally onto source pixels, which assumes the image is
        // stretched to fill ActualWidth and ActualHeight.
        int pixelX = Math.Min((int)((hitTestParameters.HitPoint.X / this.ActualWidth) * bitmap.PixelWidth), bitmap.PixelWidth - 1);
        int pixelY = Math.Min((int)((hitTestParameters.HitPoint.Y / this.ActualHeight) * bitmap.PixelHeight), bitmap.PixelHeight - 1);

        byte[] pixels = new byte[4];
        // Reading the alpha value from byte 3 with a 4-byte stride assumes a 32-bit pixel format
        // that stores alpha last.
        bitmap.CopyPixels(new System.Windows.Int32Rect(pixelX, pixelY, 1, 1), pixels, 4, 0);
        if (pixels[3] > TransparencyThreshold)
          return new PointHitTestResult(this, hitTestParameters.HitPoint);
        return null;
      }
      return new PointHitTestResult(this, hitTestParameters.HitPoint);
    }
  }
}
