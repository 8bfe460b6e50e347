namespace Lanbevel.Utils.Wpf.ExtensionMethods
{
   using System.Windows;

   /// <summary>The ui element extensions.</summary>
   public static class UIElementExtensions
   {
      /// <summary>The toggle visibility.</summary>
      /// <param name="target">The target.</param>
      /// <param name="invisible">The invisible.</param>
      public static void ToggleVisibility(this UIElement target, Visibility invisible)
      {
         // Hidden and Collapsed both switch to Visible. Passing Visible as invisible leaves a
         // visible element unchanged.
         target.Visibility = target.Visibility == Visibility.Visible ? invisible : Visibility.Visible;
      }

      /// <summary>The toggle visibility.</summary>
      /// <param name="target">The target.</param>
      public static void ToggleVisibility(this UIElement target)
      {
         target.ToggleVisibility(Visibility.Collapsed);
      }

   }
}
