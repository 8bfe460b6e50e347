using System;
using System.Globalization;
using System.Threading;

namespace Lanbevel.Utils.ExtensionMethods
{
    /// <summary>
    /// Class extender for date time functions
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Unix time as DateTime
        /// </summary>
        public static readonly DateTime UnixTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Get the total miliseconds
        /// </summary>
        /// <param name="time">DateTime</param>
        /// <returns>Total miliseconds</returns>
        public static double GetTotalMiliseconds(this DateTime time)
        {
            // Local and unspecified times are converted to UTC first. The result is milliseconds
            // since 1970-01-01 UTC, and it is negative before that date.
            return time.ToUniversalTime().Subtract(UnixTime).TotalMilliseconds;
        }

        public enum TimePart
        { Millisecond, Second, Minute, Hour }

        /// <summary>
        /// Round down to the specified time part
        /// </summary>
        /// <param name="time">time to round</param>
        /// <param name="part">part of date time</param>
        /// <returns>rounded</returns>
        public static DateTime RoundDown(this DateTime time, TimePart part = TimePart.Second)
        {
            switch (part)
            {
                // Removes the remainder of the ticks below the chosen unit; the Kind is kept. Any
                // value not listed, including Second, rounds to whole seconds. Example: 10:17:42
                // at Hour gives 10:00:00.
                case TimePart.Hour: return time.Subtract(TimeSpan.FromTicks(time.Ticks % TimeSpan.TicksPerHour));
                case TimePart.Minute: return time.Subtract(TimeSpan.FromTicks(time.Ticks % TimeSpan.TicksPerMinute));
                case TimePart.Millisecond: return time.Subtract(TimeSpan.FromTicks(time.Ticks % TimeSpan.TicksPerMillisecond));
                default: return time.Subtract(TimeSpan.FromTicks(time.Ticks % TimeSpan.TicksPerSecond));
            }
        }


        #region Monday First extensions (prevent Sunday first weeks)
        /// <summary>
        /// Gets the first day of the week by given day
        /// </summary>
        /// <param name="time">Time to evaluate</param>
        /// <param name="currentCulture">The current culture</param>
        /// <returns>First calendar of that week following culture definition</returns>
        public static DateTime ToFirstDayOfWeek(this DateTime time, CultureInfo currentCulture = null)
        {
            // Without a culture, the current thread's culture decides the week start.
            var firstday = (currentCulture ?? Thread.CurrentThread.CurrentCulture).DateTimeFormat.FirstDayOfWeek;
            // Adding 7 before the modulo keeps the offset between 0 and 6. Example: Sunday with
            // Monday first gives (7 + (0 - 1)) % 7 = 6 days back. The time of day is dropped.
            var offset = (7 + (time.DayOfWeek - firstday)) % 7;
            return time.AddDays(-offset).Date;
        }
        #endregion
    }
}
