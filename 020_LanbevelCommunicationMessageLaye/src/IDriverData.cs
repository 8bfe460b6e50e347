namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that represents a part of subscriber information, that are the same for Control Station and Master Station
    /// </summary>
    public interface IDriverData
    {
        /// <summary>
        /// Like IClientData, this is shared by control stations and master stations, but it only
        /// holds the station type.
        /// </summary>
        byte StationType { get; set; }
    }
}
