/*
 * Lets the user edit roles and their permissions: one grid lists the roles, and a tree list shows
 * permission categories and permissions with an assignment column for the focused role. Changing
 * the focused role refreshes the tree, and that column reads or writes the role's permissions
 * through the unbound-column handler, using the shared SyncService. Categories show three states:
 * all assigned, partly assigned (null) or none. Custom filtering keeps a node visible when it, an
 * ancestor or a descendant matches. Bulk category operations skip permissions whose tree nodes are
 * filtered out.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using DevExpress.Xpo;
using DevExpress.XtraEditors.DXErrorProvider;
using log4net;
using Autofac;
using Lanbevel.MultiLanguage;
using Lanbevel.UserManagement.DAO;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.NavBar;
using Lanbevel.Utils.Application;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.Wpf;
using Lanbevel.Utils.Data.ExtensionMethods;

namespace Lanbevel.UserManagement.Client
{
	/// <summary>
	/// Represents the roles settings editor in the User Management module
	/// </summary>
	public partial class RolesEditor : UserManagementEditorBase
	{
		#region Commands
		public static readonly RoutedUICommand AddRole = new RoutedUICommand("Add Role", "AddRole", typeof(RolesEditor));
		public static readonly RoutedUICommand DeleteRole = new RoutedUICommand("Delete Role", "DeleteRole", typeof(RolesEditor));
		#endregion

		#region Constructors
		/// <summary>
		/// Creates a new instance of the RolesEditor class
		/// </summary>
		/// <param name="services">The services necessary for this editor</param>
		/// <param name="logger">The logger instance</param>
		public RolesEditor(IServiceDependencies services, ILog logger) : base(services, logger)
		{
			this.InitializeComponent();
		}
		#endregion

		#region Template method implementation
		///<inheritdoc/>
		protected override int OrderInternal { get { return 0; } }

		/// <inheritdoc/>
		protected override string NavBarUidInternal { get { return "Lanbevel_UserManagment_Editor_NavBar_RolesSection_GeneralItem_Header"; } }

		/// <inheritdoc/>
		protected override NavigationBarTarget TargetInternal { get { return NavigationBarTarget.Roles; } }

		/// <inheritdoc/>
		protected override string MultilangKeyInternal { get { return "Lanbevel_UserManagment_Global_Roles"; } }
		#endregion

		#region Overridden methods and properties
		/// <summary>
		/// Hides the base property with a cast so that SyncService can be reached; the explicit
		/// cast throws if the base holds another service type.
		/// </summary>
		private IServiceDependencies Services
		{
			get
			{
				return (IServiceDependencies)base.Services;
			}
		}
		#endregion

		#region Private Methods & Properties
		/// <summary>
		/// Read from the DataContext settings on every access; when the settings yield null, a new
		/// empty collection is created on each read, so nothing persists between calls in that
		/// case.
		/// </summary>
		private XPCollection<XpoRole> AllRoles
		{
			get
			{
				return InternalUserManagementEditorSettings.FromSettings(this.DataContext, settings => settings.AllRoles) ?? new XPCollection<XpoRole>();
			}
		}

		/// <summary>
		/// Read by the tree's custom sort on every comparison, so a settings change affects the
		/// next sort.
		/// </summary>
		private PermissionSortOption PermissionSortOption {
			get
			{
				return InternalUserManagementEditorSettings.FromSettings(this.DataContext, settings => settings.UserManagementEditorSettings.PermissionSortOption);
			}
		}

		private bool ShowIcon {
			get
			{
				return InternalUserManagementEditorSettings.FromSettings(this.DataContext, settings => settings.ShowIcon);
			}
		}

		/// <summary>
		/// Gives three states for the category column. True means every direct permission, the
		/// category permission if one exists, and every child category (recursively) are assigned.
		/// Null means at least one of them is present, and false means none are. Example: a
		/// category holding A and B, with the role holding only A, fails the first test, passes the
		/// second, and returns null. A category with no permissions, children or category
		/// permission returns true.
		/// </summary>
		private static bool? AllPermissionsAssigned(XpoPermissionCategory category, XpoRole role)
		{
			if (role == null)
			            {
				return false;
			}

			// Comparison is by Id, not by object reference.
			var permissionGuids = role.Permissions.Select(p => p.Id).ToList();
			if (category == null)
			{
				return true;
			}
			if (category.Permissions.Select(p => p.Id).All(permissionGuids.Contains) &&
				(category.CategoryPermission == null || permissionGuids.Contains(category.CategoryPermission.Id)) &&
				category.Children.All(c => AllPermissionsAssigned(c, role) == true))
			{
				return true;
			}
			if (category.Permissions.Select(p => p.Id).Any(permissionGuids.Contains) || category.CategoryPermission != null && permissionGuids.Contains(category.CategoryPermission.Id) || category.Children.Any(c => AllPermissionsAssigned(c, role) != false))
			{
				return null;
			}
			return false;
		}

		private static bool IsAnyChildnodeVisible(TreeListNode node, CriteriaOperator filter)
		{
			return node.Nodes.Any(n => IsNodeVisible(n, filter) || IsAnyChildnodeVisible(n, filter));
		}

		private static bool IsAnyParentNodeVisible(TreeListNode node, CriteriaOperator filter)
		{
			if (node?.ParentNode == null)
			{
				return false;
			}
			node = node.ParentNode;
			return IsNodeVisible(node, filter) || IsAnyParentNodeVisible(node, filter);
		}

		private static bool IsNodeVisible(TreeListNode node, CriteriaOperator filter)
		{
			ExpressionEvaluator expressionEvaluator = new ExpressionEvaluator(TypeDescriptor.GetProperties(node.Content.GetType()), filter, false);
			return expressionEvaluator.Fit(node.Content);
		}

		private static void MakeNodeVisible(TreeListNode node)
		{
			while (node.ParentNode != null)
			{
				node.ParentNode.IsExpanded = true;
				node = node.ParentNode;
			}
		}

		/// <summary>
		/// Adds every unfiltered permission of the category and its descendants whose Id the role
		/// lacks. ToList finishes the Where, which reads role.Permissions, before AddRange changes
		/// that collection.
		/// </summary>
		private void AddPermissions(XpoPermissionCategory category, XpoRole role)
		{
			role.Permissions.AddRange(this.GetCategoryPermissions(category).Where(p => role.Permissions.All(rp => rp.Id != p.Id)).ToList());
		}

		private void AddRoleCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Adding is allowed whenever a Session exists.
			e.CanExecute = this.Session != null;
			e.Handled = true;
		}

		private void AddRoleExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// The first candidate is "Role {count}", so with three roles it is "Role 3".
			// CalculateCopyOf also receives the existing names and a "Role <digits>" pattern.
			XpoRole role = new XpoRole(this.Session) { Name = string.Format("Role {0}", AllRoles.Count()).CalculateCopyOf(AllRoles.Select(x => x.Name), AllRoles.Count(), @"^(Role) ([0-9]*)$", "{0} {1}", StringComparison.OrdinalIgnoreCase) };
			role.Save();
			AllRoles.Add(role);
			// The grid is refreshed before CurrentItem is set so that the new row is present. The
			// name editor is then opened, and the tree is refreshed to show the new role's
			// assignments.
			rolesGrid.RefreshData();
			rolesGrid.CurrentItem = role;
			rolesView.ShowEditor();
			categoriesGrid.RefreshData();
		}

		private void ColRoleNameValidate(object sender, GridCellValidationEventArgs e)
		{
			XpoRole role = e.Row as XpoRole;
			string roleName = e.Value as string;
			if (role != null && this.Session != null)
			{
				// The duplicate test ignores case, skips deleted roles and the row's own role, so
				// "admin" clashes with an existing "Admin".
				bool hasDuplicateName = role.Session.GetAllObjects<XpoRole>().Where(p => !p.IsDeleted).Any(g => g.Name.Equals(roleName, StringComparison.OrdinalIgnoreCase) && !ReferenceEquals(g, role));
				e.IsValid = !hasDuplicateName;
				if (hasDuplicateName)
				{
					e.SetError(MultiLang.Text("Lanbevel_UserManagment_RolesEditor_RoleNameAlreadyExists"), ErrorType.Default);
				}
			}

			if (this.rolesGrid.View.ActiveEditor != null)
			{
				// Lets the user leave the cell even when the name failed validation.
				this.rolesGrid.View.ActiveEditor.InvalidValueBehavior = InvalidValueBehavior.AllowLeaveEditor;
			}

			e.Handled = true;
		}

		private void DeleteRoleCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			rolesView.FocusedRowData.Row.DoAs <object, XpoRole>(role =>
			{
				// Deletion is enabled only for a focused role with no users and no groups; the
				// counts are read through SyncService.
				e.CanExecute = this.Services.SyncService.ExecuteSyncronized(() => role.Users.Count == 0 && role.Groups.Count == 0, null);
			});
			e.Handled = true;
		}

		private void DeleteRoleExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			rolesView.FocusedRowData.Row.DoAs<object, XpoRole>(role =>
			{
				// The confirmation defaults to No. On Yes the role is deleted, removed from
				// AllRoles and the grid refreshed; the row filter also hides deleted roles.
				var result = CustomMessageBox.ShowDialog(MultiLang.Text("Lanbevel_UserManagment_RolesEditor_ConfirmDeleteRole", role.Name), MultiLang.Text("Lanbevel_UserManagment_Global_UserManagenement"), MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.No, true, null, true, CustomMessageBoxId.Question);
				if (result == MessageBoxResult.Yes)
				{
					role.Delete();
					AllRoles.Remove(role);
					rolesGrid.RefreshData();
				}
			});

			e.Handled = true;
		}

		/// <summary>
		/// Recursive: returns the category's direct permissions whose tree node is missing or not
		/// filtered out, then those of its child categories. The category's own CategoryPermission
		/// is not included unless it also appears in Permissions.
		/// </summary>
		private IEnumerable<XpoPermission> GetCategoryPermissions(XpoPermissionCategory category)
		{
			return category.Permissions
				.Select(permission => new { permission, node = this.categoriesView.GetNodeByContent(permission) })
				.Where(tuple => tuple.node == null || !tuple.node.IsFiltered)
				.Select(tuple => tuple.permission)
				.Concat(category.Children.SelectMany(this.GetCategoryPermissions));
		}

		/// <summary>
		/// Space toggles every selected item. Permissions are added when their Id is absent and
		/// removed otherwise. A category that is fully assigned has its unfiltered permissions
		/// removed; a partial or empty category has them added.
		/// </summary>
		private void PermissionsPreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Space)
			{
				return;
			}
			rolesView.FocusedRowData.Row.DoAs<object, XpoRole>(role =>
			{
				sender.DoAs<object, GridControl>(pg =>
				{
					pg.SelectedItems.OfType<XpoPermission>().ForEach(p =>
					{
						if (role.Permissions.All(x => x.Id != p.Id))
						{
							role.Permissions.Add(p);
						}
						else
						{
							role.Permissions.Remove(p);
						}
					});
					pg.SelectedItems.OfType<XpoPermissionCategory>().ForEach(pc =>
					{
						if (AllPermissionsAssigned(pc, role) == true)
						{
							this.RemovePermissions(pc, role);
						}
						else
						{
							this.AddPermissions(pc, role);
						}
					});
					e.Handled = true;
					pg.RefreshData();
				});
			});
		}

		private void RemovePermissions(XpoPermissionCategory category, XpoRole role)
		{
			this.GetCategoryPermissions(category).ForEach(p => role.Permissions.Remove(p));
		}

		private void RolesGridCustomRowFilter(object sender, RowFilterEventArgs e)
		{
			// Indexes outside AllRoles yield null, and role?.IsDeleted == false is false for null,
			// so those rows and deleted roles are hidden.
			var role = this.AllRoles.Count > e.ListSourceRowIndex && e.ListSourceRowIndex > -1 ? AllRoles[e.ListSourceRowIndex] : null;
			e.Visible = role?.IsDeleted == false;
		}

		private void RolesViewCellValueChanging(object sender, CellValueChangedEventArgs e)
		{
			(sender as TableView)?.PostEditor();
		}

		private void RolesGridCurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			// The tree's assignment column depends on the focused role, so its values must be read
			// again.
			this.categoriesGrid.RefreshData();
		}

		private void TreeListViewCellValueChanging(object sender, TreeListCellValueChangedEventArgs e)
		{
			this.categoriesView.PostEditor();
		}

		private void TreeListViewCustomColumnSort(object sender, TreeListCustomColumnSortEventArgs e)
		{
			XpoPermission permission1 = e.Node1.Content as XpoPermission;
			XpoPermission permission2 = e.Node2.Content as XpoPermission;
			XpoPermissionCategory category1 = e.Node1.Content as XpoPermissionCategory;
			XpoPermissionCategory category2 = e.Node2.Content as XpoPermissionCategory;
			// The sort key is the creation timestamp or the name, chosen from the settings;
			// categories and permissions are compared by the same kind of key.
			Func<XpoPermission, IComparable> getPermissionSortCriterion = this.PermissionSortOption == PermissionSortOption.CreationTime ? (Func<XpoPermission, IComparable>)(permission => (IComparable)permission.CreationTimeStamp) : (permission => permission.Name);
			Func<XpoPermissionCategory, IComparable> getCategorySortCriterion = this.PermissionSortOption == PermissionSortOption.CreationTime ? (Func<XpoPermissionCategory, IComparable>)(category => (IComparable)category.CreationTimeStamp) : (category => category.Name);
			// A node whose content is neither a permission nor a category sorts first, and a null
			// key on the first node also yields -1. Example: names "B" and "A" give a positive
			// result.
			if (permission1 == null && category1 == null)
			{
				e.Result = -1;
			}
			else if (permission2 == null && category2 == null)
			{
				e.Result = 1;
			}
			else
			{
				IComparable compareTo = category2 != null ? getCategorySortCriterion(category2) : getPermissionSortCriterion(permission2);
				IComparable x = category1 != null ? getCategorySortCriterion(category1) : getPermissionSortCriterion(permission1);
				e.Result = x == null ? -1 : x.CompareTo(compareTo);
			}
			e.Handled = true;
		}

		/// <summary>
		/// With no filter criteria, an active search only expands the node's ancestors and leaves
		/// the visibility decision to the view. Otherwise matching uses only the display-name
		/// column criterion, and the node must equal the IsAssigned auto-filter value when that
		/// column is in the filter. A match on the node, an ancestor or a descendant forces the
		/// node visible and expands its parents. Any exception leaves the default decision in
		/// place.
		/// </summary>
		private void TreeListViewCustomNodeFilter(object sender, TreeListNodeFilterEventArgs e)
		{
			CriteriaOperator criteria = this.categoriesGrid.FilterCriteria;
			if (criteria == null)
			{
				TreeListView view = (TreeListView)sender;
				if (view.SearchControl != null && !string.IsNullOrEmpty(view.SearchString))
				{
					MakeNodeVisible(e.Node);
				}
				return;
			}
			try
			{
				string s = criteria.ToString();
				criteria = this.categoriesGrid.GetColumnFilterCriteria(this.colDisplayName);
				if (!s.Contains(this.colIsAssigned.FieldName) || object.Equals(this.colIsAssigned.AutoFilterValue, this.categoriesGrid.GetCellValue(e.Node.RowHandle, this.colIsAssigned)))
				{
					if (IsAnyParentNodeVisible(e.Node, criteria) || IsNodeVisible(e.Node, criteria) || IsAnyChildnodeVisible(e.Node, criteria))
					{
						MakeNodeVisible(e.Node);
						e.Visible = true;
						e.Handled = true;
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// Runs only for a focused role and performs every read or write inside SyncService. For a
		/// permission node, get reports whether its Id is held, and set adds or removes it. For a
		/// category node, get returns the three-state value, and set adds or removes all of its
		/// unfiltered permissions.
		/// </summary>
		private void TreeListViewCustomUnboundColumnData(object sender, TreeListUnboundColumnDataEventArgs e)
		{
			rolesView.FocusedRowData.Row.DoAs<object, XpoRole>(role =>
			{
				XpoPermission permission = e.Node.Content as XpoPermission;
				if (permission != null)
				{
					this.Services.SyncService.InvokeSynchronized(() =>
					{
						if (e.IsGetData)
						{
							e.Value = role.Permissions.Any(x => x.Id == permission.Id);
						}
						else
						{
							bool isAssigned = (bool)e.Value;
							if (isAssigned)
							{
								if (role.Permissions.All(x => x.Id != permission.Id))
								{
									role.Permissions.Add(permission);
									if (permission.Category != null)
									{
										// Assigning any permission also assigns its category's
										// permission if that is missing.
										if (permission.Category.CategoryPermission != null && !role.Permissions.Select(p => p.Id).Contains(permission.Category.CategoryPermission.Id))
										{
											role.Permissions.Add(permission.Category.CategoryPermission);
										}
									}
								}
							}
							else if (!isAssigned)
							{
								role.Permissions.Remove(permission);
								if (permission.Category != null)
								{
									IEnumerable<Guid> roleIds = role.Permissions.Select(p => p.Id);
									// The count is taken after the removal. A value of 0 means no
									// permission of the category is still held, and that case
									// removes the category permission.
									int sharedRolesCount = roleIds.Intersect(permission.Category.Permissions.Select(p => p.Id)).Count();
									if (sharedRolesCount == 0 && permission.Category.CategoryPermission != null)
									{
										role.Permissions.Remove(permission.Category.CategoryPermission);
									}

								}
							}
						}

					}, null);
				}
				else
				{
					XpoPermissionCategory category = e.Node.Content as XpoPermissionCategory;
					if (category != null)
					{
						this.Services.SyncService.InvokeSynchronized(() =>
						{
							if (e.IsGetData)
							{
								e.Value = AllPermissionsAssigned(category, role);
							}
							else
							{
								if ((bool)e.Value)
								{
									this.AddPermissions(category, role);
								}
								else
								{
									this.RemovePermissions(category, role);
								}
							}
						}, null);
					}
				}
			});
		}

		/// <summary>
		/// Category nodes with no reachable unfiltered permissions, such as an empty category or
		/// one whose permissions are all filtered out, get no editor, so their checkbox cannot be
		/// toggled.
		/// </summary>
		private void TreeListViewShowingEditor(object sender, TreeListShowingEditorEventArgs e)
		{
			TreeListNode node = e.Node;
			if(node == null)
			{
				return;
			}
			node.Content.DoAs<object, XpoPermissionCategory>(c =>
			{
				if (!GetCategoryPermissions(c).Any())
				{
					e.Cancel = true;
					e.Handled = true;
				}
			});
		}
		#endregion
	}
}
