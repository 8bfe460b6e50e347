using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// This interface containes all methods of CommunicationCCT, sna well.
  /// </summary>
  public interface ISettingsCCT
  {
    #region Version Referenz
    /// <summary>
    /// Returns the version of CCT.
    /// </summary>
    IVersionInfo CCTVersion { get; }

    #endregion

    #region Properties
    /// <summary>
    /// Returns the global settings for SftpClient
    /// </summary>
    ISftpSettings SftpSettings { get; }
    #endregion

    #region Methods
    /// <summary>
    /// Returns the WinApp folder of the installation of the CCT
    /// All application which are running under the specific
    /// Windows login platform can use this data.
    /// </summary>
    /// <returns>The folder as string. If the folder does not exist it will be created including all parents.</returns>
    string GetCommonAppDataFolder();
    /// <summary>
    /// Returns the WinApp folder of the installation of CCT.
    /// All application which are running under the specific
    /// Windows login platform and the same user, can use this data.
    /// </summary>
    /// <returns>The folder as string. If the folder does not exist it will be created including all parents.</returns>
    string GetLocalAppDataFolder();

    /// <summary>
    /// To delegate the request of an interface transparent to the next layer.
    /// </summary>
    /// <param name="interfaceType">the type of the requested interface.</param>
    /// <returns>the request of the interface or null if this interface is not supported.</returns>
    object GetTypeOfInterface(System.Type interfaceType);
    #endregion

  }
}
