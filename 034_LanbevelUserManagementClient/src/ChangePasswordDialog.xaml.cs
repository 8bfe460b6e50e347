namespace Lanbevel.UserManagement.Client
{
  using System;
  using System.Windows;

  using DevExpress.Xpf.Core;

  /// <summary>
  /// Asks for the current password and the new one twice. OK only raises OkButtonClicked: the
  /// handler checks the input and closes the dialog with a result; Cancel closes it without one.
  /// </summary>
  public partial class ChangePasswordDialog : DXWindow
  {
    /// <summary>Initializes a new instance of the <see cref="ChangePasswordDialog" /> class.</summary>
    public ChangePasswordDialog()
    {
      Settings = new ChangePasswordDialogSettings();
      InitializeComponent();
    }

    /// <summary>Occurs when the OK button is clicked.</summary>
    public event EventHandler OkButtonClicked;

    /// <summary>Gets the passwords typed into the dialog.</summary>
    public ChangePasswordDialogSettings Settings { get; }

    private void OkButtonClick(object sender, RoutedEventArgs e)
    {
      OkButtonClicked?.Invoke(this, EventArgs.Empty);
    }

    private void CancelButtonClick(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }
  }
}
