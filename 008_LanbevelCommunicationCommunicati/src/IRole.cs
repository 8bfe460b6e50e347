using Lanbevel.Communication.Common.DataTypes;
using System;
using System.Runtime.InteropServices;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// COM-visible interface; the fixed Guid identifies it to COM clients and scripts, so changing it
  /// or reordering members breaks existing callers. Permissions are read by index from zero to
  /// CountOfPermissions minus one, with null for an out-of-range index.
  /// </summary>
  [ComVisible(true), Guid("76CB4576-B190-48F7-A97C-91922950F8C2")]
  public interface IRole
  {
    #region basic overview
    /// <summary>
    /// Returns the name of the role as unqiue string.
    /// </summary>
    string Name { get; }
    /// <summary>
    /// Returns the description of the role.
    /// The description is delivered in the translated language.
    /// </summary>
    string Description { get; }
    /// <summary>
    /// Returns the number of permissions that are participating in this role.
    /// </summary>
    int CountOfPermissions { get; }
    #endregion

    #region methods for principals
    /// <summary>
    /// Returns a permission at the specific index position.
    /// No assumptions can be taken over the order.
    /// </summary>
    /// <param name="index">index of permission. index must be greater than or equal too zero and less than CountOfPermissions.</param>
    /// <returns>permission instance at the spcific index position.
    /// this method returns null if index is invalid.</returns>
    IPermission GetPermissionAt(int index);

    #endregion
  }
}
