/*
 * A payment line of RestaurantSale.Payments, stored in its own SQLite-net table and serialized
 * inside the sale's JSON; unlike the other child row types, it implements no interface.
 */
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class RestaurantSalePayment
    {
        /// <summary>
        /// The foreign key that SQLiteNetExtensions sets to the owning sale's ClientUID. JsonIgnore
        /// overrides JsonProperty, so this key and PrimaryKey both stay out of JSON.
        /// </summary>
        [ForeignKey(typeof(RestaurantSale))]
        [Column("clientUID")]
        [JsonProperty("clientUID")]
        [JsonIgnore]
        public string ClientUID { get; set; }

        [Column("primaryKey")]
        [JsonProperty("primaryKey")]
        [PrimaryKey, AutoIncrement]
        [JsonIgnore]
        public long PrimaryKey { get; set; }

        /// <summary>
        /// A serialized data column separate from the auto-increment PrimaryKey, with no uniqueness
        /// rule, so many stored payments may share it.
        /// </summary>
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("amount")]
        [JsonProperty("amount")]
        public double Amount { get; set; }

        [Column("paymentType")]
        [JsonProperty("paymentType")]
        public string PaymentType { get; set; }

        [Column("orderAmount")]
        [JsonProperty("orderAmount")]
        public double OrderAmount { get; set; }

        [Column("refId")]
        [JsonProperty("refId")]
        public string RefId { get; set; }

        [Column("isAutoMode")]
        [JsonProperty("isAutoMode")]
        public bool IsAutoMode { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("taxId")]
        [JsonProperty("taxId")]
        public string TaxId { get; set; }

        [Column("taxAmount")]
        [JsonProperty("taxAmount")]
        public double TaxAmount { get; set; }
    }
}
