namespace Lanbevel.Communication.IPStationCommunication
{
    using System;

    /// <summary>
    /// Data for the OnTagRead event.
    /// Contains the Station and the TagId.
    /// </summary>
    public class TagEventArgs : EventArgs
    {
        /// <summary>
        /// Both values are stored as given; the station wraps the underlying station object of the
        /// sender, and neither argument is checked for null.
        /// </summary>
        public TagEventArgs(IPStation station, TagId tagId)
        {
            this.Station = station;
            this.TagId = tagId;
        }

        public IPStation Station { get; private set; }

        public TagId TagId { get; private set; }
    }
}
