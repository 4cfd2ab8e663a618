// Stand-in for the SQLiteNetExtensions library (extension methods): written from the callers in
// this solution, only the members they use, over sqlite-net's SQLiteConnection.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    /// <summary>
    /// Reads and writes elements together with the properties marked [OneToMany] or [OneToOne].
    /// Without recursive, only the element's own relationships are loaded, or written (the insert
    /// methods write the related elements whose relationship cascades inserts, as rows of their
    /// own; the others get their foreign keys set); with recursive, relationships whose
    /// CascadeOperations allow it are followed further.
    /// </summary>
    public static class WithChildrenExtensions
    {
        private class Relationship
        {
            public PropertyInfo Property;
            public RelationshipAttribute Attribute;
            public Type ChildType;
            public bool IsList;

            /// <summary>Foreign key on the owning type that points at the child (OneToOne only).</summary>
            public PropertyInfo OwnForeignKey;

            /// <summary>Foreign key on the child type that points back at the owning type.</summary>
            public PropertyInfo ChildForeignKey;
        }

        private static readonly ConcurrentDictionary<Type, List<Relationship>> relationships = new ConcurrentDictionary<Type, List<Relationship>>();

        public static T GetWithChildren<T>(this SQLiteConnection conn, object pk, bool recursive = false) where T : new()
        {
            T element = conn.Get<T>(pk);
            LoadChildren(conn, element, recursive, new HashSet<object>());
            return element;
        }

        public static List<T> GetAllWithChildren<T>(this SQLiteConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            TableQuery<T> query = conn.Table<T>();
            List<T> elements = (filter == null ? query : query.Where(filter)).ToList();
            foreach (T element in elements)
            {
                LoadChildren(conn, element, recursive, new HashSet<object>());
            }
            return elements;
        }

        public static void InsertOrReplaceWithChildren(this SQLiteConnection conn, object element, bool recursive = false)
        {
            conn.RunInTransaction(() => WriteWithChildren(conn, element, recursive, true, new HashSet<object>(ReferenceEqualityComparer.Instance)));
        }

        public static void InsertOrReplaceAllWithChildren(this SQLiteConnection conn, IEnumerable elements, bool recursive = false)
        {
            conn.RunInTransaction(() =>
            {
                HashSet<object> visited = new HashSet<object>(ReferenceEqualityComparer.Instance);
                foreach (object element in elements)
                {
                    WriteWithChildren(conn, element, recursive, true, visited);
                }
            });
        }

        /// <summary>
        /// Updates the element's row and the foreign keys of its related elements; the related rows
        /// themselves are not written.
        /// </summary>
        public static void UpdateWithChildren(this SQLiteConnection conn, object element)
        {
            conn.RunInTransaction(() => WriteWithChildren(conn, element, false, false, new HashSet<object>(ReferenceEqualityComparer.Instance)));
        }

        private static List<Relationship> GetRelationships(Type type)
        {
            return relationships.GetOrAdd(type, t =>
            {
                List<Relationship> list = new List<Relationship>();
                foreach (PropertyInfo property in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!property.CanWrite)
                    {
                        continue;
                    }
                    RelationshipAttribute attribute = property.GetCustomAttribute<RelationshipAttribute>(true);
                    if (attribute == null)
                    {
                        continue;
                    }
                    Relationship relationship = new Relationship { Property = property, Attribute = attribute };
                    Type propertyType = property.PropertyType;
                    if (attribute is OneToManyAttribute)
                    {
                        relationship.IsList = true;
                        relationship.ChildType = propertyType.IsArray ? propertyType.GetElementType() : propertyType.GetGenericArguments().FirstOrDefault();
                        if (relationship.ChildType == null)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        relationship.ChildType = propertyType;
                        relationship.OwnForeignKey = FindForeignKey(t, propertyType);
                    }
                    if (relationship.OwnForeignKey == null)
                    {
                        relationship.ChildForeignKey = FindForeignKey(relationship.ChildType, t);
                    }
                    if (relationship.OwnForeignKey != null || relationship.ChildForeignKey != null)
                    {
                        list.Add(relationship);
                    }
                }
                return list;
            });
        }

        /// <summary>
        /// The property of <paramref name="type"/> marked as foreign key to <paramref name="target"/>,
        /// an exact match first, else one declared for a base type of it.
        /// </summary>
        private static PropertyInfo FindForeignKey(Type type, Type target)
        {
            List<(PropertyInfo Property, Type ForeignType)> keys = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => (p, p.GetCustomAttribute<ForeignKeyAttribute>(true)?.ForeignType))
                .Where(k => k.Item2 != null)
                .ToList();
            return keys.FirstOrDefault(k => k.ForeignType == target).Property
                ?? keys.FirstOrDefault(k => k.ForeignType.IsAssignableFrom(target)).Property;
        }

        private static object GetPrimaryKey(SQLiteConnection conn, object element)
        {
            TableMapping.Column pk = conn.GetMapping(element.GetType()).PK;
            return pk == null ? null : pk.GetValue(element);
        }

        private static string ColumnOf(SQLiteConnection conn, Type type, PropertyInfo property)
        {
            return conn.GetMapping(type).FindColumnWithPropertyName(property.Name).Name;
        }

        private static void SetValue(PropertyInfo property, object target, object value)
        {
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            property.SetValue(target, value == null || type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type));
        }

        private static void LoadChildren(SQLiteConnection conn, object element, bool recursive, HashSet<object> visited)
        {
            if (element == null || !visited.Add((element.GetType(), GetPrimaryKey(conn, element) ?? element)))
            {
                return;
            }
            foreach (Relationship relationship in GetRelationships(element.GetType()))
            {
                TableMapping childMapping = conn.GetMapping(relationship.ChildType);
                object value;
                if (relationship.OwnForeignKey != null)
                {
                    object key = relationship.OwnForeignKey.GetValue(element);
                    value = key == null ? null : conn.Find(key, childMapping);
                }
                else
                {
                    object pk = GetPrimaryKey(conn, element);
                    if (pk == null)
                    {
                        continue;
                    }
                    string sql = string.Format("select * from \"{0}\" where \"{1}\" = ?", childMapping.TableName, ColumnOf(conn, relationship.ChildType, relationship.ChildForeignKey));
                    List<object> children = conn.Query(childMapping, sql, pk);
                    value = relationship.IsList ? ToCollection(relationship, children) : children.FirstOrDefault();
                }
                relationship.Property.SetValue(element, value);

                if (recursive && value != null && relationship.Attribute.CascadeOperations.HasFlag(CascadeOperation.CascadeRead))
                {
                    foreach (object child in relationship.IsList ? (IEnumerable)value : new[] { value })
                    {
                        LoadChildren(conn, child, true, visited);
                    }
                }
            }
        }

        private static object ToCollection(Relationship relationship, List<object> children)
        {
            Type propertyType = relationship.Property.PropertyType;
            if (propertyType.IsArray)
            {
                Array array = Array.CreateInstance(relationship.ChildType, children.Count);
                for (int i = 0; i < children.Count; i++)
                {
                    array.SetValue(children[i], i);
                }
                return array;
            }
            Type listType = propertyType.IsInterface || propertyType.IsAbstract ? typeof(List<>).MakeGenericType(relationship.ChildType) : propertyType;
            IList list = (IList)Activator.CreateInstance(listType);
            foreach (object child in children)
            {
                list.Add(child);
            }
            return list;
        }

        /// <summary>
        /// Writes one element (insert-or-replace, or update) and its relationships. An insert writes
        /// the related elements whose relationship cascades inserts: with recursive together with
        /// their own relationships, without it as their rows alone.
        /// </summary>
        private static void WriteWithChildren(SQLiteConnection conn, object element, bool recursive, bool insert, HashSet<object> visited)
        {
            if (element == null || !visited.Add(element))
            {
                return;
            }
            CascadeOperation cascade = insert ? CascadeOperation.CascadeInsert : CascadeOperation.CascadeUpdate;
            List<Relationship> writable = GetRelationships(element.GetType()).Where(r => !r.Attribute.ReadOnly).ToList();

            // The related element goes first where this element holds its key.
            foreach (Relationship relationship in writable.Where(r => r.OwnForeignKey != null))
            {
                object child = relationship.Property.GetValue(element);
                if (child == null)
                {
                    continue;
                }
                if ((recursive || insert) && relationship.Attribute.CascadeOperations.HasFlag(cascade))
                {
                    WriteRelated(conn, child, recursive, insert, visited);
                }
                SetValue(relationship.OwnForeignKey, element, GetPrimaryKey(conn, child));
            }

            WriteRow(conn, element, insert);

            object pk = GetPrimaryKey(conn, element);
            if (pk == null)
            {
                return;
            }
            foreach (Relationship relationship in writable.Where(r => r.ChildForeignKey != null))
            {
                object value = relationship.Property.GetValue(element);
                if (value == null)
                {
                    continue;
                }
                List<object> children = relationship.IsList ? ((IEnumerable)value).Cast<object>().Where(c => c != null).ToList() : new List<object> { value };
                foreach (object child in children)
                {
                    SetValue(relationship.ChildForeignKey, child, pk);
                }

                bool cascaded = (recursive || insert) && relationship.Attribute.CascadeOperations.HasFlag(cascade);
                if (cascaded)
                {
                    foreach (object child in children)
                    {
                        WriteRelated(conn, child, recursive, insert, visited);
                    }
                }
                UpdateChildForeignKeys(conn, relationship, pk, children, !cascaded);
            }
        }

        /// <summary>
        /// A related element: with recursive, written with its own relationships; without, its
        /// row alone.
        /// </summary>
        private static void WriteRelated(SQLiteConnection conn, object element, bool recursive, bool insert, HashSet<object> visited)
        {
            if (recursive)
            {
                WriteWithChildren(conn, element, true, insert, visited);
            }
            else if (visited.Add(element))
            {
                WriteRow(conn, element, insert);
            }
        }

        /// <summary>
        /// The element's own row. A new row with an auto-increment key still at its default is
        /// inserted so SQLite assigns the key.
        /// </summary>
        private static void WriteRow(SQLiteConnection conn, object element, bool insert)
        {
            TableMapping mapping = conn.GetMapping(element.GetType());
            if (!insert)
            {
                conn.Update(element);
            }
            else if (mapping.PK != null && mapping.PK.IsAutoInc && Convert.ToInt64(mapping.PK.GetValue(element) ?? 0L) == 0L)
            {
                conn.Insert(element);
            }
            else
            {
                conn.InsertOrReplace(element);
            }
        }

        /// <summary>
        /// Points the stored rows of the given children at <paramref name="pk"/> (when they were not
        /// written whole) and unlinks rows that still point at it but are no longer among them.
        /// </summary>
        private static void UpdateChildForeignKeys(SQLiteConnection conn, Relationship relationship, object pk, List<object> children, bool linkChildren)
        {
            TableMapping childMapping = conn.GetMapping(relationship.ChildType);
            if (childMapping.PK == null)
            {
                return;
            }
            string table = childMapping.TableName;
            string foreignKey = ColumnOf(conn, relationship.ChildType, relationship.ChildForeignKey);
            List<object> childKeys = children.Select(c => childMapping.PK.GetValue(c)).ToList();
            string placeholders = string.Join(",", childKeys.Select(k => "?"));

            if (linkChildren && childKeys.Count > 0)
            {
                string sql = string.Format("update \"{0}\" set \"{1}\" = ? where \"{2}\" in ({3})", table, foreignKey, childMapping.PK.Name, placeholders);
                conn.Execute(sql, new[] { pk }.Concat(childKeys).ToArray());
            }

            string unlink = string.Format("update \"{0}\" set \"{1}\" = null where \"{1}\" = ?", table, foreignKey);
            if (childKeys.Count > 0)
            {
                unlink += string.Format(" and \"{0}\" not in ({1})", childMapping.PK.Name, placeholders);
            }
            conn.Execute(unlink, new[] { pk }.Concat(childKeys).ToArray());
        }
    }
}
