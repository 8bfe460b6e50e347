using DevExpress.Xpo;

namespace Lanbevel.Utils.Data.Xpo
{
    /// <summary>
    /// Base of persistent classes keyed by a number the store gives (Oid). Has no table of its own.
    /// </summary>
    [NonPersistent]
    public abstract class BasePersistentXPObject : BasePersistentObject
    {
        private int oid;

        protected BasePersistentXPObject()
        {
        }

        protected BasePersistentXPObject(Session session)
            : base(session)
        {
        }

        [Persistent("OID")]
        [Key(true)]
        public int Oid
        {
            get
            {
                return this.oid;
            }

            set
            {
                this.SetPropertyValue(nameof(this.Oid), ref this.oid, value);
            }
        }
    }
}
