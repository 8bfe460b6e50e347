using System;

namespace Lanbevel.UserManagement.Client
{
    /// <summary>
    /// User removed event args.
    /// </summary>
    public class UserRemovedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserRemovedEventArgs"/> class.
        /// </summary>
        /// <param name="userId">The user id.</param>
        public UserRemovedEventArgs(Guid userId)
        {
            // Stored as given; an empty Guid is not rejected here.
            UserId = userId;
        }

        /// <summary>
        /// Gets the user id.
        /// </summary>
        public Guid UserId { get; private set; }
    }
}
