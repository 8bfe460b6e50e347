using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using System.Collections.Generic;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that represents a card of an intercom server (IS).
    /// </summary>
    public interface ICardObject
    {
        /// <summary>
        /// Returns the amount of clients (subscribers) on this card. (> 0 on CPU cards)
        /// </summary>
        byte ClientsOnCard { get; }
        /// <summary>
        /// Returns the tag of the default subclient.
        /// </summary>
        byte TagClientDefault { get; }
        /// <summary>
        /// Version info of the software itself.
        /// </summary>
        IVersionInfo SoftwareVersion { get; }
        /// <summary>
        /// Version info of the SIS on the card.
        /// </summary>
        IVersionInfo SoftwareVersionSIS { get; }
        /// <summary>
        /// Version infos of the card.
        /// </summary>
        IList<IVersionInfo> VersionInfos { get; }
        /// <summary>
        /// Returns card-specific data.
        /// </summary>
        byte[] CardData { get; }
        /// <summary>
        /// Returns the program number for the first client on the card.
        /// </summary>
        ICallNr StartCallNr { get; }
        /// <summary>
        /// Returns, if this unit is sheltered (hardware stop wanted).
        /// </summary>
        byte Sheltered { get; }
        /// <summary>
        /// Installed type on the card:
        /// 0x01 = GE-150
        /// 0x02 = GE-500
        /// </summary>
        byte InstalledType { get; }
        /// <summary>
        /// Returns a feature byte.
        /// </summary>
        byte SpecialFeature { get; }
    }
}
