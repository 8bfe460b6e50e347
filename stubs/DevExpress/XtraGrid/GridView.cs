// Stand-in for DevExpress XtraGrid grid, banded, card and layout views (not served): all show their
// rows in the ColumnView's DataGridView; bands group columns, a hidden band hides its columns.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }
    public enum GridMultiSelectMode { RowSelect, CellSelect }
    public enum RowVisibleState { Hidden, Visible, Partially }
    public enum GridMenuType { User, Column, Row, Group, Footer, Summary }

    public class GridView : ColumnView
    {
        public GridView() { }
        public GridView(GridControl grid) : base(grid) { }
    }

    public class CustomMasterRowEventArgs : EventArgs
    {
        public CustomMasterRowEventArgs(int rowHandle, int relationIndex) { RowHandle = rowHandle; RelationIndex = relationIndex; }
        public int RowHandle { get; }
        public int RelationIndex { get; }
    }
    public delegate void CustomMasterRowEventHandler(object sender, CustomMasterRowEventArgs e);

    public class MasterRowGetRelationCountEventArgs : EventArgs
    {
        public MasterRowGetRelationCountEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
        public int RelationCount { get; set; }
    }
    public delegate void MasterRowGetRelationCountEventHandler(object sender, MasterRowGetRelationCountEventArgs e);

    public class GridMenuEventArgs : EventArgs
    {
        public GridMenuEventArgs(Point point, GridMenuType menuType) { Point = point; MenuType = menuType; }
        public Point Point { get; }
        public GridMenuType MenuType { get; }
        public bool Allow { get; set; } = true;
    }
    public delegate void GridMenuEventHandler(object sender, GridMenuEventArgs e);

    public class RowStyleEventArgs : EventArgs
    {
        public RowStyleEventArgs(int rowHandle, DevExpress.Utils.AppearanceObject appearance) { RowHandle = rowHandle; Appearance = appearance; }
        public int RowHandle { get; }
        public DevExpress.Utils.AppearanceObject Appearance { get; }
    }
    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

    public class RowCellStyleEventArgs : RowStyleEventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, DevExpress.Utils.AppearanceObject appearance) : base(rowHandle, appearance) { Column = column; }
        public GridColumn Column { get; }
    }
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

    public class IndicatorInfo { public string DisplayText { get; set; } }
    public class RowIndicatorCustomDrawEventArgs : EventArgs
    {
        public RowIndicatorCustomDrawEventArgs(Graphics graphics, Rectangle bounds, int rowHandle) { Graphics = graphics; Bounds = bounds; RowHandle = rowHandle; }
        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public int RowHandle { get; }
        public IndicatorInfo Info { get; } = new IndicatorInfo();
        public bool Handled { get; set; }
    }
    public delegate void RowIndicatorCustomDrawEventHandler(object sender, RowIndicatorCustomDrawEventArgs e);

    public class RowClickEventArgs : MouseEventArgs
    {
        public RowClickEventArgs(MouseEventArgs e, int rowHandle) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { RowHandle = rowHandle; }
        public int RowHandle { get; }
        public bool Handled { get; set; }
    }
    public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum GridHitTest { None, EmptyRow, Column, RowCell, RowIndicator, Row }

    public class GridHitInfo
    {
        public int RowHandle { get; internal set; }
        public GridColumn Column { get; internal set; }
        public GridHitTest HitTest { get; internal set; }
        public Point HitPoint { get; internal set; }
        public bool InRow => HitTest == GridHitTest.RowCell || HitTest == GridHitTest.RowIndicator || HitTest == GridHitTest.Row;
        public bool InRowCell => HitTest == GridHitTest.RowCell;
        public bool InColumn => HitTest == GridHitTest.Column;
    }

    public class GridCellInfo
    {
        public DevExpress.Utils.AppearanceObject Appearance { get; set; }
        public Rectangle Bounds { get; set; }
        public Rectangle CellButtonRect { get; set; }
    }

    public class GridViewInfo
    {
        readonly ColumnView view;
        public GridViewInfo(ColumnView view) { this.view = view; }
        /// <summary>
        /// Only Appearance is filled here, so Bounds and CellButtonRect stay empty. In DevExpress,
        /// the cell info carries the cell's on-screen rectangle.
        /// </summary>
        public GridCellInfo GetGridCellInfo(int rowHandle, GridColumn column) => new GridCellInfo { Appearance = view.CellAppearance(rowHandle, column) };
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    public class GridBand
    {
        internal BandedGridView view;
        bool visible = true;
        public string Name { get; set; }
        public string Caption { get; set; }
        public object Tag { get; set; }
        public int Width { get; set; }
        public int VisibleIndex { get; set; }
        public List<BandedGridColumn> Columns { get; } = new List<BandedGridColumn>();
        public bool Visible
        {
            get { return visible; }
            set { visible = value; view?.ApplyBands(); }
        }
    }

    public class GridBandCollection : List<GridBand>
    {
        readonly BandedGridView view;
        internal GridBandCollection(BandedGridView view) { this.view = view; }
        public void AddRange(GridBand[] bands) { foreach (GridBand b in bands) { b.view = view; Add(b); } view.ApplyBands(); }
    }

    public class BandedGridColumn : GridColumn
    {
        public GridBand OwnerBand { get; set; }
        public int RowIndex { get; set; }
        internal bool wantVisible;
    }

    public class BandedGridView : DevExpress.XtraGrid.Views.Grid.GridView
    {
        public BandedGridView() { Bands = new GridBandCollection(this); }
        public BandedGridView(GridControl grid) : base(grid) { Bands = new GridBandCollection(this); }
        public GridBandCollection Bands { get; private set; }

        /// <summary>A band that is hidden hides its columns; shown again, they come back.</summary>
        internal void ApplyBands()
        {
            foreach (GridBand b in Bands)
                foreach (BandedGridColumn c in b.Columns.Concat(Columns.OfType<BandedGridColumn>().Where(x => x.OwnerBand == b)).Distinct())
                {
                    if (!b.Visible && c.Visible) { c.wantVisible = true; c.Visible = false; }
                    else if (b.Visible && c.wantVisible) { c.wantVisible = false; c.Visible = true; }
                }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Card
{
    public class CardView : ColumnView
    {
        /// <summary>
        /// CardWidth and FocusedCardTopFieldIndex are only stored. A CardView still shows its
        /// records as rows of the ColumnView's grid, not as cards as in DevExpress.
        /// </summary>
        public int CardWidth { get; set; }
        public int FocusedCardTopFieldIndex { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Layout
{
    public class LayoutViewCard { }
    /// <summary>
    /// Like CardView, a LayoutView shows its records as plain grid rows, not as laid-out cards.
    /// </summary>
    public class LayoutView : ColumnView { }
}

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
    public class BaseViewInfo { }
}
