using Lanbevel.Communication.Common.DataTypes;
using System.Runtime.InteropServices;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// COM-visible interface with a fixed Guid; changing the Guid or member layout breaks scripting
  /// clients. ExecuteShowAccountManagement is for internal use even though it is exposed through
  /// COM. Both dialog methods return 0 for DialogResult.None and 1 for any other result, so the
  /// caller cannot tell OK from Cancel. Roles and groups are read by index, from zero up to their
  /// counts minus one, in no guaranteed order, with null for an invalid index.
  /// RemoveAllDataOfLastLogin clears the stored login, so a later silent login has no earlier
  /// credentials to use.
  /// </summary>
  [ComVisible(true), Guid("5DACB9FD-E184-48A9-BF55-0DC4305144D3")]
  public interface IUserManagement
  {
    #region methods to call
    /// <summary>
    /// Shows the modal user management window.
    /// Please note: This function is only for internal usage only. Not export for Scripting.
    /// </summary>
    /// <param name="x">The x coordinate of the window left edge location</param>
    /// <param name="y">The  y coordinate of the window top edge location</param>
    /// <param name="width">The width of the window</param>
    /// <param name="heigt">The height of the window</param>
    /// <returns>
    /// The value of the DialogResult property when a dialog is shown. When a dialog is hidden the value of the DialogResult property is ignored.
    /// 0 if the DialogResult property of the form is set to System.Windows.Forms.DialogResult.None
    /// 1 if the DialogResult property of the form is set to a valid System.Windows.Forms.DialogResult value
    /// </returns>
    int ExecuteShowAccountManagement(int x, int y, int width, int heigt);
    /// <summary>
    /// Show a Login dialog and wait for the user to enter the correct credentials.
    /// </summary>
    /// <param name="attemptToSilentLogin">If set to TRUE a silent login with the last credentials is entered; otherwise the dialog will be displayed.</param>
    /// <returns>
    /// The value of the DialogResult property when a dialog is shown. When a dialog is hidden the value of the DialogResult property is ignored.
    /// 0 if the DialogResult property of the form is set to System.Windows.Forms.DialogResult.None
    /// 1 if the DialogResult property of the form is set to a valid System.Windows.Forms.DialogResult value
    /// </returns>
    int ExecuteShowLogonUser(bool attemptToSilentLogin);
    /// <summary>
    /// Removes the role(s) of the last logged-in user.
    /// </summary>
    void RemoveAllDataOfLastLogin();
    #endregion

    #region methods with user or group informations
    /// <summary>
    /// Returns the name of the user which uses the role.
    /// </summary>
    string UserName { get; }
    /// <summary>
    /// Returns the description of the user.
    /// The description is delivered in the translated language.
    /// </summary>
    string UserDescription { get; }
    /// <summary>
    /// Returns the number of roles that the user belongs to.
    /// </summary>
    int CountOfRoles { get; }
    /// <summary>
    /// Returns the number of groups that the user belongs to.
    /// </summary>
    int CountOfGroups { get; }
    /// <summary>
    /// Returns a role at the specific index position.
    /// No assumptions can be taken over the order.
    /// </summary>
    /// <param name="index">index of role. index must be greater than or equal too zero and less than CountOfRoles.</param>
    /// <returns>Role instance at the spcific index position.
    /// this method returns null if index is invalid.</returns>
    IRole GetRoleAt(int index);
    /// <summary>
    /// Returns a group at the specific index position.
    /// No assumptions can be taken over the order.
    /// </summary>
    /// <param name="index">index of role. index must be greater than or equal too zero and less than CountOfGroups.</param>
    /// <returns>Groups instance at the spcific index position.
    /// this method returns null if index is invalid.</returns>
    IGroup GetGroupAt(int index);
    #endregion
  }
}
