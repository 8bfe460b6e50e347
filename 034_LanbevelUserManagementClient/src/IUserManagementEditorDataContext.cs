using System.Collections.Generic;
using Lanbevel.UserManagement.DAO;
using DevExpress.Xpo;

namespace Lanbevel.UserManagement.Client
{
    /// <summary>
    /// Interface for the user management editor data context.
    /// </summary>
    public interface IUserManagementEditorDataContext
    {
        /// <summary>
        /// Gets or sets the user management session.
        /// </summary>
        Session UserManagementSession { get; set; }

        /// <summary>
        /// Gets groups.
        /// </summary>
        XPCollection<XpoGroup> AllGroups { get; }

        /// <summary>
        /// Gets roles.
        /// </summary>
        XPCollection<XpoRole> AllRoles { get; }

        /// <summary>
        /// Gets users.
        /// </summary>
        XPCollection<XpoUser> AllUsers { get; }

        /// <summary>
        /// Gets or sets the active user.
        /// </summary>
        XpoUser ActiveUser { get; set; }

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        UserManagementEditorSettings UserManagementEditorSettings { get; set; }
        
        /// <summary>
        /// Gets the categories and permissions in a list to bind it into the editor
        /// </summary>
        IList<object> RootCategoriesAndPermissions { get; }
    }
}
