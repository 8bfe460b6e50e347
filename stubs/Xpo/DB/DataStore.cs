// Stand-in for DevExpress XPO's data store layer (DevExpress.Xpo.DB) and its XmlDataSet provider: the
// objects are kept in a System.Data.DataSet (one table per class hierarchy, one per many-to-many
// association, and the type table XPObjectType) that is written to the XML file on every commit.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo.DB
{
    /// <summary>A connection provider as XpoDefault.GetConnectionProvider returns it.</summary>
    public interface IDataStore
    {
        /// <summary>
        /// The real DevExpress.Xpo.DB.IDataStore also declares SelectData, ModifyData and
        /// UpdateSchema; this stub keeps only AutoCreateOption, and reads and commits go through
        /// IObjectSource instead.
        /// </summary>
        AutoCreateOption AutoCreateOption { get; }
    }

    /// <summary>
    /// Only DatabaseAndSchema is defined here, while the real AutoCreateOption also has None,
    /// SchemaOnly and SchemaAlreadyExists. The store keeps the option it is given but never reads
    /// it, so missing tables and columns are always added.
    /// </summary>
    public enum AutoCreateOption
    {
        /// <summary>The file, its tables and columns are made when missing.</summary>
        DatabaseAndSchema
    }

    public enum SortingDirection
    {
        Ascending,
        Descending
    }

    /// <summary>The XmlDataSet provider: objects in a DataSet, saved to the XML file on commit.</summary>
    public sealed class XmlDataSetStore : IDataStore, IObjectSource
    {
        private const string ObjectTypeTableName = "XPObjectType";
        private const string ObjectTypeColumnName = "ObjectType";

        private readonly object sync = new object();
        private readonly DataSet dataSet = new DataSet("XpoDataSet");
        private readonly Dictionary<string, int> lastKeys = new Dictionary<string, int>();
        private bool changed;

        internal XmlDataSetStore(string fileName, AutoCreateOption autoCreateOption)
        {
            FileName = fileName;
            AutoCreateOption = autoCreateOption;
            if (File.Exists(fileName))
            {
                dataSet.ReadXml(fileName, XmlReadMode.ReadSchema);
                foreach (DataTable table in dataSet.Tables)
                {
                    if (table.PrimaryKey.Length == 0 && table.Columns.Count > 0 && !IsLinkTable(table))
                    {
                        table.PrimaryKey = new[] { table.Columns[0] };
                    }
                }
            }
            else
            {
                changed = true;
            }
        }

        public string FileName { get; }

        public AutoCreateOption AutoCreateOption { get; }

        IEnumerable<ObjectRecord> IObjectSource.Select(XPClassInfo classInfo)
        {
            lock (sync)
            {
                var table = dataSet.Tables[classInfo.TableName];
                if (table == null)
                {
                    return new ObjectRecord[0];
                }

                return Rows(table).Select(ToRecord).Where(r => r.ClassInfo.IsAssignableTo(classInfo)).ToList();
            }
        }

        ObjectRecord IObjectSource.SelectByKey(XPClassInfo classInfo, object key)
        {
            lock (sync)
            {
                var table = dataSet.Tables[classInfo.TableName];
                var row = table?.Rows.Find(ToColumnValue(key, table.PrimaryKey[0].DataType));
                var record = row == null ? null : ToRecord(row);
                return record != null && record.ClassInfo.IsAssignableTo(classInfo) ? record : null;
            }
        }

        IList<object> IObjectSource.SelectLinks(XPMemberInfo collection, object ownerKey)
        {
            lock (sync)
            {
                var table = dataSet.Tables[collection.Association.Name];
                if (table == null)
                {
                    return new object[0];
                }

                string ownerColumn = collection.AssociationPartner.Name;
                return Rows(table).Where(r => Equals(r[ownerColumn], ownerKey)).Select(r => r[collection.Name]).ToList();
            }
        }

        object IObjectSource.NextKey(XPClassInfo rootClassInfo)
        {
            lock (sync)
            {
                var table = EnsureTable(rootClassInfo);
                lastKeys.TryGetValue(table.TableName, out int last);
                foreach (var row in Rows(table))
                {
                    last = Math.Max(last, Convert.ToInt32(row[table.PrimaryKey[0]]));
                }

                lastKeys[table.TableName] = ++last;
                return last;
            }
        }

        void IObjectSource.UpdateSchema(IEnumerable<XPClassInfo> classInfos)
        {
            lock (sync)
            {
                foreach (var classInfo in classInfos)
                {
                    EnsureTable(classInfo);
                    foreach (var collection in classInfo.CollectionProperties.Where(c => c.IsManyToMany))
                    {
                        EnsureLinkTable(collection);
                    }
                }
            }
        }

        void IObjectSource.CreateObjectTypeRecords(IEnumerable<XPClassInfo> classInfos)
        {
            lock (sync)
            {
                foreach (var classInfo in classInfos)
                {
                    GetObjectTypeId(classInfo.ClassType);
                }
            }
        }

        void IObjectSource.Commit(ChangeSet changes)
        {
            lock (sync)
            {
                try
                {
                    Apply(changes);
                }
                catch
                {
                    dataSet.RejectChanges();
                    throw;
                }

                if (changed || !changes.IsEmpty || dataSet.HasChanges())
                {
                    dataSet.AcceptChanges();
                    dataSet.WriteXml(FileName, XmlWriteMode.WriteSchema);
                    changed = false;
                }
            }
        }

        private void Apply(ChangeSet changes)
        {
            foreach (var record in changes.Saved)
            {
                var table = EnsureTable(record.ClassInfo);
                var keyColumn = table.PrimaryKey[0];
                var key = ToColumnValue(record.Key, keyColumn.DataType);
                var row = table.Rows.Find(key);
                if (row == null)
                {
                    row = table.NewRow();
                    row[keyColumn] = key;
                    table.Rows.Add(row);
                }

                row[ObjectTypeColumnName] = GetObjectTypeId(record.ClassInfo.ClassType);
                foreach (var member in record.ClassInfo.PersistentProperties.Where(m => !m.IsKey))
                {
                    var column = table.Columns[member.MappingField];
                    row[column] = ToColumnValue(record.GetValue(member.Name), column.DataType);
                }
            }

            foreach (var record in changes.Deleted)
            {
                var table = dataSet.Tables[record.ClassInfo.TableName];
                table?.Rows.Find(ToColumnValue(record.Key, table.PrimaryKey[0].DataType))?.Delete();
                foreach (var collection in record.ClassInfo.CollectionProperties.Where(c => c.IsManyToMany))
                {
                    var links = dataSet.Tables[collection.Association.Name];
                    if (links != null)
                    {
                        Rows(links).Where(r => Equals(r[collection.AssociationPartner.Name], record.Key)).ToList().ForEach(r => r.Delete());
                    }
                }
            }

            foreach (var link in changes.Links)
            {
                var table = EnsureLinkTable(link.Member);
                string ownerColumn = link.Member.AssociationPartner.Name;
                string itemColumn = link.Member.Name;
                var rows = Rows(table).Where(r => Equals(r[ownerColumn], link.OwnerKey)).ToList();
                rows.Where(r => !link.Keys.Contains(r[itemColumn])).ToList().ForEach(r => r.Delete());
                foreach (var key in link.Keys.Where(k => !rows.Any(r => r.RowState != DataRowState.Deleted && Equals(r[itemColumn], k))))
                {
                    var row = table.NewRow();
                    row[ownerColumn] = ToColumnValue(link.OwnerKey, table.Columns[ownerColumn].DataType);
                    row[itemColumn] = ToColumnValue(key, table.Columns[itemColumn].DataType);
                    table.Rows.Add(row);
                }
            }
        }

        private static IEnumerable<DataRow> Rows(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted);
        }

        private static bool IsLinkTable(DataTable table)
        {
            return table.Columns.Count == 2 && !table.Columns.Contains(ObjectTypeColumnName);
        }

        private static object ToColumnValue(object value, Type columnType)
        {
            return value == null ? DBNull.Value : ValueMapping.ChangeType(value, columnType);
        }

        /// <summary>The table of the class's hierarchy, with the columns of this class's members added when missing.</summary>
        private DataTable EnsureTable(XPClassInfo classInfo)
        {
            var root = classInfo.Root;
            var table = dataSet.Tables[root.TableName];
            if (table == null)
            {
                var key = root.KeyProperty ?? throw new InvalidOperationException($"{root.ClassType.FullName} has no key member.");
                table = dataSet.Tables.Add(root.TableName);
                table.PrimaryKey = new[] { table.Columns.Add(key.MappingField, ValueMapping.StorageType(key)) };
                table.Columns.Add(ObjectTypeColumnName, typeof(int));
                changed = true;
            }

            foreach (var member in classInfo.PersistentProperties.Where(m => !table.Columns.Contains(m.MappingField)))
            {
                table.Columns.Add(member.MappingField, ValueMapping.StorageType(member));
                changed = true;
            }

            return table;
        }

        /// <summary>The table of a many-to-many association: one row per pair, a column per end named after the collection holding those objects.</summary>
        private DataTable EnsureLinkTable(XPMemberInfo collection)
        {
            var table = dataSet.Tables[collection.Association.Name];
            if (table == null)
            {
                var partner = collection.AssociationPartner;
                table = dataSet.Tables.Add(collection.Association.Name);
                table.Columns.Add(collection.Name, ValueMapping.StorageType(XPDictionary.GetClassInfo(collection.ElementType).Root.KeyProperty));
                table.Columns.Add(partner.Name, ValueMapping.StorageType(XPDictionary.GetClassInfo(partner.ElementType).Root.KeyProperty));
                changed = true;
            }

            return table;
        }

        private int GetObjectTypeId(Type type)
        {
            var table = dataSet.Tables[ObjectTypeTableName];
            if (table == null)
            {
                table = dataSet.Tables.Add(ObjectTypeTableName);
                table.PrimaryKey = new[] { table.Columns.Add("OID", typeof(int)) };
                table.Columns.Add("TypeName", typeof(string));
                table.Columns.Add("AssemblyName", typeof(string));
            }

            string assemblyName = type.Assembly.GetName().Name;
            var row = Rows(table).FirstOrDefault(r => (string)r["TypeName"] == type.FullName && (string)r["AssemblyName"] == assemblyName);
            if (row == null)
            {
                row = table.Rows.Add(Rows(table).Select(r => (int)r["OID"]).DefaultIfEmpty(0).Max() + 1, type.FullName, assemblyName);
                changed = true;
            }

            return (int)row["OID"];
        }

        private ObjectRecord ToRecord(DataRow row)
        {
            var table = row.Table;
            var classInfo = XPDictionary.GetClassInfo(ResolveObjectType(row[ObjectTypeColumnName], table));
            var record = new ObjectRecord(classInfo, row[table.PrimaryKey[0]]);
            foreach (var member in classInfo.PersistentProperties.Where(m => table.Columns.Contains(m.MappingField)))
            {
                var value = row[member.MappingField];
                record.Values[member.Name] = value is DBNull ? null : value;
            }

            return record;
        }

        private Type ResolveObjectType(object objectTypeId, DataTable table)
        {
            var types = dataSet.Tables[ObjectTypeTableName];
            var typeRow = objectTypeId is DBNull ? null : types?.Rows.Find(objectTypeId);
            var type = typeRow == null ? null : XPDictionary.ResolveType((string)typeRow["TypeName"], (string)typeRow["AssemblyName"]);
            if (type == null)
            {
                throw new InvalidOperationException($"The class of a row of table {table.TableName} is unknown (object type {objectTypeId}).");
            }

            return type;
        }
    }
}
