using System;

namespace Lanbevel.ComLog.EventLog
{
    /// <summary>
    /// Header data for one event category of an intercom server's event log. Memory sizes and the
    /// raw event times are kept as strings; parsed times, UTC fragments, offsets and validity flags
    /// sit in the typed properties next to them.
    /// </summary>
    public class EventLogCategory
    {
        /// <summary>
        /// Construtor of EventLogCategory class.
        /// </summary>
        /// <param name="category">Event category.
        /// The proper AIS event classes are specified in ICX-Manual.</param>
        /// <param name="used">Used memory of the selected event category.</param>
        /// <param name="dateOfFirstEvent">Date/time of first event (oldest event).</param>
        /// <param name="dateOfLastEvent">Date/time of last event (youngest event).</param>
        public EventLogCategory(string category, string used, string dateOfFirstEvent, string dateOfLastEvent)
        {
            Category = category;
            UsedEventLogSpace = used;
            // Free space is not a constructor argument, so it starts at "0" until set.
            FreeEventLogSpace = "0";
            DTOfFirstEvent = dateOfFirstEvent;
            DTOfLastEvent = dateOfLastEvent;
        }

        /// <summary>
        /// Construtor of EventLogCategory class.
        /// </summary>
        public EventLogCategory()
        {
            // The parameterless constructor gives an "unknown" category with zero IDs, "0" time
            // strings and times marked invalid, so callers can test the validity flags before
            // using any time.
            Category = LogEventClasses.UnKnown.ToString();
            UsedEventLogSpace = "0";
            FreeEventLogSpace = "0";

            IdOfFirstEvent = 0;
            DTOfFirstEvent = "0";
            // new DateTime() is DateTime.MinValue, not the server epoch of 1 Jan 2000.
            DateTimeOfFirstEvent = new DateTime();
            UtcFragmentInMsecOfFirstEvent = 0;
            OffsetToUtcInSecondsOfFirstEvent = 0;
            IsTimeOfFirstEventValid = false;

            DTOfLastEvent = "0";
            DateTimeOfLastEvent = new DateTime();
            UtcFragmentInMsecOfLastEvent = 0;
            OffsetToUtcInSecondsOfLastEvent = 0;
            IsTimeOfLastEventValid = false;

            CurrentServerDateTimeInSeconds = 0;
            UtcFragmentInMsecOfCurrentDateTime = 0;
            // This sets the last-event offset a second time. OffsetToUtcInMinutesOfCurrentDateTime
            // is left at the default for int, which is 0.
            OffsetToUtcInSecondsOfLastEvent = 0;
            IsTimeOfCurrentDateTimeValid = false;

            IdOfLastColdstart = 0;
        }

        /// <summary>
        /// Gets or sets Category.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Gets or sets Used event log space.
        /// </summary>
        public string UsedEventLogSpace { get; set; }

        /// <summary>
        /// Gets or sets Free event log space.
        /// </summary>
        public string FreeEventLogSpace { get; set; }

        /// <summary>
        /// Gets or sets Id of first event.
        /// </summary>
        public uint IdOfFirstEvent { get; set; }

        /// <summary>
        /// Gets or sets Date and time of first event.
        /// </summary>
        public string DTOfFirstEvent { get; set; }

        public DateTime DateTimeOfFirstEvent { get; set; }
        public byte UtcFragmentInMsecOfFirstEvent { get; set; }
        /// <summary>
        /// Stored in seconds, as GetOffsetToUtcInSecondsFromData returns it.
        /// </summary>
        public int OffsetToUtcInSecondsOfFirstEvent { get; set; }
        public bool IsTimeOfFirstEventValid { get; set; }

        /// <summary>
        /// Gets or sets Date and time of last event.
        /// </summary>
        public string DTOfLastEvent { get; set; }

        public DateTime DateTimeOfLastEvent { get; set; }
        public byte UtcFragmentInMsecOfLastEvent { get; set; }
        public int OffsetToUtcInSecondsOfLastEvent { get; set; }
        public bool IsTimeOfLastEventValid { get; set; }

        /// <summary>
        /// Gets or sets current ICX date and time.
        /// </summary>
        public uint CurrentServerDateTimeInSeconds { get; set; }

        public byte UtcFragmentInMsecOfCurrentDateTime { get; set; }
        /// <summary>
        /// Unlike the event offsets, this name states minutes.
        /// </summary>
        public int OffsetToUtcInMinutesOfCurrentDateTime { get; set; }
        public bool IsTimeOfCurrentDateTimeValid { get; set; }

        /// <summary>
        /// Gets or sets ID of last Coldstart event.
        /// </summary>
        public uint IdOfLastColdstart { get; set; }
    }
}
