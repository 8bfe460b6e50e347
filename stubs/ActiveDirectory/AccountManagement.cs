// Stand-in for the directory access of System.DirectoryServices.AccountManagement (the assembly is not in
// Mono), as DataUtils queries Active Directory: the directory is a server of a Windows domain, and none is
// reachable here, so opening a domain context fails as it does on a computer outside any domain
// (PrincipalServerDownException). No directory is rebuilt: every query ends there.
using System.Collections;
using System.Collections.Generic;

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType
    {
        Machine,
        Domain,
        ApplicationDirectory
    }

    public enum IdentityType
    {
        SamAccountName,
        Name,
        UserPrincipalName,
        DistinguishedName,
        Sid,
        Guid
    }

    public class PrincipalServerDownException : Exception
    {
        public PrincipalServerDownException(string message)
            : base(message)
        {
        }
    }

    public class PrincipalContext : IDisposable
    {
        public PrincipalContext(ContextType contextType)
        {
            throw NoDirectory(contextType);
        }

        /// <summary>The name of the domain the context is bound to.</summary>
        public string Name { get; private set; }

        public bool ValidateCredentials(string userName, string password)
        {
            throw NoDirectory(ContextType.Domain);
        }

        public void Dispose()
        {
        }

        internal static Exception NoDirectory(ContextType contextType)
        {
            return new PrincipalServerDownException($"The server could not be contacted: no {contextType} directory is reachable.");
        }
    }

    public abstract class Principal : IDisposable
    {
        public Guid? Guid { get; private set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public void Dispose()
        {
        }
    }

    public class UserPrincipal : Principal
    {
        public bool? Enabled { get; private set; }

        public static UserPrincipal FindByIdentity(PrincipalContext context, string identityValue)
        {
            throw PrincipalContext.NoDirectory(ContextType.Domain);
        }
    }

    public class GroupPrincipal : Principal
    {
        public GroupPrincipal(PrincipalContext context)
        {
            throw PrincipalContext.NoDirectory(ContextType.Domain);
        }

        public static GroupPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue)
        {
            throw PrincipalContext.NoDirectory(ContextType.Domain);
        }

        public PrincipalSearchResult<Principal> GetMembers(bool recursive)
        {
            throw PrincipalContext.NoDirectory(ContextType.Domain);
        }
    }

    public class PrincipalSearcher : IDisposable
    {
        public PrincipalSearcher(Principal queryFilter)
        {
            throw PrincipalContext.NoDirectory(ContextType.Domain);
        }

        public PrincipalSearchResult<Principal> FindAll()
        {
            throw PrincipalContext.NoDirectory(ContextType.Domain);
        }

        public void Dispose()
        {
        }
    }

    public class PrincipalSearchResult<T> : IEnumerable<T>, IDisposable
    {
        private readonly List<T> results = new List<T>();

        public IEnumerator<T> GetEnumerator()
        {
            return results.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }
    }
}
