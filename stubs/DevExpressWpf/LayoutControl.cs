// Stand-in for the DevExpress WPF layout control (DevExpress.Xpf.LayoutControl, not served): the layout
// control (scrolling what does not fit) with its groups and labelled items, and the group box 041's
// DXGroupBoxEx derives from, on plain WPF panels and headered content controls.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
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

        internal readonly GroupPanel panel = new GroupPanel { Orientation = Orientation.Horizontal };
        private LayoutGroupView view;

        public LayoutGroup()
        {
            // Only the content (HeaderedContentControl's own template stacks the header above it, unbounded).
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(ContentProperty));
            Template = new ControlTemplate(typeof(LayoutGroup)) { VisualTree = presenter };
            System.Windows.Controls.Grid.SetIsSharedSizeScope(this, true);
            Content = panel;
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public LayoutGroupView View
        {
            get { return view; }
            set
            {
                view = value;
                if (value == LayoutGroupView.GroupBox)
                {
                    var box = new System.Windows.Controls.GroupBox();
                    box.SetBinding(HeaderProperty, new Binding(nameof(Header)) { Source = this });
                    Content = box;
                    box.Content = panel;
                }
            }
        }

        public UIElementCollection Children
        {
            get { return panel.Children; }
        }
    }

    /// <summary>
    /// A group's stack: the children that stretch along it (Stretch alignment and no Width or Height set
    /// there) share the room the others leave, so a grid, tree or list among them is bounded and scrolls
    /// itself; where the room is unbounded (in the layout control's scroll viewer) the room is Viewport.
    /// </summary>
    internal class GroupPanel : StackPanel
    {
        internal Size Viewport = new Size(double.PositiveInfinity, double.PositiveInfinity);

        protected override Size MeasureOverride(Size available)
        {
            available = new Size(Math.Min(available.Width, Viewport.Width), Math.Min(available.Height, Viewport.Height));
            var children = InternalChildren.Cast<FrameworkElement>().ToList();
            foreach (var child in children.Where(c => !Stretches(c)))
            {
                child.Measure(Orientation == Orientation.Vertical ? new Size(available.Width, double.PositiveInfinity) : new Size(double.PositiveInfinity, available.Height));
            }
            var share = Share(available, children);
            foreach (var child in children.Where(Stretches))
            {
                child.Measure(Orientation == Orientation.Vertical ? new Size(available.Width, share) : new Size(share, available.Height));
            }
            var length = children.Sum(c => Along(c.DesiredSize));
            var breadth = children.Select(c => Orientation == Orientation.Vertical ? c.DesiredSize.Width : c.DesiredSize.Height).DefaultIfEmpty().Max();
            return Orientation == Orientation.Vertical ? new Size(breadth, length) : new Size(length, breadth);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var children = InternalChildren.Cast<FrameworkElement>().ToList();
            var share = Share(finalSize, children);
            double offset = 0;
            foreach (var child in children)
            {
                var length = Stretches(child) ? share : Along(child.DesiredSize);
                child.Arrange(Orientation == Orientation.Vertical ? new Rect(0, offset, finalSize.Width, length) : new Rect(offset, 0, length, finalSize.Height));
                offset += length;
            }
            return finalSize;
        }

        private bool Stretches(FrameworkElement child)
        {
            return Orientation == Orientation.Vertical
                ? child.VerticalAlignment == VerticalAlignment.Stretch && double.IsNaN(child.Height)
                : child.HorizontalAlignment == HorizontalAlignment.Stretch && double.IsNaN(child.Width);
        }

        private double Along(Size size)
        {
            return Orientation == Orientation.Vertical ? size.Height : size.Width;
        }

        private double Share(Size room, System.Collections.Generic.List<FrameworkElement> children)
        {
            return Math.Max(0, Along(room) - children.Where(c => !Stretches(c)).Sum(c => Along(c.DesiredSize))) / Math.Max(1, children.Count(Stretches));
        }
    }

    /// <summary>The root group in a scroll viewer: its stretching children fill the control, what does not fit scrolls.</summary>
    public class LayoutControl : LayoutGroup
    {
        public LayoutControl()
        {
            var scroller = new ScrollViewer { HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            Content = scroller;
            scroller.Content = panel;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (panel.Viewport != constraint)
            {
                panel.Viewport = constraint;
                panel.InvalidateMeasure();
            }
            return base.MeasureOverride(constraint);
        }
    }

    /// <summary>A label beside its content (the labels of a group share one width); as in the editor suite it stretches along its group only when told to.</summary>
    public class LayoutItem : ContentControl
    {
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register(nameof(Label), typeof(object), typeof(LayoutItem));

        private static readonly ControlTemplate LabelledTemplate = (ControlTemplate)XamlReader.Parse(
            "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'" +
            " xmlns:dxlc='clr-namespace:DevExpress.Xpf.LayoutControl;assembly=DevExpress.Xpf' TargetType='dxlc:LayoutItem'>" +
            "<Grid><Grid.ColumnDefinitions><ColumnDefinition Width='Auto' SharedSizeGroup='Label' /><ColumnDefinition /></Grid.ColumnDefinitions>" +
            "<ContentPresenter x:Name='label' Content='{TemplateBinding Label}' Margin='0,0,6,0' VerticalAlignment='Center' />" +
            "<ContentPresenter Grid.Column='1' Content='{TemplateBinding Content}' /></Grid>" +
            "<ControlTemplate.Triggers><Trigger Property='Label' Value='{x:Null}'><Setter TargetName='label' Property='Visibility' Value='Collapsed' /></Trigger></ControlTemplate.Triggers>" +
            "</ControlTemplate>");

        static LayoutItem()
        {
            VerticalAlignmentProperty.OverrideMetadata(typeof(LayoutItem), new FrameworkPropertyMetadata(VerticalAlignment.Top));
        }

        public LayoutItem()
        {
            Template = LabelledTemplate;
        }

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
