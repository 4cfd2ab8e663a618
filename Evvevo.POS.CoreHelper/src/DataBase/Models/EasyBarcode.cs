/*
 * Holds one barcode entry linked to an item by ItemId, with price, batch, date, weight and offer
 * data. It is a sqlite-net row that is also filled from JSON under matching names.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using System;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class EasyBarcode : IEasyBarcode
    {
        [Column("id")]
        [JsonProperty("id")]
        [PrimaryKey]
        public long Id { get; set; }
        [Column("barcode")]
        [JsonProperty("barcode")]
        public string Barcode { get; set; }
        [Column("itemId")]
        [JsonProperty("itemId")]
        public long ItemId { get; set; }
        /// <summary>
        /// Price, Mrp and the two weights are long, so they hold whole numbers only; this class
        /// applies no scaling to them.
        /// </summary>
        [Column("price")]
        [JsonProperty("price")]
        public long Price { get; set; }
        [Column("batchNo")]
        [JsonProperty("batchNo")]
        public string BatchNo { get; set; }
        /// <summary>
        /// PackedDate and ExpiryDate stay at DateTimeOffset.MinValue when the JSON omits them.
        /// </summary>
        [Column("packedDate")]
        [JsonProperty("packedDate")]
        public DateTimeOffset PackedDate { get; set; }
        [Column("expiryDate")]
        [JsonProperty("expiryDate")]
        public DateTimeOffset ExpiryDate { get; set; }
        [Column("bagInventoryWeight")]
        [JsonProperty("bagInventoryWeight")]
        public long BagInventoryWeight { get; set; }
        [Column("weighableWeight")]
        [JsonProperty("weighableWeight")]
        public long WeighableWeight { get; set; }
        [Column("matrix")]
        [JsonProperty("matrix")]
        public string Matrix { get; set; }
        [Column("customerOffer")]
        [JsonProperty("customerOffer")]
        public string CustomerOffer { get; set; }
        [Column("mrp")]
        [JsonProperty("mrp")]
        public long Mrp { get; set; }
        [Column("inventoryType")]
        [JsonProperty("inventoryType")]
        public long InventoryType { get; set; }
        /// <summary>
        /// The property is SyncTs, but the column and the JSON key are syncTS.
        /// </summary>
        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTs { get; set; }
    }
}
