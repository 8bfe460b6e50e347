namespace Lanbevel.UserManagement.Client
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Data;
  using System.Windows.Input;

  using Lanbevel.MultiLanguage;

  using DevExpress.Xpf.Core;

  using log4net;

  /// <summary>Implements a grouping dialog for cmp login</summary>
  public partial class CredentialsDialog : DXWindow
  {
    /// <summary>Refers to the animation which simulates automatical login</summary>
    public static readonly string AutoLogonAnimationKey = "AutoLogonAnimation";

    /// <summary>Dependency property.</summary>
    public static readonly DependencyProperty SettingsProperty = DependencyProperty.Register(
      "Settings", typeof(CredentialsDialogSettings), typeof(CredentialsDialog), new UIPropertyMetadata(new CredentialsDialogSettings()));

    // ReSharper disable once InconsistentNaming
    private static readonly ILog Logger = LogManager.GetLogger(typeof(CredentialsDialog));

    // ReSharper restore InconsistentNaming
    private static IMultiValueConverter autoLogonToVisibilityConverter;

    // ReSharper disable once InconsistentNaming
    private static IMultiValueConverter hintOptionsToVisibilityConverter;

    // ReSharper disable once InconsistentNaming
    private static IValueConverter licenseHintToStringConverter;

    // ReSharper disable once InconsistentNaming
    private static IValueConverter listToSortedListConverter;

    /// <summary>
    /// Set by any key press or mouse press anywhere in the window, cleared on each restart; checked
    /// when the animation completes so an interrupted countdown never signs in.
    /// </summary>
    private bool autoLogonAborted;

    /// <summary>Initializes a new instance of the <see cref="CredentialsDialog" /> class.</summary>
    public CredentialsDialog()
    {
      // Settings defaults to one CredentialsDialogSettings instance shared through the property
      // metadata, so every dialog that is not given its own Settings shares the same object.
      InitializeComponent();
    }

    /// <summary>Occurs when ok button is clicked.</summary>
    public event EventHandler<EventArgs> OkButtonClick;

    /// <summary>Auto login dialog animation converter.</summary>
    public static IMultiValueConverter AutoLogonToVisibilityConverter
    {
      get
      {
        // Converters are created lazily and cached, so XAML x:Static references always get the
        // same instance.
        return autoLogonToVisibilityConverter ?? (autoLogonToVisibilityConverter = new AutoLogonToVisibilityConverterImpl());
      }
    }

    /// <summary>Groups the information to extend the expander header.</summary>
    /// <remarks>Used for extra format information display if the expander header is collapsed.</remarks>
    public static IMultiValueConverter HintOptionsToVisibilityConverter
    {
      get
      {
        return hintOptionsToVisibilityConverter ?? (hintOptionsToVisibilityConverter = new HintOptionsToVisibilityConverterImpl());
      }
    }

    // ReSharper restore InconsistentNaming
    /// <summary>Converters a license hint to string.</summary>
    // ReSharper disable InconsistentNaming
    public static IValueConverter LicenseHintToStringConverter
    {
      get
      {
        return licenseHintToStringConverter ?? (licenseHintToStringConverter = new LicenseHintToStringConverterImpl());
      }
    }

    /// <summary>Converters a List to a sorted List.</summary>
    public static IValueConverter ListToSortedListConverter
    {
      get
      {
        return listToSortedListConverter ?? (listToSortedListConverter = new ListToSortedListConverterImpl());
      }
    }

    /// <summary>Gets or sets the settings.</summary>
    /// <value>The settings.</value>
    public CredentialsDialogSettings Settings
    {
      get
      {
        return (CredentialsDialogSettings)GetValue(SettingsProperty);
      }

      set
      {
        SetValue(SettingsProperty, value);
      }
    }

    #region Methods

    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
      base.OnClosing(e);

      // The base handlers run first, but EnableClose has the last word, so a closing request is
      // cancelled whenever EnableClose is false, including the Close call made by OK.
      e.Cancel = !Settings.EnableClose;
    }

    /// <summary>Raises the ok button click event.</summary>
    /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
    protected virtual void OnOkButtonClick(EventArgs e)
    {
      try
      {
        // Subscriber exceptions are logged and swallowed so a failing handler cannot break the
        // dialog or the auto logon path.
        if (OkButtonClick != null)
        {
          OkButtonClick(this, e);
        }
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in CredentialsDialog.OnOkButtonClick", ex);
      }
    }

    // ReSharper restore InconsistentNaming
    /// <summary>Handles the Checked event of the AutoLogon control.</summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
    private void AutoLogonChecked(object sender, RoutedEventArgs e)
    {
      StartAutoLogon();
    }

    // ReSharper disable InconsistentNaming
    /// <summary>Handles the CanExecute event of the CloseCommand control.</summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="CanExecuteRoutedEventArgs" /> instance containing the event data.</param>
    private void CloseCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // Marking the event handled keeps the close command from routing further, so EnableClose
      // alone decides whether it can run.
      e.CanExecute = Settings.EnableClose;
      e.Handled = true;
    }

    /// <summary>Handles the Executed event of the CloseCommand control.</summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
    private void CloseCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // DialogResult only applies to a window shown with ShowDialog; on a window shown any other
      // way, setting it throws.
      DialogResult = false;
      Close();

      e.Handled = true;
    }

    /// <summary>Invoked when the window is loaded.</summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
    private void CredentialsDialogLoaded(object sender, RoutedEventArgs e)
    {
      // Called from both Loaded and the AutoLogon Checked handler; the IsLoaded check in
      // StartAutoLogon keeps a check made before loading from starting the countdown early.
      StartAutoLogon();
    }

    /// <summary>Handles the PreviewKeyDown event of the CredentialsDialog control.</summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
    private void CredentialsDialogPreviewKeyDown(object sender, KeyEventArgs e)
    {
      StopAutoLogon();
    }

    /// <summary>Handles the PreviewMouseDown event of the CredentialsDialog control.</summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
    private void CredentialsDialogPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      StopAutoLogon();
    }

    /// <summary>Handles the Completed event of the DoubleAnimation control.</summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
    private void DoubleAnimationCompleted(object sender, EventArgs e)
    {
      // Completed also fires after the animation was replaced, so all three conditions are needed:
      // the box is still checked, no input came in, and the bar really reached zero.
      if (Settings.AutoLogon && !autoLogonAborted && pbAutoLogon.Value <= 0)
      {
        OnOkButtonClick(EventArgs.Empty);
      }
    }

    /// <summary>Handles the OnOkbuttonClick event.</summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
    // ReSharper restore UnusedMember.Local
    private void OkbuttonClick(object sender, RoutedEventArgs e)
    {
      RaiseOnOkbuttonClick();
    }

    /// <summary>Selects all of password box text on keyboard focus change.</summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
    private void PasswordBoxIsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      var txtBox = sender as TextBox;

      if (txtBox == null || !txtBox.IsKeyboardFocused)
      {
        return;
      }

      txtBox.SelectAll();
    }

    /// <summary>Handles the OkbuttonClick event.</summary>
    private void RaiseOnOkbuttonClick()
    {
      // When CloseOnOk is false the dialog stays open and the password is refocused and selected,
      // so a failed attempt can be retyped at once.
      if (Settings.CloseOnOk)
      {
        DialogResult = true;
        Close();
      }

      // Subscribers are raised after Close, so with CloseOnOk set they see the window already
      // closed and DialogResult already true.
      OnOkButtonClick(EventArgs.Empty);

      pwdPassword.Focus();
      pwdPassword.SelectAll();
    }

    /// <summary>Starts the auto logon animation.</summary>
    private void StartAutoLogon()
    {
      // Both the feature flag and the user's choice must be set; otherwise nothing starts.
      if (!IsLoaded || !Settings.EnableAutoLogon || !Settings.AutoLogon)
      {
        return;
      }

      try
      {
        autoLogonAborted = false;
        // The animation counts the bar down from 100 to 0 in five seconds and holds at 0; the
        // AutoLogonTimeout setting is not read here.
        var animation = FindResource(AutoLogonAnimationKey) as System.Windows.Media.Animation.DoubleAnimation;
        // Any failure, such as a missing resource, is swallowed, so auto logon simply does not
        // start.
        pbAutoLogon.BeginAnimation(RangeBase.ValueProperty, animation);
      }
      // ReSharper disable once EmptyGeneralCatchClause
      catch
      {
      }
    }

    /// <summary>Stops the auto logon animation.</summary>
    private void StopAutoLogon()
    {
      autoLogonAborted = true;
      // Passing null removes the animation, and the bar falls back to its local value of 100,
      // which keeps it visible while AutoLogon is set.
      pbAutoLogon.BeginAnimation(RangeBase.ValueProperty, null);
    }

    /// <summary>Selects all of textbox text on keyboard focus change.</summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
    // ReSharper disable once InconsistentNaming
    private void TextBoxIsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      var txtBox = sender as TextBox;

      if (txtBox == null || !txtBox.IsKeyboardFocused)
      {
        return;
      }

      txtBox.SelectAll();
      // Unsubscribing after the first focus means only the first focus selects all text; later
      // clicks place the caret normally.
      txtBox.IsKeyboardFocusedChanged -= TextBoxIsKeyboardFocusedChanged;
    }

    /// <summary>Sets initial focus on UserNames  combobox (not when a AD user is logged in).</summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
    /// We cannot do this in settings, focus of combobox may be set to form at last.
    // ReSharper disable once InconsistentNaming
    private void UnameEditorLoaded(object sender, RoutedEventArgs e)
    {
      var cmb = sender as FrameworkElement;

      if (cmb == null)
      {
        return;
      }

      // If AD user is logged in, skip the username field and put focus in password field.
      if (((txtUserName.IsVisible && !string.IsNullOrEmpty(txtUserName.Text))
        || (cmbUserNames.IsVisible && !string.IsNullOrEmpty(cmbUserNames.EditValue as string))))
      {
        // only Active Directory user may be preselected, so we skip the username.
        pwdPassword.Focus();
        pwdPassword.SelectAll();
      }
      else
      {
        cmb.Focus();
      }

      // Each editor handles Loaded only once, so reloading the visual tree does not move focus
      // again.
      cmb.Loaded -= UnameEditorLoaded;
    }

    #endregion Methods

    #region Nested types

    private class AutoLogonToVisibilityConverterImpl : IMultiValueConverter
    {
      public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        try
        {
          // The bar is shown only while auto logon is checked and the value is above 0; bad or
          // unset inputs give Collapsed.
          return (bool)values[0] && (double)values[1] > 0 ? Visibility.Visible : Visibility.Collapsed;
        }
        catch
        {
          return Visibility.Collapsed;
        }
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
      {
        throw new NotImplementedException();
      }
    }

    // ReSharper restore MemberCanBeMadeStatic.Global
    private class HintOptionsToVisibilityConverterImpl : IMultiValueConverter
    {
      public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        // This path and the catch return false rather than a Visibility, leaving it to the binding
        // whether that converts.
        if (values == null || values.Length != 2)
        {
          return false;
        }

        // do not overfeed the GUI user.
        try
        {
          var enableHint = (bool)values[0];
          var hintText = (string)values[1];

          // The hint is hidden when it is disabled or when the text is null or empty.
          return !enableHint || string.IsNullOrEmpty(hintText) ? Visibility.Collapsed : Visibility.Visible;
        }
        catch
        {
          return false;
        }
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
      {
        throw new NotImplementedException();
      }
    }

    // ReSharper restore MemberCanBeMadeStatic.Global
    private class LicenseHintToStringConverterImpl : IValueConverter
    {
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        try
        {
          // A null value or a non-LicenseHint value fails the cast and gives null, so the block is
          // left empty.
          return new MultiLangEnumeration<LicenseHint>((LicenseHint)value).ToString();
        }
        catch
        {
          return null;
        }
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        throw new NotImplementedException();
      }
    }

    // ReSharper restore MemberCanBeMadeStatic.Global
    private class ListToSortedListConverterImpl : IValueConverter
    {
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        var list = value as System.Collections.IList;

        if (list != null)
        {
          // Sorts by each item's default comparer. A non-list value passes through unchanged, and
          // a list whose items cannot be compared throws when ToList runs.
          var result = System.Linq.Enumerable.OrderBy<object, object>(System.Linq.Enumerable.Cast<object>(list), x => x);

          return System.Linq.Enumerable.ToList(result);
        }

        return value;
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        throw new NotImplementedException();
      }
    }

    #endregion
  }
}
