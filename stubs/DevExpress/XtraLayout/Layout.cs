// Stand-in for DevExpress XtraLayout (not served): LayoutControl places the controls of its items
// where the item tree says (locations relative to their group, widths stretched to the control's
// width), with a caption label per item; collapsed groups and hidden items give their rows up;
// a tabbed group is a real TabControl.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout.Utils
{
    public enum LayoutVisibility { Always, Never, OnlyInCustomization, OnlyInRuntime }

    public struct Padding
    {
        public Padding(int all) : this(all, all, all, all) { }
        public Padding(int left, int right, int top, int bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
    }
}

namespace DevExpress.XtraLayout.HitInfo
{
    public class BaseLayoutItemHitInfo
    {
        public BaseLayoutItem Item { get; internal set; }
    }
}

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }
    public enum TextAlignModeItem { UseParentOptions, AutoSize, CustomSize }

    public class LayoutTabPageChangedEventArgs : EventArgs
    {
        public LayoutTabPageChangedEventArgs(LayoutGroup prevPage, LayoutGroup page) { PrevPage = prevPage; Page = page; }
        public LayoutGroup PrevPage { get; }
        public LayoutGroup Page { get; }
    }
    public delegate void LayoutTabPageChangedEventHandler(object sender, LayoutTabPageChangedEventArgs e);

    public class ItemList : List<BaseLayoutItem>
    {
        public void AddRange(BaseLayoutItem[] items) { base.AddRange(items); }
    }

    public class BaseLayoutItem : Component, ISupportInitialize
    {
        string text = "";
        LayoutVisibility visibility;
        internal Rectangle bounds;
        internal LayoutControl owner;

        public string Name { get; set; } = "";
        public object Tag { get; set; }
        public string CustomizationFormText { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public Size MinSize { get; set; }
        /// <summary>
        /// MinSize and MaxSize are stored but never read in this stub, so an item is sized only by
        /// Size; DevExpress keeps an item's size within them when SizeConstraintsType is Custom.
        /// </summary>
        public Size MaxSize { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public Size TextSize { get; set; }
        public bool TextVisible { get; set; } = true;
        public TextAlignModeItem TextAlignMode { get; set; }
        public int TextToControlDistance { get; set; } = 5;
        public int ImageIndex { get; set; } = -1;
        /// <summary>
        /// Stored only: this stub never highlights an item under the mouse, where DevExpress
        /// hot-tracks the item when this is true.
        /// </summary>
        public bool AllowHotTrack { get; set; }
        public bool AllowHide { get; set; } = true;
        public DevExpress.XtraLayout.Utils.Padding Padding { get; set; } = new DevExpress.XtraLayout.Utils.Padding(2);
        public DevExpress.Utils.AppearanceObject AppearanceItemCaption { get; } = new DevExpress.Utils.AppearanceObject();
        public event EventHandler TextChanged;
        public event EventHandler Click;
        public void BeginInit() { }
        public void EndInit() { }

        public string Text
        {
            get { return text; }
            set { text = value ?? ""; TextChanged?.Invoke(this, EventArgs.Empty); owner?.PerformLayout(); }
        }

        public LayoutVisibility Visibility
        {
            get { return visibility; }
            set { visibility = value; owner?.PerformLayout(); }
        }

        internal bool Shown => visibility == LayoutVisibility.Always || visibility == LayoutVisibility.OnlyInRuntime;
        internal void RaiseClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }
        public ContentAlignment ControlAlignment { get; set; }
        public bool TrimClientAreaToControl { get; set; }
    }

    public class EmptySpaceItem : BaseLayoutItem { public EmptySpaceItem() { TextVisible = false; } }
    public class SimpleSeparator : BaseLayoutItem { }
    /// <summary>
    /// Placed like an item with no control and no caption, so in this stub it only takes up its
    /// rectangle and cannot be dragged; a DevExpress splitter item lets the user resize the items
    /// beside it by dragging.
    /// </summary>
    public class SplitterItem : BaseLayoutItem { }

    public class LayoutGroup : BaseLayoutItem
    {
        bool expanded = true;
        public ItemList Items { get; } = new ItemList();
        public bool GroupBordersVisible { get; set; } = true;
        /// <summary>
        /// Stored only: this stub draws no expand button, so a group collapses only when Expanded
        /// is set in code, where DevExpress shows a button in the group caption that toggles it.
        /// </summary>
        public bool ExpandButtonVisible { get; set; }
        public DevExpress.XtraTab.TabPageAppearance AppearanceTabPage { get; } = new DevExpress.XtraTab.TabPageAppearance();
        public bool Expanded
        {
            get { return expanded; }
            set { expanded = value; owner?.PerformLayout(); }
        }
    }

    public class LayoutControlGroup : LayoutGroup { }

    public class TabbedGroup : BaseLayoutItem
    {
        internal TabControl tabs;
        LayoutGroup selected;
        public ItemList TabPages { get; } = new ItemList();
        public event LayoutTabPageChangedEventHandler SelectedPageChanged;

        public LayoutGroup SelectedTabPage
        {
            get { return selected ?? TabPages.OfType<LayoutGroup>().FirstOrDefault(); }
            set
            {
                LayoutGroup prev = SelectedTabPage;
                selected = value;
                int i = TabPages.IndexOf(value);
                if (tabs != null && i >= 0 && tabs.SelectedIndex != i) tabs.SelectedIndex = i;
                if (prev != value) SelectedPageChanged?.Invoke(this, new LayoutTabPageChangedEventArgs(prev, value));
            }
        }

        int pendingTabPageIndex = -1;

        /// <summary>The designer may set it before the pages are added: it then takes effect at layout.</summary>
        public int SelectedTabPageIndex
        {
            get { return SelectedTabPage != null ? TabPages.IndexOf(SelectedTabPage) : pendingTabPageIndex; }
            set
            {
                if (value < TabPages.Count) SelectedTabPage = TabPages[value] as LayoutGroup;
                else pendingTabPageIndex = value;
            }
        }
    }

    public class TabbedControlGroup : TabbedGroup { }

    public class LayoutControl : Panel, ISupportInitialize
    {
        LayoutControlGroup root;
        int initCount;
        readonly Dictionary<BaseLayoutItem, Label> captions = new Dictionary<BaseLayoutItem, Label>();

        public LayoutControl() { AutoScroll = true; }
        public ItemList HiddenItems { get; } = new ItemList();
        public object Images { get; set; }
        public bool AllowCustomization { get; set; } = true;
        public LayoutControlGroup Root
        {
            get { return root; }
            set { root = value; PerformLayout(); }
        }

        public void BeginInit() { initCount++; }
        public void EndInit() { if (--initCount == 0) PerformLayout(); }

        public HitInfo.BaseLayoutItemHitInfo CalcHitInfo(Point pt)
        {
            var info = new HitInfo.BaseLayoutItemHitInfo();
            if (root != null) info.Item = All(root).Where(i => !(i is LayoutGroup) && !(i is TabbedGroup) && i.Shown && i.bounds.Contains(pt)).LastOrDefault();
            return info;
        }

        static IEnumerable<BaseLayoutItem> All(BaseLayoutItem item)
        {
            yield return item;
            IEnumerable<BaseLayoutItem> kids = item is LayoutGroup g ? g.Items : item is TabbedGroup t ? t.TabPages : Enumerable.Empty<BaseLayoutItem>();
            foreach (BaseLayoutItem k in kids) foreach (BaseLayoutItem d in All(k)) yield return d;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (initCount > 0 || root == null || root.Size.Width <= 0) return;
            float sx = Math.Max(1f, (float)ClientSize.Width / root.Size.Width);
            foreach (BaseLayoutItem i in All(root)) i.owner = this;
            Place(root, this, Point.Empty, sx, true);
        }

        /// <summary>Height a group really takes: rows of collapsed groups and hidden full-width items are given up.</summary>
        static int Shrink(LayoutGroup g, BaseLayoutItem item)
        {
            int up = 0;
            foreach (BaseLayoutItem o in g.Items)
            {
                if (o == item || o.Location.Y + o.Size.Height > item.Location.Y) continue;
                if (!o.Shown && o.Size.Width >= g.Size.Width - 1 || !o.Shown && o is LayoutGroup) up += o.Size.Height;
                else if (o is LayoutGroup og && !og.Expanded) up += o.Size.Height - 22;
            }
            return up;
        }

        void Place(BaseLayoutItem item, Control host, Point origin, float sx, bool visible)
        {
            visible &= item.Shown;
            var r = new Rectangle((int)(origin.X + item.Location.X * sx), origin.Y + item.Location.Y, (int)(item.Size.Width * sx), item.Size.Height);
            item.bounds = host == this ? r : Rectangle.Empty;
            if (item is LayoutGroup g)
            {
                bool caption = g != root && g.GroupBordersVisible && g.TextVisible;
                Caption(g, host, new Rectangle(r.X, r.Y, r.Width, 20), visible && caption, null);
                var inner = new Point(r.X + (caption ? 5 : 0), r.Y + (caption ? 22 : 0));
                foreach (BaseLayoutItem c in g.Items)
                    Place(c, host, new Point(inner.X, inner.Y - Shrink(g, c)), sx, visible && g.Expanded);
                return;
            }
            if (item is TabbedGroup t)
            {
                if (t.tabs == null)
                {
                    t.tabs = new TabControl();
                    foreach (BaseLayoutItem p in t.TabPages) t.tabs.TabPages.Add(new TabPage(p.Text));
                    t.tabs.SelectedIndexChanged += (s, e) => { if (t.tabs.SelectedIndex >= 0) t.SelectedTabPage = t.TabPages[t.tabs.SelectedIndex] as LayoutGroup; };
                    host.Controls.Add(t.tabs);
                    if (t.SelectedTabPageIndex >= 0) t.tabs.SelectedIndex = t.SelectedTabPageIndex;
                }
                t.tabs.Bounds = r;
                t.tabs.Visible = visible;
                for (int i = 0; i < t.TabPages.Count; i++)
                {
                    BaseLayoutItem p = t.TabPages[i];
                    TabPage page = t.tabs.TabPages[i];
                    page.Text = p.Text;
                    Point o = new Point(-(int)(p.Location.X * sx), -p.Location.Y);
                    Place(p, page, o, sx * page.ClientSize.Width / Math.Max(1f, r.Width), visible);
                }
                return;
            }
            Control control = (item as LayoutControlItem)?.Control;
            int textWidth = 0;
            if (item.TextVisible && !(item is EmptySpaceItem) && control != null)
            {
                textWidth = item.TextSize.Width > 0 ? item.TextSize.Width : TextRenderer.MeasureText(item.Text, Font).Width;
                Caption(item, host, new Rectangle(r.X, r.Y, textWidth, r.Height), visible, control);
                textWidth += item.TextToControlDistance;
            }
            else if (item is SimpleSeparator) Caption(item, host, new Rectangle(r.X, r.Y + r.Height / 2, r.Width, 2), visible, null);
            // an empty space item set to show its text shows it (a status line)
            else if (item is EmptySpaceItem && (item.TextVisible || captions.ContainsKey(item))) Caption(item, host, r, visible && item.TextVisible, null);
            if (control == null) return;
            if (control.Parent != host) host.Controls.Add(control);
            Rectangle cr = new Rectangle(r.X + textWidth + item.Padding.Left, r.Y + item.Padding.Top, Math.Max(0, r.Width - textWidth - item.Padding.Left - item.Padding.Right), Math.Max(0, r.Height - item.Padding.Top - item.Padding.Bottom));
            if (item.SizeConstraintsType != SizeConstraintsType.Default && control.Height < cr.Height && !(control is TabControl) && control.MinimumSize.Height < cr.Height && control.GetType().Name.Contains("Edit"))
                cr = new Rectangle(cr.X, cr.Y + (cr.Height - control.Height) / 2, cr.Width, control.Height);
            control.Bounds = cr;
            control.Visible = visible;
        }

        void Caption(BaseLayoutItem item, Control host, Rectangle r, bool visible, Control control)
        {
            if (!captions.TryGetValue(item, out Label l))
            {
                l = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, BorderStyle = item is SimpleSeparator ? BorderStyle.Fixed3D : BorderStyle.None };
                l.Click += (s, e) => item.RaiseClick();
                captions[item] = l;
                if (control != null) control.Click += (s, e) => item.RaiseClick();
            }
            if (l.Parent != host) host.Controls.Add(l);
            l.Text = item is SimpleSeparator ? "" : item.Text;
            if (item.AppearanceItemCaption.Options.UseFont && item.AppearanceItemCaption.Font != null) l.Font = item.AppearanceItemCaption.Font;
            if (!item.AppearanceItemCaption.ForeColor.IsEmpty) l.ForeColor = item.AppearanceItemCaption.ForeColor;
            l.Bounds = r;
            l.Visible = visible;
        }
    }
}
