// Stand-in for DevExpress WPF bars (DevExpress.Xpf.Bars, not served): the bar manager with its items,
// bars and item links as 041's print preview declares them, and the bar client panel with its layout
// calculators that 041's CustomBarClientPanel derives from. Plain WPF elements holding the settings.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Xpf.Bars
{
    public enum BarContainerType { None, Top, Bottom, Left, Right, Floating }

    public enum BarItemAlignment { Default, Near, Far }

    /// <summary>Holds the items and the bars that show links to them, around its content.</summary>
    public class BarManager : ContentControl
    {
        /// <summary>
        /// The manager only holds Items and Bars here: it builds no bar controls from them and
        /// shows no bars, while the DevExpress BarManager displays each bar with links to its
        /// items.
        /// </summary>
        public ObservableCollection<BarItem> Items { get; } = new ObservableCollection<BarItem>();

        public ObservableCollection<Bar> Bars { get; } = new ObservableCollection<Bar>();
    }

    public abstract class BarItem : FrameworkContentElement
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register(nameof(Content), typeof(object), typeof(BarItem));
        /// <summary>
        /// Nothing in this stub invokes Command, since its items have no visual and raise no click;
        /// a DevExpress bar item executes its command with CommandParameter when clicked.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(BarItem));
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(BarItem));
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register(nameof(IsVisible), typeof(bool), typeof(BarItem), new PropertyMetadata(true));

        public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarStaticItem : BarItem
    {
    }

    public class BarCheckItem : BarItem
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(nameof(IsChecked), typeof(bool?), typeof(BarCheckItem), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
    }

    public class BarSubItem : BarItem
    {
        public ObservableCollection<BarItemLinkBase> ItemLinks { get; } = new ObservableCollection<BarItemLinkBase>();
    }

    public class BarEditItem : BarItem
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(nameof(EditValue), typeof(object), typeof(BarEditItem), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty EditWidthProperty = DependencyProperty.Register(nameof(EditWidth), typeof(double), typeof(BarEditItem), new PropertyMetadata(double.NaN));

        public object EditValue { get => GetValue(EditValueProperty); set => SetValue(EditValueProperty, value); }

        public double EditWidth { get => (double)GetValue(EditWidthProperty); set => SetValue(EditWidthProperty, value); }

        public BaseEditSettings EditSettings { get; set; }
    }

    public abstract class BarItemLinkBase : FrameworkContentElement
    {
        public bool IsSeparatorBefore { get; set; }
    }

    public class BarItemLink : BarItemLinkBase
    {
        public string BarItemName { get; set; }

        public BarItemAlignment Alignment { get; set; }
    }

    public class BarButtonItemLink : BarItemLink
    {
    }

    public class BarStaticItemLink : BarItemLink
    {
    }

    public class BarCheckItemLink : BarItemLink
    {
    }

    public class BarSubItemLink : BarItemLink
    {
    }

    public class BarEditItemLink : BarItemLink
    {
    }

    public class BarDockInfo : FrameworkContentElement
    {
        public BarContainerType ContainerType { get; set; }
    }

    public class Bar : FrameworkContentElement
    {
        public string Caption { get; set; }

        public bool UseWholeRow { get; set; }

        public bool IsStatusBar { get; set; }

        public bool IsMultiLine { get; set; }

        public BarDockInfo DockInfo { get; set; } = new BarDockInfo();

        public ObservableCollection<BarItemLinkBase> ItemLinks { get; } = new ObservableCollection<BarItemLinkBase>();
    }

    /// <summary>The control that shows a bar's links.</summary>
    public class BarControl : Control
    {
        public Bar Bar { get; set; }
    }

    /// <summary>Measures and arranges the links of a bar control in its panel.</summary>
    public abstract class BarItemsLayoutCalculator
    {
        protected BarItemsLayoutCalculator(Panel panel, BarControl barControl)
        {
            Panel = panel;
            BarControl = barControl;
        }

        public Panel Panel { get; }

        public BarControl BarControl { get; }

        public virtual Size MeasureItems(Size constraint)
        {
            var left = MeassureLeftBarItems(constraint);
            var right = MeassureRightBarItems(constraint);
            return new Size(left.Width + right.Width, System.Math.Max(left.Height, right.Height));
        }

        protected virtual Size MeassureLeftBarItems(Size constraint)
        {
            return MeasureChildren(constraint, BarItemAlignment.Near);
        }

        protected virtual Size MeassureRightBarItems(Size constraint)
        {
            return MeasureChildren(constraint, BarItemAlignment.Far);
        }

        private Size MeasureChildren(Size constraint, BarItemAlignment alignment)
        {
            double width = 0, height = 0;
            foreach (UIElement child in Panel.Children)
            {
                var link = (child as FrameworkElement)?.DataContext as BarItemLink;
                var childAlignment = link != null && link.Alignment == BarItemAlignment.Far ? BarItemAlignment.Far : BarItemAlignment.Near;
                if (childAlignment != alignment)
                {
                    continue;
                }
                child.Measure(new Size(double.PositiveInfinity, constraint.Height));
                width += child.DesiredSize.Width;
                height = System.Math.Max(height, child.DesiredSize.Height);
            }
            return new Size(width, height);
        }
    }

    public class SingleLineBarItemsLayoutCalculator : BarItemsLayoutCalculator
    {
        public SingleLineBarItemsLayoutCalculator(Panel panel, BarControl barControl)
            : base(panel, barControl)
        {
        }
    }

    /// <summary>The panel of a bar control; its layout calculator measures the links.</summary>
    public class BarClientPanel : Panel
    {
        private BarItemsLayoutCalculator calculator;

        public BarControl Owner { get; set; }

        public static BarItemsLayoutCalculator CreatePanel(Panel panel, BarControl barControl)
        {
            return new SingleLineBarItemsLayoutCalculator(panel, barControl);
        }

        protected virtual BarItemsLayoutCalculator CreateItemsCalculator()
        {
            return CreatePanel(this, Owner);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            calculator = calculator ?? CreateItemsCalculator();
            return calculator.MeasureItems(availableSize);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double x = 0;
            foreach (UIElement child in Children)
            {
                // Children go left to right in panel order, links aligned Far included, while
                // DevExpress arranges Far-aligned links at the far end of the bar.
                child.Arrange(new Rect(x, 0, child.DesiredSize.Width, finalSize.Height));
                x += child.DesiredSize.Width;
            }
            return finalSize;
        }
    }
}
