using System;
using System.Collections.Generic;
using System.Linq;
using Lanbevel.UserManagement.DAO;
using DevExpress.Xpo;
using log4net;

namespace Lanbevel.Communication.UserManagement
{
    /// <summary>
    /// Base class for Intercom Server data model migration. Includes database migration methods for different versions.
    /// </summary>
    public abstract class MigrationBase
    {
        /// <summary>
        /// All available permissions for the migration.
        /// </summary>
        protected readonly List<Permission> permissions;

        /// <summary>
        /// Constructor for the class <see cref="MigrationBase"/>
        /// </summary>
        /// <param name="session"> The <see cref="Session"/> for the migration</param>
        /// <param name="permissions"> A <see cref="List{T}"/> with all available permissions</param>
        protected MigrationBase(Session session, List<Permission> permissions)
        {
            CurrentSession = session;
            this.permissions = permissions;
        }

        /// <summary>
        /// Returns the <see cref="DevExpress.Xpo.Session"/> for the migration.
        /// </summary>
        protected Session CurrentSession { get; private set; }
        /// <summary>
        /// Helper property for Permission migration to verify the availability of <see cref="XpoPermission"/> 
        /// to prevent duplications.
        /// </summary>
        protected bool MenuISStationtestIsReplaced { get; set; }
        
        /// <summary>
        /// Returns the <see cref="XPCollection"/> with all available permissions in the database.
        /// </summary>
        public XPCollection<XpoPermission> AllPermissionsInDB { get; protected set; }

        /// <summary>
        /// Every migration class logs under the same "AccountManagement" logger, so failures from
        /// all versions land in one log stream.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("AccountManagement");

        /// <summary>
        /// Migration of a single <see cref="Permission"/> if a name has been changed.
        /// If a new permission is added, use a new <see cref="Permission"/>.
        /// </summary>
        /// <param name="oldName">Name of searched old <see cref="Permission"/></param>
        /// <param name="newName">Name of the neue <see cref="Permission"/> that will be saved in the database.</param>
        protected void MigrationReplacePermissions(string oldName, string newName)
        {
            // Any exception is logged and swallowed, so a failed rename does not stop later
            // renames in the chain.
            try
            {
                // iterating all Permissions for the oldName 
                foreach (var permToMigrate in AllPermissionsInDB.Where(permToMigrate => permToMigrate.Name == oldName))
                {
                    // replacing
                    permToMigrate.Name = newName;

                    // save 
                    permToMigrate.Save();

                    // Only the first permission with oldName is renamed; any further duplicates
                    // keep the old name.
                    break;
                }
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in MigrationBase.MigrationReplacePermissions.", exc);
            }
        }

        /// <summary>
        /// Migration inserting a single <see cref="Permission"/> with all <see cref="XpoPermission"/> attributes. 
        /// </summary>
        /// <param name="session"> The <see cref="Session"/> for the migration</param>
        /// <param name="name">The name of the <see cref="Permission"/> that should be added in database.</param>
        /// <param name="displayOrderId">The order id as type <see cref="double"/></param>
        /// <param name="requiredMode">The optional <see cref="RequiredOperationMode"/> value </param>
        private void MigrationInsertPermissions(Session session, string name, double displayOrderId, XpoPermissionCategory category,
            XpoRole role, RequiredOperationMode requiredMode = RequiredOperationMode.None)
        {
            try
            {
                // Each inserted permission gets a fresh Guid, so calling this twice with the same
                // name creates two rows; callers check for existence before inserting where that
                // matters.
                var idNew = Guid.NewGuid();

                // The display order is folded into the creation timestamp, which is what orders
                // permissions; for example 141 places the new entry by that order value.
                var creationTimeStamp = UserManagementUtils.BuildCreationTimeStamp(displayOrderId);

                var newPerm = new XpoPermission(session)
                {
                    Name = name,
                    Id = idNew,
                    Category = category,
                    RequiredMode = requiredMode
                };

                newPerm.UpdateCreationTimeStamp(creationTimeStamp);
                newPerm.Save();

                // With a null role the permission is stored but assigned to no role.
                if (role != null)
                {
                    role.Permissions.Add(newPerm);
                    role.Save();
                }

                // Keeping the cached collection in step lets later lookups in the same run, such
                // as the "3567" search, find this row without a reload.
                AllPermissionsInDB.Add(newPerm);
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in MigrationBase.MigrationInsertPermissions.", exc);
            }
        }

        /// <summary>
        /// Method to initialize permissions and permission categories
        /// </summary>
        /// <param name="session"> The <see cref="Session"/> for the migration</param>
        /// <param name="role">The <see cref="XpoRole"/> for the migration</param>
        /// <param name="permissions">Contains all for the migration needed</param>
        /// <param name="permissionCategory">The <see cref="XpoPermissionCategory"/> for the migration</param>
        private void InitializePermissionsAndCategories(Session session, XpoRole role, IEnumerable<Permission> permissions,
            XpoPermissionCategory permissionCategory)
        {
            try
            {
                // Null entries in the permission tree are skipped rather than failing the whole
                // level.
                foreach (var perm in permissions.Where(perm => perm != null))
                {
                    // These renames run as a chain on the in-memory tree in the same order as the
                    // database migration, so a freshly built database ends with the same names as
                    // a migrated one. Each step moves a key one slot, so reordering the lines
                    // would rename a key twice; for example "3379" becomes "3378" only after the
                    // old "3378" has already moved on.
                    UserManagementUtils.ReplacePermission(perm, "1497", "3446");
                    UserManagementUtils.ReplacePermission(perm, "0001", "3469");
                    UserManagementUtils.ReplacePermission(perm, "3488", "3516");
                    UserManagementUtils.ReplacePermission(perm, "3378", "3488");
                    UserManagementUtils.ReplacePermission(perm, "3379", "3378");
                    UserManagementUtils.ReplacePermission(perm, "3421", "3379");
                    UserManagementUtils.ReplacePermission(perm, "3380", "3421");
                    UserManagementUtils.ReplacePermission(perm, "3381", "3380");
                    UserManagementUtils.ReplacePermission(perm, "3382", "3381");
                    UserManagementUtils.ReplacePermission(perm, "3383", "3382");
                    UserManagementUtils.ReplacePermission(perm, "3384", "3383");
                    UserManagementUtils.ReplacePermission(perm, "3385", "3384");
                    // The flag lets only the first "3386" be renamed to "3385"; the "3386" added
                    // by AddMenuISStationtest keeps its name.
                    if (perm.Name == "3386" && !MenuISStationtestIsReplaced)
                    {
                        perm.Name = "3385";
                        perm.MultiLangKey = "3385";
                        MenuISStationtestIsReplaced = true;
                    }

                    // Only the name and timestamp are taken from the template; the category is set
                    // afterwards in ApplyPermissionCategory.
                    var newXpoPerm = new XpoPermission(session){ Name = perm.Name };

                    var creationTimeStamp = UserManagementUtils.BuildCreationTimeStamp(perm.DisplayOrderId);
                    newXpoPerm.UpdateCreationTimeStamp(creationTimeStamp);
                    newXpoPerm.Save();

                    role.Permissions.Add(newXpoPerm);
                    
                    // Passing false makes ApplyPermissionCategory recurse back into this method
                    // for child nodes, so the whole tree is built depth first.
                    ApplyPermissionCategory(session, role, newXpoPerm, perm, permissionCategory, false);
                }
            }
            catch(Exception exc)
            {
                Logger.Error("Exception in MigrationBase.InitializePermissionsAndCategories.", exc);
            }
        }

        /// <summary>
        /// Applies the <see cref="Permission"/> categories.
        /// </summary>
        /// <param name="session"> The <see cref="Session"/> for the migration</param>
        /// <param name="role">The <see cref="XpoRole"/> for the migration</param>
        /// <param name="xpoPerm">The <see cref="XpoPermission"/> for the migration</param>
        /// <param name="perm">The <see cref="Permission"/> for the migration</param>
        /// <param name="permissionCategory">The <see cref="XpoPermissionCategory"/> for the migration</param>
        /// <param name="migrate">The <see cref="bool"/> value indicating permission migration or initialization. True for migration, false for initialization</param>
        private void ApplyPermissionCategory(Session session, XpoRole role, XpoPermission xpoPerm, Permission perm,
            XpoPermissionCategory permissionCategory, bool migrate)
        {
            try
            {
                // A null category means top level; the permission is then attached to no parent.
                permissionCategory?.Permissions.Add(xpoPerm);

                // A node with children becomes a category whose CategoryPermission is the
                // permission itself, and its children are filed under that category. A migration
                // reuses the category of that name that the database already holds.
                if (perm.Children != null)
                {
                    var newXpoQPermCat = (migrate ? new XPCollection<XpoPermissionCategory>(session).FirstOrDefault(category => category.Name == perm.Name) : null)
                        ?? new XpoPermissionCategory(session){ Name = perm.Name, CategoryPermission = xpoPerm};

                    var creationTimeStamp = UserManagementUtils.BuildCreationTimeStamp(perm.DisplayOrderId);

                    newXpoQPermCat.UpdateCreationTimeStamp(creationTimeStamp);

                    if (migrate)
                    {
                        MigratePermissionsAndCategories(session, role, perm.Children, newXpoQPermCat);
                    }
                    else
                    {
                        InitializePermissionsAndCategories(session, role, perm.Children, newXpoQPermCat);
                    }

                    // The child category is attached to its parent only after its own subtree is
                    // built.
                    permissionCategory?.Children.Add(newXpoQPermCat);
                }
                else if (permissionCategory != null)
                {
                    // Only leaf permissions get Category set; a category node's own permission
                    // stays linked through CategoryPermission.
                    xpoPerm.Category = permissionCategory;
                }
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in MigrationBase.ApplyPermissionCategory.", exc);
            }
        }

        /// <summary>
        /// Method to initialize permissions and permission categories
        /// </summary>
        /// <param name="session"> The <see cref="Session"/> for the migration</param>
        /// <param name="role">The <see cref="XpoRole"/> for the migration</param>
        /// <param name="permissions">Contains all for the migration needed</param>
        /// <param name="permissionCategory">The <see cref="XpoPermissionCategory"/> for the migration</param>
        private void MigratePermissionsAndCategories(Session session, XpoRole role,
            IEnumerable<Permission> permissions, XpoPermissionCategory permissionCategory)
        {
            try
            {
                foreach (var perm in permissions)
                {
                    // Only permissions already in the database are updated; a tree entry with no
                    // matching row is skipped, which is why missing rows are added first.
                    foreach (var permToMigrate in AllPermissionsInDB)
                    {
                        if (permToMigrate.Name == perm.Name)
                        {
                            var creationTimeStamp = UserManagementUtils.BuildCreationTimeStamp(perm.DisplayOrderId);

                            permToMigrate.UpdateCreationTimeStamp(creationTimeStamp);

                            // This recursion files the node under its category, reusing a
                            // stored category for every node that has children.
                            ApplyPermissionCategory(session, role, permToMigrate, perm, permissionCategory, true);

                            // Saved after the category is applied, so the Category set for a leaf
                            // is stored too.
                            permToMigrate.Save();

                            break;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in MigrationBase.MigratePermissionsAndCategories.", exc);
            }
        }

        /// <summary>
        /// Migration for a missing <see cref="Permission"/>.
        /// </summary>
        /// <param name="session"> The <see cref="Session"/> for the migration</param>
        /// <param name="role">The <see cref="XpoRole"/> for the migration</param>
        /// <param name="permissions">Contains all for the migration needed</param>
        private void MigrationAddMissingPermissions(Session session, XpoRole role, IEnumerable<Permission> permissions)
        {
            try
            {
                // iterating all permissions from .xml file
                foreach (var perm in permissions)
                {
                    // find if required permission already exists 
                    if (!AllPermissionsInDB.Any(permToMigrate => permToMigrate.Name == perm.Name))
                    {
                        var newXpoPerm = new XpoPermission(session){Name = perm.Name};

                        var creationTimeStamp = UserManagementUtils.BuildCreationTimeStamp(perm.DisplayOrderId);
                        newXpoPerm.UpdateCreationTimeStamp(creationTimeStamp);
                        newXpoPerm.Save();

                        // Add to All permission
                        AllPermissionsInDB?.Add(newXpoPerm);
                    }

                    // The recursion also covers children of permissions that already existed.
                    if (perm.Children != null)
                    {
                        MigrationAddMissingPermissions(session, role, perm.Children);
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in MigrationBase.MigrationAddMissingPermissions.", exc);
            }
        }

        /// <summary>
        /// Adds the permissions for the TreeISBlocksTimeZones.
        /// Part of the permission initialization.
        /// </summary>
        /// <param name="permissionTreeIsBlocks">The <see cref="Permission"/> for the TreeISBlocks.</param>
        private void AddTreeISBlocksTimeZones(Permission permissionTreeIsBlocks)
        {
            try
            {
                // iterating all children permissions in TreeISBlocks
                if (permissionTreeIsBlocks.Children.Any(perm => perm.Name == "3467" && perm.MultiLangKey == "3467"))
                    return;

                // 141 is the display order; the same value is used when the database migration
                // inserts "3467".
                var newPerm = new Permission("3467", "3467", true, "treeISBlocksTimeZones", 141);
                permissionTreeIsBlocks.AddChildrenPermission(newPerm);
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in MigrationBase.AddTreeISBlocksTimeZones: ", exc);
            }
        }

        /// <summary>
        /// Adds the permission for TreeVirtuoSisMaster.
        /// Part of the permission initialization.
        /// </summary>
        /// <param name="permissionProject"></param>
        public void AddVirtuoSisMasterRoot(Permission permissionProject)
        {
            try
            {
                // A null project tree is logged and ignored rather than thrown.
                if (permissionProject == null)
                {
                    Logger.Error($"Methode in {nameof(MigrationBase)}.{nameof(AddVirtuoSisMasterRoot)}: Permission \"{nameof(permissionProject)}\" is null!");
                    return;
                }

                // This holds the live child list, so after the root is added below, the checks
                // that follow also see the "3567" node.
                var children = permissionProject.Children;

                // iterating all children permissions in project
                if (children.Any(perm => perm.Name == "3567" && perm.MultiLangKey == "3567"))
                {
                    return;
                }

                // Display orders 143 to 147 here match the values used by the database migration,
                // so fresh and migrated databases sort alike.
                var permissionTreeVirtuoSisMaster = new Permission("3567", "3567", true, "treeVirtuoSisMasterRoot", 143);

                permissionProject.AddChildrenPermission(permissionTreeVirtuoSisMaster);

                // Each check is true whenever any child has a different name, and that is always
                // the case once "3567" is in the list, so all four children are added on every run
                // that reaches this point.
                if (children.Any(perm => perm.Name != "3626" && perm.MultiLangKey != "3626"))
                {
                    permissionTreeVirtuoSisMaster.AddChildrenPermission(new Permission("3626", "3626", true, "treeVirtuoSisMasterGeneralSettings", 144));
                }
                if (children.Any(perm => perm.Name != "3568" && perm.MultiLangKey != "3568"))
                {
                    permissionTreeVirtuoSisMaster.AddChildrenPermission(new Permission("3568", "3568", true, "treeVirtuoSisMasterNetworkSettings", 145));
                }
                if (children.Any(perm => perm.Name != "3569" && perm.MultiLangKey != "3569"))
                {
                    permissionTreeVirtuoSisMaster.AddChildrenPermission(new Permission("3569", "3569", true, "treeVirtuoSisMasterSipSettings", 146));
                }
                if (children.Any(perm => perm.Name != "3590" && perm.MultiLangKey != "3590"))
                {
                    permissionTreeVirtuoSisMaster.AddChildrenPermission(new Permission("3590", "3590", true, "treeVirtuoSisMasterFileManagement", 147));
                }
            }
            catch (Exception exc)
            {
                Logger.Error($"Exception in {nameof(MigrationBase)}.{nameof(AddVirtuoSisMasterRoot)}: ", exc);
            }
        }

        /// <summary>
        /// Adds the permissions for the MenuISStationtest.
        /// Part of the permission initialization.
        /// </summary>
        /// <param name="permissionMenuIntercomServer">The <see cref="Permission"/> for the MenuIntercomServer</param>
        private void AddMenuISStationtest(Permission permissionMenuIntercomServer)
        {
            try
            {
                // iterating all children permissions in MenuIntercomServer
                if (permissionMenuIntercomServer.Children.Any(perm => perm.Name == "3386" && perm.MultiLangKey == "3386" && MenuISStationtestIsReplaced))
                    return;

                var newPerm = new Permission("3386", "3386", true, "menuISStationtest", 53);
                permissionMenuIntercomServer.AddChildrenPermission(newPerm);
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in MigrationBase.AddMenuISStationtest.", exc);
            }
        }

        /// <summary>
        /// Adds the permissions for the MenuISActivateConnection.
        /// Part of the permission initialization.
        /// </summary>
        /// <param name="permissionMenuIntercomServer">The <see cref="Permission"/> for the MenuIntercomServer</param>
        private void AddMenuISActivateConnection(Permission permissionMenuIntercomServer)
        {
            try
            {
                // iterating all children permissions in MenuIntercomServer
                if (permissionMenuIntercomServer.Children.Any(perm => perm.Name == "3516" && perm.MultiLangKey == "3516"))
                    return;

                // The key "3516" is added under the name menuISLoadCurrentConnectionFromCCTFile,
                // which matches the "3488" to "3516" rename in the migration.
                var newPerm = new Permission("3516", "3516", true, "menuISLoadCurrentConnectionFromCCTFile", 43);
                permissionMenuIntercomServer.AddChildrenPermission(newPerm);
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in MigrationBase.AddMenuISActivateConnection.", exc);
            }
        }

        /// <summary>
        /// Method to initialize permissions for TreeIsBlocks, MenuIntercomServer and permissions and permission categories through <see cref="InitializePermissionsAndCategories"/>.
        /// </summary>
        /// <param name="session"> The <see cref="Session"/> for the migration</param>
        /// <param name="role">The <see cref="XpoRole"/> for the migration</param>
        /// <param name="permissionTreeISBlocks">Contains all for the migration needed</param>
        /// <param name="permissionMenuIntercomServer">The <see cref="XpoPermissionCategory"/> for the migration</param>
        protected void InitializePermissionsAndCategories(Session session, XpoRole role, Permission permissionTreeISBlocks,
            Permission permissionMenuIntercomServer)
        {
            // Reset before the tree additions so that the rename pass during this initialization
            // starts without the flag set.
            MenuISStationtestIsReplaced = false;
            // The extra children must be added to the tree before it is turned into database rows,
            // or they would not be stored.
            AddTreeISBlocksTimeZones(permissionTreeISBlocks);
            AddMenuISStationtest(permissionMenuIntercomServer);
            AddMenuISActivateConnection(permissionMenuIntercomServer);

            // This uses the permissions list from the constructor; the two Permission arguments
            // only supply nodes inside that list.
            InitializePermissionsAndCategories(session, role, permissions, null);
        }

        /// <summary>
        /// Method to initialize permissions for TreeProject and permissions and permission categories through <see cref="InitializePermissionsAndCategories"/>.
        /// </summary>
        /// <param name="session"> The <see cref="Session"/> for the migration</param>
        /// <param name="role">The <see cref="XpoRole"/> for the migration</param>
        /// <param name="permissionTreeProject">Contains all for the migration needed</param>
        protected void InitializePermissionsAndCategoriesForVirtuoSisMaster(Session session, XpoRole role, Permission permissionTreeProject)
        {
            AddVirtuoSisMasterRoot(permissionTreeProject);
        }

        /// <summary>
        /// Method to upgrade permissions and permission categories through <see cref="MigratePermissionsAndCategories(Session, XpoRole, IEnumerable{Permission}, XpoPermissionCategory)"/>.
        /// </summary>
        /// <param name="session"> The <see cref="Session"/> for the migration</param>
        /// <param name="role">The <see cref="XpoRole"/> for the migration</param>
        protected void MigratePermissionsAndCategories(Session session, XpoRole role)
        {
            try
            {
                // A fresh query of all stored permissions; the helpers below read and extend this
                // cache.
                AllPermissionsInDB = new XPCollection<XpoPermission>(session);

                // Missing rows must exist before categories are applied, because the category pass
                // only touches rows it can find.
                MigrationAddMissingPermissions(session, role, permissions);

                MigratePermissionsAndCategories(session, role, permissions, null);
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in MigrationBase.MigratePermissionsAndCategories.", exc);
            }
        }

        /// <summary>
        /// Will do required permission replacements, deletions and inserts 
        /// so that older version user data will match the updated permissions.
        /// </summary>
        /// <param name="session">Session to use for the database operation</param>
        /// <param name="role">the role to update</param>
        protected virtual void ReplaceInsertDeleteWorkForMigration(Session session, XpoRole role)
        {
            try
            {
                // The cache is reloaded so that it includes rows added by an earlier pass in the
                // same session.
                AllPermissionsInDB = new XPCollection<XpoPermission>(session);

                //this creates the right translation keys ...
                MigrationReplacePermissions("0001", "3469"); //Launch Intercom Server
                MigrationReplacePermissions("1497", "3446"); //Activate Connection

                //this is needed to swap Activate Connection and Load current ...
                MigrationReplacePermissions("3488", "3516"); //Load current connection from CCT file

                MigrationReplacePermissions("3378", "3488"); //Stop Intercom Server
                MigrationReplacePermissions("3379", "3378");
                MigrationReplacePermissions("3421", "3379");
                MigrationReplacePermissions("3380", "3421");
                MigrationReplacePermissions("3381", "3380");
                MigrationReplacePermissions("3382", "3381");
                MigrationReplacePermissions("3383", "3382");
                MigrationReplacePermissions("3384", "3383");
                MigrationReplacePermissions("3385", "3384");
                // After this step no row is named "3386", so the insert of "3386" below does not
                // collide with a renamed row.
                MigrationReplacePermissions("3386", "3385");

                var permissionTreeTimeZones = AllPermissionsInDB.FirstOrDefault(permToMigrate => permToMigrate.Name == "0408");
                if (permissionTreeTimeZones != null)
                {
                    // "3467" is filed in the same category as "0408". There is no check for an
                    // existing "3467", so running this again adds another row.
                    MigrationInsertPermissions(session, "3467" /* TreeISBlocksTimeZones*/, 141, permissionTreeTimeZones.Category, role);
                }

                var permissionMenuStationTest = AllPermissionsInDB.FirstOrDefault(permToMigrate => permToMigrate.Name == "3368");
                if (permissionMenuStationTest != null)
                {
                    // Like "3467", "3386" is inserted with no existence check.
                    MigrationInsertPermissions(session, "3386" /*MenuISStationtest*/, 53, permissionMenuStationTest.Category, role);
                }

                var permissionProject = AllPermissionsInDB.FirstOrDefault(permToMigrate => permToMigrate.Name == "0293");
                // Unlike the other inserts, this block is guarded, so the VirtuoSis entries are
                // created only once.
                var doesTreeVirtuoSisMasterExist = AllPermissionsInDB.Any(permission => permission != null && permission.Name == "3567");

                if (permissionProject != null && !doesTreeVirtuoSisMasterExist)
                {
                    MigrationInsertPermissions(session, "3567" /* TreeVirtuoSisMaster*/, 143, permissionProject.Category, role);
                    // The variable now holds the new "3567" row, so the four children share its
                    // category and are not nested under it.
                    permissionProject = AllPermissionsInDB.FirstOrDefault(permToMigrate => permToMigrate.Name == "3567");
                    if (permissionProject != null)
                    {
                        MigrationInsertPermissions(session, "3626" /* TreeVirtuoSisMasterGeneralSettings*/, 144, permissionProject.Category, role);
                        MigrationInsertPermissions(session, "3568" /* TreeVirtuoSisMasterNetworkSettings*/, 145, permissionProject.Category, role);
                        MigrationInsertPermissions(session, "3569" /* TreeVirtuoSisMasterSipSettings*/, 146, permissionProject.Category, role);
                        MigrationInsertPermissions(session, "3590" /* TreeVirtuoSisMasterFileManagement*/, 147, permissionProject.Category, role);
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in MigrationBase.ReplaceInsertDeleteWorkForMigration.", exc);
            }
        }

        /// <summary>
        /// Virtual method for migrating <see cref="Permission"/>.
        /// </summary>
        /// <param name="callBaseClassMethod">The optional <see cref="bool"/> value for initializing a migration method.</param>
        public virtual void DoMigrationWork(bool callBaseClassMethod = true)
        {
        }
    }
}
