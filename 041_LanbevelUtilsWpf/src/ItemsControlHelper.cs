/*
 * Applies a shared Margin to every FrameworkElement child of a Panel, and a TextWrapping to every
 * TextBlock child, through attached properties. Setting Margin on a Panel subscribes it to Loaded,
 * and only then, in PanelLoaded, are both values copied onto the children present at that moment.
 * TextWrapping has no callback of its own, so it is applied only in that pass.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Lanbevel.Utils.ExtensionMethods;

namespace Lanbevel.Utils.Wpf
{
    public static class ItemsControlHelper
    {
        /// <summary>
        /// The default is a zero Thickness, so setting Margin to 0 raises no change and attaches no
        /// Loaded handler.
        /// </summary>
        public static readonly DependencyProperty MarginProperty = DependencyProperty.RegisterAttached("Margin", typeof(Thickness), typeof(ItemsControlHelper), new UIPropertyMetadata(default(Thickness), MarginChanged));
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.RegisterAttached("TextWrapping", typeof(TextWrapping), typeof(ItemsControlHelper), new UIPropertyMetadata(TextWrapping.NoWrap));

        public static Thickness GetMargin(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(MarginProperty);
        }

        public static TextWrapping GetTextWrapping(DependencyObject obj)
        {
            return (TextWrapping)obj.GetValue(TextWrappingProperty);
        }

        public static void SetMargin(DependencyObject obj, Thickness value)
        {
            obj.SetValue(MarginProperty, value);
        }

        public static void SetTextWrapping(DependencyObject obj, TextWrapping value)
        {
            obj.SetValue(TextWrappingProperty, value);
        }

        private static void MarginChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Targets that are not a Panel are ignored.
            var panel = sender as Panel;

            if (panel == null)
            {
                return;
            }

            panel.Loaded += PanelLoaded;
        }

        private static void PanelLoaded(object sender, RoutedEventArgs e)
        {
            var panel = sender as Panel;

            SetMargin(panel);
            SetTextWrapping(panel);
        }

        private static void SetMargin(Panel panel)
        {
            Thickness margin = GetMargin(panel);

            // Only direct children are changed; nested elements keep their own margins.
            panel.Children.OfType<FrameworkElement>().ForEach(x => x.Margin = margin);
        }

        private static void SetTextWrapping(Panel panel)
        {
            TextWrapping textWrapping = GetTextWrapping(panel);

            panel.Children.OfType<TextBlock>().ForEach(x => x.TextWrapping = textWrapping);
        }
    }
}
