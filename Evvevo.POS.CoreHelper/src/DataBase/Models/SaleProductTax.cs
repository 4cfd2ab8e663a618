/*
 * Holds one tax entry of a sale line, stored in its own SQLite table and also mapped to JSON. Rows
 * point to their sale through ClientUID, and the table key is AutoIncId.
 */
using System;
using Evvevo.POS.Core.Domain.Interfaces;
using SQLite;
using SQLiteNetExtensions.Attributes;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class SaleProductTax : ISaleProductTax
    {
        /// <summary>
        /// The ForeignKey lets SQLiteNetExtensions relationship loading match these rows to a
        /// Sale's key. The field stays out of JSON despite its JSON name.
        /// </summary>
        [JsonIgnore]
        [Column("clientUID")][JsonProperty("clientUID")]
        [ForeignKey(typeof(Sale))]
        public string ClientUID { get; set; }
        [JsonIgnore]
        [Column("autoId")]
        [JsonProperty("autoId")]
        public int AutoId { get; set; }
        [Column("rowNo")]
        [JsonProperty("rowNo")]
        public int RowNo { get; set; }
        [Column("productId")]
        [JsonProperty("productId")]
        public long ProductId { get; set; }
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }
        [Column("type")]
        [JsonProperty("type")]
        public string Type { get; set; }
        [Column("value"), JsonProperty("value")]
        public double Value { get; set; }
        [Column("amount")]
        [JsonProperty("amount")]
        public double Amount { get; set; }
        [Column("goodsAmount")]
        [JsonProperty("goodsAmount")]
        public double GoodsAmount { get; set; }
        [JsonIgnore]
        [Column("goodsAmountForSingleQty")]
        [JsonProperty("goodsAmountForSingleQty")]
        public double GoodsAmountForSingleQty { get; set; }
        /// <summary>
        /// sqlite-net leaves this key out of inserts and then fills it with the new row id; it
        /// never appears in JSON.
        /// </summary>
        [JsonIgnore]
        [Column("autoIncId"), PrimaryKey, AutoIncrement]
        [JsonProperty("autoIncId")]
        public int AutoIncId { get; set; }

        /// <summary>
        /// Serialized as billId but never stored, so it is 0 after any load from the table.
        /// </summary>
        [JsonProperty("billId")]
        [Ignore]
        public long BillId { get; set; }
    }
}
