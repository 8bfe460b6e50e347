namespace Lanbevel.Utils.Wpf.ExtensionMethods
{
   using System;
   using System.Drawing;

   using System.Windows;
   using System.Windows.Forms;

   using Point = System.Windows.Point;

   /// <summary>
   ///    Contains extension methods for <see cref="Point" /> struct.
   /// </summary>
   public static class PointExtensions
   {
      /// <summary>
      ///    Gets the screen bounds.
      /// </summary>
      /// <param name="point">
      /// The point.
      /// </param>
      /// <param name="workingAreaOnly">
      /// If set to true - return only working area bounds (without TaskBar).
      /// </param>
      /// <returns>
      /// <see cref="Rect" /> with screen bounds.
      /// </returns>
      public static Rect GetScreenBounds(this Point point, Boolean workingAreaOnly)
      {
         // Math.Round rounds halves to even before the lookup, so 2.5 becomes 2 and 3.5 becomes 4.
         Int32 x = (Int32)Math.Round(point.X);
         Int32 y = (Int32)Math.Round(point.Y);

         // A point outside every monitor still yields the nearest screen.
         Screen screen = Screen.FromPoint(new System.Drawing.Point(x, y));

         Rectangle bounds =
            workingAreaOnly
               ? screen.WorkingArea
               : screen.Bounds;

         // The values are copied as Screen reports them, without conversion to device-independent
         // units.
         return new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height);
      }
   }
}
