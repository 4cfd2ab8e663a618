/*
 * A named tax slab, keyed by TaxSlabId, that owns its list of amount bands.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;
using System.Linq;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class TaxSlabs : ITaxSlab<TaxSlabDetails>
    {
        [Column("taxSlabId"), JsonProperty("taxSlabId"), PrimaryKey]
        public int TaxSlabId { get; set; }

        [Column("name"), JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// OneToMany with cascade All lets SQLiteNetExtensions' WithChildren calls read, insert and
        /// delete the bands together with the slab. The bands link through TaxSlabDetails.TaxSlabId
        /// rather than through a slabDetails column.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [Column("slabDetails"), JsonProperty("slabDetails")]
        public List<TaxSlabDetails> TaxSlabDetails { get; set; }

        [Column("syncTS"), JsonProperty("syncTS")]
        public string SyncTS { get; set; }
    }
}
