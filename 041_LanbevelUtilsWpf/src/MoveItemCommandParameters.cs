/*
 * Immutable record of one moved data item with its index before and after the move, set only by
 * the constructor.
 */
namespace Lanbevel.Utils.Wpf
{
    public class MoveItemCommandParameters
    {
        public MoveItemCommandParameters(object dataItem, int oldIndex, int newIndex)
        {
            DataItem = dataItem;
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        public object DataItem { get; }

        public int OldIndex { get; }

        public int NewIndex { get; }
    }
}
