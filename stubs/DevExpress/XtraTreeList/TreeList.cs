// Stand-in for DevExpress XtraTreeList (not served): TreeList is a real TreeView. Nodes come from the
// DataSource (rows linked by KeyFieldName / ParentFieldName) or from AppendNode values; a node's text is
// its visible columns' values. Focus, multi-selection (Ctrl+click), hit tests and events follow the view.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public bool AllowMoveToCustomizationForm { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class TreeListColumn : Component
    {
        bool visible;
        int visibleIndex = -1;
        public string Name { get; set; } = "";
        public string FieldName { get; set; } = "";
        public string Caption { get; set; } = "";
        /// <summary>
        /// Width is stored but never applied in this stub, because a node shows all its columns as
        /// one line of text, unlike the DevExpress column layout.
        /// </summary>
        public int Width { get; set; }
        public int AbsoluteIndex { get; internal set; }
        /// <summary>
        /// This stub never opens an in-place editor, so ColumnEdit, the OptionsColumn edit flags
        /// and OptionsBehavior.Editable have no effect, unlike DevExpress, where they decide how
        /// cells are edited.
        /// </summary>
        public DevExpress.XtraEditors.Repository.RepositoryItem ColumnEdit { get; set; }
        public DevExpress.Utils.FormatInfo Format { get; } = new DevExpress.Utils.FormatInfo();
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
        public bool Visible { get { return visible; } set { visible = value; if (!value) visibleIndex = -1; } }
        public int VisibleIndex { get { return visibleIndex; } set { visibleIndex = value; visible = value >= 0; } }
    }

    public class TreeListColumnCollection : List<TreeListColumn>
    {
        public TreeListColumn this[string fieldName] => Find(c => c.FieldName == fieldName);
        public void AddRange(TreeListColumn[] columns) { foreach (TreeListColumn c in columns) { c.AbsoluteIndex = Count; Add(c); } }
        public TreeListColumn ColumnByFieldName(string fieldName) => this[fieldName];
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode
    {
        internal readonly TreeNode node;
        internal object[] values;
        internal object record;

        internal TreeListNode(TreeList tree, object[] values, object record)
        {
            TreeList = tree; this.values = values; this.record = record;
            node = new TreeNode { Tag = this };
            Nodes = new TreeListNodes(tree, node.Nodes, this);
        }

        public TreeList TreeList { get; }
        public TreeListNodes Nodes { get; }
        public TreeListNode ParentNode => node.Parent?.Tag as TreeListNode;
        public bool Expanded
        {
            get { return node.IsExpanded; }
            set { if (value) node.Expand(); else node.Collapse(); }
        }
        public bool Selected
        {
            get { return TreeList.Selection.Contains(this); }
            set { if (value) TreeList.Selection.Add(this); else TreeList.Selection.Remove(this); }
        }
        public void ExpandAll() { node.ExpandAll(); }
        public void RemoveChild(TreeListNode child) { Nodes.Remove(child); }

        /// <summary>The value of a column (index, TreeListColumn or field name) for this node.</summary>
        public object GetValue(object column)
        {
            TreeListColumn c = TreeList.ColumnOf(column);
            if (record is DataRowView drv) return c != null && drv.Row.Table.Columns.Contains(c.FieldName) ? drv[c.FieldName] : null;
            if (record != null && c != null) return TypeDescriptor.GetProperties(record).Find(c.FieldName, true)?.GetValue(record);
            int i = c?.AbsoluteIndex ?? (column is int n ? n : -1);
            return values != null && i >= 0 && i < values.Length ? values[i] : null;
        }

        public void SetValue(object column, object value)
        {
            TreeListColumn c = TreeList.ColumnOf(column);
            // Only DataRowView records are written back in this stub; for any other record the
            // value goes into the node's own array, which GetValue does not read while a record is
            // present, unlike DevExpress, which sets the record's property.
            if (record is DataRowView drv && c != null) drv[c.FieldName] = value ?? DBNull.Value;
            else
            {
                int i = c?.AbsoluteIndex ?? (column is int n ? n : -1);
                if (values == null || i >= values.Length) Array.Resize(ref values, i + 1);
                values[i] = value;
            }
            TreeList.RefreshNode(this);
        }

        public string GetDisplayText(object column)
        {
            object v = GetValue(column);
            string fmt = TreeList.ColumnOf(column)?.Format.FormatString;
            return v == null || v == DBNull.Value ? "" : string.IsNullOrEmpty(fmt) ? v.ToString() : string.Format("{0:" + fmt + "}", v);
        }
    }

    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        readonly TreeList tree;
        readonly TreeNodeCollection nodes;
        internal TreeListNodes(TreeList tree, TreeNodeCollection nodes, TreeListNode parent) { this.tree = tree; this.nodes = nodes; ParentNode = parent; }
        public TreeListNode ParentNode { get; }
        public int Count => nodes.Count;
        public TreeListNode this[int index] => (TreeListNode)nodes[index].Tag;
        public void Remove(TreeListNode node) { tree.Selection.Remove(node); nodes.Remove(node.node); }
        public void Clear() { tree.Selection.Clear(); nodes.Clear(); }
        internal void Add(TreeListNode node) { nodes.Add(node.node); }
        public void CopyTo(TreeListNode[] array, int index) { this.ToList().CopyTo(array, index); }
        public IEnumerator<TreeListNode> GetEnumerator() => nodes.Cast<TreeNode>().Select(n => (TreeListNode)n.Tag).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace DevExpress.XtraTreeList
{
    public enum HitInfoType { None, Cell, Button, Empty, Column, RowIndicator }
    public enum TreeListState { Regular, Editing, NodePressed, ColumnDragging }
    public enum DragNodesMode { None, Single, Multiple, Standard }

    public class FocusedNodeChangedEventArgs : EventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) { OldNode = oldNode; Node = node; }
        public TreeListNode OldNode { get; }
        public TreeListNode Node { get; }
    }
    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    public class TreeListHitInfo
    {
        public TreeListNode Node { get; internal set; }
        public TreeListColumn Column { get; internal set; }
        public HitInfoType HitInfoType { get; internal set; }
        public Point MousePoint { get; internal set; }
    }

    public class TreeListMultiSelection : IEnumerable<TreeListNode>
    {
        readonly TreeList tree;
        readonly List<TreeListNode> list = new List<TreeListNode>();
        internal TreeListMultiSelection(TreeList tree) { this.tree = tree; }
        public int Count => list.Count;
        public TreeListNode this[int index] => list[index];
        public bool Contains(TreeListNode n) => list.Contains(n);
        public void Add(TreeListNode n) { if (n != null && !list.Contains(n)) { list.Add(n); tree.SelectionUpdated(); } }
        public void Remove(TreeListNode n) { if (list.Remove(n)) tree.SelectionUpdated(); }
        public void Clear() { if (list.Count == 0) return; list.Clear(); tree.SelectionUpdated(); }
        internal void Set(TreeListNode n) { list.Clear(); if (n != null) list.Add(n); tree.SelectionUpdated(); }
        public IEnumerator<TreeListNode> GetEnumerator() => list.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class TreeListOptionsBehavior { public bool Editable { get; set; } = true; public bool DragNodes { get; set; } }
    public class TreeListOptionsSelection { public bool MultiSelect { get; set; } public bool EnableAppearanceFocusedCell { get; set; } = true; }
    /// <summary>
    /// DragNodesMode and OptionsBehavior.DragNodes are stored, but this stub starts no node drag,
    /// unlike DevExpress.
    /// </summary>
    public class TreeListOptionsDragAndDrop { public DragNodesMode DragNodesMode { get; set; } }
    /// <summary>
    /// This stub has no column or footer menus, so these flags do nothing.
    /// </summary>
    public class TreeListOptionsMenu { public bool EnableColumnMenu { get; set; } = true; public bool EnableFooterMenu { get; set; } = true; }
    /// <summary>
    /// These appearances are never read in this stub; selected nodes get the system highlight
    /// colors in SelectionUpdated instead, unlike DevExpress, which paints rows and focus with
    /// them.
    /// </summary>
    public class TreeListAppearances
    {
        public DevExpress.Utils.AppearanceObject Row { get; } = new DevExpress.Utils.AppearanceObject();
        public DevExpress.Utils.AppearanceObject FocusedNode { get; } = new DevExpress.Utils.AppearanceObject();
        public DevExpress.Utils.AppearanceObject FocusedCell { get; } = new DevExpress.Utils.AppearanceObject();
        public DevExpress.Utils.AppearanceObject SelectedRow { get; } = new DevExpress.Utils.AppearanceObject();
    }

    public class TreeList : TreeView, ISupportInitialize
    {
        object dataSource;
        int initCount, updateCount;
        TreeListNode lastFocused;
        bool building;

        public TreeList()
        {
            HideSelection = false;
            Nodes = new TreeListNodes(this, base.Nodes, null);
            Selection = new TreeListMultiSelection(this);
        }

        public new TreeListNodes Nodes { get; }
        public TreeListColumnCollection Columns { get; } = new TreeListColumnCollection();
        public TreeListMultiSelection Selection { get; }
        public string KeyFieldName { get; set; } = "ID";
        public string ParentFieldName { get; set; } = "ParentID";
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsDragAndDrop OptionsDragAndDrop { get; } = new TreeListOptionsDragAndDrop();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListAppearances Appearance { get; } = new TreeListAppearances();
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel(null);
        public DevExpress.XtraEditors.Repository.RepositoryItemCollection RepositoryItems { get; } = new DevExpress.XtraEditors.Repository.RepositoryItemCollection();
        DevExpress.Utils.ToolTipController toolTipController;
        public DevExpress.Utils.ToolTipController ToolTipController
        {
            get { return toolTipController; }
            set { toolTipController?.RemoveClientControl(this); toolTipController = value; value?.AddClientControl(this); }
        }
        /// <summary>
        /// Only an ImageList is kept in this stub, and any other object is stored as null, unlike
        /// DevExpress, which also accepts its own image collections.
        /// </summary>
        public object SelectImageList { get { return ImageList; } set { ImageList = value as ImageList; } }
        /// <summary>
        /// State is always Regular in this stub, unlike DevExpress, where it reports editing, node
        /// pressing or column dragging while they happen.
        /// </summary>
        public TreeListState State => TreeListState.Regular;
        public int AllNodesCount => GetNodeList().Count;
        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event EventHandler SelectionChanged;

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                if (ListFor(dataSource) is IBindingList old) old.ListChanged -= OnListChanged;
                dataSource = value;
                if (ListFor(dataSource) is IBindingList bl) bl.ListChanged += OnListChanged;
                Build();
            }
        }

        static IList ListFor(object ds) => ds == null ? null : ListBindingHelper.GetList(ds, "") as IList;
        void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged) { foreach (TreeListNode n in GetNodeList()) RefreshNode(n); return; }
            if (InvokeRequired) BeginInvoke((Action)Build); else Build();
        }

        public void BeginInit() { initCount++; }
        public void EndInit() { if (--initCount == 0) Build(); }
        public new void BeginUpdate() { updateCount++; base.BeginUpdate(); }
        public new void EndUpdate() { base.EndUpdate(); if (updateCount > 0) updateCount--; }
        public void ForceInitialize() { Build(); }

        internal TreeListColumn ColumnOf(object column) =>
            column as TreeListColumn ?? (column is string s ? Columns[s] : column is int i && i >= 0 && i < Columns.Count ? Columns[i] : null);

        /// <summary>Builds the nodes from the data source's rows: children under the row whose key is their parent value.</summary>
        void Build()
        {
            IList list = ListFor(dataSource);
            if (initCount > 0 || list == null) return;
            object focusedKey = FocusedNode == null ? null : KeyOf(FocusedNode.record);
            building = true;
            base.BeginUpdate();
            try
            {
                Nodes.Clear();
                var byKey = new Dictionary<object, TreeListNode>();
                var all = new List<(TreeListNode node, object parent)>();
                foreach (object item in list)
                {
                    var n = new TreeListNode(this, null, item);
                    object key = KeyOf(item);
                    if (key != null && key != DBNull.Value && !byKey.ContainsKey(key)) byKey[key] = n;
                    all.Add((n, Field(item, ParentFieldName)));
                }
                foreach (var (node, parent) in all)
                {
                    if (parent != null && parent != DBNull.Value && byKey.TryGetValue(parent, out TreeListNode p) && p != node) p.Nodes.Add(node);
                    else Nodes.Add(node);
                    RefreshNode(node);
                }
            }
            finally { base.EndUpdate(); building = false; }
            if (focusedKey != null) SetFocusedNode(FindNodeByKeyID(focusedKey));
            CheckFocus();
        }

        object KeyOf(object item) => Field(item, KeyFieldName);
        static object Field(object item, string name)
        {
            if (item == null || string.IsNullOrEmpty(name)) return null;
            if (item is DataRowView drv) return drv.Row.Table.Columns.Contains(name) ? drv[name] : null;
            return TypeDescriptor.GetProperties(item).Find(name, true)?.GetValue(item);
        }

        internal void RefreshNode(TreeListNode n)
        {
            var cols = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
            if (cols.Count == 0 && Columns.Count > 0) cols.Add(Columns[0]);
            // This stub joins the visible columns' display texts with two spaces into the node's
            // single label, unlike DevExpress, which draws each column as a separate cell; with no
            // visible columns the first column is used.
            n.node.Text = cols.Count == 0 ? Convert.ToString(n.values?.FirstOrDefault()) : string.Join("  ", cols.Select(c => n.GetDisplayText(c)));
        }

        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
        {
            object[] values = nodeData as object[] ?? new[] { nodeData };
            var n = new TreeListNode(this, values, null);
            (parentNode?.Nodes ?? Nodes).Add(n);
            RefreshNode(n);
            return n;
        }
        /// <summary>
        /// This stub takes the id as the position in the depth-first node list from GetNodeList,
        /// unlike DevExpress, which looks the parent up by its node Id, so the two can differ once
        /// nodes are removed or nested.
        /// </summary>
        public TreeListNode AppendNode(object nodeData, int parentNodeId) => AppendNode(nodeData, parentNodeId < 0 ? null : GetNodeList().ElementAtOrDefault(parentNodeId));

        public object GetDataRecordByNode(TreeListNode node) => node?.record;

        public TreeListNode FindNodeByKeyID(object keyID) =>
            GetNodeList().FirstOrDefault(n => { object k = KeyOf(n.record); return k != null && (Equals(k, keyID) || k.ToString() == Convert.ToString(keyID)); });

        public List<TreeListNode> GetNodeList()
        {
            var result = new List<TreeListNode>();
            void Walk(TreeListNodes ns) { foreach (TreeListNode n in ns) { result.Add(n); Walk(n.Nodes); } }
            Walk(Nodes);
            return result;
        }

        public TreeListNode FocusedNode
        {
            get { return SelectedNode?.Tag as TreeListNode; }
            set { SelectedNode = value?.node; CheckFocus(); }
        }
        public void SetFocusedNode(TreeListNode node) { FocusedNode = node; }
        public new void ExpandAll() { base.ExpandAll(); }
        public void InvalidateNode(TreeListNode node) { if (node != null) { RefreshNode(node); Invalidate(node.node.Bounds); } }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            if (!building && !(OptionsSelection.MultiSelect && (ModifierKeys & Keys.Control) != 0)) Selection.Set(e.Node?.Tag as TreeListNode);
            CheckFocus();
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            // Only Ctrl+click toggles nodes in this stub; Shift+click does not select a range,
            // unlike DevExpress multi-selection.
            if (OptionsSelection.MultiSelect && (ModifierKeys & Keys.Control) != 0 && e.Node.Tag is TreeListNode n)
            { if (Selection.Contains(n)) Selection.Remove(n); else Selection.Add(n); }
        }

        void CheckFocus()
        {
            TreeListNode now = FocusedNode;
            if (now == lastFocused || building) return;
            TreeListNode old = lastFocused;
            lastFocused = now;
            if (!OptionsSelection.MultiSelect || Selection.Count == 0) Selection.Set(now);
            FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, now));
        }

        internal void SelectionUpdated()
        {
            foreach (TreeListNode n in GetNodeList())
            {
                bool sel = Selection.Contains(n) && n != FocusedNode;
                n.node.BackColor = sel ? SystemColors.Highlight : Color.Empty;
                n.node.ForeColor = sel ? SystemColors.HighlightText : Color.Empty;
            }
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public TreeListHitInfo CalcHitInfo(Point pt)
        {
            TreeViewHitTestInfo h = HitTest(pt);
            var info = new TreeListHitInfo { MousePoint = pt, Node = h.Node?.Tag as TreeListNode };
            info.HitInfoType = h.Location == TreeViewHitTestLocations.Label || h.Location == TreeViewHitTestLocations.Image ? HitInfoType.Cell
                : h.Location == TreeViewHitTestLocations.PlusMinus ? HitInfoType.Button : HitInfoType.Empty;
            // This stub always reports the first visible column for a cell hit, whatever column
            // lies under the point, and never returns the Column or RowIndicator hit types, unlike
            // DevExpress.
            if (info.HitInfoType == HitInfoType.Cell) info.Column = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).FirstOrDefault();
            return info;
        }
    }
}
