/*
 * Defines three level values, Icx, Advanced and Internal, with no behavior attached.
 */
using Lanbevel.Utils;
using Lanbevel.Utils.ExtensionMethods;

using log4net;

namespace Lanbevel.IcxMessageStorage
{
    public enum LevelType
    {
        Icx,
        Advanced,
        Internal
    }
}
