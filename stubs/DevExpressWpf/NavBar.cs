// Stand-in for the DevExpress WPF navigation bar (DevExpress.Xpf.NavBar, not served): groups of items in
// a side bar view that reports the active group and the selected item, on plain WPF.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.NavBar
{
    public class NavBarItem : ContentControl
    {
    }

    public class NavBarGroup : HeaderedContentControl
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(NavBarItem), typeof(NavBarGroup), new PropertyMetadata(null, (d, e) => ((NavBarGroup)d).NavBar?.View?.OnItemSelected((NavBarGroup)d, (NavBarItem)e.NewValue)));

        public ObservableCollection<NavBarItem> Items { get; } = new ObservableCollection<NavBarItem>();

        public NavBarItem SelectedItem
        {
            get { return (NavBarItem)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        internal NavBarControl NavBar { get; set; }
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

    public class NavBarControl : Control
    {
        private NavBarGroup activeGroup;

        public NavBarControl()
        {
            Groups.CollectionChanged += (s, e) =>
            {
                foreach (NavBarGroup group in Groups)
                {
                    group.NavBar = this;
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
                    View?.OnActiveGroupChanged(value);
                }
            }
        }
    }
}
