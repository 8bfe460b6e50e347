// Stand-in for DevExpress WPF core (DevExpress.Xpf.Core, not served): DXWindow, DXMessageBox, the theme
// manager, the floating containers and the layout and visual-tree helpers that the WPF parts use, on
// plain WPF.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace DevExpress.Xpf.Core
{
    /// <summary>A themed window: here a plain WPF window; ShowIcon hides the icon of its title bar.</summary>
    public class DXWindow : Window
    {
        /// <summary>
        /// ShowIcon is only stored in this stub; nothing reads it, so the title bar icon stays
        /// shown, whereas DXWindow hides its icon when ShowIcon is false.
        /// </summary>
        public static readonly DependencyProperty ShowIconProperty =
            DependencyProperty.Register(nameof(ShowIcon), typeof(bool), typeof(DXWindow), new PropertyMetadata(true));

        public bool ShowIcon
        {
            get { return (bool)GetValue(ShowIconProperty); }
            set { SetValue(ShowIconProperty, value); }
        }
    }

    public static class DXMessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            // The plain WPF message box is shown, not the themed DevExpress one.
            return MessageBox.Show(messageBoxText, caption, button, icon);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return owner == null ? MessageBox.Show(messageBoxText, caption, button, icon) : MessageBox.Show(owner, messageBoxText, caption, button, icon);
        }
    }

    /// <summary>Keeps the name of the theme the application's DevExpress controls take.</summary>
    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeNameProperty =
            DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Setting ApplicationThemeName does nothing here; in DevExpress it applies the named theme
        /// to the application's DevExpress controls.
        /// </summary>
        public static string ApplicationThemeName { get; set; }

        public static string GetThemeName(DependencyObject obj)
        {
            return (string)obj.GetValue(ThemeNameProperty);
        }

        public static void SetThemeName(DependencyObject obj, string value)
        {
            obj.SetValue(ThemeNameProperty, value);
        }
    }

    public static class DependencyPropertyManager
    {
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return DependencyProperty.Register(name, propertyType, ownerType, typeMetadata);
        }
    }

    /// <summary>An adorner that shows a child element over the adorned element.</summary>
    public class AdornerContainer : Adorner
    {
        private readonly UIElement child;

        public AdornerContainer(UIElement adornedElement, UIElement child)
            : base(adornedElement)
        {
            this.child = child;
            AddVisualChild(child);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return child;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            child.Measure(constraint);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            child.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }

    /// <summary>Shows that work is going on; with DeferedVisibility it appears only after a short delay.</summary>
    public class WaitIndicator : ContentControl
    {
        /// <summary>
        /// Nothing reads DeferedVisibility in this stub, so the indicator neither appears nor hides
        /// by it; a DevExpress WaitIndicator shows itself when it is true and hides when it is
        /// false.
        /// </summary>
        public static readonly DependencyProperty DeferedVisibilityProperty =
            DependencyProperty.Register(nameof(DeferedVisibility), typeof(bool), typeof(WaitIndicator), new PropertyMetadata(false));

        public bool DeferedVisibility
        {
            get { return (bool)GetValue(DeferedVisibilityProperty); }
            set { SetValue(DeferedVisibilityProperty, value); }
        }
    }

    public enum FloatingMode { Window, Adorner }

    /// <summary>Content that floats over the other windows.</summary>
    public abstract class FloatingContainer : DependencyObject
    {
        public object Content { get; set; }

        public Window Owner { get; set; }

        public bool ShowActivated { get; set; } = true;

        public bool ShowContentOnly { get; set; }

        public Size FloatSize { get; set; }

        public Point FloatLocation { get; set; }

        public abstract bool IsOpen { get; set; }
    }

    /// <summary>A floating container shown in a window of its own.</summary>
    public class FloatingWindowContainer : FloatingContainer
    {
        public Window Window { get; private set; }

        public override bool IsOpen
        {
            get { return Window != null && Window.IsVisible; }
            set
            {
                if (value)
                {
                    if (Window == null)
                    {
                        Window = new Window
                        {
                            Owner = Owner,
                            ShowActivated = ShowActivated,
                            WindowStyle = ShowContentOnly ? WindowStyle.None : WindowStyle.ToolWindow,
                            AllowsTransparency = ShowContentOnly,
                            Background = ShowContentOnly ? Brushes.Transparent : SystemColors.WindowBrush,
                            ShowInTaskbar = false
                        };
                    }
                    Window.Content = Content;
                    Window.Left = FloatLocation.X;
                    Window.Top = FloatLocation.Y;
                    Window.Width = FloatSize.Width;
                    Window.Height = FloatSize.Height;
                    Window.Show();
                }
                else
                {
                    Window?.Hide();
                }
            }
        }
    }

    public static class FloatingContainerFactory
    {
        public static FloatingContainer Create(FloatingMode mode)
        {
            // The mode is ignored and a window-backed container is always returned, while
            // FloatingMode.Adorner in DevExpress gives a container shown in the adorner layer of
            // the owner.
            return new FloatingWindowContainer();
        }
    }
}

namespace DevExpress.Xpf.Core.Native
{
    /// <summary>Walks a visual tree depth first.</summary>
    public class VisualTreeEnumerator : IEnumerator<DependencyObject>
    {
        private readonly DependencyObject root;
        private readonly Stack<DependencyObject> stack = new Stack<DependencyObject>();

        public VisualTreeEnumerator(DependencyObject root)
        {
            this.root = root;
            Reset();
        }

        public DependencyObject Current { get; private set; }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public virtual bool MoveNext()
        {
            if (stack.Count == 0)
            {
                Current = null;
                return false;
            }
            Current = stack.Pop();
            if (!StopAt(Current))
            {
                var count = Current is Visual || Current is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetChildrenCount(Current) : 0;
                for (var i = count - 1; i >= 0; i--)
                {
                    stack.Push(VisualTreeHelper.GetChild(Current, i));
                }
            }
            return true;
        }

        public void Reset()
        {
            stack.Clear();
            stack.Push(root);
            Current = null;
        }

        public void Dispose()
        {
            stack.Clear();
        }

        /// <summary>Whether the children of the element are left out.</summary>
        protected virtual bool StopAt(DependencyObject element)
        {
            return false;
        }
    }

    /// <summary>Walks a visual tree, not below the elements the condition names.</summary>
    public class VisualTreeEnumeratorWithConditionalStop : VisualTreeEnumerator
    {
        private readonly Predicate<DependencyObject> stopCondition;

        public VisualTreeEnumeratorWithConditionalStop(DependencyObject root, Predicate<DependencyObject> stopCondition)
            : base(root)
        {
            this.stopCondition = stopCondition;
        }

        protected override bool StopAt(DependencyObject element)
        {
            return stopCondition != null && stopCondition(element);
        }
    }

    public static class LayoutHelper
    {
        public static T FindParentObject<T>(DependencyObject child) where T : class
        {
            for (var current = child; current != null; current = GetParent(current))
            {
                if (current is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public static FrameworkElement FindElement(FrameworkElement treeRoot, Predicate<FrameworkElement> predicate)
        {
            using (var enumerator = new VisualTreeEnumerator(treeRoot))
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current is FrameworkElement element && predicate(element))
                    {
                        return element;
                    }
                }
            }
            return null;
        }

        public static DependencyObject GetParent(DependencyObject element)
        {
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
            {
                var parent = VisualTreeHelper.GetParent(element);
                if (parent != null)
                {
                    return parent;
                }
            }
            return LogicalTreeHelper.GetParent(element);
        }

        public static Visual GetRootVisual(this DependencyObject element)
        {
            Visual root = element as Visual;
            for (var parent = element; parent is Visual visual; parent = VisualTreeHelper.GetParent(visual))
            {
                root = visual;
            }
            return root;
        }
    }
}

namespace DevExpress.Xpf.Utils
{
    public static class UIElementHelper
    {
        /// <summary>Whether the element and all its visual parents are visible.</summary>
        public static bool IsVisibleInTree(FrameworkElement element)
        {
            for (DependencyObject current = element; current != null; current = current is Visual ? VisualTreeHelper.GetParent(current) : null)
            {
                if (current is UIElement uiElement && uiElement.Visibility != Visibility.Visible)
                {
                    return false;
                }
            }
            return element != null;
        }
    }
}
