/*
 * Holds a named role and the permissions granted to it, which callers read one by one by index.
 */
using System.Collections.Generic;
using Lanbevel.Communication.CommunicationCCT;

namespace Lanbevel.Communication.UserManagement
{
    public class Role : IRole
    {
        /// <summary>
        /// Kept in insertion order; duplicates are allowed.
        /// </summary>
        private readonly List<IPermission> permissions = new List<IPermission>();

        public string Name { get; private set; }

        public string Description { get; private set; }

        public int CountOfPermissions
        {
            get
            {
                return permissions.Count;
            }
        }

        public Role(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public void AddPermission(IPermission permission)
        {
            permissions.Add(permission);
        }

        /// <summary>
        /// With two permissions, index 1 returns the second and index 2 returns null. A negative
        /// index reaches the list indexer, which throws.
        /// </summary>
        public IPermission GetPermissionAt(int index)
        {
            if (index < CountOfPermissions)
            {
                return permissions[index];
            }
            return null;
        }
    }
}
