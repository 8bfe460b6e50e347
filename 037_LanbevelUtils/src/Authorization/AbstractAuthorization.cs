/*
 * Holds a per-name table of access rights and answers permission checks against it, while
 * subclasses supply groups, permissions, validation and exit checks. Subclasses register rights
 * with AddAccessRight, and the checks read that table either by name or through the AccessRights
 * snapshot. AccessRight objects created with this instance set AccessChanged when their Grant
 * changes, and CheckAccessChanged turns that flag into one AuthorizationStateChanged event.
 */
using System;
using System.Collections;

namespace Lanbevel.Utils.Authorization
{
    public abstract class AbstractAuthorization : IAuthorization
    {
        private bool accessChanged;
        /// <summary>
        /// Keyed by right name, so at most one right is stored per name; a null name makes the
        /// Hashtable lookups throw ArgumentNullException.
        /// </summary>
        private readonly Hashtable accessRightsTable = new Hashtable();
        private string userName;

        protected AbstractAuthorization()
        {

        }

        public event EventHandler AuthorizationStateChanged;

        public virtual IAccessMember[] AccessMembers
        {
            get { return AccessRights; }
        }

        string IAuthorization.UserName
        {
            get { return UserName; }
        }

        public string UserName
        {
            get { return userName; }
            protected set
            {
                userName = value;
            }
        }

        /// <summary>
        /// Set by AccessRight.Grant when the grant value actually changes; read and cleared by
        /// CheckAccessChanged.
        /// </summary>
        internal bool AccessChanged
        {
            get { return accessChanged; }
            set { accessChanged = value; }
        }

        /// <summary>
        /// Each get copies the table into a new array, so callers can't alter the table through it;
        /// the order follows Hashtable enumeration, which is not guaranteed to match insertion
        /// order.
        /// </summary>
        protected virtual IAccessRight[] AccessRights
        {
            get
            {
                var rights = new IAccessRight[accessRightsTable.Values.Count];
                accessRightsTable.Values.CopyTo(rights, 0);
                return rights;
            }
        }

        #region IAuthorization Members

        public void FireAuthorizationStateChangedEvent()
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null invocation.
            EventHandler e = AuthorizationStateChanged;
            if (e != null)
            {
                e(this, EventArgs.Empty);
            }
        }

        public virtual bool HasAccessRight(string accessName)
        {
            // An unknown name answers false, and so does a stored value that is not an
            // IAccessRight; only a stored right's Grant can yield true.
            if (!accessRightsTable.ContainsKey(accessName))
            {
                return false;
            }
            var accessRight = accessRightsTable[accessName] as IAccessRight;
            return accessRight == null ? 
                false : 
                accessRight.Grant;
        }

        public virtual bool HasAccessRight(IAccessMember accessMember)
        {
            // Matches by Name against the snapshot and returns the Grant of the first match; the
            // null check only matters if an override of AccessRights returns null.
            var rights = AccessRights;
            if (rights == null)
            {
                return false;
            }
            foreach (var r in rights)
            {
                if (accessMember.Name == r.Name)
                {
                    return r.Grant;
                }
            }

            return false;
        }


        public virtual bool HasAccessRight(IAccessMember[] accessMembers, AccessCheck accessCheck)
        {
            switch (accessCheck)
            {
                case AccessCheck.AllValid:
                    return HasAllAccessRights(accessMembers);
                case AccessCheck.SomeValid:
                    return HasSomeAccessRights(accessMembers);
                default:
                    return false;
            }
        }

        public virtual void Logout()
        {
            // Sets an empty string rather than null, and the rights table is left unchanged.
            userName = String.Empty;
        }

        public virtual void SetUser(string userName, string password)
        {
            this.userName = userName;
        }

        #endregion

        protected void AddAccessRight(IAccessRight accessRight)
        {
            if (accessRight == null)
            {
                return;
            }
            // A right whose name is already stored replaces the old entry, so the last one added
            // wins.
            if (!accessRightsTable.ContainsKey(accessRight.Name))
            {
                accessRightsTable.Add(accessRight.Name, accessRight);
            }
            else
            {
                accessRightsTable[accessRight.Name] = accessRight;
            }
        }

        protected virtual void CheckAccessChanged()
        {
            // The event fires while AccessChanged is still true; the flag is cleared afterwards
            // whether or not the event fired.
            if (AccessChanged)
            {
                FireAuthorizationStateChangedEvent();
            }
            AccessChanged = false;
        }

        protected IAccessRight GetAccessRight(string rightName)
        {
            if (accessRightsTable.ContainsKey(rightName))
            {
                return accessRightsTable[rightName] as IAccessRight;
            }

            return null;
        }

        private bool HasAllAccessRights(IAccessMember[] accessMembers)
        {
            // Stops at the first denied member; an empty array returns true.
            foreach (var accessMember in accessMembers)
            {
                if (!HasAccessRight(accessMember))
                {
                    return false;
                }
            }
            return true;
        }

        private bool HasSomeAccessRights(IAccessMember[] accessMembers)
        {
            // Stops at the first granted member; an empty array returns false.
            foreach (var accessMember in accessMembers)
            {
                if (HasAccessRight(accessMember))
                {
                    return true;
                }
            }
            return false;
        }

        #region Abstract Members
        public abstract string[] GroupNames { get; }
        public abstract string Permission { get; }
        public abstract string[] Permissions { get; }
        public abstract bool Validated { get; set; }
        public abstract void CheckExit(string userName, string password);
        #endregion
    }
}
