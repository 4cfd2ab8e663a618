// Stand-in for the SQLiteNetExtensions library (attributes): written from the callers in this
// solution, only the members they use.
using System;
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    /// <summary>
    /// Which operations of the WithChildren extension methods follow a relationship when they run
    /// with recursive set.
    /// </summary>
    [Flags]
    public enum CascadeOperation
    {
        None = 0,
        CascadeRead = 1,
        CascadeInsert = 2,
        CascadeUpdate = 4,
        CascadeDelete = 8,
        All = CascadeRead | CascadeInsert | CascadeUpdate | CascadeDelete
    }

    /// <summary>
    /// Marks a property as the foreign key that points at the primary key of <see cref="ForeignType"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; private set; }
    }

    /// <summary>
    /// Base of the relationship attributes. It derives from sqlite-net's IgnoreAttribute, so a
    /// relationship property is never a column of the table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }

        /// <summary>
        /// A read-only relationship is loaded but never written by the WithChildren write methods.
        /// </summary>
        public bool ReadOnly { get; set; }
    }

    /// <summary>
    /// A list of children whose foreign key points at this element's primary key.
    /// </summary>
    public class OneToManyAttribute : RelationshipAttribute
    {
    }

    /// <summary>
    /// A single related element: either this element holds a foreign key to it, or it holds a
    /// foreign key back to this element.
    /// </summary>
    public class OneToOneAttribute : RelationshipAttribute
    {
    }
}
