/*
 * Turns bound sync values into the text shown for the last Active Directory sync. It expects the
 * next-sync minimum date, last sync date, interval, start time and two fallback texts at positions
 * 0 to 5, and returns null while any of the first four is still unset. It returns the text at 5
 * when the minimum date lies past the next computed sync slot, the text at 4 when there was never
 * a sync, and otherwise the local last-sync time.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Lanbevel.UserManagement.Contract;
using Lanbevel.MultiLanguage;

namespace Lanbevel.UserManagement.Client
{
    public class LastSyncDateConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue || 
                values[2] == DependencyProperty.UnsetValue || 
                values[3] == DependencyProperty.UnsetValue)
            {
                return null;
            }
            var nextSyncDateAsMinimumDate = (DateTime)values[0];
            var lastSyncDate = (DateTime)values[1];
            var syncInterval = (ActiveDirectorySyncInterval)values[2];
            var syncTimeStart = (TimeSpan)values[3];
            var timeToNextSync = DateTime.Now + GetDelayToNextInterval(syncInterval, syncTimeStart);
            // A stored minimum date later than the computed next slot takes precedence over the
            // last-sync date.
            if (nextSyncDateAsMinimumDate > timeToNextSync) return values[5] as String;
            // DateTime.MinValue marks that no sync has happened yet.
            if (lastSyncDate.Equals(DateTime.MinValue)) return values[4] as String;
            // The converter parameter, when given, is used as the date format string.
            if (parameter != null) 
                return lastSyncDate.ToLocalTime().ToString(parameter.ToString(), MultiLang.Culture);
            return lastSyncDate.ToLocalTime().ToString(MultiLang.Culture);
        }

        /// <summary>
        /// Starts at today plus syncTimeStart and adds the interval, taken as hours, until past
        /// now; at 14:30 with start 02:00 and a value of 6, slots 02:00, 08:00, 14:00 and 20:00
        /// give 5h30.
        /// </summary>
        private static TimeSpan GetDelayToNextInterval(ActiveDirectorySyncInterval interval, TimeSpan syncTimeStart)
        {
            if (interval == ActiveDirectorySyncInterval.Disabled) return TimeSpan.Zero;
            var now = DateTime.Now;
            var nextInterval = now.Date + syncTimeStart;
            while (nextInterval <= now)
            {
                nextInterval += new TimeSpan((int)interval, 0, 0);
            }
            return nextInterval - now;
        }

        /// <summary>
        /// One-way only; binding back to the sources is not supported.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
