/*
 * Describes a modifier attached to an item and variant, stored in SQLite and exchanged as JSON,
 * with pricing, unit and sync fields. A local auto-incremented key is kept apart from the
 * server-side Id. Two extra properties exist only in memory.
 */
using Evvevo.POS.Core.Helpers;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class Modifier
    {
        /// <summary>
        /// SQLite assigns this on insert, and JsonIgnore keeps it out of JSON despite the
        /// JsonProperty name. The same modifier inserted twice therefore gets two different local
        /// keys while keeping one Id.
        /// </summary>
        [Column("primaryKey"), JsonProperty("primaryKey"), PrimaryKey, AutoIncrement, JsonIgnore]
        public long PrimaryKey { get; set; }

        [Column("id"), JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Marked as a SQLiteNetExtensions foreign key to ModifierOption; this class declares no
        /// navigation property, so the value is stored as a plain number here.
        /// </summary>
        [Column("modifierId"), JsonProperty("modifierId"), ForeignKey(typeof(ModifierOption))]
        public long ModifierId { get; set; }

        [Column("itemRefId"), JsonProperty("itemRefId")]
        public long ItemRefId { get; set; }

        [Column("variantId"), JsonProperty("variantId")]
        public long VariantId { get; set; }

        [Column("name"), JsonProperty("name")]
        public string Name { get; set; }

        [Column("itemName"), JsonProperty("itemName")]
        public string ItemName { get; set; }

        [Column("variantName"), JsonProperty("variantName")]
        public string VariantName { get; set; }

        [Column("description"), JsonProperty("description")]
        public string Description { get; set; }

        [Column("onlineApplicable"), JsonProperty("onlineApplicable")]
        public bool OnlineApplicable { get; set; }

        [Column("displayOrder"), JsonProperty("displayOrder")]
        public long DisplayOrder { get; set; }

        /// <summary>
        /// Price and OriginalPrice are separate columns, so changing Price does not alter
        /// OriginalPrice.
        /// </summary>
        [Column("price"), JsonProperty("price")]
        public double Price { get; set; }

        [Column("originalPrice"), JsonProperty("originalPrice")]
        public double OriginalPrice { get; set; }

        [Column("cost"), JsonProperty("cost")]
        public double Cost { get; set; }

        [Column("configQuantity"), JsonProperty("configQuantity")]
        public double ConfigQuantity { get; set; }

        [Column("uomName"), JsonProperty("uomName")]
        public string UomName { get; set; }

        [Column("uomId"), JsonProperty("uomId")]
        public long UomId { get; set; }

        [Column("dividend"), JsonProperty("dividend")]
        public double Dividend { get; set; }

        [Column("divisor"), JsonProperty("divisor")]
        public double Divisor { get; set; }

        [Column("conversionQuantity"), JsonProperty("conversionQuantity")]
        public double ConversionQuantity { get; set; }

        [Column("preparationStatus"), JsonProperty("preparationStatus")]
        public string PreparationStatus { get; set; }

        [Column("status"), JsonProperty("status")]
        public string Status { get; set; }      

        [Column("createdAt"), JsonProperty("createdAt")]
        public DateTimeOffset CreatedAt { get; set; }

        [Column("updatedAt"), JsonProperty("updatedAt")]
        public DateTimeOffset UpdatedAt { get; set; }

        [Column("isDeleted"), JsonProperty("isDeleted")]
        public bool IsDeleted { get; set; }

        [Column("syncTS"), JsonProperty("syncTS")]
        public long SyncTs { get; set; }

        /// <summary>
        /// Recomputed from Price on every read, so it always matches the current Price; Ignore and
        /// JsonIgnore keep it out of both the table and the JSON.
        /// </summary>
        [Ignore, JsonIgnore]
        public string PriceWithCurrency => DoubleHelper.RoundedStringWithCurrency(Price);

        /// <summary>
        /// In-memory flag only: it is neither stored nor serialized, so it is false on every
        /// Modifier freshly loaded from the table or deserialized from JSON.
        /// </summary>
        [Ignore, JsonIgnore]
        public bool CheckStatus { get; set; }
    }
}
