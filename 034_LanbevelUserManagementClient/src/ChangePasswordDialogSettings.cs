namespace Lanbevel.UserManagement.Client
{
  using Lanbevel.Utils.Misc;

  /// <summary>The passwords typed into the change-password dialog.</summary>
  public class ChangePasswordDialogSettings : NotifyPropertyBase
  {
    private string oldPassword;

    private string newPassword;

    private string confirmNewPassword;

    /// <summary>Gets or sets the current password, to be checked against the stored one.</summary>
    public string OldPassword
    {
      get { return oldPassword; }
      set { SetPropertyValue(ref oldPassword, value, "OldPassword"); }
    }

    /// <summary>Gets or sets the new password.</summary>
    public string NewPassword
    {
      get { return newPassword; }
      set { SetPropertyValue(ref newPassword, value, "NewPassword"); }
    }

    /// <summary>Gets or sets the new password typed a second time.</summary>
    public string ConfirmNewPassword
    {
      get { return confirmNewPassword; }
      set { SetPropertyValue(ref confirmNewPassword, value, "ConfirmNewPassword"); }
    }
  }
}
