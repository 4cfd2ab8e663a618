/*
 * Describes a product offer that is read from JSON through Newtonsoft attributes and stored as a
 * SQLite row through sqlite-net column attributes. Each JSON key matches its column name, and the
 * primary key Id comes from the payload rather than being generated locally.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class FlatOffer : IFlatOffer
    {
        [PrimaryKey]
        [JsonProperty("id")]
        [Column("id")]
        public long Id { get; set; }

        /// <summary>
        /// Marked as a foreign key to Product so SQLiteNetExtensions can relate offers to their
        /// product; the value is copied from the payload's "productId".
        /// </summary>
        [ForeignKey(typeof(Product))]
        [JsonProperty("productId")]
        [Column("productId")]
        public long ProductId { get; set; }

        [JsonProperty("batchId")]
        [Column("batchId")]
        public long BatchId { get; set; }

        [JsonProperty("quantity")]
        [Column("quantity")]
        public double Quantity { get; set; }


        [JsonProperty("freeQuantity")]
        [Column("freeQuantity")]
        public double FreeQuantity { get; set; }

        /// <summary>
        /// Both the JSON key and the column are named "discount", so renaming the property changes
        /// neither, while editing those attribute strings would stop existing rows and payloads
        /// from mapping.
        /// </summary>
        [JsonProperty("discount")]
        [Column("discount")]
        public double DiscountPercentage { get; set; }

        [JsonProperty("rate")]
        [Column("rate")]
        public double Rate { get; set; }

        [JsonProperty("discountPerVolume")]
        [Column("discountPerVolume")]
        public double DiscountPerVolume { get; set; }


        [JsonProperty("fromDate")]
        [Column("fromDate")]
        public DateTimeOffset FromDate { get; set; }

        [JsonProperty("toDate")]
        [Column("toDate")]
        public DateTimeOffset ToDate { get; set; }

        [JsonProperty("name")]
        [Column("name")]
        public string Name { get; set; }
    }
}
