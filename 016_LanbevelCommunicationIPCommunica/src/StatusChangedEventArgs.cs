using System;

namespace Lanbevel.Communication.IPCommunication
{
    /// <summary>
    /// This class contains the result of the status changed event.
    /// </summary>
    public class StatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StatusChangedEventArgs"/> class.
        /// </summary>
        /// <param name="station">The station, which was confronted with changing status.</param>
        public StatusChangedEventArgs(Station station)
        {
            // Station is stored as given, with no null check.
            Station = station;
        }

        /// <summary>
        /// Gets the station.
        /// </summary>
        /// <value>The station, which was confronted with changing status.</value>
        public Station Station { get; set; }
    }
}
