/*
 * Inverts a bool in both binding directions, so Convert and ConvertBack behave the same.
 */
using Lanbevel.Utils.Misc;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Lanbevel.Utils.Wpf.Converters
{
    public class NegateBooleanConverterImpl : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return NegateValue(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return NegateValue(value);
        }



        private static object NegateValue(object value)
        {
            try
            {
                // A null or non-bool value makes the cast throw, so it yields False rather than
                // True.
                return ((bool)value == true ? BooleanBoxes.False : BooleanBoxes.True);
            }
            catch
            {
                return BooleanBoxes.False;
            }
        }
    }
}
