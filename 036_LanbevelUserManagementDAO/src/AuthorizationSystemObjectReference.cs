/*
 * Base class for persisted references to objects in an authorization system: the public Clone,
 * References and Update methods forward to protected virtual hooks that subclasses override.
 */
namespace Lanbevel.UserManagement.DAO
{
    using Lanbevel.Utils.Data.Xpo;
    using DevExpress.Xpo;

    [Persistent]
    public class AuthorizationSystemObjectReference : BasePersistentXPObject
    {
        /// <summary>
        /// Protected, so instances are created only through derived types.
        /// </summary>
        protected AuthorizationSystemObjectReference(Session session)
            : base(session)
        {
        }

        public AuthorizationSystemObjectReference Clone(Session session)
        {
            return this.CloneInternal(session);
        }

        public bool References(object referenceObject, AuthorizationSystemType authorizationSystemType)
        {
            return this.ReferencesInternal(referenceObject, authorizationSystemType);
        }

        public void Update(AuthorizationSystemObjectReference asRef)
        {
            this.UpdateInternal(asRef);
        }

        /// <summary>
        /// By default, cloning yields null, matching yields false and updating does nothing, so a
        /// subclass that overrides no hook matches nothing.
        /// </summary>
        protected virtual AuthorizationSystemObjectReference CloneInternal(Session session)
        {
            return null;
        }

        protected virtual bool ReferencesInternal(object referenceObject, AuthorizationSystemType authorizationSystemType)
        {
            return false;
        }

        protected virtual void UpdateInternal(AuthorizationSystemObjectReference asRef)
        {
        }
    }
}
