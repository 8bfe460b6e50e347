// Stand-in for DevExpress XtraGrid (not served): GridControl hosts its views' real DataGridViews;
// the main view fills the control, an expanded master row shows its detail view below it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public enum FormatConditionEnum { None, Equal, NotEqual, Greater, GreaterOrEqual, Less, LessOrEqual }
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }
    public enum ColumnFilterMode { Value, DisplayText }

    public class ItemList<T> : List<T>
    {
        public void AddRange(T[] items) { base.AddRange(items); }
    }

    /// <summary>A rule: rows (or cells) whose column value matches Value1 get Appearance.</summary>
    public class StyleFormatCondition
    {
        public StyleFormatCondition() { }
        public StyleFormatCondition(FormatConditionEnum condition, Columns.GridColumn column, object tag, object value1)
        { Condition = condition; Column = column; Tag = tag; Value1 = value1; }
        public FormatConditionEnum Condition { get; set; }
        public Columns.GridColumn Column { get; set; }
        public object Tag { get; set; }
        public object Value1 { get; set; }
        public bool ApplyToRow { get; set; }
        public DevExpress.Utils.AppearanceObject Appearance { get; } = new DevExpress.Utils.AppearanceObject();

        internal bool Matches(object value)
        {
            if (value == DBNull.Value) value = null;
            if (Condition == FormatConditionEnum.Equal) return Equals(value, Value1) || (value != null && Value1 != null && value.ToString() == Value1.ToString());
            if (Condition == FormatConditionEnum.NotEqual) return !(Equals(value, Value1) || (value != null && Value1 != null && value.ToString() == Value1.ToString()));
            if (value == null || Value1 == null) return false;
            int c;
            try { c = System.Collections.Comparer.Default.Compare(value, Convert.ChangeType(Value1, value.GetType())); }
            catch { return false; }
            switch (Condition)
            {
                case FormatConditionEnum.Greater: return c > 0;
                case FormatConditionEnum.GreaterOrEqual: return c >= 0;
                case FormatConditionEnum.Less: return c < 0;
                case FormatConditionEnum.LessOrEqual: return c <= 0;
            }
            return false;
        }
    }

    public class GridLevelNode
    {
        public string RelationName { get; set; }
        public BaseView LevelTemplate { get; set; }
        public ItemList<GridLevelNode> Nodes { get; } = new ItemList<GridLevelNode>();
    }

    public class NavigatorButton { public bool Visible { get; set; } = true; }
    public class NavigatorButtons
    {
        public NavigatorButton CancelEdit { get; } = new NavigatorButton();
        public NavigatorButton Edit { get; } = new NavigatorButton();
        public NavigatorButton EndEdit { get; } = new NavigatorButton();
    }
    public class GridControlNavigator
    {
        public NavigatorButtons Buttons { get; } = new NavigatorButtons();
        public string TextStringFormat { get; set; } = "Record {0} of {1}";
    }

    public class GridControl : UserControl, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;
        public const int NewItemRowHandle = int.MinValue + 1;
        public const int AutoFilterRowHandle = int.MinValue + 2;

        object dataSource;
        string dataMember = "";
        BaseView mainView;
        int initCount;
        internal readonly Panel detailPanel = new Panel { Dock = DockStyle.Bottom, Height = 160, Visible = false };
        readonly Splitter detailSplitter = new Splitter { Dock = DockStyle.Bottom, Visible = false };

        /// <summary>The embedded navigator: a bar under the rows with first/previous/next/last, append,
        /// remove and edit buttons and the record text.</summary>
        readonly FlowLayoutPanel navigator = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 26, Visible = false, WrapContents = false };
        readonly Label navigatorText = new Label { AutoSize = true, Margin = new Padding(6, 6, 0, 0) };
        bool useEmbeddedNavigator;

        public GridControl()
        {
            Controls.Add(detailSplitter);
            Controls.Add(detailPanel);
            Controls.Add(navigator);
            // The navigator has text buttons only, with no page buttons. Only Edit, EndEdit and
            // CancelEdit follow a NavigatorButton's Visible; the other buttons always show. In
            // DevExpress, each navigator button, including First, Prev, Next, Last, Append and
            // Remove, has its own Visible setting.
            AddNavigatorButton("|<", "First", null, v => v.FocusedRowHandle = 0);
            AddNavigatorButton("<", "Previous", null, v => v.FocusedRowHandle = Math.Max(0, v.FocusedRowHandle - 1));
            AddNavigatorButton(">", "Next", null, v => v.FocusedRowHandle = Math.Min(v.RowCount - 1, v.FocusedRowHandle + 1));
            AddNavigatorButton(">|", "Last", null, v => v.FocusedRowHandle = v.RowCount - 1);
            AddNavigatorButton("+", "Append", null, v => v.AppendRow());
            AddNavigatorButton("-", "Remove", null, v => v.RemoveSelectedRows());
            AddNavigatorButton("Edit", "Edit", EmbeddedNavigator.Buttons.Edit, v => v.ShowEditor());
            AddNavigatorButton("End", "End Edit", EmbeddedNavigator.Buttons.EndEdit, v => v.UpdateCurrentRow());
            AddNavigatorButton("Cancel", "Cancel Edit", EmbeddedNavigator.Buttons.CancelEdit, v => v.HideEditor());
            navigator.Controls.Add(navigatorText);
        }

        void AddNavigatorButton(string text, string name, NavigatorButton button, Action<ColumnView> click)
        {
            var b = new Button { Text = text, Name = name, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Tag = button, Margin = new Padding(1, 1, 0, 0) };
            b.Click += (s, e) => { if (mainView is ColumnView v) { click(v); UpdateNavigator(); } };
            navigator.Controls.Add(b);
        }

        /// <summary>Shows the buttons as set and the record text; append and remove as the view and its data allow.</summary>
        internal void UpdateNavigator()
        {
            if (!useEmbeddedNavigator || !(mainView is ColumnView v)) return;
            foreach (Button b in navigator.Controls.OfType<Button>())
            {
                b.Visible = (b.Tag as NavigatorButton)?.Visible ?? true;
                b.Enabled = b.Name == "Append" ? v.CanAppendRow : b.Name == "Remove" ? v.CanRemoveRows : v.RowCount > 0;
            }
            navigatorText.Text = string.Format(EmbeddedNavigator.TextStringFormat ?? "", v.RowCount > 0 ? v.FocusedRowHandle + 1 : 0, v.RowCount);
        }

        public ItemList<BaseView> ViewCollection { get; } = new ItemList<BaseView>();
        /// <summary>The views shown: the main view and the detail views made of the pattern views.</summary>
        public List<ColumnView> Views => new[] { mainView }.Concat(allDetails).OfType<ColumnView>().ToList();
        public GridLevelNode LevelTree { get; } = new GridLevelNode();
        public DevExpress.XtraEditors.Repository.RepositoryItemCollection RepositoryItems { get; } = new DevExpress.XtraEditors.Repository.RepositoryItemCollection();
        public object MenuManager { get; set; }
        DevExpress.Utils.ToolTipController toolTipController;
        public DevExpress.Utils.ToolTipController ToolTipController
        {
            get { return toolTipController; }
            set { toolTipController?.RemoveClientControl(this); toolTipController = value; value?.AddClientControl(this); }
        }

        /// <summary>Mouse moves over a view's grid are the grid control's own (tool tips ask with its coordinates).</summary>
        internal void ForwardMouseMove(MouseEventArgs e) { OnMouseMove(e); }
        internal void ForwardMouseLeave() { OnMouseLeave(EventArgs.Empty); }
        internal void ForwardKeyDown(KeyEventArgs e) { OnKeyDown(e); }
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel(null);
        public GridControlNavigator EmbeddedNavigator { get; } = new GridControlNavigator();
        public bool UseEmbeddedNavigator
        {
            get { return useEmbeddedNavigator; }
            set { useEmbeddedNavigator = navigator.Visible = value; UpdateNavigator(); }
        }

        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; RefreshDataSource(); }
        }

        public string DataMember
        {
            get { return dataMember; }
            set { dataMember = value ?? ""; RefreshDataSource(); }
        }

        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                if (mainView != null && mainView.Host != null) Controls.Remove(mainView.Host);
                mainView = value;
                if (mainView == null) return;
                mainView.GridControl = this;
                if (!ViewCollection.Contains(mainView)) ViewCollection.Add(mainView);
                Control host = mainView.Host;
                host.Dock = DockStyle.Fill;
                Controls.Add(host);
                host.BringToFront();
                RefreshDataSource();
            }
        }

        public BaseView DefaultView => mainView;

        BaseView focusedView;
        public BaseView FocusedView
        {
            get { return focusedView ?? mainView; }
            set { focusedView = value; value?.Focus(); }
        }
        internal void SetFocusedView(BaseView v) { focusedView = v; }

        /// <summary>
        /// Only the main view's updates are put off here, so detail views in the bottom panel keep
        /// refreshing. In DevExpress, GridControl.BeginUpdate holds back repainting of the whole
        /// control.
        /// </summary>
        public void BeginUpdate() { mainView?.BeginUpdate(); }
        public void EndUpdate() { mainView?.EndUpdate(); }
        public void BeginInit() { initCount++; }
        public void EndInit() { if (--initCount == 0) RefreshDataSource(); }
        public void ForceInitialize() { RefreshDataSource(); }

        public void RefreshDataSource()
        {
            if (initCount > 0 || mainView == null) return;
            mainView.SetSource(dataSource, dataMember);
        }

        /// <summary>The view whose grid is under the given point (client coordinates).</summary>
        public BaseView GetViewAt(Point pt)
        {
            Control c = GetChildAtPoint(pt, GetChildAtPointSkip.Invisible);
            if (c == detailPanel)
            {
                Point p = detailPanel.PointToClient(PointToScreen(pt));
                Control d = detailPanel.GetChildAtPoint(p);
                foreach (BaseView v in allDetails) if (v.Host == d) return v;
            }
            return c == mainView?.Host ? mainView : null;
        }

        internal readonly List<BaseView> allDetails = new List<BaseView>();

        /// <summary>Shows the detail view of an expanded master row under the main grid.</summary>
        internal void ShowDetail(BaseView detail, bool show)
        {
            if (show)
            {
                if (!allDetails.Contains(detail)) allDetails.Add(detail);
                detail.Host.Dock = DockStyle.Fill;
                // Only one detail view shows at a time, filling a panel docked at the bottom of
                // the control. The panel is 160 pixels high and has a splitter. Expanding another
                // master row replaces the panel's content, while the earlier view stays in
                // allDetails. DevExpress instead draws each expanded detail inline under its
                // master row, so several can be open at once.
                detailPanel.Controls.Clear();
                detailPanel.Controls.Add(detail.Host);
            }
            else
            {
                allDetails.Remove(detail);
                detailPanel.Controls.Remove(detail.Host);
                if (detailPanel.Controls.Count == 0 && allDetails.Count > 0) detailPanel.Controls.Add(allDetails[allDetails.Count - 1].Host);
            }
            detailPanel.Visible = detailSplitter.Visible = detailPanel.Controls.Count > 0;
        }
    }
}

namespace DevExpress.XtraGrid.Registrator
{
    public class BandedGridInfoRegistrator
    {
        public virtual DevExpress.XtraGrid.Views.Base.BaseView CreateView(GridControl grid) => new DevExpress.XtraGrid.Views.BandedGrid.BandedGridView(grid);
        public virtual string ViewName => "BandedGridView";
    }
}
