namespace Lanbevel.UserManagement.Client
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Windows;

  using Lanbevel.MultiLanguage;
  using Lanbevel.Utils.Misc;

  /// <summary>Settings for settings dialog.</summary>
  public class CredentialsDialogSettings : NotifyPropertyBase
  {
    /// <summary>refers to the default system user name.
    /// Easiest way to get user account name under windows security. No impact to code behind.</summary>
    public static string ActiveDirectoryUserName
    {
      get
      {
        // Environment.UserName is the account running the process, with no domain part.
        return Environment.UserName;
      }
    }

    /// <summary>Refers to underlying field which handles this feature (admin mode).</summary>
    private bool adminMode;

    /// <summary>Refers to underlying auto login indicator.</summary>
    private bool autoLogon;

    /// <summary>Refers to underlyig automatical login duration.</summary>
    private Duration autoLogonTimeout = new Duration(TimeSpan.FromSeconds(5));

    /// <summary>Refers to underlying closing indicator.</summary>
    private bool closeOnOk;

    /// <summary>Refers to the underlying display text.</summary>
    private string displayText = ApplicationHelper.ProductDisplayName;

    /// <summary>Refers to underlying enable auto login indicator.</summary>
    private bool enableAutoLogon;

    /// <summary>refers to enable close state of window field.
    /// set to true, window close can be triggered.
    /// set to false, window cannot be closed.
    /// <remarks>This flag can be set by another SSO service to disable the credential dialog.</remarks></summary>
    private bool enableClose = true;

    /// <summary>Refers to underlying hint field feature indicator.</summary>
    private bool enableHintText;

    /// <summary>flag for SSO enable</summary>
    private bool enableUseSingleSignOn;

    /// <summary>Refers to underlying hint text.</summary>
    private string hintText;

    /// <summary>Refers to underlying license condititons possibilitiy.</summary>
    private LicenseHint licenseHint;

    /// <summary>Refers to null string content for unfilled passwords.</summary>
    private string nullPassword = string.Empty;

    /// <summary>Refers to underlying password.</summary>
    private string password;

    /// <summary>Refers to underlying indicator which controls whether we use the combobox or the textbox for username.</summary>
    private bool useComboBox;

    /// <summary>Refers to underlying field which handles this feature (single sign on mode).</summary>
    private bool useSingleSignOn;

    /// <summary>Refers to underlying user name.</summary>
    private string userName;

    /// <summary>Refers to underlying user names.</summary>
    private IList<string> userNames;

    /// <summary>Gets or sets a value indicating whether [admin mode].</summary>
    /// <value><c>true</c> if [admin mode]; otherwise, <c>false</c>.</value>
    public bool AdminMode
    {
      get
      {
        return adminMode;
      }

      set
      {
        // IsUserEnabled, UserName, ComboBoxVisibility and TextBoxVisibility are derived from
        // AdminMode, so they are raised here.
        SetPropertyValue(ref adminMode, value, "AdminMode", "IsUserEnabled", "UserName", "ComboBoxVisibility", "TextBoxVisibility");
      }
    }

    /// <summary>Indicates wheather automatical login is enabled.</summary>
    public bool AutoLogon
    {
      get
      {
        return autoLogon;
      }

      set
      {
        SetPropertyValue(ref autoLogon, value, "AutoLogon");
      }
    }

    /// <summary>Gets or sets auto logon timeout.</summary>
    // ReSharper restore UnusedMember.Global
    public Duration AutoLogonTimeout
    {
      get
      {
        return autoLogonTimeout;
      }

      set
      {
        // The dialog's animation has a fixed duration and does not read this value.
        SetPropertyValue(ref autoLogonTimeout, value, "AutoLogonTimeout");
      }
    }

    /// <summary>Gets or sets whether credentials dialog should close when OK is pressed.</summary>
    public bool CloseOnOk
    {
      get
      {
        return closeOnOk;
      }

      set
      {
        SetPropertyValue(ref closeOnOk, value, "CloseOnOk");
      }
    }

    /// <summary>Gets the visibility for user name comboboxes.</summary>
    public Visibility ComboBoxVisibility
    {
      get
      {
        // Hidden rather than Collapsed keeps the combo box's layout space, since it shares a cell
        // with the text box.
        if (!UseComboBox || AdminMode || UseSingleSignOn)
        {
          return Visibility.Hidden;
        }

        return Visibility.Visible;
      }
    }

    /// <summary>Gets or sets the text which gets displayed on the circle surface.</summary>
    public string DisplayText
    {
      get
      {
        return displayText;
      }

      set
      {
        SetPropertyValue(ref displayText, value, "DisplayText");
      }
    }

    /// <summary>Gets or sets a  bool value indicating whether [enable auto login].</summary>
    public bool EnableAutoLogon
    {
      get
      {
        return enableAutoLogon;
      }

      set
      {
        SetPropertyValue(ref enableAutoLogon, value, "EnableAutoLogon");
      }
    }

    /// <summary>refers to underlying close property.</summary>
    public bool EnableClose
    {
      get
      {
        return enableClose;
      }

      set
      {
        SetPropertyValue(ref enableClose, value, "EnableClose");
      }
    }

    /// <summary>Enables the license hints.</summary>
    /// <value><c>true</c> if [enable hint text]; otherwise, <c>false</c>.</value>
    public bool EnableHintText
    {
      get
      {
        return enableHintText;
      }

      set
      {
        SetPropertyValue(ref enableHintText, value, "EnableHintText");
      }
    }

    /// <summary>Gets the password enable status.</summary>
    /// <value><c>true</c> if [enable password]; otherwise, <c>false</c>.</value>
    public bool EnablePassword
    {
      get
      {
        return !UseSingleSignOn;
      }
    }

    /// <summary>Refers to the enable SSO property for UI.</summary>
    public bool EnableUseSingleSignOn
    {
      get
      {
        return enableUseSingleSignOn;
      }

      set
      {
        SetPropertyValue(ref enableUseSingleSignOn, value, "EnableUseSingleSignOn");
      }
    }

    /// <summary>Gets or sets the hint text.</summary>
    /// <value>The hint text.</value>
    public string HintText
    {
      get
      {
        return hintText;
      }

      set
      {
        SetPropertyValue(ref hintText, value, "HintText");
      }
    }

    /// <summary>Gets the user name enable status.</summary>
    /// <value><c>true</c> if [enable user]; otherwise, <c>false</c>.</value>
    public bool IsUserEnabled
    {
      get
      {
        return !AdminMode && !UseSingleSignOn;
      }
    }

    /// <summary>Gets or sets the license hint.</summary>
    /// <value>The license hint.</value>
    public LicenseHint LicenseHint
    {
      get
      {
        return licenseHint;
      }

      set
      {
        SetPropertyValue(ref licenseHint, value, "LicenseHint");
      }
    }

    /// <summary>Gets or sets the null pasword style.</summary>
    public string NullPassword
    {
      get
      {
        return nullPassword;
      }

      set
      {
        // Raises Password, not NullPassword, because the Password getter falls back to this value.
        SetPropertyValue(ref nullPassword, value, "Password");
      }
    }

    /// <summary>Gets or sets the password.</summary>
    public string Password
    {
      get
      {
        // A null password never reaches bindings; they get NullPassword, which is empty by
        // default.
        return password ?? NullPassword;
      }

      set
      {
        SetPropertyValue(ref password, value, "Password");
      }
    }

    /// <summary>Gets the visibility for user name textboxes.</summary>
    // ReSharper disable once InconsistentNaming
    public Visibility TextBoxVisibility
    {
      get
      {
        if (UseComboBox && !AdminMode && !UseSingleSignOn)
        {
          return Visibility.Collapsed;
        }

        return Visibility.Visible;
      }
    }

    /// <summary>Gets or sets wheather to use combobox.</summary>
    // ReSharper disable once InconsistentNaming
    public bool UseComboBox
    {
      get
      {
        return useComboBox;
      }

      set
      {
        SetPropertyValue(ref useComboBox, value, "UseComboBox", "TextBoxVisibility", "ComboBoxVisibility");
      }
    }

    /// <summary>Refers to the single sign on property for the UI controls.</summary>
    public bool UseSingleSignOn
    {
      get
      {
        return useSingleSignOn;
      }

      set
      {
        // Entering SSO clears the typed password before the change is raised, so the empty value
        // is what shows when the box is disabled.
        if (value)
        {
          Password = null;
        }

        // Every derived property that depends on UseSingleSignOn is listed, so the UI refreshes in
        // one step.
        SetPropertyValue(
          ref useSingleSignOn,
          value,
          "UseSingleSignOn",
          "ComboBoxVisibility",
          "EnablePassword",
          "IsUserEnabled",
          "UserName",
          "TextBoxVisibility");
      }
    }

    /// <summary>refers to the user name of the logged user via single sign on,
    /// this is the derived value to get the correct user name.</summary>
    public string UserName
    {
      get
      {
        // Precedence is SSO first, then admin, then the stored name; the setter still stores into
        // userName even while the getter ignores it.
        if (UseSingleSignOn)
        {
          return ActiveDirectoryUserName;
        }

        if (AdminMode)
        {
          return MultiLang.Text("CredentialsDialog_AdministratorName");
        }

        return userName;
      }

      set
      {
        // UserNamesFiltered depends on UserName, so a new filtered view is raised on every change.
        SetPropertyValue(ref userName, value, "UserName", "UserNamesFiltered");
      }
    }

    /// <summary>Gets or sets the user names.</summary>
    /// <value>The user names.</value>
    public IList<string> UserNames
    {
      get
      {
        return userNames;
      }

      set
      {
        SetPropertyValue(ref userNames, value, "UserNames", "UserNamesFiltered");
      }
    }

    /// <summary>Gets the filtered user names.</summary>
    // ReSharper disable once InconsistentNaming
    public System.Windows.Data.ListCollectionView UserNamesFiltered
    {
      get
      {
        if (UserNames != null)
        {
          // Builds a fresh view on every read, with a culture-sensitive, case-sensitive prefix
          // match; an empty name shows all entries.
          return new System.Windows.Data.ListCollectionView(new BindingList<string>(UserNames)) { Filter = x => string.IsNullOrEmpty(UserName) || ((x as string)?.StartsWith(UserName) ?? false) };
        }

        return null;
      }
    }
  }
}
