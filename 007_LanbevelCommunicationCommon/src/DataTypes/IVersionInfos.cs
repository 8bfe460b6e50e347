namespace Lanbevel.Communication.Common.DataTypes
{
    /// <summary>
    /// Version information of a device
    /// </summary>
    public interface IVersionInfos
    {
        /// <summary>
        /// Version information of the main device (station or intercom server)
        /// </summary>
        IVersionInfo VersionMainDevice { get; }

        /// <summary>
        /// Version of the sub device; the main device and the IP box have their own fields.
        /// </summary>
        IVersionInfo VersionSubDevice { get; }

        /// <summary>
        /// Version information of the IP box (plugged into a 158E8A or a TEL card)
        /// </summary>
        IVersionInfo VersionIPBox { get; }
    }
}
