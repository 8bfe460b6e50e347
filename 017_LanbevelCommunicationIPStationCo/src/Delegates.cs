/*
 * Handler signatures for the station-list, single-station and tag-read events raised by the
 * communication classes.
 */
namespace Lanbevel.Communication.IPStationCommunication
{
    public delegate void StationListEventHandler(object sender, StationListEventArgs e);
    public delegate void StationEventHandler(object sender, StationEventArgs e);
    public delegate void TagReadEventHandler(object sender, TagEventArgs e);
}
