/*
 * Editor page for choosing which Active Directory groups to import into the user-management data.
 * The first time it becomes visible it loads groups through ActiveDirectoryGroupsCallback. The
 * Synchronize button sends the groups flagged ImportGroup to UserManagementClientService and
 * reloads the list. Closing without cancel sends them again with a different final flag. Both send
 * paths read groupsSource, which the grid's ItemsSourceChanged handler keeps up to date, and
 * settings come from DataContext as InternalUserManagementEditorSettings.
 */
using Autofac;
using Lanbevel.UserManagement.Contract;
using Lanbevel.UserManagement.DAO;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.Wpf.ExtensionMethods;
using DevExpress.Xpf.Core;
using DevExpress.Xpo;
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Lanbevel.UserManagement.Client
{
    /// <summary>
    /// Interaction logic for AuthorizationSystemConfigurationEditor.xaml
    /// </summary>
    public partial class AuthorizationSystemConfigurationEditor
    {
        #region IServiceDependencies

        /// <summary>
        /// Extends the base dependencies with the client service used here for the domain, the
        /// group lookup and the group changes.
        /// </summary>
        public new interface IServiceDependencies : UserManagementEditorBase.IServiceDependencies
        {
            IUserManagementClientService UserManagementClientService { get; }
        }

        #endregion

        #region Constructors

        public AuthorizationSystemConfigurationEditor(IServiceDependencies services, ILog logger) :
            base(services, logger)
        {
            this.services = services;
            this.logger = logger;

            this.IsVisibleChanged += this.AuthorizationSystemConfigurationEditorIsVisibleChanged;

            // Default loader for groups. It reads the base Services cast to this interface, so
            // base(services, logger) must already have stored them. The property is public and
            // settable, so callers may replace it.
            this.ActiveDirectoryGroupsCallback = this.Services.UserManagementClientService.GetActiveDirectoryGroups;
            this.Name = "authorizationSystemConfigurationEditor";

            this.InitializeComponent();

            // Forces a redraw once the control has loaded.
            this.Loaded += (s, e) => this.InvalidateVisual();
        }

        #endregion

        #region Event Handlers

        private void AuthorizationSystemConfigurationEditorIsVisibleChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            // Only runs on a change to visible. Changes to hidden do nothing and keep the
            // subscription.
            if (this.IsVisible)
            {
                this.DataContext.DoAs((InternalUserManagementEditorSettings settings) =>
                {
                    // A null callback, or a callback returning null, yields an empty list instead
                    // of null. The lookup runs on the calling thread, and only the assignment is
                    // marshalled through UiAction or, when that is null, Dispatcher.Invoke.
                    var groups = this.ActiveDirectoryGroupsCallback?.Invoke(settings.AllGroups)
                                 ?? Enumerable.Empty<ActiveDirectoryGroup>();

                    (this.UiAction ?? this.Dispatcher.Invoke)(() =>
                    {
                        this.ActiveDirectoryGroups = groups;
                    });
                });

                // Unsubscribes after the first visible change, so the initial load happens only
                // once per instance.
                this.IsVisibleChanged -= this.AuthorizationSystemConfigurationEditorIsVisibleChanged;
            }
        }

        private void SynchronizeButtonClick(object sender, RoutedEventArgs e)
        {
            // Shows the wait indicator and pumps the dispatcher so it is drawn before the blocking
            // work below, which runs on the UI thread.
            this.waitIndicator.Visibility = Visibility.Visible;
            DispatcherHelper.UpdateLayoutAndDoEvents(this);

            // Stay null unless the DataContext lambda assigns them.
            XPCollection<XpoGroup> existingGroups = null;
            XPCollection<XpoUser> existingUsers = null;

            this.DataContext.DoAs((InternalUserManagementEditorSettings settings) =>
            {
                existingGroups = settings.AllGroups;
                existingUsers = settings.AllUsers;
            });

            System.Threading.Thread.Sleep(100);

            this.groupsSource.DoAs((IEnumerable<ActiveDirectoryGroup> groups) =>
            {
                this.services.UserManagementClientService.ChangeActiveDirectoryGroups(
                    existingGroups, existingUsers, groups.Where(group => group.ImportGroup), true);

                this.ChangeActiveDirectoryGroupsCallback?.Invoke();
            });

            this.waitIndicator.Visibility = Visibility.Collapsed;
            DispatcherHelper.UpdateLayoutAndDoEvents(this);

            System.Threading.Thread.Sleep(200);

            // Reloads the groups after the change so the grid reflects the new stored state.
            // LastSync is stamped in UTC in the same UI action.
            this.DataContext.DoAs((InternalUserManagementEditorSettings settings) =>
            {
                var groupsCallback = this.ActiveDirectoryGroupsCallback
                                     ?? (_ => Enumerable.Empty<ActiveDirectoryGroup>());
                var groups = groupsCallback(settings.AllGroups);

                (this.UiAction ?? this.Dispatcher.Invoke)(() =>
                {
                    this.ActiveDirectoryGroups = groups;

                    settings.UserManagementEditorSettings.LastSync = DateTime.UtcNow;
                });
            });
        }

        private void ActiveDirectoryGroupsControlItemsSourceChanged(object sender, DevExpress.Xpf.Grid.ItemsSourceChangedEventArgs e)
        {
            // A null new source keeps the previous one, so sync and close still see the last
            // non-null source shown in the grid.
            this.groupsSource = e.NewItemsSource ?? this.groupsSource;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Creates one converter on first access and shares it across all instances.
        /// </summary>
        public static IMultiValueConverter SyncDateConverter => syncDateConverter
                                                                ?? (syncDateConverter = new LastSyncDateConverter());

        /// <summary>
        /// A null domain from the service becomes an empty string for binding.
        /// </summary>
        public string ActiveDirectoryDomain
            => this.services.UserManagementClientService.GetActiveDirectoryDomain() ?? string.Empty;

        public Func<XPCollection<XpoGroup>, IEnumerable<ActiveDirectoryGroup>> ActiveDirectoryGroupsCallback { get; set; }
        public Action ChangeActiveDirectoryGroupsCallback { get; set; }

        /// <summary>
        /// Backed by a read-only dependency property. The public setter writes through the private
        /// key, so bindings see changes.
        /// </summary>
        public IEnumerable<ActiveDirectoryGroup> ActiveDirectoryGroups
        {
            get { return this.GetValue(ActiveDirectoryGroupsProperty) as IEnumerable<ActiveDirectoryGroup>; }
            set { this.SetValue(ActiveDirectoryGroupsPropertyKey, value); }
        }

        public DateTime ScheduledSyncDateTime { get; private set; }
        /// <summary>
        /// Replaces Dispatcher.Invoke for the UI-side assignments when set.
        /// </summary>
        public Action<Action> UiAction { get; set; }

        protected override int OrderInternal => 0;
        protected override string NavBarUidInternal => this.MultilangKeyInternal;
        protected override NavigationBarTarget TargetInternal => NavigationBarTarget.ActiveDirectory;
        protected override string MultilangKeyInternal => "Lanbevel_UserManagment_Editor_NavBar_UserSection_ActiveDirectoryItem_Header";
        /// <summary>
        /// Hides the base Services. The as cast gives null when the base dependencies do not
        /// implement this interface.
        /// </summary>
        private new IServiceDependencies Services => base.Services as IServiceDependencies;

        #endregion

        #region BeforeClosing

        /// <summary>
        /// Changes are only sent when closing is not canceled. The finally block hides the
        /// indicator even if the service call throws. Detach and the base call run in both cases.
        /// </summary>
        protected override void BeforeClosingInternal(bool canceled)
        {
            if (!canceled)
            {
                this.waitIndicator.Visibility = Visibility.Visible;
                DispatcherHelper.UpdateLayoutAndDoEvents(this);

                try
                {
                    this.DataContext.DoAs((InternalUserManagementEditorSettings settings) =>
                    {
                        this.groupsSource.DoAs((IEnumerable<ActiveDirectoryGroup> groups) =>
                        {
                            this.services.UserManagementClientService.ChangeActiveDirectoryGroups(
                                settings.AllGroups, settings.AllUsers, groups.Where(group => group.ImportGroup), false);

                            this.ChangeActiveDirectoryGroupsCallback?.Invoke();
                        });
                    });
                }
                finally
                {
                    this.waitIndicator.Visibility = Visibility.Collapsed;
                    DispatcherHelper.UpdateLayoutAndDoEvents(this);
                }
            }

            this.Detach(true, true, true);
            base.BeforeClosingInternal(canceled);
        }

        #endregion



        #region Dependency Properties

        /// <summary>
        /// Read-only registration with a null default. Only code holding this key can set the
        /// value.
        /// </summary>
        private static readonly DependencyPropertyKey ActiveDirectoryGroupsPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "ActiveDirectoryGroups",
                typeof(IEnumerable<ActiveDirectoryGroup>),
                typeof(AuthorizationSystemConfigurationEditor),
                new PropertyMetadata(null));

        private static readonly DependencyProperty ActiveDirectoryGroupsProperty =
            ActiveDirectoryGroupsPropertyKey.DependencyProperty;

        #endregion

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #region Private Fields

        private readonly IServiceDependencies services;
        private readonly ILog logger;

        private static IMultiValueConverter syncDateConverter;

        /// <summary>
        /// Last non-null grid items source, stored as object and read through DoAs as a sequence of
        /// ActiveDirectoryGroup.
        /// </summary>
        private object groupsSource;

        #endregion

        /// <summary>
        /// Raises PropertyChanged with the given arguments when there are subscribers.
        /// </summary>
        protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            this.PropertyChanged?.Invoke(this, args);
        }
    }
}
