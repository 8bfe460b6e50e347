using System;

namespace Lanbevel.UserManagement.Client
{
    /// <summary>
    /// Event arguments for Group Remove command.
    /// </summary>
    public class GroupRemovedEventArgs : EventArgs
    {
        /// <summary>
        /// Contructor for GroupRemovedEventArgs.
        /// </summary>
        public GroupRemovedEventArgs(Guid groupId)
        {
            // Only the identifier is carried, so handlers cannot read the removed group object
            // itself.
            GroupId = groupId;
        }

        /// <summary>
        /// Identifier of the group which had been removed.
        /// </summary>
        public Guid GroupId { get; private set; }
    }
}
