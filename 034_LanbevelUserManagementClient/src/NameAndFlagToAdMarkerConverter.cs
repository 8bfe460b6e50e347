/*
 * Produces the "AD" marker text for any AuthorizationSystemType other than ComWIN, and an empty
 * string for ComWIN, null or any other type of value. ConvertBack is unsupported, so the converter
 * works in one direction only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Documents;
using Lanbevel.UserManagement.DAO;

namespace Lanbevel.UserManagement.Client
{
    public class NameAndFlagToAdMarkerConverter : IValueConverter
    {
        public Inline AdMarker { get; set; }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-enum value yields an empty string rather than an exception.
            if (!(value is AuthorizationSystemType)) return string.Empty;
            var authSystemType = (AuthorizationSystemType) value;
            if (authSystemType == AuthorizationSystemType.ComWIN) return string.Empty;
            return "AD";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
