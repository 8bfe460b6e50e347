// Stand-in for DevExpress XPO's ValueConverter (DevExpress.Xpo.Metadata): converts a member's value to
// the form kept in the store and back.
using System;

namespace DevExpress.Xpo.Metadata
{
    public abstract class ValueConverter
    {
        /// <summary>The type of the stored form.</summary>
        public abstract Type StorageType { get; }

        public abstract object ConvertToStorageType(object value);

        public abstract object ConvertFromStorageType(object value);
    }
}
