using Lanbevel.UserManagement.DAO;

namespace Lanbevel.UserManagement.Client
{
    /// <summary>
    /// Event arguments for Group Add command.
    /// </summary>
    public class GroupAddedEventArgs
    {
        /// <summary>
        /// Contructor for GroupAddedEventArgs.
        /// </summary>
        public GroupAddedEventArgs(XpoGroup newGroup)
        {
            // Unlike GroupRemovedEventArgs, this class does not derive from EventArgs, so it
            // cannot be used with EventHandler<T> on .NET Framework 4.5.2.
            NewGroup = newGroup;
        }

        /// <summary>
        /// New group object to be added.
        /// </summary>
        public XpoGroup NewGroup { get; private set; }
    }
}
