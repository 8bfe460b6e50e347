/*
 * Defines one multi-instance performance counter category with three named counters and hands out
 * counter instances in it. The static constructor builds the counter list and then recreates the
 * category, so both happen once, before the first use of the class. CreateCounter looks a name up
 * in that list and opens a counter for the given instance. Every failure in creating the category
 * or a counter is swallowed, so callers get null or a missing category rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Lanbevel.Utils.ExtensionMethods;


namespace Lanbevel.Utils.PerformanceLogging
{
    public static class PerformanceCounterGroup
    {
        /// <summary>
        /// Names passed to CreateCounter must match one of these exactly, or it returns null.
        /// </summary>
        public const string ReporterMsmqReadingCounter = "Reporter MSMQ reading";
        public const string CountPerSecondCounter = "Count per second";
        public const string BasicCounter = "Basic count";

        private static List<PerformanceCounterItem> performanceCounter;

        private const string PerformanceCounterGroupName = "Lanbevel Performance Counter";

        /// <summary>
        /// The list must be filled before CreateGroup runs, because the category is created from
        /// its entries.
        /// </summary>
        static PerformanceCounterGroup()
        {
            performanceCounter = new List<PerformanceCounterItem>();
            performanceCounter.Add(new PerformanceCounterItem(BasicCounter, PerformanceCounterType.NumberOfItems32));
            performanceCounter.Add(new PerformanceCounterItem(CountPerSecondCounter, PerformanceCounterType.RateOfCountsPerSecond32));
            performanceCounter.Add(new PerformanceCounterItem(ReporterMsmqReadingCounter, PerformanceCounterType.RateOfCountsPerSecond32));

            CreateGroup();
        }

        /// <summary>
        /// Returns null for an unknown name or when opening or writing the counter throws, so
        /// callers must check the result.
        /// </summary>
        public static PerformanceCounter CreateCounter(string counterName, string instanceName)
        {
            var counterItem = GetCounterItem(counterName);
            if (counterItem == null)
                return null;

            PerformanceCounter counter = null;
            try
            {
                counter = new PerformanceCounter(PerformanceCounterGroupName, counterItem.Name, instanceName, counterItem.ReadOnly);
                // Resets the instance to the item's starting value, 0 for all three counters here;
                // this needs a writable counter, and every item here is created with ReadOnly
                // false.
                counter.RawValue = counterItem.InitialValue;
            }
            catch (Exception)
            { }

            return counter;
        }

        private static void CreateGroup()
        {
            try
            {
                // Any existing category is deleted and recreated with the current list, so its
                // counter values are lost each time this class is first used.
                if (PerformanceCounterCategory.Exists(PerformanceCounterGroupName))
                    PerformanceCounterCategory.Delete(PerformanceCounterGroupName);

                var counterCreation = new CounterCreationDataCollection();
                performanceCounter.ForEach(item =>
                {
                    var creation = new CounterCreationData();
                    creation.CounterType = item.CounterType;
                    creation.CounterName = item.Name;
                    counterCreation.Add(creation);
                });

                PerformanceCounterCategory.Create(
                        PerformanceCounterGroupName,
                        "All Lanbevel performance counter.",
                        PerformanceCounterCategoryType.MultiInstance,
                        counterCreation);
            }
            catch (Exception) {}
        }

        private static PerformanceCounterItem GetCounterItem(string counterName)
        {
            // SingleOrDefault throws if two items share a name; the three names added in the
            // constructor all differ.
            return performanceCounter.SingleOrDefault(item => item.Name.CompareTo(counterName) == 0);
        }

        /// <summary>
        /// Returns true for an empty array, and false as soon as any counter's name is unknown or
        /// its type or read-only flag differs from its item.
        /// </summary>
        private static bool HasSameCounters(PerformanceCounter[] counters)
        {
            bool sameCounters = true;
            counters.ForEach(counter =>
            {
                var counterItem = GetCounterItem(counter.CounterName);
                if (counterItem == null || !counterItem.IsSame(counter))
                    sameCounters = false;
            });

            return sameCounters;
        }
    }

    /// <summary>
    /// Describes one counter: name, counter type, read-only flag and the raw value CreateCounter
    /// writes on creation.
    /// </summary>
    internal class PerformanceCounterItem
    {
        public PerformanceCounterItem(string name, PerformanceCounterType counterType)
            : this (name, counterType, false, 0)
        {
        }

        public PerformanceCounterItem(string name, PerformanceCounterType counterType, bool readOnly, long initialValue)
        {
            Name = name;
            CounterType = counterType;
            ReadOnly = readOnly;
            InitialValue = initialValue;
        }   

        public string Name
        {
            get;
            private set;
        }

        public PerformanceCounterType CounterType
        {
            get;
            private set;
        }

        public bool ReadOnly
        {
            get;
            private set;
        }

        public long InitialValue
        {
            get;
            private set;
        }

        /// <summary>
        /// Compares name, counter type and read-only flag; InitialValue is not part of the match.
        /// </summary>
        internal bool IsSame(PerformanceCounter counter)
        {
            return  counter.CounterName.CompareTo(Name) == 0 && 
                    counter.CounterType == CounterType &&
                    counter.ReadOnly == ReadOnly;
        }
    }
}
