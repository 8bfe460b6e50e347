using System;
using System.Globalization;
using System.Windows.Data;

namespace Lanbevel.UserManagement.Client
{
    /// <summary>
    /// Calculates right group width based on the parent control width and the width of the left group 
    /// </summary>
    public class RigthGroupWidthToLeftGroupWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Right width is the parent's width minus the left group's width minus a 5-pixel
                // gap; for example, 1000 - 300 - 5 gives 695.
                return (double)values[0] - (double)values[1] - 5;
            }
            catch
            {
                // Before layout, the values may not be doubles; NaN then leaves the width
                // automatic instead of throwing.
                return double.NaN;
            }
        }

        /// <summary>
        /// One-way only: the width never flows back to the bindings.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
