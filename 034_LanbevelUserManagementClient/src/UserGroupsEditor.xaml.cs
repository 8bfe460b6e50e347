/*
 * Shows group membership as a grid: each row is a group from the editor settings, and after the
 * fixed group column there is one unbound column per user. When the control becomes visible, the
 * user columns are rebuilt from the session inside the sync service and the grid is refreshed.
 * Each cell is then read and written through the unbound-data handler, which turns membership into
 * a ReferenceType or a bool. Deleted entries are hidden from both rows and columns, and so are
 * non-ComWIN entries unless Active Directory is in use. A fixed rank table decides how cells sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autofac;
using Lanbevel.UserManagement.Client.Resources;
using Lanbevel.UserManagement.Contract;
using Lanbevel.UserManagement.DAO;
using Lanbevel.Utils.Data.ExtensionMethods;
using Lanbevel.Utils.ExtensionMethods;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using DevExpress.Xpo;
using DevExpress.XtraGrid;
using log4net;
using CancelEventArgs = System.ComponentModel.CancelEventArgs;
using EnumerableExtensions = Lanbevel.Utils.ExtensionMethods.EnumerableExtensions;

namespace Lanbevel.UserManagement.Client
{
    public partial class UserGroupsEditor : UserManagementEditorBase
    {
        public UserGroupsEditor(IServiceDependencies services, ILog logger) : base(services, logger)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Read from the editor settings held in DataContext. When false, only ComWIN users get
        /// columns and only ComWIN groups get rows.
        /// </summary>
        public bool UseActiveDirectory => InternalUserManagementEditorSettings.FromSettings(DataContext, settings => settings.UserManagementEditorSettings.UseActiveDirectory);

        protected override int OrderInternal => 1;

        protected override NavigationBarTarget TargetInternal => NavigationBarTarget.User;

        protected override string MultilangKeyInternal => "Lanbevel_UserManagment_Editor_NavBar_UserSection_GroupsItem_Header";

        protected override string NavBarUidInternal => MultilangKeyInternal;
        
        private IServiceDependencies Services => (IServiceDependencies)base.Services;

        /// <summary>
        /// The list source row index picks a group from this collection. When the settings give no
        /// groups, an empty collection is used, so the index checks below find no group.
        /// </summary>
        private XPCollection<XpoGroup> AllGroups
        {
            get
            {
                return InternalUserManagementEditorSettings.FromSettings(DataContext, settings => settings.AllGroups) ??
                       new XPCollection<XpoGroup>();
            }
        }

        /// <summary>
        /// The group column keeps list source order by comparing row indexes. User columns compare
        /// the rank of each cell value from unboundColumnDataSortMappings.
        /// </summary>
        private void GridCustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            if (e.Column.Name == colGroups.Name)
            {
                e.Result = e.ListSourceRowIndex1.CompareTo(e.ListSourceRowIndex2);
                e.Handled = true;
                return;
            }
            // A value missing from the table leaves its rank at 0, so it sorts before every mapped
            // value. For example, false (3) against LockedReference (4) gives -1, so false comes
            // first.
            int sortOrder1;
            unboundColumnDataSortMappings.TryGetValue(e.Value1, out sortOrder1);
            int sortOrder2;
            unboundColumnDataSortMappings.TryGetValue(e.Value2, out sortOrder2);
            e.Result = sortOrder1.CompareTo(sortOrder2);
            e.Handled = true;
        }

        /// <summary>
        /// The column's Tag is the user and the row index picks the group. Both reads and writes
        /// run inside the sync service.
        /// </summary>
        private void GridCustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.Column == null) return;
            var user = e.Column.Tag as XpoUser;
            // For rows past the end of AllGroups there is no group, and the cell is left
            // untouched.
            var group = AllGroups.Count > e.ListSourceRowIndex ? AllGroups[e.ListSourceRowIndex] : null;
            if (user != null && group != null)
            {
                Services.SyncService.InvokeSynchronized(
                    () =>
                    {
                        if (e.IsGetData)
                        {
                            // When neither side is ComWIN, the value is a locked ReferenceType
                            // based on object membership. Otherwise it is a bool matched by group
                            // name.
                            if (user.AuthorizationSystemType != AuthorizationSystemType.ComWIN &&
                                group.AuthorizationSystemType != AuthorizationSystemType.ComWIN)
                            {
                                e.Value = user.Groups.Contains(group) ? ReferenceType.LockedReference : ReferenceType.LockedNoReference;
                            }
                            else
                            {
                                e.Value = user.Groups.Any(x => string.Equals(x.Name, group.Name));
                            }
                        }
                        else
                        {
                            // Only LockedReference and true mean membership. Any other value, null
                            // included, removes the group.
                            var add = e.Value is ReferenceType && (ReferenceType) e.Value == ReferenceType.LockedReference ||
                                      e.Value is bool && (bool) e.Value;
                            if (add)
                            {
                                // Matching by name stops a second group with the same name from
                                // being added.
                                if (!user.Groups.Any(x => string.Equals(x.Name, group.Name)))
                                {
                                    user.Groups.Add(group);
                                }
                            }
                            if(!add)
                            {
                                user.Groups.Remove(group);
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// Posts the editor value at once, so each change reaches the unbound setter without
        /// waiting for the edit to end.
        /// </summary>
        private void TableViewCellValueChanging(object sender, CellValueChangedEventArgs e)
        {
          (sender as TableView)?.PostEditor();
        }

        /// <summary>
        /// Columns are rebuilt only when the control is visible and the current user columns are
        /// empty or differ, in order, from the filtered users sorted by name. Otherwise the
        /// existing columns and their fitted widths stay.
        /// </summary>
        private void UpdateColumns(Session session)
        {

            // Deleted users and the user named Master, in any case, get no column.
            var allXpoUsers = session.GetAllObjects<XpoUser>()
                .Where(x => !x.IsDeleted)
                .Where(x => !string.Equals(x.Name, "Master", StringComparison.OrdinalIgnoreCase))
                .Where(x => UseActiveDirectory || x.AuthorizationSystemType == AuthorizationSystemType.ComWIN);
            var xpoUserDataContext = grid.Columns.Select(x => x.Tag).OfType<XpoUser>();
            IList<XpoUser> sortedUsers = null;
            if (IsVisible)
            {
                // Because of the short-circuit, sortedUsers is assigned only when user columns
                // already exist. Otherwise it stays null and the users are sorted below instead.
                if (!xpoUserDataContext.Any() ||
                    !xpoUserDataContext.SequenceEqual((sortedUsers = allXpoUsers.OrderBy(x => x.Name).ToList())))
                {
                    // The group column goes back in first, so Skip(1) below reaches only user
                    // columns.
                    grid.Columns.Clear();
                    grid.Columns.Insert(0, colGroups);
                    (sortedUsers ?? allXpoUsers).OrderBy(x => x.Name).Select(x => new GridColumn
                    {
                        Tag = x,
                        CellStyle = colGroups.CellStyle,
                        UnboundType = UnboundColumnType.Boolean,
                        FieldName = x.Name,
                        SortMode = ColumnSortMode.Custom,
                        CellTemplateSelector = TryFindResource(ResourceNames.MultiEditorTemplateSelector) as DataTemplateSelector
                    }).ForEach(grid.Columns.Add);
                    grid.View.DoAs<object, TableView>(v =>
                    {
                        v.BestFitColumns();
                    });
                }
            }
            // Runs even when the columns were kept, setting each user column's header to its user
            // object.
            grid.Columns.Skip(1).ForEach(col => col.Header = col.Tag);
        }
        /// <summary>
        /// Acts only when Visibility is Visible. UpdateColumns reads the session, so both it and
        /// the refresh run inside the sync service.
        /// </summary>
        private void UserControlIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Visibility == Visibility.Visible)
            {
                Session.Do(session =>
                {
                    Services.SyncService.InvokeSynchronized(
                        () =>
                        {
                            UpdateColumns(session);
                            grid.RefreshData();
                        });
                });
            }
        }

        /// <summary>
        /// Rows outside AllGroups are still marked as handled, with their visibility left
        /// unchanged.
        /// </summary>
        private void GridCustomRowFilter(object sender, RowFilterEventArgs e)
        {
            if (AllGroups.Count > e.ListSourceRowIndex)
            {
                AllGroups[e.ListSourceRowIndex].Do(g => e.Visible = !g.IsDeleted && (UseActiveDirectory || g.AuthorizationSystemType == AuthorizationSystemType.ComWIN));
            }
            e.Handled = true;
        }
        
        private readonly IDictionary<object, int> unboundColumnDataSortMappings =
            new Dictionary<object, int>() { { ReferenceType.LockedNoReference, 1 }, { ReferenceType.NoReference, 2 }, { false, 3 }, { ReferenceType.LockedReference, 4 }, { ReferenceType.Reference, 5}, {true, 6} } ;
    }
}
