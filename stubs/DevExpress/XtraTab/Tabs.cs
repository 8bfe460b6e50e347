// Stand-in for DevExpress XtraTab and XtraTabbedMdi (not served): XtraTabControl is a real TabControl;
// the tabbed MDI manager puts a tab strip over the MDI client with a page per MDI child: selecting a
// page activates its child, closing the child removes the page.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTab.ViewInfo;

namespace DevExpress.XtraTab
{
    [Flags] public enum TabButtons { None = 0, Prev = 1, Next = 2, Close = 4, Default = 8 }
    public enum ClosePageButtonShowMode { Default, InActiveTabPageHeader, InAllTabPageHeaders, InActiveTabPageAndTabControlHeader, InAllTabPagesAndTabControlHeader }

    public interface IXtraTab
    {
        BaseTabControlViewInfo ViewInfo { get; }
    }

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
        public XtraTabPage PrevPage { get; }
        public XtraTabPage Page { get; }
    }
    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class TabPageAppearance
    {
        public DevExpress.Utils.AppearanceObject Header { get; } = new DevExpress.Utils.AppearanceObject();
    }

    public class XtraTabHitInfo
    {
        public XtraTabHitTest HitTest { get; internal set; }
        public object Page { get; internal set; }
    }

    public class XtraTabPage : TabPage
    {
        bool pageEnabled = true;
        /// <summary>
        /// The image is kept but never drawn in this stub, unlike DevExpress, which shows it in the
        /// page header.
        /// </summary>
        public Image Image { get; set; }
        public TabPageAppearance Appearance { get; } = new TabPageAppearance();
        public bool PageEnabled
        {
            get { return pageEnabled; }
            set { pageEnabled = value; foreach (Control c in Controls) c.Enabled = value; }
        }
    }

    public class XtraTabControl : TabControl, ISupportInitialize
    {
        XtraTabPage prev;
        public XtraTabControl() { }
        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, unlike DevExpress, which holds back
        /// updates until EndInit.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
        /// <summary>
        /// The appearance objects and the look-and-feel are stored but never applied to the control
        /// in this stub, unlike DevExpress, which paints the headers and pages with them.
        /// </summary>
        public TabPageAppearance AppearancePage { get; } = new TabPageAppearance();
        public new DevExpress.Utils.AppearanceObject Appearance { get; } = new DevExpress.Utils.AppearanceObject();
        /// <summary>
        /// These two settings are stored, but this stub draws no close or header buttons, unlike
        /// DevExpress, which shows them as configured.
        /// </summary>
        public ClosePageButtonShowMode ClosePageButtonShowMode { get; set; }
        public TabButtons HeaderButtons { get; set; }
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel(null);
        public event TabPageChangedEventHandler SelectedPageChanged;
        public event TabPageChangingEventHandler SelectedPageChanging;

        public XtraTabPage SelectedTabPage
        {
            get { return SelectedTab as XtraTabPage; }
            set { SelectedTab = value; }
        }
        public int SelectedTabPageIndex
        {
            get { return SelectedIndex; }
            set { SelectedIndex = value; }
        }

        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            if (e.TabPage is XtraTabPage p && !p.PageEnabled) e.Cancel = true;
            if (!e.Cancel && SelectedPageChanging != null)
            {
                var a = new TabPageChangingEventArgs(SelectedTabPage, e.TabPage as XtraTabPage);
                SelectedPageChanging(this, a);
                e.Cancel = a.Cancel;
            }
            base.OnSelecting(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(prev, SelectedTabPage));
            prev = SelectedTabPage;
        }
    }

    public class TabPageChangingEventArgs : CancelEventArgs
    {
        public TabPageChangingEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
        public XtraTabPage PrevPage { get; }
        public XtraTabPage Page { get; }
    }
    public delegate void TabPageChangingEventHandler(object sender, TabPageChangingEventArgs e);
}

namespace DevExpress.XtraTab.ViewInfo
{
    public enum XtraTabHitTest { None, PageHeader, PageClient, PageHeaderButtons }

    public class ViewInfoTabPageChangingEventArgs : CancelEventArgs
    {
        public ViewInfoTabPageChangingEventArgs(object prevPage, object page) { PrevPage = prevPage; Page = page; }
        public object PrevPage { get; }
        public object Page { get; }
    }
    public delegate void ViewInfoTabPageChangingEventHandler(object sender, ViewInfoTabPageChangingEventArgs e);

    public class PageViewInfo
    {
        public Rectangle Bounds { get; internal set; }
    }

    /// <summary>Header bounds of the pages, read from the tab strip when asked.</summary>
    public class TabHeaderInfo
    {
        readonly Func<TabControl> tabs;
        internal TabHeaderInfo(Func<TabControl> tabs) { this.tabs = tabs; }
        public List<PageViewInfo> AllPages
        {
            get
            {
                TabControl t = tabs();
                return Enumerable.Range(0, t?.TabCount ?? 0).Select(i => new PageViewInfo { Bounds = t.GetTabRect(i) }).ToList();
            }
        }
    }

    public class BaseTabControlViewInfo
    {
        internal BaseTabControlViewInfo(Func<TabControl> tabs) { HeaderInfo = new TabHeaderInfo(tabs); }
        public TabHeaderInfo HeaderInfo { get; }
        public event ViewInfoTabPageChangingEventHandler SelectedPageChanging;
        internal bool RaiseChanging(object prev, object page)
        {
            var e = new ViewInfoTabPageChangingEventArgs(prev, page);
            SelectedPageChanging?.Invoke(this, e);
            return e.Cancel;
        }
    }
}

namespace DevExpress.XtraTabbedMdi
{
    using DevExpress.XtraTab;

    public class XtraMdiTabPage
    {
        internal readonly TabPage tab;
        internal XtraMdiTabPage(Form child) { MdiChild = child; tab = new TabPage(child.Text) { Tag = this }; }
        public Form MdiChild { get; }
        /// <summary>
        /// The image is stored but never shown on the tab in this stub, unlike DevExpress, which
        /// draws it in the page header.
        /// </summary>
        public Image Image { get; set; }
        public string Text
        {
            get { return tab.Text; }
            set { tab.Text = value; }
        }
    }

    public class MdiTabControl
    {
        internal MdiTabControl(Control owner) { OwnerControl = owner; }
        /// <summary>The control showing the page headers (its Location is in the MDI parent).</summary>
        public Control OwnerControl { get; }
    }

    public class MdiTabHandler
    {
        internal MdiTabHandler(Control tabs) { TabControl = new MdiTabControl(tabs); }
        public MdiTabControl TabControl { get; }
    }

    public class MdiTabPageEventArgs : EventArgs
    {
        public MdiTabPageEventArgs(XtraMdiTabPage page) { Page = page; }
        public XtraMdiTabPage Page { get; }
    }
    public delegate void MdiTabPageEventHandler(object sender, MdiTabPageEventArgs e);

    public class XtraTabbedMdiManager : Component, ISupportInitialize, IXtraTab
    {
        Form mdiParent;
        /// <summary>
        /// The strip has a fixed height of 22 pixels in this stub, whereas DevExpress sizes the
        /// header from its font and skin.
        /// </summary>
        readonly TabControl tabs = new TabControl { Dock = DockStyle.Top, Height = 22 };
        XtraMdiTabPage selected;
        bool switching;

        public XtraTabbedMdiManager() : this(null) { }
        public XtraTabbedMdiManager(IContainer container)
        {
            container?.Add(this);
            ViewInfo = new BaseTabControlViewInfo(() => tabs);
            Handler = new MdiTabHandler(tabs);
            tabs.Selecting += (s, e) =>
            {
                if (switching || e.TabPage == null) return;
                e.Cancel = ViewInfo.RaiseChanging(selected, e.TabPage.Tag);
            };
            tabs.SelectedIndexChanged += (s, e) => { if (!switching && tabs.SelectedTab?.Tag is XtraMdiTabPage p) SelectedPage = p; };
            tabs.MouseUp += (s, e) =>
            {
                if (e.Button == MouseButtons.Middle && CalcHitInfo(e.Location).Page is XtraMdiTabPage p && (HeaderButtons & TabButtons.Close) != 0) p.MdiChild.Close();
                MouseUp?.Invoke(this, e);
            };
            tabs.MouseDown += (s, e) => MouseDown?.Invoke(this, e);
        }

        public List<XtraMdiTabPage> Pages { get; } = new List<XtraMdiTabPage>();
        public BaseTabControlViewInfo ViewInfo { get; }
        public MdiTabHandler Handler { get; }
        /// <summary>
        /// As on the tab control, these settings draw no buttons in this stub; the Close flag only
        /// decides whether a middle click on a header closes its child, and the close-button mode
        /// has no effect.
        /// </summary>
        public ClosePageButtonShowMode ClosePageButtonShowMode { get; set; }
        public TabButtons HeaderButtons { get; set; }
        public object Controller { get; set; }
        public TabPageAppearance AppearancePage { get; } = new TabPageAppearance();
        public event EventHandler SelectedPageChanged;
        public event MdiTabPageEventHandler PageRemoved;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseDown;
        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, unlike DevExpress, which holds back
        /// updates until EndInit.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }

        public Form MdiParent
        {
            get { return mdiParent; }
            set
            {
                if (mdiParent != null) mdiParent.MdiChildActivate -= OnChildActivate;
                mdiParent = value;
                if (mdiParent == null) return;
                mdiParent.MdiChildActivate += OnChildActivate;
                mdiParent.ControlAdded += (s, e) => { if (e.Control is MdiClient) PlaceTabs(); };
                mdiParent.Controls.Add(tabs);
                PlaceTabs();
            }
        }

        /// <summary>The tab strip docks right before the MDI client (just behind it in z-order), so it sits on top of it.</summary>
        void PlaceTabs()
        {
            MdiClient client = mdiParent.Controls.OfType<MdiClient>().FirstOrDefault();
            if (client != null) mdiParent.Controls.SetChildIndex(tabs, mdiParent.Controls.GetChildIndex(client) + 1);
        }

        public XtraMdiTabPage SelectedPage
        {
            get { return selected; }
            set
            {
                if (value == null || value == selected) return;
                selected = value;
                switching = true;
                try
                {
                    tabs.SelectedTab = value.tab;
                    if (mdiParent?.ActiveMdiChild != value.MdiChild) value.MdiChild.Activate();
                }
                finally { switching = false; }
                SelectedPageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// This stub only ever reports PageHeader or None; unlike DevExpress, it never returns
        /// PageHeaderButtons or PageClient, even for a point inside a page.
        /// </summary>
        public XtraTabHitInfo CalcHitInfo(Point pt)
        {
            var info = new XtraTabHitInfo();
            for (int i = 0; i < tabs.TabCount; i++)
                if (tabs.GetTabRect(i).Contains(pt)) { info.HitTest = XtraTabHitTest.PageHeader; info.Page = tabs.TabPages[i].Tag; }
            return info;
        }

        void OnChildActivate(object sender, EventArgs e)
        {
            Form child = mdiParent.ActiveMdiChild;
            if (child == null) return;
            XtraMdiTabPage page = Pages.FirstOrDefault(p => p.MdiChild == child);
            if (page == null)
            {
                page = new XtraMdiTabPage(child);
                Pages.Add(page);
                switching = true;
                tabs.TabPages.Add(page.tab);
                switching = false;
                child.ControlBox = false;
                child.FormBorderStyle = FormBorderStyle.None;
                child.Dock = DockStyle.Fill;
                child.TextChanged += (s, a) => page.Text = child.Text;
                child.FormClosed += (s, a) => Remove(page);
            }
            SelectedPage = page;
        }

        void Remove(XtraMdiTabPage page)
        {
            switching = true;
            try { Pages.Remove(page); tabs.TabPages.Remove(page.tab); }
            finally { switching = false; }
            if (selected == page) selected = null;
            PageRemoved?.Invoke(this, new MdiTabPageEventArgs(page));
            if (Pages.Count > 0 && tabs.SelectedTab?.Tag is XtraMdiTabPage next) SelectedPage = next;
            else SelectedPageChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
