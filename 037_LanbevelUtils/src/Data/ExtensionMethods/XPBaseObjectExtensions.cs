/*
 * Deep-copies XPO persistent objects into a target session, following references and the
 * aggregated or association collections. The Clone and CopyTo entry points all reach the
 * eight-argument InternalClone, which walks the class metadata, copies persistent properties and
 * recurses into referenced and collected objects. A dictionary from source object to clone is
 * passed through every recursive call and serves as an identity map, so shared or cyclic
 * references end up as a single clone. A TypeInfoList built per top-level call caches per-class
 * metadata, and objects already present in the target session can be reused instead of copied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lanbevel.Utils.Data;
using Lanbevel.Utils.Data.Xpo;
using Lanbevel.Utils.ExtensionMethods;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using log4net.Util;

namespace Lanbevel.Utils.Data.ExtensionMethods
{
    public static class XPBaseObjectExtensions
    {
        #region Fields
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(XPBaseObjectExtensions));
        
        /// <summary>
        /// Counts FindOrCreateClone calls only while info logging is on, so the progress message
        /// fires on every 2000th such call; it is static and shared by all callers.
        /// </summary>
        private static int counter;
        #endregion
        #region methods
        /// <summary>
        /// An explicit clone wins, otherwise the entry already mapped for source, otherwise the
        /// result of instantiation; the chosen object is then stored under source, replacing any
        /// earlier mapping.
        /// </summary>
        public static T FindOrCreateClone<T>(this object source, object clone, Dictionary<object, object> clonedObjects, Func<T> instantiation) {
            if (Logger.IsInfoEnabled) {
                if ((++counter % 2000 == 0)) {
                    Logger.InfoFormat("ClonedItems: {0}", clonedObjects.Count);
                }
            }
            var returnVal = (T)(clone ?? (!clonedObjects.ContainsKey(source) ? instantiation() : clonedObjects[source]));
            clonedObjects[source] = returnVal;
            return returnVal;
        }

        public static bool IsNewObject(this XPBaseObject obj) {
            return obj.Session.IsNewObject(obj);
        }
        
        /// <summary>
        /// These three overloads each start with a fresh identity map and metadata cache, so
        /// separate calls never share clones; the cast throws if the returned object is not a T.
        /// </summary>
        public static T Clone<T>(this XPBaseObject source, Session targetSession) where T : class {
            return (T)InternalClone(typeof(T), source, targetSession, new Dictionary<object, object>(), null, false, new TypeInfoList());
        }

        public static T Clone<T>(this XPBaseObject source, Session targetSession, Type ignoreCloneAttribute) where T : class {
            return (T)InternalClone(typeof(T), source, targetSession, new Dictionary<object, object>(), ignoreCloneAttribute, false, new TypeInfoList());
        }

        public static T Clone<T>(this XPBaseObject source, Session targetSession, Type ignoreCloneAttribute, bool preserveKeysWithPreserveKeyOnCloning) where T : class {
            return (T)InternalClone(typeof(T), source, targetSession, new Dictionary<object, object>(), ignoreCloneAttribute, preserveKeysWithPreserveKeyOnCloning, new TypeInfoList());
        }

        /// <summary>
        /// Takes the caller's clonedObjects, so several calls can share one identity map and
        /// sources already mapped there come back as their earlier clones.
        /// </summary>
        public static T Clone<T>(this XPBaseObject source, Session targetSession, Type ignoreCloneAttribute, bool preserveKeysWithPreserveKeyOnCloning, Dictionary<object, object> clonedObjects) {
            return (T)InternalClone(typeof(T), source, null, targetSession, clonedObjects, ignoreCloneAttribute, preserveKeysWithPreserveKeyOnCloning, new TypeInfoList());
        }

        public static object Clone(this XPBaseObject source, Type type, Session targetSession, Type ignoreCloneAttribute, bool preserveKeysWithPreserveKeyOnCloning, Dictionary<object, object> clonedObjects) {
            return InternalClone(type, source, null, targetSession, clonedObjects, ignoreCloneAttribute, preserveKeysWithPreserveKeyOnCloning, new TypeInfoList());
        }

        private static object InternalClone(Type type, XPBaseObject source, Session targetSession, Dictionary<object, object> clonedObjects, Type ignoreCloneAttributeType, bool preserveKeysWithPreserveKeyOnCloning, TypeInfoList typeInfos) {
            return InternalClone(type, source, null, targetSession, clonedObjects, ignoreCloneAttributeType, preserveKeysWithPreserveKeyOnCloning, typeInfos ?? new TypeInfoList());
        }

        /// <summary>
        /// Metadata for one class as seen by one session: the member named by CloneUnityAttribute
        /// (null without the attribute), persistent members with a unique Indexed attribute, and
        /// the Aggregated or Association collections, which are the only collections InternalClone
        /// copies.
        /// </summary>
        private class TypeInfo
        {
            public TypeInfo(Type type, Session session) { 
                ClassInfo = session.GetClassInfo(type);

                var cloneUnityAttribute = ClassInfo.Attributes.OfType<CloneUnityAttribute>().FirstOrDefault();

                UnityMemberInfo = cloneUnityAttribute == null ? null : ClassInfo.GetPersistentMember(cloneUnityAttribute.UnityProperty);

                UniqueIndexedMembers = ClassInfo.PersistentProperties.OfType<XPMemberInfo>().Where(m => m.Attributes.OfType<IndexedAttribute>().Any(attr => attr.Unique)).ToList();

                PersistentCollectionProperties = ClassInfo.CollectionProperties.OfType<XPMemberInfo>().Where(m => m.HasAttribute(typeof(AggregatedAttribute)) || m.HasAttribute(typeof(AssociationAttribute))).ToList();
            }
            public XPClassInfo ClassInfo { get; private set; }
            public IEnumerable<XPMemberInfo> PersistentCollectionProperties { get; private set; }
            public IEnumerable<XPMemberInfo> UniqueIndexedMembers { get; private set; }
            public XPMemberInfo UnityMemberInfo { get; private set; }
        }
        /// <summary>
        /// Keyed by type and session together because class info comes from the session; one
        /// instance is passed down a whole top-level call, so each class's metadata is built once.
        /// </summary>
        private class TypeInfoList
        {
            private readonly IDictionary<Tuple<Type, Session>, TypeInfo> typeInfoMap = new Dictionary<Tuple<Type, Session>, TypeInfo>();
            public TypeInfo FromType(Type type, Session session)
            {
                TypeInfo typeInfo = null;
                var key = new Tuple<Type, Session>(type, session);
                if (!typeInfoMap.TryGetValue(key, out typeInfo))
                {
                    lock (typeInfoMap)
                    {
                        typeInfoMap[key] = typeInfo = new TypeInfo(type, session);
                    }
                }
                return typeInfo;
            }
        }

        /// <summary>
        /// Copies into target, or into a new object of source's runtime class when target is null.
        /// Metadata always comes from source's runtime type; type is used only for logging and the
        /// unity lookup query.
        /// </summary>
        private static object InternalClone(Type type, XPBaseObject source, XPBaseObject target, Session targetSession, Dictionary<object, object> clonedObjects, Type ignoreCloneAttributeType, bool preserveKeysWithPreserveKeyOnCloning, TypeInfoList typeInfos) {
            typeInfos = typeInfos ?? new TypeInfoList();
            Logger.DebugFormatExt("Cloning type '{0}' (source = {1})", type.Name, source == null ? "null" : source.ToString());

            if (source == null){
                return null;
            }    
            // Returning the recorded clone stops endless recursion on cycles and keeps shared
            // references shared; it also ensures the Add calls below never meet a duplicate key.
            if (clonedObjects.ContainsKey(source)){
                Logger.Debug("\t\treturn existing clone.");
                return clonedObjects[source];
            }
            
            var typeInfo = typeInfos.FromType(source.GetType(), targetSession);
            var classInfo = typeInfo.ClassInfo;

            // With a unity member, a target-session object whose unity property equals the source
            // value's string form is reused and nothing is copied into it; a unity value of 42
            // searches for "42".
            if (typeInfo.UnityMemberInfo != null) {
                var unity = typeInfo.UnityMemberInfo.GetValue(source);
                // The unity value is compared as a string; a null value skips the lookup.
                var existing = unity == null ? null : targetSession.FindObject(type, new OperandProperty(typeInfo.UnityMemberInfo.Name) == unity.ToString());                        
                if (existing != null) {
                    clonedObjects.Add(source, existing);
                    return existing;
                }
                // Failing that, an earlier source in this run with an equal unity value yields its
                // clone, so distinct sources sharing a unity value map to one object; this path
                // does not add the current source to the map.
                foreach (var key in clonedObjects.Keys) {
                    var keyTypeInfo = typeInfos.FromType(key.GetType(), targetSession);
                    // Uses object.Equals, so boxed values are compared by value.
                    if (unity != null && keyTypeInfo.UnityMemberInfo != null && object.Equals(keyTypeInfo.UnityMemberInfo.GetValue(key), unity)) {
                        return clonedObjects[key];
                    }
                }
            }
            var clone = target ?? (XPBaseObject)classInfo.CreateNewObject(targetSession);
            
            if (clone == null){ return null; }
            // Registering before copying lets references back to this source, met during
            // recursion, resolve to this clone.
            clonedObjects.Add(source, clone);   
            // Key members are copied only if all keys are preserved or the member has
            // PreserveKeyOnCloningAttribute, otherwise the clone keeps its own key; members
            // carrying the ignore attribute are skipped.
            foreach (var mi in classInfo.PersistentProperties) {
                //non/preserved keys       
                if (!mi.IsKey || (preserveKeysWithPreserveKeyOnCloning || mi.HasAttribute(typeof(PreserveKeyOnCloningAttribute)))) {
                    //CloneAttributes
                    if(ignoreCloneAttributeType == null || !mi.HasAttribute(ignoreCloneAttributeType)) {

                        object value = null;
                        if (mi.ReferenceType != null) {                        
                            // When copying into an existing target, existing is the reference it
                            // already holds, which may later be overwritten in place instead of
                            // replaced.
                            var existing = mi.GetValue(clone);
                            var hasExisting = existing != null;

                            XPBaseObject sourceValue = mi.GetValue(source) as XPBaseObject;                                                       
                            XPBaseObject existingObject = null;                                                 
                                           
                            //find existing reference by unique indexed members
                            foreach (var docMember in typeInfos.FromType(mi.MemberType, targetSession).UniqueIndexedMembers) {                            
                                // Loads every object of the referenced type in the target session
                                // and compares each unique indexed member with the source
                                // reference; the last match found wins, and null target-side
                                // values never match.
                                if (sourceValue != null) {
                                    foreach (XPBaseObject elem in new XPCollection(targetSession, mi.MemberType)) {
                                        if (docMember.GetValue(elem) != null && docMember.GetValue(elem).Equals(docMember.GetValue(sourceValue))){
                                            existingObject = elem;
                                        }                         
                                    }
                                }                            
                            }

                           //find existing reference in cloned objects or resolve map
                            if (mi.ReferenceType != null) {
                                // A reference already cloned in this run overrides any
                                // unique-index match; failing both, a BasePersistentObject source
                                // may supply criteria for the referenced type through
                                // PropertyResolveMap.
                                var basemeta = source as BasePersistentObject;
                                var refvalue = mi.GetValue(source);
                                if (refvalue != null && clonedObjects.ContainsKey(refvalue))
                                {
                                    existingObject = clonedObjects[refvalue] as XPBaseObject;
                                }
                                if (existingObject == null && basemeta != null && basemeta.PropertyResolveMap.ContainsKey(mi.MemberType)) {                                    
                                    var resolveFunc = basemeta.PropertyResolveMap[mi.MemberType];
                                    existingObject = targetSession.FindObject(mi.MemberType, resolveFunc(basemeta)) as XPBaseObject;
                                }
                            }
                            // A found object is used as is; otherwise an existing target reference
                            // is overwritten through InternalCopy, which first empties its
                            // collections; otherwise the reference is cloned, via
                            // CreateOrCopyToClone when it implements ICloneablePersistentObject.
                            if (existingObject != null) {
                                value = existingObject;
                            } else {
                                if (hasExisting && sourceValue != null) {
                                    var xpbo = existing as XPBaseObject;
                                    InternalCopy(mi.MemberType, sourceValue, xpbo, targetSession, clonedObjects, ignoreCloneAttributeType, typeInfos);
                                    value = xpbo;
                                }
                                else {
                                    var cloneablePersistentObject = sourceValue as ICloneablePersistentObject;
                                    if (cloneablePersistentObject != null) {
                                        value = cloneablePersistentObject.CreateOrCopyToClone(targetSession, ignoreCloneAttributeType, preserveKeysWithPreserveKeyOnCloning, clonedObjects);
                                    }
                                    else {
                                        value = InternalClone(mi.MemberType, sourceValue, targetSession, clonedObjects, ignoreCloneAttributeType, preserveKeysWithPreserveKeyOnCloning, typeInfos);
                                    }
                                }
                            }
                        } else if (mi.ReferenceType == null) {
                            value = mi.GetValue(source);
                        }
                        // Equal values are not written again, but a null value is always written,
                        // even over an existing null.
                        if (value == null || !value.Equals(mi.GetValue(clone))) {
                            Logger.DebugFormatExt("\tset value: {0} --> {1}", mi.Name, value == null ? "null" : value.ToString());
                            mi.SetValue(clone, value);
                        }
                    }
                }
            }
            // Each element is cloned or delegated and added with BaseAdd; elements already mapped
            // return their existing clones, and on the copy path Clear has emptied these
            // collections so elements are not doubled.
            foreach (var mi in typeInfo.PersistentCollectionProperties) {
                if (ignoreCloneAttributeType == null || !mi.HasAttribute(ignoreCloneAttributeType)) {
                    var cloneCollection = (XPBaseCollection)mi.GetValue(clone);
                    var sourceCollection = (XPBaseCollection)mi.GetValue(source);
                    // Enumeration runs over an ArrayList snapshot with change events suspended, so
                    // changes to the collection while elements are cloned do not disturb the loop.
                    sourceCollection.SuspendChangedEvents();
                    IEnumerable elements = new ArrayList(sourceCollection);
                    foreach (XPBaseObject element in elements) {
                        var cloneablePersistentObject = element as ICloneablePersistentObject;
                        cloneCollection.BaseAdd(cloneablePersistentObject != null ? 
                            cloneablePersistentObject.CreateOrCopyToClone(targetSession, ignoreCloneAttributeType, preserveKeysWithPreserveKeyOnCloning, clonedObjects) : 
                            InternalClone(mi.MemberType, element, targetSession, clonedObjects, ignoreCloneAttributeType, preserveKeysWithPreserveKeyOnCloning, typeInfos));
                    }
                    sourceCollection.ResumeChangedEvents();
                }
            }
            return clone;
        }    
    
        /// <summary>
        /// Copies into an existing target with a fresh identity map and no ignore attribute; keys
        /// are never preserved on this path, and T only picks the type for the unity lookup.
        /// </summary>
        public static void CopyTo<T>(this XPBaseObject source, XPBaseObject target, Session targetSession) where T:class {
            var copiedObjects = new Dictionary<object, object>();
            InternalCopy(typeof(T), source, target, targetSession, copiedObjects, null, new TypeInfoList());
        }
        
        /// <summary>
        /// Emptying target's collections first leaves only the source's elements in them; scalar
        /// properties are overwritten by the property loop. A null target skips Clear and gets a
        /// new object.
        /// </summary>
        private static object InternalCopy(Type type, XPBaseObject source, XPBaseObject target, Session targetSession, Dictionary<object, object> copiedObjects, Type ignoreCloneAttributeType, TypeInfoList typeInfos) {
            target.Clear();
            return InternalClone(type, source, target, targetSession, copiedObjects, ignoreCloneAttributeType, false, typeInfos ?? new TypeInfoList());
        }

        /// <summary>
        /// Elements are first copied to a list because removing them while enumerating the live
        /// collection would break the enumeration.
        /// </summary>
        private static void Clear(this XPBaseObject source){
            if (source == null){
                return;
            }
            var classInfo = source.Session.GetClassInfo(source.GetType());
            foreach (XPMemberInfo mi in classInfo.CollectionProperties){
                var cloneCollection = (XPBaseCollection)mi.GetValue(source);
                foreach (var sourceObject in new List<object>(cloneCollection.Cast<object>()))
                {
                    cloneCollection.BaseRemove(sourceObject);                    
                }
            }
        }
        #endregion
    }
}
