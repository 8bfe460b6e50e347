/*
 * Lists the three drag indicator positions: none, top and bottom.
 */
namespace Lanbevel.Utils.Wpf.DragDrop
{
    public enum DragIndicatorPosition
    {
        None,
        Top,
        Bottom
    }
}
