/*
 * One amount band of a tax slab, stored as a child row of TaxSlabs and matched to its parent
 * through TaxSlabId.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class TaxSlabDetails : ITaxSlabDetails
    {
        [Column("fromAmount"), JsonProperty("fromAmount")]
        public double FromAmount { get; set; }

        [Column("toAmount"), JsonProperty("toAmount")]
        public double ToAmount { get; set; }

        [Column("taxId"), JsonProperty("taxId")]
        public long TaxId { get; set; }

        [ForeignKey(typeof(TaxSlabs))]
        [Column("taxSlabId"), JsonProperty("taxSlabId")]
        public long TaxSlabId { get; set; }

        /// <summary>
        /// SQLite generates this local key on insert, and it is left out of JSON, so each inserted
        /// band gets a fresh key.
        /// </summary>
        [Column("id"), JsonProperty("id"), PrimaryKey, AutoIncrement]
        [JsonIgnore]
        public int Id { get; set; }
    }
}
