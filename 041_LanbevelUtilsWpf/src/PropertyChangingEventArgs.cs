using System;
using System.Windows;

namespace Lanbevel.Utils.Wpf
{
    /// <summary>
    /// A dependency property about to take a new value; a listener sets Cancel to keep the old one.
    /// </summary>
    public class PropertyChangingEventArgs : EventArgs
    {
        public PropertyChangingEventArgs(DependencyProperty property, object newValue, object oldValue)
        {
            Property = property;
            NewValue = newValue;
            OldValue = oldValue;
        }

        public DependencyProperty Property { get; }

        public object NewValue { get; }

        public object OldValue { get; }

        public bool Cancel { get; set; }
    }
}
