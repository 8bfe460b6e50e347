/*
 * Exercises the user-management data layer end to end on an XML file store. Each test gets units
 * of work from Open, which first updates the file's schema and type records in a separate unit.
 * The test builds users, roles, groups, permissions and categories, commits them, and reads them
 * back through a later session on the same file. A later session sees only what earlier ones
 * committed, so tests commit before calling Open again. All sessions handed out are disposed
 * together with the temporary directory when xUnit disposes the per-test instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Lanbevel.UserManagement.Contract;
using Lanbevel.UserManagement.DAO;
using Lanbevel.Utils.Data.ExtensionMethods;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The user-management data layer (036 on the XPO stand-in's XmlDataSet store): users, roles,
    /// groups and permissions saved to the XML file and read back, the logon check of DataUtils, and
    /// role assignments reaching a user's permissions.
    /// </summary>
    public class UserManagementDataTests : IDisposable
    {
        /// <summary>
        /// A fresh directory per test instance, named by a GUID without hyphens, so repeated or
        /// parallel runs do not share a store file.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "um-" + Guid.NewGuid().ToString("N"));
        private readonly string file;
        /// <summary>
        /// Every unit of work returned by Open. Dispose releases them before the directory is
        /// deleted.
        /// </summary>
        private readonly List<UnitOfWork> sessions = new List<UnitOfWork>();

        public UserManagementDataTests()
        {
            Directory.CreateDirectory(dir);
            file = Path.Combine(dir, "AccountManagement.xml");
        }

        public void Dispose()
        {
            sessions.ForEach(s => s.Dispose());
            // The recursive delete removes the XML file and anything else written into the
            // directory.
            Directory.Delete(dir, true);
        }

        /// <summary>A unit of work on the store file, opened as 029's DataBaseWrapper opens it (schema and type records in a transaction).</summary>
        private UnitOfWork Open()
        {
            // Each call builds its own provider on the same file with DatabaseAndSchema. The first
            // call creates the file; later calls open what has been committed to it.
            IDataStore store = XpoDefault.GetConnectionProvider("XpoProvider=XmlDataSet;Data Source=" + file, AutoCreateOption.DatabaseAndSchema);
            // The setup unit commits schema and type records in one transaction and is disposed
            // before the returned session is created, so that session finds the tables ready.
            using (var setup = new UnitOfWork(new SimpleDataLayer(store)))
            {
                setup.BeginTransaction();
                setup.UpdateSchema(typeof(XpoUser).Assembly);
                setup.CreateObjectTypeRecords(typeof(XpoUser).Assembly);
                setup.CommitTransaction();
            }

            // The session gets its own data layer over the shared store, so objects it loads are
            // distinct instances from those of other sessions (checked by NotSame further down).
            var session = new UnitOfWork(new SimpleDataLayer(store));
            sessions.Add(session);
            return session;
        }

        /// <summary>
        /// Creates a permission in the session; it reaches the file only when that session commits.
        /// </summary>
        private static XpoPermission Permission(Session session, string name)
        {
            return new XpoPermission(session) { Name = name };
        }

        [Fact]
        public void UsersRolesGroupsPermissions_SavedToXmlFile_SecondSessionReadsThemBack()
        {
            var session = Open();
            // Builds a category tree whose root carries menu as its category permission. Receive
            // and send join the root from opposite ends of the association, and printCategory is
            // the root's child holding print.
            var menu = Permission(session, "3448");
            var menuCategory = new XpoPermissionCategory(session) { Name = "3448", CategoryPermission = menu };
            var receive = Permission(session, "3368");
            var send = Permission(session, "3369");
            menuCategory.Permissions.Add(receive);
            send.Category = menuCategory;
            var printCategory = new XpoPermissionCategory(session) { Name = "3361" };
            menuCategory.Children.Add(printCategory);
            var print = Permission(session, "3362");
            print.Category = printCategory;

            // Anna reaches Operators (menu, receive, send) through group Shift, and Printers
            // directly. Print is linked to Printers from the permission side.
            var role = new XpoRole(session) { Name = "Operators" };
            role.Permissions.AddRange(new[] { menu, receive, send });
            var printRole = new XpoRole(session) { Name = "Printers" };
            print.Roles.Add(printRole);
            var group = new XpoGroup(session) { Name = "Shift" };
            group.Roles.Add(role);
            var user = new XpoUser(session) { Name = "anna", Password = "s3cret", Language = "de" };
            user.Groups.Add(group);
            user.Roles.Add(printRole);

            // Both ends of every association follow at once.
            Assert.Contains(group, role.Groups);
            Assert.Contains(user, group.Users);
            Assert.Contains(printRole, print.Roles);
            Assert.Contains(print, printRole.Permissions);
            Assert.Contains(send, menuCategory.Permissions);
            Assert.Same(menuCategory, receive.Category);
            Assert.Same(menuCategory, printCategory.Parent);

            // A directory group with one user, imported through DataUtils: group and user reference
            // their directory objects through the aggregated ActiveDirectoryObjectReference.
            var directoryGroupId = Guid.NewGuid();
            var directoryUserId = Guid.NewGuid();
            var directoryGroup = new ActiveDirectoryGroup
            {
                Name = "Engineers",
                Guid = directoryGroupId,
                Users = new List<ActiveDirectoryUser> { new ActiveDirectoryUser { Name = "ben", Guid = directoryUserId, Enabled = true } }
            };
            // This first import returns true. The same call at the end of the test, once the group
            // is marked as imported, returns false.
            var utils = new DataUtils();
            Assert.True(utils.ChangeActiveDirectoryGroups(new[] { directoryGroup }, new XPCollection<XpoGroup>(session), new XPCollection<XpoUser>(session)));
            // One commit writes everything above, including the imported directory group and user,
            // to the file.
            session.CommitChanges();

            // The raw file must hold a Users2Groups table for the user-group link. It must not
            // contain the password as typed, although the second session reads it back as s3cret.
            string xml = File.ReadAllText(file);
            Assert.Contains("<Users2Groups>", xml);
            Assert.DoesNotContain("s3cret", xml);

            var second = Open();
            // Looking up ANNA finds the user stored as anna, so the name lookup ignores case here.
            var anna = utils.GetUserByName(second, "ANNA");
            Assert.NotSame(user, anna);
            Assert.Equal("s3cret", anna.Password);
            // AllPermissions unites direct and group roles: 3362 comes through Printers, and 3368,
            // 3369 and 3448 through Operators via Shift. Sorting makes the check independent of
            // load order.
            Assert.Equal(new[] { "3362", "3368", "3369", "3448" }, anna.AllPermissions.Select(p => p.Name).OrderBy(n => n));
            Assert.Equal(new[] { "Operators", "Printers" }, anna.AllRoles.Select(r => r.Name).OrderBy(n => n));
            var shift = anna.Groups.Single();
            Assert.Contains(anna, shift.Users);
            // Within one session the key lookup yields the same instance as the association, so
            // each key maps to one object.
            Assert.Same(shift, second.GetObjectByKey<XpoGroup>(group.Id));

            var categories = new XPCollection<XpoPermissionCategory>(second);
            // Only the root has no parent. The child stores the parent link as the root's Oid in
            // ParentId.
            var root = categories.Single(c => c.Parent == null);
            Assert.Equal("3448", root.CategoryPermission.Name);
            Assert.Equal(new[] { "3368", "3369" }, root.Permissions.Select(p => p.Name).OrderBy(n => n));
            Assert.Equal("3362", root.Children.Single().Permissions.Single().Name);
            Assert.Equal(root.Oid, root.Children.Single().ParentId);

            var engineers = new XPCollection<XpoGroup>(second).Single(g => g.Name == "Engineers");
            // The aggregated reference is stored and loaded back as the concrete directory type
            // carrying the group's GUID.
            var reference = Assert.IsType<ActiveDirectoryObjectReference>(engineers.AuthorizationSystemObjectReference);
            Assert.Equal(directoryGroupId, reference.Guid);
            Assert.Equal(AuthorizationSystemType.ActiveDirectory, engineers.AuthorizationSystemType);
            var ben = engineers.Users.Single();
            // The imported user carries its own reference, matched by GUID and system type.
            Assert.True(ben.AuthorizationSystemObjectReference.References(directoryUserId, AuthorizationSystemType.ActiveDirectory));

            // The flag is cleared first, so the next assertion shows SetIsAlreadImported set it
            // from the stored groups.
            directoryGroup.IsAllreadyImported = false;
            utils.SetIsAlreadImported(new[] { directoryGroup }, new XPCollection<XpoGroup>(second));
            Assert.True(directoryGroup.IsAllreadyImported);
            // With the group marked as imported, the import reports false.
            Assert.False(utils.ChangeActiveDirectoryGroups(new[] { directoryGroup }, new XPCollection<XpoGroup>(second), new XPCollection<XpoUser>(second)));
        }

        [Fact]
        public void ValidateUser_AcceptsRightPassword_RefusesWrongOneAndDisabledUser_LocksAfterTooManyFailures()
        {
            var session = Open();
            // Anna has a password, carl is disabled and DefaultUser has an empty password. All are
            // committed before validation runs in a second session.
            new XpoUser(session) { Name = "anna", Password = "s3cret" }.Save();
            new XpoUser(session) { Name = "carl", Password = "pw", Disabled = true }.Save();
            new XpoUser(session) { Name = "DefaultUser", Password = string.Empty }.Save();
            session.CommitChanges();

            var second = Open();
            var utils = new DataUtils();
            // Fixes system type ComWIN, an empty directory GUID and a false last flag, so each
            // check varies only name and password.
            AuthorizationResultDetails Validate(string name, string password) =>
                utils.ValidateUser(second, AuthorizationSystemType.ComWIN, Guid.Empty, name, password, false);

            var success = Validate("anna", "s3cret");
            Assert.Equal(AuthorizationResult.Success, success.LogonResult);
            Assert.True(success.IsLoggedOn);
            Assert.Equal(utils.GetUserByName(second, "anna").Id, success.UserId);
            // A null password is accepted for a user whose stored password is empty.
            Assert.Equal(AuthorizationResult.Success, Validate("DefaultUser", null).LogonResult);
            // The password comparison is case-sensitive, unlike the name lookup.
            Assert.Equal(AuthorizationResult.InvalidUsernameOrPassword, Validate("anna", "S3CRET").LogonResult);
            // An unknown name gets the same result as a wrong password.
            Assert.Equal(AuthorizationResult.InvalidUsernameOrPassword, Validate("nobody", "s3cret").LogonResult);
            // A disabled user is refused even with the right password.
            Assert.Equal(AuthorizationResult.UserDisabled, Validate("carl", "pw").LogonResult);
            // A directory logon with a GUID that no user references fails even with anna's correct
            // password.
            Assert.Equal(AuthorizationResult.InvalidUsernameOrPassword, utils.ValidateUser(second, AuthorizationSystemType.ActiveDirectory, Guid.NewGuid(), "anna", "s3cret", true).LogonResult);

            // Wrong passwords in a row disable the user; re-enabling clears the count.
            var anna = utils.GetUserByName(second, "anna");
            // After the attempts above, exactly one failure is on record for anna.
            Assert.Equal(1, anna.LogonFailures);
            // Failures 2 up to one below the maximum still return InvalidUsernameOrPassword. With
            // a maximum of 5, the loop runs for 2, 3 and 4, and the fifth wrong password returns
            // MaxLogonRetries.
            for (int i = 2; i < DataUtils.MaximumLogonFailures; i++)
            {
                Assert.Equal(AuthorizationResult.InvalidUsernameOrPassword, Validate("anna", "wrong").LogonResult);
            }

            Assert.Equal(AuthorizationResult.MaxLogonRetries, Validate("anna", "wrong").LogonResult);
            // The user object loaded from session second is disabled in memory, since ValidateUser
            // works on that session.
            Assert.True(anna.Disabled);
            Assert.Equal(AuthorizationResult.UserDisabled, Validate("anna", "s3cret").LogonResult);
            // Only after this commit does a fresh session read the user as disabled.
            second.CommitChanges();
            Assert.True(utils.GetUserByName(Open(), "anna").Disabled);

            // Clearing Disabled resets LogonFailures to zero, so the next valid logon succeeds.
            anna.Disabled = false;
            Assert.Equal(0, anna.LogonFailures);
            Assert.Equal(AuthorizationResult.Success, Validate("anna", "s3cret").LogonResult);
        }

        [Fact]
        public void RoleRemovedFromGroup_NoLongerReachesUserPermissions()
        {
            var session = Open();
            var print = Permission(session, "3362");
            var receive = Permission(session, "3368");
            var printRole = new XpoRole(session) { Name = "Printers" };
            printRole.Permissions.Add(print);
            var receiveRole = new XpoRole(session) { Name = "Receivers" };
            receiveRole.Permissions.Add(receive);
            var group = new XpoGroup(session) { Name = "Shift" };
            group.Roles.AddRange(new[] { printRole, receiveRole });
            var user = new XpoUser(session) { Name = "anna" };
            user.Groups.Add(group);
            // Committed so the nested unit can load the role and group by key.
            session.CommitChanges();
            // Anna holds both permissions only through the group's two roles.
            Assert.True(user.HasEveryPermission("3362", "3368"));

            // As the account administration does: the change is made in a nested unit of work,
            // committed into the session, and the session committed to the store.
            using (var nested = session.BeginNestedUnitOfWork())
            {
                // The nested unit loads its own copies of role and group, separate from the outer
                // session's objects.
                var nestedRole = nested.GetObjectByKey<XpoRole>(printRole.Id);
                Assert.NotSame(printRole, nestedRole);
                nested.GetObjectByKey<XpoGroup>(group.Id).Roles.Remove(nestedRole);
                // Inside the nested unit the role's Groups empties at once, while the outer user
                // keeps 3362 until the nested commit.
                Assert.Empty(nestedRole.Groups);
                Assert.True(user.HasPermission("3362"));
                nested.CommitChanges();
            }

            // The nested commit carries the removal into the outer session's objects. The
            // following session commit writes it to the file.
            Assert.DoesNotContain(group, printRole.Groups);
            Assert.False(user.HasPermission("3362"));
            session.CommitChanges();

            // A fresh session shows that only 3368 remains and that the stored role-group link is
            // gone.
            var anna = new DataUtils().GetUserByName(Open(), "anna");
            Assert.Equal(new[] { "3368" }, anna.AllPermissions.Select(p => p.Name));
            Assert.False(anna.HasAnyPermission("3362"));
            Assert.Empty(anna.Session.GetObjectByKey<XpoRole>(printRole.Id).Groups);
        }

        [Fact]
        public void RoleAddedToUser_RuntimeAllowedFollows()
        {
            var session = Open();
            var receive = Permission(session, "3368");
            // RuntimeAllowed follows the user's current roles without any commit: it turns true
            // when a role with a Runtime permission is added and false when that role is removed.
            receive.RequiredMode = RequiredOperationMode.Runtime;
            var role = new XpoRole(session) { Name = "Receivers" };
            role.Permissions.Add(receive);
            var user = new XpoUser(session) { Name = "anna" };
            Assert.False(user.RuntimeAllowed);
            user.Roles.Add(role);
            Assert.True(user.RuntimeAllowed);
            user.Roles.Remove(role);
            Assert.False(user.RuntimeAllowed);
        }

        [Fact]
        public void MigrationFrom50_StoredCategory_IsReusedNotDuplicated()
        {
            // Stored state the migration must meet: category 3448 holding permission 3369, and
            // DefaultRole holding the category permission.
            var session = Open();
            var menu = Permission(session, "3448");
            var menuCategory = new XpoPermissionCategory(session) { Name = "3448", CategoryPermission = menu };
            Permission(session, "3369").Category = menuCategory;
            new XpoRole(session) { Name = "DefaultRole" }.Permissions.Add(menu);
            session.CommitChanges();

            // A permission tree matching the stored one: 3448 with child 3369.
            var tree = new Lanbevel.Communication.UserManagement.Permission("3448", "3448", true, "menu", 1);
            tree.AddChildrenPermission(new Lanbevel.Communication.UserManagement.Permission("3369", "3369", true, "send", 2));
            new Lanbevel.Communication.UserManagement.MigrationFrom50(session, new List<Lanbevel.Communication.UserManagement.Permission> { tree }).DoMigrationWork();
            session.CommitChanges();

            // A fresh session finds one category named 3448 that still holds only 3369, so the
            // migration reused what was stored.
            var category = Assert.Single(new XPCollection<XpoPermissionCategory>(Open()), c => c.Name == "3448");
            Assert.Equal(new[] { "3369" }, category.Permissions.Select(p => p.Name));
        }

        [Fact]
        public void GroupClonedToSecondSession_SourceRolesStillReportChanges()
        {
            var session = Open();
            var group = new XpoGroup(session) { Name = "Shift" };
            // The role is added without a commit, and the clone targets a separate session.
            group.Roles.Add(new XpoRole(session) { Name = "Printers" });

            // The clone copies the group's roles into the other session, checked here by name.
            var clone = group.Clone<XpoGroup>(Open());
            Assert.Equal(new[] { "Printers" }, clone.Roles.Select(r => r.Name));

            // A list bound to the source group's roles still hears of a role added after the clone.
            var changes = 0;
            // A handler attached after cloning counts exactly one change for one add, so the
            // source collection still raises ListChanged.
            group.Roles.ListChanged += (sender, e) => changes++;
            group.Roles.Add(new XpoRole(session) { Name = "Receivers" });
            Assert.Equal(1, changes);
        }
    }
}
