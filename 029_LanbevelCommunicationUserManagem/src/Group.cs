using System.Collections.Generic;
using Lanbevel.Communication.CommunicationCCT;

namespace Lanbevel.Communication.UserManagement
{
    /// <summary>
    /// Test class that implements the interface <see cref="IGroup"/>
    /// </summary>
    internal class Group : IGroup
    {
        /// <summary>
        /// Roles are kept in insertion order, so an index from GetRoleAt matches the order of
        /// AddRole calls. Duplicates and null entries are accepted as given.
        /// </summary>
        private readonly List<IRole> roles = new List<IRole>();

        /// <summary>
        /// Constructor for the test class <see cref="Group"/>.
        /// </summary> 
        /// <param name="name">The name of the <see cref="Group"/>. Stored in <see cref="Name"/></param>
        /// <param name="description">The description of the <see cref="Group"/>. Stored in <see cref="Description"/></param>
        public Group(string name, string description)
        {
            // Name and Description are set only here, so a Group never changes after construction.
            Name = name;
            Description = description;
        }

        /// <summary>
        /// Returns the name of the <see cref="Group"/> from type <see cref="string"/>.
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Returns the description of the <see cref="Group"/> from type <see cref="string"/>.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Returns count of all added <see cref="IRole"/> objects to the <see cref=" Group"/> as <see cref="int"/>
        /// </summary>
        public int CountOfRoles
        {
            get { return roles.Count; }
        }

        /// <summary>
        /// Returns <see cref="IRole"/> object from the index of added <see cref="IRole"/> objects to the <see cref=" Group"/>.
        /// </summary>
        /// <param name="index">The index of the <see cref="List{T}"/> that holds the <see cref="IRole"/> objects</param>
        /// <returns><see cref="IRole"/> object</returns>
        public IRole GetRoleAt(int index)
        {
            // An index at or past the count yields null instead of throwing, but a negative index
            // still reaches the list and throws ArgumentOutOfRangeException.
            return index < CountOfRoles ? roles[index] : null;
        }

        /// <summary>
        /// Adds a <see cref="IRole"/> to the  <see cref="List{T}"/> that holds added <see cref="IRole"/> objects.
        /// </summary>
        /// <param name="role">The <see cref="IRole"/> object that is added</param>
        public void AddRole(IRole role)
        {
            // No check for null or for a role already in the list; CountOfRoles counts every call.
            roles.Add(role);
        }
    }
}
