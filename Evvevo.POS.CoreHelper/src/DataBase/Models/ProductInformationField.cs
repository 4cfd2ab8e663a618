/*
 * Holds one field of a product information section: name, source field, type, source object,
 * position and status. Rows hang off ProductInformation through ProductInfoId.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class ProductInformationField : IProductInformationField
    {

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("field")]
        [JsonProperty("field")]
        public string Field { get; set; }

        [Column("fieldType")]
        [JsonProperty("fieldType")]
        public string FieldType { get; set; }

        [Column("sourceObject")]
        [JsonProperty("sourceObject")]
        public string SourceObject { get; set; }

        [Column("position")]
        [JsonProperty("position")]
        public int Position { get; set; }

        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Not the key: AutoId identifies the row, so the same field id can appear under several
        /// sections.
        /// </summary>
        [Column("id")]
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Points at ProductInformation.Id; cascading reads of a section gather the rows whose
        /// value matches.
        /// </summary>
        [ForeignKey(typeof(ProductInformation))]
        [Column("productInfoId")]
        [JsonProperty("productInfoId")]
        public int ProductInfoId { get; set; }

        /// <summary>
        /// SQLite assigns this on a plain insert, overwriting any value read from JSON.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        [Column("autoId")]
        [JsonProperty("autoId")]
        public int AutoId { get; set; }

    }
}
