using System;

namespace Lanbevel.Utils.Authorization
{
    public interface IAccessMember
    {
        string Name { get; }
    }

    public interface IAccessRight : IAccessMember
    {
        bool Grant { get; set; }
    }

    /// <summary>
    /// How HasAccessRight treats several members: all must be granted, or at least one.
    /// </summary>
    public enum AccessCheck
    {
        AllValid,
        SomeValid
    }

    /// <summary>
    /// The logged-on user and his access rights.
    /// </summary>
    public interface IAuthorization
    {
        event EventHandler AuthorizationStateChanged;

        string UserName { get; }

        bool HasAccessRight(string accessName);

        bool HasAccessRight(IAccessMember accessMember);

        bool HasAccessRight(IAccessMember[] accessMembers, AccessCheck accessCheck);

        void Logout();

        void SetUser(string userName, string password);
    }

    /// <summary>
    /// Request written into the shared logon memory (stored as Int32).
    /// </summary>
    public enum SharedMemoryAction
    {
        None,
        Logon,
        Logoff
    }
}
