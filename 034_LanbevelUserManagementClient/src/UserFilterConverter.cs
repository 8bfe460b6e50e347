/*
 * Turns a collection and a Predicate<object> into a filtered ListCollectionView. Exactly two
 * values of those types are needed; anything else yields null. Converting back is not supported.
 */
namespace Lanbevel.UserManagement.Client
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;

    public class UserFilterConverter : IMultiValueConverter
    {
        #region Public Methods

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length != 2)
            {
                return null;
            }

            var enumerable = values[0] as IEnumerable;
            var predicate = values[1] as Predicate<object>;

            if (enumerable == null || predicate == null)
            {
                return null;
            }

            // Copies the items into a new list, so changes to the source collection show up only
            // when the binding converts again.
            return new ListCollectionView(enumerable.OfType<object>().ToList()) { Filter = predicate };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
