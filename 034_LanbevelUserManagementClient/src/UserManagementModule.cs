/*
 * Wraps user management for a WPF/DevExpress client around one XPO session. Construction builds an
 * Autofac container, or extends a host lifetime scope, and resolves the service dependencies from
 * it. One of the Init overloads then supplies the session, which can be created from a data store
 * or handed in by the host. Logon, logoff, lock, unlock, switch user, change password and the
 * management editor each run as modal dialogs whose OK handlers call the client service. Every
 * shown dialog is tracked in opendialogs, and the session is committed only when the module owns
 * it. The logged-on user is kept as a name and looked up in the session again on each read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Autofac;
using Lanbevel.Utils.Application;
using Lanbevel.Utils.Misc;
using DevExpress.Xpo.DB;
using Lanbevel.UserManagement.Contract;
using DevExpress.Xpo;
using log4net;
using Lanbevel.MultiLanguage;
using Lanbevel.UserManagement.DAO;
using Lanbevel.Utils.Data.Xpo;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.Wpf;
using Lanbevel.Utils.Wpf.ExtensionMethods;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;

namespace Lanbevel.UserManagement.Client
{
    /// <summary>
    /// Setting CurrentUser goes through the base class's SetPropertyValue, which receives the
    /// property name and a callback that raises CurrentUserChanged.
    /// </summary>
    public class UserManagementModule : NotifyPropertyBase, IDisposable
    {
        /// <summary>
        /// Only the parameterless constructor assigns this container; Dispose disposes it when it
        /// is set.
        /// </summary>
        private readonly IContainer rootContainer;

        /// <summary>
        /// Resolved once in either constructor. It supplies the sync service, the client service
        /// and factory methods for new editors, settings objects and workers.
        /// </summary>
        private readonly IServiceDependencies services;

        /// <summary>
        /// Each method adds a dialog just before showing it and removes it in a finally block, so
        /// the list holds only dialogs that are shown right now. CancelAllWindows and the
        /// single-management-editor check read it.
        /// </summary>
        private readonly IList<Window> opendialogs = new List<Window>();

        /// <summary>
        /// Filled after each successful interactive or silent logon and after a switch of user;
        /// exposed read-only through Recent.
        /// </summary>
        private readonly RecentInfo recent = new RecentInfo();

        /// <summary>
        /// Only the name of the logged-on user is stored; null means nobody is logged on.
        /// CurrentUser turns it back into an object by querying the session.
        /// </summary>
        private string currentUserName;

        /// <summary>
        /// Null before Init and after CloseSession or Dispose. The public operations either check
        /// for null or reach it only through a non-null CurrentUser, which already implies a
        /// session.
        /// </summary>
        private UnitOfWork session;

        /// <summary>
        /// Separates an explicit assignment of null from never having assigned anything, so
        /// AppImage can return null instead of falling back to the main window icon.
        /// </summary>
        private bool appImageIsSet;

        private ImageSource appImage;

        /// <summary>
        /// Runs once per type. It only logs unhandled exceptions of the AppDomain and of the
        /// dispatcher of the thread that first touches the type; it does not mark them handled. A
        /// non-Exception exception object is logged as null because of the as-cast.
        /// </summary>
        static UserManagementModule()
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
                {
                    LogManager.GetLogger(typeof(UserManagementModule)).Error(args.ExceptionObject as Exception);
                };

            Dispatcher.CurrentDispatcher.UnhandledException += (sender, args) =>
                {
                    LogManager.GetLogger(typeof(UserManagementModule)).Error(args.Exception);
                };
        }

        /// <summary>
        /// Standalone setup: builds and owns a container in which DataUtils and the module are
        /// singletons. The client-only sync service and client service are added last, so Autofac's
        /// last-registration-wins rule makes them the defaults for their interfaces.
        /// </summary>
        public UserManagementModule()
        {
            ContainerBuilder builder = CreateBuilder();
            builder.RegisterType<DataUtils>().SingleInstance();
            builder.RegisterType<UserManagementModule>().SingleInstance();

            // ACHTUNG: Überschreibt alle bestehenden registrierungen für IUserManagementXpoSyncService
            builder
                .RegisterInstance(new UserManagementClientOnlySessionSyncService())
                .As<IUserManagementXpoSyncService>()
                .SingleInstance();

            // No lifetime is given, so Autofac's default of a new instance per dependency applies.
            builder.RegisterType<UserManagementClientOnlyService>().As<IUserManagementClientService>();
            rootContainer = builder.Build();
            services = rootContainer.Resolve<IServiceDependencies>();
        }

        /// <summary>
        /// Hosted setup: opens a child scope of the host scope and adds this module's registrations
        /// to its registry, so they resolve next to the host's own. rootContainer stays null, so
        /// Dispose has no container to dispose in this case.
        /// </summary>
        public UserManagementModule(ILifetimeScope scope)
        {
            ContainerBuilder builder = CreateBuilder();
            scope = scope.BeginLifetimeScope();
            builder.Update(scope.ComponentRegistry);

            services = scope.Resolve<IServiceDependencies>();
        }

        /// <summary>
        /// Shared by both constructors. It starts from the application-wide builder and adds the
        /// Active Directory worker and all UI registrations.
        /// </summary>
        private static ContainerBuilder CreateBuilder()
        {
            ContainerBuilder builder = ApplicationContainerBuilder.CreateBuilder();

            builder.RegisterType<ActiveDirectorySyncronizationWorker>();

            RegisterControls(builder);
            return builder;
        }

        #region Create AutoFac ContainerBuilder

        private static void RegisterControls(ContainerBuilder builder)
        {
            // Registered as its own type here because the As<UserManagementEditorBase>
            // registration in RegisterEditors exposes only the base service. That concrete service
            // lets GetNewAuthorizationSystemConfigurationEditor resolve the concrete editor.
            builder.RegisterType<AuthorizationSystemConfigurationEditor>();
            builder.RegisterType<UserManagementEditor>();

            RegisterEditors(builder);
            RegisterDataModels(builder);
        }

        /// <summary>
        /// All six editors share the base service, so resolving
        /// IEnumerable&lt;UserManagementEditorBase&gt; yields all of them in registration order.
        /// Resolving the base service alone yields the last one, UserRolesEditor.
        /// </summary>
        private static void RegisterEditors(ContainerBuilder builder)
        {
            builder.RegisterType<UserDetailEditor>().As<UserManagementEditorBase>();
            builder.RegisterType<AuthorizationSystemConfigurationEditor>().As<UserManagementEditorBase>();
            builder.RegisterType<UserGroupsEditor>().As<UserManagementEditorBase>();
            builder.RegisterType<GroupsEditor>().As<UserManagementEditorBase>();
            builder.RegisterType<RolesEditor>().As<UserManagementEditorBase>();
            builder.RegisterType<UserRolesEditor>().As<UserManagementEditorBase>();
        }

        private static void RegisterDataModels(ContainerBuilder builder)
        {
            builder.RegisterType<InternalUserManagementEditorSettings>();
        }
        #endregion

        #region Public events
        /// <summary>
        /// Public accessors forward to a private backing event, which only OnCurrentUserChanged
        /// raises.
        /// </summary>
        public event EventHandler CurrentUserChanged
        {
            add { CurrentUserChangedInternal += value; }
            remove { CurrentUserChangedInternal -= value; }
        }

        // ReSharper disable once InconsistentNaming
        private event EventHandler CurrentUserChangedInternal;
        #endregion

        #region Public properties
        /// <summary>
        /// Lookup order: a non-null assigned image; then null if null was assigned on purpose;
        /// otherwise the icon of the application's main window. That last value is read on every
        /// get, so it follows later icon changes. For example, after AppImage = null, ApplyIcon
        /// hides dialog icons even when the main window has one.
        /// </summary>
        public ImageSource AppImage
        {
            get
            {
                var image = appImage;

                if (image != null)
                {
                    return image;
                }

                if (appImageIsSet)
                {
                    return null;
                }

                // Both null-conditional steps make this null when there is no current Application
                // or no main window yet.
                return Application.Current?.MainWindow?.Icon;
            }

            set
            {
                appImage = value;
                appImageIsSet = true;
            }
        }

        /// <summary>
        /// Every read runs a query on the session for the first user whose Name equals the stored
        /// name. The result is null when there is no session, no stored name or no matching row.
        /// </summary>
        public XpoUser CurrentUser
        {
            get
            {
                if (session == null)
                {
                    return null;
                }

                return new XPQuery<XpoUser>(session).FirstOrDefault(u => u.Name == currentUserName);
            }

            // The private setter stores only the name. Assigning null, or a user with a null Name,
            // clears the logged-on state.
            private set
            {
                var newName = value?.Name;
                SetPropertyValue(ref currentUserName, newName, null, () => OnCurrentUserChanged(EventArgs.Empty), nameof(CurrentUser));
            }
        }

        /// <summary>
        /// Always stored as UTC. It is written by the worker callback from
        /// CreateActiveDirectorySynchronizationWorker and by the groups callback from
        /// GetActiveDirectoryDialog.
        /// </summary>
        public DateTime LastSyncronizationTimeStamp { get; private set; }

        public IRecent Recent => recent;

        /// <summary>
        /// Set to true only by Init(UnitOfWork). After that the module never calls CommitChanges on
        /// the session outside initialization, leaving commits to the session's owner.
        /// </summary>
        public bool UseExternalSession { get; private set; }
        #endregion

        /// <summary>
        /// Returns false without a session or when a permission with the same name exists, compared
        /// case-insensitively. For example, adding "admin" when "Admin" exists returns false. The
        /// check and the insert run in one synchronized call, so they happen under one lock of the
        /// sync service.
        /// </summary>
        public bool AddPermission(string name)
        {
            if (session == null)
            {
                return false;
            }

            // With the client-only sync service no onError is passed, so an exception inside the
            // lambda is swallowed and the call returns default(bool), which is false.
            return services.SyncService.ExecuteSyncronized(
                () =>
                    {
                        if (new XPCollection<XpoPermission>(session).Any(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)))
                        {
                            return false;
                        }

                        new XpoPermission(session) { Name = name }.Save();

                        if (!UseExternalSession)
                        {
                            session.CommitChanges();
                        }
                        return true;
                    });
        }

        /// <summary>
        /// Returns null when no session is set; the lookup runs under the sync service.
        /// </summary>
        public XpoUser GetUser(Guid userId)
        {
            return services.SyncService.ExecuteSyncronized(
                () => session?.GetObjectByKey<XpoUser>(userId));
        }

        /// <summary>
        /// Credential dialogs first get EnableClose set so Close can take effect. Change-password
        /// dialogs get DialogResult true, so ChangePassword commits an owned session after they
        /// close. The ToList copies let the code close windows and clear the list without iterating
        /// the live collection.
        /// </summary>
        public void CancelAllWindows()
        {
            opendialogs.OfType<CredentialsDialog>().ToList().ForEach(win => win.Settings.EnableClose = true);
            opendialogs.OfType<ChangePasswordDialog>().ToList().ForEach(win => win.DialogResult = true);
            opendialogs.ToList().ForEach(win => win.Close());
            opendialogs.Clear();
        }

        /// <summary>
        /// Returns true only when the OK handler passed every check and set the new password. An
        /// error box owned by the dialog reports each failed check and leaves the dialog open. If
        /// no user is logged on, Do skips the handler body and OK has no effect.
        /// </summary>
        public bool ChangePassword(Rect ownerBounds = default(Rect))
        {
            var dlg = new ChangePasswordDialog();
            bool result = false;
            dlg.OkButtonClicked +=
                (s1, e1) =>
                    {
                        CurrentUser.Do(
                            user =>
                                {
                                    // Ordinal comparison is case-sensitive. Example: stored
                                    // "Secret1" and entered "secret1" fail here.
                                    if (!string.Equals(user.Password, dlg.Settings.OldPassword, StringComparison.Ordinal))
                                    {
                                        CustomMessageBox.ShowDialog(
                                            MultiLang.Text("Lanbevel_UserManagement_ChangePassword_InvlidOldPassword"),
                                            MultiLang.Text("Lanbevel_UserManagement_ChangePassword_Error"),
                                            MessageBoxButton.OK,
                                            MessageBoxImage.None,
                                            MessageBoxResult.OK,
                                            true,
                                            dlg,
                                            true,
                                            CustomMessageBoxId.Error);
                                        return;
                                    }

                                    // New and confirmation must match exactly. For example, "abc"
                                    // and "abd" show the mismatch message, and result stays false.
                                    if (!string.Equals(dlg.Settings.NewPassword, dlg.Settings.ConfirmNewPassword, StringComparison.Ordinal))
                                    {
                                        CustomMessageBox.ShowDialog(
                                            MultiLang.Text("Lanbevel_UserManagment_ChangePassword_PasswordsDontMatch"),
                                            MultiLang.Text("Lanbevel_UserManagement_ChangePassword_Error"),
                                            MessageBoxButton.OK,
                                            MessageBoxImage.None,
                                            MessageBoxResult.OK,
                                            true,
                                            dlg,
                                            true,
                                            CustomMessageBoxId.Error);
                                        return;
                                    }

                                    // The converted value is used only to check its length against
                                    // the password column size. The plain new password is what
                                    // gets assigned below.
                                    string converted = (string) new EncryptionConverter().ConvertToStorageType(dlg.Settings.NewPassword);

                                    if (string.IsNullOrEmpty(converted) || converted.Length > FieldSizes.UserPasswordLength)
                                    {
                                        CustomMessageBox.ShowDialog(
                                            MultiLang.Text("Lanbevel_UserManagment_ChangePassword_PasswordNotValid"),
                                            MultiLang.Text("Lanbevel_UserManagement_ChangePassword_Error"),
                                            MessageBoxButton.OK,
                                            MessageBoxImage.None,
                                            MessageBoxResult.OK,
                                            true,
                                            dlg,
                                            true,
                                            CustomMessageBoxId.Error);
                                        return;
                                    }

                                    result = true;
                                    user.Password = dlg.Settings.NewPassword;
                                    dlg.DialogResult = true;
                                    dlg.Close();
                                });
                    };

            ApplyIcon(dlg);
            HandleOwnerBounds(dlg, ownerBounds);
            opendialogs.Add(dlg);

            try
            {
                // ShowDialogInterop returns a nullable bool. Only an explicit true leads to a
                // commit, and only when the module owns the session.
                if (dlg.ShowDialogInterop() == true && !UseExternalSession)
                {
                    session.CommitChanges();
                }
            }
            finally
            {
                opendialogs.Remove(dlg);
            }

            return result;
        }

        /// <summary>
        /// Drops the reference without committing or disposing the UnitOfWork. Later calls then see
        /// no session: CurrentUser becomes null and AddPermission returns false.
        /// </summary>
        public void CloseSession()
        {
            session = null;
        }

        /// <summary>
        /// The worker receives a getter rather than the session itself, so it sees whatever session
        /// is current when it runs, including null after CloseSession. Its completion callback
        /// stores the last sync time converted to UTC.
        /// </summary>
        public ActiveDirectorySyncronizationWorker CreateActiveDirectorySynchronizationWorker(
            Func<ActiveDirectorySyncInterval> syncIntervalCallback,
            Func<TimeSpan> syncTimeStartCallback,
            Func<bool> useActiveDirectoryCallback)
        {
            ActiveDirectorySyncronizationWorker worker = services.GetNewActiveDirectorySyncronizationWorker();

            worker.Setup(
                () => session,
                syncIntervalCallback,
                syncTimeStartCallback,
                useActiveDirectoryCallback,
                (lastSync) =>
                    {
                        this.LastSyncronizationTimeStamp = lastSync.ToUniversalTime();
                    });

            return worker;
        }

        /// <summary>
        /// Creates a new editor on each call. When the editor reports changed Active Directory
        /// groups, the sync timestamp is set to the current UTC time.
        /// </summary>
        public UserManagementEditorBase GetActiveDirectoryDialog()
        {
            AuthorizationSystemConfigurationEditor control = services.GetNewAuthorizationSystemConfigurationEditor();

            control.ChangeActiveDirectoryGroupsCallback = () =>
                {
                    LastSyncronizationTimeStamp = DateTime.UtcNow;
                };

            return control;
        }

        /// <summary>
        /// Initialization runs on a separate, short-lived UnitOfWork that is disposed before the
        /// module's own session is created. Both sessions get their own SimpleDataLayer over the
        /// same store. UseExternalSession is not reset here.
        /// </summary>
        public void Init(IDataStore store, Action<Session, IUserManagementClientService> databaseInitializer = null)
        {
            LogManager
                    .GetLogger(typeof(UserManagementModule))
                    .Debug("Initialization start ...");

            using (var initSession = new UnitOfWork(new SimpleDataLayer(store)))
            {
                InitDatabase(initSession, databaseInitializer);
            }

            session = new UnitOfWork(new SimpleDataLayer(store));

            LogManager
                    .GetLogger(typeof(UserManagementModule))
                    .Debug("Initialization done.");
        }

        /// <summary>
        /// Marks the session as external before anything else. InitDatabase still commits on this
        /// session when it creates the master user or runs an initializer.
        /// </summary>
        public void Init(UnitOfWork session, Action<Session, IUserManagementClientService> databaseInitializer = null)
        {
            UseExternalSession = true;

            LogManager
                    .GetLogger(typeof(UserManagementModule))
                    .Debug("Initialization start ...");

            InitDatabase(session, databaseInitializer);
            this.session = session;

            LogManager
                    .GetLogger(typeof(UserManagementModule))
                    .Debug("Initialization done.");
        }

        /// <summary>
        /// Auto logon is switched off first. With a logged-on user, OK checks the entered
        /// credentials through ValidateUser and commits an owned session. On success it sets locked
        /// and closes; otherwise it shows the hint and keeps the dialog open. Without a user, OK
        /// closes the dialog and false is returned.
        /// </summary>
        public bool Lock(CredentialsDialogSettings settings, Rect ownerBounds = default(Rect))
        {
            settings.EnableAutoLogon = false;
            var dlg = new CredentialsDialog { Title = MultiLang.Text("Lanbevel_Comwin_Client_Authorization_LockCredentialsDialog_Title"), Settings = settings };
            bool locked = false;
            dlg.OkButtonClick +=
                (s, e) =>
                {
                    // A non-null CurrentUser implies a session exists, since the getter returns
                    // null without one. This lets the service call below use session.
                    if (this.CurrentUser != null)
                    {
                        var result = services.UserManagementClientService.ValidateUser(
                            session,
                            dlg.Settings.EnableUseSingleSignOn,
                            dlg.Settings.UseSingleSignOn,
                            dlg.Settings.UserName,
                            dlg.Settings.Password);

                        if (!this.UseExternalSession)
                        {
                            session.CommitChanges();
                        }

                        dlg.Settings.HintText = result.HintText;
                        if (result.LogonResult == AuthorizationResult.Success)
                        {
                            locked = true;
                            dlg.Close();
                        }
                    }
                    else
                    {
                        locked = false;
                        dlg.Close();
                    }
                };

            ApplyIcon(dlg);
            HandleOwnerBounds(dlg, ownerBounds);

            try
            {
                opendialogs.Add(dlg);
                dlg.ShowDialogInterop();
            }
            finally
            {
                opendialogs.Remove(dlg);
            }

            return locked;
        }

        /// <summary>
        /// In the interactive path the dialog is prefilled with the current user name and a cleared
        /// password. Cancelling returns false; a true dialog result clears CurrentUser and returns
        /// true. The silent path logs off with the stored name and password of the current user,
        /// without any dialog.
        /// </summary>
        public bool Logoff(CredentialsDialogSettings settings, bool silent, Rect ownerBounds = default(Rect))
        {
            if (!silent)
            {
                this.CurrentUser.Do(
                    u => settings.UserName = u.Name);

                settings.EnableAutoLogon = false;
                settings.Password = null;

                var dlg = new CredentialsDialog() { Settings = settings, Title = MultiLang.Text("Lanbevel_UserManagement_Global_Logoff") };
                dlg.OkButtonClick += (s, e) =>
                    {
                        // Without a session there is nothing to log off, so the dialog closes with
                        // DialogResult true and the caller clears the user.
                        if (session != null)
                        {
                            AuthorizationResultDetails result = services.UserManagementClientService.Logoff(
                                session,
                                dlg.Settings.EnableUseSingleSignOn,
                                dlg.Settings.UseSingleSignOn,
                                dlg.Settings.UserName,
                                dlg.Settings.Password);

                            if (!this.UseExternalSession)
                            {
                                session.CommitChanges();
                            }

                            if (result.LogonResult == AuthorizationResult.Success)
                            {
                                dlg.DialogResult = true;
                                dlg.Settings.EnableClose = true;
                                dlg.Close();
                            }
                            else
                            {
                                dlg.Settings.HintText = result.HintText;
                            }
                        }
                        else
                        {
                            dlg.DialogResult = true;
                            dlg.Settings.EnableClose = true;
                            dlg.Close();
                        }
                    };
                ApplyIcon(dlg);
                HandleOwnerBounds(dlg, ownerBounds);
                try
                {
                    opendialogs.Add(dlg);
                    if (dlg.ShowDialogInterop() != true)
                    {
                        return false;
                    }
                }
                finally
                {
                    opendialogs.Remove(dlg);
                }

                CurrentUser = null;
            }
            else
            {
                bool result = false;
                AuthorizationResultDetails resultDetails = null;
                XpoUser currentUser = CurrentUser;

                if (session != null && currentUser != null)
                {
                    resultDetails = services.UserManagementClientService.Logoff(
                        session,
                        settings.EnableUseSingleSignOn,
                        settings.EnableUseSingleSignOn && (currentUser.AuthorizationSystemType == AuthorizationSystemType.ActiveDirectory || settings.UseSingleSignOn),
                        currentUser.Name,
                        currentUser.Password);

                    if (!this.UseExternalSession)
                    {
                        session.CommitChanges();
                    }
                }

                // Success when nobody is logged on (no session implies no user) or when the
                // service reports success. A session with no current user gives resultDetails
                // null, so the method returns false.
                if ((session == null && currentUser == null) || (resultDetails != null && resultDetails.LogonResult == AuthorizationResult.Success))
                {
                    CurrentUser = null;
                    result = true;
                }

                return result;
            }

            return true;
        }

        /// <summary>
        /// The silent path calls the service once with the given settings. The dialog path calls it
        /// on each OK until it succeeds or the dialog is closed. A missing session in the dialog
        /// path closes the dialog with false.
        /// </summary>
        public bool Logon(CredentialsDialogSettings settings, Rect ownerBounds = default(Rect), bool silent = false)
        {
            Func<CredentialsDialogSettings, IUserManagementClientService, AuthorizationResultDetails> logonMethod =
                (s, srv) => srv.Logon(session, s.EnableUseSingleSignOn, s.UseSingleSignOn, s.UserName, s.Password, silent);

            bool logon = false;
            if (silent)
            {
                // The silent path takes IsLoggedOn from the result, while the dialog path checks
                // LogonResult for Success.
                logon = logonMethod(settings, services.UserManagementClientService).IsLoggedOn;
            }
            else
            {
                var dlg = new CredentialsDialog
                              {
                                  Settings = settings,
                                  Title = MultiLang.Text("Lanbevel_UserManagement_Global_Logon")
                              };

                dlg.OkButtonClick +=
                    (s, e) =>
                        {
                            if (session != null)
                            {
                                AuthorizationResultDetails result = services.UserManagementClientService.Logon(
                                    session,
                                    dlg.Settings.EnableUseSingleSignOn,
                                    dlg.Settings.UseSingleSignOn,
                                    dlg.Settings.UserName,
                                    dlg.Settings.Password,
                                    silent);

                                if (!this.UseExternalSession)
                                {
                                    session.CommitChanges();
                                }

                                if (result.LogonResult == AuthorizationResult.Success)
                                {
                                    dlg.DialogResult = true;
                                    dlg.Settings.EnableClose = true;
                                    dlg.Close();
                                }
                                else
                                {
                                    dlg.Settings.HintText = result.HintText;
                                }
                            }
                            else
                            {
                                dlg.DialogResult = false;
                                dlg.Settings.EnableClose = true;
                                dlg.Close();
                            }
                        };

                ApplyIcon(dlg);
                HandleOwnerBounds(dlg, ownerBounds);

                try
                {
                    opendialogs.Add(dlg);
                    logon = dlg.ShowDialogInterop() == true;
                }
                finally
                {
                    opendialogs.Remove(dlg);
                }
            }

            // settings is the same object given to the dialog, so in the dialog path it holds the
            // values the user entered. Those values are copied into Recent, and CurrentUser is
            // resolved by name under the sync service, which raises CurrentUserChanged.
            if (logon && session != null)
            {
                recent.UserName = settings.UserName;
                recent.Password = settings.Password;
                recent.SingleSignOn = settings.UseSingleSignOn;
                recent.AutoLogon = settings.AutoLogon;

                services.SyncService.InvokeSynchronized(
                    () =>
                        {
                            this.CurrentUser = services.UserManagementClientService.GetUserByName(session, this.recent.UserName);
                        });

                return true;
            }

            return false;
        }

        /// <summary>
        /// Forwards to a static method of XpoPermission, so the mapping does not depend on this
        /// module's session.
        /// </summary>
        public void SetDisplayNameMultilangKeyMapping(string permissionName, string multilangKey)
        {
            XpoPermission.SetDisplayNameMultilangKeyMapping(permissionName, multilangKey);
        }

        /// <summary>
        /// Hosts the Active Directory editor in a plain DXWindow with no owner centering; the
        /// dialog result is ignored.
        /// </summary>
        public void ShowActiveDirectoryDialog()
        {
            var dlg = new DXWindow { Content = GetActiveDirectoryDialog() };
            ApplyIcon(dlg);
            try
            {
                opendialogs.Add(dlg);
                dlg.ShowDialogInterop();
            }
            finally
            {
                opendialogs.Remove(dlg);
            }
        }

        /// <summary>
        /// Returns false without a session or while a management editor is already open. Edits go
        /// into a nested unit of work. On OK it is committed into the parent session, which is
        /// committed too when owned. Cancelling disposes the nested unit of work and its changes
        /// with it. Exceptions are logged and rethrown.
        /// </summary>
        public bool ShowManagementDialog(UserManagementEditorSettings settings, IList<UserManagementEditorBase> additionalEditors = null, Rect ownerBounds = default(Rect))
        {
            bool result = false;

            try
            {
                if (session == null || this.opendialogs.OfType<UserManagementEditor>().Any())
                {
                    // disallow creation of mutliple management dialogs
                    return result;
                }

                LogManager
                    .GetLogger(typeof(UserManagementModule))
                    .Debug("Opening management dialog...");

                using (var nested = session.BeginNestedUnitOfWork())
                {
                    var userManagmentEditor = services.GetNewUserManagementEditor();

                    var userManagementEditorSettings = services.GetNewInternalUserManagementEditorSettings();
                    // ActiveUser is loaded from the parent session, while the editor works on the
                    // nested one.
                    userManagementEditorSettings.ActiveUser = CurrentUser;
                    userManagementEditorSettings.UserManagementSession = nested;
                    userManagementEditorSettings.UserManagementEditorSettings = settings;
                    userManagementEditorSettings.Icon = AppImage;
                    userManagementEditorSettings.ShowIcon = AppImage != null;

                    userManagmentEditor.DataContext = userManagementEditorSettings;

                    // Do skips a null list, so additionalEditors is optional.
                    additionalEditors.Do(editors => editors.ForEach(userManagmentEditor.AddAdditionalEditor));

                    ApplyIcon(userManagmentEditor);
                    userManagmentEditor.Resources.MergedDictionaries.Add(
                        new ResourceDictionary { Source = "Resources/Templates.xaml".ToLocalUri() });

                    HandleOwnerBounds(userManagmentEditor, ownerBounds);

                    opendialogs.Add(userManagmentEditor);
                    try
                    {
                        if (userManagmentEditor.ShowDialogInterop() == true)
                        {
                            result = true;
                            LogManager.GetLogger(typeof(UserManagementModule)).Debug("Usermanagement saved changes.");
                            nested.CommitChanges();

                            if (!this.UseExternalSession)
                            {
                                session.CommitChanges();
                            }

                        }
                    }
                    finally
                    {
                        // Detaching and clearing DataContext in finally releases the editor's
                        // bindings to the nested session even when showing it throws.
                        opendialogs.Remove(userManagmentEditor);
                        userManagmentEditor.Detach();
                        userManagmentEditor.DataContext = null;
                    }

                    LogManager
                        .GetLogger(typeof(UserManagementModule))
                        .Debug("Management dialog closed.");
                }
            }
            catch (Exception error)
            {
                LogManager.GetLogger(typeof(UserManagementModule)).Error(error);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Same name, compared case-insensitively, closes the dialog as a success without touching
        /// the session. Otherwise the order is: validate the new user, log off the previous user,
        /// then log on the new one. Validating first means wrong credentials never log off the
        /// current user. This path performs no commits.
        /// </summary>
        public bool SwitchUser(CredentialsDialogSettings settings, Rect ownerBounds = default(Rect))
        {
            settings.EnableAutoLogon = false;
            CurrentUser.Do(u => settings.UserName = u.Name);
            var dlg = new CredentialsDialog { Settings = settings, Title = MultiLang.Text("Lanbevel_Comwin_Client_Authorization_SwitchUserCredentialsDialog_Title") };
            bool success = false;
            dlg.OkButtonClick += (s, e) =>
                {
                    // same user -> we don't have to do anything
                    bool ignore = false;
                    this.CurrentUser.Do(u => ignore = string.Equals(u.Name, dlg.Settings.UserName, StringComparison.OrdinalIgnoreCase));

                    if (ignore)
                    {
                        dlg.Close();
                        success = true;
                        return;
                    }

                    // validate new user
                    AuthorizationResultDetails result =
                        services.UserManagementClientService.ValidateUser(
                            session,
                            dlg.Settings.EnableUseSingleSignOn,
                            dlg.Settings.UseSingleSignOn,
                            dlg.Settings.UserName,
                            dlg.Settings.Password);

                        dlg.Settings.HintText = result.HintText;

                    if (result.LogonResult != AuthorizationResult.Success)
                    {
                        return;
                    }

                    // log off current user
                    XpoUser previousUser = CurrentUser;
                    AuthorizationResultDetails logoffResult = previousUser == null
                        ? null
                        : services.UserManagementClientService.Logoff(
                            session,
                            dlg.Settings.EnableUseSingleSignOn,
                            dlg.Settings.UseSingleSignOn,
                            previousUser.Name,
                            previousUser.Password);

                    // IsLoggedOn still true means the previous user could not be logged off, so
                    // the switch stops with that user still set.
                    if (logoffResult != null && logoffResult.IsLoggedOn)
                    {
                        dlg.Settings.HintText = logoffResult.HintText;
                        return;
                    }

                    // From here a failed logon leaves nobody logged on. For example, if validation
                    // passed but Logon then fails, CurrentUser stays null and the hint is shown.
                    CurrentUser = null;

                    // log new user in
                    AuthorizationResultDetails logonResult =
                        services.UserManagementClientService.Logon(
                            session,
                            dlg.Settings.EnableUseSingleSignOn,
                            dlg.Settings.UseSingleSignOn,
                            dlg.Settings.UserName,
                            dlg.Settings.Password,
                            false);

                    if (!logonResult.IsLoggedOn)
                    {
                        dlg.Settings.HintText = logonResult.HintText;
                        return;
                    }

                    dlg.Close();

                    recent.UserName = dlg.Settings.UserName;
                    recent.Password = dlg.Settings.Password;
                    recent.SingleSignOn = dlg.Settings.UseSingleSignOn;
                    recent.AutoLogon = dlg.Settings.AutoLogon;

                    services.SyncService.InvokeSynchronized(
                        () =>
                            {
                                this.CurrentUser = services.UserManagementClientService.GetUserByName(session, this.recent.UserName);
                            });

                    success = true;
                };

            try
            {
                ApplyIcon(dlg);
                HandleOwnerBounds(dlg, ownerBounds);
                opendialogs.Add(dlg);
                dlg.ShowDialogInterop();
            }
            finally
            {
                opendialogs.Remove(dlg);
            }

            return success;
        }

        /// <summary>
        /// The dialog starts with close, auto logon and single sign-on disabled, and locked starts
        /// as true. Only successful paths set EnableClose before closing. The return value is true
        /// while the session stays locked, for example after an exception or other exit without a
        /// successful OK.
        /// </summary>
        public bool Unlock(CredentialsDialogSettings settings, Rect ownerBounds = default(Rect))
        {
            settings.EnableAutoLogon = false;
            settings.EnableUseSingleSignOn = false;
            settings.EnableClose = false;
            var dlg = new CredentialsDialog { Settings = settings, Title = MultiLang.Text("Lanbevel_Comwin_Client_Authorization_UnLockCredentialsDialog_Title") };
            bool locked = true;
            dlg.OkButtonClick +=
                (s, e) =>
                {
                    if (this.CurrentUser == null)
                    {
                        dlg.Settings.EnableClose = true;
                        dlg.Close();
                        locked = false;
                    }

                    // Ordinal and case-sensitive, unlike SwitchUser. For example, current "Admin"
                    // and entered "admin" take the Logon path. On success that path replaces
                    // CurrentUser with the user named in the result.
                    if (!string.Equals(currentUserName, dlg.Settings.UserName, StringComparison.Ordinal))
                    {
                        var logonResult = services.UserManagementClientService.Logon(
                            session,
                            dlg.Settings.EnableUseSingleSignOn,
                            dlg.Settings.UseSingleSignOn,
                            dlg.Settings.UserName,
                            dlg.Settings.Password,
                            false);

                        if (!this.UseExternalSession)
                        {
                            session.CommitChanges();
                        }

                        if (logonResult.IsLoggedOn)
                        {
                            CurrentUser = services.UserManagementClientService.GetUserByName(session, logonResult.UserName);
                            dlg.Settings.EnableClose = true;
                            dlg.Close();
                            locked = false;
                        }
                        else
                        {
                            dlg.Settings.HintText = logonResult.HintText;
                        }
                    }
                    else
                    {
                        // When the name equals the stored current user name, only the credentials
                        // are checked and the logged-on user stays the same.
                        AuthorizationResultDetails result = services.UserManagementClientService.ValidateUser(
                            session,
                            dlg.Settings.EnableUseSingleSignOn,
                            dlg.Settings.UseSingleSignOn,
                            dlg.Settings.UserName,
                            dlg.Settings.Password);

                        if (!this.UseExternalSession)
                        {
                            session.CommitChanges();
                        }

                        if (result.LogonResult == AuthorizationResult.Success)
                        {
                            dlg.Settings.EnableClose = true;
                            dlg.Close();
                            locked = false;
                        }
                        else
                        {
                            dlg.Settings.HintText = result.HintText;
                        }
                    }
                };
            try
            {
                ApplyIcon(dlg);
                HandleOwnerBounds(dlg, ownerBounds);
                opendialogs.Add(dlg);
                dlg.ShowDialogInterop();
            }
            finally
            {
                opendialogs.Remove(dlg);
            }

            return locked;
        }

        #region Event invocation
        /// <summary>
        /// Do skips the call when nothing is subscribed to the backing event.
        /// </summary>
        protected virtual void OnCurrentUserChanged(EventArgs args)
        {
            CurrentUserChangedInternal.Do(handler => handler(this, args));
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Runs on every Init. If no user is named "master", it creates one with only its name set
        /// and commits at once, independent of any initializer.
        /// </summary>
        private static void CheckMasterUser(UnitOfWork session)
        {
            var masterUser = new XPQuery<XpoUser>(session).FirstOrDefault(user => user.Name == "master");
            if (masterUser == null)
            {
                new XpoUser(session) { Name = "master" }.Save();
                session.CommitChanges();
            }
        }

        /// <summary>
        /// A default Rect, with all values zero, means no owner was given and WPF's normal
        /// placement applies. Otherwise the dialog is centered on the owner once it has loaded and
        /// its ActualWidth and ActualHeight are known.
        /// </summary>
        private static void HandleOwnerBounds(Window dialog, Rect ownerBounds = default(Rect))
        {
            if (ownerBounds == default(Rect))
            {
                return;
            }

            // The handler is declared before it is assigned so the lambda can unsubscribe itself,
            // which limits centering to the first Loaded event.
            RoutedEventHandler loadedHandler = null;

            loadedHandler = (s, e) =>
                {
                    dialog.Loaded -= loadedHandler;

                    // calculate left position
                    dialog.WindowStartupLocation = WindowStartupLocation.Manual;
                    // Example: if CenterY returns 350 and the dialog is 300 high, Top becomes 200.
                    dialog.Top = ownerBounds.CenterY() - (dialog.ActualHeight / 2);
                    dialog.Left = ownerBounds.CenterX() - (dialog.ActualWidth / 2);
                };
            dialog.Loaded += loadedHandler;
        }

        /// <summary>
        /// The master user check always runs first. The optional initializer then gets the session
        /// and client service, and its changes are committed right after it returns.
        /// </summary>
        private void InitDatabase(UnitOfWork initSession, Action<Session, IUserManagementClientService> databaseInitializer)
        {
            CheckMasterUser(initSession);
            databaseInitializer.Do(
                fkt =>
                    {
                        fkt(initSession, services.UserManagementClientService);
                        initSession.CommitChanges();
                    });
        }

        /// <summary>
        /// ShowIcon follows whether AppImage yielded an image, so windows show no empty icon slot.
        /// </summary>
        private void ApplyIcon(DXWindow dlg)
        {
            dlg.Icon = AppImage;
            dlg.ShowIcon = dlg.Icon != null;
        }
        #endregion

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Runs its body once. It disposes the owned container and the session, including a session
        /// handed in through Init(UnitOfWork). The class has no finalizer, so disposing is true on
        /// every call made from this code.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    rootContainer?.Dispose();

                    if (session != null)
                    {
                        session.Dispose();
                        session = null;
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// Plain holder behind Recent. The password is kept as it was entered in the settings.
        /// </summary>
        private class RecentInfo : IRecent
        {
            public bool AutoLogon { get; set; }

            public string Password { get; set; }

            public bool SingleSignOn { get; set; }

            public string UserName { get; set; }
        }

        /// <summary>
        /// Used only by the standalone constructor. Each instance serializes calls through its own
        /// lock object, and exceptions go only to the optional onError callback.
        /// </summary>
        private class UserManagementClientOnlySessionSyncService : IUserManagementXpoSyncService, ISynchronizable
        {
            public T ExecuteSyncronized<T>(Func<T> action, Action<Exception> onError = null)
            {
                var result = default(T);

                // The lambda writes into result, so result stays default(T) when the action
                // throws.
                this.InvokeSynchronized(() => result = action(), onError);

                return result;
            }

            public void HandleException(Exception error)
            {
                throw error;
            }

            public void InvokeSynchronized(Action action, Action<Exception> onError = null)
            {
                Action innerAction = () =>
                    {
                        try
                        {
                            action();
                        }
                        catch (Exception e)
                        {
                            onError?.Invoke(e);
                        }
                    };

                if (SyncRoot != null)
                {
                    // Monitor locks are re-entrant, so a synchronized call nested inside another
                    // on the same thread does not block.
                    lock (SyncRoot)
                    {
                        innerAction();
                    }
                }
                else
                {
                    innerAction();
                }
            }

            public object SyncRoot { get; } = new object();
        }

        /// <summary>
        /// Resolved from the container. The module calls each GetNew member when it needs a
        /// separate control, settings object or worker for one dialog or one call.
        /// </summary>
        public interface IServiceDependencies
        {
            IUserManagementClientService UserManagementClientService { get; }

            IUserManagementXpoSyncService SyncService { get; }

            AuthorizationSystemConfigurationEditor GetNewAuthorizationSystemConfigurationEditor();

            UserManagementEditor GetNewUserManagementEditor();

            InternalUserManagementEditorSettings GetNewInternalUserManagementEditorSettings();

            ActiveDirectorySyncronizationWorker GetNewActiveDirectorySyncronizationWorker();
        }
    }
}
