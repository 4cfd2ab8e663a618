/*
 * Holds one transaction prefix setup for a location as a SQLite row and a JSON object. Its
 * TransactionPrefixFields children travel with it in the JSON payload and are linked to it through
 * SQLiteNetExtensions.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class TransactionPrefixes:ITransactionPrefixes<TransactionPrefixFields>
    {
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("totalWidth")]
        [JsonProperty("totalWidth")]
        public int TotalWidth{ get; set; }

        [Column("companyCode")]
        [JsonProperty("companyCode")]
        public string CompanyCode{ get; set; }

        [Column("locationId")]
        [JsonProperty("locationId")]
        public long LocationId{ get; set; }

        [Column("type")]
        [JsonProperty("type")]
        public string Type{ get; set; }

        [Column("status")]
        [JsonProperty("status")]
        public string Status{ get; set; }
        
        /// <summary>
        /// The column is named sSyncTS while the JSON key is syncTS, so raw SQL must use sSyncTS
        /// even though the payload says syncTS.
        /// </summary>
        [Column("sSyncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS{get; set;}

        /// <summary>
        /// OneToMany makes SQLite-net skip this property as a column, so the Column name goes
        /// unused. The list is saved and loaded, with all operations cascading, only through
        /// SQLiteNetExtensions WithChildren calls.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [Column("transactionPrefixFields")]
        [JsonProperty("transactionPrefixFields")]
        public List<TransactionPrefixFields> ITransactionPrefixFields { get; set; }
     }
}
