/*
 * Serves as the data context for a user-management editor, handing out sorted XPO collections of
 * groups, roles and users, plus a flat root list of permission categories and uncategorized
 * permissions, all read from the session in UserManagementSession. Each collection is built on
 * first read, through the sync service's ExecuteSyncronized and under a lock on this instance, and
 * is cached from then on. Assigning a new session drops the four caches and names them along with
 * the session in its SetPropertyValue call, so the next read rebuilds them against the new
 * session. Dispose releases the cached group, role and user collections and the session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Lanbevel.UserManagement.Contract;
using Lanbevel.UserManagement.DAO;
using Lanbevel.Utils.Data;
using Lanbevel.Utils.Data.ExtensionMethods;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.Misc;
using DevExpress.Xpo;
using log4net;

namespace Lanbevel.UserManagement.Client
{
    /// <summary>
    /// Exposes the editor's active user, settings, icon and lazily loaded lookup collections to the
    /// bound editor.
    /// </summary>
    public class InternalUserManagementEditorSettings : NotifyPropertyBase, IUserManagementEditorDataContext, IDisposable
    {
        /// <summary>
        /// Supplies the sync service through which every session query in this class is run.
        /// </summary>
        public interface IServiceDependencies
        {
            IUserManagementXpoSyncService SyncService { get; }
        }

        private readonly IServiceDependencies services;
        readonly ILog logger;
        /// <summary>
        /// Dependencies are stored without checks; a null services object only fails on the first
        /// read of a collection property.
        /// </summary>
        public InternalUserManagementEditorSettings(IServiceDependencies services, ILog logger)
        {
            this.services = services;
            this.logger = logger;
        }

        private XpoUser _activeUser;
        public XpoUser ActiveUser
        {
            get { return _activeUser; }
            set { SetPropertyValue(ref _activeUser, value, "ActiveUser"); }
        }

        private XPCollection<XpoGroup> allGroups;
        /// <summary>
        /// Groups sorted by name, built once per session and reused until the session changes or
        /// the object is disposed.
        /// </summary>
        public XPCollection<XpoGroup> AllGroups
        {
            get
            {
                if (allGroups == null)
                {
                    lock(this)
                    {
                        // The session is read inside the delegate, so the collection binds to
                        // whichever session is current when the sync service runs it.
                        var allGroupsResult = services.SyncService.ExecuteSyncronized(() => UserManagementSession.With(session => new XPCollection<XpoGroup>(session)));
                        if (allGroupsResult != null)
                        {
                            // Sorting is added before the collection is cached, so every reader of
                            // the cached instance sees it ordered by Name.
                            allGroupsResult.Sorting.Add(new SortProperty("Name", DevExpress.Xpo.DB.SortingDirection.Ascending));
                            allGroups = allGroupsResult;
                        }
                        else return new XPCollection<XpoGroup>();
                    }
                }
                return allGroups;
            }
        }

        private ObservableCollection<object> rootCategoriesAndPermissions;
        /// <summary>
        /// Top level of the permission tree: parentless categories by name, then permissions that
        /// belong to no category, also by name.
        /// </summary>
        public IList<object> RootCategoriesAndPermissions
        {
            get
            {
                if (rootCategoriesAndPermissions == null)
                {
                    lock (this)
                    {
                        var categoriesAndPermissionsResult = services.SyncService.ExecuteSyncronized(() =>
                        {
                            // Categories are materialized into a list so the same in-memory set
                            // can serve both the root filter and the permission exclusion below.
                            var allCategories = UserManagementSession.With(session => session.GetAllObjects<XpoPermissionCategory>().ToList());

                            // Load those Categories and Permissions which don't have a parent
                            var rootCategories = UserManagementSession.With(session => allCategories
                                                                                        .Where(pc => pc.Parent == null));
                            // Keeps permissions that are neither some category's
                            // CategoryPermission nor assigned to a Category; with A (no category),
                            // B (category X) and C (X's CategoryPermission), only A remains.
                            var freePermissions = UserManagementSession.With(session => session.GetAllObjects<XpoPermission>()
                                                                                            // Currently it's not possible to Outer Join permissions that have no category directly.
                                                                                            // but this won't be a problem, because we can work in memory
                                                                                            .Except(allCategories.Select(category => category.CategoryPermission))
                                                                                            // Find those not member of a category
                                                                                            .Where(c => c.Category == null));
                            // Categories always come before free permissions, so a view showing
                            // this list groups them that way regardless of names.
                            return rootCategories.OrderBy(pc => pc.Name).Cast<object>().Concat(freePermissions.OrderBy(c => c.Name)).ToList();
                        });
                        if (categoriesAndPermissionsResult != null)
                        {
                            // Wrapped in an ObservableCollection so bound controls are notified
                            // when items are added or removed later.
                            rootCategoriesAndPermissions = new ObservableCollection<object>(categoriesAndPermissionsResult);
                        }
                        else return new List<object>();
                    }
                }
                return rootCategoriesAndPermissions;
            }
        }

        private XPCollection<XpoRole> allRoles;
        /// <summary>
        /// Roles sorted by name, loaded and cached with the same rules as AllGroups.
        /// </summary>
        public XPCollection<XpoRole> AllRoles
        {
            get
            {
                if (allRoles == null)
                {
                    lock (this)
                    {
                        var allRolesResult = services.SyncService.ExecuteSyncronized(() => UserManagementSession.With(session => new XPCollection<XpoRole>(session)));
                        if (allRolesResult != null)
                        {
                            allRolesResult.Sorting.Add(new SortProperty("Name", DevExpress.Xpo.DB.SortingDirection.Ascending));
                            allRoles = allRolesResult;
                        }
                        else return new XPCollection<XpoRole>();
                    }
                }
                return allRoles;
            }
        }

        private XPCollection<XpoUser> allUsers;
        /// <summary>
        /// Users sorted by name, loaded and cached with the same rules as AllGroups.
        /// </summary>
        public XPCollection<XpoUser> AllUsers
        {
            get
            {
                if (allUsers == null)
                {
                    lock (this)
                    {
                        var allUsersResult = services.SyncService.ExecuteSyncronized(() => UserManagementSession.With(session => new XPCollection<XpoUser>(session)));
                        if (allUsersResult != null)
                        {
                            allUsersResult.Sorting.Add(new SortProperty("Name", DevExpress.Xpo.DB.SortingDirection.Ascending));
                            allUsers = allUsersResult;
                        }
                        else return new XPCollection<XpoUser>();
                    }
                }
                return allUsers;
            }
        }

        public ImageSource Icon { get; set; }
        public bool ShowIcon { get; set; }
        private UserManagementEditorSettings _userManagementEditorSettings;
        public UserManagementEditorSettings UserManagementEditorSettings
        {
            get { return _userManagementEditorSettings; }
            set { SetPropertyValue(ref _userManagementEditorSettings, value, "UserManagementEditorSettings"); }
        }

        private Session _userManagementSession;
        /// <summary>
        /// The session every collection query runs against; replacing it invalidates all cached
        /// collections.
        /// </summary>
        public Session UserManagementSession
        {
            get { return _userManagementSession; }
            set
            {
                // The cleanup callback nulls the cached collections so their getters query the new
                // session on next access instead of returning objects bound to the old one.
                SetPropertyValue(ref _userManagementSession, value, () =>
                                                                        {
                                                                            allGroups = null;
                                                                            allUsers = null;
                                                                            allRoles = null;
                                                                            rootCategoriesAndPermissions = null;
                                                                        }, null, 
                                                                    "UserManagementSession",
                                                                    "AllUsers", 
                                                                    "AllGroups",
                                                                    "AllRoles",
                                                                    "RootCategoriesAndPermissions");
            }
        }

        /// <summary>
        /// Applies selector to settings through DoAs; result stays default(T), such as null or 0,
        /// unless DoAs invokes the callback with settings as this type.
        /// </summary>
        internal static T FromSettings<T>(object settings, Func<InternalUserManagementEditorSettings, T> selector)
        {
            T result = default(T);
            settings.DoAs<object, InternalUserManagementEditorSettings>(s => result = selector(s));
            return result;
        }

        #region IDisposable Members

        /// <summary>
        /// Public entry point of the dispose pattern, delegating to Dispose(true).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Guarded by isDisposed, so calling it twice is harmless; fields are nulled after disposal
        /// so the same objects are not disposed again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed) return;
            if (disposing)
            {
                if (allGroups != null) { allGroups.Dispose ();allGroups = null;
                }
                if (allRoles != null) { allRoles.Dispose(); allRoles = null; }
                if (allUsers != null) { allUsers.Dispose(); allUsers = null; }
                if (_userManagementSession != null) { _userManagementSession.Dispose(); _userManagementSession = null; }
            }
            isDisposed = true;
        }

        /// <summary>
        /// Set once disposal has run, making later Dispose calls return immediately.
        /// </summary>
        private bool isDisposed;
        #endregion
    }
}
