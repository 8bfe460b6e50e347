using System.Windows;

namespace Lanbevel.Utils.Wpf.DragDrop
{
    /// <summary>
    /// A tree view item dropped onto another: both are the item containers.
    /// </summary>
    public class TreeViewProcessDropEventArgs : RoutedEventArgs
    {
        public TreeViewProcessDropEventArgs(object draggedItem, object target)
        {
            DraggedItem = draggedItem;
            Target = target;
        }

        public object DraggedItem { get; }

        public object Target { get; }
    }
}
