/*
 * ScrollViewer whose CenterX and CenterY dependency properties, set from code, bindings or
 * animations, scroll so that the given content coordinate sits at the middle of the viewport.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lanbevel.Utils.Wpf
{
    public class AnimatedScrollViewer : ScrollViewer
    {
        /// <summary>
        /// Registered in the static constructor with a change callback and no explicit default, so
        /// both start at 0.
        /// </summary>
        public static DependencyProperty CenterXProperty { get; set; }
        public static DependencyProperty CenterYProperty { get; set; }

        public double CenterX
        {
            get { return (double)GetValue(CenterXProperty); }
            set
            {
                // Setting through the CLR property scrolls here, and again in the change callback
                // when the value differs; animations and bindings reach only the callback.
                CenterHorizontally(this, value);
                SetValue(CenterXProperty, value);
            }
        }

        public double CenterY
        {
            get { return (double)GetValue(CenterYProperty); }
            set
            {
                CenterVertically(this, value);
                SetValue(CenterYProperty, value);
            }
        }

        static AnimatedScrollViewer()
        {
            CenterYProperty = DependencyProperty.Register("CenterY", typeof(double), typeof(AnimatedScrollViewer),
                new PropertyMetadata(OnCenterYChanged));
            CenterXProperty = DependencyProperty.Register("CenterX", typeof(double), typeof(AnimatedScrollViewer),
                new PropertyMetadata(OnCenterXChanged));
        }

        private static void OnCenterXChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            CenterHorizontally(sender as AnimatedScrollViewer, (double)e.NewValue);
        }

        private static void CenterHorizontally(AnimatedScrollViewer viewer, double centerX)
        {
            // The offset is the center minus half the viewport: CenterX 500 with ViewportWidth 200
            // scrolls to 400.
            viewer.ScrollToHorizontalOffset(centerX - (viewer.ViewportWidth / 2));
        }

        private static void OnCenterYChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            CenterVertically(sender as AnimatedScrollViewer, (double)e.NewValue);
        }

        private static void CenterVertically(AnimatedScrollViewer viewer, double centerY)
        {
            // Same rule vertically: CenterY 300 with ViewportHeight 100 scrolls to 250.
            viewer.ScrollToVerticalOffset(centerY - (viewer.ViewportHeight / 2));
        }
    }
}
