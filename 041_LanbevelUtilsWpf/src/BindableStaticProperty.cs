using System.Windows;

namespace Lanbevel.Utils.Wpf
{
    /// <summary>
    /// Wrapper class for arbitrary objects to use with XAML databinding.
    /// </summary>
    /// <typeparam name="T">The type of object to wrap.</typeparam>
    public class BindableStaticProperty<T> : DependencyObject
    {
        /// <summary>
        /// Gets or sets the bindable item.
        /// </summary>
        public T Value
        {
            // Each constructed type has its own ValueProperty, so registering "Value" for several
            // T does not collide. The default is default(T): null or 0.
            get { return (T)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="Value"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(T),
              typeof(BindableStaticProperty<T>), new UIPropertyMetadata(default(T)));
    }
}
