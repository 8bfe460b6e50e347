using System;
using System.Collections.Generic;
using System.Linq;
using Lanbevel.UserManagement.DAO;
using DevExpress.Xpo;
using log4net;

namespace Lanbevel.Communication.UserManagement
{
    /// <summary>
    /// Helper class for handling permission migrations from Intercom Server to VirtuoSis Master.
    /// </summary>
    public class MigrationWorkForCurrentVersion : MigrationBase
    {
        /// <summary>
        /// Uses the shared "AccountManagement" logger, as the base class does.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("AccountManagement");

        /// <summary>
        /// This override runs only the two translation-key renames; the rest of the chain runs
        /// through the base method when DoMigrationWork asks for it.
        /// </summary>
        protected override void ReplaceInsertDeleteWorkForMigration(Session session, XpoRole role)
        {
            try
            {
                // The cache is reloaded so the renames see rows committed by earlier steps.
                AllPermissionsInDB = new XPCollection<XpoPermission>(session);

                //this creates the right translation keys ...
                MigrationReplacePermissions("0001", "3469"); //Launch Intercom Server
                MigrationReplacePermissions("1497", "3446"); //Activate Connection
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in MigrationWorkForCurrentVersion.ReplaceInsertDeleteWorkForMigration.", exc);
            }
        }

        /// <summary>
        /// Constructor for the class <see cref="MigrationWorkForCurrentVersion"/>
        /// </summary>
        /// <param name="session"> The <see cref="Session"/> for the migration</param>
        /// <param name="permissions"> A <see cref="List{T}"/> with all available permissions</param>
        public MigrationWorkForCurrentVersion(Session session, List<Permission> permissions) : base(session, permissions) {}


        /// <summary>
        /// Inits all permissions and categories for the user management UI element
        /// </summary>
        /// <param name="defaultRole"> The <see cref="XpoRole"/> default role</param>
        /// <param name="permissionTreeIsBlocks">The <see cref="Permission"/> structure for the TreeISBlocks</param>
        /// <param name="permissionMenuIntercomServer">The <see cref="Permission"/> structure for the menuIS</param>
        public void InitNewUserManagementSystem(XpoRole defaultRole, Permission permissionTreeIsBlocks, 
            Permission permissionMenuIntercomServer)
        {
            try
            {
                // The base overload is called with a null parent category, so the root permissions
                // become top-level entries.
                InitializePermissionsAndCategories(CurrentSession, defaultRole, permissionTreeIsBlocks, permissionMenuIntercomServer);
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in MigrationWorkForCurrentVersion.InitNewUserManagementSystem: ", exc);
            }
        }

        /// <summary>
        /// Initializes all permissions and categories for the user management UI element.
        /// </summary>
        /// <param name="defaultRole"> The <see cref="XpoRole"/> default role</param>
        /// <param name="permissionTreeProject">The <see cref="Permission"/> structure for the TreeProject</param>
        public void InitVirtuoSisMasterForUserManagement(XpoRole defaultRole, Permission permissionTreeProject)
        {
            try
            {
                // This only adds nodes to the in-memory tree and writes nothing to the session
                // itself.
                InitializePermissionsAndCategoriesForVirtuoSisMaster(CurrentSession, defaultRole, permissionTreeProject);
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in MigrationWorkForCurrentVersion.InitVirtuoSisMasterForUserManagement: ", exc);
            }
        }

        /// <summary>
        /// Migrate method for the default role that is needed for upgrade scenarios.
        /// </summary>
        /// <param name="callBaseClassMethod">indicating if <see cref="MigrationBase"/> method (using the Session) should be invoked. Default = true</param>
        public override void DoMigrationWork(bool callBaseClassMethod = true)
        {
            try
            {
                // The collection is disposed after the loop, so the roles cannot be used outside
                // this block.
                using (XPCollection<XpoRole> roles = new XPCollection<XpoRole>(CurrentSession))
                {
                    foreach (var role in roles.Where(user => user.Name == "DefaultRole"))
                    {
                        ReplaceInsertDeleteWorkForMigration(CurrentSession, role);

                        // With true, the base chain runs after this override, so "0001" and "1497"
                        // are already renamed and the base's second attempt finds nothing to
                        // change.
                        if (callBaseClassMethod)
                        {
                            // Calling base directly bypasses this override; a plain call would run
                            // the override again.
                            base.ReplaceInsertDeleteWorkForMigration(CurrentSession, role);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in MigrationWorkForCurrentVersion.DoMigrationWork.", exc);
            }
        }
    }
}
