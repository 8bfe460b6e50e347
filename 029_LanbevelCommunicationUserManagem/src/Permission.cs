/*
 * Holds one permission's name, texts and ordering value, and builds a tree through child
 * permissions. The two constructors fill different fields: one sets DisplayName, the other sets
 * MultiLangKey, Mapping and DisplayOrderId. Fields a constructor does not set keep their defaults.
 */
using System.Collections.Generic;
using Lanbevel.Communication.CommunicationCCT;

namespace Lanbevel.Communication.UserManagement
{
    public class Permission : IPermission
    {
        public string Name { get; set; }

        public string MultiLangKey { get; set; }

        public bool Mapping { get; private set; }

        public string Description { get; private set; }

        public double DisplayOrderId { get; private set; }

        /// <summary>
        /// Null until the first child is added, so readers must check for null before iterating.
        /// </summary>
        public List<Permission> Children { get; private set; }

        public string DisplayName { get; private set; }

        public Permission(string name, string displayName, string description)
        {
            Name = name;
            DisplayName = displayName;
            Description = description;
        }

        public Permission(string name, string multiLangKey, bool mapping, string description, double displayOrderId)
        {
            Name = name;
            MultiLangKey = multiLangKey;
            Mapping = mapping;
            Description = description;
            DisplayOrderId = displayOrderId;
        }

        /// <summary>
        /// Creates the list on first use. Duplicates and cycles are not checked.
        /// </summary>
        public void AddChildrenPermission(Permission permission)
        {
            if (Children == null)
            {
                Children = new List<Permission>();
            }
            Children.Add(permission);
        }
    }
}
