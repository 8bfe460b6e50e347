// Stand-in for DevExpress XtraBars.Docking (not served): dock panels are real panels docked to the
// form's edges with a splitter, a caption and a close button; a container panel stacks its child
// panels; floating panels live in a tool window; auto-hidden panels sit as buttons in their
// auto-hide strip until shown. The layout (visibility, side, size) is saved to and read from XML.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace DevExpress.XtraBars.Docking
{
    public enum DockingStyle { Float, Top, Bottom, Left, Right, Fill }
    public enum DockVisibility { Visible, Hidden, AutoHide }

    public class DockPanelCancelEventArgs : CancelEventArgs
    {
        public DockPanelCancelEventArgs(DockPanel panel) { Panel = panel; }
        public DockPanel Panel { get; }
    }
    public delegate void DockPanelCancelEventHandler(object sender, DockPanelCancelEventArgs e);

    public class DockingOptions
    {
        public bool ShowCaptionImage { get; set; }
        public bool ShowCloseButton { get; set; } = true;
        public bool FloatOnDblClick { get; set; } = true;
    }

    public class DockPanelOptions
    {
        public bool ShowCloseButton { get; set; } = true;
        public bool ShowAutoHideButton { get; set; } = true;
        public bool ShowMaximizeButton { get; set; } = true;
        public bool FloatOnDblClick { get; set; } = true;
        public bool AllowDockFill { get; set; } = true;
        public bool AllowDockTop { get; set; } = true;
        public bool AllowDockBottom { get; set; } = true;
        public bool AllowDockLeft { get; set; } = true;
        public bool AllowDockRight { get; set; } = true;
    }

    public class ControlContainer : Panel
    {
        public ControlContainer() { Dock = DockStyle.Fill; }
    }

    /// <summary>The strip at a form edge holding a button per auto-hidden panel.</summary>
    public class AutoHideContainer : FlowLayoutPanel
    {
        internal DockManager manager;
        internal readonly List<DockPanel> panels = new List<DockPanel>();

        internal void Hold(DockPanel p)
        {
            if (!panels.Contains(p)) panels.Add(p);
            if (Controls.Contains(p)) Controls.Remove(p);
            Rebuild();
        }

        internal void Release(DockPanel p) { panels.Remove(p); Rebuild(); }

        void Rebuild()
        {
            Controls.Clear();
            foreach (DockPanel p in panels)
            {
                DockPanel panel = p;
                var b = new Button { Text = p.Text, AutoSize = true, FlatStyle = FlatStyle.Flat, Margin = new Padding(1) };
                // Clicking the button docks the panel again for good in this stub. DevExpress
                // slides an auto-hidden panel out only for the moment and hides it again when it
                // loses focus.
                b.Click += (s, e) => panel.Visibility = DockVisibility.Visible;
                Controls.Add(b);
            }
            Visible = panels.Count > 0;
        }
    }

    public class DockPanel : Panel
    {
        readonly Panel caption = new Panel { Dock = DockStyle.Top, Height = 20 };
        readonly Label captionText = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        /// <summary>
        /// The close button is always shown here, whatever Options.ShowCloseButton or
        /// DockingOptions.ShowCloseButton say. DevExpress hides it when either is false.
        /// </summary>
        readonly Button closeButton = new Button { Dock = DockStyle.Right, Width = 20, Text = "X", FlatStyle = FlatStyle.Flat };
        DockingStyle dock = DockingStyle.Float;
        DockVisibility visibility = DockVisibility.Visible;
        Form floatForm;
        internal Splitter splitter;

        public DockPanel()
        {
            caption.Controls.Add(captionText);
            caption.Controls.Add(closeButton);
            Controls.Add(caption);
            closeButton.Click += (s, e) => Close();
            captionText.DoubleClick += (s, e) => { if (Options.FloatOnDblClick) Dock = dock == DockingStyle.Float ? SavedDock : DockingStyle.Float; };
        }

        public DockManager DockManager { get; internal set; }
        public Guid ID { get; set; }
        public int ImageIndex { get; set; } = -1;
        public Image Image { get; set; }
        public Point FloatLocation { get; set; }
        public Size FloatSize { get; set; } = new Size(200, 200);
        public bool FloatVertical { get; set; }
        public Size OriginalSize { get; set; }
        public DockingStyle SavedDock { get; set; } = DockingStyle.Left;
        public int SavedIndex { get; set; }
        public DockPanelOptions Options { get; } = new DockPanelOptions();
        public bool Tabbed { get; set; }
        public ControlContainer ControlContainer => Controls.OfType<ControlContainer>().FirstOrDefault();

        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; captionText.Text = value; if (floatForm != null) floatForm.Text = value; }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is ControlContainer) { e.Control.Dock = DockStyle.Fill; e.Control.BringToFront(); }
            if (e.Control is DockPanel child) { caption.Visible = false; child.DockManager = DockManager; PerformLayout(); }
        }

        /// <summary>A container panel stacks its child panels, one above the other.</summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Child panels are stacked even when Tabbed is set, whereas DevExpress shows the
            // children of a tabbed container as tabs.
            var kids = Controls.OfType<DockPanel>().Where(p => p.Visible).ToList();
            if (kids.Count == 0) { base.OnLayout(levent); return; }
            Rectangle r = DisplayRectangle;
            for (int i = 0; i < kids.Count; i++)
            {
                kids[i].Dock = DockingStyle.Fill;
                kids[i].SetBounds(r.X, r.Y + r.Height * i / kids.Count, r.Width, r.Height / kids.Count);
            }
        }

        public new DockingStyle Dock
        {
            get { return dock; }
            set
            {
                dock = value;
                if (value != DockingStyle.Float) SavedDock = value;
                if (Parent is DockPanel) { base.Dock = DockStyle.None; return; }
                if (value == DockingStyle.Float) { if (DockManager != null && visibility == DockVisibility.Visible) MakeFloat(); return; }
                if (floatForm != null) Redock();
                base.Dock = value == DockingStyle.Top ? DockStyle.Top : value == DockingStyle.Bottom ? DockStyle.Bottom : value == DockingStyle.Left ? DockStyle.Left : value == DockingStyle.Right ? DockStyle.Right : DockStyle.Fill;
                if (splitter != null) splitter.Dock = base.Dock;
            }
        }

        void MakeFloat()
        {
            if (floatForm == null)
            {
                floatForm = new Form { FormBorderStyle = FormBorderStyle.SizableToolWindow, ShowInTaskbar = false, Text = Text, StartPosition = FormStartPosition.Manual, Location = FloatLocation, Size = FloatSize };
                floatForm.FormClosing += (s, e) => { if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; Close(); } };
            }
            if (splitter != null) splitter.Visible = false;
            Parent = floatForm;
            base.Dock = DockStyle.Fill;
            caption.Visible = false;
            Visible = true;
            floatForm.Owner = DockManager?.Form as Form;
            floatForm.Show();
        }

        void Redock()
        {
            floatForm.Hide();
            DockManager?.AddInside(this);
            caption.Visible = !Controls.OfType<DockPanel>().Any();
            DockManager?.AddSplitter(this);
        }

        public DockVisibility Visibility
        {
            get { return visibility; }
            set
            {
                DockVisibility old = visibility;
                visibility = value;
                if (DockManager == null) return;
                if (old == DockVisibility.AutoHide && Parent == null)
                {
                    DockManager.AutoHideFor(this).Release(this);
                    DockManager.AddInside(this);
                    Dock = SavedDock;
                    DockManager.AddSplitter(this);
                }
                if (value == DockVisibility.AutoHide)
                {
                    Parent?.Controls.Remove(this);
                    if (splitter != null) splitter.Visible = false;
                    DockManager.AutoHideFor(this).Hold(this);
                    return;
                }
                bool show = value == DockVisibility.Visible;
                if (dock == DockingStyle.Float && !(Parent is DockPanel))
                {
                    if (show) MakeFloat(); else floatForm?.Hide();
                    return;
                }
                Visible = show;
                if (splitter != null) splitter.Visible = show;
                if (show) (Parent as DockPanel)?.PerformLayout();
            }
        }

        public void Close()
        {
            var e = new DockPanelCancelEventArgs(this);
            // The cancel args are built but never passed to any event, so a close cannot be vetoed
            // here. DevExpress raises DockManager.ClosingPanel first and keeps the panel open if
            // the handler cancels.
            Visibility = DockVisibility.Hidden;
        }
    }

    public class PanelList : List<DockPanel>
    {
        public void AddRange(DockPanel[] panels) { base.AddRange(panels); }
    }

    public class DockManager : Component, ISupportInitialize
    {
        int initCount;
        Control form;

        public DockManager() { }
        public DockManager(IContainer container) { container?.Add(this); }

        public PanelList RootPanels { get; } = new PanelList();
        public PanelList HiddenPanels { get; } = new PanelList();
        public List<AutoHideContainer> AutoHideContainers { get; } = new AutoHideList();
        public DevExpress.XtraBars.StringList TopZIndexControls { get; } = new DevExpress.XtraBars.StringList();
        public DockingOptions DockingOptions { get; } = new DockingOptions();
        public BarAndDockingController Controller { get; set; }
        public object MenuManager { get; set; }
        public object Images { get; set; }
        /// <summary>
        /// This stub never raises StartDocking, since panels cannot be dragged here. DevExpress
        /// raises it when the user starts to drag a panel.
        /// </summary>
        public event DockPanelCancelEventHandler StartDocking;

        public class AutoHideList : List<AutoHideContainer>
        {
            public void AddRange(AutoHideContainer[] items) { base.AddRange(items); }
        }

        public Control Form
        {
            get { return form; }
            set { form = value; if (initCount == 0) Attach(); }
        }

        public IEnumerable<DockPanel> Panels => RootPanels.Concat(HiddenPanels).Concat(AutoHideContainers.SelectMany(a => a.panels.Concat(a.Controls.OfType<DockPanel>())))
            .SelectMany(p => new[] { p }.Concat(p.Controls.OfType<DockPanel>())).Distinct();

        public void BeginInit() { initCount++; }
        public void EndInit() { if (--initCount == 0) Attach(); }


        void Attach()
        {
            if (form == null) return;
            foreach (AutoHideContainer a in AutoHideContainers)
            {
                a.manager = this;
                foreach (DockPanel p in a.Controls.OfType<DockPanel>().ToList()) { p.DockManager = this; a.Hold(p); }
            }
            foreach (DockPanel p in RootPanels.Concat(HiddenPanels))
            {
                p.DockManager = this;
                foreach (DockPanel c in p.Controls.OfType<DockPanel>()) c.DockManager = this;
                if (p.Parent == null && p.Dock != DockingStyle.Float) AddInside(p);
                AddSplitter(p);
                p.Dock = p.Dock;
                p.Visibility = HiddenPanels.Contains(p) ? DockVisibility.Hidden : p.Visibility;
            }
        }

        internal AutoHideContainer AutoHideFor(DockPanel p)
        {
            DockStyle side = p.SavedDock == DockingStyle.Top ? DockStyle.Top : p.SavedDock == DockingStyle.Bottom ? DockStyle.Bottom : p.SavedDock == DockingStyle.Right ? DockStyle.Right : DockStyle.Left;
            AutoHideContainer a = AutoHideContainers.FirstOrDefault(c => c.Dock == side);
            if (a == null)
            {
                a = new AutoHideContainer { Dock = side, AutoSize = true, manager = this };
                AutoHideContainers.Add(a);
                AddInside(a);
            }
            return a;
        }

        /// <summary>Adds a control to the form docked inside the bars (bar dock controls keep docking first).</summary>
        internal void AddInside(Control c)
        {
            form.Controls.Add(c);
            int bars = form.Controls.OfType<Control>().Where(x => x is BarDockControl && !(x is StandaloneBarDockControl)).Select(x => form.Controls.GetChildIndex(x)).DefaultIfEmpty(-1).Min();
            if (bars >= 0 && form.Controls.GetChildIndex(c) > bars) form.Controls.SetChildIndex(c, bars);
        }

        /// <summary>A splitter next to a docked root panel lets the user size it.</summary>
        internal void AddSplitter(DockPanel p)
        {
            if (p.Parent != form || p.Dock == DockingStyle.Fill || p.Dock == DockingStyle.Float) return;
            if (p.splitter == null) p.splitter = new Splitter();
            Control parent = p.Parent;
            p.splitter.Dock = ((Control)p).Dock;
            if (p.splitter.Parent != parent) parent.Controls.Add(p.splitter);
            parent.Controls.SetChildIndex(p.splitter, parent.Controls.GetChildIndex(p));
            p.splitter.Visible = p.Visible;
        }

        /// <summary>
        /// Only each panel's name, visibility, dock and size are written, in this stub's own
        /// element layout. DevExpress writes its full serialized layout, so its layout files and
        /// these cannot be read by each other.
        /// </summary>
        public void SaveLayoutToXml(string xmlFile)
        {
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("DockLayout");
            doc.AppendChild(root);
            foreach (DockPanel p in Panels)
            {
                XmlElement e = doc.CreateElement("Panel");
                e.SetAttribute("Name", p.Name);
                e.SetAttribute("Visibility", p.Visibility.ToString());
                e.SetAttribute("Dock", p.Dock.ToString());
                e.SetAttribute("Width", p.Width.ToString());
                e.SetAttribute("Height", p.Height.ToString());
                root.AppendChild(e);
            }
            doc.Save(xmlFile);
        }

        public void RestoreLayoutFromXml(string xmlFile)
        {
            var doc = new XmlDocument();
            doc.Load(xmlFile);
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("Panel"))
            {
                DockPanel p = Panels.FirstOrDefault(x => x.Name == e.GetAttribute("Name"));
                if (p == null) continue;
                if (!(p.Parent is DockPanel))
                {
                    p.Size = new Size(int.Parse(e.GetAttribute("Width")), int.Parse(e.GetAttribute("Height")));
                    p.Dock = (DockingStyle)Enum.Parse(typeof(DockingStyle), e.GetAttribute("Dock"));
                }
                p.Visibility = (DockVisibility)Enum.Parse(typeof(DockVisibility), e.GetAttribute("Visibility"));
            }
        }
    }
}
