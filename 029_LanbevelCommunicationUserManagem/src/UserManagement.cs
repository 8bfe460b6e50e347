/*
 * Wraps a user-management module behind an interface whose results are integers. It shows either a
 * logon dialog or an account-management editor, then copies the signed-in user's name, groups,
 * roles and permissions into local lists that callers read through counts and index getters. Both
 * public Execute methods first run InitalizeUserManagement. On its first success it builds a WPF
 * Application, loads a fixed permission tree, finds the newest existing account database, and
 * gives the module a database callback that either creates a default user or runs the matching
 * migration. The Active Directory sync worker is stopped while a dialog is open and started again
 * after a successful logon, logoff or editor session. Auto-logon, single sign-on and sync settings
 * are read from and written back to the account-management settings store, with the stored user
 * name and password passed through StringEncryption.
 */
namespace Lanbevel.Communication.UserManagement
{
    using System.Linq;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.IO;
    using global::System.Reflection;
    using global::System.Windows;
    using Lanbevel.Communication.CommunicationCCT;
    using Lanbevel.Communication.Common.DataTypes;
    using Lanbevel.Utils.Security.Cryptography;
    using Lanbevel.Utils.Wpf.Resources;
    using Lanbevel.Utils.Wpf.Themes;
    using Lanbevel.UserManagement.Client;
    using Lanbevel.UserManagement.Contract;
    using Lanbevel.UserManagement.DAO;
    using DevExpress.Xpf.Core;
    using DevExpress.Xpo;

    using log4net;
    using Lanbevel.Utils.Wpf;

    /// <summary>
    /// Holds one user-management module and one database wrapper for its whole life. The role and
    /// group lists are replaced on each successful copy of user data and are read through GetRoleAt
    /// and GetGroupAt.
    /// </summary>
    internal class UserManagement : IUserManagementDetails, IUserManagement
    {
        private static readonly ILog Logger = LogManager.GetLogger("AccountManagement");
        /// <summary>
        /// Both objects are created with the instance. InitalizeUserManagement initializes the
        /// wrapper first, because the module's Init is given the wrapper's DataStore.
        /// </summary>
        private readonly DataBaseWrapper dataBaseWrapper = new DataBaseWrapper();
        private readonly UserManagementModule userManagementModule = new UserManagementModule();
        /// <summary>
        /// Roots of the in-code permission tree built by LoadPermissions. It holds two top entries,
        /// the menu tree and the project tree, and is passed to every migration class.
        /// </summary>
        private readonly List<Permission> permissions = new List<Permission>();
        /// <summary>
        /// Copies of the current user's roles and groups. FillTransferObjectWithCurrentUserData
        /// fills them and RemoveAllDataOfLastLogin empties them.
        /// </summary>
        private readonly List<IRole> roles = new List<IRole>();
        private readonly List<IGroup> groups = new List<IGroup>();
        /// <summary>
        /// Built in ExecuteShowLogonUser only when no user is signed in. Logoff and the
        /// disabled-user path reuse whatever instance the last logon attempt left here.
        /// </summary>
        private CredentialsDialogSettings settings;
        /// <summary>
        /// Created once in InitalizeUserManagement. While it is null, StartSyncRunner and
        /// StopSyncRunner do nothing.
        /// </summary>
        private ActiveDirectorySyncronizationWorker syncRunner;
        /// <summary>
        /// Assigned at the start of every InitalizeUserManagement call. It is used to encrypt and
        /// decrypt the stored auto-logon user name and password.
        /// </summary>
        private byte[] encryptionKey;
        private IVersionInfo versionInfo;
        /// <summary>
        /// Guards the one-time part of InitalizeUserManagement. It is set only after the module's
        /// Init and the display-name mapping finish without an exception.
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// Set by the database detection in InitalizeUserManagement, where at most one of these
        /// becomes true. OnDatabaseInitializer reads them to choose between seeding a default user
        /// and migrating.
        /// </summary>
        private bool doUpgradeFromDBv50;
        private bool doUpgradeFromDBv51;
        private bool doUpgradeFromDBv60;
        private bool doUpgradeFromDBv61;
        private bool doUpgradeFromDBv70;
        private bool doUpgradeFromDBv71;
        /// <summary>
        /// Records which account database was found. The detection chain stops at the first hit, so
        /// at most one of these is true, and OnDatabaseInitializer picks the migration class from
        /// it.
        /// </summary>
        private bool dbv50Exists;
        private bool dbv51Exists;
        private bool dbv60Exists;
        private bool dbv61Exists;
        private bool dbv70Exists;
        private bool dbv71Exists;
        private bool dbv80Exists;
        /// <summary>
        /// Permission collection reported by whichever setup or migration ran in
        /// OnDatabaseInitializer. It stays null if none ran, and SetPermissionDisplayNames then
        /// skips it.
        /// </summary>
        private XPCollection<XpoPermission> allPermissionsInDB;
        /// <summary>
        /// Heads of permission subtrees, kept as fields so that OnDatabaseInitializer can hand
        /// single branches to the migration classes.
        /// </summary>
        private Permission permissionMenu;
        private Permission permissionMenuFile;
        private Permission permissionMenuFilePrint;
        private Permission permissionMenuIntercomServer;
        private Permission permissionMenuOption;
        private Permission permissionMenuUser;
        private Permission permissionTreeProject;
        private Permission permissionTreeISRoot;
        private Permission permissionTreeISBlocks;
        private Permission permissionTreeIPSettings;
        private Permission permissionTreeParamter;
        private Permission permissionTreeOutputs;
        private Permission permissionTreeInputs;
        private Permission permissionTreeNetwork;
        private Permission permissionTreeInterfaces;
        private Permission permissionTreeSubscriber;
        /// <summary>
        /// WPF application object created by CreateApplication; its merged resource dictionaries
        /// supply the themes and resources for the dialogs.
        /// </summary>
        private Application application;

        /// <summary>
        /// Set to true by OnDatabaseInitializer when a fresh database is seeded, or when only the
        /// default accounts exist. ExecuteShowLogonUser clears it when it finds a user already
        /// signed in.
        /// </summary>
        public bool AllowSilentLogin { get; private set; }

        /// <summary>
        /// Stored from the argument of ExecuteShowLogonUser before initialization runs, so that
        /// OnDatabaseInitializer and LoadSettingsForDefaultUserLogon can read it.
        /// ExecuteShowAccountManagement does not touch it, so it keeps its last value there.
        /// </summary>
        public bool AttemptToSilentLogin { get; private set; }

        /// <summary>
        /// Must be non-null before the first Execute call; otherwise InitalizeUserManagement logs a
        /// fatal error and returns false.
        /// </summary>
        public IVersionInfo CCTVersion
        {
            get
            {
                return this.versionInfo;
            }

            set
            {
                // The setter also copies the value into the static UserManagementUtils.CctVersion,
                // so both hold the latest assignment.
                this.versionInfo = value;
                UserManagementUtils.CctVersion = value;
            }
        }

        /// <summary>
        /// Clears only the local copies and does not call the module, so the module's signed-in
        /// user is left as it was.
        /// </summary>
        public void RemoveAllDataOfLastLogin()
        {
            this.UserName = string.Empty;
            this.UserDescription = string.Empty;

            this.roles.Clear();
            this.groups.Clear();
        }

        public string UserName { get; private set; }

        public string UserDescription { get; private set; }

        public int CountOfRoles
        {
            get
            {
                return this.roles.Count;
            }
        }

        public int CountOfGroups
        {
            get
            {
                return this.groups.Count;
            }
        }

        /// <summary>
        /// Returns null for an index at or past CountOfRoles; for example, with 2 roles, index 2
        /// gives null. A negative index passes the check and reaches the list indexer, which throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public IRole GetRoleAt(int index)
        {
            return index < this.CountOfRoles ? this.roles[index] : null;
        }

        /// <summary>
        /// Same bounds rule as GetRoleAt, applied to the group list.
        /// </summary>
        public IGroup GetGroupAt(int index)
        {
            return index < this.CountOfGroups ? this.groups[index] : null;
        }

        /// <summary>
        /// Opens the account-management editor in the given screen rectangle and returns
        /// UserManagementResult cast to int. It returns UmNotInitialized if setup fails and
        /// ExceptionOccured on any exception; otherwise it returns the result of copying the
        /// current user's data.
        /// </summary>
        public int ExecuteShowAccountManagement(int x, int y, int width, int heigt)
        {
            try
            {
                if (!this.InitalizeUserManagement())
                {
                    Logger.Error("UserManagement.ExecuteShowAccountManagement: Initializing Usermanagement failed!");
                    return Convert.ToInt32(UserManagementResult.UmNotInitialized);
                }

                // The sync worker is paused while the editor is open and restarted after the new
                // settings are written below, so any callback it makes afterwards reads the
                // updated values.
                this.StopSyncRunner();

                // Settings come back as strings. A LastSync or SyncStart value that DateTime.Parse
                // or TimeSpan.Parse rejects throws into the catch, which returns ExceptionOccured
                // before the dialog ever opens.
                string useActiveDirectoryAsString = UserManagementUtils.ReadUserManagementSettings("UseActiveDirectory");
                string syncIntervalAsString = UserManagementUtils.ReadUserManagementSettings("SyncInterval");
                string syncStartAsString = UserManagementUtils.ReadUserManagementSettings("SyncStart");

                string lastSyncAsString = UserManagementUtils.ReadUserManagementSettings("LastSync");

                // LastSync is stored in UTC. It is tagged as UTC, converted to local time and
                // turned into long-date plus long-time text. That text is parsed again further
                // down only when the module has no valid timestamp of its own.
                var dateTimeParsed = DateTime.SpecifyKind(DateTime.Parse(lastSyncAsString), DateTimeKind.Utc);
                var dateTimeInLocal = dateTimeParsed.ToLocalTime();
                lastSyncAsString = dateTimeInLocal.ToLongDateString() + " " + dateTimeInLocal.ToLongTimeString();

                ActiveDirectorySyncInterval syncInterval;
                // Enum.TryParse accepts a member name or a numeric string; anything else falls
                // back to TwentyFourHours, the same default OnSyncIntervalCallback uses.
                if (!Enum.TryParse(syncIntervalAsString, out syncInterval))
                {
                    syncInterval = ActiveDirectorySyncInterval.TwentyFourHours;
                }
                // Check first if the last synchronisation timestamp (LastSynchronizationTimeStamp) is valid
                bool isLastSyncValid = userManagementModule.LastSyncronizationTimeStamp.Year != 1;

                // The editor always gets a fixed 1200 by 600 size, while the caller's x, y, width
                // and heigt only build the Rect passed to ShowManagementDialog. A stored
                // UseActiveDirectory value other than "0", even an empty one, turns the option on.
                // An unset module timestamp has year 1, as DateTime.MinValue does, so LastSync
                // then comes from the stored setting.
                UserManagementEditorSettings uMEditorSettings = new UserManagementEditorSettings
                {
                    Height = 600,
                    Width = 1200,
                    UseActiveDirectory = useActiveDirectoryAsString != "0",
                    HideLanguageSelector = true,
                    WindowStyle = WindowStyle.ToolWindow,
                    PermissionSortOption = PermissionSortOption.CreationTime,
                    AllowPermissionSorting = true,
                    SyncInterval = syncInterval,
                    SyncTimeStart = TimeSpan.Parse(syncStartAsString),
                    LastSync = isLastSyncValid == true ? userManagementModule.LastSyncronizationTimeStamp : DateTime.Parse(lastSyncAsString)
                };

                // The sync interval and start time written next are read back from
                // uMEditorSettings after the dialog returns, so whatever values that object holds
                // then are what gets stored.
                bool res = this.userManagementModule.ShowManagementDialog(uMEditorSettings, null, new Rect(x, y, width, heigt));

                // The UseActiveDirectory flag is taken from the dialog's bool result, not from
                // uMEditorSettings, and is stored as "1" or "0". For LastSync, a module timestamp
                // of year 1 means no sync has happened, so the editor's value is stored converted
                // to UTC. Otherwise the module timestamp is stored in UTC using the "G" general
                // format.
                UserManagementUtils.WriteUserManagementSettings("UseActiveDirectory", res == false ? "0" : "1");
                UserManagementUtils.WriteUserManagementSettings("SyncInterval", uMEditorSettings.SyncInterval.ToString());
                UserManagementUtils.WriteUserManagementSettings("SyncStart", uMEditorSettings.SyncTimeStart.ToString());
                UserManagementUtils.WriteUserManagementSettings("LastSync", userManagementModule.LastSyncronizationTimeStamp.Year == 1 ? uMEditorSettings.LastSync.ToUniversalTime().ToString() : userManagementModule.LastSyncronizationTimeStamp.ToLocalTime().ToUniversalTime().ToString("G"));

                // Reached only on the success path. An exception after StopSyncRunner skips this
                // line, and the worker stays stopped until a later call starts it.
                this.StartSyncRunner();

                // Returns LoggedIn, LoggedOut, CurrentUserIsUnknown or ExceptionOccured, depending
                // on the module's current user after the editor closes.
                return this.FillTransferObjectWithCurrentUserData();
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in UserManagement.ExecuteShowAccountManagement.", exception);
                return (Convert.ToInt32(UserManagementResult.ExceptionOccured));
            }
        }

        /// <summary>
        /// Runs the logon sequence and returns UserManagementResult cast to int. When nobody is
        /// signed in, it tries a hidden logon, then the logon dialog, then a logoff; when someone
        /// is signed in, it only offers logoff. If no step succeeds, the UnknownError set here is
        /// returned.
        /// </summary>
        public int ExecuteShowLogonUser(bool attemptToSilentLogin)
        {
            int userManagementResult = Convert.ToInt32(UserManagementResult.UnknownError);

            try
            {
                // Stored before initialization because OnDatabaseInitializer, which the module's
                // Init is given, decides AllowSilentLogin from this flag.
                this.AttemptToSilentLogin = attemptToSilentLogin;

                if (!this.InitalizeUserManagement())
                {
                    Logger.Error("UserManagement.ExecuteShowLogonUser: Initializing Usermanagement failed!");
                    return (Convert.ToInt32(UserManagementResult.UmNotInitialized));
                }

                // Each successful Logon or Logoff below restarts the worker; if every attempt
                // fails, the worker stays stopped after this call.
                this.StopSyncRunner();

                if (this.userManagementModule.CurrentUser == null)
                {
                    // A fresh settings object is built for each logon attempt, starting with
                    // AutoLogon and UseSingleSignOn off and no credentials; the two loaders below
                    // may switch these on and fill in a user name and password.
                    this.settings = new CredentialsDialogSettings
                    {
                        AdminMode = false,
                        AutoLogonTimeout = new Duration(TimeSpan.FromSeconds(UserManagementCommon.AutoLogonTimeout)),
                        EnableAutoLogon = true,
                        AutoLogon = false,
                        EnableClose = true,
                        EnableHintText = true,
                        EnableUseSingleSignOn = true,
                        UseSingleSignOn = false,
                        LicenseHint = LicenseHint.None,
                        DisplayText = "CCT 800"
                    };                    

                    // Set username if its silent login
                    this.LoadSettingsForDefaultUserLogon(this.settings);
                    // Set username and password for classical autologon (if enabled)
                    this.LoadSettingsForAutoLogonAndSingleSignOn(this.settings);

                    // The loaders run in that order, so a stored auto-logon user name replaces
                    // "DefaultUser" whenever auto-logon is on and single sign-on is off. The
                    // hidden attempt is made only when the caller asked for it and
                    // OnDatabaseInitializer allowed it; if it fails, the visible dialog follows.
                    if (this.AttemptToSilentLogin && this.AllowSilentLogin)
                    {
                        // First try: Logon silent and hide the dialog
                        if (this.Logon(ref userManagementResult, true))
                        {
                            return (userManagementResult);
                        }
                    }

                    // Second try: Logon dialog -> Username, PW, autologon and logon status

                    if (this.Logon(ref userManagementResult, false))
                    {
                        return (userManagementResult);
                    }

                    // Third try: Logoff
                    if (this.Logoff(ref userManagementResult))
                    {
                        return (userManagementResult);
                    }
                }
                else
                {
                    // A user is already signed in, so silent logon is withdrawn and only logoff is
                    // offered; a successful logoff returns LoggedOut.
                    this.AllowSilentLogin = false;

                    if (this.Logoff(ref userManagementResult))
                    {
                        return (userManagementResult);
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in UserManagement.ExecuteShowLogonUser.", exception);
                return (Convert.ToInt32(UserManagementResult.ExceptionOccured));
            }

            // Reached only when no attempt succeeded. Logon and Logoff assign the result only on
            // success and then return early, so this returns UnknownError.
            return userManagementResult;
        }

        /// <summary>
        /// On success, saves the auto-logon choices, restarts the sync worker and sets result from
        /// the copied user data. That result can be LoggedOut if the account is disabled, while
        /// this method still returns true. Exceptions are logged and reported as false, so the
        /// caller moves on to its next attempt.
        /// </summary>
        private bool Logon(ref int result, bool silent)
        {
            try
            {
                Logger.Info("Loggin in ...!");
                if (this.userManagementModule.Logon(this.settings, new Rect(), silent))
                {
                    Logger.Info("Logged in successfully!");
                    this.SaveSettingsForAutoLogonAndSingleSignOn();
                    this.StartSyncRunner();
                    result = this.FillTransferObjectWithCurrentUserData();
                    return (true);
                }

                Logger.Info("Loggin in failed!");
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in UserManagement.Logon.", exception);
            }

            return (false);
        }

        /// <summary>
        /// Asks the module to log off using the stored settings with the flag set to true; on
        /// success, restarts the sync worker and sets result to LoggedOut. A failure or an
        /// exception returns false and leaves result unchanged.
        /// </summary>
        private bool Logoff(ref int result)
        {
            try
            {
                Logger.Info("Loggin out ...");
                if (this.userManagementModule.Logoff(this.settings, true, new Rect()))
                {
                    Logger.Info("Logged out successfully!");
                    this.StartSyncRunner();
                    result = Convert.ToInt32(UserManagementResult.LoggedOut);
                    return (true);
                }

                Logger.Info("Loggin out failed!");
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in UserManagement.Logoff.", exception);
            }

            return (false);
        }

        /// <summary>
        /// A null worker means InitalizeUserManagement never created one. Exceptions from Stop are
        /// logged and swallowed, so callers still go on to open their dialog.
        /// </summary>
        private void StopSyncRunner()
        {
            try
            {
                if (this.syncRunner == null)
                {
                    return;
                }

                this.syncRunner.Stop();
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in UserManagement.StopSyncRunner.", exception);
            }
        }

        /// <summary>
        /// Mirrors StopSyncRunner: it does nothing without a worker, and a failing Start is only
        /// logged.
        /// </summary>
        private void StartSyncRunner()
        {
            try
            {
                if (this.syncRunner == null)
                {
                    return;
                }

                this.syncRunner.Start();
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in UserManagement.StartSyncRunner.", exception);
            }
        }

        /// <summary>
        /// Adds a new copy of each permission, and recursively of each child, directly to the role,
        /// so a nested tree ends up as one flat list on that role. Only name, display name and
        /// description are copied.
        /// </summary>
        private void AddPermissionToRole(Role role, IEnumerable<Permission> permissions)
        {
            foreach (var permission in permissions)
            {
                var permissionCopy = new Permission(permission.Name, permission.DisplayName, permission.Description);
                role.AddPermission(permissionCopy);

                if (permission.Children != null)
                {
                    this.AddPermissionToRole(role, permission.Children);
                }
            }
        }

        /// <summary>
        /// Copies the module's current user into UserName, UserDescription and the two lists, so
        /// callers receive new Group, Role and Permission objects rather than the module's own.
        /// </summary>
        private int FillTransferObjectWithCurrentUserData()
        {
            try
            {
                if (this.userManagementModule == null)
                {
                    return (Convert.ToInt32(UserManagementResult.UmNotInitialized));
                }

                // With no signed-in user, the previous lists and names are left untouched and the
                // result is CurrentUserIsUnknown.
                if (this.userManagementModule.CurrentUser == null)
                {
                    return (Convert.ToInt32(UserManagementResult.CurrentUserIsUnknown));
                }

                // A disabled account is logged off at once, with the flag false, before any data
                // is copied, so the lists keep their earlier content and the result is LoggedOut.
                if (this.userManagementModule.CurrentUser.Disabled)
                {
                    this.userManagementModule.Logoff(this.settings, false, new Rect());
                    return (Convert.ToInt32(UserManagementResult.LoggedOut));
                }

                this.UserName = this.userManagementModule.CurrentUser.Name;
                this.UserDescription = this.userManagementModule.CurrentUser.Description;

                // Both lists are cleared before refilling, so a repeated call does not add a
                // second copy of each entry.
                this.groups.Clear();
                this.roles.Clear();

                // Groups keep their nesting: each group copy holds copies of its roles, and each
                // role copy holds copies of that role's permissions.
                foreach (var group in this.userManagementModule.CurrentUser.Groups)
                {
                    var groupCopy = new Group(group.Name, group.Description);
                    foreach (var role in group.Roles)
                    {
                        var roleCopy = new Role(role.Name, role.Description);
                        groupCopy.AddRole(roleCopy);

                        foreach (var permission in role.Permissions)
                        {
                            var permissionCopy = new Permission(permission.Name, permission.DisplayName, permission.Description);
                            roleCopy.AddPermission(permissionCopy);
                        }
                    }

                    this.groups.Add(groupCopy);
                }

                // Roles are filled separately from the user's AllRoles, so this list does not
                // depend on the group copies above; each role copy gets its own permission copies.
                foreach (var currentUserRole in this.userManagementModule.CurrentUser.AllRoles)
                {
                    var roleCopy = new Role(currentUserRole.Name, currentUserRole.Description);

                    foreach (var permission in currentUserRole.Permissions.Select(permission => new Permission(permission.Name, permission.DisplayName, permission.Description)))
                    {
                        roleCopy.AddPermission(permission);
                    }                    

                    this.roles.Add(roleCopy);
                }

                return (Convert.ToInt32(UserManagementResult.LoggedIn));
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in UserManagement.FillTransferObjectWithCurrentUserData.", exception);
                return (Convert.ToInt32(UserManagementResult.ExceptionOccured));
            }
        }

        /// <summary>
        /// Puts "DefaultUser" into the dialog settings only when a silent logon was asked for and
        /// allowed; otherwise the settings are left as built. A null argument is logged and
        /// ignored.
        /// </summary>
        private void LoadSettingsForDefaultUserLogon(CredentialsDialogSettings settings)
        {
            if (settings == null)
            {
                Logger.Error("UserManagement.LoadSettingsForDefaultUserLogon: \"settings\" is null!");
                return;
            }

            try
            {
                if (this.AttemptToSilentLogin && this.AllowSilentLogin)
                {
                    settings.UserName = "DefaultUser";
                }     
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in UserManagement.LoadSettingsForDefaultUserLogon.", exception);
            }
        }

        /// <summary>
        /// Reads UseAutoLogon and UseSingleSignOn, where any stored value other than "0", even an
        /// empty one, counts as on. Stored credentials are decrypted into the settings only when
        /// auto-logon is on and single sign-on is off; otherwise UserName and Password keep what
        /// earlier steps set.
        /// </summary>
        private void LoadSettingsForAutoLogonAndSingleSignOn(CredentialsDialogSettings settings)
        {
            if (settings == null)
            {
                Logger.Error("UserManagement.LoadSettingsForAutoLogonAndSingleSignOn: \"settings\" is null!");
                return;
            }

            try
            {
                settings.AutoLogon = UserManagementUtils.ReadUserManagementSettings("UseAutoLogon") != "0";
                settings.UseSingleSignOn = UserManagementUtils.ReadUserManagementSettings("UseSingleSignOn") != "0";

                if (!settings.UseSingleSignOn && settings.AutoLogon)
                {
                    // Both start empty, so a missing or skipped value ends up as an empty string
                    // in the settings, replacing any DefaultUser name set before.
                    var username = string.Empty;
                    var password = string.Empty;

                    var encryptedUserName = UserManagementUtils.ReadUserManagementSettings("Username");
                    // The empty-string test runs first, so the first-character check never indexes
                    // an empty string, and a value starting with a newline is treated like no
                    // value. If Decrypt throws, the catch below is reached and neither UserName
                    // nor Password is assigned.
                    if (encryptedUserName != string.Empty && encryptedUserName.ToCharArray()[0] != '\n')
                    {
                        username = StringEncryption.Decrypt(encryptedUserName, encryptionKey);
                    }

                    var encryptedPassword = UserManagementUtils.ReadUserManagementSettings("Password");
                    if (encryptedPassword != string.Empty && encryptedPassword.ToCharArray()[0] != '\n')
                    {
                        password = StringEncryption.Decrypt(encryptedPassword, encryptionKey);
                    }

                    settings.UserName = username;
                    settings.Password = password;
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in UserManagement.LoadSettingsForAutoLogonAndSingleSignOn.", exception);
            }
        }

        /// <summary>
        /// Called after each successful logon. It stores the auto-logon and single-sign-on choices
        /// from the module's Recent record as "1" or "0", plus the user name and password encrypted
        /// with encryptionKey, which LoadSettingsForAutoLogonAndSingleSignOn reads back on the next
        /// logon.
        /// </summary>
        private void SaveSettingsForAutoLogonAndSingleSignOn()
        {
            if (this.userManagementModule == null || this.userManagementModule.Recent == null)
            {
                Logger.Error("UserManagement.SaveSettingsForAutoLogonAndSingleSignOn: \"userManagementModule\" or \"userManagementModule.Recent\" is null!");
                return;
            }

            try
            {
                // Both values are encrypted before any setting is written, so an encryption
                // exception leaves all four settings as they were.
                var encryptedUsername = StringEncryption.Encrypt(this.userManagementModule.Recent.UserName, this.encryptionKey);
                var encryptedPassword = StringEncryption.Encrypt(this.userManagementModule.Recent.Password, this.encryptionKey);

                UserManagementUtils.WriteUserManagementSettings("UseAutoLogon", this.userManagementModule.Recent.AutoLogon == true ? "1" : "0");
                UserManagementUtils.WriteUserManagementSettings("UseSingleSignOn", this.userManagementModule.Recent.SingleSignOn == true ? "1" : "0");
                UserManagementUtils.WriteUserManagementSettings("Username", encryptedUsername);
                UserManagementUtils.WriteUserManagementSettings("Password", encryptedPassword);
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in UserManagement.SaveSettingsForAutoLogonAndSingleSignOn.", exception);
            }
        }

        /// <summary>
        /// Rebuilds the in-code permission tree: two roots in permissions, the menu tree and the
        /// project tree, each with nested children. Each entry is built from two strings, a bool, a
        /// third string and an int; the int values rise in creation order, and most subtrees start
        /// a new block of ten. Clearing first stops a repeated call, after a failed first
        /// initialization, from adding the roots twice.
        /// </summary>
        private void LoadPermissions()
        {
            try
            {
                if (this.permissions != null)
                {                    
                    this.permissions.Clear();

                    // Menu root; its children are the file, intercom-server, options and user
                    // menus, each head kept in a field.
                    this.permissionMenu = new Permission("3450", "3450", true, "menu", 1);
                    this.permissions.Add(this.permissionMenu);

                    this.permissionMenuFile = new Permission("3447", "3447", true, "menuFile", 2);
                    this.permissionMenu.AddChildrenPermission(this.permissionMenuFile);
                    this.permissionMenuFile.AddChildrenPermission(new Permission("3354", "3354", true, "menuFileNew", 3));
                    this.permissionMenuFile.AddChildrenPermission(new Permission("3355", "3355", true, "menuFileOpen", 4));
                    this.permissionMenuFile.AddChildrenPermission(new Permission("3356", "3356", true, "menuFileClose", 5));
                    this.permissionMenuFile.AddChildrenPermission(new Permission("3357", "3357", true, "menuFileSave", 6));
                    this.permissionMenuFile.AddChildrenPermission(new Permission("3358", "3358", true, "menuFileSaveAs", 7));
                    this.permissionMenuFile.AddChildrenPermission(new Permission("3359", "3359", true, "menuFileRollback", 8));
                    this.permissionMenuFile.AddChildrenPermission(new Permission("3360", "3360", true, "menuFileImport", 9));

                    // The print submenu sits one level deeper, under the file menu, with its own
                    // int block starting at 20.
                    this.permissionMenuFilePrint = new Permission("3361", "3361", true, "menuFilePrint", 20);
                    this.permissionMenuFile.AddChildrenPermission(this.permissionMenuFilePrint);
                    this.permissionMenuFilePrint.AddChildrenPermission(new Permission("3362", "3362", true, "menuFilePrintCardOverview", 21));
                    this.permissionMenuFilePrint.AddChildrenPermission(new Permission("3363", "3363", true, "menuFilePrintDeviceOverview", 22));
                    this.permissionMenuFilePrint.AddChildrenPermission(new Permission("3364", "3364", true, "menuFileInputOverview", 23));
                    this.permissionMenuFilePrint.AddChildrenPermission(new Permission("3365", "3365", true, "menuFileOutputOverview", 24));
                    this.permissionMenuFilePrint.AddChildrenPermission(new Permission("3366", "3366", true, "menuFileLicenseOverview", 25));

                    this.permissionMenuIntercomServer = new Permission("3448", "3448", true, "menuIS", 30);
                    this.permissionMenu.AddChildrenPermission(this.permissionMenuIntercomServer);
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3368", "3368", true, "menuISReceive", 31));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3369", "3369", true, "menuISSend", 32));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3370", "3370", true, "menuISChangePwd", 33));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3371", "3371", true, "menuISInitialize", 34));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3372", "3372", true, "menuISSelectiveRestart", 35));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3373", "3373", true, "menuISFirmwareDownload", 36));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3374", "3374", true, "menuISAllocateSISInstance", 37));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3375", "3375", true, "menuISDetermineSISKeySubscriber", 38));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3376", "3376", true, "menuISLicenseAdministration", 39));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3377", "3377", true, "menuISSendConnectionSettings", 40));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3422", "3422", true, "menuISSaveCurrentConnectionInPersistentList", 41));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3423", "3423", true, "menuISSaveCurrentConnectionInCurrentCctFile", 42));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3516", "3516", true, "menuISLoadCurrentConnectionFromCCTFile", 43));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3378", "3378", true, "menuISConnectToWANRegion", 44));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3379", "3379", true, "menuISDisconnectFromWANRegion", 45));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3421", "3421", true, "menuISCheckingForCollisions", 46));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3380", "3380", true, "menuISInitializeHandset", 47));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3381", "3381", true, "menuISInitializeControlDesk", 48));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3382", "3382", true, "menuISResetVolume", 49));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3383", "3383", true, "menuISLowerVolume", 50));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3384", "3384", true, "menuISPreRecordedAudio", 51));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3385", "3385", true, "menuISSurfaceSensing", 52));
                    this.permissionMenuIntercomServer.AddChildrenPermission(new Permission("3386", "3386", true, "menuISStationtest", 53));

                    this.permissionMenuOption = new Permission("3449", "3449", true, "menuOptions", 60);
                    this.permissionMenu.AddChildrenPermission(this.permissionMenuOption);
                    this.permissionMenuOption.AddChildrenPermission(new Permission("3387", "3387", true, "menuOptionsLanguages", 61));
                    this.permissionMenuOption.AddChildrenPermission(new Permission("3388", "3388", true, "menuOptionsSettings", 62));
                    this.permissionMenuOption.AddChildrenPermission(new Permission("3424", "3424", true, "menuOptionsResetAllColumnWidthsAndRowHeightsOfTheCurrentDialog", 63));
                    this.permissionMenuOption.AddChildrenPermission(new Permission("3389", "3389", true, "menuOptionsRepairS0Blocks", 64));

                    this.permissionMenuUser = new Permission("3457", "3457", true, "menuUser", 70);
                    this.permissionMenu.AddChildrenPermission(this.permissionMenuUser);
                    this.permissionMenuUser.AddChildrenPermission(new Permission("3390", "3390", true, "menuUserAccountManagement", 71));

                    // Second root, the project tree. permissionTreeProject and
                    // permissionTreeISBlocks are passed on separately to the migration object when
                    // a fresh database is seeded.
                    this.permissionTreeProject = new Permission("0293", "0293", true, "treeProject", 100);
                    this.permissions.Add(this.permissionTreeProject);

                    this.permissionTreeISRoot = new Permission("0284", "0284", true, "treeISRoot", 110);
                    this.permissionTreeProject.AddChildrenPermission(this.permissionTreeISRoot);
                    this.permissionTreeISRoot.AddChildrenPermission(new Permission("0425", "0425", true, "treeISSwitchOffTimes", 111));
                    this.permissionTreeISRoot.AddChildrenPermission(new Permission("0912", "0912", true, "treeISGeneralSettings", 112));
                    this.permissionTreeISRoot.AddChildrenPermission(new Permission("0258", "0258", true, "treeISCards", 113));
                    this.permissionTreeISRoot.AddChildrenPermission(new Permission("2483", "2483", true, "treeISSubscriberFeatures", 114));
                    this.permissionTreeISRoot.AddChildrenPermission(new Permission("2543", "2543", true, "treeISSubscriberLicenses", 115));
                    this.permissionTreeISRoot.AddChildrenPermission(new Permission("2507", "2507", true, "treeISSubscriberRealtime", 116));
                    this.permissionTreeISRoot.AddChildrenPermission(new Permission("3086", "3086", true, "treeISSubscriberSNMP", 117));
                    this.permissionTreeISRoot.AddChildrenPermission(new Permission("2531", "2531", true, "treeISTimeTriggeredCommands", 118));
                    this.permissionTreeISRoot.AddChildrenPermission(new Permission("3214", "3214", true, "treeISLogicModules", 119));
                    this.permissionTreeISRoot.AddChildrenPermission(new Permission("1497", "1497", true, "treeISSubscriberlist", 120));

                    this.permissionTreeISBlocks = new Permission("0408", "0408", true, "treeISBlocksRoot", 130);
                    this.permissionTreeProject.AddChildrenPermission(this.permissionTreeISBlocks);
                    this.permissionTreeISBlocks.AddChildrenPermission(new Permission("0256", "0256", true, "treeISBlocksGeneral", 131));
                    this.permissionTreeISBlocks.AddChildrenPermission(new Permission("0243", "0243", true, "treeISBlocksFunctionCodes", 132));
                    this.permissionTreeISBlocks.AddChildrenPermission(new Permission("0257", "0257", true, "treeISBlocksHirachyLevels", 133));
                    this.permissionTreeISBlocks.AddChildrenPermission(new Permission("0322", "0322", true, "treeISBlocksCallTypeTexts", 134));
                    this.permissionTreeISBlocks.AddChildrenPermission(new Permission("2795", "2795", true, "treeISBlocksGroupOptions", 135));
                    this.permissionTreeISBlocks.AddChildrenPermission(new Permission("2750", "2750", true, "treeISBlocksPredefindesConferenceOptions", 136));
                    this.permissionTreeISBlocks.AddChildrenPermission(new Permission("0219", "0219", true, "treeISBlocksLanguagesDotMatrixDisplay", 137));
                    this.permissionTreeISBlocks.AddChildrenPermission(new Permission("3063", "3063", true, "treeISBlocksFunctionsF2", 138));
                    this.permissionTreeISBlocks.AddChildrenPermission(new Permission("2643", "2643", true, "treeISBlocksTemplates", 139));
                    this.permissionTreeISBlocks.AddChildrenPermission(new Permission("2924", "2924", true, "treeISBlocksUserAdmin", 140));

                    this.permissionTreeIPSettings = new Permission("3398", "3398", true, "treeIPSettingsRoot", 150);
                    this.permissionTreeProject.AddChildrenPermission(this.permissionTreeIPSettings);

                    this.permissionTreeParamter = new Permission("0311", "0311", true, "treeParameterRoot", 160);
                    this.permissionTreeProject.AddChildrenPermission(this.permissionTreeParamter);
                    this.permissionTreeParamter.AddChildrenPermission(new Permission("2731", "2731", true, "treeParameterTextParameter", 161));
                    this.permissionTreeParamter.AddChildrenPermission(new Permission("2773", "2773", true, "treeParameterOptionalParameter", 162));
                    this.permissionTreeParamter.AddChildrenPermission(new Permission("2818", "2818", true, "treeParameterICXParameters", 163));

                    this.permissionTreeOutputs = new Permission("0259", "0259", true, "treeOutputsRoot", 170);
                    this.permissionTreeProject.AddChildrenPermission(this.permissionTreeOutputs);
                    this.permissionTreeOutputs.AddChildrenPermission(new Permission("3418", "3418", true, "treeOutputsGeneralSettings", 171));
                    this.permissionTreeOutputs.AddChildrenPermission(new Permission("1890", "1890", true, "treeOutputsICXAtOutput", 172));

                    this.permissionTreeInputs = new Permission("0260", "0260", true, "treeInputsRoot", 180);
                    this.permissionTreeProject.AddChildrenPermission(this.permissionTreeInputs);
                    this.permissionTreeInputs.AddChildrenPermission(new Permission("3419", "3419", true, "treeInputsGeneralSettings", 181));
                    this.permissionTreeInputs.AddChildrenPermission(new Permission("0802", "0802", true, "treeInputsAlarmInput", 182));
                    this.permissionTreeInputs.AddChildrenPermission(new Permission("0217", "0217", true, "treeInputsChimeSignal", 183));
                    this.permissionTreeInputs.AddChildrenPermission(new Permission("2435", "2435", true, "treeInputsKeySwitchInput", 184));
                    this.permissionTreeInputs.AddChildrenPermission(new Permission("0246", "0246", true, "treeInputsInputMessage", 185));
                    this.permissionTreeInputs.AddChildrenPermission(new Permission("1491", "1491", true, "treeInputsICXAtInput", 186));

                    // A local variable suffices where no other method needs the subtree head; it
                    // only serves to attach the two children below.
                    var treeInputsDialViaInputPermission = new Permission("0392", "0392", true, "treeInputsDialViaInput", 187);

                    this.permissionTreeInputs.AddChildrenPermission(treeInputsDialViaInputPermission);
                    treeInputsDialViaInputPermission.AddChildrenPermission(new Permission("0393", "0393", true, "treeInputsInputInitiatesDialling", 188));
                    treeInputsDialViaInputPermission.AddChildrenPermission(new Permission("0394", "0394", true, "treeInputsInputChangesButton", 189));

                    this.permissionTreeNetwork = new Permission("0644", "0644", true, "treeNetworkRoot", 200);
                    this.permissionTreeProject.AddChildrenPermission(this.permissionTreeNetwork);
                    this.permissionTreeNetwork.AddChildrenPermission(new Permission("3399", "3399", true, "treeNetworkIPConnections", 201));
                    // Unlike its siblings, this entry repeats a plain name in place of a numeric
                    // string, passes an empty second string and passes false for the bool.
                    this.permissionTreeNetwork.AddChildrenPermission(new Permission("CNET-W", "", false, "CNET-W", 202));
                    this.permissionTreeNetwork.AddChildrenPermission(new Permission("CNET-E1", "", false, "CNET-E1", 203));
                    this.permissionTreeNetwork.AddChildrenPermission(new Permission("3400", "3400", true, "3400", 204));

                    this.permissionTreeInterfaces = new Permission("0261", "0261", true, "treeInterfacesRoot", 210);
                    this.permissionTreeProject.AddChildrenPermission(this.permissionTreeInterfaces);
                    this.permissionTreeInterfaces.AddChildrenPermission(new Permission("0513", "0513", true, "treeInterfacesDataInterfaces", 211));
                    this.permissionTreeInterfaces.AddChildrenPermission(new Permission("3414", "3414", true, "TEL", 212));
                    this.permissionTreeInterfaces.AddChildrenPermission(new Permission("S0", "", false, "S0", 213));
                    this.permissionTreeInterfaces.AddChildrenPermission(new Permission("S0TEL", "", false, "S0TEL", 214));

                    var treeInterfacesIAXPermission = new Permission("3416", "3416", true, "IAX", 215);
                    this.permissionTreeInterfaces.AddChildrenPermission(treeInterfacesIAXPermission);
                    treeInterfacesIAXPermission.AddChildrenPermission(new Permission("3420", "3420", true, "treeInterfacesIAXGeneralSettings", 216));
                    treeInterfacesIAXPermission.AddChildrenPermission(new Permission("2332", "2332", true, "treeInterfacesIAXTelphoneFunctions", 217));

                    // A subtree head in the plain-name form that still carries two children in the
                    // numeric form.
                    var treeInterfacesSISSIPTPermission = new Permission("SIS-SIP-T", "", false, "SIS-SIP-T", 218);
                    this.permissionTreeInterfaces.AddChildrenPermission(treeInterfacesSISSIPTPermission);
                    treeInterfacesSISSIPTPermission.AddChildrenPermission(new Permission("3173", "3173", true, "treeInterfacesSISSIPTTrunks", 219));
                    treeInterfacesSISSIPTPermission.AddChildrenPermission(new Permission("3208", "3208", true, "treeInterfacesSISSIPTChannels", 220));

                    this.permissionTreeInterfaces.AddChildrenPermission(new Permission("0262", "0262", true, "treeInterfacesTieline", 221));
                    this.permissionTreeInterfaces.AddChildrenPermission(new Permission("2962", "2962", true, "treeInterfacesVoIPREC", 222));
                    this.permissionTreeInterfaces.AddChildrenPermission(new Permission("3129", "3129", true, "treeInterfacesApplicationSpecificInterface", 223));

                    this.permissionTreeSubscriber = new Permission("0004", "0004", true, "treeSubscriberRoot", 230);
                    this.permissionTreeProject.AddChildrenPermission(this.permissionTreeSubscriber);
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("0001", "0001", true, "treeSubscriberNaming", 231));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("0014", "0014", true, "treeSubscriberEntitlements", 232));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("3401", "3401", true, "treeSubscriberAllCalls", 233));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("2728", "2728", true, "treeSubscriberGroupCall", 234));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("0048", "0048", true, "treeSubscriberCallDisabling", 235));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("0049", "0049", true, "treeSubscriberDirectDialling", 236));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("1435", "1435", true, "treeSubscriberAudioFeatures", 237));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("0719", "0719", true, "treeSubscriberDSPFeatures", 238));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("1003", "1003", true, "treeSubscriberSignaltones", 239));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("2429", "2429", true, "treeSubscriberAudioRecording", 240));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("2903", "2903", true, "treeSubscriberUserLogin", 241));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("2967", "2967", true, "treeSubscriberRTPConfiguration", 242));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("3002", "3002", true, "treeSubscriberCallingHistory", 243));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("3078", "3078", true, "treeSubscriberBonding", 244));

                    // Station-properties subtree. Its int values run from 260 to 301, after the
                    // 230 to 244 block, and it mixes numeric and plain-name entries.
                    var treeSubscriberStationPropertiesPermission = new Permission("0268", "0268", true, "treeSubscriberStationProperties", 260);
                    this.permissionTreeSubscriber.AddChildrenPermission(treeSubscriberStationPropertiesPermission);
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("AC200I", "", false, "AC200I", 261));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("3404", "3404", true, "AF", 262));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("AUD", "", false, "AUD", 263));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("2542", "2542", true, "treeSubscriberStationCameras", 264));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("3405", "3405", true, "CD", 265));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("EB330", "", false, "EB330", 266));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("EE211", "", false, "EE211", 267));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("3406", "3406", true, "EE311", 268));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("EE342", "", false, "EE342", 269));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("EE380", "", false, "EE380", 270));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("EE411", "", false, "EE411", 271));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("EE711", "", false, "EE711", 272));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("EE7000", "", false, "EE7000", 273));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("EE8000", "", false, "EE8000", 274));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("3407", "3407", true, "EE811", 275));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("EE880", "", false, "EE880", 276));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("EE900A", "", false, "EE900A", 277));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("3402", "3402", true, "EE980_bctone", 278));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("EE990A", "", false, "EE990A", 279));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("EF963", "", false, "EF963", 280));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("3408", "3408", true, "ER600", 281));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("3403", "3403", true, "ET311_312", 282));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("ET706", "", false, "ET706", 283));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("ET708", "", false, "ET708", 284));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("3409", "3409", true, "ET808", 285));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("ET861", "", false, "ET861", 286));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("3410", "3410", true, "ET862", 287));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("ET870", "", false, "ET870", 288));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("ET8E8A", "", false, "ET8E8A", 289));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("3411", "3411", true, "ET908", 290));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("3412", "3412", true, "ET962A", 291));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("2790", "2790", true, "treeSubscriberStationExStations", 292));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("3417", "3417", true, "IAX", 293));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("3064", "3064", true, "treeSubscriberStationIndividualF2Menu", 294));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("Intercom clients", "", false, "Intercom clients", 295));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("2284", "2284", true, "treeSubscriberStationIPTerminals", 296));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("2619", "2619", true, "treeSubscriberStationMonitors", 297));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("3247", "3247", true, "treeSubscriberStationSIPTerminals", 298));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("3415", "3415", true, "TEL", 299));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("TEL4", "", false, "TEL4", 300));
                    treeSubscriberStationPropertiesPermission.AddChildrenPermission(new Permission("WS", "", false, "WS", 301));

                    // The remaining subscriber entries continue at 320 and step by ten. The
                    // speech-recording and feed-in heads each give the next few values to their
                    // children.
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("0068", "0068", true, "treeSubscriberAlarmTriggering", 320));

                    var treeSubscriberSpeechRecordingPermission = new Permission("1479", "1479", true, "treeSubscriberSpeechRecording", 330);
                    this.permissionTreeSubscriber.AddChildrenPermission(treeSubscriberSpeechRecordingPermission);
                    treeSubscriberSpeechRecordingPermission.AddChildrenPermission(new Permission("1480", "1480", true, "treeSubscriberSpeechRecordingAudioChannelAllocation", 331));
                    treeSubscriberSpeechRecordingPermission.AddChildrenPermission(new Permission("2885", "2885", true, "treeSubscriberSpeechRecordingRecording", 332));

                    var treeSubscriberFeedInPermission = new Permission("0266", "0266", true, "treeSubscriberFeedIn", 340);
                    this.permissionTreeSubscriber.AddChildrenPermission(treeSubscriberFeedInPermission);
                    treeSubscriberFeedInPermission.AddChildrenPermission(new Permission("0061", "0061", true, "treeSubscriberFeedInMusic", 341));
                    treeSubscriberFeedInPermission.AddChildrenPermission(new Permission("0267", "0267", true, "treeSubscriberFeedInRadioConference", 342));

                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("0115", "0115", true, "treeSubscriberControlDesk", 350));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("0129", "0129", true, "treeSubscriberCallRequest", 360));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("0553", "0553", true, "treeSubscriberVideo", 370));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("0154", "0154", true, "treeSubscriberRemoteStations", 380));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("0165", "0165", true, "treeSubscriberReceiverMusic_RadioConference", 390));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("0170", "0170", true, "treeSubscriberPredefinedConferences", 400));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("0173", "0173", true, "treeSubscriberAttendantContacts", 410));
                    this.permissionTreeSubscriber.AddChildrenPermission(new Permission("0186", "0186", true, "treeSubscriberDoorOpener", 420));
                }
                else
                {
                    Logger.Error("UserManagement.LoadPermissionsDictionary: Can't load dictionary because \"permissionsDictionary\" is null!");
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in UserManagement.LoadPermissionsDictionary.", exception);
            }
        }

        /// <summary>
        /// Passed to the module's Init as the database initializer and given a session and a client
        /// service. With no "DefaultUser" and no upgrade pending, it seeds a fresh database;
        /// otherwise it runs the migration for the database found by InitalizeUserManagement, whose
        /// flags must therefore be set before Init. Exceptions are logged and not rethrown.
        /// </summary>
        private void OnDatabaseInitializer(Session session, IUserManagementClientService srv)
        {
            try
            {
                var defaultUser = srv.GetUserByName(session, "DefaultUser");
                // A missing DefaultUser alone is not enough: any pending upgrade sends the call to
                // the migration branch, so an old database is converted rather than seeded.
                if (defaultUser == null && !this.doUpgradeFromDBv50 && !this.doUpgradeFromDBv51 && !this.doUpgradeFromDBv60 && !this.doUpgradeFromDBv61 && !this.doUpgradeFromDBv70 && !this.doUpgradeFromDBv71)
                {
                    // The default account gets an empty password and description, language "de",
                    // and a single role, "DefaultRole".
                    XpoUser xpoUser = new XpoUser(session)
                    {
                        Name = "DefaultUser",
                        Password = string.Empty,
                        Description = string.Empty,
                        Language = "de"
                    };

                    XpoRole xpoRole = new XpoRole(session)
                    {
                        Name = "DefaultRole",
                        Description = string.Empty
                    };

                    xpoUser.Roles.Add(xpoRole);

                    // The current-version migration object fills the new role first from the
                    // project tree, then from the blocks subtree and the intercom-server menu. Its
                    // AllPermissionsInDB is kept for display-name mapping.
                    MigrationWorkForCurrentVersion migrationWorkForCurrentVersion = new MigrationWorkForCurrentVersion(session, this.permissions);
                    migrationWorkForCurrentVersion.InitVirtuoSisMasterForUserManagement(xpoRole, this.permissionTreeProject);
                    migrationWorkForCurrentVersion.InitNewUserManagementSystem(xpoRole, this.permissionTreeISBlocks, this.permissionMenuIntercomServer);

                    this.allPermissionsInDB = migrationWorkForCurrentVersion.AllPermissionsInDB;

                    // A freshly seeded database allows silent logon without the user-count check
                    // below.
                    this.AllowSilentLogin = true;
                }
                else
                {                    
                    // Checked newest first. Detection sets at most one of these flags, so exactly
                    // one branch runs when an account database was found. The current database and
                    // versions 7.1, 7.0 and 6.1 share MigrationWorkForCurrentVersion, and only the
                    // current one passes false; 6.0, 5.1 and 5.0 each use their own migration
                    // class, all called with true.
                    if (this.dbv80Exists)
                    {
                        MigrationWorkForCurrentVersion migrationWorkForCurrentVersion = new MigrationWorkForCurrentVersion(session, this.permissions);

                        migrationWorkForCurrentVersion.DoMigrationWork(false);
                        this.allPermissionsInDB = migrationWorkForCurrentVersion.AllPermissionsInDB;
                    }
                    else if (this.dbv71Exists)
                    {
                        MigrationWorkForCurrentVersion migrationWorkForCurrentVersion = new MigrationWorkForCurrentVersion(session, this.permissions);

                        migrationWorkForCurrentVersion.DoMigrationWork(callBaseClassMethod: true);
                        this.allPermissionsInDB = migrationWorkForCurrentVersion.AllPermissionsInDB;
                    }
                    else if (this.dbv70Exists)
                    {
                        MigrationWorkForCurrentVersion migrationWorkForCurrentVersion = new MigrationWorkForCurrentVersion(session, this.permissions);

                        migrationWorkForCurrentVersion.DoMigrationWork(callBaseClassMethod: true);
                        this.allPermissionsInDB = migrationWorkForCurrentVersion.AllPermissionsInDB;
                    }
                    else if (this.dbv61Exists)
                    {
                        MigrationWorkForCurrentVersion migrationWorkForCurrentVersion = new MigrationWorkForCurrentVersion(session, this.permissions);

                        migrationWorkForCurrentVersion.DoMigrationWork(callBaseClassMethod: true);
                        this.allPermissionsInDB = migrationWorkForCurrentVersion.AllPermissionsInDB;
                    }
                    else if (this.dbv60Exists)
                    {
                        MigrationFrom60 migrationWorkFrom60 = new MigrationFrom60(session, this.permissions);

                        migrationWorkFrom60.DoMigrationWork(callBaseClassMethod: true);
                        this.allPermissionsInDB = migrationWorkFrom60.AllPermissionsInDB;
                    }
                    else if (this.dbv51Exists)
                    {
                        MigrationFrom51 migrationWorkFrom51 = new MigrationFrom51(session, this.permissions);

                        migrationWorkFrom51.DoMigrationWork(callBaseClassMethod: true);
                        this.allPermissionsInDB = migrationWorkFrom51.AllPermissionsInDB;
                    }
                    else if (this.dbv50Exists)
                    {
                        MigrationFrom50 migrationWorkFrom50 = new MigrationFrom50(session, this.permissions);

                        migrationWorkFrom50.DoMigrationWork(callBaseClassMethod: true);
                        this.allPermissionsInDB = migrationWorkFrom50.AllPermissionsInDB;
                    }

                    // Silent logon is judged only when it was asked for. When the user count
                    // equals UserManagementCommon.CountOfDefaultUser, it is allowed unless some
                    // user other than "master" or "DefaultUser" exists; with any other count,
                    // AllowSilentLogin keeps its earlier value.
                    if (this.AttemptToSilentLogin)
                    {
                        XPCollection<XpoUser> xpoUsers = new XPCollection<XpoUser>(session);

                        if (xpoUsers.Count == UserManagementCommon.CountOfDefaultUser)
                        {
                            this.AllowSilentLogin = true;
                            // The loop stops at the first extra user, so it works as a simple
                            // any-match test.
                            foreach (var user in xpoUsers.Where(user => user.Name != "master" && user.Name != "DefaultUser"))
                            {
                                this.AllowSilentLogin = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in UserManagement.OnDatabaseInitializer.", exception);
            }
        }

        /// <summary>
        /// Returns true when user management is ready. The key, configuration file and sync worker
        /// are handled on every call; the rest runs only until isInitialized is set, so a failed
        /// first attempt is repeated on the next call. Returns false when CCTVersion is null or an
        /// exception occurs.
        /// </summary>
        private bool InitalizeUserManagement()
        {
            try
            {
                // Assigned before anything else, since the credential load and save that use it
                // run after this method returns.
                this.encryptionKey = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                                  0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

                // Check if current CCT XML file exists
                if (!File.Exists(UserManagementUtils.GetUserManagementCfgFile()))
                {
                    // Checked on every call, so a configuration file removed between calls is
                    // created again.
                    UserManagementUtils.CreateAccountManagementCfgFile();
                }

                if (this.syncRunner == null)
                {
                    // The worker is created once and given three callbacks. Each callback reads
                    // its stored setting anew whenever it is called, so values written by
                    // ExecuteShowAccountManagement apply without creating a new worker.
                    this.syncRunner = this.userManagementModule.CreateActiveDirectorySynchronizationWorker(
                            this.OnSyncIntervalCallback,
                            this.OnSyncTimeStartCallback,
                            this.OnUseActiveDirectoryCallback);
                }

                if (!this.isInitialized)
                {
                    // The application and its resources are created before the version check, so a
                    // null CCTVersion makes this step run again on the next call.
                    this.CreateApplication();

                    if (this.CCTVersion == null)
                    {
                        Logger.Fatal("UserManagement.InitalizeUserManagement: CCT version info = null!");
                        return false;
                    }

                    // Permissions are loaded before the module's Init, because
                    // OnDatabaseInitializer passes this tree and its subtree fields to the
                    // migration classes.
                    this.LoadPermissions();

                    // All flags are reset before detection, so a repeated attempt starts from a
                    // known state.
                    this.doUpgradeFromDBv50 = false;
                    this.doUpgradeFromDBv51 = false;
                    this.doUpgradeFromDBv60 = false;
                    this.doUpgradeFromDBv61 = false;
                    this.doUpgradeFromDBv70 = false;
                    this.doUpgradeFromDBv71 = false;
                    this.dbv50Exists = false;
                    this.dbv51Exists = false;
                    this.dbv60Exists = false;
                    this.dbv61Exists = false;
                    this.dbv70Exists = false;
                    this.dbv71Exists = false;
                    this.dbv80Exists = false;

                    // A database for the current version string is opened directly. Otherwise
                    // older versions are probed newest first, 7.1 down to 5.0: the first one found
                    // marks its upgrade, copies its XML file to "8.0" and ends the probing.
                    if (this.dataBaseWrapper.DatabaseExists(UserManagementUtils.GetCurrentCctVersionString()))
                    {
                        this.dataBaseWrapper.Init(UserManagementUtils.GetCurrentCctVersionString());
                        this.dbv80Exists = true;
                    }
                    else
                    {
                        this.dbv71Exists = this.dataBaseWrapper.DatabaseExists("7.1");
                        if (this.dbv71Exists)
                        {
                            this.doUpgradeFromDBv71 = true;
                            UserManagementUtils.CopyAccountManagementXmlFile("7.1", "8.0");
                        }
                        else
                        {
                            this.dbv70Exists = this.dataBaseWrapper.DatabaseExists("7.0");
                            if (this.dbv70Exists)
                            {
                                this.doUpgradeFromDBv70 = true;
                                UserManagementUtils.CopyAccountManagementXmlFile("7.0", "8.0");
                            }
                            else
                            {
                                this.dbv61Exists = this.dataBaseWrapper.DatabaseExists("6.1");
                                if (this.dbv61Exists)
                                {
                                    this.doUpgradeFromDBv61 = true;
                                    UserManagementUtils.CopyAccountManagementXmlFile("6.1", "8.0");
                                }
                                else
                                {
                                    this.dbv60Exists = this.dataBaseWrapper.DatabaseExists("6.0");
                                    if (this.dbv60Exists)
                                    {
                                        this.doUpgradeFromDBv60 = true;
                                        UserManagementUtils.CopyAccountManagementXmlFile("6.0", "8.0");
                                    }
                                    else
                                    {
                                        this.dbv51Exists = this.dataBaseWrapper.DatabaseExists("5.1");
                                        if (this.dbv51Exists)
                                        {
                                            this.doUpgradeFromDBv51 = true;
                                            UserManagementUtils.CopyAccountManagementXmlFile("5.1", "8.0");
                                        }
                                        else
                                        {
                                            this.dbv50Exists = this.dataBaseWrapper.DatabaseExists("5.0");
                                            if (this.dbv50Exists)
                                            {
                                                this.doUpgradeFromDBv50 = true;
                                                UserManagementUtils.CopyAccountManagementXmlFile("5.0", "8.0");
                                            }

                                        }
                                    }
                                }
                            }
                        }

                        // Runs whether or not an older database was found. With none found, no
                        // upgrade flag is set, so OnDatabaseInitializer takes its seeding path if
                        // no DefaultUser exists.
                        this.dataBaseWrapper.Init(UserManagementUtils.GetCurrentCctVersionString());
                    }                    

                    // The module receives the wrapper's DataStore and OnDatabaseInitializer. That
                    // callback sets allPermissionsInDB, which SetPermissionDisplayNames reads
                    // next.
                    this.userManagementModule.Init(this.dataBaseWrapper.DataStore, this.OnDatabaseInitializer);

                    this.SetPermissionDisplayNames();

                    this.userManagementModule.AppImage = null;

                    // Set only after everything above has finished; an exception before this line
                    // returns false through the catch and keeps the one-time block pending.
                    this.isInitialized = true;
                }
            }
            catch(Exception exception)
            {
                Logger.Error("Exception in UserManagement.InitalizeUserManagement.", exception);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the WPF Application that hosts the dialogs. OnExplicitShutdown keeps it alive
        /// when windows close and ends it only on an explicit Shutdown call. Exceptions are logged
        /// and swallowed, so initialization continues without these resources.
        /// </summary>
        private void CreateApplication()
        {
            try
            {
                this.application = new Application
                {
                    ShutdownMode = ShutdownMode.OnExplicitShutdown
                };

                var genericTheme = new ResourceDictionary
                {
                    Source = Themes.GenericThemeResourcePath
                };

                // Dictionaries are merged in this order. In WPF, a later merged dictionary wins
                // when two define the same key, so the state-marker resources take precedence over
                // the generic resources, which take precedence over the theme.
                this.application.Resources.MergedDictionaries.Add(genericTheme);

                var genericResources = new ResourceDictionary
                {
                    Source = Resources.GenericResourcesPath
                };

                this.application.Resources.MergedDictionaries.Add(genericResources);
                
                var genericStateMarkerResources = new ResourceDictionary
                {
                    Source = StateMarkerKeys.StateMarkerResourcePath
                };
                
                this.application.Resources.MergedDictionaries.Add(genericStateMarkerResources);

                // Sets the DevExpress application theme used by the dialogs.
                ThemeManager.ApplicationThemeName = "Office2007Black";
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in UserManagement.CreateApplication.", exception);
            }
        }      

        /// <summary>
        /// Registers display-name mappings in two passes. First each database permission maps its
        /// name to itself; then the in-code tree maps names to their MultiLangKey where Mapping is
        /// set, so a name found in both is registered twice, with the tree's key last.
        /// </summary>
        private void SetPermissionDisplayNames()
        {
            try
            {
                if (this.allPermissionsInDB != null)
                {
                    // ToList turns the XPCollection into a List<XpoPermission>, which selects the
                    // overload below. this.permissions is a List<Permission> and selects the
                    // IEnumerable<Permission> overload.
                    var permissions = this.allPermissionsInDB.ToList();
                    this.SetPermissionDisplayNames(permissions);
                }

                this.SetPermissionDisplayNames(this.permissions);                
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in UserManagement.SetPermissionDisplayNames.", exception);
            }
        }

        /// <summary>
        /// Maps each database permission's name to itself. An exception stops the loop at that
        /// entry but is logged here, so the tree mapping in the caller still runs.
        /// </summary>
        private void SetPermissionDisplayNames(List<XpoPermission> permissions)
        {
            try
            {
                foreach (var permission in permissions)
                {
                    this.userManagementModule.SetDisplayNameMultilangKeyMapping(permission.Name, permission.Name);
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in UserManagement.SetPermissionDisplayNames.", exception);
            }
        }

        /// <summary>
        /// Walks the tree depth-first, mapping a name to its MultiLangKey only when Mapping is
        /// true, but always descending into children. Each recursive call has its own catch, so an
        /// exception ends only the remaining siblings in that subtree and the parent loop
        /// continues.
        /// </summary>
        private void SetPermissionDisplayNames(IEnumerable<Permission> permissions)
        {
            try
            {
                foreach (var permission in permissions)
                {
                    if (permission.Mapping)
                    {
                        this.userManagementModule.SetDisplayNameMultilangKeyMapping(permission.Name, permission.MultiLangKey);
                    }

                    if (permission.Children != null)
                    {
                        this.SetPermissionDisplayNames(permission.Children);
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in UserManagement.SetPermissionDisplayNames.", exception);
            }
        }

        #region Callbacks
        /// <summary>
        /// Read on each call, so the worker sees the latest stored flag; any value other than "0"
        /// counts as on.
        /// </summary>
        private bool OnUseActiveDirectoryCallback()
        {
            return UserManagementUtils.ReadUserManagementSettings("UseActiveDirectory") != "0";
        }

        /// <summary>
        /// Parses SyncStart; for example, "06:30:00" gives six and a half hours. Unlike
        /// OnSyncIntervalCallback, it has no catch, so a value TimeSpan.Parse rejects throws to the
        /// worker.
        /// </summary>
        private TimeSpan OnSyncTimeStartCallback()
        {
            return TimeSpan.Parse(UserManagementUtils.ReadUserManagementSettings("SyncStart"));
        }

        /// <summary>
        /// Parses SyncInterval the same way ExecuteShowAccountManagement does. A name or number
        /// that Enum.TryParse accepts is returned; anything else, or any exception while reading
        /// the setting, gives TwentyFourHours.
        /// </summary>
        private ActiveDirectorySyncInterval OnSyncIntervalCallback()
        {
            try
            {
                ActiveDirectorySyncInterval syncInterval;
                var syncIntervalAsString = UserManagementUtils.ReadUserManagementSettings("SyncInterval");
                if (!Enum.TryParse(syncIntervalAsString, out syncInterval))
                {
                    syncInterval = ActiveDirectorySyncInterval.TwentyFourHours;
                }

                return (syncInterval);
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in UserManagement.OnSyncIntervalCallback.", exception);
            }

            // Reached only after the catch has logged an exception.
            return (ActiveDirectorySyncInterval.TwentyFourHours);
        }
        #endregion
    }
}
