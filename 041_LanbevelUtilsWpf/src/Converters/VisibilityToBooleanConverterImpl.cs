/*
 * Maps Visibility to bool and back: only Visible gives true, and only true gives Visible, so
 * Hidden converts to false and back to Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Lanbevel.Utils.Wpf.Converters
{
    public class VisibilityToBooleanConverterImpl : IValueConverter
    {
        /// <summary>
        /// Explicit interface members forward to the public ones, so code can call the same logic
        /// directly on the class.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Convert(value, targetType, parameter, culture);
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.ConvertBack(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any non-bool value falls through as false and yields Collapsed.
            bool visible = false;
            if (value is bool)
            {
                visible = (bool)value;
            }
            else if (value is bool?)
            {
                visible = ((bool?)value).GetValueOrDefault(false);
            }

            return (visible ? Visibility.Visible : Visibility.Collapsed);
        }
    }
}
