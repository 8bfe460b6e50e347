/*
 * Holds three version objects, for the main device, the sub device and the IP box, with no logic
 * of its own.
 */
namespace Lanbevel.Communication.Common.DataTypes
{
    public class VersionInfos : IVersionInfos
    {
        #region IVersionInfos Members

        public IVersionInfo VersionMainDevice { get; set; }

        public IVersionInfo VersionSubDevice { get; set; }

        public IVersionInfo VersionIPBox { get; set; }

        #endregion
    }
}
