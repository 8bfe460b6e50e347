// Stand-in for DevExpress XtraGrid views (not served): a view reads the rows of its data source
// (DataTable, DataView, IList, BindingList), filters and sorts them into row handles and shows them in a
// real DataGridView (virtual mode), raising the view events as the grid works.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ScrollVisibility { Auto, Always, Never }
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle) { PrevFocusedRowHandle = prevFocusedRowHandle; FocusedRowHandle = focusedRowHandle; }
        public int PrevFocusedRowHandle { get; }
        public int FocusedRowHandle { get; }
    }
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
    }
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class CustomColumnDataEventArgs : EventArgs
    {
        internal CustomColumnDataEventArgs(GridColumn column, int listSourceRowIndex, object row, object value, bool isGetData)
        { Column = column; ListSourceRowIndex = listSourceRowIndex; Row = row; Value = value; IsGetData = isGetData; }
        public GridColumn Column { get; }
        public int ListSourceRowIndex { get; }
        public object Row { get; }
        public object Value { get; set; }
        public bool IsGetData { get; }
        public bool IsSetData => !IsGetData;
    }
    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        internal CustomColumnDisplayTextEventArgs(GridColumn column, int listSourceRowIndex, object value, string displayText)
        { Column = column; ListSourceRowIndex = listSourceRowIndex; Value = value; DisplayText = displayText; }
        public GridColumn Column { get; }
        public int ListSourceRowIndex { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

    public class CustomColumnSortEventArgs : EventArgs
    {
        internal CustomColumnSortEventArgs(GridColumn column, object value1, object value2, int row1, int row2, ColumnSortOrder order)
        { Column = column; Value1 = value1; Value2 = value2; ListSourceRowIndex1 = row1; ListSourceRowIndex2 = row2; SortOrder = order; }
        public GridColumn Column { get; }
        public object Value1 { get; }
        public object Value2 { get; }
        public int ListSourceRowIndex1 { get; }
        public int ListSourceRowIndex2 { get; }
        public ColumnSortOrder SortOrder { get; }
        public int Result { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

    public class RowAllowEventArgs : EventArgs
    {
        public RowAllowEventArgs(int rowHandle, bool allow) { RowHandle = rowHandle; Allow = allow; }
        public int RowHandle { get; }
        public bool Allow { get; set; }
    }
    public delegate void RowAllowEventHandler(object sender, RowAllowEventArgs e);

    public class RowFilterEventArgs : EventArgs
    {
        public RowFilterEventArgs(int listSourceRow) { ListSourceRow = listSourceRow; }
        public int ListSourceRow { get; }
        public bool Visible { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void RowFilterEventHandler(object sender, RowFilterEventArgs e);

    public class RowCellCustomDrawEventArgs : EventArgs
    {
        internal RowCellCustomDrawEventArgs(Graphics g, Rectangle bounds, AppearanceObject appearance, int rowHandle, GridColumn column, object cellValue, string displayText)
        { Graphics = g; Bounds = bounds; Appearance = appearance; RowHandle = rowHandle; Column = column; CellValue = cellValue; DisplayText = displayText; Cell = new GridCellInfo { Appearance = appearance, Bounds = bounds }; }
        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object CellValue { get; }
        public string DisplayText { get; set; }
        public bool Handled { get; set; }
        public object Cell { get; }
    }
    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    /// <summary>A grid's double-buffered DataGridView.</summary>
    internal class GridHost : DataGridView
    {
        public GridHost() { DoubleBuffered = true; }

        internal bool Rebinding;
        /// <summary>Mono's grid rebinds on a new binding context and drops its current cell there: it is put back, unseen by the view.</summary>
        protected override void OnBindingContextChanged(EventArgs e)
        {
            var cell = CurrentCellAddress;
            Rebinding = true;
            try
            {
                base.OnBindingContextChanged(e);
                if (cell.Y >= 0 && cell.Y < RowCount && cell.X >= 0 && cell.X < ColumnCount) CurrentCell = this[cell.X, cell.Y];
            }
            finally { Rebinding = false; }
        }

        /// <summary>A click gives the grid the focus itself (Mono's click hands it on only while the form holds it).</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!ContainsFocus) Focus();
            base.OnMouseDown(e);
        }

        /// <summary>Mono ends the edit on leave by disposing the editing control that still holds the focus and drops the focus: the control being activated takes it.</summary>
        protected override void OnLeave(EventArgs e)
        {
            Control next = EditingControl != null && EditingControl.ContainsFocus ? Activating() : null;
            base.OnLeave(e);
            if (next != null && !ContainsFocus && !next.Focused) next.Focus();
        }

        /// <summary>The control the form is activating (the end of its active control chain) when the focus leaves the grid; taken before an editor is disposed (Mono then resets the chain).</summary>
        internal Control Activating()
        {
            Control next = FindForm();
            while (next is ContainerControl c && c.ActiveControl != null) next = c.ActiveControl;
            return next == this || Contains(next) ? null : next;
        }

        /// <summary>The view's CloseEditor: false while the cell's editor stays open (its value refused).</summary>
        internal Func<bool> CloseEditor;

        /// <summary>Mono's CancelEdit (Escape) drops its editing control without taking the focus back, as its EndEdit does: the grid takes it.
        /// Tab and Enter post the cell's editor first, as in DevExpress: the row may leave the view, the focus moves on from the row focused then.</summary>
        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            bool editing = EditingControl != null && EditingControl.ContainsFocus;
            if ((e.KeyCode == Keys.Tab || e.KeyCode == Keys.Enter) && CloseEditor?.Invoke() == false) return true;
            bool done = base.ProcessDataGridViewKey(e);
            if (editing && !IsCurrentCellInEditMode) Focus();
            return done;
        }
    }

    public abstract partial class BaseView : Component, ISupportInitialize
    {
        GridControl gridControl;
        public GridControl GridControl
        {
            get { return gridControl; }
            set { gridControl = value; }
        }
        public string Name { get; set; } = "";
        public string ViewCaption { get; set; }
        public string LevelName { get; set; }
        public object Tag { get; set; }
        public object Images { get; set; }
        public BaseView ParentView { get; internal set; }
        public BaseView SourceView { get; internal set; }
        public int SourceRowHandle { get; internal set; } = GridControl.InvalidRowHandle;
        public bool IsDetailView => ParentView != null;

        internal abstract Control Host { get; }
        internal abstract void SetSource(object dataSource, string dataMember);

        public event EventHandler Click;
        public event EventHandler DoubleClick;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseWheel;
        public event KeyEventHandler KeyDown;
        public event EventHandler Layout;

        protected void RaiseClick(EventArgs e) { Click?.Invoke(this, e); }
        protected void RaiseDoubleClick(EventArgs e) { DoubleClick?.Invoke(this, e); }
        protected void RaiseMouseDown(MouseEventArgs e) { MouseDown?.Invoke(this, e); }
        protected void RaiseMouseUp(MouseEventArgs e) { MouseUp?.Invoke(this, e); }
        protected void RaiseMouseMove(MouseEventArgs e) { MouseMove?.Invoke(this, e); }
        protected void RaiseMouseWheel(MouseEventArgs e) { MouseWheel?.Invoke(this, e); }
        /// <summary>A key not handled by the view goes on to its grid control (as in DevExpress, both raise KeyDown).</summary>
        protected void RaiseKeyDown(KeyEventArgs e) { KeyDown?.Invoke(this, e); if (!e.Handled) GridControl?.ForwardKeyDown(e); }
        protected void RaiseLayout() { Layout?.Invoke(this, EventArgs.Empty); }

        protected int initCount, updateCount, dataUpdateCount;
        public void BeginInit() { initCount++; }
        public void EndInit() { if (--initCount == 0) OnEndInit(); }
        protected virtual void OnEndInit() { }
        public virtual void BeginUpdate() { updateCount++; }
        public virtual void EndUpdate() { if (updateCount > 0 && --updateCount == 0) RefreshData(); }
        /// <summary>Unlike BeginUpdate (the rows stay current, as in DevExpress), defers the rows too.</summary>
        public void BeginDataUpdate() { dataUpdateCount++; BeginUpdate(); }
        public void EndDataUpdate() { if (dataUpdateCount > 0) dataUpdateCount--; EndUpdate(); }
        public abstract void RefreshData();
        /// <summary>Lays the view's columns out again (after settings changed).</summary>
        public void LayoutChanged() { (this as ColumnView)?.LayoutColumns(); }
        public abstract int RowCount { get; }
        public bool Focus() { Control c = Host.Controls.Count > 0 ? Host.Controls[0] : Host; c.Focus(); return c.Focused; }

        /// <summary>A copy of this view (columns, options, handlers) for a detail level.</summary>
        internal BaseView CloneView()
        {
            var v = (BaseView)MemberwiseClone();
            v.InitClone(this);
            return v;
        }
        internal abstract void InitClone(BaseView template);
    }

    public class ColumnView : BaseView
    {
        GridHost grid;
        IList list;
        PropertyDescriptorCollection props;
        List<int> rows = new List<int>();
        int lastFocused = GridControl.InvalidRowHandle;
        int selectionLock;
        bool rebuilding;
        string activeFilter = "";

        public ColumnView() { Init(); }
        public ColumnView(GridControl grid) : this() { GridControl = grid; }

        void Init()
        {
            Columns = new GridColumnCollection(this);
            SortInfo = new GridColumnSortInfoCollection(this);
            FormatConditions = new ItemList<StyleFormatCondition>();
            grid = new GridHost
            {
                VirtualMode = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, AllowUserToResizeRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, RowHeadersWidth = 24, BackgroundColor = SystemColors.Window,
                AutoGenerateColumns = false, BorderStyle = BorderStyle.None, ReadOnly = false, MultiSelect = false
            };
            grid.CellValueNeeded += OnCellValueNeeded;
            grid.CellValuePushed += OnCellValuePushed;
            grid.CellFormatting += OnCellFormatting;
            grid.CellPainting += OnCellPainting;
            grid.CurrentCellChanged += (s, e) => { if (!rebuilding && !grid.Rebinding) CheckFocusedRow(); };
            grid.SelectionChanged += (s, e) => { if (selectionLock == 0) RaiseSelectionChanged(); };
            grid.ColumnHeaderMouseClick += OnHeaderClick;
            grid.CellContentClick += OnCellContentClick;
            grid.CellBeginEdit += OnCellBeginEdit;
            grid.CellMouseDown += (s, e) => clickOnFocused = e.Button == MouseButtons.Left && grid.CurrentCellAddress == new Point(e.ColumnIndex, e.RowIndex);
            grid.CellClick += (s, e) => { if (e.RowIndex >= 0 && (clickOnFocused || OptionsBehavior.EditorShowMode == EditorShowMode.Click) && !grid.IsCurrentCellInEditMode) grid.BeginEdit(true); };
            grid.CurrentCellChanged += (s, e) => CloseEditor();
            grid.CloseEditor = () => { CloseEditor(); return activeEditor == null && !grid.IsCurrentCellInEditMode; };
            grid.Scroll += (s, e) => CloseEditor();
            grid.CellEndEdit += (s, e) => HiddenEditor?.Invoke(this, EventArgs.Empty);
            grid.CurrentCellDirtyStateChanged += OnDirty;
            grid.CellValidating += OnCellValidating;
            grid.RowValidating += (s, e) => { var a = new RowAllowEventArgs(e.RowIndex, true); BeforeLeaveRow?.Invoke(this, a); e.Cancel = !a.Allow; };
            grid.ColumnWidthChanged += (s, e) => { if (e.Column.Tag is GridColumn c && !layingOut) { c.SetWidthSilently(e.Column.Width); RaiseLayout(); } };
            grid.ColumnDisplayIndexChanged += (s, e) => { if (!layingOut) SyncVisibleIndexes(); };
            grid.MouseDown += (s, e) => { GridControl?.SetFocusedView(this); RaiseMouseDown(ToControl(e)); if (e.Button == MouseButtons.Right) OnRightClick(e); };
            grid.MouseUp += (s, e) => RaiseMouseUp(ToControl(e));
            grid.MouseMove += (s, e) => { MouseEventArgs m = ToControl(e); RaiseMouseMove(m); GridControl?.ForwardMouseMove(m); };
            grid.MouseLeave += (s, e) => GridControl?.ForwardMouseLeave();
            grid.MouseWheel += (s, e) => RaiseMouseWheel(ToControl(e));
            grid.Click += (s, e) => RaiseClick(e);
            grid.DoubleClick += (s, e) => RaiseDoubleClick(e);
            grid.KeyDown += (s, e) => RaiseKeyDown(e);
            // keys typed in a cell's editor reach the view's KeyDown too (the grid's own text editor is one control, reused)
            grid.EditingControlShowing += (s, e) =>
            {
                editingTextChanged = false;
                e.Control.KeyDown -= EditorKeyDown; e.Control.KeyDown += EditorKeyDown;
                e.Control.TextChanged -= EditorTextChanged; e.Control.TextChanged += EditorTextChanged;
            };
            grid.CellMouseClick += (s, e) => { if (e.RowIndex >= 0) RowClick?.Invoke(this, new RowClickEventArgs(ToControl(new MouseEventArgs(e.Button, e.Clicks, e.X + CellOrigin(e).X, e.Y + CellOrigin(e).Y, e.Delta)), e.RowIndex)); };
            grid.DataError += (s, e) => { e.ThrowException = false; };
            host = new Panel();
            filterBar = new Panel { Dock = DockStyle.Top, Height = 22, Visible = false };
            grid.Dock = DockStyle.Fill;
            host.Controls.Add(grid);
            host.Controls.Add(filterBar);
            grid.ColumnWidthChanged += (s, e) => PlaceFilterBoxes();
            grid.Scroll += (s, e) => PlaceFilterBoxes();
            grid.SizeChanged += (s, e) => PlaceFilterBoxes();
        }

        Point CellOrigin(DataGridViewCellMouseEventArgs e) => grid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false).Location;

        internal override void InitClone(BaseView template)
        {
            var t = (ColumnView)template;
            Init();
            list = null; props = null; rows = new List<int>(); lastFocused = GridControl.InvalidRowHandle;
            details = new Dictionary<int, ColumnView>();
            lastSelection = new int[0];
            // Only some column settings are copied to the detail's columns: name, field, caption,
            // unbound type, editor, width, position, visibility, sort mode, tag, AllowEdit,
            // ReadOnly, format string and filter. Others, such as AppearanceCell, ToolTip,
            // MinWidth, MaxWidth and FilterMode, keep their defaults. The options and appearance
            // objects stay shared with the pattern view through MemberwiseClone.
            foreach (GridColumn c in t.Columns)
            {
                var n = (GridColumn)Activator.CreateInstance(c.GetType());
                n.Name = c.Name; n.FieldName = c.FieldName; n.Caption = c.Caption; n.UnboundType = c.UnboundType; n.ColumnEdit = c.ColumnEdit;
                n.Width = c.Width; n.VisibleIndex = c.VisibleIndex; n.Visible = c.Visible; n.SortMode = c.SortMode; n.Tag = c.Tag;
                n.OptionsColumn.AllowEdit = c.OptionsColumn.AllowEdit; n.OptionsColumn.ReadOnly = c.OptionsColumn.ReadOnly;
                n.DisplayFormat.FormatString = c.DisplayFormat.FormatString;
                n.FilterInfo = c.FilterInfo;
                Columns.Add(n);
            }
            foreach (GridColumnSortInfo s in t.SortInfo) SortInfo.Add(new GridColumnSortInfo(Columns[t.Columns.IndexOf(s.Column)], s.SortOrder));
            FormatConditions.AddRange(t.FormatConditions.ToArray());
            LayoutColumns();
        }

        Panel host, filterBar;
        internal override Control Host => host;

        /// <summary>The auto filter row: a box over each column; its text filters the column (AutoFilterCondition).</summary>
        void BuildFilterBoxes()
        {
            filterBar.Controls.Clear();
            filterBar.Visible = OptionsView.ShowAutoFilterRow;
            if (!OptionsView.ShowAutoFilterRow) return;
            foreach (DataGridViewColumn dc in grid.Columns)
            {
                if (!(dc.Tag is GridColumn c) || !c.OptionsFilter.AllowAutoFilter) continue;
                // Each box sits in a bar docked above the grid and is lined up with its column by
                // PlaceFilterBoxes. In DevExpress, the auto filter row is a row of the grid
                // itself. No row here ever has AutoFilterRowHandle, so IsFilterRow is true only
                // for that constant.
                var box = new TextBox { Tag = dc };
                box.TextChanged += (s, e) =>
                {
                    string v = box.Text.Replace("'", "''");
                    c.FilterInfo = new ColumnFilterInfo(v.Length == 0 ? "" : c.OptionsFilter.AutoFilterCondition == AutoFilterCondition.Equals ? $"[{c.FieldName}] = '{v}'"
                        : c.OptionsFilter.AutoFilterCondition == AutoFilterCondition.Contains ? $"[{c.FieldName}] like '%{v}%'" : $"[{c.FieldName}] like '{v}%'");
                };
                filterBar.Controls.Add(box);
            }
            PlaceFilterBoxes();
        }

        void PlaceFilterBoxes()
        {
            foreach (TextBox b in filterBar.Controls.OfType<TextBox>())
            {
                Rectangle r = grid.GetColumnDisplayRectangle(((DataGridViewColumn)b.Tag).Index, false);
                b.Visible = r.Width > 0;
                b.SetBounds(r.X, 0, r.Width, filterBar.Height);
            }
        }
        public GridColumnCollection Columns { get; private set; }
        public GridColumnSortInfoCollection SortInfo { get; private set; }
        public ItemList<StyleFormatCondition> FormatConditions { get; private set; }
        public List<GridColumn> VisibleColumns => Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
        public object DataSource => list;
        public object OldEditValue { get; private set; }

        public ViewAppearances Appearance { get; } = new ViewAppearances();
        public OptionsBehavior OptionsBehavior { get; } = new OptionsBehavior();
        public OptionsCustomization OptionsCustomization { get; } = new OptionsCustomization();
        public OptionsDetail OptionsDetail { get; } = new OptionsDetail();
        public OptionsFilter OptionsFilter { get; } = new OptionsFilter();
        public OptionsMenu OptionsMenu { get; } = new OptionsMenu();
        public OptionsNavigation OptionsNavigation { get; } = new OptionsNavigation();
        public OptionsSelection OptionsSelection { get; } = new OptionsSelection();
        public OptionsView OptionsView { get; } = new OptionsView();
        public OptionsPrint OptionsPrint { get; } = new OptionsPrint();
        /// <summary>
        /// VertScrollVisibility and FocusRectStyle are only stored here; the DataGridView's scroll
        /// bars and focus drawing do not follow them.
        /// </summary>
        public ScrollVisibility VertScrollVisibility { get; set; }
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public Rectangle CustomizationFormBounds { get; set; }
        /// <summary>
        /// DetailHeight is only stored here. A shown detail view takes the height of the grid
        /// control's bottom panel, not this value.
        /// </summary>
        public int DetailHeight { get; set; } = 350;
        int groupCount;
        /// <summary>The number of grouping columns; set, the first so many columns of SortInfo group the rows (also when SortInfo follows).</summary>
        public int GroupCount
        {
            get { return Columns.Count(c => c.GroupIndex >= 0); }
            set { groupCount = value; GroupBySortInfo(); }
        }
        internal void GroupBySortInfo()
        {
            for (int i = 0; i < groupCount && i < SortInfo.Count; i++) SortInfo[i].Column.groupIndex = i;
        }

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event CellValueChangedEventHandler CellValueChanged;
        public event CellValueChangedEventHandler CellValueChanging;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event CustomColumnSortEventHandler CustomColumnSort;
        public event RowFilterEventHandler CustomRowFilter;
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event RowCellStyleEventHandler RowCellStyle;
        public event RowStyleEventHandler RowStyle;
        public event RowIndicatorCustomDrawEventHandler CustomDrawRowIndicator;
        public event SelectionChangedEventHandler SelectionChanged;
        public event CancelEventHandler ShowingEditor;
        public event EventHandler HiddenEditor;
        public event RowAllowEventHandler BeforeLeaveRow;
        public event RowClickEventHandler RowClick;
        public event GridMenuEventHandler ShowGridMenu;
        public event CustomMasterRowEventHandler MasterRowExpanded;
        public event MasterRowGetRelationCountEventHandler MasterRowGetRelationCount;

        MouseEventArgs ToControl(MouseEventArgs e)
        {
            if (GridControl == null) return e;
            Point p = GridControl.PointToClient(grid.PointToScreen(e.Location));
            return new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
        }

        // ---- data ----
        internal override void SetSource(object dataSource, string dataMember)
        {
            if (list is IBindingList old) old.ListChanged -= OnListChanged;
            list = dataSource == null ? null : ListBindingHelper.GetList(dataSource, dataMember) as IList;
            if (list == null && dataSource is IEnumerable en && !(dataSource is string)) list = en.Cast<object>().ToList();
            props = list == null ? null : ListBindingHelper.GetListItemProperties(list);
            if (list is IBindingList bl) bl.ListChanged += OnListChanged;
            if (Columns.Count == 0 && props != null && OptionsBehavior.AutoPopulateColumns)
            {
                int i = 0;
                foreach (PropertyDescriptor p in props) { var c = Columns.AddField(p.Name); c.Caption = p.DisplayName; c.VisibleIndex = i++; }
            }
            RefreshData();
        }

        void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (grid.IsHandleCreated && grid.InvokeRequired) { grid.BeginInvoke((Action)(() => OnListChanged(sender, e))); return; }
            if (e.ListChangedType == ListChangedType.PropertyDescriptorChanged) props = ListBindingHelper.GetListItemProperties(list);
            if (e.ListChangedType == ListChangedType.ItemChanged) { grid.Invalidate(); return; }
            RefreshData();
            if (e.ListChangedType == ListChangedType.ItemAdded && OptionsNavigation.AutoFocusNewRow)
                FocusedRowHandle = GetRowHandle(e.NewIndex);
        }

        public override void RefreshData()
        {
            if (dataUpdateCount > 0 || initCount > 0) return;
            var focusedIndex = keepSelection != null ? keepFocus : GetDataSourceRowIndex(FocusedRowHandle);
            var selected = keepSelection ?? new HashSet<int>(GetSelectedRows().Select(GetDataSourceRowIndex));
            keepSelection = null;
            rows = BuildRows();
            selectionLock++;
            rebuilding = true;
            try
            {
                // Rows need a column (Mono throws where .NET adds one): a hidden one stands in until the view's columns come.
                if (grid.ColumnCount == 0) grid.Columns.Add(new DataGridViewTextBoxColumn { Visible = false });
                if (grid.RowCount != rows.Count) grid.RowCount = rows.Count;
                grid.ClearSelection();
                // as the grid does, a view with rows has one focused: the first when none was
                SetFocusedRow(focusedIndex >= 0 ? GetRowHandle(focusedIndex) : 0);
                if (grid.MultiSelect)
                    for (int h = 0; h < rows.Count; h++) if (selected.Contains(rows[h])) grid.Rows[h].Selected = true;
                grid.Invalidate();
            }
            finally { selectionLock--; rebuilding = false; }
            lastSelection = GetSelectedRows();
            CheckFocusedRow();
        }

        List<int> BuildRows()
        {
            var result = new List<int>();
            if (list == null) return result;
            bool[] visible = Filter();
            for (int i = 0; i < list.Count; i++)
            {
                bool v = visible == null || visible[i];
                if (CustomRowFilter != null)
                {
                    var a = new RowFilterEventArgs(i) { Visible = v };
                    CustomRowFilter(this, a);
                    if (a.Handled) v = a.Visible;
                }
                if (v) result.Add(i);
            }
            var order = Columns.Where(c => c.GroupIndex >= 0).OrderBy(c => c.GroupIndex)
                .Select(c => new GridColumnSortInfo(c, c.SortOrder == ColumnSortOrder.Descending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending))
                .Concat(SortInfo.Where(s => s.Column.GroupIndex < 0)).ToList();
            if (order.Count > 0)
            {
                var cache = new Dictionary<(int, GridColumn), object>();
                object Val(int r, GridColumn c)
                {
                    if (!cache.TryGetValue((r, c), out object o))
                        cache[(r, c)] = o = c.SortMode == ColumnSortMode.DisplayText ? DisplayText(r, c, GetListValue(r, c)) : GetListValue(r, c);
                    return o;
                }
                result = result.OrderBy(r => r, Comparer<int>.Create((a, b) =>
                {
                    foreach (GridColumnSortInfo s in order)
                    {
                        int c = 0;
                        object va = Val(a, s.Column), vb = Val(b, s.Column);
                        bool done = false;
                        if (s.Column.SortMode == ColumnSortMode.Custom && CustomColumnSort != null)
                        {
                            var e = new CustomColumnSortEventArgs(s.Column, va, vb, a, b, s.SortOrder);
                            CustomColumnSort(this, e);
                            if (e.Handled) { c = e.Result; done = true; }
                        }
                        if (!done)
                        {
                            c = CompareValues(va, vb);
                            if (s.SortOrder == ColumnSortOrder.Descending) c = -c;
                        }
                        if (c != 0) return c;
                    }
                    return a.CompareTo(b);
                })).ToList();
            }
            return result;
        }

        static int CompareValues(object a, object b)
        {
            if (a == DBNull.Value) a = null;
            if (b == DBNull.Value) b = null;
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if (a is string sa && b is string sb) return string.Compare(sa, sb, StringComparison.CurrentCultureIgnoreCase);
            try { return Comparer.Default.Compare(a, b); } catch { return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture); }
        }

        /// <summary>Which list rows pass ActiveFilterString and the columns' filters (criteria syntax).</summary>
        bool[] Filter()
        {
            var parts = new List<string>();
            if (ActiveFilterEnabled && !string.IsNullOrWhiteSpace(activeFilter)) parts.Add(activeFilter);
            foreach (GridColumn c in Columns) if (!string.IsNullOrWhiteSpace(c.FilterInfo.FilterString)) parts.Add(c.FilterInfo.FilterString);
            if (parts.Count == 0) return null;
            // DataTable.Select runs the joined filter, so only DataTable expression syntax is
            // understood, plus the like patterns rewritten below. DevExpress criteria functions
            // such as Contains() or StartsWith() are not understood. For example, "[Qty] > 2" and
            // a column filter "[Name] like 'A%'" become "([Qty] > 2) AND ([Name] like 'A%')"
            // before that rewrite.
            string expr = string.Join(" AND ", parts.Select(p => "(" + p + ")"));
            var table = new DataTable { CaseSensitive = false };
            var getters = new List<Func<int, object>>();
            void AddColumn(string name, Type type, Func<int, object> get)
            {
                if (table.Columns.Contains(name)) return;
                type = Nullable.GetUnderlyingType(type) ?? type;
                if (type.IsEnum || !(type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid)))
                { var g = get; get = r => g(r)?.ToString(); type = typeof(string); }
                table.Columns.Add(name, type);
                getters.Add(get);
            }
            foreach (GridColumn c in Columns)
            {
                GridColumn col = c;
                if (c.FilterMode == ColumnFilterMode.DisplayText) AddColumn(c.FieldName, typeof(string), r => DisplayText(r, col, GetListValue(r, col)));
                else if (c.IsUnbound) AddColumn(c.FieldName, typeof(object), r => GetListValue(r, col));
            }
            if (props != null)
                foreach (PropertyDescriptor p in props) { PropertyDescriptor pd = p; AddColumn(p.Name, p.PropertyType, r => pd.GetValue(list[r])); }
            // "like" with inner wildcards is evaluated here; the rest by the DataTable expression engine
            int n = 0;
            var likes = new List<(int col, string field, Regex re)>();
            expr = Regex.Replace(expr, @"\[([^\]]+)\]\s+like\s+'((?:[^']|'')*)'", m =>
            {
                string pattern = "^" + string.Concat(m.Groups[2].Value.Replace("''", "'").Select(ch => ch == '%' ? ".*" : ch == '_' ? "." : Regex.Escape(ch.ToString()))) + "$";
                string name = "__like" + n++;
                table.Columns.Add(name, typeof(bool));
                likes.Add((table.Columns.Count - 1, m.Groups[1].Value, new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline)));
                return "[" + name + "] = true";
            }, RegexOptions.IgnoreCase);
            for (int r = 0; r < list.Count; r++)
            {
                var values = new object[table.Columns.Count];
                for (int i = 0; i < getters.Count; i++) values[i] = getters[i](r) ?? DBNull.Value;
                foreach (var l in likes)
                {
                    int fi = table.Columns.IndexOf(l.field);
                    values[l.col] = fi >= 0 && values[fi] != DBNull.Value && l.re.IsMatch(values[fi].ToString());
                }
                table.Rows.Add(values);
            }
            var result = new bool[list.Count];
            foreach (DataRow dr in table.Select(expr)) result[table.Rows.IndexOf(dr)] = true;
            return result;
        }

        object GetListValue(int listIndex, GridColumn column)
        {
            object item = list[listIndex];
            PropertyDescriptor p = props?.Find(column.FieldName, true);
            // An unbound column named like a field of the source shows that field.
            if (column.IsUnbound && p == null)
            {
                var e = new CustomColumnDataEventArgs(column, listIndex, item, null, true);
                CustomUnboundColumnData?.Invoke(this, e);
                return e.Value;
            }
            // A nested field name ("ISNr.Number") is the value at the end of its property path.
            if (p == null && column.FieldName.Contains("."))
                return column.FieldName.Split('.').Aggregate(item, (o, n) => o == null ? null : TypeDescriptor.GetProperties(o)[n]?.GetValue(o));
            return p?.GetValue(item);
        }

        string DisplayText(int listIndex, GridColumn column, object value)
        {
            string text;
            string fmt = column.DisplayFormat.FormatString;
            if (value == null || value == DBNull.Value) text = "";
            else if (!string.IsNullOrEmpty(fmt)) text = fmt.Contains("{") ? string.Format(fmt, value) : string.Format("{0:" + fmt + "}", value);
            else if (column.ColumnEdit != null) text = column.ColumnEdit.GetDisplayText(value);
            else text = Convert.ToString(value);
            if (CustomColumnDisplayText != null)
            {
                var e = new CustomColumnDisplayTextEventArgs(column, listIndex, value, text);
                CustomColumnDisplayText(this, e);
                text = e.DisplayText;
            }
            return text;
        }

        public override int RowCount => rows.Count;
        public int DataRowCount => rows.Count;
        public bool IsDataRow(int rowHandle) => rowHandle >= 0 && rowHandle < rows.Count && list != null && rows[rowHandle] < list.Count;
        /// <summary>
        /// No group rows are ever made here, because grouped columns only lead the sort order in
        /// BuildRows. So this is always false, GetChildRowCount is 0, ExpandAllGroups does nothing
        /// and DataRowCount equals RowCount. In DevExpress, grouping adds group rows with negative
        /// handles.
        /// </summary>
        public bool IsGroupRow(int rowHandle) => false;
        public bool IsFilterRow(int rowHandle) => rowHandle == GridControl.AutoFilterRowHandle;
        public int GetChildRowCount(int rowHandle) => 0;
        public int GetChildRowHandle(int rowHandle, int childIndex) => GridControl.InvalidRowHandle;
        public int GetDataSourceRowIndex(int rowHandle) => IsDataRow(rowHandle) ? rows[rowHandle] : -1;
        public int GetFocusedDataSourceRowIndex() => GetDataSourceRowIndex(FocusedRowHandle);
        public int GetRowHandle(int dataSourceIndex) { int h = rows.IndexOf(dataSourceIndex); return h < 0 ? GridControl.InvalidRowHandle : h; }
        public object GetRow(int rowHandle) => IsDataRow(rowHandle) ? list[rows[rowHandle]] : null;
        public DataRow GetDataRow(int rowHandle) => (GetRow(rowHandle) as DataRowView)?.Row;
        public DataRow GetFocusedDataRow() => GetDataRow(FocusedRowHandle);
        public object GetRowCellValue(int rowHandle, GridColumn column) => IsDataRow(rowHandle) && column != null ? GetListValue(rows[rowHandle], column) : null;
        public object GetRowCellValue(int rowHandle, string fieldName) => GetRowCellValue(rowHandle, ColumnFor(fieldName));
        public string GetRowCellDisplayText(int rowHandle, GridColumn column) => IsDataRow(rowHandle) ? DisplayText(rows[rowHandle], column, GetRowCellValue(rowHandle, column)) : "";
        public string GetRowCellDisplayText(int rowHandle, string fieldName) => GetRowCellDisplayText(rowHandle, ColumnFor(fieldName));

        GridColumn ColumnFor(string fieldName) => Columns.ColumnByFieldName(fieldName) ?? new GridColumn { FieldName = fieldName, view = this };

        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            if (!IsDataRow(rowHandle) || column == null) return;
            int index = rows[rowHandle];
            if (column.IsUnbound)
                CustomUnboundColumnData?.Invoke(this, new CustomColumnDataEventArgs(column, index, list[index], value, false));
            else
            {
                PropertyDescriptor p = props?.Find(column.FieldName, true);
                if (p == null || p.IsReadOnly) return;
                Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                object v = value;
                if (v == null || v == DBNull.Value) v = list[index] is DataRowView ? DBNull.Value : null;
                else if (!t.IsInstanceOfType(v))
                    try { v = t.IsEnum ? Enum.Parse(t, v.ToString()) : Convert.ChangeType(v, t); } catch (Exception) { return; }
                p.SetValue(list[index], v);
                if (list[index] is DataRowView drv && drv.IsEdit) drv.EndEdit();
            }
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
            // the handler may have taken the row out of the view (a licence moved to another card's detail)
            RefreshRow(rowHandle);
        }
        public void SetRowCellValue(int rowHandle, string fieldName, object value) => SetRowCellValue(rowHandle, ColumnFor(fieldName), value);
        public void SetFocusedRowCellValue(GridColumn column, object value) => SetRowCellValue(FocusedRowHandle, column, value);
        public void SetFocusedRowCellValue(string fieldName, object value) => SetRowCellValue(FocusedRowHandle, fieldName, value);

        /// <summary>The first row from startRowHandle on whose column holds the value.</summary>
        public int LocateByValue(int startRowHandle, GridColumn column, object value)
        {
            for (int h = Math.Max(0, startRowHandle); h < rows.Count; h++)
            {
                object v = GetRowCellValue(h, column);
                if (Equals(v, value) || (v != null && value != null && v.ToString() == value.ToString())) return h;
            }
            return GridControl.InvalidRowHandle;
        }

        public string ActiveFilterString
        {
            get { return activeFilter; }
            set { activeFilter = value ?? ""; RefreshData(); }
        }
        bool activeFilterEnabled = true;
        public bool ActiveFilterEnabled
        {
            get { return activeFilterEnabled; }
            set { activeFilterEnabled = value; RefreshData(); }
        }
        public void ClearColumnsFilter() { foreach (GridColumn c in Columns) c.FilterInfo = null; ActiveFilterString = ""; }

        // ---- sorting ----
        internal ColumnSortOrder GetSortOrder(GridColumn c) => SortInfo.FirstOrDefault(s => s.Column == c)?.SortOrder ?? ColumnSortOrder.None;
        internal void SetSortOrder(GridColumn c, ColumnSortOrder order)
        {
            SortInfo.RemoveAll(s => s.Column == c);
            if (order != ColumnSortOrder.None) SortInfo.Add(new GridColumnSortInfo(c, order));
            SortChanged();
        }
        internal void SortChanged()
        {
            foreach (DataGridViewColumn dc in grid.Columns)
                if (dc.Tag is GridColumn c)
                    dc.HeaderCell.SortGlyphDirection = GetSortOrder(c) == ColumnSortOrder.Ascending ? SortOrder.Ascending : GetSortOrder(c) == ColumnSortOrder.Descending ? SortOrder.Descending : SortOrder.None;
            RefreshData();
        }
        public void ClearSorting() { SortInfo.Clear(); SortChanged(); }

        void OnHeaderClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var c = ColumnAt(e.ColumnIndex);
            if (c == null || e.Button != MouseButtons.Left || !OptionsCustomization.AllowSort || c.OptionsColumn.AllowSort == DefaultBoolean.False) return;
            // A click flips the column between ascending and descending, and Shift keeps the other
            // sorted columns. No click returns a column to unsorted, unlike DevExpress, where
            // Ctrl+click clears that column's sort.
            var order = GetSortOrder(c) == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            if ((Control.ModifierKeys & Keys.Shift) == 0) SortInfo.Clear();
            SetSortOrder(c, order);
        }

        // ---- columns on screen ----
        bool layingOut;
        int keepFocus;
        HashSet<int> keepSelection;
        internal void LayoutColumns()
        {
            if (initCount > 0 || grid == null) return;
            if (keepSelection == null)
            {
                keepFocus = GetDataSourceRowIndex(FocusedRowHandle);
                keepSelection = new HashSet<int>(GetSelectedRows().Select(GetDataSourceRowIndex));
            }
            layingOut = true;
            try
            {
                grid.Columns.Clear();
                if (HasDetailLevels && OptionsView.ShowDetailButtons)
                    grid.Columns.Add(new DataGridViewButtonColumn { Name = "__detail", HeaderText = "", Width = 22, Resizable = DataGridViewTriState.False, AutoSizeMode = DataGridViewAutoSizeColumnMode.None });
                foreach (GridColumn c in VisibleColumns)
                {
                    Type t = props?.Find(c.FieldName, true)?.PropertyType;
                    string editor = c.ColumnEdit?.GetType().Name ?? "";
                    DataGridViewColumn dc;
                    if (editor.Contains("CheckEdit") || t == typeof(bool) || t == typeof(bool?)) dc = new DataGridViewCheckBoxColumn();
                    else if (editor.Contains("Picture") || editor.Contains("ImageEdit") || (t != null && typeof(Image).IsAssignableFrom(t))) dc = new DataGridViewImageColumn();
                    // A button editor shown always (text editor off) is a button in every row: one click is its ButtonClick.
                    else if (c.ColumnEdit is DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit be && !(be is DevExpress.XtraEditors.Repository.RepositoryItemPopupBase) && c.ShowButtonMode == ShowButtonModeEnum.ShowAlways && be.TextEditStyle != DevExpress.XtraEditors.Controls.TextEditStyles.Standard) dc = new DataGridViewButtonColumn { Text = c.Caption, UseColumnTextForButtonValue = true };
                    else dc = new DataGridViewTextBoxColumn();
                    dc.Tag = c;
                    dc.Name = c.Name;
                    dc.HeaderText = c.Caption.Length > 0 ? c.Caption : c.FieldName;
                    dc.Width = Math.Max(5, c.Width);
                    dc.ReadOnly = !OptionsBehavior.Editable || !c.OptionsColumn.AllowEdit || c.OptionsColumn.ReadOnly || OptionsBehavior.ReadOnly || dc is DataGridViewButtonColumn;
                    dc.SortMode = DataGridViewColumnSortMode.Programmatic;
                    dc.ToolTipText = c.ToolTip;
                    if (c.MaxWidth > 0) dc.Width = Math.Min(dc.Width, c.MaxWidth);
                    if (c.MinWidth > 0) dc.MinimumWidth = c.MinWidth;
                    if (c.OptionsColumn.FixedWidth) dc.Resizable = DataGridViewTriState.False;
                    grid.Columns.Add(dc);
                }
                grid.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
                grid.RowHeadersVisible = OptionsView.ShowIndicator;
                BuildFilterBoxes();
                grid.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
                grid.AllowUserToResizeColumns = OptionsCustomization.AllowColumnResizing;
                grid.AllowUserToOrderColumns = OptionsCustomization.AllowColumnMoving;
                grid.MultiSelect = OptionsSelection.MultiSelect;
                grid.SelectionMode = OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
                grid.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            }
            finally { layingOut = false; }
            SortChanged();
            RaiseLayout();
        }

        /// <summary>Caption or width of a shown column changed: its grid column follows.</summary>
        internal void ColumnChanged(GridColumn c)
        {
            DataGridViewColumn dc = grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(x => x.Tag == c);
            if (dc == null) return;
            layingOut = true;
            dc.HeaderText = c.Caption.Length > 0 ? c.Caption : c.FieldName;
            dc.Width = Math.Max(5, c.Width);
            layingOut = false;
        }

        void SyncVisibleIndexes()
        {
            foreach (DataGridViewColumn dc in grid.Columns)
                if (dc.Tag is GridColumn c) c.SetVisibleIndexSilently(dc.DisplayIndex - (HasDetailLevels && OptionsView.ShowDetailButtons ? 1 : 0));
            RaiseLayout();
        }

        protected override void OnEndInit() { LayoutColumns(); RefreshData(); }

        GridColumn ColumnAt(int index) => index >= 0 && index < grid.Columns.Count ? grid.Columns[index].Tag as GridColumn : null;

        void OnCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex >= rows.Count) return;
            if (grid.Columns[e.ColumnIndex].Name == "__detail") { e.Value = details.ContainsKey(e.RowIndex) ? "-" : (IsMasterRowEmpty(e.RowIndex) ? "" : "+"); return; }
            GridColumn c = ColumnAt(e.ColumnIndex);
            if (c == null) return;
            object v = GetRowCellValue(e.RowIndex, c);
            if (grid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn) e.Value = v is bool b && b;
            else if (grid.Columns[e.ColumnIndex] is DataGridViewImageColumn) e.Value = v as Image;
            else e.Value = DisplayText(rows[e.RowIndex], c, v);
        }

        bool editingTextChanged, pushing;
        void EditorKeyDown(object sender, KeyEventArgs e) { RaiseKeyDown(e); }
        void EditorTextChanged(object sender, EventArgs e) { editingTextChanged = true; }

        void OnCellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            // as an editor left unchanged posts nothing (Mono's grid pushes the edited text also when it was not changed)
            if (grid.EditingControl != null && !editingTextChanged) return;
            GridColumn c = ColumnAt(e.ColumnIndex);
            // a CellValueChanged handler that ends the edit (UpdateCurrentRow) would commit it again inside this commit
            pushing = true;
            try { if (c != null) SetRowCellValue(e.RowIndex, c, e.Value); }
            finally { pushing = false; }
        }

        /// <summary>A value typed in the grid's own text editor goes through ValidatingEditor as the other editors' values do (Mono's CommitEdit raises CellValidating): a refused one stays in the editor.</summary>
        void OnCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (grid.EditingControl == null || !editingTextChanged) return;
            var v = new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs(e.FormattedValue);
            ValidatingEditor?.Invoke(this, v);
            if (v.Valid) return;
            InvalidValueException?.Invoke(this, new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs(v.ErrorText, v.Value));
            e.Cancel = true;
        }

        void OnDirty(object sender, EventArgs e)
        {
            if (!grid.IsCurrentCellDirty) return;
            GridColumn c = ColumnAt(grid.CurrentCell.ColumnIndex);
            CellValueChanging?.Invoke(this, new CellValueChangedEventArgs(grid.CurrentCell.RowIndex, c, grid.CurrentCell.EditedFormattedValue));
            if (grid.CurrentCell is DataGridViewCheckBoxCell) grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        void OnCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && grid.Columns[e.ColumnIndex] is DataGridViewButtonColumn && ColumnAt(e.ColumnIndex)?.ColumnEdit is DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit be && be.Buttons.Count > 0) be.RaiseButtonClick(this, be.Buttons[0]);
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || grid.Columns[e.ColumnIndex].Name != "__detail") return;
            if (details.ContainsKey(e.RowIndex)) CollapseMasterRow(e.RowIndex); else ExpandMasterRow(e.RowIndex);
        }

        /// <summary>The row's look: view row appearance, column cell appearance, format conditions, RowStyle, RowCellStyle.</summary>
        internal AppearanceObject CellAppearance(int rowHandle, GridColumn column)
        {
            var ap = new AppearanceObject();
            Merge(Appearance.Row, ap);
            if (column != null) Merge(column.AppearanceCell, ap);
            foreach (StyleFormatCondition f in FormatConditions)
            {
                if (f.Column == null || (!f.ApplyToRow && f.Column != column)) continue;
                if (f.Matches(GetRowCellValue(rowHandle, f.Column))) Merge(f.Appearance, ap);
            }
            RowStyle?.Invoke(this, new RowStyleEventArgs(rowHandle, ap));
            if (column != null) RowCellStyle?.Invoke(this, new RowCellStyleEventArgs(rowHandle, column, ap));
            return ap;
        }

        static void Merge(AppearanceObject from, AppearanceObject to)
        {
            if (!from.BackColor.IsEmpty) to.BackColor = from.BackColor;
            if (!from.BackColor2.IsEmpty) to.BackColor2 = from.BackColor2;
            if (!from.ForeColor.IsEmpty) to.ForeColor = from.ForeColor;
            if (from.Options.UseFont) { to.Font = from.Font; to.Options.UseFont = true; }
            if (from.GradientMode != to.GradientMode) to.GradientMode = from.GradientMode;
        }

        void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= rows.Count) return;
            AppearanceObject ap = CellAppearance(e.RowIndex, ColumnAt(e.ColumnIndex));
            if (!ap.BackColor.IsEmpty) e.CellStyle.BackColor = ap.BackColor;
            if (!ap.ForeColor.IsEmpty) e.CellStyle.ForeColor = ap.ForeColor;
            if (ap.Options.UseFont && ap.Font != null) e.CellStyle.Font = ap.Font;
            if (!Appearance.SelectedRow.BackColor.IsEmpty) e.CellStyle.SelectionBackColor = Appearance.SelectedRow.BackColor;
            if (!Appearance.SelectedRow.ForeColor.IsEmpty) e.CellStyle.SelectionForeColor = Appearance.SelectedRow.ForeColor;
            if (!OptionsSelection.EnableAppearanceFocusedRow) { e.CellStyle.SelectionBackColor = e.CellStyle.BackColor; e.CellStyle.SelectionForeColor = e.CellStyle.ForeColor; }
        }

        void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 && e.ColumnIndex < 0) return;
            if (e.ColumnIndex < 0)
            {
                if (CustomDrawRowIndicator == null) return;
                var ia = new RowIndicatorCustomDrawEventArgs(e.Graphics, e.CellBounds, e.RowIndex);
                CustomDrawRowIndicator(this, ia);
                if (ia.Handled) e.Handled = true;
                else if (ia.Info.DisplayText != null) { e.Paint(e.ClipBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground); TextRenderer.DrawText(e.Graphics, ia.Info.DisplayText, grid.Font, e.CellBounds, Color.Black); e.Handled = true; }
                return;
            }
            GridColumn c = ColumnAt(e.ColumnIndex);
            // CustomDrawCell is raised only for cells whose formatted value is a string, so check
            // box and image cells never reach it. DevExpress raises it for every data cell.
            if (e.RowIndex < 0 || c == null || CustomDrawCell == null || !(e.FormattedValue is string text)) return;
            var ap = new AppearanceObject { BackColor = e.CellStyle.BackColor, ForeColor = e.CellStyle.ForeColor, Font = e.CellStyle.Font ?? grid.Font };
            ap.Options.UseFont = true;
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            if (selected) { ap.BackColor = e.CellStyle.SelectionBackColor; ap.ForeColor = e.CellStyle.SelectionForeColor; }
            var a = new RowCellCustomDrawEventArgs(e.Graphics, e.CellBounds, ap, e.RowIndex, c, GetRowCellValue(e.RowIndex, c), text);
            e.PaintBackground(e.ClipBounds, selected);
            CustomDrawCell(this, a);
            if (!a.Handled && grid.Columns[e.ColumnIndex] is DataGridViewButtonColumn) return;
            if (!a.Handled)
                TextRenderer.DrawText(e.Graphics, a.DisplayText, ap.Font, e.CellBounds, ap.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            e.Handled = true;
        }

        // ---- focus and selection ----
        public int FocusedRowHandle
        {
            get { return grid.CurrentCell != null && grid.CurrentCell.RowIndex < rows.Count ? grid.CurrentCell.RowIndex : GridControl.InvalidRowHandle; }
            set
            {
                // focus moved in code to a row of the selection leaves the selection as it is (the grid's current cell would collapse it)
                int[] keep = grid.MultiSelect && IsRowSelected(value) ? GetSelectedRows() : null;
                selectionLock++;
                try { SetFocusedRow(value); if (keep != null) foreach (int h in keep) grid.Rows[h].Selected = true; }
                finally { selectionLock--; }
                RaiseSelectionChanged();
                CheckFocusedRow();
            }
        }

        void SetFocusedRow(int rowHandle)
        {
            if (!IsDataRow(rowHandle) || grid.Columns.Count == 0) return;
            // rows not on screen yet (the view is being updated): the coming refresh focuses it
            if (rowHandle >= grid.RowCount) { keepFocus = GetDataSourceRowIndex(rowHandle); return; }
            int col = grid.CurrentCell?.ColumnIndex ?? -1;
            if (col < 0 || !grid.Columns[col].Visible) col = grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Visible)?.Index ?? -1;
            if (col < 0) return;
            try { grid.CurrentCell = grid[col, rowHandle]; } catch (InvalidOperationException) { }
        }

        void CheckFocusedRow()
        {
            GridControl?.UpdateNavigator();
            int now = FocusedRowHandle;
            if (now == lastFocused) return;
            int prev = lastFocused;
            lastFocused = now;
            FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, now));
        }

        public GridColumn FocusedColumn
        {
            get { return grid.CurrentCell == null ? null : ColumnAt(grid.CurrentCell.ColumnIndex); }
            set
            {
                if (value == null) { grid.EndEdit(); return; }
                var dc = grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Tag == value);
                if (dc != null && IsDataRow(FocusedRowHandle)) grid.CurrentCell = grid[dc.Index, FocusedRowHandle];
            }
        }

        public int[] GetSelectedRows()
        {
            if (!grid.MultiSelect) return IsDataRow(FocusedRowHandle) ? new[] { FocusedRowHandle } : new int[0];
            var set = new SortedSet<int>();
            foreach (DataGridViewRow r in grid.SelectedRows) if (r.Index < rows.Count) set.Add(r.Index);
            foreach (DataGridViewCell c in grid.SelectedCells) if (c.RowIndex < rows.Count) set.Add(c.RowIndex);
            return set.ToArray();
        }
        public int SelectedRowsCount => GetSelectedRows().Length;
        public bool IsRowSelected(int rowHandle) => GetSelectedRows().Contains(rowHandle);
        public void SelectRow(int rowHandle) { if (IsDataRow(rowHandle)) { if (rowHandle < grid.RowCount) grid.Rows[rowHandle].Selected = true; else keepSelection?.Add(GetDataSourceRowIndex(rowHandle)); } }
        public void UnselectRow(int rowHandle) { if (IsDataRow(rowHandle)) grid.Rows[rowHandle].Selected = false; }
        public void ClearSelection() { grid.ClearSelection(); }
        public void BeginSelection() { selectionLock++; }
        public void EndSelection() { if (--selectionLock == 0) RaiseSelectionChanged(); }

        int[] lastSelection = new int[0];
        /// <summary>One row more or less is an Add or Remove of that row; any other change a Refresh.</summary>
        void RaiseSelectionChanged()
        {
            int[] now = GetSelectedRows();
            var added = now.Except(lastSelection).ToList();
            var removed = lastSelection.Except(now).ToList();
            lastSelection = now;
            if (added.Count + removed.Count == 0) return;
            var e = added.Count == 1 && removed.Count == 0 ? new SelectionChangedEventArgs(CollectionChangeAction.Add, added[0])
                : removed.Count == 1 && added.Count == 0 ? new SelectionChangedEventArgs(CollectionChangeAction.Remove, removed[0])
                : new SelectionChangedEventArgs(CollectionChangeAction.Refresh, GridControl.InvalidRowHandle);
            SelectionChanged?.Invoke(this, e);
        }

        public RowVisibleState IsRowVisible(int rowHandle)
        {
            if (!IsDataRow(rowHandle) || !grid.Rows[rowHandle].Displayed) return RowVisibleState.Hidden;
            Rectangle r = grid.GetRowDisplayRectangle(rowHandle, false);
            return r.Height < grid.Rows[rowHandle].Height ? RowVisibleState.Partially : RowVisibleState.Visible;
        }
        public void RefreshRow(int rowHandle) { if (IsDataRow(rowHandle)) grid.InvalidateRow(rowHandle); }

        // ---- editing ----
        bool clickOnFocused, leavingEditor;
        DevExpress.XtraEditors.BaseEdit activeEditor;
        int editRow;
        GridColumn editColumn;
        public event DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler ValidatingEditor;
        public event DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler InvalidValueException;

        /// <summary>The cell editor open now: the column's repository item's editor laid over the cell.</summary>
        public DevExpress.XtraEditors.BaseEdit ActiveEditor => activeEditor;

        void OnCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            var c = new CancelEventArgs();
            ShowingEditor?.Invoke(this, c);
            e.Cancel = c.Cancel;
            GridColumn col = ColumnAt(e.ColumnIndex);
            if (c.Cancel || col == null) return;
            OldEditValue = GetRowCellValue(e.RowIndex, col);
            if (col.ColumnEdit == null || grid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn || grid.Columns[e.ColumnIndex] is DataGridViewImageColumn) return;
            e.Cancel = true;
            DevExpress.XtraEditors.BaseEdit ed = col.ColumnEdit.CreateEditor();
            ed.EditorContainer = GridControl;
            ed.EditValue = OldEditValue;
            ed.Bounds = grid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
            activeEditor = ed; editRow = e.RowIndex; editColumn = col;
            grid.Controls.Add(ed);
            ed.Focus();
            ed.KeyDown += (s, k) =>
            {
                RaiseKeyDown(k);
                if (k.Handled) return;
                if (k.KeyCode == Keys.Enter) { CloseEditor(); grid.Focus(); k.Handled = true; }
                else if (k.KeyCode == Keys.Escape) { HideEditor(); grid.Focus(); k.Handled = true; }
            };
            ed.Leave += (s, a) =>
            {
                // Mono drops the focus with the editor disposed here: the control being activated takes it
                Control next = grid.Activating();
                leavingEditor = true;
                try { CloseEditor(); } finally { leavingEditor = false; }
                if (next != null && activeEditor == null && !next.Focused) next.Focus();
            };
        }

        /// <summary>Stores the open editor's value in its cell, if ValidatingEditor lets it.</summary>
        public bool PostEditor()
        {
            if (activeEditor == null) return !grid.IsCurrentCellInEditMode || grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            var v = new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs(activeEditor.EditValue);
            ValidatingEditor?.Invoke(this, v);
            if (!v.Valid)
            {
                InvalidValueException?.Invoke(this, new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs(v.ErrorText, v.Value));
                return false;
            }
            if (activeEditor.IsModified && !Equals(v.Value, GetRowCellValue(editRow, editColumn))) SetRowCellValue(editRow, editColumn, v.Value);
            return true;
        }
        public bool ValidateEditor() => PostEditor();
        public void ShowEditor() { grid.BeginEdit(true); }
        public void HideEditor()
        {
            if (activeEditor == null) { grid.CancelEdit(); grid.EndEdit(); return; }
            DevExpress.XtraEditors.BaseEdit ed = activeEditor;
            activeEditor = null;
            // an editor closed while it holds the focus (not by leaving it) hands it to the grid: Mono drops it with the editor
            bool refocus = ed.ContainsFocus && !leavingEditor;
            // nor does it stay its form's active control (Mono activates that again and throws once it is gone): the grid takes its place, unvalidated
            ed.CausesValidation = false;
            for (Control c = grid.Parent; c != null; c = c.Parent)
                if (c is ContainerControl cc && (cc.ActiveControl == ed || ed.Contains(cc.ActiveControl))) cc.ActiveControl = grid;
            grid.Controls.Remove(ed);
            ed.Dispose();
            if (refocus) grid.Focus();
            HiddenEditor?.Invoke(this, EventArgs.Empty);
        }
        public void CloseEditor()
        {
            if (activeEditor == null) { if (!pushing) grid.EndEdit(); return; }
            if (PostEditor()) HideEditor();
        }
        public bool UpdateCurrentRow() { CloseEditor(); return pushing || grid.EndEdit(); }

        // the embedded navigator's Append and Remove: a new item of the list (focused), the selected rows out of it
        internal bool CanAppendRow => OptionsBehavior.AllowAddRows != DefaultBoolean.False && list is IBindingList bl && bl.AllowNew;
        internal bool CanRemoveRows => OptionsBehavior.AllowDeleteRows != DefaultBoolean.False && list != null && !list.IsFixedSize && !list.IsReadOnly && SelectedRowsCount > 0;
        internal void AppendRow()
        {
            if (!CanAppendRow) return;
            CloseEditor();
            var bl = (IBindingList)list;
            object item = bl.AddNew();
            (bl as ICancelAddNew)?.EndNew(list.IndexOf(item));
            (item as IEditableObject)?.EndEdit();
            FocusedRowHandle = GetRowHandle(list.IndexOf(item));
        }
        internal void RemoveSelectedRows()
        {
            if (!CanRemoveRows) return;
            CloseEditor();
            foreach (int i in GetSelectedRows().Select(GetDataSourceRowIndex).Where(i => i >= 0).OrderByDescending(i => i).ToList()) list.RemoveAt(i);
            if (!(list is IBindingList)) RefreshData();
        }
        public void BeginSort() { BeginUpdate(); }
        public void EndSort() { EndUpdate(); }
        public void ExpandAllGroups() { }
        /// <summary>
        /// With no group rows, a visible index is its own row handle; for example, 3 gives 3. An
        /// index past the last row gives InvalidRowHandle.
        /// </summary>
        public int GetVisibleRowHandle(int rowVisibleIndex) => IsDataRow(rowVisibleIndex) ? rowVisibleIndex : GridControl.InvalidRowHandle;

        // ---- hit test ----
        public GridHitInfo CalcHitInfo(Point pt)
        {
            Point p = GridControl == null ? pt : grid.PointToClient(GridControl.PointToScreen(pt));
            var h = grid.HitTest(p.X, p.Y);
            var info = new GridHitInfo { HitPoint = pt, RowHandle = GridControl.InvalidRowHandle };
            // Only cell, row header and column header hits are told apart. Any other point, a
            // scroll bar included, gives EmptyRow, and Row is never set. DevExpress reports more
            // kinds of hit, such as scroll bars and the group panel.
            if (h.Type == DataGridViewHitTestType.Cell || h.Type == DataGridViewHitTestType.RowHeader)
            {
                info.RowHandle = h.RowIndex;
                info.Column = ColumnAt(h.ColumnIndex);
                info.HitTest = h.Type == DataGridViewHitTestType.Cell ? GridHitTest.RowCell : GridHitTest.RowIndicator;
            }
            else if (h.Type == DataGridViewHitTestType.ColumnHeader) { info.Column = ColumnAt(h.ColumnIndex); info.HitTest = GridHitTest.Column; }
            else info.HitTest = GridHitTest.EmptyRow;
            return info;
        }

        void OnRightClick(MouseEventArgs e)
        {
            if (ShowGridMenu == null) return;
            var h = grid.HitTest(e.X, e.Y);
            var a = new GridMenuEventArgs(ToControl(e).Location, h.Type == DataGridViewHitTestType.ColumnHeader ? GridMenuType.Column : GridMenuType.Row);
            // Only this event is raised, and its menu type is only Column or Row. Allow is not
            // read and no built-in menu is shown, unlike DevExpress, which shows its own column
            // header menu while Allow stays true.
            ShowGridMenu(this, a);
        }

        public GridViewInfo GetViewInfo() => new GridViewInfo(this);

        // ---- master / detail ----
        Dictionary<int, ColumnView> details = new Dictionary<int, ColumnView>();
        internal GridLevelNode LevelNode => ParentView == null ? GridControl?.LevelTree : ((ColumnView)ParentView).LevelNode?.Nodes.FirstOrDefault(n => n.LevelTemplate == SourceView);
        bool HasDetailLevels => (LevelNode?.Nodes.Count ?? 0) > 0;

        IList ChildList(int rowHandle, int relationIndex)
        {
            var node = LevelNode;
            if (node == null || relationIndex < 0 || relationIndex >= node.Nodes.Count || !IsDataRow(rowHandle)) return null;
            string rel = node.Nodes[relationIndex].RelationName;
            object item = GetRow(rowHandle);
            if (item is DataRowView drv) return drv.Row.Table.ChildRelations.Contains(rel) ? drv.CreateChildView(rel) : null;
            return props?.Find(rel, true)?.GetValue(item) as IList;
        }

        public bool IsMasterRowEmpty(int rowHandle)
        {
            int count = LevelNode?.Nodes.Count ?? 0;
            if (MasterRowGetRelationCount != null)
            {
                var a = new MasterRowGetRelationCountEventArgs(rowHandle) { RelationCount = count };
                MasterRowGetRelationCount(this, a);
                count = a.RelationCount;
            }
            for (int i = 0; i < count; i++) if ((ChildList(rowHandle, i)?.Count ?? 0) > 0) return false;
            return true;
        }

        public BaseView GetDetailView(int rowHandle, int relationIndex) => details.TryGetValue(rowHandle, out ColumnView v) && v.relationIndex == relationIndex ? v : null;
        int relationIndex;

        public void ExpandMasterRow(int rowHandle) { ExpandMasterRow(rowHandle, 0); }
        public void ExpandMasterRow(int rowHandle, int relationIndex)
        {
            if (details.ContainsKey(rowHandle) || GridControl == null) return;
            IList children = ChildList(rowHandle, relationIndex);
            // as in DevExpress (OptionsDetail.AllowExpandEmptyDetails off), an empty detail does not expand
            if (children == null || children.Count == 0) return;
            var template = LevelNode.Nodes[relationIndex].LevelTemplate as ColumnView;
            if (template == null) return;
            var v = (ColumnView)template.CloneView();
            v.GridControl = GridControl;
            v.ParentView = this;
            v.SourceView = template;
            v.SourceRowHandle = rowHandle;
            v.relationIndex = relationIndex;
            details[rowHandle] = v;
            v.SetSource(children, "");
            GridControl.ShowDetail(v, true);
            grid.InvalidateRow(rowHandle);
            MasterRowExpanded?.Invoke(this, new CustomMasterRowEventArgs(rowHandle, relationIndex));
        }

        public void CollapseMasterRow(int rowHandle)
        {
            if (!details.TryGetValue(rowHandle, out ColumnView v)) return;
            foreach (int h in v.details.Keys.ToList()) v.CollapseMasterRow(h);
            details.Remove(rowHandle);
            GridControl?.ShowDetail(v, false);
            grid.InvalidateRow(rowHandle);
        }

        // ---- layout ----
        XmlDocument LayoutXml()
        {
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("XtraSerializer");
            doc.AppendChild(root);
            // The layout holds only each column's name, field, visibility, position, width and
            // sort order, as Column elements. DevExpress also saves filters, grouping, bands and
            // view options, in a structure of nested property elements.
            foreach (GridColumn c in Columns)
            {
                XmlElement e = doc.CreateElement("Column");
                e.SetAttribute("Name", c.Name);
                e.SetAttribute("FieldName", c.FieldName);
                e.SetAttribute("Visible", c.Visible.ToString());
                e.SetAttribute("VisibleIndex", c.VisibleIndex.ToString());
                e.SetAttribute("Width", c.Width.ToString());
                e.SetAttribute("SortOrder", c.SortOrder.ToString());
                root.AppendChild(e);
            }
            return doc;
        }

        void ApplyLayout(XmlDocument doc)
        {
            BeginInit();
            try
            {
                SortInfo.Clear();
                // Only Column elements directly under the root are read, so a layout file written
                // by DevExpress restores nothing here. A column is looked up by name first, then
                // by field name.
                foreach (XmlElement e in doc.DocumentElement.SelectNodes("Column"))
                {
                    GridColumn c = (e.GetAttribute("Name").Length > 0 ? Columns.ColumnByName(e.GetAttribute("Name")) : null) ?? Columns.ColumnByFieldName(e.GetAttribute("FieldName"));
                    if (c == null) continue;
                    c.Width = int.Parse(e.GetAttribute("Width"));
                    c.VisibleIndex = bool.Parse(e.GetAttribute("Visible")) ? int.Parse(e.GetAttribute("VisibleIndex")) : -1;
                    var order = (ColumnSortOrder)Enum.Parse(typeof(ColumnSortOrder), e.GetAttribute("SortOrder"));
                    if (order != ColumnSortOrder.None) SortInfo.Add(new GridColumnSortInfo(c, order));
                }
            }
            finally { EndInit(); }
        }

        public void SaveLayoutToXml(string xmlFile) { LayoutXml().Save(xmlFile); }
        public void SaveLayoutToXml(System.IO.Stream stream) { LayoutXml().Save(stream); }
        public void RestoreLayoutFromXml(string xmlFile) { var d = new XmlDocument(); d.Load(xmlFile); ApplyLayout(d); }
        public void RestoreLayoutFromXml(System.IO.Stream stream) { var d = new XmlDocument(); d.Load(stream); ApplyLayout(d); }

        static Microsoft.Win32.RegistryKey RegistryKeyFor(string path, bool create)
        {
            path = Regex.Replace(path, @"^(HKEY_CURRENT_USER|HKCU)\\", "", RegexOptions.IgnoreCase);
            return create ? Microsoft.Win32.Registry.CurrentUser.CreateSubKey(path) : Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path);
        }
        public void SaveLayoutToRegistry(string path)
        {
            using (var key = RegistryKeyFor(path, true)) key.SetValue(Name.Length > 0 ? Name : "Layout", LayoutXml().OuterXml);
        }
        public void RestoreLayoutFromRegistry(string path)
        {
            using (var key = RegistryKeyFor(path, false))
            {
                if (!(key?.GetValue(Name.Length > 0 ? Name : "Layout") is string xml)) return;
                var d = new XmlDocument();
                d.LoadXml(xml);
                ApplyLayout(d);
            }
        }

        /// <summary>A link that writes the view's visible rows and columns through an export provider.</summary>
        public DevExpress.XtraExport.ExportLink CreateExportLink(DevExpress.XtraExport.IExportProvider provider) => new DevExpress.XtraExport.ExportLink(this, provider);

        internal IEnumerable<string[]> ExportRows(bool selectedOnly)
        {
            var cols = VisibleColumns;
            yield return cols.Select(c => c.Caption.Length > 0 ? c.Caption : c.FieldName).ToArray();
            int[] sel = GetSelectedRows();
            for (int h = 0; h < rows.Count; h++)
                if (!selectedOnly || sel.Contains(h))
                    yield return cols.Select(c => GetRowCellDisplayText(h, c)).ToArray();
        }
    }

    public class GridColumnSortInfoCollection : List<GridColumnSortInfo>
    {
        readonly ColumnView view;
        internal GridColumnSortInfoCollection(ColumnView view) { this.view = view; }
        public void AddRange(GridColumnSortInfo[] infos) { base.AddRange(infos); view.GroupBySortInfo(); view.SortChanged(); }
        /// <summary>
        /// Add and Clear only change the list. Rows are not sorted again and headers keep their
        /// glyphs until SortChanged runs, through SetSortOrder, ClearSorting, AddRange or
        /// LayoutColumns. In DevExpress, any change to SortInfo sorts the view again.
        /// </summary>
        public new void Add(GridColumnSortInfo info) { base.Add(info); }
        public new void Clear() { base.Clear(); }
    }

    /// <summary>
    /// Only Row and SelectedRow are applied, in CellAppearance and OnCellFormatting. FocusedRow and
    /// FocusedCell change nothing here, unlike in DevExpress.
    /// </summary>
    public class ViewAppearances
    {
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedCell { get; } = new AppearanceObject();
    }

    /// <summary>
    /// Of these, the view reads AutoPopulateColumns, Editable, ReadOnly, EditorShowMode,
    /// AllowAddRows and AllowDeleteRows. AllowExpandCollapse, AutoExpandAllGroups,
    /// CacheValuesOnRowUpdating and ImmediateUpdateRowPosition are only stored.
    /// </summary>
    public class OptionsBehavior
    {
        public bool AllowExpandCollapse { get; set; } = true;
        public bool AutoExpandAllGroups { get; set; }
        public bool AutoPopulateColumns { get; set; } = true;
        public CacheRowValuesMode CacheValuesOnRowUpdating { get; set; }
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public EditorShowMode EditorShowMode { get; set; }
        public bool ImmediateUpdateRowPosition { get; set; } = true;
        public DefaultBoolean AllowAddRows { get; set; }
        public DefaultBoolean AllowDeleteRows { get; set; }
    }
    /// <summary>
    /// Only AllowColumnMoving, AllowColumnResizing and AllowSort are read. AllowFilter, AllowGroup,
    /// AllowQuickHideColumns and AllowRowSizing change nothing here.
    /// </summary>
    public class OptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowColumnResizing { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
        public bool AllowRowSizing { get; set; }
        public bool AllowSort { get; set; } = true;
    }
    /// <summary>
    /// None of these is read. Detail views never zoom or show tabs here, and an expanded detail
    /// always shows in the grid control's bottom panel.
    /// </summary>
    public class OptionsDetail
    {
        public bool AllowZoomDetail { get; set; } = true;
        public bool EnableMasterViewMode { get; set; } = true;
        public bool ShowDetailTabs { get; set; } = true;
        public bool SmartDetailExpand { get; set; } = true;
    }
    /// <summary>
    /// None of these is read here; no filter editor or recently used filter list is offered.
    /// </summary>
    public class OptionsFilter
    {
        public bool AllowColumnMRUFilterList { get; set; } = true;
        public bool AllowFilterEditor { get; set; } = true;
        public bool AllowMRUFilterList { get; set; } = true;
    }
    /// <summary>
    /// None of these is read, because the view shows no menu of its own (see OnRightClick).
    /// </summary>
    public class OptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool EnableGroupPanelMenu { get; set; } = true;
        public bool ShowGroupSortSummaryItems { get; set; } = true;
        public bool ShowDateTimeGroupIntervalItems { get; set; } = true;
    }
    public class OptionsNavigation { public bool AutoFocusNewRow { get; set; } }
    /// <summary>
    /// Only MultiSelect, MultiSelectMode and EnableAppearanceFocusedRow are read. The focused cell
    /// look, hide selection and indicator selection options change nothing here.
    /// </summary>
    public class OptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
        public bool EnableAppearanceHideSelection { get; set; } = true;
        public bool MultiSelect { get; set; }
        public GridMultiSelectMode MultiSelectMode { get; set; }
        public bool UseIndicatorForSelection { get; set; } = true;
    }
    /// <summary>
    /// Only ColumnAutoWidth, ShowAutoFilterRow, ShowColumnHeaders, ShowDetailButtons and
    /// ShowIndicator are read. No group panel, filter panel or scroll bar setting is applied, so
    /// ShowGroupPanel shows nothing even though it is true by default, as in DevExpress.
    /// </summary>
    public class OptionsView
    {
        public bool ColumnAutoWidth { get; set; } = true;
        public bool ShowAutoFilterRow { get; set; }
        public bool ShowChildrenInGroupPanel { get; set; }
        public bool ShowColumnHeaders { get; set; } = true;
        public bool ShowDetailButtons { get; set; } = true;
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowGroupedColumns { get; set; }
        public bool ShowHorzScrollBar { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowCardCaption { get; set; } = true;
        public bool ShowCardExpandButton { get; set; } = true;
        public bool ShowQuickCustomizeButton { get; set; } = true;
        public bool ShowGroupExpandCollapseButtons { get; set; } = true;
    }
    /// <summary>
    /// Neither print option is read here.
    /// </summary>
    public class OptionsPrint
    {
        public bool AutoWidth { get; set; } = true;
        public bool PrintEmptyFields { get; set; } = true;
    }
}
