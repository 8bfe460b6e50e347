/*
 * A named grant flag that, when created with an AbstractAuthorization, sets that owner's
 * AccessChanged whenever Grant is set to a different value.
 */
namespace Lanbevel.Utils.Authorization
{
    public class AccessRight : IAccessRight, IAccessMember
    {
        private string name;
        private bool grant;
        private AbstractAuthorization authorization;

        public AccessRight(AbstractAuthorization authorization, string name, bool grant)
            : this(name, grant)
        {
            this.authorization = authorization;
        }

        public AccessRight(string name, bool grant)
        {
            this.name = name;
            this.grant = grant;
        }

        public string Name
        {
            get { return name; }
        }

        public bool Grant
        {
            get { return grant; }
            set 
            {
                // Setting the same value leaves the owner's flag untouched, as does having no
                // owner after the two-argument constructor.
                if (grant != value && authorization != null)
                {
                    authorization.AccessChanged = true;
                }
                grant = value; 
            }
        }
    }
}
