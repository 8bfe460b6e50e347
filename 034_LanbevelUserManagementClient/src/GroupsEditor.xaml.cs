/*
 * Edits user groups and the roles each group holds, in two DevExpress grids. Groups, roles, the
 * session and the settings are read from the DataContext through
 * InternalUserManagementEditorSettings on every access. AddGroup and RemoveGroup create or delete
 * an XpoGroup, update the shared AllGroups collection, refresh the groups grid and raise
 * GroupAdded or GroupRemoved. The roles grid's unbound checkbox column reads and writes the
 * focused group's Roles, so that grid is refreshed whenever the focused group changes or the
 * control becomes visible. Group names are checked, ignoring case, against the other undeleted
 * groups in the session.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autofac;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils;
using Lanbevel.Utils.Data.ExtensionMethods;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.Wpf;
using Lanbevel.UserManagement.DAO;

using DevExpress.Data;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpo;
using DevExpress.Xpf.Grid;
using log4net;

namespace Lanbevel.UserManagement.Client
{
    /// <summary>
    ///   <para>Represents the GroupsEditor control.</para>
    /// </summary>
    public partial class GroupsEditor
    {
        #region Delegates, Events and Triggers

        /// <summary>
        /// AddGroup is always enabled; RemoveGroup is enabled only when the focused row is a group
        /// with no users.
        /// </summary>
        public static readonly RoutedUICommand AddGroup = new RoutedUICommand("Add", "AddGroup", typeof(GroupsEditor));
        public static readonly RoutedUICommand RemoveGroup = new RoutedUICommand("Remove", "RemoveGroup", typeof(GroupsEditor));

        /// <summary>
        /// The public events only forward subscriptions to the private backing events, which only
        /// OnGroupAdded and OnGroupRemoved raise.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Compiler bug!")]
        public event EventHandler<GroupAddedEventArgs> GroupAdded
        {
            add
            {
                GroupAddedInternal += value;
            }
            remove
            {
                GroupAddedInternal -= value;
            }
        }
        public event EventHandler<GroupRemovedEventArgs> GroupRemoved
        {
            add
            {
                GroupRemovedInternal += value;
            }
            remove
            {
                GroupRemovedInternal -= value;
            }
        }
        private event EventHandler<GroupAddedEventArgs> GroupAddedInternal;
        private event EventHandler<GroupRemovedEventArgs> GroupRemovedInternal;

        #endregion

        #region Constructors

        public GroupsEditor(IServiceDependencies services, ILog logger) : base(services, logger)
        {
            InitializeComponent();
            // Both grids are refreshed through the sync service each time the control becomes
            // visible, and not when it is hidden.
            IsVisibleChanged += (s, e) =>
            {
                if (IsVisible)
                {
                    Services.SyncService.InvokeSynchronized(
                        () =>
                        {
                            groupsGrid.RefreshData();
                            rolesGrid.RefreshData();
                        }
                    );
                }
            };
        }

        #endregion

        #region Members

        /// <summary>
        /// When this is false, the row filter lists only ComWIN groups.
        /// </summary>
        public bool UseActiveDirectory
        {
            get
            {
                return InternalUserManagementEditorSettings.FromSettings(DataContext, settings => settings.UserManagementEditorSettings.UseActiveDirectory);
            }
        }

        public Session UserManagementSession
        {
            get
            {
                return InternalUserManagementEditorSettings.FromSettings(DataContext, settings => settings.UserManagementSession);
            }
        }

        #endregion

        #region Events & eventhandlers

        protected virtual void OnGroupAdded(GroupAddedEventArgs groupAddedEventArgs)
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null invocation.
            var groupAdded = GroupAddedInternal;
            if (groupAdded != null)
            {
                groupAdded(this, groupAddedEventArgs);
            }
        }

        protected virtual void OnGroupRemoved(GroupRemovedEventArgs groupRemovedEventArgs)
        {
            var groupRemoved = GroupRemovedInternal;
            if (groupRemoved != null)
            {
                groupRemoved(this, groupRemovedEventArgs);
            }
        }

        #endregion

        #region Auxilliary

        private void AddGroupCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void AddGroupExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The group is saved before it joins AllGroups. It is then focused with its editor
            // open so its default name can be changed at once.
            UserManagementSession.Do(
                session =>
                {
                    var group = new XpoGroup(session)
                    {
                        Name = GetNextGroupName(AllGroups)
                    };
                    group.Save();

                    AllGroups.Add(group);
                    groupsGrid.RefreshData();

                    groupsGrid.CurrentItem = group;
                    groupsView.ShowEditor();

                    OnGroupAdded(new GroupAddedEventArgs(group));
                }
            );
        }

        /// <summary>
        /// Tries numbered default names from 1 upward until one matches no name in the collection
        /// exactly, with case counting. For example, with the texts for 1 and 2 taken, it returns
        /// the one for 3.
        /// </summary>
        private string GetNextGroupName(IEnumerable<XpoGroup> groups)
        {
            bool reloop;
            int i = 1;

            string newName;
            do
            {
                newName = MultiLang.Text("Lanbevel_UserManagment_GroupEditor_DefaultGroupName", i++);
                reloop = groups.Any(g => g.Name.Equals(newName));
            }
            while (reloop);

            return newName;
        }

        /// <summary>
        /// The row index is used as an index into AllRoles, and the group comes from the focused
        /// row of the groups view. Nothing is read or stored when either of them is missing.
        /// </summary>
        private void GridControlCustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.Column == null)
            {
                return;
            }

            var group = groupsView.FocusedRowData.Row as XpoGroup;
            var role = (AllRoles.Count > e.ListSourceRowIndex) ? AllRoles[e.ListSourceRowIndex] : null;

            if (group != null && role != null)
            {
                Services.SyncService.InvokeSynchronized(
                    () =>
                    {
                        if (e.IsSetData)
                        {
                            var value = (bool)e.Value;
                            // A checked value adds the role only when it is absent, so no
                            // duplicate is created. An unchecked value removes the role.
                            if (value && !group.Roles.Contains(role))
                            {
                                group.Roles.Add(role);
                            }
                            else if (!value)
                            {
                                group.Roles.Remove(role);
                            }
                        }
                        else
                        {
                            e.Value = group.Roles.Contains(role);
                        }
                    }
                );
            }
        }

        private void GroupNameValidation(object sender, ValidationEventArgs e)
        {
            XpoGroup group = null;

            // The group is taken from the editor's cell data, not from the focused row. If the
            // sender is not a TextEdit bound to EditGridCellData, group stays null and no
            // duplicate check runs.
            sender.DoAs<object, TextEdit>(te => te.DataContext.DoAs<object, EditGridCellData>(data=>group = data.RowData.Row as XpoGroup));

            var groupName = e.Value as string;

            if (group != null && UserManagementSession != null)
            {
                var allExistingGroups = group.Session.GetAllObjects<XpoGroup>();

                // Deleted groups and the edited group itself are skipped. So changing only the
                // casing of a group's own name is valid, but "Admins" clashes with another live
                // group named "admins".
                var groups = allExistingGroups.Where(user => !user.IsDeleted && user.Name.Equals(groupName, StringComparison.OrdinalIgnoreCase) && user != group).ToList();

                e.IsValid = !groups.Any();
                if (!e.IsValid)
                {
                    // With Active Directory off, a clash with a group of another authorization
                    // system gets its own message. The row filter hides such a group from the
                    // grid.
                    var isActiveDirectoryDuplicate = UseActiveDirectory == false && groups.Any(user => user.AuthorizationSystemType != AuthorizationSystemType.ComWIN);

                    e.ErrorContent = MultiLang.Text(
                        isActiveDirectoryDuplicate ? "Lanbevel_UserManagment_DuplicateActiveDirectoryPropertyValueMessage" : "DAO_DuplicatePropertyValueMessage",
                        CultureInfo.CurrentCulture,
                        MultiLang.Text("DAO_Group", CultureInfo.CurrentCulture),
                        MultiLang.Text("DAO_Name", CultureInfo.CurrentCulture)
                    );
                }
            }

            if (groupsGrid.View.ActiveEditor != null)
            {
                // Every validation, valid or not, lets the user leave the editor while the value
                // is invalid.
                groupsGrid.View.ActiveEditor.InvalidValueBehavior = InvalidValueBehavior.AllowLeaveEditor;
            }
            e.Handled = true;
        }

        private void GroupsGridCustomRowFilter(object sender, RowFilterEventArgs e)
        {
            var groups = AllGroups;
            // An index outside AllGroups gives no group, which hides the row.
            var group = (groups.Count > e.ListSourceRowIndex && e.ListSourceRowIndex > -1) ? groups[e.ListSourceRowIndex] : null;

            // A row is shown only for an undeleted group that is either a ComWIN group or listed
            // while Active Directory is in use.
            e.Visible = group != null && !group.IsDeleted && (UseActiveDirectory || group.AuthorizationSystemType == AuthorizationSystemType.ComWIN);
            e.Handled = true;
        }

        /// <summary>
        /// The checkbox values in the roles grid depend on the focused group, so they must be
        /// reloaded when focus moves.
        /// </summary>
        private void GroupsViewCurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            rolesGrid.RefreshData();
        }

        private void GroupsViewShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // Groups that belong to an authorization system cannot be edited in place. Rows that
            // are not groups leave Cancel unchanged.
            e.Row.DoAs<object, XpoGroup>(g => e.Cancel = g.IsAuthorizationSystemGroup);
            e.Handled = true;
        }

        private void RemoveGroupCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The user count is read through the sync service. If the focused row is not a group,
            // CanExecute keeps its default value.
            groupsView.FocusedRowData.Row.DoAs<object, XpoGroup>(group => e.CanExecute = Services.SyncService.ExecuteSyncronized(() => group.Users.Count == 0));
            e.Handled = true;
        }

        private void RemoveGroupExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var group = groupsView.FocusedRowData.Row as XpoGroup;
            var confirmText = MultiLang.Text("Lanbevel_UserManagment_UserDetailEditor_ConfirmDeleteGroup", group.Name);

            if (CustomMessageBox.ShowDialog(confirmText, MultiLang.Text("Lanbevel_UserManagment_Global_UserManagenement"), MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.No, true, null, true, CustomMessageBoxId.Question) == MessageBoxResult.Yes)
            {
                // The Id is captured before Delete. Subscribers are told before the group leaves
                // AllGroups and the grid is refreshed.
                var groupRemovedEventArgs = new GroupRemovedEventArgs(group.Id);
                group.Delete();
                OnGroupRemoved(groupRemovedEventArgs);
                AllGroups.Remove(group);
                groupsGrid.RefreshData();
            }
            e.Handled = true;
        }

        private void RolesGridCustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // If the first value is not a role, the result is -1 whatever the second is. Two roles
            // are compared by Name ordinally, so case counts.
            var role1 = e.Value1 as XpoRole;
            var role2 = e.Value2 as XpoRole;

            if (role1 == null)
                e.Result = -1;
            else
                if (role2 == null)
                    e.Result = 1;
                else
                    e.Result = string.Compare(role1.Name, role2.Name, StringComparison.Ordinal);

            e.Handled = true;
        }

        private void RolesPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space toggles each selected role on the focused group: a role whose Id is missing
            // from Roles is added, otherwise it is removed. Any other key passes on unhandled, but
            // the roles grid is still refreshed while a group is focused.
            var group = groupsView.FocusedRowData.Row;
            group.DoAs<object, XpoGroup>(
                g =>
                {
                    if (e.Key == Key.Space)
                    {
                        rolesGrid.SelectedItems.OfType<XpoRole>().ForEach(
                            role =>
                            {
                                if (g.Roles.All(r => r.Id != role.Id))
                                {
                                    g.Roles.Add(role);
                                }
                                else
                                {
                                    g.Roles.Remove(role);
                                }
                            }
                        );
                        e.Handled = true;
                    }

                    rolesGrid.RefreshData();
                }
            );
        }

        /// <summary>
        /// Posting the editor on every change commits the edited value to the grid right away,
        /// instead of when the editor closes.
        /// </summary>
        private void TableViewCellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            (sender as TableView)?.PostEditor();
        }

        #endregion

        #region Properties implementation

        protected override int OrderInternal
        {
            get { return 0; }
        }

        protected override string NavBarUidInternal
        {
            get
            {
                return "Lanbevel_UserManagment_Editor_NavBar_GroupsSection_GeneralItem_Header";
            }
        }

        protected override NavigationBarTarget TargetInternal
        {
            get
            {
                return NavigationBarTarget.Groups;
            }
        }

        protected override string MultilangKeyInternal
        {
            get
            {
                return "Lanbevel_UserManagment_Global_Groups";
            }
        }

        /// <summary>
        /// Narrows the base Services to IServiceDependencies; the cast throws if the base holds any
        /// other type.
        /// </summary>
        private new IServiceDependencies Services
        {
            get
            {
                return (IServiceDependencies)base.Services;
            }
        }

        private XPCollection<XpoGroup> AllGroups
        {
            get
            {
                // When the settings give null, a new empty collection is returned on each access.
                // Items added to that fallback are not kept between accesses.
                return InternalUserManagementEditorSettings.FromSettings(DataContext, settings => settings.AllGroups) ?? new XPCollection<XpoGroup>();
            }
        }

        private XPCollection<XpoRole> AllRoles
        {
            get
            {
                return InternalUserManagementEditorSettings.FromSettings(DataContext, settings => settings.AllRoles) ?? new XPCollection<XpoRole>();
            }
        }

        private bool ShowIcon
        {
            get
            {
                return InternalUserManagementEditorSettings.FromSettings(DataContext, settings => settings.ShowIcon);
            }
        }

        #endregion
    }
}
