using System.Windows.Input;

namespace Lanbevel.Utils.Wpf
{
    /// <summary>
    /// Provides support for defining a mouse wheel with specified modifier keys as an input gesture that can be used for command invocation.
    /// </summary>
    public class MouseWheelGesture : MouseGesture
    {
        /// <summary>
        /// WheelClick makes the base MouseGesture match wheel input, and the direction check below
        /// then narrows it.
        /// </summary>
        public MouseWheelGesture() : base(MouseAction.WheelClick)
        {
            // Defaults to any wheel movement, so the gesture fires for both directions until a
            // direction is set.
            MouseWheelAction = MouseWheelAction.AllMovement;
        }

        public MouseWheelAction MouseWheelAction { get; set; }

        public override bool Matches(object targetElement, InputEventArgs inputEventArgs)
        {
            if (base.Matches(targetElement, inputEventArgs))
            {
                var args = inputEventArgs as MouseWheelEventArgs;
                if (args != null)
                {
                    // Delta is negative for wheel down and positive for wheel up; a zero delta
                    // matches only AllMovement.
                    if (MouseWheelAction == MouseWheelAction.AllMovement || (MouseWheelAction == MouseWheelAction.WheelDown && args.Delta < 0 || MouseWheelAction == MouseWheelAction.WheelUp && args.Delta > 0))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
