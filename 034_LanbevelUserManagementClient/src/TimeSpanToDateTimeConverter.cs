/*
 * Converts a TimeSpan to a DateTime on 1 January of year 1 carrying only its hours, minutes and
 * seconds, and converts back. Any other input becomes ten minutes in either direction.
 */
namespace Lanbevel.UserManagement.Client
{
    using System;
    using System.Windows.Data;

    public class TimeSpanToDateTimeConverter : IValueConverter
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is TimeSpan)
            {
                var timeSpan = (TimeSpan)value;
                // Whole days are dropped, so a span of 1 day 02:30:00 shows as 02:30:00.
                return new DateTime(1, 1, 1, timeSpan.Hours % 24, timeSpan.Minutes % 60, timeSpan.Seconds % 60);
            }

            return new DateTime(1, 1, 1, 0, 10, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is DateTime)
            {
                var dateTime = (DateTime)value;
                if (dateTime.Hour == 0 && dateTime.Minute == 0 && dateTime.Second == 0)
                {
                    // Midnight stands for a full day rather than zero. A TimeSpan.FromDays(1)
                    // shown as 00:00:00 therefore returns as one day.
                    return TimeSpan.FromDays(1);
                }

                return new TimeSpan(dateTime.Hour, dateTime.Minute, dateTime.Second);
            }

            return new TimeSpan(0, 10, 0);
        }

        #endregion
    }
}
