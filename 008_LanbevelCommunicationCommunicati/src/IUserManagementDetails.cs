using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// Makes CCTVersion settable so that the version can be injected after construction.
  /// </summary>
  public interface IUserManagementDetails : IUserManagement
  {
    #region Details
    /// <summary>
    /// Additional functionality to know the version of CommunicationCCT.
    /// </summary>
    IVersionInfo CCTVersion { get; set; }
    #endregion
  }
}
