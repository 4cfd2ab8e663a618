/*
 * Describes one configurable customer-master column, keyed by AttributePk. It is stored in a local
 * table and exchanged as JSON under the same names as its columns. Settings such as AllowNull,
 * ColumnEditable, ColumnNoDuplicates and ColAllowNegative are kept as strings, and CantHideColumns
 * is the only nullable number. The last four properties carry [Ignore], so they are not stored;
 * having no JsonProperty, Json.NET still serializes them under their property names.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class CustomerMasterAttribute : ICustomerMasterAttribute
    {

        /// <summary>
        /// AttributePk is the primary key with no auto-increment, so each row needs its own value
        /// before insert.
        /// </summary>
        [Column("attributePk")]
        [JsonProperty(PropertyName = "attributePk")]
        [PrimaryKey]
        public int AttributePk { get; set; }

        [Column("colName")]
        [JsonProperty(PropertyName = "colName")]
        public string ColName { get; set; }

        [Column("caption")]
        [JsonProperty(PropertyName = "caption")]
        public string Caption { get; set; }

        [Column("colDataType")]
        [JsonProperty(PropertyName = "colDataType")]
        public string ColDataType { get; set; }

        [Column("allowNull")]
        [JsonProperty(PropertyName = "allowNull")]
        public string AllowNull { get; set; }

        [Column("columnEditable")]
        [JsonProperty(PropertyName = "columnEditable")]
        public string ColumnEditable { get; set; }

        [Column("columnNoDuplicates")]
        [JsonProperty(PropertyName = "columnNoDuplicates")]
        public string ColumnNoDuplicates { get; set; }

        [Column("colAllowNegative")]
        [JsonProperty(PropertyName = "colAllowNegative")]
        public string ColAllowNegative { get; set; }

        [Column("columnStatus")]
        [JsonProperty(PropertyName = "columnStatus")]
        public int ColumnStatus { get; set; }

        /// <summary>
        /// CantHideColumns is nullable so a missing value stays null in the table and in JSON
        /// instead of turning into 0.
        /// </summary>
        [Column("cantHideColumns")]
        [JsonProperty(PropertyName = "cantHideColumns")]
        public int? CantHideColumns { get; set; }

        [Column("hideForGSTUpdate")]
        [JsonProperty(PropertyName = "hideForGSTUpdate")]
        public int HideForGSTUpdate { get; set; }

        [Column("attributeCaption")]
        [JsonProperty(PropertyName = "attributeCaption")]
        public string AttributeCaption { get; set; }

        /// <summary>
        /// Value holds the attribute's current value as text, whatever ColDataType says. ListItems
        /// is likewise one string, and nothing in this class splits it into ListValidationItems.
        /// </summary>
        [Column("value")]
        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }

        [Column("listItems")]
        [JsonProperty(PropertyName = "listItems")]
        public string ListItems { get; set; }


        [Ignore]
        public bool CanHide { get; set; }

        [Ignore]
        public List<string> ListValidationItems { get; set; }

        [Ignore]
        public bool IsTextBox { get; set; }

        [Ignore]
        public bool IsListBox { get; set; }
    }
}
