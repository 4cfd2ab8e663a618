/*
 * Describes one unit-conversion entry for a product, shared by a SQLite table and JSON under
 * matching names. ProductId points at a HoldProduct row, so SQLiteNetExtensions can relate the
 * two. The numeric fields are copied as they stand, and nothing here computes one from another.
 */
using SQLite;

using Newtonsoft.Json;

using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class ConversionMapping : Evvevo.POS.Core.Domain.Interfaces.IConversionMapping
    {
        [Column("id"), PrimaryKey, JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Indexed makes SQLite keep an index on this column, which speeds lookups of every mapping
        /// that shares one conversion.
        /// </summary>
        [Column("conversionId"), Indexed, JsonProperty("conversionId")]
        public int ConversionId { get; set; }

        /// <summary>
        /// The ForeignKey attribute is read only by SQLiteNetExtensions when loading relationships.
        /// The index also serves lookups of all conversions for one product.
        /// </summary>
        [Column("productId"), Indexed, ForeignKey(typeof(HoldProduct)), JsonProperty("productId")]
        public long ProductId { get; set; }

        [Column("name"), JsonProperty("name")]
        public string Name { get; set; }

        [Column("dividend"), JsonProperty("dividend")]
        public double Dividend { get; set; }

        [Column("divisor"), JsonProperty("divisor")]
        public double Divisor { get; set; }

        [Column("rate"), JsonProperty("rate")]
        public double Rate { get; set; }

        [Column("baseId"), JsonProperty("baseId")]
        public int BaseId { get; set; }

        [Column("companyCode"), JsonProperty("companyCode")]
        public string CompanyCode { get; set; }

        /// <summary>
        /// Unlike the other keys, this column and JSON key start with a capital letter, and the
        /// name must be matched exactly.
        /// </summary>
        [Column("ConversionVolume"), JsonProperty("ConversionVolume")]
        public double ConversionVolume { get; set; }

        [Column("eanCode"), JsonProperty("eanCode")]
        public string EanCode { get; set; }

        [Column("syncTS"), JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        [Column("status"), JsonProperty("status")]
        public string Status { get; set; }

        [Column("conversionFactor"), JsonProperty("conversionFactor")]
        public double ConversionFactor { get; set; }
    }
}
