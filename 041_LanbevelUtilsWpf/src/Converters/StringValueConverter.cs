/*
 * Applies a case or trim operation chosen by the converter parameter to a bound string, passing
 * anything that is not a string, null included, through unchanged. The parameter may be a
 * StringConverterOption, its name as text, or anything else, which gives ToLowerInvariant.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Lanbevel.Utils.Wpf.Converters
{
    public enum StringConverterOption
    {
        ToLower,
        ToLowerInvariant,
        ToUpper,
        ToUpperInvariant,
        Trim,
        TrimStart,
        TrimEnd
    }

    public class StringValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var stringValue = value as string;
            if (stringValue == null) return value;
            switch (DetermineStringConverterOption(parameter))
            {
                // ToLower and ToUpper use the thread's current culture, not the culture argument.
                case StringConverterOption.ToLower:            return stringValue.ToLower();
                case StringConverterOption.ToLowerInvariant:   return stringValue.ToLowerInvariant();
                case StringConverterOption.ToUpper:            return stringValue.ToUpper();
                case StringConverterOption.ToUpperInvariant:   return stringValue.ToUpperInvariant();
                case StringConverterOption.Trim:               return stringValue.Trim();
                case StringConverterOption.TrimStart:          return stringValue.TrimStart();
                case StringConverterOption.TrimEnd:            return stringValue.TrimEnd();

                // Reached only for a numeric option outside the enum, such as
                // (StringConverterOption)42, which returns the value unchanged.
                default:                                       return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }



        private StringConverterOption DetermineStringConverterOption(object parameter)
        {
            StringConverterOption o;
            if (parameter is StringConverterOption) {
                o = (StringConverterOption)parameter;
            } else if (parameter is string) {
                // The parse is case-sensitive and also accepts numeric text, so "4" gives Trim; on
                // failure o becomes 0, which is ToLower, so "trim" lowers the text rather than
                // trimming it.
                Enum.TryParse((string)parameter, out o);
            } else {
                o = StringConverterOption.ToLowerInvariant;
            }
            return o;
        }
    }
}
