using System;
using System.Collections.Generic;
using System.Linq;
using Lanbevel.UserManagement.DAO;
using DevExpress.Xpo;
using log4net;

namespace Lanbevel.Communication.UserManagement
{
    /// <summary>
    /// Helper class for handling permission and categorie migrations from Intercom Server version 5.0.
    /// </summary>
    public class MigrationFrom50 : MigrationBase
    {
        /// <summary>
        /// Uses the shared "AccountManagement" logger, as the base class does.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("AccountManagement");

        /// <summary>
        /// Constructor for the class <see cref="MigrationFrom50"/>
        /// </summary>
        /// <param name="session"> The <see cref="Session"/> for the migration</param>
        /// <param name="permissions"> A <see cref="List{T}"/> with all available permissions</param>
        public MigrationFrom50(Session session, List<Permission> permissions) : base(session, permissions)
        {
        }

        /// <summary>
        /// Migration from 5.0 first brings the stored rows and categories in line with the current
        /// tree, then runs the version renames and inserts.
        /// </summary>
        public override void DoMigrationWork(bool callBaseClassMethod = true)
        {
            try
            {
                using (XPCollection<XpoRole> roles = new XPCollection<XpoRole>(CurrentSession))
                {
                    // Only roles named "DefaultRole" are migrated; other roles keep their
                    // permissions as they are.
                    foreach (var role in roles.Where(user => user.Name == "DefaultRole"))
                    {
                        //insert the initial permissions like for the first connect, this is needed to have a consistent state in the migration decision
                        MigratePermissionsAndCategories(CurrentSession, role);

                        // This runs after the category pass, so the renames act on rows that the
                        // pass has just matched by their current names.
                        ReplaceInsertDeleteWorkForMigration(CurrentSession, role);
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in MigrationFrom50.DoMigrationWork.", exc);
            }
        }
    }
}
