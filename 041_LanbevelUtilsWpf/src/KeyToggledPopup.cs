/*
 * A FocusedPopup that also needs a keyboard toggle key, Caps Lock by default, to be on before it
 * opens. While it is loaded, it listens to KeyDown on its enclosing Window and recomputes IsOpen
 * from ShouldBeOpen on each key press.
 */
using System.Windows.Input;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.Wpf.ExtensionMethods;

namespace Lanbevel.Utils.Wpf
{
    public class KeyToggledPopup : FocusedPopup
    {
        public static readonly System.Windows.DependencyProperty ToggleKeyProperty = System.Windows.DependencyProperty.Register("ToggleKey", typeof (Key), typeof (KeyToggledPopup), new System.Windows.UIPropertyMetadata(Key.Capital));
        /// <summary>
        /// Cached on first load so that Unloaded detaches from the same window it attached to.
        /// </summary>
        private System.Windows.Window parentWindow;

        public KeyToggledPopup()
        {
            Loaded += UserControlLoaded;
            Unloaded += UserControlUnloaded;
        }

        public Key ToggleKey
        {
            get { return (Key) GetValue(ToggleKeyProperty); }
            set { SetValue(ToggleKeyProperty, value); }
        }

        protected override bool ShouldBeOpen
        {
            // Both the base condition and the toggled state of ToggleKey must hold.
            get { return base.ShouldBeOpen && Keyboard.IsKeyToggled(ToggleKey); }
        }

        private void ParentWindowKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            // Any key pressed in the window triggers the check, not just ToggleKey.
            IsOpen = ShouldBeOpen;
        }

        private void UserControlLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            (parentWindow ?? (parentWindow = this.TryFindParent<System.Windows.Window>())).Do(win => win.KeyDown += ParentWindowKeyDown);
        }

        private void UserControlUnloaded(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            (parentWindow ?? (parentWindow = this.TryFindParent<System.Windows.Window>())).Do(win => win.KeyDown -= ParentWindowKeyDown);
        }
    }
}
