/*
 * Coarse station state that IPStation.State derives from the detailed status.
 */
namespace Lanbevel.Communication.IPStationCommunication
{
    public enum StationState
    {
        Ready = 0,
        Programming = 1,
        Failed = 2
    }
}
