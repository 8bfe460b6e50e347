/*
 * Persists a reference to an Active Directory object, identified by its Guid together with its
 * ActiveDirectoryObjectType, and fills in the base class hooks so that references can be copied,
 * compared and updated.
 */
namespace Lanbevel.UserManagement.DAO
{
    using System;
    using Lanbevel.Utils.ExtensionMethods;
    using DevExpress.Xpo;

    [Persistent]
    public class ActiveDirectoryObjectReference : AuthorizationSystemObjectReference
    {
        private ActiveDirectoryObjectType activeDirectoryObjectType;

        private Guid guid;

        public ActiveDirectoryObjectReference(Session session) : base(session)
        {
        }

        [Persistent]
        public ActiveDirectoryObjectType ActiveDirectoryObjectType
        {
            get
            {
                return this.activeDirectoryObjectType;
            }

            set
            {
                // SetPropertyValue rather than a plain assignment lets XPO record the change so
                // that it is saved on the next commit.
                this.SetPropertyValue(nameof(this.ActiveDirectoryObjectType), ref this.activeDirectoryObjectType, value);
            }
        }

        [Persistent]
        public Guid Guid
        {
            get
            {
                return this.guid;
            }

            set
            {
                this.SetPropertyValue(nameof(this.Guid), ref this.guid, value);
            }
        }

        protected override void UpdateInternal(AuthorizationSystemObjectReference asRef)
        {
            // Copies both identifying values from the source reference; the lambda is typed for
            // ActiveDirectoryObjectReference and runs through the DoAs extension.
            asRef.DoAs((ActiveDirectoryObjectReference adRef) =>
                {
                    this.Guid = adRef.Guid;
                    this.ActiveDirectoryObjectType = adRef.ActiveDirectoryObjectType;
                });
        }

        protected override bool ReferencesInternal(object referenceObject, AuthorizationSystemType authorizationSystemType)
        {
            // Matches only a boxed Guid under the ActiveDirectory system type, so the same Guid
            // passed as a string yields false.
            return authorizationSystemType == AuthorizationSystemType.ActiveDirectory && referenceObject is Guid &&
                   ((Guid)referenceObject) == this.Guid;
        }

        protected override AuthorizationSystemObjectReference CloneInternal(Session session)
        {
            // The copy belongs to the given session rather than this object's session, and carries
            // only Guid and ActiveDirectoryObjectType.
            return
                new ActiveDirectoryObjectReference(session)
                    {
                        Guid = this.Guid,
                        ActiveDirectoryObjectType = this.ActiveDirectoryObjectType
                    };
        }
    }
}
