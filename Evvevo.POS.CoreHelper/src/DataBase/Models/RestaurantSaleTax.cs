/*
 * Records one tax line of a restaurant sale in SQLite and JSON. Each row is tied to its
 * RestaurantSale by ClientUID and has a local auto-incremented PrimaryKey; like ClientUID, that
 * key is kept out of JSON.
 */
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;
    using SQLite;
    using SQLiteNetExtensions.Attributes;
    public class RestaurantSaleTax
    {
        [Column("clientUID")]
        [ForeignKey(typeof(RestaurantSale))]
        [JsonIgnore]
        [JsonProperty("clientUID")]
        public string ClientUID { get; set; }

        [Column("primaryKey")]
        [JsonProperty("primaryKey")]
        [PrimaryKey]
        [AutoIncrement]
        [JsonIgnore]
        public long PrimaryKey { get; set; }

        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("amount")]
        [JsonProperty("amount")]
        public double Amount { get; set; }

        [Column("goodsAmount")]
        [JsonProperty("goodsAmount")]
        public double GoodsAmount { get; set; }

        /// <summary>
        /// TaxType is free text; Amount, GoodsAmount and Percentage are stored as given and are not
        /// checked against each other here.
        /// </summary>
        [Column("taxType")]
        [JsonProperty("taxType")]
        public string TaxType { get; set; }
        [Column("percentage")]
        [JsonProperty("percentage")]
        public double Percentage { get; set; }
    }
}
