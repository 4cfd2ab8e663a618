/*
 * Maps price levels, their per-item details and slabs, and item barcode prices to SQLite tables
 * and JSON. PriceLevel owns PriceLevelDetail and PriceSlabs lists through cascade one-to-many
 * relations. PriceLevelDetail.PriceLevelId points back to PriceLevel.Id. PriceLevelCalcDetails is
 * a plain holder with no table or JSON mapping attributes. EanCodeDetail rows point at a Product
 * through ItemId.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class PriceLevel : IPriceLevel<PriceLevelDetail, PriceSlabs>
    {
        [Column("id")]
        [PrimaryKey]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("type")]
        [JsonProperty("type")]
        public string Type { get; set; }

        [Column("description")]
        [JsonProperty("description")]
        public string Description { get; set; }

        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }

        [Column("itemList")]
        [JsonProperty("itemList")]
        public string ItemListType { get; set; }

        /// <summary>
        /// Like PriceSlabs below, this relation property is skipped as a column despite its Column
        /// name. It is loaded from the database only through the SQLiteNetExtensions WithChildren
        /// calls.
        /// </summary>
        [Column("priceLevelDetail")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("priceLevelDetail")]
        public List<PriceLevelDetail> PriceLevelDetail { get; set; }

        [Column("priceSlabs")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("priceSlabs")]
        public List<PriceSlabs> PriceSlabs { get; set; }

        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        /// <summary>
        /// Write-only alias, so JSON under priceLevelSlabs also fills PriceSlabs. When both keys
        /// appear, whichever Newtonsoft reads last wins. Having no getter, it is never serialized,
        /// so output JSON carries only priceSlabs, and Ignore keeps it out of the table.
        /// </summary>
        [Ignore]
        [JsonProperty("priceLevelSlabs")]
        public List<PriceSlabs> PriceSlabsList
        {
            set
            {
                PriceSlabs = value;
            }
        }
    }


    [JsonObject]
    public class PriceLevelDetail : IPriceLevelDetail
    {
        /// <summary>
        /// JSON id lands here but is stored in the indexed itemId column, while the table's own id
        /// column is PrimaryKey below. For example, a detail read from an object with id 42 is
        /// saved with itemId 42 and a key that SQLite generates.
        /// </summary>
        [Indexed]
        [Column("itemId")]
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Holds the Id of the owning PriceLevel, which is how its detail list is gathered.
        /// </summary>
        [Column("priceLevelId")]
        [JsonProperty("priceLevelId")]
        [ForeignKey(typeof(PriceLevel))]
        public long PriceLevelId { get; set; }

        [Column("type")]
        [JsonProperty("type")]
        public string Type { get; set; }

        [Column("basedOn")]
        [JsonProperty("basedOn")]
        public string BasedOn { get; set; }

        [Column("calculationBasedOn")]
        [JsonProperty("calculationBasedOn")]
        public string CalculationBasedOn { get; set; }

        [Column("calculationValue")]
        [JsonProperty("calculationValue")]
        public double CalculationValue { get; set; }

        [Column("roundOff")]
        [JsonProperty("roundOff")]
        public string RoundOff { get; set; }

        [Column("roundOffValue")]
        [JsonProperty("roundOffValue")]
        public double RoundOffValue { get; set; }

        [Column("discount")]
        [JsonProperty("discount")]
        public double Discount { get; set; }

        /// <summary>
        /// This has no JsonProperty, but JsonObject's default opt-out still serializes it, under
        /// the name PrimaryKey.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        [Column("id")]
        public long PrimaryKey { get; set; }

        [Column("conversionId")]
        [JsonProperty("conversionId")]
        public int ConversionId { get; set; }
    }

    /// <summary>
    /// Carries no sqlite-net or Newtonsoft attributes, so it is not mapped to a table and simply
    /// pairs a Price with a Discount.
    /// </summary>
    public class PriceLevelCalcDetails
    {
        public double Price { get; set; }
        public double Discount { get; set; }
    }

    [JsonObject]
    public class EanCodeDetail : IEanCodeDetail
    {
        /// <summary>
        /// Id comes from the input, with no AutoIncrement.
        /// </summary>
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public int Id { get; set; }

        [Column("barCode")]
        [JsonProperty("barCode")]
        public string BarCode { get; set; }

        [Column("price")]
        [JsonProperty("price")]
        public double Price { get; set; }

        /// <summary>
        /// Points at a Product by that product's key.
        /// </summary>
        [ForeignKey(typeof(Product))]
        [Column("itemId")]
        [JsonProperty("itemId")]
        public long ItemId { get; set; }

        /// <summary>
        /// These initializers supply a value when JSON omits the key. A row read from SQLite takes
        /// the stored column values instead.
        /// </summary>
        [Column("serialVersionUID")]
        [JsonProperty("serialVersionUID")]
        public long SerialVersionUID { get; set; } = 1;

        [Column("conversionName")]
        [JsonProperty("conversionName")]
        public string ConversionName { get; set; } = string.Empty;

        [Column("conversionPrice")]
        [JsonProperty("conversionPrice")]
        public double ConversionPrice { get; set; } = 0.0D;
    }
}
