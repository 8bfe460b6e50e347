namespace Lanbevel.UserManagement.DAO
{
    using System;
    using System.Collections.Generic;
    using System.DirectoryServices.AccountManagement;
    using System.Linq;

    using Lanbevel.UserManagement.Contract;

    using DevExpress.Xpo;

    using log4net;

    /// <summary>
    /// Logon checks and user lookups on the user-management store, and the Active Directory side:
    /// the directory's users and groups, imported as users and groups that reference their
    /// directory objects by Guid.
    /// </summary>
    public class DataUtils
    {
        /// <summary>
        /// The count of wrong passwords in a row that disables a user.
        /// </summary>
        public const int MaximumLogonFailures = 5;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(DataUtils));

        /// <summary>
        /// The stored user of that name (names are unique regardless of case), or null.
        /// </summary>
        public XpoUser GetUserByName(Session session, string userName)
        {
            return new XPCollection<XpoUser>(session).FirstOrDefault(user => !user.IsDeleted && string.Equals(user.Name, userName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Checks the password of a user of the given authorization system: an internal user's
        /// against the stored password, a directory user's (found by its directory Guid) against the
        /// directory. Each wrong password is counted on the user, and the count reaching
        /// <see cref="MaximumLogonFailures"/> disables the user; a right one clears the count. The
        /// changes are left in the session for the caller to commit. With validateOnly the result
        /// does not report the user as logged on.
        /// </summary>
        public AuthorizationResultDetails ValidateUser(Session session, AuthorizationSystemType authorizationSystemType, Guid activeDirectoryUserId, string userName, string password, bool validateOnly)
        {
            XpoUser user = authorizationSystemType == AuthorizationSystemType.ActiveDirectory
                               ? FindUser(new XPCollection<XpoUser>(session), activeDirectoryUserId)
                               : this.GetUserByName(session, userName);

            // A user of the other system does not log on here: a directory user has no stored
            // password to compare.
            if (user == null || user.AuthorizationSystemType != authorizationSystemType)
            {
                return new AuthorizationResultDetails(AuthorizationResult.InvalidUsernameOrPassword, Guid.Empty, userName, false);
            }

            if (user.Disabled)
            {
                return new AuthorizationResultDetails(AuthorizationResult.UserDisabled, user.Id, user.Name, false);
            }

            bool passwordValid = authorizationSystemType == AuthorizationSystemType.ActiveDirectory
                                     ? this.QueryDirectory(context => context.ValidateCredentials(userName, password), false)
                                     : string.Equals(user.Password ?? string.Empty, password ?? string.Empty, StringComparison.Ordinal);
            if (!passwordValid)
            {
                user.LogonFailures++;
                if (user.LogonFailures >= MaximumLogonFailures)
                {
                    user.Disabled = true;
                    return new AuthorizationResultDetails(AuthorizationResult.MaxLogonRetries, user.Id, user.Name, false);
                }

                return new AuthorizationResultDetails(AuthorizationResult.InvalidUsernameOrPassword, user.Id, user.Name, false);
            }

            user.LogonFailures = 0;
            return new AuthorizationResultDetails(AuthorizationResult.Success, user.Id, user.Name, !validateOnly);
        }

        /// <summary>
        /// The directory Guid of the user of that name, or null when the directory does not know it
        /// (or no directory is reachable).
        /// </summary>
        public Guid? GetActiveDirectoryUserId(string userName)
        {
            return this.QueryDirectory(context => UserPrincipal.FindByIdentity(context, userName)?.Guid, null);
        }

        /// <summary>
        /// The groups of the directory (without their users); empty when no directory is reachable.
        /// </summary>
        public List<ActiveDirectoryGroup> GetActiveDirectoryGroups()
        {
            return this.QueryDirectory(
                context =>
                    {
                        using (var searcher = new PrincipalSearcher(new GroupPrincipal(context)))
                        {
                            return searcher.FindAll().OfType<GroupPrincipal>().Where(g => g.Guid.HasValue).Select(
                                g => new ActiveDirectoryGroup { Name = g.Name, Description = g.Description, Guid = g.Guid.Value }).ToList();
                        }
                    },
                new List<ActiveDirectoryGroup>());
        }

        /// <summary>
        /// The users of the directory group (members of nested groups included); empty when no
        /// directory is reachable.
        /// </summary>
        public List<ActiveDirectoryUser> GetUsersOfGroup(Guid groupId)
        {
            return this.QueryDirectory(
                context => GroupPrincipal.FindByIdentity(context, IdentityType.Guid, groupId.ToString())?.GetMembers(true).OfType<UserPrincipal>().Where(u => u.Guid.HasValue).Select(
                               u => new ActiveDirectoryUser { Name = u.Name, Description = u.Description, Guid = u.Guid.Value, Enabled = u.Enabled ?? false }).ToList()
                           ?? new List<ActiveDirectoryUser>(),
                new List<ActiveDirectoryUser>());
        }

        /// <summary>
        /// The name of the directory's domain, or null when no directory is reachable.
        /// </summary>
        public string GetActiveDirectoryDomain()
        {
            return this.QueryDirectory(context => context.Name, null);
        }

        /// <summary>
        /// Marks each directory group that a stored group references as already imported.
        /// </summary>
        public void SetIsAlreadImported(IEnumerable<ActiveDirectoryGroup> activeDirectoryGroups, XPCollection<XpoGroup> existingGroups)
        {
            foreach (var activeDirectoryGroup in activeDirectoryGroups)
            {
                activeDirectoryGroup.IsAllreadyImported = FindGroup(existingGroups, activeDirectoryGroup.Guid) != null;
            }
        }

        public bool ChangeActiveDirectoryGroups(IEnumerable<ActiveDirectoryGroup> groups, XPCollection<XpoGroup> existingGroups, XPCollection<XpoUser> existingUsers)
        {
            return this.ChangeActiveDirectoryGroups(groups, existingGroups, existingUsers, false);
        }

        /// <summary>
        /// Imports the directory groups: a group not imported yet becomes a new group of the
        /// directory, an imported one takes the directory's name and description. Its users (those
        /// given with the group, else the directory's) become members, new users are imported, and
        /// directory users no longer in the group leave it. With forceUserSync users imported
        /// earlier also take the directory's name, description and state. The changes are left in
        /// the session of the collections; returns whether there were any.
        /// </summary>
        public bool ChangeActiveDirectoryGroups(IEnumerable<ActiveDirectoryGroup> groups, XPCollection<XpoGroup> existingGroups, XPCollection<XpoUser> existingUsers, bool forceUserSync)
        {
            var session = existingGroups.Session;
            bool changed = false;
            foreach (var activeDirectoryGroup in groups.ToList())
            {
                var group = FindGroup(existingGroups, activeDirectoryGroup.Guid);
                if (group == null)
                {
                    group = new XpoGroup(session)
                                {
                                    AuthorizationSystemType = AuthorizationSystemType.ActiveDirectory,
                                    IsAuthorizationSystemGroup = true,
                                    AuthorizationSystemObjectReference = new ActiveDirectoryObjectReference(session) { Guid = activeDirectoryGroup.Guid, ActiveDirectoryObjectType = ActiveDirectoryObjectType.Group }
                                };
                    existingGroups.Add(group);
                    changed = true;
                }

                if (group.Name != activeDirectoryGroup.Name || group.Description != activeDirectoryGroup.Description)
                {
                    group.Name = activeDirectoryGroup.Name;
                    group.Description = activeDirectoryGroup.Description;
                    changed = true;
                }

                var activeDirectoryUsers = activeDirectoryGroup.Users ?? this.GetUsersOfGroup(activeDirectoryGroup.Guid);
                foreach (var activeDirectoryUser in activeDirectoryUsers)
                {
                    var user = FindUser(existingUsers, activeDirectoryUser.Guid);
                    bool takeDirectoryData = forceUserSync || user == null;
                    if (user == null)
                    {
                        user = new XpoUser(session)
                                   {
                                       AuthorizationSystemType = AuthorizationSystemType.ActiveDirectory,
                                       IsAuthorizationSystemUser = true,
                                       AuthorizationSystemObjectReference = new ActiveDirectoryObjectReference(session) { Guid = activeDirectoryUser.Guid, ActiveDirectoryObjectType = ActiveDirectoryObjectType.User }
                                   };
                        existingUsers.Add(user);
                    }

                    if (takeDirectoryData && (user.Name != activeDirectoryUser.Name || user.Description != activeDirectoryUser.Description || user.Disabled == activeDirectoryUser.Enabled))
                    {
                        user.Name = activeDirectoryUser.Name;
                        user.Description = activeDirectoryUser.Description;
                        user.Disabled = !activeDirectoryUser.Enabled;
                        changed = true;
                    }

                    if (!group.Users.Contains(user))
                    {
                        group.Users.Add(user);
                        changed = true;
                    }
                }

                foreach (var user in group.Users.Where(u => u.AuthorizationSystemType == AuthorizationSystemType.ActiveDirectory
                                                            && !activeDirectoryUsers.Any(a => References(u.AuthorizationSystemObjectReference, a.Guid))).ToList())
                {
                    group.Users.Remove(user);
                    changed = true;
                }
            }

            return changed;
        }

        private static bool References(AuthorizationSystemObjectReference reference, Guid guid)
        {
            return reference != null && reference.References(guid, AuthorizationSystemType.ActiveDirectory);
        }

        private static XpoGroup FindGroup(IEnumerable<XpoGroup> groups, Guid guid)
        {
            return groups.FirstOrDefault(g => !g.IsDeleted && References(g.AuthorizationSystemObjectReference, guid));
        }

        private static XpoUser FindUser(IEnumerable<XpoUser> users, Guid guid)
        {
            return users.FirstOrDefault(u => !u.IsDeleted && References(u.AuthorizationSystemObjectReference, guid));
        }

        /// <summary>
        /// Runs a query on the domain's directory; when no directory is reachable (or the query
        /// fails) the failure is logged and noDirectoryResult returned.
        /// </summary>
        private T QueryDirectory<T>(Func<PrincipalContext, T> query, T noDirectoryResult)
        {
            try
            {
                using (var context = new PrincipalContext(ContextType.Domain))
                {
                    return query(context);
                }
            }
            catch (Exception e)
            {
                Logger.Info("Active Directory query failed: " + e.Message);
                return noDirectoryResult;
            }
        }
    }
}
