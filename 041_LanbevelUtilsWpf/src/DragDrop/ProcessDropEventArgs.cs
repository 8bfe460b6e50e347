using System.Windows;
using System.Windows.Controls;

namespace Lanbevel.Utils.Wpf.DragDrop
{
    /// <summary>
    /// A drop of a data item from one place of an items control onto a place of another (or the
    /// same) items control.
    /// </summary>
    public class ProcessDropEventArgs : RoutedEventArgs
    {
        public ProcessDropEventArgs(ItemsControl sourceItemsControl, ItemsControl targetItemsControl, object dataItem, int sourceIndex, int targetIndex)
        {
            SourceItemsControl = sourceItemsControl;
            TargetItemsControl = targetItemsControl;
            DataItem = dataItem;
            SourceIndex = sourceIndex;
            TargetIndex = targetIndex;
        }

        public ItemsControl SourceItemsControl { get; }

        public ItemsControl TargetItemsControl { get; }

        public object DataItem { get; }

        public int SourceIndex { get; }

        public int TargetIndex { get; }
    }
}
