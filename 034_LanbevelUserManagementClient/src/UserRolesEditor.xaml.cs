/*
 * Shows roles against users in a grid. The first column lists the roles, and each user gets an
 * unbound column whose cells show whether that user holds the role directly (a bool) or through
 * one of their groups (LockedReference). When the control becomes visible, the user columns are
 * rebuilt if they no longer match the session's users, and then the data is refreshed. Cell reads
 * and writes run through the sync service; writes add or remove the role on the user and are
 * posted as soon as the cell changes. A custom sort ranks user-column cells with a fixed value
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Lanbevel.UserManagement.DAO;
using Lanbevel.Utils.Data.ExtensionMethods;
using Lanbevel.Utils.ExtensionMethods;
using DevExpress.Xpf.Grid;
using DevExpress.Xpo;
using Lanbevel.UserManagement.Client.Resources;
using System.Windows.Controls;

namespace Lanbevel.UserManagement.Client
{
    /// <summary>
    /// Interaction logic for UserRolesEditor.xaml.
    /// </summary>
    public partial class UserRolesEditor
    {
        /// <summary>
        /// Sort rank for user-column cells. The keys mix ReferenceType and bool because a cell
        /// holds one or the other. States without the role (1 to 3) sort before states with it (4
        /// to 6), and in each band the locked value comes first and the bool last.
        /// </summary>
        private readonly IDictionary<object, int> unboundColumnDataSortMappings = new Dictionary<object, int>
        {
            { ReferenceType.LockedNoReference, 1 },
            { ReferenceType.NoReference, 2 },
            { false, 3 },
            { ReferenceType.LockedReference, 4 },
            { ReferenceType.Reference, 5 },
            { true, 6 }
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="UserRolesEditor"/> class.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <param name="logger">The logger.</param>
        public UserRolesEditor(IServiceDependencies services, log4net.ILog logger)
            : base(services, logger)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets a value indicating whether to use ActiveDirectory.
        /// </summary>
        /// <value><c>true</c> if use ActiveDirectory; otherwise, <c>false</c>.</value>
        public bool UseActiveDirectory => InternalUserManagementEditorSettings.FromSettings(DataContext, settings => settings.UserManagementEditorSettings.UseActiveDirectory);

        /// <summary>
        /// Gets the order of the editor within the category.
        /// </summary>
        protected override int OrderInternal => 2;

        /// <summary>
        /// Gets the navigation bar UID.
        /// </summary>
        protected override string NavBarUidInternal => "Lanbevel_UserManagment_Editor_NavBar_UserSection_PermissionsItem_Header";

        /// <summary>
        /// Gets the NavigationBarTarget.
        /// </summary>
        protected override NavigationBarTarget TargetInternal => NavigationBarTarget.User;

        /// <summary>
        /// Gets the multilang key.
        /// </summary>
        protected override string MultilangKeyInternal => "Lanbevel_UserManagment_Editor_NavBar_UserSection_RolesItem_Header";

        private new IServiceDependencies Services => (IServiceDependencies)base.Services;

        /// <summary>
        /// Falls back to an empty collection when the settings give no roles, so the row lookup
        /// below sees Count 0 instead of null.
        /// </summary>
        private XPCollection<XpoRole> AllRoles => InternalUserManagementEditorSettings.FromSettings(DataContext, settings => settings.AllRoles) ?? new XPCollection<XpoRole>();

        private void GridCustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // Only non-role columns are handled here; the role column keeps the grid's default
            // sort because Handled stays false.
            if (e.Column.Name != colRole.Name)
            {
                int value1Value;
                // A value that is not in the table, such as null, leaves the rank at 0 and sorts
                // first. For example, true (6) against LockedReference (4) gives a positive
                // result, so true sorts after.
                unboundColumnDataSortMappings.TryGetValue(e.Value1, out value1Value);

                int value2Value;
                unboundColumnDataSortMappings.TryGetValue(e.Value2, out value2Value);

                e.Result = value1Value.CompareTo(value2Value);
                e.Handled = true;
            }
        }

        private void GridCustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.Column == null)
            {
                return;
            }

            // The column's Tag holds its user, set in UpdateColumns, and the role comes from
            // AllRoles at the row's source index. An index past the end gives null.
            var user = e.Column.Tag as XpoUser;
            var role = AllRoles.Count > e.ListSourceRowIndex ? AllRoles[e.ListSourceRowIndex] : null;

            // Skips columns whose Tag is not a user, including the role column, and rows that have
            // no matching role.
            if (user == null || role == null)
            {
                return;
            }

            Services.SyncService.InvokeSynchronized(() =>
            {
                if (e.IsGetData)
                {
                    // Roles are matched by Name. A role reached through any of the user's groups
                    // reads as LockedReference, even when it is also assigned directly.
                    if (user.Groups.Any(y => y.Roles.Any(x => string.Equals(x.Name, role.Name))))
                    {
                        e.Value = ReferenceType.LockedReference;
                    }
                    else
                    {
                        e.Value = user.Roles.Any(x => string.Equals(x.Name, role.Name));
                    }
                }
                else
                {
                    // Both LockedReference and true count as checked; false and every other value
                    // count as unchecked.
                    var value = (e.Value is ReferenceType && (ReferenceType)e.Value == ReferenceType.LockedReference) || (e.Value is bool && (bool)e.Value);
                    // The role is added only when it is neither assigned directly nor inherited,
                    // so checking a cell never adds the role twice.
                    if (value && !user.Roles.Any(x => string.Equals(x.Name, role.Name)) && !user.Groups.Any(y => y.Roles.Any(x => string.Equals(x.Name, role.Name))))
                    {
                        user.Roles.Add(role);
                    }

                    // Unchecking removes only the direct assignment; a role inherited through a
                    // group remains and still reads back as LockedReference.
                    if (!value)
                    {
                        user.Roles.Remove(role);
                    }
                }
            });
        }

        private void TableViewCellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Posting the editor value while it changes makes the unbound-data setter apply the
            // change at once, not when the cell loses focus.
            sender.DoAs<TableView>(view => view.PostEditor());
        }

        private void UpdateColumns(Session session)
        {
            // Candidate users are those not deleted and not named Master (case-insensitive).
            // Unless Active Directory is in use, only users with AuthorizationSystemType.ComWIN
            // are included.
            var databaseUsers = session.GetAllObjects<XpoUser>().Where(x => !x.IsDeleted && !string.Equals(x.Name, "Master", StringComparison.OrdinalIgnoreCase)).Where(x => UseActiveDirectory || x.AuthorizationSystemType == AuthorizationSystemType.ComWIN);
            var gridUsers = grid.Columns.Select(x => x.Tag).OfType<XpoUser>().ToList();

            IList<XpoUser> sortedDatabaseUsers = null;

            // If grid is visible, check if columns need to updated
            if (IsVisible)
            {
                // With no user columns, columnsUpToDate stays false and the columns are always
                // rebuilt. Otherwise they must equal the name-sorted users in the same order.
                var columnsUpToDate = false;
                if (gridUsers.Any())
                {
                    sortedDatabaseUsers = databaseUsers.OrderBy(x => x.Name).ToList();
                    columnsUpToDate = gridUsers.SequenceEqual(sortedDatabaseUsers);
                }

                if (!columnsUpToDate)
                {
                    // Clearing removes the role column too, so it is added back first to keep it
                    // at index 0, which Skip(1) below depends on.
                    grid.Columns.Clear();
                    grid.Columns.Add(colRole);

                    var sortedUsers = (IEnumerable<XpoUser>)sortedDatabaseUsers ?? databaseUsers;

                    sortedUsers.OrderBy(x => x.Name)
                               .Select(x =>
                                           {
                                               // CustomColumnSort mode routes sorting of this
                                               // column through GridCustomColumnSort.
                                               var col = new GridColumn { Tag = x, UnboundType = DevExpress.Data.UnboundColumnType.Boolean, CellStyle = colRole.CellStyle, FieldName = x.Name, SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom };
                                               col.CellTemplateSelector = TryFindResource(ResourceNames.MultiEditorTemplateSelector) as DataTemplateSelector;
                                               return col;
                                           })
                               .ForEach(x => x.SetBinding(GridColumn.HeaderProperty, new System.Windows.Data.Binding("Name") { Source = x.Tag }))
                               .ForEach(grid.Columns.Add);
                    grid.View.DoAs<TableView>(v => v.BestFitColumns());
                }
            }

            // Runs whether or not the control is visible, and sets each user column's header to
            // the user object in its Tag.
            grid.Columns.Skip(1).ForEach(col => col.Header = col.Tag);
        }

        private void UserControlIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Visibility == Visibility.Visible)
            {
                // Columns are updated before RefreshData, so the refreshed cells are read for the
                // current user columns.
                Session.Do(session => Services.SyncService.InvokeSynchronized(() => { this.UpdateColumns(session); this.grid.RefreshData(); }));
            }
        }
    }
}
