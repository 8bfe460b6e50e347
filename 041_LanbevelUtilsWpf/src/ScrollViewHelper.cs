/*
 * Attached properties that let a binding move a ScrollViewer, whose own offset properties are
 * read-only. A change to either value calls the matching ScrollTo method. The link runs one way:
 * user scrolling does not write back here.
 */
namespace Lanbevel.Utils.Wpf
{
    using System.Windows;
    using System.Windows.Controls;
    using Lanbevel.Utils.ExtensionMethods;

    public static class ScrollViewHelper
    {
        /// <summary>
        /// The default is 0; callbacks fire only when the value changes, so setting it to 0 on a
        /// fresh viewer does not scroll.
        /// </summary>
        public static readonly DependencyProperty HorizontalOffsetProperty =
            DependencyProperty.RegisterAttached(
                "HorizontalOffset",
                typeof(double),
                typeof(ScrollViewHelper),
                new PropertyMetadata(0d, HorizontalOffsetChanged));

        public static readonly DependencyProperty VerticalOffsetProperty =
            DependencyProperty.RegisterAttached(
                "VerticalOffset",
                typeof(double),
                typeof(ScrollViewHelper),
                new PropertyMetadata(0d, VerticalOffsetChanged));

        public static double GetHorizontalOffset(ScrollViewer element) =>
            (double)element.GetValue(HorizontalOffsetProperty);

        public static double GetVerticalOffset(ScrollViewer element) => (double)element.GetValue(VerticalOffsetProperty);

        public static void SetHorizontalOffset(ScrollViewer element, double value) =>
            element.SetValue(HorizontalOffsetProperty, value);

        public static void SetVerticalOffset(ScrollViewer element, double value) =>
            element.SetValue(VerticalOffsetProperty, value);

        /// <summary>
        /// Reads the new offset back from the viewer instead of from the event args. It passes the
        /// call through DoAs, which is given ScrollViewer as the target type.
        /// </summary>
        private static void HorizontalOffsetChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) =>
            dependencyObject.DoAs<DependencyObject, ScrollViewer>(sv => sv.ScrollToHorizontalOffset(GetHorizontalOffset(sv)));

        private static void VerticalOffsetChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) =>
            dependencyObject.DoAs<DependencyObject, ScrollViewer>(sv => sv.ScrollToVerticalOffset(GetVerticalOffset(sv)));
    }
}
