using System;

namespace Lanbevel.Communication.Common.DataTypes
{
    /// <summary>
    /// Structure for IS versions (two octets)
    /// </summary>
    public interface ISISVersionInfo : IComparable<ISISVersionInfo>, IVersionInfo
    {
        /// <summary>
        /// Internal version data of a SIS device, together with the IVersionInfo members.
        /// </summary>
        SISVersionInfoInternal VersionInfoInternal { get; }
    }
}
