// Stand-in for DevExpress XtraGrid columns (not served): a column names a field of the view's rows
// (or an unbound value), with caption, visibility, order, width, sort and filter.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Data;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Columns
{
    public enum AutoFilterCondition { Default, Like, Equals, Contains }

    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowShowHide { get; set; } = true;
        public DevExpress.Utils.DefaultBoolean AllowSort { get; set; } = DevExpress.Utils.DefaultBoolean.Default;
        public bool FixedWidth { get; set; }
        public bool AllowSize { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool TabStop { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
    }

    public class OptionsColumnFilter
    {
        public bool AllowAutoFilter { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
        public DevExpress.Utils.DefaultBoolean AllowFilterModeChanging { get; set; }
        public AutoFilterCondition AutoFilterCondition { get; set; }
    }

    /// <summary>A column filter written in the criteria syntax ("[Field] = 'x'").</summary>
    public class ColumnFilterInfo
    {
        public ColumnFilterInfo() { FilterString = ""; }
        public ColumnFilterInfo(string filterString) { FilterString = filterString ?? ""; }
        public string FilterString { get; }
    }

    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder) { Column = column; SortOrder = sortOrder; }
        public GridColumn Column { get; }
        public ColumnSortOrder SortOrder { get; }
    }

    public class GridColumn : Component
    {
        internal ColumnView view;
        bool visible;
        int visibleIndex = -1;
        int width = 75;
        string caption = "";
        ColumnFilterInfo filterInfo = new ColumnFilterInfo();

        public ColumnView View => view;
        public string Name { get; set; } = "";
        public string FieldName { get; set; } = "";
        public string Caption { get { return caption; } set { caption = value ?? ""; view?.ColumnChanged(this); } }
        public string ToolTip { get; set; }
        public object Tag { get; set; }
        public int MaxWidth { get; set; }
        public int MinWidth { get; set; }
        public UnboundColumnType UnboundType { get; set; }
        public ColumnSortMode SortMode { get; set; }
        public ColumnFilterMode FilterMode { get; set; }
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public DevExpress.XtraEditors.Repository.RepositoryItem ColumnEdit { get; set; }
        public DevExpress.Utils.FormatInfo DisplayFormat { get; } = new DevExpress.Utils.FormatInfo();
        public DevExpress.Utils.AppearanceObject AppearanceCell { get; } = new DevExpress.Utils.AppearanceObject();
        public DevExpress.Utils.AppearanceObject AppearanceHeader { get; } = new DevExpress.Utils.AppearanceObject();
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value) return;
                visible = value;
                if (!value) visibleIndex = -1;
                else if (visibleIndex < 0 && view != null) visibleIndex = view.VisibleColumns.Count;
                view?.LayoutColumns();
            }
        }

        public int VisibleIndex
        {
            get { return visibleIndex; }
            set
            {
                visibleIndex = value;
                visible = value >= 0;
                view?.LayoutColumns();
            }
        }

        public int Width
        {
            get { return width; }
            set { width = value; view?.ColumnChanged(this); }
        }

        public ColumnSortOrder SortOrder
        {
            get { return view == null ? ColumnSortOrder.None : view.GetSortOrder(this); }
            set { view?.SetSortOrder(this, value); }
        }

        public ColumnFilterInfo FilterInfo
        {
            get { return filterInfo; }
            set { filterInfo = value ?? new ColumnFilterInfo(); view?.RefreshData(); }
        }

        internal int groupIndex = -1;
        public int GroupIndex
        {
            get { return groupIndex; }
            set { groupIndex = value; view?.RefreshData(); }
        }

        /// <summary>Groups the rows by this column: they are kept together, in the column's order.</summary>
        public void Group() { if (view != null) GroupIndex = view.GroupCount; }

        internal void SetWidthSilently(int w) { width = w; }
        internal void SetVisibleIndexSilently(int i) { visibleIndex = i; }
        internal bool IsUnbound => UnboundType != UnboundColumnType.Bound;
    }

    public class GridColumnCollection : List<GridColumn>
    {
        readonly ColumnView view;
        internal GridColumnCollection(ColumnView view) { this.view = view; }

        public GridColumn this[string fieldName]
        {
            get { return Find(c => c.FieldName == fieldName) ?? Find(c => c.Name == fieldName); }
        }

        internal GridColumn ColumnByFieldName(string fieldName) => Find(c => c.FieldName == fieldName);
        internal GridColumn ColumnByName(string name) => Find(c => c.Name == name);

        /// <summary>
        /// Only Add, AddRange and Clear link a column to the view and lay the columns out again.
        /// Remove, Insert and the other members come straight from List and do neither in this
        /// stub. In DevExpress, removing a column from the collection also takes it off the view.
        /// </summary>
        public new void Add(GridColumn column) { column.view = view; base.Add(column); view.LayoutColumns(); }

        internal GridColumn AddField(string fieldName)
        {
            var c = new GridColumn { FieldName = fieldName, Caption = fieldName, Name = "col" + fieldName };
            Add(c);
            return c;
        }

        public new void Clear() { base.Clear(); view.LayoutColumns(); }

        public void AddRange(GridColumn[] columns)
        {
            foreach (GridColumn c in columns) { c.view = view; base.Add(c); }
            view.LayoutColumns();
        }
    }
}
