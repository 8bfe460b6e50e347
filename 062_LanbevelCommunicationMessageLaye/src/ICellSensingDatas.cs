using System;
using System.Collections.Generic;
using System.Linq;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of CellSensingDatas that its callers use.
    /// </summary>
    public interface ICellSensingDatas : IList<ICellSensingData>
    {
        IList<IISNr> IntercomServers { get; }
        ICellSensingDatas GetStationsForIS(IISNr isNr);
    }
}
