/*
 * A WAN region of an intercom server; WANRegion orders regions by WAN IS number, then by region
 * number, and sorts null first.
 */
using System;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public interface IWANRegion : ICloneable
    {
        IISNr ISNr { get; }
        IISNr WanISNr { get; }
        byte RegionNr { get; }
        byte NumberOfISs { get; }
        string Name { get; }
        ushort Password { get; set; }
        int CompareTo(IWANRegion other);
    }
}
