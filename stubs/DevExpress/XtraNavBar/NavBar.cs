// Stand-in for DevExpress XtraNavBar (not served): a NavBarControl stacks its groups, each a header
// button over its control container (or its items as link buttons); a hidden group takes no room.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraNavBar
{
    public class NavBarGroupControlContainer : Panel { }

    public class NavBarItem : Component
    {
        public string Caption { get; set; } = "";
        public string Name { get; set; } = "";
        public event EventHandler LinkClicked;
        internal void RaiseLinkClicked() { LinkClicked?.Invoke(this, EventArgs.Empty); }
    }

    public class NavBarGroup : Component
    {
        bool visible = true, expanded = true;
        internal NavBarControl owner;
        public string Caption { get; set; } = "";
        public string Name { get; set; } = "";
        public NavBarGroupControlContainer ControlContainer { get; set; }
        /// <summary>
        /// Holds the items themselves in this stub; in DevExpress ItemLinks is a collection of
        /// NavBarItemLink objects, each of which refers to a NavBarItem.
        /// </summary>
        public List<NavBarItem> ItemLinks { get; } = new List<NavBarItem>();
        public int GroupClientHeight { get; set; } = 100;
        public bool Visible { get { return visible; } set { visible = value; owner?.Arrange(); } }
        public bool Expanded { get { return expanded; } set { expanded = value; owner?.Arrange(); } }
    }

    public class NavBarControl : FlowLayoutPanel, ISupportInitialize
    {
        public NavBarControl() { FlowDirection = FlowDirection.TopDown; WrapContents = false; AutoScroll = true; }
        public NavBarGroupCollection Groups { get; } = new NavBarGroupCollection();
        public List<NavBarItem> Items { get; } = new List<NavBarItem>();
        public void BeginInit() { }
        public void EndInit() { Arrange(); }

        protected override void OnResize(EventArgs e) { base.OnResize(e); foreach (Control c in Controls) c.Width = ClientSize.Width - 4; }

        internal void Arrange()
        {
            SuspendLayout();
            Controls.Clear();
            foreach (NavBarGroup g in Groups.Where(x => x.Visible))
            {
                NavBarGroup group = g;
                g.owner = this;
                var header = new Button { Text = g.Caption, Width = ClientSize.Width - 4, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
                header.Click += (s, e) => group.Expanded = !group.Expanded;
                Controls.Add(header);
                if (!g.Expanded) continue;
                if (g.ControlContainer != null) { g.ControlContainer.Width = ClientSize.Width - 4; g.ControlContainer.Height = g.GroupClientHeight; Controls.Add(g.ControlContainer); }
                foreach (NavBarItem i in g.ItemLinks)
                {
                    NavBarItem item = i;
                    var link = new LinkLabel { Text = i.Caption, Width = ClientSize.Width - 4 };
                    link.LinkClicked += (s, e) => item.RaiseLinkClicked();
                    Controls.Add(link);
                }
            }
            ResumeLayout();
        }
    }

    public class NavBarGroupCollection : List<NavBarGroup>
    {
        public void AddRange(NavBarGroup[] groups) { base.AddRange(groups); }
    }
}
