/*
 * Stores one line of a client audit, with product, price and quantity, as a SQLite row that is
 * also serialized to JSON.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
	public class AuditDetail : IAuditDetail
    {
        [JsonProperty("id"), Column("id"), PrimaryKey]
        public int Id { get; set; }
        
        [JsonProperty("productId"), Column("productId")]
        public long ProductId { get; set; }

        [JsonProperty("price"), Column("price")]
        public double Price { get; set; }

        [JsonProperty("quantity"), Column("quantity")]
        public double Quantity { get; set; }

        /// <summary>
        /// Holds the owning ClientAudit's Id; SQLiteNetExtensions matches on this column to fill
        /// ClientAudit.Details.
        /// </summary>
        [JsonProperty("auditId"), Column("auditId"), ForeignKey(typeof(ClientAudit))]
        public int AuditId { get; set; }
    }
	
}
