// Part of the DevExpress XPO stand-in: what a session reads from and commits to. The source of a unit of
// work is the data store (rows of a DataSet); the source of a nested unit of work is its parent session.
using System;
using System.Collections.Generic;
using System.Globalization;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    /// <summary>The stored state of one object: its class, key and the stored form of its persistent members (references as keys).</summary>
    internal sealed class ObjectRecord
    {
        public ObjectRecord(XPClassInfo classInfo, object key)
        {
            ClassInfo = classInfo;
            Key = key;
        }

        public XPClassInfo ClassInfo { get; }

        public object Key { get; }

        public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

        public object GetValue(string memberName)
        {
            return Values.TryGetValue(memberName, out var value) ? value : null;
        }
    }

    /// <summary>The full set of objects one many-to-many collection of an owner holds after a commit.</summary>
    internal sealed class LinkChange
    {
        public LinkChange(XPMemberInfo member, object ownerKey, List<object> keys)
        {
            Member = member;
            OwnerKey = ownerKey;
            Keys = keys;
        }

        public XPMemberInfo Member { get; }

        public object OwnerKey { get; }

        public List<object> Keys { get; }
    }

    internal sealed class ChangeSet
    {
        public List<ObjectRecord> Saved { get; } = new List<ObjectRecord>();

        public List<ObjectRecord> Deleted { get; } = new List<ObjectRecord>();

        public List<LinkChange> Links { get; } = new List<LinkChange>();

        public bool IsEmpty => Saved.Count == 0 && Deleted.Count == 0 && Links.Count == 0;
    }

    internal interface IObjectSource
    {
        /// <summary>All objects of the class and its subclasses.</summary>
        IEnumerable<ObjectRecord> Select(XPClassInfo classInfo);

        ObjectRecord SelectByKey(XPClassInfo classInfo, object key);

        /// <summary>The keys of the objects a many-to-many collection of the owner holds.</summary>
        IList<object> SelectLinks(XPMemberInfo collection, object ownerKey);

        /// <summary>The next number of an auto-generated key of the class hierarchy.</summary>
        object NextKey(XPClassInfo rootClassInfo);

        void UpdateSchema(IEnumerable<XPClassInfo> classInfos);

        void CreateObjectTypeRecords(IEnumerable<XPClassInfo> classInfos);

        void Commit(ChangeSet changes);
    }

    /// <summary>Conversions between a member's value and its stored form.</summary>
    internal static class ValueMapping
    {
        /// <summary>The type of the stored form of a value or reference member.</summary>
        public static Type StorageType(XPMemberInfo member)
        {
            if (member.Converter != null)
            {
                return member.Converter.StorageType;
            }

            var reference = member.ReferenceType;
            if (reference != null)
            {
                return StorageType(reference.Root.KeyProperty);
            }

            var type = Nullable.GetUnderlyingType(member.MemberType) ?? member.MemberType;
            return type.IsEnum ? Enum.GetUnderlyingType(type) : type;
        }

        public static object GetKey(XPBaseObject theObject)
        {
            return theObject.ClassInfo.Root.KeyProperty.GetValue(theObject);
        }

        /// <summary>The stored form of a value member (references are handled by the session).</summary>
        public static object ToStorage(XPMemberInfo member, object value)
        {
            if (member.Converter != null)
            {
                return member.Converter.ConvertToStorageType(value);
            }

            if (value is XPBaseObject reference)
            {
                return GetKey(reference);
            }

            return value is Enum ? Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture) : value;
        }

        /// <summary>A value of the member's type from its stored form (not for references).</summary>
        public static object FromStorage(XPMemberInfo member, object stored)
        {
            return member.Converter != null ? member.Converter.ConvertFromStorageType(stored) : ChangeType(stored, member.MemberType);
        }

        public static object ChangeType(object value, Type type)
        {
            if (value == null || value is DBNull)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }

            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            if (type.IsEnum)
            {
                return Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
            }

            if (type == typeof(Guid))
            {
                return new Guid(value.ToString());
            }

            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
