// Stand-in for the mapping attributes of DevExpress XPO (DevExpress.Xpo): the ones the user-management
// classes put on their persistent classes and members.
using System;

namespace DevExpress.Xpo
{
    /// <summary>Marks a class or member as stored; the optional name is the table or column name.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public sealed class PersistentAttribute : Attribute
    {
        public PersistentAttribute()
        {
        }

        public PersistentAttribute(string mapTo)
        {
            MapTo = mapTo;
        }

        public string MapTo { get; }
    }

    /// <summary>A class with it has no table of its own (its members go into the tables of its subclasses); a member with it is not stored.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = false)]
    public sealed class NonPersistentAttribute : Attribute
    {
    }

    /// <summary>
    /// Joins two members into one association: a collection and a reference (one-to-many) or two
    /// collections (many-to-many). An association without a name pairs members by type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class AssociationAttribute : Attribute
    {
        public AssociationAttribute(string name, Type elementType)
        {
            Name = name;
            ElementType = elementType;
        }

        public AssociationAttribute(Type elementType)
            : this(null, elementType)
        {
        }

        public string Name { get; }

        public Type ElementType { get; }
    }

    /// <summary>The column size of a string member.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public sealed class SizeAttribute : Attribute
    {
        public SizeAttribute(int size)
        {
            Size = size;
        }

        public int Size { get; }
    }

    /// <summary>The referenced objects belong to the owner: deleting the owner deletes them.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public sealed class AggregatedAttribute : Attribute
    {
    }

    /// <summary>The key member; with autoGenerate an integer key is numbered by the store.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public sealed class KeyAttribute : Attribute
    {
        public KeyAttribute(bool autoGenerate)
        {
            AutoGenerate = autoGenerate;
        }

        public bool AutoGenerate { get; }
    }

    /// <summary>The converter between a member's value and its stored form.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public sealed class ValueConverterAttribute : Attribute
    {
        public ValueConverterAttribute(Type converterType)
        {
            ConverterType = converterType;
        }

        public Type ConverterType { get; }
    }

    /// <summary>An index on the member's column; Unique: no two rows share the value.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public sealed class IndexedAttribute : Attribute
    {
        public bool Unique { get; set; }
    }
}
