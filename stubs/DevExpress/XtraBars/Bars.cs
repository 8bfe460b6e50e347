// Stand-in for DevExpress XtraBars (not served): the bar manager builds real WinForms strips: the main
// menu as a MenuStrip, the status bar as a StatusStrip, other bars as ToolStrips in their dock controls,
// popup menus as ContextMenuStrips. Items raise ItemClick (check items CheckedChanged); shortcuts work
// through the form's key preview.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
    [Flags] public enum BarCanDockStyle { None = 0, Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }
    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
    public enum BarStaticItemSize { None, Content, Spring }
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }
    public enum BarLinkUserDefines { None = 0, Caption = 1, PaintStyle = 2, Width = 4 }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ListItemClickEventArgs : EventArgs
    {
        public ListItemClickEventArgs(BarListItem item, int index) { Item = item; Index = index; }
        public BarListItem Item { get; }
        public int Index { get; }
    }
    public delegate void ListItemClickEventHandler(object sender, ListItemClickEventArgs e);

    public class BarShortcut
    {
        public BarShortcut(Keys key) { Key = key; }
        public Keys Key { get; }
    }

    public class BarManagerCategory
    {
        public BarManagerCategory(string name, Guid guid) { Name = name; Guid = guid; }
        public string Name { get; }
        public Guid Guid { get; }
    }

    public class ItemCollection<T> : List<T>
    {
        public void AddRange(T[] items) { base.AddRange(items); }
        public T this[string name] => this.FirstOrDefault(i => (i as BarItem)?.Name == name);
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, BarItemPaintStyle paintStyle) : this(item, false) { PaintStyle = paintStyle; }
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption, bool beginGroup, bool visible, bool mostRecentlyUsed, int width, object superTip, BarItemPaintStyle paintStyle)
            : this(item, beginGroup) { Caption = (userDefine & BarLinkUserDefines.Caption) != 0 ? caption : null; Visible = visible; Width = width; PaintStyle = paintStyle; }
        public BarItem Item { get; }
        public bool BeginGroup { get; }
        public string Caption { get; }
        public bool Visible { get; } = true;
        public int Width { get; }
        public BarItemPaintStyle PaintStyle { get; }
    }

    /// <summary>One appearance of an item on a bar or menu; it owns the strip item shown for it.</summary>
    public class BarItemLink
    {
        string caption;
        bool visible = true;
        internal ToolStripItem strip;
        internal BarItemLink(BarItem item, bool beginGroup, string caption) { Item = item; BeginGroup = beginGroup; this.caption = caption; }
        public BarItem Item { get; }
        public bool BeginGroup { get; set; }
        public string Caption
        {
            get { return caption ?? Item.Caption; }
            set { caption = value; if (strip != null) strip.Text = Caption; }
        }
        public bool Visible
        {
            get { return visible; }
            set { visible = value; Item.Refresh(); }
        }
        internal void Reset() { caption = null; visible = true; }
        /// <summary>Bounds of the shown item in the coordinates of the bar manager's form.</summary>
        public Rectangle Bounds
        {
            get
            {
                if (strip?.Owner == null) return Rectangle.Empty;
                Control form = Item.Manager?.Form;
                Rectangle b = strip.Bounds;
                return form == null ? b : new Rectangle(form.PointToClient(strip.Owner.PointToScreen(b.Location)), b.Size);
            }
        }
        public Point LinkPointToScreen(Point p) => Item.Manager?.Form?.PointToScreen(p) ?? p;
    }

    public class BarItemLinkCollection : List<BarItemLink>
    {
        readonly BarItem owner;
        internal BarItemLinkCollection(BarItem owner) { this.owner = owner; }
        public BarItemLink Add(BarItem item) => Add(item, false);
        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            var l = new BarItemLink(item, beginGroup, null);
            base.Add(l);
            owner?.Refresh();
            return l;
        }
        public new void Clear() { base.Clear(); owner?.Refresh(); }
    }

    public class BarItem : Component
    {
        string caption = "";
        bool enabled = true;
        BarItemVisibility visibility;
        Image glyph;
        string hint;
        BarShortcut shortcut;
        internal readonly List<BarItemLink> shown = new List<BarItemLink>();

        public BarManager Manager { get; set; }
        public int Id { get; set; }
        public string Name { get; set; } = "";
        public object Tag { get; set; }
        public Guid CategoryGuid { get; set; }
        public BarItemPaintStyle PaintStyle { get; set; }
        public Image LargeGlyph { get; set; }
        public string Description { get; set; }
        public object SuperTip { get; set; }
        public int Width { get; set; }
        public List<BarItemLink> Links => shown;
        public event ItemClickEventHandler ItemClick;

        public string Caption { get { return caption; } set { caption = value ?? ""; Refresh(); } }
        public bool Enabled { get { return enabled; } set { enabled = value; Refresh(); } }
        public BarItemVisibility Visibility { get { return visibility; } set { visibility = value; Refresh(); } }
        public Image Glyph { get { return glyph; } set { glyph = value; Refresh(); } }
        public string Hint { get { return hint; } set { hint = value; Refresh(); } }
        public BarShortcut ItemShortcut { get { return shortcut; } set { shortcut = value; Refresh(); } }
        internal bool IsShown => visibility == BarItemVisibility.Always || visibility == BarItemVisibility.OnlyInRuntime;

        public void PerformClick() { OnClick(null); }

        internal virtual void OnClick(BarItemLink link)
        {
            if (enabled) ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));
        }

        /// <summary>Makes the strip item of a link; inMenu: it stands in a drop-down menu.</summary>
        internal virtual ToolStripItem CreateStripItem(BarItemLink link, bool inMenu, bool onStatusBar)
        {
            ToolStripItem t = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            t.Click += (s, e) => OnClick(link);
            return t;
        }

        internal ToolStripItem Show(BarItemLink link, bool inMenu, bool onStatusBar)
        {
            ToolStripItem t = CreateStripItem(link, inMenu, onStatusBar);
            link.strip = t;
            t.Tag = link;
            shown.Add(link);
            t.Disposed += (s, e) => shown.Remove(link);
            Apply(link);
            return t;
        }

        public void Refresh() { foreach (BarItemLink l in shown.ToList()) Apply(l); }

        internal virtual void Apply(BarItemLink link)
        {
            ToolStripItem t = link.strip;
            t.Text = link.Caption;
            t.Enabled = enabled;
            t.Visible = IsShown && link.Visible;
            t.Image = glyph;
            // Only Hint becomes the tooltip here, and a SuperTip is never shown, whereas
            // DevExpress shows an item's SuperTip when one is set.
            t.ToolTipText = hint;
            t.DisplayStyle = t is ToolStripButton && glyph != null && PaintStyle != BarItemPaintStyle.CaptionGlyph ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
            if (t is ToolStripMenuItem m)
            {
                m.ShortcutKeys = Keys.None;
                if (shortcut != null)
                    try { m.ShortcutKeys = shortcut.Key; } catch (InvalidEnumArgumentException) { m.ShortcutKeyDisplayString = shortcut.Key.ToString(); }
            }
        }
    }

    public class BarButtonItem : BarItem
    {
        bool down;
        public BarButtonStyle ButtonStyle { get; set; }
        public PopupMenu DropDownControl { get; set; }
        public bool ActAsDropDown { get; set; }
        public bool Down { get { return down; } set { down = value; Refresh(); } }

        /// <summary>With a drop-down menu the button is a split button (ActAsDropDown: a drop-down button) listing its links.</summary>
        internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu, bool onStatusBar)
        {
            if (DropDownControl == null || ButtonStyle != BarButtonStyle.DropDown) return base.CreateStripItem(link, inMenu, onStatusBar);
            ToolStripDropDownItem t = inMenu ? new ToolStripMenuItem() : ActAsDropDown ? new ToolStripDropDownButton() : (ToolStripDropDownItem)new ToolStripSplitButton();
            if (t is ToolStripSplitButton sb) sb.ButtonClick += (s, e) => OnClick(link);
            else if (inMenu && !ActAsDropDown) t.Click += (s, e) => OnClick(link);
            t.DropDownOpening += (s, e) => Fill(t);
            Fill(t);
            return t;
        }

        void Fill(ToolStripDropDownItem t)
        {
            PopupMenu p = DropDownControl;
            if (p.ItemLinks.Count == 0) foreach (LinkPersistInfo i in p.LinksPersistInfo) p.ItemLinks.Add(i.Item, i.BeginGroup);
            BarManager.FillDropDown(t.DropDownItems, p.ItemLinks);
        }

        internal override void OnClick(BarItemLink link)
        {
            if (ButtonStyle == BarButtonStyle.Check || ButtonStyle == BarButtonStyle.CheckDropDown) Down = !Down;
            base.OnClick(link);
        }

        internal override void Apply(BarItemLink link)
        {
            base.Apply(link);
            if (link.strip is ToolStripButton b) b.Checked = down;
            if (link.strip is ToolStripMenuItem m) m.Checked = down;
        }
    }

    public class BarCheckItem : BarItem
    {
        bool isChecked;
        public BarCheckItem() { }
        public BarCheckItem(BarManager manager, bool check) { Manager = manager; isChecked = check; manager?.Items.Add(this); }
        public event ItemClickEventHandler CheckedChanged;
        public bool Down { get { return Checked; } set { Checked = value; } }
        public bool BindableChecked { get { return Checked; } set { Checked = value; } }
        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                Refresh();
                CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
            }
        }

        internal override void OnClick(BarItemLink link)
        {
            if (!Enabled) return;
            Checked = !Checked;
            base.OnClick(link);
        }

        internal override void Apply(BarItemLink link)
        {
            base.Apply(link);
            if (link.strip is ToolStripButton b) b.Checked = isChecked;
            if (link.strip is ToolStripMenuItem m) m.Checked = isChecked;
        }
    }

    public class BarStaticItem : BarItem
    {
        public BarStaticItemSize AutoSize { get; set; } = BarStaticItemSize.Content;
        public Size Size { get; set; }
        public StringAlignment TextAlignment { get; set; }

        internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu, bool onStatusBar)
        {
            ToolStripItem t = onStatusBar ? new ToolStripStatusLabel { Spring = AutoSize == BarStaticItemSize.Spring } : (ToolStripItem)new ToolStripLabel();
            t.Click += (s, e) => OnClick(link);
            return t;
        }

        internal override void Apply(BarItemLink link)
        {
            base.Apply(link);
            link.strip.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            link.strip.TextAlign = TextAlignment == StringAlignment.Near ? ContentAlignment.MiddleLeft : TextAlignment == StringAlignment.Far ? ContentAlignment.MiddleRight : ContentAlignment.MiddleCenter;
        }
    }

    /// <summary>A menu of links; its drop-down is rebuilt from ItemLinks each time it opens.</summary>
    public class BarSubItem : BarItem
    {
        int updates;
        public BarSubItem() { ItemLinks = new BarItemLinkCollection(this); }
        public ItemCollection<LinkPersistInfo> LinksPersistInfo { get; } = new ItemCollection<LinkPersistInfo>();
        public BarItemLinkCollection ItemLinks { get; }
        public event EventHandler Popup;
        public void BeginUpdate() { updates++; }
        public void EndUpdate() { if (--updates == 0) Refresh(); }

        /// <summary>Brings the links back to their items' captions, all visible.</summary>
        public void Reset() { foreach (BarItemLink l in ItemLinks) l.Reset(); }

        internal void LoadPersistInfo()
        {
            if (LinksPersistInfo.Count == 0 || ItemLinks.Count > 0) return;
            foreach (LinkPersistInfo p in LinksPersistInfo)
            {
                BarItemLink l = ItemLinks.Add(p.Item, p.BeginGroup);
                if (p.Caption != null) l.Caption = p.Caption;
            }
        }

        internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu, bool onStatusBar)
        {
            ToolStripDropDownItem t = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            t.DropDownOpening += (s, e) => { Popup?.Invoke(this, EventArgs.Empty); Fill(t); };
            Fill(t);
            return t;
        }

        void Fill(ToolStripDropDownItem t)
        {
            LoadPersistInfo();
            BarManager.FillDropDown(t.DropDownItems, ItemLinks);
        }

        internal override void Apply(BarItemLink link)
        {
            base.Apply(link);
            if (updates == 0 && link.strip is ToolStripDropDownItem d && !d.DropDown.Visible) Fill(d);
        }
    }

    /// <summary>A menu entry whose sub-entries are the Strings; clicking one raises ListItemClick.</summary>
    public class BarListItem : BarItem
    {
        public StringList Strings { get; } = new StringList();
        public int ItemIndex { get; set; } = -1;
        public event ListItemClickEventHandler ListItemClick;

        internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu, bool onStatusBar)
        {
            ToolStripDropDownItem t = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            t.DropDownOpening += (s, e) => Fill(t, link);
            Fill(t, link);
            return t;
        }

        void Fill(ToolStripDropDownItem t, BarItemLink link)
        {
            t.DropDownItems.Clear();
            for (int i = 0; i < Strings.Count; i++)
            {
                int index = i;
                var m = new ToolStripMenuItem(Strings[i]) { Checked = i == ItemIndex };
                m.Click += (s, e) => { ItemIndex = index; ListItemClick?.Invoke(this, new ListItemClickEventArgs(this, index)); OnClick(link); };
                t.DropDownItems.Add(m);
            }
        }
    }

    public class StringList : List<string>
    {
        public void AddRange(object[] items) { foreach (object item in items) Add(item?.ToString()); }
    }

    /// <summary>A menu listing the MDI children of the manager's form; clicking one activates it.</summary>
    public class BarMdiChildrenListItem : BarItem
    {
        internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu, bool onStatusBar)
        {
            ToolStripDropDownItem t = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            t.DropDownItems.Add(new ToolStripMenuItem());
            t.DropDownOpening += (s, e) =>
            {
                t.DropDownItems.Clear();
                Form f = Manager?.Form as Form;
                if (f == null) return;
                foreach (Form child in f.MdiChildren)
                {
                    Form c = child;
                    var m = new ToolStripMenuItem(c.Text) { Checked = f.ActiveMdiChild == c };
                    m.Click += (s2, e2) => { c.Activate(); OnClick(link); };
                    t.DropDownItems.Add(m);
                }
            };
            return t;
        }
    }

    /// <summary>An editor on a bar: the repository item's editor is hosted on the strip.</summary>
    public class BarEditItem : BarItem
    {
        object editValue;
        public DevExpress.XtraEditors.Repository.RepositoryItem Edit { get; set; }
        public int EditWidth { get; set; } = 100;
        public event EventHandler EditValueChanged;
        public object EditValue
        {
            get { return editValue; }
            set
            {
                editValue = value;
                foreach (BarItemLink l in Links)
                    if (l.strip is ToolStripControlHost h && h.Control is ProgressBar p && value != null) p.Value = Math.Max(p.Minimum, Math.Min(p.Maximum, Convert.ToInt32(value)));
                    else if (l.strip is ToolStripControlHost h2) h2.Control.Text = Convert.ToString(value);
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu, bool onStatusBar)
        {
            string kind = Edit?.GetType().Name ?? "";
            // Only progress repository items get a matching editor here. Every other kind, such as
            // a check or combo editor, gets a plain TextBox whose text becomes EditValue, whereas
            // DevExpress hosts the editor that the repository item describes.
            Control c = kind.Contains("Progress") ? (Control)new ProgressBar { Style = kind.Contains("Marquee") ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous } : new TextBox();
            c.Width = EditWidth;
            if (c is TextBox tb) tb.TextChanged += (s, e) => { editValue = tb.Text; EditValueChanged?.Invoke(this, EventArgs.Empty); };
            return new ToolStripControlHost(c);
        }

        internal override void Apply(BarItemLink link)
        {
            ToolStripItem t = link.strip;
            t.Enabled = Enabled;
            t.Visible = IsShown && link.Visible;
            t.ToolTipText = Hint;
        }
    }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DisableClose { get; set; }
        public bool DisableCustomization { get; set; }
        public bool DrawDragBorder { get; set; } = true;
        public bool MultiLine { get; set; }
        public bool UseWholeRow { get; set; }
        public bool AllowDelete { get; set; }
    }

    public class Bar
    {
        bool visible = true;
        internal ToolStrip strip;
        public BarManager Manager { get; set; }
        public string BarName { get; set; }
        public string Text { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; }
        /// <summary>
        /// Bars never float or move in this stub: CanDockStyle, FloatLocation, FloatSize and the
        /// OptionsBar settings are stored but never read. DevExpress lets the user drag a bar to
        /// any dock it allows, or float it.
        /// </summary>
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        public Point FloatLocation { get; set; }
        public Size FloatSize { get; set; }
        public int Offset { get; set; }
        public StandaloneBarDockControl StandaloneBarDockControl { get; set; }
        public BarOptions OptionsBar { get; } = new BarOptions();
        public ItemCollection<LinkPersistInfo> LinksPersistInfo { get; } = new ItemCollection<LinkPersistInfo>();
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection(null);
        public bool Visible
        {
            get { return visible; }
            set { visible = value; if (strip != null) strip.Visible = value; Manager?.SizeDockControls(); }
        }

        public BarItemLink AddItem(BarItem item)
        {
            BarItemLink l = ItemLinks.Add(item);
            if (strip != null) strip.Items.Add(item.Show(l, false, strip is StatusStrip));
            return l;
        }
    }

    public class BarDockControl : Panel
    {
        public BarManager Manager { get; set; }
    }

    public class StandaloneBarDockControl : BarDockControl
    {
        public bool AutoSizeInLayoutControl { get; set; }
    }

    public class BarControllerProperties
    {
        public bool AllowLinkLighting { get; set; }
        public Size DefaultGlyphSize { get; set; }
        public Size DefaultLargeGlyphSize { get; set; }
    }

    public class BarAndDockingController : Component, ISupportInitialize
    {
        public BarAndDockingController() { }
        public BarAndDockingController(IContainer container) { container?.Add(this); }
        public BarControllerProperties PropertiesBar { get; } = new BarControllerProperties();
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel(null);
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class BarManager : Component, ISupportInitialize
    {
        int initCount;
        Control form;
        bool built;

        public BarManager() { }
        public BarManager(IContainer container) { container?.Add(this); }

        public ItemCollection<Bar> Bars { get; } = new ItemCollection<Bar>();
        public ItemCollection<BarItem> Items { get; } = new ItemCollection<BarItem>();
        public ItemCollection<BarDockControl> DockControls { get; } = new ItemCollection<BarDockControl>();
        public ItemCollection<BarManagerCategory> Categories { get; } = new ItemCollection<BarManagerCategory>();
        public DevExpress.XtraEditors.Repository.RepositoryItemCollection RepositoryItems { get; } = new DevExpress.XtraEditors.Repository.RepositoryItemCollection();
        public BarAndDockingController Controller { get; set; }
        public Docking.DockManager DockManager { get; set; }
        public Bar MainMenu { get; set; }
        public Bar StatusBar { get; set; }
        public int MaxItemId { get; set; }
        public bool AllowCustomization { get; set; } = true;
        public bool AllowQuickCustomization { get; set; } = true;
        public bool AllowShowToolbarsPopup { get; set; } = true;
        public object Images { get; set; }
        public object ToolTipController { get; set; }

        public Control Form
        {
            get { return form; }
            set
            {
                if (form is Form f0) f0.KeyDown -= OnFormKeyDown;
                form = value;
                if (form is Form f) { f.KeyPreview = true; f.KeyDown += OnFormKeyDown; }
                if (initCount == 0 && form != null) Build();
            }
        }

        public void BeginInit() { initCount++; }
        public void EndInit() { if (--initCount == 0) Build(); }

        /// <summary>Runs the item whose shortcut was pressed.</summary>
        void OnFormKeyDown(object sender, KeyEventArgs e)
        {
            BarItem item = Items.FirstOrDefault(i => i.ItemShortcut != null && i.ItemShortcut.Key == e.KeyData && i.Enabled && i.IsShown);
            if (item == null) return;
            item.OnClick(item.Links.FirstOrDefault());
            e.Handled = e.SuppressKeyPress = true;
        }

        internal static void FillDropDown(ToolStripItemCollection items, IEnumerable<BarItemLink> links)
        {
            foreach (ToolStripItem old in items.Cast<ToolStripItem>().ToList()) old.Dispose();
            items.Clear();
            foreach (BarItemLink l in links)
            {
                if (l.BeginGroup && items.Count > 0) items.Add(new ToolStripSeparator());
                items.Add(l.Item.Show(l, true, false));
            }
        }

        void Build()
        {
            if (built || form == null) return;
            built = true;
            foreach (BarItem i in Items) i.Manager = i.Manager ?? this;
            foreach (BarDockControl d in DockControls) { d.Manager = this; d.Controls.Clear(); d.VisibleChanged += (s, e) => SizeDockControls(); }
            if (form is Form owner) owner.Load += (s, e) => SizeDockControls();
            foreach (Bar bar in Bars.OrderByDescending(b => b.DockRow).ThenByDescending(b => b.DockCol))
            {
                bar.Manager = this;
                ToolStrip strip = bar == MainMenu ? new MenuStrip() : bar == StatusBar ? new StatusStrip() : new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
                strip.Text = bar.Text;
                strip.Visible = bar.Visible;
                bar.strip = strip;
                bool status = strip is StatusStrip;
                if (bar.ItemLinks.Count == 0)
                    foreach (LinkPersistInfo p in bar.LinksPersistInfo)
                    {
                        BarItemLink l = bar.ItemLinks.Add(p.Item, p.BeginGroup);
                        if (p.Caption != null) l.Caption = p.Caption;
                    }
                foreach (BarItemLink l in bar.ItemLinks)
                {
                    if (l.BeginGroup && strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
                    strip.Items.Add(l.Item.Show(l, strip is MenuStrip, status));
                }
                Control host = HostFor(bar);
                strip.Dock = host is StandaloneBarDockControl ? DockStyle.Fill : host.Dock == DockStyle.Left || host.Dock == DockStyle.Right ? DockStyle.Fill : DockStyle.Top;
                if (host == form && bar.DockStyle == BarDockStyle.Bottom) strip.Dock = DockStyle.Bottom;
                host.Controls.Add(strip);
                strip.SizeChanged += (s, e) => SizeDockControls();
                strip.VisibleChanged += (s, e) => SizeDockControls();
                if (strip is MenuStrip ms && form is Form f) f.MainMenuStrip = ms;
            }
            SizeDockControls();
        }

        Control HostFor(Bar bar)
        {
            if (bar.DockStyle == BarDockStyle.Standalone && bar.StandaloneBarDockControl != null) return bar.StandaloneBarDockControl;
            DockStyle want = bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : bar.DockStyle == BarDockStyle.Left ? DockStyle.Left : bar.DockStyle == BarDockStyle.Right ? DockStyle.Right : DockStyle.Top;
            return DockControls.FirstOrDefault(d => !(d is StandaloneBarDockControl) && d.Dock == want) ?? form;
        }

        /// <summary>Each dock control is as high (wide) as the visible strips in it.</summary>
        internal void SizeDockControls()
        {
            foreach (BarDockControl d in DockControls)
            {
                var strips = d.Controls.OfType<ToolStrip>().Where(s => s.Visible || !d.Visible).ToList();
                if (d.Dock == DockStyle.Left || d.Dock == DockStyle.Right) d.Width = strips.Count == 0 ? 0 : strips.Max(s => Math.Max(s.Width, s.PreferredSize.Width));
                else if (d is StandaloneBarDockControl && d.Dock == DockStyle.Fill) continue;
                else d.Height = strips.Sum(s => Math.Max(s.Height, s.PreferredSize.Height));
            }
        }
    }

    /// <summary>A context menu of links, built when shown.</summary>
    public class PopupMenu : Component, ISupportInitialize, DevExpress.Utils.Menu.IDXDropDownControl
    {
        ContextMenuStrip menu;
        public PopupMenu() { ItemLinks = new BarItemLinkCollection(null); }
        public PopupMenu(IContainer container) : this() { container?.Add(this); }
        public BarManager Manager { get; set; }
        public string Name { get; set; }
        public ItemCollection<LinkPersistInfo> LinksPersistInfo { get; } = new ItemCollection<LinkPersistInfo>();
        public BarItemLinkCollection ItemLinks { get; }
        public event CancelEventHandler BeforePopup;
        public event EventHandler CloseUp;
        public void BeginInit() { }
        public void EndInit() { }

        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);

        public void ShowPopup(Point screenPoint) { ShowPopup(Manager, screenPoint); }
        public void ShowPopup(BarManager manager, Point screenPoint)
        {
            if (ItemLinks.Count == 0) foreach (LinkPersistInfo p in LinksPersistInfo) ItemLinks.Add(p.Item, p.BeginGroup);
            var e = new CancelEventArgs();
            BeforePopup?.Invoke(this, e);
            if (e.Cancel) return;
            HidePopup();
            menu = new ContextMenuStrip();
            foreach (BarItemLink l in ItemLinks) if (l.Item.Manager == null) l.Item.Manager = manager;
            BarManager.FillDropDown(menu.Items, ItemLinks);
            menu.Closed += (s, a) => CloseUp?.Invoke(this, EventArgs.Empty);
            menu.Show(screenPoint);
        }

        public void HidePopup() { menu?.Close(); }

        /// <summary>Opened by a DropDownButton below it.</summary>
        void DevExpress.Utils.Menu.IDXDropDownControl.Show(object manager, Control control, Point pos) { ShowPopup(control.PointToScreen(pos)); }
    }
}
