/*
 * Stores one name/value pair for a sale as a SQLite row: ColName names the field and
 * AttributeValue holds its text. Any number of such rows can hang off one Sale, as long as they
 * share its ClientUID. In JSON only referenceId, colName and attributeValue appear, while
 * ClientUID and the auto-incremented Id stay local.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using SQLite;
using SQLiteNetExtensions.Attributes;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class SaleCustomerAttribute : ISaleCustomerAttribute
    {
        [JsonIgnore]
        [Column("clientUID")]
        [JsonProperty("clientUID")]
        [ForeignKey(typeof(Sale))]
        public string ClientUID { get; set; }

        [Column("referenceId")]
        [JsonProperty("referenceId")]
        public int ReferenceId { get; set; }

        [Column("colName")]
        [JsonProperty("colName")]
        public string ColName { get; set; }

        [Column("attributeValue")]
        [JsonProperty("attributeValue")]
        public string AttributeValue { get; set; }

        [JsonIgnore]
        [PrimaryKey]
        [AutoIncrement]
        [Column("id")]
        [JsonProperty("id")]
        public int Id { get; set; }
    }
}
