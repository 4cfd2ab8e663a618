/*
 * Describes one field of a UI layout: display name, bound field and column, type, position, group,
 * width ratio and status. It is stored as a SQLite row and exchanged as JSON.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class LayoutField:ILayoutField
    {
        /// <summary>
        /// A plain primary key, so the Id must be supplied rather than generated.
        /// </summary>
        [Column("id"), PrimaryKey, JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Foreign key to UiLayout, which lets SQLiteNetExtensions relate each field to its layout
        /// by id.
        /// </summary>
        [Column("layoutId"), JsonProperty("layoutId"), ForeignKey(typeof(UiLayout))]
        public int LayoutId { get; set; }

        [Column("name"), JsonProperty("name")]
        public string Name { get; set; }

        [Column("field"), JsonProperty("field")]
        public string Field { get; set; }

        [Column("columnName"), JsonProperty("columnName")]
        public string ColumnName { get; set; }

        [Column("fieldType"), JsonProperty("fieldType")]
        public string FieldType { get; set; }

        [Column("position"), JsonProperty("position")]
        public int Position { get; set; }

        [Column("groupId"), JsonProperty("groupId")]
        public int GroupId { get; set; }

        [Column("widthRatio"), JsonProperty("widthRatio")]
        public float WidthRatio { get; set; }

        [Column("status"), JsonProperty("status")]
        public string Status { get; set; }
    }
}
