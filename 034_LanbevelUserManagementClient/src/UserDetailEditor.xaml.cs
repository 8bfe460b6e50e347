/*
 * Code-behind for a WPF page that lists users, adds and removes them through two routed commands,
 * and validates the name and password fields. Users come from the AllUsers collection of the
 * InternalUserManagementEditorSettings found in DataContext. Adding or removing changes both that
 * collection and the XpoUser, raises UserAddded or UserRemoved, and then refreshes listBox1's
 * ItemsSource binding. Passwords are entered twice. Leaving the first field moves focus to the
 * retype field. The bound password is written only when the retype validation finds both entries
 * equal, and leaving the retype field with a mismatch clears both.
 */
namespace Lanbevel.UserManagement.Client
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using Lanbevel.MultiLanguage;
    using Lanbevel.UserManagement.DAO;
    using Lanbevel.Utils.Data.Xpo;
    using Lanbevel.Utils.ExtensionMethods;
    using Lanbevel.Utils.Wpf;
    using Lanbevel.Utils.Wpf.ExtensionMethods;
    using DevExpress.Xpf.Editors;
    using log4net;

    /// <summary>
    /// Interaction logic for UserDetailEditor.xaml
    /// </summary>
    public partial class UserDetailEditor
    {
        #region Fields

        public static readonly RoutedUICommand AddUser = new RoutedUICommand("Add", "AddUser", typeof(UserDetailEditor));
        public static readonly RoutedUICommand RemoveUser = new RoutedUICommand("Remove", "RemoveUser", typeof(UserDetailEditor));
        /// <summary>
        /// Backing field for LanguageNameToCultureConverter. It stays null until the property is
        /// first read.
        /// </summary>
        private static IValueConverter languageNameToCultureConverter;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UserDetailEditor" /> class.
        /// </summary>
        public UserDetailEditor(IServiceDependencies services, ILog logger)
            : base(services, logger)
        {
            Name = "userDetailEditor";
            InitializeComponent();
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Forwards subscriptions to the private UserAddedInternal event, which OnUserAdded raises.
        /// </summary>
        public event EventHandler<UserAddedEventArgs> UserAddded
        {
            add
            {
                UserAddedInternal += value;
            }

            remove
            {
                UserAddedInternal -= value;
            }
        }

        /// <summary>
        /// Forwards subscriptions to UserRemovedInternal, which OnUserRemoved raises.
        /// </summary>
        public event EventHandler<UserRemovedEventArgs> UserRemoved
        {
            add
            {
                UserRemovedInternal += value;
            }

            remove
            {
                UserRemovedInternal -= value;
            }
        }

        #endregion

        #region Events

        private event EventHandler<UserAddedEventArgs> UserAddedInternal;

        private event EventHandler<UserRemovedEventArgs> UserRemovedInternal;

        #endregion

        #region Public Properties

        /// <summary>
        /// Builds the converter on first access and then returns that one instance to every editor.
        /// </summary>
        public static IValueConverter LanguageNameToCultureConverter
        {
            get
            {
                if (languageNameToCultureConverter == null)
                {
                    languageNameToCultureConverter = new LanguageNameToCultureConverterImpl();
                }

                return languageNameToCultureConverter;
            }
        }

        /// <summary>
        /// Rebuilt on every read, so it follows MultiLang.AvailableCultures but always leaves out
        /// the invariant culture.
        /// </summary>
        public static IList<System.Globalization.CultureInfo> UsableCultures => MultiLang.AvailableCultures.Where(x => x != CultureInfo.InvariantCulture).ToList();

        #endregion

        #region Properties

        /// <summary>
        /// Null when DataContext is not an InternalUserManagementEditorSettings.
        /// </summary>
        public XpoUser ActiveUser => (DataContext as InternalUserManagementEditorSettings)?.ActiveUser;

        public bool UseActiveDirectory => InternalUserManagementEditorSettings.FromSettings(DataContext, settings => settings.UserManagementEditorSettings.UseActiveDirectory);

        /// <summary>
        /// Accepts only XpoUser objects that are not marked deleted. Any other object, including
        /// null, is rejected.
        /// </summary>
        public Predicate<object> UserFilterWithActiveDirectory => obj =>
        {
            var user = obj as XpoUser;
            return user != null && !user.IsDeleted;
        };

        /// <summary>
        /// Builds on the filter above and also hides Active Directory users unless
        /// UseActiveDirectory is on. The first check rejects non-users before user is dereferenced.
        /// </summary>
        public Predicate<object> UserFilterWithoutActiveDirectory => obj =>
        {
            var user = obj as XpoUser;
            return UserFilterWithActiveDirectory(obj) && (UseActiveDirectory || user.AuthorizationSystemType != AuthorizationSystemType.ActiveDirectory);
        };

        protected override int OrderInternal => 0;

        protected override NavigationBarTarget TargetInternal => NavigationBarTarget.User;

        protected override string MultilangKeyInternal => "Lanbevel_UserManagment_Global_General";

        protected override string NavBarUidInternal => "Lanbevel_UserManagment_Editor_NavBar_UserSection_GeneralItem_Header";

        private bool ShowIcon => InternalUserManagementEditorSettings.FromSettings(DataContext, settings => settings.ShowIcon);
        private IServiceDependencies Services => (IServiceDependencies)base.Services;

        #endregion

        #region Event Handling Methods

        /// <summary>
        /// Reads the raw text from the inner PasswordBox when the editor has one, otherwise the
        /// display text. The result is valid only if both entries match and the encrypted form of
        /// txtPassword.Text is non-empty and strictly shorter than FieldSizes.UserPasswordLength.
        /// </summary>
        protected override bool ValidateInternal()
        {
            var passwordBox = txtPassword.EditCore as PasswordBox;
            var password = passwordBox != null ? passwordBox.Password : txtPassword.DisplayText;
            var retypePasswordBox = txtRetypePassword.EditCore as PasswordBox;
            var retypePassword = retypePasswordBox != null ? retypePasswordBox.Password : txtRetypePassword.DisplayText;
            
            var valid = password == retypePassword;

            if (valid)
            {
                var encryptedPassword = (string)new EncryptionConverter().ConvertToStorageType(txtPassword.Text);
                valid = !string.IsNullOrEmpty(encryptedPassword) && encryptedPassword.Length < FieldSizes.UserPasswordLength;
            }

            return valid;
        }

        protected virtual void OnUserAdded(UserAddedEventArgs userAddedEventArgs)
        {
            UserAddedInternal?.Invoke(this, userAddedEventArgs);
        }

        protected virtual void OnUserRemoved(UserRemovedEventArgs userRemovedEventArgs)
        {
            UserRemovedInternal?.Invoke(this, userRemovedEventArgs);
        }

        private void AddUserCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Adding is always allowed. Marking the event handled stops further routing.
            e.CanExecute = true;
            e.Handled = true;
        }

        private void AddUserExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The list is fetched through the settings in DataContext so that the new user lands
            // in the same collection the page shows.
            var allUsers = InternalUserManagementEditorSettings.FromSettings(DataContext, settings => settings.AllUsers);
            var allFilteredUsers = allUsers.OfType<XpoUser>();
            // The candidate name uses the current user count. With three users it starts as
            // "User3" and is then passed through CalculateCopyOf together with the existing names,
            // that count and the pattern ^(User)([0-9]*)$. The language is the two-letter code of
            // the current MultiLang culture.
            var newUser = new XpoUser(Session) { Name = string.Format(CultureInfo.CurrentCulture, "User{0}", allFilteredUsers.Count()).CalculateCopyOf(allFilteredUsers.Select(x => x.Name), allFilteredUsers.Count(), "^(User)([0-9]*)$", "{0}{1}", StringComparison.OrdinalIgnoreCase), Language = MultiLang.Culture.TwoLetterISOLanguageName };
            // Saved before it is added to the collection and announced, so subscribers receive a
            // stored user.
            newUser.Save();
            allUsers.Add(newUser);

            OnUserAdded(new UserAddedEventArgs(newUser));

            // Refreshes the ItemsSource binding so the new entry appears before it is selected and
            // the name field gets focus.
            listBox1.UpdateBindingTarget(ItemsControl.ItemsSourceProperty);
            listBox1.SelectedItem = newUser;
            txtName.Focus();

            e.Handled = true;
        }

        private void PastePreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disables paste for the elements this handler covers and stops the command from
            // routing to any other handler.
            e.ContinueRouting = e.CanExecute = false;
            e.Handled = true;
        }

        private void RemoveUserCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var currentUser = listBox1.SelectedItem as XpoUser;
            // A user can be removed only if selected and editable, not named "Master" in any
            // casing, and not the same Id as ActiveUser. When ActiveUser is null, the last
            // condition does not restrict removal.
            e.CanExecute = currentUser != null && currentUser.IsEditable && !string.Equals(currentUser.Name, "Master", StringComparison.OrdinalIgnoreCase) && (ActiveUser == null || currentUser.Id != ActiveUser.Id);
            e.Handled = true;
        }

        private void RemoveUserExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var currentUser = listBox1.SelectedItem as XpoUser;
            if (currentUser == null)
            {
                return;
            }

            var confirmText = MultiLang.Text("Lanbevel_UserManagment_UserDetailEditor_ConfirmDeleteUser", currentUser.Name);
            var title = MultiLang.Text("Lanbevel_UserManagment_Global_UserManagenement");
            // The dialog's default result is No, so a confirmation must be chosen explicitly.
            var result = CustomMessageBox.ShowDialog(confirmText, title, MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.No, true, null, true, CustomMessageBoxId.Question);

            if (result == MessageBoxResult.Yes)
            {
                // The Id is captured into the event args before the user is taken out of the
                // collection and deleted.
                var userRemovedEventArgs = new UserRemovedEventArgs(currentUser.Id);
                InternalUserManagementEditorSettings.FromSettings(DataContext, settings => settings.AllUsers).Remove(currentUser);
                currentUser.Delete();
                OnUserRemoved(userRemovedEventArgs);
                listBox1.UpdateBindingTarget(ItemsControl.ItemsSourceProperty);
            }

            e.Handled = true;
        }

        private void TxtNameValidate(object sender, ValidationEventArgs e)
        {
            // The name starts out invalid and becomes valid only after the duplicate check runs.
            e.IsValid = false;

            if (string.IsNullOrEmpty(e.Value as string))
            {
                e.ErrorContent = MultiLang.Text("DAO_EmptyPropertyValueMessage", CultureInfo.CurrentCulture, MultiLang.Text("DAO_User", CultureInfo.CurrentCulture), MultiLang.Text("DAO_Name", CultureInfo.CurrentCulture));
                e.Handled = true;
                return;
            }

            var collectionView = listBox1.ItemsSource as ListCollectionView;
            var duplicateActiveDirectoryName = false;
            if (collectionView != null)
            {
                // A duplicate is any non-deleted user other than the selected one whose name
                // matches case-insensitively. For example, entering "admin" while another user is
                // named "Admin" fails.
                var duplicateUsers = collectionView.SourceCollection.OfType<XpoUser>().Where(x => !x.IsDeleted).Where(x => x != listBox1.SelectedValue).Where(x => string.Equals(x.Name, e.Value as string, StringComparison.OrdinalIgnoreCase)).ToList();
                e.IsValid = !duplicateUsers.Any();

                if (!e.IsValid)
                {
                    // Chooses the Active Directory duplicate message when Active Directory is off
                    // and some clashing user is not of type ComWIN. Users of that kind are hidden
                    // from the list by UserFilterWithoutActiveDirectory.
                    duplicateActiveDirectoryName = !UseActiveDirectory && duplicateUsers.Any(user => user.AuthorizationSystemType != AuthorizationSystemType.ComWIN);
                }
            }

            e.Handled = true;
            if (!e.IsValid)
            {
                e.ErrorContent = MultiLang.Text(duplicateActiveDirectoryName ? "Lanbevel_UserManagment_DuplicateActiveDirectoryPropertyValueMessage" : "DAO_DuplicatePropertyValueMessage", CultureInfo.CurrentCulture, MultiLang.Text("DAO_User", CultureInfo.CurrentCulture), MultiLang.Text("DAO_Name", CultureInfo.CurrentCulture));
            }
        }

        private void TxtPasswordLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Does nothing when focus is already moving into the retype box, so the two fields do
            // not fight over focus.
            if (txtRetypePassword.EditCore != e.NewFocus)
            {
                // Redirects focus only after a non-empty password that shows no validation error,
                // which forces the user to confirm it.
                if (!string.IsNullOrEmpty(txtPassword.Text) && (txtPassword.ValidationError == null || txtPassword.ValidationError.ErrorType == DevExpress.XtraEditors.DXErrorProvider.ErrorType.None))
                {
                    txtRetypePassword.Focus();
                    e.Handled = true;
                }
            }
        }

        private void TxtPasswordPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                var currentSettingsUser = txtPassword.DataContext as XpoUser;
                // Escape restores the bound password only when the typed text differs from the
                // stored one. Otherwise the key continues to its normal handling.
                if (currentSettingsUser != null && txtPassword.Text != currentSettingsUser.Password)
                {
                    txtPassword.UpdateBindingTarget(PasswordBoxEdit.PasswordProperty);
                    e.Handled = true;
                }
            }
        }

        private void TxtPasswordValidate(object sender, ValidationEventArgs e)
        {
            // A null value is invalid but gets no message.
            if (e.Value == null)
            {
                e.Handled = true;
                e.IsValid = false;
                return;
            }

            var encryptedPassword = (string)new EncryptionConverter().ConvertToStorageType(e.Value);

            // Rejects a value whose encrypted form is empty or longer than the storage field.
            if (string.IsNullOrEmpty(encryptedPassword) || encryptedPassword.Length > FieldSizes.UserPasswordLength)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = MultiLang.Text("Lanbevel_UserManagment_ChangePassword_PasswordNotValid");
                // Asks WPF to re-query command CanExecute states after a rejected password.
                CommandManager.InvalidateRequerySuggested();
            }
            else
            {
                e.IsValid = true;
            }

            e.Handled = true;
        }

        private void TxtRetypePasswordLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Reacts only when the entries differ and focus is leaving both password boxes. Moving
            // between the two boxes never clears them.
            if (!string.Equals(txtPassword.DisplayText, txtRetypePassword.DisplayText, StringComparison.Ordinal) && e.NewFocus != txtPassword.EditCore && e.NewFocus != txtRetypePassword.EditCore)
            {
                // reset content of edits
                txtRetypePassword.Text = string.Empty;
                txtPassword.Text = string.Empty;
                CustomMessageBox.ShowDialog(MultiLang.Text("Lanbevel_UserManagment_UserDetailEditor_PasswortDontMatch"), MultiLang.Text("Lanbevel_UserManagment_Global_UserManagenement"), MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None, true, null, true, CustomMessageBoxId.Error);
                // Focus goes to the inner edit control of the password field so that entry
                // restarts there.
                txtPassword.EditCore.Focus();
            }

            e.Handled = true;
        }

        private void TxtRetypePasswordValidate(object sender, ValidationEventArgs e)
        {
            // Uses an ordinal comparison, so "Abc" and "abc" do not match.
            e.IsValid = string.Equals(txtPassword.Password, e.Value as string, StringComparison.Ordinal);

            if (e.IsValid)
            {
                // The typed password reaches the bound XpoUser only at this point, after the
                // retype check confirms it.
                txtPassword.UpdateBindingSource(PasswordBoxEdit.PasswordProperty);
            }
            else
            {
                e.ErrorContent = MultiLang.Text("Lanbevel_UserManagment_ChangePassword_PasswordsDontMatch");
            }

            e.Handled = true;
        }

        private void UserDetailEditorIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Refreshes the binding on each show so the list picks up changes made while the page
            // was hidden.
            if (IsVisible)
            {
                listBox1.UpdateBindingTarget(ItemsControl.ItemsSourceProperty);
            }
        }
        #endregion

        #region Nested Types

        /// <summary>
        /// Maps a stored two-letter language code to one of the MultiLang cultures, and ConvertBack
        /// turns a culture into its code. When there is no match, or the lookup throws, Convert
        /// falls back to the current MultiLang.Culture.
        /// </summary>
        private class LanguageNameToCultureConverterImpl : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                try
                {
                    return MultiLang.AvailableCultures.FirstOrDefault(c => string.Equals(c.TwoLetterISOLanguageName, value as string, StringComparison.OrdinalIgnoreCase)) ?? MultiLang.Culture;
                }
                catch
                {
                    return MultiLang.Culture;
                }
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return (value as CultureInfo).TwoLetterISOLanguageName;
            }
        }

        #endregion
    }
}
