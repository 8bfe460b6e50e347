// Stand-in for DevExpress WPF docking (DevExpress.Xpf.Docking, not served): the dock layout manager with
// its layout items, float groups, closed panels, dock controller, events and layout serialization
// hooks, as 041's DockLayoutManagerEx, DockPanelEx and DockPanelWrapper use them. The items keep their
// settings; the manager keeps the item tree.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Utils.Serializing.Helpers;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Layout.Core;

namespace DevExpress.Utils.Serializing.Helpers
{
    /// <summary>A property read from a saved layout.</summary>
    public class XtraPropertyInfo
    {
        public XtraPropertyInfo(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }
    }
}

namespace DevExpress.Xpf.Layout.Core
{
    public enum DockType { None, Left, Top, Right, Bottom, Fill }

    public enum TabHeaderLayoutType { Default, Scroll, MultiLine, Trim, Stretch }
}

namespace DevExpress.Xpf.Docking.Base
{
    public class ItemEventArgs : RoutedEventArgs
    {
        public ItemEventArgs(BaseLayoutItem item)
        {
            Item = item;
        }

        public BaseLayoutItem Item { get; }
    }

    public class ItemCancelEventArgs : ItemEventArgs
    {
        public ItemCancelEventArgs(BaseLayoutItem item)
            : base(item)
        {
        }

        public bool Cancel { get; set; }
    }

    public class DockItemClosedEventArgs : ItemEventArgs
    {
        public DockItemClosedEventArgs(BaseLayoutItem item)
            : base(item)
        {
        }
    }

    public class DockItemDockingEventArgs : ItemCancelEventArgs
    {
        public DockItemDockingEventArgs(BaseLayoutItem item, DockType dockType)
            : base(item)
        {
            DockType = dockType;
        }

        public DockType DockType { get; }
    }

    public class DockItemDraggingEventArgs : ItemCancelEventArgs
    {
        public DockItemDraggingEventArgs(BaseLayoutItem item, Point screenPoint)
            : base(item)
        {
            ScreenPoint = screenPoint;
        }

        public Point ScreenPoint { get; }
    }
}

namespace DevExpress.Xpf.Docking
{
    public interface ISerializableItem
    {
        string Name { get; }
    }

    /// <summary>An item of the dock layout: its caption and what the user may do with it.</summary>
    public abstract partial class BaseLayoutItem : ContentControl, ISerializableItem
    {
        /// <summary>
        /// Of these settings only AllowActivate, read by Activate, has an effect in this stub; in
        /// DevExpress they decide which buttons, drags, docks and resizes the user may perform on
        /// the item.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty = Register<object>(nameof(Caption), null);
        public static readonly DependencyProperty ShowCaptionProperty = Register(nameof(ShowCaption), true);
        public static readonly DependencyProperty AllowCloseProperty = Register(nameof(AllowClose), true);
        public static readonly DependencyProperty ShowCloseButtonProperty = Register(nameof(ShowCloseButton), true);
        public static readonly DependencyProperty AllowMaximizeProperty = Register(nameof(AllowMaximize), true);
        public static readonly DependencyProperty AllowMinimizeProperty = Register(nameof(AllowMinimize), true);
        public static readonly DependencyProperty AllowRestoreProperty = Register(nameof(AllowRestore), true);
        public static readonly DependencyProperty AllowMoveProperty = Register(nameof(AllowMove), true);
        public static readonly DependencyProperty AllowDockProperty = Register(nameof(AllowDock), true);
        public static readonly DependencyProperty AllowSizingProperty = Register(nameof(AllowSizing), true);
        public static readonly DependencyProperty AllowContextMenuProperty = Register(nameof(AllowContextMenu), true);
        public static readonly DependencyProperty FloatOnDoubleClickProperty = Register(nameof(FloatOnDoubleClick), true);

        private static DependencyProperty Register<T>(string name, T defaultValue)
        {
            return DependencyProperty.Register(name, typeof(T), typeof(BaseLayoutItem), new PropertyMetadata(defaultValue));
        }

        public object Caption { get => GetValue(CaptionProperty); set => SetValue(CaptionProperty, value); }

        public bool ShowCaption { get => (bool)GetValue(ShowCaptionProperty); set => SetValue(ShowCaptionProperty, value); }

        public bool AllowClose { get => (bool)GetValue(AllowCloseProperty); set => SetValue(AllowCloseProperty, value); }

        public bool ShowCloseButton { get => (bool)GetValue(ShowCloseButtonProperty); set => SetValue(ShowCloseButtonProperty, value); }

        public bool AllowMaximize { get => (bool)GetValue(AllowMaximizeProperty); set => SetValue(AllowMaximizeProperty, value); }

        public bool AllowMinimize { get => (bool)GetValue(AllowMinimizeProperty); set => SetValue(AllowMinimizeProperty, value); }

        public bool AllowRestore { get => (bool)GetValue(AllowRestoreProperty); set => SetValue(AllowRestoreProperty, value); }

        public bool AllowMove { get => (bool)GetValue(AllowMoveProperty); set => SetValue(AllowMoveProperty, value); }

        public bool AllowDock { get => (bool)GetValue(AllowDockProperty); set => SetValue(AllowDockProperty, value); }

        public bool AllowSizing { get => (bool)GetValue(AllowSizingProperty); set => SetValue(AllowSizingProperty, value); }

        public bool AllowContextMenu { get => (bool)GetValue(AllowContextMenuProperty); set => SetValue(AllowContextMenuProperty, value); }

        public bool FloatOnDoubleClick { get => (bool)GetValue(FloatOnDoubleClickProperty); set => SetValue(FloatOnDoubleClickProperty, value); }

        public bool AllowDrag { get; set; } = true;

        public bool AllowHide { get; set; } = true;

        public bool AllowFloat { get; set; } = true;

        public bool AllowActivate { get; set; } = true;

        public bool AllowExpand { get; set; } = true;

        public GridLength ItemWidth { get; set; } = new GridLength(1, GridUnitType.Star);

        public GridLength ItemHeight { get; set; } = new GridLength(1, GridUnitType.Star);

        public string HeaderBarContainerControlName { get; set; }

        public Thickness ActualMargin
        {
            get { return Margin; }
        }

        /// <summary>The group that holds the item.</summary>
        public new LayoutGroup Parent { get; internal set; }

        /// <summary>Whether the item lies in a float group.</summary>
        public bool IsFloating
        {
            get
            {
                for (var group = Parent; group != null; group = group.Parent)
                {
                    if (group is FloatGroup)
                    {
                        return true;
                    }
                }
                return this is FloatGroup;
            }
        }

        protected virtual bool IsMaximizable
        {
            get { return AllowMaximize; }
        }
    }

    public abstract class ContentItem : BaseLayoutItem
    {
    }

    /// <summary>A panel with content.</summary>
    public class LayoutPanel : ContentItem
    {
        public static readonly DependencyProperty ShowBorderProperty =
            DependencyProperty.Register(nameof(ShowBorder), typeof(bool), typeof(LayoutPanel), new PropertyMetadata(true));

        public bool ShowBorder { get => (bool)GetValue(ShowBorderProperty); set => SetValue(ShowBorderProperty, value); }
    }

    /// <summary>The items of a group; an item added gets the group as its parent.</summary>
    public class BaseLayoutItemCollection : ObservableCollection<BaseLayoutItem>
    {
        private readonly LayoutGroup owner;

        public BaseLayoutItemCollection(LayoutGroup owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, BaseLayoutItem item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }
    }

    /// <summary>A group of items.</summary>
    public class LayoutGroup : BaseLayoutItem
    {
        public LayoutGroup()
        {
            Items = new BaseLayoutItemCollection(this);
        }

        public BaseLayoutItemCollection Items { get; }

        public double ActualLayoutGroupInterval { get; set; } = 3;

        public double ActualLayoutItemInterval { get; set; } = 3;

        public void Add(BaseLayoutItem item)
        {
            Items.Add(item);
        }

        public bool Remove(BaseLayoutItem item)
        {
            return Items.Remove(item);
        }
    }

    public class TabbedGroup : LayoutGroup
    {
        public TabHeaderLayoutType TabHeaderLayoutType { get; set; }
    }

    /// <summary>A group that floats in a window of its own.</summary>
    public class FloatGroup : LayoutGroup
    {
        public Point FloatLocation { get; set; }

        public Size FloatSize { get; set; } = new Size(250, 250);
    }

    public class FloatGroupCollection : ObservableCollection<FloatGroup>
    {
    }

    public class ClosedPanelCollection : ObservableCollection<LayoutPanel>
    {
    }

    public interface IDockController
    {
        LayoutPanel AddPanel(DockType type);

        LayoutPanel AddPanel(Point floatLocation, Size floatSize);

        void RemovePanel(LayoutPanel panel);

        bool Close(BaseLayoutItem item);

        bool Restore(BaseLayoutItem item);
    }

    /// <summary>Adds, closes, restores and removes the panels of its manager.</summary>
    public class DockController : IDockController
    {
        private readonly DockLayoutManager container;

        public DockController(DockLayoutManager container)
        {
            this.container = container;
        }

        public LayoutPanel AddPanel(DockType type)
        {
            // The dock type is ignored and the panel always goes to the end of the root group,
            // whereas DevExpress docks the new panel at the side the type names.
            var panel = container.CreatePanel();
            container.EnsureLayoutRoot();
            container.LayoutRoot.Add(panel);
            return panel;
        }

        public LayoutPanel AddPanel(Point floatLocation, Size floatSize)
        {
            var panel = container.CreatePanel();
            var group = new FloatGroup { FloatLocation = floatLocation, FloatSize = floatSize };
            group.Add(panel);
            container.FloatGroups.Add(group);
            return panel;
        }

        public void RemovePanel(LayoutPanel panel)
        {
            panel.Parent?.Remove(panel);
            container.ClosedPanels.Remove(panel);
        }

        public bool Close(BaseLayoutItem item)
        {
            var args = new ItemCancelEventArgs(item);
            container.RaiseDockItemClosing(args);
            if (args.Cancel)
            {
                return false;
            }
            if (item is FloatGroup floatGroup)
            {
                container.FloatGroups.Remove(floatGroup);
            }
            else
            {
                item.Parent?.Remove(item);
                if (item is LayoutPanel panel)
                {
                    container.ClosedPanels.Add(panel);
                }
            }
            container.RaiseDockItemClosed(new DockItemClosedEventArgs(item));
            return true;
        }

        public bool Restore(BaseLayoutItem item)
        {
            if (!(item is LayoutPanel panel) || !container.ClosedPanels.Remove(panel))
            {
                return false;
            }
            // The panel goes back to the end of the root group, not to the place it was closed
            // from, where DevExpress restores it.
            container.EnsureLayoutRoot();
            container.LayoutRoot.Add(panel);
            return true;
        }
    }

    public interface ISerializationController
    {
        DockLayoutManager Container { get; }
    }

    /// <summary>Recreates the items of a saved layout.</summary>
    public class SerializationController : ISerializationController
    {
        public SerializationController(DockLayoutManager container)
        {
            Container = container;
        }

        public DockLayoutManager Container { get; }

        /// <summary>
        /// No layout is ever saved or restored in this stub, so nothing calls these three hooks; in
        /// DevExpress they run while a saved layout is being restored.
        /// </summary>
        protected virtual bool CanRemoveOldItem(XtraPropertyInfo info, string typeStr)
        {
            return true;
        }

        protected virtual void CheckRestoredItems(List<ISerializableItem> restored)
        {
        }

        protected virtual BaseLayoutItem CreateItemByType(XtraPropertyInfo info, string typeStr)
        {
            switch (typeStr)
            {
                case nameof(LayoutPanel):
                    return Container.CreatePanel();
                case nameof(FloatGroup):
                    return new FloatGroup();
                case nameof(TabbedGroup):
                    return new TabbedGroup();
                default:
                    return new LayoutGroup();
            }
        }
    }

    public static class DockLayoutManagerParameters
    {
        public static Thickness DockingRootMargin { get; set; } = new Thickness(3);
    }

    public static class LayoutItemsHelper
    {
        public static DockLayoutManager GetDockLayoutManager(DependencyObject item)
        {
            for (var current = item; current != null; current = (current as BaseLayoutItem)?.Parent ?? LogicalTreeHelper.GetParent(current))
            {
                if (current is DockLayoutManager manager)
                {
                    return manager;
                }
                if (current is BaseLayoutItem layoutItem && layoutItem.Manager != null)
                {
                    return layoutItem.Manager;
                }
            }
            return null;
        }
    }

    public partial class BaseLayoutItem
    {
        internal DockLayoutManager Manager { get; set; }
    }

    /// <summary>The dock layout: the root group, the float groups and the closed panels.</summary>
    public class DockLayoutManager : Control
    {
        public static readonly DependencyProperty ClosedPanelsBarVisibilityProperty =
            DependencyProperty.Register("ClosedPanelsBarVisibility", typeof(Visibility), typeof(DockLayoutManager), new PropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty AllowAeroSnapProperty =
            DependencyProperty.Register("AllowAeroSnap", typeof(bool), typeof(DockLayoutManager), new PropertyMetadata(true));

        private IDockController dockController;
        private ISerializationController serializationController;

        public DockLayoutManager()
        {
            Loaded += (s, e) =>
            {
                if (OwnerWindow != null)
                {
                    OwnerWindow.PreviewKeyDown += OwnerWindowPreviewKeyDown;
                }
            };
        }

        public event EventHandler<DockItemDockingEventArgs> DockItemDocking;

        public event EventHandler<DockItemDraggingEventArgs> DockItemDragging;

        public event EventHandler<ItemCancelEventArgs> DockItemClosing;

        public event EventHandler<DockItemClosedEventArgs> DockItemClosed;

        public event EventHandler<ItemCancelEventArgs> DockItemHiding;

        /// <summary>
        /// The manager has no template here and shows none of its items or float groups, while a
        /// DevExpress DockLayoutManager displays the layout and opens a floating window for each
        /// float group.
        /// </summary>
        public LayoutGroup LayoutRoot { get; set; }

        public FloatGroupCollection FloatGroups { get; } = new FloatGroupCollection();

        public ClosedPanelCollection ClosedPanels { get; } = new ClosedPanelCollection();

        public IDockController DockController
        {
            get { return dockController ?? (dockController = new DockController(this)); }
        }

        public ISerializationController SerializationController
        {
            get { return serializationController ?? (serializationController = CreateSerializationController()); }
        }

        public Window OwnerWindow
        {
            get { return Window.GetWindow(this); }
        }

        public BaseLayoutItem ActiveItem { get; private set; }

        /// <summary>Every item of the layout: the root's, the float groups' and the closed panels.</summary>
        public BaseLayoutItem[] GetItems()
        {
            var items = new List<BaseLayoutItem>();
            if (LayoutRoot != null)
            {
                Collect(LayoutRoot, items);
            }
            foreach (var floatGroup in FloatGroups)
            {
                Collect(floatGroup, items);
            }
            items.AddRange(ClosedPanels);
            return items.ToArray();
        }

        public void Activate(BaseLayoutItem item)
        {
            if (item.AllowActivate)
            {
                ActiveItem = item;
                item.Focus();
            }
        }

        public void EnsureLayoutRoot()
        {
            if (LayoutRoot == null)
            {
                LayoutRoot = new LayoutGroup();
            }
        }

        internal LayoutPanel CreatePanel()
        {
            var panel = CreateLayoutPanel();
            panel.Manager = this;
            return panel;
        }

        /// <summary>
        /// For any item other than a LayoutPanel this raises DockItemHiding in place of
        /// DockItemClosing; DevExpress raises DockItemClosing for every item being closed.
        /// </summary>
        internal void RaiseDockItemClosing(ItemCancelEventArgs e)
        {
            (e.Item is LayoutPanel ? DockItemClosing : DockItemHiding)?.Invoke(this, e);
        }

        internal void RaiseDockItemClosed(DockItemClosedEventArgs e)
        {
            DockItemClosed?.Invoke(this, e);
        }

        protected virtual LayoutPanel CreateLayoutPanel()
        {
            return new LayoutPanel();
        }

        protected virtual TabbedGroup CreateTabbedGroup()
        {
            return new TabbedGroup();
        }

        protected virtual ISerializationController CreateSerializationController()
        {
            return new SerializationController(this);
        }

        protected virtual void OwnerWindowPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                var panels = GetItems().OfType<LayoutPanel>().Where(p => !ClosedPanels.Contains(p)).ToList();
                if (panels.Count > 0)
                {
                    Activate(panels[(panels.IndexOf(ActiveItem as LayoutPanel) + 1) % panels.Count]);
                    e.Handled = true;
                }
            }
        }

        /// <summary>Called while an item is dragged: the handlers may move or stop it.</summary>
        protected bool OnDockItemDragging(BaseLayoutItem item, Point screenPoint)
        {
            // No item is ever dragged or docked by this stub, so DockItemDragging and
            // DockItemDocking fire only when a subclass calls these methods itself.
            var args = new DockItemDraggingEventArgs(item, screenPoint);
            DockItemDragging?.Invoke(this, args);
            return !args.Cancel;
        }

        /// <summary>Called before an item is docked: the handlers may refuse.</summary>
        protected bool OnDockItemDocking(BaseLayoutItem item, DockType dockType)
        {
            var args = new DockItemDockingEventArgs(item, dockType);
            DockItemDocking?.Invoke(this, args);
            return !args.Cancel;
        }

        private static void Collect(LayoutGroup group, List<BaseLayoutItem> items)
        {
            items.Add(group);
            foreach (var item in group.Items)
            {
                if (item is LayoutGroup inner)
                {
                    Collect(inner, items);
                }
                else
                {
                    items.Add(item);
                }
            }
        }
    }
}

namespace DevExpress.Xpf.Docking.VisualElements
{
    /// <summary>The header of a dock pane.</summary>
    public class DockPaneHeaderPresenter : ContentPresenter
    {
    }
}

namespace DevExpress.Xpf.Docking.Platform
{
    /// <summary>The window a float group is shown in.</summary>
    public class FloatingPaneWindow : Window
    {
    }

    /// <summary>The part of a floating window that drags it.</summary>
    public class FloatingDragWidget : Border
    {
    }
}
