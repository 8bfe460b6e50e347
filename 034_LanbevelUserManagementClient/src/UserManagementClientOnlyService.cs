/*
 * Handles logon, logoff, user validation and Active Directory group import by passing each call to
 * the DataUtils helper. Calls that touch the session or the stored groups are wrapped in the sync
 * service. Validation first looks up the user's Active Directory id. Single sign-on is then
 * decided from that id alone; otherwise the password check goes to the helper with an
 * authorization type chosen from the id. Logon and Logoff share one private validation and differ
 * only in the IsLoggedOn flag they set on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autofac;
using Lanbevel.UserManagement.Contract;
using Lanbevel.UserManagement.DAO;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.Misc;
using DevExpress.Xpo;
using log4net;
using EnumerableExtensions = Lanbevel.Utils.ExtensionMethods.EnumerableExtensions;

namespace Lanbevel.UserManagement.Client
{
    public class UserManagementClientOnlyService : NotifyPropertyBase, IUserManagementClientService
    {
        private readonly IServiceDependencies services;
        private readonly ILog logger;

        public UserManagementClientOnlyService(IServiceDependencies services, ILog logger)
        {
            this.services = services;
            this.logger = logger;
        }

        /// <summary>
        /// Fills Users for each group marked ImportGroup before entering the sync service, so the
        /// directory queries run outside it. The changes are then applied synchronized, and their
        /// bool result is returned.
        /// </summary>
        public bool ChangeActiveDirectoryGroups(XPCollection<XpoGroup> existingGroups, XPCollection<XpoUser> existingUsers, IEnumerable<ActiveDirectoryGroup> groups, bool forceUserSync)
        {
            groups.Where(g => g.ImportGroup).ForEach(g => g.Users = services.Utils.GetUsersOfGroup(g.Guid));
            return services.SyncService.ExecuteSyncronized(() => services.Utils.ChangeActiveDirectoryGroups(groups, existingGroups, existingUsers, forceUserSync));
        }

        public string GetActiveDirectoryDomain()
        {
            return services.Utils.GetActiveDirectoryDomain();
        }

        /// <summary>
        /// Marks which directory groups already exist among existingGroups before returning them.
        /// </summary>
        public IEnumerable<ActiveDirectoryGroup> GetActiveDirectoryGroups(XPCollection<XpoGroup> existingGroups)
        {
            var activeDirectoryGroups = services.Utils.GetActiveDirectoryGroups();
            services.Utils.SetIsAlreadImported(activeDirectoryGroups, existingGroups);
            return activeDirectoryGroups;
        }

        public XpoUser GetUserByName(Session session, string userName)
        {
            return services.SyncService.ExecuteSyncronized(() => services.Utils.GetUserByName(session, userName));
        }

        /// <summary>
        /// Runs full validation, not validate-only, and clears IsLoggedOn only on success. Any
        /// other result is returned unchanged.
        /// </summary>
        public AuthorizationResultDetails Logoff(Session session, bool activeDirectoryEnabled, bool isSingleSignOn, string userName, string password)
        {
            AuthorizationResultDetails result = ValidateUser(session, activeDirectoryEnabled, isSingleSignOn, userName, password, false);
            if (result.LogonResult == AuthorizationResult.Success)
            {
                result.IsLoggedOn = false;
            }
            return result;
        }

        public AuthorizationResultDetails Logon(Session session, bool activeDirectoryEnabled, bool isSingleSignOn, string userName, string password, bool silent)
        {
            AuthorizationResultDetails result = ValidateUser(session, activeDirectoryEnabled, isSingleSignOn, userName, password, false);
            if (result.LogonResult == AuthorizationResult.Success)
            {
                result.IsLoggedOn = true;
            }
            return result;
        }

        /// <summary>
        /// Passes validateOnly as true, while Logon and Logoff pass false.
        /// </summary>
        public AuthorizationResultDetails ValidateUser(Session session, bool activeDirectoryEnabled, bool isSingleSignOn, string userName, string password)
        {
            return ValidateUser(session, activeDirectoryEnabled, isSingleSignOn, userName, password, true);
        }

        private AuthorizationResultDetails ValidateUser(Session session, bool activeDirectoryEnabled, bool isSingleSignOn, string userName, string password, bool validateOnly)
        {
             // The directory lookup runs on every call, before the single sign-on check.
             Guid? activeDirectoryUserId = services.Utils.GetActiveDirectoryUserId(userName);

            // Single sign-on never checks the password or uses the session. A disabled directory
            // gives DirectoryDisabled and a missing directory id gives UserNotFoundInDirectory;
            // otherwise it succeeds with that id.
            if (isSingleSignOn)
            {
                if (!activeDirectoryEnabled)
                {
                    return new AuthorizationResultDetails(AuthorizationResult.DirectoryDisabled, Guid.Empty, userName, false);
                }

                if (!activeDirectoryUserId.HasValue)
                {
                    return new AuthorizationResultDetails(AuthorizationResult.UserNotFoundInDirectory, Guid.Empty, userName, false);
                }
                return new AuthorizationResultDetails(AuthorizationResult.Success, activeDirectoryUserId.Value, userName, true);
            }
            // Active Directory is used only when it is enabled and the user was found there;
            // otherwise ComWIN with Guid.Empty as the id. For example, an enabled directory that
            // lacks this user still validates against ComWIN.
            AuthorizationSystemType authorizationType = activeDirectoryEnabled && activeDirectoryUserId.HasValue ? AuthorizationSystemType.ActiveDirectory : AuthorizationSystemType.ComWIN;
            return services.SyncService.ExecuteSyncronized(() => services.Utils.ValidateUser(session, authorizationType, activeDirectoryUserId ?? Guid.Empty, userName, password, validateOnly));

        }

        /// <summary>
        /// Supplies the sync service for synchronized execution and DataUtils, which does the
        /// actual work behind each call.
        /// </summary>
        public interface IServiceDependencies
        {
            IUserManagementXpoSyncService SyncService { get; }
            DataUtils Utils { get; }
        }
    }
}
