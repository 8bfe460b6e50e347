/*
 * A ContentControl that runs one routed command when the left mouse button goes down on it and
 * another when the press ends, either by releasing the button or by the mouse leaving the control.
 * IsPressed links the two halves: a press sets it, and the release path runs only while it is set.
 * This gives one release per accepted press. A press made while the IgnoreClickModfier keys are
 * held is ignored, so its release does nothing either.
 */
namespace Lanbevel.Utils.Wpf
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Lanbevel.Utils.ExtensionMethods;

    public class PressReleaseButton: ContentControl
    {
        /// <summary>
        /// A press is ignored only when every flag in this mask is held. For Control|Shift, holding
        /// Control alone still counts as a press. The default None turns the check off.
        /// </summary>
        public static readonly DependencyProperty IgnoreClickModfierProperty = DependencyProperty.Register("IgnoreClickModfier", typeof(ModifierKeys), typeof(PressReleaseButton), new UIPropertyMetadata(ModifierKeys.None));
        public static readonly DependencyProperty MouseLeftButtonDownCommandParameterProperty = DependencyProperty.Register("MouseLeftButtonDownCommandParameter", typeof(object), typeof(PressReleaseButton), new UIPropertyMetadata(null));
        public static readonly DependencyProperty MouseLeftButtonDownCommandProperty = DependencyProperty.Register("MouseLeftButtonDownCommand", typeof(RoutedCommand), typeof(PressReleaseButton), new UIPropertyMetadata(null));
        public static readonly DependencyProperty MouseLeftButtonUpCommandParameterProperty = DependencyProperty.Register("MouseLeftButtonUpCommandParameter", typeof(object), typeof(PressReleaseButton), new UIPropertyMetadata(null));
        public static readonly DependencyProperty MouseLeftButtonUpCommandProperty = DependencyProperty.Register("MouseLeftButtonUpCommand", typeof(RoutedCommand), typeof(PressReleaseButton), new UIPropertyMetadata(null));
        /// <summary>
        /// Public and settable, so a style or trigger can react to the pressed state. The mouse
        /// handlers below also write it.
        /// </summary>
        public static readonly DependencyProperty IsPressedProperty = DependencyProperty.Register("IsPressed", typeof(bool), typeof(PressReleaseButton), new PropertyMetadata(false));

        public PressReleaseButton()
        {
            // All three handlers are attached per instance here; both the leave and the button-up
            // handler end in HandleMouseUp.
            this.MouseLeftButtonDown += this.PressReleaseButtonMouseLeftButtonDown;
            this.MouseLeftButtonUp += this.PressReleaseButtonMouseLeftButtonUp;
            this.MouseLeave += this.PressReleaseButtonMouseLeave;
        }

        #region Properties

        public ModifierKeys IgnoreClickModfier
        {
            get
            {
                return (ModifierKeys)this.GetValue(IgnoreClickModfierProperty);
            }

            set
            {
                this.SetValue(IgnoreClickModfierProperty, value);
            }
        }

        public bool IsPressed
        {
            get
            {
                return (bool)this.GetValue(IsPressedProperty);
            }

            set
            {
                this.SetValue(IsPressedProperty, value);
            }
        }

        public RoutedCommand MouseLeftButtonDownCommand
        {
            get
            {
                return (RoutedCommand)this.GetValue(MouseLeftButtonDownCommandProperty);
            }

            set
            {
                this.SetValue(MouseLeftButtonDownCommandProperty, value);
            }
        }

        public object MouseLeftButtonDownCommandParameter
        {
            get
            {
                return this.GetValue(MouseLeftButtonDownCommandParameterProperty);
            }

            set
            {
                this.SetValue(MouseLeftButtonDownCommandParameterProperty, value);
            }
        }

        public RoutedCommand MouseLeftButtonUpCommand
        {
            get
            {
                return (RoutedCommand)this.GetValue(MouseLeftButtonUpCommandProperty);
            }

            set
            {
                this.SetValue(MouseLeftButtonUpCommandProperty, value);
            }
        }

        public object MouseLeftButtonUpCommandParameter
        {
            get
            {
                return this.GetValue(MouseLeftButtonUpCommandParameterProperty);
            }

            set
            {
                this.SetValue(MouseLeftButtonUpCommandParameterProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// Ends a press: the IsPressed guard makes a leave followed by a button-up run the release
        /// command only once, and makes a release after an ignored or missing press do nothing.
        /// </summary>
        private void HandleMouseUp()
        {
            if (!IsPressed)
            {
                return;
            }

            // Cleared before the command runs, so the command and any bindings already see the
            // control as released.
            this.IsPressed = false;
            // The parameter falls back to DataContext when it is null. The target is Content only
            // when Content is an IInputElement; otherwise it is null, and RoutedCommand.Execute
            // then routes from the element with keyboard focus.
            this.MouseLeftButtonUpCommand.Do(cmd => cmd.Execute(this.MouseLeftButtonUpCommandParameter ?? this.DataContext, this.Content as IInputElement));
        }

        /// <summary>
        /// Leaving the control counts as a release, so dragging off the control ends the press at
        /// once.
        /// </summary>
        private void PressReleaseButtonMouseLeave(object sender, MouseEventArgs e) =>
            this.HandleMouseUp();

        private void PressReleaseButtonMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Bitwise subset test: (held & mask) == mask holds when all mask keys are down, even
            // with extra keys held.
            if (this.IgnoreClickModfier != ModifierKeys.None && (Keyboard.Modifiers & this.IgnoreClickModfier) == this.IgnoreClickModfier)
            {
                return;
            }

            // Set before the down command runs, so a later leave or button-up can pair with this
            // press.
            this.IsPressed = true;
            this.MouseLeftButtonDownCommand.Do(cmd => cmd.Execute(this.MouseLeftButtonDownCommandParameter ?? this.DataContext, this.Content as IInputElement));
        }

        private void PressReleaseButtonMouseLeftButtonUp(object sender, MouseButtonEventArgs e) =>
            this.HandleMouseUp();

    }
}
