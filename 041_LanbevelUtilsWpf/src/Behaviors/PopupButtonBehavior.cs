/*
 * Ties a popup to a toggle button so the popup follows the button's check state. Checking opens
 * the popup. Unchecking, hiding the button, a mouse-up inside the popup, a click outside it, or
 * the pointer leaving both button and popup closes it. The popup is built once per behavior and
 * gets its content from PopupContent only in OnAttached, so content set after attaching is not
 * shown. A mouse-up on the button opens or closes the popup in preview, and PopupClosed then syncs
 * the check state.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Lanbevel.Utils.Wpf.Behaviors
{
    public class PopupButtonBehavior : Behavior<ToggleButton>
    {
        public static readonly DependencyProperty PopupContentProperty =
            DependencyProperty.Register("PopupContent", typeof(UIElement), typeof(PopupButtonBehavior), new UIPropertyMetadata(null));

        /// <summary>
        /// StaysOpen false makes the popup close on a click outside it, which raises Closed and so
        /// unchecks the button.
        /// </summary>
        private readonly Popup popup = new Popup
        {
            StaysOpen = false,
            PopupAnimation = PopupAnimation.Slide
        };

        public PopupButtonBehavior()
        {
            popup.MouseLeave += ControlMouseLeave;
            popup.Closed += PopupClosed;
            // Any mouse-up inside the popup, such as a click on an item in its content, closes it.
            popup.PreviewMouseUp += (s, e) => popup.IsOpen = false;
        }

        public UIElement PopupContent
        {
            get { return (UIElement)GetValue(PopupContentProperty); }
            set { SetValue(PopupContentProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Checked += AssociatedObjectChecked;
            AssociatedObject.Unchecked += AssociatedObjectUnchecked;
            AssociatedObject.IsVisibleChanged += AssociatedObjectIsVisibleChanged;
            AssociatedObject.MouseLeave += ControlMouseLeave;
            // Handled in preview so the popup is opened or closed from the check state as it stood
            // before the button processes the click.
            AssociatedObject.PreviewMouseUp += AssociatedObjectPreviewMouseUp;

            popup.PlacementTarget = AssociatedObject;
            popup.Child = PopupContent;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseUp -= AssociatedObjectPreviewMouseUp;
            AssociatedObject.Checked -= AssociatedObjectChecked;
            AssociatedObject.Unchecked -= AssociatedObjectUnchecked;
            AssociatedObject.LostFocus -= AssociatedObjectUnchecked;
            AssociatedObject.IsVisibleChanged -= AssociatedObjectIsVisibleChanged;
            AssociatedObject.MouseLeave -= ControlMouseLeave;

            // Frees the content element, since a UIElement can have only one parent at a time.
            popup.Child = null;
            base.OnDetaching();
        }

        private void AssociatedObjectChecked(object sender, RoutedEventArgs e)
        {
            popup.IsOpen = true;
        }

        private void AssociatedObjectIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue carries the new IsVisible value; only a change to hidden closes the popup.
            if (!(bool)e.NewValue) popup.IsOpen = false;
        }

        private void AssociatedObjectPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (AssociatedObject.IsChecked.GetValueOrDefault(false)) AssociatedObjectUnchecked(null, null);
            else AssociatedObjectChecked(null, null);
        }

        private void AssociatedObjectUnchecked(object sender, RoutedEventArgs e)
        {
            popup.IsOpen = false;
        }

        private void ControlMouseLeave(object sender, MouseEventArgs e)
        {
            if (AssociatedObject != null)
            {
                // The position is relative to the button, so its bounds run from 0 to ActualWidth
                // and 0 to ActualHeight; for an 80-wide button, X = 85 is outside.
                var position = e.GetPosition(AssociatedObject);

                // Closes only when the pointer is over neither the button nor the popup and also
                // lies outside the button's bounds, so moving from the button into the popup keeps
                // it open.
                if (!AssociatedObject.IsMouseOver && !popup.IsMouseOver &&
                    (position.X < 0 || position.X > AssociatedObject.ActualWidth || position.Y > AssociatedObject.ActualHeight || position.Y < 0))
                {
                    popup.IsOpen = false;
                }
            }
            else
            {
                // With no attached button there is nothing to test against, so the popup simply
                // closes.
                popup.IsOpen = false;
            }
        }

        /// <summary>
        /// Closing for any reason, including an outside click, keeps the button's check state in
        /// line with the popup. A close with the pointer over the button leaves the state to the
        /// button's own toggle, so a click on the checked button closes the popup for good.
        /// </summary>
        private void PopupClosed(object sender, EventArgs e)
        {
            if (AssociatedObject != null && AssociatedObject.InputHitTest(Mouse.GetPosition(AssociatedObject)) == null) AssociatedObject.IsChecked = false;
        }
    }
}
