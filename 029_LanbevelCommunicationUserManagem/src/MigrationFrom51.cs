using System;
using System.Collections.Generic;
using System.Linq;
using Lanbevel.UserManagement.DAO;
using DevExpress.Xpo;
using log4net;

namespace Lanbevel.Communication.UserManagement
{
    /// <summary>
    /// Helper class for handling permission migrations from Intercom Server version 5.1.
    /// </summary>
    public class MigrationFrom51 : MigrationBase
    {
        /// <summary>
        /// Uses the shared "AccountManagement" logger, as the base class does.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("AccountManagement");

        /// <summary>
        /// Constructor for the class <see cref="MigrationFrom51"/>
        /// </summary>
        /// <param name="session"> The <see cref="Session"/> for the migration</param>
        /// <param name="permissions"> A <see cref="List{T}"/> with all available permissions</param>
        public MigrationFrom51(Session session, List<Permission> permissions) : base(session, permissions)
        {
        }

        /// <summary>
        /// From 5.1 on, the category structure is taken as already present, so only the renames and
        /// inserts run.
        /// </summary>
        public override void DoMigrationWork(bool callBaseClassMethod = true)
        {
            try
            {
                using (XPCollection<XpoRole> roles = new XPCollection<XpoRole>(CurrentSession))
                {
                    // Only the role named "DefaultRole" receives the inserted permissions.
                    foreach (var role in roles.Where(user => user.Name == "DefaultRole"))
                    {
                        ReplaceInsertDeleteWorkForMigration(CurrentSession, role);
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error("Exception in MigrationFrom51.DoMigrationWork.", exc);
            }
        }
    }
}
