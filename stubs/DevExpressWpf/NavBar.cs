// Stand-in for the DevExpress WPF navigation bar (DevExpress.Xpf.NavBar, not served): groups of items in
// a side bar view that reports the active group and the selected item, on plain WPF: the bar lists its
// groups, each an expander (expanded: the active group) over a list of its items.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace DevExpress.Xpf.NavBar
{
    public class NavBarItem : ContentControl
    {
    }

    /// <summary>Its header activates it; its list shows its items, the selected one is SelectedItem (one in the whole bar).</summary>
    public class NavBarGroup : Expander
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(NavBarItem), typeof(NavBarGroup), new PropertyMetadata(null, (d, e) => ((NavBarGroup)d).OnSelectedItemChanged((NavBarItem)e.NewValue)));

        public NavBarGroup()
        {
            var list = new ListBox { ItemsSource = Items };
            list.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(SelectedItem)) { Source = this });
            Content = list;
        }

        public ObservableCollection<NavBarItem> Items { get; } = new ObservableCollection<NavBarItem>();

        public NavBarItem SelectedItem
        {
            get { return (NavBarItem)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        internal NavBarControl NavBar { get; set; }

        protected override void OnExpanded()
        {
            base.OnExpanded();
            if (NavBar != null)
            {
                NavBar.ActiveGroup = this;
            }
        }

        private void OnSelectedItemChanged(NavBarItem item)
        {
            if (item != null && NavBar != null)
            {
                foreach (var group in NavBar.Groups.Where(g => g != this))
                {
                    group.SelectedItem = null;
                }
            }
            NavBar?.View?.OnItemSelected(this, item);
        }
    }

    public class NavBarActiveGroupChangedEventArgs : RoutedEventArgs
    {
        public NavBarActiveGroupChangedEventArgs(NavBarGroup group)
        {
            Group = group;
        }

        public NavBarGroup Group { get; }
    }

    public delegate void NavBarActiveGroupChangedEventHandler(object sender, NavBarActiveGroupChangedEventArgs e);

    public class NavBarItemSelectedEventArgs : RoutedEventArgs
    {
        public NavBarItemSelectedEventArgs(NavBarGroup group, NavBarItem item)
        {
            Group = group;
            Item = item;
        }

        public NavBarGroup Group { get; }

        public NavBarItem Item { get; }
    }

    public delegate void NavBarItemSelectedEventHandler(object sender, NavBarItemSelectedEventArgs e);

    public abstract class NavBarViewBase : FrameworkContentElement
    {
        public event NavBarActiveGroupChangedEventHandler ActiveGroupChanged;

        public event NavBarItemSelectedEventHandler ItemSelected;

        internal void OnActiveGroupChanged(NavBarGroup group)
        {
            ActiveGroupChanged?.Invoke(this, new NavBarActiveGroupChangedEventArgs(group));
        }

        internal void OnItemSelected(NavBarGroup group, NavBarItem item)
        {
            if (item != null)
            {
                ItemSelected?.Invoke(this, new NavBarItemSelectedEventArgs(group, item));
            }
        }
    }

    /// <summary>Shows one group's items at a time.</summary>
    public class SideBarView : NavBarViewBase
    {
    }

    /// <summary>Lists its groups; the first one added is active (expanded) at start, without ActiveGroupChanged.</summary>
    public class NavBarControl : ItemsControl
    {
        private NavBarGroup activeGroup;

        public NavBarControl()
        {
            ItemsSource = Groups;
            Groups.CollectionChanged += (s, e) =>
            {
                foreach (NavBarGroup group in Groups)
                {
                    group.NavBar = this;
                }
                if (activeGroup == null)
                {
                    activeGroup = Groups[0];
                    activeGroup.IsExpanded = true;
                }
            };
        }

        public ObservableCollection<NavBarGroup> Groups { get; } = new ObservableCollection<NavBarGroup>();

        public NavBarViewBase View { get; set; } = new SideBarView();

        public NavBarGroup ActiveGroup
        {
            get { return activeGroup; }
            set
            {
                if (activeGroup != value)
                {
                    activeGroup = value;
                    foreach (var group in Groups)
                    {
                        group.IsExpanded = group == value;
                    }
                    View?.OnActiveGroupChanged(value);
                }
            }
        }
    }
}
