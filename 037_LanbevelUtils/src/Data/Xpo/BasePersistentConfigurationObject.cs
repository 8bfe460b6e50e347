/*
 * Tracks whether members marked with ConfigurationPropertyAttribute have changed since the object
 * was last loaded or saved. After each load and save, Load records a baseline: plain values in one
 * dictionary and element arrays for collection members in another, subscribing to list changes so
 * ConfigurationCollectionChanged is raised with the collection's name.
 * HasConfigurationPropertyChanged compares current values against that baseline.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Lanbevel.Utils.Data.ExtensionMethods;
using DevExpress.Xpo.Metadata;

namespace Lanbevel.Utils.Data.Xpo
{
    public class BasePersistentConfigurationObject : XPObject
    {
        public event EventHandler<PropertyChangedEventArgs> ConfigurationCollectionChanged; 

        /// <summary>
        /// A plain member counts as changed when it is now null but the baseline is not, or is
        /// non-null and not Equals the baseline; a boxed 5 against a stored 5 is unchanged.
        /// </summary>
        public bool HasConfigurationPropertyChanged { get {
            var basicProps = configurationPropertyValues.Any(m =>
                        GetMemberValue(m.Key) == null ? m.Value != null : !GetMemberValue(m.Key).Equals(m.Value));
            // A collection counts as changed when a baseline element that is itself a
            // configuration object reports changes, or when current and baseline elements differ
            // after sorting both by Oid, so reordering alone never counts.
            var collections = configurationCollections.Any(m => m.Value.OfType<BasePersistentConfigurationObject>().Any(x => x.HasConfigurationPropertyChanged) ||
                      !m.Value.OrderBy(o => o.Oid).SequenceEqual((GetMemberValue(m.Key) as System.Collections.IEnumerable)
                      .OfType<XPObject>().OrderBy(o => o.Oid)));
            return collections || basicProps; }}

        protected BasePersistentConfigurationObject(Session session) : base(session) {
            if (session == null) {
                throw new ArgumentNullException("session");
            }            
            configurationCollections = new Dictionary<string, IEnumerable<XPObject>>();            
            configurationPropertyValues = new Dictionary<string, object>();
        }


        public IEnumerable<XPMemberInfo> StateProperties { get {
            return Session.GetClassInfo(this).Members.Where(i => i.HasAttribute(typeof(StatusPropertyAttribute)));
        } }
        public IEnumerable<XPMemberInfo> ConfigurationProperties { get {
                return Session.GetClassInfo(this).Members.Where(i => i.HasAttribute(typeof(ConfigurationPropertyAttribute)));
        }}
        
        /// <summary>
        /// Reloading the baseline after a save means saved edits no longer count as changes.
        /// </summary>
        protected override void OnSaved()
        {
            Load();
            base.OnSaved();
        }

        protected override void OnLoaded() {
            Load();
            base.OnLoaded();
        }

        private readonly Dictionary<string, object> configurationPropertyValues = null;
        private readonly Dictionary<string, IEnumerable<XPObject>> configurationCollections = null;

        /// <summary>
        /// Clearing first drops stale entries and lets Add run without duplicate-key errors on
        /// repeated loads.
        /// </summary>
        private void Load() {
            var classInfo = Session.GetClassInfo(this);
            configurationPropertyValues.Clear();
            configurationCollections.Clear();
            foreach (var mi in classInfo.Members.Where(i => i.HasAttribute(typeof(ConfigurationPropertyAttribute)))) {
                if (mi.IsCollection) {
                    var value = mi.GetValue(this);
                    if (value is System.Collections.IEnumerable) {
                        var collection = value as System.Collections.IEnumerable;
                        
                        configurationCollections.Add(mi.Name, collection.OfType<XPObject>().ToArray());
                        if (collection is XPBaseCollection) {
                            (collection as XPBaseCollection).ListChanged += (sen, ea) => RaiseCollectionChanged(mi.Name);
                        }
                    }
                }
                else {
                    configurationPropertyValues.Add(mi.Name, mi.GetValue(this));
                }
            }
        }

        
		#region events

        /// <summary>
        /// Copying the handler to a local keeps a subscriber that leaves between the check and the
        /// call from causing a null invocation.
        /// </summary>
        private void RaiseCollectionChanged(string collectionName) {
            var handler = ConfigurationCollectionChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(collectionName));
            }
        }
        #endregion
    }
}
