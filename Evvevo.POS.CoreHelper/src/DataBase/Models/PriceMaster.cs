/*
 * Holds the price record for one item SKU and is stored as a SQLite row. It is read from and
 * written to JSON under the same field names, except that the key travels as tsId. Each row
 * carries purchase, selling, MRP, stockist and retailer rates, plus effective-from and expiry
 * timestamps.
 */
using System;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;


namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class PriceMaster : IPriceMaster
    {
        /// <summary>
        /// Not AutoIncrement, so the id comes from the JSON tsId value, and inserting a second row
        /// with the same id is rejected by the primary key.
        /// </summary>
        [Column("id"), PrimaryKey]
        [JsonProperty("tsId")]
        public long Id { get; set; }

        [Column("itemId")]
        [JsonProperty("itemId")]
        public long ItemId { get; set; }

        [Column("syncTs")]
        [JsonProperty("syncTs")]
        public long SyncTs { get; set; }

        [Column("skuNo")]
        [JsonProperty("skuNo")]
        public string SkuNumber { get; set; }

        [Column("skuId")]
        [JsonProperty("skuId")]
        public long SkuId { get; set; }

        [Column("purchaseRate")]
        [JsonProperty("purchaseRate")]
        public double PurchaseRate { get; set; }

        [Column("sellingRate")]
        [JsonProperty("sellingRate")]
        public double SellingRate { get; set; }

        [Column("mrp")]
        [JsonProperty("mrp")]
        public double Mrp { get; set; }

        [Column("effectiveFrom")]
        [JsonProperty("effectiveFrom")]
        public DateTimeOffset EffectiveFrom { get; set; }

        [Column("priceToStockist")]
        [JsonProperty("priceToStockist")]
        public double PriceToStockist { get; set; }

        [Column("priceToRetailer")]
        [JsonProperty("priceToRetailer")]
        public double PriceToRetailer { get; set; }

        [Column("expiryDate")]
        [JsonProperty("expiryDate")]
        public DateTimeOffset ExpiryDate { get; set; }
    }
}
