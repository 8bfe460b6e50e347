/*
 * Pairs a member name with a CLR type, storing the type by assembly-qualified name and resolving
 * it again on each read of Type.
 */
using System;

namespace Lanbevel.Utils.Data
{
    [Serializable]
    public class LanguageFilterColumn : ICloneable
    {
        #region Fields

        /// <summary>
        /// Only the assembly-qualified name is stored, so the column serializes without a Type object.
        /// </summary>
        private string typeName;

        #endregion

        #region Constructors

        public LanguageFilterColumn()
        {
        }

        public LanguageFilterColumn(Type type, string member)
        {
            typeName = type.AssemblyQualifiedName;
            Member = member;
        }

        #endregion

        #region Instance Properties

        public string Member { get; set; }

        public Type Type
        {
            // Returns null when the named type cannot be resolved, and throws
            // ArgumentNullException if no type was ever set.
            get { return Type.GetType(typeName); }
            set { typeName = value.AssemblyQualifiedName; }
        }

        #endregion

        #region Instance Methods

        public object Clone()
        {
            // The object initializer can set the private typeName because it runs inside the
            // class; both copied fields are strings.
            return new LanguageFilterColumn {Member = Member, typeName = typeName};
        }

        #endregion
    }
}
