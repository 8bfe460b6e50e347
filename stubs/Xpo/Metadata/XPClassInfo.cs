// Stand-in for DevExpress XPO's XPClassInfo (DevExpress.Xpo.Metadata) and its dictionary: the mapping of
// a persistent class (table, key, stored members, association collections), read from its attributes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DevExpress.Xpo.Metadata
{
    public sealed class XPClassInfo
    {
        private readonly List<XPMemberInfo> members = new List<XPMemberInfo>();
        private readonly List<Attribute> attributes;

        internal XPClassInfo(Type classType)
        {
            ClassType = classType;
            attributes = classType.GetCustomAttributes(true).Cast<Attribute>().ToList();

            // A class marked [NonPersistent] has no table; its members are stored with its
            // subclasses. The table of a class hierarchy is the one of its topmost stored class.
            IsPersistent = !classType.IsDefined(typeof(NonPersistentAttribute), false);
            var root = classType;
            for (var baseType = classType.BaseType; IsStoredClass(baseType); baseType = baseType.BaseType)
            {
                root = baseType;
            }

            RootType = root;
            TableName = root.GetCustomAttributes(typeof(PersistentAttribute), false).Cast<PersistentAttribute>()
                            .Select(p => p.MapTo).FirstOrDefault(n => !string.IsNullOrEmpty(n)) ?? root.Name;

            // Every public instance property from this class up to the stand-in's base class;
            // XPObject adds its Oid key.
            var seen = new HashSet<string>();
            for (var type = classType; type != null && type != typeof(XPBaseObject) && type != typeof(object); type = type.BaseType)
            {
                foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (property.GetIndexParameters().Length == 0 && seen.Add(property.Name))
                    {
                        members.Add(new XPMemberInfo(this, property));
                    }
                }
            }
        }

        public Type ClassType { get; }

        public IEnumerable<Attribute> Attributes => attributes;

        public ICollection<XPMemberInfo> Members => members;

        public ICollection<XPMemberInfo> PersistentProperties => members.Where(m => m.IsPersistent).ToList();

        /// <summary>The association collections.</summary>
        public ICollection<XPMemberInfo> CollectionProperties => members.Where(m => m.IsCollection && m.Association != null).ToList();

        public XPMemberInfo KeyProperty => members.FirstOrDefault(m => m.IsKey && m.IsPersistent);

        internal bool IsPersistent { get; }

        internal Type RootType { get; }

        internal XPClassInfo Root => XPDictionary.GetClassInfo(RootType);

        internal string TableName { get; }

        public XPMemberInfo GetPersistentMember(string memberName)
        {
            return members.FirstOrDefault(m => m.IsPersistent && m.Name == memberName);
        }

        internal XPMemberInfo FindMember(string memberName)
        {
            return members.FirstOrDefault(m => m.Name == memberName);
        }

        /// <summary>Creates a new object of this class in the session (as the class's constructor does).</summary>
        public object CreateNewObject(Session session)
        {
            return CreateInstance(session);
        }

        internal XPBaseObject CreateInstance(Session session)
        {
            var constructor = ClassType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Session) }, null);
            if (constructor == null || ClassType.IsAbstract)
            {
                throw new InvalidOperationException($"{ClassType.FullName} has no constructor taking a Session.");
            }

            try
            {
                return (XPBaseObject)constructor.Invoke(new object[] { session });
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                throw e.InnerException;
            }
        }

        internal bool IsAssignableTo(XPClassInfo other)
        {
            return other.ClassType.IsAssignableFrom(ClassType);
        }

        private static bool IsStoredClass(Type type)
        {
            return type != null && type != typeof(XPBaseObject) && type != typeof(XPObject) && typeof(XPBaseObject).IsAssignableFrom(type)
                   && !type.IsDefined(typeof(NonPersistentAttribute), false);
        }

        public override string ToString()
        {
            return ClassType.FullName;
        }
    }

    /// <summary>The class infos of all persistent types, made once per type.</summary>
    internal static class XPDictionary
    {
        private static readonly ConcurrentDictionary<Type, XPClassInfo> ClassInfos = new ConcurrentDictionary<Type, XPClassInfo>();

        public static bool IsPersistentType(Type type)
        {
            return type != null && typeof(XPBaseObject).IsAssignableFrom(type) && type != typeof(XPBaseObject);
        }

        public static XPClassInfo GetClassInfo(Type type)
        {
            if (!IsPersistentType(type))
            {
                throw new ArgumentException($"{type} is no persistent class.");
            }

            return ClassInfos.GetOrAdd(type, t => new XPClassInfo(t));
        }

        /// <summary>The stored classes of the assemblies (classes with a table, abstract ones included).</summary>
        public static IEnumerable<XPClassInfo> GetStoredClasses(IEnumerable<Assembly> assemblies)
        {
            foreach (var assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }

                foreach (var type in types.Where(t => t.IsClass && !t.IsGenericTypeDefinition && IsLoadablePersistentType(t) && t.Assembly != typeof(XPBaseObject).Assembly))
                {
                    var classInfo = GetClassInfo(type);
                    if (classInfo.IsPersistent)
                    {
                        yield return classInfo;
                    }
                }
            }
        }

        /// <summary>A type of the assembly that cannot load here (e.g. one that needs WPF under Mono) is no persistent class.</summary>
        private static bool IsLoadablePersistentType(Type type)
        {
            try
            {
                return IsPersistentType(type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
            catch (System.IO.FileNotFoundException)
            {
                return false;
            }
        }

        /// <summary>Finds a type by the names kept in the store's type table.</summary>
        public static Type ResolveType(string typeName, string assemblyName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == assemblyName))
            {
                var type = assembly.GetType(typeName, false);
                if (type != null)
                {
                    return type;
                }
            }

            return Type.GetType(typeName + ", " + assemblyName, false);
        }
    }
}
