using DevExpress.Xpo;

namespace Lanbevel.Utils.Data.Xpo
{
    /// <summary>
    /// Base of persistent classes that bring their own key member (no numbered Oid). Has no table of
    /// its own.
    /// </summary>
    [NonPersistent]
    public abstract class BasePersistentXPLiteObject : BasePersistentObject
    {
        protected BasePersistentXPLiteObject()
        {
        }

        protected BasePersistentXPLiteObject(Session session)
            : base(session)
        {
        }
    }
}
