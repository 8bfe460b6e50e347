// Stand-in for the DevExpress WPF grid and tree list (DevExpress.Xpf.Grid, not served), with the members
// the user-management editors (034) use: the grid over its items with bound and unbound columns, the
// custom row filter, unbound data and sort events, current and selected items, the table and tree-list
// views with their editor events, and the tree's nodes (ChildNodesPath). Rows are kept and filtered
// here and shown by the view: a table view in a DataGrid, a tree-list view in a TreeView. A cell shows
// its column's cell template over its cell data, else a check box (Boolean) or a text box; a value a
// cell's control changes goes through the view's editor events to the cell, and the rows are shown anew;
// ShowEditor gives the focused row's cell the focus.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Threading;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid.TreeList;
using DevExpress.XtraGrid;

namespace DevExpress.Xpf.Grid
{
    public enum MultiSelectMode { None, Row, Cell, MultipleRow }

    public enum AutoGenerateColumnsMode { None, AddNew, KeepOld, RemoveOld }

    /// <summary>The handle of a row in the grid's current (filtered) row list.</summary>
    public class RowHandle
    {
        public RowHandle(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }

    public class RowData
    {
        public RowData(object row, int rowHandle)
        {
            Row = row;
            RowHandle = new RowHandle(rowHandle);
        }

        public object Row { get; }

        public RowHandle RowHandle { get; }
    }

    /// <summary>What a cell template is bound to.</summary>
    public class GridCellData
    {
        public GridCellData(DataViewBase view, RowData rowData, GridColumn column)
        {
            View = view;
            RowData = rowData;
            Column = column;
        }

        public DataViewBase View { get; }

        public RowData RowData { get; }

        public GridColumn Column { get; }

        public object Value
        {
            get { return ((GridControl)View.DataControl).GetCellValue(RowData.RowHandle.Value, Column); }
            set
            {
                if (!Equals(value, Value))
                {
                    View.EditCell(this, value);
                }
            }
        }
    }

    public class EditGridCellData : GridCellData
    {
        public EditGridCellData(DataViewBase view, RowData rowData, GridColumn column)
            : base(view, rowData, column)
        {
        }
    }

    public class GridColumn : FrameworkContentElement
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register(nameof(Header), typeof(object), typeof(GridColumn));

        public event GridCellValidationEventHandler Validate;

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public string FieldName { get; set; }

        public UnboundColumnType UnboundType { get; set; }

        public ColumnSortMode SortMode { get; set; }

        public ColumnSortOrder SortOrder { get; set; }

        public bool ReadOnly { get; set; }

        public double Width { get; set; } = double.NaN;

        public DataTemplate CellTemplate { get; set; }

        public DataTemplateSelector CellTemplateSelector { get; set; }

        /// <summary>
        /// In this stub the cell style is never applied to the cells; DevExpress applies it to each
        /// of the column's cells.
        /// </summary>
        public Style CellStyle { get; set; }

        /// <summary>
        /// In this stub this only feeds GetColumnFilterCriteria and hides no rows; in DevExpress a
        /// column's auto-filter value filters the grid's rows.
        /// </summary>
        public object AutoFilterValue { get; set; }

        internal bool RaiseValidate(GridCellValidationEventArgs e)
        {
            Validate?.Invoke(this, e);
            return e.IsValid;
        }
    }

    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
    }

    public class GridColumnDataEventArgs : EventArgs
    {
        public GridColumnDataEventArgs(GridColumn column, int listSourceRowIndex, bool isGetData, object value)
        {
            Column = column;
            ListSourceRowIndex = listSourceRowIndex;
            IsGetData = isGetData;
            Value = value;
        }

        public GridColumn Column { get; }

        public int ListSourceRowIndex { get; }

        public bool IsGetData { get; }

        public bool IsSetData
        {
            get { return !IsGetData; }
        }

        public object Value { get; set; }
    }

    public class RowFilterEventArgs : EventArgs
    {
        public RowFilterEventArgs(int listSourceRowIndex, bool visible)
        {
            ListSourceRowIndex = listSourceRowIndex;
            Visible = visible;
        }

        public int ListSourceRowIndex { get; }

        public bool Visible { get; set; }

        public bool Handled { get; set; }
    }

    public class CustomColumnSortEventArgs : EventArgs
    {
        public CustomColumnSortEventArgs(GridColumn column, int listSourceRowIndex1, int listSourceRowIndex2, object value1, object value2)
        {
            Column = column;
            ListSourceRowIndex1 = listSourceRowIndex1;
            ListSourceRowIndex2 = listSourceRowIndex2;
            Value1 = value1;
            Value2 = value2;
        }

        public GridColumn Column { get; }

        public int ListSourceRowIndex1 { get; }

        public int ListSourceRowIndex2 { get; }

        public object Value1 { get; }

        public object Value2 { get; }

        public int Result { get; set; }

        public bool Handled { get; set; }
    }

    public class CurrentItemChangedEventArgs : RoutedEventArgs
    {
        public CurrentItemChangedEventArgs(object oldItem, object newItem)
        {
            OldItem = oldItem;
            NewItem = newItem;
        }

        public object OldItem { get; }

        public object NewItem { get; }
    }

    public delegate void CurrentItemChangedEventHandler(object sender, CurrentItemChangedEventArgs e);

    public class ItemsSourceChangedEventArgs : RoutedEventArgs
    {
        public ItemsSourceChangedEventArgs(object oldItemsSource, object newItemsSource)
        {
            OldItemsSource = oldItemsSource;
            NewItemsSource = newItemsSource;
        }

        public object OldItemsSource { get; }

        public object NewItemsSource { get; }
    }

    public delegate void ItemsSourceChangedEventHandler(object sender, ItemsSourceChangedEventArgs e);

    public class CellValueChangedEventArgs : RoutedEventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value, object oldValue)
        {
            RowHandle = rowHandle;
            Column = column;
            Value = value;
            OldValue = oldValue;
        }

        public int RowHandle { get; }

        public GridColumn Column { get; }

        public object Value { get; }

        public object OldValue { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class ShowingEditorEventArgs : RoutedEventArgs
    {
        public ShowingEditorEventArgs(object row, GridColumn column)
        {
            Row = row;
            Column = column;
        }

        public object Row { get; }

        public GridColumn Column { get; }

        public bool Cancel { get; set; }
    }

    public delegate void ShowingEditorEventHandler(object sender, ShowingEditorEventArgs e);

    public class GridCellValidationEventArgs : ValidationEventArgs
    {
        public GridCellValidationEventArgs(object source, object value, object row, GridColumn column)
            : base(BaseEdit.ValidateEvent, source, value)
        {
            Row = row;
            Column = column;
        }

        public object Row { get; }

        public GridColumn Column { get; }
    }

    public delegate void GridCellValidationEventHandler(object sender, GridCellValidationEventArgs e);

    /// <summary>A view of a grid: the focused row, the active editor and the editor events; it shows the grid's rows.</summary>
    public abstract class DataViewBase : ContentControl
    {
        private RowData editRow;
        private GridColumn editColumn;

        public event ShowingEditorEventHandler ShowingEditor;

        public event CellValueChangedEventHandler CellValueChanging;

        public DataControlBase DataControl { get; internal set; }

        public BaseEdit ActiveEditor { get; private set; }

        public RowData FocusedRowData
        {
            get
            {
                var grid = DataControl;
                var row = grid?.CurrentItem;
                return new RowData(row, grid == null ? -1 : grid.GetRowHandleByItem(row));
            }
        }

        /// <summary>Opens an editor on the focused row's first cell unless a ShowingEditor handler cancels it; once the table shows the row, the cell's control (its template's PART_Editor) gets the focus, its text selected.</summary>
        public void ShowEditor()
        {
            var row = FocusedRowData.Row;
            // In this stub the editor always opens on the first column, whatever cell has the
            // focus; DevExpress's ShowEditor opens it in the focused cell. In a tree list the
            // view's content is no DataGrid, so no cell gets the focus.
            var column = ((GridControl)DataControl).Columns.FirstOrDefault();
            if (OpenEditor(FocusedRowData, column) && Content is DataGrid table)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    table.ScrollIntoView(row);
                    table.UpdateLayout();
                    var cell = table.Columns[((GridControl)DataControl).Columns.IndexOf(column)].GetCellContent(row);
                    var editor = column.CellTemplate?.FindName("PART_Editor", cell) as BaseEdit;
                    (editor ?? cell)?.Focus();
                    editor?.SelectAll();
                }));
            }
        }

        /// <summary>Writes the active editor's value into its cell if the column's Validate handlers accept it, and closes the editor.</summary>
        public void PostEditor()
        {
            if (ActiveEditor != null && editColumn.RaiseValidate(new GridCellValidationEventArgs(ActiveEditor, ActiveEditor.EditValue, editRow.Row, editColumn)))
            {
                ((GridControl)DataControl).SetCellValue(editRow.RowHandle.Value, editColumn, ActiveEditor.EditValue);
            }
            ActiveEditor = null;
        }

        /// <summary>A cell's control changed its value: an editor opens on the cell (unless cancelled), reports the change and is posted; then the rows are shown anew.</summary>
        internal void EditCell(GridCellData cell, object value)
        {
            if (OpenEditor(cell.RowData, cell.Column))
            {
                var oldValue = ActiveEditor.EditValue;
                ActiveEditor.EditValue = value;
                OnCellValueChanging(cell.RowData, cell.Column, value, oldValue);
                PostEditor();
            }
            Dispatcher.BeginInvoke(new Action(DataControl.RefreshData));
        }

        internal virtual bool OnShowingEditor(RowData row, GridColumn column)
        {
            var args = new ShowingEditorEventArgs(row.Row, column);
            ShowingEditor?.Invoke(this, args);
            return !args.Cancel;
        }

        internal virtual void OnCellValueChanging(RowData row, GridColumn column, object value, object oldValue)
        {
            CellValueChanging?.Invoke(this, new CellValueChangedEventArgs(row.RowHandle.Value, column, value, oldValue));
        }

        /// <summary>
        /// The control of a cell: the column's cell template (or the one its selector picks) over the cell's
        /// data, where a BaseEdit named PART_Editor edits the value (written when it loses the focus, if its
        /// Validate accepted it); else a check box for a Boolean cell, a text box (read-only but for text) for others.
        /// </summary>
        internal FrameworkElement CreateCell(RowData row, GridColumn column)
        {
            var data = new EditGridCellData(this, row, column);
            if (column.CellTemplate != null || column.CellTemplateSelector != null)
            {
                var presenter = new ContentPresenter { Content = data, ContentTemplate = column.CellTemplate, ContentTemplateSelector = column.CellTemplateSelector };
                presenter.Loaded += (s, e) =>
                {
                    if (column.CellTemplate?.FindName("PART_Editor", presenter) is BaseEdit editor && editor.GetBindingExpression(BaseEdit.EditValueProperty) == null)
                    {
                        editor.SetBinding(BaseEdit.EditValueProperty, new Binding(nameof(data.Value)) { Source = data, UpdateSourceTrigger = UpdateSourceTrigger.Explicit });
                        editor.LostKeyboardFocus += (s2, e2) =>
                        {
                            if (editor.ValidationError == null)
                            {
                                editor.GetBindingExpression(BaseEdit.EditValueProperty).UpdateSource();
                            }
                        };
                    }
                };
                return presenter;
            }
            var value = data.Value;
            var isBoolean = column.UnboundType == UnboundColumnType.Boolean || value is bool;
            // In this stub ReadOnly affects only this text box, not a template's editor, and a
            // cell whose value is not a string cannot be edited at all; DevExpress honours
            // ReadOnly in every editor and edits numbers and dates too.
            var cell = isBoolean ? new CheckBox() : (FrameworkElement)new TextBox { IsReadOnly = column.ReadOnly || !(value is string) };
            cell.SetBinding(isBoolean ? ToggleButton.IsCheckedProperty : TextBox.TextProperty, new Binding(nameof(data.Value)) { Source = data });
            return cell;
        }

        private bool OpenEditor(RowData row, GridColumn column)
        {
            editRow = row;
            editColumn = column;
            ActiveEditor = OnShowingEditor(row, column) ? new TextEdit { EditValue = ((GridControl)DataControl).GetCellValue(row.RowHandle.Value, column) } : null;
            return ActiveEditor != null;
        }
    }

    public abstract class GridViewBase : DataViewBase
    {
        public GridControl Grid
        {
            get { return DataControl as GridControl; }
        }

        /// <summary>
        /// In this stub this has no effect; no group panel is shown, whereas DevExpress shows it by
        /// default.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
    }

    public class TableView : GridViewBase
    {
        /// <summary>
        /// In this stub this has no effect on the column widths; in DevExpress it stretches the
        /// columns to fill the view's width.
        /// </summary>
        public bool AutoWidth { get; set; }

        /// <summary>Sizes each column to its widest header or cell text.</summary>
        public void BestFitColumns()
        {
            var grid = Grid;
            if (grid == null)
            {
                return;
            }
            foreach (var column in grid.Columns)
            {
                var longest = Convert.ToString(column.Header)?.Length ?? 0;
                for (var rowHandle = 0; rowHandle < grid.VisibleRowCount; rowHandle++)
                {
                    longest = Math.Max(longest, Convert.ToString(grid.GetCellValue(rowHandle, column))?.Length ?? 0);
                }
                // The width is estimated as 8 units per character plus 16: a header "Name" and a
                // longest cell of 10 characters give 8 * 10 + 16 = 96. DevExpress measures the
                // rendered content instead. In this stub the new width reaches the DataGrid only
                // when ShowRows builds its columns again, while in DevExpress it shows at once.
                column.Width = 8 * longest + 16;
            }
        }

        /// <summary>Shows the rows in a DataGrid with a column for each of the grid's columns; its selection is the grid's current and selected items.</summary>
        internal void ShowRows(IList rows)
        {
            var grid = Grid;
            if (!(Content is DataGrid table))
            {
                Content = table = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false, IsReadOnly = true, ColumnWidth = DataGridLength.Auto };
                table.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(grid.CurrentItem)) { Source = grid });
                table.SelectionChanged += (s, e) =>
                {
                    grid.SelectedItems.Clear();
                    foreach (var item in table.SelectedItems)
                    {
                        grid.SelectedItems.Add(item);
                    }
                };
            }
            // In this stub every mode but None, Cell included, gives extended row selection in the
            // DataGrid; in DevExpress, Cell selects cells rather than rows.
            table.SelectionMode = grid.SelectionMode == MultiSelectMode.None ? DataGridSelectionMode.Single : DataGridSelectionMode.Extended;
            table.Columns.Clear();
            foreach (var column in grid.Columns)
            {
                table.Columns.Add(new CellColumn(this, column));
            }
            var current = grid.CurrentItem;
            table.ItemsSource = rows;
            grid.CurrentItem = rows.Contains(current) ? current : null;
        }

        /// <summary>A column of the DataGrid: its cells are the view's cell controls.</summary>
        private class CellColumn : DataGridColumn
        {
            private readonly TableView view;
            private readonly GridColumn column;

            public CellColumn(TableView view, GridColumn column)
            {
                this.view = view;
                this.column = column;
                Header = column.Header ?? column.FieldName;
                if (!double.IsNaN(column.Width))
                {
                    Width = column.Width;
                }
            }

            protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
            {
                return view.CreateCell(new RowData(dataItem, view.Grid.GetRowHandleByItem(dataItem)), column);
            }

            protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
            {
                return GenerateElement(cell, dataItem);
            }
        }
    }

    /// <summary>Base of the grid: items, current item, selection and filter criteria; it shows its view.</summary>
    public abstract class DataControlBase : ContentControl
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(DataControlBase), new PropertyMetadata(null, (d, e) => ((DataControlBase)d).OnItemsSourceChanged(e.OldValue, e.NewValue)));
        public static readonly DependencyProperty CurrentItemProperty =
            DependencyProperty.Register(nameof(CurrentItem), typeof(object), typeof(DataControlBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DataControlBase)d).CurrentItemChanged?.Invoke(d, new CurrentItemChangedEventArgs(e.OldValue, e.NewValue))));

        private DataViewBase view;

        public event CurrentItemChangedEventHandler CurrentItemChanged;

        public event ItemsSourceChangedEventHandler ItemsSourceChanged;

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object CurrentItem
        {
            get { return GetValue(CurrentItemProperty); }
            set { SetValue(CurrentItemProperty, value); }
        }

        public DataViewBase View
        {
            get { return view; }
            set
            {
                view = value;
                if (view != null)
                {
                    view.DataControl = this;
                }
                Content = view;
            }
        }

        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

        public MultiSelectMode SelectionMode { get; set; }

        public AutoGenerateColumnsMode AutoGenerateColumns { get; set; }

        /// <summary>
        /// In this stub this is only stored; rows are filtered only by CustomRowFilter, whereas
        /// DevExpress filters the shown rows by these criteria.
        /// </summary>
        public CriteriaOperator FilterCriteria { get; set; }

        public abstract int GetRowHandleByItem(object item);

        public abstract void RefreshData();

        /// <summary>
        /// In this stub rows are rebuilt only when ItemsSource is set anew or RefreshData is
        /// called, so items added to or removed from the same collection are not shown until then;
        /// DevExpress follows a source collection's change notifications.
        /// </summary>
        protected virtual void OnItemsSourceChanged(object oldValue, object newValue)
        {
            RefreshData();
            ItemsSourceChanged?.Invoke(this, new ItemsSourceChangedEventArgs(oldValue, newValue));
        }
    }

    /// <summary>
    /// The grid: its rows are the items of ItemsSource (by list index) that the CustomRowFilter
    /// handlers let through, in column sort order; unbound cells come from CustomUnboundColumnData.
    /// </summary>
    [ContentProperty(nameof(Columns))]
    public class GridControl : DataControlBase
    {
        private readonly List<int> visibleListIndexes = new List<int>();
        private IList sourceList = new object[0];

        public event EventHandler<RowFilterEventArgs> CustomRowFilter;

        public event EventHandler<GridColumnDataEventArgs> CustomUnboundColumnData;

        public event EventHandler<CustomColumnSortEventArgs> CustomColumnSort;

        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        public int VisibleRowCount
        {
            get { return visibleListIndexes.Count; }
        }

        public override void RefreshData()
        {
            if (View is TreeListView treeListView)
            {
                treeListView.Refresh(ItemsSource as IEnumerable);
                return;
            }
            sourceList = ItemsSource as IList ?? (ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? (IList)new object[0];
            // AddNew: a column for each property of the items that no column shows yet
            if (AutoGenerateColumns != AutoGenerateColumnsMode.None && sourceList.Count > 0)
            {
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(sourceList[0]))
                {
                    // In this stub KeepOld and RemoveOld act like AddNew: columns are only added,
                    // from the first item's properties, and none is ever removed, whereas
                    // DevExpress's RemoveOld replaces the existing columns.
                    if (Columns.All(c => c.FieldName != property.Name))
                    {
                        Columns.Add(new GridColumn { FieldName = property.Name });
                    }
                }
            }
            visibleListIndexes.Clear();
            for (var index = 0; index < sourceList.Count; index++)
            {
                var args = new RowFilterEventArgs(index, true);
                CustomRowFilter?.Invoke(this, args);
                if (args.Visible)
                {
                    visibleListIndexes.Add(index);
                }
            }
            // In this stub only the first column in Columns with a sort order counts; DevExpress
            // sorts by every sorted column, in SortIndex order.
            var sortColumn = Columns.FirstOrDefault(c => c.SortOrder != ColumnSortOrder.None);
            if (sortColumn != null)
            {
                visibleListIndexes.Sort((a, b) => (sortColumn.SortOrder == ColumnSortOrder.Descending ? -1 : 1) * CompareRows(sortColumn, a, b));
            }
            (View as TableView)?.ShowRows(visibleListIndexes.Select(i => sourceList[i]).ToList());
        }

        public override int GetRowHandleByItem(object item)
        {
            var index = item == null ? -1 : sourceList.IndexOf(item);
            // In this stub an item that is null, not in the source or filtered out gives -1;
            // DevExpress gives DataControlBase.InvalidRowHandle instead.
            return index < 0 ? -1 : visibleListIndexes.IndexOf(index);
        }

        public object GetRow(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < visibleListIndexes.Count ? sourceList[visibleListIndexes[rowHandle]] : null;
        }

        public object GetCellValue(int rowHandle, GridColumn column)
        {
            if (View is TreeListView treeListView)
            {
                var node = treeListView.GetNodeByRowHandle(rowHandle);
                return node == null || column == null ? null : treeListView.GetCellValue(node, column);
            }
            if (rowHandle < 0 || rowHandle >= visibleListIndexes.Count || column == null)
            {
                return null;
            }
            return GetListSourceValue(visibleListIndexes[rowHandle], column);
        }

        /// <summary>Sets a cell: an unbound one through CustomUnboundColumnData, a bound one on the row's property.</summary>
        public void SetCellValue(int rowHandle, GridColumn column, object value)
        {
            if (View is TreeListView treeListView)
            {
                treeListView.SetCellValue(treeListView.GetNodeByRowHandle(rowHandle), column, value);
                return;
            }
            if (rowHandle < 0 || rowHandle >= visibleListIndexes.Count || column == null)
            {
                return;
            }
            var listIndex = visibleListIndexes[rowHandle];
            if (column.UnboundType != UnboundColumnType.Bound)
            {
                CustomUnboundColumnData?.Invoke(this, new GridColumnDataEventArgs(column, listIndex, false, value));
            }
            else
            {
                TypeDescriptor.GetProperties(sourceList[listIndex])[column.FieldName]?.SetValue(sourceList[listIndex], value);
            }
        }

        public CriteriaOperator GetColumnFilterCriteria(GridColumn column)
        {
            return column?.AutoFilterValue == null ? null : new BinaryOperator(column.FieldName, column.AutoFilterValue);
        }

        private object GetListSourceValue(int listIndex, GridColumn column)
        {
            if (column.UnboundType != UnboundColumnType.Bound)
            {
                var args = new GridColumnDataEventArgs(column, listIndex, true, null);
                CustomUnboundColumnData?.Invoke(this, args);
                return args.Value;
            }
            var row = sourceList[listIndex];
            if (column.FieldName == "This")
            {
                return row;
            }
            return row == null || string.IsNullOrEmpty(column.FieldName) ? null : TypeDescriptor.GetProperties(row)[column.FieldName]?.GetValue(row);
        }

        private int CompareRows(GridColumn column, int listIndex1, int listIndex2)
        {
            var value1 = GetListSourceValue(listIndex1, column);
            var value2 = GetListSourceValue(listIndex2, column);
            if (column.SortMode == ColumnSortMode.Custom)
            {
                var args = new CustomColumnSortEventArgs(column, listIndex1, listIndex2, value1, value2);
                CustomColumnSort?.Invoke(this, args);
                if (args.Handled)
                {
                    return args.Result;
                }
            }
            return Comparer.Default.Compare(value1, value2);
        }
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    public enum TreeDerivationMode { Selfreference, ChildNodesSelector, HierarchicalDataTemplate }
}

namespace DevExpress.Xpf.Grid
{
    /// <summary>A node of the tree list: its content and child nodes.</summary>
    public class TreeListNode
    {
        public TreeListNode(object content, TreeListNode parentNode, int rowHandle)
        {
            Content = content;
            ParentNode = parentNode;
            RowHandle = rowHandle;
        }

        public object Content { get; }

        public TreeListNode ParentNode { get; }

        public int RowHandle { get; }

        public List<TreeListNode> Nodes { get; } = new List<TreeListNode>();

        public bool IsExpanded { get; set; }

        /// <summary>Whether the node filter hid the node.</summary>
        public bool IsFiltered { get; internal set; }
    }

    public class TreeListNodeEventArgs : RoutedEventArgs
    {
        public TreeListNodeEventArgs(TreeListNode node)
        {
            Node = node;
        }

        public TreeListNode Node { get; }
    }

    public class TreeListNodeFilterEventArgs : TreeListNodeEventArgs
    {
        public TreeListNodeFilterEventArgs(TreeListNode node)
            : base(node)
        {
        }

        public bool Visible { get; set; } = true;
    }

    public class TreeListUnboundColumnDataEventArgs : TreeListNodeEventArgs
    {
        public TreeListUnboundColumnDataEventArgs(TreeListNode node, GridColumn column, bool isGetData, object value)
            : base(node)
        {
            Column = column;
            IsGetData = isGetData;
            Value = value;
        }

        public GridColumn Column { get; }

        public bool IsGetData { get; }

        public bool IsSetData
        {
            get { return !IsGetData; }
        }

        public object Value { get; set; }
    }

    public class TreeListCustomColumnSortEventArgs : RoutedEventArgs
    {
        public TreeListCustomColumnSortEventArgs(GridColumn column, TreeListNode node1, TreeListNode node2)
        {
            Column = column;
            Node1 = node1;
            Node2 = node2;
        }

        public GridColumn Column { get; }

        public TreeListNode Node1 { get; }

        public TreeListNode Node2 { get; }

        public int Result { get; set; }
    }

    public class TreeListShowingEditorEventArgs : TreeListNodeEventArgs
    {
        public TreeListShowingEditorEventArgs(TreeListNode node)
            : base(node)
        {
        }

        public bool Cancel { get; set; }
    }

    public class TreeListCellValueChangedEventArgs : TreeListNodeEventArgs
    {
        public TreeListCellValueChangedEventArgs(TreeListNode node, GridColumn column, object value)
            : base(node)
        {
            Column = column;
            Value = value;
        }

        public GridColumn Column { get; }

        public object Value { get; }
    }

    /// <summary>
    /// Shows the grid's items as a tree: the children of an item are the collection its
    /// ChildNodesPath property holds; CustomNodeFilter hides nodes, CustomUnboundColumnData gives
    /// unbound cells.
    /// </summary>
    public class TreeListView : DataViewBase
    {
        private readonly List<TreeListNode> nodes = new List<TreeListNode>();

        public event EventHandler<TreeListNodeFilterEventArgs> CustomNodeFilter;

        public event EventHandler<TreeListUnboundColumnDataEventArgs> CustomUnboundColumnData;

        /// <summary>
        /// In this stub this event is never raised and the nodes keep the order of the items;
        /// DevExpress raises it while sorting a column whose sort mode is Custom.
        /// </summary>
        public event EventHandler<TreeListCustomColumnSortEventArgs> CustomColumnSort;

        public new event EventHandler<TreeListShowingEditorEventArgs> ShowingEditor;

        public new event EventHandler<TreeListCellValueChangedEventArgs> CellValueChanging;

        public TreeListView()
        {
            var tree = new TreeView();
            // In this stub a selected tree item only refills SelectedItems with its content and
            // leaves CurrentItem as it was; in DevExpress's tree list, selecting a node moves the
            // focused row, and with it the current item.
            tree.SelectedItemChanged += (s, e) =>
            {
                DataControl.SelectedItems.Clear();
                if (tree.SelectedItem is TreeViewItem item)
                {
                    DataControl.SelectedItems.Add(item.Tag);
                }
            };
            Content = tree;
        }

        public string ChildNodesPath { get; set; }

        /// <summary>
        /// In this stub the mode is never read: children always come from the ChildNodesPath
        /// property, so Selfreference, which in DevExpress builds the tree from key and parent
        /// fields, is not supported.
        /// </summary>
        public TreeDerivationMode TreeDerivationMode { get; set; }

        public FrameworkElement SearchControl { get; set; }

        /// <summary>
        /// In this stub the search string and control are only stored and filter no nodes;
        /// DevExpress filters the rows by the search text.
        /// </summary>
        public string SearchString { get; set; }

        public TreeListNode GetNodeByContent(object content)
        {
            return nodes.FirstOrDefault(n => Equals(n.Content, content));
        }

        /// <summary>
        /// Builds the nodes from the grid's items (one expanded before stays expanded), runs the node
        /// filter over them and shows the nodes it left in the tree, each with its columns' cells.
        /// </summary>
        internal void Refresh(IEnumerable items)
        {
            var expanded = nodes.Where(n => n.IsExpanded).Select(n => n.Content).ToList();
            nodes.Clear();
            AddNodes(items, null);
            foreach (var node in nodes)
            {
                node.IsExpanded = expanded.Contains(node.Content);
                var args = new TreeListNodeFilterEventArgs(node);
                CustomNodeFilter?.Invoke(this, args);
                node.IsFiltered = !args.Visible;
            }
            ((TreeView)Content).ItemsSource = CreateItems(nodes.Where(n => n.ParentNode == null));
        }

        internal object GetCellValue(TreeListNode node, GridColumn column)
        {
            if (column.UnboundType != UnboundColumnType.Bound)
            {
                var args = new TreeListUnboundColumnDataEventArgs(node, column, true, null);
                CustomUnboundColumnData?.Invoke(this, args);
                return args.Value;
            }
            return node.Content == null ? null : TypeDescriptor.GetProperties(node.Content)[column.FieldName]?.GetValue(node.Content);
        }

        internal void SetCellValue(TreeListNode node, GridColumn column, object value)
        {
            if (column.UnboundType != UnboundColumnType.Bound)
            {
                CustomUnboundColumnData?.Invoke(this, new TreeListUnboundColumnDataEventArgs(node, column, false, value));
            }
            else
            {
                TypeDescriptor.GetProperties(node.Content)[column.FieldName]?.SetValue(node.Content, value);
            }
        }

        internal TreeListNode GetNodeByRowHandle(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < nodes.Count ? nodes[rowHandle] : null;
        }

        internal override bool OnShowingEditor(RowData row, GridColumn column)
        {
            var args = new TreeListShowingEditorEventArgs(GetNodeByRowHandle(row.RowHandle.Value));
            ShowingEditor?.Invoke(this, args);
            return !args.Cancel;
        }

        internal override void OnCellValueChanging(RowData row, GridColumn column, object value, object oldValue)
        {
            CellValueChanging?.Invoke(this, new TreeListCellValueChangedEventArgs(GetNodeByRowHandle(row.RowHandle.Value), column, value));
        }

        private List<TreeViewItem> CreateItems(IEnumerable<TreeListNode> level)
        {
            return level.Where(n => !n.IsFiltered).Select(node =>
            {
                var cells = new StackPanel { Orientation = Orientation.Horizontal };
                foreach (var column in ((GridControl)DataControl).Columns)
                {
                    cells.Children.Add(CreateCell(new RowData(node.Content, node.RowHandle), column));
                }
                var item = new TreeViewItem { Header = cells, Tag = node.Content, ItemsSource = CreateItems(node.Nodes) };
                item.SetBinding(TreeViewItem.IsExpandedProperty, new Binding(nameof(node.IsExpanded)) { Source = node, Mode = BindingMode.TwoWay });
                return item;
            }).ToList();
        }

        private void AddNodes(IEnumerable items, TreeListNode parent)
        {
            if (items == null)
            {
                return;
            }
            foreach (var item in items)
            {
                var node = new TreeListNode(item, parent, nodes.Count);
                nodes.Add(node);
                parent?.Nodes.Add(node);
                if (!string.IsNullOrEmpty(ChildNodesPath) && item != null)
                {
                    AddNodes(TypeDescriptor.GetProperties(item)[ChildNodesPath]?.GetValue(item) as IEnumerable, node);
                }
            }
        }
    }
}
