/*
 * Picks Top or Bottom by comparing the pointer's Y, which must be in root-visual coordinates, with
 * the row's midpoint: a row at Y 100 that is 40 high gives Top up to Y 120 and Bottom beyond it.
 */
using System.Windows;
using DevExpress.Xpf.Core.Native;

namespace Lanbevel.Utils.Wpf.DragDrop
{
    public static class DropMarkerHelper
    {
        public static DragIndicatorPosition GetDragIndicatorPositionForRowElement(Point mousePosition, FrameworkElement rowElement)
        {
            if (rowElement == null) return DragIndicatorPosition.None;

            var topMargin =
                rowElement.TransformToAncestor(rowElement.GetRootVisual()).Transform(new Point(0.0, 0.0)).Y;
            var max = 0 + rowElement.ActualHeight / 2;

            if (!((mousePosition.Y - topMargin) > max))
                return DragIndicatorPosition.Top;

            return DragIndicatorPosition.Bottom;
        }
    }
}
