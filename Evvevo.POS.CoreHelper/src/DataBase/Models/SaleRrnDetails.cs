/*
 * Row model linking a sale to a sales-return adjustment, stored in SQLite and exchanged as JSON
 * under the same camel-case names. ClientUID points at the parent Sale and BillNo is the key.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using System;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class SaleRrnDetails : ISaleRrnDetails
    {
        [JsonIgnore]
        [Column("clientUID"), JsonProperty("clientUID"), ForeignKey(typeof(Sale))]
        public string ClientUID { get; set; }

        /// <summary>
        /// This is the primary key, so the table holds one row per bill number.
        /// </summary>
        [Column("billNo"), JsonProperty("billNo"), PrimaryKey]
        public int BillNo { get; set; }
        
        [Column("salesReturnPk"), JsonProperty("salesReturnPk")]
        public long SalesReturnPk { get; set; }
        
        [Column("adjustedAmount"), JsonProperty("adjustedAmount")]
        public double AdjustedAmount { get; set; }
        
        [Column("type"), JsonProperty("type")]
        public string Type { get; set; }//credit_rrn, opticalRrn
    }
}
