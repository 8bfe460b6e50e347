/*
 * Wheel movement choices: any movement, wheel up only, or wheel down only.
 */
namespace Lanbevel.Utils.Wpf
{
    public enum MouseWheelAction
    {
        AllMovement,
        WheelUp,
        WheelDown
    }
}
