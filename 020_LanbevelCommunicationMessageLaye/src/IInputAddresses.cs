using System.Collections.Generic;
using System.Linq;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of InputAddresses that its callers use.
    /// </summary>
    public interface IInputAddresses : IList<IAddress>
    {
    }
}
