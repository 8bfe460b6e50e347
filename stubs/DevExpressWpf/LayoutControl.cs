// Stand-in for the DevExpress WPF layout control (DevExpress.Xpf.LayoutControl, not served): the layout
// control with its groups and labelled items, and the group box 041's DXGroupBoxEx derives from, on
// plain WPF panels and headered content controls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.LayoutControl
{
    public enum LayoutGroupView { Group, GroupBox, Tabs }

    public enum GroupBoxState { Normal, Minimized, Maximized }

    /// <summary>Stacks its children horizontally or vertically; as a group box it shows its header above them.</summary>
    [ContentProperty(nameof(Children))]
    public class LayoutGroup : HeaderedContentControl
    {
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(nameof(Orientation), typeof(Orientation), typeof(LayoutGroup), new PropertyMetadata(Orientation.Horizontal, (d, e) => ((LayoutGroup)d).panel.Orientation = (Orientation)e.NewValue));

        private readonly StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };

        public LayoutGroup()
        {
            Content = panel;
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public LayoutGroupView View { get; set; }

        public UIElementCollection Children
        {
            get { return panel.Children; }
        }
    }

    public class LayoutControl : LayoutGroup
    {
    }

    /// <summary>A label beside its content.</summary>
    public class LayoutItem : ContentControl
    {
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register(nameof(Label), typeof(object), typeof(LayoutItem));

        public object Label
        {
            get { return GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }
    }

    /// <summary>A box with a header, whose minimize and maximize elements can be hidden.</summary>
    public class GroupBox : HeaderedContentControl
    {
        public static readonly DependencyProperty MaximizeElementVisibilityProperty =
            DependencyProperty.Register(nameof(MaximizeElementVisibility), typeof(Visibility), typeof(GroupBox), new PropertyMetadata(Visibility.Collapsed));
        public static readonly DependencyProperty MinimizeElementVisibilityProperty =
            DependencyProperty.Register(nameof(MinimizeElementVisibility), typeof(Visibility), typeof(GroupBox), new PropertyMetadata(Visibility.Collapsed));
        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register(nameof(State), typeof(GroupBoxState), typeof(GroupBox), new PropertyMetadata(GroupBoxState.Normal));

        public Visibility MaximizeElementVisibility
        {
            get { return (Visibility)GetValue(MaximizeElementVisibilityProperty); }
            set { SetValue(MaximizeElementVisibilityProperty, value); }
        }

        public Visibility MinimizeElementVisibility
        {
            get { return (Visibility)GetValue(MinimizeElementVisibilityProperty); }
            set { SetValue(MinimizeElementVisibilityProperty, value); }
        }

        public GroupBoxState State
        {
            get { return (GroupBoxState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }
    }
}
