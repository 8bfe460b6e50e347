/*
 * Attached properties that switch a DevExpress DXWindow between its normal frame and a frameless
 * window covering the screen. Setting IsFullScreen to true hides the resize frame, and also the
 * header if TitleBarVisible is false, and removes the body paddings. It then records whether the
 * window was maximized and what its normal bounds were, and sizes the window to the screen.
 * Setting IsFullScreen back to false restores the paddings, the frame, the saved bounds and the
 * maximized state. Changes to TaskBarVisible and TitleBarVisible apply at once only while full
 * screen; otherwise they are read on the next entry. Template parts are looked up by name in the
 * window's visual tree.
 */
using System.Windows;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.Misc;
using Lanbevel.Utils.Wpf.ExtensionMethods;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;

namespace Lanbevel.Utils.Wpf
{
    public class DXWindowFullScreenMode : DependencyObject
    {
        /// <summary>
        /// Defaults to false, so the change callback first runs when a window is set to true.
        /// </summary>
        public static readonly DependencyProperty IsFullScreenProperty = DependencyProperty.RegisterAttached(
            "IsFullScreen", typeof (bool), typeof (DXWindowFullScreenMode),
            new UIPropertyMetadata(BooleanBoxes.False, FullScreenModeChanged));

        /// <summary>
        /// Holds the window's screen-space bounds from before full screen; it stays Rect.Empty
        /// until the first entry records them.
        /// </summary>
        public static readonly DependencyProperty NormalBoundsProperty = DependencyProperty.RegisterAttached(
            "NormalBounds", typeof (Rect), typeof (DXWindowFullScreenMode), new UIPropertyMetadata(Rect.Empty));

        /// <summary>
        /// The negation of this value is what is passed to GetScreenBounds when sizing the
        /// full-screen window.
        /// </summary>
        public static readonly DependencyProperty TaskBarVisibleProperty = DependencyProperty.RegisterAttached(
            "TaskBarVisible", typeof (bool), typeof (DXWindowFullScreenMode),
            new UIPropertyMetadata(BooleanBoxes.True, TaskBarVisibleChanged));

        public static readonly DependencyProperty TitleBarVisibleProperty = DependencyProperty.RegisterAttached(
            "TitleBarVisible", typeof (bool), typeof (DXWindowFullScreenMode),
            new UIPropertyMetadata(BooleanBoxes.True, TitleBarVisibleChanged));

        /// <summary>
        /// The key is public, but the getter and setter are private.
        /// </summary>
        public static readonly DependencyPropertyKey WasMaximizedProperty = DependencyProperty.RegisterAttachedReadOnly(
            "WasMaximized", typeof (bool), typeof (DXWindowFullScreenMode),
            new UIPropertyMetadata(BooleanBoxes.False));

        /// <summary>
        /// These are names of elements in the DXWindow template that are looked up by
        /// GetVisualByName; the body and inner border have their paddings removed in full screen.
        /// </summary>
        private const string WindowBodyInnerBorderElementName = "border";

        private const string TitleBarElementName = "PART_Header";

        private const string ResizeFrameElementName = "PART_ResizeFrame";

        private const string WindowBodyElementName = "FloatingContainerBody";

        private const string WindowContentElementName = "PART_ContainerContent";

        public static bool GetIsFullScreen(DependencyObject obj)
        {
            return (bool) obj.GetValue(IsFullScreenProperty);
        }

        public static Rect GetNormalBounds(DependencyObject obj)
        {
            return (Rect) obj.GetValue(NormalBoundsProperty);
        }

        public static bool GetTaskBarVisible(DependencyObject obj)
        {
            return (bool) obj.GetValue(TaskBarVisibleProperty);
        }

        public static bool GetTitleBarVisible(DependencyObject obj)
        {
            return (bool) obj.GetValue(TitleBarVisibleProperty);
        }

        public static void SetIsFullScreen(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFullScreenProperty, value);
        }

        public static void SetNormalBounds(DependencyObject obj, Rect value)
        {
            obj.SetValue(NormalBoundsProperty, value);
        }

        public static void SetTaskBarVisible(DependencyObject obj, bool value)
        {
            obj.SetValue(TaskBarVisibleProperty, value);
        }

        public static void SetTitleBarVisible(DependencyObject obj, bool value)
        {
            obj.SetValue(TitleBarVisibleProperty, value);
        }

        private static void FullScreenModeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            sender.DoAs<DependencyObject, DXWindow>(window =>
            {
                var isFullScreen = (bool) e.NewValue;
                // The header is collapsed only when entering full screen with TitleBarVisible
                // false; leaving full screen always makes it visible again.
                SetElementVisibility(window, TitleBarElementName,
                    isFullScreen && !GetTitleBarVisible(window) ? Visibility.Collapsed : Visibility.Visible);
                SetElementVisibility(window, ResizeFrameElementName,
                    isFullScreen ? Visibility.Collapsed : Visibility.Visible);
                GetVisualByName(window, WindowBodyElementName).DoAs<dynamic, System.Windows.Controls.Border>(body =>
                {
                    // Leaving full screen restores 3 on the left, right and bottom and 0 on top;
                    // entering sets every side to 0 so content reaches the screen edges.
                    body.Padding = isFullScreen ? new Thickness(0.0) : new Thickness(3.0, 0.0, 3.0, 3.0);
                });
                GetVisualByName(window, WindowBodyInnerBorderElementName).DoAs<dynamic, System.Windows.Controls.Border>(
                    innerBorder =>
                    {
                        innerBorder.Padding = isFullScreen ? new Thickness(0.0) : new Thickness(1.0, 0.0, 1.0, 1.0);
                    });
                if (isFullScreen)
                {
                    // This must be recorded before WindowState is changed below, because the
                    // bounds choice here and the exit path both read it.
                    SetWasMaximized(window, window.WindowState == WindowState.Maximized);
                    var screenBounds = window.GetScreenBounds(!GetTaskBarVisible(window));
                    // A maximized window's own bounds are the screen, so its restore bounds are
                    // used instead; for a window that is not maximized the location is then replaced
                    // with the screen position of the window's top-left corner.
                    var restoreBounds = !GetWasMaximized(window) ? window.GetBounds() : window.RestoreBounds;
                    if (!GetWasMaximized(window))
                    {
                        restoreBounds.Location = window.PointToScreen(new Point(0.0, 0.0));
                    }
                    SetNormalBounds(window, restoreBounds);
                    // Switching to Normal first lets the explicit bounds that follow take effect,
                    // since a maximized window's size is governed by the maximized state.
                    window.WindowState = WindowState.Normal;
                    window.SetBounds(new Rect(screenBounds.Left, screenBounds.Top, screenBounds.Width, screenBounds.Height));
                    return;
                }
                // If no entry ever recorded bounds, NormalBounds is still Rect.Empty and the
                // position and size are left as they are.
                var rect = GetNormalBounds(window);
                if (rect != Rect.Empty)
                {
                    window.SetBounds(rect);
                }
                // Bounds are set before maximizing, so the saved rectangle becomes the maximized
                // window's restore bounds.
                if (GetWasMaximized(window))
                {
                    window.WindowState = WindowState.Maximized;
                }
            });
        }

        /// <summary>
        /// Returns the first visual the enumerator yields whose Name equals name, or null if none
        /// matches; the enumerator's stop condition is the element named PART_ContainerContent.
        /// </summary>
        private static object GetVisualByName(DXWindow root, string name)
        {
            using (
                var enumerator = new VisualTreeEnumeratorWithConditionalStop(root,
                    child => (string) child.GetValue(FrameworkElement.NameProperty) == WindowContentElementName))
            {
                while (enumerator.MoveNext())
                {
                    var current = enumerator.Current;
                    if ((string) current.GetValue(FrameworkElement.NameProperty) == name)
                    {
                        return current;
                    }
                }
            }
            return null;
        }

        private static bool GetWasMaximized(DependencyObject obj)
        {
            return (bool) obj.GetValue(WasMaximizedProperty.DependencyProperty);
        }

        /// <summary>
        /// Looks up a named template element and sets its Visibility when it can be used as a
        /// FrameworkElement.
        /// </summary>
        private static void SetElementVisibility(DXWindow root, string elementName, Visibility visibility)
        {
            GetVisualByName(root, elementName).DoAs<dynamic, FrameworkElement>(visualByName =>
            {
                visualByName.Visibility = visibility;
            });
        }

        private static void SetWasMaximized(DependencyObject obj, bool value)
        {
            obj.SetValue(WasMaximizedProperty, value);
        }

        private static void TaskBarVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            sender.DoAs<DependencyObject, DXWindow>(window =>
            {
                var taskBarVisible = (bool) e.NewValue;
                // Outside full screen nothing changes; FullScreenModeChanged reads the new value
                // on the next entry.
                if (GetIsFullScreen(window))
                {
                    var screenBounds = window.GetScreenBounds(!taskBarVisible);
                    window.SetBounds(new Rect(screenBounds.Left, screenBounds.Top, screenBounds.Width, screenBounds.Height));
                }
            });
        }

        private static void TitleBarVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            sender.DoAs<DependencyObject, DXWindow>(window =>
            {
                var titleBarVisible = (bool) e.NewValue;
                // Outside full screen the header stays visible; the new value is applied on the
                // next entry.
                if (GetIsFullScreen(window))
                {
                    SetElementVisibility(window, TitleBarElementName, titleBarVisible ? Visibility.Visible : Visibility.Collapsed);
                }
            });
        }
    }
}
