/*
 * Holds a subclient's location by IS number and address together with its client, driver and card
 * type and feature bytes, all settable and cloneable.
 */
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using System;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that represents a subclient information.
    /// </summary>
	public interface IClientInfo : ICloneable
    {
        IISNr ISNr { get; set; }
        IAddress Address { get; set; }
        byte ClientTag { get; set; }
        byte DriverTag { get; set; }
        byte CardType { get; set; }
        byte CardFeature { get; set; }
    }
}
