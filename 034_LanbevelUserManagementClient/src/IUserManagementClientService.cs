using System.Collections.Generic;
using System.Linq;

using Lanbevel.UserManagement.Client;
using Lanbevel.UserManagement.Contract;
using Lanbevel.UserManagement.DAO;
using Lanbevel.Utils;
using Lanbevel.Utils.ExtensionMethods;

using DevExpress.Xpo;

namespace Lanbevel.UserManagement.Client
{
    /// <summary>
    /// Raises PropertyChanged through INotifyPropertyChanged, so callers can bind to the service.
    /// </summary>
    public interface IUserManagementClientService : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Update groups of active directs, create new one if there isn't any
        /// </summary>
        /// <returns></returns>
        bool ChangeActiveDirectoryGroups(XPCollection<XpoGroup> existingGroups, XPCollection<XpoUser> existingUsers, IEnumerable<ActiveDirectoryGroup> groups, bool forceUserSync);

        /// <summary>
        /// Return groups of active directs, return null if group not existing
        /// </summary>
        /// <returns></returns>
        IEnumerable<ActiveDirectoryGroup> GetActiveDirectoryGroups(XPCollection<XpoGroup> existingGroups);

        /// <summary>
        /// Get User by name
        /// </summary>
        /// <param name="session"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        XpoUser GetUserByName(Session session, string userName);
        
        /// <summary>
        /// Validates user
        /// </summary>
        /// <param name="session"></param>
        /// <param name="isSingleSignOn"></param>
        /// <param name="activeDirectoryEnabled"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        AuthorizationResultDetails ValidateUser(Session session, bool activeDirectoryEnabled, bool isSingleSignOn, string userName, string password);
        
        /// <summary>
        /// Logon a user
        /// </summary>
        /// <param name="session"></param>
        /// <param name="isSingleSignOn"></param>
        /// <param name="activeDirectoryEnabled"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="silent"></param>
        /// <returns></returns>
        AuthorizationResultDetails Logon(Session session, bool activeDirectoryEnabled, bool isSingleSignOn, string userName, string password, bool silent);

        /// <summary>
        /// Logoff a user
        /// </summary>
        /// <param name="session"></param>
        /// <param name="isSingleSignOn"></param>
        /// <param name="activeDirectoryEnabled"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        AuthorizationResultDetails Logoff(Session session, bool activeDirectoryEnabled, bool isSingleSignOn, string userName, string password);
        
        /// <summary>
        /// Gets the configured active directory domain from the settings.
        /// </summary>
        /// <returns>The active directory domain.</returns>
        string GetActiveDirectoryDomain();
    }
}
