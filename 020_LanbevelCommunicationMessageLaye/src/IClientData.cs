using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that represents a part of subscriber information, that are the same for Control Station and Master Station
    /// </summary>
    public interface IClientData
    {
        /// <summary>
        /// These are the fields that control stations and master stations share.
        /// </summary>
        ICallNr CallNr { get; set; }
        byte TagDriverDefault { get; set; }
        string LongText { get; set; }
        ICallNr CallNrLong { get; set; }

        /// <summary>
        /// This returns the byte form of these fields.
        /// </summary>
        byte[] ToBytes();
    }
}
