/*
 * Row model for a credit-note entry attached to a sale. sqlite-net attributes map it to a SQLite
 * table and Newtonsoft attributes map it to JSON, using the same camel-case name for the column
 * and the JSON key. ClientUID ties the row to its Sale locally, BillNo is the table key, and
 * AmountString exists only in memory.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using System;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class SaleCnDetails : ISaleCnDetails
    {
        /// <summary>
        /// JsonIgnore overrides the JsonProperty name, so the link to the parent Sale exists only
        /// in the local database and never appears in JSON.
        /// </summary>
        [JsonIgnore]
        [Column("clientUID"), JsonProperty("clientUID"), ForeignKey(typeof(Sale))]
        public string ClientUID { get; set; }

        /// <summary>
        /// This is the primary key, so the table holds at most one row per bill number.
        /// </summary>
        [Column("billNo"), JsonProperty("billNo"), PrimaryKey]
        public int BillNo { get; set; }
        
        [Column("cnPk"), JsonProperty("cnPk")]
        public long CnPk { get; set; }
        
        [Column("type"), JsonProperty("type")]
        public string Type { get; set; }

        [Column("amount"), JsonProperty("amount")]
        public double Amount { get; set; }
        
        [Column("creditNoteNo"), JsonProperty("creditNoteNo")]
        public string CreditNoteNo { get; set; }

        [Column("date"), JsonProperty("date")]
        public string Date { get; set; }
        
        [Column("adjustedAmount"), JsonProperty("adjustedAmount")]
        public double AdjustedAmount { get; set; }
        
        [Column("id"), JsonProperty("id")]
        public long Id { get; set; }
        
        [Column("parentBillNo"), JsonProperty("parentBillNo")]
        public int ParentBillNo { get; set; }
        
        [Column("customerCode"), JsonProperty("customerCode")]
        public long CustomerCode { get; set; }
        
        [Column("refNo"), JsonProperty("refNo")]
        public string RefNo { get; set; }

        [Column("refAmount"), JsonProperty("refAmount")]
        public double RefAmount { get; set; }

        [Column("status"), JsonProperty("status")]
        public string Status { get; set; }

        [Column("inventoryType"), JsonProperty("inventoryType")]
        public int InventoryType { get; set; }

        /// <summary>
        /// Neither stored nor serialized; it holds its text on the in-memory object only.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string AmountString { get; set; }
    }
}
