using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Lanbevel.Utils.Data.Xpo
{
    /// <summary>
    /// Common base of the project's persistent classes: the criteria that find the counterpart of a
    /// referenced object in another session when it is cloned, and the field names for criteria.
    /// Has no table of its own.
    /// </summary>
    [NonPersistent]
    public abstract class BasePersistentObject : XPBaseObject
    {
        private static FieldsClass fields;

        protected BasePersistentObject()
        {
        }

        protected BasePersistentObject(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Gets the field names of this class for criteria.
        /// </summary>
        public static FieldsClass Fields
        {
            get
            {
                if (fields == null)
                {
                    fields = new FieldsClass();
                }

                return fields;
            }
        }

        /// <summary>
        /// Per referenced type, the criteria that finds the object a reference of this object
        /// stands for in the target session of a clone.
        /// </summary>
        [NonPersistent]
        public IDictionary<Type, Func<BasePersistentObject, CriteriaOperator>> PropertyResolveMap { get; } = new Dictionary<Type, Func<BasePersistentObject, CriteriaOperator>>();

        /// <summary>
        /// The field names of a persistent class, for criteria; made with a property name, the names
        /// are the nested names below that property ("Owner.Name").
        /// </summary>
        public class FieldsClass
        {
            private readonly string propertyName;

            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName)
            {
                this.propertyName = propertyName;
            }

            protected string GetNestedName(string nestedPropertyName)
            {
                return string.IsNullOrEmpty(this.propertyName) ? nestedPropertyName : this.propertyName + "." + nestedPropertyName;
            }
        }
    }
}
