using System;
using System.Collections;
using System.Threading;
using Lanbevel.Utils.Threading;
using log4net;

namespace Lanbevel.Utils
{
    /// <summary>
    /// This class is a combination of threading and event handling.
    /// Constructors are described below. When used the calls OnTimeEvent
    /// and TimeEventE are for creating and subscribing to the event.
    /// </summary>
    public class TimeEvent : IDisposable
    {
        /// <summary>
        /// Covers all types of time event: by date/month or milliseconds or time of day.
        /// </summary>
        public enum TriggerTypeEnum
        {
            /// <summary>
            /// Used when an instance of the class is created to cause event
            /// to fire when the current time matches the given trigger times.
            /// </summary>
            AtGeneric,

            /// <summary>
            /// Used when an instance of the class is created to cause event
            /// to fire when value of second is an element of triggerStamps.
            /// </summary>
            AtSeconds,

            /// <summary>
            /// Used when an instance of the class is created to cause event
            /// to fire when value of minute is an element of triggerStamps.
            /// </summary>
            AtMinutes,

            /// <summary>
            /// Used when an instance of the class is created to cause event
            /// to fire when value of hour is an element of triggerStamps.
            /// </summary>
            AtHours,

            AtTime,
            AtDateTime,
            AtDayOfWeekAndTime,
            AtDayOfMonthAndTime
        };

        /// <summary>
        /// Logging utility.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof (TimeEvent));

        /// <summary>
        /// Stores elements of which second, minute or hour determine if event will fire.
        /// </summary>
        private readonly ArrayList triggerStamps;

        /// <summary>
        /// Holds DayOfMonth, DayOfWeek, Hour, Minute, Second if TriggerTypeEnum
        /// is AtGeneric.
        /// </summary>
        private readonly TriggerTime triggerTimes;

        /// <summary>
        /// Whether this instance has been disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// New second, minute or hour.
        /// </summary>
        private bool newStamp;

        /// <summary>
        /// Type of time event.
        /// </summary>
        private TriggerTypeEnum triggerType;

        private TaskRunner runner;

        /// <summary>
        /// Current second, minute or hour.
        /// </summary>
        private int currentStamp = -1;

        /// <summary>
        /// Last second, minute or hour tested
        /// (last value of currentStamp).
        /// </summary>
        private int lastStamp = -1;

        /// <summary>
        /// Constructor to create event at: AtGeneric.
        /// </summary>
        /// <param name="triggerType">type of time event to create</param>
        /// <param name="atDayOfMonth">which days of the month at which to create event</param>
        /// <param name="atDayOfWeek">which days of the week at which to create event</param>
        /// <param name="atHour">which hour at which to create event</param>
        /// <param name="atMinute">which minutes at which to create event</param>
        /// <param name="atSecond">which seconds at which to create event</param>
        public TimeEvent(TriggerTypeEnum triggerType, int[] atDayOfMonth, int[] atDayOfWeek, int[] atHour, int[] atMinute, int[] atSecond)
        {
            // Set through the property, which has no validation, so any enum value is accepted
            // here.
            TriggerType = triggerType;
            triggerTimes = new TriggerTime();
            triggerStamps = new ArrayList();

            //copy local arrays
            if (atDayOfMonth != null)
            {
                // Arrays are copied, so later changes to the caller's arrays do not alter the
                // triggers. A null argument leaves the field null, which TimeThread treats as any
                // value. An empty array never matches, so the event never fires.
                triggerTimes.DayOfMonth = new int[atDayOfMonth.GetLength(0)];
                atDayOfMonth.CopyTo(triggerTimes.DayOfMonth, 0);
            }

            if (atDayOfWeek != null)
            {
                triggerTimes.DayOfWeek = new int[atDayOfWeek.GetLength(0)];
                atDayOfWeek.CopyTo(triggerTimes.DayOfWeek, 0);
            }

            if (atHour != null)
            {
                triggerTimes.Hour = new int[atHour.GetLength(0)];
                atHour.CopyTo(triggerTimes.Hour, 0);
            }

            if (atMinute != null)
            {
                triggerTimes.Minute = new int[atMinute.GetLength(0)];
                atMinute.CopyTo(triggerTimes.Minute, 0);
            }

            if (atSecond != null)
            {
                triggerTimes.Second = new int[atSecond.GetLength(0)];
                atSecond.CopyTo(triggerTimes.Second, 0);
            }

            // Polling starts before the constructor returns, so a tick can run before any handler
            // subscribes. lastStamp stays -1 here, so the first matching second fires at once.
            runner = new TaskRunner("TimeEvent", TimeSpan.FromMilliseconds(250), TimeThread);
            runner.Start();
        }

        /// <summary>
        /// Constructor to create event at:
        /// AtSeconds - for every second if empty else at seconds in triggerStamps,
        /// AtMinutes - for every minute if empty else at minutes in triggerStamps,
        /// AtHour - for every hour if empty else at hours in triggerStamps.
        /// </summary>
        /// <param name="triggerType">one of AtSeconds, AtMinutes, AtHour</param>
        /// <param name="atArray">array of triggers at time</param>
        public TimeEvent(TriggerTypeEnum triggerType, params int[] atArray)
        {
            // atArray must not be null, because the next check reads its Length. Passing no values
            // adds no stamps, so the event never fires.
            TriggerType = triggerType;
            triggerTimes = new TriggerTime();

            triggerStamps = new ArrayList();

            // A single -1 stands for every value: 0 to 59 for seconds and minutes, 0 to 23 for
            // hours.
            if (atArray.Length == 1 && atArray[0] == -1)
            {
                // Default = All Seconds, All Minutes or All Hours.
                switch (triggerType)
                {
                    case TriggerTypeEnum.AtSeconds:
                    case TriggerTypeEnum.AtMinutes:
                        // seconds and minutes
                        for (int i = 0; i < 60; i++)
                        {
                            triggerStamps.Add(i);
                        }
                        break;
                    case TriggerTypeEnum.AtHours:
                        // hours
                        for (int i = 0; i < 24; i++)
                        {
                            triggerStamps.Add(i);
                        }
                        break;
                }
            }
            else
            {
                // Specific Seconds, Minutes or Hours.
                foreach (int i in atArray)
                {
                    // Values are not range checked. One that never occurs, such as 75 for minutes,
                    // simply never matches. Duplicates are harmless because only Contains is used.
                    switch (triggerType)
                    {
                        case TriggerTypeEnum.AtSeconds:
                        case TriggerTypeEnum.AtMinutes:
                        case TriggerTypeEnum.AtHours:
                            triggerStamps.Add(i);
                            break;
                    }
                }
            }

            // Seeding lastStamp with the current value stops the unit in progress from firing at
            // construction. For example, AtMinutes with [15] created at 10:15:30 first fires at
            // 11:15.
            switch (triggerType)
            {
                case TriggerTypeEnum.AtSeconds:
                    lastStamp = DateTime.Now.Second;
                    break;
                case TriggerTypeEnum.AtMinutes:
                    lastStamp = DateTime.Now.Minute;
                    break;
                case TriggerTypeEnum.AtHours:
                    lastStamp = DateTime.Now.Hour;
                    break;
            }

            runner = new TaskRunner("TimeEvent", TimeSpan.FromMilliseconds(250), TimeThread);
            runner.Start();
        }

        /// <summary>
        /// Gets or sets TriggerType.
        /// </summary>
        public TriggerTypeEnum TriggerType
        {
            get { return triggerType; }
            set { triggerType = value; }
        }

        /// <summary>
        /// Stops the polling runner.
        /// </summary>
        public void Abort()
        {
            // Stops polling only; Dispose is still needed to release the runner.
            runner.Stop();
        }

        #region Event Stuff

        public delegate void TimeEventHandlerDelegate(
            object sender, TimeEventArgs e);

        public event TimeEventHandlerDelegate TimeEventE;

        /// <summary>
        /// Any event (called from callback) is passed to each subscriber (called from event handlers).
        /// Event arguments includes Date/time of event
        /// and TriggerType of event.
        /// </summary>
        public class TimeEventArgs : EventArgs
        {
            /// <summary>
            /// Get/Set Date/time event was fired.
            /// </summary>
            public DateTime EventDateTime { get; set; }

            /// <summary>
            /// Gets or sets TriggerType.
            /// </summary>
            public TriggerTypeEnum TriggerType { get; set; }
        }

        #endregion

        #region Dispose, Thread and Util

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Overriden dispose method to deal with allocating class in derived classes.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {

                    // Dispose managed resources.
                    runner.Dispose();
                }

                disposed = true;
            }
        }

        /// <summary>
        /// Once target time is reached, callback makes call to OnTimeEvent.
        /// </summary>
        /// <param name="e">event arguments</param>
        protected void OnTimeEvent(TimeEventArgs e)
        {
            // Handlers run synchronously inside the polling callback, on the thread that calls
            // TimeThread.
            if (TimeEventE != null)
            {
                TimeEventE(this, e);
            }
        }

        /// <summary>
        /// A linear scan; an empty array always returns false.
        /// </summary>
        private bool ArrayContains(int[] a, int i)
        {
            foreach (int j in a)
            {
                if (j == i)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Thread loop polling every 250 millseconds or 4/second.
        /// Fires OnTimeEvent based on time and/or differences from
        /// last polling.
        /// </summary>
        private void TimeThread(TaskActionContext context)
        {
            try
            {
                switch (TriggerType)
                {
                    case TriggerTypeEnum.AtSeconds:
                        currentStamp = DateTime.Now.Second;
                        // At 250 ms polling each second is seen about four times. Comparing with
                        // the last value raises at most one event per change. A value that comes
                        // and goes between two polls is missed.
                        newStamp = lastStamp != currentStamp;

                        if (triggerStamps.Contains(currentStamp) && newStamp)
                        {
                            TimeEventArgs e = new TimeEventArgs();
                            e.EventDateTime = DateTime.Now;
                            e.TriggerType = TriggerType;
                            OnTimeEvent(e);
                        }

                        // Updated on every tick, matched or not, so a change is detected only
                        // once.
                        lastStamp = currentStamp;
                        break;

                    case TriggerTypeEnum.AtMinutes:
                        currentStamp = DateTime.Now.Minute;
                        newStamp = lastStamp != currentStamp;

                        if (triggerStamps.Contains(currentStamp) && newStamp)
                        {
                            TimeEventArgs e = new TimeEventArgs();
                            e.EventDateTime = DateTime.Now;
                            e.TriggerType = TriggerType;
                            OnTimeEvent(e);
                        }

                        lastStamp = currentStamp;
                        break;

                    case TriggerTypeEnum.AtHours:
                        currentStamp = DateTime.Now.Hour;
                        newStamp = lastStamp != currentStamp;

                        if (triggerStamps.Contains(currentStamp) && newStamp)
                        {
                            TimeEventArgs e = new TimeEventArgs();
                            e.EventDateTime = DateTime.Now;
                            e.TriggerType = TriggerType;
                            OnTimeEvent(e);
                        }

                        lastStamp = currentStamp;
                        break;

                    case TriggerTypeEnum.AtGeneric:
                        int day = DateTime.Now.Day;
                        // DayOfWeek casts to 0 for Sunday through 6 for Saturday; Day runs from 1
                        // to 31.
                        int dayOfWeek = (int)DateTime.Now.DayOfWeek;
                        int hour = DateTime.Now.Hour;
                        int minute = DateTime.Now.Minute;
                        int second = DateTime.Now.Second;
                        newStamp = lastStamp != second;
                        lastStamp = second;

                        // Each non-null array must contain the current value. The checks run in
                        // order and stop at the first miss, with lastStamp already updated.
                        if (triggerTimes.DayOfMonth != null &&
                            !ArrayContains(triggerTimes.DayOfMonth, day))
                        {
                            break;
                        }

                        if (triggerTimes.DayOfWeek != null &&
                            !ArrayContains(triggerTimes.DayOfWeek, dayOfWeek))
                        {
                            break;
                        }

                        if (triggerTimes.Hour != null &&
                            !ArrayContains(triggerTimes.Hour, hour))
                        {
                            break;
                        }

                        if (triggerTimes.Minute != null &&
                            !ArrayContains(triggerTimes.Minute, minute))
                        {
                            break;
                        }

                        if (triggerTimes.Second != null &&
                            !ArrayContains(triggerTimes.Second, second))
                        {
                            break;
                        }

                        // Keyed on the second, so a matching second raises one event even though
                        // it is polled about four times.
                        currentStamp = DateTime.Now.Second;

                        if (newStamp)
                        {
                            TimeEventArgs e = new TimeEventArgs();
                            e.EventDateTime = DateTime.Now;
                            e.TriggerType = TriggerType;
                            OnTimeEvent(e);
                        }

                        lastStamp = currentStamp;
                        break;
                }
            }
            catch (Exception e)
            {
                // Logged as fatal and rethrown, so the caller of this callback sees the exception.
                Logger.Fatal(e);
                throw;
            }
        }

        #endregion

        #region Nested type: TriggerTime

        /// <summary>
        /// A null property places no restriction on that field, while an empty array matches
        /// nothing.
        /// </summary>
        public class TriggerTime
        {
            public int[] DayOfMonth { get; set; }
            public int[] DayOfWeek { get; set; }
            public int[] Hour { get; set; }
            public int[] Minute { get; set; }
            public int[] Second { get; set; }
        }

        #endregion
    }
}
