/*
 * Event data for station discovery and changes: one class carries a dictionary of wrapped stations
 * keyed as supplied, the other a single wrapped station. Both convert internal Station objects to
 * IPStation when constructed.
 */
namespace Lanbevel.Communication.IPStationCommunication
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", 
        Justification = "Reviewed.")]
    public class StationListEventArgs : EventArgs
    {
        internal StationListEventArgs(Dictionary<string, Communication.IPCommunication.Station> stations)
        {
            this.Stations = new Dictionary<string, IPStation>();
            // Keys are kept as given, and each value is wrapped in a new IPStation.
            foreach (var station in stations)
            {
                this.Stations.Add(station.Key, new IPStation(station.Value));
            }
        }

        public Dictionary<string, IPStation> Stations { get; private set; }
    }

    public class StationEventArgs : EventArgs
    {
        internal StationEventArgs(Communication.IPCommunication.Station station)
        {
            this.Station = new IPStation(station);
        }

        public IPStation Station { get; private set; }
    }
}
