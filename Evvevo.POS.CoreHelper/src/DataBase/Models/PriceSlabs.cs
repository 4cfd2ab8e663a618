/*
 * Holds a pricing slab tied to a price level and an item, stored in SQLite and mapped to JSON
 * under identical key names. Each slab keeps a start and end value, a calculation value with its
 * basis, a type, a discount and rounding settings, all as plain fields with no logic of their own.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class PriceSlabs : IPriceSlabs
    {
        [Column("id")]
        [PrimaryKey]
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// SQLite-net Extensions uses this key to join slabs to their PriceLevel row when
        /// relationships are loaded; nothing in this class checks that the level exists.
        /// </summary>
        [ForeignKey(typeof(PriceLevel))]
        [Column("priceLevelId")]
        [JsonProperty("priceLevelId")]
        public long PriceLevelId { get; set; }

        /// <summary>
        /// Indexed so that slabs for one item can be found without a full table scan.
        /// </summary>
        [Column("itemId"), Indexed]
        [JsonProperty("itemId")]
        public long ItemId { get; set; }

        [Column("startValue")]
        [JsonProperty("startValue")]
        public double StartValue { get; set; }

        [Column("endValue")]
        [JsonProperty("endValue")]
        public double EndValue { get; set; }

        [Column("calculationValue")]
        [JsonProperty("calculationValue")]
        public double CalculationValue { get; set; }

        [Column("calculationBasedOn")]
        [JsonProperty("calculationBasedOn")]
        public string CalculationBasedOn { get; set; }

        [Column("type")]
        [JsonProperty("type")]
        public string Type { get; set; }

        [Column("basedOn")]
        [JsonProperty("basedOn")]
        public string BasedOn { get; set; }

        [Column("discount")]
        [JsonProperty("discount")]
        public double Discount { get; set; }

        [Column("roundOff")]
        [JsonProperty("roundOff")]
        public string RoundOff { get; set; }

        [Column("rounfOffValue")]
        [JsonProperty("rounfOffValue")]
        public double RounfOffValue { get; set; }
    }
}
